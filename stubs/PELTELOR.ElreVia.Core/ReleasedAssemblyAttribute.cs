// Stand-in for the IDE platform host (not rebuilt): the marker that a plug-in assembly's API is released.
using System;

namespace PELTELOR.ElreVia.Core
{
   [AttributeUsage(AttributeTargets.Assembly)]
   public sealed class ReleasedAssemblyAttribute : Attribute { }
}
