/*
 * Integration test that checks the asset provider can find resources by name after two asset
 * bundles are registered. Control runs Start, then TestRegister, then the DownloadBundles
 * coroutine from the register success callback, then DoTest. The coroutine loads each bundle from
 * the local Android build folder. LoadNames records every asset's base file name in PlayerPrefs
 * against the bundle name and adds the bundle model to a dictionary. That dictionary replaces the
 * static game model's bundles before the three lookups in DoTest run.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Bundles;
using zaltanix.coreserver.calls.user;
using zaltanix.corebase;
using zaltanix.game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using Object = UnityEngine.Object;

namespace Zaltanix.Assets.Tests.Bundles
{

    [IntegrationTest.DynamicTest("TestBundles")]
    [IntegrationTest.Timeout(30)]
    public class TestBundleProvider : MonoBehaviour
    {
        /// <summary>
        /// Taken from the scene's SceneContext in Start and reused by TestRegister to resolve the
        /// register call.
        /// </summary>
        private DiContainer _container;
        private IAssetProvider assetProvider;
        private IGameStaticModel gameModel;
        void Start()
        {
            var context = FindObjectOfType<SceneContext>();
            _container = context.Container;
            // Both services are resolved before registration starts, so they are ready when DoTest
            // runs from the coroutine.
            assetProvider = _container.Resolve<IAssetProvider>();
            gameModel = _container.Resolve<IGameStaticModel>();
            TestRegister();
        }

        void TestRegister()
        {
            CallUserRegister call = _container.Resolve<CallUserRegister>();

            // Appending the current UTC time makes the device string differ on each run.
            call.device = "EDITOR TEST DEVICE-" + DateTime.UtcNow;
            // Only the success callback starts the bundle download; a failed registration ends the
            // test at once.
            call.Call(callObject => { StartCoroutine(DownloadBundles()); }, callObject =>
            {
                IntegrationTest.Fail("Login error");
            });
        }

        IEnumerator DownloadBundles()
        {
            // Waits one frame at a time until Unity's cache system is ready, because the requests
            // below pass a hash and CRC that use the cache.
            while (!Caching.ready)
                yield return null;

            var assetsDB = new Dictionary<string, BundleModel>();
            TestBundleModel demoModel1 = new TestBundleModel("demobundle-android", "file:///" + Application.dataPath + "/Bundles/Build/Android", "4d80bd3d9dd35a86144d4dab0464f5c1", "1124090874");
            var request = UnityWebRequestAssetBundle.GetAssetBundle(demoModel1.URL, demoModel1.HASH, demoModel1.CRC);
            // Yielding the send operation suspends the coroutine until the request finishes.
            yield return request.Send();
            var bundle = ((DownloadHandlerAssetBundle)request.downloadHandler).assetBundle;
            LoadNames(assetsDB, bundle, demoModel1);
            // Unload(true) releases the bundle and its loaded objects; only the names in
            // PlayerPrefs and the model in assetsDB remain.
            bundle.Unload(true);
            request.Dispose();
            TestBundleModel demoModel2 = new TestBundleModel("demobundle2-android", "file:///" + Application.dataPath + "/Bundles/Build/Android/", "59237829249dde59242c8d490272419f", "2707450591");
            request = UnityWebRequestAssetBundle.GetAssetBundle(demoModel2.URL, demoModel2.HASH, demoModel2.CRC);
            yield return request.Send();
            bundle = ((DownloadHandlerAssetBundle)request.downloadHandler).assetBundle;
            LoadNames(assetsDB, bundle, demoModel2);
            bundle.Unload(true);
            request.Dispose();
            ((Zaltanix.Game.GameStaticModel)gameModel).bundles = assetsDB;
            DoTest();
        }

        void LoadNames(Dictionary<string, BundleModel> assetsDB ,AssetBundle bundle, BundleModel model)
        {
            string[] assetNames = bundle.GetAllAssetNames();
            for (int i = 0; i < assetNames.Length; i++)
            {
                // For a path such as "assets/icons/goldicon.prefab", the last segment is
                // "goldicon.prefab" and the key becomes "goldicon"; a name with no dot gives
                // LastIndexOf -1, and Substring then throws.
                string[] roster = assetNames[i].Split('/');
                string file = roster[roster.Length - 1];
                string sprite = file.Substring(0, file.LastIndexOf('.'));
                // A later asset with the same base name overwrites the earlier bundle name for
                // that key.
                PlayerPrefs.SetString(sprite, model.name);
            }
            // Dictionary.Add throws if two models share a name.
            assetsDB.Add(model.name, model);
        }

        void DoTest()
        {
            GameObject spriteRenderer = assetProvider.ProvideResourceByName<GameObject>("redGoldIcon");
            GameObject spriteRenderer2 = assetProvider.ProvideResourceByName<GameObject>("Slime_Blue");
            GameObject spriteRenderer3 = assetProvider.ProvideResourceByName<GameObject>("goldIcon");
            assetProvider.UnloadResource("redgoldIcon");
            // The test passes only when the first lookup returns null and the other two return
            // objects.
            if (spriteRenderer == null && spriteRenderer3 != null && spriteRenderer2 != null)
            {
                ((IDisposable)assetProvider).Dispose();
                IntegrationTest.Pass();
            }
            else
            {
                IntegrationTest.Fail();
            }
        }
    }

    /// <summary>
    /// Adds nothing to BundleModel and only forwards the four constructor arguments to it.
    /// </summary>
    class TestBundleModel : BundleModel
    {
        public TestBundleModel(string name, string url, string hash, string crc) : base(name, url, hash, crc)
        {
        }
    }
}
