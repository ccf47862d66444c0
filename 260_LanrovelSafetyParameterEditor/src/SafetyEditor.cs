/*
 * Hosts a safety parameter editor on top of a dependency-injection bootstrapper and lets a host
 * load, edit, read back and close a safety parameter set. The constructor stores the device data
 * and runs the bootstrapper. InitializeAfterBootstapper then resolves shared services, subscribes
 * to aggregated events and loads the device description, which either creates an empty parameter
 * set or records an initialization error. One of the two Initialize overloads then fills the set,
 * from serialized bytes or from a value list, encrypting each value through the parameter coder
 * and comparing checksums. GetData serializes the current values with their checksum;
 * ParameterSetData and Close both use it, and Close then raises Closing with the data and the
 * editor state, removes the set and disposes the bootstrapper. The Initialize overloads and Close
 * use passwordManager and commonSettings, which are only assigned in InitializeAfterBootstapper,
 * so that call must come first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using IntegrationResult = Lanrovel.Safety.Integration.Adapters.Result;
using Adapters = Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Common;
using Lanrovel.Safety.Events;
using Lanrovel.Safety.Integration;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Integration.EditorFactory;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.View;
using Lanrovel.SafetyParameterEditor.Controller;
using Lanrovel.SafetyParameterEditor.Views;
using NLog;
using Prism.Events;
using DryIoc;
using Lanrovel.SafetyParameterEditor.Properties;

namespace Lanrovel.SafetyParameterEditor
{
    /// <summary>
	/// Implementation of the <see cref="ISafetyEditor"/>-interface.
	/// </summary>
	/// <remarks>The SafetyEditor is the main class of this component.</remarks>
	public class SafetyEditor : IDisposable, ISafetyEditor
	{
		#region fields

		/// <summary>
		/// One static logger serves every editor instance; it only writes trace and warning
		/// messages.
		/// </summary>
		private static readonly Logger Logger = LogManager.GetLogger("Lanrovel.SafetyParameterEditor.SafetyEditor");
		/// <summary>
		/// Set once by Close and never cleared, so a closed instance cannot be initialized again;
		/// both Initialize overloads and Close check it.
		/// </summary>
		private bool isClosed = false;
		/// <summary>
		/// Taken from the device information in the constructor and passed on to description
		/// loading, muting reads and the serialized parameter set data; Close sets it to null.
		/// </summary>
		private object engineeringDevice;
        /// <summary>
        /// Holds the last non-null group from ParameterGroupChangedEvent, or the group restored by
        /// Initialize, and is written into the SafetyEditorState handed out by Close.
        /// </summary>
        private IParameterGroup selectedGroup;
        /// <summary>
        /// Resolved in InitializeAfterBootstapper; Initialize uses it to resume the download
        /// password timer, and Close reads the stopwatch and active password from it.
        /// </summary>
        private IPasswordManager passwordManager;
        /// <summary>
        /// Resolved in InitializeAfterBootstapper and filled from the constructor arguments;
        /// CurrentDeviceInformation reads from it.
        /// </summary>
        private ICommonSettings commonSettings;
        private Adapters.ISafetyDeviceInformation deviceInformation;
        /// <summary>
        /// Passed unchanged to the description manager when the device description is loaded.
        /// </summary>
        private FileInfo descriptionFile;
        /// <summary>
        /// Supplies the read-only flag, report header flag, default download password and preferred
        /// description language that InitializeAfterBootstapper copies into the shared settings.
        /// </summary>
        private SafetyEditorProperties safetyEditorProperties;

        /// <summary>
		/// Instance of the 'ParametersetChanged'-event.
		/// </summary>
		private ParametersetChangedEvent parametersetChangedEvent;
        /// <summary>
        /// Kept as a field like parametersetChangedEvent; the download-completed event is only held
        /// in a local variable while it is subscribed.
        /// </summary>
        private ParameterGroupChangedEvent parameterGroupChangedEvent;

		/// <summary>
		/// Static, so every instance shares it and the most recent InitializeAfterBootstapper call
		/// decides its value.
		/// </summary>
		internal static bool DeviceDescriptionLoadResult { get; set; } = false;
        #endregion fields

        #region methods
        /// <summary>
        /// Sets the Window handle off the Owner-Window (Dialog). is needed eg. for PSCAN-Editor
        /// to bind Dialogs to TOP LEVEL Window.
        /// </summary>
        /// <param name="window">IntPtr to the Currewnt Main Window</param>

        public void SetOwnerWindowHandle(IntPtr window) => WindowExtensions.OwnerWindowHandle = window;

        /// <summary>
        /// Initializes a SafetyEditor.
        /// </summary>
        /// <param name="deviceInformation">Information about the device.</param>
        /// <param name="descriptionFile">The device description file.</param>
        /// <param name="readOnly">Flag if the SafetyEditor is in read only mode.</param>
        /// <param name="useLargeIcons">Flag for large icons.</param>
        /// <param name="testBootstrapper">Optional bootstrapper to use instead of a newly created one.</param>
        internal SafetyEditor(Adapters.ISafetyDeviceInformation deviceInformation, FileInfo descriptionFile, bool readOnly, bool useLargeIcons, Bootstrapper testBootstrapper = null)
            : this(deviceInformation, descriptionFile, new SafetyEditorProperties { ReadOnly = readOnly, UseLargeIcons = useLargeIcons }, testBootstrapper)
        {
        }

        /// <summary>
        /// Initializes a SafetyEditor.
        /// </summary>
        /// <param name="deviceInformation">Information about the device.</param>
        /// <param name="descriptionFile">The device description file name.</param>
        /// <param name="properties">Configurable properties for SafetyEditor a creation.</param>
        internal SafetyEditor(Adapters.ISafetyDeviceInformation deviceInformation, FileInfo descriptionFile, SafetyEditorProperties properties, Bootstrapper testBootstrapper = null)
        {
            Logger.Trace("Enter SafetyEditor.ctor");

            this.descriptionFile = descriptionFile;
            this.safetyEditorProperties = properties;
            this.deviceInformation = deviceInformation;
            // deviceInformation is dereferenced here, so a null argument throws a
            // NullReferenceException before the bootstrapper is created.
            this.engineeringDevice = deviceInformation.EngineeringDevice;

            // A supplied test bootstrapper is used as it is and gets no DeviceInformation; only a
            // newly created one is rooted at BaseSafetyDirectory and given the device information.
            Bootstrapper bootstrapper = testBootstrapper;
            if (testBootstrapper == null)
            {
                bootstrapper = new Bootstrapper(BaseSafetyDirectory);
                bootstrapper.DeviceInformation = deviceInformation;
            }
            this.Bootstrapper = bootstrapper;
            // The back reference is set before Run, so it is already in place while Run executes.
            this.Bootstrapper.SafetyEditorInstance = this;

            // Run executes inside the constructor, so any exception it throws reaches the code
            // that creates the editor.
            this.Bootstrapper.Run();

            Logger.Trace("Leave SafetyEditor.ctor");
        }

        /// <summary>
        /// If an initialization error occours, an message with this error will be displayed instead of parameter control.
        /// </summary>
        public string InitializationError { get; private set; }

        /// <summary>
        /// Performs some action after BootStrapper run
        /// </summary>
        public void InitializeAfterBootstapper()
        {
            // safetyEditorProperties is dereferenced without a null check on these lines, so the
            // properties passed to the constructor must not be null.
            this.commonSettings = this.Bootstrapper.GetExportedValue<ICommonSettings>();
            this.commonSettings.DeviceInformation = this.deviceInformation;
            this.commonSettings.IsReadOnly = this.safetyEditorProperties.ReadOnly;
            this.commonSettings.UseReportHeader = this.safetyEditorProperties.UseReportHeader;
            this.commonSettings.DefaultDownloadPassword = this.safetyEditorProperties.DefaultDownloadPassword;
            this.passwordManager = this.Bootstrapper.GetExportedValue<IPasswordManager>();

            // Each GetEvent result is null-checked, and a missing event only skips that
            // subscription.
            var eventAggregator = this.Bootstrapper.GetExportedValue<IEventAggregator>();

            this.parametersetChangedEvent = eventAggregator.GetEvent<ParametersetChangedEvent>();
            if (this.parametersetChangedEvent != null)
            {
                // Parameter set changes are forwarded to the host as SafetyParameterSetChanged.
                this.parametersetChangedEvent.Subscribe(this.OnSafetyParametersetChanged);
            }

            var setDownloadedEvent = eventAggregator.GetEvent<SafetyParameterSetDownloadedEvent>();
            if (setDownloadedEvent != null)
            {
                // Download completion is forwarded to the host as SafetyParameterSetDownloaded.
                setDownloadedEvent.Subscribe(this.OnDownloadParameterSetCompleted);
            }

            this.parameterGroupChangedEvent = eventAggregator.GetEvent<ParameterGroupChangedEvent>();
            if (this.parameterGroupChangedEvent != null)
            {
                // Group selections keep selectedGroup current, so Close can hand the selection
                // back in SafetyEditorState.
                this.parameterGroupChangedEvent.Subscribe(this.OnParameterGroupSelected);
            }

            ISafetyOptionDescription safetyOptionDescription;

            var descriptionManager = this.Bootstrapper.GetExportedValue<IDescriptionManager>();

            OperationResult loadResult;
            try
            {
                // The configured description language wins; without one the current UI culture is
                // used.
                var preferredLanguage = this.safetyEditorProperties?.DeviceDescriptionLanguage ?? CultureInfo.CurrentUICulture;
                loadResult = descriptionManager.LoadSafetyOptionDescription(this.engineeringDevice, this.descriptionFile, preferredLanguage);
            }
            catch (FileNotFoundException ex)
            {
                // Only a missing file becomes a failed result with a resource message; any other
                // exception from the description manager propagates to the caller.
                Logger.Trace(ex);
                loadResult = new OperationResult(false, Resources.DescriptionFileNotFound);
            }

            var descriptionLoadEvent = eventAggregator.GetEvent<DescriptionLoadEvent>();
            if (descriptionLoadEvent != null)
            {
                // The load outcome is published before the parameter set is created, so
                // subscribers learn of a failure even though no set will exist.
                descriptionLoadEvent.Publish(loadResult.Success);
            }

            DeviceDescriptionLoadResult = loadResult.Success;

            if (loadResult.Success)
            {
                // On success an empty parameter set is built from the loaded option description;
                // the Initialize overloads later fill it.
                safetyOptionDescription = descriptionManager.SafetyOptionDescription;
                var safetyParameterManager = this.Bootstrapper.GetExportedValue<ISafetyParameterManager>();

                safetyParameterManager.CreateParameterset(safetyOptionDescription);
            }
            else
            {
                var dialogService = this.Bootstrapper.GetExportedValue<IDialogService>();

                // A non-empty InitializationError makes the Control property return an error
                // control instead of the main control.
                this.InitializationError = loadResult.Message;

                // The null-conditional call skips the dialog when no dialog service is resolved,
                // while InitializationError stays set.
                dialogService?.ShowMessage(
                    loadResult.Message,
                    Lanrovel.Safety.Common.Properties.Resources.Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        private void OnDownloadParameterSetCompleted(SafetyParameterSetDownloadedEvent args)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = this.SafetyParameterSetDownloaded;

            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the bootstrapper.
        /// </summary>
        /// <value>The bootstrapper.</value>
        public Bootstrapper Bootstrapper { get; private set; }

        /// <summary>
        /// Gets true if SafetyEditor is closed.
        /// </summary>
        internal bool IsClosed => this.isClosed;

        private void OnParameterGroupSelected(IParameterGroup parameterGroup)
        {
            // A null group is ignored, so the previous selection is kept.
            if (parameterGroup == null)
            {
                return;
            }
            this.selectedGroup = parameterGroup;
        }

        /// <summary>
        /// Sets the parameter values encoded returns the success of the set operation.
        /// </summary>
        /// <param name="parametersetData">SafetyEditor Data Set.</param>
        /// <param name="parametersetChecksum">ChecksumSafetyEditor Data.</param>
        /// <param name="safetyEditorState">SafetyEditor application state, used to restore the state of the editor.</param>
        /// <returns><c>true</c> if set the values successful; otherwise, <c>false</c>.</returns>
        public IntegrationResult Initialize(byte[] parametersetData, ulong parametersetChecksum, SafetyEditorState safetyEditorState)
        {
            // The null check runs before the closed check, so null data throws even on a closed
            // editor.
            if (parametersetData == null)
            {
                throw new ArgumentNullException(nameof(parametersetData));
            }

            Logger.Trace($"Enter SafetyEditor.{nameof(Initialize)}");

            IntegrationResult initResult = null;

            if (!isClosed)
            {
                var parametersetManager = Bootstrapper.GetExportedValue<IParametersetManager>();
                var parameterCoder = Bootstrapper.GetExportedValue<IParameterCoder>();
                var parameterManager = Bootstrapper.GetExportedValue<ISafetyParameterManager>();

                // With no saved state, both the stopwatch and the hash value passed to the
                // password manager are null.
                this.passwordManager.ResumeTimer(safetyEditorState?.DownloadPasswordStopWatch, new PasswordHash(safetyEditorState?.DownloadPasswordHash?.Value));

                using (var parametersetdata = new MemoryStream())
                {
                    // The bytes are copied into a stream and rewound, because Write leaves the
                    // position at the end and Load would otherwise read nothing.
                    parametersetdata.Write(parametersetData, 0, parametersetData.Length);
                    parametersetdata.Seek(0, SeekOrigin.Begin);
                    var loadResult = parametersetManager.Load(parametersetdata);

                    // A load failure is reported as falsified data, with the loader's own message
                    // dropped.
                    if (!loadResult.Success)
                    {
                        initResult = new IntegrationResult(
                            false,
                            Resources.ParameterSetDataFalsified);
                    }
                    else
                    {
                        var parametersetDump = loadResult.ResultObject;

                        // encode parameter-values
                        var parameterValues = new List<IParameterValue>();
                        // Every loaded value is encrypted before any is applied; the first failure
                        // stops the loop and leaves the parameter manager untouched, because
                        // SetParameterValues only runs when no error was recorded.
                        foreach (var parameterValue in parametersetDump.ParameterValues)
                        {
                            var encodeResult = parameterCoder.EncryptValue(parameterValue.Parameter, parameterValue.Value);
                            if (encodeResult.Success)
                            {
                                parameterValues.Add(encodeResult.ResultObject);
                            }
                            else
                            {
                                initResult = new IntegrationResult(
                                    false,
                                    Resources.ErrorEncryptingFailed);
                                break;
                            }
                        }

                        if (initResult == null)
                        {
                            parameterManager.SetParameterValues(parameterValues);
                        }
                    }
                }

                if (initResult == null)
                {

                    var checksum = parameterManager.ParametersetChecksum;
                    // A checksum of zero skips the comparison. For example, passing 0 always
                    // succeeds once the values load, while passing 0x1234 when the computed
                    // checksum is 0x1235 fails and resets the set.
                    if (parametersetChecksum != 0 &&
                        !checksum.Value.Equals(parametersetChecksum))
                    {
                        initResult = new IntegrationResult(
                            false,
                            Resources.ParameterSetDataFalsified);
                        parameterManager.ResetParameterset();
                    }
                    else
                    {
                        initResult = new IntegrationResult(true);
                    }
                }

                // The group is restored even when loading failed; a stored object that is not an
                // IParameterGroup becomes null through the as cast.
                this.selectedGroup = safetyEditorState?.SelectedParameterGroup as IParameterGroup;
                this.commonSettings.LastSelectedParameterGroup = this.selectedGroup;
            }
            else
            {
                initResult = new IntegrationResult(false, Resources.EditorClosed);
            }

            // Every failure, including a closed editor, shows an error dialog with the result
            // message; success shows nothing.
            if (!initResult.Success)
            {
                Bootstrapper.GetExportedValue<IDialogService>().ShowMessage(
                initResult.Message,
                Resources.Error,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            }

            Logger.Trace($"Leave SafetyEditor.{nameof(Initialize)}");

            return initResult;
        }

        /// <summary>
        /// Sets the parameter values from value list encoded and returns the success of the set operation.
        /// </summary>
        /// <param name="valueList">List of parameter values.</param>
        /// <param name="skipChecksum">if set to <c>true</c> the checksum check will be skipped.</param>
        /// <param name="safetyEditorState">SafetyEditor application state, used to restore the state of the editor.</param>
        /// <returns>
        /// <c>true</c> if set the values successful; otherwise, <c>false</c>.
        /// </returns>
        public IntegrationResult Initialize(SafetyParameterValueList valueList, bool skipChecksum, SafetyEditorState safetyEditorState)
        {
            if (valueList == null)
            {
                throw new ArgumentNullException(nameof(valueList));
            }

            Logger.Trace($"Enter SafetyEditor.{nameof(Initialize)}(SafetyParameterValueList)");

            // The warning appears before anything else, even when the editor turns out to be
            // closed.
            if (skipChecksum)
			{
                Bootstrapper.GetExportedValue<IDialogService>().ShowMessage(
                Resources.UnsafeImportMessage,
                Resources.Warning,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
            }

            IntegrationResult initResult = null;

            // The manager is resolved outside the try block so the reset after it can still use it
            // when initialization throws.
            var parameterManager = Bootstrapper.GetExportedValue<ISafetyParameterManager>();

            try
            {
                if (!isClosed)
                {
                    var parameterCoder = Bootstrapper.GetExportedValue<IParameterCoder>();
                    // The current set is reset before any new value is applied, so values missing
                    // from the list are not kept from earlier content.
                    parameterManager.ResetParameterset();

                    this.passwordManager.ResumeTimer(safetyEditorState?.DownloadPasswordStopWatch, new PasswordHash(safetyEditorState?.DownloadPasswordHash?.Value));

                    var parameterValues = new List<IParameterValue>();

                    // An empty list succeeds at once; because initResult is then set, no values
                    // are applied, no checksum is compared and the selected group is not restored.
                    if (!valueList.SafetyParameterIds.Any())
                    {
                        initResult = new IntegrationResult(true);
                    }
                    else
                    {
                        // Maps each known parameter id to its parameter; a duplicate id makes
                        // Dictionary.Add throw, which the catch below turns into a null result and
                        // a reset.
                        var idToParameterMap = new Dictionary<string, ISafetyParameter>();
                        foreach (var parameterValue in parameterManager.ParameterValues)
                        {
                            var safetyParameter = parameterValue.Parameter;
                            idToParameterMap.Add(safetyParameter.Id, safetyParameter);
                        }

                        // Ids the set does not know are skipped silently, as are values
                        // ConvertParameter cannot convert, so a partial list still succeeds.
                        foreach (var id in valueList.SafetyParameterIds)
                        {
                            if (idToParameterMap.ContainsKey(id))
                            {
                                var safetyParameter = idToParameterMap[id];

                                var value = ConvertParameter(safetyParameter, valueList.GetValue(id));
                                if (value != null)
                                {
                                    // As in the byte-array overload, the first encryption failure
                                    // stops the loop and no values are applied.
                                    var encodeResult = parameterCoder.EncryptValue(safetyParameter, value);
                                    if (encodeResult.Success)
                                    {
                                        parameterValues.Add(encodeResult.ResultObject);
                                    }
                                    else
                                    {
                                        initResult = new IntegrationResult(
                                            false,
                                            Resources.ErrorEncryptingFailed);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (initResult == null)
                    {
                        parameterManager.SetParameterValues(parameterValues);

                        initResult = new IntegrationResult(true);

                        // The checksum of the applied values is compared with the list's checksum.
                        // For example, a list checksum of 100 against a computed 101 shows an
                        // error dialog, returns failure and leads to the reset below.
                        if (!skipChecksum &&
                            valueList.Checksum != parameterManager.ParametersetChecksum.Value)
                        {
                            Bootstrapper.GetExportedValue<IDialogService>().ShowMessage(
                                Resources.ParameterSetFalsified,
                                Resources.Error,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);

                            initResult = new IntegrationResult(
                                false,
                                Resources.ParameterSetFalsified);
                        }

                        // The group is only restored when the values were applied, whether or not
                        // the checksum matched.
                        this.selectedGroup = safetyEditorState?.SelectedParameterGroup as IParameterGroup;
                        this.commonSettings.LastSelectedParameterGroup = this.selectedGroup;
                    }
                }
                else
                {
                    initResult = new IntegrationResult(false, Resources.EditorClosed);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged at trace level only; initResult stays null, so the
                // caller gets null back after the set is reset.
                Logger.Trace("Error when initializing safety parameter set from parameter values", ex);
            }

            // A null or failed result, including the closed-editor case, leaves the parameter set
            // reset rather than partly filled.
            if (initResult == null || !initResult.Success)
            {
                parameterManager.ResetParameterset();
            }

            Logger.Trace($"Leave SafetyEditor.{nameof(Initialize)}(SafetyParameterValueList)");

            return initResult;
        }

        /// <summary>
        /// Gets the parameter values from the SafetyEditor.
        /// </summary>
        /// <returns>A List of parameter values or <c>null</c> on error.</returns>
        public SafetyParameterValueList GetParameterValues()
        {
            // Each current value is added under its parameter id, in the order the manager lists
            // them.
            var parameterManager = Bootstrapper.GetExportedValue<ISafetyParameterManager>();
            var list = new SafetyParameterValueList();

            foreach (var parameterValue in parameterManager.ParameterValues)
            {
                list.AddValue(parameterValue.Parameter.Id, parameterValue.Value);
            }

            return list;
        }

        /// <summary>
        /// Uploads safety parameter set from the device and replace the current one.
        /// </summary>
        public void UploadParameterSet()
        {
            // Delegates entirely to the transfer controller; no result reaches the caller.
            var controller = Bootstrapper.GetExportedValue<ITransferParametersetController>();
            controller.UploadParameterset(false);
        }

        [SuppressMessage("Style", "NP0005", Justification = "The default empty case throw is intentionally.")]
        private static object ConvertParameter(ISafetyParameter parameter, object value)
        {
            object convertedValue = null;

            try
            {
                switch (parameter.DataType)
                {
                    case ParameterDataType.Bool:
                        // Convert.ToBoolean accepts "true" or "false" in any case, or a non-zero
                        // or zero number; a string such as "1" throws a FormatException and
                        // becomes null below.
                        convertedValue = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterDataType.Byte:
                        convertedValue = System.Convert.ToByte(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterDataType.Int16:
                        convertedValue = System.Convert.ToInt16(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterDataType.Int32:
                        convertedValue = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterDataType.Int64:
                        convertedValue = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterDataType.UInt16:
                        convertedValue = System.Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterDataType.UInt32:
                        convertedValue = System.Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterDataType.UInt64:
                        convertedValue = System.Convert.ToUInt64(value, CultureInfo.InvariantCulture);
                        break;
                }
            }
            catch (Exception)
            {
                // Format, overflow and cast errors all end as null instead of stopping the import.
                convertedValue = null;
            }

            return convertedValue;
        }

        /// <summary>
        /// Gets information about the current device.
        /// </summary>
        public Adapters.ISafetyDeviceInformation CurrentDeviceInformation => commonSettings.DeviceInformation;

        /// <summary>
        /// Gets the control which implements the SafetyEditor GUI.
        /// </summary>
        public System.Windows.Controls.Control Control
        {
            get
            {
                var safetyParameterManager = Bootstrapper.GetExportedValue<ISafetyParameterManager>();
                // The main control is returned only when the description loaded and a parameter
                // set exists; otherwise a new error control is built on each access, with a null
                // message when only the set is missing.
                if (string.IsNullOrEmpty(InitializationError) && safetyParameterManager.HasParameterset)
                {
                    return Bootstrapper.MainControl;
                }

                return new InitializationErrorControl(this.InitializationError);
            }
        }

        /// <summary>
        /// Gets a value indicating whether muting is active.
        /// </summary>
        public bool IsMutingActive
        {
            get
            {
                var mutingResult = this.ReadMutingState();
                // A failed or null read counts as not active, so muting is reported only when the
                // device state was read and differs from NoMutating.
                return mutingResult?.Success == true && mutingResult.ResultObject != MutingState.NoMutating;
            }
        }

        /// <summary>
        /// Sets safety control enabled or disabled.
        /// </summary>
        /// <param name="isEnabled">if set to <c>true</c> the control will be enabled.</param>
        public void SetSafetyControlEnabled(bool isEnabled)
        {
            // Application.Current must exist here; calls from other threads are marshalled
            // synchronously onto the UI dispatcher and repeat this method there.
            var dispatcher = Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                dispatcher.Invoke(() => this.SetSafetyControlEnabled(isEnabled), System.Windows.Threading.DispatcherPriority.Normal);
                return;
            }

            if (this.Control != null)
            {
                this.Control.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Gets the SafetyEditor Data from the safety parameter editor.
        /// </summary>
        /// <returns>Data if SafetyEditor has a valid saved parameterset.</returns>
        public Adapters.Result<SafetyParameterSetData> ParameterSetData
        {
            get
            {
                Adapters.Result<SafetyParameterSetData> result;
                var safetyParameterManager = Bootstrapper.GetExportedValue<ISafetyParameterManager>();

                // Without a parameter set the result fails with ParametersetNotAvailable and
                // GetData is not called.
                if (!safetyParameterManager.HasParameterset)
                {
                    result = new Adapters.Result<SafetyParameterSetData>(false, null, Resources.ParametersetNotAvailable);
                }
                else
                {
                    // The internal OperationResult is rewrapped as the adapter result type,
                    // carrying over the data on success and the message on failure.
                    var result1 = GetData();

                    if (!result1.Success)
                    {
                        result = new Adapters.Result<SafetyParameterSetData>(false, null, result1.Message);
                    }
                    else
                    {
                        result = new Adapters.Result<SafetyParameterSetData>(true, result1.ResultObject);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Closes the safety parameter editor.
        /// </summary>
        /// <remarks>The editor can not be used anymore after it is closed.</remarks>
        public void Close()
        {
            // A second call returns at once, so Closing is raised at most once per instance.
            if (isClosed)
            {
                return;
            }

            Logger.Trace("Enter SafetyEditor.Close");

            // The flag is set before the data is read and the event is raised, so Initialize
            // already refuses new data while Closing handlers run.
            isClosed = true;

            // The set is serialized before it is removed further down, since GetData reads the
            // manager's current values.
            var data = GetData();

            // A successful result delivers the bytes and checksum; a failed one still raises
            // Closing with null data and checksum 0, so the host always receives the editor state.
            if (data.Success)
            {
                var parameterSetData = data.ResultObject;
                if (parameterSetData != null)
                {
                    OnClosing(
                        new SafetyEditorClosingEventArgs(
                            parameterSetData.GetParameterSetData(),
                            parameterSetData.Checksum,
                            this.engineeringDevice,
                            new SafetyEditorState
                            {
                                SelectedParameterGroup = this.selectedGroup,
                                DownloadPasswordStopWatch = this.passwordManager.PasswordSetStopwatch,
                                DownloadPasswordHash = new PasswordHashValue(this.passwordManager.ActivePassword?.Data)
                            }));
                }
            }
			else
			{
                OnClosing(
                    new SafetyEditorClosingEventArgs(
                        null,
                        0UL,
                        this.engineeringDevice,
                        new SafetyEditorState
                        {
                            SelectedParameterGroup = this.selectedGroup,
                            DownloadPasswordStopWatch = this.passwordManager.PasswordSetStopwatch,
                            DownloadPasswordHash = new PasswordHashValue(this.passwordManager.ActivePassword?.Data)
                        }));
            }

            // The parameter set is removed only after the closing handlers have run.
            var parameterManager = Bootstrapper.GetExportedValue<ISafetyParameterManager>();
            parameterManager.RemoveParameterset();

            engineeringDevice = null;

            // The bootstrapper is disposed, its main control reset and the reference cleared;
            // after this, members that resolve services through Bootstrapper throw a
            // NullReferenceException, and Dispose skips the second dispose.
            Bootstrapper.Dispose();
            Bootstrapper.ResetMainControl();
            Bootstrapper = null;

            Logger.Trace("Leave SafetyEditor.Close");
        }

        /// <summary>
        /// Checks whether it is safe to close the safety Editor.
        /// </summary>
        /// <returns><c>true</c>, if it is safe to close, otherwise <c>false</c>.</returns>
        public IntegrationResult CanClose()
		{
            try
            {
                // IMuting is resolved inside the try block so a resolution failure can be caught
                // below.
                var muting = this.Bootstrapper.GetExportedValue<IMuting>();
                var state = muting.GetMutingState();
                // Closing is refused only when the state was read successfully and muting is on; a
                // failed read allows closing.
                if (state?.Success == true && state.ResultObject != MutingState.NoMutating)
                {
                    return new IntegrationResult(false, Resources.ErrorCreateSafetyEditorMuting);
                }

                return new IntegrationResult(true);
            }
            catch (ContainerException)
            {
                // When the container cannot provide the muting service, closing is allowed and
                // only a warning is logged.
                Logger.Warn("Muting state can not be evaluated, close the editor...");
                return new IntegrationResult(true);
            }
        }

        /// <summary>
        /// Checks whether muting is switched on or off.
        /// </summary>
        public OperationResult<MutingState> ReadMutingState() => 
            Bootstrapper.GetExportedValue<IMuting>().ReadMutingState(engineeringDevice);

        /// <summary>
        /// Registers an ISafetyAdapter so that it is available to retrieved data about the status or the device
        /// (e.g. for the device information package).
        /// </summary>
        /// <typeparam name="TAdapter">Type of adapter to register. Should always be choosen to the most specific type possible.</typeparam>
        /// <param name="adapter">Adapter instance.</param>
        public void RegisterAdapter<TAdapter>(TAdapter adapter)
            where TAdapter : class, ISafetyAdapter
        {
            // The adapter is registered under the generic type argument chosen by the caller.
            this.Bootstrapper.GetExportedValue<IAdapterController>().Register(adapter);
        }
        #endregion methods

        #region events

        /// <summary>
        /// Occurs when the safety parameter editor is closed.
        /// </summary>
        public event EventHandler<SafetyEditorClosingEventArgs> Closing;

        /// <summary>
        /// Occrus when the safety parameterset has changed.
        /// </summary>
        /// <remarks>Applications typically have to do or suggest a project compilation on this event.</remarks>
		public event EventHandler SafetyParameterSetChanged;

        /// <summary>
        /// Occurs when the safety parameterset was downloaded to the device and applied.
        /// </summary>
        public event EventHandler SafetyParameterSetDownloaded;

        private void OnSafetyParametersetChanged(Checksum checksum)
        {
            // The checksum from the aggregated event is not passed on; hosts only receive
            // EventArgs.Empty.
            var handler = SafetyParameterSetChanged;

            handler?.Invoke(this, EventArgs.Empty);
        }

        private void OnClosing(SafetyEditorClosingEventArgs e)
        {
            // The same local copy pattern as in the download handler guards against a handler
            // being removed during the call.
            var handler = Closing;

            handler?.Invoke(this, e);
        }
        #endregion events

        #region properties
        /// <summary>
        /// Gets the current base safety directory.
        /// </summary>
        internal static DirectoryInfo BaseSafetyDirectory
        {
            get
            {
                DirectoryInfo baseSafetyDirectory = null;
                // The assembly's CodeBase URI is turned into a local file path and reduced to its
                // directory; the result is null only when GetDirectoryName returns null, as for a
                // root path.
                var assemblyLocation = Path.GetDirectoryName(new Uri(typeof(SafetyParameterEditorFactory).Assembly.CodeBase).LocalPath);
                if (assemblyLocation != null)
                {
                    baseSafetyDirectory = new DirectoryInfo(assemblyLocation);
                }
                return baseSafetyDirectory;
            }
        }
        #endregion properties

        /// <summary>
        /// Retrieves the current safety parameter set. Is it called when SafetyEditor is closed.
        /// </summary>
        /// <returns>Current safety parameter set.</returns>
        private OperationResult<SafetyParameterSetData> GetData()
        {
            // Serializes the manager's current values through the parameter set manager and pairs
            // the bytes with the manager's current checksum.
            var parametersetManager = Bootstrapper.GetExportedValue<IParametersetManager>();
            var parameterManager = Bootstrapper.GetExportedValue<ISafetyParameterManager>();

            SafetyParameterSetData parameterSetData;
            using (var data = new MemoryStream())
            {
                var saveResult = parametersetManager.Save(data, parameterManager.ParameterValues);
                if (saveResult.Success)
                {
                    // A save that reports success but writes nothing is still treated as a failure
                    // with ParameterSetSaveFailed.
                    if (data.Length > 0)
                    {
                        using (var stream = new MemoryStream())
                        {
                            data.CopyTo(stream);
                            var parsetData = stream.ToArray();
                            var checksum = parameterManager.ParametersetChecksum;

                            parameterSetData = new SafetyParameterSetData(this.engineeringDevice, parsetData, checksum.Value);
                            return new OperationResult<SafetyParameterSetData>(true, parameterSetData);
                        }
                    }

                    return new OperationResult<SafetyParameterSetData>(false, null, Resources.ParameterSetSaveFailed);
                }

                // Only reached after a failed save, so this returns failure with the save's own
                // messages.
                return new OperationResult<SafetyParameterSetData>(saveResult.Success, null, saveResult.Messages);
            }
        }

        /// <summary>
        /// Obligatory dispose method for the interface causes dispose of the bootstrapper.
        /// Otherwise exceptions would be caught.
        /// </summary>
        /// <remarks>
        /// Has to be kept in the save editor class because the created 
        /// instance is casted to IDisposable in host application.
        /// </remarks>
        public void Dispose()
        {
            // Disposes managed resources and tells the garbage collector not to run a finalizer
            // for this instance.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose implementation.
        /// </summary>
        /// <param name="disposing">"True" if everything can be disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Nothing is released when called with false.
            if (!disposing)
            {
                return;
            }

            // Close clears Bootstrapper after disposing it, so this check prevents a second
            // dispose when Close ran first.
            if (Bootstrapper != null)
            {
                Bootstrapper.Dispose();
            }
        }
    }
}
