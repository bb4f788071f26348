/*
 * Checks the game's systems directly against a scene container, without clicking through the UI.
 * Most tests first register a user through CallUserRegister and wait for the answer, then call a
 * system and assert on its error code, its callbacks and the models it changes. Several tests also
 * wait frames so that server answers can update the data behind the live objects. The remaining
 * tests cover dependency bindings, inbox sorting, quest group building and scripted integration
 * tests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Utils;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Game;
using zaltanix;
using zaltanix.buildings;
using zaltanix.chests;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls.user;
using zaltanix.gacha;
using zaltanix.inapp;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.core.model.character;
using Zenject;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class SystemsTests
    {
        /// <summary>
        /// Builds the scene with no extra types and waits one frame, then takes the container from
        /// the SceneContext the build created.
        /// </summary>
        private static DiContainer Scene()
        {
            Example.Scene.Build(Enumerable.Empty<Type>(), null);
            Host.Frames(1);
            return UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        }

        /// <summary>
        /// Registers a user on top of a fresh scene and waits up to 5 seconds for the success
        /// callback. The error callback does nothing, so a failure shows up only as the assert on
        /// done.
        /// </summary>
        internal static DiContainer LoggedIn()
        {
            DiContainer container = Scene();
            bool done = false;
            CallUserRegister call = container.Resolve<CallUserRegister>();
            call.device = "SYSTEMS TEST";
            call.Call(c => done = true, c => { });
            Host.RunUntil(() => done, 5f);
            Assert.True(done);
            return container;
        }

        /// <summary>
        /// Builds Item and Inventory objects from the local player's dynamic model and registers
        /// them by id. Items come first because each inventory's Init takes the item warehouse. The
        /// CRAFTING inventory is handed back through the out parameter.
        /// </summary>
        private static ItemSystem Items(DiContainer container, out Inventory crafting)
        {
            var dynamicModel = container.Resolve<IGameDynamicModel>("localplayer");
            var staticModel = container.Resolve<IGameStaticModel>();
            var items = container.Resolve<IWarehouse<Item>>();
            var inventories = container.Resolve<IWarehouse<Inventory>>();
            foreach (string id in dynamicModel.Items)
            {
                var item = container.Resolve<Item>();
                item.Init(staticModel.GetItem(dynamicModel.GetItem(id).templateId), dynamicModel.GetItem(id));
                items.RegisterAndResolve(id, item);
            }
            foreach (string id in dynamicModel.Inventories)
            {
                var inventory = container.Resolve<Inventory>();
                inventory.Init(staticModel.GetInventory(id), dynamicModel.GetInventory(id), items, dynamicModel);
                inventories.RegisterAndResolve(id, inventory);
            }
            crafting = inventories.Find("CRAFTING");
            return container.Resolve<ItemSystem>();
        }

        [Fact]
        public void ItemActionsApplyAtOnceAndTheServerAgrees()
        {
            DiContainer container = LoggedIn();
            Inventory crafting;
            ItemSystem items = Items(container, out crafting);
            var inventories = container.Resolve<IWarehouse<Inventory>>();
            Inventory playerBase = inventories.Find("PLAYERBASE"), equipment = inventories.Find("EQUIPMENT");
            Item first = playerBase.GetItemBySlotPosition(0), second = playerBase.GetItemBySlotPosition(1), third = playerBase.GetItemBySlotPosition(2);

            // Each action returns ItemsNone, and the objects move at once, before any frame
            // passes.
            Assert.Equal(ErrorCodes.ItemsNone, items.Move("PLAYERBASE", 0, "EQUIPMENT", 3));
            Assert.Equal(ErrorCodes.ItemsNone, items.Swap("PLAYERBASE", 1, 5));
            Assert.Equal(ErrorCodes.ItemsNone, items.Remove("PLAYERBASE", 2, 1));
            Assert.Same(first, equipment.GetItemBySlotPosition(3));
            Assert.Same(second, playerBase.GetItemBySlotPosition(5));
            Assert.Null(playerBase.GetItemBySlotPosition(2));
            // After 10 frames the inventories' data agrees as well: the moved and swapped item ids
            // are in their new slots and the removed item has no slot.
            Host.Frames(10);
            Assert.Equal(first.Id, equipment.Data.GetSlotByPosition(3).itemId);
            Assert.Equal(second.Id, playerBase.Data.GetSlotByPosition(5).itemId);
            Assert.Equal(Slot.NullSlot, playerBase.Data.GetSlotByItemId(third.Id));
            Assert.Null(playerBase.GetItemBySlotPosition(0));
        }

        [Fact]
        public void ItemSystemAnswersEachErrorFromItsCase()
        {
            DiContainer container = LoggedIn();
            Inventory crafting;
            ItemSystem items = Items(container, out crafting);
            Assert.Equal(ErrorCodes.ItemsInventoryNotFound, items.Move("NOPE", 0, "EQUIPMENT", 0));
            // Slot 3 of EQUIPMENT is accepted with this data, so slot 4 is past its range.
            Assert.Equal(ErrorCodes.ItemsInvalidSlot, items.Move("PLAYERBASE", 0, "EQUIPMENT", 4));
            Assert.Equal(ErrorCodes.ItemsSlotEmpty, items.Swap("PLAYERBASE", 7, 0));
            // Slot 1 of PLAYERBASE is filled in the starting data, so moving onto it reports an
            // occupied slot.
            Assert.Equal(ErrorCodes.ItemsSlotOccupied, items.Move("PLAYERBASE", 0, "PLAYERBASE", 1));
            // Removing 2 fails, so slot 0 holds a quantity of less than 2.
            Assert.Equal(ErrorCodes.ItemsNotEnoughQuantity, items.Remove("PLAYERBASE", 0, 2));
            // The item is looked up by id in EQUIPMENT, while it actually sits in CRAFTING.
            Assert.Equal(ErrorCodes.ItemsItemNotFound, items.ImproveItem(crafting.GetItemBySlotPosition(0).Id, container.Resolve<IWarehouse<Inventory>>().Find("EQUIPMENT"), null));
            Assert.Equal(ErrorCodes.ItemsTemplateNotFound, items.CraftItem("NOPE", crafting, null, 1));
            string crafted = null;
            // The crafting callback records the new item's id, and the frames let it arrive before
            // the comparison.
            Assert.Equal(ErrorCodes.ItemsNone, items.CraftItem("ITEM_CRAFTING_2", crafting, call => crafted = call.itemId, 1));
            Host.Frames(10);
            // The crafted item takes slot 1, next to the item already in slot 0. A second craft
            // then finds no free slot.
            Assert.Equal(crafted, crafting.GetItemBySlotPosition(1).Id);
            Assert.Equal(ErrorCodes.ItemsInventoryFull, items.CraftItem("ITEM_CRAFTING_2", crafting, null, 1));
        }

        [Fact]
        public void BuildingSystemAnswersEachErrorFromItsCase()
        {
            DiContainer container = LoggedIn();
            BuildingSystem buildings = container.Resolve<BuildingSystem>();
            // The order matters. "mine" is created without the instant path, so it is still under
            // construction: building it again or finishing it early both fail. "tower" is created
            // instantly, so it is not under construction and cannot jump to level 1.
            buildings.Init();
            Assert.Equal(ErrorCodes.BuildingsTemplateNotFound, buildings.Create("b", "NOPE", false));
            Assert.Equal(ErrorCodes.BuildingsNone, buildings.Create("mine", "TEST_MINE", false));
            Assert.Equal(ErrorCodes.BuildingsAlreadyExists, buildings.Create("mine", "TEST_MINE", false));
            Assert.Equal(ErrorCodes.BuildingsNotFound, buildings.Build("nope", 0, false));
            Assert.Equal(ErrorCodes.BuildingsIsBuilding, buildings.Build("mine", 0, false));
            Assert.Equal(ErrorCodes.BuildingsNotFinished, buildings.FinishBuild("mine", false));
            Assert.Equal(ErrorCodes.BuildingsNone, buildings.CreateInstantly("tower", "TOWER", false));
            Assert.Equal(ErrorCodes.BuildingsNotBuilding, buildings.FinishBuild("tower", false));
            Assert.Equal(ErrorCodes.BuildingsWrongLevel, buildings.Build("tower", 1, false));
            Assert.Equal(ErrorCodes.BuildingsNone, buildings.BoostProduction("tower"));
            // A boost may be applied once. The second boost on the same building is refused.
            Assert.Equal(ErrorCodes.BuildingsAlreadyBoosted, buildings.BoostProduction("tower"));
            var user = container.Resolve<UserController>();
            // Adding the negative of the current amount brings gems to zero, so finishing "mine"
            // instantly lacks resources.
            user.AddResourceAmount("gems", -user.GetResourceAmount("gems"));
            Assert.Equal(ErrorCodes.BuildingsNotEnoughResources, buildings.FinishBuildInstantly("mine", false));
        }

        [Fact]
        public void GachaOfNoSpinFailsWithoutCalling()
        {
            // Starting from None lets the assert tell an error callback apart from no callback at
            // all. The error arrives without waiting any frames.
            int error = ErrorCodes.None;
            LoggedIn().Resolve<GachaSpinSystem>().LaunchSpin("NOPE", prizes => { }, code => error = code);
            Assert.Equal(ErrorCodes.NotFound, error);
        }

        [Fact]
        public void InboxHidesExpiredMessagesAndSortsByExpiration()
        {
            // Runs without logging in, since only the local inbox data and the server clock are
            // used.
            DiContainer container = Scene();
            var inbox = container.Resolve<GameDynamicModel>("localplayer").inbox;
            int now = container.Resolve<zaltanix.coreserver.controllers.ServerTimeController>().GetServerTimestamp();
            // "gone" expired one second ago, so only two messages count. The two live ones are
            // sorted by nearest expiration: "soon" at now + 10 before "late" at now + 100.
            inbox["late"] = new InBoxModel { id = "late", expiration = now + 100 };
            inbox["soon"] = new InBoxModel { id = "soon", expiration = now + 10 };
            inbox["gone"] = new InBoxModel { id = "gone", expiration = now - 1 };
            var system = container.Resolve<CoreInBoxSystem>();
            Assert.Equal(2, system.GetMessageCount());
            Assert.Equal(new[] { "soon", "late" }, system.GetSortedMessagesIds());
        }

        [Fact]
        public void ClaimedQuestIsCompletedAndRewarded()
        {
            DiContainer container = LoggedIn();
            var quest = new Quest();
            // The quest starts from fresh dynamic data, and the group's lookup hands back this
            // same quest for any id.
            quest.Init("DAILY_1", container.Resolve<GameStaticModel>().GetQuest("DAILY_1"), new QuestDynamicModel { templateId = "DAILY_1" });
            var group = new QuestGroup();
            group.Init("DAILY_QUEST", null, new QuestGroupDynamicModel { quests = new[] { "DAILY_1" } }, id => quest);
            var user = container.Resolve<UserController>();
            int gems = user.GetResourceAmount("gems");
            bool claimed = false;
            container.Resolve<QuestsSystem>().Claim(group, quest, call => claimed = true, call => { });
            Host.RunUntil(() => claimed, 5f);
            Assert.True(quest.IsCompleted);
            // Claiming completes the quest and adds the first reward amount of its template to the
            // gem count read beforehand.
            Assert.Equal(gems + quest.Template.reward_amount[0], user.GetResourceAmount("gems"));
        }

        [Fact]
        public void SaleOfNoIdFailsNotFound()
        {
            CallPurchaseSale failed = null;
            // The failure callback runs before Purchase returns. If it never ran, failed would
            // stay null and reading errorCode would throw.
            LoggedIn().Resolve<SalesSystem>().Purchase("NOPE", call => { }, call => failed = call);
            Assert.Equal(ErrorCodes.NotFound, failed.errorCode);
        }

        [Fact]
        public void InboxCheckerShowsTheMessageAndAcceptingClaimsIt()
        {
            DiContainer container = LoggedIn();
            var user = container.Resolve<UserController>();
            int gems = user.GetResourceAmount("gems");
            // The fourth dependency is passed as null.
            var checker = new zaltanix.idlecats.Util.InBoxChecker(container.Resolve<CoreInBoxSystem>(), container.Resolve<GameDynamicModel>("localplayer"),
                container.Resolve<zaltanix.ui.MenuProvider>(), null, container.Resolve<Zaltanix.Core.Analytics.IAnalyticsProvider>());
            // A freshly registered user has a welcome message. Refreshing shows it in the label
            // popup, and accepting it claims 10 gems and empties the inbox.
            checker.RefreshInbox();
            var popup = container.Resolve<zaltanix.ui.MenuProvider>().GetMenuNow<zaltanix.idlecats.LabelPopup>("LabelPopup");
            Assert.Equal("INBOX_WELCOME", popup.title.text);
            popup.OnAcceptButtonClick();
            Host.RunUntil(() => user.GetResourceAmount("gems") != gems, 5f);
            Assert.Equal(gems + 10, user.GetResourceAmount("gems"));
            Assert.Equal(0, container.Resolve<CoreInBoxSystem>().GetMessageCount());
        }

        [Theory]
        [InlineData("TestInventory")]
        [InlineData("TestCallCreate")]
        public void UnmarkedTestScriptPasses(string name)
        {
            // Looks the test script up by name among the game's types and runs it as an
            // integration test.
            IntegrationTests.Run(Example.Scene.Game.GetType(name));
        }

        [Fact]
        public void CharacterTestScriptsLogIn()
        {
            // The setup callback adds the two character test scripts as components while the scene
            // is built.
            Example.Scene.Build(Enumerable.Empty<Type>(), () =>
            {
                new GameObject("CallCharacterTest").AddComponent(Example.Scene.Game.GetType("CallCharacterTest"));
                new GameObject("CharacterEvolveTest").AddComponent(Example.Scene.Game.GetType("CharacterEvolveTest"));
            });
            Host.Frames(10);
            // After 10 frames no integration result has been recorded, and the user has logged in
            // under a guest nick.
            Assert.Equal(IntegrationTest.eResult.None, IntegrationTest.result);
            Assert.StartsWith("guest", UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<zaltanix.corebase.user.UserController>().GetNick());
        }

        [Fact]
        public void InstallersBindWhatResolves()
        {
            DiContainer container = Scene();
            Assert.IsType<AndroidAuthenticationSystem>(container.Resolve<IAuthenticationSystem>());
            Assert.NotNull(container.Resolve<ColorLibrary>());
            // Both lookups return one instance, so ColorLibrary and IColorLibrary share a single
            // binding.
            Assert.Same(container.Resolve<ColorLibrary>(), container.Resolve<IColorLibrary>());
            Assert.Same(container.Resolve<ChestSystem>(), container.Resolve<ChestSystem>());
            Assert.NotNull(container.Resolve<zaltanix.coreserver.calls.friends.FriendsSystem>());
            Assert.NotNull(container.Resolve<zaltanix.coreserver.calls.friends.CallInvite.Factory>().Create());
            Assert.NotNull(container.Resolve<Zaltanix.Core.Game.Base.Systems.CoreInBoxSystem>());
            Assert.NotNull(container.Resolve<zaltanix.buildings.BuildingSystem>());
            // The buildings events dispatcher is also bound as an ITickable, so Zenject ticks it
            // every frame.
            Assert.Contains(container.Resolve<Zaltanix.Core.Game.Base.Events.BuildingsEventsDispatcher>(), container.ResolveAll<ITickable>());
            // ChestSystem resolves to the same instance each time, whereas the chest factory makes
            // a new chest on every call.
            Assert.NotSame(container.Resolve<ChestFactory>().Create(), container.Resolve<ChestFactory>().Create());
            var characters = container.Resolve<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>();
            var template = new CharacterStaticModel();
            // The character factory keeps the template it is given by reference.
            Assert.Same(template, characters.Create(template, new CharacterDynamicModel()).Template);
        }

        [Fact]
        public void QuestGroupsHoldTheQuestsTheServerListsWithTheirState()
        {
            DiContainer container = Scene();
            var staticModel = container.Resolve<GameStaticModel>();
            var dynamicModel = container.Resolve<GameDynamicModel>("localplayer");
            staticModel.quests["DAILY_1"] = new QuestStaticModel { id = "DAILY_1" };
            staticModel.quests["DAILY_2"] = new QuestStaticModel { id = "DAILY_2" };
            staticModel.questGroups["DAILY_QUEST"] = new QuestGroupStaticModel { quests = new[] { "DAILY_1", "DAILY_2" } };
            // Dynamic quest ids need not match template ids: "q1" maps to DAILY_1 through its
            // templateId, while "DAILY_2" has no dynamic entry and must come out not completed.
            dynamicModel.questGroups["DAILY_QUEST"] = new QuestGroupDynamicModel { quests = new[] { "q1", "DAILY_2" } };
            dynamicModel.quests["q1"] = new QuestDynamicModel { templateId = "DAILY_1", completed = true };
            var warehouse = container.Resolve<QuestsGroupsWarehouse>();

            TaskInitWarehouses.InitQuestGroupsWarehouse(dynamicModel, staticModel, warehouse);

            QuestGroup group = warehouse.Find("DAILY_QUEST");
            Assert.True(group.Quests["q1"].IsCompleted);
            Assert.Equal("DAILY_1", group.Quests["q1"].Template.id);
            Assert.False(group.Quests["DAILY_2"].IsCompleted);
            // After the server list and the static quests change, the same group returns DAILY_3
            // without being built again, so Quests reflects the current models.
            dynamicModel.questGroups["DAILY_QUEST"].quests = new[] { "DAILY_3" };
            staticModel.quests["DAILY_3"] = new QuestStaticModel { id = "DAILY_3" };
            Assert.Equal("DAILY_3", group.Quests["DAILY_3"].Template.id);
        }
    }
}
