/*
 * Integration test that registers a device user and then changes the nick, passing only when the
 * stored nick begins with the one sent. The container is kept in a field so the second step, run
 * from the register call's success callback, can resolve its own call object.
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
public class TestUpdateNickCall : MonoBehaviour {
	public IWebCallEngine webEngine;

	CallUserRegister callRegister;
	CallUpdateNick callUpdateNick;
	UserController userController;
	UserView userView;

	DiContainer Container;
    private void Start() {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest() {
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		Container = sceneContext.Container;
		
		webEngine = Container.Resolve<IWebCallEngine>();
		callRegister = Container.Resolve<CallUserRegister>();
		userController = Container.Resolve<UserController>();
		// Resolved by the id "localUserView", so the container needs a binding under that id.
		userView = Container.Resolve<UserView>("localUserView");
		
		callRegister.device = "EDITOR TEST DEVICE";

		callRegister.Call(callObject => {
				DoChangeNick();
        }, callObject => {
            IntegrationTest.Fail();
        });
    }

	public void DoChangeNick() {
		callUpdateNick = Container.Resolve<CallUpdateNick>();
			// Built from frame time and current time so each run sends a different nick.
			var newNick = Time.deltaTime.ToString()+DateTime.Now.ToString();
			callUpdateNick.nick = newNick;

			callUpdateNick.Call(callObject => {
				// IndexOf returns 0 only when the stored nick starts with newNick; -1 (absent) or
				// a later match fails the test.
				var index = userController.GetNick().IndexOf(newNick);
				if(index == 0) {
					IntegrationTest.Pass();
				}
				else {
					IntegrationTest.Fail();
				}
			}, callObject => {
				IntegrationTest.Fail();
			});
	}
}
