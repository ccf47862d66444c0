/*
 * Runs a motor parameterization job in the background and shows its progress and outcome in a
 * dialog. Initialize stores a WorkerInput and sets the title and panels. Load then starts a
 * BackgroundWorker whose DoWork hands that input to WorkerLibrary.DoWork on a pool thread.
 * ProgressChanged mirrors each WorkerReport's step text and accumulated RTF into the UI, and
 * RunWorkerCompleted switches to the completion panel with an icon and verdict. The final report
 * is kept in myWorkerReport, which the copy and save buttons extend with device, motor, strategy
 * assembly and calculation library details before exporting it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lanrovel.AddIn.I700MotorCommissioning.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;

namespace Lanrovel.AddIn.I700MotorCommissioning.Motor
{
  public partial class ReportWithProgressForm : Form
  {
    #region components
    /// <summary>
    /// Set by Initialize and read once by the Load handler, which passes it to the worker as its
    /// argument.
    /// </summary>
    WorkerInput myWorkerInput;
    /// <summary>
    /// Null until CompleteReport runs; both export buttons dereference it without checking, so they
    /// depend on a completed run having stored a report.
    /// </summary>
    WorkerReport myWorkerReport;
    #endregion


    #region constructor

    /// <summary>
    /// Report with progress form.
    /// </summary>
    public ReportWithProgressForm()
    {
      InitializeComponent();
      FormLayout.InitializeCommonDialog(this, false);
      // Starts with the info icon; CompleteReport or the error branch of RunWorkerCompleted
      // replaces it once the run ends.
      pictureBox.Image = CommonResources.ImageInfo;
    }
    #endregion

    #region initialize

    /// <summary>
    /// Initialize form
    /// </summary>
    /// <param name="workerInput"></param>
    internal void Initialize(WorkerInput workerInput)
    {
      // Must be called before the form is shown, because the Load handler starts the worker with
      // this field as its argument.
      myWorkerInput = workerInput;

      // There is no default branch, so any other use case keeps the caption that the designer
      // resources apply.
      switch (workerInput.UseCase)
      {
        case UseCase.AssignMotor:
          this.Text = Resources.SelectMotorFromCatalog;
          break;

        case UseCase.EstimateMotorParameters:
          this.Text = Resources.EstimateAndDeriveMotorParametersHeadline;
          break;

        case UseCase.InitializeControllerSettings:
          this.Text = Resources.InitializeControllerSettingsHeadline;
          break;

        case UseCase.InitializeSpeedControllerOnly:
          this.Text = Resources.InitializeSpeedControllerSettingsHeadline;
          break;

        case UseCase.InitializeMonitoringSettings:
          this.Text = Resources.InitializeMonitoringSettingsHeadline;
          break;
      }

      // Only the progress panel shows while the worker runs; RunWorkerCompleted swaps the two
      // panels.
      panelProgress.Visible = true;
      panelCompleted.Visible = false;

      var configurationService = SystemManager.GetService<IConfiguration>();
      // The save button appears only when this configuration flag is present and true; it defaults
      // to false, which hides the button.
      var saveToFile = configurationService.GetValue("MotorParameterizationDevelopment", false);
      btnSaveToFile.Visible = saveToFile;
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Complete report.
    /// </summary>
    /// <param name="workerReport">Worker Report.</param>
    private void CompleteReport(WorkerReport workerReport)
    {
      // remember
      myWorkerReport = workerReport;

      // Appends the paragraph break to the report itself, so the texts later built by the copy and
      // save handlers also contain it.
      workerReport.ReportRtfLine(@"\par");

      // Replaces the partial text shown during progress with the report's full RTF.
      richTextBox.Rtf = workerReport.RtfStringBuilderText;

      switch (workerReport.UseCaseResult)
      {
        case UseCaseResult.Success:
          pictureBox.Image = CommonResources.ImageInfo;
          // A successful run has two wordings, depending on whether the worker had to correct
          // parameter values.
          if (workerReport.ParameterValuesCorrected)
          {
            labelCompleted.Text = Resources.ParameterizationFinishedSuccessfullyWithCorrections;
          }
          else
          {
            labelCompleted.Text = Resources.ParameterizationFinishedSuccessfully;
          }
          break;

        case UseCaseResult.WithErrors:
          pictureBox.Image = CommonResources.ImageWarning;
          labelCompleted.Text = Resources.ParameterizationFinishedWithErrors_SeeMessagesListedBelow;
          break;

        case UseCaseResult.Aborted:
          pictureBox.Image = CommonResources.ImageError;
          labelCompleted.Text = Resources.ParameterizationAborted_SeeMessagesListedBelow;
          break;

        // Reached for any result other than the three handled above, and shown with the question
        // icon.
        default:
          pictureBox.Image = CommonResources.ImageQuestion;
          labelCompleted.Text = Resources.ParameterizationFinishedWithUndefinedResult_SeeMessagesListedBelow;
          break;
      }

      try
      {
        // Placing a zero-length selection at the end of the text and scrolling to it brings the
        // last lines of the report into view. Any failure is ignored because scrolling is
        // cosmetic.
        richTextBox.Select(richTextBox.Text.Length, 0);
        richTextBox.ScrollToCaret();
      }
      catch
      {
        // Do nothing.
      }

      richTextBox.Refresh();
    }

    /// <summary>
    /// Copy to clipboard button clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnCopyToClipboard_Click(object sender, EventArgs e)
    {
      // Starts from the report's RTF and appends a summary block of device, motor, strategy
      // assembly and calculation library details, each opened with \par so it begins a new
      // paragraph.
      var stringBuilder = new System.Text.StringBuilder(myWorkerReport.RtfStringBuilderText);
      stringBuilder.AppendLine();
      stringBuilder.AppendLine(@"\par \par ");

      // device information
      stringBuilder.AppendLine(@"\par Selected device: " + myWorkerReport.DeviceDisplayName);
      // Device description details are added only when the whole chain down to
      // DescriptionInformation exists; otherwise only the display name line appears.
      if (myWorkerReport.LxdDevice != null &&
            myWorkerReport.LxdDevice.EnclosingLXD != null &&
            myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation != null)
      {
        var lxdInformation = @"\par\tab Device description: " + Path.GetFileNameWithoutExtension(myWorkerReport.LxdDevice.EnclosingLXD.FileName);
        lxdInformation = lxdInformation + " - LXD document version " + myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.DocumentVersion;
        if (!string.IsNullOrEmpty(myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification))
        {
          lxdInformation = lxdInformation + ", last modified " + myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification;
        }
        else
        {
          // Used when the description has no LastModification text; the latest entry in its
          // modification list supplies the date instead.
          string lastModification = GetLastModification(myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation);
          if (!string.IsNullOrEmpty(lastModification))
            lxdInformation = lxdInformation + ", last modified " + lastModification;
        }

        stringBuilder.AppendLine(lxdInformation);
      }

      // motor information
      if (myWorkerReport.MotorDescription != null)
      {
        // With LXD information, the motor name and C86 id share the first line and the description
        // file follows on a tabbed line. Without it, the name and id go on a tabbed line of their
        // own.
        if (myWorkerReport.MotorDescription.Lxd != null &&
              myWorkerReport.MotorDescription.Lxd.DescriptionInformation != null)
        {
          var lxdInformation = @"\par Selected motor: " + myWorkerReport.MotorDescription.MotorName + " (C86=" + myWorkerReport.MotorDescription.LanrovelMotorIdC86 + ")";
          lxdInformation = lxdInformation + @"\par\tab Motor description: " + Path.GetFileNameWithoutExtension(myWorkerReport.MotorDescription.DescriptionFileName);
          lxdInformation = lxdInformation + " - LXD document version " + myWorkerReport.MotorDescription.Lxd.DescriptionInformation.DocumentVersion;
          if (!string.IsNullOrEmpty(myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification))
          {
            lxdInformation = lxdInformation + ", last modified " + myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification;
          }
          else
          {
            string lastModification2 = GetLastModification(myWorkerReport.MotorDescription.Lxd.DescriptionInformation);
            if (!string.IsNullOrEmpty(lastModification2))
              lxdInformation = lxdInformation + ", last modified " + lastModification2;
          }

          stringBuilder.AppendLine(lxdInformation);
        }
        else
        {
          stringBuilder.AppendLine(@"\par Selected motor: " + @"\par\tab " + myWorkerReport.MotorDescription.MotorName + " (C86=" + myWorkerReport.MotorDescription.LanrovelMotorIdC86 + ")");
        }
      }

      // strategy assembly information
      if (null != myWorkerReport.MotorStrategyAssembly)
      {
        stringBuilder.AppendLine(@"\par Motor strategy assembly: " + @"\par\tab " + Path.GetFileName(myWorkerReport.MotorStrategyAssembly.Location) + " - V" + myWorkerReport.MotorStrategyAssembly.GetName().Version);
      }

      // calculation dll information
      if (myWorkerReport.CalculationDllFileVersionInfo != null)
      {
        // Reports both the product version and the file version of the calculation library,
        // because the two can differ.
        stringBuilder.AppendLine(@"\par Calculation library: " + @"\par\tab " + Path.GetFileName(myWorkerReport.CalculationDllFileVersionInfo.FileName) + " - V" + myWorkerReport.CalculationDllFileVersionInfo.ProductVersion + " (File version " + myWorkerReport.CalculationDllFileVersionInfo.FileVersion + ")");
      }

      // A hidden helper RichTextBox parses the assembled RTF, and Copy places its whole selection
      // on the clipboard in RTF and plain text formats.
      var richTextBoxHelper = new RichTextBox();
      richTextBoxHelper.Rtf = stringBuilder.ToString();
      richTextBoxHelper.SelectAll();
      richTextBoxHelper.Copy();
    }
    #endregion

    #region backgroundWorker

    /// <summary>
    /// Background worker DoWork event.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event Arguments.</param>
    private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      // Runs on a pool thread, so it must not touch controls. The input arrives through e.Argument
      // from RunWorkerAsync.
      WorkerInput workerInput = e.Argument as WorkerInput;
      // The worker is passed along so that WorkerLibrary can report progress through it.
      var workerReport = WorkerLibrary.DoWork(sender as BackgroundWorker, workerInput);
      // Hands the report to RunWorkerCompleted; an exception thrown here appears there as e.Error
      // instead.
      e.Result = workerReport;
    }

    /// <summary>
    /// Background worker ProgressChanged event.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event Arguments.</param>
    private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
      // Runs on the UI thread. This assignment is outside the try, so the reported percentage must
      // lie within the progress bar's range.
      progressBar.Value = e.ProgressPercentage;

      // Progress calls without a WorkerReport as user state only move the bar.
      var workerReport = e.UserState as WorkerReport;
      if (workerReport != null)
      {
        try
        {
          // Display current step information.
          labelProgress.Text = workerReport.CurrentStepInformation;

          // Last message.
          string message = workerReport.RtfStringBuilderText;
          // An empty text is skipped, so the box keeps its previous content.
          if (!string.IsNullOrEmpty(message))
          {
            // The builder text is not changed; a paragraph break and a closing brace are added
            // only to the copy that is assigned. Assigning text that is not valid RTF throws, and
            // the catch then skips just this refresh.
            richTextBox.Rtf = message + @"\par }";
            richTextBox.Refresh();
          }
        }
        catch
        {
          // Do nothing.
        }
      }
    }

    /// <summary>
    /// Background worker RunWorkerCompleted event.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e">Event Arguments.</param>
    private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // If DoWork threw, the completion panel shows the error message and only Close is enabled.
      if (e.Error == null)
      {
        // If the result is not a WorkerReport, the completion panel still shows, but with its
        // initial icon and label text.
        var workerReport = e.Result as WorkerReport;

        panelProgress.Visible = false;

        if (workerReport != null)
          CompleteReport(workerReport);

        panelCompleted.Visible = true;

        // Close becomes available only after the run has finished, because the form has no control
        // box.
        btnClose.Enabled = true;
        btnCopyToClipboard.Enabled = true;
      }
      else
      {
        // The exception's message replaces the verdict text, and the report text from the last
        // progress update stays in the box.
        panelProgress.Visible = false;
        pictureBox.Image = CommonResources.ImageError;
        labelCompleted.Text = e.Error.Message;
        panelCompleted.Visible = true;
        btnClose.Enabled = true;
      }
    }
    #endregion

    #region Form Event Handling

    /// <summary>
    /// Form Load event.
    /// </summary>
    /// <param name="sender">Sender object.</param>
    /// <param name="e"></param>
    private void ReportWithProgressForm_Load(object sender, EventArgs e)
    {
      // Starting the worker from Load means the work begins only once the form is actually shown.
      backgroundWorker.RunWorkerAsync(myWorkerInput);
    }

    /// <summary>
    /// Get last modification of LXD description. 
    /// </summary>
    /// <param name="lxdDescriptionInfo"></param>
    private static string GetLastModification(LXDDescriptionInfo lxdDescriptionInfo)
    {
      // This fixed date is the floor. If the list is empty or every entry is earlier, the floor
      // itself is returned, so the result is never empty.
      DateTime maxLastModification = new DateTime(2000, 1, 1, 0, 0, 0);

      foreach (LXDModification modification in lxdDescriptionInfo.Modifications)
      {
        // Each entry's text is parsed with the invariant culture; text that cannot be parsed
        // throws FormatException out of the export handler.
        DateTime dateTime = Convert.ToDateTime(modification.DateTime, System.Globalization.CultureInfo.InvariantCulture);
        if (dateTime > maxLastModification)
          maxLastModification = dateTime;
      }

      // Round-trip "o" format. A parsed value with no time zone information is written without an
      // offset, such as "yyyy-MM-ddTHH:mm:ss.fffffff".
      return maxLastModification.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Save To File button clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btnSaveToFile_Click(object sender, EventArgs e)
    {
      // These guards make the export silent unless a motor with LXD description information was
      // selected.
      if (myWorkerReport.MotorDescription == null)
        return;

      if (myWorkerReport.MotorDescription.Lxd == null)
        return;

      if (myWorkerReport.MotorDescription.Lxd.DescriptionInformation == null)
        return;

      // Builds the suggested file name from the C86 id padded to four digits: 42 gives "0042.txt".
      // Longer ids are not cut, so 12345 gives "12345.txt".
      var defaultFileName = myWorkerReport.MotorDescription.LanrovelMotorIdC86.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(4, '0') + ".txt";

      var saveFileDialog = new SaveFileDialog();

      saveFileDialog.DefaultExt = "txt";
      saveFileDialog.FileName = defaultFileName;

      var result = saveFileDialog.ShowDialog(this);
      // Cancelling the dialog returns before any file is created.
      if (result != DialogResult.OK)
        return;

      // The file is created or overwritten as soon as the dialog is accepted, before any content
      // is built.
      var streamWriter = new StreamWriter(saveFileDialog.FileName);
      saveFileDialog.Dispose();

      // The content is built the same way as in the copy handler, so a change to either summary
      // block should be made in both.
      var stringBuilder = new System.Text.StringBuilder(myWorkerReport.RtfStringBuilderText);
      stringBuilder.AppendLine();
      stringBuilder.AppendLine(@"\par \par ");

      // device information
      stringBuilder.AppendLine(@"\par Selected device: " + myWorkerReport.DeviceDisplayName);

      if (myWorkerReport.LxdDevice != null &&
            myWorkerReport.LxdDevice.EnclosingLXD != null &&
            myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation != null)
      {
        var lxdInformation = @"\par\tab Device description: " + Path.GetFileNameWithoutExtension(myWorkerReport.LxdDevice.EnclosingLXD.FileName);
        lxdInformation = lxdInformation + " - LXD document version " + myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.DocumentVersion;
        if (!string.IsNullOrEmpty(myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification))
        {
          lxdInformation = lxdInformation + ", last modified " + myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation.LastModification;
        }
        else
        {
          string lastModification = GetLastModification(myWorkerReport.LxdDevice.EnclosingLXD.DescriptionInformation);
          if (!string.IsNullOrEmpty(lastModification))
            lxdInformation = lxdInformation + ", last modified " + lastModification;
        }

        stringBuilder.AppendLine(lxdInformation);
      }

      // motor information
      if (myWorkerReport.MotorDescription != null)
      {
        if (myWorkerReport.MotorDescription.Lxd != null &&
            myWorkerReport.MotorDescription.Lxd.DescriptionInformation != null)
        {
          var lxdInformation = @"\par Selected motor: " + myWorkerReport.MotorDescription.MotorName + " (C86=" + myWorkerReport.MotorDescription.LanrovelMotorIdC86 + ")";
          lxdInformation = lxdInformation + @"\par\tab Motor description: " + Path.GetFileNameWithoutExtension(myWorkerReport.MotorDescription.DescriptionFileName);
          lxdInformation = lxdInformation + " - LXD document version " + myWorkerReport.MotorDescription.Lxd.DescriptionInformation.DocumentVersion;
          if (!string.IsNullOrEmpty(myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification))
          {
            lxdInformation = lxdInformation + ", last modified " + myWorkerReport.MotorDescription.Lxd.DescriptionInformation.LastModification;
          }
          else
          {
            string lastModification2 = GetLastModification(myWorkerReport.MotorDescription.Lxd.DescriptionInformation);
            if (!string.IsNullOrEmpty(lastModification2))
              lxdInformation = lxdInformation + ", last modified " + lastModification2;
          }

          stringBuilder.AppendLine(lxdInformation);
        }
        else
        {
          stringBuilder.AppendLine(@"\par Selected motor: " + @"\par\tab " + myWorkerReport.MotorDescription.MotorName + " (C86=" + myWorkerReport.MotorDescription.LanrovelMotorIdC86 + ")");
        }
      }

      // strategy assembly information
      if (null != myWorkerReport.MotorStrategyAssembly)
      {
        stringBuilder.AppendLine(@"\par Motor strategy assembly: " + @"\par\tab " + Path.GetFileName(myWorkerReport.MotorStrategyAssembly.Location) + " - V" + myWorkerReport.MotorStrategyAssembly.GetName().Version);
      }

      // calculation dll information
      if (myWorkerReport.CalculationDllFileVersionInfo != null)
      {
        stringBuilder.AppendLine(@"\par Calculation library: " + @"\par\tab " + Path.GetFileName(myWorkerReport.CalculationDllFileVersionInfo.FileName) + " - V" + myWorkerReport.CalculationDllFileVersionInfo.ProductVersion + " (File version " + myWorkerReport.CalculationDllFileVersionInfo.FileVersion + ")");
      }

      var richTextBoxHelper = new RichTextBox();
      richTextBoxHelper.Rtf = stringBuilder.ToString();
      richTextBoxHelper.SelectAll();
      // Copy also replaces the clipboard contents with this same report, just as the copy button
      // does.
      richTextBoxHelper.Copy();

      // SelectedText holds the parsed text without RTF control words, so the file contains plain
      // text.
      streamWriter.Write(richTextBoxHelper.SelectedText);
      streamWriter.Close();
    }
    #endregion
  }
}
