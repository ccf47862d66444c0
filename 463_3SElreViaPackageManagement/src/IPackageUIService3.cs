using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This service provides addition methods for automatic package installation
	/// </summary>
	[ReleasedInterface]
	public interface IPackageUIService3 : IPackageUIService2
	{
		/// <summary>
		/// Shows the installation wizard.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="context">The context.</param>
		/// <param name="packageFile">The package file.</param>
		/// <param name="bAutomaticInstallation">if set to <c>true</c> [b automatic installation].</param>
		/// <returns></returns>
		DialogResult ShowInstallationWizard(IWin32Window owner, IPackageInstallationContext context, string packageFile, bool bAutomaticInstallation);

		/// <summary>
		/// Shows the installation wizard.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="contexts">The contexts.</param>
		/// <param name="packageFiles">The package files.</param>
		/// <returns></returns>
		DialogResult ShowInstallationWizard(IWin32Window owner, IEnumerable<IPackageInstallationContext> contexts, IEnumerable<string> packageFiles);
	}
}
