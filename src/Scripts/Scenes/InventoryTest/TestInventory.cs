/*
 * Runs a chained inventory integration test against the server. It registers a guest user, swaps
 * two slots in the PLAYERBASE inventory, moves an item from PLAYERBASE into EQUIPMENT, and removes
 * one unit of an item from PLAYERBASE. Each step starts only from the success callback of the step
 * before it, so the order is fixed, and any failed check or failed call ends the run with
 * IntegrationTest.Fail. Each step reads inventory models before its call and compares them with
 * the same models afterwards, so it depends on the call updating that game data in place. Only the
 * last step reports a pass.
 */
using zaltanix.coreserver.calls.inventoryService;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.engine;
using zaltanix.corebase.user;
using UnityEngine;
using Zenject;
using Zaltanix.Game;
using zaltanix.corebase;
using zaltanix.coreserver.calls;


public class TestInventory : MonoBehaviour
{

    [Inject]
    public IWebCallEngine webEngine;

    [Inject]
    public ServerTimeController timeController;

    private CallUserRegister callRegister;
    private UserController player;

  
  
    void Start ()
    {
        // Dependencies come from the scene's Zenject container, found at runtime. timeController
        // is reassigned here, and the later steps use this instance for their timestamps.
        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        var _container = sceneContext.Container;

		callRegister = _container.Resolve<CallUserRegister>();
		player = _container.Resolve<UserController>();
		timeController = _container.Resolve<ServerTimeController>();

		callRegister.device = "EDITOR TEST DEVICE";
		callRegister.Call(callObject => {
            CallUserRegister response = callObject as CallUserRegister;
            // Registration counts as a success only when the player's nick starts with "guest" and
            // the response carries a non-empty session. The second lambda handles a failed call.
            if (!player.GetNick().StartsWith("guest") || string.IsNullOrEmpty(response.session)) {
                IntegrationTest.Fail();
            } else {
                DoSwapTest();
            }
        }, callObject => {
            IntegrationTest.Fail();
        });
	}


    private void DoSwapTest()
    {
        
        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        var _container = sceneContext.Container;
        var webEngine = _container.Resolve<IWebCallEngine>();
        var CallSwap = _container.Resolve<CallSwap>();
        // dynamicData is cast to GameDynamicModel to reach its inventories dictionary, and the
        // first inventory whose templateId is "PLAYERBASE" is used.
        var data = CallSwap.dynamicData as GameDynamicModel;


        InventoryDynamicModel inventory = null;
        foreach (InventoryDynamicModel invenV in data.inventories.Values) {
            if (invenV.templateId == "PLAYERBASE") {
                inventory = invenV;
                break;
            }
        }


        // These slots are captured before the call so their item ids can be compared afterwards.
        // For example, if slot 0 held item A and slot 1 held item B, the swap passes only when
        // slot 0 holds B and slot 1 holds A.
        Slot oldSlot_0 = inventory.GetSlotByPosition(0);
        Slot oldSlot_1 = inventory.GetSlotByPosition(1);

        CallSwap.SourceInventoryId = inventory.id;
        CallSwap.SoruceSlotID = "1";
        CallSwap.TargetSlotID = "0";
        CallSwap.Time = timeController.GetServerTimestamp();

        
        CallSwap.Call(callObject => {

            Slot old_0 = oldSlot_0;
            Slot old_1 = oldSlot_1;
            Slot new_0 = inventory.GetSlotByPosition(0);
            Slot new_1 = inventory.GetSlotByPosition(1);

            // This only writes a log line when position 0 still returns the same Slot instance
            // after the call. It does not affect the result.
            if (ReferenceEquals(old_0, new_0)) {
                Debug.Log("Iguales");
            }


            if (new_0.itemId == oldSlot_1.itemId && new_1.itemId == oldSlot_0.itemId) {   
                DoMoveTest();
            } else {
                IntegrationTest.Fail();
            }

        }, callObject =>{
            IntegrationTest.Fail();
        });



    }

   // Mover de base a equipment
    private void DoMoveTest()
    {
        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        var _container = sceneContext.Container;
        var webEngine = _container.Resolve<IWebCallEngine>();
        var CallMove = _container.Resolve<CallMove>();
        var data = CallMove.dynamicData as GameDynamicModel;

   

        InventoryDynamicModel sourceInventory = null;
        InventoryDynamicModel targetInventory = null;

        foreach (InventoryDynamicModel invenV in data.inventories.Values) {
            if (invenV.templateId.Equals("PLAYERBASE")) {
                sourceInventory = invenV;
            }
            else if (invenV.templateId.Equals("EQUIPMENT")) {
                targetInventory = invenV;
            }
        }

        // The item in PLAYERBASE position 0 is expected to appear in EQUIPMENT position 1 after
        // the move.
        Slot oldSlot = sourceInventory.GetSlotByPosition(0);       

        CallMove.SourceInventoryId = sourceInventory.id;   
        CallMove.TargetInventoryId = targetInventory.id;               
        CallMove.SoruceSlotID = "0";      
        CallMove.TargetSlotID = "1";  
        CallMove.Time = timeController.GetServerTimestamp();



        CallMove.Call(callObject => {
            Slot newSlot = targetInventory.GetSlotByPosition(1);

            if (newSlot == Slot.NullSlot) {
                IntegrationTest.Fail();
            }

            if (newSlot.itemId == oldSlot.itemId) {
                DoRemoveTest();
            } else {
                IntegrationTest.Fail();
            }
        }, callObject => {
            IntegrationTest.Fail();
        });
       

    }

    private void DoRemoveTest() {
        var sceneContext = GameObject.FindObjectOfType<SceneContext>();
        var _container = sceneContext.Container;
        var webEngine = _container.Resolve<IWebCallEngine>();
        var CallRemove = _container.Resolve<CallRemove>();
        var data = CallRemove.dynamicData as GameDynamicModel;

        InventoryDynamicModel playerBase = null;

        foreach (InventoryDynamicModel invenV in data.inventories.Values) {
            if (invenV.templateId.Equals("PLAYERBASE")) {
                playerBase = invenV;
            }
        }

        // The item id in PLAYERBASE position 1 is read before the call. Count is taken before the
        // removal so the change can be measured.
        Slot slot = playerBase.GetSlotByPosition(1);

        CallRemove.SourceInventoryId = playerBase.id;
        CallRemove.ItemId = slot.itemId;
        CallRemove.Quantity = 1;
        CallRemove.Time = timeController.GetServerTimestamp();
         
        int count = playerBase.Count();

        CallRemove.Call(callObject => {
            Slot removedSlot = playerBase.GetSlotByItemId(slot.itemId);
            int count2 = playerBase.Count();


            // The test passes only if that item id can no longer be found and Count dropped by
            // exactly one. For example, 5 before the call must become 4 after it.
            if (removedSlot == Slot.NullSlot && count - 1 == count2) {
                IntegrationTest.Pass();
            } else {
                IntegrationTest.Fail();
            }
        }, callObject => {
            IntegrationTest.Fail();
        });
    }


}
