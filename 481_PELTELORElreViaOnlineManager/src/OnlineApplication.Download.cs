/*
 * Downloads a compiled application to its connected device, by either a compact in-memory stream
 * or a command-based transfer, and writes boot applications. DownloadInternal regenerates code if
 * needed and fetches the download info. It then reads the device's target settings and wraps the
 * chosen download in online file synchronisation at the beginning and end. Last, it raises an
 * after-download notification whose code depends on the path. Both download paths share _guidData
 * and _guidCode: DownloadCommand.Execute updates them by reference, and later calls compare them
 * with the download info to skip unchanged data. Reply codes, unresolved references and
 * certificate failures become specific exceptions, and CreateBootProject uses either a file
 * transfer of an encrypted or signed image plus its CRC file, or a boot-project download command.
 */
#pragma warning disable CA1416

namespace PELTELOR.ElreVia.OnlineManager
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.TargetSettings;

	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Utilities;

	public partial class OnlineApplication : IOnlineApplication24, IOnlineInstrumentationProvider, IDebuggableOnlineApplication2, IDisposable, ISupportRecycledDataTags
	{
		/// <summary>
		/// Looks the guid up in the primary project. It throws ArgumentException when there is no
		/// object for the guid, or when the object is not an IDeviceObject, so callers never get
		/// null back.
		/// </summary>
		internal static IDeviceObject GetDeviceObjectFromGuid(Guid guidDeviceObject)
		{
			int handle = ((IProject)APEnvironment.Engine.Projects.PrimaryProject).Handle;
			IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(handle, guidDeviceObject);
			if (metaObj == null)
				throw new ArgumentException("Not a valid object id", "guidDeviceObject");
			IDeviceObject devObj = metaObj.Object as IDeviceObject;
			if (devObj == null)
				throw new ArgumentException(string.Format("DeviceId must be a valid id for an IDeviceObject (instead of a {0})!",
				                                          metaObj.Object.GetType().FullName));
			return devObj;
		}

		private static IDownloadInfo GetDownloadInfo(Guid ApplicationGuid, bool bOnlineChange)
		{
			return APEnvironment.DownloadInfoProvider.GetDownloadInfo(ApplicationGuid, bOnlineChange);
		}

		internal void DownloadInternal(bool bOnlineChange, bool bGenerateCode, BootProjectTransferMode transferMode)
		{
			// Code is generated only when the caller asks for it and the compile service reports
			// the application as out of date. A failed generation throws before any download info
			// is fetched.
			bool bGenerateNecessary = bGenerateCode && !APEnvironment.LMServiceProvider.CompileService.IsUpToDate(ApplicationGuid);
			if (bGenerateNecessary && !APEnvironment.LanguageModelMgr.GenerateCode(ApplicationGuid, bOnlineChange, false))
			    throw new GenerateCodeFailedException(Strings.GenerateCodeFailed);

			IDownloadInfo dli = GetDownloadInfo(ApplicationGuid, bOnlineChange);
			// Null download info means there is nothing to send, and the message names the
			// application.
			if (dli == null)
			    throw new OnlineManagerException(string.Format(Strings.ErrNoDownloadInfo, ApplicationName));

		    DownloadInternal(bOnlineChange, transferMode, dli);
		}

		internal void DownloadInternal(bool bOnlineChange, BootProjectTransferMode transferMode, IDownloadInfo dli)
		{
		    IDeviceObject devObj = GetDeviceObjectFromGuid(DeviceGuid);
			ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
			// -1 stands for no limit when the target settings do not define a maximum source
			// download size. The value is passed on to DownloadCommand.Execute and is shown in the
			// size-exceeded message.
			int maxDownloadSize = -1;
			ITargetSettings2 ts2 = ts as ITargetSettings2;
		    if (ts2 != null && ts2.HasSetting(LocalTargetSettings.MaxSourceDownloadSize.Path))
		        maxDownloadSize = LocalTargetSettings.MaxSourceDownloadSize.GetIntValue(ts);
		    // The compact path is chosen by this target setting alone. That path rejects online
		    // change itself.
		    if (LocalTargetSettings.CompactDownload.GetBoolValue(ts))
			{
			    // The end sync runs only when the beginning sync returned true, because End timing
			    // skips all device checks in DownloadSyncFilesChecked.
			    var fileTransferActive = DownloadSyncFilesChecked(bOnlineChange, SyncOnlineFileTiming.Beginning);
				DownloadCompact(bOnlineChange, dli, transferMode, maxDownloadSize);
			    if (fileTransferActive)
			        DownloadSyncFilesChecked(bOnlineChange, SyncOnlineFileTiming.End);
				OnAfterDownload2(0x30);
			    return;
			}
		    
            var fileTransferActive2 = DownloadSyncFilesChecked(bOnlineChange, SyncOnlineFileTiming.Beginning);
			Download(bOnlineChange, dli, transferMode, maxDownloadSize);
		    if (fileTransferActive2) 
                DownloadSyncFilesChecked(bOnlineChange, SyncOnlineFileTiming.End);

            // Each path reports its own code to OnAfterDownload2: one for compact download, one
            // for online change and one for a full download.
            if (bOnlineChange)
			{
				OnAfterDownload2(6);
			}
			else
			{
				OnAfterDownload2(5);
			}
		}

		/// <summary>
		/// Returns true only when files were synchronised for this timing. A fast online change
		/// always returns false before any check. For End timing the device checks are skipped and
		/// result is set to true, so callers must call End only after Beginning returned true.
		/// </summary>
		private bool DownloadSyncFilesChecked(bool bOnlineChange, SyncOnlineFileTiming timing)
		{
			bool result = false;

            if (bOnlineChange)
			{
				ICompileContext19 compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(this.ApplicationGuid) as ICompileContext19;
				if (compileContext != null && compileContext.bFastOnlineChange)
					return false;
			}

			if (timing == SyncOnlineFileTiming.End)
			{
				result = true;
			}
			else
			{
				IOnlineDevice17 devWithRtsVersion = this.OnlineDevice as IOnlineDevice17;
				if (devWithRtsVersion != null)
				{
					// The device must report a runtime version of at least RTS_VERSION_3550 and a
					// non-empty device object guid. Otherwise result stays false and no files are
					// synchronised.
					if ((devWithRtsVersion.RuntimeSystemVersion >= Constants.RTS_VERSION_3550) && (((IOnlineDevice10)devWithRtsVersion).DeviceObjectGuid != Guid.Empty))
					{
						try
						{
#pragma warning disable 252
							IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ((IOnlineDevice10)devWithRtsVersion).DeviceObjectGuid).Object as IDeviceObject;
#pragma warning restore 252

							ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
							ITargetSettings2 ts2 = ts as ITargetSettings2;
							if (ts2 != null)
							{
								// When the target declares that only explicit features are
								// supported, file transfer counts only if the
								// FileTransferSupported setting exists and is true, and a missing
								// setting leaves result false. In the other cases the setting's
								// value is read directly.
								if (ts2.HasSetting(LocalTargetSettings.OnlyExplicitFeaturesSupported.Path) &&	LocalTargetSettings.OnlyExplicitFeaturesSupported.GetBoolValue(ts))
								{
									if (ts2.HasSetting(LocalTargetSettings.FileTransferSupported.Path))
										result = LocalTargetSettings.FileTransferSupported.GetBoolValue(ts);
								}
								else
								{
									result = LocalTargetSettings.FileTransferSupported.GetBoolValue(ts);
								}
							}
							else
							{
								result = LocalTargetSettings.FileTransferSupported.GetBoolValue(ts);
							}

							if (result)
							{
								// Even with the setting enabled, the live device must also confirm
								// file transfer support.
								if (!FileTransferHelper.CheckFileTransferSupport(this.OnlineDevice))
								{
									result = false;
								}
							}
						}
						catch
						{
							// Any exception while reading the device object or its settings,
							// including a null device object, turns the sync off instead of
							// aborting the download.
							result = false;
						}
					}
				}
			}

			// The transfer runs outside the try, so its exceptions reach the download caller.
			if (result)
				APEnvironment.OnlineMgr.DownloadSyncFiles(this.OnlineDevice as IOnlineDevice17, _onlapplobjectguid, null, timing, bOnlineChange);

			return result;
		}

		/// <summary>
		/// Builds the whole application image in memory with CompactDownloadStream and sends it
		/// with one DownloadCommand. When both the data id and the code id equal those of the last
		/// download, it returns without any transfer.
		/// </summary>
		public void DownloadCompact(bool bOnlineChange, IDownloadInfo dli, BootProjectTransferMode transferMode, int maxDownloadSize = -1)
		{
		    #region Abbruchchecks

			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			// The compact path never supports online change, whatever the target settings say.
			if (bOnlineChange)
			    throw new OnlineManagerException("No online change supported");

			//Abbruch, falls keine Aenderungen vorliegen
			if ((dli.DataId == _guidData) && (dli.CodeId == _guidCode))
				return;

            #endregion

			IDeviceObject devObj = GetDeviceObjectFromGuid(DeviceGuid);
			//Ermittlung des Byte_Order
			bool bByteOrder = false;
			// Only MsbFirst maps to true (big endian). Every other byte order passes false to
			// Generate.
			if (TargetByteOrder == TargetByteOrder.MsbFirst)
				bByteOrder = true;	// Big Endian

			IOnlineApplicationObject5 onlApplObject = GetOnlApplObjectFromGuid(ApplicationGuid) as IOnlineApplicationObject5;

			//Erzeugung des BinaryWriter-Objekts
			BinaryWriter binaryWriter = new BinaryWriter(new ChunkedMemoryStream());

			//Erzeugung des CompactDownloadStream-Objektes
			CompactDownloadStream compactDownload = new CompactDownloadStream(binaryWriter);

			//Aufruf der Funktion Generate des CompactDownloadStreams
            uint writeSize;
			try
			{
                // Generate returns the number of bytes it wrote. That count is later passed to
                // Execute together with the writer that holds them.
                writeSize = compactDownload.Generate(onlApplObject, devObj.DeviceIdentification, bByteOrder, dli);
			} 
            catch(Exception ex)
			{
				// The stream is told about the failure before the exception is translated. The
				// exact message "Code area too short" becomes an out-of-memory exception, any
				// other non-empty message is included in the failure text, and an empty message
				// gives the generic failure.
				compactDownload.Error();
				if (ex.Message == "Code area too short")
					throw new DeviceOutOfMemoryException(Strings.OutOfMemory);
                if (ex.Message != "")
                    throw new OnlineManagerException(string.Format(Strings.DownloadFailedWithDetails, ex.Message));
                throw new OnlineManagerException(Strings.DownloadFailed);
			}

			compactDownload = null;

			//ApplicationState setzen
			if (_appState != ApplicationState.Unknown)
			{
				// The state is reset before the transfer, and listeners are notified only when it
				// actually changed from a known value.
				_appState = ApplicationState.Unknown;
				if (ApplicationStateChanged != null)
					ApplicationStateChanged(this, new OnlineEventArgs(ApplicationGuid));
			}

			//DownloadCommand wird auf dem Binary-Stream ausgefuehrt
			DownloadCommand downloadCommand = new DownloadCommand(this, bOnlineChange, false, transferMode);
			// Execute updates _guidData and _guidCode by reference, so the next unchanged-check
			// compares against this download.
			downloadCommand.Execute(ref _guidData, ref _guidCode, dli, binaryWriter, writeSize, maxDownloadSize);
			binaryWriter.Close();
			ResetForceList();

			// Unresolved references are checked before the reply code, so they are reported even
			// when the reply also carries an error.
			HandleUnresolved(downloadCommand);

			DownloadCompact_HandleReplyError(downloadCommand.Reply, maxDownloadSize);
		}

		/// <summary>
		/// Unlike the compact path, the unchanged-check here applies only to online change, so a
		/// full download always runs. The application state is reset to Unknown only for a full
		/// download.
		/// </summary>
		internal void Download(bool bOnlineChange, IDownloadInfo dli, BootProjectTransferMode transferMode, int maxDownloadSize = -1)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			DownloadCommand downloadCommand = new DownloadCommand(this, bOnlineChange, false, transferMode);

			//Abbruch, falls keine Aenderungen vorliegen
			if (bOnlineChange && (dli.DataId == _guidData) && (dli.CodeId == _guidCode))
				return;

			//ApplicationState anpassen
			if (!bOnlineChange && (_appState != ApplicationState.Unknown))
			{
				_appState = ApplicationState.Unknown;
				if (ApplicationStateChanged != null)
					ApplicationStateChanged(this, new OnlineEventArgs(ApplicationGuid));
			}

			//Execute-Methode des DownloadCommand-Objekts wird aufgerufen
			downloadCommand.Execute(ref _guidData, ref _guidCode, dli, null, 0, maxDownloadSize);
			// The force list is reset right after Execute, before any unresolved-reference or
			// reply error is thrown.
			ResetForceList();

			//Abfrage der unresolved-Listen
			string[] unresolved = downloadCommand.GetUnresolvedReferences();
			SignatureMismatch[] signaturemismatches = downloadCommand.GetSignatureMismatches();
			VersionMismatch[] versionmismatches = downloadCommand.GetVersionMismatches();
			string[] unresolvedApplications = downloadCommand.GetUnresolvedApplications();

			//Behandlung fehlender Xid und falschen Versionen
			if ((unresolved != null && unresolved.Length > 0) || (signaturemismatches != null && signaturemismatches.Length > 0) || (versionmismatches != null && versionmismatches.Length > 0))
				throw new UnresolvedReferencesException2(string.Format(Strings.UnresolvedReferencesException,
				                                                       unresolved.Length,
				                                                       signaturemismatches.Length,
				                                                       versionmismatches.Length),
				                                         unresolved,
				                                         signaturemismatches,
				                                         versionmismatches);

			//Behandlung fehlender Applikationen
			if (unresolvedApplications != null && unresolvedApplications.Length > 0)
				throw new UnresolvedSystemApplicationsException(string.Format(Strings.UnresolvedApplicationException, unresolvedApplications.Length), unresolvedApplications);

			//Behandlung des Download-Fehlers
			string securityException = Strings.X509DeviceAbortedDownload;
			// The base security message names the operation that was aborted: online change or
			// download.
			if (bOnlineChange)
				securityException = Strings.X509DeviceAbortedOnlineChange;

			Download_HandleReplyError(downloadCommand.Reply, securityException, maxDownloadSize);
		}

		/// <summary>
		/// Security codes are checked first, and each one throws with details appended. The
		/// remaining codes map to specific exceptions in order, and any code other than Ok that
		/// matches none of them ends as a generic download failure.
		/// </summary>
		private void Download_HandleReplyError(ERROR error, string securityException, int maxDownloadSize = -1)
		{
		    Download_HandleReplySecurityErrors(error, securityException);

            if (error == ERROR.NoMemory)
		        throw new DeviceOutOfMemoryException(Strings.OutOfMemory);
			if (error == ERROR.AppCreateBootprojectFailed)
			    throw new OnlineManagerException(Strings.CreateBootprojectFailed);
			if (error == ERROR.AppCreateBootprojectFailedDiskFull)
			    throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.ErrNoDiskSpaceOnDevice);
		    if (error == ERROR.MaxSourceDownloadSizeExceeded)
		        throw new OnlineManagerException(string.Format(Strings.Err_MaxSourceDownloadSizeExceeded,maxDownloadSize));
            if (error == ERROR.Exception)
		        throw new OnlineManagerException(Strings.DownloadException);
			if (error == ERROR.AppLoadingCIntegrationModulesFailed)
			    throw new OnlineManagerException(Strings.ErrAppLoadingCIntegrationModules);
			if (error == ERROR.SecurityChecksFailed || error == ERROR.InvalidSequence || error == ERROR.OperationDenied)
				throw new OnlineManagerException(securityException);
			if (error == ERROR.AppReadOnly)
				throw new OnlineManagerException(Strings.Error_ApplicationInReadOnlyMode);
			if (error == ERROR.LicenseExceeded)
			    throw new LicenseExceededException(Strings.Error_LicenseExceeded);
			if (error == ERROR.SignatureMismatch)
			    throw new OnlineManagerException(Strings.Error_SignatureMismatch);
			if (error != ERROR.Ok)
			    throw new OnlineManagerException(Strings.DownloadFailed);
		}

		/// <summary>
		/// The compact variant has no security, read-only, license or signature mapping. A non-Ok
		/// code it does not know is written to debug output with the runtime code before the
		/// generic failure is thrown.
		/// </summary>
		private void DownloadCompact_HandleReplyError(ERROR error, int maxDownloadSize = -1)
		{
            if (error == ERROR.NoMemory)
		        throw new DeviceOutOfMemoryException(Strings.OutOfMemory);
			if (error == ERROR.AppCreateBootprojectFailed)
			    throw new OnlineManagerException(Strings.CreateBootprojectFailed);
			if (error == ERROR.AppCreateBootprojectFailedDiskFull)
			    throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.ErrNoDiskSpaceOnDevice);
		    if (error == ERROR.MaxSourceDownloadSizeExceeded)
		        throw new OnlineManagerException(string.Format(Strings.Err_MaxSourceDownloadSizeExceeded, maxDownloadSize));
            if (error == ERROR.Exception)
		        throw new OnlineManagerException(Strings.DownloadException);
			if (error != ERROR.Ok)
		    {
		        Debug.WriteLine(string.Format(Strings.DownloadFailedWithDetails, "Runtime error code: " + error.ToString()));
		        throw new OnlineManagerException(Strings.DownloadFailed);
			}
		}

		/// <summary>
		/// Appends a blank line, the reason and, where one exists, a hint to the base message. For
		/// codes that are not security-related it returns without throwing and leaves them to the
		/// caller's checks.
		/// </summary>
		private void Download_HandleReplySecurityErrors(ERROR error, string securityException)
		{
			if (error == ERROR.ERR_CERT_MISSING)
			{
				securityException += (Environment.NewLine + Environment.NewLine + Strings.X509Err_DecryptCertMissing
					+ " " + Strings.X509Help_CheckEncryptionSettings);
				throw new OnlineManagerException(securityException);
			}
			if (error == ERROR.AppDecryptionFailed)
			{
				securityException += (Environment.NewLine + Environment.NewLine + Strings.X509Err_DecryptFailed);
				throw new OnlineManagerException(securityException);
			}
			if (error == ERROR.AppEncryptionMissing)
			{
				securityException += (Environment.NewLine + Environment.NewLine + Strings.X509Err_NotEncrypted
					+ " " + Strings.X509Help_CheckEncryptionSettings);
				throw new OnlineManagerException(securityException);
			}
			if (error == ERROR.ERR_CERT_UNTRUSTED)
			{
				securityException += (Environment.NewLine + Environment.NewLine + Strings.X509Err_SignatureCertUntrusted
					+ " " + Strings.X509Help_SelectDifferentSignatureCert);
				throw new OnlineManagerException(securityException);
			}
			if (error == ERROR.AppSignatureMismatch)
			{
				securityException += (Environment.NewLine + Environment.NewLine + Strings.X509Err_SignatureInvalid);
				throw new OnlineManagerException(securityException);
			}
			if (error == ERROR.AppSignatureMissing)
			{
				securityException += (Environment.NewLine + Environment.NewLine + Strings.X509Err_SignatureMissing
					+ " " + Strings.X509Help_CheckEncryptionSettings);
				throw new OnlineManagerException(securityException);
			}
			if (error == ERROR.AppEncryptionAndSignatureMissing)
			{
				securityException += (Environment.NewLine + Environment.NewLine + Strings.X509Err_NotEncryptedAndSigned
					+ " " + Strings.X509Help_CheckEncryptionSettings);
				throw new OnlineManagerException(securityException);
			}
		}

		/// <summary>
		/// Runs the same checks as Download, for the compact path. Missing references and
		/// mismatches are reported before missing applications.
		/// </summary>
		private void HandleUnresolved(DownloadCommand cmd)
		{
			//Abfragen der unresolved-Listen
			string[] unresolved = cmd.GetUnresolvedReferences();
			SignatureMismatch[] signaturemismatches = cmd.GetSignatureMismatches();
			VersionMismatch[] versionmismatches = cmd.GetVersionMismatches();
			string[] unresolvedApplications = cmd.GetUnresolvedApplications();

			//Behandlung fehlender Xid und falschen Versionen
			if ((unresolved != null && unresolved.Length > 0) || (signaturemismatches != null && signaturemismatches.Length > 0) || (versionmismatches != null && versionmismatches.Length > 0))
				throw new UnresolvedReferencesException2(string.Format(Strings.UnresolvedReferencesException,
				                                                       unresolved.Length,
				                                                       signaturemismatches.Length,
				                                                       versionmismatches.Length),
				                                         unresolved,
				                                         signaturemismatches,
				                                         versionmismatches);

			//Behandlung fehlender Applikationen
			if (unresolvedApplications != null && unresolvedApplications.Length > 0)
				throw new UnresolvedSystemApplicationsException(string.Format(Strings.UnresolvedApplicationException, unresolvedApplications.Length), unresolvedApplications);
		}

		/// <summary>
		/// File transfer is used when the application object asks for X.509 encryption or signing,
		/// and the download command is used otherwise. The resulting code is mapped to exceptions,
		/// and only on Ok do the after-download notification and the boot duplicate creation
		/// happen.
		/// </summary>
		public void CreateBootProject()
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);

			ERROR err = ERROR.Ok;

			IOnlineApplicationObject9 oao = OnlApplObject as IOnlineApplicationObject9;
			if (oao != null && (oao.EncryptedDownloadWithX509Certificates || oao.SignDownloadWithX509Certificate))
			{
				// Ok is passed in as the starting value and is returned unchanged unless the
				// transfer fails.
				err = CreateBootApp_HandleEncryptedApplication(err);
			}
			else
			{
				err = CreateBootApp_HandleUnencryptedApplication();
			}

			if (err == ERROR.NoMemory)
				throw new DeviceOutOfMemoryException(Strings.OutOfMemory);
			if (err == ERROR.AppCreateBootprojectFailed)
				throw new OnlineManagerException(Strings.CreateBootprojectFailed);
			if (err == ERROR.AppCreateBootprojectFailedDiskFull)
				throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.ErrNoDiskSpaceOnDevice);
			if (err == ERROR.AppNotCreated)
				throw new OnlineManagerException(Strings.NotPresent);
			if (err == ERROR.LicenseExceeded)
				throw new LicenseExceededException(Strings.Error_LicenseExceeded);
			if (err != ERROR.Ok)
				throw new OnlineManagerException(Strings.DownloadFailed);
			OnAfterDownload2(35);

			APEnvironment.LanguageModelMgr.CreateBootDuplicate(this.ApplicationGuid);
		}

		private ERROR CreateBootApp_HandleEncryptedApplication(ERROR err)
		{
			IOnlineDevice6 dev = this.OnlineDevice as IOnlineDevice6;
			if (dev == null)
				throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.X509OpAborted_MissingFeatureSupport);

			// In this case no directory listing is read, and the files are written with an empty
			// path prefix.
			if (Helper.ReadConfigString(this.OnlineDevice as IOnlineDevice5, "SysFile", "PlcLogicPrefix") == "-1")
			{
				err = CreateBootApp_HandleEncryptedApplication_DoFileTransfer(err, ""); //$PlcLogic is root
				return err;
			}

			// The $PlcLogic$ listing decides where the files go, and the first matching entry
			// wins. For an application "App1", an entry "App1.app" gives "$PlcLogic$/App1.app",
			// while a directory "App1" gives "$PlcLogic$/App1/App1.app".
			IDirInfo[] dirs = FileTransferHelper.GetDirectoryInfos(dev.CreateDirFunctionService(), "$PlcLogic$");
			string rtsPath;
			bool bAppDirExists = false;
			bool bAppFileExists = false;
			if (dirs != null)
			{
				foreach (IDirInfo dir in dirs)
				{
					if (dir.Name == this.ApplicationName + ".app")
					{
						bAppFileExists = true;
						break;
					}
					if (dir.Name == this.ApplicationName)
					{
						bAppDirExists = true;
						break;
					}
				}
			}

			// When neither entry exists, or no listing came back, the device is treated as lacking
			// the feature.
			if (!bAppDirExists && !bAppFileExists)
				throw new OnlineManagerException(Strings.CreateBootprojectFailed + ". " + Strings.X509OpAborted_MissingFeatureSupport + " (PlcLogic)");

			if (bAppFileExists)
				rtsPath = @"$PlcLogic$/";
			else
				rtsPath = @"$PlcLogic$/" + this.ApplicationName + @"/";

			err = CreateBootApp_HandleEncryptedApplication_DoFileTransfer(err, rtsPath);
			return err;
		}

		/// <summary>
		/// Streams the encrypted boot image into memory, builds its CRC stream, downloads both
		/// files and registers the boot application. Any exception is written to debug output and
		/// becomes AppCreateBootprojectFailed, and the progress operation is finished in every
		/// case.
		/// </summary>
		private ERROR CreateBootApp_HandleEncryptedApplication_DoFileTransfer(ERROR err, string stRtsPath)
		{
			IProgressCallback progressCallback = null;

			try
			{
				progressCallback = APEnvironment.Engine.StartLengthyOperation();
				progressCallback.Abortable = true;

				using (MemoryStream ms_encryptedApp = new MemoryStream()) // the actual encrypted application and the signature, but not the .crc
				{
					BinaryWriter bwEncApp = new BinaryWriter(ms_encryptedApp);
					StreamDownloadCommand(bwEncApp, true /*bCreateBootProject*/);

					// Flushing and rewinding are needed so that GenerateCRCStream reads the
					// complete image from its start.
					bwEncApp.Flush();
					bwEncApp.BaseStream.Flush();
					ms_encryptedApp.Position = 0;
					using (MemoryStream ms_crc = new MemoryStream())
					{
						GenerateCRCStream(ms_encryptedApp, ms_crc);

						// Both streams are rewound again, because CRC generation consumed the
						// image stream and writing left the CRC stream at its end.
						ms_encryptedApp.Position = 0;
						ms_crc.Position = 0;

						string fileName = ApplicationName + ".app";
						string fileDest = stRtsPath + fileName;
						// The .app file is sent first, then its .crc file into the same directory.
						Helper.DownloadSingleFile(this.OnlineDevice as IOnlineDevice2, ms_encryptedApp, fileName, fileDest, progressCallback);

						fileName = ApplicationName + ".crc";
						fileDest = stRtsPath + fileName;
						Helper.DownloadSingleFile(this.OnlineDevice as IOnlineDevice2, ms_crc, fileName, fileDest, progressCallback);
					}
				}

				((IOnlineDevice6)this.OnlineDevice).RegisterBootApplication(ApplicationName);
				progressCallback.NextTask(Strings.ProgressFinishDownload, 0, "");
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message);
				err = ERROR.AppCreateBootprojectFailed;
			}
			finally
			{
				if (progressCallback != null)
					progressCallback.Finish();
			}

			return err;
		}

		private ERROR CreateBootApp_HandleUnencryptedApplication()
		{
			// Uses the boot-project download info and local empty ids, so the instance's _guidData
			// and _guidCode are not changed.
			IDownloadInfo dli = APEnvironment.LanguageModelMgr.GetOnlineBootProjectInfo(this.ApplicationGuid);
			DownloadCommand downloadCommand = new DownloadCommand(this, false, true, 0);
			Guid dataId = Guid.Empty;
            Guid codeId = Guid.Empty;
			downloadCommand.Execute(ref dataId, ref codeId, dli, null, 0, -1);

			// A runtime that does not implement the service gets its own message instead of a
			// reply-code mapping.
			if (downloadCommand.ServiceNotImplemented)
			{
				throw new OnlineManagerException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CreateBootProjectNotImplemented"));
			}

			ResetForceList();

			//Abfrage der unresolved-Listen
			string[] unresolved = downloadCommand.GetUnresolvedReferences();
			SignatureMismatch[] signaturemismatches = downloadCommand.GetSignatureMismatches();
			VersionMismatch[] versionmismatches = downloadCommand.GetVersionMismatches();
			if ((unresolved != null && unresolved.Length > 0) || (signaturemismatches != null && signaturemismatches.Length > 0) || (versionmismatches != null && versionmismatches.Length > 0))
				throw new UnresolvedReferencesException2(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UnresolvedReferencesException"), unresolved.Length, signaturemismatches.Length, versionmismatches.Length), unresolved, signaturemismatches, versionmismatches);

			// The reply is mapped to exceptions by CreateBootProject. Unresolved applications are
			// not checked on this path.
			return downloadCommand.Reply;
		}

		public IAsyncResult BeginDownload(AsyncCallback callback, object state, bool bOnlineChange)
		{
			return null;
		}

		public void EndDownload(IAsyncResult asyncResult)
		{
		}
	}
}
