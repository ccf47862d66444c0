// Stand-in for the IDE platform's dependency injection (the host that loads the plug-in parts is not
// rebuilt). It fills the marked properties of a plug-in's dependency bag with providers that the
// component manager serves.
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// An object whose dependencies are injected; told when injection is complete.
   /// </summary>
   [ReleasedInterface]
   public interface IDependencyInjectable
   {
      void InjectionComplete();
   }

   /// <summary>
   /// Hands out the one instance of T that all plug-ins share.
   /// </summary>
   [ReleasedInterface]
   public interface ISharedSingleInstanceProvider<T>
   {
      T Value { get; }
   }

   /// <summary>
   /// Creates a new instance of the one plug-in class that implements T on each call.
   /// </summary>
   [ReleasedInterface]
   public partial interface ISingleInstanceProvider<T>
   {
      T Create();
   }

   /// <summary>
   /// Injects the single plug-in that implements the property's interface: Shared for the one
   /// shared instance, else a provider that creates new ones. Optional gives a provider that answers
   /// null where no plug-in implements it.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectSingleInstanceAttribute : Attribute
   {
      public bool Shared { get; set; }

      public bool Optional { get; set; }
   }

   public sealed partial class ComponentModel
   {
      private static readonly ComponentModel s_singleton = new ComponentModel();

      public static ComponentModel Singleton
      {
         get { return s_singleton; }
      }

      /// <summary>
      /// Sets every injection property that the type declares on the target, then tells the target
      /// that injection is complete.
      /// </summary>
      public void InjectDependencies(object target, Type type)
      {
         foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
         {
            if (Attribute.IsDefined(property, typeof(InjectAnyTypeInformationAttribute)))
               property.GetSetMethod(true).Invoke(target, new object[] { new AnyTypeInformation() });
            if (Attribute.IsDefined(property, typeof(InjectAnyInstanceAttribute)))
               property.GetSetMethod(true).Invoke(target, new object[] { Activator.CreateInstance(typeof(AnyInstanceProvider<>).MakeGenericType(property.PropertyType.GetGenericArguments()[0])) });
            InjectMultipleInstances(target, property);
            InjectSpecificInstance(target, property);
            InjectActiveProfile(target, property);
            InjectFrameForm(target, property);
            InjectSingleTypeInformation(target, property);
            InjectSpecificTypeInformation(target, property);
            InjectSingleInstanceAttribute single = (InjectSingleInstanceAttribute)Attribute.GetCustomAttribute(property, typeof(InjectSingleInstanceAttribute));
            if (single != null)
            {
               object provider = CreateSingleInstanceProvider(property, single);
               if (provider != null)
               {
                  property.GetSetMethod(true).Invoke(target, new object[] { provider });
               }
            }
         }
         IDependencyInjectable injectable = target as IDependencyInjectable;
         if (injectable != null)
         {
            injectable.InjectionComplete();
         }
      }

      private static object CreateSingleInstanceProvider(PropertyInfo property, InjectSingleInstanceAttribute single)
      {
         Type providerType = property.PropertyType;
         Type instanceType = providerType.IsGenericType ? providerType.GetGenericArguments()[0] : null;
         Type expected = instanceType == null ? null : (single.Shared ? typeof(ISharedSingleInstanceProvider<>) : typeof(ISingleInstanceProvider<>)).MakeGenericType(instanceType);
         if (expected != providerType)
         {
            throw new InvalidOperationException("Property " + property.DeclaringType.FullName + "." + property.Name + " cannot take an injected single instance");
         }
         if (single.Optional && !ComponentManager.Singleton.HasImplementation(instanceType))
         {
            return Activator.CreateInstance(typeof(NoInstanceProvider<>).MakeGenericType(instanceType));
         }
         // A required instance that no loaded plug-in serves fails where a job asks for it (the provider's Value or
         // Create throws), not when the bag is made: the bag still serves the jobs whose instances are there.
         Type implementation = (single.Shared ? typeof(SharedSingleInstanceProvider<>) : typeof(SingleInstanceProvider<>)).MakeGenericType(instanceType);
         return Activator.CreateInstance(implementation);
      }

      private sealed class SharedSingleInstanceProvider<T> : ISharedSingleInstanceProvider<T>
      {
         public T Value
         {
            get { return (T)ComponentManager.Singleton.GetSharedInstance(typeof(T)); }
         }
      }

      private sealed class NoInstanceProvider<T> : ISharedSingleInstanceProvider<T>, ISingleInstanceProvider<T>
      {
         public T Value => default(T);

         public T Create() => default(T);

         public Guid TypeGuid => Guid.Empty;
      }

      private sealed partial class SingleInstanceProvider<T> : ISingleInstanceProvider<T>
      {
         public T Create()
         {
            return (T)ComponentManager.Singleton.CreateInstanceOf(typeof(T));
         }
      }
   }
}
