using System.Windows.Forms;

namespace Lanrovel.Datalogger.Core.Controls
{
    /// <summary>
    /// Open file dialog with a control of its own beside it: the derived control is told of the
    /// chosen file, of a folder change and of the dialog closing.
    /// </summary>
    public class OpenFileDialogExtended : UserControl
    {
        public string Filter { get; set; }

        public string FileName { get; set; } = string.Empty;

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = this.Filter;
                dialog.FileName = this.FileName;
                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    this.FileName = dialog.FileName;
                    this.OnFileNameChanged(this.FileName);
                }

                this.OnClosingDialog();
                return result;
            }
        }

        internal virtual void OnFileNameChanged(string fileName)
        {
        }

        internal virtual void OnFolderNameChanged(string folderName)
        {
        }

        internal virtual void OnClosingDialog()
        {
        }
    }
}
