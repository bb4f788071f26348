using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Authentication;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.idlecats;
using Zenject;
using static Example.Commands;

namespace IdleCats.Tests
{
    /// <summary>Sales, shop, settings, daily rewards and challenges, run by the example's typed lines in the main scene.</summary>
    [Collection("Scene")]
    public class ShopTests
    {
        private readonly DiContainer _container;

        public ShopTests()
        {
            _container = Example.Scene.BuildMain().Container;
            Assert.True(Host.RunUntil(() => _container.Resolve<GameController>().isEnabled, 10));
        }

        private static string Text(string path)
        {
            return ((TextMeshProUGUI)Resolve(path)).text;
        }

        private static bool IsActive(string path)
        {
            object target = Resolve(path);
            return (target as GameObject ?? ((Component)target).gameObject).activeSelf;
        }

        private static void Click(string path, string method)
        {
            Run("click " + path + " " + method);
            Run("frames 20");
        }

        [Fact]
        public void SettingsMuteLinkTheAccountContactShowStatsAndRestore()
        {
            var music = _container.Resolve<MusicSystem>();
            Click("SettingsPopup", "Show");
            Assert.Equal("v" + _container.Resolve<GameSettings>().APP_VERSION, Text("SettingsPopup.versionLabel"));
            Assert.True(IsActive("SettingsPopup.musicCheckbox.checkmark"));
            Click("SettingsPopup", "OnMusicCheckboxClick");
            Assert.True(music.IsMute(AudioSystem.ECategory.MUSIC));
            Assert.False(IsActive("SettingsPopup.musicCheckbox.checkmark"));
            Click("SettingsPopup", "OnSfxCheckboxClick");
            Click("SettingsPopup", "OnSfxCheckboxClick");
            Assert.False(music.IsMute(AudioSystem.ECategory.EFFECT));
            Assert.True(IsActive("SettingsPopup.sfxCheckbox.checkmark"));

            Click("SettingsPopup", "OnSocialConnectButtonClick");
            Assert.True(_container.Resolve<IAuthenticationSystem>().IsAuthenticated());
            Assert.Equal("UI_SETTINGS_SUCCESS_LINKED_MESSAGE", Text("LabelPopup.descriptionLabel"));
            Click("SettingsPopup", "OnSocialConnectButtonClick");
            Assert.Equal("UI_SETTINGS_ALREADY_LINKED_MESSAGE", Text("LabelPopup.descriptionLabel"));

            var user = _container.Resolve<UserModel>("localplayer");
            Click("SettingsPopup", "OnContactButtonClick");
            Assert.StartsWith("mailto:", Application.openedUrls.Last());
            Assert.Contains("User%20id%3a%20" + user.Id + "%0a%20Nick%3a%20" + user.nick, Application.openedUrls.Last());
            Click("SettingsPopup", "OnInfoButtoClick");
            Assert.True(IsActive("StatsPopup"));
            Click("SettingsPopup", "OnRestorePurchasesButtonClick");
            Assert.Equal("UI_RESTORE_PURCHASES_SUCCESS_DESC", Text("LabelPopup.descriptionLabel"));
        }
    }
}
