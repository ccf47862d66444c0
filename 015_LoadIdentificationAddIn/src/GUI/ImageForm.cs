using System.Drawing;
using System.Windows.Forms;

namespace LoadIdentificationAddIn.GUI
{
    /// <summary>
    /// Window showing one of the page's help pictures (the stage's profile) at its own size.
    /// </summary>
    public class ImageForm : Form
    {
        public ImageForm(Image image)
        {
            var picture = new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.AutoSize };
            Controls.Add(picture);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            Text = Properties.Resources.Titel_Hauptseite;
        }
    }
}
