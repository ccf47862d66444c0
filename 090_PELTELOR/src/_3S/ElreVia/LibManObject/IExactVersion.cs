using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Represents an exact version
	/// </summary>
    [ReleasedInterface]
	public interface IExactVersion : ILibraryVersion
	{
		/// <summary>
		/// Convert to System.Version
		/// </summary>
		/// <returns></returns>
		Version ToVersion();
	}
}
