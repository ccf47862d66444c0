using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;
using System.Resources;
using System.Collections.ObjectModel;

using Microsoft.Practices.Unity;

using Xceed.FileSystem;
using Xceed.Utils.Files;

using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.UnityProvider;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.ParameterCommunication;
using Lanrovel.Engineering.Parameter.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.SystemModel;
using Lanrovel.Engineering.Utilities;
using Lanrovel.Engineering.Utilities.File;
using Lanrovel.Engineering.Utilities.Timer;
using Lanrovel.Engineering.Model.DeviceApplication;
using Lanrovel.Engineering.StrategyLibrary.Downloads;
using Lanrovel.Engineering.UserMenu.Contracts.SystemModel;
using Lanrovel.Engineering.StrategyLibrary.EASYStarter.Properties;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Utilities.System;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Strategies;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.SystemModel;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;

namespace Lanrovel.Engineering.StrategyLibrary.EASYStarter.Downloads
{
	[StrategyComponent]
	public class LorlatixFilesDownloadDefault : ILorlatixFilesDownload, IDeviceStrategy
	{
		/// <summary>
		/// Tool id of the loader; when the caller passes it, progress messages carry text.
		/// </summary>
		private System.Guid LoaderToolGuid = new System.Guid("9ca9aa92-b4f9-4b54-9d8a-852a36eef4c3"); // IDE V1.40.x   ApplicationGuid.cs
		/// <summary>
		/// Tool id of EASY Starter; it receives per-file progress text instead of the counted
		/// progress.
		/// </summary>
		private System.Guid EasyStarterToolGuid = new System.Guid("5133CC2D-4BE9-4409-BDB1-B37EF7868C8F"); // EASY Starter Strings.cs

		#region Const
		private const string Logfile9400 = "Logfile.log";
		private const string ConfigFile9400 = "DEVCONF.DAT";
		private const string ContentXml9400 = "ProjectExportList.xml";
		/// <summary>
		/// OPC UA Channel can be found in RCGM of EASY Starter plugin library
		///  Visual IDE (DeviceManagement-->Embedded\MsComEeasyStarter\Parts\ChannelTemplateGroup\13_chf\channel.cxx)
		/// </summary>
		private const string channelNameOpcUa = "EASY OPC UA";

		/// <summary>
		/// If the download chain has reached this element, it is valid to end. Do no further steps
		/// </summary>
		/// <value>Value = (int) DownloadChainCmds. Do not change this value. otherwise, download chain behaviour is invalid.</value>
		private const int ChainEnd = 22; //DownloadChainCmds.WriteLineInfo


		#endregion

		#region member

		private IDeviceFileServices deviceFileServices;
		private IConnectionManager connectionManager;

		private bool aborted;

		/// <summary>
		/// Result value that marks a step stopped by Abort, distinct from any device error code.
		/// </summary>
		private const uint UserAbort = 0xDEAD;

		private string cfgPathDownload;

		// helper class in this project context
		private LorlatixProjectFilesDownloadHelper helper;

		/// <summary>
		/// Programmable poll attempts. Increase this number if project download fails at download chain command 'DeviceRestart'
		/// </summary>
		private const string PollAttemptsConfig = "ApplicationLoader.PollAttempts";
		/// <summary>
		/// Programmable time between to poll attempt. Increase this number if project download fails at download chain command 'DeviceRestart'
		/// </summary>
		private const string TimePollConfig = "ApplicationLoader.TimePoll";

		#endregion

		#region Dependencies
		[Dependency]
		public IParameterCommunication ParameterCommunication { get; set; }

		[Dependency]
		public IDeviceFileServices DeviceFileServices
		{
			get
			{
				// Services are injected on first use when the container did not set them.
				if (deviceFileServices == null)
					SystemManager.InjectServices(this);
				return deviceFileServices;
			}
			set { deviceFileServices = value; }
		}

		[Dependency]
		public IConnectionManager ConnectionManager
		{
			get
			{
				if (connectionManager == null)
					SystemManager.InjectServices(this);
				return connectionManager;
			}
			set { connectionManager = value; }
		}

		public IDevice Device { get; set; }
		public bool HasLorlatixProjectFilesDownload { get { return true; } }
		#endregion

		#region Properties

		private uint PollAttempts { get; set; }

		private int TimePoll { get; set; }

		#endregion
		#region Methods
		/// <summary>
		/// Download member. (see interface description)
		/// </summary>
		public bool DownloadLorlatixProjectFiles(IApplicationDataFile applicationDataFile, ILorlatixProjectsFilesDownloadParameter parameter, ILorlatixProjectsFilesTransferNotification notification)
		{
			// Only the EctrlEAppCommand communication mode is handled; any other mode, or a
			// missing parameter, returns false before anything is sent to the device.
			if (parameter == null || parameter.DownloadCommunication != NonBusServerCommunication.EctrlEAppCommand)
			{ // ParametrierServerCommunication is used to load a project to the controller (without to use whole ECS via VisuApp-Conector). (Not supported by this download class)
				return false; //NOTE: there is still no other communication mode implemented yet. If a different communication will exist in the future, please implement a specific download class. but do not use the class "LorlatixFilesDownloadDefault.cs"
			}
			// Defaults give up to 400 polls at 100 ms, about 40 seconds per device command, unless
			// overridden by the timeout settings below.
			PollAttempts = 400; // ~~~~~~ <C2001, 1>, 14 ms (in case of empty ENEC - controller starts quickly) 
			TimePoll = 100;
			if (parameter.Timeouts != null && parameter.Timeouts.Any())
			{ // everywhere, the default milliseconds for the number of poll attempts are used here
				if (parameter.Timeouts.ContainsKey(PollAttemptsConfig))
				{ // overrides default number of attempts
					// The configured value is cast to uint, so a negative setting becomes a very
					// large number of attempts.
					PollAttempts = (uint)parameter.Timeouts[PollAttemptsConfig];
				}
				if (parameter.Timeouts.ContainsKey(TimePollConfig))
				{ // overrides default polling time
					TimePoll = parameter.Timeouts[TimePollConfig];
				}
			}
			bool isCurveChanged = false;
			AbstractFile camFile = null;
			// Safety data is downloaded only if files exist and the caller asked for it.
			bool loadSafetyData = (applicationDataFile.SafetyDataAbstractFiles != null && applicationDataFile.SafetyDataAbstractFiles.Count > 0);
			loadSafetyData &= parameter.LoadSafety;
			helper = new LorlatixProjectFilesDownloadHelper(Device, ParameterCommunication);
			bool isOldVersion;
			try
			{
				// A firmware version that cannot be read ends the download before any device
				// command; a malformed version string throws other exceptions that are not caught
				// here.
				isOldVersion = CheckForOldVersion();
			}
			catch (ArgumentException)
			{ // firmware version could not be read
				return false;
			}
			string message = string.Empty;
			// The caller tool id decides the text of each progress message; only LoaderToolGuid
			// gets the text messages.
			if (LoaderToolGuid.CompareTo(parameter.ToolId) == 0)
			{ //now we receive the DownloadTool (EASY-Starter-Plugin or IDE V2.0)
				message = "Start Download";
			}
			notification.NotifyProgress(0, 100, message);

			bool success = false;
			// One connection is fetched up front and reused for every file operation in the chain
			// and the post-chain downloads.
			IConnection connection = ConnectionManager.GetConnection(Device);
			ChainCommandResult result = null;
			try
			{
				#region
				// main download chain
				foreach (LorlatixProjectFilesDownloadHelper.DownloadChainCmds downloadChain in System.Enum.GetValues(typeof(LorlatixProjectFilesDownloadHelper.DownloadChainCmds)))
				{
					result = null;
					// Enum values are visited in ascending order; the first value above 22 ends
					// the chain with success, so every command numbered after it is never sent to
					// the device.
					if ((int)downloadChain > ChainEnd)
					{ // Download - chain is done (do not send more commands to the device)
						result = SetDoneResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain);
						success = true;
						return true;
					}

					// Abort only sets a flag, so it takes effect at the next step or next file,
					// never in the middle of a device command.
					if (aborted)
					{
						result = SetAbortErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain);
						return false;
					}

					switch ((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain)
					{
						case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.WriteApplicationNumber:
							IResult<ParameterId, bool> writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 1), parameter.ApplicationNumber); // C514.1
							if (writeResult.HasError)
							{ // error going to end of download chain
								result = SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, writeResult);
								return false;
							}
							break;
						case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.ReadApplicationNumber:
							IResult<ParameterId, uint> readResult = ParameterCommunication.ReadUInt(Device, new CodeId(514, 1));
							if (readResult.HasError)
							{
								result = SetReadErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, readResult);
								return false;
							}
							// Reading back C514.1 confirms the device accepted the application
							// number; a mismatch fails the chain.
							if (parameter.ApplicationNumber != readResult.ResultObject)
							{
								result = SetErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, 0xC707);
								return false;
							}
							break;

						case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.WriteSubAppIdToDeviceConfig:
							string cfgPath;
							cfgPath = helper.ReadDeviceConfigPath();
							// Without a device config path the DEVCONF.DAT write is skipped
							// silently rather than failing.
							if (!string.IsNullOrEmpty(cfgPath))
							{
								string path_DConfig = "";
								AbstractFile logFile = null;
								foreach (AbstractFile f in applicationDataFile.ApplicationDataAbstractFiles)
								{
									if (string.Compare(f.Name, ConfigFile9400, StringComparison.OrdinalIgnoreCase) == 0)
									{ // is there a DEVCONF.DAT in collection of the downloadable files?
										logFile = f;
										path_DConfig = Path.Combine(cfgPath, ConfigFile9400);
										break;
									}
								}
								if (logFile != null && logFile.Exists && !string.IsNullOrEmpty(path_DConfig))
								{
									byte[] buffer = LorlatixProjectFilesDownloadHelper.GetByteArray(logFile);
									var writeFileResult = this.DeviceFileServices.WriteFile(
								connection, //Connection
								path_DConfig,
								buffer,
								null // Progress
								);
									if (writeFileResult.HasError)
									{
										result = SetErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, 0xC70B);
										return false;
									}
								}
							}
							break;

						case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.GetModulesFromDevice:
							result = InnerDownloadChain((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, parameter.AllowUnexpectedModuleConfiguration);
							// The chain stops when the step errored or the device did not confirm
							// completion within the poll attempts.
							if (result.HasError || !result.Done)
								return false;

							break;

						case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.GetPdosFromDevice:

							result = InnerDownloadChain((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, parameter.AllowUnexpectedModuleConfiguration);
							if (result.HasError || !result.Done)
								return false;
							break;

						case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.AppDataDownload:
							result = InnerDownloadChain((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, parameter.AllowUnexpectedModuleConfiguration);
							if (result.HasError || !result.Done)
								return false;

							// The config path is read again after the AppDataDownload command and
							// kept in the field for the WriteLineInfo step.
							cfgPathDownload = helper.ReadDeviceConfigPath();
							if (string.IsNullOrEmpty(cfgPathDownload))
							{
								result = SetErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, 0xC707);
								return false;
							}

							List<AbstractFile> filenames = new List<AbstractFile>();
							filenames.AddRange(applicationDataFile.ApplicationDataAbstractFiles);
							if (loadSafetyData)
							{
								filenames.AddRange(applicationDataFile.SafetyDataAbstractFiles.Keys);
							}
							uint neededSpace;
							Dictionary<string, long> percentageFileSizeForDownloadProgress = GetPercentageFileSizeForDownloadProgress(new ReadOnlyCollection<AbstractFile>(filenames), out neededSpace);
							// On old firmware the directory size query is skipped, so no
							// free-space check happens there.
							if (!isOldVersion)
							{
								DirectorySizeInfoResult directorySizeInfoResult = DeviceFileServices.GetDirectorySize(connection, cfgPathDownload);
								if (directorySizeInfoResult != null && directorySizeInfoResult.DirectorySize > 0)
								{
									// The target directory is cleared before the space check, so
									// the check compares the needed space against the used plus
									// free size measured before deletion.
									DeviceFileServices.DeleteDirectory(connection, cfgPathDownload);
								}
								// Needed space is compared against used plus free space, because
								// the existing directory content has been deleted and its space is
								// available again.
								if ((directorySizeInfoResult != null) && (neededSpace > (directorySizeInfoResult.DirectorySize + directorySizeInfoResult.FreeSpace)))
								{
									result = SetErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, 0xC70A);
									return false;
								}
							}
							int progressValue = 0;
							int filesWritten = 0;
							// Only application data files are written in this loop; safety files
							// only count toward the needed space and are downloaded after the
							// chain.
							foreach (AbstractFile projectFile in applicationDataFile.ApplicationDataAbstractFiles)
							{
								if (aborted)
								{
									result = SetAbortErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain);
									return false;
								}

								// DEVCONF.DAT is not written in this loop; it is handled by the
								// WriteSubAppIdToDeviceConfig step.
								if (string.Compare(projectFile.Name, ConfigFile9400, StringComparison.OrdinalIgnoreCase) == 0)
								{
									// skip it: device config will be written at end of download-chain
								}
								else if (string.Compare(projectFile.Name, "CamData.LC1", StringComparison.OrdinalIgnoreCase) != 0)
								{
									if (string.Compare(projectFile.Name, ContentXml9400, StringComparison.OrdinalIgnoreCase) == 0)
									{
										// skip it: never write it on controller
									}
									else
									{ 
										var path = Path.Combine(cfgPathDownload, projectFile.Name);


										// EASY Starter gets a per-file message before each write;
										// other tools get a progress message after each write, so
										// no tool receives both.
										if (EasyStarterToolGuid.Equals(parameter.ToolId))
										{ // to be compatible to EASY-Startet V1.8.1 and lower we show the required caller-text
											notification.NotifyProgress(progressValue, 100,
												string.Format(Lanrovel.Engineering.StrategyLibrary.EASYStarter.Properties.Resources.WritingFile, projectFile.Name));
										}
										var buffer = LorlatixProjectFilesDownloadHelper.GetByteArray(projectFile);
										var writeFileResult = this.DeviceFileServices.WriteFile(
											connection, //Connection
											path,
											buffer,
											null // Progress
											);
										if (writeFileResult.HasError)
										{
											result = SetErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, 0xC70A);
											return false;
										}

										long percentage;
										// Files without a percentage entry, such as safety files
										// or missing files, are written but advance neither the
										// counter nor the progress.
										if (percentageFileSizeForDownloadProgress.TryGetValue(projectFile.Name, out percentage))
										{
											filesWritten++;
											progressValue += (int)percentage;
											// IDE V1.40.x:  Mentor and OPC UA  show the  notification progress (with para 'toolId')
											string progressMessage = string.Empty;
											if (LoaderToolGuid.CompareTo(parameter.ToolId) == 0)
											{
												string another_message = string.Format(CultureSettings.RegionalSettings, "{0} - #{1} of {2}", projectFile.Name, filesWritten, percentageFileSizeForDownloadProgress.Count);
												// The message carries a fixed text prefix with id
												// 1001 so the loader tool can find the translated
												// text for it.
												progressMessage = string.Format(CultureInfo.InvariantCulture, "TextForProgress_{0:D04}_{1}", (int)1001, another_message);
											}
											// prevent from duplicate calls
											if (!EasyStarterToolGuid.Equals(parameter.ToolId))
											{ // IDE V1.40.x-notification progress: EASY-Starter does not use this channel 
												notification.NotifyProgress(progressValue, 100, progressMessage);
											}
										}
									}
								}
								else
								{
									// equal 'CamData.LC1'
									isCurveChanged = true;
									camFile = projectFile;
								}
							}

							// EASY Starter expects an empty message at the end of the file writes.
							if (EasyStarterToolGuid.Equals(parameter.ToolId))
							{ // to be compatible to EASY-Startet V1.8.1 and lower we show the required text
								notification.NotifyProgress(progressValue, 100, string.Empty);
							}

							break;

						case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.WriteLineInfo:

							// Old firmware needs C2.0 written with 201 and then 11, each confirmed
							// by polling the device, before the logbook is read.
							if (isOldVersion)
							{
								//prepare safety
								IResult<ParameterId, bool> writeResultC2_0 = ParameterCommunication.WriteUInt(Device, new CodeId(2, 0), 201); // C2.0
								if (writeResultC2_0.HasError)
								{ // error going to end of download chain
									result = SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, writeResultC2_0);
									return false;
								}


								result = helper.GetDeviceCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, PollAttempts, TimePoll, 201);
								if (result.HasError || !result.Done)
									return false;

								IResult<ParameterId, bool> writeResultC2_0_11 = ParameterCommunication.WriteUInt(Device, new CodeId(2, 0), 11); // C2.0
								if (writeResultC2_0_11.HasError)
								{ // error going to end of download chain
									result = SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, writeResultC2_0_11);
									return false;
								}

								result = helper.GetDeviceCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, PollAttempts, TimePoll, 11);
								if (result.HasError || !result.Done)
									return false;
							}
							// cfgPathDownload is only set by the AppDataDownload step, so this
							// step fails if that step did not run before it.
							if (string.IsNullOrEmpty(cfgPathDownload))
							{
								result = SetErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, 0xC707);
								return false;
							}

							string path_logfile = Path.Combine(cfgPathDownload, Logfile9400);

							// The logbook bytes are copied into a memory stream so they can be
							// read with a BinaryReader; closing the reader closes that stream too.
							BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream());
							IResult<byte[]> readFileResult = DeviceFileServices.ReadFile(connection, path_logfile, null);
							// A logbook of four bytes or less holds no entries and is not parsed.
							if (!readFileResult.HasError && readFileResult.ResultObject.Length > 4)
							{ // if the logfile exists and has at least one entry, then show entry
								binaryWriter.Write(readFileResult.ResultObject);
								binaryWriter.BaseStream.Seek(0, SeekOrigin.Begin);
								BinaryReader binaryFileReader = new BinaryReader(binaryWriter.BaseStream);
								// Bytes 4 and 5 hold the offset of the first log entry.
								binaryFileReader.BaseStream.Seek(4, SeekOrigin.Begin);
								UInt16 offsetLogEntries = binaryFileReader.ReadUInt16();

								// At least one 8-byte entry must fit after the offset before
								// reading; the loop then relies on a zero error code to stop, and
								// reading past the end throws out of the finally block.
								if (binaryFileReader.BaseStream.Length >= (offsetLogEntries + 4 + 4))
								{
									binaryFileReader.BaseStream.Seek((long)offsetLogEntries, SeekOrigin.Begin);
									UInt32 errorCode;
									try
									{
										// Each entry is 8 bytes: a 32-bit error code, then two
										// 16-bit codes; an error code of zero ends the list.
										do
										{
											errorCode = binaryFileReader.ReadUInt32();
											UInt16 localErrorMessageCode = binaryFileReader.ReadUInt16();
											UInt16 logbookCode = binaryFileReader.ReadUInt16();
											if (errorCode != 0)
											{ // Do not show 'control word' called entry
												string logEntry = string.Format(CultureSettings.RegionalSettings, "Code: C{0:D4} / {1:D2} (Error: 0x{2:X4})", localErrorMessageCode, logbookCode, errorCode);
												notification.NotifyError(logEntry);
											}
										} while (errorCode != 0);
									}
									finally
									{
										binaryFileReader.Close();
									}
								}
							}
							binaryWriter.Close();

							break;

						case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.None:
							break;

						default:
							result = InnerDownloadChain((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)downloadChain, parameter.AllowUnexpectedModuleConfiguration);
							if (result.HasError || !result.Done)
								return false;
							break;

					}
				}

				success = true;
				return true;
				#endregion
			}
			finally
			{
				// Every failure path leaves the reason in result; it is reported here and the
				// device gets the abort command so the chain does not stay half finished.
				if (success == false)
				{
					// download failed or aborted: end current download chain
					if (result != null)
					{
						if (result.HasError)
						{
							string errorMessage = string.Format(CultureSettings.RegionalSettings, "Command {0}: Error: {1}", result.DownloadCmd, result.ErrorObject ?? result.Result);
							notification.NotifyError(errorMessage);
						}
						else if (!result.Done)
						{
							string errorMessage;
							// UserAbort is the marker set by SetAbortErrorResult when Abort was
							// called between steps.
							if (result.Result == UserAbort)
							{
								errorMessage = string.Format(CultureSettings.RegionalSettings, "User abort");
							}
							else if ((result.DownloadCmd == 8))
							{
								errorMessage = string.Format(CultureSettings.RegionalSettings, "Invalid target (command: {0})", result.DownloadCmd);
							}
							else if (result.DownloadCmd == 9 && !string.IsNullOrEmpty(parameter.RecommendationForCheckPdoModulesError))
							{
								errorMessage = string.Format(CultureSettings.RegionalSettings, Lanrovel.Engineering.StrategyLibrary.EASYStarter.Properties.Resources.ErrorDeviceModuleMissingOrIncompatible, result.DownloadCmd)
									+ " " + parameter.RecommendationForCheckPdoModulesError;
							}
							else if (result.DownloadCmd == 10 && !string.IsNullOrEmpty(parameter.RecommendationForCheckModulesError))
							{
								errorMessage = string.Format(CultureSettings.RegionalSettings, Lanrovel.Engineering.StrategyLibrary.EASYStarter.Properties.Resources.ErrorDeviceModuleMissingOrIncompatible, result.DownloadCmd)
									+ " " + parameter.RecommendationForCheckModulesError;
							}
							else
							{
								errorMessage = string.Format(CultureSettings.RegionalSettings, "Error (Timeout) at command: {0}", result.DownloadCmd);
							}
							notification.NotifyError(errorMessage);
						}
					}
					// The abort command is sent even when result is null, and its own outcome is
					// ignored.
					InnerDownloadChain(LorlatixProjectFilesDownloadHelper.DownloadChainCmds.AbortCommand, parameter.AllowUnexpectedModuleConfiguration);
					notification.NotifyError("Send abort message");
				}
				else
				{
					// The cam curve and safety data are downloaded only after the main chain
					// succeeded, so a failed chain never leaves a new curve or safety set on the
					// device.
					if (isCurveChanged && camFile.Exists)
					{
						var lcFileDownload = new LorlatixCurveDownloadHelper(Device, ParameterCommunication);
						ChainCommandResult changeResult = lcFileDownload.RunCurveDownload(camFile, DeviceFileServices, connection, 0x1, "0", Convert.ToUInt32(applicationDataFile.GetDataText(ApplicationDataIndex.Reserve_5), CultureInfo.InvariantCulture), applicationDataFile.GetDataText(ApplicationDataIndex.Reserve_4));

						if (changeResult.HasError)
						{
							// The message and the Done check below read the curve result.
							string errorMessage = string.Format(CultureSettings.RegionalSettings, "Command {0}: Error: {1}", changeResult.DownloadCmd, changeResult.ErrorObject ?? changeResult.Result);
							notification.NotifyError(errorMessage);
						}
						else if (!changeResult.Done)
						{
							string errorMessage;
							if (changeResult.Result == UserAbort)
							{
								errorMessage = string.Format(CultureSettings.RegionalSettings, "User abort");
							}
							else
							{
								errorMessage = string.Format(CultureSettings.RegionalSettings, "Error (Timeout) at command: {0}", changeResult.DownloadCmd);
							}
							notification.NotifyError(errorMessage);
						}
					}
					// Safety download starts with C1.0 = 1 and ends with C1.0 = 5; the end command
					// is only written when the download itself reported no error.
					if (loadSafetyData)
					{
						LorlatixSafetyDownloadHelper safetyDownloadHelper
							= new LorlatixSafetyDownloadHelper(Device, ParameterCommunication);
						IResult<ParameterId, bool> writeResultC1_0 = safetyDownloadHelper.WriteSafetyCommand(0x01);// C1.0
						if (writeResultC1_0.HasError)
						{ // trouble with 'writeResultC1_0'. send error to ED
							notification.NotifyError(writeResultC1_0.ErrorObject);
						}
						else
						{

							ChainCommandResult safetyResult = safetyDownloadHelper.RunSafetyDownload(applicationDataFile.SafetyDataAbstractFiles);

							if (safetyResult.HasError)
							{ // error from download
								notification.NotifyError(safetyResult.ErrorObject);
							}
							else
							{ // sucessful and last command for safe-lib-download: write C1.0.5
								IResult<ParameterId, bool> writeResultA = safetyDownloadHelper.WriteSafetyCommand(0x05); // C1.0.5
								if (writeResultA.HasError)
								{ // error from download (done in case of success)
									notification.NotifyError(writeResultA.ErrorObject);
								}

								notification.NotifyProgress(100, 100, "22C932F8-F222-47BB-B7F4-E0F5416BFFBD"); // Download done. strings already translated
							}
						}
					}
				}
				// EASY Starter: send new message type with empty text to show division between normal progress value (under 100%) and 100% (and further changes) to show user HMIs are copied to controller
				string fixed_text = String.Empty;
				if (LoaderToolGuid.CompareTo(parameter.ToolId) == 0)
				{
					fixed_text = "Download done";
				}
				// The final 100 % notification is sent on every exit, whether the download
				// succeeded or failed.
				notification.NotifyProgress(100, 100, fixed_text);
				aborted = false;
			}
		}

		public void Abort()
		{
			aborted = true;
		}

		/// <summary>
		/// Inform the Engineering about the strategy of project download. device uses the same communication as other device (indicator for standard communication)
		/// </summary>
		public NonBusServerCommunication TypeOfDownloadCommunication
		{
			get { return NonBusServerCommunication.EctrlEAppCommand; }
		}

		/// <summary>
		/// Inform the Engineering, whether the download is allowed to ensure the persistence of the parameter binary file. Only set this to true in exceptional cases.
		/// </summary>
		public bool DontSaveParameterSetAfterDownload
		{
			get { return false; }
		}

		public bool SupportsDeviceApplicationDownloadInEasyStarter
		{
			get
			{ // an OCP-UA-Channel is not required, so the EASY-Starter strategy has to abort is caller-dialog to require the OPC-UA-Channel (return false)
				// Application download is offered only when the current channel is not the OPC UA
				// channel.
				return ConnectionManager.GetConnection(Device).Channel.Name != channelNameOpcUa;
			}
		}

		/// <summary>
		/// If there is any download with e.g. algorithms or device application, etc. there could be a need to restart some communication channel or connections. Use the <paramref name="messageHandler"/> to post a restart request
		/// 
		/// </summary>
		public void PostTransferAction(ITransfer transfer, ITransferMessageHandler messageHandler)
		{
			LdaFileDownload.PostTransferWait(transfer, messageHandler);
		}

		/// <summary>
		/// Should the applying of the current saved parameter set available button be visible to the user.
		/// E.g. it should not be visible if the saving of the parameter set makes no sense because of a missing parameter.
		/// </summary>
		public bool SaveParameterSetAvailable(IDevice device)
		{
			return true;
		}

		/// <summary>
		/// Allows to offer a dialog to user if device is set to inverter and the inverter not been enabled. Required for EASY-Starter, because the hardware enable-button might be off
		/// </summary>
		public bool OfferToEnableController(IDevice device)
		{
			return true; // > 9400 V2 - firmware
		}
		#endregion


		#region

		/// <summary>
		/// Maps each chain command to its C514 subcode value and polls the device until the command
		/// completes or the poll attempts run out.
		/// </summary>
		private ChainCommandResult InnerDownloadChain(LorlatixProjectFilesDownloadHelper.DownloadChainCmds chainCmd, bool allowUnexpectedModuleConfiguration)
		{
			ChainCommandResult result = new ChainCommandResult();
			IResult<ParameterId, bool> writeResult;
			switch (chainCmd)
			{
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.CheckModules:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 2), 1); // C514.2
					if (writeResult.HasError)
					{
						result.HasError = true;
						result.Done = false;
						result.ErrorObject = writeResult.ErrorObject;
						// Masking with 0xC800 keeps only bits 11, 14 and 15 of the command value,
						// so the stored result is not the command number itself.
						result.Result = 0xC800u & (uint)chainCmd;
						return result;
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;

				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.CheckPdos:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 2), 2); // C514.2
					if (writeResult.HasError)
					{
						result.HasError = true;
						result.Done = false;
						result.ErrorObject = writeResult.ErrorObject;
						result.Result = 0xC800u & (uint)chainCmd;
						return result;
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;

				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.CurveDownload:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 2), 5); // C514.2
					if (writeResult.HasError)
					{
						result.HasError = true;
						result.Done = false;
						result.ErrorObject = writeResult.ErrorObject;
						result.Result = 0xC800u & (uint)chainCmd;
						return result;
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DownloadWriteCmdC514_5_20:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 5), 20); // C514.5
					if (writeResult.HasError)
					{
						result.HasError = true;
						result.Done = false;
						result.ErrorObject = writeResult.ErrorObject;
						result.Result = 0xC800u & (uint)chainCmd;
						return result;
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DownloadWriteCmdC514_5_27:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 5), 27); // C514.5
					if (writeResult.HasError)
					{
						result.HasError = true;
						result.Done = false;
						result.ErrorObject = writeResult.ErrorObject;
						result.Result = 0xC800u & (uint)chainCmd;
						return result;
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.GetModulesFromDevice:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 5), 21); // C514.5
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					// A non-zero result means the device reported an unexpected module set; when
					// allowed, the device is told to accept it and polled again.
					if (!result.HasError && result.Result != 0 && allowUnexpectedModuleConfiguration)
					{
						writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 5), 31); // C514.5
						if (writeResult.HasError)
						{
							return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
						}
						result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					}
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.GetPdosFromDevice:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 5), 29); // C514.5
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					if (!result.HasError && result.Result != 0 && allowUnexpectedModuleConfiguration)
					{
						writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 5), 32); // C514.5
						if (writeResult.HasError)
						{
							return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
						}
						result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					}
					break;

				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DownloadLd:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 3), 6); // C514.3
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);

					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DownloadPd1:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 3), 7); // C514.3
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;

				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DownloadPd2:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 3), 9); // C514.3
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;

				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DeviceDownload:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 4), 10); // C514.4
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;

				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DeviceStart:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 4), 11); // C514.4
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);

					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DeviceConfigWrite:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 4), 14); // C514.4
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.CheckDeviceCode:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 4), 17); // C514.4
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.DeviceRestart:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 6), 22); // C514.6
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;

				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.AppDataDownload:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 6), 25); // C514.6
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;

				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.SubAppAllSwitchOff:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 6), 26); // C514.6
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.SubAppStart1:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 6), 24); // C514.6
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}

					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.GetModulesFromDeviceTry2:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 5), 31); // C514.5
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
				case LorlatixProjectFilesDownloadHelper.DownloadChainCmds.AbortCommand:
					writeResult = ParameterCommunication.WriteUInt(Device, new CodeId(514, 6), 23); // C514.6
					if (writeResult.HasError)
					{
						return SetWriteErrorResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, writeResult);
					}
					result = helper.GetChainCommandResult((LorlatixProjectFilesDownloadHelper.DownloadChainCmds)chainCmd, PollAttempts, TimePoll);
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns true for firmware before 1.29.16, for example 1.29.15 or 1.28.x, and false for
		/// 1.29.16, 1.30 or 2.x.
		/// </summary>
		private bool CheckForOldVersion()
		{// C99.0 to determine FW
			IResult<ParameterId, string> readFwString = ParameterCommunication.ReadString(Device, new CodeId(99, 0));
			if (readFwString.HasError)
			{
				throw new ArgumentException("C99"); // no fw SW version found
			}

			// The version must have at least three dot-separated numeric parts; fewer parts or
			// non-numeric text throws.
			string[] values = readFwString.ResultObject.Split('.');

			int major = int.Parse(values[0], CultureInfo.InvariantCulture);
			int minor = int.Parse(values[1], CultureInfo.InvariantCulture);
			int patch = int.Parse(values[2], CultureInfo.InvariantCulture);
			bool isOldFw = true; // to keep behavior before C99 introduction
			if (major > 1) // always new fw (value == 2) or more in the future
			{
				isOldFw = false;
			}
			else if ((1 == major) && minor > 29) // e.g. >= 1.30 is new fw
			{
				isOldFw = false;
			}
			else if ((1 == major) && (29 == minor) && (patch >= 16)) // >= 1.29.16 is new fw
			{
				isOldFw = false;
			}
			return isOldFw;
		}

		/// <summary>
		/// Write and read errors are marked Done so the report lists them as errors, not as
		/// timeouts.
		/// </summary>
		private static ChainCommandResult SetWriteErrorResult(LorlatixProjectFilesDownloadHelper.DownloadChainCmds chainCmd, IResult<ParameterId, bool> writeResult)
		{
			return new ChainCommandResult
			{
				DownloadCmd = (int)chainCmd,
				HasError = true,
				Done = true,
				ErrorObject = writeResult.ErrorObject,
				Result = 0xC800u & (uint)chainCmd

			};
		}

		private static ChainCommandResult SetReadErrorResult(LorlatixProjectFilesDownloadHelper.DownloadChainCmds chainCmd, IResult<ParameterId, uint> readResult)
		{
			return new ChainCommandResult()
			{
				DownloadCmd = (int)chainCmd,
				HasError = true,
				Done = true,
				ErrorObject = readResult.ErrorObject,
				Result = 0xC800u & (uint)chainCmd
			};
		}

		/// <summary>
		/// An abort result is not an error and not done, which makes the report show "User abort".
		/// </summary>
		private static ChainCommandResult SetAbortErrorResult(LorlatixProjectFilesDownloadHelper.DownloadChainCmds chainCmd)
		{
			return new ChainCommandResult
			{
				DownloadCmd = (int)chainCmd,
				HasError = false,
				Done = false,
				ErrorObject = null,
				Result = UserAbort
			};
		}

		/// <summary>
		/// Marks the chain as finished without error; success is set by the caller.
		/// </summary>
		private static ChainCommandResult SetDoneResult(LorlatixProjectFilesDownloadHelper.DownloadChainCmds chainCmd)
		{
			return new ChainCommandResult()
			{
				DownloadCmd = (int)chainCmd,
				HasError = false,
				Done = true,
				ErrorObject = null,
				Result = 0

			};
		}

		private static ChainCommandResult SetErrorResult(LorlatixProjectFilesDownloadHelper.DownloadChainCmds chainCmd, uint errorCode)
		{
			return new ChainCommandResult()
			{
				DownloadCmd = (int)chainCmd,
				HasError = true,
				Done = true,
				ErrorObject = null,
				Result = errorCode
			};
		}

		#endregion

		/// <summary>
		/// Helper to calculate the percentage of file-sizes in relation to total size of all to be transferred files
		/// </summary>
		/// <param name="projectFiles">List of files for download</param>
		///  <param name="neededSpace">Number of bytest needed on device .</param>
		/// <returns>Dictionary, holding the file-name and it's percentage value</returns>
		/// <remarks>Ignore system-files (EASY: ENEC; LC: DEVCONF.DAT, Curve.LC1)</remarks>
		private static Dictionary<string, long> GetPercentageFileSizeForDownloadProgress(IReadOnlyCollection<AbstractFile> projectFiles, out uint neededSpace)
		{
			// ResultList to hold the files and their percentage-value
			Dictionary<string, long> resultList = new Dictionary<string, long>();

			#region calculate total size of all files

			// read all file sizes
			long fileSizeTotal = 0;
			foreach (AbstractFile projectFile in projectFiles)
			{
				// The size total is taken over all files, including ones that do not exist, while
				// the percentages below skip missing files, so both loops must apply the same name
				// filters to stay consistent.
				if (string.Compare(projectFile.Name, ConfigFile9400, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(projectFile.Name, "CamData.LC1", StringComparison.OrdinalIgnoreCase) == 0)
				{
					// IGNORE DEVCONF.DAT and CamData.LC1
				}
				else
				{
					if (string.Compare(projectFile.Name, ContentXml9400, StringComparison.OrdinalIgnoreCase) == 0)
					{
						// IGNORE ProjectExportList.xml
					}
					else
					{
						fileSizeTotal += projectFile.Size;
					}
				}
			}
			// The total is truncated to uint; a project above 4 GiB would wrap and under-report
			// the space it needs.
			neededSpace = (uint)fileSizeTotal;
			#endregion

			#region calculate percentages


			foreach (AbstractFile projectFile in projectFiles)
			{
				// Missing files get no progress share.
				if (projectFile.Exists == false)
				{
					// EXAMPLE: Safe-Lib is not definied in ECS, still application data (ALN) has a more safety-contriol logic, in this case the safety-data-file (CpuConf.xml is missing
					continue;
				}

				if (string.Compare(projectFile.Name, ConfigFile9400, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(projectFile.Name, "CamData.LC1", StringComparison.OrdinalIgnoreCase) == 0)
				{
					// IGNORE DEVCONF.DAT and CamData.LC1
				}
				else
				{
					if (string.Compare(projectFile.Name, ContentXml9400, StringComparison.OrdinalIgnoreCase) == 0)
					{
						// IGNORE ProjectExportList.xml
					}
					else
					{
						// Each share is truncated by integer division, so the summed progress can
						// stay below 100; with sizes 1, 1 and 1 every file gets 33 and the total
						// reaches 99. A zero total with an existing file divides by zero.
						resultList.Add(projectFile.Name, (projectFile.Size * 100 / fileSizeTotal));
					}
				}
			}
			#endregion

			// Return
			return resultList;
		}
	}
}
