using System;

namespace PELTELOR.ElreVia.RepTool
{
   /// <summary>
    /// Aggregated enum for <see cref="PELTELOR.ElreVia.ProjectInfoObject.EKindOfLibrary"/> and <see cref="PELTELOR.ElreVia.DeviceObject.EKindOfLibrary"/> defining a kind of library.
    /// </summary>
	[Flags]
	internal enum EKindOfLibrary
	{
	    /// <summary>Invalid</summary>
	    None = 0,
	    /// <summary>Library source</summary>
	    SourceLibrary = 0x01,
	    /// <summary>Library</summary>
	    CompiledLibrary = 0x02,
	    /// <summary>Library targets V3</summary>
	    CompiledLibraryV3 = 0x04
	}
}
