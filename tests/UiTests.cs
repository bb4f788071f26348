/*
 * Exercises the menu layer of the game scene: native back handling, popups and their callbacks,
 * the tutorial arrow, notifications and the blur image effect. Each test builds the scene with no
 * extra types and asserts on visibility flags and recorded callbacks. It also checks what the
 * scene records: opened URLs, played audio clips, blits and live temporary textures. Quit dialogs
 * are counted through a message bus subscription made in the constructor.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zaltanix.Messaging;
using zaltanix.idlecats;
using zaltanix.ui;
using zaltanix.ui.events;
using Zenject;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class UiTests
    {
        private readonly DiContainer _container;
        private readonly MenuProvider _menuProvider;
        /// <summary>
        /// Counts EventShowQuitDialog messages seen on the bus. Tests use it to tell whether back
        /// asked to quit.
        /// </summary>
        private int _quitDialogs;
        /// <summary>
        /// Holds the name of the last popup callback that ran, "accept" or "cancel".
        /// </summary>
        private string _clicked;

        public UiTests()
        {
            Example.Scene.Build(new Type[0], null);
            Host.Frame();
            _container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            _menuProvider = _container.Resolve<MenuProvider>();
            _container.Resolve<IMessageBus>().Subscribe<EventShowQuitDialog>(e => _quitDialogs++);
        }

        private static void PressBack()
        {
            // Escape is the native back key. The 10 frames let the menus handle it before anything
            // is asserted.
            Input.PressKey(KeyCode.Escape);
            Host.Frames(10);
        }

        [Fact]
        public void NativeBackGoesBackToMenuOrAsksToQuit()
        {
            var shop = _menuProvider.GetMenuNow<IdleCatsBasicMenu>("ShopMenu");
            // With backToMenu set, back on the shop opens MapMenu. MapMenu has no menu to go back
            // to, so a second back raises one quit dialog and the map stays visible.
            shop.backToMenu = "MapMenu";
            _container.Resolve<MenuController>().ShowMainMenu(shop, true);

            PressBack();
            var map = _menuProvider.GetMenuNow<IdleCatsBasicMenu>("MapMenu");
            Assert.True(map.isVisible && map.gameObject.activeSelf);
            Assert.False(shop.gameObject.activeSelf);
            Assert.Equal(0, _quitDialogs);

            PressBack();
            Assert.True(map.isVisible);
            Assert.Equal(1, _quitDialogs);
        }

        private ConfirmationPopup OpenConfirmation()
        {
            var popup = _menuProvider.GetMenuNow<ConfirmationPopup>("ConfirmationPopup");
            popup.SetAcceptButtonCallback(() => _clicked = "accept");
            popup.SetCancelButtonCallback(() => _clicked = "cancel");
            popup.Show();
            return popup;
        }

        [Fact]
        public void ConfirmationPopupRunsTheClickedCallbackAndHides()
        {
            var popup = OpenConfirmation();
            popup.OnAcceptButtonClick();
            Assert.Equal("accept", _clicked);
            Host.Frames(10);
            // The accept callback runs at once, but the popup only deactivates after the 10
            // frames.
            Assert.False(popup.gameObject.activeSelf);

            // On this popup a background click counts as cancel.
            OpenConfirmation().OnPopupBackgroundClick();
            Assert.Equal("cancel", _clicked);
        }

        [Fact]
        public void NativeBackOnConfirmationPopupCancelsUnlessAcceptIsSet()
        {
            OpenConfirmation();
            PressBack();
            Assert.Equal("cancel", _clicked);

            // SetAcceptAsNativeBackButton makes back run the accept callback instead of cancel.
            OpenConfirmation().SetAcceptAsNativeBackButton();
            PressBack();
            Assert.Equal("accept", _clicked);
        }

        [Fact]
        public void LabelPopupAcceptsOnItsButtonOrNativeBackNotOnItsBackground()
        {
            var popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
            popup.SetAcceptButtonCallback(() => _clicked = "accept");
            popup.Show();
            // Unlike the confirmation popup, a background click leaves this popup open. Only back
            // accepts and closes it, and the open and close sounds play in that order.
            popup.OnPopupBackgroundClick();
            Assert.True(popup.isVisible);
            PressBack();
            Assert.Equal("accept", _clicked);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(new[] { "ui_menu_open", "ui_menu_close" }, AudioSource.played.Select(c => c.name));
        }

        [Fact]
        public void LoginFailPopupAcceptsAndAsksToQuitOnNativeBack()
        {
            var popup = _menuProvider.GetMenuNow<LoginFailPopup>("LoginFailPopup");
            popup.SetAcceptButtonCallback(() => _clicked = "accept");
            popup.Show();
            // Back on this popup asks to quit and keeps it visible. Only accept runs the callback
            // and hides it.
            popup.OnNativeBackButtonClick();
            Assert.Equal(1, _quitDialogs);
            Assert.True(popup.isVisible);
            popup.OnAcceptButtonClick();
            Assert.Equal("accept", _clicked);
            Assert.False(popup.isVisible);
        }

        [Fact]
        public void ForceUpdatePopupOpensTheStoreAndAsksToQuitOnNativeBack()
        {
            var popup = _menuProvider.GetMenuNow<ForceUpdatePopup>("ForceUpdatePopup");
            popup.Show();

            popup.OnAcceptButtonClick();
            // Accepting opens the Google Play URL from the game settings, and the popup stays
            // visible, so the game cannot be used without updating.
            Assert.Equal(_container.Resolve<zaltanix.corebase.GameSettings>().URL_GOOGLE_PLAY, Application.openedUrls.Last());
            Assert.True(popup.isVisible);
            popup.OnNativeBackButtonClick();
            Assert.Equal(1, _quitDialogs);
        }

        [Fact]
        public void TutorialArrowPointsAtItsTarget()
        {
            var arrow = _menuProvider.GetMenuNow<UITutorialArrowWidget>("UITutorialArrowWidget");
            var target = new GameObject("Target");
            target.transform.position = new Vector3(30, 40, 0);

            arrow.ShowArrow(target.transform, 180);
            Assert.True(arrow.isVisible && arrow.gameObject.activeSelf);
            // The arrow's local position equals the target's position of (30, 40, 0), and the
            // angle turns into a rotation about Z. Showing it again at a plain point replaces both
            // values.
            Assert.Equal(new Vector3(30, 40, 0), arrow.arrowOutTransform.localPosition);
            Assert.Equal(Quaternion.Euler(0, 0, 180), arrow.arrowOutTransform.localRotation);

            arrow.ShowArrow(new Vector3(5, 6, 0), 90);
            Assert.Equal(new Vector3(5, 6, 0), arrow.arrowOutTransform.localPosition);
            Assert.Equal(Quaternion.Euler(0, 0, 90), arrow.arrowOutTransform.localRotation);
        }

        [Fact]
        public void NotificationEventShowsTheNotification()
        {
            var controller = new GameObject("Notifications").AddComponent<zaltanix.game.ui.UINotificationController>();
            // Only the "Notification" event adds a notification, with a lifetime of 5 seconds.
            // "Other" adds nothing.
            controller.OnGameEvent("Other");
            controller.OnGameEvent("Notification");

            var notification = Assert.Single(DoozyUI.UIManager.notifications);
            Assert.Equal("Notification", notification.notificationName);
            Assert.Equal(5f, notification.lifetime);
        }

        [Fact]
        public void BlurEffectBlursAtReducedSizeAndReleasesItsTextures()
        {
            var blur = new GameObject("Camera").AddComponent<Zaltanix.Core.ImageEffects.BlurEffect>();
            blur.iterations = 3;
            // A downResolution of 2 shrinks each side by four, so 800 by 400 becomes 200 by 100.
            blur.downResolution = 2;
            blur.blurMaterial = new Material(Shader.Find("Hidden/Blur"));
            var screen = new RenderTexture(800, 400, 0);
            var target = new RenderTexture(800, 400, 0);

            // As the camera calls it once it has rendered.
            typeof(Zaltanix.Core.ImageEffects.BlurEffect).GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(blur, new object[] { screen, target });

            // Five blits: one scales the screen down, three blur with the material, one per
            // iteration, and one writes the result into the target.
            Assert.Equal(5, Graphics.blits.Count);
            Assert.Same(screen, Graphics.blits[0].source);
            Assert.Same(target, Graphics.blits[4].dest);
            for (int i = 1; i <= 3; i++)
            {
                Assert.Same(blur.blurMaterial, Graphics.blits[i].material);
                Assert.Equal(200, Graphics.blits[i].dest.width);
                Assert.Equal(100, Graphics.blits[i].dest.height);
            }
            // Every temporary render texture taken for the passes has been released again.
            Assert.Equal(0, RenderTexture.liveTemporaries);
        }
    }
}
