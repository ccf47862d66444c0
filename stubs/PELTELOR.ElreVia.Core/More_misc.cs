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
