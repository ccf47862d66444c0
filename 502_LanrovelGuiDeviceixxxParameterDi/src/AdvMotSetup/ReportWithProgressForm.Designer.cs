namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
  partial class ReportWithProgressForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.RichTextBox richTextBox;
    private System.Windows.Forms.PictureBox pictureBox;
    private System.Windows.Forms.Label labelCompleted;
    private System.Windows.Forms.Button btnCopyToClipboard;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.ComponentModel.BackgroundWorker backgroundWorker;
    private System.Windows.Forms.Button btnClose;
    private System.Windows.Forms.Panel panelProgress;
    private System.Windows.Forms.Panel panelCompleted;
    private System.Windows.Forms.Label labelProgress;
    private System.Windows.Forms.Button btnSaveToFile;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
