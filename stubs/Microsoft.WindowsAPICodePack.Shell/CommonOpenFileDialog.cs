// Stand-in for the Windows API Code Pack's common open-file dialog (not served by a registry here):
// a plain WinForms dialog in which the path is typed, since the Windows shell dialog is not there.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel,
    }

    public class CommonOpenFileDialog : IDisposable
    {
        public string Title { get; set; }

        public bool IsFolderPicker { get; set; }

        public string InitialDirectory { get; set; }

        /// <summary>The path chosen when the dialog was closed with OK.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog(IntPtr ownerWindowHandle)
        {
            using (var form = new Form { Text = Title, Width = 500, Height = 120, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                var path = new TextBox { Text = InitialDirectory ?? string.Empty, Dock = DockStyle.Top };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                form.Controls.AddRange(new Control[] { path, cancel, ok });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                var owner = Control.FromHandle(ownerWindowHandle);
                if (form.ShowDialog(owner) != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }

                FileName = path.Text;
                return CommonFileDialogResult.Ok;
            }
        }

        public void Dispose()
        {
        }
    }
}
