// Stand-in for the IDE platform host (not rebuilt): the target-settings list, the device
// identification, the object manager's child lists and the other host members that the PLC logic
// object (part 147) uses. Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core
{
   public static class OEMCustomizationStrings
   {
      /// <summary>The customization value as text.</summary>
      public static string GetStringValue(this IOEMCustomization customization, string stSection, string stKey) => Convert.ToString(customization.GetValue(stSection, stKey));
   }
}

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   /// <summary>
   /// Marks a class that reads target settings; the platform finds it by its type guid.
   /// </summary>
   [ReleasedInterface]
   public interface ITargetSettingsUser
   {
   }

   /// <summary>
   /// The target settings of the known devices, by device identification.
   /// </summary>
   [ReleasedInterface]
   public interface ITargetSettingsList
   {
      ITargetSettings GetTargetSettingsById(IDeviceIdentification id);
   }

   public partial interface ITargetSettingsManager
   {
      ITargetSettingsList Settings { get; }
   }

   public partial interface IRegisteredTargetSetting
   {
      /// <summary>The device's value of this setting, else its registered default.</summary>
      int GetIntValue(ITargetSettings ts);

      /// <summary>The device's value of this setting, else its registered default.</summary>
      string GetStringValue(ITargetSettings ts);

      /// <summary>The raw text of a CDATA setting of the device; empty where it sets none.</summary>
      string GetCDATAValue(ITargetSettings ts);

      /// <summary>The value the setting has where a device sets none.</summary>
      object DefaultValue { get; }
   }

   public partial class RegisteredTargetSetting
   {
      public int GetIntValue(ITargetSettings ts)
      {
         int nDefault = Convert.ToInt32(Forced ? ForcedValue : DefaultValue);
         return ts != null && !Forced ? ts.GetIntValue(Path, nDefault) : nDefault;
      }

      public string GetStringValue(ITargetSettings ts)
      {
         string stDefault = Convert.ToString(Forced ? ForcedValue : DefaultValue) ?? string.Empty;
         return ts != null && !Forced ? ts.GetStringValue(Path, stDefault) : stDefault;
      }

      public string GetCDATAValue(ITargetSettings ts)
      {
         return ts != null && !Forced ? ts.GetCDATAValue(Path) : Convert.ToString(Forced ? ForcedValue : DefaultValue) ?? string.Empty;
      }
   }

   /// <summary>
   /// The stand-in host has no device repository: the target settings of a device (what its device
   /// description sets) are added here by whoever installs the device.
   /// </summary>
   public class TargetSettingsList : ITargetSettingsList
   {
      private readonly List<KeyValuePair<IDeviceIdentification, ITargetSettings>> _settings = new List<KeyValuePair<IDeviceIdentification, ITargetSettings>>();

      public void Add(IDeviceIdentification id, ITargetSettings settings)
      {
         _settings.Add(new KeyValuePair<IDeviceIdentification, ITargetSettings>(id, settings));
      }

      /// <summary>The settings of the device with the same type, id and version; null where none is known (or no device is given).</summary>
      public ITargetSettings GetTargetSettingsById(IDeviceIdentification id)
      {
         if (id == null)
         {
            return null;
         }
         return _settings.Where(e => e.Key.Type == id.Type && e.Key.Id == id.Id && e.Key.Version == id.Version)
            .Select(e => e.Value).FirstOrDefault();
      }
   }

   public partial class TargetSettingsManager
   {
      private readonly TargetSettingsList _settingsList = new TargetSettingsList();

      public ITargetSettingsList Settings
      {
         get { return _settingsList; }
      }
   }
}

namespace PELTELOR.ElreVia.Core.Device
{
   public partial interface IDeviceIdentification
   {
      int Type { get; }

      string Id { get; }

      string Version { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// An object that shows a name of its own in place of its object name.
   /// </summary>
   [ReleasedInterface]
   public interface IHasLocalizedDisplayName
   {
      string LocalizedDisplayName { get; }
   }

   public partial interface IMetaObject
   {
      /// <summary>The guids of the object's children, in their order.</summary>
      Guid[] SubObjectGuids { get; }
   }

   public partial interface IMetaObjectStub
   {
      /// <summary>The guids of the object's children, in their order.</summary>
      Guid[] SubObjectGuids { get; }
   }

   public partial class MetaObject
   {
      public Guid[] SubObjectGuids
      {
         get { return ((ObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>()).GetSubObjectGuids(ProjectHandle, ObjectGuid); }
      }
   }

   public partial class MetaObjectStub
   {
      public Guid[] SubObjectGuids
      {
         get { return ((ObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>()).GetSubObjectGuids(ProjectHandle, ObjectGuid); }
      }
   }

   public partial class ObjectManager
   {
      internal Guid[] GetSubObjectGuids(int nProjectHandle, Guid objectGuid)
      {
         return GetProject(nProjectHandle).Objects.Where(o => o.ParentObjectGuid == objectGuid).Select(o => o.ObjectGuid).ToArray();
      }

      /// <summary>
      /// Adds the object below its parent (Guid.Empty: at the top) as the nIndex-th child, or as the
      /// last one where nIndex is -1. An object with a settable MetaObject is handed its place.
      /// </summary>
      private Guid AddObjectToProject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
      {
         Project project = GetProject(nProjectHandle);
         if (project.Find(objectGuid) != null)
         {
            throw new ArgumentException("The project holds the object " + objectGuid.ToString("B") + " already.", "objectGuid");
         }
         if (parentObjectGuid != Guid.Empty)
         {
            GetObject(nProjectHandle, parentObjectGuid);
         }
         MetaObject metaObject = new MetaObject(nProjectHandle, objectGuid, parentObjectGuid, stName, obj, new IObjectProperty[0]);
         Guid[] siblings = GetSubObjectGuids(nProjectHandle, parentObjectGuid);
         int nListIndex = nIndex >= 0 && nIndex < siblings.Length ? project.Objects.IndexOf(project.Find(siblings[nIndex])) : project.Objects.Count;
         project.Objects.Insert(nListIndex, metaObject);
         System.Reflection.PropertyInfo metaObjectProperty = obj.GetType().GetProperty("MetaObject");
         if (metaObjectProperty != null && metaObjectProperty.CanWrite)
         {
            metaObjectProperty.SetValue(obj, metaObject, null);
         }
         project.LastChange = DateTime.Now;
         return objectGuid;
      }
   }
}

// The platform's progress namespace, which part 147 names in a using line with no type of it used yet.
// A namespace only exists in an assembly through a public type, so it holds this one note class.
namespace PELTELOR.ElreVia.Core.Progress
{
   /// <summary>The platform progress namespace.</summary>
   public static class NamespaceDoc { }
}
