using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds a simulated install that runs the install process for debugging.
	/// </summary>
	[ReleasedInterface]
	public interface IPackageEngine2 : IPackageEngine
	{
		/// <summary>
		/// Simulates the install process for debugging purposes.
		/// </summary>
		/// <param name="context">The installation context.</param>
		/// <returns></returns>
		bool SimulateInstall(IPackageInstallationContext context);
	}
}
