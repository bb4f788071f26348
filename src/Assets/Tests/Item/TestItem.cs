/*
 * Integration test for the item system, run against a real server session. Start takes the Zenject
 * container from the scene's SceneContext. It subscribes to global sync errors, then registers a
 * user. On success DoTest resolves the services and fills the item and inventory warehouses from
 * the local player's dynamic model. It then looks up the player base and equipment inventories and
 * runs the crafting check. Each check calls ItemSystem, waits briefly, then reads inventory state
 * back. A check that fails calls Fail, which sets _failed, so DoTest ends without passing.
 */
using zaltanix;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.item;
using zaltanix.coreserver.calls.user;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using UnityEngine;
using Zenject;
using System;

[IntegrationTest.DynamicTest("TestItem")]
[IntegrationTest.Timeout(30.0f)]
public class TestItem : MonoBehaviour
{
	#region init

	private ItemSystem _itemSystem;
	private IWarehouse<Item> _itemWarehouse;
	private IWarehouse<Inventory> _inventoryWarehouse;
	private IGameDynamicModel _gameDynamicModel;
	private IGameStaticModel _gameStaticModel;
	private DiContainer _container;
	private IMessageBusGlobalSubscriber _messageBus;
	private bool _failed = false;

	void Start()
	{
		// A SceneContext must be in the scene when Start runs; otherwise FindObjectOfType returns
		// null and reading Container throws.
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		_container = sceneContext.Container;

		TestRegister();
	}

	private void TestRegister()
	{
		_messageBus = _container.Resolve<IMessageBusGlobalSubscriber>();
		// Subscribed before registering, so a sync error at any point in the run fails the test.
		_messageBus.SubscribeToGlobalBus<SyncErrorEvent>(OnSyncError);

		CallUserRegister call = _container.Resolve<CallUserRegister>();
		// The UTC timestamp suffix gives the device string a different value on each run.
		call.device = "EDITOR TEST DEVICE-" + DateTime.UtcNow;
		call.Call(callObject =>
		{
			StartCoroutine(DoTest());
		},
			callObject =>
		{
			IntegrationTest.Fail("Login error");
		});
	}

	private void OnSyncError(IMessageBusEvent busEvent)
	{
		IntegrationTest.Fail("Sync error");
	}

	#endregion

	private Inventory inventory;
	private Inventory equipment;

	private System.Collections.IEnumerator DoTest()
	{
		_itemSystem = _container.Resolve<ItemSystem>();
		_itemWarehouse = _container.Resolve<IWarehouse<Item>>();
		_inventoryWarehouse = _container.Resolve<IWarehouse<Inventory>>();
		_gameDynamicModel = _container.Resolve<IGameDynamicModel>("localplayer");
		_gameStaticModel = _container.Resolve<IGameStaticModel>();

		// Runs before the inventory lookups below, because Find reads from the warehouses it
		// fills.
		InitWarehouses();

		InventoryDynamicModel inventoryDynamicModel = _gameDynamicModel.GetInventoryByTemplateId("PLAYERBASE");
		inventory = _inventoryWarehouse.Find(inventoryDynamicModel.id);

		inventoryDynamicModel = _gameDynamicModel.GetInventoryByTemplateId("EQUIPMENT");
		equipment = _inventoryWarehouse.Find(inventoryDynamicModel.id);

		yield return StartCoroutine(TestCraftItem());

		// A failed sub-test has already set _failed, so this returns before the one-second wait
		// and Pass.
		if(_failed)
			yield break;

		yield return new WaitForSeconds(1.0f);
		
		IntegrationTest.Pass();
	}

	private void InitWarehouses()
	{
		// POPULATING ITEM WAREHOUSE
		foreach(string itemId in _gameDynamicModel.Items)
		{
			ItemDynamicModel itemDM = _gameDynamicModel.GetItem(itemId);
			ItemStaticModel itemSM = _gameStaticModel.GetItem(itemDM.templateId);
			Item item = _container.Resolve<Item>();
			item.Init(itemSM, itemDM);
			
			_itemWarehouse.Register(itemId, item);
		}

		// Items are registered before inventories because each Inventory.Init is given the item
		// warehouse. ResolvePending is called once after each loop, when all entries of that kind
		// are registered.
		_itemWarehouse.ResolvePending();

		// POPULATING INVENTORY WAREHOUSE
		foreach(string inventoryId in _gameDynamicModel.Inventories)
		{
			InventoryDynamicModel inventoryDM = _gameDynamicModel.GetInventory(inventoryId);
			InventoryStaticModel inventorySM = _gameStaticModel.GetInventory(inventoryDM.templateId);
			Inventory inventory = _container.Resolve<Inventory>();
			inventory.Init(inventorySM, inventoryDM, _itemWarehouse, _gameDynamicModel);
			
			_inventoryWarehouse.Register(inventoryId, inventory);
		}

		_inventoryWarehouse.ResolvePending();
	}

	private System.Collections.IEnumerator TestMove()
	{
		Item originalItem = inventory.GetItemBySlotPosition(0);
		
		// Moves slot 0 of the player base inventory to slot 2 of the equipment inventory. After
		// 0.2 seconds, the same Item instance is expected there; the comparison is by reference.
		int error = _itemSystem.Move(inventory.Id, 0, equipment.Id, 2);
		
		if(error != ErrorCodes.ItemsNone)
		{
			Fail("TestMove error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		Item item = equipment.GetItemBySlotPosition(2);
		
		if(item != originalItem)
		{
			Fail("TestMove not same item");
		}
		
		yield return new WaitForSeconds(0.2f);
    }

	private System.Collections.IEnumerator TestSwap()
	{
		Item originalItem = inventory.GetItemBySlotPosition(1);
		
		// Swaps slots 1 and 3 within the player base inventory, so the item first read from slot 1
		// must then be found in slot 3.
		int error = _itemSystem.Swap(inventory.Id, 1, 3);
		
		if(error != ErrorCodes.ItemsNone)
		{
			Fail("TestSwap error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		Item item = inventory.GetItemBySlotPosition(3);
		
		if(item != originalItem)
		{
			Fail("TestSwap not same item");
		}
		
		yield return new WaitForSeconds(0.2f);
    }

	private System.Collections.IEnumerator TestRemove()
	{
		Item originalItem = inventory.GetItemBySlotPosition(2);
		
		// Removes the item's full quantity from slot 2, so the slot is expected to read back as
		// null.
		int error = _itemSystem.Remove(inventory.Id, 2, originalItem.Quantity);
		
		if(error != ErrorCodes.ItemsNone)
		{
			Fail("TestSwap error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		Item item = inventory.GetItemBySlotPosition(2);
		
		if(item != null)
		{
			Fail("TestSwap item shouldn't be in the slot");
		}
		
		yield return new WaitForSeconds(0.2f);
    }

	private System.Collections.IEnumerator TestImprove()
	{
		Inventory inventoryModel = _inventoryWarehouse.Find("CRAFTING");
		Item item = inventoryModel.GetItemBySlotPosition(0);
		int error = _itemSystem.ImproveItem(item.Id, inventoryModel, null);
		
		if(error != ErrorCodes.ItemsNone)
		{
			Fail("TestSwap error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.5f);

		Item newItem = inventoryModel.GetItemBySlotPosition(0);
		
		if(item.Level != 2)
		{
			Fail("TestImprove item level should be 2");
		}
    }

	private System.Collections.IEnumerator TestCraftItem()
	{
		Inventory inventoryModel = _inventoryWarehouse.Find("CRAFTING");
		ItemStaticModel itemModel = _gameStaticModel.GetItem("ITEM_CRAFTING_2");
		// Counts entries before crafting. After a half-second wait, exactly one more is expected;
		// for example, 3 entries before must become 4.
		int itemsBefore = inventoryModel.Data.Count();
		int error = _itemSystem.CraftItem(itemModel.id, inventoryModel, null, 1);
		
		if(error != ErrorCodes.ItemsNone)
		{
			Fail("TestSwap error: " + error);
			yield break;
		}
		
		yield return new WaitForSeconds(0.5f);

		Item newItem = inventoryModel.GetItemBySlotPosition(0);

		if(inventoryModel.Data.Count() != itemsBefore + 1)
		{
			Fail("TestCraftItem no crafted item in the inventory");
		}
	}

	/// <summary>
	/// Also records the failure in _failed, so DoTest can stop before calling Pass.
	/// </summary>
	private void Fail(string text)
	{
		IntegrationTest.Fail(text);
		_failed = true;
	}
}
