// Stand-in for the IDE platform's injection of all plug-ins that implement an interface (the application object's
// dependency bag asks for the hidden object adorners this way). The host is not rebuilt. Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// The shared instances of every plug-in class that implements T.
   /// </summary>
   public interface ISharedMultipleInstancesProvider<T>
   {
      IEnumerable<T> Value { get; }
   }

   /// <summary>
   /// Injects every plug-in that implements the property's interface.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectMultipleInstancesAttribute : Attribute
   {
      public bool Shared { get; set; }

      public bool Optional { get; set; }
   }

   public sealed partial class ComponentModel
   {
      private static void InjectMultipleInstances(object target, PropertyInfo property)
      {
         if (!Attribute.IsDefined(property, typeof(InjectMultipleInstancesAttribute)))
            return;
         Type implementation = (property.PropertyType.GetGenericTypeDefinition() == typeof(IMultipleInstancesProvider<>) ? typeof(MultipleInstancesProvider<>) : typeof(SharedMultipleInstancesProvider<>)).MakeGenericType(property.PropertyType.GetGenericArguments()[0]);
         property.GetSetMethod(true).Invoke(target, new object[] { Activator.CreateInstance(implementation) });
      }

      private sealed class SharedMultipleInstancesProvider<T> : ISharedMultipleInstancesProvider<T>
      {
         public IEnumerable<T> Value
         {
            get { return ComponentManager.Singleton.GetSharedInstances(typeof(T)).Cast<T>(); }
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>
      /// The shared instance of each loaded plug-in class with a type guid that implements the interface.
      /// </summary>
      public IList<object> GetSharedInstances(Type interfaceType)
      {
         lock (_lock)
         {
            return GetPlugInTypes(interfaceType).Select(SharedInstanceOf).ToList();
         }
      }
   }
}
