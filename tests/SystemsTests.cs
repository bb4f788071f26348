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
using zaltanix.chests;
using zaltanix.core.model.character;
using Zenject;

namespace IdleCats.Tests
{
    /// <summary>The framework's game systems: installers, authentication, items, buildings, characters, inbox...</summary>
    [Collection("Scene")]
    public class SystemsTests
    {
        private static DiContainer Scene()
        {
            Example.Scene.Build(Enumerable.Empty<Type>(), null);
            Host.Frames(1);
            return UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        }

        /// <summary>Runs a first-commit test script that has no DynamicTest mark as the integration-test runner does.</summary>
        [Theory]
        [InlineData("TestInventory")]
        [InlineData("TestCallCreate")]
        public void UnmarkedTestScriptPasses(string name)
        {
            IntegrationTest.Reset();
            Example.Scene.Build(Enumerable.Empty<Type>(), () => new GameObject(name).AddComponent(Example.Scene.Game.GetType(name)));
            Host.RunUntil(() => IntegrationTest.result != IntegrationTest.eResult.None, 30f);
            Assert.True(IntegrationTest.result == IntegrationTest.eResult.Passed, string.Join("; ", IntegrationTest.failures));
        }

        /// <summary>The character scripts only log in (their checks are empty): they do so without failing.</summary>
        [Fact]
        public void CharacterTestScriptsLogIn()
        {
            IntegrationTest.Reset();
            Example.Scene.Build(Enumerable.Empty<Type>(), () =>
            {
                new GameObject("CallCharacterTest").AddComponent(Example.Scene.Game.GetType("CallCharacterTest"));
                new GameObject("CharacterEvolveTest").AddComponent(Example.Scene.Game.GetType("CharacterEvolveTest"));
            });
            Host.Frames(10);
            Assert.Equal(IntegrationTest.eResult.None, IntegrationTest.result);
            Assert.StartsWith("guest", UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<zaltanix.corebase.user.UserController>().GetNick());
        }

        [Fact]
        public void InstallersBindWhatResolves()
        {
            DiContainer container = Scene();
            Assert.IsType<AndroidAuthenticationSystem>(container.Resolve<IAuthenticationSystem>());
            Assert.NotNull(container.Resolve<ColorLibrary>());
            Assert.Same(container.Resolve<ColorLibrary>(), container.Resolve<IColorLibrary>());
            Assert.Same(container.Resolve<ChestSystem>(), container.Resolve<ChestSystem>());
            Assert.NotSame(container.Resolve<ChestFactory>().Create(), container.Resolve<ChestFactory>().Create());
            var characters = container.Resolve<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>();
            var template = new CharacterStaticModel();
            Assert.Same(template, characters.Create(template, new CharacterDynamicModel()).Template);
        }

        [Fact]
        public void AuthenticationHasNoUserIdUntilAuthenticated()
        {
            IAuthenticationSystem auth = Scene().Resolve<IAuthenticationSystem>();
            Assert.Null(auth.GetUserId());
            string id = null;
            auth.Authenticate(userId => id = userId, error => { });
            Assert.True(auth.IsAuthenticated());
            Assert.Equal(auth.GetUserId(), id);
            Assert.NotNull(id);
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
            dynamicModel.questGroups["DAILY_QUEST"] = new QuestGroupDynamicModel { quests = new[] { "q1", "DAILY_2" } };
            dynamicModel.quests["q1"] = new QuestDynamicModel { templateId = "DAILY_1", completed = true };
            var warehouse = container.Resolve<QuestsGroupsWarehouse>();

            TaskInitWarehouses.InitQuestGroupsWarehouse(dynamicModel, staticModel, warehouse);

            QuestGroup group = warehouse.Find("DAILY_QUEST");
            Assert.True(group.Quests["q1"].IsCompleted);
            Assert.Equal("DAILY_1", group.Quests["q1"].Template.id);
            Assert.False(group.Quests["DAILY_2"].IsCompleted);
            dynamicModel.questGroups["DAILY_QUEST"].quests = new[] { "DAILY_3" };
            staticModel.quests["DAILY_3"] = new QuestStaticModel { id = "DAILY_3" };
            Assert.Equal("DAILY_3", group.Quests["DAILY_3"].Template.id);
        }
    }
}
