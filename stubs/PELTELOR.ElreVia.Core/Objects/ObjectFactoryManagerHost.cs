// Stand-in for the IDE platform's object factory manager and the object manager members that the PLCopenXML
// plug-in (370) calls (the host is not rebuilt): the object factory plug-ins of the loaded parts, unique names
// among siblings, removing an object, and the exporting event.
using System;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// The object factory plug-ins of the loaded parts, one shared instance of each. A factory that cannot be created
   /// here (its part asks the host for a service this stand-in does not serve) is left out.
   /// </summary>
   public sealed class HostObjectFactoryManager : IObjectFactoryManager
   {
      public static readonly HostObjectFactoryManager Instance = new HostObjectFactoryManager();

      public IObjectFactory[] Factories => ComponentManager.Singleton.GetPlugInTypes(typeof(IObjectFactory)).Select(TryCreate).Where(f => f != null).ToArray();

      private static IObjectFactory TryCreate(Type type)
      {
         try
         {
            return (IObjectFactory)ComponentManager.Singleton.GetSharedInstance(((TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute))).Guid);
         }
         catch (TargetInvocationException)
         {
            return null;
         }
      }

      /// <summary>The factories whose objects implement the interface of that full name.</summary>
      public IObjectFactory[] GetFactories(string stObjectItf) => Factories.Where(f => f.ObjectType != null && f.ObjectType.GetInterface(stObjectItf) != null).ToArray();

      /// <summary>The factories that create objects of the type.</summary>
      public IObjectFactory[] GetFactories(Type typeObject) => Factories.Where(f => f.ObjectType != null && f.ObjectType.IsAssignableFrom(typeObject)).ToArray();

      public IObjectFactory GetFactory(Guid objectFactoryGuid) => Factories.FirstOrDefault(f => TypeGuidAttribute.FromObject(f)?.Guid == objectFactoryGuid);
   }

   public partial class ObjectManager
   {
      /// <summary>
      /// The base name where no sibling of the same namespace has it, else the base name with the first free number
      /// appended (Name_1, Name_2, ...); the conflicting object is the sibling that has the base name.
      /// </summary>
      private string GetUniqueSiblingName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
      {
         MetaObject[] siblings = GetProject(nProjectHandle).Objects.Where(o => o.ParentObjectGuid == parentObjectGuid && o.Object.Namespace == namespaceGuid).ToArray();
         MetaObject conflicting = siblings.FirstOrDefault(o => string.Equals(o.Name, stBaseName, StringComparison.OrdinalIgnoreCase));
         conflictingObjectGuid = conflicting != null ? conflicting.ObjectGuid : Guid.Empty;
         string stName = stBaseName;
         for (int n = 1; siblings.Any(o => string.Equals(o.Name, stName, StringComparison.OrdinalIgnoreCase)); n++)
         {
            stName = stBaseName + "_" + n;
         }
         return stName;
      }

      /// <summary>Removes the object with the objects below it.</summary>
      private void RemoveObjectAndChildren(int nProjectHandle, Guid objectGuid)
      {
         foreach (Guid child in GetSubObjectGuids(nProjectHandle, objectGuid))
         {
            RemoveObjectAndChildren(nProjectHandle, child);
         }
         Project project = GetProject(nProjectHandle);
         project.Objects.Remove(GetObject(nProjectHandle, objectGuid));
         project.LastChange = DateTime.Now;
      }
   }
}
