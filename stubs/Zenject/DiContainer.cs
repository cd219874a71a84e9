// Small replacement for Zenject, written for this game: the container, its bindings and injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class InjectAttribute : Attribute { }

    public interface IInitializable { void Initialize(); }
    public interface ITickable { void Tick(); }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        readonly List<(Type contract, Func<object> get)> bindings = new List<(Type, Func<object>)>();
        readonly Dictionary<Type, object> singles = new Dictionary<Type, object>();
        readonly HashSet<Type> building = new HashSet<Type>();

        /// <summary>
        /// In this stub a binding is registered only when AsSingle is called. Zenject also
        /// registers a Bind&lt;T&gt;() that is given no scope, treating it as transient.
        /// </summary>
        public Binder Bind<T>() => new Binder(this, new[] { typeof(T) }, typeof(T));
        public Binder BindAllInterfaces<T>() => new Binder(this, typeof(T).GetInterfaces(), typeof(T));
        public void BindInstance<T>(T instance) => Add(typeof(T), () => instance);
        public void BindSignal<T>() => Bind<T>().AsSingle();
        public FactoryBinder<TFactory> BindFactory<T, TFactory>() where TFactory : Factory<T> => new FactoryBinder<TFactory>(this);

        internal void Add(Type contract, Func<object> get) => bindings.Add((contract, get));

        public T Resolve<T>() => (T)Resolve(typeof(T));

        /// <summary>
        /// The first matching binding wins here. Zenject's Resolve throws when more than one
        /// binding matches the contract.
        /// </summary>
        public object Resolve(Type contract)
        {
            foreach (var b in bindings)
                if (b.contract == contract) return b.get();
            throw new ZenjectException("Unable to resolve type '" + contract.FullName + "'");
        }

        /// <summary>Every binding of the contract, in binding order.</summary>
        public List<T> ResolveAll<T>() => bindings.Where(b => b.contract == typeof(T)).Select(b => (T)b.get()).ToList();

        bool HasBinding(Type contract) => bindings.Any(b => b.contract == contract);

        /// <summary>One instance per concrete type, registered before its members are injected.</summary>
        internal object Single(Type type, Func<object> create)
        {
            if (singles.TryGetValue(type, out var single)) return single;
            if (!building.Add(type)) throw new ZenjectException("Circular dependency on '" + type.FullName + "'");
            try
            {
                single = create == null ? Construct(type, new object[0]) : create();
                singles[type] = single;
            }
            finally { building.Remove(type); }
            Inject(single);
            return single;
        }

        public T Instantiate<T>(params object[] extraArgs) => (T)Instantiate(typeof(T), extraArgs);

        public object Instantiate(Type type, params object[] extraArgs)
        {
            var obj = Construct(type, extraArgs);
            Inject(obj);
            return obj;
        }

        /// <summary>Each constructor parameter comes from an extra argument of its type, the
        /// container, or its default value.</summary>
        object Construct(Type type, object[] extraArgs)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new ZenjectException("No public constructor on '" + type.FullName + "'");
            var unused = extraArgs.ToList();
            var args = ctor.GetParameters().Select(p =>
            {
                var extra = unused.FirstOrDefault(a => a != null && p.ParameterType.IsInstanceOfType(a));
                if (extra != null)
                {
                    unused.Remove(extra);
                    return extra;
                }
                if (HasBinding(p.ParameterType) || !p.HasDefaultValue) return Resolve(p.ParameterType);
                return p.DefaultValue;
            }).ToArray();
            return ctor.Invoke(args);
        }

        /// <summary>[Inject] fields and methods, those of base classes included.</summary>
        public void Inject(object obj)
        {
            var types = new List<Type>();
            for (var t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType) types.Insert(0, t);
            foreach (var t in types)
            {
                // Only fields and methods are filled in this stub: [Inject] properties are skipped
                // although the attribute allows them. Zenject injects those properties too.
                foreach (var f in t.GetFields(All).Where(f => f.IsDefined(typeof(InjectAttribute))))
                    f.SetValue(obj, Resolve(f.FieldType));
                foreach (var m in t.GetMethods(All).Where(m => m.IsDefined(typeof(InjectAttribute))))
                    m.Invoke(obj, m.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            }
        }
    }

    public class Binder
    {
        readonly DiContainer container;
        readonly Type[] contracts;
        Type concrete;
        bool fromGameObject;

        internal Binder(DiContainer container, Type[] contracts, Type concrete)
        {
            this.container = container;
            this.contracts = contracts;
            this.concrete = concrete;
        }

        public Binder To<T>() { concrete = typeof(T); return this; }

        /// <summary>The instance is a component on a new game object of its own.</summary>
        public Binder FromGameObject() { fromGameObject = true; return this; }

        public void AsSingle()
        {
            var type = concrete;
            Func<object> create = null;
            if (fromGameObject) create = () => new GameObject(type.Name).AddComponent(type);
            foreach (var c in contracts) container.Add(c, () => container.Single(type, create));
        }
    }

    public class FactoryBinder<TFactory>
    {
        readonly DiContainer container;
        internal FactoryBinder(DiContainer container) { this.container = container; }

        public void FromPrefab(Object prefab) => container.Add(typeof(TFactory), () => container.Single(typeof(TFactory), () =>
        {
            var factory = (IPrefabFactory)Activator.CreateInstance(typeof(TFactory));
            factory.Set(container, prefab);
            return factory;
        }));
    }
}

namespace ModestTree
{
    public static class Assert
    {
        public static void That(bool condition)
        {
            if (!condition) throw CreateException();
        }

        public static Exception CreateException() => new Zenject.ZenjectException("Assert hit!");
    }
}
