using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds an installation wizard overload that also takes the package file path.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageUIService2 : IPackageUIService
	{
		/// <summary>
		/// Shows the installation wizard.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="context">The context.</param>
		/// <param name="packageFile">The package file.</param>
		/// <returns></returns>
		DialogResult ShowInstallationWizard(IWin32Window owner, IPackageInstallationContext context, string packageFile);
	}
}
