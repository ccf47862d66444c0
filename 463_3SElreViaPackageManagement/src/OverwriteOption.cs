using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Yes or no option
	/// </summary>
	public enum OverwriteOption
	{
		/// <summary>
		/// Yes
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Yes = 0x0,

		/// <summary>
		/// No
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		No = 0x1,

		/// <summary>
		/// Target version smaller
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		TargetVersionSmaller = 0x2,

		/// <summary>
		/// Target version equal
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		TargetVersionEqual = 0x3,

		/// <summary>
		/// Target version greater
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		TargetVersionGreater = 0x4,

		/// <summary>
		/// Target version smaller or equal
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		TargetVersionSmallerOrEqual = 0x5,

		/// <summary>
		/// Target version greater or equal
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		TargetVersionGreaterOrEqual = 0x6,
	}
}
