/*
 * Drives the running game through its UI to check sales, the gem shop, the daily reward,
 * challenges and settings, and asserts on both what the screens show and what the player model
 * holds. Each test starts from a fresh game container and acts on widgets by path, through the
 * static Run and Resolve helpers and the small wrappers below. Purchases are checked in pairs: one
 * attempt before the store marks the product paid, which must change nothing, then a repeat after
 * marking it. Restarts are used to show which state outlives a session.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Authentication;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.idlecats;
using Zenject;
using static Example.Commands;

namespace IdleCats.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection never run in parallel, so tests that share the one
    /// scene cannot overlap.
    /// </summary>
    [Collection("Scene")]
    public class ShopTests
    {
        private readonly DiContainer _container;

        public ShopTests()
        {
            // xUnit builds a new instance for each test, so every test gets its own started game
            // and container.
            _container = GameTests.Start();
        }

        /// <summary>
        /// The cast throws if the path resolves to anything other than a TextMeshPro UI label,
        /// which fails the test at the lookup.
        /// </summary>
        private static string Text(string path)
        {
            return ((TextMeshProUGUI)Resolve(path)).text;
        }

        private static bool IsActive(string path)
        {
            object target = Resolve(path);
            // Resolve may hand back a GameObject or a component, so both reach the GameObject.
            // activeSelf reads the object's own flag, not whether its parents are active.
            return (target as GameObject ?? ((Component)target).gameObject).activeSelf;
        }

        private static void Click(string path, string method)
        {
            Run("click " + path + " " + method);
            // Every click is followed by 20 frames, so assertions read state only after the
            // click's effects have had frames to run.
            Run("frames 20");
        }

        private int Gems
        {
            // Reads the gem count from the user controller rather than a label, so it checks the
            // model itself.
            get { return _container.Resolve<UserController>().GetResourceAmount("gems"); }
        }

        [Fact]
        public void ASaleOnMainMenuIsRefusedUnpaidAndGrantedWhenPaid()
        {
            var player = _container.Resolve<GameDynamicModel>("localplayer");
            // Wraps the player's CATS_SALE_1 data in a Sale and registers it in the sale warehouse
            // before the main menu's sale button is checked.
            var localSale = new Sale();
            localSale.Init(player.GetSale("CATS_SALE_1"));
            _container.Resolve<IWarehouse<ISale>>().RegisterAndResolve("CATS_SALE_1", localSale);
            Assert.True(IsActive("MainMenu.saleButtonWidgets[0]"));
            Click("MainMenu.saleButtonWidgets[0]", "OnButtonClick");
            Assert.Equal("+ 300 gems", Text("SalePopup.gemsLabel"));
            Assert.Equal("+10 MECHANIC", Text("SalePopup.cardSaleWidgets[0].nameLabel"));
            Assert.Equal("+1 ULTRA_CAT", Text("SalePopup.cardSaleWidgets[1].nameLabel"));

            Click("SalePopup", "OnBuyButtonClick");
            // The unpaid attempt leaves the starting 100 gems, no MECHANIC research and the sale
            // still on offer.
            Assert.Equal(100, Gems);
            Assert.False(player.premiumResearches.ContainsKey("MECHANIC"));
            Assert.NotNull(player.GetSale("CATS_SALE_1"));

            GameServer.Store.MarkPaid("sale_pack_1");
            Click("SalePopup", "OnBuyButtonClick");
            // After payment the 300 gems of the pack are added to the starting 100, giving 400 on
            // the menu label.
            Assert.Equal("400", Text("MainMenu.gemsLabel"));
            Assert.Equal(10, player.premiumResearches["MECHANIC"].level);
            Assert.Null(player.GetSale("CATS_SALE_1"));
            // The follow-up sale is scheduled one day ahead: 86400 seconds, with one second of
            // slack in case the server clock ticks between the purchase and this read.
            Assert.InRange(player.GetSale("CATS_SALE_2").start_time - _container.Resolve<ServerTimeController>().GetServerTimestamp(), 86399, 86400);
            Assert.False(IsActive("MainMenu.saleButtonWidgets[0]"));

            int start = player.GetSale("CATS_SALE_2").start_time;
            // Restarting must keep the already scheduled start time rather than compute a new one,
            // and the warehouse must hold CATS_SALE_2 again.
            var again = GameTests.Restart(_container);
            Assert.Equal(start, again.Resolve<GameDynamicModel>("localplayer").GetSale("CATS_SALE_2").start_time);
            Assert.NotNull(again.Resolve<IWarehouse<ISale>>().Find("CATS_SALE_2"));
        }

        [Fact]
        public void TheShopShowsStorePricesRefusesAnUnpaidPurchaseAndGivesPaidGems()
        {
            Click("MainMenu", "OnShopButtonClick");
            // Shop slot 1 shows the 500 gem pack at its store price.
            Assert.Equal("500", Text("ShopPopup.shopWidgets[1].amountLabel"));
            Assert.Equal("$ 4.99", Text("ShopPopup.shopWidgets[1].priceLabel"));
            Click("ShopPopup.shopWidgets[1]", "OnButtonClick");
            // Buying before the store marks the product paid brings up the in-app error popup and
            // leaves the gems at 100.
            Assert.Equal("ME_ERROR_INAPP_PURCHASE_DESC", Text("LabelPopup.descriptionLabel"));
            Assert.Equal(100, Gems);

            GameServer.Store.MarkPaid("gems_pack_1");
            Click("ShopPopup.shopWidgets[1]", "OnButtonClick");
            // Once paid, the same click adds 500 to the starting 100.
            Assert.Equal(600, Gems);
            Assert.Equal("600", Text("MainMenu.gemsLabel"));
        }

        [Fact]
        public void TheDailyRewardShowsAtTheDaysFirstSessionWhileADayIsLeftToClaim()
        {
            // The first session of the day shows the daily reward popup. A restart on the same day
            // must not show it again.
            Assert.True(IsActive("DailyRewardPopup"));
            var again = GameTests.Restart(_container);
            Assert.False(IsActive("DailyRewardPopup"));

            // Finds the server-side record of the local player by the user id stored in
            // PlayerPrefs.
            var player = GameServer.Server.Players.Single(p => p.id_user == PlayerPrefs.GetString("id_user"));
            // Moving the last login back one day makes the next start a new day, and emptying the
            // daily quest list leaves no day to claim, so the popup must still stay hidden.
            player.lastLogin = player.lastLogin.AddDays(-1);
            player.dynamicData["questGroups"]["DAILY_QUEST"]["quests"] = new Newtonsoft.Json.Linq.JArray();
            GameTests.Restart(again);
            Assert.False(IsActive("DailyRewardPopup"));
        }

        [Fact]
        public void TheDailyRewardShowsTheDaysAndGrantsTodaysRewardOnce()
        {
            Click("DailyRewardPopup", "Show");
            // Reward widget 2 shows an amount of 20, and the day labels carry the DAILY_1 keys.
            Assert.Equal("20", Text("DailyRewardPopup.rewardWidgets[2].amountLabel"));
            Assert.Equal("DAILY_1", Text("DailyRewardPopup.dayLabel"));
            Assert.Equal("DAILY_1_DESC", Text("DailyRewardPopup.gemsLabel"));
            // The first claim runs without waiting frames, so a second claim follows before the
            // first settles. The gem count of 105 shows the reward was granted only once.
            Run("click DailyRewardPopup OnClaimQuestClick");
            Click("DailyRewardPopup", "OnClaimQuestClick");
            Assert.Equal(105, Gems);
            Assert.False(IsActive("DailyRewardPopup"));

            Click("DailyRewardPopup", "Show");
            // On reopening, day one carries its claimed mark and the popup moves on to DAILY_2,
            // whose reward is an ULTRA_CAT item, not gems.
            Assert.True(IsActive("DailyRewardPopup.rewardWidgets[0].claimedMark"));
            Assert.Equal("DAILY_2", Text("DailyRewardPopup.dayLabel"));
            Click("DailyRewardPopup", "OnClaimQuestClick");
            Assert.Contains(_container.Resolve<GameDynamicModel>("localplayer").items.Values, item => item.templateId == "ULTRA_CAT");
            Assert.Equal(105, Gems);
            Assert.False(IsActive("DailyRewardPopup"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ACompletedChallengeIsClaimedAndListedAsCompleted(bool closedBeforeTheAnswer)
        {
            FarmModel farm = _container.Resolve<FarmSystem>().GetModel(0);
            // Level 1 with 50 of 100 plants is the farm state that makes CHALLENGE_1 claimable.
            // The second cell must show no claim button.
            farm.dynamicModel.level = 1;
            farm.maxPlants = 100;
            farm.dynamicModel.plants = 50;
            Click("ChallengesPopup", "Show");
            const string CELL = "ChallengesPopup.challengesScroller.enhancedScroller.activeCellViews[0]";
            Assert.Equal("CHALLENGE_1", Text(CELL + ".nameLabel"));
            Assert.True(IsActive(CELL + ".claimButton"));
            Assert.False(IsActive("ChallengesPopup.challengesScroller.enhancedScroller.activeCellViews[1].claimButton"));

            // With true, the claim is sent and the popup is hidden and reopened without frames in
            // between, so the answer arrives while the popup is closed. Both paths must end the
            // same way.
            if (closedBeforeTheAnswer)
            {
                Run("click " + CELL + " OnClaimButtonClick");
                Click("ChallengesPopup", "HideNow");
                Click("ChallengesPopup", "Show");
            }
            else Click(CELL, "OnClaimButtonClick");
            // Claiming adds 10 gems to the starting 100. The first cell becomes a
            // completed-challenge widget for CHALLENGE_1, and the game model moves on to
            // CHALLENGE_2.
            Assert.Equal("110", Text("MainMenu.gemsLabel"));
            Assert.IsType<CompletedChallengeWidget>(Resolve(CELL));
            Assert.Equal("CHALLENGE_1", Text(CELL + ".nameLabel"));
            Assert.Equal("CHALLENGE_2", _container.Resolve<GameController>().model.currentChallenge.Id);
        }

        [Fact]
        public void SettingsMuteLinkTheAccountContactShowStatsAndRestore()
        {
            var music = _container.Resolve<MusicSystem>();
            Click("SettingsPopup", "Show");
            // The version label is "v" followed by APP_VERSION from the game settings.
            Assert.Equal("v" + _container.Resolve<GameSettings>().APP_VERSION, Text("SettingsPopup.versionLabel"));
            Assert.True(IsActive("SettingsPopup.musicCheckbox.checkmark"));
            Click("SettingsPopup", "OnMusicCheckboxClick");
            Assert.True(music.IsMute(AudioSystem.ECategory.MUSIC));
            Assert.False(IsActive("SettingsPopup.musicCheckbox.checkmark"));
            // Toggling sound effects twice must return them to unmuted with the checkmark shown.
            Click("SettingsPopup", "OnSfxCheckboxClick");
            Click("SettingsPopup", "OnSfxCheckboxClick");
            Assert.False(music.IsMute(AudioSystem.ECategory.EFFECT));
            Assert.True(IsActive("SettingsPopup.sfxCheckbox.checkmark"));

            // The first link succeeds and authenticates. A second attempt reports that the account
            // is already linked.
            Click("SettingsPopup", "OnSocialConnectButtonClick");
            Assert.True(_container.Resolve<IAuthenticationSystem>().IsAuthenticated());
            Assert.Equal("UI_SETTINGS_SUCCESS_LINKED_MESSAGE", Text("LabelPopup.descriptionLabel"));
            Click("SettingsPopup", "OnSocialConnectButtonClick");
            Assert.Equal("UI_SETTINGS_ALREADY_LINKED_MESSAGE", Text("LabelPopup.descriptionLabel"));

            var user = _container.Resolve<UserModel>("localplayer");
            Click("SettingsPopup", "OnContactButtonClick");
            Assert.StartsWith("mailto:", Application.openedUrls.Last());
            // The contact link is a mailto URL whose body carries the URL-encoded user id and
            // nick, with %3a for colons, %20 for spaces and %0a for the line break.
            Assert.Contains("User%20id%3a%20" + user.Id + "%0a%20Nick%3a%20" + user.nick, Application.openedUrls.Last());
            Click("SettingsPopup", "OnInfoButtoClick");
            Assert.True(IsActive("StatsPopup"));
            // Restoring purchases ends in the success message popup.
            Click("SettingsPopup", "OnRestorePurchasesButtonClick");
            Assert.Equal("UI_RESTORE_PURCHASES_SUCCESS_DESC", Text("LabelPopup.descriptionLabel"));
        }
    }
}
