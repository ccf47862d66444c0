/*
 * Implements the safety manager service. For each device it decides whether a parameterised safety
 * option applies and which passwords are needed. It keeps per-device safety values (parameter set,
 * CRC, passwords, drive mode, parameter-set version) in the SafetyData element the project manager
 * holds for that device, and a project-wide edit password in the project's SafetyProjectSettings.
 * Service dependencies are property-injected, and each getter calls SystemManager.InjectServices
 * again when it finds its field null. UploadSafetyData reads files and a CRC parameter from the
 * device into a new SafetyData that is not attached to the project. Safety editors are registered
 * per device, and after StartUp a device-removal handler closes and drops them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Safety
{
    /// <summary>
    /// Represents the implementation of the service <see cref="ISafetyManager"/>. 
    /// </summary>
    [Component]
    public class SafetyDataComponent : ISafetyManager, IComponent
    {
        #region Members

        /// <summary>
        /// Created once in the constructor, so it is available before any dependency has been
        /// injected; the get/set password methods pair EnterService with LeaveService on their
        /// normal path.
        /// </summary>
        private readonly ITracing tracing;
        /// <summary>
        /// Backing fields for the [Dependency] properties below; they are written by the property
        /// setters and read through the getters, which retry injection while a field is still null.
        /// </summary>
        private IProjectManager projectManager;
        private IDeviceModuleManager deviceModuleManager;
        private IDeviceManager deviceManager;
        private IDescriptionManager descriptionManager;
        private ISafetyDevices safetyDevices;
        private ILxdDescriptionManager lxdDescriptionManager;

        /// <summary>
        /// Holds one safety editor per device, so registering a second editor for the same device
        /// replaces the first; entries leave through UnregisterSafetyEditor or the DevicesRemoved
        /// handler wired in StartUp.
        /// </summary>
        private readonly Dictionary<IDevice, ISafetyEditor> registeredSafetyEditors =
            new Dictionary<IDevice, ISafetyEditor>();

        #endregion // Members

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyDataComponent" /> class.
        /// </summary>
        public SafetyDataComponent()
        {
            // Obtained from SystemManager for this instance rather than injected, unlike the
            // service properties.
            tracing = SystemManager.GetTracing(this);
        }

        #endregion // ctor

        #region Properties

        /// <summary>
        /// Gets or sets the project manager.
        /// </summary>
        [Dependency]
        public IProjectManager ProjectManager
        {
            // Lazy fallback: if nothing has set the field yet, SystemManager.InjectServices(this)
            // is called before the field is read; if injection still leaves it null, null is
            // returned and the caller's next member access fails.
            get
            {
                if (projectManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return projectManager;
            }

            set { projectManager = value; }
        }

        /// <summary>
        /// Gets or sets the device manager service. 
        /// </summary>
        [Dependency]
        public IDeviceManager DeviceManager
        {
            // Same lazy injection fallback as ProjectManager; used by StartUp to subscribe to
            // DevicesRemoved.
            get
            {
                if (deviceManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return deviceManager;
            }

            set { deviceManager = value; }
        }

        /// <summary>
        /// Gets or sets the description manager service. 
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            // Same lazy injection fallback; the description it returns supplies the encoded type
            // that the safety checks below inspect.
            get
            {
                if (descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return descriptionManager;
            }

            set { descriptionManager = value; }
        }

        /// <summary>
        /// Gets or sets the device module manager service.
        /// </summary>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager
        {
            // Same lazy injection fallback; supplies the modules and slots scanned by the option
            // and password checks.
            get
            {
                if (deviceModuleManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return deviceModuleManager;
            }

            set { deviceModuleManager = value; }
        }

        /// <summary>
        /// Gets or sets the safety devices. 
        /// </summary>
        [Dependency]
        public ISafetyDevices SafetyDevices
        {
            // Same lazy injection fallback; consulted only as the last check in
            // HasParameterisedSafetyOption.
            get
            {
                if (safetyDevices == null)
                {
                    SystemManager.InjectServices(this);
                }

                return safetyDevices;
            }

            set { safetyDevices = value; }
        }

        /// <summary>
        /// Gets or sets the LXD description manager.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            // Same lazy injection fallback; only used by HasParameterisedSafetyOptionISeriesMotec.
            get
            {
                if (lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return lxdDescriptionManager;
            }

            set { lxdDescriptionManager = value; }
        }

        #endregion // Properties

        #region Methods

        /// <inheritdoc />
        public bool HasParameterisedSafetyOption(IDevice device, HostApplication application)
        {
            // A null device has no option, and returning early also keeps DeviceModuleManager from
            // being called with null.
            if (device == null)
            {
                return false;
            }

            bool isParameterisedSafetyOption = false;
            // First check: a module in a slot of type "MSI8400" or "MSI9400" counts only if the
            // parameter manager also knows CodeId(15000, 0) for the device; the first such match
            // ends the scan.
            foreach (IDeviceModule deviceModule in DeviceModuleManager.GetDeviceModules(device))
            {
                ISlot slot = DeviceModuleManager.GetSlot(deviceModule);
                if (slot.Type == "MSI8400" || slot.Type == "MSI9400")
                {
                    if (SystemManager.GetService<IParameterManager>().GetParameter(
                        device,
                        new CodeId(15000, 0)) != null)
                    {
                        isParameterisedSafetyOption = true;
                        break;
                    }
                    
                }
            }

            if (isParameterisedSafetyOption)
            {
                return true;
            }

            // Second check, reached only when no module matched; a missing description or identity
            // gives a null encoded type and returns false before SafetyDevices is consulted.
            IDeviceDescription description = DescriptionManager.GetDescription(device);
            string encodedType = description?.Identity?.EncodedType;
            if (encodedType == null)
            {
                return false;
            }

            // Any of the four tests is enough: the split-based I900 test, either literal
            // encoded-type prefix, or the pattern lookup for encoded types starting "IOFW68".
            if (IsI900AndHasExtendedSafety(encodedType)
                || encodedType.StartsWith("69075003")
                || encodedType.StartsWith("69075005")
                || HasParameterisedSafetyOptionISeriesMotec(description))
            {
                isParameterisedSafetyOption = true;
            }

            // Last resort: SafetyDevices decides for the given host application, asked only when
            // no earlier test matched.
            if (!isParameterisedSafetyOption
                && SafetyDevices.IsSafetyDeviceSupported(description.Identity.EncodedType, application))
            {
                isParameterisedSafetyOption = true;
            }

            return isParameterisedSafetyOption;
        }

        /// <summary>
        /// Determines if the specified device description has a parametrised safety option for i-series motec
        /// </summary>
        /// <param name="deviceDescription">The device description to check.</param>
        /// <returns>true if the safety option is a parametrised safety option</returns>
        private bool HasParameterisedSafetyOptionISeriesMotec(IDeviceDescription deviceDescription)
        {
            // Precondition: deviceDescription and its Identity are non-null; the callers guarantee
            // this by calling here only after a non-null encoded type was read from the same
            // description.
            if (!deviceDescription.Identity.EncodedType.StartsWith("IOFW68"))
            {
                return false;
            }

            // Walks the LXD identity to its object value patterns; a null collection means no
            // match, and the intermediate objects in the chain are dereferenced without null
            // checks.
            var patterns = LxdDescriptionManager.GetLxd(deviceDescription).Device.Identity.LanrovelSoftwareIdentification
                .ObjectValuePatterns;
            if (patterns == null)
            {
                return false;
            }

            // Anonymous object pairing the index and subindex to look for, so the comparison reads
            // as one key.
            var codeToBeFound2 = new
                {
                    Index = 8192, SubIndex = 18
                };

            foreach (var pattern in patterns)
            {
                // A pattern counts only when both index and subindex match and its text starts
                // with one of the two prefixes; the first such pattern returns true.
                if (pattern.Index == codeToBeFound2.Index && pattern.SubIndex == codeToBeFound2.SubIndex)
                {
                    if (pattern.Pattern.StartsWith("ISFW5MD") || pattern.Pattern.StartsWith("ISFW5ME"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Calculates and returns the safety password used for
        /// the export of the password into the safety project
        /// </summary>
        /// <param name="password">Ascii password</param>
        /// <returns>Safety password used</returns>
        public byte[] CalculateSafetyPassword(string password)
        {
            // Hashes the UTF-16 little-endian bytes of the string with MD5, so the result is
            // always 16 bytes; "ab" becomes 4 input bytes and a 16-byte hash, and a null password
            // makes Encoding.GetBytes throw ArgumentNullException.
            MD5CryptoServiceProvider cryptoProvider = new MD5CryptoServiceProvider();
            var dataBytes = Encoding.Unicode.GetBytes(password);
            return cryptoProvider.ComputeHash(dataBytes);
        }

        /// <inheritdoc />
        public bool HasSafetyParameterset(IDevice device)
        {
            // True only when the device's SafetyData holds a non-null parameter set; a null device
            // gives false through GetSafetyParameterset.
            return GetSafetyParameterset(device) != null;
        }

        /// <inheritdoc />
        public byte[] InitializeDefaultSafetyParameterset(IDevice device)
        {
            if (device == null)
            {
                return null;
            }

            // Checked on the calling thread before any worker starts; InitializeSafetyParameterset
            // checks again because it can also be reached directly on STA callers.
            if (SystemManager.GetService<ISafetyEditorControllerFactory>() == null)
            {
                throw new NotSupportedException("Initialization of default safety parameter set is"
                                                + " not supported");
            }

            // Fetched before initialization, so the value returned at the end is whatever
            // ParameterSet holds on this same object afterwards; it stays null unless
            // initialization assigned one.
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            if (safetyData.ParameterSet == null)
            {
                // The editor controller is created and its control built in
                // InitializeSafetyParameterset; that work is made to run on an STA thread, either
                // the caller's own or a dedicated worker.
                if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                {
                    // The current thread is not an STA thread, so the initialization runs
                    // in a separate STA thread.
                    ExceptionDispatchInfo workerError = null;
                    // The worker captures any exception with ExceptionDispatchInfo, because an
                    // exception escaping a thread's delegate would not reach the waiting caller.
                    Thread w = new Thread(() =>
                    {
                        try
                        {
                            InitializeSafetyParameterset(device);
                        }
                        catch (Exception ex)
                        {
                            workerError = ExceptionDispatchInfo.Capture(ex);
                        }
                    });
                    w.SetApartmentState(ApartmentState.STA);
                    w.Start();
                    // Join blocks the caller until initialization finishes; then a captured
                    // exception is rethrown on the caller's thread with its original stack trace
                    // kept.
                    w.Join();
                    workerError?.Throw();
                }
                else
                {
                    InitializeSafetyParameterset(device);
                }
            }

            return safetyData.ParameterSet;
        }

        /// <inheritdoc />
        public ulong GetSafetyParametersetCrc(IDevice device)
        {
            // A null device yields 0, the same value as an unset CRC, so a zero result alone
            // doesn't show that a CRC was stored.
            if (device == null)
            {
                return 0;
            }

            return this.ProjectManager.GetDataElement<SafetyData>(device).ParameterSetCrc;
        }

        /// <inheritdoc />
        public bool IsDownloadPasswordRequired(IDevice device)
        {
            // Applies the same module/CodeId(15000, 0) scan as HasParameterisedSafetyOption, then
            // only the I900 and i-series checks; the two literal encoded-type prefixes and
            // SafetyDevices are not consulted here.
            bool passwordRequired = false;
            if (device != null)
            {
                foreach (IDeviceModule deviceModule in DeviceModuleManager.GetDeviceModules(device))
                {
                    ISlot slot = DeviceModuleManager.GetSlot(deviceModule);
                    if (slot.Type == "MSI8400" || slot.Type == "MSI9400")
                    {
                        if (SystemManager.GetService<IParameterManager>().GetParameter(
                                device,
                                new CodeId(15000, 0)) != null)
                        {
                            passwordRequired = true;
                            break;
                        }
                    }
                }
            }

            // The description lookup runs only when the module scan found nothing; a null encoded
            // type leaves the result false.
            if (!passwordRequired && device != null)
            {
                IDeviceDescription description = DescriptionManager.GetDescription(device);
                string encodedType = description?.Identity?.EncodedType;

                if (encodedType != null
                    && (IsI900AndHasExtendedSafety(encodedType)
                        || this.HasParameterisedSafetyOptionISeriesMotec(description)))
                {
                    passwordRequired = true;
                }
            }

            return passwordRequired;
        }

        /// <inheritdoc />
        public byte[] GetDownloadPassword(IDevice device)
        {
            // Tracing starts before the null check, so a null device is still recorded on entry
            // before ArgumentNullException is thrown.
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            byte[] downloadPassword = this.ProjectManager.GetDataElement<SafetyData>(device).DownloadPassword;
            tracing.LeaveService(downloadPassword);
            return downloadPassword;
        }

        /// <inheritdoc />
        public void SetDownloadPassword(IDevice device, byte[] passwordValue)
        {
            tracing.EnterService(device, passwordValue);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // The value is stored unchanged, with no hashing here, and SetIsModified is then
            // called for the device and this element.
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            safetyData.DownloadPassword = passwordValue;

            this.ProjectManager.SetIsModified(device, safetyData);
            tracing.LeaveService();
        }

        /// <inheritdoc />
        public bool IsLoaderPasswordRequired(IDevice device)
        {
            // Only the module scan decides here; unlike IsDownloadPasswordRequired, no
            // encoded-type check follows, and a null device gives false.
            bool passwordRequired = false;
            if (device != null)
            {
                foreach (IDeviceModule deviceModule in DeviceModuleManager.GetDeviceModules(device))
                {
                    ISlot slot = DeviceModuleManager.GetSlot(deviceModule);
                    if (slot.Type == "MSI8400" || slot.Type == "MSI9400")
                    {
                        if (SystemManager.GetService<IParameterManager>().GetParameter(
                                device,
                                new CodeId(15000, 0)) != null)
                        {
                            passwordRequired = true;
                            break;
                        }
                    }
                }
            }

            return passwordRequired;
        }

        /// <inheritdoc />
        public byte[] GetLoaderPassword(IDevice device)
        {
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            byte[] loaderPassword = this.ProjectManager.GetDataElement<SafetyData>(device).LoaderPassword;
            tracing.LeaveService(loaderPassword);
            return loaderPassword;
        }

        /// <inheritdoc />
        public void SetLoaderPassword(IDevice device, byte[] passwordValue)
        {
            tracing.EnterService(device, passwordValue);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Same store-then-mark-modified order as SetDownloadPassword.
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            safetyData.LoaderPassword = passwordValue;

            this.ProjectManager.SetIsModified(device, safetyData);
            tracing.LeaveService();
        }

        /// <inheritdoc />
        public string GetEditPassword(IDevice device)
        {
            tracing.EnterService(device);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            string editPassword = this.ProjectManager.GetDataElement<SafetyData>(device).EditPassword;
            tracing.LeaveService(editPassword);
            return editPassword;
        }

        /// <inheritdoc />
        public void SetEditPassword(IDevice device, string passwordValue)
        {
            tracing.EnterService(device, passwordValue);
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Stored as plain text on the device's element and marked modified; this is separate
            // from ProjectSettingsEditPassword, which lives on the project.
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            safetyData.EditPassword = passwordValue;

            this.ProjectManager.SetIsModified(device, safetyData);

            tracing.LeaveService();
        }

       /// <inheritdoc />
        public ISafetyData UploadSafetyData(IDevice device, CancelationToken cancelationToken)
        {
            // The connection is obtained before the first abort check, so a cancelled upload still
            // requests it; a null token means the upload is never treated as aborted.
            IGciManager gciManager = SystemManager.GetService<IGciManager>();
            IGciConnection gciConnection = gciManager.GetGciConnection(device);

            // if user aborted return null
            if (cancelationToken != null && cancelationToken.IsAborted)
            {
                return null;
            }

            // Read safety parameterset
            byte[] safetyParset = ReadSafetyFile(
                gciManager,
                gciConnection,
                "Device:\\NVM\\safety\\SafePar.ssf");
            // A failed read (null) and an empty file both end the upload with null, so a partial
            // SafetyData is never returned.
            if (safetyParset == null || safetyParset.Length == 0)
            {
                return null;
            }

            // if user aborted return null
            if (cancelationToken != null && cancelationToken.IsAborted)
            {
                return null;
            }

            // Read the hashed download password
            byte[] downloadpassword = ReadSafetyFile(
                gciManager,
                gciConnection,
                "Device:\\NVM\\safety\\SafePWD.pwd");
            // The download password is taken exactly as read from the file, with no hashing
            // applied here.
            if (downloadpassword == null || downloadpassword.Length == 0)
            {
                return null;
            }

            // if user aborted return null
            if (cancelationToken != null && cancelationToken.IsAborted)
            {
                return null;
            }

            // A new element, not the one the project manager holds for the device, so the upload
            // changes no project data until a caller stores it.
            SafetyData safetyData = new SafetyData()
            {
                ParameterSet = safetyParset,
                DownloadPassword = downloadpassword
            };

            // Read parameter set crc
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            // The CRC comes from a parameter read of CodeId(15011, 2) rather than from a file; a
            // read error discards everything read so far and returns null.
            IParameter crcParameter = parameterManager.GetParameter(device, new CodeId(15011, 2));
            IParameterResult crcResult = parameterManager.Read(crcParameter);
            if (crcResult.HasError == false)
            {
                // Converted to 32 bits and then widened to the ulong property; a value outside the
                // UInt32 range makes Convert.ToUInt32 throw OverflowException.
                safetyData.ParameterSetCrc = Convert.ToUInt32(crcResult.ParameterValue.Value);
            }
            else
            {
                return null;
            }

            // Return new safety data structure
            return safetyData;
        }

        /// <inheritdoc />
        public void RegisterSafetyEditor(IDevice device, ISafetyEditor safetyEditor)
        {
            // Indexer assignment adds or overwrites, so registering twice for a device keeps only
            // the latest editor without throwing.
            this.registeredSafetyEditors[device] = safetyEditor;
        }

        /// <inheritdoc />
        public void UnregisterSafetyEditor(ISafetyEditor safetyEditor)
        {
            // Removes only the first entry holding this editor; returning right after Remove ends
            // enumeration before the changed dictionary could be iterated again.
            foreach (var kvp in this.registeredSafetyEditors)
            {
                if (kvp.Value == safetyEditor)
                {
                    this.registeredSafetyEditors.Remove(kvp.Key);
                    return;
                }
            }
        }

        /// <inheritdoc />
        public void StoreSafetyData(IDevice device)
        {
            // Devices without a registered editor are silently skipped.
            if (this.registeredSafetyEditors.TryGetValue(device, out ISafetyEditor safetyEditor))
            {
                safetyEditor.StoreSafetyData();
            }
        }

        /// <inheritdoc />
        public string ProjectSettingsEditPassword
        {
            get
            {
                // Without a current project the getter returns an empty string and the setter does
                // nothing.
                IProject project = this.ProjectManager.CurrentProject;
                if (project == null)
                {
                    return string.Empty;
                }

                return this.ProjectManager.GetDataElement<SafetyProjectSettings>(project).EditPassword;
            }

            set
            {
                IProject project = this.ProjectManager.CurrentProject;
                if (project == null)
                {
                    return;
                }

                SafetyProjectSettings settings = this.ProjectManager.GetDataElement<SafetyProjectSettings>(project);
                // The change event fires only when the stored value actually differs, so assigning
                // the same password again raises nothing.
                if (settings.EditPassword != value)
                {
                    settings.EditPassword = value;
                    OnProjectSettingsEditPasswordChanged();
                }
            }
        }

        /// <inheritdoc />
        public event EventHandler ProjectSettingsEditPasswordChanged;

        /// <inheritdoc />
        public void SetModified(IDevice device)
        {
            // Marks the device's SafetyData as modified without changing any value.
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            this.ProjectManager.SetIsModified(device, safetyData);
        }

        #region Drive Mode & Parametersets

        ///<inheritdoc/>
        public bool IsDriveModeSelectable(IDevice device)
        {
            // Selectable only for the I900 extended-safety encoded type; a missing description
            // gives a null type and thus false.
            IDeviceDescription description = DescriptionManager.GetDescription(device);
            string encodedType = description?.Identity?.EncodedType;

            // The Functional Safety option for IS and IP is not requiring a drive mode selection
            return IsI900AndHasExtendedSafety(encodedType);
        }

        ///<inheritdoc/>
        public DriveMode GetDriveMode(IDevice device)
        {
            // Reads the stored value with no fallback to GetDefaultDriveMode; only the in-memory
            // element is changed by SetDriveMode.
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            return safetyData.DriveMode;
        }

        ///<inheritdoc/>
        public void SetDriveMode(IDevice device, DriveMode value)
        {
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            safetyData.DriveMode = value;
        }

        ///<inheritdoc/>
        public DriveMode GetDefaultDriveMode(IDevice device)
        {
            // Uses the same test as IsDriveModeSelectable, so a device whose mode is selectable
            // defaults to SmartExpert, and any other device, including one without a description,
            // defaults to SmartControl.
            IDeviceDescription description = DescriptionManager.GetDescription(device);
            string encodedType = description?.Identity?.EncodedType;

            // The Functional Safety option for IS and IP is not requiring a drive mode selection
            if (!IsI900AndHasExtendedSafety(encodedType))
            {
                // SmartControl
                return DriveMode.SmartControl;
            }

            return DriveMode.SmartExpert; 
        }

        ///<inheritdoc/>
        public Version GetParametersetVersion(IDevice device)
        {
            // Plain accessor pair on the device's SafetyData; SetParametersetVersion does not call
            // SetIsModified.
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            return safetyData.ParametersetVersion;
        }

        ///<inheritdoc/>
        public void SetParametersetVersion(IDevice device, Version value)
        {
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            safetyData.ParametersetVersion = value;
        }

        ///<inheritdoc/>
        public SafetyProjectSettings GetSafetyProjectSettings(IDevice device)
        {
            // SafetyProjectSettings is requested as a data element of the device here, while
            // ProjectSettingsEditPassword requests it from the current project.
            if (device == null)
            {
                return null;
            }

            return this.ProjectManager.GetDataElement<SafetyProjectSettings>(device);
        }

        ///<inheritdoc/>
        public byte[] GetSafetyParameterset(IDevice device)
        {
            // Null device yields null, which HasSafetyParameterset reports as no parameter set.
            if (device == null)
            {
                return null;
            }

            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            return safetyData.ParameterSet;
        }

        private static void InitializeSafetyParameterset(IDevice device)
        {
            // Static and working only through services, so it can run on the worker thread without
            // touching this instance's fields.
            var safetyEditorControllerFactory = SystemManager.GetService<ISafetyEditorControllerFactory>();
            if (safetyEditorControllerFactory == null)
            {
                throw new NotSupportedException("Initialization of default safety parameter set is"
                                                + " not supported");
            }

            ISafetyEditorController controller =
                safetyEditorControllerFactory.CreateSafetyEditorController(device);

            // The created control is discarded and the editor closed right away; only the side
            // effects of creating the control are kept.
            _ = controller.CreateSafetyEditorControl();

            controller.CloseSafetyEditor();
        }

        #endregion // Drive Mode & Parametersets

        /// <inheritdoc />
        public void SetSafetyParameterset(IDevice device, byte[] parameterset, ulong crc)
        {
            // Set and CRC are replaced together so they stay consistent; a null device is passed
            // straight to GetDataElement without a guard.
            SafetyData safetyData = this.ProjectManager.GetDataElement<SafetyData>(device);
            safetyData.ParameterSet = parameterset;
            safetyData.ParameterSetCrc = crc;
        }

        /// <inheritdoc />
        public void StartUp()
        {
            // Must be called once before removal cleanup works; each removed device with a
            // registered editor has it closed first and then dropped from the dictionary.
            this.DeviceManager.DevicesRemoved += (sender, args) =>
            {
                foreach (IDevice device in args.Devices)
                {
                    if (this.registeredSafetyEditors.ContainsKey(device))
                    {
                        this.registeredSafetyEditors[device].Close();
                        this.registeredSafetyEditors.Remove(device);
                    }
                }
            };
        }

        /// <summary>
        /// Reads a file from the safety memory.
        /// </summary>
        /// <param name="gciManager">Gci manager to use.</param>
        /// <param name="connection">Gci connection to read the data from.</param>
        /// <param name="path">Path to the file to read.</param>
        private static byte[] ReadSafetyFile(IGciManager gciManager, IGciConnection connection, string path)
        {
            // The stream is closed in finally whether the read succeeds, returns false or throws.
            MemoryStream stream = new MemoryStream();

            try
            {
                BinaryWriter binaryWriter = new BinaryWriter(stream);
                // ReadFile writes the file into the stream through the BinaryWriter; false means
                // no data is returned and null comes back.
                bool result = gciManager.ReadFile(connection, path, binaryWriter);
                if (result)
                {
                    // Rewinds before copying, since writing left the position at the end; for a
                    // 10-byte file the loop keeps reading until bytePos reaches 10, as one Read
                    // may return fewer bytes than asked.
                    stream.Position = 0;
                    byte[] byteArray = new byte[stream.Length];
                    int bytePos = 0;
                    while (bytePos < stream.Length)
                    {
                        bytePos += stream.Read(byteArray, bytePos, Convert.ToInt32(stream.Length) - bytePos);
                    }

                    return byteArray;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                stream.Close();
            }
        }


        /// <summary>
        /// Raises the <see cref="ProjectSettingsEditPasswordChanged"/> event.
        /// </summary>
        protected virtual void OnProjectSettingsEditPasswordChanged()
        {
            // Null-conditional invoke, so with no subscribers nothing happens.
            this.ProjectSettingsEditPasswordChanged?.Invoke(this, EventArgs.Empty);
        }

        private static bool IsI900AndHasExtendedSafety(string encodedType)
        {
            // Null or empty input is treated as not I900, which lets callers pass an unchecked
            // encoded type.
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            // do not display drive mode for smart-safe-option 
            var splitString = encodedType.Split('#');
            // Exactly three '#'-separated parts are required; "190x#11y#z" splits into three and
            // passes on, while "190x#11y" gives two parts and returns false.
            if (splitString.Length != 3)
            {
                return false;
            }

            // Both tests use the same split: the first part must start with "190" and the second
            // with "11", so "190x#11y#z" is true and "190x#12y#z" is false.
            var isI900 = splitString[0].StartsWith("190");
            var isExtendedSafety = splitString[1].StartsWith("11");

            return isI900 && isExtendedSafety;
        }

        #endregion // Methods
    }
}
