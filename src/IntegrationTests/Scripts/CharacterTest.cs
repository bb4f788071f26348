/*
 * Integration test that registers a user through a CallUserRegister resolved from the scene
 * container. It fails unless the player's nick starts with "guest" and a session string came back.
 * On success it calls DoCallTest, which has no body, so nothing here calls Pass after that.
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
using System;
using zaltanix.game;
using zaltanix.core.model.character;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;

public class CallCharacterTest : MonoBehaviour
{
    [Inject]
    public IWebCallEngine webEngine;

    [Inject]
    public ServerTimeController timeController;

    [Inject(Id = "localplayer")]
    public IGameDynamicModel dynamicData;


    CallUserRegister callRegister;
    CallCharacterEvolve callCharacterEvolve;

    UserController player;
    void Start()
    {
        var context = FindObjectOfType<SceneContext>();
        var container = context.Container;

        callRegister = container.Resolve<CallUserRegister>();
        callCharacterEvolve = container.Resolve<CallCharacterEvolve>();
        player = container.Resolve<UserController>();
        // Replaces the injected timeController with the instance resolved from the scene
        // container.
        timeController = container.Resolve<ServerTimeController>();

        callRegister.device = "EDITOR TEST DEVICE";
        callRegister.Call(callObject =>
        {

            var callSession = (CallUserRegister)callObject;
            // Either check failing is enough to fail: a nick without the "guest" prefix, or a null
            // or empty session.
            if (!player.GetNick().StartsWith("guest") || string.IsNullOrEmpty(callSession.session))
            {
                IntegrationTest.Fail();
            }
            else
            {
                DoCallTest();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

    void DoCallTest()
    {
    }
}
