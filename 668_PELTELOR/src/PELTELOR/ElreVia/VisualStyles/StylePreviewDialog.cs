/*
 * Shows a preview of one visualization style, chosen by its display name. Call DisplayStyle before
 * the form is shown: it sets the title and stores the name, and the Load handler later hands that
 * name to the preview control. Pressing Escape closes the form.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualStyles.Preview;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualStyles
{
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_obj_manager.htm")]
    public partial class StylePreviewDialog : Form
    {
        private string _styleToDisplay;

        public StylePreviewDialog()
        {
            InitializeComponent();
        }

        public void DisplayStyle(string displayName)
        {
            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }
            Text = displayName;
            // Read only in the Load handler, so setting it after the form has loaded does not
            // refresh the preview.
            _styleToDisplay = displayName;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void StylePreviewDialog_Load(object sender, EventArgs e)
        {
            _stylePreview.DisplayStyle(_styleToDisplay);
        }
    }
}
