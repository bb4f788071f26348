/*
 * Registers a guest user, then runs the "test_ingame" call and checks that it spends gems and
 * grants gold. The flow runs from Start to DoTest and then, on registration success, to DoInGame.
 * Both resources are sampled before the call and compared after it. A local gems subscription is
 * attached around the call and removed on both the success and the error path. Any error or
 * mismatch fails the test.
 */
using System;
using UnityEngine;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.corebase.user;
using Zenject;
using DG.Tweening;
using zaltanix.coreserver.engine;
using zaltanix.corebase.inapp;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.calls.inapp;
using UniRx;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30f)]
public class TestInGameCall : MonoBehaviour {
	public IWebCallEngine webEngine;

	CallUserRegister callRegister;
	CallInGame callInGame;
	UserModel player;
	UserController userController;
	UserView userView;

    private void Start() {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest() {
		// Dependencies are pulled from the scene's container at runtime rather than injected into
		// this component.
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer Container = sceneContext.Container;
		
		webEngine = Container.Resolve<IWebCallEngine>();
		callRegister = Container.Resolve<CallUserRegister>();
		callInGame = Container.Resolve<CallInGame>();
		player = Container.Resolve<UserModel>("localplayer");
		userController = Container.Resolve<UserController>();
		userView = Container.Resolve<UserView>("localUserView");
		
		callRegister.device = "EDITOR TEST DEVICE";

		callRegister.Call(callObject => {
			var callResult = (CallUserRegister)callObject;
			// Same guest check as registration elsewhere: a non-guest nick or an empty session
			// fails before the in-game call is made.
			if( (!userController.GetNick().StartsWith("guest")) || (string.IsNullOrEmpty(callResult.session)) ) {
				
				IntegrationTest.Fail();
			}
			else {
				DoInGame();
			}
		}, callObject => {
			IntegrationTest.Fail();
		});
    }

	public void DoInGame() {
		
		int startGems = userController.GetResourceAmount("gems");
		int startGold = userController.GetResourceAmount("gold");

        // This subscription only logs gem changes during the call. It has no effect on the result.
        var subscription = userController.SubscribeLocal("gems", newValue => {
            Debug.Log("GEMAS CAMBIADAS A "+newValue);
        });

		callInGame.inGame = "test_ingame";

		callInGame.Call(callData => {
			// Unsubscribing first keeps the logging handler from outliving this test, whatever the
			// outcome.
			userController.UnSubscribeLocal(subscription);
			// Both deltas must match together, for example 20 gems and 500 gold before requires 15
			// gems and 10500 gold after.
			if(userController.GetResourceAmount("gems") == startGems - 5 &&
			userController.GetResourceAmount("gold") == startGold + 10000) {
				IntegrationTest.Pass();
			}
			else {
				IntegrationTest.Fail("No se han actualizado las gemas y el oro");
			}
		}, callData => {
			userController.UnSubscribeLocal(subscription);
			// The server's error code is appended so a failed call can be told apart from a wrong
			// balance.
			IntegrationTest.Fail("Error en la llamada de InGame. ErrorCode="+callData.errorCode);
		});
	}
}
