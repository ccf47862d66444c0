// Stand-in for the IDE platform's component attributes (the host that loads the plug-in parts is not
// rebuilt). They mark released API and tell the component manager which class is which plug-in.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
   [AttributeUsage(AttributeTargets.Interface)]
   public sealed partial class ReleasedInterfaceAttribute : Attribute { }

   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
   public sealed class ReleasedClassAttribute : Attribute { }

   [AttributeUsage(AttributeTargets.Field)]
   public sealed partial class ReleasedEnumMemberAttribute : Attribute { }

   [AttributeUsage(AttributeTargets.Delegate)]
   public sealed partial class ReleasedDelegateAttribute : Attribute { }

   /// <summary>
   /// The guid by which the component manager creates a plug-in class.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, Inherited = false)]
   public sealed class TypeGuidAttribute : Attribute
   {
      public TypeGuidAttribute(string stGuid)
      {
         Guid = new Guid(stGuid);
      }

      public Guid Guid { get; }

      public static TypeGuidAttribute FromObject(object obj) => obj == null ? null : (TypeGuidAttribute)GetCustomAttribute(obj.GetType(), typeof(TypeGuidAttribute));
   }

   /// <summary>
   /// Marks the class that the component manager creates once as the system instance of the named
   /// interface.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, Inherited = false)]
   public sealed class SystemInterfaceAttribute : Attribute
   {
      public SystemInterfaceAttribute(string stInterfaceName)
      {
         InterfaceName = stInterfaceName;
      }

      public string InterfaceName { get; }
   }

   /// <summary>
   /// A system instance that is told when all system instances have been created.
   /// </summary>
   [ReleasedInterface]
   public interface ISystemInstanceRequiresInitialization
   {
      void OnAllSystemInstancesAvailable();
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   /// <summary>
   /// The cache of plug-in classes that a relocated type is listed in.
   /// </summary>
   public enum KindOfCache
   {
      [ReleasedEnumMember]
      General
   }

   /// <summary>
   /// Marks a plug-in class that has moved from one assembly to another; the component manager
   /// finds it by its type guid wherever it now lives.
   /// </summary>
   [AttributeUsage(AttributeTargets.Class, Inherited = false)]
   public sealed class RelocatedTypeAttribute : Attribute
   {
      public RelocatedTypeAttribute(KindOfCache kindOfCache)
      {
         KindOfCache = kindOfCache;
      }

      public KindOfCache KindOfCache { get; }
   }
}
