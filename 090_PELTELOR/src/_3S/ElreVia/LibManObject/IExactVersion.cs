using System;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.LibManObject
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
