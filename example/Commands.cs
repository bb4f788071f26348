/*
 * Runs text commands against the live Unity scene and returns the answer as text. Run splits a
 * line into words and dispatches on the first one. "frames" passes a count to Host.Frames and
 * reports the frame count and time. "click" and "show" first turn a dotted path into an object
 * through Resolve. Resolve starts from a root found by FindRoot, then walks each later path
 * segment with Member and an optional bracketed Index. Click calls a method through reflection and
 * converts its text arguments with Argument, which can itself call Resolve, so an argument may
 * name another scene object.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Example
{
    public static class Commands
    {
        /// <summary>
        /// Covers instance fields, properties and methods of any visibility; callers add
        /// DeclaredOnly so each type in the base chain is searched one level at a time.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Exceptions from parsing, resolving or invoking are not caught here and propagate to the
        /// caller.
        /// </summary>
        public static string Run(string line)
        {
            // Empty entries are dropped, so several spaces separate words like one space, and an
            // all-blank line yields no words and an empty answer.
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            switch (words[0])
            {
                case "frames":
                    // Without a count argument one frame is requested; "frames 30" passes 30.
                    Host.Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    return "frame " + Host.frameCount + ", time " + Time.time.ToString("F1") + "s";
                case "click":
                    // words[2] is the method name and every later word is a positional argument,
                    // so "click Root.button Buy 3" calls Buy with "3". With no method word, the
                    // target's onClick is fired instead.
                    return Click(Resolve(words[1]), words.Length > 2 ? words[2] : null, words.Skip(3).ToArray());
                case "show":
                    return Show(Resolve(words[1]));
                default:
                    return "unknown command: " + words[0];
            }
        }

        //---------------------------------------
        // Paths

        public static object Resolve(string path)
        {
            // "Shop.items[2].label" splits into "Shop", "items[2]" and "label". Each bracket
            // suffix is cut off its segment and applied after the segment's lookup. The split on
            // dots happens first, so a key inside brackets can't contain a dot.
            var parts = path.Split('.');
            string head = parts[0], index = null;
            int bracket = head.IndexOf('[');
            // Everything from the first '[' onward goes to Index as a single key.
            if (bracket >= 0) { index = head.Substring(bracket); head = head.Substring(0, bracket); }
            object current = FindRoot(head);
            // The root must exist; a root that can't be found stops the walk at once.
            if (current == null) throw new ArgumentException("no scene object named " + head);
            if (index != null) current = Index(current, index);
            foreach (var part in parts.Skip(1))
            {
                string name = part;
                bracket = part.IndexOf('[');
                index = null;
                if (bracket >= 0) { index = part.Substring(bracket); name = part.Substring(0, bracket); }
                current = Member(current, name);
                if (index != null) current = Index(current, index);
                // The null check comes after indexing, so both a null member and a missing
                // dictionary key stop the walk with the segment's name.
                if (current == null) throw new ArgumentException(path + ": " + name + " is null");
            }
            return current;
        }

        /// <summary>
        /// The order of precedence is fixed. A behaviour whose type name matches wins over a
        /// GameObject whose name matches, and a menu is tried last. A GameObject named with the
        /// "(Clone)" suffix also matches the bare name.
        /// </summary>
        private static object FindRoot(string name)
        {
            // Behaviours from FindObjectsOfType come first, followed by those LiveInactive
            // gathers, including ones on inactive children; the first match in that order wins.
            var all = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Concat(LiveInactive()).ToArray();
            return (object)all.FirstOrDefault(b => b.GetType().Name == name)
                   ?? all.Select(b => b.gameObject).FirstOrDefault(g => g.name == name || g.name == name + "(Clone)")
                   ?? Menu(name);
        }

        /// <summary>
        /// Looks for a type in the game assembly with the given name that derives from BasicMenu.
        /// It resolves the MenuProvider from the scene's Zenject container and calls its generic
        /// GetMenuNow for that type, passing the name. It returns null when no such type exists,
        /// which ends FindRoot's chain with null.
        /// </summary>
        private static object Menu(string name)
        {
            var type = Scene.Game.GetTypes().FirstOrDefault(t => t.Name == name && typeof(zaltanix.ui.BasicMenu).IsAssignableFrom(t));
            if (type == null) return null;
            var provider = UnityEngine.Object.FindObjectOfType<Zenject.SceneContext>().Container.Resolve<zaltanix.ui.MenuProvider>();
            // GetMenuNow is generic, so reflection supplies the type argument, which is only known
            // at run time.
            return typeof(zaltanix.ui.MenuProvider).GetMethod("GetMenuNow").MakeGenericMethod(type).Invoke(provider, new object[] { name });
        }

        private static System.Collections.Generic.IEnumerable<MonoBehaviour> LiveInactive()
        {
            // Starts from transforms without a parent, and the true argument includes components
            // on inactive children.
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(t => t.GetComponentsInChildren<MonoBehaviour>(true));
        }

        /// <summary>
        /// Walks from the runtime type up through its base types and checks a field before a
        /// property at each level, so a derived member hides a base one with the same name; indexed
        /// properties are skipped. A GameObject target then falls back to a component with that
        /// type name, then to a child of that name. A component target retries on its GameObject,
        /// so a path can step from one component to a sibling component or a child.
        /// </summary>
        private static object Member(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
                var p = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(target);
            }
            if (target is GameObject go)
            {
                var c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == name);
                if (c != null) return c;
                // A missing child yields null, which Resolve reports as a null segment.
                return go.transform.Find(name) != null ? go.transform.Find(name).gameObject : null;
            }
            if (target is Component comp) return Member(comp.gameObject, name);
            throw new ArgumentException(target.GetType().Name + " has no member " + name);
        }

        /// <summary>
        /// Dictionary keys are compared as strings, so "[3]" finds either an int key 3 or a string
        /// key "3", and a missing key gives null. Lists take the key parsed as an int.
        /// </summary>
        private static object Index(object target, string index)
        {
            var key = index.Trim('[', ']');
            if (target is IDictionary dict)
            {
                foreach (DictionaryEntry e in dict) if (e.Key.ToString() == key) return e.Value;
                return null;
            }
            if (target is IList list) return list[int.Parse(key)];
            // Item is the name C# gives an indexer, so this reaches other indexed types that take
            // one int.
            return target.GetType().GetProperty("Item").GetValue(target, new object[] { int.Parse(key) });
        }

        //---------------------------------------
        // Click and show

        private static string Click(object target, string method, string[] args)
        {
            // With no method name, the target's onClick member is fetched and its parameterless
            // Invoke is called. This fits a component such as a Button, whose onClick is a
            // UnityEvent.
            if (method == null)
            {
                var onClick = Member(target, "onClick");
                onClick.GetType().GetMethod("Invoke", Type.EmptyTypes).Invoke(onClick, null);
                return "clicked " + Describe(target);
            }
            MethodInfo m = null;
            // Picks the first method, starting from the most derived type, that has the right name
            // and at least as many parameters as there are arguments; overloads are not ranked.
            // For example, args ["3"] with Buy(int count, bool free = false) picks Buy, converts
            // "3" to 3 and fills free with false.
            for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethods(Members | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length);
            if (m == null) throw new ArgumentException(target.GetType().Name + " has no method " + method);
            var ps = m.GetParameters();
            // Parameters beyond the given arguments take their declared default, or null when
            // there is none.
            var values = ps.Select((p, i) => i < args.Length ? Argument(args[i], p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            // Rethrowing the inner exception makes the printed error message the called method's
            // own instead of reflection's wrapper.
            try { m.Invoke(target, values); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            return "clicked " + Describe(target) + "." + method;
        }

        /// <summary>
        /// Enums parse by member name. IConvertible types such as numbers, bool and string go
        /// through Convert.ChangeType with the current culture. Any other type is read as a scene
        /// path through Resolve.
        /// </summary>
        private static object Argument(string arg, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, arg);
            return typeof(IConvertible).IsAssignableFrom(type) ? Convert.ChangeType(arg, type) : Resolve(arg);
        }

        /// <summary>
        /// A component is shown as its GameObject. For a GameObject, each component in its whole
        /// subtree, inactive ones included, that has a simple reading is listed with its path below
        /// the object. Null, strings, primitives and enums print directly. Any other object lists
        /// only those public instance fields whose values are simple.
        /// </summary>
        public static string Show(object target)
        {
            var sb = new StringBuilder();
            if (target is Component c) target = c.gameObject;
            if (target is GameObject go)
            {
                sb.Append(go.name).Append(go.activeInHierarchy ? " (active)" : " (inactive)");
                foreach (var comp in go.GetComponentsInChildren<Component>(true))
                {
                    string value = Value(comp);
                    // Components with none of the readings Value checks are left out of the
                    // listing.
                    if (value == null) continue;
                    sb.AppendLine().Append("  ").Append(PathOf(comp.transform, go.transform)).Append(' ').Append(comp.GetType().Name)
                      .Append(comp.gameObject.activeInHierarchy ? "" : " (inactive)").Append(": ").Append(value);
                }
                return sb.ToString();
            }
            if (target == null || target is string || target.GetType().IsPrimitive || target.GetType().IsEnum) return target == null ? "null" : target.ToString();
            sb.Append(target.GetType().Name);
            foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var v = f.GetValue(target);
                if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
                    sb.AppendLine().Append("  ").Append(f.Name).Append(" = ").Append(v == null ? "null" : v.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Checks the names in order and returns the first public property or field whose value is
        /// null, a string or a primitive, as "name=value"; a text label gives "text=Hello". A name
        /// whose value has another type is passed over for the next one.
        /// </summary>
        private static string Value(Component comp)
        {
            foreach (var name in new[] { "text", "value", "fillAmount", "isOn" })
            {
                var p = comp.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                var f = comp.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
                if (p == null && f == null) continue;
                var v = p != null ? p.GetValue(comp) : f.GetValue(comp);
                if (v == null || v is string || v.GetType().IsPrimitive) return name + "=" + v;
            }
            return null;
        }

        /// <summary>
        /// Builds a slash path from root down to t without the root's own name. The root itself is
        /// ".", a direct child is just its name and a grandchild is "Panel/Label". The null-parent
        /// check ends the recursion if t is not under root.
        /// </summary>
        private static string PathOf(Transform t, Transform root)
        {
            return t == root ? "." : (t.parent == root || t.parent == null ? "" : PathOf(t.parent, root) + "/") + t.name;
        }

        /// <summary>
        /// Unity objects are named by their object name and any other object by its type name.
        /// </summary>
        private static string Describe(object o) { return o is UnityEngine.Object u ? u.name : o.GetType().Name; }
    }
}
