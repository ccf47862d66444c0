/*
 * Startup window with a label and a progress bar that any thread can advance through ShowProgress.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  public class SplashForm : Form
  {
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label _label1;
    private System.Windows.Forms.ProgressBar _progressBar;

    public SplashForm()
    {
      InitializeComponent();
    }

    public void ShowProgress(int nCurrent, int nTotal)
    {
      // A call from another thread is re-run synchronously on the UI thread.
      if (this.InvokeRequired)
      {
        this.Invoke(new SplashCallback(ShowProgress), new object[] { nCurrent, nTotal });
        return;
      }
      // DoEvents lets the bar repaint while the UI thread is busy. If the value falls outside
      // 0..nTotal, the progress bar throws, and that exception is swallowed here.
      try
      {
        _progressBar.Minimum = 0;
        _progressBar.Maximum = nTotal;
        _progressBar.Value = nCurrent;
        Application.DoEvents();
      }
      catch
      {
      }
    }
    
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
      this._label1 = new System.Windows.Forms.Label();
      this._progressBar = new System.Windows.Forms.ProgressBar();
      this.SuspendLayout();
      resources.ApplyResources(this._label1, "_label1");
      this._label1.Name = "_label1";
      resources.ApplyResources(this._progressBar, "_progressBar");
      this._progressBar.Name = "_progressBar";
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._progressBar);
      this.Controls.Add(this._label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SplashForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);
    }
  }
}
