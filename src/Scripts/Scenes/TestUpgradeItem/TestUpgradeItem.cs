/*
 * Registers a guest user, then asks the server to improve the item in position 0 of the CRAFTING
 * inventory. The test passes only if that item's model reports level 1 once the call succeeds. The
 * item model is fetched from the "localplayer" game model before the call and checked afterwards,
 * so the result depends on the call updating that same object.
 */
using zaltanix.coreserver.calls.buildingservice;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.engine;
using zaltanix.corebase.user;
using UnityEngine;
using Zenject;
using Zaltanix.Game;
using zaltanix.corebase;
using zaltanix.coreserver.calls;


[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30f)]
public class TestUpgradeItem : MonoBehaviour
{

    [Inject]
    public IWebCallEngine webEngine;

    [Inject]
    public ServerTimeController timeController;

    [Inject(Id = "localplayer")]
    public IGameDynamicModel dynamicData;

    private CallUserRegister callRegister;
    private UserController player;
    private DiContainer Container;

    // Use this for initialization
    void Start () {
        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        Container = sceneContext.Container;

         
        callRegister = Container.Resolve<CallUserRegister>();
		player = Container.Resolve<UserController>();
		timeController = Container.Resolve<ServerTimeController>();
        // The named binding "localplayer" selects the game model instance. It replaces whatever
        // was injected into dynamicData.
        dynamicData = Container.Resolve<IGameDynamicModel>("localplayer");

		callRegister.device = "EDITOR TEST DEVICE";
		callRegister.Call(callObject => {
            CallUserRegister response = callObject as CallUserRegister;
            if (!player.GetNick().StartsWith("guest") || string.IsNullOrEmpty(response.session)) {
                IntegrationTest.Fail();
            } else {
                DoUpgradeTest();
            }
        }, callObject => {
            IntegrationTest.Fail();
        });
    }



    private void DoUpgradeTest() {    
       
        CallImproveItem callImproveItem = Container.Resolve<CallImproveItem>();

        InventoryDynamicModel crafting =  dynamicData.GetInventory("CRAFTING");         
        Slot itemSlot = crafting.GetSlotByPosition(0);
        // The slot gives only an item id, and the full item model is looked up through the game
        // model.
        ItemDynamicModel itemModel = dynamicData.GetItem(itemSlot.itemId);     
        callImproveItem.DynamicItemId = itemModel.id;
        callImproveItem.Time = timeController.GetServerTimestamp();
    
        callImproveItem.Call( callObject =>{           
            // This check runs on the object fetched before the call, so it passes only if the call
            // updated that instance to level 1.
            if (itemModel.level == 1) {
                IntegrationTest.Pass();
            } else {
                IntegrationTest.Fail();
            }   
        },callObject=>{IntegrationTest.Fail();});
    }
}
