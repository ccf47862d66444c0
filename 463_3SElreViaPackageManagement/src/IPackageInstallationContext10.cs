using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Allow to store environment variables during installation of a package
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext10 : IPackageInstallationContext9
    {
		/// <summary>
		/// Gets the user environment variables.
		/// </summary>
		/// <value>The user environment variables.</value>
        IDictionary<string, string> UserEnvironmentVariables { get; }
    }
}
