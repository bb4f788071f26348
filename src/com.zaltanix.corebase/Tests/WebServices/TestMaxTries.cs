/*
 * Runs one echo web call as an integration test: Start calls DoTest, which pulls the engine and
 * the echo call from the scene's Zenject container and sets the text to echo. The test then passes
 * or fails depending on which callback of the call fires.
 */
using UnityEngine;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;
using UniRx;
using zaltanix.coreserver.engine;
using zaltanix.coreserver.calls;
using zaltanix.corebase.user;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30f)]
public class TestMaxTries : MonoBehaviour {
	[Inject] public IWebCallEngine webEngine;
	
	[Inject] public CallEcho callEcho;
	
    private void Start() {
        DoTest();
    }

    public void DoTest() {
		
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer Container = sceneContext.Container;
		
		webEngine = Container.Resolve<IWebCallEngine>();
		callEcho = Container.Resolve<CallEcho>();
		
		callEcho.voice = "Echo test string";

		callEcho.Call(callObject => {
			IntegrationTest.Pass();
		}, callObject => {
			IntegrationTest.Fail();
		});
    }
}
