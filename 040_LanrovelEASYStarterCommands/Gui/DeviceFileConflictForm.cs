namespace Lanrovel.EASYStarter.Gui
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Asks what to do with a device whose file already exists in the target folder: overwrite it,
    /// save under the renamed file name, or skip the device. "Use always" answers every later
    /// conflict of the same save the same way.
    /// </summary>
    public class DeviceFileConflictForm : Form
    {
        private readonly Label labelMessage = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly RadioButton radioOverwrite = new RadioButton { Text = "Overwrite the file", Dock = DockStyle.Top };
        private readonly RadioButton radioRename = new RadioButton { Dock = DockStyle.Top };
        private readonly RadioButton radioSkip = new RadioButton { Text = "Do not save the device", Dock = DockStyle.Top };
        private readonly CheckBox checkUseAlways = new CheckBox { Text = "Do this for all conflicts", Dock = DockStyle.Top };
        private readonly Button buttonOk = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

        public DeviceFileConflictForm()
        {
            Text = "File exists";
            Width = 450;
            Height = 230;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { checkUseAlways, radioSkip, radioRename, radioOverwrite, labelMessage, buttonOk });
            AcceptButton = buttonOk;
        }

        /// <summary>The answers to a file conflict.</summary>
        public enum ResultType
        {
            Unknown,
            Overwrite,
            Rename,
            Skip,
        }

        /// <summary>Gets the chosen answer.</summary>
        public ResultType Result
        {
            get
            {
                return radioOverwrite.Checked ? ResultType.Overwrite : radioRename.Checked ? ResultType.Rename : radioSkip.Checked ? ResultType.Skip : ResultType.Unknown;
            }
        }

        /// <summary>Gets a value indicating whether the answer holds for all later conflicts.</summary>
        public bool UseAlways => checkUseAlways.Checked;

        /// <summary>Shows the existing file, the suffix of the renamed file and the preset answer.</summary>
        public void Initialize(string fileName, string renameSuffix, ResultType result)
        {
            labelMessage.Text = string.Format("The file {0} already exists.", fileName);
            radioRename.Text = string.Format("Save with the suffix {0}", renameSuffix);
            radioOverwrite.Checked = result == ResultType.Overwrite;
            radioRename.Checked = result == ResultType.Rename;
            radioSkip.Checked = result == ResultType.Skip;
        }
    }
}
