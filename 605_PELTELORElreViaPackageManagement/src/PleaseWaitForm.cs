/*
 * A borderless form holding only a label, with no control box, icon or taskbar entry; its
 * constructor only builds the designer layout.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
  [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_package_manager.htm")]
  public partial class PleaseWaitForm : Form
  {
    #region Construction and Destruction

    public PleaseWaitForm()
    {
      this.InitializeComponent();
    }
    #endregion
  }
}
