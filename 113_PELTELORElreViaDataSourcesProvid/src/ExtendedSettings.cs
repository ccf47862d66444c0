/*
 * Pairs a settings kind with a free-form settings string and persists both. The kind is stored as
 * an int through TypeForSerialization, which casts to and from the same _type field that Type
 * reads and writes, so the two never disagree.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
   [TypeGuid("{2EC8BDDB-0994-4AF7-B9AC-C3FBD824E064}")]
   [StorageVersion("3.5.10.0")]
   public class ExtendedSettings : GenericObject2, IExtendedSettings
   {
      private ExtendedSettingsType _type;

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("Type"), 
      StorageVersion("3.5.10.0")]
      private int TypeForSerialization
      {
         get { return (int)_type; }
         // The cast back accepts any int without a range check, so a stored number is kept as is
         // even when no enum member matches it.
         set { _type = (ExtendedSettingsType)value; }
      }

      public ExtendedSettingsType Type
      {
         get { return _type; }
         set { _type = value; }
      }

      [DefaultDuplicationAttribute(DuplicationMethod.Reset), 
      DefaultSerializationAttribute("Settings"), 
      StorageVersion("3.5.10.0")]
      private string _settings = string.Empty;

      public string Settings
      {
         get { return _settings; }
         set { _settings = value; }
      }
   }
}
