// In no part; written from the package import dialog, its caller.
namespace Lanrovel.GuiToolbox
{
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// A label that shows the full path of a file or folder, cut with an ellipsis in the middle
    /// where it is wider than the label.
    /// </summary>
    public class FileSystemLabel : Label
    {
        private FileSystemInfo fileSystemInfo;

        public FileSystemLabel()
        {
            this.AutoEllipsis = true;
        }

        public FileSystemInfo FileSystemInfo
        {
            get { return this.fileSystemInfo; }
            set
            {
                this.fileSystemInfo = value;
                this.Text = value?.FullName ?? string.Empty;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.fileSystemInfo == null)
            {
                base.OnPaint(e);
                return;
            }

            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, this.ClientRectangle, this.ForeColor, TextFormatFlags.PathEllipsis | TextFormatFlags.VerticalCenter);
        }
    }
}
