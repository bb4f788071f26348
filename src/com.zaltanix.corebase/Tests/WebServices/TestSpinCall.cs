/*
 * Registers a guest user, launches the "TEST_SPIN1" gacha spin, and checks the result both on the
 * call and on the global message bus. Start does all setup without adding ZenjectBinding and
 * subscribes to the bus before any call is made. The bus handler records whether a success event
 * with a first prize of "gold" arrived. The spin's success callback passes only if its own first
 * prize is "gold" and that flag is already set.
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
using zaltanix.coreserver.calls.gachas;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30f)]
public class TestSpinCall : MonoBehaviour {
	public IWebCallEngine webEngine;

	[Inject] public CallUserRegister callRegister;
	UserController userController;
	UserView userView;

	IMessageBusGlobalSubscriber _messageBus;

    /// <summary>
    /// Set only by the bus handler and read only in the spin success callback.
    /// </summary>
    private bool eventReceived;

    private void Start() {
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer Container = sceneContext.Container;
		
		webEngine = Container.Resolve<IWebCallEngine>();
		callRegister = Container.Resolve<CallUserRegister>();
		userController = Container.Resolve<UserController>();
		userView = Container.Resolve<UserView>("localUserView");

		_messageBus = Container.Resolve<IMessageBusGlobalSubscriber>();
			
		// The subscription is made before registering so an event published during the spin cannot
		// be missed.
		_messageBus.Subscribe<EventGachaCallSuccessful>(ev => {
			if(((EventGachaCallSuccessful)ev).prizes[0].json == "gold") {
				eventReceived = true;
			}
		});
		
		callRegister.device = "EDITOR TEST DEVICE";

		callRegister.Call(callObject => {
			var callResult = (CallUserRegister)callObject;
			if( (!userController.GetNick().StartsWith("guest")) || (string.IsNullOrEmpty(callResult.session)) ) {
				IntegrationTest.Fail();
			}
			else {
				TestSpin(Container.Resolve<CallSpinLaunch>());
			}
		}, callObject => {
			IntegrationTest.Fail();
		});
    }

	private void TestSpin(CallSpinLaunch spinCall)
	{
		spinCall.spin = "TEST_SPIN1";

		spinCall.Call(callObject => {
			var callResult = (CallSpinLaunch)callObject;
			// Both conditions must hold, so the bus event has to be delivered before this callback
			// runs, or the test fails.
			if(callResult.prizes[0].json == "gold" && eventReceived) {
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
