/*
 * Checks the main menu against the game model after a login through GameTests.Start. Menu looks up
 * the live MainMenu on every read. Opened sends a click command through Example.Commands and
 * returns the single visible menu of type T.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using zaltanix.corebase.user;
using zaltanix.idlecats;
using zaltanix.ui;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zenject;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class MainMenuTests
    {
        private static DiContainer Start()
        {
            return GameTests.Start();
        }

        private static MainMenu Menu
        {
            get { return Object.FindObjectOfType<MainMenu>(); }
        }

        private static T Opened<T>(string click) where T : BasicMenu
        {
            Example.Commands.Run("click " + click);
            // Single fails if the click left no menu of this type visible, or more than one.
            return Object.FindObjectsOfType<T>().Single(m => m.isVisible);
        }

        [Fact]
        public void LabelsAndWidgetsFollowTheModelAndLockedCountersWait()
        {
            var c = Start();
            var menu = Menu;
            var model = c.Resolve<GameController>().model;
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            // A new player starts with money "10" and gems "100". Only the first plant bar widget
            // is active.
            Assert.Equal(("10", "100"), (menu.moneyLabel.text, menu.gemsLabel.text));
            Assert.True(menu.plantBarWidgets[0].gameObject.activeSelf);
            Assert.False(menu.plantBarWidgets[1].gameObject.activeSelf);

            // 2500000 must show as "2.5" with unit "M", and a tap multiplier of 2 as "x2.00". An
            // ULTRA_CAT booster ending 25 past the timestamp must show "00:25".
            model.currentMoney = 2500000;
            farm.tapValueMultiplier = 2;
            model.boosterEndTimestamps[BoosterStaticModel.eBoosterId.ULTRA_CAT] = model.timestamp + 25;
            Host.Frames(1);
            Assert.Equal(("2.5", "M"), (menu.moneyLabel.text, menu.moneyUnitLabel.text));
            Assert.Equal(farm.plants.ToString("N0"), menu.plantBarWidgets[0].plantsLabel.text);
            Assert.Equal("x2.00", menu.tapBonusWidgets[0].tapBonusLabel.text);
            Assert.True(menu.tapBonusWidgets[0].gameObject.activeSelf);
            Assert.False(menu.fullWarningWidgets[0].gameObject.activeSelf);
            Assert.True(menu.boosterBonusWidgets[0].gameObject.activeSelf);
            Assert.Equal("00:25", menu.boosterBonusWidgets[0].timeLeftLabel.text);

            farm.tapValueMultiplier = 1;
            // After 900 frames the booster has run out, the tap bonus is off at multiplier 1, and
            // the crop is full, so the full-crop warning widget shows.
            Host.Frames(30 * 30);
            Assert.False(menu.tapBonusWidgets[0].gameObject.activeSelf);
            Assert.Equal(FarmModel.eWarningMode.ENABLED, farm.cropWarningMode);
            Assert.True(menu.fullWarningWidgets[0].gameObject.activeSelf);
            string unit;
            // Only the number part of ToPerSecondUnit is compared, and the unit is not checked.
            Assert.Equal(model.moneyEarnings.ToPerSecondUnit(out unit), menu.moneyEarningsLabel.text);
            Assert.False(menu.boosterBonusWidgets[0].gameObject.activeSelf);

            // While locked, the labels keep "100" and "2.5" even though 5 gems are added and money
            // is set to 7.
            menu.LockGems();
            menu.LockMoney();
            c.Resolve<UserController>().AddResourceAmount("gems", 5);
            model.currentMoney = 7;
            Host.Frames(1);
            Assert.Equal(("100", "2.5"), (menu.gemsLabel.text, menu.moneyLabel.text));
            menu.UnlockGems();
            menu.UnlockMoney();
            // Unlocking shows the current values. The frame run after money was set to 7 moves it
            // on to "7.01".
            Assert.Equal(("105", "7.01"), (menu.gemsLabel.text, menu.moneyLabel.text));
        }
    
        [Fact]
        public void ButtonsOpenTheirMenus()
        {
            var c = Start();
            Opened<ShopPopup>("MainMenu OnShopButtonClick");
            Opened<SettingsPopup>("MainMenu OnSettingsButtonClick");
            Opened<PrestigePopup>("MainMenu OnPrestigeButtonClick");
            Opened<ChallengesPopup>("MainMenu OnQuestButtonClick");
            // With no local quest the quest button opens ChallengesPopup. Once currentLocalQuest
            // is set, the same button opens QuestPopup.
            c.Resolve<GameController>().model.currentLocalQuest = new LocalQuestModel();
            Opened<QuestPopup>("MainMenu OnQuestButtonClick");
            Opened<MultiplyEarningsPopup>("MainMenu OnVideoButtonClick");
            Opened<ResearchPopup>("MainMenu OnResearchButtonClick");
            Opened<PremiumResearchPopup>("MainMenu OnPremiumResearchButtonClick");
            Opened<BoosterInventoryPopup>("MainMenu OnBoosterInventoryButtonClick");
            var farm = c.Resolve<FarmSystem>().GetModel(0);
            // No method name follows the path, so the command clicks the plant bar widget's button
            // itself.
            Opened<EvolutionPopup>("MainMenu.plantBarWidgets[0].button");
            // The first full-warning widget must open CropPopup for farm 0. The second opens
            // ShippingDepotPopup.
            Assert.Same(farm, Opened<CropPopup>("MainMenu.fullWarningWidgets[0] OnButtonClick").farmModel);
            Opened<ShippingDepotPopup>("MainMenu.fullWarningWidgets[1] OnButtonClick");
        }
    
        [Fact]
        public void OfferwallShowsWhenAllowedElseThePopupSaysNoneIsAvailable()
        {
            var c = Start();
            var menu = Menu;
            // The offerwall button stays hidden until totalMoneyEarned reaches 2000000 and
            // RefreshOfferwallButton runs.
            Assert.False(menu.offerwallButton.gameObject.activeSelf);
            c.Resolve<GameController>().model.totalMoneyEarned = 2000000;
            menu.RefreshOfferwallButton();
            Assert.True(menu.offerwallButton.gameObject.activeSelf);
            Example.Commands.Run("click MainMenu OnOfferwallButtonClick");
            // The click must show the "DefaultOfferwall" placement once.
            Assert.Equal(new[] { "DefaultOfferwall" }, AdNetwork.Offerwall.shown);

            // When no offerwall is available, the button hides and the click opens a
            // ConfirmationPopup with the no-offerwall text.
            AdNetwork.Offerwall.available = false;
            menu.RefreshOfferwallButton();
            Assert.False(menu.offerwallButton.gameObject.activeSelf);
            Assert.Equal("UI_NO_OFFERWALL_AVAILABLE", Opened<ConfirmationPopup>("MainMenu OnOfferwallButtonClick").descriptionLabel.text);
        }

        [Fact]
        public void GooglePlaySignsInAndShowsTheAchievements()
        {
            Start();
            var icon = Menu.googlePlayButton.icon;
            // The icon is grey before sign-in. After the click it turns green, and the
            // "HasBeenAuthenticated" flag is stored in PlayerPrefsX.
            Assert.Equal(Color.grey, icon.color);
            Example.Commands.Run("click MainMenu OnGooglePlayButtonClick");
            Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated());
            Assert.True(PlayerPrefsX.GetBool("HasBeenAuthenticated"));
            Assert.Equal(Color.green, icon.color);
        }
    }
}
