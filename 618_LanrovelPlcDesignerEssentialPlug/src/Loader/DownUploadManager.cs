/*
 * Ties configuration-file handlers to the online lifecycle of a PLC application, and also moves
 * files to and from the controller. Init subscribes to the online manager's login, before-download
 * and two after-download events. Each handler picks the registered file handlers that the PLC's
 * device description supports and regenerates any dirty files. It then compares the CRC stored in
 * each local configuration file's header with the checksum the controller (or the simulation
 * directory) reports, and acts only where they differ. At login the differences go to a dialog
 * that lets the user download or upload them. The handlers share three fields: noLesController and
 * onlineTargetSupportedFunctions are set at login and read later, and a one-shot flag stops boot
 * project files being written twice. The file transfer helpers poll progress on the UI thread
 * while pumping the message loop.
 */
namespace Lanrovel.PlcDesigner.Essential.Plugin.Loader
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;
  using System.Windows.Forms;
  using global::Lanrovel.PlcDesigner.Essential.Contracts.Loader;
  using global::Lanrovel.PlcDesigner.Essential.Plugin.CommunicationAdapter;
  using global::Lanrovel.PlcDesigner.Essential.Plugin.Properties;
  using global::Lanrovel.PlcDesigner.Utilities.Contracts;
  using PELTELOR.ElreVia;
  using PELTELOR.ElreVia.ApplicationObject;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Device;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Online;
  using PELTELOR.ElreVia.DeviceObject;

  /// <summary>
  /// One instance holds the handler registry and the per-session flags, so every event handler
  /// subscribed in Init reads and writes the same state.
  /// </summary>
  class DownUploadManager : IDownUploadManager
  {
    #region member variables
    /// <summary>
    /// Keyed by position; SortedList keeps Values in ascending key order, and every handler list
    /// built from it keeps that order, which lets checksum arrays be matched to handlers by index.
    /// </summary>
    private readonly SortedList<int, IFilesHandler> registeredFileHandler = new SortedList<int, IFilesHandler>();
    /// <summary>
    /// Next key for handlers appended with position -1, incremented after each use: the first
    /// appended handler gets int.MaxValue - 1000, the second int.MaxValue - 999, so appended
    /// handlers sort after any explicit position below that value, in registration order.
    /// </summary>
    private int registeredFileHandlerLastIndex = int.MaxValue - 1000;
    /// <summary>
    /// Sentinel checksum with all 32 bits set. ReadConfigFileCrcChecksum yields it for a missing or
    /// unreadable file, and GetOnlineChecksumFromConfigFiles uses it for handlers that have no
    /// checksum on the controller.
    /// </summary>
    public const uint ChecksumNoConfigFile = 0xFFFFFFFF;
    /// <summary>
    /// Set when DownUploadManager_AfterApplicationDownload has already written the boot project
    /// files; DownUploadManager_AfterApplicationDownload2 clears it and returns, so the boot files
    /// are written once per download, provided the first event fires before the second.
    /// </summary>
    private bool bootApplicationWasTransferByEventAfterApplicationDownload;
    /// <summary>
    /// Built at login from the target identification and left null when there is none; later
    /// before- and after-download events pass it to CreateFiles and to the difference
    /// Download/Upload calls, so it holds the value from the most recent login that got past the
    /// LES check.
    /// </summary>
    private OnlineTargetSupportedFunctions onlineTargetSupportedFunctions;
    /// <summary>
    /// Recomputed at each login that is not for a safety device; while true, both after-download
    /// handlers return at once, but OnBeforeApplicationDownload does not look at it.
    /// </summary>
    private bool noLesController;
    #endregion
    #region Constructor
    #endregion

    #region properties
    public IList<IFilesHandler> FilesHandlers
    {
      // SortedList.Values is a read-only view in key order, unfiltered by device support, unlike
      // GetFileHandlers.
      get { return this.registeredFileHandler.Values; }
    }
    #endregion
    #region Methods
    #region public
    //------------------------------------------------------------------------------
    /// <summary>
    /// Initialize the FileManager.
    /// </summary>
    //------------------------------------------------------------------------------
    public void Init()
    {
      // Subscribes once per call, so calling Init twice would run every handler twice per event;
      // the casts throw InvalidCastException if the online manager lacks the IOnlineManager2 or
      // IOnlineManager9 interface.
      APEnvironment.OnlineMgr.AfterApplicationLogin += this.OnAfterApplicationLogin;
      ((IOnlineManager2)APEnvironment.OnlineMgr).BeforeApplicationDownload += this.OnBeforeApplicationDownload;
      ((IOnlineManager2)APEnvironment.OnlineMgr).AfterApplicationDownload += DownUploadManager_AfterApplicationDownload;
      ((IOnlineManager9)APEnvironment.OnlineMgr).AfterApplicationDownload2 += DownUploadManager_AfterApplicationDownload2;
    }

    //------------------------------------------------------------------------------
    /// <summary>
    /// the event for check the files.
    /// </summary>
    /// <param name="sender">sender ojekt</param>
    /// <param name="e">EventArgs</param>
    //------------------------------------------------------------------------------
    private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
    {
      // Every exception in the body is shown as an internal error and swallowed, so a failing
      // check never breaks the login itself.
      try
      {
        Guid guidApplication = e.GuidObject;
        IOnlineDevice onlineDevice = APEnvironment.LanrovelUtilities.Online.GetOnlineDeviceFromApplication(guidApplication);

        IDeviceObject devicePlc = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(guidApplication);
        // A simulation device skips the LES query below; the cast to IDeviceObject9 throws inside
        // the try if the device lacks that interface.
        bool isSimulationDevice = (devicePlc != null) && ((IDeviceObject9)devicePlc).SimulationMode;
        IOnlineDevice11 onlineDevice11 = onlineDevice as IOnlineDevice11;

        // This return comes before noLesController is reset, so for a safety device the flag keeps
        // its value from an earlier login.
        if (APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineDevice(onlineDevice))
        {
          //ignore safety devices
          return;
        }

        // The three out values of GetTargetIdent are discarded; di stays null when the device is
        // not an IOnlineDevice11.
        IDeviceIdentification di = (onlineDevice11 != null) ? onlineDevice11.GetTargetIdent(out _, out _, out _) : null;

        //handle no LES here
        noLesController = false;
        // A real controller that answers the LES query with -1 stops the login checks here and
        // makes the after-download handlers skip their work until the next login.
        if (!isSimulationDevice && (LanrovelMonitoringService.IAmLesMessage(onlineDevice) == -1)) //IsLESAllowed = false
        {
          noLesController = true;
          return;
        }

        // Assigned only after the LES check, so a no-LES login leaves the value from the previous
        // login in place.
        this.onlineTargetSupportedFunctions = (di != null) ? new OnlineTargetSupportedFunctions(di) : null;

        if (!APEnvironment.LanguageModelMgr.IsUpToDate(guidApplication))
        {
          //Application is not up-to-date, don't check files (e.g. InitialisationSize)
          return;
        }

        var application = APEnvironment.OnlineMgr.GetApplication(guidApplication) as IOnlineApplication14;
        if (application == null)
        {
          return;
        }

        Guid codeID = Guid.Empty;
        Guid dataID = Guid.Empty;
        // Fills the code and data ids of the application as currently compiled, to compare with
        // those the controller reports for the running application.
        APEnvironment.LanguageModelMgr.GetDownloadIds(application.ApplicationGuid, out codeID, out dataID);
        if (application.CodeId != codeID || application.DataId != dataID)
        {
          /*   this code is for offline compile and RebuildAll:
          *	  we skip the checks here in this method, because the application on the controller does not correspond to the compiled app
          *	the after download handler does the check and the download
          */
          return;
        }

        // If the device description cannot be read, GetFileHandlers returns an empty list, the
        // loop and the comparison do nothing, and only the cancel event is raised.
        IDevDescCustomItemsPlc devDescCustomItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(guidApplication));
        List<IFilesHandler> fileHandlers = this.GetFileHandlers(devDescCustomItemsPlc);
        foreach (var fileHandler in fileHandlers)
        {
          // Login context: only handlers that report dirty regenerate their files, so the local
          // CRC headers compared later reflect the current project.
          if (fileHandler.IsDirty(guidApplication, CallContextDef.CallContexts.Login))
          {
            fileHandler.CreateFiles(guidApplication, CallContextDef.CallContexts.Login, this.onlineTargetSupportedFunctions);
          }

        }

        // At login the veto from OnBeforeDownloadCheckCancel only suppresses the comparison
        // dialog; nothing is reported to the user. The args carry KindOfDownloadCommand.Download
        // even though this is a login.
        BeforeDownloadLoaderCancelEventArgs ev = new BeforeDownloadLoaderCancelEventArgs(onlineDevice, guidApplication, devDescCustomItemsPlc, KindOfDownloadCommand.Download);
        OnBeforeDownloadCheckCancel?.Invoke(this, ev);
        if (!ev.Cancel)
        {
          // Fetches the controller checksums itself and shows the dialog only if some handler
          // reports differences.
          UpDownloadWithCompareDialog(devicePlc, onlineDevice, guidApplication, devDescCustomItemsPlc, fileHandlers, CallContextDef.CallContexts.Login);
        }
      }
      catch (Exception exception)
      {
          APEnvironment.Engine.MessageService.Error(String.Format("Internal error in DownUploadManager.OnAfterApplicationLogin\n\nError Message:\n{0}", exception.Message));
      }
    }

    //------------------------------------------------------------------------------
    /// <summary>
    /// the event for before downloaded the file.
    /// </summary>
    /// <param name="sender">sender ojekt</param>
    /// <param name="e">EventArgs</param>
    //------------------------------------------------------------------------------
    private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
    {
      // The catch reports the error without calling e.Cancel, so an internal failure here lets the
      // download continue.
      try
      {
        Guid objectGuid = e.ObjectGuid;
        IOnlineDevice onlineDevice = APEnvironment.LanrovelUtilities.Online.GetOnlineDeviceFromApplication(objectGuid);
        // A null device or one without IOnlineDevice11 leaves the download uncancelled and skips
        // every check below.
        if (!(onlineDevice is IOnlineDevice11 onlineDevice11))
        {
          return;
        }

        if (APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineDevice(onlineDevice))
        {
          //ignore safety devices
          return;
        }

        // Reads the PLC device object from the primary project through the online device's object
        // guid; its device description drives the license checks and the handler selection.
        IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, onlineDevice11.DeviceObjectGuid);
        IDeviceObject deviceObject = objectToRead.Object as IDeviceObject;
        IDevDescCustomItemsPlc devDescCustomItemsPLC = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(deviceObject);

        BeforeDownloadLoaderCancelEventArgs ev = new BeforeDownloadLoaderCancelEventArgs(onlineDevice, objectGuid, devDescCustomItemsPLC, KindOfDownloadCommand.Download);
        OnBeforeDownloadCheckCancel?.Invoke(this, ev);
        // A veto from any subscriber becomes a cancelled download, with the subscriber's
        // CancelText as the exception message.
        if (ev.Cancel)
        {
          e.Cancel(new Exception(ev.CancelText));
          return;
        }

        // License checks run only when the device description supports them, and for every kind of
        // download, because they come before the KindOf test.
        if (devDescCustomItemsPLC.SupportsLicensePoints)
        {
          int onlineCrp = ((LanrovelMonitoringService)APEnvironment.LanrovelEssential.LanrovelMonitoringService).GetCountsOfLicensePoints(onlineDevice);
          int appCrp = APEnvironment.LanrovelEssential.LicensePointsManager.GetCountsOfLicensePoints(objectGuid);
          int appCrpConfigured = APEnvironment.LanrovelEssential.LicensePointsManager.GetConfiguredCredits(objectGuid);
          // A negative count from the monitoring service means the controller reported none, and
          // the credit comparison is skipped.
          if (onlineCrp >= 0)
          {
            // Example: controller has 10 points, application counts 12 → prompt; application
            // counts 8 but 15 are configured → prompt as well; 8 counted and 10 configured → no
            // prompt.
            if (onlineCrp < appCrp || appCrpConfigured > onlineCrp)
            {
              StringBuilder str = new StringBuilder();
              str.AppendLine(Resources.AppCreditInsufficient);
              str.AppendLine("");
              str.AppendFormat(Resources.AppCreditAvailable, onlineCrp);
              str.AppendLine("");
              str.AppendFormat(Resources.AppCreditRequired, appCrp);
              str.AppendLine("");
              str.AppendFormat(Resources.AppCreditConfigured, appCrpConfigured);
              str.AppendLine("");
              str.AppendLine("");
              str.AppendLine(Resources.AppCreditText_1);
              str.AppendLine(Resources.AppCreditText_3);
              str.AppendLine("");
              str.AppendLine(Resources.AppCreditText_4);
              str.AppendLine("");
              str.AppendLine(Resources.AppCreditText_2);

              // OK is the default answer and continues the download despite missing credits; only
              // Cancel aborts it.
              if (APEnvironment.Engine.MessageService.Prompt(str.ToString(), PromptChoice.OKCancel, PromptResult.OK) == PromptResult.Cancel)
              {
                Exception exception = new Exception(Resources.DownloadAborted);
                e.Cancel(exception);
                return;
              }
            }
          }

          // Independent of the credit prompt: an application with dual-use function blocks is
          // rejected outright on a controller that is not a dual-use device, with no prompt.
          if (APEnvironment.LanrovelEssential.LicensePointsManager.HasDualUseFBs(objectGuid))
          {
            if (!((LanrovelMonitoringService)APEnvironment.LanrovelEssential.LanrovelMonitoringService).IsDualUseDevice(onlineDevice))
            {
              Exception exception = new Exception(Resources.NoDualUseDevice);
              e.Cancel(exception);
              return;
            }
          }
        }

        // Only OnlineCancelDownloadEventArgs carry KindOf; other cancel events stop here after the
        // checks above.
        if (!(e is OnlineCancelDownloadEventArgs downloadCancelArgs))
        {
          return;
        }

        var ea = new DownloadLoaderEventArgs(onlineDevice, objectGuid, devDescCustomItemsPLC, downloadCancelArgs.KindOf);
        // Subscribers are told before the files are regenerated; the cancel decision was already
        // made through OnBeforeDownloadCheckCancel.
        OnBeforeStartDownload?.Invoke(this, ea);

        bool isSysinit = (downloadCancelArgs.KindOf == KindOfDownloadCommand.Sysinit);

        List<IFilesHandler> hanlderList = this.GetFileHandlers(devDescCustomItemsPLC);
        foreach (var fileHandler in hanlderList)
        {
          // Offline context: dirty handlers regenerate their files before any checksum is
          // compared.
          if (fileHandler.IsDirty(objectGuid, CallContextDef.CallContexts.Offline))
          {
            fileHandler.CreateFiles(objectGuid, CallContextDef.CallContexts.Offline, this.onlineTargetSupportedFunctions);
          }
        }

        if (!isSysinit)
        {
          if (downloadCancelArgs.KindOf != KindOfDownloadCommand.Login)
          {
            // Element i of the returned array belongs to hanlderList[i], because
            // GetOnlineChecksumFromConfigFiles fills it in the same iteration order.
            uint[] checksaum_PLC = GetOnlineChecksumFromConfigFiles(deviceObject, onlineDevice, objectGuid, devDescCustomItemsPLC, hanlderList);

            for (int i = 0; i < hanlderList.Count; i++)
            {
              IFilesHandler fileHandler = hanlderList[i];
              // Only handlers flagged to go before the application are sent here, and only when
              // the local header is readable, the controller returned checksums and the two
              // differ; example local 0x1234 against controller 0x5678 → download, equal values →
              // skip.
              if (fileHandler.DoDownloadBeforeApplication && ReadConfigFileCrcChecksum(fileHandler.GetPlcProjectConfigurationFileName(objectGuid), out uint checksum) && (checksaum_PLC != null) && (checksaum_PLC[i] != checksum))
              {
                // Null means the device went offline or the handler has no configuration file, and
                // the download is skipped.
                FilesDownloadInformation downloadInfo = fileHandler.GetFilesForDownloading(onlineDevice, objectGuid, false);
                if (downloadInfo != null)
                {
                  fileHandler.Download(onlineDevice, objectGuid, false, false, downloadInfo);
                }
              }
            }
          }
        }
        else
        {
          // Sysinit for a device whose identification id starts with this prefix first deletes the
          // application of the same name on the controller; a missing stub or name skips the
          // delete.
          if (deviceObject.DeviceIdentification.Id.IndexOf(@"1028_6") == 0)
          {
            var currentPLCObject = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, objectGuid);
            var appName = currentPLCObject?.Name;

            if (appName != null)
            {
              onlineDevice.DeleteApplication(appName);
            }
          }
        }
      }
      catch (Exception exception)
      {
        APEnvironment.Engine.MessageService.Error(String.Format("Internal error in DownUploadManager.OnBeforeApplicationDownload\n\nError Message:\n{0}", exception.Message));
      } 
    }

    //------------------------------------------------------------------------------
    // after the application was downloaded write the files, or if a login occurs write them
    //------------------------------------------------------------------------------
    private void DownUploadManager_AfterApplicationDownload(object sender, OnlineEventArgs e)
    {
      // Cleared on every call, even for no-LES controllers, so a stale true cannot make a later
      // DownUploadManager_AfterApplicationDownload2 skip its boot write.
      this.bootApplicationWasTransferByEventAfterApplicationDownload = false;
      if (noLesController)
      {
        return;
      }

      try
      {
        Guid objectGuid = e.GuidObject;
        IOnlineDevice onlineDevice = APEnvironment.LanrovelUtilities.Online.GetOnlineDeviceFromApplication(objectGuid);
        if (onlineDevice == null)
        {
          return;
        }

        if (APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineDevice(onlineDevice))
        {
          //ignore safety devices
          return;
        }

        // Only OnlineDownloadEventArgs4 carry both KindOf and TransferMode, which the branches
        // below need.
        OnlineDownloadEventArgs4 eventArgs4 = e as OnlineDownloadEventArgs4;
        if (eventArgs4 == null)
        {
          return;
        }

        IDeviceObject devicePlc = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(objectGuid);
        IDevDescCustomItemsPlc devDescCustomItemsPLC = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(objectGuid));
        List<IFilesHandler> fileHandlers = this.GetFileHandlers(devDescCustomItemsPLC);
        foreach (var fileHandler in fileHandlers)
        {
          // AfterApplicationDownloads context: regenerate dirty files before they are written as
          // boot files or compared.
          if (fileHandler.IsDirty(objectGuid, CallContextDef.CallContexts.AfterApplicationDownloads))
          {
            fileHandler.CreateFiles(objectGuid, CallContextDef.CallContexts.AfterApplicationDownloads, this.onlineTargetSupportedFunctions);
          }
        }

        IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.GuidObject);
        IApplicationObject9 applicationObject = objectToRead.Object as IApplicationObject9;
        // Boot files are written for any Sysinit, for a Download with CreateNewBootProject, or for
        // a Download in Default mode when the application's boot settings create a boot
        // application on download; a Default download with that setting off writes none.
        if (eventArgs4.KindOf == KindOfDownloadCommand.Sysinit
          || (eventArgs4.KindOf == KindOfDownloadCommand.Download && (eventArgs4.TransferMode == BootProjectTransferMode.CreateNewBootProject
            || (eventArgs4.TransferMode == BootProjectTransferMode.Default && (applicationObject is IOnlineApplicationObject5 oao5) && oao5.BootApplicationSettings.CreateBootApplicationOnDownload))))
        {
          // Set before writing, so the matching DownUploadManager_AfterApplicationDownload2 call
          // skips its own sysinit boot write. The old boot project files are deleted first, then
          // every handler writes its boot files.
          this.bootApplicationWasTransferByEventAfterApplicationDownload = true;
          ((LanrovelMonitoringService)APEnvironment.LanrovelEssential.LanrovelMonitoringService).DeleteBootProjectFiles(onlineDevice);
          foreach (var fileHandler in fileHandlers)
          {
            var fileInformation = fileHandler.GetFilesForDownloading(onlineDevice, objectGuid, true);
            fileHandler.Download(onlineDevice, objectGuid, true, false, fileInformation);
          }
        }

        if (eventArgs4.KindOf == KindOfDownloadCommand.Login || eventArgs4.KindOf == KindOfDownloadCommand.Download)
        {
          // Controller checksums are fetched once here and shared by the login and download
          // branches.
          uint[] checksaum_PLC = GetOnlineChecksumFromConfigFiles(devicePlc, onlineDevice, objectGuid, devDescCustomItemsPLC, fileHandlers);
          if (eventArgs4.KindOf == KindOfDownloadCommand.Login)
          {
            // After a login download, only soft-PLC parameter description handlers are downloaded
            // automatically, with the fourth argument true; the other handlers go through the
            // comparison dialog.
            for (int i = 0; i < fileHandlers.Count; i++)
            {
              if (fileHandlers[i].IsSoftPlcParameterDescriptionFileHandler)
              {
                IFilesHandler fileHandler = fileHandlers[i];
                if (ReadConfigFileCrcChecksum(fileHandler.GetPlcProjectConfigurationFileName(objectGuid), out uint checksum) && (checksaum_PLC != null) && (checksaum_PLC[i] != checksum))
                {
                  FilesDownloadInformation downloadInfo = fileHandler.GetFilesForDownloading(onlineDevice, objectGuid, false);
                  if (downloadInfo != null)
                  {
                    fileHandler.Download(onlineDevice, objectGuid, false, true, downloadInfo);
                  }
                }
              }
            }

            // Reads the controller checksums again, so it sees the state after the automatic
            // downloads above.
            UpDownloadWithCompareDialog(devicePlc, onlineDevice, objectGuid, devDescCustomItemsPLC, fileHandlers, CallContextDef.CallContexts.AfterApplicationDownloadsOnLogin);
          }
          else
          {
            for (int i = 0; i < fileHandlers.Count; i++)
            {
              IFilesHandler fileHandler = fileHandlers[i];
              // Handlers flagged DoDownloadBeforeApplication were handled in
              // OnBeforeApplicationDownload; this loop downloads the others whose checksums
              // differ, so the two paths split the handlers between them.
              if (!fileHandler.DoDownloadBeforeApplication && ReadConfigFileCrcChecksum(fileHandler.GetPlcProjectConfigurationFileName(objectGuid), out uint checksum) && (checksaum_PLC != null) && (checksaum_PLC[i] != checksum))
              {
                FilesDownloadInformation downloadInfo = fileHandler.GetFilesForDownloading(onlineDevice, objectGuid, false);
                fileHandler.Download(onlineDevice, objectGuid, false, false, downloadInfo);
              }
            }
          }

          // Raised only for Login and Download commands, not for Sysinit.
          OnAfterDownload?.Invoke(this, new DownloadLoaderEventArgs(onlineDevice, objectGuid, devDescCustomItemsPLC, eventArgs4.KindOf));
        }
      }
      catch (Exception exception)
      {
        APEnvironment.Engine.MessageService.Error(String.Format("Internal error in DownUploadManager.OnDuringApplicationDownload\n\nError Message:\n{0}", exception.Message));
      }
    }

    //------------------------------------------------------------------------------
    // after a sysinit download write the boot project files
    //------------------------------------------------------------------------------
    private void DownUploadManager_AfterApplicationDownload2(object sender, OnlineEventArgs e)
    {
      // One-shot flag: if the first after-download event already wrote the boot files, clear it
      // and do nothing.
      if (this.bootApplicationWasTransferByEventAfterApplicationDownload)
      {
        this.bootApplicationWasTransferByEventAfterApplicationDownload = false;
        return;
      }
      // This path writes boot files only for Sysinit downloads.
      if (!(e is OnlineDownloadEventArgs downloadEventArgs) || downloadEventArgs.KindOf != KindOfDownloadCommand.Sysinit)
      {
        return;
      }
      if (noLesController)
      {
        return;
      }

      try
      {
        Guid objectGuid = e.GuidObject;
        IOnlineDevice onlineDevice = APEnvironment.LanrovelUtilities.Online.GetOnlineDeviceFromApplication(objectGuid);
        if (onlineDevice == null)
        {
          return;
        }

        if (APEnvironment.LanrovelUtilities.Online.IsSafetyOnlineDevice(onlineDevice))
        {
          //ignore safety devices
          return;
        }

        // Same boot write as in the first after-download handler: delete the old boot project
        // files, then let every supported handler download its files as a boot project.
        IDevDescCustomItemsPlc devDescCustomItemsPLC = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(objectGuid));
        List<IFilesHandler> fileHandlers = this.GetFileHandlers(devDescCustomItemsPLC);

        ((LanrovelMonitoringService)APEnvironment.LanrovelEssential.LanrovelMonitoringService).DeleteBootProjectFiles(onlineDevice);
        foreach (IFilesHandler fileHandler in fileHandlers)
        {
          FilesDownloadInformation fileInformation = fileHandler.GetFilesForDownloading(onlineDevice, objectGuid, true);
          fileHandler.Download(onlineDevice, objectGuid, true, false, fileInformation);
        }
      }
      catch (Exception exception)
      {
        APEnvironment.Engine.MessageService.Error("Internal error in DownUploadManager.OnDuringApplicationDownload2\n\nError Message:\n" + exception.Message);
      }
    }

    /// <summary>
    /// Keeps registry order and filters by the handler's own support test; a null description
    /// yields an empty list, which turns the callers' loops into no-ops.
    /// </summary>
    public List<IFilesHandler> GetFileHandlers(IDevDescCustomItemsPlc devDescCustomItemsPlc)
    {
      List<IFilesHandler> fileHandlers = new List<IFilesHandler>();
      if (devDescCustomItemsPlc == null)
      {
        return fileHandlers;
      }

      foreach (var fileHandler in this.registeredFileHandler.Values)
      {
        if (fileHandler.IsSupportedByDevice(devDescCustomItemsPlc))
        {
          fileHandlers.Add(fileHandler);
        }
      }
      return fileHandlers;
    }

    /// <summary>
    /// Unfiltered registry values in key order, the same view as the FilesHandlers property.
    /// </summary>
    public IList<IFilesHandler> GetAllFileHandlers()
    {
      return this.registeredFileHandler.Values;
    }

    /// <summary>
    /// Returns one checksum per handler, index for index, from one of three sources: files in the
    /// simulation directory, a single multi-checksum request, or the older two-slot query.
    /// </summary>
    private static uint[] GetOnlineChecksumFromConfigFiles(IDeviceObject devicePlc, IOnlineDevice onlineDevice, Guid guidApplication, IDevDescCustomItemsPlc devDescCustomItemsPlc, ICollection<IFilesHandler> fileHandlers)
    {
      uint[] checksums = new uint[fileHandlers.Count];

      if (devDescCustomItemsPlc.SupportsMultiChecksumCall)
      {
        IDeviceObject9 devicePlcOnline = devicePlc as IDeviceObject9;
        if (devicePlcOnline != null && devicePlcOnline.SimulationMode)
        {
          string applicationPath = APEnvironment.LanrovelUtilities.DeviceObjects.GetSimulationDeviceApplicationPath(guidApplication);
          // Starts at -1 because the index is incremented before each use.
          int i = -1;
          foreach (var fileHandler in fileHandlers)
          {
            i++;
            // The sentinel stays in place for handlers flagged
            // NonSupportSimulationDeviceOnlineChecksum and for files missing from the simulation
            // directory.
            checksums[i] = ChecksumNoConfigFile;
            if (!fileHandler.NonSupportSimulationDeviceOnlineChecksum)
            {
              string targetFilename = fileHandler.GetFullTargetFileName(applicationPath, (fileHandler.GetPlcProjectConfigurationFileName(guidApplication)), guidApplication);
              string simudevice_IO_config_eu_prg = Path.Combine(APEnvironment.LanrovelUtilities.DeviceObjects.GetPathToSimulationDevicePath(), targetFilename);
              ReadConfigFileCrcChecksum(simudevice_IO_config_eu_prg, out checksums[i]);
            }
          }
        }
        else //no Simulation - getting real Checksums
        {
          // One request covers every handler's target file type, in handler order; the returned
          // array replaces the one allocated above.
          List<int> fileTypes = new List<int>(fileHandlers.Count);
          foreach (var fileHandler in fileHandlers)
          {
            fileTypes.Add(fileHandler.ConfigurationFileTypeOnTarget);
          }
          checksums = ((LanrovelMonitoringService)APEnvironment.LanrovelEssential.LanrovelMonitoringService).GetConfigFilesCRC_2(onlineDevice, fileTypes);
        }

      }
      else //No multiCRC
      {
        // The older query knows only two file types: for handler types [2, 5, 1] the result is
        // [ParSet checksum, sentinel, firmware checksum].
        LanrovelMonitoringService.ConfigFileCheckSums configFileCheckSums = ((LanrovelMonitoringService)APEnvironment.LanrovelEssential.LanrovelMonitoringService).GetConfigFilesCrc(onlineDevice, LanrovelMonitoringService.ApplicationType.Current);
        int i = 0;
        foreach (IFilesHandler fileHandler in fileHandlers)
        {
          switch (fileHandler.ConfigurationFileTypeOnTarget)
          {
            case 1: // firmware configuration file
              checksums[i] = configFileCheckSums.FirmwareConfigFileChecksum;
              i++;
              continue;
            case 2: // parameter set configuration file
              checksums[i] = configFileCheckSums.ParSetConfigFileChecksum;
              i++;
              continue;
          }
          checksums[i] = ChecksumNoConfigFile;
          i++;
        }
      }

      return checksums;
    }

    /// <summary>
    /// Collects differences from every handler that supports project/controller comparison, shows
    /// them in a modal dialog, and passes each handler its own differences for download or upload,
    /// depending on the user's choice.
    /// </summary>
    private void UpDownloadWithCompareDialog(IDeviceObject devicePlc, IOnlineDevice onlineDevice, Guid guidApplication, IDevDescCustomItemsPlc devDescCustomItemsPlc, List<IFilesHandler> fileHandlers, CallContextDef.CallContexts callContext)
    {
      uint[] checksaum_PLC = GetOnlineChecksumFromConfigFiles(devicePlc, onlineDevice, guidApplication, devDescCustomItemsPlc, fileHandlers);

      //
      //	Collect the differences
      //

      List<IProjectControllerDifference> foundDifferences = new List<IProjectControllerDifference>();
      bool foundDifferenceInAFileHandler = false;
      for (int i = 0; i < fileHandlers.Count; i++)
      {
        IFilesHandlerProjectControllerDifferences fileHandler = fileHandlers[i] as IFilesHandlerProjectControllerDifferences;
        if (fileHandler != null)
        {
          // A controller checksum equal to the sentinel is skipped here, so a file the controller
          // lacks produces no difference entry.
          if (ReadConfigFileCrcChecksum(fileHandlers[i].GetPlcProjectConfigurationFileName(guidApplication), out uint checksum) && (checksaum_PLC != null) && (checksaum_PLC[i] != ChecksumNoConfigFile) && (checksaum_PLC[i] != checksum))
          {
            List<IProjectControllerDifference> localFoundDifferences = fileHandler.GetDifferenceBetweenProjectAndController(onlineDevice, guidApplication, false, callContext);
            if (localFoundDifferences != null && localFoundDifferences.Count > 0)
            {
              foundDifferences.AddRange(localFoundDifferences);
              foundDifferenceInAFileHandler = true;
            }
          }
        }
      }

      // No dialog appears when no handler reports a difference.
      if (!foundDifferenceInAFileHandler)
      {
        return;
      }

      //
      //	show dialog
      //
      ParsetDownUploadForm dialog = new ParsetDownUploadForm();
      // The dialog is modal over the main frame; any ActionResult other than Download or Upload
      // leaves both sides unchanged.
      dialog.Init(onlineDevice, foundDifferences);
      dialog.ShowDialog(APEnvironment.FrameForm);

      switch (dialog.ActionResult)
      {
        case ParsetDownUploadForm.Result.Download:
          // Groups the differences by owning handler, so each handler gets one Download call with
          // all of its differences.
          Dictionary<IFilesHandler, List<IProjectControllerDifference>> fileHandlerDifferencesDownload = new Dictionary<IFilesHandler, List<IProjectControllerDifference>>();
          foreach (var diffs in foundDifferences)
          {
            // Differences whose FileHandler lacks the comparison interface are dropped, because
            // the cast below needs it.
            if (diffs.FileHandler is IFilesHandlerProjectControllerDifferences)
            {
              List<IProjectControllerDifference> diffList;
              if (!fileHandlerDifferencesDownload.TryGetValue(diffs.FileHandler, out diffList))
              {
                diffList = new List<IProjectControllerDifference>();
                fileHandlerDifferencesDownload.Add(diffs.FileHandler, diffList);
              }
              diffList.Add(diffs);
            }
          }

          foreach (var item in fileHandlerDifferencesDownload)
          {
            IFilesHandlerProjectControllerDifferences fileHandler = (IFilesHandlerProjectControllerDifferences)item.Key;
            List<IProjectControllerDifference> diffList = item.Value;
            fileHandler.Download(onlineDevice, guidApplication, this.onlineTargetSupportedFunctions, diffList);
          }
          break;
        case ParsetDownUploadForm.Result.Upload:
          // Same grouping as for download, but each handler receives one Upload call.
          Dictionary<IFilesHandler, List<IProjectControllerDifference>> fileHandlerDifferencesUpload = new Dictionary<IFilesHandler, List<IProjectControllerDifference>>();
          foreach (var diffs in foundDifferences)
          {
            if (diffs.FileHandler is IFilesHandlerProjectControllerDifferences)
            {
              List<IProjectControllerDifference> diffList;
              if (!fileHandlerDifferencesUpload.TryGetValue(diffs.FileHandler, out diffList))
              {
                diffList = new List<IProjectControllerDifference>();
                fileHandlerDifferencesUpload.Add(diffs.FileHandler, diffList);
              }
              diffList.Add(diffs);
            }
          }

          foreach (var item in fileHandlerDifferencesUpload)
          {
            IFilesHandlerProjectControllerDifferences fileHandler = (IFilesHandlerProjectControllerDifferences)item.Key;
            List<IProjectControllerDifference> diffList = item.Value;
            fileHandler.Upload(onlineDevice, guidApplication, this.onlineTargetSupportedFunctions, diffList);
          }
          break;
      }

    }

    /// <summary>
    /// Starts an asynchronous download and polls it on the calling thread until it completes or the
    /// device disconnects, then ends it if still connected or cancels it. Errors are shown as
    /// messages, and the method returns true in every case that reaches the end.
    /// </summary>
    public static bool DownloadFile(IOnlineDevice3 onlineDevice, IProgressCallback progressCallback, Stream fs, string fullTargetFileName, long fileLength)
    {
      DownloadProgress downloadProgress;
      long total = -1;
      long sent = 0;
      var fileDownload = onlineDevice.CreateFileDownload(fs, fullTargetFileName) as IFileDownload2;
      var result = fileDownload.BeginDownload(true, null, null);

      try
      {
        while (!result.IsCompleted && onlineDevice.IsConnected)
        {
          fileDownload.GetProgress(result, out downloadProgress, out sent, out total);
          long perc = 0;
          if (fileLength > 0)
          {
            // Example: 51200 of 102400 bytes sent gives 50 percent and a message built from 50,
            // 100 and 50; a fileLength of 0 leaves 0 percent and avoids dividing by zero.
            perc = (sent * 100) / fileLength;
          }
          string msg = String.Format(Resources.LoadMsg, sent / 1024, fileLength / 1024, perc);
          // The progress value depends on the phase: 0 while connecting, the bytes sent while
          // buffering, and the total during the transfer to the PLC.
          switch (downloadProgress)
          {
            case DownloadProgress.Connect:
              progressCallback.TaskProgress(msg, 0);
              break;
            case DownloadProgress.CopyUserDataToBuffer:
              progressCallback.TaskProgress(msg, (int)sent);
              break;
            case DownloadProgress.CopyControllerDataToPlc:
              progressCallback.TaskProgress(msg, (int)total);
              break;
          }

          // An abort only requests cancellation; the loop keeps polling until the operation
          // reports completion or the device disconnects.
          if (progressCallback.Aborting)
          {
            fileDownload.CancelDownload(result);
          }
          // Pumps the Windows Forms message queue so the progress UI repaints and the abort
          // request can reach progressCallback.
          Application.DoEvents();
        }
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(String.Format("An error occurs while downloading the file (part 1):\n\n{0}\n\nError Message:\n{1}", fullTargetFileName, ex.Message));
      }

      try
      {
        // EndDownload runs only on a live connection; otherwise the pending operation is
        // cancelled.
        if (onlineDevice.IsConnected)
        {
          fileDownload.EndDownload(result);
        }
        else
        {
          fileDownload.CancelDownload(result);
        }
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(String.Format("An error occurs while downloading the file (part 2):\n\n{0}\n\nError Message:\n{1}", fullTargetFileName, ex.Message));
      }
      return true;
    }

    /// <summary>
    /// The explicit interface implementation forwards to the static method, so both entry points
    /// behave the same.
    /// </summary>
    bool IDownUploadManager.DownloadFile(IOnlineDevice3 onlineDevice, IProgressCallback progressCallback, Stream fs, string fullTargetFileName, long fileLength)
    {
      return DownUploadManager.DownloadFile(onlineDevice, progressCallback, fs, fullTargetFileName, fileLength);
    }

    /// <summary>
    /// Gets the file size from the simulation directory or the monitoring service, returns null for
    /// size 0 or an invalid handle, and otherwise uploads into a new MemoryStream with a progress
    /// task.
    /// </summary>
    public MemoryStream UploadConfigurationFile(IOnlineDevice3 onlineDevice, int configFileTypeOnTarget, string targetConfigFileName, bool uploadBootProject)
    {
      try
      {
        MemoryStream memoryStreamFs = new MemoryStream();
        uint fileSize = 0;
        bool isSimulationDevice = false;

        if (onlineDevice is IOnlineDevice10 onlineDevice10)
        {
          var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, onlineDevice10.DeviceObjectGuid);
          var devicePlcOnline = metaObject?.Object as IDeviceObject9;
          if (devicePlcOnline != null && devicePlcOnline.SimulationMode)
          {
            isSimulationDevice = true;
            // Size comes from the file of that name in the simulation device path; if the file is
            // missing the size stays 0 and the method returns null.
            FileInfo info = new FileInfo(Path.Combine(APEnvironment.LanrovelUtilities.DeviceObjects.GetPathToSimulationDevicePath(), targetConfigFileName));
            if (info.Exists)
            {
              fileSize = (uint)info.Length;
            }
          }
        }

        if (!isSimulationDevice)
        {
          fileSize = ((LanrovelMonitoringService)APEnvironment.LanrovelEssential.LanrovelMonitoringService).GetConfigFileSize(onlineDevice, configFileTypeOnTarget, uploadBootProject);
        }

        if (fileSize == 0 || fileSize == APEnvironment.LanrovelEssential.LanrovelMonitoringService.InvalidHandle)
        {
          return null;
        }

        IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
        // Convert.ToInt32 throws OverflowException for sizes above int.MaxValue; the catch below
        // reports it and the method returns null.
        progressCallback.NextTask(Resources.UploadConfigFile, Convert.ToInt32(fileSize), "bytes");

        UploadFile(onlineDevice, progressCallback, memoryStreamFs, targetConfigFileName, Convert.ToInt32(fileSize));

        progressCallback.Finish();
        return memoryStreamFs;
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(String.Format("An error occurs while uploading the configuration file.\n\n{0}\n\nError Message:\n{1}", targetConfigFileName, ex.Message));
      }
      return null;
    }

    /// <summary>
    /// The real size is not queried; the nominal 20000 bytes only scales the progress bar. If
    /// StartLengthyOperation returns null, an empty stream is returned without any upload.
    /// </summary>
    public MemoryStream UploadFile(IOnlineDevice3 onlineDevice, string targetFileName, string fileTypeName)
    {
      try
      {
        MemoryStream memoryStreamFs = new MemoryStream();
        uint fileSize = 20000;

        IProgressCallback prog = APEnvironment.Engine.StartLengthyOperation();
        if (prog != null)
        {
          if (prog != null)
          {
            IProgressCallback progressCallback = prog;
            progressCallback.NextTask(fileTypeName, Convert.ToInt32(fileSize), "bytes");
            UploadFile(onlineDevice, progressCallback, memoryStreamFs, targetFileName, Convert.ToInt32(fileSize));
          }
          prog.Finish();
        }
        return memoryStreamFs;
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(String.Format("An error occurs while uploading the parameter set file.\n\n{0}\n\nError Message:\n{1}", targetFileName, ex.Message));
      }
      return null;
    }

    /// <summary>
    /// Mirrors DownloadFile for uploads: polls on the UI thread until done or disconnected, then
    /// ends or cancels the transfer, and returns true in every case that reaches the end.
    /// </summary>
    private static bool UploadFile(IOnlineDevice3 onlineDevice, IProgressCallback progressCallback, Stream fs, string fullTargetFileName, long fileLength)
    {
      UploadProgress uploadProgress;
      long total = -1;
      long sent = 0;
      var upload = onlineDevice.CreateFileUpload(fs, fullTargetFileName) as IFileUpload3;
      var result = upload.BeginUpload(true, null, null);

      try
      {
        while (!result.IsCompleted && onlineDevice.IsConnected)
        {
          upload.GetProgress(result, out uploadProgress, out sent, out total); //NOTE: here the progress from the PLC is taken
          long perc = 0;
          if (fileLength > 0)
          {
            perc = (sent * 100) / fileLength;
            // Percent is clamped because the nominal length can be smaller than the real file:
            // 30000 bytes read of a nominal 20000 gives 150, shown as 100.
            if (perc > 100)
            {
              perc = 100;
            }
          }
          string msg = string.Format(Resources.LoadMsg, sent / 1024, fileLength / 1024, perc);
          switch (uploadProgress)
          {
            case UploadProgress.Connect:
              progressCallback.TaskProgress(msg, 0);
              break;
            case UploadProgress.CopyUserDataToBuffer:
              progressCallback.TaskProgress(msg, (int)sent);
              break;
            case UploadProgress.CopyControllerDataToPlc:
              progressCallback.TaskProgress(msg, (int)total);
              break;
          }

          if (progressCallback.Aborting)
          {
            upload.CancelUpload(result);
          }
          Application.DoEvents();
        }
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error("An error occurs while uploading the file (part 1):\n\n" + fullTargetFileName + "\n\nError Message:\n" + ex.Message);
      }

      //------------------------------------------------------------------------------
      // try-catch to prevent application crashing
      //------------------------------------------------------------------------------
      try
      {
        // EndUpload runs only while connected; a dropped connection cancels the pending upload
        // instead.
        if (onlineDevice.IsConnected)
        {
          upload.EndUpload(result);
        }
        else
        {
          upload.CancelUpload(result);
        }
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(String.Format("An error occurs while uploading the file (part 2):\n\n{0}\n\nError Message:\n{1}", fullTargetFileName, ex.Message));
      }
      return true;
    }

    /// <summary>
    /// The configuration file header holds a UInt32 length followed by a UInt32 checksum, read
    /// little-endian by BinaryReader. Returns true only when the file exists and both values were
    /// read; otherwise checkSum is the sentinel.
    /// </summary>
    public static bool ReadConfigFileCrcChecksum(string fileName, out uint checkSum)
    {
      checkSum = ChecksumNoConfigFile;
      try
      {
        if (File.Exists(fileName))
        {
          BinaryReader binaryReader = new BinaryReader(new FileStream(fileName, FileMode.Open));

          // read header
          binaryReader.ReadUInt32(); // length

          // read function body
          checkSum = binaryReader.ReadUInt32(); // checksum

          binaryReader.Close();
          return true;
        }
      }
      catch (Exception ex)
      {
        // A file shorter than the 8-byte header, or one that cannot be opened, ends up here; the
        // error is shown and the sentinel is returned with false.
        APEnvironment.Engine.MessageService.Error(ex.Message);
        checkSum = ChecksumNoConfigFile;
        return false;
      }

      return false;
    }

    //------------------------------------------------------------------------------
    // Register a file handler at the given position (-1 appends it).
    //------------------------------------------------------------------------------
    public void RegisterFileHandler(IFilesHandler fileHandler, int position)
    {
      // Appended handlers get keys from the counter; if an explicit position equals such a key,
      // SortedList.Add throws ArgumentException.
      if (position == -1)
      {
        this.registeredFileHandler.Add(this.registeredFileHandlerLastIndex++, fileHandler);
        return;
      }

      // An explicit position may be used only once; a second registration there throws before
      // anything is added.
      if (this.registeredFileHandler.ContainsKey(position))
      {
        throw new Exception("RegisterFileHandler: Position already exist");
      }

      this.registeredFileHandler.Add(position, fileHandler);
    }

    //------------------------------------------------------------------------------
    // Get file with the correct download information for the application's PLC
    // (a boot project goes to the device description's target directory).
    //------------------------------------------------------------------------------
    public FilesDownloadInformation GetFilesForDownloading(IFilesHandler fileHandler, IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootProject)
    {
      // Resolves the PLC device and its description for the application; a boot project goes to
      // the description's TargetDirectory, or to null when the description is missing.
      IDeviceObject devicePlc = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(guidApplication);
      IDevDescCustomItemsPlc devDescCustomItemsPLC = (devicePlc == null) ? null : APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(devicePlc);
      return GetFilesForDownloading(fileHandler, devicePlc, onlineDevice, devDescCustomItemsPLC, guidApplication, devDescCustomItemsPLC?.TargetDirectory, downloadBootProject);
    }

    //------------------------------------------------------------------------------
    // Get file with the correct download information.
    //------------------------------------------------------------------------------
    public FilesDownloadInformation GetFilesForDownloading(IFilesHandler fileHandler, IDeviceObject devicePlc, IOnlineDevice onlineDevice, IDevDescCustomItemsPlc devDescCustomItemsPLC, Guid guidApplication, string targetDirectoryBootProject, bool downloadBootproject)
    {
      // Null is returned when the device is offline or there is no PLC device, and also below when
      // no configuration file exists.
      FilesDownloadInformation result = new FilesDownloadInformation();
      if ((onlineDevice == null) || (devicePlc == null) || !onlineDevice.IsConnected)
      {
        return null;
      }

      int primaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

      List<FileInformation> configFileNames = fileHandler.GetAllFileNamesFromApplication(guidApplication);
      result.ConfigFileName = fileHandler.GetPlcProjectConfigurationFileName(guidApplication); // generate the config file
      if ((result.ConfigFileName == null) || !File.Exists(result.ConfigFileName))
      {
        return null;
      }

      // Check if the safety file exist that belongs to the file and use them.
      bool safetyFileWasInserted = false;
      // When the handler supplies a safety variant of the configuration file, that variant
      // replaces the file name.
      string safetyFileName = fileHandler.GetNewSafetyFileName(result.ConfigFileName, out safetyFileWasInserted);
      if (safetyFileWasInserted)
      {
        result.ConfigFileName = safetyFileName;
      }

      IDeviceObject9 devicePlcOnline = devicePlc as IDeviceObject9;
      // Simulation devices write into the application path for both boot and normal downloads; a
      // null path returns the result with no files listed.
      if ((devicePlcOnline != null) && devicePlcOnline.SimulationMode)
      {
        // in simulation mode, set the target directory to the application path
        result.TargetDirectory = APEnvironment.LanrovelUtilities.DeviceObjects.GetSimulationDeviceApplicationPath(guidApplication);

        if (result.TargetDirectory == null)
        {
          return result;
        }
      }
      else
      {
        // the target directory differs in a BootApplicationDownload
        result.TargetDirectory = (downloadBootproject) ? targetDirectoryBootProject : devDescCustomItemsPLC.TargetTempDirectory;
      }

      //
      //	for BootApplicationDownload we only need the original file names (device team has to create the boot application)
      //

      if (downloadBootproject)
      {
        // A boot download lists every application file, each swapped for its safety variant where
        // one exists, without comparing against the controller.
        if (result.TargetDirectory == null)
        {
          return null;
        }

        foreach (var fileInformation in configFileNames)
        {
          safetyFileName = fileHandler.GetNewSafetyFileName(fileInformation.FileName, out safetyFileWasInserted);
          if (safetyFileWasInserted)
          {
            fileInformation.FileName = safetyFileName;
          }

          result.FileNamesForDownload.Add(fileInformation);
        }

        return result;
      }

      //
      //	for normal download we need some file names, lets see if the ParSet is down or not for optimized downloading
      //
      if (result.TargetDirectory == null)
      {
        // Falls back to "/Temp" when the description gives no temporary directory.
        result.TargetDirectory = "/Temp";
      }
      if (result.TargetDirectory == null)
      {
        return null;
      }

      //
      // read the configuration file on the target system
      //
      string targetConfigFileName = fileHandler.GetFullTargetFileName(result.TargetDirectory, result.ConfigFileName, guidApplication);

      // Goes through the shared DownUploadManager instance; the stream is null when the file is
      // absent or empty on the controller, and the handler receives that null.
      MemoryStream memoryStreamToConfigFileItemList = APEnvironment.LanrovelEssential.DownUploadManager.UploadConfigurationFile((IOnlineDevice3)onlineDevice, fileHandler.ConfigurationFileTypeOnTarget, targetConfigFileName, downloadBootproject);
      List<ushort> configFileOutdatedFileItemList = new List<ushort>();
      // The handler fills result.FileNamesForDownload with the files that need sending.
      fileHandler.GetFileNamesForDownloading(memoryStreamToConfigFileItemList, result.ConfigFileName, configFileNames, result, configFileOutdatedFileItemList);

      return result;
    }

    /// <summary>
    /// Writes the configuration file and every application file under baseDirectoryPath, using each
    /// file's safety variant where one exists. Returns false when the configuration file is missing
    /// or a copy fails, and creates baseDirectoryPath/subDirectoryName first if needed.
    /// </summary>
    public bool CreateFilesForBootProject(IFilesHandler fileHandler, Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, string baseDirectoryPath, string subDirectoryName)
    {
      string targetDir = Path.Combine(baseDirectoryPath, subDirectoryName);
      if (!Directory.Exists(targetDir))
      {
        Directory.CreateDirectory(targetDir);
      }

      List<FileInformation> configFileNames = fileHandler.GetAllFileNamesFromApplication(guidApplication);
      string configFileName = fileHandler.GetPlcProjectConfigurationFileName(guidApplication);

      // for the boot application, generate the firmware files
      if ((configFileName == null) || !File.Exists(configFileName))
      {
        return false;
      }

      fileHandler.GetFullTargetFileName(baseDirectoryPath, configFileName, guidApplication);

      try
      {
        bool safetyFileWasInserted = false;
        string targetFile = fileHandler.GetFullTargetFileName(baseDirectoryPath, configFileName, guidApplication);
        string safetyFileName = fileHandler.GetNewSafetyFileName(configFileName, out safetyFileWasInserted);
        if (safetyFileWasInserted)
        {
          // Existing target files are overwritten, because the third argument of File.Copy is
          // true.
          File.Copy(safetyFileName, targetFile, true);
        }
        else
        {
          File.Copy(configFileName, targetFile, true);
        }

        foreach (var file in configFileNames)
        {
          targetFile = fileHandler.GetFullTargetFileName(baseDirectoryPath, file.FileName, guidApplication);
          safetyFileName = fileHandler.GetNewSafetyFileName(file.FileName, out safetyFileWasInserted);
          if (safetyFileWasInserted)
          {
            File.Copy(safetyFileName, targetFile, true);
          }
          else
          {
            File.Copy(file.FileName, targetFile, true);
          }
        }
      }
      catch
      {
        // Any copy failure shows the offline boot-application error and returns false; files
        // copied before the failure stay in place.
        APEnvironment.Engine.MessageService.Error(Resources.OfflineWriteBootApplicationError);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Reads the layout: UInt32 length, UInt32 checksum, UInt32 entry count, then per entry a
    /// UInt16 entryLength, a UInt32 checksum and entryLength - 4 payload bytes. The payload holds
    /// an ASCII name ended by a zero byte, optionally followed by hour, minute, day and month bytes
    /// and a UInt16 year.
    /// </summary>
    public void ReadContentOfConfigurationFile(Stream stream, Dictionary<string, ConfigurationFileEntry> fileList1)
    {
      ASCIIEncoding encoding = new ASCIIEncoding();

      BinaryReader binaryReader = new BinaryReader(stream);
      try
      {
        // length
        binaryReader.ReadUInt32();

        // checksum
        binaryReader.ReadUInt32();

        uint entries = binaryReader.ReadUInt32();
        ushort index = 0;
        for (int i = 0; i < entries; i++)
        {
          ConfigurationFileEntry currentItem = new ConfigurationFileEntry();

          ushort entryLength = binaryReader.ReadUInt16();
          currentItem.Checksum = binaryReader.ReadUInt32();
          // entryLength counts the 4-byte checksum, so the payload is 4 bytes shorter: a 4-byte
          // name "abc" plus its terminator and 6 date bytes give 10 payload bytes and an
          // entryLength of 14.
          byte[] item = binaryReader.ReadBytes(entryLength - 4);

          int pos = 0;
          for (int a = 0; a < item.Length; a++)
          {
            if (item[a] == 0)
            {
              pos = a;
              break;
            }
          }
          currentItem.Name = encoding.GetString(item, 0, pos);

          // Date bytes are read only when the entry has room beyond the name and terminator; an
          // invalid combination falls back to a default DateTime.
          if ((pos + 1 + 4) < entryLength)
          {
            try
            {
              int hour = Convert.ToInt32(item[pos + 1]);
              int minute = Convert.ToInt32(item[pos + 2]);
              int day = Convert.ToInt32(item[pos + 3]);
              int month = Convert.ToInt32(item[pos + 4]);
              int year = Convert.ToInt32(BitConverter.ToUInt16(item, pos + 5));
              currentItem.Date = new DateTime(year, month, day, hour, minute, 0, DateTimeKind.Utc);
            }
            catch
            {
              currentItem.Date = new DateTime();
            }
          }
          // Index records each entry's position in the file, starting at 0.
          currentItem.Index = index++;
          // Dictionary.Add throws on a duplicate name; the outer catch reports it and parsing
          // stops, leaving the entries already added in fileList1.
          fileList1.Add(currentItem.Name, currentItem);
        }
      }
      catch (Exception exc)
      {
        APEnvironment.Engine.MessageService.Error(exc.Message);
      }

      // Closing the BinaryReader also closes the caller's stream, because the reader was created
      // without leaveOpen.
      binaryReader.Close();
    }

    #endregion
    #region events
    /// <summary>
    /// Raised at login, where a cancel skips the comparison dialog, and before a download, where a
    /// cancel aborts it with CancelText.
    /// </summary>
    public event EventHandler<BeforeDownloadLoaderCancelEventArgs> OnBeforeDownloadCheckCancel;
    /// <summary>
    /// Raised in OnBeforeApplicationDownload only for download-command args, after the license
    /// checks and before files are regenerated.
    /// </summary>
    public event EventHandler<DownloadLoaderEventArgs> OnBeforeStartDownload;
    /// <summary>
    /// Raised at the end of the after-download handler for Login and Download commands.
    /// </summary>
    public event EventHandler<DownloadLoaderEventArgs> OnAfterDownload;
    #endregion
    #endregion
  }

}
