/*
 * Integration test for the building server calls, run as a chain in which each call starts the
 * next from its success callback. The order is register, create a "HOUSE", finish level up, level
 * up instantly, boost, produce and then collect. Each step resolves its call object from the scene
 * container, sets an id and a time, and then reads the building back from the call's dynamicData.
 * Any error callback or unexpected building state calls Fail. Pass comes only after collect leaves
 * the building with zero stored resources.
 */
using System.Collections.Generic;
using UnityEngine;
using zaltanix;
using zaltanix.corebase;
using List = zaltanix.corebase.List;
using Zenject;
using zaltanix.coreserver.engine;
using zaltanix.coreserver.calls.user;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls.buildingservice;
using System;


public class TestCallCreate : MonoBehaviour
{
    [Inject]
    public IWebCallEngine webEngine;

    [Inject]
    public CallCreate callBuild;

    [Inject]
    public ServerTimeController timeController;

    CallUserRegister callRegister;

    UserController player;

    void Start()
    {
        var context = FindObjectOfType<SceneContext>();
        var container = context.Container;

        callRegister = container.Resolve<CallUserRegister>();
        player = container.Resolve<UserController>();
        timeController = container.Resolve<ServerTimeController>();

        // The fixed device string is sent the same way on every run.
        callRegister.device = "EDITOR TEST DEVICE";
        callRegister.Call(callObject =>
        {

            var callSession = (CallUserRegister)callObject;
            // Registration counts as successful only with a "guest"-prefixed nick and a non-empty
            // session.
            if (!player.GetNick().StartsWith("guest") || string.IsNullOrEmpty(callSession.session))
            {
                IntegrationTest.Fail();
            }
            else
            {
                CreateHouse();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

    void CreateHouse()
    {
        var context = FindObjectOfType<SceneContext>();
        var container = context.Container;
        var callEngine = container.Resolve<IWebCallEngine>();
        var call = container.Resolve<CallCreate>();
        // StaticId picks the building type, and Id is the client-side id sent with the create
        // call.
        call.StaticId = "HOUSE";
        call.Id = "House1";
        // The time is the Unix timestamp one hour before now, cast to int, so a local time of T
        // gives T minus 3600 seconds.
        call.Time = (int)TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));
        call.Call(callObject =>
        {

            var callResult = (CallCreate)callObject;
            // Success is judged by the returned dynamic data holding a building under the id in
            // buildingId, and that id is passed down the chain.
            if (callResult.dynamicData.GetBuilding(callResult.buildingId) != null)
            {
                DoFinishLevelUpTest(callResult.buildingId);
            }
            else
            {
                IntegrationTest.Fail();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

    void DoFinishLevelUpTest(string id)
    {
        var context = FindObjectOfType<SceneContext>();
        var container = context.Container;
        var callEngine = container.Resolve<IWebCallEngine>();
        var call = container.Resolve<CallFinishLevelUp>();
        call.Id = id;
        // Ten seconds later than the one-hour-back timestamp used for the create call.
        call.Time = 10 + (int)TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));
        call.Call(callObject =>
        {
            var callResult = (CallFinishLevelUp)callObject;
            // The direct cast throws if the object is some other type, so this check only catches
            // a null callback argument.
            if (callResult != null)
            {
                DoLevelUpInstantlyTest(callResult.buildingId);
            }
            else
            {
                IntegrationTest.Fail();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

    void DoLevelUpInstantlyTest(string id)
    {
        var context = FindObjectOfType<SceneContext>();
        var container = context.Container;
        var callEngine = container.Resolve<IWebCallEngine>();
        var callLevelUp = container.Resolve<CallLevelUpInstantly>();
        callLevelUp.Id = id;
        callLevelUp.Time = (int)TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));
        callLevelUp.Call(callObject =>
        {

            // After an instant level-up the building must exist and report level 1; anything else
            // fails.
            var building = (callLevelUp.dynamicData.GetBuilding(callLevelUp.buildingId));
            if (building != null)
            {
                if (building.level == 1)
                    DoBoostTest(id);
                else
                    IntegrationTest.Fail();
            }
            else
            {
                IntegrationTest.Fail();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

    void DoBoostTest(string id)
    {
        var context = FindObjectOfType<SceneContext>();
        var container = context.Container;
        var callEngine = container.Resolve<IWebCallEngine>();
        var callBoost = container.Resolve<CallBoost>();
        callBoost.Id = id;
        callBoost.Time = (int)TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));
        callBoost.Call(callObject =>
        {

            // Looks the building up by the id passed in rather than a buildingId field on the
            // call.
            var building = callBoost.dynamicData.GetBuilding(id);
            if (building != null)
            {
                // The boost flag is an integer, and only the value 1 counts as boosted.
                if (building.bIsBoosted == 1)
                    DoProduceTest(id);
                else
                    IntegrationTest.Fail();
            }
            else
            {
                IntegrationTest.Fail();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

    void DoProduceTest(string id)
    {
        var context = FindObjectOfType<SceneContext>();
        var container = context.Container;
        var callEngine = container.Resolve<IWebCallEngine>();
        var callProduce = container.Resolve<CallProduce>();
        callProduce.Id = id;
        // Unlike the other steps, the time comes from the server time controller and is 30 seconds
        // past the current server timestamp.
        callProduce.Time = timeController.GetServerTimestamp() + 30;
        callProduce.Call(callObject =>
        {

            var building = (callProduce.dynamicData.GetBuilding(callProduce.buildingId));
            if (building != null)
            {
                // Producing at that time must leave exactly 6 stored resources on the building
                // before collect is tried.
                if (building.storedResources == 6)
                    DoCollectTest(id);
                else
                    IntegrationTest.Fail();
            }
            else
            {
                IntegrationTest.Fail();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

    void DoCollectTest(string id)
    {
        var context = FindObjectOfType<SceneContext>();
        var container = context.Container;
        var callEngine = container.Resolve<IWebCallEngine>();
        var call = container.Resolve<CallCollect>();
        call.Id = id;
        call.Time = (int)TestUtil.UnixTimestampFromDateTime(DateTime.Now.Subtract(TimeSpan.FromHours(1)));
        call.Call(callObject =>
        {

            var building = (call.dynamicData.GetBuilding(call.buildingId));
            if (building != null)
            {
                // Collecting must empty the store to zero, and this is the only place the chain
                // reports Pass.
                if (building.storedResources == 0)
                    IntegrationTest.Pass();
                else
                    IntegrationTest.Fail();
            }
            else
            {
                IntegrationTest.Fail();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }
}
