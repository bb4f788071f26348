/*
 * Drives the game's analytics, editor-menu and local-notification code inside built scenes and
 * checks the calls recorded in the static sent lists of GameAnalytics, Answers, FB, AppsFlyer and
 * DeviceNotifications, along with text written to the console. Most tests build their own scene
 * through Example.Scene.Build, either directly or through the Scene helper, and then resolve the
 * object under test from the returned container. The two classes at the end supply an installer
 * and a notification generator that the pause test binds in place of the game's own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Fabric.Answers;
using GameAnalyticsSDK;
using LocalNotifications;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Analytics;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.game;
using zaltanix.game.ui;
using zaltanix.gameeditor;
using zaltanix.idlecats.Analytics;
using zaltanix.localpushnotification;
using Zenject;

namespace IdleCats.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one at a time, which these tests need because they
    /// share static recorders and swap the process-wide Console.Out.
    /// </summary>
    [Collection("Scene")]
    public class AnalyticsTests
    {
        /// <summary>
        /// Builds with no extra installer types and hands the optional action to Build; callers get
        /// only the container of the built scene.
        /// </summary>
        private static DiContainer Scene(Action build = null) { return Example.Scene.Build(new Type[0], build).Container; }

        /// <summary>
        /// Console.Out is process-wide, so the finally restores it even when the action throws;
        /// otherwise later output would keep going into this writer.
        /// </summary>
        private static string Printed(Action action)
        {
            var previous = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try { action(); }
            finally { Console.SetOut(previous); }
            return printed.ToString();
        }

        [Fact]
        public void EventsReachEachEnabledProviderAndLongErrorsAreCut()
        {
            var analytics = Scene().Resolve<IAnalyticsProvider>();
            analytics.Initialize();
            // 9000 characters is over the 8191 that SendEvent is expected to cut the message down
            // to, on this same event object.
            var error = new ErrorEvent("CRASH", ErrorEvent.ESeverity.CRITICAL, new string('x', 9000));
            string printed = Printed(() =>
            {
                analytics.SendEvent(new DesignEvent("Tap", new Dictionary<string, string> { { "farm", "1" } }, new List<string> { "Map" }, 2));
                analytics.SendEvent(new ResourceEvent(ResourceEvent.EType.SINK, "Shop", "Crop", 5, "gold"));
                analytics.SendEvent(error);
                analytics.SendEvent(new BusinessEvent("GEMS", "GEMS PACK&10", 4.99f, "4.99 EUR", "EUR", "receipt", "sig", "shop"));
            });

            // Carriage returns are dropped so the expected \n separators match whether the console
            // wrote \n or \r\n line ends.
            Assert.Contains("#Analytics#[Design -> Map/Tap]\nfarm:1\n2", printed.Replace("\r", ""));
            Assert.Contains("#Analytics#[Resource -> -5 gold in Crop (Shop)", printed);
            Assert.Contains("#Analytics#[Business -> Purchased GEMS PACK&10 (GEMS) for 4.99 EUR", printed);
            // This is read after sending because the cut is made on the event itself, and the
            // expectations below build their strings from the cut message.
            Assert.Equal(8191, error.Message.Length);
            // GameAnalytics is expected to get the design path and name joined by a colon, Sink
            // for SINK, and the price in cents (4.99 gives 499), with the item id's spaces removed
            // and & written as And.
            Assert.Equal(new[] { "NewDesignEvent Map:Tap 2", "NewResourceEvent Sink gold 5 Shop Crop",
                                 "NewErrorEvent Critical " + error.Message, "NewBusinessEventGooglePlay EUR 499 GEMS GEMSPACKAnd10 shop receipt sig" }, GameAnalytics.sent);
            Assert.Equal(new[] { "LogCustom Tap {farm=1, value=2}", "LogCustom resource {flow=SINK, type=gold, amount=5, item type=Shop, item id=Crop}",
                                 "LogCustom Error {severity=CRITICAL, message=" + error.Message + "}",
                                 "LogPurchase 4.99 EUR True GEMS PACK&10 GEMS GEMS PACK&10 null" }, Answers.sent);
            // Only this entry's presence and the purchase being the last FB call are fixed; any
            // other FB calls go unchecked.
            Assert.Contains("LogAppEvent Tap 2 {farm=1}", FB.sent);
            Assert.Equal("LogPurchase 4.99 EUR {fb_num_items=1, fb_content_type=GEMS, fb_content_id=GEMS PACK&10, fb_currency=EUR}", FB.sent.Last());
            // Exactly two AppsFlyer calls are expected, the design event under its lower-cased
            // name and the purchase, so the resource and error events must not reach AppsFlyer.
            Assert.Equal(new[] { "trackRichEvent tap {farm=1}", "trackRichEvent af_purchase {af_content_type=GEMS, af_content_id=GEMS PACK&10, af_currency=EUR, af_quantity=1, af_revenue=4.99}" }, AppsFlyer.sent);
        }

        [Fact]
        public void WithAnalyticsDisabledGameAnalyticsSendsNothing()
        {
            var settings = ScriptableObject.CreateInstance<AnalyticsSettings>();
            settings.areAnalyticsEnabled = false;
            var analytics = Scene(() => new GameObject("SettingsHack").AddComponent<SettingsHack>().analyticsSettings = settings).Resolve<IAnalyticsProvider>();
            // Analytics are disabled and Initialize is never called, yet SendEvent is still
            // expected to return true while GameAnalytics records nothing.
            Assert.True(analytics.SendEvent(new DesignEvent("Tap", null, null, null)));
            Assert.Empty(GameAnalytics.sent);
        }

        [Fact]
        public void TestAnalyticsControllerButtonsSendTheirEvents()
        {
            TestAnalyticsController buttons = null;
            Scene(() => buttons = new GameObject("TestAnalyticsController").AddComponent<TestAnalyticsController>());
            Host.Frames(1);
            string printed = Printed(() => { buttons.SendErrorEvent(); buttons.SendResourceEvent(); buttons.SendBusinessEvent(); buttons.SendDesignEvent(); });

            // Lines are split on \n and trimmed, so \r endings and any other console text do not
            // affect the match.
            Assert.Equal(new[] { "Error event sent", "Error event sent", "Business event sent", "Design event sent" },
                         printed.Split('\n').Select(l => l.Trim()).Where(l => l.EndsWith("event sent")));
            // One GameAnalytics entry is expected per button press.
            Assert.Equal(4, GameAnalytics.sent.Count);
        }

        [Fact]
        public void AppLaunchSetsTheUserIdAndSendsTheFirstSessionOfTheDay()
        {
            var container = SystemsTests.LoggedIn();
            var userController = container.Resolve<UserController>();
            userController.AddResourceAmount("gold", 5);
            container.Instantiate<TaskTrackAppLaunch>().Run();

            // Adding 5 gold gives the expected gold=1005, so the logged-in user is expected to
            // start with 1000 gold, 100 gems and no ancient seeds; the customer user id must be
            // set before the session event.
            Assert.Equal(new[] { "setCustomerUserID " + userController.View.Model.id_user, "trackRichEvent session {gems=100, gold=1005, ancient_seeds=0}" }, AppsFlyer.sent);
        }

        [Fact]
        public void GameAnalyticsCleansResourceIdsAndMapsFlows()
        {
            var provider = Scene().Resolve<GameAnalyticsProvider>();
            // The currencies are added before Initialize because Initialize is expected to rewrite
            // the list, turning ancient_seeds into ancientseeds.
            GameAnalytics.SettingsGA.ResourceCurrencies.AddRange(new[] { "ancient_seeds", "gems" });
            provider.Initialize();
            provider.SendEvent(new ResourceEvent(ResourceEvent.EType.IN, "Drone", "Prize", 3, "ancient_seeds"));
            provider.SendEvent(new ResourceEvent(ResourceEvent.EType.OUT, "Shop", "Crop", 2, "gems"));

            Assert.Equal(new[] { "ancientseeds", "gems" }, GameAnalytics.SettingsGA.ResourceCurrencies);
            // IN is expected as Source and OUT as Sink, and the event's currency is cleaned the
            // same way as the list.
            Assert.Equal(new[] { "NewResourceEvent Source ancientseeds 3 Drone Prize", "NewResourceEvent Sink gems 2 Shop Crop" }, GameAnalytics.sent);
        }

        [Fact]
        public void VideoAdDesignNamesTellTheProviderOnFillAndStatisticsOnFailure()
        {
            var provider = Scene().Resolve<GameAnalyticsProvider>();
            provider.SendEvent(new VideoAdEvent { action = VideoAdEvent.VIDEO_AD_EVENT_ACTION.FILL, adProvider = "AdNet", zone = "Boost", Name = "x2" });
            provider.SendEvent(new VideoAdEvent { action = VideoAdEvent.VIDEO_AD_EVENT_ACTION.FAILED, adProvider = "AdNet", zone = "Boost", Name = "x2" });

            // A fill keeps the ad provider and zone in the design name, while a failure replaces
            // both with Statistics.
            Assert.Equal(new[] { "NewDesignEvent FILL:AdNet:Boost:x2", "NewDesignEvent FAILED:Statistics:x2" }, GameAnalytics.sent);
        }

        [Fact]
        public void GameEditorRegisterRegistersTheFiveMenus()
        {
            Scene(() => new GameObject("GameEditorRegister").AddComponent<GameEditorRegister>());
            Host.Frames(1);
            // Assert.Equal compares in order, so the five menus must be registered in exactly this
            // order.
            Assert.Equal(new GameEditorMenu[] { TestUIGameEditorMenu.instance, TestUIGameEditorMenu2.instance, CoreServerGameEditorMenu.instance,
                                                InAppGameEditorMenu.instance, PlayerInfoGameEditorMenu.instance }, GameEditor.instance.menus);
        }

        [Fact]
        public void PauseSchedulesTheGeneratorsNotificationsAndResumeCancelsThem()
        {
            // NotificationTestInstaller replaces the generator binding, so the pause works from
            // the two fixed notifications of NotificationTestGenerator.
            Example.Scene.Build(new[] { typeof(NotificationTestInstaller) }, () => new GameObject("Notifications").AddComponent<LocalPushNotificationController>());
            Host.Frames(1);
            Host.Pause(true);
            // Only the Crops notification, with delay 60, is expected to be scheduled; the Silos
            // one, with delay 0, is not.
            var scheduled = Assert.Single(DeviceNotifications.scheduled);
            // The int delay 60 from the generator is expected back as the double 60.0 in
            // delaySeconds.
            Assert.Equal(new object[] { "Idle Cats", "Crops full", "FULL_CROPS", 60.0 }, new object[] { scheduled.title, scheduled.text, scheduled.data, scheduled.delaySeconds });
            Assert.True(scheduled.id > 0);
            Host.Pause(false);
            // Resuming is expected to cancel everything that was scheduled on pause.
            Assert.Empty(DeviceNotifications.scheduled);
        }
    }

    public class NotificationTestInstaller : MonoInstaller
    {
        public override void InstallBindings() { Container.Bind<LocalPushNotificationGenerator>().To<NotificationTestGenerator>().AsSingle(); }
    }

    public class NotificationTestGenerator : LocalPushNotificationGenerator
    {
        /// <summary>
        /// The second constructor argument is expected as the scheduled text and the fourth as its
        /// data; the third is not checked.
        /// </summary>
        public override PendingNotification[] GenerateNotifications()
        {
            return new[] { new PendingNotification("Idle Cats", "Crops full", "Crops!", "FULL_CROPS", 60, -1, false),
                           new PendingNotification("Idle Cats", "Silos full", "Silos!", "SILOS", 0, -1, false) };
        }
    }
}
