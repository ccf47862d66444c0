using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.DeveloperPicture
{
    /// <summary>
    /// The developers' picture that DeveloperPicture shows before compiling; the picture itself is
    /// not in the part, so the form shows a blank placeholder.
    /// </summary>
    internal class DeveloperForm : Form
    {
        public DeveloperForm()
        {
            Text = "EtherCAT";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 240);
            Controls.Add(new PictureBox { Dock = DockStyle.Fill, Image = new Bitmap(320, 240) });
        }
    }
}
