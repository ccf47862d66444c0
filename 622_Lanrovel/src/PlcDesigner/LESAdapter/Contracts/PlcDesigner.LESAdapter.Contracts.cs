/*
 * Declares the shared contracts between the LES adapter and the modules that plug into it:
 * event-argument classes, option and descriptor classes, enums, string constants for the easy
 * export/import mechanism, and interfaces with no logic of their own. ILanrovelLesAdapter is the
 * hub. It hands out ILesDevice and ILesControllerDevice instances, the LPK and LDA generators,
 * communication, TA identification and the project wizard, and it declares events whose argument
 * types are defined here. Modules join the export mechanism by passing an IEasyExportImport to
 * RegisterEasyExportImportFunction and are then addressed by the strings in
 * EasyExportImportConstants.Functions. Several enums give one value two or more names, so code
 * must compare these enums by value and not by name.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Contracts
{
    /// <summary>
    /// The constructor leaves Enabled at false, the bool default. The property is settable, so a
    /// handler of OnBeforeCopyCommandEnabled can write a new value into the instance it receives,
    /// and the code that raised the event sees that value in the same object.
    /// </summary>
    public class BeforeCopyCommandEnabledEventArgs : System.EventArgs
    {
        public bool Enabled
        {
            get;
            set;
        }
        public BeforeCopyCommandEnabledEventArgs()
        {
        }
    }
    /// <summary>
    /// Works the same way as the copy variant for OnBeforeCutCommandEnabled. Enabled starts at
    /// false because the constructor sets nothing, and handlers may overwrite it on the shared
    /// instance.
    /// </summary>
    public class BeforeCutCommandEnabledEventArgs : System.EventArgs
    {
        public bool Enabled
        {
            get;
            set;
        }
        public BeforeCutCommandEnabledEventArgs()
        {
        }
    }
    /// <summary>
    /// Used as the argument of ILpkGenerator.BeforeLpkGeneration. All four values are get-only
    /// auto-properties, so they are fixed once the constructor returns. The class does not derive
    /// from System.EventArgs.
    /// </summary>
    public class BeforeLpkGenerationEventArgs
    {
        public System.IO.DirectoryInfo TempFolder
        {
            get;
        }
        public string BaseProjectFileName
        {
            get;
        }
        public bool IsCia402Application
        {
            get;
        }
        public PELTELOR.ElreVia.DeviceObject.IDeviceObject DevicePlc
        {
            get;
        }
        /// <summary>
        /// The parameter order (folder, file name, device, CIA402 flag) differs from the order in
        /// which the properties are declared. Positional callers must follow this signature, not
        /// the property list.
        /// </summary>
        public BeforeLpkGenerationEventArgs(System.IO.DirectoryInfo tempFolder, string baseProjectFileName, PELTELOR.ElreVia.DeviceObject.IDeviceObject devicePlc, bool isCia402Application)
        {
            TempFolder = tempFolder;
            BaseProjectFileName = baseProjectFileName;
            IsCia402Application = isCia402Application;
            DevicePlc = devicePlc;
        }
    }
    /// <summary>
    /// Passed to ILdaGenerator.CreateProjectExportList. Every property is settable and starts at
    /// its default: null for the strings, false for the bools. LxdVersion is a string here, while
    /// IDevDescCustomItemLxdFile.LxdFileVersion is a System.Version, so a caller copying one into
    /// the other must convert it.
    /// </summary>
    public sealed class LdaProjectExportListOptions
    {
        public string FileName
        {
            get;
            set;
        }
        public string LxdEncodedType
        {
            get;
            set;
        }
        public string LxdVersion
        {
            get;
            set;
        }
        public bool IncludeMotorParameters
        {
            get;
            set;
        }
        public bool IncludeCommunicationParameters
        {
            get;
            set;
        }
        public bool SupportsSafetyParameters
        {
            get;
            set;
        }
        public string SafetyFileName
        {
            get;
            set;
        }
        public string ApplicationCredits
        {
            get;
            set;
        }
        public LdaProjectExportListOptions()
        {
        }
    }
    /// <summary>
    /// Fields are public and mutable, not properties, so any handler can change them on the shared
    /// instance. The Guid.Empty initializers never survive construction, because the only
    /// constructor assigns both GUIDs. Its parameter order matches
    /// ILanrovelLesAdapter.FireEventLesDeviceChanged.
    /// </summary>
    public class LesDeviceChangedEventArgs : System.EventArgs
    {
        public Lanrovel.Model.Device.IDevice NewDevice;
        public System.Guid ObjectGuidDevice = System.Guid.Empty;
        public System.Guid ObjectGuidDeviceModule = System.Guid.Empty;
        public LesDeviceChangedEventArgs(System.Guid objectGuidDevice, System.Guid objectGuidDeviceModule, Lanrovel.Model.Device.IDevice device)
        {
            ObjectGuidDevice = objectGuidDevice;
            ObjectGuidDeviceModule = objectGuidDeviceModule;
            NewDevice = device;
        }
    }
    /// <summary>
    /// Pages is get-only, but the constructor stores the caller's List reference without copying
    /// it. A handler that adds or removes editor pages therefore changes the very list the raiser
    /// passed in.
    /// </summary>
    public class LesDeviceTabPagesAddedEventArgs : System.EventArgs
    {
        public ILesDevice LesDevice
        {
            get;
        }
        public System.Collections.Generic.List<PELTELOR.ElreVia.DeviceEditor.IEditorPage> Pages
        {
            get;
        }
        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditor Editor
        {
            get;
        }
        public LesDeviceTabPagesAddedEventArgs(ILesDevice lesDevice, System.Collections.Generic.List<PELTELOR.ElreVia.DeviceEditor.IEditorPage> pages, PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor)
        {
            LesDevice = lesDevice;
            Pages = pages;
            Editor = editor;
        }
    }
    /// <summary>
    /// Both properties have private setters and are assigned only in the constructor, so an
    /// instance is immutable from outside. Arrays of these go to
    /// ILpkGenerator.CreatePackageConfigFile as lspFiles.
    /// </summary>
    public class LpkGeneratorLspFile
    {
        public System.IO.FileInfo LspFileInfo
        {
            get;
            private set;
        }
        public Lanrovel.PlcDesigner.LESAdapter.Contracts.LpkGeneratorLspFile.LspDriveMode DriveMode
        {
            get;
            private set;
        }
        public LpkGeneratorLspFile(System.IO.FileInfo fiLspFileInfo, Lanrovel.PlcDesigner.LESAdapter.Contracts.LpkGeneratorLspFile.LspDriveMode driveMode)
        {
            LspFileInfo = fiLspFileInfo;
            DriveMode = driveMode;
        }
        /// <summary>
        /// None is 0, so an unassigned LspDriveMode field or default(LspDriveMode) reads as None.
        /// </summary>
        public enum LspDriveMode : int
        {
            None = 0,
            LogicDrive = 1,
            MotionDrive = 2,
        }
    }
    /// <summary>
    /// Carries a complex-node writer into which handlers can add custom tags for a download of the
    /// given application. IsOnlineChange tells a full download from an online change. All three
    /// values are get-only and set once in the constructor. Like BeforeLpkGenerationEventArgs, it
    /// does not derive from System.EventArgs.
    /// </summary>
    public class OnCustomSpeceficDownloadDataEventArgs
    {
        public OnCustomSpeceficDownloadDataEventArgs(PELTELOR.ElreVia.Core.Online.IComplexNodeWriter complexNodeForAddingCustomTag, System.Guid applicationGuid, bool isOnlineChange)
        {
            ComplexNodeForAddingCustomTag = complexNodeForAddingCustomTag;
            ApplicationGuid = applicationGuid;
            IsOnlineChange = isOnlineChange;
        }
        public PELTELOR.ElreVia.Core.Online.IComplexNodeWriter ComplexNodeForAddingCustomTag
        {
            get;
        }
        public System.Guid ApplicationGuid
        {
            get;
        }
        public bool IsOnlineChange
        {
            get;
        }
    }
}
namespace Lanrovel.PlcDesigner.LESAdapter.Contracts.SortedLesTabPages
{
    /// <summary>
    /// Has no members of its own. It only hosts the nested position enum that ISortedLesTabPages
    /// returns.
    /// </summary>
    public class SortedLesTabPages
    {
        public SortedLesTabPages()
        {
        }
        /// <summary>
        /// ignore is 0, so default(SortedLesTabPagesSetPosition) means ignore. Alias members share
        /// values with the original names: First is 1, Middle and setAtDeviceStart are 2, Last is
        /// 3.
        /// </summary>
        public enum SortedLesTabPagesSetPosition : int
        {
            ignore = 0,
            BeforeLes = 1,
            IamLes = 2,
            AfterLes = 3,
            /// <summary>
            /// With the general settings (620's product code page); the next free value.
            /// </summary>
            GeneralSettings = 4,
            // Names of the LES adapter's page factory and tab pages (623) for the same positions.
            First = BeforeLes,
            /// <summary>
            /// Because Middle and setAtDeviceStart have the same value as IamLes, a switch
            /// statement cannot list two of these names as separate case labels, since the compiler
            /// rejects duplicate constants. Enum.GetName or ToString on the value 2 returns just
            /// one of the three names.
            /// </summary>
            Middle = IamLes,
            Last = AfterLes,
            setAtDeviceStart = IamLes,
        }
    }
}
namespace Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems
{
    /// <summary>
    /// Has no instance members. It only groups the enums that describe device-description settings.
    /// </summary>
    public class DevDescCustomItemsLesDeviceTypes
    {
        public DevDescCustomItemsLesDeviceTypes()
        {
        }
        /// <summary>
        /// Explezit and Index are both 1, so code reading either name gets the same value. All is 0
        /// and is therefore the default.
        /// </summary>
        public enum DisabledParSubIndexType : int
        {
            All = 0,
            Explezit = 1,
            // The LES adapter's (623) name.
            Index = Explezit,
        }
        /// <summary>
        /// No member has the value 0, so default(ParameterSetType) or an unset field holds a value
        /// with no name. Unknown is an alias of Par_Standard (1000), not of 0. The values are
        /// sparse: for example 100, 110 and 670 sit between 6 and 1000.
        /// </summary>
        public enum ParameterSetType : int
        {
            Par_9400 = 1,
            PAR_i700StoreParamFile = 2,
            PAR_i700AllParamFile = 3,
            Par_i500 = 4,
            Par_i500_FOE = 5,
            Par_i500_FOE_ADV = 6,
            PAR_controller_0x5000_0x5FFF = 100,
            PAR_i900Prog = 110,
            Par_i550Motec = 670,
            Par_Standard = 1000,
            // The names the LES adapter (623) reads the description's fileType attribute into.
            Unknown = Par_Standard,
            /// <summary>
            /// Each alias below takes the value of the member it names. For example, I500Advanced
            /// is 6 and Cinh30 is 100, so a value parsed under either naming compares equal.
            /// </summary>
            I700Device = PAR_i700StoreParamFile,
            Unknown9400 = Par_9400,
            Cinh30 = PAR_controller_0x5000_0x5FFF,
            I500 = Par_i500,
            I500FoeBrake = Par_i500_FOE,
            I500Advanced = Par_i500_FOE_ADV,
            I900Prog30 = PAR_i900Prog,
            ImotecEpad = Par_i550Motec,
        }
    }
}
namespace Lanrovel.PlcDesigner.LESAdapter.Contracts
{
    /// <summary>
    /// Static string constants shared by export callers and IEasyExportImport implementers. Because
    /// both sides compare plain strings, a change to any value must be matched everywhere it is
    /// used.
    /// </summary>
    public static class EasyExportImportConstants
    {
        public static class Arguments
        {
            /// <summary>
            /// The value is the Lda and Lfl values joined by a single space, held as one string
            /// rather than as two separate arguments.
            /// </summary>
            public const string ScriptLdaLfl = "lda lfl";
            public const string Lda = "lda";
            public const string Lfl = "lfl";
            public const string Parameter = "par";
            public const string DeviceDescription = "devdesc";
            public const string EtherCat = "etc";
            public const string Can = "can";
            public const string Ui = "ui";
        }
        /// <summary>
        /// Marks whether an export was started from the user interface or from a Python script.
        /// </summary>
        public static class CallSources
        {
            public const string CalledByUi = "CalledByUi";
            public const string CalledByPythonScript = "CalledByPythonScript";
        }
        /// <summary>
        /// The value of each constant, not its name, is what gets compared. ExportEtherCatEsi is
        /// "ExportEsi" and ExportEasyUiDesigner is "ExportEUI", so searching for the constant names
        /// will not find those strings.
        /// </summary>
        public static class Functions
        {
            public const string ExportLdaLfl = "ExportLdaLfl";
            public const string ExportLda = "ExportLda";
            public const string ExportLfl = "ExportLfl";
            public const string ExportParameter = "ExportParameter";
            public const string ExportLpk = "ExportLpk";
            public const string ExportEtherCatEsi = "ExportEsi";
            public const string ExportEasyUiDesigner = "ExportEUI";
            public const string ExportCanEds = "ExportEds";
        }
    }
    /// <summary>
    /// Implemented by modules that are added through
    /// ILanrovelLesAdapter.RegisterEasyExportImportFunction. functionName is expected to be one of
    /// the EasyExportImportConstants.Functions values.
    /// </summary>
    public interface IEasyExportImport
    {
        /// <summary>
        /// Both methods receive the same function name and set of object GUIDs. ExecuteFunction
        /// also takes string arguments and reports success as a bool.
        /// </summary>
        bool IsFunctionEnabled(string functionName, System.Guid[] objectsGuid);
        bool ExecuteFunction(string functionName, System.Guid[] objectsGuid, string[] arguments);
    }
    /// <summary>
    /// Returned by ILanrovelLesAdapter.LanrovelProjectWizard. The two methods bracket the execution
    /// of a project wizard script, and both receive a flag for whether the user interface is
    /// silent.
    /// </summary>
    public interface IEssentiellProjectWizard
    {
        void OnBeforeProjectWizardScriptExecution(bool userInterfaceIsSilent);
        void OnAfterProjectWizardScriptExecution(bool userInterfaceIsSilent);
    }
    /// <summary>
    /// Returned by ILesDevice.GetLesDeviceModule. It ties a module's GUID to its parent's GUID and
    /// its slot identifier.
    /// </summary>
    public interface IInsertedDeviceModule
    {
        System.Guid GuidParent
        {
            get;
        }
        System.Guid GuidDeviceModule
        {
            get;
        }
        string SlotId
        {
            get;
        }
    }
    /// <summary>
    /// Reached through ILanrovelLesAdapter.LdaGenerator. CreateAndAddSafetyFiles reports its
    /// outcome as an LdaSafetyFileCreationStatus and takes the device application file only as an
    /// object.
    /// </summary>
    public interface ILdaGenerator
    {
        System.Collections.Generic.IReadOnlyList<Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue> CollectParameterValues(ILesControllerDevice lesControllerDevice, Lanrovel.Model.Device.IDevice device);
        System.IO.FileInfo CreateProjectExportList(Lanrovel.Engineering.DeviceApplication.Contracts.Services.ILoaderConfigurationBuilder configBuilder, string tempFolderPath, LdaProjectExportListOptions options);
        LdaSafetyFileCreationStatus CreateAndAddSafetyFiles(int projectHandle, PELTELOR.ElreVia.DeviceObject.IDeviceObject devicePlc, Lanrovel.Engineering.DeviceApplication.Contracts.Services.IDeviceApplicationBuilder deviceApplicationBuilder, object deviceApplicationFile);
        string PreparePtaFolder(System.IO.DirectoryInfo tempDirectory);
    }
    /// <summary>
    /// The central service. It looks up LES devices by GUID, exposes the helper services as
    /// get-only properties, declares the events whose argument classes appear above, and runs the
    /// easy export flow.
    /// </summary>
    public interface ILanrovelLesAdapter
    {
        /// <summary>
        /// Read-write flag. Unlike most members here it can be changed by any holder of the
        /// interface.
        /// </summary>
        bool IgnoreParameterValueChanges
        {
            get;
            set;
        }
        ILesDevice GetLesDevice(System.Guid deviceGuid);
        System.Collections.Generic.List<ILesControllerDevice> GetAllLesControllerDevices();
        System.Collections.Generic.List<ILesDevice> GetAllLesDevices();
        ILesOnlineDevice CreateLesOnlineDevice(PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor);
        bool HasLesAdapter(PELTELOR.ElreVia.DeviceObject.IConnector connector);
        PELTELOR.ElreVia.DeviceObject.IConnector GetConnectorWithLesParameterList(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsLesDevice ReadDevDescCustomItemsLesDevice(PELTELOR.ElreVia.DeviceObject.IConnector connector);
        System.Collections.Generic.List<Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsSlaveInfos> ReadAllDevDescCustomItems(System.Guid guidApplication);
        void SetLesDeviceDirty(System.Guid guidDeviceObject);
        /// <summary>
        /// Read-only. No member of this interface sets the parameter timestamp directly; only
        /// SetFirmwareConfigFileHasChanged is shown, and it pairs with the firmware timestamp
        /// below.
        /// </summary>
        long ParameterConfigurationFileChangeTimeStamp
        {
            get;
        }
        /// <summary>
        /// The three parameters match the LesDeviceChangedEventArgs constructor in order, so they
        /// map one-to-one onto the arguments delivered to OnLesDeviceChanged.
        /// </summary>
        void FireEventLesDeviceChanged(System.Guid objectGuidDevice, System.Guid objectGuidDeviceModule, Lanrovel.Model.Device.IDevice device);
        ILesCommunication LesCommunication
        {
            get;
        }
        ILpkGenerator LpkGenerator
        {
            get;
        }
        ILdaGenerator LdaGenerator
        {
            get;
        }
        IScriptInterface ScriptInterface
        {
            get;
        }
        ILanrovelTaIdentification TaIdentification
        {
            get;
        }
        PELTELOR.ElreVia.Core.Messages.IMessageCategory LesMessageCategory
        {
            get;
        }
        /// <summary>
        /// Builds a message for a given severity and object GUID. LesMessageCategory is the
        /// category exposed alongside it.
        /// </summary>
        PELTELOR.ElreVia.Core.Messages.IMessage CreateLesMessage(string stMessage, PELTELOR.ElreVia.Core.Messages.Severity severity, System.Guid objectGuid);
        IEssentiellProjectWizard LanrovelProjectWizard
        {
            get;
        }
        event System.EventHandler<LesDeviceChangedEventArgs> OnLesDeviceChanged;
        event System.EventHandler<LesDeviceTabPagesAddedEventArgs> OnLesDeviceTabPagesAdded;
        event System.EventHandler<BeforeCutCommandEnabledEventArgs> OnBeforeCutCommandEnabled;
        event System.EventHandler<BeforeCopyCommandEnabledEventArgs> OnBeforeCopyCommandEnabled;
        void SetFirmwareConfigFileHasChanged();
        long FirmwareConfigurationFileChangeTimeStamp
        {
            get;
        }
        /// <summary>
        /// All three methods take the same device, set number and display text. The Change...Online
        /// variant pairs by name with ILesDevice.ActiveSelectableParameterSetOnline, which is
        /// read-only on the device itself.
        /// </summary>
        void ChangeActiveSelectableParameterSet(ILesDevice lesDevice, int paramSetNumber, string displayText);
        void ChangeActiveSelectableParameterSetOnline(ILesDevice lesDevice, int paramSetNumber, string displayText);
        void ModifyActiveSelectableParameterSet(ILesDevice lesDevice, int paramSetNumber, string displayText);
        void RegisterEasyExportImportFunction(IEasyExportImport easyExportImportOwner);
        /// <summary>
        /// treeNodes and deviceGuid both default to null, because default of an array or string
        /// type is null. possibleExports is a two-dimensional string array.
        /// </summary>
        void InitEasyExportHelper(string[,] possibleExports, PELTELOR.ElreVia.Core.Objects.ISVNode[] treeNodes = default(PELTELOR.ElreVia.Core.Objects.ISVNode[]), string deviceGuid = default(string));
        void StartEasyExport(string[] arguments, PELTELOR.ElreVia.Core.Objects.ISVNode[] nodes);
        /// <summary>
        /// Both checks take object GUIDs and return a bool. IsLdaExportPossible narrows the general
        /// check to the LDA export.
        /// </summary>
        bool IsEasyExportPossible(System.Guid[] objectsGuid);
        bool IsLdaExportPossible(System.Guid[] objectsGuid);
    }
    /// <summary>
    /// Reached through ILanrovelLesAdapter.TaIdentification. TA numbers and product codes are uint,
    /// but GetTaVersion returns a byte, and SetAllTaSettings takes the TA version as a byte too.
    /// </summary>
    public interface ILanrovelTaIdentification
    {
        uint TaPtaSelectionNumber
        {
            get;
        }
        uint TaFirstPtaNumber
        {
            get;
        }
        uint TaPtaNumber
        {
            get;
        }
        uint GetProductCode(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);
        uint GetProductCodeRevision(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);
        uint GetProductCodeRevisionFromFirmwareVersion(System.Version firmwareVersion, uint taVersion);
        byte GetTaVersion(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);
        /// <summary>
        /// Derives a TA number from a product code. CalculateNewProductCode goes the other way,
        /// combining an old product code with a new TA number for a device.
        /// </summary>
        uint GetTaNumber(uint productCode);
        string GetTaName(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);
        string GetTaDescription(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);
        string GetTaManufacturer(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);
        uint CalculateNewProductCode(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc, uint oldProductCode, uint newTaNumer);
        /// <summary>
        /// Writes name, number, version and manufacturer in one call for the controller with the
        /// given GUID, and reports the result as a bool.
        /// </summary>
        bool SetAllTaSettings(System.Guid guidController, string taName, uint taNumber, byte taVersion, string manufacturer);
        void CheckAndUpdateProductCode(System.Guid guidController);
    }
    /// <summary>
    /// AddConnection and RemoveConnection both take the same client object, so a client that adds a
    /// connection is expected to pass itself again when removing it. Item definitions can be built
    /// from code/sub-code or from index/sub-index, and either kind is read through ReadItem.
    /// </summary>
    public interface ILesCommunication
    {
        Lanrovel.Engineering.Communication.Contracts.Model.IConnection AddConnection(object client, PELTELOR.ElreVia.DeviceObject.IConnector connector, Lanrovel.Model.Device.IDevice device);
        void RemoveConnection(Lanrovel.Engineering.Communication.Contracts.Model.IConnection connection, object client);
        Lanrovel.Engineering.IResult<Lanrovel.Engineering.Communication.Contracts.Model.IItemDefinition, object> ReadItem(Lanrovel.Engineering.Communication.Contracts.Model.IConnection connection, Lanrovel.Engineering.Communication.Contracts.Model.IItemDefinition itemDefinition);
        Lanrovel.Engineering.Communication.Contracts.Model.IItemDefinition CreateItemDefinitionFromCode(Lanrovel.Engineering.Communication.Contracts.Model.IConnection connection, int code, int subCode, Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType dataType);
        Lanrovel.Engineering.Communication.Contracts.Model.IItemDefinition CreateItemDefinitionFromIndex(Lanrovel.Engineering.Communication.Contracts.Model.IConnection connection, int index, int subIndex, Lanrovel.Engineering.Communication.Contracts.Model.ItemDataType dataType);
    }
    /// <summary>
    /// Extends ILesDevice with a set of soft PLC parameter devices. They are looked up by
    /// device-object GUID or by int index, and added, deleted and tested by GUID.
    /// </summary>
    public interface ILesControllerDevice : ILesDevice
    {
        System.Collections.Generic.List<ISoftPlcParameterDevice> SoftPlcParameterDevices
        {
            get;
        }
        string HashOfLastLoadedLdp
        {
            get;
            set;
        }
        bool IsDirtySoftPlcParamDescriptionForDisplayTabPages
        {
            get;
        }
        bool IsDirtySoftPlcParamDescription
        {
            get;
        }
        void SetDirtySoftPlcParamDescription(System.Guid guidMotionDevice);
        long TimeStampSoftPlcParamDescription
        {
            get;
        }
        /// <summary>
        /// The two NextIndex counters are read-write, so whoever assigns a new axis reference or
        /// axis group index is also responsible for moving the counter forward.
        /// </summary>
        int NextIndexSoftPlcParameterAxisRef
        {
            get;
            set;
        }
        int NextIndexSoftPlcParameterAxisGroup
        {
            get;
            set;
        }
        void ReloadDeviceFromLes();
        void EnsureSoftPlcDevicesConsistent();
        void AddSoftPlcParameterDevice(ISoftPlcParameterDevice softPlcParamDev);
        void DeleteSoftPlcParameterDevice(System.Guid deviceObjectGuid);
        bool HasSoftPlcParameterDevice(System.Guid deviceObjectGuid);
        ISoftPlcParameterDevice GetSoftPlcParameterDevice(System.Guid deviceObjectGuid);
        /// <summary>
        /// A second lookup with the same signature as GetSoftPlcParameterDevice that differs from
        /// it by name only. Both return an ISoftPlcParameterDevice for a device-object GUID.
        /// </summary>
        ISoftPlcParameterDevice GetSoftPlcParameterDeviceWithoutRestore(System.Guid deviceObjectGuid);
        ISoftPlcParameterDevice GetSoftPlcParameterDeviceFromIndex(int index);
        bool SupportsSavingParValuesInCustomItems
        {
            get;
        }
        string LdpPackageFilePath
        {
            get;
        }
    }
    /// <summary>
    /// Base contract for every LES device, keyed by DeviceObjectGuid. ILesControllerDevice and
    /// ILesFieldDevice extend it.
    /// </summary>
    public interface ILesDevice
    {
        System.Guid DeviceObjectGuid
        {
            get;
        }
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsLesDevice DevDescCustomItems
        {
            get;
        }
        IInsertedDeviceModule GetLesDeviceModule(System.Guid guidDeviceModule);
        Lanrovel.Model.Device.IDevice GetDeviceFromLes();
        void SetDirtyLesParameter();
        bool StoreInElreviaParameters
        {
            get;
        }
        /// <summary>
        /// Packs index, subIndex and parameterSetNumber into one long ID. The two
        /// Get...FromElreviaParId methods return index and subIndex from that ID. The parameter set
        /// number has no matching getter.
        /// </summary>
        long GetElreviaParId(int index, int subIndex, int parameterSetNumber);
        /// <summary>
        /// Each getter takes the packed long built by GetElreviaParId and returns an int.
        /// </summary>
        int GetIndexOrCodeFromElreviaParId(long parId);
        int GetSubIndexOrSubCodeFromElreviaParId(long parId);
        void SetNewParameterValue(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter lanrovelParameter, object value, int numberParameterSet);
        /// <summary>
        /// Writes into an existing parameter and returns a bool. AddAndWriteElreviaParameter
        /// instead creates the parameter in the given section under a packed parId and returns it.
        /// </summary>
        bool WriteElreviaParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, PELTELOR.ElreVia.DeviceObject.IParameterSet5 parameterSet, PELTELOR.ElreVia.DeviceObject.IParameter elreviaParameter, Lanrovel.Engineering.Parameter.Contracts.Model.IParameter lesPar, object value, int parameterSetNumber);
        PELTELOR.ElreVia.DeviceObject.IParameter AddAndWriteElreviaParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, PELTELOR.ElreVia.DeviceObject.IParameterSet5 parameterSet, PELTELOR.ElreVia.DeviceObject.IParameterSection2 parameterSection, Lanrovel.Engineering.Parameter.Contracts.Model.IParameter lanrovelParameter, int otherIndexAsPartFromDisplayName, long parId, object value);
        bool StoreParameterValueIntoCustomItem(System.Xml.XmlTextWriter xmlWriter, System.Guid deviceObjectGuid, int baseIndex, Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue parValue);
        /// <summary>
        /// Two overloads. The second also takes the device object and a parameter-set number. Both
        /// report through the out parameter parResult as well as through the bool result.
        /// </summary>
        bool IsParameterForParameterSetFile(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, bool checkVerifiedFlag, out Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult parResult);
        bool IsParameterForParameterSetFile(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, bool checkVerifiedFlag, int numberParameterSet, out Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult parResult);
        Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult GetParameterValueFromElreviaParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, int numberParameterSet);
        bool IsParameterForCopy(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter);
        bool IsSafetyParameter(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter);
        bool IsRelatedSafteyParameter(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter);
        /// <summary>
        /// Both conversions return object and signal failure through the out bool error. Callers
        /// must check the flag, because the return value alone does not say whether the conversion
        /// worked.
        /// </summary>
        object GetConvertedValueFromString(string strValue, System.TypeCode typeCode, out bool error);
        object GetConvertedValueFromElreviaParameter(string strValue, string iecDataType, System.Type lesParameterValueType, out bool error);
        long TimeStampLesParameter
        {
            get;
        }
        int ActiveSelectableParameterSet
        {
            get;
        }
        int ActiveSelectableParameterSetOnline
        {
            get;
        }
        /// <summary>
        /// This is the only settable parameter-set value here. The active selections are read-only
        /// and change through the ILanrovelLesAdapter methods.
        /// </summary>
        int CountSelectableParameterSets
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Adds firmware handling to ILesDevice. GetFirmwareVersion returns a string, while
    /// IsFirmwareMatching takes a System.Version, so comparing the two needs a parse. The
    /// no-argument TransferFirmwareInformationsToElreViaParameter has a second overload that takes
    /// the version and file name explicitly.
    /// </summary>
    public interface ILesFieldDevice : ILesDevice
    {
        string GetFirmwareFileName();
        void SetFirmwareVersion(string firmwareVersion);
        void SetFirmwareFileName(string fileName);
        void SetDirtyFirmware();
        void TransferFirmwareInformationsToElreViaParameter();
        void TransferFirmwareInformationsToElreViaParameter(string firmwareVersion, string firmwareFilename);
        string GetFirmwareVersion();
        bool IsFirmwareMatching(System.Version firmwareVersion);
        bool IsDirtyFirmware
        {
            get;
        }
        PELTELOR.ElreVia.DeviceObject.IConnector GetConnectorWithFirmwareParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj);
        bool CheckIfFirmwareVersionMustStoredInElreviaParameter();
    }
    /// <summary>
    /// Created by ILanrovelLesAdapter.CreateLesOnlineDevice for a connector editor. Init and Exit
    /// form a start/stop pair.
    /// </summary>
    public interface ILesOnlineDevice
    {
        void Init();
        void Exit();
    }
    /// <summary>
    /// Reached through ILanrovelLesAdapter.LpkGenerator. GetStringArgumentsForCrateConfigFile
    /// returns a string[], the same type as the arguments parameter of CreatePackageConfigFile, and
    /// both take an ILesControllerDevice.
    /// </summary>
    public interface ILpkGenerator
    {
        string LpkFileNameExtensionIntern
        {
            get;
        }
        string GetFileNameIntern(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObjPlc);
        /// <summary>
        /// The last parameter starts with a capital letter, unlike the other parameters.
        /// Named-argument calls must spell it IsCia402Application.
        /// </summary>
        bool CreateFiles(System.Guid guidPlcDevice, Lanrovel.PlcDesigner.Utilities.Contracts.CallContextDef.CallContexts callContext, string fullLpkFileName, string fullLdpFileName, bool IsCia402Application);
        /// <summary>
        /// The TA number is an int here, while ILanrovelTaIdentification.GetTaNumber returns a
        /// uint. Passing one to the other needs an explicit cast, and a value above int.MaxValue
        /// becomes negative in an unchecked context.
        /// </summary>
        string[] GetStringArgumentsForCrateConfigFile(ILesControllerDevice lesControllerDevice, PELTELOR.ElreVia.DeviceObject.IDeviceObject devicePlc, int taNumber);
        /// <summary>
        /// taVersion is a byte, which matches ILanrovelTaIdentification.GetTaVersion.
        /// </summary>
        System.IO.FileInfo CreatePackageConfigFile(ILesControllerDevice lesController, string[] arguments, System.Collections.Generic.IEnumerable<string> ldpFiles, LpkGeneratorLspFile[] lspFiles, System.Collections.Generic.IEnumerable<string> lpkFiles, int taId, byte taVersion, string tempFolderPath);
        /// <summary>
        /// Its argument type, BeforeLpkGenerationEventArgs, exposes the temp folder, base project
        /// file name, PLC device and CIA402 flag to handlers.
        /// </summary>
        event System.EventHandler<BeforeLpkGenerationEventArgs> BeforeLpkGeneration;
    }
    /// <summary>
    /// Reached through ILanrovelLesAdapter.ScriptInterface. It imports every file of one kind for
    /// the device with the given GUID.
    /// </summary>
    public interface IScriptInterface
    {
        void ImportAllGdcFiles(System.Guid deviceObjectGuid);
    }
    /// <summary>
    /// One soft PLC parameter device under an ILesControllerDevice. Its values can be loaded from
    /// device parameters or from a custom item, and saved to or deleted from a custom item. Note
    /// that StoreToConfigAuxillaryFile takes an XmlWriter, while ReadFromAuxillaryFile needs the
    /// more specific XmlTextReader.
    /// </summary>
    public interface ISoftPlcParameterDevice
    {
        System.Guid DeviceObjectGuid
        {
            get;
        }
        int BaseIndex
        {
            get;
        }
        int MaxCountParameters
        {
            get;
        }
        string GetDeviceName();
        void SynchronizeLesParameterWithElreviaParameters();
        System.Collections.Generic.List<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> GetAllSoftPlcParameterValues();
        void LoadLesParameterFromElreviaParameterIntoLesDevice();
        void LoadLesParameterFromCustomItemIntoLesDevice();
        void SaveLesParameterIntoCustomItem();
        void DeleteLesParameterCustomItem();
        void StoreToConfigAuxillaryFile(System.Xml.XmlWriter writer);
        void ReadFromAuxillaryFile(System.Xml.XmlTextReader reader);
        void SetDirtyLesParameter();
        bool IsDirtyCustomItemTransfer
        {
            get;
        }
        void SetParameterValuesLoaded();
        void Dump(System.IO.StreamWriter writer);
    }

    /// <summary>
    /// 0 is both NotAvailable and NoSafetyParameters, so it is the default. Created,
    /// SafetyDataIncluded and SafetyFilesAdded are all 1, and InvalidSafetyProject and
    /// FailureOnSafetyFileCreation are both 3. Comparisons and switch labels must use only one name
    /// per value.
    /// </summary>
    public enum LdaSafetyFileCreationStatus : int
    {
        NotAvailable = 0,
        Created = 1,
        Cancelled = 2,
        // The names the i5xx device family plug-in (617) reads: safety data went into the archive, or the
        // safety project is not valid and the export stops.
        SafetyDataIncluded = Created,
        InvalidSafetyProject = 3,
        // The LES adapter's (623) names: no safety parameters, safety files added, the user cancelled,
        // creation failed (the export stops).
        NoSafetyParameters = NotAvailable,
        SafetyFilesAdded = Created,
        Canceled = Cancelled,
        FailureOnSafetyFileCreation = InvalidSafetyProject,
    }
}
namespace Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems
{
    /// <summary>
    /// Create and PrefixLpkFileName are read-only, while ProductLine and MainDeviceNodeName can be
    /// overwritten. DisplayNodes lists name entries, one per language.
    /// </summary>
    public interface IDevDescCustomItemLpkFileAttr
    {
        bool Create
        {
            get;
        }
        string PrefixLpkFileName
        {
            get;
        }
        string ProductLine
        {
            get;
            set;
        }
        string MainDeviceNodeName
        {
            get;
            set;
        }
        System.Collections.Generic.List<Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsLpkFileDisplayNodesAttr> DisplayNodes
        {
            get;
        }
    }
    /// <summary>
    /// Exposes the LXD encoded type and version together with the value patterns for individual
    /// objects. The version here is a System.Version, unlike the string LxdVersion in
    /// LdaProjectExportListOptions.
    /// </summary>
    public interface IDevDescCustomItemLxdFile
    {
        string LxdFileEncodedType
        {
            get;
        }
        System.Version LxdFileVersion
        {
            get;
        }
        bool LxdFileDisableOfflineEdit
        {
            get;
        }
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemLxdFileObjectValuePattern[] LxdFileObjectValuePattern
        {
            get;
        }
    }
    /// <summary>
    /// Every property is settable, so a pattern can be retargeted to another index or sub-index
    /// after it has been read.
    /// </summary>
    public interface IDevDescCustomItemLxdFileObjectValuePattern
    {
        int Index
        {
            get;
            set;
        }
        int SubIndex
        {
            get;
            set;
        }
        string Pattern
        {
            get;
            set;
        }
    }
    /// <summary>
    /// All three values are read-only. Index and sub-index address one object entry, and Bit is an
    /// int alongside them.
    /// </summary>
    public interface IDevDescCustomItemsCinhMotionAxis
    {
        int Index
        {
            get;
        }
        int SubIndex
        {
            get;
        }
        int Bit
        {
            get;
        }
    }
    public interface IDevDescCustomItemsCompilerError
    {
        bool CreateFreeWheelingTaskError
        {
            get;
        }
    }
    /// <summary>
    /// Mostly read-only settings from a device description. It groups nested descriptors (LXD file,
    /// LPK file, product code TA, compiler errors, motion axis) with flags and strings.
    /// ParameterSetFileType uses the ParameterSetType enum, which has no zero value.
    /// </summary>
    public interface IDevDescCustomItemsLesDevice
    {
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemLxdFile LxdFile
        {
            get;
        }
        string ParSetModeSelection
        {
            get;
        }
        bool IsDeviceModule
        {
            get;
        }
        bool IsActiveDeviceModule
        {
            get;
        }
        bool CreateParameterSet
        {
            get;
        }
        bool CreateParameterSetWithDefaultValues
        {
            get;
        }
        bool ExportImportParameterSet
        {
            get;
        }
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.DevDescCustomItemsLesDeviceTypes.ParameterSetType ParameterSetFileType
        {
            get;
        }
        int CountAxis
        {
            get;
        }
        bool HasFirmwareDownload
        {
            get;
        }
        string FirmwareVersion
        {
            get;
        }
        string FirmwareFile
        {
            get;
        }
        string FirmwareModeSelection
        {
            get;
        }
        string FirmwarePackageIdentificationPrefix
        {
            get;
        }
        bool HasManualControl
        {
            get;
        }
        bool HasOpticalTracking
        {
            get;
        }
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsCinhMotionAxis CinhFastMotionAxis
        {
            get;
        }
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsCompilerError CompilerErrorTypes
        {
            get;
        }
        bool ShowIPCDiagnosisTabPage
        {
            get;
        }
        bool BackPlaneBusIndexBased
        {
            get;
        }
        bool WithMergedLdp
        {
            get;
        }
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemLpkFileAttr LpkFile
        {
            get;
        }
        bool LdaFileForIsmPlc
        {
            get;
        }
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsProductCodeTa ProductCodeTAEditor
        {
            get;
        }
        /// <summary>
        /// Takes an index and sub-index pair, the same addressing used by the LXD patterns and the
        /// compare-dialog entries.
        /// </summary>
        bool IsParameterDisabled(int index, int subIndex);
        System.Collections.Generic.List<Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsParameterListForCompareDialogEntry> ParameterListForCompareDialog
        {
            get;
        }
    }
    public interface IDevDescCustomItemsLpkFileDisplayNodesAttr
    {
        string Language
        {
            get;
        }
        string Name
        {
            get;
        }
    }
    /// <summary>
    /// Index and SubIndex are fixed, while Ignore and CompareWindowInIncrementsOfDeviceValue are
    /// settable, so a consumer may adjust how each entry is compared without changing which
    /// parameter it refers to.
    /// </summary>
    public interface IDevDescCustomItemsParameterListForCompareDialogEntry
    {
        int Index
        {
            get;
        }
        int SubIndex
        {
            get;
        }
        bool Ignore
        {
            get;
            set;
        }
        int CompareWindowInIncrementsOfDeviceValue
        {
            get;
            set;
        }
    }
    public interface IDevDescCustomItemsProductCodeTa
    {
        bool HasTaNumber
        {
            get;
        }
        bool ShowEditor
        {
            get;
        }
        /// <summary>
        /// Parameter IDs are long, which matches the packed IDs from ILesDevice.GetElreviaParId.
        /// </summary>
        long ParameterIdProductCode
        {
            get;
        }
        long ParameterIdName
        {
            get;
        }
        long ParameterIdVersion
        {
            get;
        }
        long ParameterIdDescription
        {
            get;
        }
        long ParameterIdManufacturer
        {
            get;
        }
        /// <summary>
        /// A uint, the same type ILanrovelTaIdentification.GetProductCode returns.
        /// </summary>
        uint DefaultProductCode
        {
            get;
        }
    }
    /// <summary>
    /// Items of the list returned by ILanrovelLesAdapter.ReadAllDevDescCustomItems for an
    /// application GUID. Each one pairs a master and a slave connector with the custom items and
    /// LES device that belong to them.
    /// </summary>
    public interface IDevDescCustomItemsSlaveInfos
    {
        Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems.IDevDescCustomItemsLesDevice DescCustomItems
        {
            get;
        }
        PELTELOR.ElreVia.DeviceObject.IConnector ConMaster
        {
            get;
        }
        PELTELOR.ElreVia.DeviceObject.IConnector ConSlave
        {
            get;
        }
        Lanrovel.PlcDesigner.LESAdapter.Contracts.ILesDevice LesDevice
        {
            get;
        }
    }
    /// <summary>
    /// Extends the ELREVIA device identification with the default instance name that is used for
    /// soft motion devices.
    /// </summary>
    public interface IDevDescCustomItemsSoftMotionDeviceIdentification : PELTELOR.ElreVia.Core.Device.IDeviceIdentification
    {
        string DefaultInstanceName
        {
            get;
        }
    }
}
namespace Lanrovel.PlcDesigner.LESAdapter.Contracts.SortedLesTabPages
{
    /// <summary>
    /// Its property has the same name as the nested enum type it returns, so the full type path is
    /// spelled out to avoid confusing the two.
    /// </summary>
    public interface ISortedLesTabPages
    {
        Lanrovel.PlcDesigner.LESAdapter.Contracts.SortedLesTabPages.SortedLesTabPages.SortedLesTabPagesSetPosition SortedLesTabPagesSetPosition
        {
            get;
        }
    }
}
