// Stand-in for Unity's asset bundles (AssetBundle, Hash128, Caching). A bundle file
// is a plain text file of the stand-in's own format (not Unity's):
//
//   StandInAssetBundle [name=<bundle name>] [crc=<number>]
//   # a comment
//   <asset path> [<Component>] [<Component>.<member>=<value>] ...
//
// The first line is the header; each other line lists one asset by its path in the project
// (e.g. assets/icons/redGoldIcon.prefab). LoadAsset<T>(name) accepts the path, the file name or the
// file name without extension, in any case, and gives a placeholder as Resources.Load does; only a
// .prefab (or extensionless) asset is a GameObject, and it also carries the components its line names,
// with the members set (a member whose type is an asset, such as a Sprite, gets a blank one with that
// name). GetAllAssetNames gives the paths in lower case, as Unity does. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        internal const string Header = "StandInAssetBundle";

        private sealed class Entry
        {
            public string path;
            public string[] specs;
        }

        private static readonly List<AssetBundle> _loaded = new List<AssetBundle>();

        private readonly List<Entry> _entries = new List<Entry>();
        private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        static AssetBundle()
        {
            Host.resetting += () => { foreach (var b in _loaded.ToArray()) b.Unload(true); };
        }

        internal uint crc { get; private set; }

        public static AssetBundle LoadFromFile(string path, uint crc)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string error;
            var bundle = Load(Path.GetFileName(path), File.ReadAllBytes(path), crc, out error);
            if (bundle == null) Debug.LogError(error);
            return bundle;
        }

        internal static AssetBundle Load(string fileName, byte[] data, uint crc, out string error)
        {
            error = null;
            var lines = Encoding.UTF8.GetString(data).Replace("\r", "").Split('\n');
            var head = lines[0].Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (head.Length == 0 || head[0] != Header)
            {
                error = "Error while loading AssetBundle " + fileName + ": the file is not a bundle (first line is not '" + Header + "')";
                return null;
            }
            var bundle = new AssetBundle { name = fileName };
            foreach (var token in head.Skip(1))
            {
                int eq = token.IndexOf('=');
                if (eq < 0) continue;
                string key = token.Substring(0, eq), value = token.Substring(eq + 1);
                if (key == "name") bundle.name = value;
                else if (key == "crc") bundle.crc = uint.Parse(value, CultureInfo.InvariantCulture);
            }
            // The bundle's crc is read from its header, not computed from the data, so a bundle
            // whose header gives none passes any crc; Unity checks a nonzero crc against the
            // bundle's content.
            if (crc != 0 && bundle.crc != 0 && crc != bundle.crc)
            {
                error = "CRC Mismatch. Provided " + crc + ", calculated " + bundle.crc + " from data. Will not load AssetBundle '" + bundle.name + "'";
                return null;
            }
            if (_loaded.Any(b => b.name == bundle.name))
            {
                error = "The AssetBundle '" + bundle.name + "' can't be loaded because another AssetBundle with the same files is already loaded.";
                return null;
            }
            foreach (var raw in lines.Skip(1))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                bundle._entries.Add(new Entry { path = parts[0], specs = parts.Skip(1).ToArray() });
            }
            _loaded.Add(bundle);
            return bundle;
        }

        public string[] GetAllAssetNames() { return _entries.Select(e => e.path.ToLowerInvariant()).ToArray(); }

        public bool Contains(string name) { return Find(name) != null; }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (!_loaded.Contains(this))
            {
                Debug.LogError("The AssetBundle '" + this.name + "' is unloaded: LoadAsset(\"" + name + "\") failed");
                return null;
            }
            var entry = Find(name);
            if (entry == null) return null;
            string key = type.FullName + ":" + entry.path;
            if (_assets.TryGetValue(key, out var cached) && cached) return cached;
            var asset = Create(entry, type);
            if (asset != null) _assets[key] = asset;
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (var asset in _assets.Values) Destroy(asset);
            _assets.Clear();
        }

        private Entry Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            foreach (var e in _entries)
            {
                string file = Path.GetFileName(e.path);
                if (string.Equals(e.path, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(file, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                    return e;
            }
            return null;
        }

        //---------------------------------------
        // Placeholders

        private static Object Create(Entry entry, Type type)
        {
            string stem = Path.GetFileNameWithoutExtension(entry.path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string extension = Path.GetExtension(entry.path);
                if (extension != "" && !extension.Equals(".prefab", StringComparison.OrdinalIgnoreCase)) return null;
                var prefab = Cloner.CreatePrefab(stem, Cloner.FindType(typeof(MonoBehaviour), stem));
                foreach (var spec in entry.specs) Apply(prefab, spec);
                if (type == typeof(GameObject)) return prefab;
                return prefab.GetComponent(type);
            }
            if (type.IsAbstract || type == typeof(Object)) return null;
            return Cloner.Blank(type, stem);
        }

        private static void Apply(GameObject prefab, string spec)
        {
            int eq = spec.IndexOf('=');
            string target = eq < 0 ? spec : spec.Substring(0, eq);
            int dot = target.IndexOf('.');
            string typeName = dot < 0 ? target : target.Substring(0, dot);
            var type = Cloner.FindType(typeof(Component), typeName);
            if (type == null)
            {
                Debug.LogError("Asset bundle: no component type named " + typeName);
                return;
            }
            bool previous = Cloner.creatingAsset;
            Cloner.creatingAsset = true;
            try
            {
                var component = prefab.GetComponent(type);
                if (component == null)
                {
                    component = prefab.AddComponent(type);
                    Cloner.Fill(component, component, 0, new List<Type> { type });
                }
                if (dot < 0 || eq < 0) return;
                SetMember(component, target.Substring(dot + 1), spec.Substring(eq + 1));
            }
            finally { Cloner.creatingAsset = previous; }
        }

        private static void SetMember(Component component, string member, string text)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            var property = component.GetType().GetProperty(member, flags);
            var field = property == null ? component.GetType().GetField(member, flags) : null;
            var memberType = property != null ? property.PropertyType : field != null ? field.FieldType : null;
            if (memberType == null || property != null && !property.CanWrite)
            {
                Debug.LogError("Asset bundle: " + component.GetType().Name + " has no settable member " + member);
                return;
            }
            object value;
            if (typeof(Object).IsAssignableFrom(memberType)) value = Cloner.Blank(memberType, text);
            else if (memberType.IsEnum) value = Enum.Parse(memberType, text, true);
            else value = Convert.ChangeType(text, memberType, CultureInfo.InvariantCulture);
            if (property != null) property.SetValue(component, value); else field.SetValue(component, value);
        }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        private readonly ulong _high, _low;

        public Hash128(ulong high, ulong low) { _high = high; _low = low; }

        public bool isValid { get { return _high != 0 || _low != 0; } }

        public static Hash128 Parse(string hashString)
        {
            var hex = (hashString ?? "").Trim().ToLowerInvariant();
            if (hex.Length > 32) hex = hex.Substring(0, 32);
            hex = hex.PadRight(32, '0');
            ulong high, low;
            if (!ulong.TryParse(hex.Substring(0, 16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out high)
                || !ulong.TryParse(hex.Substring(16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out low))
                return new Hash128();
            return new Hash128(high, low);
        }

        public override string ToString() { return _high.ToString("x16") + _low.ToString("x16"); }
        public bool Equals(Hash128 other) { return _high == other._high && _low == other._low; }
        public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
        public override int GetHashCode() { return _high.GetHashCode() ^ (_low.GetHashCode() * 397); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }

    public static class Caching
    {
        private static readonly Dictionary<string, byte[]> _cache = new Dictionary<string, byte[]>();

        static Caching() { Host.resetting += () => _cache.Clear(); }

        /// <summary>
        /// This is fixed at true here, while Unity's value reports whether its cache system is
        /// ready for use.
        /// </summary>
        public static bool ready { get { return true; } }

        /// <summary>
        /// Every entry is cleared and success is reported even while a cached bundle is loaded,
        /// whereas Unity's ClearCache returns false when the cache is in use.
        /// </summary>
        public static bool ClearCache()
        {
            _cache.Clear();
            return true;
        }

        internal static byte[] Get(string bundleName, Hash128 hash)
        {
            return hash.isValid && _cache.TryGetValue(bundleName + "@" + hash, out var data) ? data : null;
        }

        internal static void Put(string bundleName, Hash128 hash, byte[] data)
        {
            if (hash.isValid) _cache[bundleName + "@" + hash] = data;
        }
    }
}
