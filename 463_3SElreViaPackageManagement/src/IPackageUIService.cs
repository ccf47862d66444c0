using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Entry points for the package manager dialog and the install and uninstall wizards;
	/// DialogResult carries how the user closed the wizard.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageUIService
	{
		/// <summary>
		/// Shows the package manager.
		/// </summary>
		/// <param name="owner">The owner.</param>
        void ShowPackageManager(IWin32Window owner);
		/// <summary>
		/// Shows the installation wizard.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		[Obsolete("Use IPackageUIService2.ShowInstallationWizard instead.")]
		DialogResult ShowInstallationWizard(IWin32Window owner, IPackageInstallationContext context);
		/// <summary>
		/// Shows the uninstallation wizard.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="contexts">The contexts.</param>
		/// <returns></returns>
		DialogResult ShowUninstallationWizard(IWin32Window owner, IPackageInstallationContext[] contexts);
	}
}
