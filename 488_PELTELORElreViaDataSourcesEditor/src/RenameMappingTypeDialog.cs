/*
 * A fixed-size yes/no/cancel dialog showing a message. The designer gives each button a
 * DialogResult, makes Enter choose Yes and Escape choose Cancel.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_data_source_type_mappings.htm")]
    internal sealed partial class RenameMappingTypeDialog : Form
    {
        private RenameMappingTypeDialog()
        {
            InitializeComponent();
        }

        internal RenameMappingTypeDialog(string stTitle, string stMessage)
            : this()
        {
            // An empty title keeps the designer's resource title.
            if (!String.IsNullOrEmpty(stTitle))
            {
                this.Text = stTitle;
            }

            this._messageLabel.Text = stMessage;
        }
    }
}
