/*
 * Shows a small, always-on-top wait dialog with a wait cursor and an animated picture. A timer
 * enabled at construction swaps in the next of eight icon frames every 250 ms, so the animation
 * runs for as long as the form's messages are processed.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Resources;
using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  public class PleaseWaitForm : System.Windows.Forms.Form
  {
    private static readonly ResourceManager RESOURCES = new ResourceManager(typeof(PleaseWaitForm));
    /// <summary>
    /// Frames are converted from the icon resources once per type and shared by all instances.
    /// </summary>
    private static readonly Image[] IMAGES = new Image[8] {
      Bitmap.FromHicon(                   global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.PleaseWait0.Handle),
      Bitmap.FromHicon(                   global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.PleaseWait1.Handle),
      Bitmap.FromHicon(                   global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.PleaseWait2.Handle),
      Bitmap.FromHicon(                   global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.PleaseWait3.Handle),
      Bitmap.FromHicon(                   global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.PleaseWait4.Handle),
      Bitmap.FromHicon(                   global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.PleaseWait5.Handle),
      Bitmap.FromHicon(                   global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.PleaseWait6.Handle),
      Bitmap.FromHicon(                   global::PELTELOR.ElreVia.VisualToolsUtilities.Properties.Resources.PleaseWait7.Handle)
    };

    /// <summary>
    /// Index of the next frame to show, kept within 0..7.
    /// </summary>
    private int _nImage;

    private System.Windows.Forms.Label _label1;
    private System.Windows.Forms.Label _label2;
    private System.Windows.Forms.PictureBox _pictureBox;
    private System.Windows.Forms.Timer _timer;
    private System.ComponentModel.IContainer components;

    public PleaseWaitForm()
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);
    }

    /// <summary>
    /// Designer setup: the fixed dialog has no control box, minimize button, maximize button or
    /// taskbar entry, and it stays on top of other windows.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PleaseWaitForm));
      this._label1 = new System.Windows.Forms.Label();
      this._label2 = new System.Windows.Forms.Label();
      this._pictureBox = new System.Windows.Forms.PictureBox();
      this._timer = new System.Windows.Forms.Timer(this.components);
      ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
      this.SuspendLayout();
      resources.ApplyResources(this._label1, "_label1");
      this._label1.Name = "_label1";
      resources.ApplyResources(this._label2, "_label2");
      this._label2.Name = "_label2";
      resources.ApplyResources(this._pictureBox, "_pictureBox");
      this._pictureBox.Name = "_pictureBox";
      this._pictureBox.TabStop = false;
      this._timer.Enabled = true;
      this._timer.Interval = 250;
      this._timer.Tick += new System.EventHandler(this.OnTimerTick);
      resources.ApplyResources(this, "$this");
      this.ControlBox = false;
      this.Controls.Add(this._pictureBox);
      this.Controls.Add(this._label2);
      this.Controls.Add(this._label1);
      this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PleaseWaitForm";
      this.ShowInTaskbar = false;
      this.TopMost = true;
      ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    private void OnTimerTick(object sender, System.EventArgs e)
    {
      _pictureBox.Image = IMAGES[_nImage];
      // Wraps after the last frame: 7 + 1 = 8, and 8 % 8 = 0, so the frames cycle without end.
      _nImage = (_nImage + 1) % IMAGES.Length;
    }
  }
}
