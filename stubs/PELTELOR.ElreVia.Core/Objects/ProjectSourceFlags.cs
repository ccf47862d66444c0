// Stand-in for the IDE platform host (not rebuilt): the flags a project source is opened with, which the
// project compare snapshots (parts 452, 632) pass on. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   [Flags]
   [ReleasedEnum]
   public enum ProjectSourceFlags
   {
      None = 0,
      Temporary = 1 << 0,
      Persistent = 1 << 1,
      Lazy = 1 << 2,
      OpensEmbeddedProject = 1 << 3
   }
}
