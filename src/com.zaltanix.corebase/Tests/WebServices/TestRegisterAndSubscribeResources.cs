/*
 * Registers a guest user, then exercises local resource subscriptions on UserController. Adding
 * 100 gold triggers the gold handler, which starts the second phase. That phase clears all
 * subscriptions, then adds and removes one gems handler and adds another. It then adds 200 gems
 * and expects only the later handler to react, and that handler passes the test.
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
public class TestRegisterAndSubscribeResources : MonoBehaviour {
	public IWebCallEngine webEngine;

	/// <summary>
	/// The [Inject] field is overwritten by the explicit resolve in DoTest.
	/// </summary>
	[Inject] public CallUserRegister callRegister;
	UserController userController;

    private void Start() {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest() {
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer Container = sceneContext.Container;
		
		webEngine = Container.Resolve<IWebCallEngine>();
		callRegister = Container.Resolve<CallUserRegister>();
		userController = Container.Resolve<UserController>();
		
		callRegister.device = "EDITOR TEST DEVICE";

		callRegister.Call(callObject => {
			var callResult = (CallUserRegister)callObject;
			if( (!userController.GetNick().StartsWith("guest")) || (string.IsNullOrEmpty(callResult.session)) ) {
				
				IntegrationTest.Fail();
			}
			else {
				DoResourcesTest(userController, Container);
			}
		}, callObject => {
			IntegrationTest.Fail();
		});
    }

	private void DoResourcesTest(UserController userController, DiContainer container)
	{
		// The next phase runs from inside this handler, so the test only proceeds if changing gold
		// notifies gold subscribers.
		var subscription = userController.SubscribeLocal("gold", x => {
			DoResourcesTestWithoutSubscribers(userController, container);
		});

		userController.AddResourceAmount("gold", 100);
	}

	private void DoResourcesTestWithoutSubscribers(UserController userController, DiContainer container)
	{
		// All subscriptions are cleared first so the gold handler that started this phase is
		// dropped before gems are changed.
		userController.UnSubscribeLocalAll();

		var actualGems = userController.GetResourceAmount("gems");

		var subscription = userController.SubscribeLocal("gems", x => {
			// The removed handler fails only if called with a value other than the gems sampled
			// just above. For example, 30 gems followed by an add of 200 would call it with 230.
			if(x != actualGems) {
				IntegrationTest.Fail("Invocada la primera subscripcion y no debería");
			}
		});

		userController.UnSubscribeLocal(subscription);

		var subscription2 = userController.SubscribeLocal("gems", x => {
			IntegrationTest.Pass();
		});

		// Only subscription2 should still be attached when this add runs, so its invocation is the
		// pass signal.
		userController.AddResourceAmount("gems", 200);
	}
}
