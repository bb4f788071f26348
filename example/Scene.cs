/*
 * Builds scenes for the command host. Build resets Host, then loads a scene whose SceneContext
 * gets every non-abstract, non-test MonoInstaller of the game assembly in name order, plus any
 * extra installers. Each installer is instantiated from a resource named after its type. After
 * loading, the container's GameSettings get the URL from ServerUrl. BuildMain also stores in
 * SceneManager.scenes a loader that runs Load with MainScene.Build but without Host.Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.idlecats;
using Zenject;

namespace Example
{
    public static class Scene
    {
        public static readonly System.Reflection.Assembly Game = System.Reflection.Assembly.Load("IdleCats");

        static Scene()
        {
            // Registers the Bundles/Remote folder under the data path in
            // UnityWebRequest.localHosts, under a host name.
            UnityEngine.Networking.UnityWebRequest.localHosts["bundles.example"] = System.IO.Path.Combine(Application.dataPath, "Bundles", "Remote");
        }

        public static IEnumerable<Type> GameInstallers
        {
            // Ordering by name keeps the installer order the same from one run to the next.
            get { return Game.GetTypes().Where(t => typeof(MonoInstaller).IsAssignableFrom(t) && !t.IsAbstract && !IsTestType(t)).OrderBy(t => t.Name); }
        }

        /// <summary>
        /// Any namespace containing "Test" counts; a type with no namespace never counts.
        /// </summary>
        public static bool IsTestType(Type t) { return (t.Namespace ?? "").Contains("Test"); }

        public static string ServerUrl
        {
            // Each read calls GameServer.Server.Start with the static data file; Load reads it
            // once per scene load.
            get { return GameServer.Server.Start(System.IO.Path.Combine(Application.dataPath, "StreamingAssets", "static_data.json")); }
        }

        public static SceneContext Build(IEnumerable<Type> extraInstallers, Action build)
        {
            Host.Reset();
            return Load(extraInstallers, build);
        }

        private static SceneContext Load(IEnumerable<Type> extraInstallers, Action build)
        {
            SceneContext context = null;
            // context is assigned inside the callback and read right after LoadScene returns, so
            // this relies on the callback having run by then.
            Host.LoadScene(() =>
            {
                context = new GameObject("SceneContext").AddComponent<SceneContext>();
                // Resources.Load with the type finds the installer prefab named after that type,
                // and the context gets an instantiated copy.
                foreach (var type in GameInstallers.Concat(extraInstallers))
                    context.AddInstaller((MonoInstaller)UnityEngine.Object.Instantiate(Resources.Load(type.Name, type)));
                if (build != null) build();
            });
            var settings = context.Container.Resolve<zaltanix.corebase.GameSettings>();
            settings.SERVER_URL = ServerUrl;
            // A frame here takes no real time: it waits for the server's answer, up to the web call's time limit.
            settings.SERVER_WAIT_MS = zaltanix.coreserver.engine.WebCallEngine.RealTimeLimitMs;
            return context;
        }

        public static SceneContext BuildMain()
        {
            SceneManager.scenes[RestartManager.MAIN_SCENE] = () => Load(new Type[0], MainScene.Build);
            return Build(new Type[0], MainScene.Build);
        }
    }
}
