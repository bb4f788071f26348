/*
 * A MonoBehaviour whose Start and Update bodies are both empty, so placing it in a scene runs no
 * test steps.
 */
using System.Collections.Generic;
using UnityEngine;
using zaltanix;
using zaltanix.corebase;
using List = zaltanix.corebase.List;
using Zenject;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.engine;
using zaltanix.coreserver.calls.character;
using zaltanix.game;
using zaltanix.core.model.character;

public class CharacterEvolveTest : MonoBehaviour
{
   
    void Start()
    {
       
    }
	

	void Update()
	{
		
	}
	
}
