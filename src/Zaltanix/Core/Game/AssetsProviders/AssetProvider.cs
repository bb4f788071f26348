/*
 * Loads Unity objects by name and caches each object it finds under the lower-cased name. A name
 * maps to a bundle when the PlayerPrefs string stored under that key is a key of the static
 * model's bundle table. The asset then comes from that bundle, which is opened once and kept;
 * otherwise it comes from Resources. Dispose unloads the opened bundles and empties both caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using zaltanix.corebase;
using Zenject;
using Object = UnityEngine.Object;

namespace Zaltanix.Core.Game.AssetsProviders
{
    public interface IAssetProvider
    {
        T ProvideResourceByName<T>(string name) where T : Object;
        void UnloadResource(string name);
    }

    public class AssetProvider : IAssetProvider, IDisposable
    {
        [Inject]
        private zaltanix.idlecats.GameStaticModel _gameStaticModel;

        private readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
        private readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();

        //---------------------------------------
        // Public Methods

        public T ProvideResourceByName<T>(string name) where T : Object
        {
            string key = name.ToLowerInvariant();
            Object cached;
            // A cached entry of another type is skipped, and the new load then replaces it.
            if (_resources.TryGetValue(key, out cached) && cached is T)
            {
                return (T)cached;
            }
            BundleModel bundleModel;
            T resource;
            if (_gameStaticModel.bundles.TryGetValue(PlayerPrefs.GetString(key), out bundleModel))
            {
                AssetBundle bundle = GetBundle(bundleModel);
                resource = bundle != null ? bundle.LoadAsset<T>(name) : null;
            }
            else
            {
                resource = Resources.Load<T>(name);
            }
            // Null results are not cached, so a later request tries again.
            if (resource != null)
            {
                _resources[key] = resource;
            }
            return resource;
        }

        public void UnloadResource(string name)
        {
            // Only forgets the cache entry; the asset and its bundle stay loaded.
            _resources.Remove(name.ToLowerInvariant());
        }

        public void Dispose()
        {
            foreach (AssetBundle bundle in _bundles.Values)
            {
                if (bundle != null)
                {
                    // Passing false keeps assets already loaded from the bundle alive.
                    bundle.Unload(false);
                }
            }
            _bundles.Clear();
            _resources.Clear();
        }

        //---------------------------------------
        // Private Methods

        private AssetBundle GetBundle(BundleModel model)
        {
            AssetBundle bundle;
            if (!_bundles.TryGetValue(model.name, out bundle))
            {
                string path = "/" + model.URL.Substring(model.URL.IndexOf(':') + 1).TrimStart('/');
                // A failed open is stored as null too, so the file is not opened again.
                bundle = _bundles[model.name] = AssetBundle.LoadFromFile(path, model.CRC);
            }
            return bundle;
        }
    }
}
