/*
 * Declares the contracts for device application files: a service that reads and writes parameter
 * values and descriptions of an application or its preview, a manager that opens previews, creates
 * devices and exports packages, a service for parameter set and IO-Link files, a slot enum, a
 * loader configuration builder and an upload strategy flag. OpenPreview is the only method here
 * that yields an IDeviceApplicationPreview, which most other manager and data calls take as input.
 * The builder works on one configuration object: Create or Open returns it, the other builder
 * methods change it, and Write puts it to a stream.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Services
{
    [Lanrovel.Engineering.ServiceAttribute()]
    public interface IDeviceApplicationData : Engineering.IComponent
    {
        /// <summary>
        /// Both of these take the preview together with a target device; one returns a structured
        /// description and the other a plain string.
        /// </summary>
        Lanrovel.Model.Device.IApplicationDescription GetApplicationDescription(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview, Lanrovel.Model.Device.IDevice device);
        string GetApplicationInformation(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview, Lanrovel.Model.Device.IDevice device);
        System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> GetParameterValues(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication, Lanrovel.Model.Device.IDevice device);
        /// <summary>
        /// Differs from GetParameterValues in taking the parameters to look up instead of a device.
        /// </summary>
        System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> GetFilteredParameterValues(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication, System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameter> parameters);
        void SetParameterValues(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication, System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues);
        /// <summary>
        /// The parameter is named deviceApplicationFile, but its type is the same
        /// IDeviceApplication that the neighbouring methods call deviceApplication.
        /// </summary>
        void SetSafetyParameterValues(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplicationFile, Lanrovel.Engineering.SafetyEditor.Contracts.Model.ISafetyData safetyData);
        System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> GetParameterValuesAsDownloadPreview(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication, Lanrovel.Model.Device.IDevice device);
        /// <summary>
        /// The two ClassifyParameterValues overloads share a name: this one reports through out
        /// flags whether communication or motor values are present, while the next returns a
        /// sequence and takes matching exclude flags.
        /// </summary>
        void ClassifyParameterValues(Lanrovel.Model.Device.IDevice device, System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues, out bool valuesForCommunicationParametersContained, out bool valuesForMotorParametersContained);
        System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> ClassifyParameterValues(Lanrovel.Model.Device.IDevice device, System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues, bool excludeCommunicationParameters, bool excludeMotorParameters);
    }

    [Lanrovel.Engineering.ServiceAttribute()]
    public interface IDeviceApplicationManager
    {
        bool HasDeviceApplication(Lanrovel.Model.Device.IDevice device);
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication GetDeviceApplication(Lanrovel.Model.Device.IDevice device);
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview OpenPreview(System.IO.FileInfo deviceApplicationFile);
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication StoreDeviceApplication(Lanrovel.Model.Device.IDevice device);
        void SetIsModified(Lanrovel.Model.Device.IDevice device);
        bool HasDevicePassword(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview);
        bool VerifyDevicePassword(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview, string password);
        /// <summary>
        /// Wraps its answer in IResult&lt;bool&gt; rather than the plain bool used by the
        /// neighbouring checks.
        /// </summary>
        Lanrovel.Engineering.IResult<bool> CanCreateDevice(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview);
        Lanrovel.Model.Device.IDevice CreateDevice(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview);
        /// <summary>
        /// The one-argument overload gives callers no say over project insertion, so any caller
        /// that needs to choose must use this form.
        /// </summary>
        Lanrovel.Model.Device.IDevice CreateDevice(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview, bool insertIntoProject);
        void ExportToLpk(Lanrovel.Model.Device.IDevice device, System.IO.FileInfo packageFile, PackageInformation packageInformation, Lanrovel.Engineering.DeviceApplication.Contracts.Model.ModificationToolData modificationToolData);
        System.Version GetArchiveFormatVersion(Lanrovel.Model.Device.IDevice device);
        System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> GetSafetyParameterValues(Lanrovel.Model.Device.IDevice device);
        bool CheckCompatibility(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview, Lanrovel.Model.Device.IDevice device);
        /// <summary>
        /// The device application object is passed together with the device, and ldaFile is the
        /// target FileInfo.
        /// </summary>
        void SaveDeviceApplicationFile(Lanrovel.Model.Device.IDevice device, Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplicationFile, System.IO.FileInfo ldaFile, Lanrovel.Engineering.DeviceApplication.Contracts.Model.ModificationToolData toolData);
        System.IO.Stream OpenRead(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview, string fileName, Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType fileType);
        bool CanUpdateDeviceApplicationFile(Lanrovel.Model.Device.IDevice device);
        bool ExtendedUploadOfDeviceApplicationIsSupported(Lanrovel.Model.Device.IDevice device);
    }
    
    [Lanrovel.Engineering.ServiceAttribute()]
    public interface IISeriesMotecDeviceApplicationDataService
    {
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile.IParameterSetFile ReadParameterSetFile(System.IO.Stream stream);
        /// <summary>
        /// The optional defaults of null are compiled into each call site, so changing them only
        /// takes effect once callers are rebuilt. The method returns an IParameterSetFile just as
        /// the reader does.
        /// </summary>
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile.IParameterSetFile WriteParameterSetFile(Lanrovel.Model.Device.IDevice device, System.IO.Stream stream, System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues, uint? safetyParameterSetCrc = null, Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile.IParameterSetFile safetyParameterSetFile = null);
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile.IIoLinkDataFile ReadIoLinkDataFile(System.IO.Stream stream);
        object GetValueObject(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, byte[] valueBytes);
        bool IoLinkDataFileIsConsistentWithUserDataFile(Lanrovel.Model.Device.IDevice device, Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile.IIoLinkDataFile ioLinkDataFile, Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile.IParameterSetFile userDataFile);
        /// <summary>
        /// Both out dictionaries are SortedDictionary instances keyed by int, so enumerating them
        /// yields entries in ascending key order.
        /// </summary>
        bool IoLinkDataFileIsMissingOrDirty(Lanrovel.Model.Device.IDevice device, Lanrovel.Engineering.ApplicationData.Contracts.Model.IApplicationDataFile applicationDataFile, out System.Collections.Generic.SortedDictionary<int, Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkParameterFileData> ioLinkParameterFileDataSet, out System.Collections.Generic.SortedDictionary<int, Iodd.Abstractions.IoLinkDeviceDescription> ioLinkDeviceDescriptionSet);
        /// <summary>
        /// The result is an unsigned 32-bit value, the same element type that WriteIoLinkInfoFile
        /// takes for its per-key CRCs.
        /// </summary>
        uint CalculateCrc(byte[] byteArray);
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IIoLinkInfoFile ReadIoLinkInfoFile(System.IO.Stream stream);
        /// <summary>
        /// Because the input is keyed by int, each key carries at most one CRC.
        /// </summary>
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IIoLinkInfoFile WriteIoLinkInfoFile(System.IO.Stream stream, System.Collections.Generic.IDictionary<int, uint> parameterizationCrc);
        Lanrovel.Engineering.IoLink.Contracts.Model.IoLinkDataElement CheckAssociatedIoLinkDataElement(Lanrovel.Model.Device.IDevice device, Lanrovel.Engineering.IoLink.Contracts.Model.TerminalFunction terminalFunction);
        /// <summary>
        /// Being keyed by IoddIdentifier, the result holds at most one FileInfo per identifier.
        /// </summary>
        System.Collections.Generic.IDictionary<Iodd.Abstractions.IoddIdentifier, System.IO.FileInfo> ExtractIoddZipArchives(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplicationPreview deviceApplicationPreview);
    }

    /// <summary>
    /// The underlying values are implicit: None 0, MemoryModuleSlot 1, SafetyModuleSlot 2,
    /// CommunicationModule1Slot 3, CommunicationModule2Slot 4, Reserved 5. Every later member is an
    /// alias of one of these.
    /// </summary>
    public enum ModuleSlot
    {
        /// <summary>
        /// As value 0, None is also default(ModuleSlot), so an unassigned field reads as None.
        /// </summary>
        None,
        MemoryModuleSlot,
        SafetyModuleSlot,
        CommunicationModule1Slot,
        CommunicationModule2Slot,
        /// <summary>
        /// Inserting a member above this line shifts Reserved and every alias bound to it. A member
        /// added after the aliases without an explicit value would take the next value, which is 6.
        /// </summary>
        Reserved,
        /// <summary>
        /// Aliases share numeric values, so ToString or Enum.GetName on such a value may return any
        /// of the names that share it; store slots by number, not by name. A switch also cannot
        /// carry case labels for two aliases of one value, because that is a duplicate-case compile
        /// error.
        /// </summary>
        Control = CommunicationModule1Slot,
        Two = CommunicationModule2Slot,
        Memory = MemoryModuleSlot,
        Safety = SafetyModuleSlot,
        // 005's 8400 upload: the memory module holds the application, the first communication slot the fieldbus module.
        Application = MemoryModuleSlot,
        /// <summary>
        /// Communication equals CommunicationModule1Slot, which is 3, the same value as Control and
        /// ApplicationInstallationExtension0.
        /// </summary>
        Communication = CommunicationModule1Slot,
        // 006's 9400 upload: its two extension module slots, its memory and safety modules; a module in none of
        // them (its key is empty) goes to the reserved slot.
        ApplicationInstallationExtension0 = CommunicationModule1Slot,
        ApplicationInstallationExtension1 = CommunicationModule2Slot,
        ExternalMemoryModule = MemoryModuleSlot,
        SafetyModule = SafetyModuleSlot,
        /// <summary>
        /// MotorConfiguration == ModuleSlot.Reserved is true, since both are 5.
        /// </summary>
        MotorConfiguration = Reserved
    }

    /// <summary>
    /// Every method after Create and Open takes the ILoaderConfiguration object that those two
    /// return.
    /// </summary>
    public interface ILoaderConfigurationBuilder
    {
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration Create(string deviceEncodedType, string deviceVersion);
        Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration Open(Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplicationFile);
        /// <summary>
        /// Because slot is a ModuleSlot, passing Control or Communication is the same value as
        /// passing CommunicationModule1Slot.
        /// </summary>
        void AddDeviceModule(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, ModuleSlot slot, string encodedType, string version);
        /// <summary>
        /// Motor and communication exclusion each have a setter and a matching query, while safety
        /// exclusion below has only a setter.
        /// </summary>
        void ExcludeMotorParameter(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, bool value);
        bool AreMotorParameterExcluded(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile);
        void ExcludeCommunicationParameter(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, bool value);
        bool AreCommunicationParameterExcluded(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile);
        void ExcludeSafetyParameter(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, bool value);
        void SetApplicationCredit(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, string applicationCredit);
        void AddSafetyFile(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, string fileName);
        /// <summary>
        /// This overload adds a transferName next to the file name; the two-argument form takes
        /// only the file name.
        /// </summary>
        void AddSafetyFile(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, string fileName, string transferName);
        void SetUseLoaderPassword(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, bool useLoaderPassword);
        void Write(Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration configurationFile, System.IO.Stream stream);
    }
}
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Strategies 
{
    /// <summary>
    /// Adds a single read-only flag to the device strategy contract.
    /// </summary>
    [Lanrovel.Engineering.StrategyAttribute()]
    public interface IExtendedLdaUpload : Lanrovel.Engineering.Device.Contracts.Strategies.IDeviceStrategy
    {
		bool LdaUploadSupported { get; }
    }
}
