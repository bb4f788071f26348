/*
 * Registers a guest user, then sets chapter progress and reads it back from the local dynamic
 * model. DoTest resolves its services from the scene container and registers. On success
 * DoSetProgress builds a progress call through the call factory, sets chapter "NEW_ONE" to level 5
 * and sends it. The test passes only if the model resolved as "localplayer" then reports level 5
 * for that chapter.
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
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.progress;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30f)]
public class TestProgressCall : MonoBehaviour {
	public IWebCallEngine webEngine;

	IGameDynamicModel dynamicModel;
	CallUserRegister callRegister;
	CallInApp callInApp;
	CallTestTid callTestTid;
	UserModel player;
	UserController userController;
	UserView userView;
	CallFactory callFactory;
	CallProgressSet callProgressSet;

    private void Start() {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest() {
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer Container = sceneContext.Container;
		webEngine = Container.Resolve<IWebCallEngine>();
		callRegister = Container.Resolve<CallUserRegister>();
		callFactory = Container.Resolve<CallFactory>();
		player = Container.Resolve<UserModel>("localplayer");
		// The dynamic model is resolved under the same "localplayer" id as the user model. The
		// final check reads progress from this instance.
		dynamicModel = Container.Resolve<IGameDynamicModel>("localplayer");
		userController = Container.Resolve<UserController>();
		userView = Container.Resolve<UserView>("localUserView");
		callRegister.device = "EDITOR TEST DEVICE";

		callRegister.Call(callObject => {
			var callResult = (CallUserRegister)callObject;
			if( (!userController.GetNick().StartsWith("guest")) || (string.IsNullOrEmpty(callResult.session)) ) {
				
				IntegrationTest.Fail();
			}
			else {
				DoSetProgress();
			}
		}, callObject => {
			IntegrationTest.Fail();
		});
    }

	public void DoSetProgress() {
		int startGems = player.resources["gems"].Value;
		int startGold = player.resources["gold"].Value;

		// This call comes from the factory rather than straight from the container, unlike the
		// other calls here.
		callProgressSet = callFactory.Create<CallProgressSet>();
		callProgressSet.chapter = "NEW_ONE";
		callProgressSet.currentLevel = 5;

		callProgressSet.Call(callObject => {
			// The check reads the model, not the call object, so it passes only if the call's
			// success path has already written the new level into dynamicModel.
			if(dynamicModel.GetProgressByTemplateId("NEW_ONE").currentLevel  == 5) {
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
