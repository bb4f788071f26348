/*
 * Registers a guest user, then requests that the gold warehouse be filled with percentage 1. The
 * test passes when the player's gems went down and gold went up. Gem and gold totals are read from
 * the "localplayer" UserModel before the call and compared in its success callback, so the check
 * depends on the call updating that model.
 */
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.engine;
using zaltanix.corebase.user;
using UnityEngine;
using Zenject;

[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30)]
public class TestFillWarehouseCall : MonoBehaviour
{

    public IWebCallEngine webEngine;

    private CallUserRegister callRegister;
    private CallInApp callInApp;
    private CallTestTid callTestTid;

    private CallUserFillWarehouse callFillWarehouse;

    private UserModel player;
    private UserController userController;
    private UserView userView;

    private CallFactory callFactory;

    void Start()
    {
        // A ZenjectBinding component is added before dependencies are resolved from the scene
        // container.
        gameObject.AddComponent<ZenjectBinding>();     
        DoTest();
    }

    public void DoTest()
    {
        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        var _container = sceneContext.Container;

        webEngine = _container.Resolve<IWebCallEngine>();
        callRegister = _container.Resolve<CallUserRegister>();
        callFactory = _container.Resolve<CallFactory>();
        player = _container.Resolve<UserModel>("localplayer");
        userController = _container.Resolve<UserController>();
        userView = _container.Resolve<UserView>("localUserView");




        callRegister.device = "EDITOR TEST DEVICE";
        callRegister.Call(callObject =>
        {
            CallUserRegister response = callObject as CallUserRegister;
            // Registration counts as a success only with a "guest" nick and a non-empty session.
            // Anything else fails before the fill is attempted.
            if (!userController.GetNick().StartsWith("guest") || string.IsNullOrEmpty(response.session))
            {
                IntegrationTest.Fail();
            }
            else
            {
                DoFill();
            }
        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

    public void DoFill()
    {

        int gems = player.resources["gems"].Value;
        int gold = player.resources["gold"].Value;


        // The call object comes from CallFactory.Create rather than from the container, and it is
        // configured with a resource name and a fill fraction of 1f.
        callFillWarehouse = callFactory.Create<CallUserFillWarehouse>();
        callFillWarehouse.resource = "gold";
        callFillWarehouse.percentage = 1f;

        callFillWarehouse.Call(callObject =>
        {
            // Both comparisons are strict, so an unchanged value for either resource fails the
            // test.
            if(player.resources["gems"].Value < gems && player.resources["gold"].Value > gold)
            {
                IntegrationTest.Pass();
            }
            else
            {
                IntegrationTest.Fail();
            }


        }, callObject =>
        {
            IntegrationTest.Fail();
        });
    }

  



}
