using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// 	This installation context adds a property to indicate whether profiles are hidden inside the selection list or not.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext3 : IPackageInstallationContext2
	{
		/// <summary>
		/// Gets a value indicating whether [hide profile selection list].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [hide profile selection list]; otherwise, <c>false</c>.
		/// </value>
		bool HideProfileSelectionList { get; }
	}
}
