/*
 * Integration test that registers a device user and, once that call succeeds, sends a token
 * update. The test passes when the update call succeeds and fails if either call fails.
 */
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
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using Local;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30f)]
public class TestUpdateTokenCall : MonoBehaviour {
	public CallUserUpdateToken callUpdateToken;

    private void Start() {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest() {
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer Container = sceneContext.Container;
		callUpdateToken = Container.Resolve<CallUserUpdateToken>();
		CallUserRegister callRegister = Container.Resolve<CallUserRegister>();

		callRegister.device = "EDITOR TEST DEVICE";

        // The token update is sent only from this success callback, so it runs after registration
        // has completed.
        callRegister.Call(callRegisterResult => {
            DoTestToken();
        }, callRegisterResult => {
            IntegrationTest.Fail();
        });
    }

    protected void DoTestToken(){
		// Both fields reuse the device test string as fixed values.
		callUpdateToken.language = "EDITOR TEST DEVICE";
		callUpdateToken.token = "EDITOR TEST DEVICE";
        callUpdateToken.Call(callObject => {
				IntegrationTest.Pass();
			}, callObject => {
				IntegrationTest.Fail();
			});
    }
}
