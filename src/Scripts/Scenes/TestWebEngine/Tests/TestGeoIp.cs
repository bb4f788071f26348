/*
 * Asks the GeoIP service to locate this client once the scene starts, and passes when the returned
 * data carries a country code other than "ND". The service is resolved from the scene's Zenject
 * container. Either an "ND" code or the error callback fails the test.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver.engine;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30)]
public class TestGeoIp : MonoBehaviour {

    public ICallGeoIp webEngine;
	
	// Use this for initialization
	void Start ()
    {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest() {

        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        var _container = sceneContext.Container;

        webEngine = _container.Resolve<ICallGeoIp>();
        webEngine.Localize(geoData =>
        {
            if (geoData.geoplugin_countryCode != "ND")
            {
                IntegrationTest.Pass();
            }
            else
            {
                IntegrationTest.Fail();
            }
            
        }, () =>
        {
            IntegrationTest.Fail();
        });
    }
}
