/*
 * An integration test with a two-second limit. It serializes a known model with the scene's JSON
 * system, deserializes the text, and passes only if TestDeserializeJson.IsSameJsonModel accepts
 * the result; otherwise the failure message includes the JSON text.
 */
using System.Collections.Generic;
using UnityEngine;
using zaltanix.json;
using Zenject;

[IntegrationTest.DynamicTest("TestJson")]
[IntegrationTest.Timeout(2f)]
public class TestSerializeJson : MonoBehaviour
{
	void Start()
	{
		IJsonSystem jsonSystem = FindObjectOfType<SceneContext>().Container.Resolve<IJsonSystem>();
		string jsonText = jsonSystem.SerializeObject(CreateModel());
		IntegrationTest.Assert(TestDeserializeJson.IsSameJsonModel(jsonSystem.DeserializeObject<TestJsonModel>(jsonText)), "Round trip differs: " + jsonText);
		IntegrationTest.Pass();
	}

	public static TestJsonModel CreateModel()
	{
		// The dictionary gets keys 0 to 2. Entry i holds arrays of length i+1, with ints 0 to i
		// and strings ending in 0 to i, so entry 2 holds {0, 1, 2}.
		TestJsonModel model = new TestJsonModel { value1 = 1, value2 = "hola que tal", value3 = 3.5f, internalDictionary = new Dictionary<int, TestJsonModel.TestJsonModelInternal>() };
		for (int i = 0; i < 3; ++i)
		{
			TestJsonModel.TestJsonModelInternal internalModel = new TestJsonModel.TestJsonModelInternal { otherValue1 = new int[i + 1], otherValue2 = new string[i + 1] };
			for (int j = 0; j <= i; ++j)
			{
				internalModel.otherValue1[j] = j;
				internalModel.otherValue2[j] = "adios" + j;
			}
			model.internalDictionary[i] = internalModel;
		}
		return model;
	}
}
