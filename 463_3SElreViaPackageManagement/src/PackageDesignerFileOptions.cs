using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Options for the copy mode of Package Designer object files
	/// </summary>
	[System.Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
	public enum PackageDesignerFileOptions
	{
		/// <summary>
		/// Copying files
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Copy = 0x0,

		/// <summary>
		/// Moving the files
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Move = 0x1,
		
		/// <summary>
		/// No copy or moving of the files
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		None = 0x2
	}
}
