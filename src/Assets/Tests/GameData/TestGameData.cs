/*
 * Reads game_data.json from the project's Assets/Tests/GameData folder and populates the TestData
 * object from it through the resolved IJsonSystem. It then logs every building in the static game
 * model and passes.
 */
using UnityEngine;
using zaltanix.corebase;
using zaltanix.json;
using Zenject;
using System.IO;
using System;

namespace zaltanix.test.gamedata
{
	[IntegrationTest.DynamicTest("TestGameData")]
	public class TestGameData: MonoBehaviour
	{
		[HideInInspector]
		public IJsonSystem jsonSystem;
		
		public TestData data;
		[HideInInspector]
		public string json;
		
		void Start()
		{
			ResolveReferences();
			DoTest();
		}

		void ResolveReferences()
		{		
			SceneContext sceneContext = FindObjectOfType<SceneContext>();
			DiContainer container = sceneContext.Container;
			
			jsonSystem = container.Resolve<IJsonSystem>();

			// gameData is set to the container's IGameStaticModel before PopulateObject runs, and
			// the Buildings loop below reads that same reference.
			data.gameData = container.Resolve<IGameStaticModel>();

			// ReadAllText throws if the file is absent, and that exception escapes Start before
			// DoTest runs.
			json = File.ReadAllText(Application.dataPath + "/Tests/GameData/game_data.json");
		}

		void DoTest()
		{
			try
			{
				Debug.Log("#Test# Deserializing Json: " + json);

				jsonSystem.PopulateObject(json, data);
			}
			catch(Exception error)
			{
				IntegrationTest.Fail("Failed to deserialize json. Error: " +  error);
			}

			foreach(string building in data.gameData.Buildings)
			{
				Debug.Log("#Test# " + building);
			}
			
			IntegrationTest.Pass();

		}

		
	}
}
