// Stand-in for Unity's Instantiate and for prefabs made in the editor: a prefab named after a
// MonoBehaviour type is a placeholder carrying that component with its serialized references filled
// by blank placeholders; Instantiate copies the serialized fields, remapping references inside the
// copied hierarchy, as Unity does. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static bool creatingAsset;
        public const int PlaceholderArrayLength = 8;
        private const int MaxDepth = 5;

        private static readonly Dictionary<Type, Dictionary<string, Type>> _types = new Dictionary<Type, Dictionary<string, Type>>();

        //---------------------------------------
        // Serialized fields

        private static readonly Dictionary<Type, FieldInfo[]> _serializedFields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_serializedFields.TryGetValue(type, out var cached)) return cached;
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly
                                && !f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)));
            return _serializedFields[type] = fields.ToArray();
        }

        private static IEnumerable<FieldInfo> EngineFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                if (t.Assembly == typeof(Object).Assembly)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t != typeof(Transform) || f.FieldType != typeof(List<Transform>) && f.FieldType != typeof(Transform))
                        yield return f;
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                   && !t.IsAbstract && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        // Unity's serializer gives a new component an instance of each serialized [Serializable] class field.
        internal static void CreateSerializedClasses(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
                if (f.GetValue(c) == null && IsSerializableClass(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
        }

        //---------------------------------------
        // Instantiate

        internal static Object Blank(Type t, string name)
        {
            var asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent);
            if (original is Component comp)
            {
                CloneGameObject(comp.gameObject, parent, out var map);
                return (Object)map[comp];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent)
        {
            return CloneGameObject(original, parent, out _);
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            var root = CopyHierarchy(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            // worldPositionStays never reaches this point: the copy is always attached with
            // SetParent(parent, false), so it keeps the original's local position, rotation and
            // scale, whereas Unity's Instantiate with worldPositionStays true keeps the world
            // ones.
            if (parent != null) root.transform.SetParent(parent, false);
            root._activeSelf = original.activeSelf;
            if (root.activeInHierarchy) Messages.HierarchyActivationChanged(root, true);
            return root;
        }

        private static GameObject CopyHierarchy(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name, false, original.transform is RectTransform);
            copy._activeSelf = false;
            copy.tag = original.tag;
            copy.layer = original.layer;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var f in EngineFields(original.transform.GetType())) f.SetValue(copy.transform, f.GetValue(original.transform));
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(cc, false);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.Children.ToArray())
            {
                var childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy._activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            if (source is Component)
                foreach (var f in EngineFields(source.GetType())) f.SetValue(target, CopyValue(f.GetValue(source), map));
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)value) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        //---------------------------------------
        // Placeholder prefabs

        internal static Type FindType(Type baseType, string name)
        {
            if (!_types.TryGetValue(baseType, out var types))
            {
                _types[baseType] = types = new Dictionary<string, Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] all;
                    try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in all)
                        if (baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !types.ContainsKey(t.Name))
                            types[t.Name] = t;
                }
            }
            types.TryGetValue(name, out var type);
            return type;
        }

        internal static GameObject CreatePrefab(string name, Type componentType)
        {
            bool previous = creatingAsset;
            creatingAsset = true;
            try
            {
                var go = new GameObject(name, true, true);
                if (componentType != null)
                {
                    var c = go.AddComponent(componentType);
                    Fill(c, c, 0, new List<Type> { componentType });
                }
                return go;
            }
            finally { creatingAsset = previous; }
        }

        internal static void Fill(object target, Component owner, int depth, List<Type> chain)
        {
            owner = target as Component ?? owner;
            foreach (var f in SerializedFields(target.GetType()))
            {
                var current = f.GetValue(target);
                var ft = f.FieldType;
                if (ft.IsArray)
                {
                    if (current != null && ((Array)current).Length > 0) continue;
                    var et = ft.GetElementType();
                    if (!CanPlace(et, depth, chain)) continue;
                    var array = Array.CreateInstance(et, PlaceholderArrayLength);
                    for (int i = 0; i < array.Length; i++) array.SetValue(Placeholder(et, f.Name + "[" + i + "]", owner, depth, chain), i);
                    f.SetValue(target, array);
                }
                else if (current == null && CanPlace(ft, depth, chain))
                {
                    f.SetValue(target, Placeholder(ft, f.Name, owner, depth, chain));
                }
            }
        }

        private static bool CanPlace(Type t, int depth, List<Type> chain)
        {
            if (depth >= MaxDepth || chain.Contains(t)) return false;
            if (t == typeof(GameObject)) return true;
            if (typeof(Component).IsAssignableFrom(t)) return !t.IsAbstract && !t.IsGenericTypeDefinition && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Behaviour);
            if (typeof(Object).IsAssignableFrom(t)) return !t.IsAbstract && t != typeof(Object);
            return IsSerializableClass(t);
        }

        private static object Placeholder(Type t, string name, Component owner, int depth, List<Type> chain)
        {
            var parent = owner != null ? owner.transform : null;
            if (t == typeof(GameObject))
            {
                var go = new GameObject(name, true, true);
                if (parent != null) go.transform.SetParent(parent, false);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name, true, true);
                if (parent != null) go.transform.SetParent(parent, false);
                if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
                var c = go.AddComponent(t);
                Fill(c, c, depth + 1, new List<Type>(chain) { t });
                return c;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Blank(t, name);
            var instance = Activator.CreateInstance(t);
            Fill(instance, owner, depth + 1, new List<Type>(chain) { t });
            return instance;
        }
    }
}
