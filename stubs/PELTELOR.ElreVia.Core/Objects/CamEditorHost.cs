// Stand-in additions for the cam editor plug-in (614): the host members it calls in the forms it calls them.
// The IDE host is not rebuilt. Called members only.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ObjectPropertyModifiedEventArgs
   {
      public ObjectPropertyModifiedEventArgs(int nProjectHandle, Guid objectGuid, IObjectProperty newProperty)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         NewProperty = newProperty;
      }

      public int ProjectHandle { get; }

      public Guid ObjectGuid { get; }

      /// <summary>The property as it is after the change.</summary>
      public IObjectProperty NewProperty { get; }
   }

   /// <summary>The result of an object's check of its parent and children.</summary>
   public enum CheckRelationshipsResult
   {
      OK = 0
   }

   /// <summary>Thrown where an object is to get a name that is no valid identifier.</summary>
   [Serializable]
   public partial class ObjectNameInvalidException : Exception
   {
      public ObjectNameInvalidException(int nProjectHandle, Guid objectGuid, string stName)
         : base("The name '" + stName + "' is no valid identifier.")
      {
      }
   }

   public static class ObjectParentCheck
   {
      /// <summary>
      /// Whether the object takes the given parent: an object that declares AcceptsParentObject(IObject)
      /// is asked, any other takes every parent.
      /// </summary>
      public static bool AcceptsParentObject(this IObject obj, IObject parentObject)
      {
         var method = obj.GetType().GetMethod("AcceptsParentObject", new[] { typeof(IObject) });
         return method == null || (bool)method.Invoke(obj, new object[] { parentObject });
      }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public sealed partial class InstanceFactory
   {
      /// <summary>The system instance of the interface, or null where none serves it.</summary>
      public object GetSystemInstance(Type interfaceType) => GetSystemInstance(interfaceType.FullName);

      /// <summary>A new instance of the plug-in class with the type guid, or the default where none is loaded.</summary>
      public T CreateInstance<T>(Guid typeGuid, VersionConstraint versionConstraint) => _componentManager.TryCreateInstance<T>(typeGuid);
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class EditorsOfMetaObject
   {
      /// <summary>The editors open on the object.</summary>
      public static IEditor[] GetEditors(this IEditorManager manager, IMetaObject metaObject)
      {
         return manager.GetEditors(metaObject.ProjectHandle, metaObject.ObjectGuid);
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class CamEditorLanguageModel
   {
      /// <summary>The variable reference of a fully qualified expression (device.application.list.variable).</summary>
      public static IVarRef GetVarReference(this ILanguageModelManager manager, string stQualifiedExpression)
      {
         return ((ILanguageModelManager30)manager).GetVarReference(stQualifiedExpression);
      }

      /// <summary>An integer as an IEC literal in decimal (the type's prefix left out).</summary>
      public static string GetInteger(this IConverterToIEC converter, long value, TypeClass typeClass)
      {
         return value.ToString(CultureInfo.InvariantCulture);
      }
   }
}
