/*
 * Runs an integration test against the web call engine in three steps. It registers a guest user,
 * buys the "test_inapp" item and expects exactly 10 more gems, then sends the transaction id that
 * purchase produced to a validation call. Each step starts only from the previous call's success
 * callback. Every error callback and every failed check ends the test with Fail, and only the
 * final validation can Pass.
 */
using System;
using UnityEngine;
using Zaltanix.Kernel;
using zaltanix.corebase.user;
using Zenject;
using DG.Tweening;
using zaltanix.coreserver.engine;
using zaltanix.corebase.inapp;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.calls.inapp;
using Local;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30f)]
public class TestInAppCall : MonoBehaviour {
	public IWebCallEngine webEngine;

	CallUserRegister callRegister;
	CallInApp callInApp;
	CallTestTid callTestTid;
	UserModel player;
	UserController userController;
	UserView userView;

    private void Start() {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest() {
		// Services are resolved from the first SceneContext found, so the scene must bind all of
		// them, including the named "localplayer" and "localUserView" instances.
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer Container = sceneContext.Container;
		
		webEngine = Container.Resolve<IWebCallEngine>();
		callRegister = Container.Resolve<CallUserRegister>();
		callInApp = Container.Resolve<CallInApp>();
		callTestTid = Container.Resolve<CallTestTid>();
		player = Container.Resolve<UserModel>("localplayer");
		userController = Container.Resolve<UserController>();
		userView = Container.Resolve<UserView>("localUserView");
		
		callRegister.device = "EDITOR TEST DEVICE";

		callRegister.Call(callObject => {
			var callResult = (CallUserRegister)callObject;
			// Registration counts as good only if the nick starts with "guest" and a session came
			// back; either check failing stops the chain here.
			if( (!userController.GetNick().StartsWith("guest")) || (string.IsNullOrEmpty(callResult.session)) ) {
				
				IntegrationTest.Fail();
			}
			else {
				DoInApp();
			}
		}, callObject => {
			IntegrationTest.Fail();
		});
    }

	public void DoInApp() {
		// Gems are read before the purchase so the check compares the change, for example 40
		// before means exactly 50 after.
		int startGems = userController.GetResourceAmount("gems");

		callInApp.inApp = "test_inapp";

		callInApp.Call(callData => {
			if(userController.GetResourceAmount("gems") == startGems + 10) {
				// The tid is read from callInApp after its call has succeeded, so this step
				// depends on the purchase having filled it in.
				DoTidTest(callInApp.tid);
			}
			else {
				IntegrationTest.Fail("No se han actualizado las gemas");
			}
		}, callData => {
			IntegrationTest.Fail("Error en la llamada de InApp");
		});
	}

	public void DoTidTest(string tid) {
		

		callTestTid.tid = tid;

		callTestTid.Call(callData => {
			// Passing rests only on the v flag that callTestTid holds after its own call returns.
			if(callTestTid.v) {
				IntegrationTest.Pass();
			}
			else {
				IntegrationTest.Fail("TID not valid");
			}
        }, callData => {
			IntegrationTest.Fail("Error TID call");
		});
	}
}
