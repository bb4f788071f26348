/*
 * Integration test of the building system run against a live user registration. Start takes the DI
 * container from the scene's SceneContext, registers a fresh device, and starts the DoTest
 * coroutine only when registration succeeds. DoTest resolves the building and character services,
 * fills the character warehouse, initializes the building system, then runs four sub-coroutines
 * one after another. After each one it checks the shared _failed flag and stops if it is set. Each
 * sub-test creates a building from a template id, waits briefly, looks it up in the warehouse and
 * checks its id and template before exercising construction, collection or instant operations.
 */
using System.Collections;
using Zaltanix.Core.Game.Base.Utils;
using UnityEngine;
using zaltanix.coreserver.calls.user;
using zaltanix.corebase;
using zaltanix.buildings;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.core.model.character;
using zaltanix.game;

using DG.Tweening;
using Zaltanix.Kernel;
using System;
using Zaltanix.Messaging;
using zaltanix;
using Zenject;

/// <summary>
/// Registers the test with the runner under the name "TestBuilding", with a 60 second timeout; a
/// construction wait that never ends is stopped by this limit.
/// </summary>
[IntegrationTest.DynamicTest("TestBuilding")]
[IntegrationTest.Timeout(60)]

public class TestBuilding : MonoBehaviour
{
    #region Private Variables

    BuildingSystem _buildingSystem;
    IWarehouse<Building> _buildingWarehouse;
    DiContainer _container;
    /// <summary>
    /// Set only by Fail and read by DoTest after each sub-coroutine. A yielded coroutine returns no
    /// result, so this flag is how DoTest learns a sub-test failed.
    /// </summary>
    bool _failed;
    IMessageBusGlobalSubscriber _messageBus;
    IGameDynamicModel _gameDynamicModel;
    IGameStaticModel _gameStaticModel;
    IWarehouse<Character> _characterWarehouse;
    ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel> _characterFactory;

    #endregion
    void Start()
    {
        // The scene must contain a SceneContext; if FindObjectOfType returns null, the next line
        // throws before any test runs.
        var context = FindObjectOfType<SceneContext>();
        _container = context.Container;
        _failed = false;
        TestRegister();
    }

    void TestRegister()
    {
        _messageBus = _container.Resolve<IMessageBusGlobalSubscriber>();
        // Subscribed before the registration call so that sync errors raised during registration
        // also fail the test. This path calls IntegrationTest.Fail directly and leaves _failed
        // unchanged.
        _messageBus.SubscribeToGlobalBus<SyncErrorEvent>(OnSyncError);

        var call = _container.Resolve<CallUserRegister>();

        // Joins the current UTC time and a random number from 0 to 999 (the integer Range excludes
        // its maximum), so each run registers as a new device.
        call.device = "EDITOR TEST DEVICE-" + DateTime.UtcNow +"-"+ UnityEngine.Random.Range(0,1000);

        // On success the whole test sequence starts; on error the test fails and DoTest never
        // runs.
        call.Call(callObject => { StartCoroutine(DoTest()); }, callObject =>
             {
                 IntegrationTest.Fail("Login error");
             });
    }

    private void OnSyncError(IMessageBusEvent busEvent)
    {
        IntegrationTest.Fail("Sync error");
    }

    IEnumerator DoTest()
    {

        _buildingSystem = _container.Resolve<BuildingSystem>();
        _buildingWarehouse = _container.Resolve<IWarehouse<Building>>();

        // Resolves the binding registered with the id "localplayer" rather than an unnamed one.
        _gameDynamicModel = _container.Resolve<IGameDynamicModel>("localplayer");
        _gameStaticModel = _container.Resolve<IGameStaticModel>();

        _characterWarehouse = _container.Resolve<IWarehouse<Character>>();
        _characterFactory = _container.Resolve<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>();
        // The character warehouse is filled before _buildingSystem.Init() runs below.
        TaskInitWarehouses.InitCharacterWarehouse(_gameDynamicModel, _gameStaticModel, _characterWarehouse, _characterFactory);

        _buildingSystem.Init();
        // Tests
        yield return StartCoroutine(TestBuild());
        // Every sub-test is followed by the same check, so the first failure ends the sequence and
        // Pass is never reached.
        if (_failed)
        {
            yield break;
        }

        yield return StartCoroutine(TestCollect());
        if (_failed)
        {
            yield break;
        }


        yield return StartCoroutine(TestCreateInstantly());
        if (_failed)
        {
            yield break;
        }
        yield return StartCoroutine(TestFinishBuildInstantly());
        if (_failed)
        {
            yield break;
        }

        // Waits one more second before reporting success.
        yield return new WaitForSeconds(1);
        IntegrationTest.Pass();
    }

    private IEnumerator TestBuild()
    {
        string templateId = "TOWER";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);
        int error = _buildingSystem.Create(buildingId, templateId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestBuild Create error: " + error);
            yield break;
        }

        // Waits 0.2 s before the warehouse lookup; all sub-tests make this same pause after
        // Create.
        yield return (new WaitForSeconds(0.2f));

        Building building = _buildingWarehouse.Find(buildingId);
        if (building == null ||
            building.Id != buildingId ||
            building.TemplateId != templateId)
        {
            Fail("TestBuild Invalid building");
            yield break;
        }

        // Each frame it yields first and then calls UpdateTime. The loop ends when the building
        // stops building or CheckBuildCompletion reports it complete. If it never completes, the
        // runner timeout ends the test.
        while (building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
        {
            yield return null;
            _buildingSystem.UpdateTime();
        }

        error = _buildingSystem.FinishBuild(buildingId, true);

        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestBuild Finish error: " + error);
            yield break;
        }

        yield return (new WaitForSeconds(0.2f));

        // Build is given the building's current level. The check passes only if Build returns no
        // error, the building is under construction again, and Level reads 1 right after the call.
        error = _buildingSystem.Build(buildingId, building.Level, true);
        if (error != ErrorCodes.BuildingsNone ||
         (
         !building.IsBuilding
         || building.Level != 1
         )
         )
        {
            Fail("TestBuild Build error: " + error + ", isBuilding: " + building.IsBuilding + ", level: " + building.Level);
            yield break;
        }

        yield return (new WaitForSeconds(0.2f));
    }

    IEnumerator TestCollect()
    {
        string templateId = "TEST_MINE";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);
        int error = _buildingSystem.Create(buildingId, templateId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Create error: " + error);
            yield break;
        }

        yield return (new WaitForSeconds(0.2f));

        Building building = _buildingWarehouse.Find(buildingId);
        if (building == null ||
            building.Id != buildingId ||
            building.TemplateId != templateId)
        {
            Fail("TestCollect Invalid building");
            yield break;
        }

        while (building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
        {
            yield return null;
            _buildingSystem.UpdateTime();
        }

        error = _buildingSystem.FinishBuild(buildingId, true);

        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Finish error: " + error);
            yield break;
        }

        yield return (new WaitForSeconds(0.2f));

        // Production is boosted after construction is finished, and the test then waits one second
        // before collecting.
        error = _buildingSystem.BoostProduction(buildingId);

        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCollect Finish error: " + error);
            yield break;
        }

        yield return (new WaitForSeconds(1f));

        int resourcesCollected = _buildingSystem.CollectResources(buildingId);

        // CollectResources must report a positive amount; zero counts as a failure just like a
        // negative value.
        if (resourcesCollected <= 0)
        {
            Fail("TestCollect resourcesCollected: " + resourcesCollected);
            yield break;
        }
    }

    private IEnumerator TestCreateInstantly()
    {
        Debug.LogWarning("TestCreateInstantly");
        string templateId = "SAWMILL";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);
        // Unlike Create, CreateInstantly is expected to leave the building already finished, so
        // the validation below also fails if IsBuilding is still true.
        int error = _buildingSystem.CreateInstantly(buildingId, templateId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestCreateInstantly Create error: " + error);
            yield break;
        }

        yield return (new WaitForSeconds(0.2f));

        Building building = _buildingWarehouse.Find(buildingId);
        if (building == null ||
            building.Id != buildingId ||
            building.TemplateId != templateId ||
            building.IsBuilding)
        {
            Fail("TestCreateInstantly Invalid building");
            yield break;
        }
    }

    private IEnumerator TestFinishBuildInstantly()
    {
        Debug.LogWarning("TestFinishBuildInstantly");
        string templateId = "TEST_MINE";
        string buildingId = _buildingSystem.GetNewBuildingId(templateId);
        int error = _buildingSystem.Create(buildingId, templateId, true);
        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestFinishBuildInstantly Create error: " + error);
            yield break;
        }

        yield return (new WaitForSeconds(0.2f));

        Building building = _buildingWarehouse.Find(buildingId);
        if (building == null ||
            building.Id != buildingId ||
            building.TemplateId != templateId)
        {
            Fail("TestFinishBuildInstantly Invalid building");
            yield break;
        }

        // Called right after creation, with no wait loop, so the building is still under
        // construction when it is finished instantly.
        error = _buildingSystem.FinishBuildInstantly(buildingId, true);

        if (error != ErrorCodes.BuildingsNone)
        {
            Fail("TestFinishBuildInstantly Finish error: " + error);
            yield break;
        }
    }

    /// <summary>
    /// Reports the failure to the runner and sets _failed so DoTest skips the remaining sub-tests.
    /// </summary>
    void Fail(string text)
    {
        IntegrationTest.Fail(text);
        _failed = true;
    }
}
