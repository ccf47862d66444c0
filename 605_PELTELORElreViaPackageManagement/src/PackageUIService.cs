/*
 * Opens the package manager, the installation wizard and the uninstallation wizard as modal
 * dialogs over an optional owner window. Each method that shows a dialog creates a new one, passes
 * its arguments to that dialog, hides it from the taskbar when an owner is given and returns the
 * dialog's result. Two overloads forward to longer ones with null for the missing value. Methods
 * that take several contexts return OK without showing anything when there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
  [TypeGuid("{CCCE94F1-FD8D-433a-8BF5-1FD0EF68DDFD}")]
  public class PackageUIService : IPackageUIService5
  {
    #region IPackageUIService Members
    /// <summary>
    /// Forwards with no user environment variable file.
    /// </summary>
    public void ShowPackageManager(IWin32Window owner)
    {
      this.ShowPackageManager(owner, null);
    }

    /// <summary>
    /// A non-null owner passes true as the first argument and selects passive installation mode.
    /// Without an owner the mode is None and the dialog shows in the taskbar. The result of
    /// ShowDialog is discarded.
    /// </summary>
    public void ShowPackageManager(IWin32Window owner, string userEnvironmentVariableFile)
    {
      //#66054: Do not show in taskbar, if opened from another dialog
      PackageManagerDialog dlg = new PackageManagerDialog(owner != null, owner != null ? InstallationMode.Passive : InstallationMode.None, userEnvironmentVariableFile);
      dlg.ShowInTaskbar = owner == null;
      dlg.ShowDialog(owner);
    }

    /// <summary>
    /// Forwards with no package file.
    /// </summary>
    public DialogResult ShowInstallationWizard(IWin32Window owner, IPackageInstallationContext context)
    {
      return this.ShowInstallationWizard(owner, context, (string)null);
    }

    public DialogResult ShowInstallationWizard(IWin32Window owner, IPackageInstallationContext context, string packageFile)
    {
      InstallationWizardDialog dlg = new InstallationWizardDialog();
      dlg.Initialize(context, packageFile);
      dlg.ShowInTaskbar = owner == null;
      return dlg.ShowDialog(owner);
    }

    /// <summary>
    /// A null or empty array returns OK without showing the wizard, so callers see success when
    /// there is nothing to uninstall.
    /// </summary>
    public DialogResult ShowUninstallationWizard(IWin32Window owner, IPackageInstallationContext[] contexts)
    {
      if (contexts == null || contexts.Length == 0)
        return DialogResult.OK;

      UninstallationWizardDialog dlg = new UninstallationWizardDialog();
      dlg.Initialize(contexts);
      dlg.ShowInTaskbar = owner == null;
      return dlg.ShowDialog(owner);
    }
    /// <summary>
    /// Works as the overload above, with the automatic flag also passed to Initialize.
    /// </summary>
    public DialogResult ShowUninstallationWizard(IWin32Window owner, IPackageInstallationContext[] contexts, bool bAutomaticUninstallation)
    {
      if (contexts == null || contexts.Length == 0)
        return DialogResult.OK;

      UninstallationWizardDialog dlg = new UninstallationWizardDialog();
      dlg.Initialize(contexts, bAutomaticUninstallation);
      dlg.ShowInTaskbar = owner == null;
      return dlg.ShowDialog(owner);
    }
    #endregion

    #region IPackageUIService2 Members

    /// <summary>
    /// Only contexts is tested for being null or empty; packageFiles goes to Initialize as given.
    /// </summary>
    public DialogResult ShowInstallationWizard(IWin32Window owner, IEnumerable<IPackageInstallationContext> contexts, IEnumerable<string> packageFiles)
    {
      if (contexts == null || !contexts.Any())
        return DialogResult.OK;

      InstallationWizardDialog dlg = new InstallationWizardDialog();
      dlg.Initialize(contexts, packageFiles);
      dlg.ShowInTaskbar = owner == null;
      return dlg.ShowDialog(owner);
    }
    #endregion

    #region IPackageUIService3 Members

    /// <summary>
    /// Takes a single context with no empty check; the automatic flag goes to Initialize unchanged.
    /// </summary>
    public DialogResult ShowInstallationWizard(System.Windows.Forms.IWin32Window owner, IPackageInstallationContext context, string packageFile, bool bAutomaticInstallation)
    {
      InstallationWizardDialog dlg = new InstallationWizardDialog();
      dlg.Initialize(context, packageFile, bAutomaticInstallation);
      dlg.ShowInTaskbar = owner == null;
      return dlg.ShowDialog(owner);
    }

    #endregion

    #region IPackageUIService4 Members

    /// <summary>
    /// Passes the signatures already accepted for this package on to the wizard.
    /// </summary>
    public DialogResult ShowInstallationWizard(IWin32Window owner, IPackageInstallationContext context, string packageFile, IAcceptedPackageSignature[] acceptedPackageSignatures)
    {
      InstallationWizardDialog dlg = new InstallationWizardDialog();
      dlg.Initialize(context, packageFile, acceptedPackageSignatures);
      dlg.ShowInTaskbar = owner == null;
      return dlg.ShowDialog(owner);
    }

    public DialogResult ShowInstallationWizard(IWin32Window owner, IPackageInstallationContext context, string packageFile, bool bAutomaticInstallation, IAcceptedPackageSignature[] acceptedPackageSignatures)
    {
      InstallationWizardDialog dlg = new InstallationWizardDialog();
      dlg.Initialize(context, packageFile, bAutomaticInstallation, acceptedPackageSignatures);
      dlg.ShowInTaskbar = owner == null;
      return dlg.ShowDialog(owner);
    }

    /// <summary>
    /// Hands one accepted-signature array per package to Initialize together with the contexts and
    /// files; an empty contexts sequence returns OK first.
    /// </summary>
    public DialogResult ShowInstallationWizard(IWin32Window owner, IEnumerable<IPackageInstallationContext> contexts, IEnumerable<String> packageFiles, IEnumerable<IAcceptedPackageSignature[]> allAcceptedPackageSignatures)
    {
      if (contexts == null || !contexts.Any())
        return DialogResult.OK;

      InstallationWizardDialog dlg = new InstallationWizardDialog();
      dlg.Initialize(contexts, packageFiles, allAcceptedPackageSignatures);
      dlg.ShowInTaskbar = owner == null;
      return dlg.ShowDialog(owner);
    }

    #endregion
  }
}
