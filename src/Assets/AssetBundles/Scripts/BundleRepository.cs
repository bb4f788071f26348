/*
 * Downloads an asset bundle from a configured URL and serves its assets by name.
 * InitializeRepositoryTask returns a task that, when started, runs a coroutine on the config's
 * MonoBehaviour. The coroutine requests the bundle with the config's hash and CRC, then either
 * stores the bundle and completes the task, or logs the error and calls taskOnError.
 * GetAssetNames, GetResourceByName and FreeResources use the stored bundle, so they work only
 * after the task completes and before FreeResources runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using zaltanix.taskmanager;

namespace Zaltanix.Core.Game.Bundles
{
    public class RepositoryConfig
    {
        public string bundleName;
        public string url;
        /// <summary>
        /// hash and crc go to UnityWebRequestAssetBundle.GetAssetBundle, which uses the hash for
        /// its cache and the CRC to check the download.
        /// </summary>
        public Hash128 hash;
        public uint crc;
        public MonoBehaviour monoB;
        public Action<string> taskOnError;
    }

    public class BundleRepository
    {
        private readonly RepositoryConfig _config;
        private AssetBundle _bundle;

        public BundleRepository(RepositoryConfig config)
        {
            _config = config;
        }

        public Task InitializeRepositoryTask()
        {
            return new InitializeTask(this);
        }

        public string[] GetAssetNames()
        {
            return _bundle.GetAllAssetNames();
        }

        public GameObject GetResourceByName(string name)
        {
            return _bundle.LoadAsset<GameObject>(name);
        }

        public void FreeResources()
        {
            // Unload(true) also destroys any assets already loaded from the bundle, including ones
            // still in use.
            _bundle.Unload(true);
            _bundle = null;
        }

        //---------------------------------------
        // Private

        private class InitializeTask : Task
        {
            private readonly BundleRepository _repository;

            public InitializeTask(BundleRepository repository)
            {
                _repository = repository;
            }

            protected override void DoStart()
            {
                _repository._config.monoB.StartCoroutine(Download());
            }

            private IEnumerator Download()
            {
                RepositoryConfig config = _repository._config;
                using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(config.url, config.hash, config.crc))
                {
                    // On failure GetContent returns null and request.error holds the reason.
                    yield return request.SendWebRequest();
                    AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
                    if (bundle == null)
                    {
                        Debug.LogError("Bundle " + config.bundleName + " not loaded: " + request.error);
                        config.taskOnError(request.error);
                        // The task is left uncompleted on error, and only taskOnError reports it.
                        // Leaving the using block disposes the request.
                        yield break;
                    }
                    // The bundle is stored before the request is disposed, and Complete runs only
                    // after that.
                    _repository._bundle = bundle;
                }
                Complete();
            }
        }
    }
}
