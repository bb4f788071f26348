/*
 * Registers a guest user through the web call engine and passes if the nick starts with "guest"
 * and a session came back. Any other outcome fails, including the error callback.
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
public class TestRegisterCall : MonoBehaviour {
	public IWebCallEngine webEngine;

	[Inject] public CallUserRegister callRegister;
	UserController userController;
	UserView userView;

    private void Start() {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest() {
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer Container = sceneContext.Container;
		
		webEngine = Container.Resolve<IWebCallEngine>();
		// Resolving here overwrites the [Inject] field, so the test uses the container's instance
		// either way.
		callRegister = Container.Resolve<CallUserRegister>();
		userController = Container.Resolve<UserController>();
		userView = Container.Resolve<UserView>("localUserView");
		
		callRegister.device = "EDITOR TEST DEVICE";

		callRegister.Call(callObject => {
			var callResult = (CallUserRegister)callObject;
			if( (!userController.GetNick().StartsWith("guest")) || (string.IsNullOrEmpty(callResult.session)) ) {
				
				IntegrationTest.Fail();
			}
			else {
				IntegrationTest.Pass();
			}
        }, callObject => {
			IntegrationTest.Fail();
		});
	}
}
