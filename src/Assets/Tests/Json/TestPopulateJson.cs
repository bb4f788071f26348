/*
 * Round-trips a model: TestSerializeJson.CreateModel builds it, it is serialized, and a fresh
 * TestJsonModel is populated from that text and checked with IsSameJsonModel. The test therefore
 * passes only when CreateModel produces the same fixed values that TestDeserializeJson expects.
 */
using UnityEngine;
using zaltanix.json;
using Zenject;

[IntegrationTest.DynamicTest("TestJson")]
[IntegrationTest.Timeout(2f)]
public class TestPopulateJson : MonoBehaviour
{
	public IJsonSystem jsonSystem;
	
	void Start()
	{
		DoTest();
	}

	public void DoTest()
	{
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		DiContainer container = sceneContext.Container;
		
		jsonSystem = container.Resolve<IJsonSystem>();

		TestJsonModel model = TestSerializeJson.CreateModel();

		string jsonText = jsonSystem.SerializeObject(model);

		TestJsonModel testModel = new TestJsonModel();
		jsonSystem.PopulateObject(jsonText, testModel);

		if(TestDeserializeJson.IsSameJsonModel(testModel))
		{
			IntegrationTest.Pass();
		}
		else
		{
			IntegrationTest.Fail();
		}
    }
}
