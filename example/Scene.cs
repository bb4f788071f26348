using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.idlecats;
using Zenject;

namespace Example
{
    /// <summary>Builds scenes as Unity loads them: a SceneContext with the game's installers, from placeholder prefabs.</summary>
    public static class Scene
    {
        public static readonly System.Reflection.Assembly Game = System.Reflection.Assembly.Load("IdleCats");

        /// <summary>The bundle host the game names serves the game's bundle files from this machine.</summary>
        static Scene()
        {
            UnityEngine.Networking.UnityWebRequest.localHosts["bundles.example"] = System.IO.Path.Combine(Application.dataPath, "Bundles", "Remote");
        }

        /// <summary>The game's installers: every MonoInstaller of the game outside its tests.</summary>
        public static IEnumerable<Type> GameInstallers
        {
            get { return Game.GetTypes().Where(t => typeof(MonoInstaller).IsAssignableFrom(t) && !t.IsAbstract && !IsTestType(t)).OrderBy(t => t.Name); }
        }

        public static bool IsTestType(Type t) { return (t.Namespace ?? "").Contains("Test"); }

        /// <summary>The game's server stand-in, started once on a free loopback port with the game's static data file.</summary>
        public static string ServerUrl
        {
            get { return GameServer.Server.Start(System.IO.Path.Combine(Application.dataPath, "StreamingAssets", "static_data.json")); }
        }

        /// <summary>A fresh scene: its SceneContext installs the game's installers and the extra ones, its GameSettings point
        /// at the server stand-in; build adds the scene's objects.</summary>
        public static SceneContext Build(IEnumerable<Type> extraInstallers, Action build)
        {
            Host.Reset();
            return Load(extraInstallers, build);
        }

        private static SceneContext Load(IEnumerable<Type> extraInstallers, Action build)
        {
            SceneContext context = null;
            Host.LoadScene(() =>
            {
                context = new GameObject("SceneContext").AddComponent<SceneContext>();
                foreach (var type in GameInstallers.Concat(extraInstallers))
                    context.AddInstaller((MonoInstaller)UnityEngine.Object.Instantiate(Resources.Load(type.Name, type)));
                if (build != null) build();
            });
            context.Container.Resolve<zaltanix.corebase.GameSettings>().SERVER_URL = ServerUrl;
            return context;
        }

        /// <summary>The game's main scene, as RestartManager loads it again.</summary>
        public static SceneContext BuildMain()
        {
            SceneManager.scenes[RestartManager.MAIN_SCENE] = () => Load(new Type[0], MainScene.Build);
            return Build(new Type[0], MainScene.Build);
        }
    }
}
