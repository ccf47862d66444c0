// Stand-in for the DryIoc container (DryIoc.IContainer, DryIoc.Container): the members the safety parameter editor and
// its Prism bootstrapper call. A service type may be registered several times: one asked for alone gives the last
// registration, IEnumerable<T> gives them all in order; concrete classes that are not registered are created too;
// constructors take the longest one whose arguments can all be resolved.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DryIoc
{
    /// <summary>
    /// No rules, reuse objects or service keys exist in this stub, unlike DryIoc. A dictionary
    /// keeps each service type's registrations in order, and a singleton registration keeps the
    /// first instance Create builds for it. Dispose disposes every instance a constructor made,
    /// transient ones too, newest first.
    /// </summary>
    public interface IContainer : IServiceProvider, IDisposable
    {
        object Resolve(Type serviceType);

        TService Resolve<TService>();

        void Register(Type serviceType, Type implementationType, bool singleton);

        void RegisterInstance(Type serviceType, object instance);

        /// <summary>Removes the last registration of the service type.</summary>
        void Unregister(Type serviceType);
    }

    public static class Resolver
    {
        public static void Unregister<T>(this IContainer container) => container.Unregister(typeof(T));
    }

    public class Container : IContainer
    {
        private readonly Dictionary<Type, List<Registration>> registrations = new Dictionary<Type, List<Registration>>();
        private readonly List<object> created = new List<object>();
        private readonly HashSet<Type> checking = new HashSet<Type>();
        private bool disposed;

        public void Register(Type serviceType, Type implementationType, bool singleton) =>
            Add(serviceType, new Registration { ImplementationType = implementationType, Singleton = singleton });

        public void RegisterInstance(Type serviceType, object instance) =>
            Add(serviceType, new Registration { Instance = instance, Singleton = true, HasInstance = true });

        private bool IsRegistered(Type serviceType) => registrations.TryGetValue(serviceType, out var list) && list.Count > 0;

        public void Unregister(Type serviceType)
        {
            if (IsRegistered(serviceType))
            {
                var list = registrations[serviceType];
                list.RemoveAt(list.Count - 1);
            }
        }

        public TService Resolve<TService>() => (TService)Resolve(typeof(TService));

        public object GetService(Type serviceType) => TryResolve(serviceType, out var service) ? service : null;

        public object Resolve(Type serviceType)
        {
            if (!TryResolve(serviceType, out var service))
            {
                throw new ContainerException($"Unable to resolve {serviceType.FullName}: it is not registered and cannot be created.");
            }

            return service;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            foreach (var instance in created.OfType<IDisposable>().Reverse())
            {
                instance.Dispose();
            }

            created.Clear();
            registrations.Clear();
        }

        private void Add(Type serviceType, Registration registration)
        {
            if (!registrations.TryGetValue(serviceType, out var list))
            {
                registrations[serviceType] = list = new List<Registration>();
            }

            list.Add(registration);
        }

        private bool TryResolve(Type serviceType, out object service)
        {
            service = null;
            if (serviceType == typeof(IContainer) || serviceType == typeof(IServiceProvider))
            {
                service = this;
                return true;
            }

            if (IsRegistered(serviceType))
            {
                // Several registrations of one type give the last one here, where DryIoc throws
                // when a single resolve finds several default registrations.
                service = Create(registrations[serviceType].Last());
                return true;
            }

            if (serviceType.IsGenericType && serviceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                var itemType = serviceType.GetGenericArguments()[0];
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                if (registrations.TryGetValue(itemType, out var list))
                {
                    foreach (var registration in list.ToList())
                    {
                        items.Add(Create(registration));
                    }
                }

                service = items;
                return true;
            }

            if (serviceType.IsClass && !serviceType.IsAbstract && !serviceType.IsGenericTypeDefinition && serviceType != typeof(string))
            {
                // An unregistered concrete class is built here. DryIoc by default throws for it
                // unless its rules allow concrete type resolution.
                return TryConstruct(serviceType, out service);
            }

            return false;
        }

        private object Create(Registration registration)
        {
            if (registration.HasInstance)
            {
                return registration.Instance;
            }

            if (!TryConstruct(registration.ImplementationType, out var instance))
            {
                throw new ContainerException($"Unable to create {registration.ImplementationType.FullName}: no constructor has arguments that can all be resolved.");
            }

            if (registration.Singleton)
            {
                registration.Instance = instance;
                registration.HasInstance = true;
            }

            return instance;
        }

        private bool TryConstruct(Type type, out object instance)
        {
            instance = null;
            // The widest constructor whose arguments can all be resolved is chosen here, where
            // DryIoc by default expects a single public constructor.
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(CanResolve))
                {
                    continue;
                }

                var arguments = parameters.Select(p => IsResolvable(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray();
                try
                {
                    instance = constructor.Invoke(arguments);
                }
                catch (TargetInvocationException e)
                {
                    throw new ContainerException($"Creating {type.FullName} failed: {e.InnerException?.Message}", e.InnerException);
                }

                created.Add(instance);
                return true;
            }

            return false;
        }

        private bool CanResolve(ParameterInfo parameter) => IsResolvable(parameter.ParameterType) || parameter.HasDefaultValue;

        private bool IsResolvable(Type type)
        {
            if (type == typeof(IContainer) || type == typeof(IServiceProvider) || IsRegistered(type)
                || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
            {
                return true;
            }

            // A class that needs itself, directly or through its arguments, cannot be created.
            if (!type.IsClass || type.IsAbstract || type == typeof(string) || !checking.Add(type))
            {
                return false;
            }

            try
            {
                return type.GetConstructors().Any(c => c.GetParameters().All(CanResolve));
            }
            finally
            {
                checking.Remove(type);
            }
        }

        private sealed class Registration
        {
            public Type ImplementationType;
            public bool Singleton;
            public object Instance;
            public bool HasInstance;
        }
    }

    public class ContainerException : InvalidOperationException
    {
        public ContainerException(string message, Exception inner = null)
            : base(message, inner)
        {
        }
    }
}
