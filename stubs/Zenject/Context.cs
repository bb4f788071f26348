// Stand-in for Zenject's installers, factories and SceneContext: the context installs its installers,
// injects the scene's MonoBehaviours, resolves NonLazy bindings, initializes IInitializable and ticks
// ITickable each frame. Not Zenject's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public interface IInstaller { void InstallBindings(); }

    public abstract class MonoInstallerBase : MonoBehaviour, IInstaller
    {
        [Inject] protected DiContainer Container { get; set; }
        internal void SetContainer(DiContainer container) { Container = container; }
        public virtual void InstallBindings() { throw new NotImplementedException(); }
    }

    public class MonoInstaller : MonoInstallerBase { }
    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

    //---------------------------------------
    // Factories

    public interface IFactory
    {
        void Setup(DiContainer container, Type valueType);
    }

    public interface IFactory<TValue> : IFactory { TValue Create(); }

    public class Factory<TValue> : IFactory<TValue>
    {
        private DiContainer _container;
        private Type _valueType = typeof(TValue);

        [Inject]
        private void Construct(DiContainer container) { _container = container; }

        void IFactory.Setup(DiContainer container, Type valueType) { _container = container; _valueType = valueType; }

        public virtual TValue Create() { return (TValue)_container.Instantiate(_valueType); }
    }

    //---------------------------------------
    // Contexts

    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        [SerializeField] private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        private DiContainer _container;
        private readonly List<ITickable> _tickables = new List<ITickable>();

        public DiContainer Container { get { return _container; } }

        public void AddInstaller(MonoInstaller installer) { _monoInstallers.Add(installer); }

        private void Awake()
        {
            _container = new DiContainer();
            _container.Bind<SceneContext>().FromInstance(this);
            foreach (var installer in _monoInstallers.Where(i => i != null))
            {
                installer.SetContainer(_container);
                installer.InstallBindings();
            }
            foreach (var binding in FindObjectsOfType<ZenjectBinding>()) binding.Bind(_container);
            // FindObjectsOfType skips inactive objects, so in this stub MonoBehaviours on inactive
            // scene objects get no injection, unlike Zenject's SceneContext, which injects
            // inactive scene objects too.
            foreach (var mb in FindObjectsOfType<MonoBehaviour>())
                if (!(mb is SceneContext) && !(mb is MonoInstallerBase)) _container.Inject(mb);
            _container.ResolveNonLazy();
        }

        private void Start()
        {
            foreach (var initializable in _container.ResolveAll<IInitializable>().Distinct().ToList()) initializable.Initialize();
            _tickables.AddRange(_container.ResolveAll<ITickable>().Distinct());
        }

        private void Update()
        {
            foreach (var tickable in _tickables.ToArray()) tickable.Tick();
        }
    }

    public class ZenjectBinding : MonoBehaviour
    {
        [SerializeField] private Component[] _components = new Component[0];
        [SerializeField] private string _identifier = "";
        [SerializeField] private bool _bindAllInterfaces;

        internal void Bind(DiContainer container)
        {
            foreach (var c in _components.Where(c => c != null))
            {
                var contracts = _bindAllInterfaces ? c.GetType().GetInterfaces().Concat(new[] { c.GetType() }).ToArray() : new[] { c.GetType() };
                var binder = container.Bind(contracts).FromInstance(c);
                if (!string.IsNullOrEmpty(_identifier)) binder.WithId(_identifier);
            }
        }
    }
}
