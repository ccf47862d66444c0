using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackageEngine12 interface has an new extended Install method for avoiding deferred cache rebuild
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine12 : IPackageEngine11
	{
		/// <summary>
		/// Installs a package
		/// </summary>
		/// <param name="context"></param>
		/// <param name="bSuppressReferenceInstallation">if set to <c>true </c>, a confirmation message box is shown for each reference that should be installed.</param>
		/// <param name="bSuppressCompleteDeferredInstallation"> </param>
		/// <returns>
		/// true, if installation was successful
		/// </returns>
		bool Install(IPackageInstallationContext context, bool bSuppressReferenceInstallation, bool bSuppressCompleteDeferredInstallation);
	}
}
