using System;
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
    /// <summary>The menus of zaltanix.ui opened by name through MenuProvider in the game's scene.</summary>
    [Collection("Scene")]
    public class UiTests
    {
        private readonly DiContainer _container;
        private readonly MenuProvider _menuProvider;

        public UiTests()
        {
            Example.Scene.Build(new Type[0], null);
            Host.Frame();
            _container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            _menuProvider = _container.Resolve<MenuProvider>();
        }

        private static void PressBack()
        {
            Input.PressKey(KeyCode.Escape);
            Host.Frames(10);
        }

        [Fact]
        public void NativeBackGoesBackToMenuOrAsksToQuit()
        {
            int quitDialogs = 0;
            _container.Resolve<IMessageBus>().Subscribe<EventShowQuitDialog>(e => quitDialogs++);
            var shop = _menuProvider.GetMenuNow<IdleCatsBasicMenu>("ShopMenu");
            shop.backToMenu = "MapMenu";
            _container.Resolve<MenuController>().ShowMainMenu(shop, true);

            PressBack();
            var map = _menuProvider.GetMenuNow<IdleCatsBasicMenu>("MapMenu");
            Assert.True(map.isVisible && map.gameObject.activeSelf);
            Assert.False(shop.gameObject.activeSelf);
            Assert.Equal(0, quitDialogs);

            PressBack();
            Assert.True(map.isVisible);
            Assert.Equal(1, quitDialogs);
        }

        [Fact]
        public void TutorialArrowPointsAtItsTarget()
        {
            var arrow = _menuProvider.GetMenuNow<UITutorialArrowWidget>("UITutorialArrowWidget");
            var target = new GameObject("Target");
            target.transform.position = new Vector3(30, 40, 0);

            arrow.ShowArrow(target.transform, 180);
            Assert.True(arrow.isVisible && arrow.gameObject.activeSelf);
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
            blur.downResolution = 2;
            blur.blurMaterial = new Material(Shader.Find("Hidden/Blur"));
            var screen = new RenderTexture(800, 400, 0);
            var target = new RenderTexture(800, 400, 0);

            // As the camera calls it once it has rendered.
            typeof(Zaltanix.Core.ImageEffects.BlurEffect).GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(blur, new object[] { screen, target });

            Assert.Equal(5, Graphics.blits.Count);
            Assert.Same(screen, Graphics.blits[0].source);
            Assert.Same(target, Graphics.blits[4].dest);
            for (int i = 1; i <= 3; i++)
            {
                Assert.Same(blur.blurMaterial, Graphics.blits[i].material);
                Assert.Equal(200, Graphics.blits[i].dest.width);
                Assert.Equal(100, Graphics.blits[i].dest.height);
            }
            Assert.Equal(0, RenderTexture.liveTemporaries);
        }
    }
}
