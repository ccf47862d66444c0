/*
 * Connects the oscilloscope tool to one device through an IDeviceAdapter. It builds signal source
 * lists from several places: application archives from the device, a project, a linked offline
 * device or a local file; a symbol database from the device; sym_xml files; and a built-in list of
 * formulas. It writes recording setups into numbered device codes and reads setups and recorded
 * samples back into an IOnlineOscillogram. Loaded lists are kept in _signalSourceCache, which
 * Cleanup and every connect or disconnect event clear. Writing runs in a fixed order: stop
 * recording, write a parameter block, commit, then start charging. Uploading reads the channel
 * configuration before any sample data, because decoding needs each channel's number set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Xml;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Engineering.Strings;
using Lanrovel.Oscilloscope2.Common;
using Service_Tools_PlcDesignerSymbolDatabase;
using Xceed.FileSystem;
using Xceed.Zip;

namespace Lanrovel.Oscilloscope2.Tool.D9400.Device
{
    /// <summary>
    /// Class provides all Device specific actions to the Oscilloscope tool.
    /// </summary>
    internal class DeviceFacade9400 : IChargeableDeviceFacade, IExternalSignalSourceSupport, IExternalApplicationSignalSourceSupport
    {
        /// <summary>
        /// Stored reference to ToolBase object.
        /// </summary>
        private IToolBase _toolBase;

        /// <summary>
        /// Filename of oscillogram data.
        /// </summary>
        private const string OscillogramDeviceFilename = "Device:\\RAM\\GDOData.bin";

        /// <summary>
        /// Compressed filename of oscillogram data.
        /// </summary>
        private const string OscillogramZippedDeviceFilename = "Device:\\RAM\\GDOZipData.bin";

        /// <summary>
        /// Stores available maximum sampling rate.
        /// </summary>
        private ulong _maximumSampleRate;

        /// <summary>
        /// Offline stored list of signal sources read from application file or symbol file.
        /// </summary>
        private readonly Dictionary<string, ISignalSourceCollection> _signalSourceCache = new Dictionary<string, ISignalSourceCollection>();
        /// <summary>
        /// Holds the device object only weakly, so this facade does not keep it alive.
        /// ContextObject reads it back and yields null once the object has been collected or
        /// Cleanup has cleared it.
        /// </summary>
        private WeakReference _contextObject = new WeakReference(null);

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceFacade9400" /> class.
        /// </summary>
        /// <param name="toolBase">Toolbase object</param>
        /// <param name="deviceObject">Associated device object.
        ///     Has to support an ITransferHandler interface.</param>
        public DeviceFacade9400(IToolBase toolBase, object deviceObject)
        {
            this._toolBase = toolBase;
            this.ContextObject = deviceObject;
            // Every device read, write and file transfer in this class goes through this adapter,
            // which the tool base's frame adapter factory creates for the given device object.
            this.DeviceAdapter = toolBase.FrameAdapterFactory.CreateDeviceAdapter(this._toolBase, deviceObject);
            // The Xceed licence key is set here, before LoadApplicationVariables builds any
            // ZipArchive from uploaded application archives.
            Licenser.LicenseKey = Text.XceedZip70;
            // Cleanup removes this subscription again. The handler empties the source list cache
            // whenever the device connects or disconnects.
            this.DeviceAdapter.ConnectionStateChanged += this.DeviceAdapter_ConnectionStateChanged;

            // This default stays in place when the device is not connected at construction. Only
            // this constructor assigns _maximumSampleRate, so a device that connects later keeps
            // the default for MaximumSampleRate and ValidateSampleRate.
            this._maximumSampleRate = 2000000000000UL;

            if (this.DeviceAdapter.ConnectionState == ConnectionState.Connected)
            {
                // Subindices 4 and 3 of code 739 are read as two integers whose product becomes
                // the maximum sample rate.
                int powerDriveBaseFrequency = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(739, 4))
                    .ToInt32();

                int powerDriveBaseFrequencyPrescaler = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(739, 3))
                    .ToInt32();

                // Both factors are widened to ulong before the multiplication, so the product
                // cannot overflow int. For example, 4000 and 250 give a MaximumSampleRate of
                // 1,000,000.
                ulong maxSampleRate = (ulong)powerDriveBaseFrequency * (ulong)powerDriveBaseFrequencyPrescaler;

                if (maxSampleRate >= 0UL)
                {
                    this._maximumSampleRate = maxSampleRate;
                }
            }
        }

        /// <summary>
        /// Triggering modes.
        /// </summary>
        private enum TriggerMode : int
        {
            /// <summary>
            /// Trigger sampling independent from any condition.
            /// </summary>
            Forced = 0,

            /// <summary>
            /// Trigger sampling when variable value changes from low to high.
            /// </summary>
            RisingEdge = 1,

            /// <summary>
            /// Trigger sampling when variable value changes from high to low.
            /// </summary>
            FallingEdge = 2,

            /// <summary>
            /// Trigger sampling when variable value changes from low to high or high to low.
            /// </summary>
            ValueChanged = 3,

            /// <summary>
            /// Trigger sampling when inverter state of logbook changes to a
            /// status message.
            /// </summary>
            OnMessage = 4,

            /// <summary>
            /// Trigger sampling when inverter state of logbook changes to a
            /// status warning.
            /// </summary>
            OnWarning = 5,

            /// <summary>
            /// Trigger sampling when inverter state of logbook changes to a
            /// status trip.
            /// </summary>
            OnTrip = 6,

            /// <summary>
            /// Trigger sampling when inverter state of logbook changes to a
            /// status quick stop.
            /// </summary>
            OnFqsp = 7,

            /// <summary>
            /// Trigger sampling when inverter state of logbook changes to a
            /// status fail.
            /// </summary>
            OnFail = 8,

            /// <summary>
            /// Trigger sampling never.
            /// </summary>
            Off = 255
        }

        /// <summary>
        /// Custom class with derivations from IRecordedValue.
        /// </summary>
        private class RecordedValue : IRecordedValue
        {
            /// <summary>
            /// Gets or sets Value.
            /// </summary>
            public INumber Value { get; set; }

            /// <summary>
            /// Gets or sets Quality.
            /// </summary>
            public int Quality { get; set; }
        }

        #region Properties
        /// <summary>
        /// Gets the attached device object.
        /// </summary>
        public object ContextObject
        {
            // Target is read only after IsAlive succeeds. A collected device object therefore
            // yields null rather than a stale reference.
            get { return this._contextObject.IsAlive ? this._contextObject.Target : null; }
            private set { this._contextObject = new WeakReference(value); }
        }

        /// <summary>
        /// Gets the device adapter object.
        /// </summary>
        public IDeviceAdapter DeviceAdapter { get; }

        #endregion Properties

        #region IDeviceFacade members
        /// <summary>
        /// Frees used resources.
        /// </summary>
        public void Cleanup()
        {
            // Detaches the connection handler, cleans up the adapter and drops every held
            // reference. Afterwards _toolBase is null, so any later member that reaches the tool
            // base throws NullReferenceException.
            this._toolBase.DeviceFacade.DeviceAdapter.ConnectionStateChanged -= this.DeviceAdapter_ConnectionStateChanged;
            this.DeviceAdapter.Cleanup();
            this.ContextObject = null;
            this._signalSourceCache.Clear();
            this._toolBase = null;
        }

        /// <summary>
        /// Gets amount of available input channels.
        /// </summary>
        public int ChannelCount => 8;

        /// <summary>
        /// Gets maximum sampling rate.
        /// </summary>
        public ulong MaximumSampleRate => this._maximumSampleRate;

        /// <summary>
        /// Gets minimum sampling rate.
        /// </summary>
        public ulong MinimumSampleRate => 62500; // 62.5 kHz

        /// <summary>
        /// Gets a list of default values of samplerates.
        /// </summary>
        public ReadOnlyCollection<ulong> DefaultSampleRates =>
            new ReadOnlyCollection<ulong>(new ulong[]
            {
                0x00f424, // 62.5 kHz
                0x03d090  // 250 kHz
            });

        /// <summary>
        /// Gets the string that describes the required sampling rate.
        /// </summary>
        public string SampleRateHintText => string.Format(Resources.SampleRateHintText, MaximumSampleRate / 1000000);

        /// <summary>
        /// Gets the name of lists available on device to be loaded as ISignalSourceCollection.
        /// </summary>
        public IEnumerable<string> SignalSourceCollectionNames => _signalSourceCollectionNames;

        /// <summary>
        /// Loads a specified ISignalSourceCollection from device.
        /// </summary>
        /// <param name="name">Name of source list to load.</param>
        /// <returns>
        ///     Instance of a ISignalSourceCollection loaded from device.
        /// </returns>
        public ISignalSourceCollection GetSignalSourceCollection(string name)
        {
            // This overload allows pop-ups, so a cache miss on the application variables list may
            // show the load decision dialog.
            return this.GetSignalSourceCollection(name, true);
        }

        /// <summary>
        /// Read an application file from device and load ISignalSourceCollection list. Method raises an
        /// FileTransferException when loading of application file fails.
        /// </summary>
        /// <param name="content">File content as a byte array</param>
        public void LoadApplicationSignalSources(byte[] content)
        {
            // Only a null array is rejected here. An empty array reaches LoadApplicationVariables,
            // where opening the zip fails and the repair attempt also fails on the missing last
            // byte.
            if (content == null)
            {
                throw new FileTransferException("File is empty or has invalid content.");
            }

            // LoadApplicationVariables can hand back whatever the device adapter returns for this
            // name. A null result is reported to the caller as a FileTransferException.
            ISignalSourceCollection sourceCollection = this.LoadApplicationVariables(ApplicationVariablesCollectionName, content);

            if (sourceCollection == null)
            {
                throw new FileTransferException("Project Id wrong.");
            }

            // A previously loaded application list is removed first, so loading a new archive
            // replaces the cached entry instead of failing on Add with a duplicate key.
            if (this._signalSourceCache.ContainsKey(ApplicationVariablesCollectionName))
            {
                this._signalSourceCache.Remove(ApplicationVariablesCollectionName);
            }

            this._signalSourceCache.Add(ApplicationVariablesCollectionName, sourceCollection);
        }

        /// <summary>
        /// Loads a specified ISignalSourceCollection from device.
        /// </summary>
        /// <param name="name">Name of source list to load.</param>
        /// <param name="popUpAllowed">Value, if user interfaces (like popups) are allowed to be used</param>
        /// <returns>Instance of a ISignalSourceCollection loaded from device.</returns>
        public ISignalSourceCollection GetSignalSourceCollection(string name, bool popUpAllowed)
        {
            // Every failure in the lookup, including a missing cache key or a device communication
            // error, ends in the catch at the bottom. That catch returns an empty collection, so
            // callers receive a collection object rather than an exception.
            try
            {
                // A null or empty name yields a fresh, unnamed empty collection. Nothing is cached
                // for it.
                if (string.IsNullOrEmpty(name))
                {
                    List<ISignalSource> signalSources = new List<ISignalSource>();
                    return this._toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(string.Empty, signalSources);
                }

                // The cache is consulted before any branch below, so once a list is loaded,
                // repeated lookups never show dialogs or transfer files again.
                if (this._signalSourceCache.Keys.Contains(name))
                {
                    return this._signalSourceCache[name];
                }

                // virtual math list handling.
                if (name == MathFormulasCollectionName)
                {
                    // The formulae list is rebuilt on every call and is never cached. Its four
                    // entries come from the model factory; the first keeps the factory's default
                    // operator, and the other three are set to subtraction, multiplication and
                    // division.
                    List<ISignalSource> mathSource = new List<ISignalSource>();

                    // plus formula
                    IMathSignalSource plusFormula = this._toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                    mathSource.Add(plusFormula);

                    // minus formula
                    IMathSignalSource minusFormula = this._toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                    minusFormula.Operator = MathOperator.Sub;
                    mathSource.Add(minusFormula);

                    // multiplication formula
                    IMathSignalSource multFormula = this._toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                    multFormula.Operator = MathOperator.Mul;
                    mathSource.Add(multFormula);

                    // division formula
                    IMathSignalSource divFormula = this._toolBase.ModelFactory.CreateSignalSource<IMathSignalSource>();
                    divFormula.Operator = MathOperator.Div;
                    mathSource.Add(divFormula);

                    ISignalSourceCollection mathCollection = this._toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(name, mathSource);

                    // The formulae list is marked as not reloadable.
                    mathCollection.IsReloadable = false;

                    return mathCollection;
                }

                /*now creating the "virtual list" for external source collections... */
                if (name.StartsWith("ExternalSignalSources", StringComparison.Ordinal))
                {
                    // Names with this prefix have no cached entry at this point. Without pop-ups
                    // the method returns null; otherwise a file dialog lets the user pick a
                    // sym_xml file, which is cached under a unique name.
                    return !popUpAllowed ? null : this.OpenExternalSignalSourceCollection(name);
                }

                // read application variables
                if (name == ApplicationVariablesCollectionName)
                {
                    // Adapters with project file access let the user choose between the project
                    // archive and the device file. A cancelled dialog, or neither choice, leaves
                    // the cache without an entry.
                    if (this.DeviceAdapter is IProjectFileAccessDeviceAdapter projectFileAccessDeviceAdapter)
                    {
                        IViewContainerPopupDialog popupView = this._toolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this._toolBase);
                        ILoadSourceFromProjectDecisionView selectView = this._toolBase.ViewFactory.CreateView<ILoadSourceFromProjectDecisionView>(this._toolBase);
                        popupView.Title = $"{Resources.Oscilloscope} - {Resources.LoadApplicationVariables}";
                        popupView.IsControlButtonGroupVisible = false;
                        popupView.View = selectView;
                        popupView.ShowPopupDialog();

                        if (popupView.IsCommitted)
                        {
                            if (selectView.IsLoadingFromProjectDecided)
                            {
                                // An empty project archive gives a null collection and nothing is
                                // cached. The final cache lookup then throws, and the catch turns
                                // this into an empty collection.
                                byte[] applFileContent = projectFileAccessDeviceAdapter.LoadFileFromProject(ApplicationInfoArchiveName);
                                ISignalSourceCollection signalSourceCollection = applFileContent.Length == 0 ? null : this.LoadApplicationVariables(name, applFileContent);

                                if (signalSourceCollection != null)
                                {
                                    this._signalSourceCache.Add(name, signalSourceCollection);
                                }
                            }
                            else if (selectView.IsLoadingFromDeviceDecided)
                            {
                                // The archive is uploaded from the device's application info path.
                                // It is cached only when parsing gave a collection.
                                byte[] applFileContent = this.DeviceAdapter.UploadFile(ApplicationInfoDeviceFilename);
                                ISignalSourceCollection signalSourceCollection = this.LoadApplicationVariables(name, applFileContent);

                                if (signalSourceCollection != null)
                                {
                                    this._signalSourceCache.Add(name, signalSourceCollection);
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the adapter has no project file access, the automotive add-on
                        // decides between a selection dialog and a direct upload from the device.
                        if (this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsAutomotiveAddOnInstalled)
                        {
                            bool isCacheFilled = false;

                            // A linked offline device with a non-empty application file is used
                            // without asking. isCacheFilled then suppresses the dialog below.
                            if (this.DeviceAdapter is ILinkableOfflineDeviceAdapter linkableOfflineDeviceAdapter && linkableOfflineDeviceAdapter.HasLinkedOfflineDevice)
                            {
                                byte[] fileContent = linkableOfflineDeviceAdapter.GetApplicationFileFromLinkedOfflineDevice();

                                if (fileContent != null && fileContent.Length > 0)
                                {
                                    this._signalSourceCache.Add(name, this.LoadApplicationVariables(name, fileContent));
                                    isCacheFilled = true;
                                }
                            }

                            // The dialog is shown only when the linked offline device gave
                            // nothing. It offers three routes: upload from the device, take the
                            // file of the linked offline device, or pick a local file.
                            if (!isCacheFilled)
                            {
                                // show selection menu
                                IViewContainerPopupDialog popupView = this._toolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this._toolBase);
                                ILoadSourceDecisionView selectView = this._toolBase.ViewFactory.CreateView<ILoadSourceDecisionView>(this._toolBase);
                                popupView.Title = $"{Resources.Oscilloscope} - {Resources.LoadApplicationVariables}";
                                popupView.IsControlButtonGroupVisible = false;
                                popupView.View = selectView;
                                popupView.ShowPopupDialog();

                                if (popupView.IsCommitted)
                                {
                                    if (selectView.IsLoadingFromDeviceDecided)
                                    {
                                        byte[] applFileContent = this.DeviceAdapter.UploadFile(ApplicationInfoDeviceFilename);

                                        this._signalSourceCache.Add(name, this.LoadApplicationVariables(name, applFileContent));
                                    }
                                    else if (selectView.IsLoadingFromOfflineDeviceDecided)
                                    {
                                        // If the adapter has no linked offline device at this
                                        // point, nothing is stored, and the final lookup falls
                                        // through to the empty collection from the catch.
                                        if (this.DeviceAdapter is ILinkableOfflineDeviceAdapter value && value.HasLinkedOfflineDevice)
                                        {
                                            byte[] appInfoFile = value.GetApplicationFileFromLinkedOfflineDevice();
                                            this._signalSourceCache.Add(name, this.LoadApplicationVariables(name, appInfoFile));
                                        }
                                    }
                                    else
                                    {
                                        // The local file route stores its result through
                                        // LoadApplicationSignalSources under
                                        // ApplicationVariablesCollectionName, which is the same
                                        // key as name in this branch, so the lookup below finds
                                        // it.
                                        this.LoadApplicationVariablesFromFile();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without the add-on, the archive is always uploaded from the device,
                            // with no dialog.
                            byte[] applFileContent = this.DeviceAdapter.UploadFile(ApplicationInfoDeviceFilename);
                            this._signalSourceCache.Add(name, this.LoadApplicationVariables(name, applFileContent));
                        }
                    }

                    // If no route above stored an entry, for example after a cancelled dialog,
                    // this indexer throws KeyNotFoundException and the catch returns an empty
                    // collection. Because nothing was cached, the next lookup asks again.
                    return this._signalSourceCache[name];
                }

                if (name == InternalVariablesCollectionName)
                {
                    // The internal variables come from the symbol database file uploaded from the
                    // device.
                    byte[] symbolFileContent = this.DeviceAdapter.UploadFile(SymbolDatabaseDeviceFilename);
                    ISignalSourceCollection internalVariables = this.LoadInternalVariables(name, symbolFileContent);

                    // An empty result is returned without caching, so the next lookup uploads and
                    // parses the symbol file again.
                    if (!internalVariables.Any())
                    {
                        return internalVariables;
                    }

                    this._signalSourceCache.Add(name, internalVariables);
                }
                else
                {
                    // Any other name is passed straight to the device adapter, and its result is
                    // not cached.
                    return this.DeviceAdapter.GetSignalSourceCollection(name);
                }

                return this._signalSourceCache[name];
            }
            catch (Exception)
            {
                // A null name is replaced by the empty string so the fallback collection always
                // gets a non-null name.
                name = string.IsNullOrEmpty(name) ? string.Empty : name;
                List<ISignalSource> signalSources = new List<ISignalSource>();
                return this._toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(name, signalSources);
            }
        }

        /// <summary>
        /// Loads the application variables from a file specified by the user
        /// </summary>
        private void LoadApplicationVariablesFromFile()
        {
            // The dialog shows only .lda files. A cancelled dialog or a missing file leaves the
            // cache untouched.
            IFileOpenPopupDialog popup = this._toolBase.ViewFactory.CreatePopupDialog<IFileOpenPopupDialog>(this._toolBase);

            popup.Title = Resources.OpenApplicationDescriptionFile;
            popup.IsOptionVisible = false;
            popup.Filter = string.Concat(Resources.ApplicationDescriptionFile, " (*.lda)|*.lda");

            popup.ShowPopupDialog();

            if (!popup.IsCommitted)
            {
                return;
            }

            if (!File.Exists(popup.FileName))
            {
                return;
            }

            try
            {
                // The adapter reads the selected file's bytes. LoadApplicationSignalSources then
                // parses them and replaces the cached application list.
                byte[] applicationDescriptionFileData = this.DeviceAdapter.LoadSymbolFile(popup.FileName);

                this.LoadApplicationSignalSources(applicationDescriptionFileData);
            }
            catch (FileTransferException)
            {
                // Only FileTransferException is shown to the user here. Any other exception
                // propagates to GetSignalSourceCollection, whose catch returns an empty
                // collection.
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorWhileLoadingApplicationFile);
            }
        }

        /// <summary>
        /// Loads a all supported ISignalSourceCollection from device.
        /// </summary>
        /// <returns>List of available signal sources</returns>
        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections()
        {
            return this.GetAllSignalSourceCollections(true);
        }

        /// <summary>
        /// Opens an external signal source collection from a sym_xml file
        /// </summary>
        /// <param name="name">Origin name of signalsource collection</param>
        /// <returns>the opened signal source collection or null when canceled or an error has occurred</returns>
        public IExternalSignalSourceCollection OpenExternalSignalSourceCollection(string name)
        {
            // Finds the first free cache key by appending a counter. With "ExternalSignalSources"
            // and "ExternalSignalSources1" already loaded, the new list becomes
            // "ExternalSignalSources2".
            string listName = name;

            int counter = 0;
            while (this._signalSourceCache.ContainsKey(listName))
            {
                counter++;
                listName = name + counter.ToString(CultureInfo.CurrentCulture);
            }

            // The key is chosen before the dialog opens, but it is taken only when the file loads.
            // A cancel or a missing file returns null and caches nothing.
            IFileOpenPopupDialog dialog = this._toolBase.ViewFactory.CreatePopupDialog<IFileOpenPopupDialog>(this._toolBase);

            dialog.Title = Resources.LoadSymbolFile;
            dialog.IsOptionVisible = false;
            dialog.Filter = $"{Resources.SymbolFile} (*.sym_xml)|*.sym_xml|{Resources.AllFiles} (*.*)|*.*";

            dialog.ShowPopupDialog();

            if (!dialog.IsCommitted)
            {
                return null;
            }

            if (!File.Exists(dialog.FileName))
            {
                return null;
            }

            // LoadExternalVariables returns null when the XML cannot be parsed at all. An
            // InvalidDataException from a bad attribute propagates from here to the caller.
            IExternalSignalSourceCollection sourceCollection = this.LoadExternalVariables(listName, dialog.FileName);

            if (sourceCollection == null)
            {
                return null;
            }

            // Keeping the external list under its prefixed key is what lets
            // GetAllSignalSourceCollections list it and RemoveSignalSourceFromCache remove it.
            this._signalSourceCache.Add(listName, sourceCollection);

            return sourceCollection;
        }

        /// <summary>
        /// Loads a all supported ISignalSourceCollection from device.
        /// </summary>
        /// <param name="includeVirtualSignalSources">
        /// Value that indicates if virtual sources shall be included.
        /// </param>
        /// <returns>
        /// List of available signal sources
        /// </returns>
        public ReadOnlyCollection<ISignalSourceCollection> GetAllSignalSourceCollections(bool includeVirtualSignalSources)
        {
            List<ISignalSourceCollection> retval = new List<ISignalSourceCollection>();
            // The names and lists are fetched through the tool base's DeviceFacade, using its
            // pop-up-allowing overload. On a cache miss, enumerating all lists can therefore show
            // the application variables dialog or upload files.
            foreach (string name in this._toolBase.DeviceFacade.SignalSourceCollectionNames)
            {
                ISignalSourceCollection list = this._toolBase.DeviceFacade.GetSignalSourceCollection(name);
                // With includeVirtualSignalSources false, the formulae list is left out. The
                // upload methods call it that way because the formulas have no device address to
                // match.
                if (!includeVirtualSignalSources && list.Name == MathFormulasCollectionName)
                {
                    continue;
                }

                // Empty lists are dropped, including the empty fallback collections produced when
                // loading fails.
                if (list.Any())
                {
                    retval.Add(list);
                }
            }

            // External lists are taken from the cache in dictionary enumeration order and are
            // added even when empty. The device names above never start with this prefix, so no
            // list appears twice.
            foreach (string cacheListName in this._signalSourceCache.Keys)
            {
                if (!cacheListName.StartsWith("ExternalSignalSources", StringComparison.Ordinal))
                {
                    continue;
                }

                ISignalSourceCollection nextCollection = this._signalSourceCache[cacheListName];
                if (nextCollection != null)
                {
                    retval.Add(nextCollection);
                }
            }

            return retval.AsReadOnly();
        }

        /// <summary>
        /// remove a certain signal source collection from cache
        /// </summary>
        /// <param name="name">
        /// Name of signal source collection.
        /// </param>
        public void RemoveSignalSourceFromCache(string name)
        {
            if (this._signalSourceCache.Keys.Contains(name))
            {
                this._signalSourceCache.Remove(name);
            }
        }
        #endregion IDeviceFacade members

        #region IDeviceSourceVariableLoading members
        /// <summary>
        /// Gets if external signal source file load is supported
        /// e.g. to load *.sym_xml
        /// </summary>
        public bool IsExternalSignalSourceFileLoadSupported => this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().IsExternalSymbolFileLoadOptionActive;

        #endregion IDeviceSourceVariableLoading members

        #region Privates
        /// <summary>
        /// These three keys are the device-backed list names; external lists use the
        /// "ExternalSignalSources" prefix instead.
        /// </summary>
        private const string ApplicationVariablesCollectionName = "ApplicationVariables";
        private const string InternalVariablesCollectionName = "InternalVariables";
        private const string MathFormulasCollectionName = "Formulae";
        /// <summary>
        /// The order here is the order GetAllSignalSourceCollections visits the lists. An address
        /// search in the upload methods therefore tries application variables before internal
        /// variables.
        /// </summary>
        private readonly string[] _signalSourceCollectionNames = new string[] { ApplicationVariablesCollectionName, InternalVariablesCollectionName, MathFormulasCollectionName };
        /// <summary>
        /// WriteTrigger maps these strings to TriggerMode values, and both upload methods map the
        /// modes back to them. SystemEventNames exposes them for selection, so they must stay
        /// identical in all three places.
        /// </summary>
        private const string SystemEventNameMessage = "Message";
        private const string SystemEventNameWarning = "Warning";
        private const string SystemEventNameTrip = "TRIP";
        private const string SystemEventNameFqsp = "FQSP";
        private const string SystemEventNameFail = "FAIL";

        /// <summary>
        /// Device-side path of the application archive; ApplicationInfoArchiveName is the name of
        /// the same archive inside a project.
        /// </summary>
        private const string ApplicationInfoDeviceFilename = "Device:\\NVM\\Projects\\AP00001\\APPINFO.ZIP";
        private const string ApplicationInfoArchiveName = "ApplInfo.zip";
        private const string SymbolDatabaseDeviceFilename = "Device:\\ROM\\MCTRL.SDB";
        /// <summary>
        /// Temporary file name that LoadInternalVariables writes the uploaded symbol database to,
        /// so the symbol database reader can open it from disk.
        /// </summary>
        private const string DumpDatabaseFileName = "DUMP.SDB";

        /// <summary>
        /// Code 730 holds the global recording setup: sample rate, data size, trigger condition and
        /// delay. Channel N uses code 730+N, trigger slots 1 and 2 use codes 731 and 732, and code
        /// 739 is only read, for status and memory values.
        /// </summary>
        private const int DataNo730 = 730;
        private const int DataNo731 = 731;
        private const int DataNo739 = 739;

        /// <summary>
        /// Trigger slot numbers added to DataNo730. A slot shares its code with the channel of the
        /// same number but uses the trigger subindices 25 to 44.
        /// </summary>
        private const int DataIndex1 = 1;
        private const int DataIndex2 = 2;

        /// <summary>
        /// Subindices of code 739: block sizes, memory depth, trigger index and oscilloscope state.
        /// </summary>
        private const int DataIndexTransferBlockSize2 = 2;
        private const int DataIndexTransferBlockSize1 = 9;
        private const int DataIndexRecordingDataMemorySize = 10;
        private const int DataIndexTriggerIndex = 11;
        private const int DataIndexOscilloscopeState = 13;

        /// <summary>
        /// Per-channel subindices under code 730+N. DataIndexOffsetHigh carries the upper 16 bits
        /// of the channel offset, and DataIndexTriggerOffsetHigh those of the trigger offset.
        /// </summary>
        private const int DataIndexHWZone = 7;
        private const int DataIndexTaskContextIndex = 8;
        private const int DataIndexAddressType = 9;
        private const int DataIndexSegment = 10;
        private const int DataIndexOffset = 11;
        private const int DataIndexDatatypeAndLength = 12;
        private const int DataIndexSampleRateLow = 13;
        private const int DataIndexSampleRateHigh = 14;
        private const int DataIndexTriggerDelay = 18;
        private const int DataIndexChannelDataSize = 24;
        private const int DataIndexTriggerCondition = 25;
        private const int DataIndexTrigger = 26;
        private const int DataIndexTriggerHWZone = 37;
        private const int DataIndexTriggerTaskContextIndex = 38;
        private const int DataIndexTriggerAddressType = 39;
        private const int DataIndexTriggerSegment = 40;
        private const int DataIndexTriggerOffset = 41;
        private const int DataIndexTriggerDatatypeAndLength = 42;
        private const int DataIndexOffsetHigh = 43;
        private const int DataIndexTriggerOffsetHigh = 44;

        /// <summary>
        /// Commands are written as values into subindex 0 of code 2. StopRecording, StartRecording
        /// and StartCharging each write one of the three values below.
        /// </summary>
        private const int CommandNo = 2;
        private const int IndexCommand = 0;
        private const uint CommandRecording = 730;
        private const uint CommandStateInterrupted = 731;
        private const uint CommandCharging = 732;

        /// <summary>
        /// The type code goes into the second byte of the packed datatype word. The two free fields
        /// are always written as zero.
        /// </summary>
        private const byte DataTypeUnsigned = 0;
        private const byte DataTypeSigned = 1;
        private const byte DataTypeFloat = 2;
        private const byte DataTypeFreeField3 = 0;
        private const byte DataTypeFreeField4 = 0;

        /// <summary>
        /// Used as the memory size when reading it from the device fails with a
        /// CommunicationException.
        /// </summary>
        private const int DefaultMemorySize = 32768;

        /// <summary>
        /// Turns an uploaded application archive into a PLC signal source list built from the first
        /// .ECI entry. The attribute lets the catch blocks here receive corrupted-state exceptions
        /// on the .NET Framework. When the archive has no ECI entry, the device adapter's list of
        /// the same name is returned instead.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private ISignalSourceCollection LoadApplicationVariables(string listName, byte[] appInfoFileContent)
        {
            List<ISignalSource> variables = new List<ISignalSource>();
            // Starting from an empty array means that an archive which cannot be opened, even
            // after repair, falls through to the device adapter's list.
            AbstractFile[] abstfile = new AbstractFile[0];
            try
            {
                ZipArchive archive = new ZipArchive(new StreamFile(new MemoryStream(appInfoFileContent)));
                // Only entries matching "*.ECI" are listed. The first one found is used below.
                abstfile = archive.GetFiles(false, new object[1] { "*.ECI" });
            }
            catch (Exception e)
            {
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorCorruptFileStructure, e);

                // Trying to fix the occurred zip-structure failure
                try
                {
                    // Repair attempt: the last byte of the caller's array is set to zero in place,
                    // and the archive is opened again. An empty array throws an index exception
                    // here, which the inner catch reports.
                    appInfoFileContent[appInfoFileContent.Length - 1] = 0;
                    ZipArchive fixedArchive = new ZipArchive(new StreamFile(new MemoryStream(appInfoFileContent)));
                    this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorFixedCorruptFileStructure);
                    abstfile = fixedArchive.GetFiles(false, new object[1] { "*.ECI" }); // throws Exception if fixing the corrupted zip-archive failed
                }
                catch (Exception)
                {
                    // When the repair fails as well, the original exception is reported, and
                    // abstfile stays empty.
                    this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorCorruptFileStructure, e);
                }
            }

            if (abstfile.Length == 0)
                return this.DeviceAdapter.GetSignalSourceCollection(listName);
            string fileName = Path.GetFileName(abstfile[0].FullName);
            // Path.GetFileName returns null only for a null path. In that case an empty PLC
            // collection without tasks is returned.
            if (fileName == null)
                return this._toolBase.ModelFactory.CreateSignalSourceCollection<IPlcSignalSourceCollection>(listName, variables, new List<ITask>());
            string path = Path.Combine(this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().TemporaryDirectoryPath, fileName);
            // The entry is extracted to the temporary directory, overwriting an earlier copy of
            // the same name, because EciFileReader reads from a disk path.
            abstfile[0].CopyTo(new DiskFile(path), true);
            // The reader is disposed when the using block ends, including on the early return of
            // the collection below.
            using (EciFileReader eciFileReader = new EciFileReader(path))
            {
                foreach (EciVariableUser eciVariable in eciFileReader.GetEciVariables().Values)
                {
                    // A variable is taken when it is not exactly an EciVariableFunctionBlock, when
                    // flag 1 or flag 2 is set on it, or when its variable has the array type
                    // class. Other function block instances are skipped.
                    if (eciVariable.GetType() != typeof(EciVariableFunctionBlock) || eciVariable.GetFlag(1U) || eciVariable.GetFlag(2U) || (eciVariable.Variable != null && eciVariable.Variable.TypeClass == EciTypeClass.ARRAY))
                    {
                        // Names starting with L_ or LANROVEL_ are skipped, ignoring case.
                        if (!eciVariable.Name.StartsWith("L_", StringComparison.OrdinalIgnoreCase) && !eciVariable.Name.StartsWith("LANROVEL_", StringComparison.OrdinalIgnoreCase))
                        {
                            // The address is built from 0, the variable's RefId and its Offset.
                            // The same three values identify the source later when uploaded
                            // channel addresses are matched.
                            IIec1131VariableAddress address = this._toolBase.ModelFactory.CreateAddress<IIec1131VariableAddress>(0, (int)eciVariable.RefId, (int)eciVariable.Offset);
                            // Variables whose type name yields no number set are skipped without a
                            // message.
                            INumberSet numberSet = this._toolBase.GetNumberSet(eciVariable.TypeName);
                            if (numberSet != null)
                            {
                                string unitFromVariableName = GetUnit(eciVariable.Name);

                                IIec1131VariableSignalSource source = this._toolBase.ModelFactory.CreateSignalSource<IIec1131VariableSignalSource>(
                                    // Write qualified name in signal source
                                    eciVariable.QualifiedName,

                                    // Set number set from imported application file
                                    numberSet,

                                    // Get address
                                    address,
                                    eciFileReader.ProjectId,
                                    unitFromVariableName);

                                // Scaling may fail we don't want to kill the complete import for it. But in case of failure there is no scaling
                                try
                                {
                                    // The scaling callback is attached first, because
                                    // UpdateScalingValues is called right after it. Its result
                                    // becomes IsConfigurationEnabled, which
                                    // UploadChannelConfiguration later checks.
                                    source.ConfigureScaling = this.ConfigureScaling;
                                    source.IsConfigurationEnabled = source.UpdateScalingValues();
                                }
                                catch (Exception scalingException)
                                {
                                    this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorReadingScalingInformation, scalingException);
                                }

                                // The source is added even when scaling failed. In that case it
                                // simply has no scaling limits.
                                variables.Add(source);
                            }
                        }
                    }
                }

                // The task list is stored with the collection. UploadChannelConfiguration looks up
                // channel task contexts in it by index.
                List<ITask> tasks = eciFileReader.GetTasks();

                return this._toolBase.ModelFactory.CreateSignalSourceCollection<IPlcSignalSourceCollection>(listName, variables, tasks);
            }
        }

        /// <summary>
        /// Determines the unit, based on provided variable naming convention.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>A string representing the unit, or <see cref="string.Empty" />, if it could not be identified.</returns>
        private static string GetUnit(string variableName)
        {
            // The first matching rule wins, and all suffix rules are checked before any prefix
            // rule, ignoring case. For example, "SPEED.Motor_A" gets "%", not "rpm", and a name
            // matching no rule gets the empty string.
            string variableUnit = string.Empty;  // Best guess

            // Endings
            if (variableName.EndsWith("_P", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "rev";
            }
            else if (variableName.EndsWith("_V", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "rpm";
            }
            else if (variableName.EndsWith("_S", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "rpm";
            }
            else if (variableName.EndsWith("_A", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "%";
            }
            else if (variableName.EndsWith("_N", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "%";
            }
            else if (variableName.EndsWith("_X", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "rpm/s";
            }
            else if (variableName.EndsWith("_W", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "W";
            }

            // Beginnings
            else if (variableName.StartsWith("POSITION.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "rev";
            }
            else if (variableName.StartsWith("SPEED.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "rpm";
            }
            else if (variableName.StartsWith("TORQUE.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "Nm";
            }
            else if (variableName.StartsWith("CURRENT.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "A";
            }
            else if (variableName.StartsWith("VOLTAGE.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "V";
            }
            else if (variableName.StartsWith("FREQUENCY.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "Hz";
            }
            else if (variableName.StartsWith("COMMON.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "%";
            }
            else if (variableName.StartsWith("PHASE.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "°";
            }
            else if (variableName.StartsWith("POWER.", StringComparison.OrdinalIgnoreCase))
            {
                variableUnit = "kW";
            }

            return variableUnit;
        }

        /// <summary>
        /// Builds the internal variable list from the device's symbol database. The bytes are
        /// written to a temporary file and read with the symbol database reader. Every failure is
        /// reported quietly, so the result can be an empty collection but never null.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private ISignalSourceCollection LoadInternalVariables(string listName, byte[] symbolFileContent)
        {
            List<ISignalSource> variables = new List<ISignalSource>();

            try
            {
                string dumpFileName = Path.Combine(this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().TemporaryDirectoryPath, DumpDatabaseFileName);

                // A leftover dump from an earlier load is deleted first, so the reader never sees
                // stale content.
                if (File.Exists(dumpFileName))
                {
                    File.Delete(dumpFileName);
                }

                File.WriteAllBytes(dumpFileName, symbolFileContent);

                if (!File.Exists(dumpFileName))
                {
                    throw new IOException("Symbol file not found.");
                }

                FileInfo fileInfo = new FileInfo(dumpFileName);

                // A zero-length file raises an IOException, which the outer catch reports. The
                // method then returns an empty collection, which GetSignalSourceCollection does
                // not cache.
                if (fileInfo.Length == 0)
                {
                    throw new IOException("Symbol file has no content.");
                }

                PlcDesignerSymbolDatabase symbolDatabase = new PlcDesignerSymbolDatabase();

                // Any result other than the base OK state counts as a read error.
                if (symbolDatabase.LoadSymbolFile(dumpFileName) != (int)(PLCDESIGNERSTATE.PLCDESIGNER_BASE_STATE.PLCDESIGNER_BASE_RESULT_OK))
                {
                    throw new IOException("Symbol file read error.");
                }

                // Each variable has its own try block, so one unreadable entry is reported and
                // skipped without aborting the list.
                for (int i = 0; i < symbolDatabase.CountVariables; i++)
                {
                    try
                    {
                        int dataSegment = symbolDatabase.GetDataSegment(i);
                        int offset = symbolDatabase.GetOffset(i);

                        string typeName = symbolDatabase.GetVariableTypeAsName(i);

                        string variableName = symbolDatabase.VariableNames[i];

                        // Entries without a name are skipped silently.
                        if (string.IsNullOrEmpty(variableName))
                        {
                            continue;
                        }

                        // The address uses the RAM symbol source together with the entry's data
                        // segment and offset. Channels later match against exactly these three
                        // values.
                        IIec1131VariableAddress address = this._toolBase.ModelFactory.CreateAddress<IIec1131VariableAddress>((int)SymbolSource.Ram, dataSegment, offset);

                        INumberSet numberSet = this._toolBase.GetNumberSet(typeName);

                        // An unknown type name throws into the per-variable catch. The entry is
                        // then reported as a read error and left out.
                        if (numberSet == null)
                        {
                            throw new InvalidDataException("Unknown number type");
                        }

                        string unitFromVariableName = GetUnit(variableName);

                        // Project id 0 is passed because these sources do not come from an
                        // application file. The unit is still guessed from the name.
                        IIec1131VariableSignalSource source = this._toolBase.ModelFactory.CreateSignalSource<IIec1131VariableSignalSource>(
                            variableName,
                            numberSet,
                            address,
                            0u,
                            unitFromVariableName);

                        // Scaling may fail we don't want to kill the complete import for it. But in case of failure there is no scaling
                        try
                        {
                            source.ConfigureScaling = this.ConfigureScaling;
                            source.IsConfigurationEnabled = source.UpdateScalingValues();
                        }
                        catch (Exception scalingException)
                        {
                            this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorReadingScalingInformation, scalingException);
                        }

                        variables.Add(source);
                    }
                    catch (Exception e)
                    {
                        this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError("Read error in SDB file.", e);
                    }
                }

                // Releases the symbol database after all variables have been read.
                symbolDatabase.Destroy();
            }
            catch (Exception e)
            {
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError("Read error in SDB file.", e);
            }

            return this._toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(listName, variables);
        }

        /// <summary>
        /// Reads a sym_xml file into an external signal source list, with one source per Var
        /// element under a SymbolVarList element. XML parse errors end in null. A Var with a
        /// missing or non-numeric attribute throws InvalidDataException, which only XmlException
        /// catches could stop, so it leaves this method.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private IExternalSignalSourceCollection LoadExternalVariables(string listName, string fileName)
        {
            List<ISignalSource> variables = new List<ISignalSource>();

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the loader does not fetch external resources such as DTDs or
                // entities referenced by the file.
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlNodeList nodeList = doc.SelectNodes("//SymbolVarList/Var");

                // A null node list yields an empty collection that still records the file name.
                if (nodeList == null)
                {
                    IExternalSignalSourceCollection collection = this._toolBase.ModelFactory.CreateSignalSourceCollection<IExternalSignalSourceCollection>(listName, variables);
                    collection.FileName = fileName;

                    return collection;
                }

                foreach (XmlElement element in nodeList)
                {
                    try
                    {
                        if (element == null)
                        {
                            continue;
                        }

                        // The element's inner text becomes the signal source name.
                        string variableName = element.InnerText;

                        int segmentValue;
                        // A missing attribute comes back from GetAttribute as an empty string,
                        // which fails TryParse. All four numeric attributes are parsed with the
                        // invariant culture, so "1,5" or "-" are rejected.
                        if (!int.TryParse(element.GetAttribute("LanrovelHWIndex"), NumberStyles.Integer, CultureInfo.InvariantCulture, out segmentValue))
                        {
                            throw new InvalidDataException(string.Format(
                                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture,
                                Resources.ErrorParsingTag,
                                "LanrovelHWIndex",
                                variableName));
                        }

                        int refIdValue;
                        if (!int.TryParse(element.GetAttribute("RefId"), NumberStyles.Integer, CultureInfo.InvariantCulture, out refIdValue))
                        {
                            throw new InvalidDataException(string.Format(
                                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture,
                                Resources.ErrorParsingTag,
                                "RefId",
                                variableName));
                        }

                        int offsetValue;
                        if (!int.TryParse(element.GetAttribute("Offset"), NumberStyles.Integer, CultureInfo.InvariantCulture, out offsetValue))
                        {
                            throw new InvalidDataException(string.Format(
                                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture,
                                Resources.ErrorParsingTag,
                                "Offset",
                                variableName));
                        }

                        int addressType;
                        if (!int.TryParse(element.GetAttribute("LanrovelSourceAddressType"), NumberStyles.Integer, CultureInfo.InvariantCulture, out addressType))
                        {
                            throw new InvalidDataException(string.Format(
                                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture,
                                Resources.ErrorParsingTag,
                                "LanrovelSourceAddressType",
                                variableName));
                        }

                        // The type name is upper-cased before the number set lookup. An absent
                        // Type attribute gives the empty string.
                        string numberName = element.GetAttribute("Type").ToUpperInvariant();

                        // External addresses carry all four parts: segment from LanrovelHWIndex,
                        // RefId, Offset and the address type.
                        IIec1131VariableAddress address = this._toolBase.ModelFactory.CreateAddress<IIec1131VariableAddress>(segmentValue, refIdValue, offsetValue, addressType);

                        INumberSet numberSet = this._toolBase.GetNumberSet(numberName);

                        if (numberSet != null)
                        {
                            // External sources get project id 0 and no unit, and no scaling is
                            // configured for them.
                            IIec1131VariableSignalSource source = this._toolBase.ModelFactory.CreateSignalSource<IIec1131VariableSignalSource>(variableName, numberSet, address, 0u, string.Empty);

                            variables.Add(source);
                        }
                        else
                        {
                            // An unknown type skips the element with a quiet message; the
                            // remaining elements are still read.
                            this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(
                                string.Format(this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture,
                                Resources.ErrorUnknownVariableNumberType,
                                numberName));
                        }
                    }
                    catch (XmlException xmlException)
                    {
                        this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(xmlException.Message, xmlException);
                    }
                }
            }
            catch (XmlException ex)
            {
                // if the whole import fails, there is no need for a file.
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(ex.Message, ex);

                // Returning null tells OpenExternalSignalSourceCollection to cache nothing.
                return null;
            }

            IExternalSignalSourceCollection collectionToReturn = this._toolBase.ModelFactory.CreateSignalSourceCollection<IExternalSignalSourceCollection>(listName, variables);
            collectionToReturn.FileName = fileName;

            return collectionToReturn;
        }

        /// <summary>
        /// Scaling callback for imported sources. It sets lower and upper limits from name
        /// patterns, checked in this order with the first match winning, then copies them into the
        /// default limits. It returns true only for names ending in "_P" or starting with
        /// "TORQUE.", "CURRENT." or "POWER.".
        /// </summary>
        private bool ConfigureScaling(IScalableSignalSource signalSource)
        {
            bool setPositionParameter = false;

            if (signalSource == null)
            {
                throw new ArgumentNullException(nameof(signalSource));
            }

            string name = signalSource.Name;

            // Names ending in "_A" or "_N" get a fixed range of -200 to 200.
            if (name.EndsWith("_A", StringComparison.OrdinalIgnoreCase)
                || name.EndsWith("_A", StringComparison.OrdinalIgnoreCase)
                || name.EndsWith("_N", StringComparison.OrdinalIgnoreCase))
            {
                signalSource.LowerLimit = signalSource.NumberSet.CreateNumber(-200d);
                signalSource.UpperLimit = signalSource.NumberSet.CreateNumber(200d);
            }
            else if (name.EndsWith("_S", StringComparison.OrdinalIgnoreCase))
            {
                // Ends in "_S": 3000 × 160 gives a range of -480,000 to +480,000.
                signalSource.LowerLimit = signalSource.NumberSet.CreateNumber(-3000d * 160); // 160 => 9400 HP1
                signalSource.UpperLimit = signalSource.NumberSet.CreateNumber(+3000d * 160); // 160 => 9400 HP1
            }
            else if (name.EndsWith("_B", StringComparison.OrdinalIgnoreCase))
            {
                // Ends in "_B": range 0 to 1.
                signalSource.LowerLimit = signalSource.NumberSet.CreateNumber(0d);
                signalSource.UpperLimit = signalSource.NumberSet.CreateNumber(1d);
            }
            else if (name.EndsWith("_P", StringComparison.OrdinalIgnoreCase))
            {
                // Position
                INumber positionFactor = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(100, 0)) ?? this._toolBase.CreateNumber(16d);
                // The exponent comes from code 100 subindex 0, or 16 when that read returns null.
                // The number set's extremes are divided by 2 to that power; with a 32-bit signed
                // number set and exponent 16, the range is about -32768 to +32768.
                INumber positionFactorBase = Common.Math.Pow(this._toolBase.CreateNumber(2d), positionFactor.ToInt32());

                signalSource.LowerLimit = signalSource.NumberSet.MinValue.Div(positionFactorBase);
                signalSource.UpperLimit = signalSource.NumberSet.MaxValue.Div(positionFactorBase);

                setPositionParameter = true;
            }
            else if (name.EndsWith("_X", StringComparison.OrdinalIgnoreCase))
            {
                // Ends in "_X": fixed range of ±7.68e9.
                signalSource.LowerLimit = this._toolBase.CreateNumber(-7.68e9);
                signalSource.UpperLimit = this._toolBase.CreateNumber(7.68e9);
            }
            else if (name.StartsWith("POSITION.", StringComparison.OrdinalIgnoreCase))
            {
                // "POSITION." names span the full int range.
                signalSource.LowerLimit = this._toolBase.CreateNumber((double)int.MinValue);
                signalSource.UpperLimit = this._toolBase.CreateNumber((double)int.MaxValue);
            }
            else if (name.StartsWith("SPEED.", StringComparison.OrdinalIgnoreCase))
            {
                signalSource.LowerLimit = this._toolBase.CreateNumber(-3000d * 160); // 160 => 9400 HP1
                signalSource.UpperLimit = this._toolBase.CreateNumber(+3000d * 160); // 160 => 9400 HP1
            }
            else if (name.StartsWith("TORQUE.", StringComparison.OrdinalIgnoreCase))
            {
                // The range is ±2 × the value of code 57 subindex 1, rounded to 3 decimals; a
                // value of 10 gives -20 to 20. A null or zero reading falls back to ±5.44.
                INumber ratedTorque = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(57, 1)); // 57/1 Rated Machine Torque
                if (ratedTorque != null && !ratedTorque.IsEqualTo(0))
                {
                    signalSource.LowerLimit = Common.Math.Round(ratedTorque.Mul(-2d), 3);
                    signalSource.UpperLimit = Common.Math.Round(ratedTorque.Mul(2d), 3);
                }
                else
                {
                    signalSource.LowerLimit = this._toolBase.CreateNumber(-5.44);
                    signalSource.UpperLimit = this._toolBase.CreateNumber(5.44);
                }

                setPositionParameter = true;
            }
            else if (name.StartsWith("CURRENT.", StringComparison.OrdinalIgnoreCase))
            {
                // The range is ±2.8284 × the value of code 789 subindex 0, rounded to 2 decimals.
                // A value of 6 gives ±16.97, the same range as the fallback used when the read is
                // null or zero.
                INumber activeCurrent = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(789, 0)); // 789/0 Rotor Current
                if (activeCurrent != null && !activeCurrent.IsEqualTo(0))
                {
                    signalSource.LowerLimit = Common.Math.Round(activeCurrent.Mul(-2.8284), 2);
                    signalSource.UpperLimit = Common.Math.Round(activeCurrent.Mul(2.8284), 2);
                }
                else
                {
                    signalSource.LowerLimit = this._toolBase.CreateNumber(-16.97);
                    signalSource.UpperLimit = this._toolBase.CreateNumber(16.97);
                }

                setPositionParameter = true;
            }
            else if (name.StartsWith("VOLTAGE.", StringComparison.OrdinalIgnoreCase))
            {
                signalSource.LowerLimit = this._toolBase.CreateNumber(-2000d);
                signalSource.UpperLimit = this._toolBase.CreateNumber(+2000d);
            }
            else if (name.StartsWith("FREQUENCY.", StringComparison.OrdinalIgnoreCase))
            {
                signalSource.LowerLimit = this._toolBase.CreateNumber(-8000d); // Hz
                signalSource.UpperLimit = this._toolBase.CreateNumber(+8000d); // Hz
            }
            else if (name.StartsWith("COMMON.", StringComparison.OrdinalIgnoreCase))
            {
                signalSource.LowerLimit = this._toolBase.CreateNumber(-200d);
                signalSource.UpperLimit = this._toolBase.CreateNumber(+200d);
            }
            else if (name.StartsWith("PHASE.", StringComparison.OrdinalIgnoreCase))
            {
                signalSource.LowerLimit = this._toolBase.CreateNumber(-180d);
                signalSource.UpperLimit = this._toolBase.CreateNumber(+180d);
            }
            else if (name.StartsWith("POWER.", StringComparison.OrdinalIgnoreCase))
            {
                // The range is ±2 × the value of code 57 subindex 0, rounded to 1 decimal. A null
                // or zero reading gives ±100.
                INumber activePower = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(57, 0)); // 57/0 Rated Machine Power
                if (activePower != null && !activePower.IsEqualTo(0))
                {
                    signalSource.LowerLimit = Common.Math.Round(activePower.Mul(-2d), 1);
                    signalSource.UpperLimit = Common.Math.Round(activePower.Mul(2d), 1);
                }
                else
                {
                    signalSource.LowerLimit = signalSource.NumberSet.CreateNumber(-100d);
                    signalSource.UpperLimit = signalSource.NumberSet.CreateNumber(+100d);
                }

                setPositionParameter = true;
            }

            // Defaults are taken from the limits just set. When no rule matched, they take over
            // whatever limits the source already had.
            signalSource.DefaultLowerLimit = signalSource.LowerLimit;
            signalSource.DefaultUpperLimit = signalSource.UpperLimit;

            return setPositionParameter;
        }
        #endregion Privates

        /// <summary>
        /// Writes the complete recording setup to the device and restarts charging. Recording is
        /// stopped first. All values are then written as one parameter block: six values per
        /// channel, then sample rate, data size, trigger condition, delay and both trigger slots.
        /// The block is committed and charging starts. A null oscillogram writes nothing.
        /// </summary>
        public void WriteOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                return;
            }

            try
            {
                // The stop command is written before the block, so the device does not record
                // while its setup changes.
                this.StopRecording();
                // While block writing is active, the following writes are collected by the adapter
                // and sent by CommitWritingParameterValues.
                this.DeviceAdapter.IsParameterBlockWritingActive = true;

                // Every channel is written, including empty ones. A channel without a real source
                // gets datatype 0, which marks it inactive on the next upload.
                foreach (IChannel channel in oscillogram.Channels)
                {
                    this.WriteChannelDatatypeAndLength(channel);
                    this.WriteChannelDataSegment(channel);
                    this.WriteChannelDataOffset(channel);
                    this.WriteChannelHwZone(channel);
                    this.WriteChannelTaskContext(channel as IPlcChannel);
                    this.WriteChannelAddressType(channel);
                }

                // The data size is derived from the same sample rate written just before it, and
                // the upload methods reverse both values.
                this.WriteSampleRate(oscillogram.SampleRate);
                this.WriteChannelsDataSize(oscillogram.TimeBase, oscillogram.SampleRate);
                this.WriteTriggerCondition();
                this.WriteTriggerDelay(oscillogram.Trigger);
                // Slot 1 gets the oscillogram's trigger. Slot 2 is written with a null trigger,
                // which sets it to Off with datatype 0.
                this.WriteTrigger(DataIndex1, oscillogram.Trigger);
                this.WriteTrigger(DataIndex2, null);

                this.DeviceAdapter.CommitWritingParameterValues();
                this.DeviceAdapter.IsParameterBlockWritingActive = false;
                // Charging starts only when every write and the commit succeeded. After an
                // exception, the device stays in the interrupted state set by StopRecording.
                this.StartCharging();
            }
            finally
            {
                // in case something goes wrong, we have to ensure that the send block writing is deactivated!
                // otherwise anything else will fail!
                this.DeviceAdapter.IsParameterBlockWritingActive = false;
            }
        }

        /// <summary>
        /// Packs the channel's number set as four bytes: byte length, type code, then two zero
        /// bytes. BitConverter reads them in machine byte order, so on a little-endian machine a
        /// 4-byte signed set becomes 0x0104 (260). ReadChannelDataType decodes the same layout.
        /// </summary>
        private void WriteChannelDatatypeAndLength(IChannel channel)
        {
            if (channel == null)
            {
                return;
            }

            int channelDatatypeAndLength = 0;

            // Channels without a number set and channels with virtual sources write 0.
            // UploadChannelConfiguration reads 0 as an inactive channel.
            if (channel.SignalSource?.NumberSet != null && !(channel.SignalSource is IVirtualSignalSource))
            {
                byte numberSetType = channel.SignalSource.NumberSet.IsFloat ? DataTypeFloat : (channel.SignalSource.NumberSet.IsSigned ? DataTypeSigned : DataTypeUnsigned);
                channelDatatypeAndLength = BitConverter.ToInt32(new byte[] { channel.SignalSource.NumberSet.ByteLength, numberSetType, DataTypeFreeField3, DataTypeFreeField4 }, 0);
            }

            // Channel N writes to code 730+N; a channel numbered 3 uses code 733.
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexDatatypeAndLength), this._toolBase.CreateNumber(channelDatatypeAndLength));
        }

        /// <summary>
        /// Channels with no source, a virtual source, no number set or a non-IEC address are
        /// skipped. Their segment subindex keeps whatever value the device already held;
        /// WriteChannelDataOffset and WriteChannelHwZone skip the same cases.
        /// </summary>
        private void WriteChannelDataSegment(IChannel channel)
        {
            if (channel?.SignalSource == null)
            {
                return;
            }

            if (channel.SignalSource is IVirtualSignalSource)
            {
                return;
            }

            if (channel.SignalSource.NumberSet == null)
            {
                return;
            }

            if (!(channel.SignalSource.Address is IIec1131VariableAddress address))
            {
                return;
            }

            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexSegment), this._toolBase.CreateNumber(address.Segment));
        }

        private void WriteChannelDataOffset(IChannel channel)
        {
            if (channel?.SignalSource == null)
            {
                return;
            }

            if (channel.SignalSource is IVirtualSignalSource)
            {
                return;
            }

            if (channel.SignalSource.NumberSet == null)
            {
                return;
            }

            if (!(channel.SignalSource.Address is IIec1131VariableAddress address))
            {
                return;
            }

            // The offset is split into two 16-bit words. Offset 0x00012345 writes 0x2345 (9029) to
            // the low subindex and 1 to the high subindex, and UploadChannelConfiguration
            // recombines them as low | high << 16.
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexOffset), this._toolBase.CreateNumber(address.Offset & 0xFFFF));
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexOffsetHigh), this._toolBase.CreateNumber((int)(((uint)address.Offset & 0xFFFF0000) >> 0x10)));
        }

        private void WriteChannelHwZone(IChannel channel)
        {
            if (channel?.SignalSource == null)
            {
                return;
            }

            if (channel.SignalSource is IVirtualSignalSource)
            {
                return;
            }

            if (channel.SignalSource.NumberSet == null)
            {
                return;
            }

            if (!(channel.SignalSource.Address is IIec1131VariableAddress address))
            {
                return;
            }

            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexHWZone), this._toolBase.CreateNumber(address.HWZone));
        }

        /// <summary>
        /// Receives the channel cast to IPlcChannel, so non-PLC channels arrive as null and nothing
        /// is written for them. It does not require a number set or an IEC address, and it writes
        /// task index 0 when the channel has no task context.
        /// </summary>
        private void WriteChannelTaskContext(IPlcChannel channel)
        {
            if (channel?.SignalSource == null)
            {
                return;
            }

            if (channel.SignalSource is IVirtualSignalSource)
            {
                return;
            }

            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexTaskContextIndex), this._toolBase.CreateNumber(channel.TaskContext?.Index ?? 0));
        }

        private void WriteChannelAddressType(IChannel channel)
        {
            if (channel?.SignalSource == null)
            {
                return;
            }

            if (channel.SignalSource is IVirtualSignalSource)
            {
                return;
            }

            // Sources whose address is not an IEC 1131 address get address type 0.
            if (channel.SignalSource?.Address is IIec1131VariableAddress address)
            {
                this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexAddressType), this._toolBase.CreateNumber(address.AddressType));
            }
            else
            {
                this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexAddressType), this._toolBase.CreateNumber(0));
            }
        }

        private void WriteSampleRate(UInt64 sampleRate)
        {
            // The rate is split into bits 0–23 and bits 24–47. For example, 250,000,000
            // (0x0EE6B280) writes 15,118,976 as the low part and 14 as the high part. The upload
            // methods keep only the low 8 bits of the high part.
            int sampleRateLowValue = (int)(sampleRate & 0x00ffffff);
            int sampleRateHighValue = (int)((sampleRate & 0x0000ffffff000000) >> 24);

            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexSampleRateLow), this._toolBase.CreateNumber(sampleRateLowValue));
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexSampleRateHigh), this._toolBase.CreateNumber(sampleRateHighValue));
        }

        private void WriteChannelsDataSize(ulong timebase, ulong sampleRate)
        {
            // Integer arithmetic: timebase 5,000,000 at sample rate 1,000,000 gives 50 + 1 = 51,
            // and the upload turns (51 − 1) / 10 × 1,000,000 back into 5,000,000. A sample rate of
            // 0 throws DivideByZeroException.
            int dataSize = Convert.ToInt32(timebase * 10 / sampleRate + 1);
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexChannelDataSize), this._toolBase.CreateNumber(dataSize));
        }

        private void WriteTriggerCondition()
        {
            // The trigger condition subindex of code 730 is always set to 1.
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexTriggerCondition), this._toolBase.CreateNumber(1));
        }

        private void WriteTriggerDelay(ITrigger trigger)
        {
            int triggerDelay = trigger.Delay;
            // A delay outside -100..400 is replaced by 0 rather than clamped, so 450 becomes 0
            // while -100 and 400 are kept. The upload methods apply the same rule when reading the
            // delay back.
            if (triggerDelay < -100 || triggerDelay > 400)
            {
                triggerDelay = 0;
            }

            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexTriggerDelay), this._toolBase.CreateNumber(triggerDelay));
        }

        /// <summary>
        /// Dispatches on the trigger's type in a fixed order: forced, channel, system event, signal
        /// source, then anything else or null as Off. A trigger implementing several of these
        /// interfaces takes the first branch that matches.
        /// </summary>
        private void WriteTrigger(int index, ITrigger trigger)
        {
            if (trigger is IForcedTrigger)
            {
                // A forced trigger writes only the three mode and value words, so the slot's
                // datatype, address and task context keep their earlier device values.
                this.WriteTriggerValue(index, TriggerMode.Forced, 0);
                return;
            }

            if (trigger is IChannelTrigger channelTrigger)
            {
                // Any edge other than Rising or Falling is written as ValueChanged. The trigger
                // value is converted with ToInt64 before it is packed.
                this.WriteTriggerValueDatatypeAndLength(index, channelTrigger);
                this.WriteTriggerValue(index, channelTrigger.TriggerEdge == TriggerEdge.Rising ? TriggerMode.RisingEdge : (channelTrigger.TriggerEdge == TriggerEdge.Falling ? TriggerMode.FallingEdge : TriggerMode.ValueChanged), channelTrigger.TriggerValue.ToInt64());
                // If the channel's address is not an IEC 1131 address, the cast gives null and
                // WriteTriggerAddress writes nothing.
                this.WriteTriggerAddress(index, channelTrigger.TriggerChannel.SignalSource.Address as IIec1131VariableAddress);
                this.WriteTriggerTaskContext(index, channelTrigger.TriggerChannel as IPlcChannel);
                return;
            }

            if (trigger is ISystemEventTrigger systemEventTrigger)
            {
                // Event names are compared exactly, including case. An unrecognised name is
                // written as a forced trigger.
                if (systemEventTrigger.SystemEvent == SystemEventNameMessage)
                {
                    this.WriteTriggerValue(index, TriggerMode.OnMessage, 0);
                }
                else if (systemEventTrigger.SystemEvent == SystemEventNameWarning)
                {
                    this.WriteTriggerValue(index, TriggerMode.OnWarning, 0);
                }
                else if (systemEventTrigger.SystemEvent == SystemEventNameTrip)
                {
                    this.WriteTriggerValue(index, TriggerMode.OnTrip, 0);
                }
                else if (systemEventTrigger.SystemEvent == SystemEventNameFqsp)
                {
                    this.WriteTriggerValue(index, TriggerMode.OnFqsp, 0);
                }
                else if (systemEventTrigger.SystemEvent == SystemEventNameFail)
                {
                    this.WriteTriggerValue(index, TriggerMode.OnFail, 0);
                }
                else
                {
                    this.WriteTriggerValue(index, TriggerMode.Forced, 0);
                }

                return;
            }

            if (trigger is ISignalSourceTrigger signalSourceTrigger)
            {
                this.WriteTriggerValueDatatypeAndLength(index, signalSourceTrigger);
                this.WriteTriggerValue(index, signalSourceTrigger.TriggerEdge == TriggerEdge.Rising ? TriggerMode.RisingEdge : (signalSourceTrigger.TriggerEdge == TriggerEdge.Falling ? TriggerMode.FallingEdge : TriggerMode.ValueChanged), signalSourceTrigger.TriggerValue.ToInt64());
                this.WriteTriggerAddress(index, signalSourceTrigger.SignalSource.Address as IIec1131VariableAddress);
                // Signal source triggers are not tied to a channel, so their task context is
                // written as 0.
                this.WriteTriggerTaskContext(index, null);
                return;
            }

            // A null or unrecognised trigger clears the slot's datatype to 0 and sets the mode to
            // Off. UploadTriggerConfiguration treats datatype 0 as an empty slot.
            this.WriteTriggerValueDatatypeAndLength(index, null);
            this.WriteTriggerValue(index, TriggerMode.Off, 0);
        }

        private void WriteTriggerValueDatatypeAndLength(int triggerIndex, ITriggerWithValue trigger)
        {
            // Uses the same byte packing as WriteChannelDatatypeAndLength, applied to the trigger
            // value's number set. A trigger without a value writes 0.
            int triggerValueDatatypeAndLength = 0;

            if (trigger?.TriggerValue?.NumberSet != null)
            {
                byte numberSetType = trigger.TriggerValue.NumberSet.IsFloat ? DataTypeFloat : (trigger.TriggerValue.NumberSet.IsSigned ? DataTypeSigned : DataTypeUnsigned);
                triggerValueDatatypeAndLength = BitConverter.ToInt32(new byte[] { trigger.TriggerValue.NumberSet.ByteLength, numberSetType, DataTypeFreeField3, DataTypeFreeField4 }, 0);
            }

            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTriggerDatatypeAndLength), this._toolBase.CreateNumber(triggerValueDatatypeAndLength));
        }

        private void WriteTriggerValue(int triggerIndex, TriggerMode mode, long value)
        {
            // The first word holds the mode in bits 16 and up and the low 16 bits of the value
            // below them. Mode RisingEdge (1) with value 300 writes 0x0001012C (65,836) here and 0
            // to both following words.
            int triggerMode = Convert.ToInt32(mode, CultureInfo.InvariantCulture);
            triggerMode <<= 0x10;
            triggerMode |= Convert.ToInt32(value & 0xffff, CultureInfo.InvariantCulture);
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTrigger), this._toolBase.CreateNumber(triggerMode));
            // The second word holds value bits 16–39. For value -1 it is 0xFFFFFF (16,777,215).
            triggerMode = Convert.ToInt32((value & 0x000000ffffff0000) >> 0x10);
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTrigger + 1), this._toolBase.CreateNumber(triggerMode));
            // The third word holds value bits 40–63. The shift on a long is arithmetic, so for
            // value -1 this writes -1, and UploadTriggerConfiguration reassembles the three words
            // into -1 again.
            triggerMode = Convert.ToInt32((value & unchecked((long)0xffffff0000000000)) >> 0x28);
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTrigger + 2), this._toolBase.CreateNumber(triggerMode));
        }

        private void WriteTriggerAddress(int triggerIndex, IIec1131VariableAddress address)
        {
            if (address == null)
            {
                // not writing address type here, as it is null as well
                return;
            }

            // Writes HW zone, segment, the offset split into 16-bit halves, and the address type,
            // all under the slot's trigger subindices.
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTriggerHWZone), this._toolBase.CreateNumber(address.HWZone));
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTriggerSegment), this._toolBase.CreateNumber(address.Segment));
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTriggerOffset), this._toolBase.CreateNumber(address.Offset & 0xFFFF));
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTriggerOffsetHigh), this._toolBase.CreateNumber((int)(((uint)address.Offset & 0xFFFF0000) >> 0x10)));
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTriggerAddressType), this._toolBase.CreateNumber(address.AddressType));
        }

        private void WriteTriggerTaskContext(int triggerIndex, IPlcChannel channel)
        {
            // A null channel or a channel without a task context writes task index 0.
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTriggerTaskContextIndex), channel?.TaskContext == null ? this._toolBase.CreateNumber(0) : this._toolBase.CreateNumber(channel.TaskContext.Index));
        }

        public void StartCharging()
        {
            // Charging is the state WriteOscillogramSettings and UploadOscillogramData leave the
            // device in after a successful run.
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(CommandNo, IndexCommand), this._toolBase.CreateNumber(CommandCharging));
        }

        public void StartRecording()
        {
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(CommandNo, IndexCommand), this._toolBase.CreateNumber(CommandRecording));
        }

        public void StopRecording()
        {
            this.DeviceAdapter.WriteParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(CommandNo, IndexCommand), this._toolBase.CreateNumber(CommandStateInterrupted));
        }

        /// <summary>
        /// Maps the packed datatype word of a channel to a type name for GetNumberSet. The low byte
        /// is the byte length and the next byte the type code (0 unsigned, 1 signed, 2 float), as
        /// written by WriteChannelDatatypeAndLength. Unlisted words give the empty string.
        /// </summary>
        private string ReadChannelDataType(IChannel channel)
        {
            if (channel == null)
            {
                return string.Empty;
            }

            // This is a separate device read; UploadChannelConfiguration calls it only when no
            // loaded list contains the channel's address.
            int channelDataType = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + (int)channel.Number, DataIndexDatatypeAndLength)).ToInt32();

            // BOOL
            if (channelDataType == 0x00000001)
            {
                return "BOOL";
            }

            // SINT
            if (channelDataType == 0x00000101)
            {
                // 0x0101 is byte length 1 with type code 1.
                return "SINT";
            }

            // UINT
            if (channelDataType == 0x00000002)
            {
                return "UINT";
            }

            // INT
            if (channelDataType == 0x00000102)
            {
                return "INT";
            }

            // UDINT
            if (channelDataType == 0x00000004)
            {
                return "UDINT";
            }

            // DINT
            if (channelDataType == 0x00000104)
            {
                return "DINT";
            }

            // LINT
            if (channelDataType == 0x00000008)
            {
                return "LINT";
            }

            // ULINT
            if (channelDataType == 0x00000108)
            {
                return "ULINT";
            }

            // DOUBLE
            if (channelDataType == 0x00000208)
            {
                // 0x0208 is byte length 8 with the float type code 2.
                return "DOUBLE";
            }

            return string.Empty;
        }

        public OscilloscopeStates ReadOscilloscopeStatus()
        {
            try
            {
                // Reads the status word from code 739 subindex 13. Only a CommunicationException
                // is turned into the Error state; any other exception reaches the caller.
                return this.TranslateDeviceValue(this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo739, DataIndexOscilloscopeState)));
            }
            catch (CommunicationException e)
            {
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorReadingOscilloscopeState, e);
                return OscilloscopeStates.Error;
            }
        }

        public OscilloscopeStates TranslateDeviceValue(INumber number)
        {
            if (number == null)
            {
                throw new ArgumentNullException(nameof(number));
            }

            // The status word is converted to uint with the invariant culture, and bits 0 to 5 are
            // OR-ed onto Ready. Bit 0 means finished, bits 1 and 5 recording, bit 2 canceled, bits
            // 3 and 4 triggered; higher bits are ignored. A word of 9 therefore gives Ready |
            // RecordingFinished | Triggered.
            uint deviceValue = Convert.ToUInt32(number.Value, CultureInfo.InvariantCulture);
            OscilloscopeStates retValue = OscilloscopeStates.Ready;

            if (IsBitSet(deviceValue, 0))
            {
                retValue |= OscilloscopeStates.RecordingFinished;
            }

            if (IsBitSet(deviceValue, 1))
            {
                retValue |= OscilloscopeStates.Recording;
            }

            if (IsBitSet(deviceValue, 2))
            {
                retValue |= OscilloscopeStates.Canceled;
            }

            if (IsBitSet(deviceValue, 3))
            {
                retValue |= OscilloscopeStates.Triggered;
            }

            if (IsBitSet(deviceValue, 4))
            {
                retValue |= OscilloscopeStates.Triggered;
            }

            if (IsBitSet(deviceValue, 5))
            {
                retValue |= OscilloscopeStates.Recording;
            }

            return retValue;
        }

        public bool CheckIfDeviceIsRecording()
        {
            // Each call reads the status from the device again.
            return this.CheckIfDeviceIsRecording(this.ReadOscilloscopeStatus());
        }

        /// <summary>
        /// The device counts as recording only when it is neither Ready nor Error, has no Triggered
        /// flag, and has not yet finished the recording.
        /// </summary>
        public bool CheckIfDeviceIsRecording(OscilloscopeStates state)
        {
            switch (state)
            {
                case OscilloscopeStates.Ready:
                case OscilloscopeStates.Error:
                    return false;
                default:
                    // For example, a status word of 2 sets only Recording and counts as recording.
                    // A word of 10 adds Triggered and a word of 3 adds RecordingFinished, so both
                    // count as not recording.
                    if (state.HasFlag(OscilloscopeStates.Triggered))
                    {
                        return false;
                    }

                    return !state.HasFlag(OscilloscopeStates.RecordingFinished);
            }
        }

        public bool CheckIfRecordingConfigurationIsAllowed()
        {
            if (this.DeviceAdapter.ConnectionState == ConnectionState.Connected)
            {
                return true;
            }

            // When disconnected, a non-cancelable message is shown and the result is false in
            // every case.
            IViewContainerPopupDialog popupView = this._toolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(this._toolBase);
            ISimpleRequestView requestView = this._toolBase.ViewFactory.CreateView<ISimpleRequestView>(this._toolBase);
            requestView.RequestText = Resources.ConfigurationOnlinePossibleOnly;
            popupView.Title = Resources.Oscilloscope;
            popupView.View = requestView;
            popupView.IsCancelable = false;
            popupView.ShowPopupDialog();

            return false;
        }

        public void UploadOscillogramData(IOnlineOscillogram oscillogram)
        {
            // Full upload: settings and recorded samples.
            this.UploadOscillogramData(oscillogram, false);
        }

        public void UploadOscillogramSettings(IOnlineOscillogram oscillogram)
        {
            // Settings-only upload: the same transfer runs, but no samples are decoded. Channels
            // therefore end up with empty recorded value lists.
            this.UploadOscillogramData(oscillogram, true);
        }

        /// <summary>
        /// Reads the device's setup and, optionally, its recorded samples into the oscillogram.
        /// Channel sources come first, then the data file, sample rate, timebase, trigger and
        /// delay. The setup is backed up, the sample blocks are decoded, and charging restarts.
        /// Errors are shown to the user and not rethrown. A null oscillogram throws
        /// ArgumentNullException before anything changes.
        /// </summary>
        private void UploadOscillogramData(IOnlineOscillogram oscillogram, bool loadSettingsOnly)
        {
            if (oscillogram == null)
            {
                throw new ArgumentNullException(nameof(oscillogram));
            }

            try
            {
                // The busy cursor and the disabled toolbar hints are restored in the finally
                // block.
                this._toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Busy;
                this._toolBase.OscilloscopeControl.ToolBarView.IsUserHintReactive = false;

                foreach (IChannel channel in oscillogram.Channels)
                {
                    if (channel.SignalSource is IVirtualSignalSource)
                    {
                        continue;
                    }

                    // Recorded values are cleared first, so a failed or partial upload leaves
                    // empty channels rather than stale samples. Virtual channels keep theirs.
                    channel.RecordedValues = new List<IRecordedValue>().AsReadOnly();
                }

                oscillogram.Trigger.Delay = 0;
                oscillogram.Trigger.TriggerIndex = 0;
                // The channel sources must be set before the data is decoded, because block sizes
                // and value decoding use each channel's number set.
                this.UploadChannelConfiguration(oscillogram);
                byte[] data;

                // 9400 Premium has always the latest firmware
                if (this.DeviceAdapter.GetEncodedType().ToUpperInvariant().StartsWith("E94AFPB", StringComparison.CurrentCulture))
                {
                    // Devices whose encoded type starts with this prefix always deliver the
                    // compressed file. Data stays null when no finished recording is available.
                    data = this.CheckIfOscillogramIsAvailable() ? LzwReader.Unzip(this.DeviceAdapter.UploadFile(OscillogramZippedDeviceFilename)) : null;
                }
                else
                {
                    Version minCompressedDataSupportVersion = new Version(5, 0);
                    // Other devices deliver the compressed file from firmware 5.0 on and the raw
                    // file before that. Both paths leave data null when
                    // CheckIfOscillogramIsAvailable is false.
                    data = this.CheckIfOscillogramIsAvailable() ? (this.DeviceAdapter.FirmwareVersion() >= minCompressedDataSupportVersion ? LzwReader.Unzip(this.DeviceAdapter.UploadFile(OscillogramZippedDeviceFilename)) : this.DeviceAdapter.UploadFile(OscillogramDeviceFilename)) : null;
                }

                /*
                * Reset Mouse here due a popup may have opened in upload.. this also includes loading application moules!
                */
                this._toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Busy;
                // A one-based index of the oldest sample in the device's ring buffer; a value of 0
                // is treated as 1.
                int startIndex = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo739, DataIndexTransferBlockSize1)).ToInt32();
                startIndex = startIndex == 0 ? 1 : startIndex;

                // Number of samples stored per channel; it sets both the value block size and the
                // quality block size.
                uint memoryDepth = Convert.ToUInt32(this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo739, DataIndexRecordingDataMemorySize)).Value, CultureInfo.InvariantCulture);
                int triggerIndex = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo739, DataIndexTriggerIndex)).ToInt32();
                // This is the value WriteChannelsDataSize wrote; it is turned back into a timebase
                // below.
                int dataMemorySpaceNeeded = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexChannelDataSize)).ToInt32();

                int sampleRateLow = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexSampleRateLow)).ToInt32() & 0x00ffffff;
                int sampleRateHigh = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexSampleRateHigh)).ToInt32() & 0x000000ff;
                // Only the low 8 bits of the high part are used. Parts 15,118,976 and 14 recombine
                // to 250,000,000.
                oscillogram.SampleRate = (ulong)sampleRateLow | ((ulong)sampleRateHigh << 24);
                // Reverses WriteChannelsDataSize with truncation: a data size of 56 at 1,000,000
                // gives (55 / 10) × 1,000,000 = 5,000,000. The search below then rounds this up to
                // an allowed timebase.
                ulong lastTimebase = (ulong)((dataMemorySpaceNeeded - 1) / 10) * oscillogram.SampleRate;

                // search bigger timebase
                IEnumerable<ulong> caledTimebaseList = this.CalculateAllowedTimeBaseValues(oscillogram);
                // The allowed list for a single oscillogram is ascending, so the first value ≥
                // lastTimebase is the smallest fitting one. If none fits, the computed value is
                // kept.
                ulong realTimebase = lastTimebase;
                foreach (ulong timebase in caledTimebaseList)
                {
                    if (timebase >= lastTimebase)
                    {
                        realTimebase = timebase;
                        break;
                    }
                }

                oscillogram.TimeBase = realTimebase;
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                // The trigger starts as forced. Off, Forced and unknown modes keep it, and so does
                // an edge slot whose source cannot be found.
                oscillogram.Trigger = this._toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();

                // The mode sits in bits 16–23 of the first trigger word of slot 1, as
                // WriteTriggerValue packs it.
                int channelTriggerIndex1TriggerMode = (this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo731, DataIndexTrigger)).ToInt32() >> 0x10) & 0xff;

                if (channelTriggerIndex1TriggerMode == (int)TriggerMode.OnMessage)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameMessage;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (channelTriggerIndex1TriggerMode == (int)TriggerMode.OnWarning)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameWarning;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (channelTriggerIndex1TriggerMode == (int)TriggerMode.OnFail)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameFail;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (channelTriggerIndex1TriggerMode == (int)TriggerMode.OnFqsp)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameFqsp;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (channelTriggerIndex1TriggerMode == (int)TriggerMode.OnTrip)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameTrip;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (channelTriggerIndex1TriggerMode == (int)TriggerMode.RisingEdge || channelTriggerIndex1TriggerMode == (int)TriggerMode.FallingEdge || channelTriggerIndex1TriggerMode == (int)TriggerMode.ValueChanged)
                {
                    // Edge modes rebuild a channel or signal source trigger from slot 1's address
                    // and set point.
                    this.UploadTriggerConfiguration(DataIndex1, oscillogram, channelTriggerIndex1TriggerMode);
                }

                int triggerDelay = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexTriggerDelay)).ToInt32();
                // Same range rule as WriteTriggerDelay: values outside -100..400 become 0.
                if (triggerDelay > 400 || triggerDelay < -100)
                {
                    triggerDelay = 0;
                }

                oscillogram.Trigger.Delay = triggerDelay;
                oscillogram.Trigger.TriggerIndex = triggerIndex;
                // The setup is backed up before sample decoding, so it is saved even when the data
                // step below returns early.
                oscillogram.BackupSetup();

                if (data != null)
                {
                    // When the stored data size is smaller than the memory depth, the method
                    // returns here. It then skips decoding, IsUploaded, the second backup and
                    // StartCharging; the finally block still restores the cursor.
                    if (dataMemorySpaceNeeded < memoryDepth)
                    {
                        return;
                    }

                    // The data file holds a value block per active channel, each padded to a
                    // multiple of 4 bytes. After all value blocks come unpadded quality blocks of
                    // one byte per sample. numberSetOffset collects the padded value sizes, so the
                    // quality loop below knows where quality starts.
                    int numberSetOffset = 0;
                    int systemOffset = 0;
                    int blockPadding = 0;
                    List<byte> dataOffsetValues = new List<byte>();

                    foreach (IChannel channel in oscillogram.Channels)
                    {
                        if (channel.SignalSource == null || channel.SignalSource is IVirtualSignalSource)
                        {
                            continue;
                        }

                        // With 2-byte values and a depth of 4, the block is 8 bytes. A 3-byte
                        // block would be padded to 4.
                        int dataBlockSize = channel.SignalSource.NumberSet.ByteLength * (int)memoryDepth;
                        numberSetOffset += GetNextMultipleOfN(4, dataBlockSize);

                        // The copy starts at the oldest sample. With 2-byte values, depth 4 and
                        // start index 3, reading begins at byte 4 and takes bytes 4, 5, 6, 7, 0,
                        // 1, 2, 3, so samples come out oldest first.
                        int dataIndex = (startIndex - 1) * channel.SignalSource.NumberSet.ByteLength;

                        // enter loop for each of the sample values
                        for (int dataWriting = 1; dataWriting <= dataBlockSize; dataWriting++)
                        {
                            dataOffsetValues.Add(data[systemOffset + dataIndex]);
                            dataIndex = (dataIndex + 1) % dataBlockSize;
                        }

                        // The source position moves by the padded size, while the copied bytes are
                        // appended without padding.
                        int currentDataBlockLength = GetNextMultipleOfN(4, dataBlockSize);
                        blockPadding = dataBlockSize - currentDataBlockLength;
                        systemOffset += currentDataBlockLength;
                    }

                    // channelData holds the value blocks back to back without padding, in channel
                    // order.
                    byte[] channelData = dataOffsetValues.ToArray();
                    systemOffset = 0;
                    List<byte> qualityValues = new List<byte>();

                    foreach (IChannel channel in oscillogram.Channels)
                    {
                        if (channel.SignalSource == null || channel.SignalSource is IVirtualSignalSource)
                        {
                            continue;
                        }

                        int qualityDataIndex = startIndex - 1;

                        for (int i = 1; i <= memoryDepth; i++)
                        {
                            // Quality bytes wrap at the memory depth, starting at the same oldest
                            // sample as the values. The quality block of the k-th active channel
                            // begins k × depth bytes after numberSetOffset.
                            qualityValues.Add(data[systemOffset + qualityDataIndex + numberSetOffset]);

                            qualityDataIndex = (int)((qualityDataIndex + 1) % memoryDepth);
                        }

                        systemOffset += (int)memoryDepth;
                    }

                    if (!loadSettingsOnly)
                    {
                        int offsetValue = 0;
                        int qualityIndex = 0;
                        foreach (IChannel channel in oscillogram.Channels)
                        {
                            if (channel.SignalSource == null || channel.SignalSource is IVirtualSignalSource)
                            {
                                continue;
                            }

                            // The Select is lazy, but ToList runs it at once, so qualityIndex
                            // advances in sample order. Its value then carries over to the next
                            // channel, matching the quality list built in the same channel order.
                            List<IRecordedValue> recValues = this.ReadChannelDataPoints(channelData, offsetValue, memoryDepth, channel.SignalSource.NumberSet).Select(value => new RecordedValue { Value = channel.SignalSource.NumberSet.CreateNumber(value), Quality = qualityValues[qualityIndex++] }).Cast<IRecordedValue>().ToList();
                            channel.RecordedValues = recValues.AsReadOnly();
                            // The offset moves by the unpadded block size, because channelData
                            // holds no padding.
                            offsetValue += Convert.ToInt32(channel.SignalSource.NumberSet.ByteLength * memoryDepth);
                        }
                    }
                }

                Tools.InitializeTriggerSetPointValue(this._toolBase, oscillogram.Trigger as ITriggerWithValue, 3);

                // Identification data is taken from the tool base's facade adapter.
                oscillogram.DeviceIdentificationData = this._toolBase.DeviceFacade.DeviceAdapter.DeviceIdentificationData;
                oscillogram.IsUploaded = true;
                // The setup is backed up a second time, now with the recorded values and the
                // upload markers in place.
                oscillogram.BackupSetup();
                oscillogram.UploadTime = DateTime.Now;
                oscillogram.IsChangedByUser = false;
                oscillogram.InitializeCursorPositions();

                // start stopped oscilloscope charging again
                this.StartCharging();
            }
            catch (Exception e)
            {
                // Any exception, including one from a device read, is shown as an upload error and
                // not rethrown. Charging is not restarted in that case.
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram, e);
            }
            finally
            {
                // Runs on success, after an early return and after an error alike.
                this._toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
                this._toolBase.OscilloscopeControl.ToolBarView.IsUserHintReactive = true;
            }
        }

        /// <summary>
        /// Rebuilds every channel's signal source from its device address. It uses a copy of a
        /// matching source from the loaded lists, a new generic source when only the type is known,
        /// or null. It also restores PLC task contexts. UploadOscillogramData and
        /// UploadConfiguration call it before trigger and data handling.
        /// </summary>
        private void UploadChannelConfiguration(IOnlineOscillogram oscillogram)
        {
            // Loading the lists can open dialogs or upload files on a cache miss. The formulae
            // list is excluded because formulas have no device address.
            ReadOnlyCollection<ISignalSourceCollection> sourceCollections = this.GetAllSignalSourceCollections(false);

            foreach (IChannel channel in oscillogram.Channels)
            {
                int dataOffset = DataNo730 + (int)channel.Number;

                // A packed datatype of 0 marks an inactive channel. Only virtual sources survive
                // this; other channels lose their source.
                if (this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexDatatypeAndLength)).IsEqualTo(0))
                {
                    // data type and length both being 0 means no channel active.
                    // Since virtual sources are not existing in device, we set source to null, but virtual source is allowed to keep the source
                    if (!(channel.SignalSource is IVirtualSignalSource))
                    {
                        channel.SignalSource = null;
                    }

                    continue;
                }

                INumber hwZone = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexHWZone));
                INumber segment = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexSegment));
                INumber offsetLow = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexOffset));
                INumber offsetHigh = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexOffsetHigh));
                INumber taskContext = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexTaskContextIndex));
                INumber addressType = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexAddressType));

                // The offset halves are rejoined: low 0x2345 and high 1 give 0x12345.
                int entireOffset = offsetLow.ToInt32() | (offsetHigh.ToInt32() << 0x10);

                IIec1131VariableAddress address = this._toolBase.ModelFactory.CreateAddress<IIec1131VariableAddress>(hwZone.ToInt32(), segment.ToInt32(), entireOffset, addressType.ToInt32());

                ISignalSource foundSource = null;
                // Lists are searched in the order GetAllSignalSourceCollections returns them, and
                // the first hit wins.
                foreach (ISignalSourceCollection sourceCollection in sourceCollections)
                {
                    foundSource = sourceCollection[address];
                    if (foundSource != null)
                    {
                        break;
                    }
                }

                // COPY existing source from collection
                // ------------------------------------
                if (foundSource != null)
                {
                    // A clone is used, so later channel edits do not change the source held in the
                    // cached list.
                    foundSource = foundSource.Clone();
                }
                // CREATE new source
                // ------------------------------------
                else
                {
                    // Without a matching list entry, a source is built from the channel's device
                    // datatype. An unknown type leaves foundSource null.
                    string dataType = this.ReadChannelDataType(channel);

                    INumberSet numberSet = this._toolBase.GetNumberSet(dataType);

                    // known data type to set channel as can be handled as number set
                    if (numberSet != null)
                    {
                        // The generated name combines the type with the address text, for example
                        // "INT [" + address text + "]", and the limits span the number set's full
                        // range.
                        IScalableSignalSource source = this._toolBase.ModelFactory.CreateSignalSource<IScalableSignalSource>(
                            dataType + " [" + address.AsText() + "]",
                            numberSet,
                            address,
                            numberSet.MinValue,
                            numberSet.MaxValue,
                            string.Empty);

                        /*
                         * Handle bool as 0-1 range other wise Convert.ToDouble may fail
                         */
                        if (numberSet.IsBool)
                        {
                            // Boolean sets get fixed defaults of 0 and 1 instead of converting
                            // MinValue and MaxValue to double.
                            source.DefaultLowerLimit = this._toolBase.CreateNumber(0d);
                            source.DefaultUpperLimit = this._toolBase.CreateNumber(1d);
                        }
                        else
                        {
                            // use min max values as fallback until update from a configuration is applied by user
                            source.DefaultLowerLimit = this._toolBase.CreateNumber(Convert.ToDouble(numberSet.MinValue.Value, CultureInfo.InvariantCulture));
                            source.DefaultUpperLimit = this._toolBase.CreateNumber(Convert.ToDouble(numberSet.MaxValue.Value, CultureInfo.InvariantCulture));
                        }

                        foundSource = source;
                    }
                }

                // APPLY source to channel
                // ------------------------------------
                if (foundSource != null && channel.SignalSource != null)
                {
                    // A channel that already holds a source with an equal address keeps it, so
                    // local settings on that source survive. Otherwise the channel takes
                    // foundSource, which may be null.
                    if (!foundSource.Address.IsEqual(channel.SignalSource.Address))
                    {
                        channel.SignalSource = foundSource;
                    }
                }
                else
                {
                    // no source found, to map the values to, so set null
                    channel.SignalSource = foundSource;
                }

                // Scaling is refreshed after upload only when the source allows configuration and
                // asks for it.
                if (channel.SignalSource is IConfigurableScaling configurableScaling && configurableScaling.IsConfigurationEnabled && configurableScaling.ConfigureScalingAfterUpload)
                {
                    configurableScaling.UpdateScalingValues();
                }

                if (foundSource != null)
                {
                    // The task context is looked up by index in the task list of the found
                    // source's parent PLC collection. It becomes null when the parent is not a PLC
                    // collection or no task has that index. LoadedTaskContext is set to the same
                    // value.
                    if (channel is IPlcChannel plcChannel)
                    {
                        // TaskContext has to be provided from plcsource list
                        IPlcSignalSourceCollection plcSource = foundSource.Parent as IPlcSignalSourceCollection;

                        // TaskContext assignment from uploaded device data
                        plcChannel.TaskContext = plcSource?.Tasks.FirstOrDefault(x => x.Index == taskContext.ToInt32());

                        // Reset loaded context for renderer.
                        plcChannel.LoadedTaskContext = plcChannel.TaskContext;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds an edge trigger from one device trigger slot. It reads the slot's address and
        /// set point, finds the source with that address, and prefers a channel trigger on a
        /// matching PLC channel over a signal source trigger. When the slot is empty or no source
        /// matches, the oscillogram keeps its current trigger.
        /// </summary>
        private void UploadTriggerConfiguration(int triggerIndex, IOnlineOscillogram oscillogram, int mode)
        {
            int dataOffset = DataNo730 + triggerIndex;

            // A packed datatype of 0 marks an empty slot.
            if (this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexTriggerDatatypeAndLength)).IsEqualTo(0))
            {
                return;
            }

            INumber hwZone = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexTriggerHWZone));
            INumber segment = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexTriggerSegment));
            INumber offsetLow = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexTriggerOffset));
            INumber offsetHigh = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexTriggerOffsetHigh));
            INumber taskContext = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexTriggerTaskContextIndex));
            INumber addressType = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(dataOffset, DataIndexTriggerAddressType));

            int entireOffset = offsetLow.ToInt32() | (offsetHigh.ToInt32() << 0x10);

            IIec1131VariableAddress address = this._toolBase.ModelFactory.CreateAddress<IIec1131VariableAddress>(hwZone.ToInt32(), segment.ToInt32(), entireOffset, addressType.ToInt32());

            // Uses the same list search as UploadChannelConfiguration, so it can also open dialogs
            // on a cache miss.
            ISignalSourceCollection[] sourceCollections = this.GetAllSignalSourceCollections(false).ToArray();
            ISignalSource foundSource = null;

            foreach (ISignalSourceCollection sourceCollection in sourceCollections)
            {
                foundSource = sourceCollection[address];
                if (foundSource != null)
                {
                    break;
                }
            }

            if (foundSource == null)
            {
                return;
            }

            // Reverses WriteTriggerValue: the low 16 bits come from the first word, bits 16–39
            // from the second and bits 40–63 from the third. Words 0x1012C, 0 and 0 give 300, and
            // words 0x1FFFF, 0xFFFFFF and -1 give -1.
            long setPointLow = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTrigger)).ToInt64() & 0xffff;
            long setPointMid = (this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTrigger + 1)).ToInt64() << 0x10) & 0x00ffffff0000;
            long setPointHigh = (this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730 + triggerIndex, DataIndexTrigger + 2)).ToInt64() << 0x28) & unchecked((long)0xffffff0000000000);
            long setPoint = setPointLow | setPointMid | setPointHigh;
            // Mode ValueChanged, like any mode other than Falling or Rising, becomes
            // TriggerEdge.Changing.
            TriggerEdge edge = mode == (int)TriggerMode.FallingEdge ? TriggerEdge.Falling : (mode == (int)TriggerMode.RisingEdge ? TriggerEdge.Rising : TriggerEdge.Changing);

            foreach (IChannel channel in oscillogram.Channels)
            {
                if (!(channel is IPlcChannel plcChannel))
                {
                    continue;
                }

                // A channel without a task context matches only task index 0; a channel with one
                // needs the same index.
                if (plcChannel.TaskContext == null && taskContext.ToInt32() != 0)
                {
                    continue;
                }

                if (plcChannel.TaskContext != null && plcChannel.TaskContext.Index != taskContext.ToInt32())
                {
                    continue;
                }

                // The channel must hold an IEC 1131 source with the found source's name and an
                // equal address.
                if (!(plcChannel.SignalSource is IIec1131VariableSignalSource iec1131VariableSignalSource) || iec1131VariableSignalSource.Name != foundSource.Name || !iec1131VariableSignalSource.Address.IsEqual(foundSource.Address))
                {
                    continue;
                }

                // The first matching PLC channel becomes the trigger channel, and the set point is
                // created in that channel's number set.
                IChannelTrigger trigger = this._toolBase.ModelFactory.CreateTrigger<IChannelTrigger>();
                trigger.TriggerChannel = plcChannel;
                trigger.TriggerEdge = edge;
                trigger.TriggerValue = plcChannel.SignalSource.NumberSet.CreateNumber(setPoint);
                oscillogram.Trigger = trigger;

                // Found a valid channel!
                return;
            }

            // If no channel carries the variable, the trigger refers to the found source directly.
            ISignalSourceTrigger signalSourceTrigger = this._toolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>();
            signalSourceTrigger.SignalSource = foundSource;
            signalSourceTrigger.TriggerEdge = edge;
            signalSourceTrigger.TriggerValue = signalSourceTrigger.SignalSource.NumberSet.CreateNumber(setPoint);
            oscillogram.Trigger = signalSourceTrigger;
        }

        /// <summary>
        /// Reads only the device setup into the oscillogram: channel sources, sample rate,
        /// timebase, trigger and delay. It does not transfer the data file or set the trigger
        /// index, and it neither backs up the setup nor restarts charging. Errors are shown to the
        /// user and not rethrown.
        /// </summary>
        public void UploadConfiguration(IOnlineOscillogram oscillogram)
        {
            if (oscillogram == null)
            {
                throw new ArgumentNullException(nameof(oscillogram));
            }

            // A value count of 0 is rejected before any device access.
            if (oscillogram.ValueCount == 0)
            {
                throw new ArgumentException("Sample value count is configured as 0.", nameof(oscillogram));
            }

            try
            {
                this._toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Busy;

                this.UploadChannelConfiguration(oscillogram);

                // Same decoding of data size, sample rate and timebase as in
                // UploadOscillogramData.
                int dataMemorySpaceNeeded = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexChannelDataSize)).ToInt32();
                int sampleRateLow = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexSampleRateLow)).ToInt32() & 0x00ffffff;
                int sampleRateHigh = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexSampleRateHigh)).ToInt32() & 0x000000ff;
                oscillogram.SampleRate = (ulong)sampleRateLow | ((ulong)sampleRateHigh << 24);
                ulong lastTimebase = (ulong)((dataMemorySpaceNeeded - 1) / 10) * oscillogram.SampleRate;

                // search bigger timebase...
                IEnumerable<ulong> allowedTimebases = this.CalculateAllowedTimeBaseValues(oscillogram);
                ulong realTimebase = lastTimebase;
                foreach (ulong timebase in allowedTimebases)
                {
                    if (timebase >= lastTimebase)
                    {
                        realTimebase = timebase;
                        break;
                    }
                }

                oscillogram.TimeBase = realTimebase;
                oscillogram.ViewTimeBase = oscillogram.TimeBase;

                oscillogram.Trigger = this._toolBase.ModelFactory.CreateTrigger<IForcedTrigger>();

                // The trigger mode is read from slot 1 exactly as in UploadOscillogramData, with
                // the forced trigger kept for Off, Forced and unknown modes.
                int triggerMode = (this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo731, DataIndexTrigger)).ToInt32() >> 0x10) & 0xff;

                if (triggerMode == (int)TriggerMode.OnMessage)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameMessage;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (triggerMode == (int)TriggerMode.OnWarning)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameWarning;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (triggerMode == (int)TriggerMode.OnFail)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameFail;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (triggerMode == (int)TriggerMode.OnFqsp)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameFqsp;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (triggerMode == (int)TriggerMode.OnTrip)
                {
                    ISystemEventTrigger systemEventTrigger = this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>();
                    systemEventTrigger.SystemEvent = SystemEventNameTrip;
                    oscillogram.Trigger = systemEventTrigger;
                }
                else if (triggerMode == (int)TriggerMode.RisingEdge || triggerMode == (int)TriggerMode.FallingEdge || triggerMode == (int)TriggerMode.ValueChanged)
                {
                    this.UploadTriggerConfiguration(DataIndex1, oscillogram, triggerMode);
                }

                // Delays outside -100..400 become 0, as when writing.
                int triggerDelay = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo730, DataIndexTriggerDelay)).ToInt32();
                if (triggerDelay > 400 || triggerDelay < -100)
                {
                    triggerDelay = 0;
                }

                oscillogram.Trigger.Delay = triggerDelay;

                Tools.InitializeTriggerSetPointValue(this._toolBase, oscillogram.Trigger as ITriggerWithValue, 3);
            }
            catch (Exception e)
            {
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(Resources.ErrorUploadingOscillogram, e);
            }
            finally
            {
                this._toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
            }
        }

        /// <summary>
        /// Rounds value up to the next multiple of n: 6 becomes 8, 8 stays 8 and 0 stays 0.
        /// </summary>
        private static int GetNextMultipleOfN(int n, int value)
        {
            int tmp = value % n;

            if (tmp != 0)
            {
                value += (n - tmp);
            }

            return value;
        }

        /// <summary>
        /// Decodes dataLength consecutive samples from offset, using the number set's byte length,
        /// sign and float flag. BitConverter reads in machine byte order. Byte lengths other than
        /// 1, 2, 4 and 8 give no values. A read past the array end is reported quietly, and the
        /// samples decoded so far are returned.
        /// </summary>
        private IEnumerable<INumber> ReadChannelDataPoints(byte[] sourceByteArray, int offset, uint dataLength, INumberSet numberSet)
        {
            List<INumber> channelData = new List<INumber>();

            try
            {
                if (sourceByteArray == null)
                {
                    return channelData;
                }

                if (numberSet.IsSigned)
                {
                    switch (numberSet.ByteLength)
                    {
                        case 1:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    // The byte is cast to sbyte first, so 0xFF decodes as -1 and
                                    // not 255.
                                    channelData.Add(numberSet.CreateNumber((int)((sbyte)sourceByteArray[offset])));
                                    offset++;
                                }

                                break;
                            }

                        case 2:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    channelData.Add(numberSet.CreateNumber(BitConverter.ToInt16(sourceByteArray, offset)));
                                    offset += 2;
                                }

                                break;
                            }

                        case 4:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    // At 4 bytes, a float set is read as a single and widened to
                                    // double; otherwise it is read as Int32.
                                    channelData.Add(numberSet.IsFloat ? numberSet.CreateNumber((double)BitConverter.ToSingle(sourceByteArray, offset)) : numberSet.CreateNumber(BitConverter.ToInt32(sourceByteArray, offset)));
                                    offset += 4;
                                }

                                break;
                            }

                        case 8:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    channelData.Add(numberSet.IsFloat ? numberSet.CreateNumber(BitConverter.ToDouble(sourceByteArray, offset)) : numberSet.CreateNumber(BitConverter.ToInt64(sourceByteArray, offset)));
                                    offset += 8;
                                }

                                break;
                            }

                        default:
                            break;
                    }
                }
                else if (!numberSet.IsSigned)
                {
                    switch (numberSet.ByteLength)
                    {
                        case 1:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    // Unsigned single bytes are taken as they are, 0 to 255.
                                    channelData.Add(numberSet.CreateNumber(sourceByteArray[offset]));
                                    offset++;
                                }

                                break;
                            }

                        case 2:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    channelData.Add(numberSet.CreateNumber(BitConverter.ToUInt16(sourceByteArray, offset)));
                                    offset += 2;
                                }

                                break;
                            }

                        case 4:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    channelData.Add(numberSet.IsFloat ? numberSet.CreateNumber((double)BitConverter.ToSingle(sourceByteArray, offset)) : numberSet.CreateNumber(BitConverter.ToUInt32(sourceByteArray, offset)));
                                    offset += 4;
                                }

                                break;
                            }

                        case 8:
                            {
                                for (int i = 0; i < dataLength; i++)
                                {
                                    channelData.Add(numberSet.IsFloat ? numberSet.CreateNumber(BitConverter.ToDouble(sourceByteArray, offset)) : numberSet.CreateNumber(BitConverter.ToUInt64(sourceByteArray, offset)));
                                    offset += 8;
                                }

                                break;
                            }

                        default:
                            break;
                    }
                }

                return channelData;
            }
            catch (Exception e)
            {
                // The partial list is returned, so the channel gets fewer recorded values than the
                // memory depth.
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError("Reading channel data failed.", e);

                return channelData;
            }
        }

        private static bool IsBitSet(uint statusValue, short bitNumber)
        {
            // Bit 0 is the lowest bit: a status of 9 has bits 0 and 3 set.
            return (statusValue & (1L << bitNumber)) != 0;
        }

        public bool CheckIfOscillogramIsAvailable()
        {
            // No status read is attempted while disconnected; a recording counts as available only
            // when the finished flag is set.
            if (this.DeviceAdapter.ConnectionState != ConnectionState.Connected)
            {
                return false;
            }

            OscilloscopeStates status = this.ReadOscilloscopeStatus();
            return (status.HasFlag(OscilloscopeStates.RecordingFinished));
        }

        public bool ValidateSampleRate(ulong sampleRate)
        {
            // 0,0625 MHz (= 62.500 = 0.0625 * 1e6)
            const ulong sampleRate1 = 0x00f424;

            // 0,25 MHz
            const ulong sampleRate2 = 0x03d090;

            // 1 MHz
            const ulong sampleRate3 = 0x0F4240;

            // Check special cases
            if (sampleRate == sampleRate1)
            {
                return true;
            }

            if (sampleRate == sampleRate2)
            {
                return true;
            }

            // reject non-round numbers
            if ((sampleRate % sampleRate3) != 0)
            {
                return false;
            }

            // check outside the bounds
            if (sampleRate >= sampleRate3 && sampleRate <= this.MaximumSampleRate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns four triggers in a fixed order: forced, channel, signal source, system event.
        /// The active trigger takes the slot of its own kind, and the others are fresh instances
        /// from the model factory.
        /// </summary>
        public ReadOnlyCollection<ITrigger> CreateTriggerSet(ITrigger activeTrigger)
        {
            List<ITrigger> triggerList = new List<ITrigger>();

            if (activeTrigger is IForcedTrigger)
            {
                triggerList.Add(activeTrigger);
            }
            else
            {
                triggerList.Add(this._toolBase.ModelFactory.CreateTrigger<IForcedTrigger>());
            }

            if (activeTrigger is IChannelTrigger)
            {
                triggerList.Add(activeTrigger);
            }
            else
            {
                triggerList.Add(this._toolBase.ModelFactory.CreateTrigger<IChannelTrigger>());
            }

            if (activeTrigger is ISignalSourceTrigger)
            {
                triggerList.Add(activeTrigger);
            }
            else
            {
                triggerList.Add(this._toolBase.ModelFactory.CreateTrigger<ISignalSourceTrigger>());
            }

            if (activeTrigger is ISystemEventTrigger)
            {
                triggerList.Add(activeTrigger);
            }
            else
            {
                triggerList.Add(this._toolBase.ModelFactory.CreateTrigger<ISystemEventTrigger>());
            }

            return triggerList.AsReadOnly();
        }

        public IEnumerable<TriggerEdge> AllowedTriggerEdges => new List<TriggerEdge> { TriggerEdge.Rising, TriggerEdge.Falling, TriggerEdge.Changing }.AsReadOnly();

        public string TriggerConditionLabel => string.Empty;

        public ReadOnlyCollection<string> SystemEventNames => new ReadOnlyCollection<string>(new string[] { SystemEventNameMessage, SystemEventNameWarning, SystemEventNameTrip, SystemEventNameFqsp, SystemEventNameFail });

        public string OscilloscopeLastSettingsFileName => "Last GDO_Configuration";

        public string OscillogramGroupName => "GDO_Files";

        public bool IsSafetyValidationSupportedByDevice => false;

        /// <summary>
        /// Lists the timebases offered for an oscillogram. A merged oscillogram gets the distinct
        /// timebases of its channels, sorted. Otherwise the list holds 1-2-5 steps above the sample
        /// rate, up to the longest timebase the device memory allows, which is always the last
        /// entry. A null oscillogram gives an empty list.
        /// </summary>
        public IEnumerable<UInt64> CalculateAllowedTimeBaseValues(IOscillogram oscillogram)
        {
            List<ulong> tmp = new List<ulong>();

            if (oscillogram == null)
            {
                return tmp;
            }

            // evaluate depending on view timebase setting for merged list
            if (oscillogram is IMergedOscillogram mergedOscillogram)
            {
                // Only channels with a source contribute. For channels of an online oscillogram,
                // the recorded setup's timebase replaces the settings timebase.
                foreach (IChannel channel in mergedOscillogram.Channels)
                {
                    if (channel.SignalSource != null)
                    {
                        // Handle channels that are not actively shown
                        ulong valueViewTimeBase = ((IOscillogramSettings)channel.ParentOscillogram).TimeBase;

                        // In online settings, the timebase of the device has priority
                        if (channel.ParentOscillogram is IOnlineOscillogram onlineOscillogram)
                        {
                            valueViewTimeBase = onlineOscillogram.RecordSetup.TimeBase;
                        }

                        if (!tmp.Contains(valueViewTimeBase))
                        {
                            tmp.Add(valueViewTimeBase);
                        }
                    }
                }

                return tmp.OrderBy(x => x);
            }

            // evaluate depending on view timebase setting
            int onlineMemoryDataLength = 0;
            foreach (IChannel channel in oscillogram.Channels)
            {
                if (channel.SignalSource != null && !(channel.SignalSource is IMathSignalSource))
                {
                    // Each non-math channel adds 8 minus its byte length. A single 4-byte channel
                    // makes this 4.
                    onlineMemoryDataLength = onlineMemoryDataLength + 8 - channel.SignalSource.NumberSet.ByteLength;
                }
            }

            int memorySpaceNeeded = 0;
            foreach (IChannel channel in oscillogram.Channels)
            {
                if (channel.SignalSource != null && !(channel.SignalSource is IMathSignalSource))
                {
                    // Each non-math channel needs its value bytes plus one quality byte per
                    // sample; a 4-byte channel needs 5.
                    memorySpaceNeeded = memorySpaceNeeded + channel.SignalSource.NumberSet.ByteLength + 1;
                }
            }

            int memoryDataLength;
            try
            {
                // The device's memory size is read from code 739 subindex 2; a
                // CommunicationException falls back to 32768.
                memoryDataLength = this.DeviceAdapter.ReadParameterValue(this._toolBase.ModelFactory.CreateAddress<ICodeAddress>(DataNo739, DataIndexTransferBlockSize2)).ToInt32();
            }
            catch (CommunicationException e)
            {
                this._toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(Resources.ErrorReadingMemorySize, e);

                // set default mdl value in error situation
                memoryDataLength = DefaultMemorySize;
            }

            int dynamicDataSpace = memoryDataLength - onlineMemoryDataLength;
            // This is the sample count per channel that fits the memory. For one 4-byte channel
            // and 32768 bytes it is (32768 − 4) / 5 = 6552. With no channels, MinimumSampleRate is
            // used as the count.
            ulong requiredMemoryDataLength = memorySpaceNeeded > 0 ? (ulong)(long)dynamicDataSpace / (ulong)(long)memorySpaceNeeded : this.MinimumSampleRate;

            // Samplerate/10 => 1s/10 = 100ms
            ulong lastValue = requiredMemoryDataLength * oscillogram.SampleRate / 10;
            // lastValue is samples × sample rate / 10: 6552 samples at 1,000,000 give 655,200,000.
            // Only steps strictly above the sample rate are collected.
            ulong nextValue = oscillogram.SampleRate;
            ulong previousValue = 1;
            ulong[] series125 = new[] { 1UL, 2UL, 5UL };

            // Walks 1, 2, 5, 10, 20, 50 and so on until a step reaches lastValue. In the example
            // it collects 2,000,000 through 500,000,000 and stops at 1,000,000,000. A sample rate
            // of 0 makes lastValue 0 and stops at once.
            while (true)
            {
                ulong currentValue = lastValue; // By default use time base of the memory depth as sentinel

                foreach (ulong seriesValue in series125)
                {
                    currentValue = previousValue * seriesValue;

                    if (currentValue >= lastValue)
                    {
                        break;
                    }

                    if (currentValue > nextValue)
                    {
                        tmp.Add(currentValue);
                    }
                }

                if (currentValue >= lastValue)
                {
                    break;
                }

                previousValue *= 10;
            }

            // The memory limit itself is appended last. Every collected step lies below it, so the
            // list stays ascending.
            if (!tmp.Contains(lastValue))
            {
                tmp.Add(lastValue);
            }

            return tmp;
        }

        /// <summary>
        /// The cache is emptied on both connect and disconnect, so lists loaded from one device
        /// session are never served in the next. Other connection states leave it unchanged.
        /// </summary>
        private void DeviceAdapter_ConnectionStateChanged(object sender, ConnectionStateEventArgs args)
        {
            // just clear the cache once the connection state truly changes, both in and out.
            if (args.ConnectionState == ConnectionState.Connected)
            {
                this._signalSourceCache.Clear();
            }

            // just clear the cache once the connection state truly changes, both in and out.
            if (args.ConnectionState == ConnectionState.Disconnected)
            {
                this._signalSourceCache.Clear();
            }
        }
    }
}
