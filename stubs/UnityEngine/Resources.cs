// Stand-in for Unity's Resources and for the assets it loads: prefabs are placeholders (see Cloner),
// a prefab loaded as a component is also the GameObject asset of its path; sprites and materials blank and named.
// Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (_loaded.TryGetValue(key, out var cached) && cached) return cached;
            if (type == typeof(GameObject))
                foreach (var pair in _loaded)
                    if (pair.Key.EndsWith(":" + path) && pair.Value is Component c && c) return c.gameObject;
            // Any path yields a made-up asset here, while Unity's Resources.Load returns null when
            // nothing is at the path.
            Object asset = Create(path, type);
            if (asset != null) _loaded[key] = asset;
            return asset;
        }

        private static Object Create(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = Cloner.CreatePrefab(name, Cloner.FindType(typeof(MonoBehaviour), name));
                if (type == typeof(GameObject)) return prefab;
                var component = prefab.GetComponent(type);
                if (component == null)
                {
                    prefab = Cloner.CreatePrefab(name, type);
                    component = prefab.GetComponent(type);
                }
                return component;
            }
            if (type.IsAbstract || type == typeof(Object)) return null;
            return Cloner.Blank(type, name);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            // Only OnEnable is sent, while Unity's CreateInstance sends Awake before it.
            var m = Messages.FindMethod(type, "OnEnable");
            if (m != null) m.Invoke(o, new object[0]);
            return o;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture { }
    public class Sprite : Object
    {
        public Rect rect { get; set; }
    }
    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a new shader, while Unity's Shader.Find returns null for an unknown one.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
    public class Material : Object
    {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; }
    }
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
