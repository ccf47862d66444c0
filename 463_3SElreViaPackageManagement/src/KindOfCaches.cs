using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The kind of caches of a profile
	/// </summary>
	public enum KindOfCaches
	{
		/// <summary>
		/// The cache of the plug-ins
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		PlugIn,

		/// <summary>
		/// The cache of the libraries
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Library,

		/// <summary>
		/// The cache of the devices
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Device
	}
}
