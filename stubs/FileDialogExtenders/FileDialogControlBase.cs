// Stand-in for FileDialogExtenders.FileDialogControlBase, which no registry serves here: a user control that goes with
// the system's open file dialog. It shows the dialog; the control is not docked into the system's window.
using System.Windows.Forms;

namespace FileDialogExtenders
{
    public enum AddOnWindowLocation
    {
        Right,
        Bottom
    }

    public class FileDialogControlBase : UserControl
    {
        public AddOnWindowLocation FileDlgStartLocation { get; set; }

        public DialogResult ShowDialog(FileDialog dialog, IWin32Window owner)
        {
            return dialog.ShowDialog(owner);
        }
    }
}
