#region Using directives

using System;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmStorage.SyncDownload;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ObjectManagerUtilities;

#endregion

#pragma warning disable 0618

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// An alarm storage that transmits alarms to the runtime where any number of visualization clients can read them out.
    /// </summary>
    [TypeGuid("{5BD56248-46FC-4108-BE33-ED01AD87D070}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class DatabaseFileAlarmStorageObject : AbstractAlarmStorageObject, ILanguageModelProvider3
    {
        /// <summary>
        /// Flag values in directory entries: 0 marks a file and 2 marks a directory; other values
        /// are accepted without a check.
        /// </summary>
        private const uint FILE = 0;
        private const uint DIRECTORY = 2;

        #region IObject implementation

        public override Guid Namespace
        {
            get { return Guids.ALARM_STORAGE_NAMESPACE; }
        }

        #endregion

        #region ILanguageModelProvider2 implementation

        public string GetLanguageModel2(out List<List<string>> codeTables)
        {
            codeTables = new List<List<string>>();
            // The list is always created here, so the generator receives a list; the plain
            // GetLanguageModel path passes null.
            return DoGetLanguageModel(codeTables);
        }

        public bool NeedsContextForLanguageModelProvision
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// The language model: code generation includes offline pragmas, FB definitions (including flat names and
        /// mapping classes) and simple variable declarations.
        /// </summary>
        public string GetLanguageModel()
        {
            return DoGetLanguageModel(null);
        }

        private string DoGetLanguageModel(List<List<string>> codeTables)
        {
            DatabaseFileAlarmStorageSTCodeGenerator ALcodeGenerator = new DatabaseFileAlarmStorageSTCodeGenerator(this);
            return ALcodeGenerator.GetLanguageModel(codeTables);
        }

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.Recreate)]
        private DatabaseFileAlarmStorageLanguageModelData _databaseFileAlarmStorageLanguageModelData = new DatabaseFileAlarmStorageLanguageModelData();
        /// <summary>
        /// Language model data for this alarm storage (e.g. adresses to declare and map).
        /// </summary>
        internal DatabaseFileAlarmStorageLanguageModelData LanguageModelData
        {
            get { return _databaseFileAlarmStorageLanguageModelData; }
        }

        /// <summary>
        /// An AlarmStorageDownloader for this <see cref="DatabaseFileAlarmStorageObject"/>.
        /// </summary>
        /// <param name="stParentDirectory">Path of parent directory (e.g. <c>"/logger1:/"</c>) or empty string for root directory.</param>
        /// <param name="stApplicationName">The application's name.</param>
        /// <param name="gdDevice">The device's GUID.</param>
        internal AlarmStorageDownloader CreateAlarmStorageDownloader(string stParentDirectory, string stApplicationName, Guid gdDevice, int iProjectHandle)
        {
            return (AlarmStorageDownloader)CreateAlarmStorageDownloaderHelp(stParentDirectory, stApplicationName, gdDevice, iProjectHandle, true);
        }

        internal AlarmStorageDownloaderOffline CreateAlarmStorageDownloaderOffline(string stApplicationName, Guid gdDevice, int iProjectHandle)
        {
            // The offline path always uses the root as parent directory, and it works out the file
            // name ahead of time because no device is queried.
            return (AlarmStorageDownloaderOffline)CreateAlarmStorageDownloaderHelp(String.Empty, stApplicationName, gdDevice, iProjectHandle, false);
        }

        private AlarmStorageDownloaderBase CreateAlarmStorageDownloaderHelp(string stParentDirectory, string stApplicationName, Guid gdDevice, int iProjectHandle, bool online)
        {
            bool bSupportsSynchronizedTransfer = DownloadTransferHelper.SupportsSynchronizedFileTransfer(gdDevice);
            // The page size is read before the branch because it affects both downloaders and the
            // offline file name.
            int? nPageSize = GetPageSize(gdDevice, iProjectHandle);
            if (online)
            {
                // This cast throws if the online device does not implement IOnlineDevice3.
                IOnlineDevice3 deviceCom = (IOnlineDevice3)(((IOnlineManager)APEnvironment.OnlineMgr).GetOnlineDevice(gdDevice));
                return new AlarmStorageDownloader(stParentDirectory, Subdirectory, stApplicationName, this, bSupportsSynchronizedTransfer, nPageSize, deviceCom);
            }
            else
            {
                return new AlarmStorageDownloaderOffline(stParentDirectory, Subdirectory, stApplicationName, this, nPageSize, GetAlarmStorageFileName(stApplicationName, nPageSize));
            }
        }

        /// <summary>
        /// Downloads only the alarm storage file
        /// </summary>
        internal void OnDuringDownload(OnlineEventArgs e)
        {
            IMetaObject applicationMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, e.GuidObject);
            IMetaObjectStub deviceMetaObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IDeviceObject));
            // Devices with synchronized file transfer are skipped here, because the file reaches
            // them another way.
            if (!DownloadTransferHelper.SupportsSynchronizedFileTransfer(deviceMetaObject.ObjectGuid))
            {
                AlarmStorageDownloader downloaderAlarmStorage = CreateAlarmStorageDownloader(String.Empty, applicationMetaObject.Name, deviceMetaObject.ObjectGuid, deviceMetaObject.ProjectHandle);
                downloaderAlarmStorage.DownloadAlarmStorageFile();
            }
        }

        /// <summary>
        /// Returns false after reporting an error when the subdirectory is nested, contains "..",
        /// or already exists as a file. When valid, dirInfo is replaced with a fresh listing of
        /// stAlarmStorageDirectory.
        /// </summary>
        internal bool CheckSubdirectoryAndCreateIfNeeded(IDirectoryFunctionService directoryFunctionService, ref IDirInfo[] dirInfo, bool bCreateDirectoryIfNotExists, string stAlarmStorageDirectory)
        {
            bool bIsValid = true;
            bool bAlreadyExists = false;
            int i = 0;
            // With a null listing, no name check runs and bAlreadyExists stays false, so the
            // directory may be created without a check.
            if (dirInfo != null)
            {
                string stSubdirectory = Subdirectory;
                if (String.IsNullOrEmpty(stSubdirectory))
                {
                    // An empty subdirectory returns early, before the listing is refreshed, so
                    // dirInfo stays as it was.
                    return true;
                }
                else
                {
                    // Only one directory level is allowed; separators of either style are
                    // rejected.
                    if (stSubdirectory.Contains("/") || stSubdirectory.Contains(@"\"))
                    {
                        APEnvironment.MessageService.Error(Strings.NestedSubdirectory_Error, String.Empty, null);
                        bIsValid = false;
                    }
                    else if (stSubdirectory.Contains(@".."))
                    {
                        APEnvironment.MessageService.Error(Strings.InvalidSubdirectoryName_Error, String.Empty, null);
                        bIsValid = false;
                    }
                    if (bIsValid)
                    {
                        // The search stops at the first match so that i indexes the matching
                        // entry, which is used below.
                        while (!bAlreadyExists && i < dirInfo.Length)
                        {
                            // Names are compared without regard to case, so "Logs" matches an
                            // existing "logs".
                            if (stSubdirectory.Equals(dirInfo[i].Name, StringComparison.OrdinalIgnoreCase))
                            {
                                bAlreadyExists = true;
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }
                }
            }
            if (bIsValid)
            {
                if (bAlreadyExists)
                {
                    switch (dirInfo[i].Flag)
                    {
                        case DIRECTORY:
                            break;
                        case FILE:
                            bIsValid = false;
                            APEnvironment.MessageService.Error(Strings.InvalidSubdirectory_Error, String.Empty, null);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    if (bCreateDirectoryIfNotExists)
                    {
                        // The directory is created by its bare name, relative to the service's
                        // current location rather than stAlarmStorageDirectory.
                        directoryFunctionService.CreateDirectory(Subdirectory);
                    }
                }
            }
            if (bIsValid)
            {
                IAsyncResult result = directoryFunctionService.BeginGetDirectoryInfos(null, directoryFunctionService, stAlarmStorageDirectory, true);
                // Waits up to 10 seconds, pumping UI messages so the window stays responsive while
                // the listing is fetched.
                TimeSpan maxTimeSpan = new TimeSpan(0, 0, 0, 10);
                DateTime start = DateTime.Now;
                while (!result.IsCompleted)
                {
                    System.Windows.Forms.Application.DoEvents();
                    if ((DateTime.Now - start) > maxTimeSpan)
                    {
                        directoryFunctionService.CancelGetDirectoryInfo(result);
                        // On timeout the request is cancelled and an exception is thrown, so
                        // callers must be ready to handle it.
                        throw new OnlineManagerException("Get directory infos failed!");
                    }
                }
                dirInfo = directoryFunctionService.EndGetDirectoryInfo(result);
            }
            return bIsValid;
        }

        /// <summary>
        /// Subdirectory without path prefix './' or '.\' if specified.
        /// </summary>
        internal string Subdirectory
        {
            get
            {
                string subDirectory = _stSubDirectory;
                if (subDirectory != null)
                {
                    // Only one leading "./" or ".\" is removed; e.g. "./logs" gives "logs", but
                    // "././logs" gives "./logs".
                    if (subDirectory.StartsWith("./") || subDirectory.StartsWith(@".\"))
                    {
                        subDirectory = subDirectory.Substring(2);
                    }
                }
                return subDirectory;
            }
        }

        /// <summary>
        /// Reads the default value <see cref="LocalTargetSettings.Pagesize"/> out of devdesc for the specified device
        /// guid and down version. 
        /// Returns null, if the default value, the device and the down version is not set.
        /// </summary>
        /// <param name="gdDevice">The guid of the device.</param>
        /// <returns>The page size or null.</returns>
        internal static int? GetPageSize(Guid gdDevice, int iProjectHandle)
        {
            int? retPageSize = null;

            IDeviceObject5 device = null;
            // An empty GUID skips the device lookup; the result is then always null.
            if (!Guid.Empty.Equals(gdDevice))
            {
                IMetaObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdDevice);
                if (deviceObject != null
                    && deviceObject.Object is IDeviceObject5)
                {
                    device = (IDeviceObject5)deviceObject.Object;
                }
            }

            IRegisteredTargetSetting setting = LocalTargetSettings.Pagesize;

            if (device != null
                && setting != null
                && CodeGeneration.CompilerVersions.GE_V35_11_10)
            {
                IDeviceIdentification id = device.DeviceIdentificationNoSimulation;
                if (id != null)
                {
                    ITargetSettings2 sett = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(id) as ITargetSettings2;
                    if (sett != null)
                    {
                        if (sett.HasSetting(setting.Path))
                        {
                            // value is set => use or do not set at all
                            int val = setting.GetIntValue(sett);
                            // An explicit 0 means no page size, so the result stays null.
                            if (val != 0)
                            {
                                retPageSize = val;
                            }
                        }
                        else
                        {
                            Version downloadVersionRts = DownloadTransferHelper.GetRtsVersionFromDevdesc(((IObject)device).MetaObject.ObjectGuid);

                            // value is not set => use if down version is equal or higher then specified runtime version
                            if (setting.DefaultValue != null
                                && setting.DefaultValue is int
                                && downloadVersionRts >= setting.RuntimeVersion)
                            {
                                int val = (int)setting.DefaultValue;
                                if (val != 0)
                                {
                                    retPageSize = val;
                                }
                            }
                        }
                    }
                }
            }

            return retPageSize;
        }

        /// <summary>
        /// Uses <see cref="EAlarmStorageVersionsIncompatibleChanges"/> to determine the name of the alarm storage file.
        /// </summary>
        /// <param name="iPageSize">The page size. Can be null.</param>
        /// <returns>The file name of the alarm storage.</returns>
        internal string GetAlarmStorageFileName(string stApplicationName, int? iPageSize)
        {
            EAlarmStorageVersionsIncompatibleChanges eVersion = EAlarmStorageVersionsIncompatibleChanges.Version0_Initial; // default
            // Any page size, even one given without a device, selects the page size version of the
            // file name.
            if (iPageSize.HasValue
                && iPageSize.HasValue)
            {
                eVersion = EAlarmStorageVersionsIncompatibleChanges.Version1_PageSize;
            }
            return GetAlarmStorageFileName(stApplicationName, eVersion);
        }

        /// <summary>
        /// Constructs the name for the alarm storage file.
        /// </summary>
        /// <remarks>
        /// If all <see cref="EAlarmStorageVersionsIncompatibleChanges"/> least significant bits are zero (<see cref="EAlarmStorageVersionsIncompatibleChanges.Version0_Initial"/>)
        /// the resulting filename has no postfix. In all other cases the filename has the postfix string representation
        /// of the <see cref="EAlarmStorageVersionsIncompatibleChanges"/> value.
        /// </remarks>
        /// <param name="stApplicationName">The name of the application</param>
        /// <param name="eVersionOfIncompatibleChange">The version of the last runtime storage incompatible change.</param>
        /// <returns>The alarm storage filename.</returns>
        internal string GetAlarmStorageFileName(string stApplicationName, EAlarmStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange)
        {
            string stVersion = String.Empty;
            // The initial version adds no suffix, so existing file names stay the same; other
            // versions add ".N" using the numeric enum value.
            if ((int)eVersionOfIncompatibleChange != (int)EAlarmStorageVersionsIncompatibleChanges.Version0_Initial)
            {
                stVersion = String.Format(".{0}", (int)eVersionOfIncompatibleChange);
            }
            // Example: application "App" with the initial version gives "App.alarmstorage.sqlite".
            return String.Format("{0}.alarmstorage{1}.sqlite", stApplicationName, stVersion);
        }
    }
}
