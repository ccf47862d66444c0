// Stand-in for the IDE platform's injection of one plug-in named by its type guid (the host is not rebuilt).
// Called members only.
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   /// <summary>
   /// Injects a provider that creates the plug-in class with the given type guid; it answers null
   /// where no loaded plug-in has that guid.
   /// </summary>
   [AttributeUsage(AttributeTargets.Property)]
   public sealed class InjectSpecificInstanceAttribute : Attribute
   {
      public InjectSpecificInstanceAttribute(string typeGuid)
      {
         TypeGuid = new Guid(typeGuid);
      }

      public Guid TypeGuid { get; }

      public bool Optional { get; set; }
   }

   public sealed partial class ComponentModel
   {
      private static void InjectSpecificInstance(object target, PropertyInfo property)
      {
         InjectSpecificInstanceAttribute specific = (InjectSpecificInstanceAttribute)Attribute.GetCustomAttribute(property, typeof(InjectSpecificInstanceAttribute));
         if (specific == null)
            return;
         Type provider = typeof(SpecificInstanceProvider<>).MakeGenericType(property.PropertyType.GetGenericArguments()[0]);
         property.GetSetMethod(true).Invoke(target, new object[] { Activator.CreateInstance(provider, specific.TypeGuid) });
      }

      private sealed class SpecificInstanceProvider<T> : ISingleInstanceProvider<T>
      {
         public SpecificInstanceProvider(Guid typeGuid)
         {
            TypeGuid = typeGuid;
         }

         public Guid TypeGuid { get; }

         public T Create()
         {
            object instance = ComponentManager.Singleton.TryCreateInstance(TypeGuid);
            return instance is T ? (T)instance : default(T);
         }
      }
   }
}
