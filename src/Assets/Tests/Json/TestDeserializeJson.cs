/*
 * Deserializes a fixed JSON string into TestJsonModel through the container's IJsonSystem and
 * passes only if IsSameJsonModel accepts the result. IsSameJsonModel is public and static, so
 * TestPopulateJson checks its round trip against the same expected values. Each check returns
 * false as soon as one field differs.
 */
using UnityEngine;
using zaltanix.json;
using Zenject;

[IntegrationTest.DynamicTest("TestJson")]
[IntegrationTest.Timeout(2f)]
public class TestDeserializeJson : MonoBehaviour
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

		// The dictionary keys are JSON strings "0" to "2" while the model uses int keys, so the
		// json system has to convert them for ContainsKey(i) below to succeed.
		string jsonText = "{\"value1\":1,\"value2\":\"hola que tal\",\"value3\":3.5,\"internalDictionary\":{\"0\":{\"otherValue1\":[0],\"otherValue2\":[\"adios0\"]},\"1\":{\"otherValue1\":[0,1],\"otherValue2\":[\"adios0\",\"adios1\"]},\"2\":{\"otherValue1\":[0,1,2],\"otherValue2\":[\"adios0\",\"adios1\",\"adios2\"]}}}";

		TestJsonModel testModel = jsonSystem.DeserializeObject<TestJsonModel>(jsonText);

		if(IsSameJsonModel(testModel))
		{
			IntegrationTest.Pass();
		}
		else
		{
			IntegrationTest.Fail();
		}
    }

	public static bool IsSameJsonModel(TestJsonModel model)
	{
		if(model.value1 != 1)
			return false;
		if(model.value2 != "hola que tal")
			return false;
		// 3.5 is exactly representable as a float, so a direct inequality is exact here.
		if(model.value3 != 3.5f)
		    return false;
		if(model.internalDictionary.Count != 3)
		   	return false;
		   
		// Internal
		for(int i=0; i<3; ++i)
		{
			if(!model.internalDictionary.ContainsKey(i))
				return false;

			TestJsonModel.TestJsonModelInternal internalModel = model.internalDictionary[i];

			if(internalModel == null)
				return false;

		    // Entry i holds i + 1 items. For i = 2, otherValue1 must be [0,1,2] and otherValue2
		    // must be "adios0", "adios1", "adios2".
		    int length = i + 1;

			if(internalModel.otherValue1.Length != length)
				return false;

			if(internalModel.otherValue2.Length != length)
				return false;

			for(int j=0; j<length; ++j)
			{
				if(internalModel.otherValue1[j] != j)
					return false;
				
				if(internalModel.otherValue2[j] != "adios" + j)
					return false;
			}
		}

		return true;
		
    }
}
