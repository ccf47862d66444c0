// Stand-in for Microsoft.Practices.Unity's container: type mappings by name, child containers that
// resolve through their parent, and creation through the public constructor with the most parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : IDisposable
    {
        IUnityContainer RegisterType(Type from, Type to, string name);

        object Resolve(Type type, string name, params ResolverOverride[] overrides);

        IUnityContainer CreateChildContainer();
    }

    public static class UnityContainerExtensions
    {
        public static T Resolve<T>(this IUnityContainer container)
        {
            return (T)container.Resolve(typeof(T), null);
        }

        public static T Resolve<T>(this IUnityContainer container, string name)
        {
            return (T)container.Resolve(typeof(T), name);
        }

        public static T Resolve<T>(this IUnityContainer container, params ResolverOverride[] overrides)
        {
            return (T)container.Resolve(typeof(T), null, overrides);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name = null) where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), name);
        }
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly Dictionary<Tuple<Type, string>, Type> mappings = new Dictionary<Tuple<Type, string>, Type>();

        private readonly UnityContainer parent;

        public UnityContainer()
        {
        }

        private UnityContainer(UnityContainer parent)
        {
            this.parent = parent;
        }

        public IUnityContainer RegisterType(Type from, Type to, string name)
        {
            mappings[Tuple.Create(from, name)] = to;
            return this;
        }

        public IUnityContainer CreateChildContainer()
        {
            return new UnityContainer(this);
        }

        public object Resolve(Type type, string name, params ResolverOverride[] overrides)
        {
            Type target = Lookup(type, name) ?? type;
            if (target.IsInterface || target.IsAbstract)
            {
                throw new ResolutionFailedException(type, name);
            }

            // A constructor that throws surfaces from Invoke as TargetInvocationException, while
            // Unity wraps resolution failures in ResolutionFailedException.
            var constructor = target.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new ResolutionFailedException(type, name);
            // Overrides reach only this top-level constructor because nested Resolve calls get
            // none, and members marked with DependencyAttribute stay unfilled; Unity applies a
            // ParameterOverride across the whole object graph and injects such members.
            return constructor.Invoke(constructor.GetParameters().Select(p =>
                overrides.OfType<ParameterOverride>().FirstOrDefault(o => o.Name == p.Name) is ParameterOverride given ? given.Value : Resolve(p.ParameterType, null)).ToArray());
        }

        private Type Lookup(Type type, string name)
        {
            return mappings.TryGetValue(Tuple.Create(type, name), out var target) ? target : parent?.Lookup(type, name);
        }

        public void Dispose()
        {
            mappings.Clear();
        }
    }

    public class ResolutionFailedException : Exception
    {
        public ResolutionFailedException(Type type, string name)
            : base("Resolution of the dependency failed, type = \"" + type + "\", name = \"" + (name ?? "(none)") + "\".")
        {
        }
    }
}
