/*
 * Loads the same asset bundle twice: first from a file URL under the project's Bundles build
 * folder, then from an HTTP URL after Unity's download cache is cleared. Each run builds a
 * RepositoryConfig with the bundle name, URL, expected hash and CRC, and initializes a
 * BundleRepository through a Then(...).Run() task chain. It then checks that the object
 * "redGoldIcon" carries a SpriteRenderer whose sprite is named "GoldIcon". The local run frees its
 * resources and starts the remote run, and only the remote run calls Pass. A load error or a
 * sprite mismatch fails the test.
 */
using Zaltanix.Core.Game.Bundles;
using UnityEngine;
using DG.Tweening;
using zaltanix.corebase;
using zaltanix.game;
using UnityEngine.Networking;

/// <summary>
/// The runner fails this test if it has not passed within 30 seconds.
/// </summary>
[IntegrationTest.DynamicTest("TestBundles")]
[IntegrationTest.Timeout(30)]
public class TestBundles : MonoBehaviour
{
    void Start()
    {
        RunTestOnLocalPath();
    }
    void RunTestOnLocalPath()
    {
        // The hash and CRC must match the bundle file at this URL; a load error reaches
        // taskOnError and fails the test.
        RepositoryConfig bundleConfig = new RepositoryConfig()
        {
            bundleName = "demobundle-editor",
            monoB = this,
            url = "file:///" + Application.dataPath + "/Bundles/Build/Editor/demobundle-editor",
            hash = Hash128.Parse("fe509e3bc2a8197b7d94d4fb1a0ae9d7"),
            crc = 1901227268,
            taskOnError = data =>
            {
                IntegrationTest.Fail();
            }
        };

        var repo = new BundleRepository(bundleConfig);
        repo.InitializeRepositoryTask().Then(
            () =>
            {
                string[] names = repo.GetAssetNames();
                GameObject spriteRenderer = repo.GetResourceByName("redGoldIcon");
                string spriteName = spriteRenderer.GetComponent<SpriteRenderer>().sprite.name;
                if (spriteName.Equals("GoldIcon"))
                {
                    // Resources are released before the second run loads the same bundle name from
                    // the remote URL.
                    repo.FreeResources();
                    RunTestOnRemotePath();
                }
                else
                {
                    IntegrationTest.Fail();
                }
            }
        ).Run();

    }

    void RunTestOnRemotePath()
    {
        // Clearing Unity's cache keeps the remote load from being served by a bundle that is
        // already stored locally.
        Caching.ClearCache();
        RepositoryConfig bundleConfig = new RepositoryConfig()
        {
            bundleName = "demobundle-editor",
            monoB = this,
            url = "http://bundles.example/demobundle-editor",
            hash = Hash128.Parse("4c0b6cf91124fa0ba1d8098fcc1ac919"),
            crc = 2292324145,
            taskOnError = data =>
            {
                IntegrationTest.Fail();
            }
        };

        var repo = new BundleRepository(bundleConfig);
        repo.InitializeRepositoryTask().Then(
            () =>
            {
                string[] names = repo.GetAssetNames();
                GameObject spriteRenderer = repo.GetResourceByName("redGoldIcon");
                string spriteName = spriteRenderer.GetComponent<SpriteRenderer>().sprite.name;
                if (spriteName.Equals("GoldIcon"))
                {
                    IntegrationTest.Pass();
                }
                else
                {
                    IntegrationTest.Fail();
                }
            }
        ).Run();
    }
}
