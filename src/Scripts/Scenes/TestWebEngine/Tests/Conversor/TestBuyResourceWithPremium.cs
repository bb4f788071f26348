/*
 * Registers a guest user, then converts premium currency into 5000 gold and checks the player's
 * resource totals afterwards. The expected gem cost is computed locally by
 * BuildingSystem.GetPremiumForResource before the call. Gems and gold are read from the
 * "localplayer" UserModel first so the values after the call can be compared with them.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.engine;
using zaltanix.corebase.user;
using UnityEngine;
using Zenject;
using zaltanix.buildings;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30)]
public class TestBuyResourceWithPremium : MonoBehaviour
{

    public IWebCallEngine webEngine;


    private CallUserRegister callRegister;
    private CallInApp callInApp;
    private CallTestTid callTestTid;

    private UserModel player;
    private UserController userController;
    private UserView userView;
    private BuildingSystem buildingSystem;

    private CallUserConvertResource.Factory callConvertFactory;
    private CallUserConvertResource callConvert;
  

    // Use this for initialization
    void Start () {


        // A ZenjectBinding component is added to this object before the test resolves its
        // dependencies from the scene container.
        gameObject.AddComponent<ZenjectBinding>();

        DoTest();

    }


    public void DoTest() {

        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        var _container = sceneContext.Container;

        webEngine = _container.Resolve<IWebCallEngine>();
        callRegister = _container.Resolve<CallUserRegister>();
        callConvertFactory =  _container.Resolve<CallUserConvertResource.Factory>();
        player = _container.Resolve<UserModel>("localplayer");
        userController = _container.Resolve<UserController>();
        userView = _container.Resolve<UserView>("localUserView");
        buildingSystem = _container.Resolve<BuildingSystem>();

        callRegister.device = "EDITOR TEST DEVICE";
        callRegister.Call(callObject => {
            CallUserRegister response = callObject as CallUserRegister;
            if (!userController.GetNick().StartsWith("guest") || string.IsNullOrEmpty(response.session)) {
                IntegrationTest.Fail();                
            }
            else {
                DoFill();
            }
        }, callObject => {
            IntegrationTest.Fail();
        });
    }


    public void DoFill() {

        // BuildingSystem is initialised before it is asked for a premium price.
        buildingSystem.Init();


        int conversion = buildingSystem.GetPremiumForResource("gold", 5000);
        int gems = player.resources["gems"].Value;
        int gold = player.resources["gold"].Value;

        // Each conversion call object comes from the factory and is configured with the resource
        // name and amount.
        callConvert = callConvertFactory.Create();
        callConvert.resource = "gold";
        callConvert.amount = 5000;

        callConvert.Call(callObject => {
  
            // The test passes only when gems fell by exactly the locally computed price and gold
            // rose by any amount. For example, with 100 gems and a price of 20, gems must read 80
            // afterwards.
            if (player.resources["gems"].Value == (gems - conversion) && player.resources["gold"].Value > gold) {
                IntegrationTest.Pass();
            } else{
                IntegrationTest.Fail();
            }
           
        }, callObject => {
            IntegrationTest.Fail();
        });
    }


}
