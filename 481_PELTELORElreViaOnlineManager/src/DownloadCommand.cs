using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.OnlineManager {

	// DownloadCommand encapsulates all the functionality necessary to create
	// and send a Compact Download Stream.
	//
	// The DownloadCommand class contains all the functions that are necessary
	// to construct Compact Download Stream.
	//
	internal class DownloadCommand {

		//======================================================================
		// Internal types
		//======================================================================

		/// <summary>
		///	Download tasks.
		/// Used for downloads with the normal commands code "DwnCompactDwnStr"/"DwnCompactChSta".
		/// </summary>
		private enum DownloadTasks
		{
			Toc,
			Pous,
			DynamicModules,
			Tasks,
			ReferencedIOs,
			ExternalFuncs,
			IecFuncs,
			ApplicationInfo,
			CustomDownloadTags,
			Finish,
			Done
		}

		/// <summary>
		/// Flags used in the download service.
		/// </summary>
		public enum DownloadFlags : int
		{
			DLF_CONTINUEDOWNLOAD				               =0x0001,
			DLF_USEBOOTAPPFROMDOWNLOAD			           =0x0002,
			DLF_WRITEBOOTAPPLICATION			               =0x0004
		}

		/// <summary>
		/// Download application flags.
		/// Flags that are set per application for a download. These are set by tags within the download service.
		/// </summary>
		public enum ApplicationFlags : int
		{
			AF_SYSTEM_APPLICATION                            = 0x00010000,
			AF_IOCONFIG_BYTE_ADDRESSING		               = 0x00020000,
			AF_IOCONFIG_BIT_WORD_ADDRESSING	               = 0x00040000,
			AF_KEEP_AT_PARENT_ONLINE_CHANGE                  = 0x00080000,
			AF_ALLOW_SYMBOLIC_VARIABLE_ACCESS_IN_SYNC_WITH_IEC_TASK = 0x00100000,
			AF_DEVICE_APPLICATION                            = 0x00800000,
			AF_APPLICATION_STOP_PARENT_APPS_ON_EXCEPTION     = 0x01000000,
		}

		private enum DynamicModuleType : byte
		{
			SourceModule = 0,
			LibraryModule = 1,
		}

		private enum DynamicModuleCommand : byte
		{
			Append = 0,
			Create = 1,
			Load = 2,
		}

		private class ApplicationInfoState {
			internal int nNextInfoTask = 0;
			public ApplicationInfoState() {}
		}

		private class RegisterIecState {
			internal int nNextSignature = 0;
			public RegisterIecState() {}
		}

		private class AddPouState {
			internal int nPouIndex = 0;
			internal int nCodeSent = 0;
			internal bool bInfoForSignatureStored = false;
			public AddPouState() {}
		}

		private class AddDynamicModuleState {
			internal int nModuleIndex = 0;
			internal int nCodeSent = 0;
			internal bool bSendLoadCmd = false;
			internal PELTELOR.ElreVia.Core.Online.IDynamicModule[] DynamicModules;
			public AddDynamicModuleState() {}
		}

		private class ExtRefsState {
			internal int nIndex;
			public ExtRefsState() {}
		}

		private class CompactDownloadStreamState {
			internal int nSent = 0;
			public CompactDownloadStreamState() {}
		}

		/// <summary>
		/// Partition points for download that does not transfer stream parts.
		/// Used for the normal downloads with the command code "DwnCompactDwnStr"/"DwnCompactChSta".
		/// </summary>
		private enum DownloadCompactStreamTasks
		{
			CodeStream,
			Finish,
			Done
		}


		//======================================================================
		// Constants
		//======================================================================

		internal const int DOWNLOAD_SOURCE_AFTER_PROGRAM_DOWNLOAD         = 1;
		internal const int DOWNLOAD_SOURCE_AFTER_BOOT_PROJECT             = 3;

		internal const int DOWNLOAD_SOURCE_AFTER_PROMPT_WHILE_DOWNLOADING = 2;

		internal const int DOWNLOAD_SOURCE_AFTER_BOOT_PROJECT_AND_PROGRAM_DOWNLOAD = 5;

		// Service header values
		private const int SERVICE_HEADER_TAG                   = 0xCD55;
		private const long SERVICE_GROUP_APPLICATION           = 2;
		private const uint BOOT_SERVICE_PSEUDO_COOKIE          = 0;

		// Service commands
		private const ushort CMD_CREATE_APPLICATION            = 3;
		private const ushort CMD_DOWNLOAD                      = 5;
		private const ushort CMD_ONLINE_CHANGE                 = 6;
		private const ushort CMD_DOWNLOAD_BOOTPROJECT          = 35;
		private const ushort CMD_STORE_BOOTPROJECT             = 48;
		private const ushort CMD_DOWNLOAD_ENCRYPTED            = 52;

		// Service status values
		private const int SERVICESTATUS_RUNNING                = 16;
		private const int SERVICESTATUS_WAITINGFORDATA         = 32;

		// Top level tags
		private const ushort TAGID_APPLICATION                 = 0x00;
		private const ushort TAGID_TOC                         = 0x01;
		private const ushort TAGID_BOOTAPPLICATION_LICENSE_ENCRYPT_DATA = 0x08;
		private const ushort TAGID_ENCRYPTION_SEQUENCE_NUMBER  = 0x09;
		private const ushort TAGID_BOOTAPP_SESSIONID           = 0x11;
		private const ushort TAGID_CODE_CONTAINER              = 0x6A;
		private const ushort TAGID_EXTREF2                     = 0x80;
		private const ushort TAGID_BOOTAPPLICATION             = 0x81;
		private const ushort TAGID_POUS                        = 0x82;
		private const ushort TAGID_EXTREFS                     = 0x85;
		private const ushort TAGID_FINISH                      = 0x86;
		private const ushort TAGID_APPINFO                     = 0x87;
		private const ushort TAGID_REGISTERIEC                 = 0x88;
		private const ushort TAGID_CUSTOMDOWNLOADTAGS          = 0x89;
		private const ushort TAGID_POU                         = 0xA0;
		private const ushort TAGID_DYNAMIC_MODULES             = 0xB0;

		// Pou tags
		private const ushort TAGID_POU_POSITION                = 0x21;
		private const ushort TAGID_POU_CODE                    = 0x22;

		// External reference tags
		private const ushort TAGID_EXTREFINFO                  = 0x01;
		private const ushort TAGID_APPLIDRINFO                 = 0x02;
		private const ushort TAGID_SYSTEMAPPLIDRINFO           = 0x03;
		private const ushort TAGID_EXTREF                      = 0x50;

		// Application info tags
		private const ushort TAGID_APPINFO_APPNAME             = 0x01;
		private const ushort TAGID_APPINFO_APP_VERSION         = 0x02;
		private const ushort TAGID_APPINFO_COMPILE_TIME        = 0x03;
		private const ushort TAGID_APPINFO_APP_AUTHOR          = 0x04;
		private const ushort TAGID_APPINFO_APP_DESC            = 0x05;
		private const ushort TAGID_APPINFO_COMPILE_PROFILE     = 0x06;
		private const ushort TAGID_APPINFO_COMPILE_VERSION     = 0x08;

		// Registered iec function tags
		private const ushort TAGID_REGISTERIECIDS              = 0x01;
		private const ushort TAGID_REGISTERIECFUNCTIONNAMES    = 0x02;

		// Dynamic module tags
		private const ushort TAGID_DYNAMIC_MODULE_COMMAND      = 0x01;
		private const ushort TAGID_DYNAMIC_MODULE_DATA         = 0x02;
		private const ushort TAGID_DYNAMIC_MODULE_FILENAME     = 0x04;
		private const ushort TAGID_DYNAMIC_MODULE_TYPE         = 0x05;
		private const ushort TAGID_DYNAMIC_MODULE_LIBRARYID    = 0x06;
		private const ushort TAGID_DYNAMIC_MODULE_COMPONENTNAME = 0x07;

		// Finish tags
		private const ushort TAGID_INITPOINTERAREA             = 0x60;
		private const ushort TAGID_GLOBALINITPOINTERAREA       = 0x61;
		private const ushort TAGID_RELOCPOINTERAREA            = 0x62;
		private const ushort TAGID_DOWNLOADPOUPOINTERAREA      = 0x63;
		private const ushort TAGID_GLOBALEXITPOINTERAREA       = 0x64;
		private const ushort TAGID_TARGETINFOLOCATION          = 0x65;
		private const ushort TAGID_PWSVERSION                  = 0x66;
		private const ushort TAGID_DEVICEIDENTIFICATION        = 0x67;
		private const ushort TAGID_REFERENCERESOLUTION         = 0x69;
		private const ushort TAGID_SEGMENTINFO                 = 0x6B;
		private const ushort TAGID_OFFLINE_METHOD_ISP          = 0x6C;
		private const ushort TAGID_ONLINE_METHOD_ISP           = 0x6D;
		private const ushort TAGID_CONNECTIONFLAG              = 0x6E;
		private const ushort TAGID_APPINFO_AREA                = 0x6F;
		private const ushort TAGID_CONCURRENT_AFTER_ISP        = 0x70;
		private const ushort TAGID_CODE_LOC                    = 0x71;
		private const ushort TAGID_ENCRYPTED_KEY               = 0x72;
		private const ushort TAGID_COMPILERVERSION             = 0x73;
		private const ushort TAGID_PERISTENT_ONLY_INIT_NEW_LOC = 0x74;

		// Reply tags
		private const ushort TAGID_REPLY                       = 0x01;
		private const ushort TAGID_CUSTOMRESULTTAG             = 0x07;
		private const ushort TAGID_APPLICATIONRESULT           = 0x75;
		private const int TAGID_SERVICE_NOT_IMPLEMENTED        = 0xFF7F;

		// Reply codes of unresolved external references
		private const int LIBRARY_VERSION_MISMATCH             = 1287;
		private const int LIBRARY_VERSION_MISMATCH_DEVICE      = 1289;

		//======================================================================
		// Fields
		//======================================================================

		private readonly PELTELOR.ElreVia.Core.Online.BootProjectTransferMode _transferMode;
		private int _nSequenceNumber;

		/// <summary>
		/// The application to which to download
		/// </summary>
		private readonly OnlineApplication _app;

		private readonly bool _bOnlineChange;
		private readonly bool _bBootProject;

		/// <summary>
		/// Whether the device reported a service as not implemented
		/// </summary>
		private bool _bServiceNotImplemented;


		/// <summary>
		/// Reply from download service.
		/// </summary>
		private ERROR _reply;

		/// <summary>
		/// Additional information stored related with an application.
		/// </summary>
		private ushort _usFlags;

		/// <summary>
		/// Download encryption information stored related with an application.
		/// </summary>
		private EncryptionInfo _encryptionInfo;

		/// <summary>
		/// Download x.509 encryption information stored related with an application.
		/// </summary>
		private X509EncryptionInfo _x509EncryptionInfo;

		/// <summary>
		/// Unresolved references without internal signature.
		/// Name of components that are not part of the application and where
		/// not loaded for referencing. This list is filled during download.
		/// </summary>
		private readonly PELTELOR.ElreVia.Utilities.LList<string> _unresolvedReferences =new PELTELOR.ElreVia.Utilities.LList<string>();

		/// <summary>
		/// Unresolved applications where used for referencing.
		/// Name of applications that where referenced but not loaded to the device.
		/// This list is filled during download.
		/// </summary>
		private readonly PELTELOR.ElreVia.Utilities.LList<string> _unresolvedApplications =new PELTELOR.ElreVia.Utilities.LList<string>();

		/// <summary>
		/// Unresolved references because of signature mismatch.
		/// This list is filled during download.
		/// </summary>
		private readonly PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.Online.SignatureMismatch> _signatureMismatches = new PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.Online.SignatureMismatch>();

		/// <summary>
		/// Unresolved references because of version mismatch.
		/// This list is filled during download.
		/// </summary>
		private readonly PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.Online.VersionMismatch> _versionMismatches = new PELTELOR.ElreVia.Utilities.LList<PELTELOR.ElreVia.Core.Online.VersionMismatch>();


		//======================================================================
		// Methods
		//======================================================================

		/// <summary>
		/// Default constructor.
		/// </summary>
		internal DownloadCommand(OnlineApplication app, bool bOnlineChange, bool bBootProject, PELTELOR.ElreVia.Core.Online.BootProjectTransferMode transferMode)
		{
			_app = app;
			_bOnlineChange = bOnlineChange;
			_bBootProject = bBootProject;
			_transferMode = transferMode;
		}

		internal DownloadCommand(OnlineApplication app, bool bOnlineChange)
		{
			_app = app;
			_bOnlineChange = bOnlineChange;
			_bBootProject = false;
		}


		public bool ServiceNotImplemented {
			get {
				return _bServiceNotImplemented;
			}
			set {
				_bServiceNotImplemented=value;
			}
		}

		internal EncryptionInfo EncryptionInfo {
			get {
				return _encryptionInfo;
			}
		}

		internal X509EncryptionInfo X509EncryptionInfo {
			get {
				return _x509EncryptionInfo;
			}
		}

		private int GetEstimatedDownloadSize(PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
		{
			try
			{
				// Estimate: 8 bytes per area plus a 48-byte header, 8 bytes per code piece plus
				// its code, and fixed per-reference tag sizes with name lengths rounded up to 4.
				int size = dli.Areas.Length*8+48;//8 Bytes for tagheader+content
				int codesize=0;
				foreach(PELTELOR.ElreVia.Core.LanguageModel.ICodePiece code in dli.CodePieces)
				{
					if(code.Code!=null)
						codesize += code.Code.Length + 8;
					else
						codesize += 8;
				}
				int extrefs = 0;
				foreach(PELTELOR.ElreVia.Core.LanguageModel.IExternalReference extref in dli.ExternalReferences)
				{
					extrefs += 12;
					extrefs += 26;
					int i = extref.Name.Length;
					int n = i%4;
					// Rounds the name length up to a multiple of 4. Example: 5 gives 8, counted
					// twice because the name goes into two tags.
					if(n!=0) i+= (4-n);
					extrefs += (2*i);
				}
				PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3 dliAppRefs = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3;
				if(dliAppRefs!=null)
					foreach(PELTELOR.ElreVia.Core.LanguageModel.IExternalReference extappref in dliAppRefs.SystemApplicationReferences)
					{
						extrefs += 26;
						int i = extappref.Name.Length;
						int n = i%4;
						if(n!=0) i+= (4-n);
						extrefs += (i);
					}
				// The finish block is 52 bytes, plus 8 for each optional location that is present.
				int size2 = 52; // 8 Bytes for tagheader+content 44 bytes for guid, datasize, pointer,...
				if(dli.DownloadPOUPointerLocation!=null) size2 += 8;

				PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo2 dli2 = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo2;
				if(dli2!=null&&dli2.TargetInformationLocation!=null)
					size2 += 8;

				PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3 dliApp = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3;
				if(dliApp!=null && dliApp.FunctionReferenceResolutionLocation!=null)
					size2 += 8;
				PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo4 dliPoints = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo4;
				if(dliPoints!=null && dliPoints.SegmentInfoLocation!=null)
					size2 += 8;
				PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo6 dliAppInfo = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo6;
				if(dliAppInfo!=null && dliAppInfo.ApplicationInfoLocation!=null)
					size2 += 8;
				size = size+codesize+extrefs+size2;

				return size;
			}
			catch(System.Exception e)
			{
				string strMessage = e.Message + "\r\n\r\n";
				if(dli==null)
					strMessage += "DLI is null!";
				else
				{
					PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo6 dli6 = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo6;
					if(dli6!=null)
					{
						if(dli6.ApplicationInfoLocation==null)
							strMessage+="AppInfoLocation is null!";
						else if(dli6.Areas==null)
							strMessage+="Areas is null!";
						else if(dli6.CodeInitLocation==null)
							strMessage+="CodeInitLoc is null!";
						else if(dli6.CodePieces==null)
							strMessage+="CodePieces is null!";
						else if(dli6.DownloadPOUPointerLocation==null)
							strMessage+="DownloadPouPointerLoc is null!";
						else if(dli6.ExternalReferences==null)
							strMessage+="ExtRef is null!";
						else if(dli6.FunctionReferenceResolutionLocation==null)
							strMessage+="FuncRefResoLoc is null!";
						else if(dli6.GlobalExitPointerLocation==null)
							strMessage+="GlobalPointLoc is null!";
						else if(dli6.GlobalInitPointerLocation==null)
							strMessage+="Global Init Loc is null!";
						else if(dli6.OnlineChange1Concurrent==null)
							strMessage+="OnlienChange1 Concurrent is null!";
						else if(dli6.OnlineChange2Repeatable==null)
							strMessage+="OnlineChange2 Repeat is null!";
						else if(dli6.RelocCodeLocation==null)
							strMessage+="RelocCode Loc is null!";
						else if(dli6.SegmentInfoLocation==null)
							strMessage+="Segment Info Loc is null!";
						else if(dli6.SystemApplicationReferences==null)
							strMessage+="Sys App Ref is null!";
						else if(dli6.TargetInformationLocation==null)
							strMessage+="Target Info Loc is null!";
					}
					else
						strMessage+="DLI is not Version 6!";
				}
				strMessage = string.Format(Strings.DownloadFailedWithDetails, strMessage);
				System.Diagnostics.Debug.WriteLine(strMessage);
			}
			// Returns 1 when estimation fails, so later progress division never divides by zero.
			return 1;
		}

		/// <summary>
		/// Execute a service.
		/// </summary>
		///
		protected void ExecuteService(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, PELTELOR.ElreVia.Core.IProgressCallback progressCallback, int nItemsSendSoFar, int nTotalDownloadSize)
		{
			ExecuteService(service, dli, progressCallback, nItemsSendSoFar, nTotalDownloadSize, null);
		}

		private void ExecuteService(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, PELTELOR.ElreVia.Core.IProgressCallback progressCallback, int nItemsSendSoFar, int nTotalDownloadSize, CustomDownloadTagState cdtState)
		{
			int nItemsSent = 0;
			int nMaxItemsSent = 0;
			int nServiceStatus = 0;
			int nStatusExpectedSend = -1;
			byte nStatusInfo = 0;

			bool finishFreeze = false;

			System.Diagnostics.Debug.Assert(_app.OnlineDevice!=null);
			PELTELOR.ElreVia.Core.Online.IOnlineDevice onlineDevice = _app.OnlineDevice;
			System.IAsyncResult result = null;

			// With X.509 the service is wrapped so it is encrypted or signed before sending.
			if (this.X509EncryptionInfo != null)
			{
				EncryptedServiceWriter encryptedService = new EncryptedServiceWriter(service, this.X509EncryptionInfo);
				result = onlineDevice.BeginExecuteService(encryptedService, null, null);
			}
			else
				result = onlineDevice.BeginExecuteService(service, null, null);

			try
			{
				while (!result.AsyncWaitHandle.WaitOne(10, false))
				{
					PELTELOR.ElreVia.Core.Online.IOnlineDevice2 onlineDevice2 = onlineDevice as PELTELOR.ElreVia.Core.Online.IOnlineDevice2;
					if(onlineDevice2!=null)
						onlineDevice2.GetServiceStatus(result, out nServiceStatus, out nStatusInfo, out nItemsSent, out nStatusExpectedSend);

					if(nServiceStatus == SERVICESTATUS_RUNNING)
					{
						// While running, the progress estimate is the midpoint between expected
						// and sent items. While waiting for data it is half the sent items.
						nMaxItemsSent=(nStatusExpectedSend+nItemsSent)/2;
					}
					else
						if(nServiceStatus == SERVICESTATUS_WAITINGFORDATA)
					{
						nMaxItemsSent = nItemsSent/2;
					}

					PELTELOR.ElreVia.Core.IProgressCallback2 cb2 = progressCallback as PELTELOR.ElreVia.Core.IProgressCallback2;
					if (cb2 != null)
					{
						// The percentage uses unsigned arithmetic and divides by the total size,
						// so a total of 0 throws here.
						uint pct = (uint)((nItemsSendSoFar + nMaxItemsSent) * 100) / (uint)nTotalDownloadSize;
						// Once 100% is reached, progress stays frozen at full, so estimates no
						// longer go back.
						if (pct >= 100 || finishFreeze)
						{
							string taskProgressText = string.Format(Strings.ProgressDownloading, 0, nTotalDownloadSize / 1000, nTotalDownloadSize / 1000, 100);
							cb2.TaskProgressAbsolute(taskProgressText, nTotalDownloadSize);
							finishFreeze = true;
						}
						else
						{
							string taskProgressText = string.Format(Strings.ProgressDownloading, 0, (nItemsSendSoFar + nMaxItemsSent) / 1000, nTotalDownloadSize / 1000, pct);
							cb2.TaskProgressAbsolute(taskProgressText, nItemsSendSoFar + nMaxItemsSent);
						}
					}

					//allow user interface messages to be processed
					if (progressCallback != null && progressCallback.Aborting)
						throw new PELTELOR.ElreVia.Core.CancelledByUserException();

					// Pumps UI messages every 10 ms so the window and the abort button stay
					// responsive during the transfer.
					System.Windows.Forms.Application.DoEvents();
				}
				System.Diagnostics.Debug.Assert(result.IsCompleted);
			}
			finally
			{
				// EndExecuteService and EvaluateReply always run, even after a cancel, so reply
				// errors and unresolved references are recorded.
				PELTELOR.ElreVia.Core.Online.IServiceReader reader = onlineDevice.EndExecuteService(result);
				EvaluateReply(reader, dli, cdtState);
			}
		}

		/// <summary>
		/// Returns the length of this pou, which is stored as a field to save computation time.
		/// </summary>
		protected int GetCodeLength(PELTELOR.ElreVia.Core.LanguageModel.ICodePiece code) {
			PELTELOR.ElreVia.Core.LanguageModel.ICodePiece2 codeNew = code as PELTELOR.ElreVia.Core.LanguageModel.ICodePiece2;
			if(codeNew!=null) return codeNew.Length;
			return code.Code.Length;
		}

		/// <summary>
		/// Builds the whole download service, if its size hits the limit for a single service,
		/// the service has to be sent and a new one is prepared.
		/// </summary>
		///
		/// <returns> the last service that is prepared for further execution </returns>
		///
		protected void BuildService(PELTELOR.ElreVia.Core.IProgressCallback progressCallback, ref PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, ushort usCmd, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, System.IO.BinaryWriter binwriter, int nFullSize)
		{
			int nItemsSendSoFar = 0;
			int nTasksBeforeTransfer = 0;
			DownloadCommand.DownloadCompactStreamTasks nextTask = DownloadCommand.DownloadCompactStreamTasks.CodeStream;
			DownloadState state = new DownloadState();

			progressCallback.NextTask(Strings.SendingDownloadInfo, nFullSize, "bytes");

			while (nextTask != DownloadCommand.DownloadCompactStreamTasks.Done)
			{
				bool bSuccess = true;
				try
				{
					switch (nextTask)
					{
							//Set the stream part in CompactDownloadStream
						case DownloadCommand.DownloadCompactStreamTasks.CodeStream:
							if (!_bBootProject)
							{
								nTasksBeforeTransfer = service.Size;
								bSuccess = AddDownloadStream(service, state, binwriter);
								System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of Toc={0}", service.Size - nTasksBeforeTransfer));
							}
							break;
						case DownloadCommand.DownloadCompactStreamTasks.Finish:
							nTasksBeforeTransfer = service.Size;
							bSuccess = AddFinishNode(service, state, null);
							if (this.X509EncryptionInfo != null)
								this.X509EncryptionInfo.DownloadFinished = bSuccess;
							System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of Finish={0}", service.Size - nTasksBeforeTransfer));
							break;
						case DownloadCommand.DownloadCompactStreamTasks.Done:
							break;
					}
					if (bSuccess)
					{
						// State is reset only after a step finishes completely, so per-step resume
						// data never leaks into the next step.
						state.Reset();
						++nextTask;
					}
					else
					{
						System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Partitioned transfer of {0}: {1} bytes", nextTask.ToString(), service.Size - nTasksBeforeTransfer));
						// Removes the incomplete node recorded by the step that ran out of space
						// before the service is sent.
						if (state.Parent != null && state.NodeToDelete >= 0)
							state.Parent.RemoveAt(state.NodeToDelete);
						// When a step runs out of space the current service is sent and the same
						// step repeats on a continuation service. The step's state is kept so it
						// resumes where it stopped.
						ExecuteService(service, dli, progressCallback, nItemsSendSoFar, nFullSize);
						if (!(progressCallback is PELTELOR.ElreVia.Core.IProgressCallback2))
							progressCallback.TaskProgress(Strings.ProgressDownloadingOld, service.Size);
						nItemsSendSoFar += service.Size;

						//Create close (write to = "download minikernel") service
						service = PrepareDownload(usCmd, true, dli);
					}
				}
				catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
				{
					System.Diagnostics.Debug.Assert(false, "BuildService: No more End of Buffer Exceptions expected.");
				}
			}
		}

		/// <summary>
		/// Builds the whole download service, if its size hits the limit for a single service,
		/// the service has to be sent and a new one is prepared.
		/// </summary>
		///
		/// <returns> the last service that is prepared for further execution </returns>
		///
		protected void BuildService(PELTELOR.ElreVia.Core.IProgressCallback progressCallback, ref PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, ushort usCmd, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, System.IO.BinaryWriter binwriter, int nFullSize, bool bForHexFile, CustomDownloadTagState cdtState)
		{
			int nItemsSendSoFar = 0;
			int nTasksBeforeTransfer = 0;
			DownloadCommand.DownloadTasks nextTask = DownloadCommand.DownloadTasks.Toc;
			DownloadState state = new DownloadState();

			progressCallback.NextTask(Strings.SendingDownloadInfo, nFullSize, "bytes");

			while (nextTask != DownloadCommand.DownloadTasks.Done)
			{
				bool bSuccess =true;
				try
				{
					switch (nextTask)
					{
						case DownloadCommand.DownloadTasks.Toc:
							if(!_bBootProject)
							{
								nTasksBeforeTransfer = service.Size;
								bSuccess = AddToc(service, state, dli, bForHexFile);
								System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of Toc={0}", service.Size - nTasksBeforeTransfer));
							}
							break;
						case DownloadCommand.DownloadTasks.Pous:
							nTasksBeforeTransfer = service.Size;
							if(!bForHexFile)
							{
								// Hex-file boot projects leave out POU code. The table of contents
								// then counts zero code pieces.
								bSuccess = AddPous(service, state, dli.CodePieces,out _);
								System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of POUs={0}", service.Size - nTasksBeforeTransfer));
							}
							break;
						case DownloadCommand.DownloadTasks.DynamicModules:
							nTasksBeforeTransfer = service.Size;
							// Dynamic modules are sent only for full downloads, never during an
							// online change.
							if(!_bOnlineChange)
							{
								bSuccess = AddDynamicModules(service, state, out _);
								System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of DynamicModule={0}", service.Size - nTasksBeforeTransfer));
							}
							break;
						case DownloadCommand.DownloadTasks.ExternalFuncs:
							nTasksBeforeTransfer = service.Size;
							bSuccess = AddExternalFuncs(service, state, dli);
							System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of ExternalFuncs={0}", service.Size - nTasksBeforeTransfer));
							break;
						case DownloadCommand.DownloadTasks.IecFuncs:
							nTasksBeforeTransfer = service.Size;
							bSuccess = AddRegisterIecFunctions(service, state, dli);
							System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of RegisterIecFunctions={0}", service.Size - nTasksBeforeTransfer));
							break;
						case DownloadCommand.DownloadTasks.ApplicationInfo:
							nTasksBeforeTransfer = service.Size;
							bSuccess = AddApplicationInfo(service, state, dli, usCmd);
							System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of ApplicationInfo={0}", service.Size - nTasksBeforeTransfer));
							break;
						case DownloadCommand.DownloadTasks.CustomDownloadTags:
							nTasksBeforeTransfer = service.Size;
							if (cdtState != null)
							{
								state.State = cdtState;
								bSuccess = AddCustomDownloadTags(service, state, dli);
								System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of Custom Download Tags={0}", service.Size - nTasksBeforeTransfer));
							}
							break;
						case DownloadCommand.DownloadTasks.Finish:
							nTasksBeforeTransfer = service.Size;
							bSuccess = AddFinishNode(service, state, dli);
							if (this.X509EncryptionInfo != null)
								this.X509EncryptionInfo.DownloadFinished = bSuccess;
							System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Size of Finish={0}", service.Size - nTasksBeforeTransfer));
							break;
						case DownloadCommand.DownloadTasks.Done:
							break;
					}
					if (bSuccess)
					{
						state.Reset();
						++nextTask;
						// Partition the tags if
						//-the current download is to the runtime (cdtState!=null &&cdtState.ExistingDownloadTagsRequested = true)
						//AND
						//-all vendor tags are not finished (condition: (int)nextTask<(int)DownloadCommand.DownloadTasks.CustomDownloadTags)
						//OR
						//current task occurs before the partition point of vendor tags (nextTask == DownloadCommand.DownloadTasks.CustomDownloadTags)
						//OR
						// the current task is the last one (nextTask == DownloadCommand.DownloadTasks.Finish


						if (cdtState !=null && cdtState.ExistingDownloadTagsRequested)
						{
							if ((int)nextTask< (int)DownloadCommand.DownloadTasks.CustomDownloadTags)
								AddTagDataToStream(ref service, cdtState, false);
							else
								if(nextTask == DownloadCommand.DownloadTasks.CustomDownloadTags)
							{
								AddTagDataToStream(ref service, cdtState, false);
								cdtState.Flush();
							}
							else if (nextTask == DownloadCommand.DownloadTasks.Finish)
								cdtState.Close();
						}

					}
					else
					{
						if (nextTask == DownloadCommand.DownloadTasks.Pous)
							System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Transfered {0} bytes of code in {1} bytes of data", nItemsSendSoFar, service.Size - nTasksBeforeTransfer));
						else
							System.Diagnostics.Debug.WriteLine(String.Format("DownloadCommand# Partitioned transfer of {0}: {1} bytes", nextTask.ToString(), service.Size - nTasksBeforeTransfer));
						if (state.Parent != null && state.NodeToDelete >= 0)
							state.Parent.RemoveAt(state.NodeToDelete);
						// With a file writer the full service is written to the file and a
						// boot-project continuation service is started instead of sending.
						if (binwriter != null)		//whole bootproject to file
						{
							if(this.X509EncryptionInfo != null)
							{
                                EncryptedServiceWriter encryptedService = new EncryptedServiceWriter(service, this.X509EncryptionInfo);
								encryptedService.WriteTo(binwriter);
							}
							else
								service.WriteTo(binwriter);
							service = PrepareBootproject(true);
						}
						else
						{
							if(cdtState!=null && cdtState.ExistingDownloadTagsRequested)
							{
								{
									// Before sending, the current partial content is copied and
									// the offset is reset so the next service is copied from its
									// start.
									if ((int) nextTask<(int)DownloadCommand.DownloadTasks.CustomDownloadTags)
										AddTagDataToStream(ref service, cdtState, true);
								}
							}

							ExecuteService(service, dli, progressCallback, nItemsSendSoFar, nFullSize);
							// A license-exceeded reply stops the loop. Execute turns it into an
							// exception.
							if(_reply==ERROR.LicenseExceeded)
								break;
							if (!(progressCallback is PELTELOR.ElreVia.Core.IProgressCallback2))
								progressCallback.TaskProgress(Strings.ProgressDownloadingOld, service.Size);
							nItemsSendSoFar += service.Size;
							//Create close (write to, msg: download minikernel) service
							service = PrepareDownload(usCmd, true, dli);
						}
					}
				}
				catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
				{
					System.Diagnostics.Debug.Assert(false, "BuildService: No more End of Buffer Exceptions expected.");
				}
			}
		}

		private void AddTagDataToStream(ref PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, CustomDownloadTagState cdtState, bool bPartial)

		{
			/*some custom download tags can't be written to the file directly because they might need some extra data from the device during the next download process.
			This method writes the tags to a temporary file that is used to value them.
			the temporary file is "cached" the first time it is needed to finishing and unwinding the files is not necessary.
			if a bootproject should be written only one tag stream is assembled and written to the file however the cdtState will be closed.
			If a bootproject will be written the tags will never need to be evaluated and will be written directly afterwards.
			*/
			System.IO.BinaryWriter swService = new System.IO.BinaryWriter(new ChunkedMemoryStream());
			if(cdtState !=null && cdtState.ExistingDownloadTagsRequested && cdtState.DownloadedTags != null)
			{
				// At the first write the whole service goes to the tag file. After that only bytes
				// past ServiceOffset are appended, so content already written is not written
				// again.
				if(cdtState.ServiceOffset == 0)		//At first we don't need to substract the offset
				{
					service.WriteTo(cdtState.DownloadedTags);
					cdtState.ServiceOffset = service.Size;
				}
				else			//Write the parts of the tags written in the next step (the parts we don't need to evaluate) to the file
				{
					((PELTELOR.ElreVia.Core.Online.IServiceNodeWriter)service).WriteTo(swService);
					swService.Flush();
					// Bytes beyond the last copied offset. Zero or less means nothing new.
					int nStart = ((int) swService.BaseStream.Length - cdtState.ServiceOffset);
					if (nStart>0)
					{
						byte[] chunk = new byte[nStart];
						swService.BaseStream.Seek(cdtState.ServiceOffset, System.IO.SeekOrigin.Begin);
						swService.BaseStream.Read(chunk, 0, nStart);
						cdtState.DownloadedTags.Write(chunk, 0, chunk.Length);
						cdtState.ServiceOffset = (int) swService.BaseStream.Length;
					}
					swService.Close();
				}
				//if the service is full it will be partitioned and nextpart will be written with the next service. We need no complete tags but will read the last written data again
				if(bPartial)
					cdtState.ServiceOffset = 0;
			}
		}

		/// <summary>
		/// Create a boot project.
		///
		/// The boot project has a different format as the download service. Only item that are for the target are stored.
		/// </summary>
		///
		/// <returns> the last service that is prepared for further execution </returns>
		///
		internal void CreateBootProject(System.IO.BinaryWriter writer, bool bHexFile)
		{
			const ushort TAGID_APPNAME					= 0x70;		// 112
			const ushort TAGID_CODEID					= 0x71;		// 113
			const ushort TAGID_PARENT_APPNAME           = 0x72;		// 114
			const ushort TAGID_PARENT_CODEID			= 0x73;		// 115
			const ushort TAGID_DATAID					= 0x74;		// 116
			const ushort TAGID_REPOSITORYTIMESTAMP		= 0x75;		// 117
			const ushort TAGID_DEVICE_VERSION           = 0x76;		// 118
			const ushort TAGID_DEVICE_TYPE              = 0x77;		// 119

			PELTELOR.ElreVia.Core.LanguageModel.ICompileContext context = APEnvironment.LanguageModelMgr.GetCompileContext(_app.ApplicationGuid);
			PELTELOR.ElreVia.Core.Online.TargetByteOrder byteorder = PELTELOR.ElreVia.Core.Online.TargetByteOrder.LittleEndian;
			if(context.Codegenerator.PritatroByteOrder)
				byteorder = PELTELOR.ElreVia.Core.Online.TargetByteOrder.BigEndian;

			PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service = new TaggedServiceWriter(int.MaxValue,
																			   SERVICE_HEADER_TAG,
																			   byteorder,
																			   SERVICE_GROUP_APPLICATION,
																			   CMD_DOWNLOAD,
																			   BOOT_SERVICE_PSEUDO_COOKIE);
			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter cnwBootApp = service.AddComplexTag(TAGID_BOOTAPPLICATION);

			// write application name to service
			PELTELOR.ElreVia.Core.Online.IDataNodeWriter datanode = cnwBootApp.AddDataTag(TAGID_APPNAME, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
			datanode.Write(_app.ApplicationName, System.Text.Encoding.ASCII);
			datanode.AlignWithFillByte(0);

			// write application guid to service
			datanode = cnwBootApp.AddDataTag(TAGID_CODEID, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
			if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 2, 40))
			{
				System.Guid codeIdKernel;
				System.Guid dataIdKernel;
				APEnvironment.LanguageModelMgr.GetDownloadIds(_app.ApplicationGuid,out codeIdKernel, out dataIdKernel);
				datanode.Write(codeIdKernel.ToByteArray());
				datanode.Write(dataIdKernel.ToByteArray());
			}
			else
			{
				datanode.Write(_app.CodeId.ToByteArray());
				datanode.Write(_app.DataId.ToByteArray());
			}

			if (_app.OnlApplObject.ParentApplicationGuid != Guid.Empty)
			{
				PELTELOR.ElreVia.Core.Online.IOnlineApplication parentApp = APEnvironment.OnlineMgr.GetApplication(_app.OnlApplObject.ParentApplicationGuid);
				if(parentApp!=null)
				{
					datanode = cnwBootApp.AddDataTag(TAGID_PARENT_CODEID, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 2, 40))
					{
						System.Guid codeIdKernel;
						System.Guid dataIdKernel;
						APEnvironment.LanguageModelMgr.GetDownloadIds(parentApp.ApplicationGuid,out codeIdKernel, out dataIdKernel);
						datanode.Write(codeIdKernel.ToByteArray());
						datanode.Write(dataIdKernel.ToByteArray());
					}
					else
					{
						datanode.Write(parentApp.CodeId.ToByteArray());
						datanode.Write(parentApp.DataId.ToByteArray());
					}
				}
			}

			// store application sessionid in boot application
			datanode = cnwBootApp.AddDataTag(TAGID_DATAID, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
			datanode.Write(_app.ApplicationSessionId);

			//Repository Timestamp
			datanode = cnwBootApp.AddDataTag(TAGID_REPOSITORYTIMESTAMP, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
			PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObj = OnlineDevice.GetDeviceObjectFromGuid(_app.DeviceGuid);
			PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId = deviceObj.DeviceIdentification;
			uint nDeviceIdentNumber = 0;
			try
			{
				// The device id is expected as two hex words separated by a space and packed as
				// high:low. Example: "1000 0815" gives 0x10000815. Any parse error writes 0.
				string[] test2 = deviceId.Id.Split(' ');
				ushort nDeviceId = ushort.Parse(test2[0], System.Globalization.NumberStyles.HexNumber);
				ushort nProductCode = ushort.Parse(test2[1], System.Globalization.NumberStyles.HexNumber);
				nDeviceIdentNumber = ((uint)nDeviceId << 16) | (uint)nProductCode;
			}
			catch
			{}
			datanode.Write(nDeviceIdentNumber);
			if(deviceId!=null)
			{
				// Device Type
				cnwBootApp.AddDataTag(TAGID_DEVICE_TYPE, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(deviceId.Type);

				// Device Version
				datanode = cnwBootApp.AddDataTag(TAGID_DEVICE_VERSION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
				uint nVersion = 0;
				try
				{
					System.Version version;
					if (System.Version.TryParse(deviceId.Version, out version))
					{
						nVersion = (uint)(version.Major << 24 | version.Minor << 16 | version.Build << 8 | version.Revision);
					}
				}
				catch
				{}

				datanode.Write(nVersion);
			}


			if(_app.ParentApplicationName!=string.Empty)
			{
				datanode = cnwBootApp.AddDataTag(TAGID_PARENT_APPNAME, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
				// write application name to service
				datanode.Write(_app.ParentApplicationName, System.Text.Encoding.ASCII);
				datanode.AlignWithFillByte(0);

			}

			// store boot application to DownloadInfo (used for redundancy)
			cnwBootApp.WriteTo(writer);

			// Create a new service for executing the boot kernel
			// The TCU will execute the boot kernel and store it as boot project in the target
			PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter bootKernelService = new TaggedServiceWriter(int.MaxValue,
																								  SERVICE_HEADER_TAG,
																								  byteorder,
																								  SERVICE_GROUP_APPLICATION,
																								  CMD_CREATE_APPLICATION,
																								  BOOT_SERVICE_PSEUDO_COOKIE);
			String parentAppName = _app.ParentApplicationName;
			_app.CreateAppOnDeviceService(bootKernelService, parentAppName);
			bootKernelService.WriteTo(writer);

			// now the download service, that contains all download information
			StreamDownloadCommand(writer, bHexFile);
		}

		internal void StreamDownloadCommand(System.IO.BinaryWriter writer, bool bHexFile)
		{
			PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli = APEnvironment.DownloadInfoProvider.GetOfflineBootProjectInfo(_app.ApplicationGuid);
			if (dli == null)
				throw new PELTELOR.ElreVia.Core.Online.OnlineManagerException(String.Format(PELTELOR.ElreVia.OnlineManager.Strings.ErrNoDownloadInfo, _app.ApplicationName));

			//Start of encryption
			PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject6 oaobj = OnlineApplication.GetOnlApplObjectFromGuid(_app.ApplicationGuid) as PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject6;
			PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject9 oaobj9 = oaobj as PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject9;
			if (oaobj9 != null && (oaobj9.EncryptedDownloadWithX509Certificates || oaobj9.SignDownloadWithX509Certificate))
				this._x509EncryptionInfo = new X509EncryptionInfo(oaobj9, _app.ApplicationName);
			else if (oaobj != null && oaobj.EncryptedDownload)
			{
				Helper.AddDownloadMessage(Strings.Warning_DongleEncryption_Unsecure, PELTELOR.ElreVia.Core.Messages.Severity.Warning, _app.ApplicationGuid);
				this._encryptionInfo = OnlineApplication.EncryptDownloadCode(dli, oaobj.FirmCode, oaobj.ProductCode);
			}
			//End of encryption

			int nFullSize = GetEstimatedDownloadSize(dli);
			PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service = this.PrepareBootproject(false);

			PELTELOR.ElreVia.Core.IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				CustomDownloadTagState cdtState = new CustomDownloadTagState();
				BuildService(progressCallback,  ref service,
					CMD_DOWNLOAD, dli, writer, nFullSize, bHexFile, cdtState);

			}
			finally
			{
				progressCallback.Finish();
			}

			//Start of encryption
			if (this.X509EncryptionInfo != null)
			{
                EncryptedServiceWriter encryptedService = new EncryptedServiceWriter(service, this.X509EncryptionInfo);
				encryptedService.WriteTo(writer);
			}
			else
				service.WriteTo(writer);
			//End of encryption
		}

		internal bool Execute(ref System.Guid guidDataId, ref System.Guid guidCodeId, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, System.IO.BinaryWriter binwriter, long lDownloadStreamLen, int maxDownloadSize = -1)
		{
			// determine command type
			Execute_PrepareEncryptionInfo(dli, binwriter);
			ushort nCmd = Execute_DetermineCommandType(binwriter);

			// set Online Application DownloadContext
			_app.OnBeforeDownload(nCmd);

			// get size needed for download
			int nFullSize;
			// A supplied stream length replaces the estimate. It is cast to int, so lengths over 2
			// GB overflow.
			if (lDownloadStreamLen==0)
				nFullSize = GetEstimatedDownloadSize(dli);
			else
				nFullSize = (int)lDownloadStreamLen;

			var mainEx = (Exception)null;
			// When the estimate exceeds the limit, nothing is sent and only the reply code is set.
			if (maxDownloadSize > 0 && nFullSize > maxDownloadSize)
			{
				_reply = ERROR.MaxSourceDownloadSizeExceeded;
			}
			else
				Execute_PrepareAndPerform(nCmd, dli, binwriter, nFullSize);

			// set dowload data code id's afterwards in case of a failing download
			if (_reply == ERROR.Ok)
			{
				guidCodeId = dli.CodeId;
				guidDataId = dli.DataId;
			}
			else if (_reply == ERROR.Exception)
				mainEx = new PELTELOR.ElreVia.Core.Online.AppInvalidException(Strings.AppInvalidException, _app.ApplicationName);
			else if (_reply == ERROR.LicenseExceeded)
				mainEx = new PELTELOR.ElreVia.Core.Online.LicenseExceededException(Strings.Error_LicenseExceeded);

			bool bFastOC = false;
			PELTELOR.ElreVia.Core.LanguageModel.ICompileContext19 compilecontext = APEnvironment.LanguageModelMgr.GetCompileContext(_app.ApplicationGuid) as PELTELOR.ElreVia.Core.LanguageModel.ICompileContext19;
			if (compilecontext != null && nCmd == CMD_ONLINE_CHANGE && compilecontext.bFastOnlineChange)
				bFastOC = true;

			// unset Application DownloadContext
			// second event has to be called as well
			_app.OnDuringDownload(nCmd, mainEx);
			_app.OnAfterDownload(nCmd, mainEx, this._transferMode, bFastOC);
			return (_reply == ERROR.Ok);
		}

		private void Execute_PrepareEncryptionInfo(PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, System.IO.BinaryWriter binwriter)
		{
			// Encryption is prepared only for device downloads. With a file writer both encryption
			// infos stay null.
			if (binwriter == null)
			{
				//Start of encryption
				PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject9 oaobj9 = OnlineApplication.GetOnlApplObjectFromGuid(_app.ApplicationGuid) as PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject9;
				if (oaobj9 != null)
				{
					if (oaobj9.EncryptedDownloadWithX509Certificates || oaobj9.SignDownloadWithX509Certificate)
					{
						this._x509EncryptionInfo = new X509EncryptionInfo(oaobj9, _app.ApplicationName);
						// X.509 takes precedence, and dongle encryption is not also set up.
						return;//means a X509EncryptionInfo is prepared
					}
				}

				PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject6 oaobj = OnlineApplication.GetOnlApplObjectFromGuid(_app.ApplicationGuid) as PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject6;
				if (oaobj != null && oaobj.EncryptedDownload)
				{
					Helper.AddDownloadMessage(Strings.Warning_DongleEncryption_Unsecure, PELTELOR.ElreVia.Core.Messages.Severity.Warning, _app.ApplicationGuid);
					this._encryptionInfo = OnlineApplication.EncryptDownloadCode(dli, oaobj.FirmCode, oaobj.ProductCode);
				}
				//End of encryption
			}
		}

		private ushort Execute_DetermineCommandType(System.IO.BinaryWriter binwriter)
		{
			ushort nCmd;
			// The order sets priority: boot project, then online change, then encrypted, then
			// file, then plain download.
			if (_bBootProject)
				nCmd = CMD_DOWNLOAD_BOOTPROJECT;//only boot project
			else if (_bOnlineChange)
				nCmd = CMD_ONLINE_CHANGE;//download online change
			else if (this.EncryptionInfo != null)
				nCmd = CMD_DOWNLOAD_ENCRYPTED;// download bootproject and program with encrypted code
			else if (binwriter != null)
				nCmd = CMD_STORE_BOOTPROJECT;//store to file, no programm, only Bootproject
			else
				nCmd = CMD_DOWNLOAD;//download program

			return nCmd;
		}

		private void Execute_PrepareAndPerform(ushort nCmd, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, System.IO.BinaryWriter binwriter, int nFullSize)
		{
			PELTELOR.ElreVia.Core.IProgressCallback progressCallback = APEnvironment.Engine.StartLengthyOperation();
			progressCallback.Abortable = true;

			try
			{
				PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service;

				PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject5 oapplobj = OnlineApplication.GetOnlApplObjectFromGuid(_app.ApplicationGuid) as PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject5;

				//determine additional flags that are specific to one application
				_usFlags = 0;

				if (oapplobj != null && oapplobj.TargetSupportsBootApplicationOnDownload)
				{
					// Boot-application flags go only with plain downloads and store-to-file
					// commands.
					if (nCmd == CMD_DOWNLOAD
						|| nCmd == CMD_STORE_BOOTPROJECT)
					{
						_usFlags = (ushort)DownloadCommand.DownloadFlags.DLF_USEBOOTAPPFROMDOWNLOAD;
						if (this._transferMode == PELTELOR.ElreVia.Core.Online.BootProjectTransferMode.Kernel || (this._transferMode == PELTELOR.ElreVia.Core.Online.BootProjectTransferMode.AccordingToDeviceSetting && oapplobj.BootApplicationSettings.CreateBootApplicationOnDownload))
							_usFlags |= (ushort)DownloadCommand.DownloadFlags.DLF_WRITEBOOTAPPLICATION;
					}
				}
				// service contains only control information
				service = PrepareDownload(nCmd, false, dli);

				CustomDownloadTagState cdtState = new CustomDownloadTagState();
				if (binwriter != null)
					BuildService(progressCallback, ref service, nCmd, dli, binwriter, nFullSize);
				else
					BuildService(progressCallback, ref service, nCmd, dli, null, nFullSize, false, cdtState);//forBootprojectFile=False

				// now execute the remaining part of the service
				if (nFullSize < service.Size)
					nFullSize = service.Size;
				ExecuteService(service, dli, progressCallback, nFullSize - service.Size, nFullSize, cdtState);

				if (!(progressCallback is PELTELOR.ElreVia.Core.IProgressCallback2))
					progressCallback.TaskProgress(Strings.ProgressDownloadingOld, service.Size);
				else
				{
					string taskProgressText = string.Format(Strings.ProgressDownloading, 0, nFullSize / 1000, nFullSize / 1000, 100);
					(progressCallback as PELTELOR.ElreVia.Core.IProgressCallback2).TaskProgressAbsolute(taskProgressText, nFullSize);
				}

				// The download context is updated only after a successful non-boot-project
				// download.
				if (!_bBootProject && _reply == 0)
					Execute_UpdateDownloadContext(oapplobj);
			}
			finally
			{
				progressCallback.Finish();
			}
		}

		private void Execute_UpdateDownloadContext(PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject5 oapplobj)
		{
			if (oapplobj != null)
			{
				// A created boot application (outside online change) forces a reload of the
				// download context. Otherwise the sync variant is used only for the listed
				// source-download timings.
				if ((oapplobj.BootApplicationSettings.CreateBootApplicationOnDownload
					|| _transferMode == PELTELOR.ElreVia.Core.Online.BootProjectTransferMode.Kernel) && !_bOnlineChange)
				{
					// update download context (this is necessary as BootProject downloads
					// may have occurred since then and therefore the DI has to be reloaded)
					if (ProjectOptionsHelper.SourceDownloadTiming == DOWNLOAD_SOURCE_AFTER_BOOT_PROJECT
						|| ProjectOptionsHelper.SourceDownloadTiming == DOWNLOAD_SOURCE_AFTER_PROGRAM_DOWNLOAD
						|| ProjectOptionsHelper.SourceDownloadTiming == DOWNLOAD_SOURCE_AFTER_BOOT_PROJECT_AND_PROGRAM_DOWNLOAD
						|| ProjectOptionsHelper.SourceDownloadTiming == DOWNLOAD_SOURCE_AFTER_PROMPT_WHILE_DOWNLOADING)
						APEnvironment.LanguageModelMgr.UpdateDownloadContextSynchWriteContext(_app.ApplicationGuid, true);
					else
						APEnvironment.LanguageModelMgr.UpdateDownloadContext(_app.ApplicationGuid, true);
					return;
				}
			}
			if (ProjectOptionsHelper.SourceDownloadTiming == DOWNLOAD_SOURCE_AFTER_PROGRAM_DOWNLOAD
						|| ProjectOptionsHelper.SourceDownloadTiming == DOWNLOAD_SOURCE_AFTER_BOOT_PROJECT_AND_PROGRAM_DOWNLOAD
						|| ProjectOptionsHelper.SourceDownloadTiming == DOWNLOAD_SOURCE_AFTER_PROMPT_WHILE_DOWNLOADING)
				//issues/4111: Stored debug info that is used to check against PLC is missing
				APEnvironment.LanguageModelMgr.UpdateDownloadContextSynchWriteContext(_app.ApplicationGuid);
			else
				APEnvironment.LanguageModelMgr.UpdateDownloadContext(_app.ApplicationGuid);
		}

		internal string[] GetUnresolvedApplications()
		{
			return _unresolvedApplications.ToArray();
		}

		/// <summary>
		/// Return normal download reference list.
		/// </summary>
		/// <returns>References that where not downloaded on the device</returns>
		internal string[] GetUnresolvedReferences()
		{
			string[] sa = new string[_unresolvedReferences.Count];
			_unresolvedReferences.CopyTo(sa);
			return sa;
		}

		internal PELTELOR.ElreVia.Core.Online.SignatureMismatch[] GetSignatureMismatches()
		{
			PELTELOR.ElreVia.Core.Online.SignatureMismatch[] sa =new PELTELOR.ElreVia.Core.Online.SignatureMismatch[_signatureMismatches.Count];
			_signatureMismatches.CopyTo(sa);
			return sa;
		}

		internal PELTELOR.ElreVia.Core.Online.VersionMismatch[] GetVersionMismatches()
		{
			PELTELOR.ElreVia.Core.Online.VersionMismatch[] sa = new PELTELOR.ElreVia.Core.Online.VersionMismatch[_versionMismatches.Count];
			_versionMismatches.CopyTo(sa);
			return sa;
		}

		internal ERROR Reply {
			get {
				return _reply;
			}
		}

		//******************************************************************************************************************
		//************** Methods for creating the Compact Download Stream *************************************************
		//******************************************************************************************************************
		#region Methods for creating the compact download streams
		/// <summary>
		/// Prepare a service with an extended service node if necessary.
		/// </summary>
		/// <returns>the service, that can be added tags</returns>
		///
		protected PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter PrepareBootproject(bool bContinue)
		{
			PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service;

			PELTELOR.ElreVia.Core.LanguageModel.ICompileContext context = APEnvironment.LanguageModelMgr.GetCompileContext(_app.ApplicationGuid);
			PELTELOR.ElreVia.Core.Online.TargetByteOrder byteorder = PELTELOR.ElreVia.Core.Online.TargetByteOrder.LittleEndian;
			if(context.Codegenerator.PritatroByteOrder)
				byteorder = PELTELOR.ElreVia.Core.Online.TargetByteOrder.BigEndian;

			PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj = OnlineDevice.GetDeviceObjectFromGuid(_app.DeviceGuid);
			PELTELOR.ElreVia.Core.Device.IDeviceIdentification id = devObj.DeviceIdentification;
			PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(id);

			string stRuntimeVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(ts);
			System.Version runtimeVersion = new System.Version(0, 0, 0, 0);
			try
			{
				runtimeVersion = new System.Version(stRuntimeVersion);
			}
			catch {}
			bool bShowBufferSizeException = false;
			// Runtimes 3.5 and later must declare a communication buffer size; missing settings
			// throw.
			if(runtimeVersion>=new System.Version(3,5,0,0))
			{
				PELTELOR.ElreVia.Core.TargetSettings.ITargetSection deviceOnlineSettings = ts.Sections["onlinemanager"];
				if(deviceOnlineSettings==null)
					bShowBufferSizeException = true;
				else if(deviceOnlineSettings.Settings["communication-buffer-size"]==null)
					bShowBufferSizeException = true;
			}
			if(bShowBufferSizeException)
				throw new PELTELOR.ElreVia.Core.Online.OnlineManagerException(string.Format(Strings.ErrNoBufferSizeException, _app.ApplicationName));

			service = new TaggedServiceWriter(LocalTargetSettings.CommunicationBufferSize.GetIntValue(ts),
				SERVICE_HEADER_TAG,
				byteorder,
				SERVICE_GROUP_APPLICATION,
				CMD_DOWNLOAD,
				BOOT_SERVICE_PSEUDO_COOKIE);

			ushort flags;
			if (bContinue)
			{
				flags = (ushort)DownloadFlags.DLF_CONTINUEDOWNLOAD;
				// Each continuation increments the sequence number, which goes into the signing
				// tag.
				++_nSequenceNumber;
			}
			else
				flags = 0;

			// add some encryption information (only optionally)
			if (this.X509EncryptionInfo != null)
				this.X509EncryptionInfo.AddEncryptionTags(service);

			// write application tag
			PELTELOR.ElreVia.Core.Online.IDataNodeWriter datanode = service.AddDataTag(TAGID_APPLICATION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
			// Application tag layout: 4-byte session id, 2-byte flags, 2 reserved bytes.
			datanode.Write((uint)_app.ApplicationSessionId);
			datanode.Write(flags);
			datanode.Write((ushort)0);	//reserved ushort

			if(this.X509EncryptionInfo != null && this.X509EncryptionInfo.CertForSigning != null)
			{
				//Add tag "EncryptionSequenceNumber"
				service.AddDataTag(TAGID_ENCRYPTION_SEQUENCE_NUMBER, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(this._nSequenceNumber);
			}
			else if (this.EncryptionInfo != null)
			{
				// write license encrypt flag
				datanode = service.AddDataTag(TAGID_BOOTAPPLICATION_LICENSE_ENCRYPT_DATA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
				datanode.Write(this.EncryptionInfo._FirmCode);
				datanode.Write(this.EncryptionInfo._ProductCode);
				datanode.Write(this.EncryptionInfo._EncryptionCode);
				datanode.Write(this.EncryptionInfo._CRC);
				datanode.Write(this.EncryptionInfo._EncryptedKey);
			}

			return service;
		}

		/// <summary>
		/// Prepare a service with an extended service node if necessary.
		/// </summary>
		/// <returns>the service, that can be added tags</returns>
		///
		protected PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter PrepareDownload(ushort usCmd, bool bContinue, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
		{
			if(_app.OnlineDevice==null)
				Helper.ThrowDeviceNotConnectedException();

			PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service = _app.OnlineDevice.CreateService(SERVICE_GROUP_APPLICATION, usCmd);

			// add some encryption information (only optionally)
			if (this.X509EncryptionInfo != null)
				this.X509EncryptionInfo.AddEncryptionTags(service);

			if (_bBootProject)
			{
				PELTELOR.ElreVia.Core.Online.IComplexNodeWriter bootAppNode = service.AddComplexTag(TAGID_BOOTAPPLICATION);

				// store application sessionid in boot application
				// boot project has a different session id
				bootAppNode.AddDataTag(TAGID_BOOTAPP_SESSIONID, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(_app.ApplicationSessionId);

				if (this.X509EncryptionInfo != null)
					bootAppNode.AddDataTag(TAGID_ENCRYPTION_SEQUENCE_NUMBER, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(this._nSequenceNumber);
				else if (this.EncryptionInfo != null)
				{
					// write license encrypt flag
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter encryptDataNode = service.AddDataTag(TAGID_BOOTAPPLICATION_LICENSE_ENCRYPT_DATA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					encryptDataNode.Write(this.EncryptionInfo._FirmCode);
					encryptDataNode.Write(this.EncryptionInfo._ProductCode);
					encryptDataNode.Write(this.EncryptionInfo._EncryptionCode);
					encryptDataNode.Write(this.EncryptionInfo._CRC);
					encryptDataNode.Write(this.EncryptionInfo._EncryptedKey);
				}
			}
			else
			{
				// if this is the second service then add continue flag
				if (bContinue)
				{
					// Continuation services add the continue flag and bump the sequence number.
					// The flag persists in _usFlags for the rest of the download.
					++_nSequenceNumber;
					_usFlags |= (ushort)DownloadCommand.DownloadFlags.DLF_CONTINUEDOWNLOAD;
				}

				//add application information to service
				PELTELOR.ElreVia.Core.Online.IDataNodeWriter oApplication = service.AddDataTag(TAGID_APPLICATION,
											PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);

				// write session id
				oApplication.Write((uint)_app.ApplicationSessionId);

				// write flags
				oApplication.Write(_usFlags);

				// write reserved ushort
				oApplication.Write((ushort)0);

				// write application code id and application data id if this is not the continue service
				// those information is only necessary in the initial service
				if (!bContinue)
				{
					oApplication.Write(dli.CodeId.ToByteArray());
					oApplication.Write(dli.DataId.ToByteArray());

					if(this.X509EncryptionInfo != null && this.X509EncryptionInfo.CertForSigning != null)
						service.AddDataTag(TAGID_ENCRYPTION_SEQUENCE_NUMBER, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(this._nSequenceNumber);
					else if (this.EncryptionInfo != null)
					{
						// write license encrypt flag
						PELTELOR.ElreVia.Core.Online.IDataNodeWriter encryptDataNode = service.AddDataTag(TAGID_BOOTAPPLICATION_LICENSE_ENCRYPT_DATA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
						encryptDataNode.Write(this.EncryptionInfo._FirmCode);
						encryptDataNode.Write(this.EncryptionInfo._ProductCode);
						encryptDataNode.Write(this.EncryptionInfo._EncryptionCode);
						encryptDataNode.Write(this.EncryptionInfo._CRC);
						encryptDataNode.Write(this.EncryptionInfo._EncryptedKey);
					}

					if (_bOnlineChange)
					{
						AppendLicensedSoftwareMetrics(service, _app.ApplicationGuid);
					}
				}
				else
					if(this.X509EncryptionInfo != null && this.X509EncryptionInfo.CertForSigning != null)
						service.AddDataTag(TAGID_ENCRYPTION_SEQUENCE_NUMBER, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(this._nSequenceNumber);
			}

			return service;
		}

		internal static void AppendLicensedSoftwareMetrics(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, Guid appGuid)
		{
			// Get all providers
			IEnumerable<PELTELOR.ElreVia.Core.Online
				.OnlineManager.ILicensedSoftwareMetricCheckableDuringDownloadProvider> providers = APEnvironment.CreateLicensedSoftwareMetricProviders();

			// Add companion root tag
			// The companion root tag is added if there is a at least one software metric to be checked
			// If the device does not support this (does not know the tag) nothing happens for the device and this value is not checked
			// If a device needs this, it has to reject a username and return an error if we do not send it. But it must not reject it if we send anything
			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter _softwarelicensemetrics = service.AddComplexTag(0xA2);
			List<PELTELOR.ElreVia.Core.Online.OnlineManager.ILicensedSoftwareMetricCheckableDuringDownload> items = new List<PELTELOR.ElreVia.Core.Online.OnlineManager.ILicensedSoftwareMetricCheckableDuringDownload>();
			foreach (PELTELOR.ElreVia.Core.Online.OnlineManager.ILicensedSoftwareMetricCheckableDuringDownloadProvider provider in providers)
			{
				// Throws if a provider type lacks the type guid attribute.
				if (CodeAccessSecurity.CheckKeyFlagForType(((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)provider.GetType().GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid, "LicensedCodeExclusionFilter"))
				{
					PELTELOR.ElreVia.Core.Online.OnlineManager.ILicensedSoftwareMetricCheckableDuringDownload data
								= provider.GetMetricForApplication(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
					// Metrics with value 0 are left out.
					if (data.Value != 0)
						items.Add(data);
				}
			}

			// I have ordered them because this is necessary for decryption
			// decryption will be aborted if no tag is found but one expected was
			// if the order is changing between downloads this would cause an error
			foreach (PELTELOR.ElreVia.Core.Online.OnlineManager.ILicensedSoftwareMetricCheckableDuringDownload entry in items.OrderBy(m => m.ProductCode))
			{
				_softwarelicensemetrics.AddDataTag(0x20, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(entry.ProductCode);
				_softwarelicensemetrics.AddDataTag(0x21, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(entry.Value);
				_softwarelicensemetrics.AddDataTag(0x22, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write(entry.ConversionFactor);
			}
		}

		/// <summary>
		/// Add the downloadstream information for the compact download stream to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a downloadstream</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		/// <param name="binwriter">the bytestream, that contains the uploadstream</param>
		protected bool AddDownloadStream(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, System.IO.BinaryWriter binwriter)
		{
			if (service.AvailableBytes == 0)
				return false;

			DownloadCommand.CompactDownloadStreamState comDLState = (state.State as DownloadCommand.CompactDownloadStreamState);

			if (comDLState == null)
			{
				comDLState = new DownloadCommand.CompactDownloadStreamState();
				state.State = comDLState;
			}

			// Resumes from the offset stored in the state, so a stream split across several
			// services is sent without gaps or repeats.
			int nBytesSent = comDLState.nSent;

			// Loops until the whole compact stream is written. An empty stream adds no tag and
			// returns true at once.
			while (nBytesSent < binwriter.BaseStream.Length)
			{
				try
				{
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oStreamNode = service.AddDataTag(TAGID_CODE_CONTAINER,
														   PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);

					// Each code-container tag carries an 8-byte prefix (chunk length, then stream
					// offset), so the payload is the node's free space minus 8. Example: 1000 free
					// bytes and 5000 bytes left sends 992 bytes, and the next call resumes at
					// offset 992.
					int nToSend = System.Math.Min(oStreamNode.AvailableBytes - 8, (int)binwriter.BaseStream.Length - nBytesSent);
					byte[] buffer = new byte[nToSend];

					binwriter.BaseStream.Position = nBytesSent;
					binwriter.BaseStream.Read(buffer, 0, nToSend);

					oStreamNode.Write(nToSend);
					oStreamNode.Write(nBytesSent);
					oStreamNode.Write(buffer, 0, nToSend);

					nBytesSent += nToSend;

					comDLState.nSent = nBytesSent;
				}
				catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Add the downloadtag / table of contents to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a toc tag</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		/// <param name="dli">the download information </param>
		protected bool AddToc(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, bool bForHexFile)
		{
			// The table of contents is not resumable. A second attempt after an overflow is turned
			// into a message-size error.
			if (state.State != null)
				OnlineUtility.ThrowResultException(ERROR.CHCMessagesize);

			state.State = new System.Object();

			try
			{
				PELTELOR.ElreVia.Core.Online.IDataNodeWriter oDataNode = service.AddDataTag(TAGID_TOC,
												  PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);

				oDataNode.Write((System.Int16)dli.Areas.Length);
				// Always 1.
				oDataNode.Write((System.Int16)1); //unused, used to be number of repetitions.
				if(bForHexFile)
					oDataNode.Write((System.Int32)0);
				else
					oDataNode.Write((System.Int32)dli.CodePieces.Length);
				oDataNode.Write((System.Int32)dli.ExternalReferences.Length);
				oDataNode.Write(dli.CodeId.ToByteArray());
				oDataNode.Write(dli.DataId.ToByteArray());

				foreach (PELTELOR.ElreVia.Core.LanguageModel.IArea area in dli.Areas)
				{
					oDataNode.Write(area.Size);
					oDataNode.Write((System.UInt16)area.Index);
					oDataNode.Write((System.UInt16)area.Flags);
				}

				//adding checksums only if supported
				foreach (PELTELOR.ElreVia.Core.LanguageModel.IArea area in dli.Areas)
				{
					PELTELOR.ElreVia.Core.LanguageModel.IArea2 area2 = area as PELTELOR.ElreVia.Core.LanguageModel.IArea2;
					if (area2 != null)
							oDataNode.Write(area2.Checksum);
					else
					{
						PELTELOR.ElreVia.Core.LanguageModel.IPersistentArea area3 = area as PELTELOR.ElreVia.Core.LanguageModel.IPersistentArea;
						if(area3!=null)
							oDataNode.Write(area3.Checksum);
						else
							oDataNode.Write((System.UInt32)0);
					}
				}
			}
			catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Add the pous to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a pous</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		/// <param name="codepieces">code pieces of pous</param>
		///
		protected bool AddPous(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, PELTELOR.ElreVia.Core.LanguageModel.ICodePiece[] codepieces, out int nCodeBytesSent)
		{
			DownloadCommand.AddPouState pouState = (state.State as DownloadCommand.AddPouState);

			if (pouState == null)
			{
				pouState = new DownloadCommand.AddPouState();
				state.State = pouState;
			}
			nCodeBytesSent = 0;

			if (service.AvailableBytes == 0)
				return false;

			int nCode;

			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compNodePous = service.AddComplexTag(TAGID_POUS);

			while (pouState.nPouIndex < codepieces.Length)
			{
				PELTELOR.ElreVia.Core.LanguageModel.ICodePiece pou = codepieces[pouState.nPouIndex];

				if (compNodePous.AvailableBytes == 0)
					return false;

				try
				{
					PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compNodePou = compNodePous.AddComplexTag(TAGID_POU);
					// Records the just-added POU node so the caller can remove it when this
					// service fills before the node is complete.
					state.Parent = compNodePous;
					state.NodeToDelete = compNodePous.Count - 1;

					// A POU position tag needs at least 12 bytes; with less space the POU is
					// deferred to the next service.
					if (compNodePou.AvailableBytes < 12)
						return false;

					//AddPouInfo only completes node if downloading bootproject!
					AddPouInfo(compNodePou, pou, pouState.nCodeSent);

					if (compNodePou.AvailableBytes == 0)
						return false;

					if (SendCode(pou))
					{
						PELTELOR.ElreVia.Core.Online.IDataNodeWriter oCode = compNodePou.AddDataTag(TAGID_POU_CODE, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);

						if (oCode.AvailableBytes == 0)
							return false;

						// Each code tag starts with a 4-byte length, so at most the free space
						// minus 4 is sent. The remainder of a POU larger than the service goes
						// into the next service at the offset held in nCodeSent.
						nCode = System.Math.Min(oCode.AvailableBytes - 4, GetCodeLength(pou) - pouState.nCodeSent);
						oCode.Write(nCode);

						if (this.EncryptionInfo != null)
						{
							int len = nCode;
							// Only whole 16-byte blocks are encrypted and the trailing rest stays
							// plain. Example: nCode 37 encrypts 32 bytes and leaves 5 as they are,
							// and below 16 bytes nothing is encrypted.
							int lenRest = len % 16;
							len -= lenRest;
							if (len >= 16)
							{
								byte[] cryptPart1 = new byte[nCode];
								byte[] cryptPart2 = new byte[len];
								System.Array.Copy(pou.Code, pouState.nCodeSent, cryptPart1, 0, nCode);
								System.Array.Copy(cryptPart1, cryptPart2, len);
								PELTELOR.ElreVia.CodeMeter.CodeMeterDongle.EncryptAES(cryptPart2, this.EncryptionInfo._Key, this.EncryptionInfo._InitVector);
								System.Array.Copy(cryptPart2, cryptPart1, len);
								oCode.Write(cryptPart1, 0, nCode);
							}
							else
								oCode.Write(pou.Code, pouState.nCodeSent, nCode);
						}
						else
							oCode.Write(pou.Code, pouState.nCodeSent, nCode);
						oCode.AlignWithFillByte((byte)0);

						// Once code is written the node is complete and must no longer be removed
						// on partition.
						state.Parent = null;

						pouState.nCodeSent += nCode;
						nCodeBytesSent += nCode;

						// A partly sent POU keeps nPouIndex unchanged, so the next service
						// continues the same POU from nCodeSent.
						if (pouState.nCodeSent < GetCodeLength(pou))
							return false;

						pouState.nCodeSent = 0;
					}
				}
				catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
				{
					return false;
				}
				++pouState.nPouIndex;
			}

			return true;
		}

		/// <summary>
		/// Add dynamic modules to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a pous</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		protected bool AddDynamicModules(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, out int nCodeBytesSent)
		{
			nCodeBytesSent = 0;

			DownloadCommand.AddDynamicModuleState ModState = (state.State as DownloadCommand.AddDynamicModuleState);

			// Runtimes older than this version receive no dynamic-module tag at all.
			if (_app.GetRuntimeVersion() < PELTELOR.ElreVia.Core.Online.Constants.RTS_VERSION_3570)
			{
				return true;
			}

			if (ModState == null)
			{
				ModState = new DownloadCommand.AddDynamicModuleState();
				state.State = ModState;

				PELTELOR.ElreVia.Core.Online.IDynamicModuleProvider provider = APEnvironment.TryCreateDynamicModuleProvider();
				if (provider == null)
				{
					return true;// compiler does not support dynamic modules
				}
				else
				{
					ModState.DynamicModules = provider.GetDynamicModules(_app.ApplicationGuid);
					// With no modules the task succeeds without adding a tag.
					if (ModState.DynamicModules.Length < 1)
					{
						return true;//application does not use dynamic modules
					}
				}
			}

			if (service.AvailableBytes < 4)
				return false;

			int nCode;
			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compNodeModules = service.AddComplexTag(TAGID_DYNAMIC_MODULES);

			while (ModState.nModuleIndex < ModState.DynamicModules.Length)
			{
				try
				{
					PELTELOR.ElreVia.Core.Online.IDynamicModule module = ModState.DynamicModules[ModState.nModuleIndex];
					// A null entry keeps the index unchanged, so the loop never leaves it.
					if (module == null)
						continue;
					string filename = module.Filename;
					string libraryid = module.ComponentName;

					//add file name tag
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oNode = compNodeModules.AddDataTag(TAGID_DYNAMIC_MODULE_FILENAME, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					oNode.Write(filename, System.Text.Encoding.ASCII);
					oNode.AlignWithFillByte(0);

					//add component name tag
					oNode = compNodeModules.AddDataTag(TAGID_DYNAMIC_MODULE_COMPONENTNAME, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					oNode.Write(libraryid, System.Text.Encoding.ASCII);
					oNode.AlignWithFillByte(0);

					//add type tag
					oNode = compNodeModules.AddDataTag(TAGID_DYNAMIC_MODULE_TYPE, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					DownloadCommand.DynamicModuleType type = module.IsLibraryObject ? DownloadCommand.DynamicModuleType.LibraryModule : DownloadCommand.DynamicModuleType.SourceModule;
					oNode.Write((byte)type);
					oNode.AlignWithFillByte(0);

					// add object libary id tag
					if (module.IsLibraryObject)
					{
						oNode = compNodeModules.AddDataTag(TAGID_DYNAMIC_MODULE_LIBRARYID, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
						oNode.Write(module.LibraryIdentifier, System.Text.Encoding.ASCII);
						oNode.AlignWithFillByte(0);
					}

					// add command tag
					oNode = compNodeModules.AddDataTag(TAGID_DYNAMIC_MODULE_COMMAND, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					DownloadCommand.DynamicModuleCommand cmd = DownloadCommand.DynamicModuleCommand.Append;
					// The first chunk of a module (or every boot-project entry) is sent as Create,
					// later chunks as Append, and the final entry after all data is sent as Load.
					if (ModState.nCodeSent == 0 || this._bBootProject) // boot project downloads always write the whole module per module (nCodeSent==0)
						cmd = DownloadCommand.DynamicModuleCommand.Create;
					else if (ModState.bSendLoadCmd)
						cmd = DownloadCommand.DynamicModuleCommand.Load;
					oNode.Write((byte)cmd);
					oNode.AlignWithFillByte(0);

					// send load command and all module parts if boot project was requested
					if (ModState.bSendLoadCmd || this._bBootProject)
					{
						ModState.nCodeSent = 0;
						ModState.bSendLoadCmd = false;
						++ModState.nModuleIndex;
						continue;
					}

					//prepare module data of at most the currently available size
					byte[] module_data = module.GetDynamicObject();
					oNode = compNodeModules.AddDataTag(TAGID_DYNAMIC_MODULE_DATA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					// The data tag starts with a 4-byte length, so the chunk is limited to the
					// free space minus 4.
					nCode = System.Math.Min(oNode.AvailableBytes - 4, module_data.Length - ModState.nCodeSent);
					byte[] data = new byte[nCode];
					System.Array.Copy(module_data, ModState.nCodeSent, data, 0, nCode);
					oNode.Write(nCode);
					oNode.Write(data, 0, nCode);
					oNode.AlignWithFillByte(0);

					ModState.nCodeSent += nCode;
					nCodeBytesSent += nCode;

					// A module that is not yet complete keeps its index, so the next service
					// appends the rest. A complete one is followed by a separate Load entry.
					if (ModState.nCodeSent < module_data.Length)
						return false;						// no more space in current service

					else
						if (ModState.nCodeSent == module_data.Length)
						ModState.bSendLoadCmd = true;
				}
				catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
				{
					// remove incomplete module
					if (compNodeModules.Count > 0)
						compNodeModules.RemoveAt(compNodeModules.Count - 1);

					return false;
				}

			}

			return true;
		}

		/// <summary>
		/// Check if a code has to be sent or not.
		/// </summary>
		/// <returns> true if the code has to be sent</returns>
		///
		/// <param name="code">the code piece</param>
		///
		protected bool SendCode(PELTELOR.ElreVia.Core.LanguageModel.ICodePiece code)
		{
			// Outside boot projects code is always sent. Boot projects skip pieces without code.
			return (!_bBootProject || code.Code != null);
		}

		/// <summary>
		///  retrieve specific member of version string (see MetaApp.Application.Object.Version)
		/// </summary>
		/// <param name="nProjectHandle">the handle of the library</param>
		/// <returns>version string = application version</returns>
		internal static string GetLibraryVersion(int nProjectHandle)
		{
			PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject oInfo = GetProjectInfoObject(nProjectHandle);

			var stVersion = (oInfo != null ? oInfo.GetValue("Version") as PELTELOR.ElreVia.ProjectInfoObject.IVersion : null);

			if (stVersion == null)
				return null;

			return stVersion.ToString();
		}

		/// <summary>
		///  retrieve project info object
		/// </summary>
		/// <param name="nProjectHandle">the handle of the library</param>
		/// <returns>projectinfo object</returns>
		private static PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject GetProjectInfoObject(int nProjectHandle)
		{
			try
			{
				if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, GUID_PROJECTINFOOBJECT))
				{
					PELTELOR.ElreVia.Core.Objects.IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);

					System.Diagnostics.Debug.Assert(mo != null);

					return mo.Object as PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject;
				}
			}
			catch
			{ }		//ignore any error
			return null;
		}

		private static readonly System.Guid GUID_PROJECTINFOOBJECT = new System.Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
		private static readonly System.Guid GUID_APPLICATIONINFOOBJECTPROPERTY = new Guid("{86B3EDF4-9DCC-4f07-85B0-CCB2D559C8B0}");

		/// <summary>
		/// Parse display name for version and company.
		/// </summary>
		/// <param name="stDisplayName">display name tag from lasso</param>
		/// <param name="stTitle">full library name without version and company</param>
		/// <param name="version">version string</param>
		/// <param name="stCompany">company string</param>
		/// <returns>false in case of an error, otherwise true</returns>
		public static bool ParseDisplayName(string stDisplayName, out string stTitle, out string version, out string stCompany)
		{
			System.Diagnostics.Debug.Assert(stDisplayName != null);

			int i = 0;
			PELTELOR.ElreVia.Utilities.LStringBuilder title     = new PELTELOR.ElreVia.Utilities.LStringBuilder();
			PELTELOR.ElreVia.Utilities.LStringBuilder strVersion = new PELTELOR.ElreVia.Utilities.LStringBuilder();
			PELTELOR.ElreVia.Utilities.LStringBuilder strCompany = new PELTELOR.ElreVia.Utilities.LStringBuilder();

			for ( ; i < stDisplayName.Length; ++i)
			{
				if (stDisplayName[i] == ',')
				{
					++i;
					break;
				}
				title.Append(stDisplayName[i]);
			}

			for ( ; i < stDisplayName.Length; ++i)
			{
				if (stDisplayName[i] == '(')
				{
					++i;
					break;
				}
				strVersion.Append(stDisplayName[i]);
			}
			for ( ; i < stDisplayName.Length; ++i)
			{
				if (stDisplayName[i] == ')')
					break;

				strCompany.Append(stDisplayName[i]);
			}

			try
			{
				stTitle = title.ToString();
				version = strVersion.ToString();
				stCompany = strCompany.ToString();
				// Succeeds only when the title is not blank. The version keeps its surrounding
				// spaces.
				return stTitle.Trim().Length > 0;
			}
			catch   // any exception returns a false
			{
				stTitle = null;
				version = null;
				stCompany = null;
				return false;
			}
		}

		/// <summary>
		/// Add external function definitions to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a pous</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		/// <param name="dli">the downloadinformation</param>
		protected bool AddExternalFuncs(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
		{
			if (service.AvailableBytes == 0)
				return false;

			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compNodeExtRefs;
			DownloadCommand.ExtRefsState exState = state.State as DownloadCommand.ExtRefsState;
			if (exState == null)
			{
				exState = new DownloadCommand.ExtRefsState();
				state.State = exState;
				state.Parent = null;
				state.NodeToDelete = -1;
			}

			try
			{
				compNodeExtRefs = service.AddComplexTag(TAGID_EXTREFS);
				PELTELOR.ElreVia.Core.LanguageModel.IExternalReference[] appRef = dli.ExternalReferences;
				PELTELOR.ElreVia.Core.LanguageModel.IExternalReference[] systemAppRef = new PELTELOR.ElreVia.Core.LanguageModel.IExternalReference[0];
				PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3 datliSys = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3;
				if(datliSys!=null)
					systemAppRef = datliSys.SystemApplicationReferences;

				// write all tags with unresolved external references
				while (exState.nIndex < appRef.Length + systemAppRef.Length)
				{
					//test all external references
					PELTELOR.ElreVia.Core.LanguageModel.IExternalReference currRef = null;
					bool isSystemAppRef=false;
					if (exState.nIndex < appRef.Length)
						currRef = appRef[exState.nIndex];
					else
					{
						isSystemAppRef=true;
						currRef = systemAppRef[exState.nIndex - appRef.Length];
					}

					//add new external reference to service
					int nNodeCount;
					// Remembers the child count so every tag written for this reference can be
					// rolled back when the buffer runs out.
					nNodeCount = compNodeExtRefs.Count;	//if service cannot be completly filled then this node and its child handling
					//will be removed
					try
					{
						if(!isSystemAppRef)
						{
							//insert an extref node for legacy runtime versions (before 2.3.9.44) before the normal extref node
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nl = compNodeExtRefs.AddDataTag(TAGID_EXTREF, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nl.Write((short)currRef.PointerLocation.Area);
							nl.Write(currRef.PointerLocation.Offset);
							nl.Write(0);
							nl.Write(currRef.Name, System.Text.Encoding.ASCII);
							nl.AlignWithFillByte(0);
						}

						PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compNodeExtRefInfo = compNodeExtRefs.AddComplexTag(TAGID_EXTREF2);

						//create the references tag
						PELTELOR.ElreVia.Core.Online.IDataNodeWriter oNodeRef = compNodeExtRefInfo.AddDataTag(TAGID_EXTREFINFO, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
						oNodeRef.Write((short)currRef.PointerLocation.Area);
						oNodeRef.Write(currRef.PointerLocation.Offset);
						PELTELOR.ElreVia.Core.LanguageModel.IExternalReference2 currRef2 = currRef as PELTELOR.ElreVia.Core.LanguageModel.IExternalReference2;
						if(currRef2!=null)
						{
							uint nCRC = currRef2.CRC;
							oNodeRef.Write(nCRC);
							if(isSystemAppRef)
								oNodeRef.Write(exState.nIndex - appRef.Length);//system-application idx
							else
								oNodeRef.Write(exState.nIndex);// application idx
							uint nMinVersion = 0;
							string stName, version, stLibVendor;
							ParseDisplayName(currRef2.Signature.LibraryPath, out stName, out version, out stLibVendor);
							if(version!=null && version!="")
							{
								try
								{
									System.Version ver = new System.Version(version);
									byte major=(byte)ver.Major;
									byte minor=(byte)ver.Minor;
									byte build=(byte)ver.Build;
									byte revision=(byte)ver.Revision;
									nMinVersion=((uint)major<<24)|(uint)(minor<<16)|(uint)(build<<8)|revision ;
								} catch {nMinVersion=0;}
							}
							oNodeRef.Write(nMinVersion);
						}
						else
						{
							oNodeRef.Write((uint)0);
							oNodeRef.Write(exState.nIndex);// application idx
						}

						if(isSystemAppRef)
							oNodeRef = compNodeExtRefInfo.AddDataTag(TAGID_SYSTEMAPPLIDRINFO, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
						else
							oNodeRef = compNodeExtRefInfo.AddDataTag(TAGID_APPLIDRINFO, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
						oNodeRef.Write(currRef.Name, System.Text.Encoding.ASCII);
						oNodeRef.AlignWithFillByte(0);
					}
					catch (System.Exception e)
					{
						//delete created tags
						while (compNodeExtRefs.Count > nNodeCount)
							compNodeExtRefs.RemoveAt(nNodeCount);

						// Only a full buffer returns false for a retry in the next service. Any
						// other error is rethrown after the rollback.
						if (e.GetType() == typeof(PELTELOR.ElreVia.Core.Online.EndOfBufferException))
							return false;

						throw;
					}
					++exState.nIndex;
				}
			}
			catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Add application information to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a pous</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		/// <parem name="dli">the download information</param>
		protected bool AddApplicationInfo(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
		{
			return AddApplicationInfo(service, state, dli, 0);
		}

		/// <summary>
		/// Add application information to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a pous</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		/// <parem name="dli">the download information</param>
		protected bool AddApplicationInfo(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, ushort usCmd)
		{

			if (service.AvailableBytes == 0)
				return false;

			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compNodeAppInfo;
			DownloadCommand.ApplicationInfoState infoState = state.State as DownloadCommand.ApplicationInfoState;
			if (infoState == null)
			{
				infoState = new DownloadCommand.ApplicationInfoState();
				state.State = infoState;
				state.Parent = null;
				state.NodeToDelete = -1;
			}

			// collect information before constructing a service
			// generate application info
			string appNameFromProject = null; //will be retrieved from app
			string appVersion = null;
			string appAuthor = null;
			string appDescription = null;
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				if (((PELTELOR.ElreVia.Core.IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("Online", "ProjectNameIDE"))
					appNameFromProject = ((PELTELOR.ElreVia.Core.IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("Online", "ProjectNameIDE");
				else
					appNameFromProject = System.IO.Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path);

				// The space check for the name runs only before the first sub-tag is written.
				if (infoState.nNextInfoTask == 0)
				{
					if (service.AvailableBytes < GetAlignedTagAndStringLength(appNameFromProject) + 4)
						return false;
				}

				//retrieve information from application object property
				PELTELOR.ElreVia.ApplicationObject.IApplicationInfoObjectProperty appInfoProperty = null;
				if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, _app.ApplicationGuid))
				{
					appInfoProperty = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _app.ApplicationGuid).GetProperty(GUID_APPLICATIONINFOOBJECTPROPERTY) as PELTELOR.ElreVia.ApplicationObject.IApplicationInfoObjectProperty;
				}

				// retrieve information from projectinfoobject if some is missing
				PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject projectInfoObject = GetProjectInfoObject(APEnvironment.Engine.Projects.PrimaryProject.Handle);

				if (appInfoProperty != null)
				{
					if (appInfoProperty.ContainsValue("Version"))
						appVersion = appInfoProperty.GetValue("Version") as string;

					if (appInfoProperty.ContainsValue("Author"))
						appAuthor = appInfoProperty.GetValue("Author") as string;

					if (appInfoProperty.ContainsValue("Description"))
						appDescription = appInfoProperty.GetValue("Description") as string;
				}

				if (appVersion == null && projectInfoObject != null && projectInfoObject.ContainsValue("Version"))
				{
					PELTELOR.ElreVia.ProjectInfoObject.IVersion projectVersion = projectInfoObject.GetValue("Version") as PELTELOR.ElreVia.ProjectInfoObject.IVersion;
					if (projectVersion != null)
						appVersion = projectVersion.ToString();
				}

				if (appAuthor == null && projectInfoObject != null && projectInfoObject.ContainsValue("Author"))
					appAuthor = projectInfoObject.GetValue("Author") as string;

				if (appDescription == null && projectInfoObject != null && projectInfoObject.ContainsValue("Description"))
					appDescription = projectInfoObject.GetValue("Description") as string;

				if (appVersion == null)
					appVersion = string.Empty;
				if (appAuthor == null)
					appAuthor = string.Empty;
				if (appDescription == null)
					appDescription = string.Empty;
			}

			string profileName = APEnvironment.ProfileName;

			//calculate the timestamp since 1970
			DateTime origin = new DateTime(1970, 1, 1);
			// Seconds since 1970 in UTC, truncated to uint. For plain downloads it is replaced
			// below by the last modification time.
			uint timestamp = (uint)(DateTime.UtcNow - origin).TotalSeconds;

			string strCompilerVersion = APEnvironment.CompilerVersionMgr.CompilerVersionToUse().ToString();

			if (usCmd == CMD_DOWNLOAD_BOOTPROJECT ||
				usCmd == CMD_DOWNLOAD)
			{
				//retrieve the last modification time of the online code generation project files
				try
				{
					PELTELOR.ElreVia.OnlineCommands.IOnlineCodeStateProvider2 oscp = APEnvironment.TryCreateOnlineCodeStateProvider();
					if (oscp != null)
					{
						DateTime dtLastModification = oscp.GetLastModificationTime().ToUniversalTime();

						// A modification time at or before 1970 keeps the current time.
						if (dtLastModification > origin)
							timestamp = (uint)(dtLastModification - origin).TotalSeconds;
					}
				}
				catch
				{} //leave the download info time stamp as is
			}

			// Compose the download service
			try
			{
				compNodeAppInfo = service.AddComplexTag(TAGID_APPINFO);

				// nNextInfoTask records which sub-tags are already sent, so a resumed call
				// continues with the next one and repeats none.
				if (infoState.nNextInfoTask == 0)
				{
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oDWAppName = compNodeAppInfo.AddDataTag(TAGID_APPINFO_APPNAME, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					oDWAppName.Write(appNameFromProject, System.Text.Encoding.UTF8);
					oDWAppName.AlignWithFillByte(0);
					infoState.nNextInfoTask++;//nothing to save during the task

					if (service.AvailableBytes < GetAlignedTagAndStringLength(appVersion))
						return false;
				}

				if (infoState.nNextInfoTask == 1)
				{
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oDWAppVersion = compNodeAppInfo.AddDataTag(TAGID_APPINFO_APP_VERSION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					oDWAppVersion.Write(appVersion, System.Text.Encoding.ASCII);
					oDWAppVersion.AlignWithFillByte(0);
					infoState.nNextInfoTask++;

					if (service.AvailableBytes < GetAlignedTagAndStringLength(appAuthor))
						return false;
				}

				if (infoState.nNextInfoTask == 2)
				{
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oDWAppAuthor = compNodeAppInfo.AddDataTag(TAGID_APPINFO_APP_AUTHOR, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					oDWAppAuthor.Write(appAuthor, System.Text.Encoding.UTF8);
					oDWAppAuthor.AlignWithFillByte(0);
					infoState.nNextInfoTask++;

					if (service.AvailableBytes < GetAlignedTagAndStringLength(appDescription))
						return false;
				}

				if (infoState.nNextInfoTask == 3)
				{
					//shorten app description if it is too long which is the reason
					//for the failure until now
					if (GetAlignedTagAndStringLength(appDescription) > service.AvailableBytes)
						appDescription = appDescription.Substring(0, service.AvailableBytes - 10) + " (...)";

					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oDWAppDescription = compNodeAppInfo.AddDataTag(TAGID_APPINFO_APP_DESC, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					oDWAppDescription.Write(appDescription, System.Text.Encoding.UTF8);
					oDWAppDescription.AlignWithFillByte(0);
					infoState.nNextInfoTask++;

					if (service.AvailableBytes < GetAlignedTagAndStringLength(profileName))
						return false;
				}

				if (infoState.nNextInfoTask == 4)
				{
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oDWCompileProfile = compNodeAppInfo.AddDataTag(TAGID_APPINFO_COMPILE_PROFILE, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					oDWCompileProfile.Write(profileName, System.Text.Encoding.ASCII);
					oDWCompileProfile.AlignWithFillByte(0);
					infoState.nNextInfoTask++;

					if (service.AvailableBytes < 8)
						return false;
				}

				if (infoState.nNextInfoTask == 5)
				{
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oDWCompileTime = compNodeAppInfo.AddDataTag(TAGID_APPINFO_COMPILE_TIME, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					oDWCompileTime.Write(timestamp);
					oDWCompileTime.AlignWithFillByte(0);
					infoState.nNextInfoTask++;

					if(service.AvailableBytes < GetAlignedTagAndStringLength(strCompilerVersion))
						return false;
				}

				if (infoState.nNextInfoTask == 6)
				{
					//fix for issues/4308, issues/4056: write compiler version always AscII
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter oDWCompilerVersion = compNodeAppInfo.AddDataTag(TAGID_APPINFO_COMPILE_VERSION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					oDWCompilerVersion.Write(strCompilerVersion, System.Text.Encoding.ASCII);
					oDWCompilerVersion.AlignWithFillByte(0);
				}
			}
			catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
			{
				System.Diagnostics.Debug.Assert(false, "Unexpected EndOfBufferException in stage " + infoState.nNextInfoTask);
				return false;
			}

			return true;
		}

		private int GetAlignedTagAndStringLength(string stInput)
		{
			if (stInput != null)
			{
				// Length of the string plus 3 bytes (tag id, length and terminating zero), rounded
				// up to a multiple of 4. Example: "V1.0" gives 4+3=7, rounded to 8. A null string
				// gives 0.
				int length = stInput.Length + 3; //count tag ID and trailing zero + and content length tag
				int n = 4 - length % 4;
				if (n == 4)
					return length;
				else
					return length + n;
			}
			else
				return 0;
		}

		/// <summary>
		/// Add all custom download tags contained in the plugins to the service.
		/// ATTENTION: vendor tags are immedeiately written to the file (arrays of bytes)!!
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a custom download tags</param>
		/// <param name="state">the state of the process to store, as the building of the service process might be interrupted, when the service is filled</param>
		/// <parem name="dli">the download information</param>
		protected bool AddCustomDownloadTags(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
		{
			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compnodecdts = null;
			int nNodeCount = 0;

			if (service.AvailableBytes < 4)
				return false;

			CustomDownloadTagState cdtState = state.State as CustomDownloadTagState;
			// Assumes the caller placed a CustomDownloadTagState in state.State. Any other state
			// throws here.
			if (cdtState.ProviderList.Count == 0)
				return true;

			bool bLastTagOfProvider = false;
			try {
				
				//adding tags is an partinioned task
				while (cdtState.CurrentProviderIndex != -1)
				{
					// A new complex node is opened for the first tag of a provider or after an
					// overflow, because the previous node was left in the full service.
					if (cdtState.LastSuccessfulTagIndex == -1 || cdtState.EndOfBufferExceptionOccurred)
					{
						cdtState.EndOfBufferExceptionOccurred = false;
						// The vendor id goes into the upper 16 bits. EvaluateReply matches replies
						// by the low byte and recovers the vendor with a shift of 16.
						int ptaId = (TAGID_CUSTOMDOWNLOADTAGS | (cdtState.CurrentProvider.VendorSpecificTagID << 16));
						compnodecdts = service.AddComplexTag(ptaId);
					}

					nNodeCount = compnodecdts.Count;
					if (cdtState.ExistingDownloadTagsRequested && cdtState.LastSuccessfulTagIndex == -1)
						cdtState.SetExistingDownloadTagsToCurrentProvider();

					// retrieve custom tag
					cdtState.CurrentProvider.GetCustomDownloadTag(compnodecdts, cdtState.LastSuccessfulTagIndex, _app.ApplicationGuid, _bOnlineChange, out bLastTagOfProvider);
					// switch to the next tag (in the current provider) from now on

					cdtState.TagFinished();
					// switch to the next provider from now on
					if (bLastTagOfProvider)
						cdtState.ProviderFinished();
				}
			}
			catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
			{
				if (compnodecdts != null)
				{
					// Rolls back the children of the failed tag and flags the overflow so the next
					// call opens a fresh node for the same tag.
					while (compnodecdts.Count > nNodeCount)
						compnodecdts.RemoveAt(nNodeCount);
				}

				cdtState.EndOfBufferExceptionOccurred = true;

				return false;
			}
			catch (Exception mtge)//there seems to be corrupt custom tag providers -> ignore them respective the tags contained in them
			{
				APEnvironment.MessageService.Error(Strings.ErrLoadingProviderTags + " " + mtge.Message, "ErrLoadingProviderTags");
			}
			return true;
		}

		/// <summary>
		/// Add iec registered iec function information to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a pous</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		/// <param name="dli">the download information</param>
		protected bool AddRegisterIecFunctions(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
		{
			PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compNodeIEC = null;
			PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeRegIec;
			int nNodeCount = 0;

			if (service.AvailableBytes < 4)
				return false;

			DownloadCommand.RegisterIecState regState = state.State as DownloadCommand.RegisterIecState;
			if (regState == null)
			{
				regState = new DownloadCommand.RegisterIecState();
				state.State = regState;
				state.Parent = null;
				state.NodeToDelete = -1;
			}

			try
			{
				PELTELOR.ElreVia.Core.LanguageModel.ICompileContext compcontext = APEnvironment.LanguageModelMgr.GetCompileContext(_app.ApplicationGuid);
				if(compcontext==null)
				{
					if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
				            compcontext = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_app.ApplicationGuid);
				}
				PELTELOR.ElreVia.Core.LanguageModel.ISignature[] sig = compcontext.AllSignatures;

				uint nCountOfLibIecFunctions = 0;
				compNodeIEC = service.AddComplexTag(TAGID_REGISTERIEC);

				while (regState.nNextSignature < sig.Length)
				{
					if (sig[regState.nNextSignature].HasAttribute(Attributes.RegisterInRuntime.Name))
					{
						nNodeCount = compNodeIEC.Count;
						nodeRegIec = compNodeIEC.AddDataTag(TAGID_REGISTERIECIDS, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
						nodeRegIec.Write(sig[regState.nNextSignature].FPDataLocation.Area);
						nodeRegIec.Write(sig[regState.nNextSignature].FPDataLocation.Offset);

						uint nCRC = 0;

						try
						{
							nCRC = uint.Parse(sig[regState.nNextSignature].GetAttributeValue(PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_SIGNATURE_CRC));
						}
						catch {}

						nodeRegIec.Write(nCRC);

						// This counter starts at zero again in every service, so the numbering
						// restarts after each partition.
						nodeRegIec.Write(nCountOfLibIecFunctions++);

						uint nLibVersion = 0;

						string displayName, strversion, libraryvendor;
						ParseDisplayName(sig[regState.nNextSignature].LibraryPath, out displayName, out strversion, out libraryvendor);
						if (!string.IsNullOrEmpty(strversion))
						{
							try
							{
								System.Version version = new System.Version(strversion);
								byte major = (byte)version.Major;
								byte minor = (byte)version.Minor;
								byte build = (byte)version.Build;
								byte revision = (byte)version.Revision;
								nLibVersion = ((uint)major << 24) | (uint)(minor << 16) | (uint)(build << 8) | revision;
							}
							catch { nLibVersion = 0; }//overflow, don't need to be checked
						}
						nodeRegIec.Write(nLibVersion);

						string strName = sig[regState.nNextSignature].OrgName;
						if (sig[regState.nNextSignature].HasAttribute(PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_EXTERNAL_NAME))
						{
							//Attribute "externalname" only valid since RTS 3.5.12, this case only occurs if attribute "externalname" at such a RTS
							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
								strName = sig[regState.nNextSignature].GetAttributeValue(PELTELOR.ElreVia.Core.LanguageModel.CompileAttributes.ATTRIBUTE_EXTERNAL_NAME);
						}

						// A library function is registered under the name "<library path>.<name>".
						if (!string.IsNullOrEmpty(sig[regState.nNextSignature].LibraryPath))
							strName = sig[regState.nNextSignature].LibraryPath + "." + strName;

						nodeRegIec = compNodeIEC.AddDataTag(TAGID_REGISTERIECFUNCTIONNAMES, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
						nodeRegIec.Write(strName, System.Text.Encoding.ASCII);
						nodeRegIec.AlignWithFillByte(0);
					}
					++regState.nNextSignature;
				}
			}
			catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
			{
				while (compNodeIEC.Count > nNodeCount)
					compNodeIEC.RemoveAt(nNodeCount);

				// The signature that hit the end of the buffer is skipped on resume, not retried,
				// so its registration is left out of the stream.
				regState.nNextSignature++;//error occured in current signature handling, so go on with the next one at downloadresume
				return false;
			}

			return true;
		}

		/// <summary>
		/// Add the end tag to the service.
		/// </summary>
		/// <returns>true, if succeed, false if any tag cannot be added because of not enough space</returns>
		///
		/// <param name="service">the service, that shall be extended by a end node</param>
		/// <param name="state">the state of the process to store, as the building of the service is process is interrupted, when the service is filled</param>
		/// <param name="dli">the dli (null for bootproject download)</param>
		protected bool AddFinishNode(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, DownloadState state, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli)
		{
			if (service.AvailableBytes < 4)
				return false;

			try
			{
				PELTELOR.ElreVia.Core.Online.IComplexNodeWriter compNodeFinish = service.AddComplexTag(TAGID_FINISH);
				// The finish node is registered for removal so that a partly written finish block
				// is dropped before the service is sent.
				state.Parent = service;
				state.NodeToDelete = service.Count - 1;

				if (dli != null)
				{
					PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo7 oci2 = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo7;
					if (oci2 != null)
					{
						//Offline-Startpunkte
						if (oci2.OnlineChangeConcurrentBefore != null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeOfflineMethodISPArea = compNodeFinish.AddDataTag(TAGID_OFFLINE_METHOD_ISP, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeOfflineMethodISPArea.Write((short)oci2.OnlineChangeConcurrentBefore.Area);//no alignment in area, USHORT
							nodeOfflineMethodISPArea.Write(oci2.OnlineChangeConcurrentBefore.Offset);
						}

						if (oci2.OnlineChangeConcurrentAfter != null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeOnlineMethodISPArea = compNodeFinish.AddDataTag(TAGID_CONCURRENT_AFTER_ISP, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeOnlineMethodISPArea.Write((short)oci2.OnlineChangeConcurrentAfter.Area);
							nodeOnlineMethodISPArea.Write(oci2.OnlineChangeConcurrentAfter.Offset);
						}
					}


					PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo5 oci3 = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo5;
					if(oci3!=null)
					{
						//Rückwirkungsfreie Startpunkte
						if(oci3.OnlineChange1Concurrent!=null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeOfflineMethodISPArea = compNodeFinish.AddDataTag(TAGID_OFFLINE_METHOD_ISP, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeOfflineMethodISPArea.Write(oci3.OnlineChange1Concurrent.Area);
							nodeOfflineMethodISPArea.Write(oci3.OnlineChange1Concurrent.Offset);
						}
						if(oci3.OnlineChange2Repeatable!=null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeOnlineMethodISPArea = compNodeFinish.AddDataTag(TAGID_ONLINE_METHOD_ISP,PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeOnlineMethodISPArea.Write(oci3.OnlineChange2Repeatable.Area);
							nodeOnlineMethodISPArea.Write(oci3.OnlineChange2Repeatable.Offset);
						}
					}

					PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeCodeInitLocation = compNodeFinish.AddDataTag(TAGID_INITPOINTERAREA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					nodeCodeInitLocation.Write(dli.CodeInitLocation.Area);
					nodeCodeInitLocation.Write(dli.CodeInitLocation.Offset);

					PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeGlobalInitPointerLocation = compNodeFinish.AddDataTag(TAGID_GLOBALINITPOINTERAREA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					// The area is written as a short here, while some blocks above write the raw
					// Area value. The field width differs per tag.
					nodeGlobalInitPointerLocation.Write((short)dli.GlobalInitPointerLocation.Area);	//no alignment in area, USHORT
					nodeGlobalInitPointerLocation.Write(dli.GlobalInitPointerLocation.Offset);

					PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeGlobalExitPointerLocation = compNodeFinish.AddDataTag(TAGID_GLOBALEXITPOINTERAREA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					nodeGlobalExitPointerLocation.Write((short)dli.GlobalExitPointerLocation.Area);
					nodeGlobalExitPointerLocation.Write(dli.GlobalExitPointerLocation.Offset);

					if(dli.DownloadPOUPointerLocation!=null)
					{
						PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeDownloadPOUPointerLocation = compNodeFinish.AddDataTag(TAGID_DOWNLOADPOUPOINTERAREA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
						nodeDownloadPOUPointerLocation.Write((short)dli.DownloadPOUPointerLocation.Area);
						nodeDownloadPOUPointerLocation.Write(dli.DownloadPOUPointerLocation.Offset);
					}
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeRelocCodeLocation = compNodeFinish.AddDataTag(TAGID_RELOCPOINTERAREA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
					nodeRelocCodeLocation.Write((short)dli.RelocCodeLocation.Area);
					nodeRelocCodeLocation.Write(dli.RelocCodeLocation.Offset);

					PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo2 dliTI = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo2;
					if (dliTI != null)
					{
						PELTELOR.ElreVia.Core.LanguageModel.IDataLocation ntil = dliTI.TargetInformationLocation;
						if (ntil != null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeTargetInformationLocation = compNodeFinish.AddDataTag(TAGID_TARGETINFOLOCATION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeTargetInformationLocation.Write((short)ntil.Area);	//ShortForAreaInfoTag
							nodeTargetInformationLocation.Write(ntil.Offset);
						}
					}

					PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3 dliAI = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3;
					if (dliAI != null)
					{
						PELTELOR.ElreVia.Core.LanguageModel.IDataLocation ndiloc = dliAI.FunctionReferenceResolutionLocation;
						if (ndiloc != null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeReferenceResolutionLocation = compNodeFinish.AddDataTag(TAGID_REFERENCERESOLUTION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeReferenceResolutionLocation.Write((short)ndiloc.Area);
							nodeReferenceResolutionLocation.Write(ndiloc.Offset);
						}
					}

					PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo4 dliSI = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo4;
					if (dliSI != null)
					{
						PELTELOR.ElreVia.Core.LanguageModel.IDataLocation ndliseg = dliSI.SegmentInfoLocation;
						if (ndliseg != null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeSegmentInfo = compNodeFinish.AddDataTag(TAGID_SEGMENTINFO, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeSegmentInfo.Write((short)ndliseg.Area);
							nodeSegmentInfo.Write(ndliseg.Offset);
						}
					}

					PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo6 dliAI2 = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo6;
					if (dliAI2 != null)
					{
						PELTELOR.ElreVia.Core.LanguageModel.IDataLocation ndiloc2 = dliAI2.ApplicationInfoLocation;
						if (ndiloc2 != null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeApplicationInfoLocation = compNodeFinish.AddDataTag(TAGID_APPINFO_AREA, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeApplicationInfoLocation.Write((short)ndiloc2.Area);//no alignment in area, USHORT
							nodeApplicationInfoLocation.Write(ndiloc2.Offset);
						}
					}

					PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo7 dliCodeLoc = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo7;
					if (dliCodeLoc != null)
					{
						PELTELOR.ElreVia.Core.LanguageModel.IDataLocation codeLocation = dliCodeLoc.CodeLocationInfo;
						if (codeLocation != null)
						{
							PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeCodeLoc = compNodeFinish.AddDataTag(TAGID_CODE_LOC, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
							nodeCodeLoc.Write((short)codeLocation.Area);	//ShortForAreaInfoTag
							nodeCodeLoc.Write(codeLocation.Offset);		//LongFortAreaWithKlOffsetInfoTag
						}
					}

					PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj = OnlineDevice.GetDeviceObjectFromGuid(_app.DeviceGuid);
					// Target settings are looked up by the identification without simulation. The
					// cast throws if the device object lacks that interface.
					PELTELOR.ElreVia.Core.Device.IDeviceIdentification devIdent = (devObj as PELTELOR.ElreVia.DeviceObject.IDeviceObject5).DeviceIdentificationNoSimulation;
					PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
					if (LocalTargetSettings.PreservingPersistentVarsLoadingOfflineBootAppSupported.GetBoolValue(ts))
					{
						PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo8 oci5 = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo8;
						if (oci5 != null)
						{
							PELTELOR.ElreVia.Core.LanguageModel.IDataLocation dl = oci5.PersistentInitOnlyNewVariablesLocation;
							if (dl != null)
							{
								PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodePersistentOnlyInitNewTempsArea = compNodeFinish.AddDataTag(TAGID_PERISTENT_ONLY_INIT_NEW_LOC, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
								nodePersistentOnlyInitNewTempsArea.Write(dl.Area);
								nodePersistentOnlyInitNewTempsArea.Write(dl.Offset);
							}
						}
					}

					uint ui_connectionFlags = 0;
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeConnectionFlag= compNodeFinish.AddDataTag(TAGID_CONNECTIONFLAG, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);

					if(LocalTargetSettings.ByteAddressing.GetBoolValue(ts))
						ui_connectionFlags |= (uint)DownloadCommand.ApplicationFlags.AF_IOCONFIG_BYTE_ADDRESSING;

					if (((PELTELOR.ElreVia.Core.LanguageModel.IMemorySettings3)((PELTELOR.ElreVia.Core.LanguageModel.ILMPouSet)((PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider)APEnvironment.LMServiceProvider).PreCompileService.GetPreCompileSet(_app.ApplicationGuid)).MemorySettings).BitWordAddressing)
						ui_connectionFlags |= (uint)DownloadCommand.ApplicationFlags.AF_IOCONFIG_BIT_WORD_ADDRESSING;

					PELTELOR.ElreVia.Core.Online.IChildOnlineApplicationObject childApp = OnlineApplication.GetOnlApplObjectFromGuid(_app.ApplicationGuid) as PELTELOR.ElreVia.Core.Online.IChildOnlineApplicationObject;
					if (childApp != null && childApp.KeepApplicationOnParentOnlineChange)
						ui_connectionFlags |= (uint)DownloadCommand.ApplicationFlags.AF_KEEP_AT_PARENT_ONLINE_CHANGE;

					PELTELOR.ElreVia.DeviceObject.IDeviceObject15 devObjSymbolAccess = devObj as PELTELOR.ElreVia.DeviceObject.IDeviceObject15;
					if (devObjSymbolAccess != null && devObjSymbolAccess.AllowSymbolicVarAccessInSyncWithIecCycle)
						ui_connectionFlags |= (uint)DownloadCommand.ApplicationFlags.AF_ALLOW_SYMBOLIC_VARIABLE_ACCESS_IN_SYNC_WITH_IEC_TASK;

					if (this._app.StopParentAppsOnException)
						ui_connectionFlags |= (uint)DownloadCommand.ApplicationFlags.AF_APPLICATION_STOP_PARENT_APPS_ON_EXCEPTION;

					nodeConnectionFlag.Write(ui_connectionFlags);
				}

				// add the programming system version
				PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodePWSVersion= compNodeFinish.AddDataTag(TAGID_PWSVERSION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
				nodePWSVersion.Write(OnlineUtility.GetProgrammingSystemVersion());

				//add compiler version
				PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeCompilerVersion= compNodeFinish.AddDataTag(TAGID_COMPILERVERSION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
				nodeCompilerVersion.Write(OnlineUtility.GetCompilerVersion());

				//add device identification number
				PELTELOR.ElreVia.DeviceObject.IDeviceObject odo = OnlineDevice.GetDeviceObjectFromGuid(_app.DeviceGuid);
				if (odo != null)
				{
					PELTELOR.ElreVia.Core.Device.IDeviceIdentification oDI = odo.DeviceIdentification;
					uint nDeviceIdentNumber = 0;
					try
					{
						// A version that cannot be converted is written as 0.
						nDeviceIdentNumber = ConvertHelper.ConvertVersionToNumber(oDI.Version);
					}
					catch
					{
						nDeviceIdentNumber = 0;
					}
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeDeviceID= compNodeFinish.AddDataTag(TAGID_DEVICEIDENTIFICATION, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					nodeDeviceID.Write(nDeviceIdentNumber);
				}

				//add flag if the download is encrypted with x.509 certificates
			    if(this.X509EncryptionInfo != null)
                {
					// add the flag
					PELTELOR.ElreVia.Core.Online.IDataNodeWriter nodeWriter = compNodeFinish.AddDataTag(TAGID_ENCRYPTED_KEY, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40);
					// The tag holds a constant 0 and only marks the download as X.509-encrypted.
					nodeWriter.Write(0);
				}
			}
			catch (PELTELOR.ElreVia.Core.Online.EndOfBufferException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Special case of addpou, only partitioned for "positions"
		/// </summary>
		///
		protected void AddPouInfo(PELTELOR.ElreVia.Core.Online.IComplexNodeWriter nodePou, PELTELOR.ElreVia.Core.LanguageModel.ICodePiece pou, int nOffset)
		{
			if (SendCode(pou))
			{
				PELTELOR.ElreVia.Core.Online.IDataNodeWriter compNodePouInfo = nodePou.AddDataTag(TAGID_POU_POSITION,PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
				compNodePouInfo.Write((short)pou.Destination.Area);
				// The position is advanced by the amount already sent, so a continued POU lands
				// right after the previous chunk.
				compNodePouInfo.Write(pou.Destination.Offset + nOffset);
				if(_bBootProject)
					compNodePouInfo.Write(0);
			}
			else
			{
				PELTELOR.ElreVia.Core.Online.IDataNodeWriter compNodePouInfo = nodePou.AddDataTag(TAGID_POU_POSITION,PELTELOR.ElreVia.Core.Online.ContentAlignment.Align42);
				compNodePouInfo.Write((short)pou.Destination.Area);
				compNodePouInfo.Write(pou.Destination.Offset);
				// Without code, the length is sent so the device can reserve the space.
				compNodePouInfo.Write(GetCodeLength(pou));
			}
		}

		/// <summary>
		/// Evaluates the reply of the device.
		/// </summary>
		///
		/// <param name="reader">the service reader, that contains the reply of the device</param>
		/// <param name="dli">the dli, that was sent to the device</param>
		protected void EvaluateReply(PELTELOR.ElreVia.Core.Online.IServiceReader reader, PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo dli, CustomDownloadTagState cdtState)
		{
			if (reader == null)
				throw new System.ArgumentNullException("reader");

			if (dli == null)
				throw new System.ArgumentNullException("dli");

			PELTELOR.ElreVia.Core.LanguageModel.IExternalReference[] appRefs = dli.ExternalReferences;
			PELTELOR.ElreVia.Core.LanguageModel.IExternalReference[] sysAppRefs = new PELTELOR.ElreVia.Core.LanguageModel.IExternalReference[0];
			PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3 datliSys = dli as PELTELOR.ElreVia.Core.LanguageModel.IDownloadInfo3;
			if (datliSys != null)
				sysAppRefs = datliSys.SystemApplicationReferences;

			foreach (PELTELOR.ElreVia.Core.Online.IServiceTagReader bootAppTag in reader)
			{
				if (bootAppTag.TagId == TAGID_SERVICE_NOT_IMPLEMENTED)
				{
					bootAppTag.ReadUShort();

					this.ServiceNotImplemented = true;
				}
				else if (bootAppTag.TagId == TAGID_REPLY)		// Tag "E_REPLY"
				{
					ERROR nReply;
					// A 2-byte reply holds one code. A longer one starts with a count of codes,
					// and the first non-Ok code is kept.
					if (bootAppTag.UnreadContentSize == 2)
					{
						nReply = (ERROR) bootAppTag.ReadUShort();
					}
					else
					{
						ushort size = bootAppTag.ReadUShort();
						nReply = ERROR.Ok;
						for (ushort i = 0; i < size; ++i)
						{
							nReply = (ERROR) bootAppTag.ReadUShort();
							if (nReply != ERROR.Ok)			// break on all error types
								break;
						}
					}
					// A reply code only overwrites Ok or Failed, so a more specific error already
					// stored is kept across partitioned services.
					if ((this._reply == ERROR.Ok) || ((this._reply == ERROR.Failed)))
						this._reply = nReply;
				}
				else if (bootAppTag.TagId == 0x06)
				{
					ushort wProgrammingSystemError = bootAppTag.ReadUShort();
					// Tag 0x06 sets the result when nothing failed yet, and a value of 0 always
					// resets it.
					if ((this._reply == ERROR.Ok) || (wProgrammingSystemError == 0))
						this._reply = (ERROR) wProgrammingSystemError;
				}
				else if (bootAppTag.TagId == TAGID_DYNAMIC_MODULES)
				{
					foreach (PELTELOR.ElreVia.Core.Online.IServiceTagReader replyTag in bootAppTag)
					{
						if (replyTag.TagId == TAGID_REPLY)		// Tag "E_REPLY"
						{
							if (this._reply == ERROR.Ok)
								this._reply = (ERROR) replyTag.ReadUShort();
						}
					}
				}
				else if (bootAppTag.TagId == TAGID_EXTREFS)
				{
					foreach (PELTELOR.ElreVia.Core.Online.IServiceTagReader replyTag in bootAppTag)
					{
						if (replyTag.TagId == TAGID_EXTREFINFO)
						{
							int nPofArea = replyTag.ReadInt();
							int nPofOffset = replyTag.ReadInt();

							string strName = nPofArea.ToString();
							// The first int is an index into the external references. Out of range
							// it is shown as the number itself.
							if (appRefs != null && nPofArea >= 0 && nPofArea < appRefs.Length)
								strName = ((PELTELOR.ElreVia.Core.LanguageModel.IExternalReference) appRefs[nPofArea]).Name;

							// In this reply the second int carries a mismatch code rather than an
							// offset. Both mismatch codes are followed by two more ints.
							if (nPofOffset == LIBRARY_VERSION_MISMATCH)
							{
								uint nLibIndex = (uint)replyTag.ReadInt();
								uint nLibVersionDL = (uint)replyTag.ReadInt();
								PELTELOR.ElreVia.Core.Online.SignatureMismatch signatureMismatch = new PELTELOR.ElreVia.Core.Online.SignatureMismatch(strName, nLibIndex, nLibVersionDL);
								this._signatureMismatches.Add(signatureMismatch);
							}
							else if (nPofOffset == LIBRARY_VERSION_MISMATCH_DEVICE)
							{
								uint nMiMax = (uint)replyTag.ReadInt();
								uint nMiMin = (uint)replyTag.ReadInt();
								PELTELOR.ElreVia.Core.Online.VersionMismatch versionMismatch = new PELTELOR.ElreVia.Core.Online.VersionMismatch(strName, nMiMax, nMiMin);
								this._versionMismatches.Add(versionMismatch);
							}
							else
								this._unresolvedReferences.Add(strName);
						}
						//compare problem with versions and codesigns mismatch in lib list. results in failed download
						if (replyTag.TagId == TAGID_SYSTEMAPPLIDRINFO)
						{
							int nPofAppArea = replyTag.ReadInt();
							replyTag.ReadInt();

							string strName = nPofAppArea.ToString();
							if (sysAppRefs != null && nPofAppArea >= 0 && nPofAppArea < sysAppRefs.Length)
								strName = ((PELTELOR.ElreVia.Core.LanguageModel.IExternalReference) sysAppRefs[nPofAppArea]).Name;

							this._unresolvedApplications.Add(strName);
						}
						else
							replyTag.ReadBytes();
					}
				}
				//Interpret answer from custom download service tags
				else if ((bootAppTag.TagId & 0x000000ff) == TAGID_CUSTOMDOWNLOADTAGS)
				{
					ushort nProviderRet = 0;
					foreach (PELTELOR.ElreVia.Core.Online.IServiceTagReader replyTag in bootAppTag)
					{
						if (replyTag.TagId == TAGID_CUSTOMRESULTTAG)
							nProviderRet = replyTag.ReadUShort();
						// Only the first child tag is looked at.
						break; // There should only be a single tag
					}
					if (cdtState != null)
					{
						foreach (PELTELOR.ElreVia.Core.Online.ICustomDownloadTagProvider provider in cdtState.ProviderList)
						{
							// The vendor id in the upper 16 bits of the reply tag selects the
							// provider that receives the result.
							if (provider.VendorSpecificTagID == (bootAppTag.TagId & 0xffff0000) >> 16)
								provider.SetDownloadResult(nProviderRet);
						}
					}
				}
				else if (bootAppTag.TagId == TAGID_APPLICATIONRESULT)
					this._reply = ERROR.AppNotCreated;
			}
		}
		#endregion
	}
}
