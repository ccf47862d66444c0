// Stand-in for the IDE platform host (not rebuilt): the version update options that the project update
// configurator holds for the next version check (part 084 reads and resets them). Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.ProjectUpdateConfigurator
{
   /// <summary>
   /// The options of the next version check; each bit is the one of the same job in the version compatibility
   /// manager's VersionUpdateFlags (084 converts between the two by value).
   /// </summary>
   [Flags]
   public enum VersionUpdateOptions : ulong
   {
      NoFlagsDefined = 0x0,
      SkipUpdate = 0x1,
      AutoUpdate = 0x2,
      CustomDynamicDataObject = 0x4,
      UnresolvedUnboundElement = 0x8,
      ManualLibManager = 0x10,
      ManualVisualization = 0x20,
      ManualDevice = 0x40,
      VisuStyle = 0x80,
      UnresolvedUnboundSubelement = 0x100,
      RebrandedLib = 0x200
   }

   public partial interface IProjectUpdateConfigurator
   {
      /// <summary>The options set for the next version check, or null where none are set.</summary>
      VersionUpdateOptions? GetVersionUpdateOptions();

      void SetVersionUpdateOptions(VersionUpdateOptions? options);
   }
}
