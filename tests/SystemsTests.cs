using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Core.Game.Utils;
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
    }
}
