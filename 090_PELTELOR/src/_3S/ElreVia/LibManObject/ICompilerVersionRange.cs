using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// This interface represents the range of versions a library may be compatible with
	/// </summary>
    [ReleasedInterface]
	public interface ICompilerVersionRange
	{
		/// <summary>
		/// The lower bound of the compiler version of the library that is used by this actual version
		/// </summary>
		Version FromVersion { get; }

		/// <summary>
		/// The upper bound of the compiler version of the library that is used by this actual version
		/// </summary>
		Version ToVersion { get; }
	}
}
