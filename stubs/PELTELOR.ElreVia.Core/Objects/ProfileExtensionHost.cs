// Stand-in for the IDE platform host (not rebuilt): the members that the object manager utilities' (346)
// profile extension service and dialog use, and that the CIP device editor (034) needs. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>A type the profile cannot save, with the plug-in and the package that hold it; stored with the project.</summary>
   [Serializable]
   public partial class MissingTypeInformation2
   {
      public MissingTypeInformation2() { }

      public MissingTypeInformation2(Guid typeGuid, string stPlugInTitle, Version plugInVersion, Guid owningPackageId, string stOwningPackageName, Version owningPackageVersion)
      {
         TypeGuid = typeGuid;
         PlugInTitle = stPlugInTitle;
         PlugInVersion = plugInVersion;
         OwningPackageId = owningPackageId;
         OwningPackageName = stOwningPackageName;
         OwningPackageVersion = owningPackageVersion;
      }

      public Guid TypeGuid { get; set; }
      public string PlugInTitle { get; set; }
      public Version PlugInVersion { get; set; }
      public string OwningPackageName { get; set; }
      public Version OwningPackageVersion { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class Profile
   {
      /// <summary>Puts the plug-in's version into the profile for the originator, with no description.</summary>
      public void AddControlledExtension(string stOriginator, Guid plugInGuid, Version version) => AddControlledExtension(stOriginator, plugInGuid, version, null);
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class GenericCellTreeTableViewEditor
   {
      /// <summary>The editor that leaves a wrong entry without asking; a fixed choice offers no wrong entry, so it edits as Prompt does.</summary>
      public static GenericCellTreeTableViewEditor Silent => Prompt;
   }
}

namespace PELTELOR.ElreVia.DeviceIdentification
{
   /// <summary>
   /// The device identification's type codes that the CIP device editor (034) compares with: the CIP kinds take the
   /// codes of its CIPConstants (DeviceNet scanner 48 and target 49, EtherNet/IP module 102, adapter 120); no part
   /// names the codes of a network device or an Anybus module, so they take codes of their own.
   /// </summary>
   public enum DeviceType
   {
      MASTER = 48,
      MODULE = 49,
      MODULE_GENERIC_ENIP = 102,
      ADAPTER = 120,
      NETWORK = 10250,
      EIPANYBUS = 10251
   }
}
