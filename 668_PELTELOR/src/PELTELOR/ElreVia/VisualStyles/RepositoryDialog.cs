/*
 * A fixed dialog that hosts a RepositoryControl with a close button, which also serves as the
 * Cancel button. The control runs with both select and simple modes turned off.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_install_style.htm")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public partial class RepositoryDialog : Form
    {
        public RepositoryDialog()
        {
            InitializeComponent();
            // This call runs before the control loads, so the flags and fixed persistence key
            // reach the style browser in time.
            this._repositoryControl.Initialize(false, false, new Guid("{A1938F4B-56A9-4254-BACE-06A7D9F243B9}"));
        }
    }
}
