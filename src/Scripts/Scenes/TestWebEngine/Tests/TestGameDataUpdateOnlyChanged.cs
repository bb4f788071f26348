/*
 * Checks that a login refreshes only the game data whose CRC no longer matches the server. It
 * clears the kernel's game data and registers a guest. It then overwrites amount1 of one in-app
 * entry in memory, and replaces the "inGames" CRC while overwriting the amount of one in-game
 * entry. After CallUserLogin succeeds, the in-app value must still hold its overwritten number,
 * and the in-game value must have been replaced.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.engine;
using zaltanix.corebase.user;
using zaltanix.corebase;
using UnityEngine;
using Zenject;
using zaltanix.game.scenes;
using zaltanix.kernel;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30)]
public class TestGameDataUpdateOnlyChanged : MonoBehaviour
{

    public IWebCallEngine webEngine;

    [Inject]
    public CallUserRegister callRegister;

    private DiContainer Container;
    private UserController userController;
    private UserView userView;
   

    void Start()
    {
        gameObject.AddComponent<ZenjectBinding>();
        DoTest();
    }

    public void DoTest()
    {
        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        Container = sceneContext.Container;


        webEngine = Container.Resolve<IWebCallEngine>();
        callRegister = Container.Resolve<CallUserRegister>();
        userController = Container.Resolve<UserController>();
        userView = Container.Resolve<UserView>("localUserView");

        Kernel kernel = Container.Resolve<Kernel>();
        // Game data is cleared before registering. The later loops need at least one in-app entry
        // and one other in-game entry, otherwise they report a failure.
        kernel.gameData.Clear();


        callRegister.device = "EDITOR TEST DEVICE";
        callRegister.Call(callObject =>
        {
            CallUserRegister response = callObject as CallUserRegister;
            if (!userController.GetNick().StartsWith("guest") || string.IsNullOrEmpty(response.session))
            {
                IntegrationTest.Fail();
            }
            else
            {
                DoManipulateCrcAndUpdate();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }



   private void DoManipulateCrcAndUpdate(){


        Kernel kernel = Container.Resolve<Kernel>();

        string inAppSelected = string.Empty;
        // Only the first in-app id is used. Its amount1 is set to 55555 as a marker that any
        // refresh would overwrite.
        foreach (string id in kernel.gameData.InApps)
        {
            inAppSelected = id;
            var app = kernel.gameData.GetInApp(id);
            app.amount1 = 55555;
            break;
        }

        // An empty id here means there were no in-app entries to alter.
        if (string.IsNullOrEmpty(inAppSelected)) {
            IntegrationTest.Fail("No se ha podido manipular una InApp");
        }


        string crcSelected = string.Empty;

         
        // The in-game entry chosen is the first one whose id differs from the selected in-app id.
        foreach (string id in kernel.gameData.InGames) {         
            var ingame = kernel.gameData.GetInGame(id);
            if(id != inAppSelected){
                crcSelected = id;
                kernel.gameData.SetCrc("inGames", "xxxx"); // Mandamos un CRC incorrecto para que lo refresque sin importar si tiene internet o no
                ingame.amount = 999999;
                break;
            }
        }

        if (string.IsNullOrEmpty(crcSelected))
        {
            IntegrationTest.Fail("No se ha podido manipular el crc de una InGame");
        }


        CallUserLogin callLogin = Container.Resolve<CallUserLogin>();

        // The login's success callback is where the refreshed data is compared against the two
        // markers.
        callLogin.Call(callObject =>
        {
            // The in-app CRC was left untouched, so the 55555 marker surviving login shows that
            // entry was not reloaded.
            if (kernel.gameData.GetInApp(inAppSelected).amount1 != 55555)
            { //si tenemos el CRC correcto no debe de refrescar el dato que hemos machacado en memoria.                 
                IntegrationTest.Fail("La InApp se ha machacado pero el CRC no había cambiado");
            }

            // If the 999999 marker is still present, the in-game entry was not reloaded even
            // though its CRC was replaced.
            if (kernel.gameData.GetInGame(crcSelected).amount == 999999)
            { //Como no teniamos el CRC correcto para este dato lo tiene que refrescar               
                IntegrationTest.Fail("La InGame no se ha machado y habiamos cambiado el CRC para forzarlo");
            }

            // The test passes here only if neither check above has reported a failure.
            IntegrationTest.Pass();
        }, callObject =>
        {
            IntegrationTest.Fail("Fallo al hacer el login");
        });


    }


}
