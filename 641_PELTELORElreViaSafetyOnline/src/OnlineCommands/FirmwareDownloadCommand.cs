using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.IO;
using System.Xml;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Compression.Zip;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyOnline.Commands;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineCommands
{
  #region FirmwareDownloadCommand ******************************************************
  /// <summary>
  /// This command sets the firmware (FW) to the device. First, user selects an FW file
  /// on the local harddrive. Second, the FW file contents are transfered via files services
  /// to the device.
  /// </summary>
  [TypeGuid("{97929D92-549C-445c-8AE8-13BFEA4D3158}")]
  public class FirmwareDownloadCommand : AbstractSafetyOnlineCommand, IStandardCommand, IHasAssociatedOnlineHelpTopic
  {
    #region constants **************************************************************
    private const string EXT_SAFETYFIRMWARE     = "safety.firmware";
    /// <summary>
    /// The extension is matched case-insensitively when it is stripped for display; the dialog uses
    /// the form without the dot as its default extension.
    /// </summary>
    private const string DOT_SAFETYFIRMWARE     = "." + EXT_SAFETYFIRMWARE;
    private const string FWENTRY_INFOFILE_NAME  = "Information.xml";
    private const string TAG_ROOT_FWINFO        = "SafetyFirmwareDescription";
    private const string TAG_DESC_FIRMWARE      = "firmware";
    private const string TAG_RUNS_EXEVERSION    = "iecexetype";
    private const string TAG_FOR_PLATFORM       = "platform";
    #endregion constants ***********************************************************

    /// <summary>firmware download batch cmd</summary>
    private static readonly string[] BATCH_COMMAND = { "safety", "downloadFirmware" };
    
    #region constructors **********************************************************
    public FirmwareDownloadCommand()
    {
    }
    #endregion constructors *******************************************************

    #region IStandardCommand members ************************************************

    /// <summary>
    /// Sequence of identifiers forming batch command within batch system.
    /// </summary>
    public string[] BatchCommand
    {
      get { return BATCH_COMMAND; }
    }

    /// <summary>
    /// The text to be displayed to the user as tool tip.
    /// </summary>
    public string ToolTipText
    {
      get { return Description; }
    }

    /// <summary>
    /// The text to be displayed in the menu entry for this command.
    /// </summary>
    public string Description
    {
      get { return Strings.CmdDescFirmwareDownload; }
    }

    /// <summary>
    /// The (usually language dependent) name of the command.
    /// </summary>
    public string Name
    {
      get { return Strings.CmdNameFirmwareDownload; }
    }

    #endregion IStandardCommand members *********************************************

    /// <summary>
    /// Is this command available?
    /// </summary>
    public virtual bool Enabled
    {
      get
      {
        // Execute this command only, if the device is in the front window
        return CommHelper.IsSafetyOnlineDeviceInFrontEditor;
      }
    }

    #region AbstractCommand : Batch commands **************************************

    /// <summary>
    /// Opens a Open-Dialog to determin a ZIP FW file.
    /// </summary>
    public override string[] CreateBatchArguments()
    {
      OpenFileDialog fileDialog = new OpenFileDialog();
      fileDialog.SupportMultiDottedExtensions = true;
      fileDialog.DefaultExt = EXT_SAFETYFIRMWARE;
      fileDialog.Filter = Strings.SaveFilter;
      fileDialog.Title = Strings.OpenFWFileToDL;
      fileDialog.FileName = "";

      // Returning null on cancel leaves the batch without arguments, so no download is started.
      return (fileDialog.ShowDialog(PELTELOR.ElreVia.SafetyOnline.SK1.SosHelper.FrameForm) == System.Windows.Forms.DialogResult.OK) ?
        new string[] { fileDialog.FileName } : null;
    }

    /// <summary>
    /// THE download function.
    /// ExecuteBatch gets ONE file name, given by CreateBatchArguments
    /// </summary>
    /// <param name="arguments">Array with a string containing the FW file name</param>
    public void ExecuteBatch(string[] arguments)
    {
      if (arguments == null)
        throw new ArgumentNullException("arguments");
      // Exactly one argument, the archive path, is accepted; both too many and too few are
      // rejected before any device access.
      if (arguments.Length > 1)
        throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
      else if (arguments.Length < 1)
        throw new BatchTooFewArgumentsException(BATCH_COMMAND, arguments.Length, 0);

      // get device
      SafetyOnlineDevice sonldev = CommHelper.OptDeviceInFrontEditor();
      Debug.Assert(sonldev != null);

      string stQFwFilename = arguments[0];

      // delete extension '.safety.firmware' and quote file name for english displaying
      string stdevName = System.IO.Path.GetFileName((stQFwFilename.EndsWith(DOT_SAFETYFIRMWARE, StringComparison.InvariantCultureIgnoreCase)) ?
        stQFwFilename.Substring(0, stQFwFilename.Length - DOT_SAFETYFIRMWARE.Length) :
        stQFwFilename);
      // The quoted name is only used for display; the archive itself is opened by the full path.
      stdevName = '\'' + stdevName + '\'';

      // open the given file
      ZipFile zipFile = new ZipFile(stQFwFilename);
      if (zipFile == null)
        throw new InvalidDataException(ResourcesSK1.FeedbackCorruptFirmware);

      // The zip file is closed in the finally block, so every entry stream opened below is
      // released even when validation or transfer throws.
      try
      {
        // now check the content of the FW file
        if (!CheckZipFileContent(sonldev, stdevName, zipFile))
          return; // user has canceled the operation

        // read all files from the ZIP FW file to a temporary memory
        Dictionary<string, ChunkedMemoryStream> dFwFiles = new Dictionary<string, ChunkedMemoryStream>();
        foreach (ZipEntry ze in zipFile)
        {
          // The description file is used only for the compatibility check and is never sent to the
          // device.
          if (ze.Name != FWENTRY_INFOFILE_NAME)
          {
            // Each entry is fully copied into memory before the connection is opened, so a broken
            // archive fails before the device is touched.
            byte[] buffer = new byte[65536];

            // create source and destination stream
            Stream zIn = zipFile.GetInputStream(ze);
            ChunkedMemoryStream toMMs = new ChunkedMemoryStream();

            // copy
            for (int len; (len = zIn.Read(buffer, 0, 65536)) > 0; )
              toMMs.Write(buffer, 0, len);

            // reset stream position and add
            toMMs.Position = 0;
            // Entry names become the file names on the device; a duplicate name makes Add throw
            // and stops the download.
            dFwFiles.Add(ze.Name, toMMs);
          }
        }
        // An archive holding only the description file counts as corrupt.
        if (dFwFiles.Count == 0)
          throw new InvalidDataException(ResourcesSK1.FeedbackCorruptFirmware);

        // now do the download on the PLC
        FirmwareDownload(sonldev, dFwFiles);
      }
      finally
      {
        // now finally release the zip file object. This closes also each zipped inputstream
        zipFile.Close();
      }
    }

    /// <summary>
    /// Returns true only when the description file is present, non-empty and names the connected
    /// target, and the user answers Yes; every other path returns false.
    /// </summary>
    private bool CheckZipFileContent(SafetyOnlineDevice sonldev, string stQFwFilename, ZipFile zipFile)
    {
      Stream sFile = null;
      PromptResult pr = PromptResult.No;
      try
      {
        ZipEntry zEntryFwInfo = zipFile.GetEntry(FWENTRY_INFOFILE_NAME);
        if (zEntryFwInfo == null)
        {
          // corrupt fw file
          SosMessageService.ShowMessage(sonldev.GetNodeName(false), ResourcesSK1.FeedbackCorruptFirmware, "OnlineCommands_CorruptFirmware",
            Severity.Error, PromptChoice.OK, true);
          return false;
        }

        if (zEntryFwInfo.Size == 0)
        {
          // corrupt fw file
          SosMessageService.ShowMessage(sonldev.GetNodeName(false), ResourcesSK1.FeedbackCorruptFirmware, "OnlineCommands_CorruptFirmware",
            Severity.Error, PromptChoice.OK, true);
          return false;
        }

        sFile = zipFile.GetInputStream(zEntryFwInfo);
        if (sFile == null)
        {
          // corrupt fw file
          SosMessageService.ShowMessage(sonldev.GetNodeName(false), ResourcesSK1.FeedbackCorruptFirmware, "OnlineCommands_CorruptFirmware",
            Severity.Error, PromptChoice.OK, true);
          return false;
        }

        XmlDocument xDoc = new XmlDocument();
        xDoc.Load(sFile);
        XmlElement xnColChildren = xDoc[TAG_ROOT_FWINFO];

        // Starts as "?" so the prompt still shows a placeholder when the description has no
        // firmware element.
        string stFwName = "?";
        IAppInfo bainfo = sonldev.GetBAInfo();

        string stTargetId = GetTargetId(sonldev);

        bool bIsTargetMatch = false;
        bool bBootappIsCompatible = false;
        foreach (XmlElement xe in xnColChildren)
        {
          string stData = xe.InnerText.Trim();
          // Repeated until no "\n\t" remains, so indentation of any depth in multi-line values is
          // collapsed to bare newlines.
          while (stData.Contains("\n\t"))
            stData = stData.Replace("\n\t", "\n");

          switch (xe.Name)
          {
            case TAG_DESC_FIRMWARE:
              stFwName = stData;
              break;
            case TAG_RUNS_EXEVERSION:
              // no boot app information or matching exe types
              if (bainfo == null || stData == bainfo.ValueExecVersion)
                bBootappIsCompatible = true;
              // tolerate missing boot app in device when updating firmware
              else if (bainfo.ValueAppName == string.Empty && bainfo.ValueDownloadDate == string.Empty)
                bBootappIsCompatible = true;
              break;
            case TAG_FOR_PLATFORM:
              // Must equal the device identification id exactly; an empty target id from
              // GetTargetId matches only an empty platform element.
              if (stData == stTargetId)
                bIsTargetMatch = true;
              break;
          }
        }

        if (stFwName == null)
        {
          // corrupt fw file
          SosMessageService.ShowMessage(sonldev.GetNodeName(false), ResourcesSK1.FeedbackCorruptFirmware, "OnlineCommands_CorruptFirmware",
            Severity.Error, PromptChoice.OK, true);
          return false;
        }
        else if (!bIsTargetMatch)
        {
          // A platform mismatch is final and is not offered to the user as a choice.
          SosMessageService.ShowMessage(sonldev.GetNodeName(false), ResourcesSK1.FeedbackIncompatibleFirmware, "OnlineCommands_CorruptFirmware",
            Severity.Error, PromptChoice.OK, true);
          return false;
        }
        else
        {
          string stMessageIfBootappIdFaulty = string.Empty;
          // An incompatible boot app only changes the prompt text; the user can still choose to
          // continue.
          if (bBootappIsCompatible)
            stMessageIfBootappIdFaulty = string.Format(ResourcesSK1.PromptDownloadFirmware, stFwName);
          else
            stMessageIfBootappIdFaulty = string.Format(ResourcesSK1.PromptDownloadFirmwareIncompBootApp, stFwName);

          // show download firmware message with target specific, version and compatibility
          pr = SosMessageService.ShowMessage(sonldev.GetNodeName(false), stMessageIfBootappIdFaulty, "OnlineCommands_FW_IncompatibleBootApp",
            Severity.Information, PromptChoice.YesNo, false);
        }
      }
      finally
      {
        if (sFile != null)
          sFile.Close();
      }

      // pr stays No on every early exit, so only an explicit Yes lets the download go ahead.
      return (pr == PromptResult.Yes);
    }

    /// <summary>
    /// Returns an empty string when the project object is not a device or has no identification.
    /// </summary>
    private string GetTargetId(SafetyOnlineDevice sonldev)
    {
      int iProj = CommHelper.GetPrimaryProjectHandle();
      IDeviceObject idevObj = null;
      IMetaObjectStub imoDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(iProj, sonldev.DeviceObjectGuid);
      if (typeof(IDeviceObject).IsAssignableFrom(imoDevice.ObjectType))
        idevObj = APEnvironment.ObjectMgr.GetObjectToRead(iProj, sonldev.DeviceObjectGuid).Object as IDeviceObject;

      if (idevObj != null)
      {
        IDeviceIdentification ideID = idevObj.DeviceIdentification;
        if (ideID != null)
          return ideID.Id;
      }

      return string.Empty;
    }

    /// <summary>
    /// THIS command actually writes the firmware to the PLC.
    /// 
    /// This function calls his helper 'FirmwareFileDownload', which
    /// writes the files, which should be stored within the FW file,
    /// on the device.
    /// </summary>
    /// <param name="sonldev"></param>
    /// <param name="dFwFiles"></param>
    private void FirmwareDownload(SafetyOnlineDevice sonldev, Dictionary<string, ChunkedMemoryStream> dFwFiles)
    {
      if (sonldev == null)
        return;
      // Without stored credentials the user is asked for them; a failure or cancel there ends the
      // command silently.
      if (sonldev.GetAuthentication() == null)
      {
        try
        {
          sonldev.GetUserAuthentication();
        }
        catch
        {
          return;
        }
      }

      // A fresh object serves as the owner key, so only this call's share of the connection is
      // released in the finally block.
      object objDownloadOwner = new object();
      sonldev.SharedConnect(objDownloadOwner);
      if (!sonldev.IsConnected)
        return;

      // Stays true unless activation succeeds, so an abort before or during the transfer is
      // reported as a failure.
      bool error = true;

      // The running application is stopped and logged out before any firmware file is written.
      sonldev.ApplicationExitAndLogout();

      IProgressCallback2 cb2 = new PELTELOR.ElreVia.SafetyOnline.OnlineDevice.ProgressCallback2Proxy(APEnvironment.Engine.StartLengthyOperation());
      cb2.Abortable = true;

      try
      {
        // first download each file
        foreach (KeyValuePair<string, ChunkedMemoryStream> elem in dFwFiles)
        {
          // After an abort the remaining files are skipped, but the loop still runs over them.
          if (cb2.Aborting == false)
          {
            cb2.NextTask(Strings.UpdateFirmware, (int)elem.Value.Length, ResourcesSK1.ProgressItemBytes);
            FirmwareFileDownload(sonldev, elem.Value, elem.Key, ref cb2);
          }
        }

        // download of files has finished, make the firmware be executed
        if (cb2.Aborting == false)
          error = !FirmwareCheckAndActivate(sonldev);
      }
      catch (Exception ex)
      {
        Debug.WriteLine(ex.Message + " " + ex.StackTrace);
        // Protocol and communication errors become the failure message; any other exception is
        // rethrown after the finally block has shown feedback and disconnected.
        if ((ex is OnlineManagerException) || (ex is SrtsOnlineException))
        {
          // normal exceptions caused by the communication or protocol
          error = true;
        }
        else
        {
          // another unexpected exception: no handling here, pass it to the top
          throw ;
        }
      }
      finally
      {
        // finish progressbar within status bar
        cb2.Finish();

        UserFeedback(sonldev, error);

        if (sonldev != null)
          sonldev.SharedDisconnect(objDownloadOwner);
      }
    }

    /// <summary>
    /// Just the download of the directory or file. Each one is downloaded
    /// independend from each other.
    /// </summary>
    /// <param name="sonldev">A safety online device object.</param>
    /// <param name="sFile">The UNcompressed file contents.</param>
    /// <param name="stDevFileName">The file name on the device.</param>
    /// <param name="cb2">we need the IProgressCallback2 in order to be able to set file size information</param>
    private void FirmwareFileDownload(SafetyOnlineDevice sonldev, Stream sFile, string stDevFileName, ref IProgressCallback2 cb2)
    {
      IFileDownload2 fileDownload = sonldev.CreateFileDownload(sFile, stDevFileName) as IFileDownload2;

      IAsyncResult result = null;

      DownloadProgress progress = DownloadProgress.Preparation;
      try
      {
        // Progress is polled in this loop; Application.DoEvents keeps the UI and the abort button
        // responsive while the transfer runs.
        result = fileDownload.BeginDownload(true, null, progress);

        while (!result.IsCompleted)
        {
          long position, length;
          fileDownload.GetProgress(result, out progress, out position, out length);

          switch (progress)
          {
            case DownloadProgress.Preparation: break;
            case DownloadProgress.Transferring: cb2.TaskProgressAbsolute(Strings.Downloading + " " + stDevFileName, (int)position); break;
            // In the finishing phase the bar is set to the full length.
            case DownloadProgress.Finishing: cb2.TaskProgressAbsolute(Strings.Finishing + " " + stDevFileName, (int)length); break;
          }

          // Cancel is requested on each pass while aborting; the loop still waits until the
          // transfer reports completion.
          if (cb2.Aborting == true)
          {
            if (result != null)
              fileDownload.CancelDownload(result);
          }

          Application.DoEvents();
        }
      }
      catch (Exception ex)
      {
        Debug.WriteLine(ex.Message + " " + ex.StackTrace);
        throw (ex);
      }
      finally
      {
        // EndDownload runs on every path, which also lets transfer errors surface.
        if (result != null) fileDownload.EndDownload(result);
        result = null;
      }
    }

    /// <summary>
    /// Check the firmware status and activate it aftewards:
    /// 1. check if firmware was valid: version, correct compilation, etc
    /// 2. reset boot app, according fw status (direct boot app activation possible or not)
    /// </summary>
    /// <returns>Success (boot app active)</returns>
    private bool FirmwareCheckAndActivate(SafetyOnlineDevice sonldev)
    {
      // Custom service asking the device to check and activate the downloaded firmware.
      ICustomServiceWriter icw = sonldev.CreateCustomService(160L, 259, 23284);
      IServiceReader isr = sonldev.ExecuteService(icw);

      byte[] reply = isr.GetContent();

      ushort replyMask = 0x0000;
      // An empty reply leaves the mask at zero, which counts as failure.
      if (reply.Length > 0)
      {
        BinaryReader br = new BinaryReader(new MemoryStream(reply));
        replyMask = (ushort)br.ReadInt16();
      }

      // Only 0xFF00 means success; the value is read little-endian as BinaryReader does, so the
      // bytes are 0x00, 0xFF.
      return (replyMask == 0xFF00);
    }

    private void UserFeedback(SafetyOnlineDevice sonldev, bool bError)
    {
      // feedback
      string stMessage;
      string stTransltId;
      Severity sev = Severity.Information;
      if (bError == false)
      {
        stMessage = ResourcesSK1.FeedbackFWDownloadOk;
        stTransltId = "OnlineCommands_FeedbackFWDownloadOk";
        // try to add more infos about fw restart
        // without fw restart, fw update would not disclose that the ldev boots with new fw
        string stMessage2 = GetDeviceInfoStringOrNull(sonldev);
        // The restart hint is appended only when the target settings provide one.
        if (stMessage2 != null)
          stMessage = stMessage + Environment.NewLine + stMessage2;
      }
      else
      {
        stMessage = ResourcesSK1.FeedbackFWDownloadFailed;
        stTransltId = "OnlineCommands_FeedbackFWDownloadFailed";
        // message nok
        sev = Severity.Error;
      }

      SosMessageService.ShowMessage(sonldev.GetNodeName(false), stMessage, stTransltId, sev, PromptChoice.OK, true);
    }

    private string GetDeviceInfoStringOrNull(SafetyOnlineDevice sonldev)
    {
      int iProj = CommHelper.GetPrimaryProjectHandle();
      IDeviceObject6 idevObj = null;
      IMetaObjectStub imoDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(iProj, sonldev.DeviceObjectGuid);
      if (typeof(IDeviceObject).IsAssignableFrom(imoDevice.ObjectType))
      {
        idevObj = APEnvironment.ObjectMgr.GetObjectToRead(iProj, sonldev.DeviceObjectGuid).Object as IDeviceObject6;
      }

      string stRestart = SafetyOnlineTargetSettings.ResolveFwRestartStringOrNull(idevObj);
      return stRestart;
    }

    #region IHasAssociatedOnlineHelpTopic Members

    public string GetOnlineHelpKeyword()
    {
      return null;
    }

    public string GetOnlineHelpUrl()
    {
      return OnlineHelpTopics.CMD_DOWNLOAD_FW;
    }

    #endregion
    #endregion AbstractCommand : Batch commands ***********************************
  }
  #endregion FirmwareDownloadCommand ***************************************************

}
