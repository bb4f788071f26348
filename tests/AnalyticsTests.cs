using System;
using LocalNotifications;
using UnityEngine;
using Xunit;
using zaltanix.game;
using zaltanix.game.ui;
using zaltanix.gameeditor;
using zaltanix.localpushnotification;
using Zenject;

namespace IdleCats.Tests
{
    /// <summary>Analytics, local notifications and the in-game editor registration.</summary>
    [Collection("Scene")]
    public class AnalyticsTests
    {
        [Fact]
        public void GameEditorRegisterRegistersTheFiveMenus()
        {
            Example.Scene.Build(new Type[0], () => new GameObject("GameEditorRegister").AddComponent<GameEditorRegister>());
            Host.Frames(1);
            Assert.Equal(new GameEditorMenu[] { TestUIGameEditorMenu.instance, TestUIGameEditorMenu2.instance, CoreServerGameEditorMenu.instance,
                                                InAppGameEditorMenu.instance, PlayerInfoGameEditorMenu.instance }, GameEditor.instance.menus);
        }

        [Fact]
        public void PauseSchedulesTheGeneratorsNotificationsAndResumeCancelsThem()
        {
            Example.Scene.Build(new[] { typeof(NotificationTestInstaller) }, () => new GameObject("Notifications").AddComponent<LocalPushNotificationController>());
            Host.Frames(1);
            Host.Pause(true);
            var scheduled = Assert.Single(DeviceNotifications.scheduled);
            Assert.Equal(new object[] { "Idle Cats", "Crops full", "FULL_CROPS", 60.0 }, new object[] { scheduled.title, scheduled.text, scheduled.data, scheduled.delaySeconds });
            Assert.True(scheduled.id > 0);
            Host.Pause(false);
            Assert.Empty(DeviceNotifications.scheduled);
        }
    }

    public class NotificationTestInstaller : MonoInstaller
    {
        public override void InstallBindings() { Container.Bind<LocalPushNotificationGenerator>().To<NotificationTestGenerator>().AsSingle(); }
    }

    public class NotificationTestGenerator : LocalPushNotificationGenerator
    {
        public override PendingNotification[] GenerateNotifications()
        {
            return new[] { new PendingNotification("Idle Cats", "Crops full", "Crops!", "FULL_CROPS", 60, -1, false),
                           new PendingNotification("Idle Cats", "Silos full", "Silos!", "SILOS", 0, -1, false) };
        }
    }
}
