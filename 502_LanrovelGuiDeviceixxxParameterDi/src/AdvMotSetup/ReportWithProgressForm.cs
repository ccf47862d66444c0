/*
 * Runs a motor parameterization use case on a BackgroundWorker and shows its growing RTF log, then
 * a result view. Initialize must be called with a WorkerInput before the form is shown. The Load
 * handler passes that input to the worker, and DoWork hands it to WorkerLibrary.DoWork off the UI
 * thread. Progress events carry the WorkerReport and re-render its RTF text. On completion the
 * progress panel is replaced by a result panel with an icon and message chosen from the report's
 * outcome. The finished report is kept so the Copy and Save buttons can add device, motor,
 * strategy assembly and calculation library details before putting it on the clipboard or into a
 * text file.
 */
#region using directives

using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.IO;

using Lanrovel.Gui.Common;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using DorsaVo;
#endregion

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
  /// <summary>
  /// Dialog which displays the worker's progress report during execution
  /// and a final report upon successfull or erroneous completion.
  /// </summary>
  public partial class ReportWithProgressForm : Form
  {
    #region constants
    #endregion

    #region class private fields

    /// <summary>
    /// Set by Initialize and handed to the worker in the Load handler, so Initialize has to run
    /// before the form is shown.
    /// </summary>
    private WorkerInput myWorkerInput = null;
    /// <summary>
    /// Stays null until CompleteReport runs after a run that ended without an exception and
    /// returned a WorkerReport; the Copy and Save handlers read it.
    /// </summary>
    private WorkerReport myWorkerReport = null;

    #endregion

    #region class private properties

    #endregion

    #region constructor / destructor

    public ReportWithProgressForm()
    {
      this.InitializeComponent();

      // Common dialog styling is applied after the designer layout so it acts on the created
      // controls; the info icon is only a default that CompleteReport or the error path replaces.
      FormLayout.InitializeCommonDialog(this, false);
      this.pictureBox.Image = CommonResources.ImageInfo;
    }

    #endregion

    #region InitializeComponent

    /// <summary>
    /// Builds the controls and wires the worker's three events and the form's Load event. The
    /// worker is set to report progress, which the wizard helpers rely on through ReportProgress.
    /// With ControlBox off there is no title-bar close button, so btnClose, which returns
    /// DialogResult.OK, is how the dialog is dismissed.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportWithProgressForm));
        this.richTextBox = new System.Windows.Forms.RichTextBox();
        this.pictureBox = new System.Windows.Forms.PictureBox();
        this.labelCompleted = new System.Windows.Forms.Label();
        this.btnCopyToClipboard = new System.Windows.Forms.Button();
        this.progressBar = new System.Windows.Forms.ProgressBar();
        this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
        this.btnClose = new System.Windows.Forms.Button();
        this.panelProgress = new System.Windows.Forms.Panel();
        this.labelProgress = new System.Windows.Forms.Label();
        this.panelCompleted = new System.Windows.Forms.Panel();
        this.btnSaveToFile = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
        this.panelProgress.SuspendLayout();
        this.panelCompleted.SuspendLayout();
        this.SuspendLayout();
        // 
        // richTextBox
        // 
        this.richTextBox.BackColor = System.Drawing.SystemColors.Control;
        resources.ApplyResources(this.richTextBox, "richTextBox");
        this.richTextBox.Name = "richTextBox";
        this.richTextBox.ReadOnly = true;
        // 
        // pictureBox
        // 
        resources.ApplyResources(this.pictureBox, "pictureBox");
        this.pictureBox.Name = "pictureBox";
        this.pictureBox.TabStop = false;
        // 
        // labelCompleted
        // 
        resources.ApplyResources(this.labelCompleted, "labelCompleted");
        this.labelCompleted.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.labelCompleted.Name = "labelCompleted";
        // 
        // btnCopyToClipboard
        // 
        resources.ApplyResources(this.btnCopyToClipboard, "btnCopyToClipboard");
        this.btnCopyToClipboard.Name = "btnCopyToClipboard";
        this.btnCopyToClipboard.UseVisualStyleBackColor = true;
        this.btnCopyToClipboard.Click += new EventHandler(this.btnCopyToClipboard_Click);
        // 
        // progressBar
        // 
        resources.ApplyResources(this.progressBar, "progressBar");
        this.progressBar.Name = "progressBar";
        // 
        // backgroundWorker
        // 
        this.backgroundWorker.WorkerReportsProgress = true;
        this.backgroundWorker.WorkerSupportsCancellation = true;
        this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
        this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
        this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
        // 
        // btnClose
        // 
        this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
        resources.ApplyResources(this.btnClose, "btnClose");
        this.btnClose.Name = "btnClose";
        this.btnClose.UseVisualStyleBackColor = true;
        // 
        // panelProgress
        // 
        this.panelProgress.Controls.Add(this.labelProgress);
        this.panelProgress.Controls.Add(this.progressBar);
        resources.ApplyResources(this.panelProgress, "panelProgress");
        this.panelProgress.Name = "panelProgress";
        // 
        // labelProgress
        // 
        resources.ApplyResources(this.labelProgress, "labelProgress");
        this.labelProgress.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.labelProgress.Name = "labelProgress";
        // 
        // panelCompleted
        // 
        this.panelCompleted.Controls.Add(this.pictureBox);
        this.panelCompleted.Controls.Add(this.labelCompleted);
        resources.ApplyResources(this.panelCompleted, "panelCompleted");
        this.panelCompleted.Name = "panelCompleted";
        // 
        // btnSaveToFile
        // 
        resources.ApplyResources(this.btnSaveToFile, "btnSaveToFile");
        this.btnSaveToFile.Name = "btnSaveToFile";
        this.btnSaveToFile.UseVisualStyleBackColor = true;
        this.btnSaveToFile.Click += new System.EventHandler(this.btnSaveToFile_Click);
        // 
        // ReportWithProgressForm
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ControlBox = false;
        this.Controls.Add(this.btnSaveToFile);
        this.Controls.Add(this.panelCompleted);
        this.Controls.Add(this.panelProgress);
        this.Controls.Add(this.btnClose);
        this.Controls.Add(this.btnCopyToClipboard);
        this.Controls.Add(this.richTextBox);
        this.Name = "ReportWithProgressForm";
        this.Load += new System.EventHandler(this.ReportWithProgressForm_Load);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
        this.panelProgress.ResumeLayout(false);
        this.panelProgress.PerformLayout();
        this.panelCompleted.ResumeLayout(false);
        this.panelCompleted.PerformLayout();
        this.ResumeLayout(false);

    }

    #endregion

    #region class internal methods

    /// <summary>
    /// Stores the input for the Load handler, sets the caption for the use case, and puts the
    /// dialog into its progress state.
    /// </summary>
    internal void Initialize(WorkerInput workerInput)
    {
      myWorkerInput = workerInput;

      // A use case not listed here leaves the caption that came from the resources.
      switch (workerInput.UseCase)
      {
        case UseCase.AssignMotor:
          this.Text = AdvMotSetupResources.SelectMotorFromCatalog;
          break;
        case UseCase.EstimateMotorParameters:
          this.Text = AdvMotSetupResources.EstimateAndDeriveMotorParametersHeadline;
          break;
        case UseCase.InitializeControllerSettings:
          this.Text = AdvMotSetupResources.InitializeControllerSettingsHeadline;
          break;
        case UseCase.InitializeSpeedControllerOnly:
          this.Text = AdvMotSetupResources.InitializeSpeedControllerSettingsHeadline;
          break;
        case UseCase.InitializeMonitoringSettings:
          this.Text = AdvMotSetupResources.InitializeMonitoringSettingsHeadline;
          break;
      }

      // Only the progress panel shows while the worker runs; RunWorkerCompleted swaps the two.
      this.panelProgress.Visible = true;
      this.panelCompleted.Visible = false;

      // The Save button is shown only when the configuration value
      // MotorParameterizationDevelopment is true, with false passed as the default.
      bool saveEngineeringFilesVisible = Lanrovel.Engineering.SystemManager
                                                           .GetService<Lanrovel.Engineering.Configuration.Contracts.Services.IConfiguration>()
                                                           .GetValue("MotorParameterizationDevelopment", false);

      this.btnSaveToFile.Visible = saveEngineeringFilesVisible;
    }

    /// <summary>
    /// Keeps the report for the Copy and Save buttons, renders its final RTF, and picks the icon
    /// and message from UseCaseResult.
    /// </summary>
    private void CompleteReport(WorkerReport workerReport)
    {
      myWorkerReport = workerReport;
      // The closing paragraph mark is written into the report before its text is read, so the text
      // later used by Copy and Save contains it too.
      workerReport.ReportRtfLine(@"\par");
      this.richTextBox.Rtf = workerReport.RtfStringBuilderText;

      switch (workerReport.UseCaseResult)
      {
        case UseCaseResult.Success:
          this.pictureBox.Image = Lanrovel.Gui.Common.CommonResources.ImageInfo;
          // Success has two messages: one when the worker flagged that parameter values were
          // corrected, and one otherwise.
          if (workerReport.ParameterValuesCorrected)
          {
            this.labelCompleted.Text = AdvMotSetupResources.ParameterizationFinishedSuccessfullyWithCorrections;
          }
          else
          {
            this.labelCompleted.Text = AdvMotSetupResources.ParameterizationFinishedSuccessfully;
          }
          break;
        case UseCaseResult.WithErrors:
          this.pictureBox.Image = Lanrovel.Gui.Common.CommonResources.ImageWarning;
          this.labelCompleted.Text = AdvMotSetupResources.ParameterizationFinishedWithErrors_SeeMessagesListedBelow;
          break;
        case UseCaseResult.Aborted:
          this.pictureBox.Image = Lanrovel.Gui.Common.CommonResources.ImageError;
          this.labelCompleted.Text = AdvMotSetupResources.ParameterizationAborted_SeeMessagesListedBelow;
          break;
        // Any other result value gets the question icon and the undefined-result message.
        default:
          this.pictureBox.Image = Lanrovel.Gui.Common.CommonResources.ImageQuestion;
          this.labelCompleted.Text = AdvMotSetupResources.ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow;
          break;
      }
      // scroll to end of text and refresh
      try
      {
        // Moving the caret to the end and scrolling brings the last lines into view; failures here
        // are ignored so the result view still appears.
        this.richTextBox.Select(this.richTextBox.Text.Length, 0);
        this.richTextBox.ScrollToCaret();
      }
      catch
      {
      }
      this.richTextBox.Refresh();
    }

    /// <summary>
    /// Builds RTF from the report text plus a version footer and copies it through an off-screen
    /// RichTextBox; it relies on myWorkerReport having been set by CompleteReport.
    /// </summary>
    private void btnCopyToClipboard_Click(object sender, EventArgs e)
    {
      // The footer is appended to the report's RTF text. btnSaveToFile_Click repeats the same
      // sequence, so a change to the footer belongs in both.
      StringBuilder sb = new StringBuilder(myWorkerReport.RtfStringBuilderText);
      sb.AppendLine();
      sb.AppendLine(@"\par \par ");

      // device and LXD version information
      sb.AppendLine("\\par " + @"Selected device: " + myWorkerReport.DeviceDisplayName);
      // The device description line needs the device, its enclosing LXD and that LXD's description
      // information; if any of them is null, only the device name line is written.
      if (myWorkerReport.LxdDevice != null && myWorkerReport.LxdDevice.EnclosingLXD != null && myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation != null)
      {
        string lastModification = @"\par\tab " + @"Device description: " + Path.GetFileNameWithoutExtension(myWorkerReport.LxdDevice.EnclosingLXD.FileName) + 
                                  " - LXD document version " + myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.DocumentVersion;
        // A LastModification text in the description takes priority; only when it is empty is the
        // newest entry in Modifications used.
        if (!String.IsNullOrEmpty(myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification))
        {
          lastModification += ", last modified " + myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification;
        }
        else
        {
          string modificationString = GetLastModification(myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation);
          if (!string.IsNullOrEmpty(modificationString))
          {
            lastModification += ", last modified " + modificationString;
          }
        }
        sb.AppendLine(lastModification);
      }
      // motor and LXD version information
      if (myWorkerReport.MotorDescription != null)
      {
        if(myWorkerReport.MotorDescription.Lxd != null && myWorkerReport.MotorDescription.Lxd.DescriptionInformation != null)
        {
          // With motor LXD information, the motor line carries the name, the C86 id, the
          // description file name without extension and the LXD document version; without it, only
          // the name and id are written.
          string lastModification = "\\par " + @"Selected motor: " + myWorkerReport.MotorDescription.MotorName + " (C86=" + myWorkerReport.MotorDescription.LanrovelMotorIdC86 + ")" +
                                  @"\par\tab " + @"Motor description: " + Path.GetFileNameWithoutExtension(myWorkerReport.MotorDescription.DescriptionFileName) +
                                  " - LXD document version " + myWorkerReport.MotorDescription.Lxd.DescriptionInformation.DocumentVersion;
          if (!String.IsNullOrEmpty(myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification))
          {
            lastModification += ", last modified " + myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification;
          }
          else
          {
            string modificationString = GetLastModification(myWorkerReport.MotorDescription.Lxd.DescriptionInformation);
            if (!string.IsNullOrEmpty(modificationString))
            {
              lastModification += ", last modified " + modificationString;
            }
          }
          sb.AppendLine(lastModification);
        }
        else
        {
          sb.AppendLine("\\par " + @"Selected motor: " + @"\par\tab " + myWorkerReport.MotorDescription.MotorName + " (C86=" + myWorkerReport.MotorDescription.LanrovelMotorIdC86 + ")");
        }
      }
      // strategy assembly information
      if (null != myWorkerReport.MotorStrategyAssembly)
      {
        sb.AppendLine("\\par " + @"Motor strategy assembly: " + @"\par\tab " + Path.GetFileName(myWorkerReport.MotorStrategyAssembly.Location) + " - V" + myWorkerReport.MotorStrategyAssembly.GetName().Version);
      }
      //! calculation dll version information
      if (myWorkerReport.CalculationDllFileVersionInfo != null)
      {
        // ProductVersion and FileVersion both come from the file's version resource and can
        // differ, so both are shown.
        sb.AppendLine(@"\par Calculation library: " + @"\par\tab " + Path.GetFileName(myWorkerReport.CalculationDllFileVersionInfo.FileName)
                      + " - V" + myWorkerReport.CalculationDllFileVersionInfo.ProductVersion + " (File version " + myWorkerReport.CalculationDllFileVersionInfo.FileVersion + ")");
      }
      // Loading the RTF into an off-screen RichTextBox lets the control's own Copy place the
      // formatted selection on the clipboard.
      RichTextBox rtBox = new RichTextBox();
      rtBox.Rtf = sb.ToString();
      rtBox.SelectAll();
      rtBox.Copy();
    }

    /// <summary>
    /// Runs on the worker thread. WorkerLibrary.DoWork gets the worker so it can report progress,
    /// and its WorkerReport becomes the Result read in RunWorkerCompleted. An exception thrown here
    /// ends the run and arrives there as e.Error.
    /// </summary>
    private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      // The argument is the myWorkerInput passed by the Load handler; 'as' yields null for any
      // other type.
      WorkerInput workerInput = e.Argument as WorkerInput;

      WorkerReport workerReport = WorkerLibrary.DoWork(sender as BackgroundWorker, workerInput);
      e.Result = workerReport;
    }

    private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // Percentages come from the helpers' ReportProgress calls, for example 0, 33, 66 and 99
      // while reading three parameters.
      this.progressBar.Value = e.ProgressPercentage;
      WorkerReport workerReport = e.UserState as WorkerReport;
      if (workerReport != null)
      {
        try
        {
          this.labelProgress.Text = workerReport.CurrentStepInformation;
          string report = workerReport.RtfStringBuilderText;
          if (!String.IsNullOrEmpty(report))
          {
            // A paragraph mark and closing brace are appended only to the displayed copy, and the
            // report's own text is left unchanged. Exceptions while setting the RTF are ignored so
            // that one bad update does not stop later ones.
            this.richTextBox.Rtf = report + @"\par }";
            this.richTextBox.Refresh();
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Only a run that ended without an exception reaches the result view and the enabling of Copy.
    /// A run that ended with an exception shows the error and enables Close.
    /// </summary>
    private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (e.Error == null)
      {
        WorkerReport workerReport = e.Result as WorkerReport;
        // The progress panel is hidden in both branches and the result panel takes its place.
        this.panelProgress.Visible = false;
        // Make sure the background thread has ended before accessing the data it worked on
        if (workerReport != null)
        {
          this.CompleteReport(workerReport);
        }
        this.panelCompleted.Visible = true;
        this.btnClose.Enabled = true;
        this.btnCopyToClipboard.Enabled = true;
      }
      else
      {
        // The exception message replaces the result text; Copy is not enabled in this branch,
        // since no report was stored.
        this.panelProgress.Visible = false;
        this.pictureBox.Image = CommonResources.ImageError;
        this.labelCompleted.Text = e.Error.Message;
        this.panelCompleted.Visible = true;
        this.btnClose.Enabled = true;
      }
    }

    private void ReportWithProgressForm_Load(object sender, EventArgs e)
    {
      // The run starts when the form loads, using the input stored by Initialize, so work begins
      // only once the dialog is being shown.
      backgroundWorker.RunWorkerAsync(myWorkerInput);
    }
    /// <summary>
    /// Returns the latest Modifications entry in round-trip "o" format. Entries at or before the
    /// fixed starting value never replace it.
    /// </summary>
    private static string GetLastModification(DorsaVo.LXDDescriptionInfo lxdDescriptionInfo)
    {
      DateTime lastModification = new DateTime(2000, 1, 1);
      // find newest modification
      foreach (DorsaVo.LXDModification mod in lxdDescriptionInfo.Modifications)
      {
        // Each entry's text is parsed with the invariant culture, independent of the user's
        // culture.
        DateTime modificationDateTime = Convert.ToDateTime(mod.DateTime, CultureInfo.InvariantCulture);
        if (modificationDateTime > lastModification)
        {
          lastModification = modificationDateTime;
        }
      }
      // Even with no entries later than the starting value, that value itself is formatted, so the
      // returned string is never empty.
      return lastModification.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Writes the same report and footer as the Copy button to a text file named after the motor
    /// id. It does nothing unless the report has a motor description with LXD description
    /// information.
    /// </summary>
    private void btnSaveToFile_Click(object sender, EventArgs e)
    {
      if (myWorkerReport.MotorDescription == null)
      {
        return;
      }
      
      if (myWorkerReport.MotorDescription.Lxd == null)
      {
        return;
      }
      
      if (myWorkerReport.MotorDescription.Lxd.DescriptionInformation == null)
      {
        return;
      }

      // The id is padded with zeros to at least four digits: 86 gives "0086.txt", while 12345
      // stays "12345.txt".
      string fileName = myWorkerReport.MotorDescription.LanrovelMotorIdC86.ToString(CultureInfo.InvariantCulture).PadLeft(4, '0') + ".txt";

      SaveFileDialog dlg = new SaveFileDialog();
      dlg.DefaultExt = "txt";
      dlg.FileName = fileName;
      // Cancelling the dialog leaves without creating a file.
      if (dlg.ShowDialog(this) != DialogResult.OK) return;

      // The file is opened before the text is built, using StreamWriter's default UTF-8 encoding.
      StreamWriter writer = new StreamWriter(dlg.FileName);
      dlg.Dispose();

      StringBuilder sb = new StringBuilder(myWorkerReport.RtfStringBuilderText);
      sb.AppendLine();
      sb.AppendLine(@"\par \par ");

      // device and LXD version information
      sb.AppendLine("\\par " + @"Selected device: " + myWorkerReport.DeviceDisplayName);
      if (myWorkerReport.LxdDevice != null && myWorkerReport.LxdDevice.EnclosingLXD != null && myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation != null)
      {
        string lastModification = @"\par\tab " + @"Device description: " + Path.GetFileNameWithoutExtension(myWorkerReport.LxdDevice.EnclosingLXD.FileName) +
                                  " - LXD document version " + myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.DocumentVersion;
        if (!String.IsNullOrEmpty(myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification))
        {
          lastModification += ", last modified " + myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification;
        }
        else
        {
          string modificationString = GetLastModification(myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation);
          if (!string.IsNullOrEmpty(modificationString))
          {
            lastModification += ", last modified " + modificationString;
          }
        }
        sb.AppendLine(lastModification);
      }
      // motor and LXD version information
      if (myWorkerReport.MotorDescription != null)
      {
        if (myWorkerReport.MotorDescription.Lxd != null && myWorkerReport.MotorDescription.Lxd.DescriptionInformation != null)
        {
          string lastModification = "\\par " + @"Selected motor: " + myWorkerReport.MotorDescription.MotorName + " (C86=" + myWorkerReport.MotorDescription.LanrovelMotorIdC86 + ")" +
                                  @"\par\tab " + @"Motor description: " + Path.GetFileNameWithoutExtension(myWorkerReport.MotorDescription.DescriptionFileName) +
                                  " - LXD document version " + myWorkerReport.MotorDescription.Lxd.DescriptionInformation.DocumentVersion;
          if (!String.IsNullOrEmpty(myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification))
          {
            lastModification += ", last modified " + myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification;
          }
          else
          {
            string modificationString = GetLastModification(myWorkerReport.MotorDescription.Lxd.DescriptionInformation);
            if (!string.IsNullOrEmpty(modificationString))
            {
              lastModification += ", last modified " + modificationString;
            }
          }
          sb.AppendLine(lastModification);
        }
        else
        {
          sb.AppendLine("\\par " + @"Selected motor: " + @"\par\tab " + myWorkerReport.MotorDescription.MotorName + " (C86=" + myWorkerReport.MotorDescription.LanrovelMotorIdC86 + ")");
        }

      }
      // strategy assembly information
      if (null != myWorkerReport.MotorStrategyAssembly)
      {
        sb.AppendLine(@"\par Motor strategy assembly: " + @"\par\tab " + Path.GetFileName(myWorkerReport.MotorStrategyAssembly.Location) + " - V" + myWorkerReport.MotorStrategyAssembly.GetName().Version);
      }
      // calculation dll version information
      if (myWorkerReport.CalculationDllFileVersionInfo != null)
      {
        sb.AppendLine(@"\par Calculation library: " + @"\par\tab " + Path.GetFileName(myWorkerReport.CalculationDllFileVersionInfo.FileName)
                      + " - V" + myWorkerReport.CalculationDllFileVersionInfo.ProductVersion + " (File version " + myWorkerReport.CalculationDllFileVersionInfo.FileVersion + ")");
      }

      // The clipboard is overwritten here as well, just as in the Copy handler.
      RichTextBox rtBox = new RichTextBox();
      rtBox.Rtf = sb.ToString();
      rtBox.SelectAll();
      rtBox.Copy();

      // SelectedText is the control's plain text, so the file holds the report without RTF markup.
      writer.Write(rtBox.SelectedText);
      writer.Close();
    }
    #endregion
  }
}
