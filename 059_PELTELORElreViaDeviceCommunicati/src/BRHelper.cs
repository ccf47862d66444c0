/*
 * Static helpers for backing up and restoring a controller. They convert packed device
 * identification and version values to and from strings, and move files between host and device by
 * polling an asynchronous transfer while feeding an IProgressCallback. They also pack host files
 * into a zip archive and send tagged services that save or restore retain data, read the runtime
 * version and list running applications. Boot applications are found by pairing .APP and .CRC
 * entries of a backup, then restored and written as numbered CmpApp configuration entries. Methods
 * that connect use SharedConnect with a fresh owner object and release it in finally; the retain
 * and version services do not connect on their own.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region namespaces

	using System;

	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Device;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Online;

	using System.IO;
	using System.IO.Compression;
	using System.Globalization;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core.Objects;
	#endregion

	#region helpers

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "FENVAVEL-83319")]
	internal static class BRHelper
	{
		#region online command constants

		/// <summary>
		/// Each reply group equals its request group plus 128, as with 32 and 160 here and 2 and
		/// 130 further down.
		/// </summary>
		internal const long SG_BACKUP = 32;
		internal const long SG_BACKUP_REPLY = 160;

		internal const int SRV_BACKUP_CAPABILITIES = 1;
		internal const int SRV_BACKUP_INFO = 2;
		internal const int SRV_BACKUP_START = 3;
		internal const int SRV_BACKUP_END = 4;
		internal const int SRV_RESTORE_REQ = 5;
		internal const int SRV_RESTORE_START = 6;
		internal const int SRV_RESTORE_END = 7;

		internal const int TAG_GLOBAL_ERROR = 0xff7f;
		internal const int TAGBACKUP_GLOBAL_BLOCK = 142;
		internal const int TAGBACKUP_COMMAND = 15;
		internal const int TAGBACKUP_STATUS = 16;
		internal const int TAGBACKUP_DEVICE_INFO_BLOCK = 145;
		internal const int TAGBACKUP_APPLICATION_INFO_BLOCK = 146;
		internal const int TAGBACKUP_CMP_INFO_BLOCK = 147;
		internal const int TAGBACKUP_TARGET_IDENT = 20;
		internal const int TAGBACKUP_FILE_ENTRY = 21;
		internal const int TAGBACKUP_NAME = 22;
		internal const int TAGBACKUP_HANDLE = 23;

		internal const uint CMDBACKUP_NORMAL = 0x00;
		internal const uint CMDBACKUP_START = 0x01;
		internal const uint CMDBACKUP_CONTINUE = 0x02;
		internal const uint CMDBACKUP_ABORT = 0x03;
		internal const uint CMDBACKUP_FORCE = 0x04;

		/// <summary>
		/// Application-group services used by SaveRetains and RestoreRetains; a reply is evaluated
		/// only when its header carries COMMAND_GROUP_APP_REPLY.
		/// </summary>
		private const UInt16 COMMAND_GROUP_APP = 2;
		private const UInt16 COMMAND_GROUP_APP_REPLY = 130;
		private const UInt16 SRV_SAVE_RETAINS = 54;
		private const UInt16 SRV_RESTORE_RETAINS = 55;
		private const int TAG_APPL_RETAIN_STATE = 20;
		private const int TAG_BOOTPROJECT_APP_NAME = 112;

		/// <summary>
		/// Reply tag holding a UInt16 result; only RESULT_OK (0) counts as success.
		/// </summary>
		private const int TAG_SERVICE_RESULT = 1;
		private const UInt16 RESULT_OK = 0;
		#endregion

		#region constants

		/// <summary>
		/// Chunk size for AddFileToZip: host files are read and written 16384 bytes at a time.
		/// </summary>
		internal const int BUFFER_SIZE_16K = 16384;

		/// <summary>
		/// OPTIONAL is the absence of bits, so an entry that is mandatory and also needs a stop
		/// carries 0x01 | 0x02 = 0x03.
		/// </summary>
		internal const uint BACKUP_BIT_OPTIONAL = 0x00;
		internal const uint BACKUP_BIT_MANDATORY = 0x01;
		internal const uint BACKUP_BIT_REQUIRES_STOP = 0x02;

		/// <summary>
		/// FLAG_FILE sets no bit; only FLAG_DIRECTORY contributes a bit, 0x02.
		/// </summary>
		internal const uint FLAG_DIRECTORY = 0x02;
		internal const uint FLAG_FILE = 0x00;

		internal const string PLC_LOGIC_PLACEHOLDER = @"$PlcLogic$";
		internal const string BACKUP_FILE_PATH = @"$TBF$";
		internal const string NO_INFO = "-";
		internal const string NO_BYTES = "0 bytes";

		// device identification

		internal const string DEVICE_TYPE = "DEVICE_TYPE=";
		internal const string DEVICE_ID = "DEVICE_ID=";
		internal const string DEVICE_VERSION = "DEVICE_VERSION=";
		
		// backup modes

		internal const string MODE_APP = "APP";
		internal const string MODE_FW = "FW";
		internal const string MODE_SIMPLE = "SIMPLE";
		internal const string BACKUP_MODE = "BACKUP_MODE=";

		// file flags

		internal const string STOP = "STOP";
		internal const string MANDATORY = "MANDATORY";
		internal const string OPTIONAL = "OPTIONAL";

		internal const string OK = "OK";
		
		// file extensions / identifiers 

		internal const string EXTENSION_CRC = ".CRC";
		internal const string EXTENSION_APP = ".APP";

		// tbf file content identifiers

		internal const string COMMENT_IDENTIFIER = "{COMMENT}";

		// tbf file names

		internal const string TEMP_DIRECTORY = "BackupAndRestoreFiles";
		internal const string META_INFO_FILE = "meta.info";

		internal const string BACKUP_FILE_EXTENSION = ".tbf";
		/// <summary>
		/// Filter in the WinForms file dialog format, where description and pattern alternate
		/// separated by '|', giving two choices.
		/// </summary>
		internal const string BACKUP_FILE_FILTER = "Backup Files|*.tbf|All files|*.*";
		#endregion

		#region methods

		/// <summary>
		/// Returns null unless all three strings parse as unsigned decimal integers; hexadecimal
		/// text, a negative number or null fails the parse.
		/// </summary>
		internal static IDeviceIdentification CreateDeviceIdentification(string stType, string stID, string stVersion)
		{
			uint type, id, version;

			if (uint.TryParse(stType, out type)
				&& uint.TryParse(stID, out id)
				&& uint.TryParse(stVersion, out version))
			{
				return CreateDeviceIdentification(type, id, version);
			}

			return null;
		}

		/// <summary>
		/// Widens each value to long for the DeviceIdentification constructor; any exception it
		/// throws is swallowed and reported as null, so callers must check the result.
		/// </summary>
		internal static IDeviceIdentification CreateDeviceIdentification(uint uiType, uint uiID, uint uiVersion)
		{
			try
			{
				return new DeviceIdentification((long)uiType, (long)uiID, (long)uiVersion);				
			}
			catch
			{			
			}

			return null;
		}

		/// <summary>
		/// Unpacks one byte per component from most to least significant: 50661376 (0x03050800)
		/// gives 3.5.8.0. Text that is not an unsigned decimal integer yields 0.0.0.0.
		/// </summary>
		internal static Version GetVersionFromRawString(string stRawVersion)
		{
			Version result = new Version(0, 0, 0, 0);
			uint uiVersion;

			if (uint.TryParse(stRawVersion, out uiVersion))
			{
				try
				{
					result = new Version((int)((uiVersion >> 24) & 0xff),
										(int)((uiVersion >> 16) & 0xff),
										(int)((uiVersion >> 8) & 0xff),
										(int)(uiVersion & 0xff));
				}
				catch
				{				
				}
			}

			return result;
		}

		internal static string GetRawStringFromVersion(Version version)
		{
			uint nVersion = (uint)((version.Major << 24) + (version.Minor << 16) + (version.Build << 8) + version.Revision);

			if (nVersion < 0)
			{
				return "0";
			}

			return nVersion.ToString();
		}

		/// <summary>
		/// Parses the first four characters and the rest as hexadecimal and joins them as high and
		/// low 16 bits: "00011234" gives (1&lt;&lt;16)+0x1234 = 70196. Null, non-hex input or input
		/// of four characters or fewer leaves the value at 0, returned as "0".
		/// </summary>
		internal static string GetRawIDfromIDString(string stID)
		{
			uint uiID = 0;

			try
			{
				uiID = (uint.Parse(stID.Substring(0, 4), NumberStyles.HexNumber) << 16) + uint.Parse(stID.Substring(4), NumberStyles.HexNumber);
			}
			catch
			{
			}

			return uiID.ToString();
		}

		/// <summary>
		/// Above 10,000,000 bytes the size is shown in whole MB, above 10,000 in whole KB, both
		/// truncated, with the exact count appended. For example, 20000 gives "19 KB (20000 bytes)"
		/// and 15000000 gives "14 MB (15000000 bytes)", while 10000 stays "10000 bytes".
		/// </summary>
		internal static string GetWellFormattedFileSize(long nSize)
		{
			string stHelper = nSize.ToString() + " bytes";

			if (nSize > 10000000)
			{
				stHelper = (nSize / 1048576) + " MB (" + nSize + " bytes)";
			}
			else if (nSize > 10000)
			{
				stHelper = (nSize / 1024) + " KB (" + nSize + " bytes)";
			}

			return stHelper;
		}		

		/// <summary>
		/// Builds &lt;temp&gt;\&lt;product path component&gt;\BackupAndRestoreFiles\&lt;suffix&gt;
		/// and creates it, with any missing parent folders, when absent; an existing directory is
		/// reused with its current contents.
		/// </summary>
		internal static string GetTempDirectory(string stSuffix)
		{
			string stHelper = Path.GetTempPath();

			stHelper = Path.Combine(stHelper, ((IEngine3)APEnvironment.Engine).OEMCustomization.ProductPathComponent);
			stHelper = Path.Combine(stHelper, TEMP_DIRECTORY);
			stHelper = Path.Combine(stHelper, stSuffix);

			if (!Directory.Exists(stHelper))
			{
				Directory.CreateDirectory(stHelper);
			}

			return stHelper;
		}

		/// <summary>
		/// Sends a host file to stPathRts on the device and blocks until the transfer ends, pumping
		/// WinForms messages meanwhile. Returns true on success; failures surface as exceptions,
		/// where OnlineManagerException and CancelledByUserException pass through and anything else
		/// becomes BackupAndRestoreException naming the device path.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
		internal static bool ExecuteFileTransferToDevice(IOnlineDevice10 online,
														string stPathHost,
														string stPathRts,
														IProgressCallback callback)
		{
			try
			{				
				long nPosition = 0;
				long nTotalSize = -1;
				long nOldPosition = 0;

				AuthFileStream stream = new AuthFileStream(stPathHost, FileMode.Open);

				if (callback != null)
				{
					// The full file length is the task's total, so the byte increments reported in
					// the loop add up to it.
					callback.NextTask(Strings.FileTransfer + ": " + stPathRts, (int)stream.Length, " bytes");
				}

				IFileDownload2 fileTransfer2 = null;
				IAsyncResult result = null;

				try
				{
					fileTransfer2 = online.CreateFileDownload(stream, stPathRts) as IFileDownload2;

					ICheckedFileTransfer checkedFileTransfer = fileTransfer2 as ICheckedFileTransfer;
					// Checked transfer is switched off only when the transfer object supports it;
					// otherwise the transfer runs as created.
					checkedFileTransfer?.DisableCheckedFileTransfer();

					result = fileTransfer2.BeginDownload(true, null, null);

					// Polls every 10 ms instead of blocking, so progress can be shown, abort
					// requests noticed and the UI kept responsive through Application.DoEvents.
					while (!result.AsyncWaitHandle.WaitOne(10, false))
					{
						fileTransfer2.GetProgress(result, out DownloadProgress progress, out nPosition, out nTotalSize);

						if (callback != null)
						{
							switch (progress)
							{
								case DownloadProgress.GetInfo: callback.TaskProgress(Strings.ReadingFileInfo, 0); break;
								case DownloadProgress.Initialize: callback.TaskProgress(Strings.FileTransferInitialize, 0); break;
								case DownloadProgress.Download:
									// TaskProgress takes increments, not positions: positions 4096
									// then 12288 are reported as 4096 and then 8192.
									callback.TaskProgress(Strings.FileTransferDownload, (int)(nPosition - nOldPosition));
									nOldPosition = nPosition;
									break;
								case DownloadProgress.Finish: callback.TaskProgress(Strings.FileTansferFinish, 0); break;
							}

							if (callback.Aborting)
							{
								// The running transfer is cancelled before throwing, and the
								// finally below still closes the host file.
								fileTransfer2.CancelDownload(result);
								throw new PELTELOR.ElreVia.Core.CancelledByUserException();
							}
						}

						Application.DoEvents();
					}
				}
				catch (Exception ex)
				{
					result = null;
					throw ex;
				}
				finally
				{
					stream.Close();
				}

				// Reached only after the wait handle signalled; EndDownload completes the
				// operation and raises any transfer error, which the outer handler then maps.
				fileTransfer2.EndDownload(result);
			}
			catch (Exception ex)
			{
				if (ex is OnlineManagerException || ex is CancelledByUserException)
				{
					throw ex;
				}
				else
				{
					throw new BackupAndRestoreException(string.Format(Strings.BackupAndRestore_Aborting_FileTransferFailed, stPathRts));
				}
			}

			return true;
		}

		/// <summary>
		/// Fetches stPathRts from the device into stPathHost, creating or overwriting the host
		/// file, with the same polling, abort handling and exception mapping as
		/// ExecuteFileTransferToDevice.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
		internal static bool ExecuteFileTransferFromDevice(IOnlineDevice10 online,
															string stPathHost,
															string stPathRts,
															IProgressCallback callback)
		{
			try
			{				
				AuthFileStream stream = new AuthFileStream(stPathHost, FileMode.Create);
				long nPosition = 0, nTotalSize = -1, nOldPosition = 0;

				bool bFirstTimeAfterGetFileInfo = true;

				IFileUpload2 fileTransfer2 = null;
				IAsyncResult result = null;
				try
				{
					fileTransfer2 = online.CreateFileUpload(stream, stPathRts) as IFileUpload2;
					IFileUpload3 fileTransfer3 = fileTransfer2 as IFileUpload3;
					// The host path is handed over only when the transfer supports IFileUpload3.
					fileTransfer3?.SetHostPath(stPathHost);

					ICheckedFileTransfer checkedFileTransfer = fileTransfer2 as ICheckedFileTransfer;
					checkedFileTransfer?.DisableCheckedFileTransfer();

					result = fileTransfer2.BeginUpload(true, null, null);

					if (callback != null)
					{
						// The size is unknown until the device reports it, so the task starts with
						// total -1 and no unit.
						callback.NextTask(Strings.FileTransfer + ": " + stPathRts, -1, "");
					}

					while (!result.AsyncWaitHandle.WaitOne(10, false))
					{
						fileTransfer2.GetProgress(result, out UploadProgress progress, out nPosition, out nTotalSize);

						if (callback != null)
						{
							switch (progress)
							{
								case UploadProgress.GetInfo:
									callback.TaskProgress(Strings.ReadingFileInfo, 0);
									break;

								case UploadProgress.Initialize:
									callback.TaskProgress(Strings.FileTransferInitialize, 0);
									break;

								case UploadProgress.Upload:
									// On the first Upload progress the task is announced again
									// with the size the device reported; the flag keeps this from
									// repeating on later polls.
									if (bFirstTimeAfterGetFileInfo)
									{
										callback.NextTask(Strings.FileTransfer + ": " + stPathRts, (int)nTotalSize, " bytes");
										bFirstTimeAfterGetFileInfo = false;
									}
									callback.TaskProgress(Strings.FileTransferUpload, (int)(nPosition - nOldPosition));
									nOldPosition = nPosition;
									break;

								case UploadProgress.Finish:
									callback.TaskProgress(Strings.FileTansferFinish, 0);
									break;
							}

							if (callback.Aborting)
							{
								fileTransfer2.CancelUpload(result);
								throw new CancelledByUserException();
							}
						}

						Application.DoEvents();
					}
				}
				catch (Exception ex)
				{
					result = null;
					throw ex;
				}
				finally
				{
					stream.Close();
				}

				fileTransfer2.EndUpload(result);
			}
			catch (Exception ex)
			{
				if (ex is OnlineManagerException || ex is CancelledByUserException)
				{
					throw;
				}
				else
				{
					throw new BackupAndRestoreException(string.Format(Strings.BackupAndRestore_Aborting_FileTransferFailed, stPathRts));
				}
			}

			return true;
		}

		/// <summary>
		/// Copies a host file into a new zip entry named stEntryName, keeping the host file's last
		/// write time. Each chunk is reported to the callback before it is written. If the callback
		/// is aborting, copying stops without an exception and the entry keeps the bytes written so
		/// far; the input file is closed in finally either way.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Automation Platform", "AP0034:Use static methods from PELTELOR.ElreVia.Utilities.AuthFile instead of using System.IO.File.", Justification = "FENVAVEL-83319")]
		internal static void AddFileToZip(ZipArchive stream, string stHostFilaAndPath, string stEntryName, IProgressCallback callback)
		{
			AuthFileStream fIn = null;
			try
			{
				fIn = AuthFile.OpenRead(stHostFilaAndPath);
				
				byte[] buffer = new byte[BUFFER_SIZE_16K];

				ZipArchiveEntry entry = stream.CreateEntry(stEntryName);
				entry.LastWriteTime = File.GetLastWriteTime(stHostFilaAndPath);

				using (Stream fOut = entry.Open())
				{					
					int nCount = 0;

					while (true)
					{
						nCount = fIn.Read(buffer, 0, BUFFER_SIZE_16K);
						
						if (nCount == 0)
						{
							break;
						}

						if (callback != null)
						{
							if (callback.Aborting)
							{
								break;
							}

							callback.TaskProgress(Strings.BackupAndRestore_ZippingFile, nCount);
						}

						fOut.Write(buffer, 0, nCount);
					}
				}
			}
			finally
			{
				if (fIn != null)
				{
					fIn.Close();
				}
			}
		}

		/// <summary>
		/// Returns the base names of boot applications that appear in the backup with two matching
		/// files, normally an .APP and a .CRC. Throws ArgumentException when info is null.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
		internal static IList<string> GetValidBootApplications(IBackupAndRestoreInformation info)
		{
			if (info == null)
			{
				throw new ArgumentException("Backup Info is null!");
			}

			LDictionary<string, bool> dictFilesFound = new LDictionary<string, bool>();
			IList<string> result = new LList<string>();

			foreach (IBackupFileEntry file in info.FileEntries)
			{
				// Device paths use '/', so they are turned into '\' for Path.GetFileName to find
				// the last segment: "apps/Application.app" gives "Application.app".
				string fileName = Path.GetFileName(file.Path.Replace("/", "\\"));
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);

				// Names with more than one dot, such as "App.v2.app", are skipped, so only plain
				// name.ext files take part.
				if (fileName.IndexOf(".") != fileName.LastIndexOf("."))
				{
					continue;
				}

				// Extensions are compared upper-cased, so .app and .APP both match. The first file
				// with a base name adds it as false, and a second .APP or .CRC file with that name
				// flips it to true. For example, "Application.app" followed by "Application.crc"
				// returns "Application".
				if (fileName.ToUpperInvariant().EndsWith(EXTENSION_APP))
				{
					if (dictFilesFound.ContainsKey(fileNameWithoutExtension))
					{
						dictFilesFound[fileNameWithoutExtension] = true;
					}
					else
					{
						dictFilesFound.Add(fileNameWithoutExtension, false);
					}
				}
				else if (fileName.ToUpperInvariant().EndsWith(EXTENSION_CRC))
				{
					if (dictFilesFound.ContainsKey(fileNameWithoutExtension))
					{
						dictFilesFound[fileNameWithoutExtension] = true;
					}
					else
					{
						dictFilesFound.Add(fileNameWithoutExtension, false);
					}
				}
			}

			foreach (KeyValuePair<string, bool> pair in dictFilesFound)
			{
				if (pair.Value)
				{
					result.Add(pair.Key);
				}
			}

			return result;
		}

		/// <summary>
		/// Collects the names of all objects in the primary project whose object type implements
		/// IApplicationObject, in the order the object manager yields them.
		/// </summary>
		internal static IList<string> GetAllApplicationsInProject()
		{
			IList<string> apps = new List<string>();
			int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			foreach (Guid guidObjectID in APEnvironment.ObjectMgr.GetAllObjects(nHandle))
			{
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, guidObjectID);

				// Check if object implements IApplicationObject
				if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(metaObject.ObjectType))
				{
					apps.Add(metaObject.Name);
				}
			}

			return apps;
		}

		/// <summary>
		/// Connects and restores retain data for the given applications. When bActivateBootApps is
		/// set and the list is not empty, it also rewrites the boot application list in the CmpApp
		/// configuration section. stActivatedApps receives one " - name" line per written
		/// application and stays empty otherwise.
		/// </summary>
		internal static void ActivateBootApplicationsAndRetains(IOnlineDevice10 online, IList<string> validApplications, bool bActivateBootApps, out string stActivatedApps)
		{
			stActivatedApps = "";

			if (online == null || validApplications == null)
			{
				throw new ArgumentException("Online device or application info is null!");
			}

			object owner = new object();

			try
			{
				online.SharedConnect(owner);

				// Restore retains

				RestoreRetains(online, validApplications);

				if (bActivateBootApps && validApplications.Count > 0)
				{
					// Entries Application.10 down to Application.1 are removed first, so earlier
					// entries in that range do not remain beside the new ones.
					for (int i = 10; i > 0; i--)
					{
						GatewayConfig.ConfigHandler.RemoveConfigString(online, "CmpApp", "Application." + i.ToString());
					}

					// Write new configstring entries

					int nCount = 1;

					// Entries are numbered from 1 in list order: three applications become
					// Application.1, Application.2 and Application.3.
					foreach (string app in validApplications)
					{
						GatewayConfig.ConfigHandler.WriteConfigString(online, "CmpApp", "Application." + nCount.ToString(), app);

						nCount++;

						stActivatedApps += " - " + app + Environment.NewLine;
					}
				}
			}
			finally
			{
				if (online.IsConnected)
				{
					online.SharedDisconnect(owner);
				}
			}
		}

		/// <summary>
		/// Reports applications that are running, in single-cycle mode, or stopped at a breakpoint
		/// or debug step, with a localized state text per name; other states are left out. Returns
		/// true if at least one application was found.
		/// </summary>
		internal static bool CheckIfAnyAppIsRunning(IOnlineDevice10 online, out IList<string> listNames, out IList<string> listStates)
		{		
			if (online == null)
			{
				throw new ArgumentException("Online device must not be null!");
			}

			listNames = new LList<string>();
			listStates = new LList<string>();

			string[] rgAppNames;
			ApplicationState[] rgAppStates;

			object owner = new object();

			try
			{
				online.SharedConnect(owner);		
				// Only the list read happens while connected; the connection is released before
				// the states are evaluated.
				online.ReadApplicationList(out rgAppNames, out rgAppStates);
			}
			finally
			{
				if (online.IsConnected)
				{
					online.SharedDisconnect(owner);
				}
			}

			bool bRet = false;

			// If either array is missing or their lengths differ, nothing is evaluated and the
			// method returns false with empty lists.
			if (rgAppStates != null && rgAppNames != null && rgAppNames.Length == rgAppStates.Length)
			{
				for (int i = 0; i < rgAppStates.Length; i++)
				{
					if (rgAppStates[i] == ApplicationState.run)
					{
						listNames.Add(rgAppNames[i]);
						listStates.Add(Strings.Application_State_Run);
						bRet = true;
					}
					else if (rgAppStates[i] == ApplicationState.single_cycle)
					{
						listNames.Add(rgAppNames[i]);
						listStates.Add(Strings.Application_State_Single_Cycle);
						bRet = true;
					}
					else if (rgAppStates[i] == ApplicationState.halt_on_bp || rgAppStates[i] == ApplicationState.debug_step)
					{
						listNames.Add(rgAppNames[i]);
						listStates.Add(Strings.Application_State_Breakpoint);
						bRet = true;
					}
				}
			}

			return bRet;
		}

		/// <summary>
		/// Asks the device to save retain data in the given state over a connection the caller
		/// holds. Returns true only when the reply is in the application reply group and carries
		/// result 0.
		/// </summary>
		internal static bool SaveRetains(IOnlineDevice10 connectedOnlineDevice, RetainState state)
		{
			bool bRet = false;

			try
			{
				ITaggedServiceWriter saveRetainsRequest = connectedOnlineDevice.CreateService(COMMAND_GROUP_APP, SRV_SAVE_RETAINS);
				IDataNodeWriter stateWriter = saveRetainsRequest.AddDataTag(TAG_APPL_RETAIN_STATE, ContentAlignment.Align40);
				// The state goes out as a UInt16, and the tag is padded with zero bytes to its
				// alignment.
				stateWriter.Write((UInt16)state);
				stateWriter.AlignWithFillByte(0x00);

				IServiceReader reply = connectedOnlineDevice.ExecuteService(saveRetainsRequest);
				if (reply.Header.CommandGroup == COMMAND_GROUP_APP_REPLY)
				{
					foreach (IServiceTagReader tag in reply)
					{
						switch (tag.TagId)
						{
							case TAG_SERVICE_RESULT:
								if (tag.ReadUShort() == RESULT_OK)
								{
									bRet = true;
								}
								else
								{
									// This exception, like any other except
									// CancelledByUserException, is swallowed by the catch-all
									// below, so a non-zero result ends as a false return.
									throw new BackupAndRestoreException(Strings.BackupAndRestore_ErrorSavingRetains);
								}
								break;
						}
					}
				}
			}
			catch (CancelledByUserException)
			{
				throw;
			}
			catch
			{ }

			return bRet;
		}

		/// <summary>
		/// Sends one restore-retains request carrying an ASCII name tag per application. A null or
		/// empty list returns false without contacting the device, and every exception, including
		/// the one for a non-zero result, ends as false.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
		internal static bool RestoreRetains(IOnlineDevice10 connectedOnlineDevice, IList<string> validApplications)
		{
			bool bRet = false;

			try
			{
				if (validApplications != null && validApplications.Count > 0)
				{
					ITaggedServiceWriter restoreRetainsRequest = connectedOnlineDevice.CreateService(COMMAND_GROUP_APP, SRV_RESTORE_RETAINS);

					foreach (string stAppName in validApplications)
					{
						// Every name gets its own tag with the same id inside the one request, so
						// all applications travel in a single exchange.
						IDataNodeWriter tagAppName = restoreRetainsRequest.AddDataTag(TAG_BOOTPROJECT_APP_NAME, ContentAlignment.Align40);
						tagAppName.Write(stAppName, System.Text.Encoding.ASCII);
						tagAppName.AlignWithFillByte(0);
					}

					IServiceReader reply = connectedOnlineDevice.ExecuteService(restoreRetainsRequest);
					if (reply.Header.CommandGroup == COMMAND_GROUP_APP_REPLY)
					{
						foreach (IServiceTagReader tag in reply)
						{
							switch (tag.TagId)
							{
								case TAG_SERVICE_RESULT:
									if (tag.ReadUShort() == RESULT_OK)
									{
										bRet = true;
									}
									else
									{
										throw new BackupAndRestoreException(Strings.BackupAndRestore_ErroRestoringRetains);
									}
									break;
							}
						}
					}
				}
			}
			catch
			{ }

			return bRet;
		}

		internal static Version GetTargetRuntimeVersion(IOnlineDevice10 connectedOnlineDevice)
		{
			Version ret = new Version("0.0.0.0");

			uint deviceType = 0;
			uint deviceID = 0;
			uint deviceVersion = 0;
			uint imagesVersion = 0;

			try
			{
				ITaggedServiceWriter deviceIdentRequest = connectedOnlineDevice.CreateService(1, 1);

				IDataNodeWriter writer = deviceIdentRequest.AddDataTag(1, ContentAlignment.Align40);
				// The request carries three zero UInt32 values in tag 1.
				writer.Write((UInt32)deviceType);
				writer.Write((UInt32)deviceID);
				writer.Write((UInt32)deviceVersion);

				IServiceReader reply = connectedOnlineDevice.ExecuteService(deviceIdentRequest);

				foreach (IServiceTagReader tag in reply)
				{
					switch (tag.TagId)
					{
						case 0x6:
							imagesVersion = tag.ReadUInt();

							if (imagesVersion > 0)
							{
								ret = new Version(string.Format("{0}.{1}.{2}.{3}", (imagesVersion >> 24) & 0xFF, (imagesVersion >> 16) & 0xFF, (imagesVersion >> 8) & 0xFF, imagesVersion & 0xFF));
							}
							break;
					}
				}

			}
			catch
			{ }

			return ret;
		}

		/// <summary>
		/// Starts an asynchronous directory listing of stRtsPath and waits in 10 ms steps while
		/// pumping messages. Waiting stops once more than 10 seconds have passed or the clock moves
		/// back before the start. EndGetDirectoryInfo is called in every case, and its result is
		/// returned.
		/// </summary>
		internal static IDirInfo[] GetDirectoryInfos(IDirectoryFunctionService dfs, string stRtsPath)
		{
			// Despite its name this holds the start time; the limit is the 10-second span on the
			// next line.
			DateTime maxWaitTime = DateTime.Now;
			TimeSpan ts = new TimeSpan(0, 0, 10);
			IAsyncResult res = dfs.BeginGetDirectoryInfos(null, null, stRtsPath, true);

			while (!res.AsyncWaitHandle.WaitOne(10, false))
			{
				Application.DoEvents();
				DateTime actTime = DateTime.Now;
				if (actTime < maxWaitTime || actTime - maxWaitTime > ts)
				{
					break;
				}
			}

			return dfs.EndGetDirectoryInfo(res);
		}

		#endregion

		internal static readonly Version MINIMUM_REQUIRED_VERSION = new Version(3, 5, 8, 0);
	}
	#endregion
}
