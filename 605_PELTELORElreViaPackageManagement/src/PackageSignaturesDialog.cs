/*
 * Hosts the signatures control with OK and Cancel buttons, and enables OK only while the control
 * reports no invalid packages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;
namespace PELTELOR.ElreVia.PackageManagementUI
{
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_package_manager.htm")]
  public partial class PackageSignaturesDialog : Form
  {
    #region Construction and Destruction
    /// <summary>
    /// The signatures are only stored here; the list is filled in OnLoad.
    /// </summary>
    public PackageSignaturesDialog(IEnumerable<PackageSignature> packageSignatures)
    {
      this._packageSignatures = packageSignatures;
      this.InitializeComponent();
    }
    #endregion

    #region Overrides
    /// <summary>
    /// After the list is filled, the OK button is set from the control's state, since FillList
    /// raises no change event.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this._packageSignaturesControl.FillList(this._packageSignatures);
      this.UpdateOkButton();
    }
    #endregion

    #region Event Handling
    private void _packageSignaturesControl_InvalidPackagesChanged(object sender, EventArgs e)
    {
      this.UpdateOkButton();
    }
    #endregion

    #region Auxiliary
    /// <summary>
    /// Runs again on load and after each checkbox click in the control.
    /// </summary>
    private void UpdateOkButton()
    {
      this._bOk.Enabled = !this._packageSignaturesControl.ContainsInvalidPackages;
    }
    #endregion

    private readonly IEnumerable<PackageSignature> _packageSignatures;
  }
}
