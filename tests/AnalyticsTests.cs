using System;
using UnityEngine;
using Xunit;
using zaltanix.game;
using zaltanix.game.ui;
using zaltanix.gameeditor;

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
    }
}
