// Small replacement for Zenject, written for this game: installers, SceneContext, signals and
// prefab factories.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public interface IInstaller
    {
        DiContainer Container { get; set; }
        void InstallBindings();
    }

    public abstract class MonoInstaller : MonoBehaviour, IInstaller
    {
        public DiContainer Container { get; set; }
        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject, IInstaller
    {
        public DiContainer Container { get; set; }
        public abstract void InstallBindings();
    }

    /// <summary>
    /// The body is empty in this stub. Zenject's generic installer also offers static helpers such
    /// as InstallFromResource.
    /// </summary>
    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived> { }

    /// <summary>Awake binds the container and runs the installers; Start initializes, each frame
    /// ticks, OnDestroy disposes, all in binding order.</summary>
    public class SceneContext : MonoBehaviour
    {
        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        List<ITickable> tickables = new List<ITickable>();
        List<IDisposable> disposables = new List<IDisposable>();

        public DiContainer Container { get; private set; }

        void Awake()
        {
            Container = new DiContainer();
            Container.BindInstance(Container);
            foreach (IInstaller installer in ScriptableObjectInstallers.Cast<IInstaller>().Concat(Installers))
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
        }

        void Start()
        {
            var initializables = Container.ResolveAll<IInitializable>();
            tickables = Container.ResolveAll<ITickable>();
            disposables = Container.ResolveAll<IDisposable>();
            foreach (var i in initializables) i.Initialize();
        }

        void Update()
        {
            foreach (var t in tickables) t.Tick();
        }

        void OnDestroy()
        {
            foreach (var d in disposables) d.Dispose();
        }
    }

    public abstract class Signal<TDerived> where TDerived : Signal<TDerived>
    {
        readonly List<Action> handlers = new List<Action>();

        public static TDerived operator +(Signal<TDerived> signal, Action handler)
        {
            signal.handlers.Add(handler);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived> signal, Action handler)
        {
            signal.handlers.Remove(handler);
            return (TDerived)signal;
        }

        public void Fire()
        {
            foreach (var h in handlers.ToArray()) h();
        }
    }

    public abstract class Signal<TDerived, TParam> where TDerived : Signal<TDerived, TParam>
    {
        readonly List<Action<TParam>> handlers = new List<Action<TParam>>();

        public static TDerived operator +(Signal<TDerived, TParam> signal, Action<TParam> handler)
        {
            signal.handlers.Add(handler);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived, TParam> signal, Action<TParam> handler)
        {
            signal.handlers.Remove(handler);
            return (TDerived)signal;
        }

        public void Fire(TParam param)
        {
            foreach (var h in handlers.ToArray()) h(param);
        }
    }

    interface IPrefabFactory
    {
        void Set(DiContainer container, Object prefab);
    }

    /// <summary>Create copies the prefab, injects the copy's behaviours before they wake, then
    /// activates it as the prefab was.</summary>
    public class Factory<T> : IPrefabFactory
    {
        DiContainer container;
        GameObject prefab;

        void IPrefabFactory.Set(DiContainer container, Object prefab)
        {
            this.container = container;
            this.prefab = prefab as GameObject ?? ((Component)prefab).gameObject;
        }

        public T Create()
        {
            bool active = prefab.activeSelf;
            prefab.SetActive(false);
            var copy = Object.Instantiate(prefab);
            prefab.SetActive(active);
            foreach (var behaviour in copy.GetComponentsInChildren<MonoBehaviour>()) container.Inject(behaviour);
            copy.SetActive(active);
            return copy.GetComponent<T>();
        }
    }
}
