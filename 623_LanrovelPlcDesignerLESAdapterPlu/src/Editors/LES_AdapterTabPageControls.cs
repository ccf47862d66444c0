using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    /// <summary>
    /// Header of an LES tab page shown while the soft PLC parameter description is stale: the
    /// dialogs come back after the next build.
    /// </summary>
    public class LES_AdapterTabPageCompileHeaderCtrl : UserControl
    {
        private readonly Label label = new Label();

        public LES_AdapterTabPageCompileHeaderCtrl()
        {
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Text = "The parameter description has changed. Build the project to show the parameter dialogs again.";
            Controls.Add(label);
        }
    }

    /// <summary>
    /// One line above the LES dialogs naming the active parameter set.
    /// </summary>
    public class LES_AdapterTabPageActiveParameterSet : UserControl
    {
        private readonly Label labelCaption = new Label();
        private readonly Label labelValue = new Label();

        public LES_AdapterTabPageActiveParameterSet()
        {
            labelCaption.AutoSize = true;
            labelCaption.Location = new Point(3, 8);
            labelValue.AutoSize = true;
            labelValue.Location = new Point(200, 8);
            Controls.Add(labelCaption);
            Controls.Add(labelValue);
        }

        public string ActiveParameterSetLabelText
        {
            get { return labelCaption.Text; }
            set { labelCaption.Text = value; }
        }

        public string ActiveParameterSetText
        {
            get { return labelValue.Text; }
            set { labelValue.Text = value; }
        }
    }

    /// <summary>
    /// Stands in the panel of an LES tab page in place of a dialog that can only be used online.
    /// </summary>
    public class LesDialogsOnlyOnlineAvaiableCtrl : UserControl
    {
        private readonly Label label = new Label();

        public LesDialogsOnlyOnlineAvaiableCtrl()
        {
            Dock = DockStyle.Fill;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = "These parameters can only be edited online.";
            Controls.Add(label);
        }

        /// <summary>
        /// For a device whose parameter set is never downloaded: the text says so in place of the
        /// online hint.
        /// </summary>
        public void ActivateOfflineAvaiableText()
        {
            label.Text = "These parameters are not downloaded with the parameter set; they can only be edited online.";
        }

        internal string InfoText => label.Text;
    }
}
