// Stand-in for Zenject's DiContainer and binding calls: working dependency injection by reflection,
// only what the scripts call. Not Zenject's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public interface IInitializable { void Initialize(); }
    public interface ITickable { void Tick(); }

    public class InjectContext
    {
        public DiContainer Container { get; internal set; }
    }

    internal class Binding
    {
        public List<Type> contracts = new List<Type>();
        public object id;
        public Type concrete;
        public bool single;
        public bool nonLazy;
        public bool hasInstance;
        public object instance;
        public bool fromResolve;
        public Func<InjectContext, object> method;
    }

    public class DiContainer
    {
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly HashSet<Type> _resolving = new HashSet<Type>();

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
        }

        //---------------------------------------
        // Binding

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>() { return new ConcreteIdBinderGeneric<TContract>(this, Add(typeof(TContract))); }
        public ConcreteIdBinderGeneric<object> Bind(params Type[] contracts) { return new ConcreteIdBinderGeneric<object>(this, Add(contracts)); }

        public ConcreteIdBinderGeneric<T> BindAllInterfaces<T>()
        {
            var b = Add(typeof(T).GetInterfaces());
            b.concrete = typeof(T);
            return new ConcreteIdBinderGeneric<T>(this, b);
        }

        public ConcreteIdBinderGeneric<T> BindAllInterfacesAndSelf<T>()
        {
            var b = Add(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }).ToArray());
            b.concrete = typeof(T);
            return new ConcreteIdBinderGeneric<T>(this, b);
        }

        public ConcreteIdBinderGeneric<TValue> BindFactory<TValue, TFactory>() where TFactory : IFactory
        {
            var factoryBinding = Add(typeof(TFactory));
            factoryBinding.single = true;
            var valueBinding = new Binding { concrete = typeof(TValue) };
            factoryBinding.method = ctx =>
            {
                var factory = (IFactory)Instantiate(typeof(TFactory));
                factory.Setup(this, valueBinding.concrete);
                return factory;
            };
            return new ConcreteIdBinderGeneric<TValue>(this, valueBinding, factoryBinding);
        }

        private Binding Add(params Type[] contracts)
        {
            var b = new Binding();
            b.contracts.AddRange(contracts);
            _bindings.Add(b);
            return b;
        }

        //---------------------------------------
        // Resolving

        public T Resolve<T>() { return (T)Resolve(typeof(T), null); }
        public T Resolve<T>(object id) { return (T)Resolve(typeof(T), id); }
        public object Resolve(Type type) { return Resolve(type, null); }

        public List<T> ResolveAll<T>() { return Find(typeof(T), null).Select(b => (T)Provide(b, typeof(T))).ToList(); }

        public object Resolve(Type type, object id)
        {
            var found = Find(type, id).ToList();
            if (found.Count == 0) throw new ZenjectException("Unable to resolve '" + type.Name + "'" + (id != null ? " with ID '" + id + "'" : "") + ".");
            if (found.Count > 1) throw new ZenjectException("Found multiple matches when only one was expected for type '" + type.Name + "'.");
            return Provide(found[0], type);
        }

        private object TryResolve(Type type, object id)
        {
            var found = Find(type, id).ToList();
            return found.Count == 0 ? null : Provide(found[0], type);
        }

        private IEnumerable<Binding> Find(Type type, object id)
        {
            return _bindings.Where(b => b.contracts.Contains(type) && Equals(b.id, id));
        }

        private object Provide(Binding b, Type contract)
        {
            if (b.hasInstance) return b.instance;
            Type concrete = b.concrete ?? contract;
            if (b.single && b.method == null && !b.fromResolve && _singletons.TryGetValue(concrete, out var existing)) return existing;
            object value;
            if (b.method != null)
            {
                value = b.method(new InjectContext { Container = this });
                if (b.single) { b.hasInstance = true; b.instance = value; }
                return value;
            }
            // Unlike Zenject, where FromResolve with no argument resolves its target without an
            // ID, this stub resolves the target under the binding's own ID when some binding of
            // the target has that ID, and without an ID otherwise.
            if (b.fromResolve) return Resolve(concrete, b.id == null || Find(concrete, b.id).Any() ? b.id : null);
            // The type stays in this set while its fields and inject methods are filled, and an
            // AsSingle value is stored only after that, so a cycle through field injection throws
            // here as well; Zenject allows circular dependencies through fields and properties.
            if (!_resolving.Add(concrete)) throw new ZenjectException("Circular dependency on '" + concrete.Name + "'.");
            try { value = Instantiate(concrete); }
            finally { _resolving.Remove(concrete); }
            if (b.single) _singletons[concrete] = value;
            return value;
        }

        internal void ResolveNonLazy()
        {
            foreach (var b in _bindings.Where(b => b.nonLazy).ToList())
                Provide(b, b.contracts.First());
        }

        //---------------------------------------
        // Creating and injecting

        public T Instantiate<T>() { return (T)Instantiate(typeof(T)); }
        public T Instantiate<T>(IEnumerable<object> extraArgs) { return (T)Instantiate(typeof(T), extraArgs); }

        public object Instantiate(Type type, IEnumerable<object> extraArgs = null)
        {
            if (typeof(UnityEngine.Component).IsAssignableFrom(type))
                throw new ZenjectException("Use InstantiateComponent for '" + type.Name + "'.");
            var extras = extraArgs == null ? new List<object>() : extraArgs.ToList();
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                       ?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                       ?? ctors.OrderBy(c => c.GetParameters().Length).First();
            var args = ctor.GetParameters().Select(p => ResolveParameter(p, extras)).ToArray();
            var instance = ctor.Invoke(args);
            Inject(instance, extras);
            return instance;
        }

        public UnityEngine.GameObject InstantiatePrefab(UnityEngine.Object prefab) { return InstantiatePrefab(prefab, null); }
        public UnityEngine.GameObject InstantiatePrefab(UnityEngine.Object prefab, UnityEngine.Transform parent)
        {
            var go = prefab as UnityEngine.GameObject ?? ((UnityEngine.Component)prefab).gameObject;
            bool wasActive = go.activeSelf;
            go.SetActive(false);
            var clone = UnityEngine.Object.Instantiate(go, parent);
            go.SetActive(wasActive);
            InjectGameObject(clone);
            clone.SetActive(wasActive);
            return clone;
        }

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab) { return InstantiatePrefab(prefab).GetComponentInChildren<T>(true); }

        public void Inject(object injectable) { Inject(injectable, new List<object>()); }
        public void InjectGameObject(UnityEngine.GameObject gameObject)
        {
            foreach (var mb in gameObject.GetComponentsInChildren<UnityEngine.MonoBehaviour>(true)) Inject(mb);
        }

        private void Inject(object injectable, List<object> extras)
        {
            var types = new List<Type>();
            for (var t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var t in types)
            {
                foreach (var f in t.GetFields(flags))
                {
                    var attr = f.GetCustomAttribute<InjectAttribute>(true);
                    if (attr == null) continue;
                    var value = ResolveMember(f.FieldType, attr, extras);
                    if (value != null || !attr.Optional) f.SetValue(injectable, value);
                }
                foreach (var p in t.GetProperties(flags))
                {
                    var attr = p.GetCustomAttribute<InjectAttribute>(true);
                    if (attr == null || !p.CanWrite) continue;
                    var value = ResolveMember(p.PropertyType, attr, extras);
                    if (value != null || !attr.Optional) p.SetValue(injectable, value);
                }
            }
            foreach (var t in types)
                foreach (var m in t.GetMethods(flags).Where(m => m.IsDefined(typeof(InjectAttribute), true)))
                    m.Invoke(injectable, m.GetParameters().Select(p => ResolveParameter(p, extras)).ToArray());
        }

        private object ResolveMember(Type type, InjectAttribute attr, List<object> extras)
        {
            var extra = extras.FirstOrDefault(e => type.IsInstanceOfType(e));
            if (extra != null && attr.Id == null) { extras.Remove(extra); return extra; }
            if (attr.Optional) return TryResolve(type, attr.Id);
            return Resolve(type, attr.Id);
        }

        private object ResolveParameter(ParameterInfo p, List<object> extras)
        {
            var attr = p.GetCustomAttribute<InjectAttribute>(true) ?? new InjectAttribute { Optional = p.HasDefaultValue };
            var value = ResolveMember(p.ParameterType, attr, extras);
            return value == null && p.HasDefaultValue ? p.DefaultValue : value;
        }
    }

    //---------------------------------------
    // Binders

    public class ConcreteIdBinderGeneric<TContract>
    {
        internal readonly DiContainer container;
        internal readonly Binding binding;
        internal readonly Binding factoryBinding;

        internal ConcreteIdBinderGeneric(DiContainer container, Binding binding, Binding factoryBinding = null)
        {
            this.container = container;
            this.binding = binding;
            this.factoryBinding = factoryBinding;
        }

        public ConcreteIdBinderGeneric<TContract> WithId(object id) { binding.id = id; return this; }
        public ConcreteIdBinderGeneric<TContract> To<TConcrete>() { binding.concrete = typeof(TConcrete); return this; }
        public ConcreteIdBinderGeneric<TContract> FromInstance(object instance)
        {
            binding.hasInstance = true;
            binding.instance = instance;
            return this;
        }
        public ConcreteIdBinderGeneric<TContract> FromResolve() { binding.fromResolve = true; return this; }
        public ConcreteIdBinderGeneric<TContract> FromMethod(Func<InjectContext, TContract> method)
        {
            binding.method = ctx => method(ctx);
            return this;
        }
        public ConcreteIdBinderGeneric<TContract> AsSingle() { binding.single = true; return this; }
        public ConcreteIdBinderGeneric<TContract> AsTransient() { binding.single = false; return this; }
        public ConcreteIdBinderGeneric<TContract> NonLazy() { (factoryBinding ?? binding).nonLazy = true; return this; }
    }
}
