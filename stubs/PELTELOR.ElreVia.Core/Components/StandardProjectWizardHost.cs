// Stand-in for the IDE platform host (not rebuilt), the parts the PLC designer's standard project wizard
// (625) uses: the plug-in cache's search for the types that implement an interface, and the serializable
// values of an object property and of a meta object. Called members only.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Components
{
   public static class PlugInCacheTypesByInterface
   {
      extension(PlugInCache cache)
      {
         /// <summary>The types of the plug-ins there (licensed or not) that implement the interface of that full name, in the version the constraint chooses (the newest where it is null).</summary>
         public Guid[] GetTypesFast(string stInterfaceFullName, VersionConstraint versionConstraint)
         {
            return cache.GetTypesFast().Select(g => cache.GetTypeInformation(g, versionConstraint))
               .Where(t => t != null && t.ItfTypesFast.Contains(stInterfaceFullName)).Select(t => t.TypeGuid).ToArray();
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public static class PropertySerializableValues
   {
      extension(IObjectProperty property)
      {
         /// <summary>A value of the property; null where the property holds none by that name (or is not archivable).</summary>
         public object GetSerializableValue(string stValueName)
         {
            IArchivable archivable = property as IArchivable;
            return archivable != null && archivable.SerializableValueNames.Contains(stValueName) ? archivable.GetSerializableValue(stValueName) : null;
         }

         public void SetSerializableValue(string stValueName, object value) => ((IArchivable)property).SetSerializableValue(stValueName, value);
      }

      extension(IMetaObject metaObject)
      {
         /// <summary>Sets a value of the meta object's object.</summary>
         public void SetSerializableValue(string stValueName, object value) => ((IArchivable)((object)(metaObject as IArchivable) ?? metaObject.Object)).SetSerializableValue(stValueName, value);
      }
   }
}
