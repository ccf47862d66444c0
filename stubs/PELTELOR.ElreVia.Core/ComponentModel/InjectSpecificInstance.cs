// Stand-in for the IDE platform's injection of one specific plug-in, named by its type guid (the host that loads
// the plug-in parts is not rebuilt); the IEC exchange plug-in (507) asks for its services this way.
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// Injects the plug-in class with the type guid: Shared for its one shared instance, else a provider that creates
   /// new ones. Optional gives a provider that answers null where no loaded plug-in has the guid.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectSpecificInstanceAttribute : Attribute
   {
      public InjectSpecificInstanceAttribute(string stTypeGuid)
      {
         TypeGuid = new Guid(stTypeGuid);
      }

      public Guid TypeGuid { get; }

      public bool Shared { get; set; }

      public bool Optional { get; set; }
   }

   public sealed partial class ComponentModel
   {
      private static void InjectSpecificInstance(object target, PropertyInfo property)
      {
         InjectSpecificInstanceAttribute specific = (InjectSpecificInstanceAttribute)Attribute.GetCustomAttribute(property, typeof(InjectSpecificInstanceAttribute));
         if (specific == null)
            return;
         Type instanceType = property.PropertyType.GetGenericArguments()[0];
         object provider;
         if (!ComponentManager.Singleton.HasType(specific.TypeGuid))
         {
            if (!specific.Optional)
               throw new InvalidOperationException("No plug-in has the type guid " + specific.TypeGuid.ToString("B") + " for " + property.DeclaringType.FullName + "." + property.Name);
            provider = Activator.CreateInstance(typeof(NoInstanceProvider<>).MakeGenericType(instanceType));
         }
         else
         {
            provider = Activator.CreateInstance((specific.Shared ? typeof(SpecificSharedInstanceProvider<>) : typeof(SpecificInstanceProvider<>)).MakeGenericType(instanceType), specific.TypeGuid);
         }
         property.GetSetMethod(true).Invoke(target, new object[] { provider });
      }

      private sealed class SpecificSharedInstanceProvider<T> : ISharedSingleInstanceProvider<T>
      {
         private readonly Guid _typeGuid;

         public SpecificSharedInstanceProvider(Guid typeGuid)
         {
            _typeGuid = typeGuid;
         }

         public T Value => (T)ComponentManager.Singleton.GetSharedInstance(_typeGuid);
      }

      private sealed class SpecificInstanceProvider<T> : ISingleInstanceProvider<T>
      {
         private readonly Guid _typeGuid;

         public SpecificInstanceProvider(Guid typeGuid)
         {
            _typeGuid = typeGuid;
         }

         public T Create() => (T)ComponentManager.Singleton.CreateInstance(_typeGuid);

         public Guid TypeGuid => _typeGuid;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>Whether a loaded plug-in class has the type guid.</summary>
      public bool HasType(Guid typeGuid)
      {
         lock (_lock)
         {
            return FindType(typeGuid) != null;
         }
      }

      /// <summary>The one shared instance of the plug-in class with the type guid.</summary>
      public object GetSharedInstance(Guid typeGuid)
      {
         lock (_lock)
         {
            Type type = FindType(typeGuid);
            if (type == null)
               throw new TypeNotFoundException("No plug-in class has the type guid " + typeGuid.ToString("B"));
            return SharedInstanceOf(type);
         }
      }
   }
}
