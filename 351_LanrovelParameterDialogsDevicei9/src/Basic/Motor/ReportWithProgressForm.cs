/*
 * Runs one motor parameterization use case on a BackgroundWorker and shows its progress, log and
 * outcome in a single dialog. The caller must call Initialize with a WorkerInput before the form
 * is shown, because the Load handler passes that input to the worker. The worker runs
 * WorkerLibrary.DoWork off the UI thread. Progress events carry a WorkerReport whose partial RTF
 * log and step text are shown as they arrive. On completion the progress panel gives way to the
 * result panel, and the final report is kept so the copy and save buttons can export it with
 * device, motor and library details added.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.IO;
  using System.Text;
  using System.Windows.Forms;
  using Lanrovel.Engineering;
  using Lanrovel.Engineering.Configuration.Contracts.Services;
  using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
  using Lanrovel.Engineering.Encoder.Contracts.Model;
  using DorsaVo;
  using Lanrovel.Engineering.Motor.Contracts.Model;
  using Lanrovel.Engineering.Motor.Contracts.Strategies;
  using Lanrovel.Engineering.Parameter.Contracts.Services;
  using Lanrovel.Gui.Common;
  using Lanrovel.Model.Device;

  /// <summary>
  /// Represent a window for displaying the parameterization progress and the final result
  /// </summary>
  public partial class ReportWithProgressForm : Form
  {
    /// <summary>
    /// Set by Initialize and read by the Load handler, so Initialize has to run before the form
    /// loads or the worker receives no input.
    /// </summary>
    WorkerInput myWorkerInput;
    /// <summary>
    /// Assigned only in CompleteReport, which runs only when the worker finished without an
    /// exception and returned a WorkerReport; both export handlers read from it.
    /// </summary>
    WorkerReport myWorkerReport;

    /// <summary>
    /// Constructor
    /// </summary>
    public ReportWithProgressForm()
    {
      this.InitializeComponent();

      // Initialize dialog
      FormLayout.InitializeCommonDialog(this, false);

      // Default icon, replaced by the completion handlers according to how the run ended.
      this.pictureBox.Image = CommonResources.ImageInfo;
    }

    /// <summary>
    /// Stores the input, sets the title from the use case, shows the progress panel and decides
    /// whether the save button appears; a use case not listed in the switch keeps the title from
    /// the resources.
    /// </summary>
    internal void Initialize(WorkerInput workerInput)
    {
      this.myWorkerInput = workerInput;

      // Set window title
      switch (workerInput.UseCase)
      {
        case UseCase.AssignMotor:
          {
            this.Text = Resource.SelectMotorFromCatalog;
            break;
          }

        case UseCase.EstimateMotorParameters:
          {
            this.Text = Resource.EstimateAndDeriveMotorParametersHeadline;
            break;
          }

        case UseCase.InitializeControllerSettings:
          {
            this.Text = Resource.InitializeControllerSettingsHeadline;
            break;
          }

        case UseCase.InitializeSpeedControllerOnly:
          {
            this.Text = Resource.InitializeSpeedControllerSettingsHeadline;
            break;
          }

        case UseCase.InitializeMonitoringSettings:
          {
            this.Text = Resource.InitializeMonitoringSettingsHeadline;
            break;
          }
      }

      // The completed panel stays hidden until one of the RunWorkerCompleted branches swaps the
      // two panels.
      this.panelProgress.Visible = true;
      this.panelCompleted.Visible = false;

      IConfiguration configurationService = SystemManager.GetService<IConfiguration>();
      // The save button appears only when this configuration value is true; false is passed as the
      // fallback.
      bool showDebugButtons = configurationService.GetValue("MotorParameterizationDevelopment", false);
      this.btnSaveToFile.Visible = showDebugButtons;
    }

    /// <summary>
    /// Runs on the UI thread from the success branch of RunWorkerCompleted. It closes the log with
    /// a final paragraph, replaces the box content with the complete RTF and chooses the icon and
    /// headline from the report's result.
    /// </summary>
    void CompleteReport(WorkerReport workerReport)
    {
      this.myWorkerReport = workerReport;

      // Add final paragraph to log
      workerReport.ReportRtfLine(@"\par");

      // Convert logging data to RTF and see that result is shown
      this.richTextBox.Rtf = workerReport.RtfStringBuilderText;

      // Success is split further by ParameterValuesCorrected, while Undefined and any unlisted
      // result value share the question icon and text.
      switch (workerReport.UseCaseResult)
      {
        case UseCaseResult.Success:
          {
            this.pictureBox.Image = CommonResources.ImageInfo;

            if (workerReport.ParameterValuesCorrected)
            {
              this.labelCompleted.Text = Resource.ParameterizationFinishedSuccessfullyWithCorrections;
            }
            else
            {
              this.labelCompleted.Text = Resource.ParameterizationFinishedSuccessfully;
            }

            break;
          }

        case UseCaseResult.WithErrors:
          {
            this.pictureBox.Image = CommonResources.ImageWarning;
            this.labelCompleted.Text = Resource.ParameterizationFinishedWithErrors_SeeMessagesListedBelow;
            break;
          }

        case UseCaseResult.Aborted:
          {
            this.pictureBox.Image = CommonResources.ImageError;
            this.labelCompleted.Text = Resource.ParameterizationAborted_SeeMessagesListedBelow;
            break;
          }

        case UseCaseResult.Undefined:
        default:
          {
            this.pictureBox.Image = CommonResources.ImageQuestion;
            this.labelCompleted.Text = Resource.ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow;
            break;
          }
      }

      // Moves the caret to the end and scrolls there so the last log lines are visible; exceptions
      // from selecting or scrolling are swallowed so the result display still finishes.
      try
      {
        this.richTextBox.Select(this.richTextBox.Text.Length, 0);
        this.richTextBox.ScrollToCaret();
      }
      catch
      {
      }

      this.richTextBox.Refresh();
    }

    /// <summary>
    /// Builds an RTF document from a copy of the stored log, leaving the report itself unchanged.
    /// Two blank paragraphs and an appendix with the device, the motor, the strategy assembly and
    /// the calculation library follow the log. Each appendix part is added only when its source
    /// objects are non-null. The result is put on the clipboard through a temporary RichTextBox.
    /// </summary>
    void btnCopyToClipboard_Click(object sender, System.EventArgs e)
    {
      StringBuilder strBuilder = new StringBuilder(this.myWorkerReport.RtfStringBuilderText);

      strBuilder.AppendLine();
      strBuilder.AppendLine(@"\par \par ");

      // The device name line is always written, even when no device description information
      // follows.
      strBuilder.AppendLine(@"\par " + "Selected device: " + this.myWorkerReport.DeviceDisplayName);

      if (null != this.myWorkerReport.LxdDevice
        && null != this.myWorkerReport.LxdDevice.EnclosingLXD
        && null != this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation)
      {
        string desc = @"\par\tab Device description: "
          + Path.GetFileNameWithoutExtension(this.myWorkerReport.LxdDevice.EnclosingLXD.FileName)
          + " - LXD document version " + this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.DocumentVersion;
        // A non-empty LastModification string is used as is; otherwise the latest entry in the
        // modification list is computed instead.
        if (!string.IsNullOrEmpty(this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification))
        {
          desc += ", last modified " + this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification;
        }
        else
        {
          string lastModified = GetLastModification(this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation);
          if (!string.IsNullOrEmpty(lastModified))
          {
            desc += ", last modified " + lastModified;
          }
        }

        strBuilder.AppendLine(desc);
      }

      // The full motor line, with description file name and document version, needs both Lxd and
      // its DescriptionInformation; without them only the name and C86 value are written on a
      // tabbed line.
      if (null != this.myWorkerReport.MotorDescription)
      {
        if (null != this.myWorkerReport.MotorDescription.Lxd
          && null != this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation)
        {
          string desc = @"\par " + "Selected motor: " + this.myWorkerReport.MotorDescription.MotorName
          + " (C86=" + this.myWorkerReport.MotorDescription.LanrovelMotorIdC86.ToString() + ")"
          + @"\par\tab Motor description: "
          + Path.GetFileNameWithoutExtension(this.myWorkerReport.MotorDescription.DescriptionFileName)
          + " - LXD document version " + this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation.DocumentVersion;
          if (!string.IsNullOrEmpty(this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification))
          {
            desc += ", last modified " + this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification;
          }
          else
          {
            string lastModified = GetLastModification(this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation);
            if (!string.IsNullOrEmpty(lastModified))
            {
              desc += ", last modified " + lastModified;
            }
          }

          strBuilder.AppendLine(desc);
        }
        else
        {
          strBuilder.AppendLine(@"\par " + "Selected motor: " + @"\par\tab " + this.myWorkerReport.MotorDescription.MotorName
            + " (C86=" + this.myWorkerReport.MotorDescription.LanrovelMotorIdC86.ToString() + ")");
        }
      }

      // Location gives the assembly's path, cut to the file name here, and GetName().Version is
      // the assembly version.
      if (this.myWorkerReport.MotorStrategyAssembly != null)
      {
        strBuilder.AppendLine(@"\par Motor strategy assembly: " + @"\par\tab "
          + Path.GetFileName(this.myWorkerReport.MotorStrategyAssembly.Location)
          + " - V" + this.myWorkerReport.MotorStrategyAssembly.GetName().Version);
      }

      // Both the product version and the file version of the library are written, since the two
      // can differ.
      if (this.myWorkerReport.CalculationDllFileVersionInfo != null)
      {
        strBuilder.AppendLine(@"\par Calculation library: " + @"\par\tab "
          + Path.GetFileName(this.myWorkerReport.CalculationDllFileVersionInfo.FileName)
          + " - V" + this.myWorkerReport.CalculationDllFileVersionInfo.ProductVersion
          + " (File version " + this.myWorkerReport.CalculationDllFileVersionInfo.FileVersion + ")");
      }

      // See https://stackoverflow.com/questions/1305293/put-text-in-clipboard-as-rtf-and-text-at-the-same-time for clipboard
      // COPY TO CLIPBOARD
      RichTextBox rtb = new RichTextBox();
      // Loading the RTF into a control and copying its whole selection puts rendered rich text on
      // the clipboard, so pasting yields formatted text rather than raw RTF markup.
      rtb.Rtf = strBuilder.ToString();
      rtb.SelectAll();
      rtb.Copy();
    }

    /// <summary>
    /// Runs on a worker thread, so it must not touch controls. The report is returned through
    /// e.Result. An exception thrown by WorkerLibrary.DoWork is not raised here; BackgroundWorker
    /// passes it to RunWorkerCompleted as e.Error.
    /// </summary>
    void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      BackgroundWorker worker = sender as BackgroundWorker;
      WorkerInput workerInput = e.Argument as WorkerInput;

      WorkerReport workerReport = WorkerLibrary.DoWork(worker, workerInput);

      // Result can be retrieved from sending objects Result property in the RunWorkerCompleted event
      e.Result = workerReport;
    }

    void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // The percentage must lie within the bar's range, 0 to 100 unless changed, because setting
      // Value outside that range throws, and this line is outside the try block.
      this.progressBar.Value = e.ProgressPercentage;

      // When UserState is null or of another type, only the bar moves.
      WorkerReport workerReport = e.UserState as WorkerReport;

      if (workerReport != null)
      {
        try
        {
          this.labelProgress.Text = workerReport.CurrentStepInformation;

          string partialRtf = workerReport.RtfStringBuilderText;

          // Each update replaces the whole box content with the full log so far, not just the new
          // lines. A partial log that fails to parse is swallowed by the catch, so later updates
          // still arrive.
          if (!string.IsNullOrEmpty(partialRtf))
          {
            // RTF needs to be surrounded by a group delimited by {} to be interpreted properly! Since it is not sure that loggingData.EndGroup()
            // has been called, the closing bracket is added here...
            this.richTextBox.Rtf = partialRtf + "\\par }";
            this.richTextBox.Refresh();
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Raised on the UI thread after DoWork returns or throws. On success a result that is not a
    /// WorkerReport skips CompleteReport, so the result panel keeps its designer text and
    /// myWorkerReport stays unset.
    /// </summary>
    void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // This is called on finish
      if (e.Error == null)
      {
        WorkerReport workerReport = e.Result as WorkerReport;
        this.panelProgress.Visible = false;
        if (workerReport != null)
        {
          this.CompleteReport(workerReport);
        }

        this.panelCompleted.Visible = true;
        // The form has no control box, so this button is the only way to close the dialog. It
        // becomes usable on every completion, with or without error.
        this.btnClose.Enabled = true;
        this.btnCopyToClipboard.Enabled = true;
      }
      else
      {
        // Error branch: the exception message becomes the headline with the error icon. No report
        // is stored and the log box keeps the last partial log.
        this.panelProgress.Visible = false;
        this.pictureBox.Image = CommonResources.ImageError;
        this.labelCompleted.Text = e.Error.Message;
        this.panelCompleted.Visible = true;
        this.btnClose.Enabled = true;
      }
    }

    /// <summary>
    /// The worker starts only once the window has loaded, so progress and completion events arrive
    /// while the controls exist; Load fires once per form instance, which keeps RunWorkerAsync from
    /// being called while the worker is busy.
    /// </summary>
    void ReportWithProgressForm_Load(object sender, System.EventArgs e)
    {
      this.backgroundWorker.RunWorkerAsync(this.myWorkerInput);
    }

    /// <summary>
    /// Returns the latest modification time, starting from the fixed date in the code, formatted
    /// with the round-trip "o" pattern in invariant culture. An empty list, or entries all earlier
    /// than the start value, returns the start value itself, so the result is never empty. An entry
    /// that cannot be converted makes Convert.ToDateTime throw.
    /// </summary>
    static string GetLastModification(LXDDescriptionInfo lxdDescriptionInfo)
    {
      DateTime dt = new DateTime(2000, 1, 1, 0, 0, 0);
      foreach (LXDModification modification in lxdDescriptionInfo.Modifications)
      {
        DateTime d = Convert.ToDateTime(modification.DateTime, CultureInfo.InvariantCulture);
        if (d > dt)
        {
          dt = d;
        }
      }

      return dt.ToString("o", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Saves the same report text as the copy button as plain text, and also places it on the
    /// clipboard. It returns silently unless the motor description, its Lxd and its
    /// DescriptionInformation are all present.
    /// </summary>
    void btnSaveToFile_Click(object sender, System.EventArgs e)
    {
      if (null == myWorkerReport.MotorDescription)
      {
        return;
      }

      if (null == this.myWorkerReport.MotorDescription.Lxd)
      {
        return;
      }

      if (null == this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation)
      {
        return;
      }

      // The suggested name is the C86 value padded to four digits: 7 gives "0007.txt", and 12345
      // stays "12345.txt" because PadLeft never truncates.
      string filename = this.myWorkerReport.MotorDescription.LanrovelMotorIdC86.ToString(CultureInfo.InvariantCulture).PadLeft(4, '0') + ".txt";

      SaveFileDialog saveFileDialog = new SaveFileDialog();
      saveFileDialog.DefaultExt = "txt";
      saveFileDialog.FileName = filename;

      // Cancelling the dialog returns before any file is created.
      if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
      {
        return;
      }

      // Opening the writer creates the chosen file or overwrites an existing one.
      StreamWriter writer = new StreamWriter(saveFileDialog.FileName);
      saveFileDialog.Dispose();

      StringBuilder strBuilder = new StringBuilder(this.myWorkerReport.RtfStringBuilderText);

      strBuilder.AppendLine();
      strBuilder.AppendLine(@"\par \par ");

      strBuilder.AppendLine(@"\par " + "Selected device: " + this.myWorkerReport.DeviceDisplayName);

      if (null != this.myWorkerReport.LxdDevice
        && null != this.myWorkerReport.LxdDevice.EnclosingLXD
        && null != this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation)
      {
        string desc = @"\par\tab Device description: "
          + Path.GetFileNameWithoutExtension(this.myWorkerReport.LxdDevice.EnclosingLXD.FileName)
          + " - LXD document version " + this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.DocumentVersion;
        if (!string.IsNullOrEmpty(this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification))
        {
          desc += ", last modified " + this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification;
        }
        else
        {
          string lastModified = GetLastModification(this.myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation);
          if (!string.IsNullOrEmpty(lastModified))
          {
            desc += ", last modified " + lastModified;
          }
        }

        strBuilder.AppendLine(desc);
      }

      if (null != this.myWorkerReport.MotorDescription)
      {
        if (null != this.myWorkerReport.MotorDescription.Lxd
          && null != this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation)
        {
          string desc = @"\par " + "Selected motor: " + this.myWorkerReport.MotorDescription.MotorName
          + " (C86=" + this.myWorkerReport.MotorDescription.LanrovelMotorIdC86.ToString() + ")"
          + @"\par\tab Motor description: "
          + Path.GetFileNameWithoutExtension(this.myWorkerReport.MotorDescription.DescriptionFileName)
          + " - LXD document version " + this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation.DocumentVersion;
          if (!string.IsNullOrEmpty(this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification))
          {
            desc += ", last modified " + this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification;
          }
          else
          {
            string lastModified = GetLastModification(this.myWorkerReport.MotorDescription.Lxd.DescriptionInformation);
            if (!string.IsNullOrEmpty(lastModified))
            {
              desc += ", last modified " + lastModified;
            }
          }

          strBuilder.AppendLine(desc);
        }
        else
        {
          strBuilder.AppendLine(@"\par " + "Selected motor: " + @"\par\tab " + this.myWorkerReport.MotorDescription.MotorName
            + " (C86=" + this.myWorkerReport.MotorDescription.LanrovelMotorIdC86.ToString() + ")");
        }
      }

      if (this.myWorkerReport.MotorStrategyAssembly != null)
      {
        strBuilder.AppendLine(@"\par Motor strategy assembly: " + @"\par\tab "
          + Path.GetFileName(this.myWorkerReport.MotorStrategyAssembly.Location)
          + " - V" + this.myWorkerReport.MotorStrategyAssembly.GetName().Version);
      }

      if (this.myWorkerReport.CalculationDllFileVersionInfo != null)
      {
        strBuilder.AppendLine(@"\par Calculation library: " + @"\par\tab "
          + Path.GetFileName(this.myWorkerReport.CalculationDllFileVersionInfo.FileName)
          + " - V" + this.myWorkerReport.CalculationDllFileVersionInfo.ProductVersion
          + " (File version " + this.myWorkerReport.CalculationDllFileVersionInfo.FileVersion + ")");
      }

      // See https://stackoverflow.com/questions/1305293/put-text-in-clipboard-as-rtf-and-text-at-the-same-time for clipboard
      // COPY TO CLIPBOARD
      RichTextBox rtb = new RichTextBox();
      rtb.Rtf = strBuilder.ToString();
      rtb.SelectAll();
      rtb.Copy();

      // SelectedText is the plain text rendered from the RTF, so the file holds readable text
      // rather than RTF markup.
      writer.Write(rtb.SelectedText);
      writer.Close();
    }
  }

  /// <summary>
  /// Carries everything the worker needs across the thread boundary. The culture values are
  /// captured in the constructor on the thread that creates the input, so the creating thread's
  /// settings travel with it to the worker.
  /// </summary>
  internal class WorkerInput
  {
    internal WorkerInput(
      UseCase useCase,
      IDevice device,
      int offset,
      IIndexParameterManager indexParameterManager,
      IMotorCommissioning motorCommissioningStrategy,
      IMotorDescription recentlySelectedMotor)
    {
      this.UseCase = useCase;
      this.Device = device;
      this.Offset = offset;
      this.IndexParameterManager = indexParameterManager;
      this.MotorCommissioningStrategy = motorCommissioningStrategy;
      this.RecentlySelectedMotor = recentlySelectedMotor;
      this.CurrentCulture = CultureInfo.CurrentCulture;
      this.CurrentUICulture = CultureInfo.CurrentUICulture;
    }

    internal UseCase UseCase { get; }
    internal IDevice Device { get; }
    internal int Offset { get; }
    internal IIndexParameterManager IndexParameterManager { get; }
    internal IMotorCommissioning MotorCommissioningStrategy { get; }
    internal IMotorDescription RecentlySelectedMotor { get; }
    internal CultureInfo CurrentCulture { get; }
    internal CultureInfo CurrentUICulture { get; }
    /// <summary>
    /// Unlike the get-only members set in the constructor, these settable properties and public
    /// fields are filled in after construction by the code that prepares the input.
    /// </summary>
    internal ConnectionState ConnectionState { get; set; }
    internal ThermalSensorSettings ThermalSensorSettings;
    internal IEncoderDescription EncoderDescription { get; set; }
    internal Gearbox Gearbox { get; set; }
    internal bool IgnoreLoadMomentOfInertiaForSpeedController;
    internal MonitoringUserInput MonitoringUserInput;
    internal Lanrovel.Engineering.Encoder.Contracts.Strategies.IEncoderCommissioning EncoderCommissioningStrategy;
  }
}
