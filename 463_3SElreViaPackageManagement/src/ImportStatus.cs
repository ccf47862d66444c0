using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// An enum for the states of a module import.
	/// </summary>
	public enum ImportStatus
	{
		/// <summary>
		/// The module can be imported without any problem
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Ok,

		/// <summary>
		/// The module can not be imported because it is incompatible with the installation
		/// </summary>
		[ReleasedEnumMember("3.5.0.0")]
		Incompatible
	}
}
