/*
 * Sends an echo call through the web call engine and passes if the success callback runs, fails if
 * the error callback runs.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver.engine;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30)]
public class TestEchoCall : MonoBehaviour {

    [Inject]
    public IWebCallEngine webEngine;
    [Inject]
    public CallEcho callEcho;

    // Use this for initialization
    void Start () {       
        DoTest();
    }


    public void DoTest() {


        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        var _container = sceneContext.Container;

        // Both fields are reassigned from the scene container here, so whatever injection left in
        // them is replaced.
        webEngine = _container.Resolve<IWebCallEngine>();
        callEcho = _container.Resolve<CallEcho>();    
        callEcho.voice = "Echo test string";

        // The first callback is the success path, the second the error path.
        callEcho.Call(callObject => {
            IntegrationTest.Pass();
        }, callObject => {
            IntegrationTest.Fail();
        });


    }

}
