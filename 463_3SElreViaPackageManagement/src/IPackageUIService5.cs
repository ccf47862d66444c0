using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds a package manager overload taking the user environment variable file path.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageUIService5 : IPackageUIService4
	{
		/// <summary>
		/// Shows the package manager.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="userEnvironmentVariableFile">The file path for the user environment variables file.</param>
		void ShowPackageManager(IWin32Window owner, String userEnvironmentVariableFile);
	}
}
