// Stand-in for the IDE platform's object model members that the user management dialogs (660) call
// (the host's object manager and project structure are not rebuilt): the properties of an object, the
// editor's object to modify, the primary flag of a project, adding a message, the type guid of the
// plug-in class a provider creates, and the object access property (permissions per user group on an
// object). Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IMetaObject
   {
      /// <summary>The property of the object whose class has the type guid; null if it has none.</summary>
      IObjectProperty GetProperty(Guid propertyTypeGuid);

      void AddProperty(IObjectProperty property);
   }

   public partial interface IMetaObjectStub
   {
      IObjectProperty GetProperty(Guid propertyTypeGuid);
   }

   public partial interface IEditor
   {
      /// <summary>The edited object, as a copy to modify.</summary>
      IMetaObject GetObjectToModify();

      /// <summary>Reads the edited object again.</summary>
      void Reload();
   }

   public partial interface IProjectStructure
   {
      IPSNode FindNode(Guid objectGuid, bool bRecursive);
   }

   public partial interface IPSNode
   {
      IPSNode ParentNode { get; }
   }

   internal static class ObjectProperties
   {
      internal static IObjectProperty Find(IEnumerable<IObjectProperty> properties, Guid propertyTypeGuid)
      {
         return properties.FirstOrDefault(p => p != null && TypeGuidAttribute.FromObject(p)?.Guid == propertyTypeGuid);
      }
   }

   public partial class MetaObject
   {
      private readonly List<IObjectProperty> _addedProperties = new List<IObjectProperty>();

      public IObjectProperty GetProperty(Guid propertyTypeGuid)
      {
         return ObjectProperties.Find((Properties ?? new IObjectProperty[0]).Concat(_addedProperties), propertyTypeGuid);
      }

      public void AddProperty(IObjectProperty property)
      {
         _addedProperties.Add(property);
      }
   }

   public partial class MetaObjectStub
   {
      public IObjectProperty GetProperty(Guid propertyTypeGuid)
      {
         return ObjectProperties.Find(Properties ?? new IObjectProperty[0], propertyTypeGuid);
      }
   }

   /// <summary>
   /// The access property of an object: per user group and permission, granted, denied or not specified.
   /// </summary>
   public interface IObjectAccessProperty : IObjectProperty
   {
      /// <summary>The permission id of an action verb (such as "View"); Guid.Empty if none was set.</summary>
      Guid GetPermissionId(string stVerb);

      void SetPermissionId(string stVerb, Guid permissionId);

      bool IsPermissionSpecified(Guid groupId, Guid permissionId);

      bool IsPermissionGranted(Guid groupId, Guid permissionId);

      void GrantPermission(Guid groupId, Guid permissionId);

      void DenyPermission(Guid groupId, Guid permissionId);

      void ClearPermission(Guid groupId, Guid permissionId);
   }

   /// <summary>The host's object access property.</summary>
   [TypeGuid("{66E0AA87-603E-4e95-B7AC-DA3C4A099B35}")]
   public class ObjectAccessProperty : IObjectAccessProperty
   {
      private readonly Dictionary<string, Guid> _permissionIds = new Dictionary<string, Guid>();
      private readonly Dictionary<Tuple<Guid, Guid>, bool> _granted = new Dictionary<Tuple<Guid, Guid>, bool>();

      public Guid GetPermissionId(string stVerb)
      {
         Guid permissionId;
         return _permissionIds.TryGetValue(stVerb, out permissionId) ? permissionId : Guid.Empty;
      }

      public void SetPermissionId(string stVerb, Guid permissionId) { _permissionIds[stVerb] = permissionId; }

      public bool IsPermissionSpecified(Guid groupId, Guid permissionId) { return _granted.ContainsKey(Tuple.Create(groupId, permissionId)); }

      public bool IsPermissionGranted(Guid groupId, Guid permissionId)
      {
         bool bGranted;
         return _granted.TryGetValue(Tuple.Create(groupId, permissionId), out bGranted) && bGranted;
      }

      public void GrantPermission(Guid groupId, Guid permissionId) { _granted[Tuple.Create(groupId, permissionId)] = true; }

      public void DenyPermission(Guid groupId, Guid permissionId) { _granted[Tuple.Create(groupId, permissionId)] = false; }

      public void ClearPermission(Guid groupId, Guid permissionId) { _granted.Remove(Tuple.Create(groupId, permissionId)); }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class ProjectPrimary
   {
      extension(IProject project)
      {
         /// <summary>Whether the project is the engine's primary project.</summary>
         public bool Primary => ComponentManager.Singleton.GetSystemInstance<IProjectManager>().PrimaryProject == project;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   public partial interface IMessageStorage
   {
      void AddMessage(IMessageCategory category, IMessage message);
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class ComponentManager
   {
      /// <summary>The loaded plug-in class that serves the interface; null if none does.</summary>
      public Type GetImplementation(Type interfaceType)
      {
         lock (_lock)
         {
            return FindImplementation(interfaceType);
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.ComponentModel
{
   public static class SingleInstanceProviders
   {
      extension<T>(ISingleInstanceProvider<T> provider)
      {
         /// <summary>The type guid of the plug-in class that the provider creates.</summary>
         public Guid TypeGuid => ((TypeGuidAttribute)Attribute.GetCustomAttribute(ComponentManager.Singleton.GetImplementation(typeof(T)), typeof(TypeGuidAttribute))).Guid;
      }
   }
}
