/*
 * Registers a fresh user and then exercises the in-box system. It logs the message count, claims
 * the first message if there is one, and lists the sorted message ids with their expirations. Any
 * SyncErrorEvent on the global bus fails the test once the subscription is made. The claim
 * callbacks only log gold and gem balances, so DoTest passes after one second whatever the claim
 * returns. The building coroutines drive BuildingSystem through create, wait, finish, build, boost
 * and collect steps, and report problems through Fail.
 */
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inbox;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTest("TestInBox")]
[IntegrationTest.Timeout(60f)]
public class TestInBox : MonoBehaviour
{
	#region vars
	/// <summary>
	/// DoTest reassigns this field and _userController from the container, so the test does not
	/// rely on field injection having run.
	/// </summary>
	[Inject]
	CoreInBoxSystem coreInBoxSystem;
	[Inject]
	private UserController _userController;
	
	#endregion
	#region init

	zaltanix.buildings.BuildingSystem _buildingSystem;
	IWarehouse<zaltanix.buildings.Building> _buildingWarehouse;
	DiContainer _container;
	bool _failed = false;
	private IMessageBusGlobalSubscriber _messageBus;
	private IGameDynamicModel _gameDynamicModel;
	private IGameStaticModel _gameStaticModel;
	private IWarehouse<zaltanix.core.model.character.Character> _characterWarehouse;
	private zaltanix.core.model.character.ICharacterFactory<zaltanix.core.model.character.Character, zaltanix.core.model.character.CharacterStaticModel, zaltanix.core.model.character.CharacterDynamicModel> _characterFactory;

	void Start()
	{
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		_container = sceneContext.Container;
		_failed = false;

		TestRegister();
	}

	private void TestRegister()
	{
		_messageBus = _container.Resolve<IMessageBusGlobalSubscriber>();
		// Subscribed before the register call, so sync errors published during registration also
		// fail the test.
		_messageBus.SubscribeToGlobalBus<SyncErrorEvent>(OnSyncError);

		CallUserRegister call = _container.Resolve<CallUserRegister>();
		// Random.Range with int bounds gives 0 to 999. Appending it keeps device names apart even
		// when two registrations share a timestamp.
		call.device = "EDITOR TEST DEVICE-" + System.DateTime.UtcNow + "-" + Random.Range(0, 1000);
		call.Call(callObject =>
		{
			StartCoroutine(DoTest());
		},
			callObject =>
		{
			IntegrationTest.Fail("Login error");
		});
	}

	private void OnSyncError(IMessageBusEvent busEvent)
	{
		IntegrationTest.Fail("Sync error");
	}

    #endregion

    private System.Collections.IEnumerator DoTest()
    {

        // Resolved by the id "localplayer". Zenject's Resolve throws if nothing is bound under
        // that id.
        _gameDynamicModel = _container.Resolve<IGameDynamicModel>("localplayer");
        _userController = _container.Resolve<UserController>();
        coreInBoxSystem = _container.Resolve<CoreInBoxSystem>();
        Debug.Log("MessageCount " + coreInBoxSystem.GetMessageCount());
        var messages = coreInBoxSystem.GetMessagesIds();
        
        // With an empty in-box no claim is made, and the test still goes on to the sorted listing
        // and Pass.
        if(messages.Count > 0)
        {
            Debug.Log("MESSAGE index0 = " + messages[0]);
            var message = coreInBoxSystem.GetMessage(messages[0]);
            Debug.Log("TITULO " + message.title.GetText());
            Debug.Log("FROM: " + message.from);
            Debug.Log("LOOT " + message.body.loot.Length);
            for (int i = 0; i < message.body.loot.Length; i++)
            {
                Debug.Log("LOOT " + message.body.loot[i].json + "  " + message.body.loot[i].value);
            }

            Debug.Log("GOLD " + _userController.GetResourceAmount("gold"));
            Debug.Log("GEM " + _userController.GetResourceAmount("gems"));
            // The balances logged here and in the callbacks below let a reader compare gold and
            // gems before and after the claim.
            coreInBoxSystem.Claim(message.id, OnClaimOk, OnClaimError);
        }
        var sortedMessages = coreInBoxSystem.GetSortedMessagesIds();
        for (int i = 0; i < sortedMessages.Count; i++)
        {
            // Each sorted id is looked up again with GetMessage to read its expiration.
            Debug.Log("SORTED ID " + sortedMessages[i] + "  EXPIRATION " + coreInBoxSystem.GetMessage(sortedMessages[i]).expiration);
        }


        yield return new WaitForSeconds(1.0f);

        IntegrationTest.Pass();
    }


    private void OnClaimOk(CallInBoxClaim call)
    {
        Debug.Log("CLAIM OK");
        Debug.Log("GOLD " + _userController.GetResourceAmount("gold"));
        Debug.Log("GEM " + _userController.GetResourceAmount("gems"));
    }

    private void OnClaimError(CallInBoxClaim call)
    {
        Debug.Log("CLAIM ERROR " + call.errorCode);
        Debug.Log("GOLD " + _userController.GetResourceAmount("gold"));
        Debug.Log("GEM " + _userController.GetResourceAmount("gems"));
    }

    /// <summary>
    /// Creates a "TOWER" and checks that the warehouse holds it with a matching id and template. It
    /// waits frame by frame until construction completes, then finishes the build. Finally it
    /// starts a build from the current level and expects the building to be under construction at
    /// level 1.
    /// </summary>
    private System.Collections.IEnumerator TestBuild()
	{			
		string templateId = "TOWER";
		
		// Create
		string buildingId = _buildingSystem.GetNewBuildingId(templateId);
		int error = _buildingSystem.Create(buildingId, templateId, true);
		
		if(error != zaltanix.ErrorCodes.BuildingsNone)
		{
			Fail("TestBuild Create error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		zaltanix.buildings.Building building = _buildingWarehouse.Find(buildingId);
		if(building == null || building.Id != buildingId || building.TemplateId != templateId)
		{
			Fail("TestBuild Invalid building");
			yield break;
		}
		
		// UpdateTime runs after each frame's yield so that CheckBuildCompletion sees advanced
		// time. The loop ends at once if the building is not under construction.
		while(building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
		{
			yield return null;
			_buildingSystem.UpdateTime();
		}
		
		// Finish build
		error = _buildingSystem.FinishBuild(buildingId, true);
		
		if(error != zaltanix.ErrorCodes.BuildingsNone)
		{
			Fail("TestBuild Finish error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		error = _buildingSystem.Build(buildingId, building.Level, true);
		
		// building is the same object taken from the warehouse, so this check sees the state Build
		// left on it.
		if(error != zaltanix.ErrorCodes.BuildingsNone || !building.IsBuilding || building.Level != 1)
		{
			Fail("TestBuild Build error: " + error + ", isBuilding: " + building.IsBuilding + ", level: " + building.Level);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
    }

	/// <summary>
	/// Runs the same create, wait and finish sequence on "TEST_MINE", then boosts production and
	/// waits one second. CollectResources must then return a positive amount; zero or a negative
	/// result fails.
	/// </summary>
	private System.Collections.IEnumerator TestCollect()
	{			
		string templateId = "TEST_MINE";
		
		// Create
		string buildingId = _buildingSystem.GetNewBuildingId(templateId);
		int error = _buildingSystem.Create(buildingId, templateId, true);
		
		if(error != zaltanix.ErrorCodes.BuildingsNone)
		{
			Fail("TestCollect Create error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		zaltanix.buildings.Building building = _buildingWarehouse.Find(buildingId);
		if(building == null || building.Id != buildingId || building.TemplateId != templateId)
		{
			Fail("TestCollect Invalid building");
			yield break;
		}
		
		while(building.IsBuilding && !_buildingSystem.CheckBuildCompletion(building.Id))
		{
			yield return null;
			_buildingSystem.UpdateTime();
		}
		
		// Finish build
		error = _buildingSystem.FinishBuild(buildingId, true);
		
		if(error != zaltanix.ErrorCodes.BuildingsNone)
		{
			Fail("TestCollect Finish error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// Boost production
		error = _buildingSystem.BoostProduction(buildingId);
		
		if(error != zaltanix.ErrorCodes.BuildingsNone)
		{
			Fail("TestCollect Finish error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(1f);
		
		int resourcesCollected = _buildingSystem.CollectResources(buildingId);
		
		if(resourcesCollected <= 0)
		{
			Fail("TestCollect resourcesCollected: " + resourcesCollected);
			yield break;
		}
    }

	/// <summary>
	/// CreateInstantly must produce a building that is already not under construction, which is
	/// checked through IsBuilding below.
	/// </summary>
	private System.Collections.IEnumerator TestCreateInstantly()
	{
		Debug.LogWarning("TestCreateInstantly");
		string templateId = "SAWMILL";
		
		// Create
		string buildingId = _buildingSystem.GetNewBuildingId(templateId);
		int error = _buildingSystem.CreateInstantly(buildingId, templateId, true);
		
		if(error != zaltanix.ErrorCodes.BuildingsNone)
		{
			Fail("TestCreateInstantly Create error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		zaltanix.buildings.Building building = _buildingWarehouse.Find(buildingId);
		if(building == null || building.Id != buildingId || building.TemplateId != templateId || building.IsBuilding)
		{
			Fail("TestCreateInstantly Invalid building");
			yield break;
		}
    }

	/// <summary>
	/// Calls FinishBuildInstantly right after creation with no wait loop, so both calls only have
	/// to return BuildingsNone.
	/// </summary>
	private System.Collections.IEnumerator TestFinishBuildInstantly()
	{
		Debug.LogWarning("TestFinishBuildInstantly");
		string templateId = "TEST_MINE";
		
		// Create
		string buildingId = _buildingSystem.GetNewBuildingId(templateId);
		int error = _buildingSystem.Create(buildingId, templateId, true);
		
		if(error != zaltanix.ErrorCodes.BuildingsNone)
		{
			Fail("TestFinishBuildInstantly Create error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		zaltanix.buildings.Building building = _buildingWarehouse.Find(buildingId);
		if(building == null || building.Id != buildingId || building.TemplateId != templateId)
		{
			Fail("TestFinishBuildInstantly Invalid building");
			yield break;
		}
		
		// Finish build
		error = _buildingSystem.FinishBuildInstantly(buildingId, true);
		
		if(error != zaltanix.ErrorCodes.BuildingsNone)
		{
			Fail("TestFinishBuildInstantly Finish error: " + error);
			yield break;
		}
	}

	/// <summary>
	/// Besides reporting, this sets _failed so that callers can tell a failure happened.
	/// </summary>
	private void Fail(string text)
	{
		IntegrationTest.Fail(text);
		_failed = true;
	}
}
