/*
 * Shows the four IO-Link terminals X3.1 to X3.4 of one device, each in an expandable panel whose
 * title, IODD info, live parameter monitor and buttons follow the terminal function identified for
 * that terminal. Initialize resolves the services, the sub-index 0 parameters of 0x24A1 to 0x24A4
 * and the terminal capabilities. OnShow runs RefreshAll and then subscribes to connection-state
 * and terminal-function changes; OnHide undoes both and stops the monitors. RefreshAll is the
 * single rebuild path: connection changes and Notify both end in it, and it recomputes titles,
 * IODD controls, monitor state, data buttons and the reasons that disable the parametrization
 * buttons. Per-terminal state sits in parallel fields suffixed X31 to X34 or 24A1 to 24A4, so
 * terminal n pairs with index 0x24A0 + n.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Engineering.IoLink.Gui.AdvancedParameters;
using Engineering.IoLink.Gui.Parametrization;
using Lanrovel.GuiToolbox;
using Iodd;
using Iodd.Abstractions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.IoLinkOverview
{
    /// <summary>
    /// Overview dialog showing the main parameters as well as the technology functions dialog for input and output.
    /// </summary>
    public partial class IoLinkOverviewControl : ParameterDialogBase, ITerminalFunctionChangedSubscriber
    {
        /// <summary>
        /// Gets the I/O interface X3.1 parameter address.
        /// </summary>
        private const string X3_1 = "X3.1";
        /// <summary>
        /// Gets the I/O interface X3.2 parameter address.
        /// </summary>
        private const string X3_2 = "X3.2";
        /// <summary>
        /// Gets the I/O interface X3.3 parameter address.
        /// </summary>
        private const string X3_3 = "X3.3";
        /// <summary>
        /// Gets the I/O interface X3.4 parameter address.
        /// </summary>
        private const string X3_4 = "X3.4";

        /// <summary>
        /// Set in Initialize; DeviceProvidesIolParameterAccess, ReadParameterValues and
        /// CheckBackupMethodRestore use it, so none of them may run before Initialize.
        /// </summary>
        private IIndexParameterManager ParameterManager;
        /// <summary>
        /// Sub-index 0 parameters of indexes 0x24A1 to 0x24A4, for terminals 1 to 4; they are read
        /// in GetParameterValues to decide whether each data button is enabled.
        /// </summary>
        private IParameter param0x24A1Sub0;
        private IParameter param0x24A2Sub0;
        private IParameter param0x24A3Sub0;
        private IParameter param0x24A4Sub0;
        /// <summary>
        /// Capabilities of terminal 1, used for the parametrization checks and the dialog call; all
        /// four stay null when the device has no IO-Link function strategy or capabilities. The
        /// paired reason string is null while the button is enabled, and otherwise holds the text
        /// the hover tooltip shows.
        /// </summary>
        private ITerminalCapabilities terminalCapabilitiesX31;
        private string reasonForDisabledParametrizationButtonX31;
        private ITerminalCapabilities terminalCapabilitiesX32;
        private string reasonForDisabledParametrizationButtonX32;
        private ITerminalCapabilities terminalCapabilitiesX33;
        private string reasonForDisabledParametrizationButtonX33;
        private ITerminalCapabilities terminalCapabilitiesX34;
        private string reasonForDisabledParametrizationButtonX34;
        /// <summary>
        /// Last known integer value of sub-index 0 per terminal, filled by GetParameterValues and
        /// by the ParameterResultNotified handlers; null means no readable value.
        /// </summary>
        private int? valueOf0x24A1Sub0;
        private int? valueOf0x24A2Sub0;
        private int? valueOf0x24A3Sub0;
        private int? valueOf0x24A4Sub0;

        /// <summary>
        /// Separators used when UpdatePanelText composes the panel titles.
        /// </summary>
        private const string EmptySpace = " ";
        private const string Hyphen = " - ";

        /// <summary>
        /// Terminal function found for each terminal by the previous RefreshAll, kept so an
        /// unchanged IODD does not rebuild its info control and so the parametrization dialog can
        /// compare the process data id before and after.
        /// </summary>
        private TerminalFunction recentTerminalFunctionX31;
        private TerminalFunction recentTerminalFunctionX32;
        private TerminalFunction recentTerminalFunctionX33;
        private TerminalFunction recentTerminalFunctionX34;

        /// <summary>
        /// The connection state is cached here and updated by Initialize, OnShow and
        /// OnConnectionStateChanged; GetReasonForDisablingIoLinkParametrization and
        /// CheckBackupMethodRestore read it instead of asking the connection manager.
        /// </summary>
        private IConnectionManager _connectionManager;
        private ConnectionState _connectionState;

        /// <summary>
        /// Resolved on first access; when GetService returns null the field stays null and the
        /// lookup is tried again on the next access.
        /// </summary>
        [CLSCompliant(false)]
        public IIoLinkConfigurationManager IoLinkConfigurationManager => ioLinkConfigurationManager ?? (ioLinkConfigurationManager = SystemManager.GetService<IIoLinkConfigurationManager>());
        private IIoLinkConfigurationManager ioLinkConfigurationManager;
        [CLSCompliant(false)]
        public ITerminalFunctionIdentification TerminalFunctionIdentification => terminalFunctionIdentification ?? (terminalFunctionIdentification = SystemManager.GetService<ITerminalFunctionIdentification>());
        private ITerminalFunctionIdentification terminalFunctionIdentification;
        
        
        [CLSCompliant(false)]
        public IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager => ioLinkDeviceDescriptionManager ?? (ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>());
        private IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;

        private IApplicationController applicationController;

        /// <summary>
        /// True while the mouse-move handler shows a disabled-button tooltip, so the tooltip is not
        /// shown again on every pixel of movement; it is reset when the pointer leaves the button.
        /// </summary>
        private bool isShown;


        /// <summary>
        /// Cache for DeviceProvidesIolParameterAccess; once set it is never cleared for the
        /// lifetime of this control.
        /// </summary>
        private bool? deviceProvidesIolParameterAccess;
        /// <summary>
        /// True when the device capabilities name a communication parameter address and the
        /// parameter manager finds a parameter at it; computed once and cached.
        /// </summary>
        public bool DeviceProvidesIolParameterAccess
        {
            get
            {
                // Cached answer short-circuits the capability lookup on every later call,
                // including calls from each of the four reason checks in one refresh.
                if (deviceProvidesIolParameterAccess.HasValue)
                {
                    return deviceProvidesIolParameterAccess.Value;
                }

                // Null when the device has no IO-Link function strategy, which leaves the cache
                // unset and leads to false below.
                IDeviceCapabilities devCapabilities =
                    Lanrovel.Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(Device)?.GetDeviceCapabilities(Device);
                if (devCapabilities != null)
                {
                    IndexId communicationParameterAddress = devCapabilities.CommunicationParameterAddress;
                    if (communicationParameterAddress != null)
                    {
                        // The parameter's existence alone decides the result; its value is not
                        // read.
                        deviceProvidesIolParameterAccess =
                            this.ParameterManager.GetParameter(Device, communicationParameterAddress) !=
                            null;
                    }
                }
                
                // Covers a missing strategy, missing capabilities or a null address; false is
                // cached so the lookup is not repeated.
                if (!deviceProvidesIolParameterAccess.HasValue)
                {
                    deviceProvidesIolParameterAccess = false;
                }

                return deviceProvidesIolParameterAccess.Value;
            }
        }
        
        /// <summary>
        /// Builds the designer controls only; services and parameters are resolved later in
        /// Initialize.
        /// </summary>
        public IoLinkOverviewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        public override void Initialize(IDevice device, Lanrovel.Gui.ParameterDialogs.IParameterDialogDescription description, Lanrovel.Gui.ParameterDialogs.IParameterDialogContainer container)
        {
            // Base initialization runs first so Device and the dialog container are available to
            // the steps below.
            base.Initialize(device, description, container);

            // Each terminal has its own monitor so collapsing one panel can stop polling for that
            // terminal alone.
            parameterMonitorComponentX31.Initialize(device);
            parameterMonitorComponentX32.Initialize(device);
            parameterMonitorComponentX33.Initialize(device);
            parameterMonitorComponentX34.Initialize(device);

            // The parameter manager must be set before the sub-index 0 lookups below and before
            // DeviceProvidesIolParameterAccess is first evaluated.
            ParameterManager = SystemManager.GetService<IIndexParameterManager>();

            // GetParameter may return null for a device without this index; ReadParameterValues
            // then yields null for that terminal.
            param0x24A1Sub0 = ParameterManager.GetParameter(device, new IndexId(0x24A1, 0));
            param0x24A2Sub0 = ParameterManager.GetParameter(device, new IndexId(0x24A2, 0));
            param0x24A3Sub0 = ParameterManager.GetParameter(device, new IndexId(0x24A3, 0));
            param0x24A4Sub0 = ParameterManager.GetParameter(device, new IndexId(0x24A4, 0));

            // The connection state is captured here so that a RefreshAll from OnShow already has a
            // state to check against.
            this._connectionManager = SystemManager.GetService<IConnectionManager>();
            if (this._connectionManager != null)
            {
                this._connectionState = this._connectionManager.GetConnectionState(Device);
            }

            applicationController = SystemManager.GetService<IApplicationController>();

            // Terminal numbers 1 to 4 map to panels X3.1 to X3.4; if no capabilities are found,
            // the four capability fields remain null.
            var deviceCapabilities = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device)?.GetDeviceCapabilities(device);
            if (deviceCapabilities != null)
            {
                terminalCapabilitiesX31 = deviceCapabilities.GetTerminalCapabilities(1);
                terminalCapabilitiesX32 = deviceCapabilities.GetTerminalCapabilities(2);
                terminalCapabilitiesX33 = deviceCapabilities.GetTerminalCapabilities(3);
                terminalCapabilitiesX34 = deviceCapabilities.GetTerminalCapabilities(4);
            }

            // Parametrization buttons are hidden in every application frame other than the project
            // manager; their Enabled state is still computed by RefreshAll.
            if (applicationController.ApplicationFrame != Lanrovel.Engineering.ApplicationController.Contracts.Services.ApplicationFrames.ProjectManager)
            {
                buttonIolParametrizationX31.Visible = false;
                buttonIolParametrizationX32.Visible = false;
                buttonIolParametrizationX33.Visible = false;
                buttonIolParametrizationX34.Visible = false;
            }
        }

        /// <summary>
        /// Shows the dialog content.
        /// </summary>
        public override void OnShow()
        {
            // RefreshAll runs with the connection state captured in Initialize or a previous show;
            // the state read below applies to later checks and events.
            RefreshAll();

            base.OnShow();

           // Subscribing here and unsubscribing in OnHide keeps the handler attached only while
           // the dialog is visible.
           if (this._connectionManager != null)
           {
              this._connectionState = this._connectionManager.GetConnectionState(Device);
              this._connectionManager.ConnectionStateChanged += this.OnConnectionStateChanged;
           }

            
            // Registers this control for Notify callbacks; the matching Unsubscribe calls are in
            // OnHide and Dispose.
            TerminalFunctionIdentification?.Subscribe(this);
        }

        /// <summary>
        /// Disposes the IoddInfoControl held as first child of a vendor-device panel and empties
        /// the panel; a null panel, an empty panel or a different first child leaves everything
        /// unchanged.
        /// </summary>
        private static void CleanupPanelIoddVendorDevice(Panel panel)
        {
            // Only the first child is checked because RefreshAll adds at most one IoddInfoControl
            // per panel after clearing.
            if (panel?.Controls == null || panel.Controls.Count == 0 || !(panel.Controls[0] is IoddInfoControl control))
            {
                return;
            }
            
            // The control is disposed before the panel is cleared, since clearing only removes it
            // from the collection.
            control.Dispose();
            panel.Controls.Clear();
        }
        
        /// <summary>
        /// Rebuilds the whole view from a fresh terminal-function identification; called from
        /// OnShow, from Notify and when the connection goes online, or offline in the
        /// parameterization frame.
        /// </summary>
        private void RefreshAll()
        {
            try
            {
                // The wait cursor covers the identification and parameter reads below and is reset
                // in finally, even if an exception ends the refresh early.
                Cursor.Current = Cursors.WaitCursor;

                // The list holds four entries, one per terminal, so GetTerminalFunction can index
                // it by terminal number.
                var terminalFunctionList = IdentifyTerminalFunctions();
                TerminalFunction terminalFunction = GetTerminalFunction(terminalFunctionList, 1);
                UpdatePanelText(expandablePanelX3_1, X3_1, terminalFunction);
                // A null or unsupported terminal function leaves the IODD panels as they were;
                // only the title is changed by UpdatePanelText.
                if (terminalFunction != null)
                {
                    if (terminalFunction.SupportedByPresentToolVersion)
                    {
                        if (terminalFunction.UsesIoLink && terminalFunction.IoLinkDeviceDescription != null)
                        {
                            if (terminalFunction.IoLinkDeviceDescription != null)
                            {
                                // The IODD info control is rebuilt only when the previous refresh
                                // had no description or a different identifier; for example
                                // identifier A before and A now keeps the existing control, while
                                // A before and B now creates a new one and replaces the old.
                                if (recentTerminalFunctionX31?.IoLinkDeviceDescription == null ||
                                    terminalFunction.IoLinkDeviceDescription.Identifier !=
                                    recentTerminalFunctionX31.IoLinkDeviceDescription.Identifier)
                                {
                                    // The new control is initialized with the product id so it can
                                    // show the matching device variant.
                                    var iodd = new IoddInfoControl();
                                    iodd.Initialize(terminalFunction.IoLinkDeviceDescription,
                                        terminalFunction.ProductId);
                                    // The old control is disposed before the new one is added, so
                                    // the panel never holds two info controls.
                                    CleanupPanelIoddVendorDevice(panelIoddX31VendorDevice);
                                    panelIoddX31VendorDevice.Controls.Add(iodd);
                                    SetDeviceVariantRelatedData(terminalFunction, labelIoddX31Description);
                                }
                            }

                            // Both panels become visible together when a description exists,
                            // including when the control was kept from the previous refresh.
                            panelIoddX31VendorDevice.Visible =
                                    panelIoddX31Description.Visible = terminalFunction.IoLinkDeviceDescription != null;
                        }
                        else
                        {
                            // Reached when IO-Link is not used or no description is known; the
                            // info control is disposed so a later description change starts with
                            // an empty panel.
                            panelIoddX31VendorDevice.Visible = false;
                            CleanupPanelIoddVendorDevice(panelIoddX31VendorDevice);
                            panelIoddX31Description.Visible = false;
                        }
                    }
                }

                // Stored even when null, so the next refresh treats any description as new and the
                // parametrization dialog sees no earlier process data id.
                recentTerminalFunctionX31 = terminalFunction;

                // Terminals 2 to 4 repeat the terminal 1 steps with their own panels, labels and
                // recent-function fields.
                terminalFunction = GetTerminalFunction(terminalFunctionList, 2);
                UpdatePanelText(expandablePanelX3_2, X3_2, terminalFunction);
                if (terminalFunction != null)
                {
                    if (terminalFunction.SupportedByPresentToolVersion)
                    {
                        if (terminalFunction.UsesIoLink && terminalFunction.IoLinkDeviceDescription != null)
                        {
                            if (terminalFunction.IoLinkDeviceDescription != null)
                            {
                                if (recentTerminalFunctionX32?.IoLinkDeviceDescription == null ||
                                    terminalFunction.IoLinkDeviceDescription.Identifier !=
                                    recentTerminalFunctionX32.IoLinkDeviceDescription.Identifier)
                                {
                                    var iodd = new IoddInfoControl();
                                    iodd.Initialize(terminalFunction.IoLinkDeviceDescription,
                                        terminalFunction.ProductId);
                                    CleanupPanelIoddVendorDevice(panelIoddX32VendorDevice);
                                    panelIoddX32VendorDevice.Controls.Add(iodd);
                                    SetDeviceVariantRelatedData(terminalFunction, labelIoddX32Description);
                                }
                            }

                            panelIoddX32VendorDevice.Visible =
                                panelIoddX32Description.Visible = terminalFunction.IoLinkDeviceDescription != null;
                        }
                        else
                        {
                            panelIoddX32VendorDevice.Visible = false;
                            CleanupPanelIoddVendorDevice(panelIoddX32VendorDevice);
                            panelIoddX32Description.Visible = false;
                        }
                    }
                }

                recentTerminalFunctionX32 = terminalFunction;

                terminalFunction = GetTerminalFunction(terminalFunctionList, 3);
                UpdatePanelText(expandablePanelX3_3, X3_3, terminalFunction);
                if (terminalFunction != null)
                {
                    if (terminalFunction.SupportedByPresentToolVersion)
                    {
                        if (terminalFunction.UsesIoLink && terminalFunction.IoLinkDeviceDescription != null)
                        {
                            if (terminalFunction.IoLinkDeviceDescription != null)
                            {
                                if (recentTerminalFunctionX33?.IoLinkDeviceDescription == null ||
                                    terminalFunction.IoLinkDeviceDescription.Identifier !=
                                    recentTerminalFunctionX33.IoLinkDeviceDescription.Identifier)
                                {
                                    var iodd = new IoddInfoControl();
                                    iodd.Initialize(terminalFunction.IoLinkDeviceDescription,
                                        terminalFunction.ProductId);
                                    CleanupPanelIoddVendorDevice(panelIoddX33VendorDevice);
                                    panelIoddX33VendorDevice.Controls.Add(iodd);
                                    SetDeviceVariantRelatedData(terminalFunction, labelIoddX33Description);
                                }
                            }

                            panelIoddX33VendorDevice.Visible =
                                panelIoddX33Description.Visible = terminalFunction.IoLinkDeviceDescription != null;
                        }
                        else
                        {
                            panelIoddX33VendorDevice.Visible = false;
                            CleanupPanelIoddVendorDevice(panelIoddX33VendorDevice);
                            panelIoddX33Description.Visible = false;
                        }
                    }
                }

                recentTerminalFunctionX33 = terminalFunction;

                terminalFunction = GetTerminalFunction(terminalFunctionList, 4);
                UpdatePanelText(expandablePanelX3_4, X3_4, terminalFunction);
                if (terminalFunction != null)
                {
                    if (terminalFunction.SupportedByPresentToolVersion)
                    {
                        if (terminalFunction.UsesIoLink && terminalFunction.IoLinkDeviceDescription != null)
                        {
                            if (terminalFunction.IoLinkDeviceDescription != null)
                            {
                                if (recentTerminalFunctionX34?.IoLinkDeviceDescription == null ||
                                    terminalFunction.IoLinkDeviceDescription.Identifier !=
                                    recentTerminalFunctionX34.IoLinkDeviceDescription.Identifier)
                                {
                                    var iodd = new IoddInfoControl();
                                    iodd.Initialize(terminalFunction.IoLinkDeviceDescription,
                                        terminalFunction.ProductId);
                                    CleanupPanelIoddVendorDevice(panelIoddX34VendorDevice);
                                    panelIoddX34VendorDevice.Controls.Add(iodd);
                                    SetDeviceVariantRelatedData(terminalFunction, labelIoddX34Description);
                                }
                            }

                            panelIoddX34VendorDevice.Visible =
                                panelIoddX34Description.Visible = terminalFunction.IoLinkDeviceDescription != null;
                        }
                        else
                        {
                            panelIoddX34VendorDevice.Visible = false;
                            CleanupPanelIoddVendorDevice(panelIoddX34VendorDevice);
                            panelIoddX34Description.Visible = false;
                        }
                    }
                }

                recentTerminalFunctionX34 = terminalFunction;

                // UpdatePanelText has just set IsExpanded, so monitors start only for terminals
                // with IO-Link in use; collapsed panels keep their monitors as they are.
                if (expandablePanelX3_1.IsExpanded)
                {
                    this.parameterMonitorComponentX31.Start();
                }

                if (expandablePanelX3_2.IsExpanded)
                {
                    this.parameterMonitorComponentX32.Start();
                }

                if (expandablePanelX3_3.IsExpanded)
                {
                    this.parameterMonitorComponentX33.Start();
                }

                if (expandablePanelX3_4.IsExpanded)
                {
                    this.parameterMonitorComponentX34.Start();
                }

                // The panels are shown only after titles and contents are set, so a refresh does
                // not first display stale titles.
                expandablePanelX3_4.Visible = true;
                expandablePanelX3_3.Visible = true;
                expandablePanelX3_2.Visible = true;
                expandablePanelX3_1.Visible = true;

                // The input and output link is shown only when the device has this parameter; the
                // tag holds the navigation target read by the link click handler.
                var idInp = new IndexId(0x2650, 0x0A);

                if (Defines.ExistsParameter(Device, idInp))
                {
                    linkLabelInputAndOutput.Text = Defines.GetDisplayName("PdIdInputAndOutputConfiguration");
                    linkLabelInputAndOutput.Tag = "PdIdInputAndOutputConfiguration";
                    linkLabelInputAndOutput.Visible = true;
                }
                else
                {
                    linkLabelInputAndOutput.Visible = false;
                }

                // Order matters: the sub-index 0 values must be read before DataButtonState uses
                // them, and the terminal list from above feeds the parametrization checks.
                GetParameterValues();
                DataButtonState();
                EnableParametrizationButtons(terminalFunctionList);
            }
            catch
            {
                // ignored
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// For each terminal stores the reason from GetReasonForDisablingIoLinkParametrization and
        /// enables the button exactly when that reason is null; the stored reasons are later shown
        /// as tooltips.
        /// </summary>
        private void EnableParametrizationButtons(IList<TerminalFunction> terminalFunctionList)
        {
            TerminalFunction terminalFunction = GetTerminalFunction(terminalFunctionList, 1);
            this.reasonForDisabledParametrizationButtonX31 = GetReasonForDisablingIoLinkParametrization(terminalCapabilitiesX31, terminalFunction);
            this.buttonIolParametrizationX31.Enabled = this.reasonForDisabledParametrizationButtonX31 == null;

            terminalFunction = GetTerminalFunction(terminalFunctionList, 2);
            this.reasonForDisabledParametrizationButtonX32 = GetReasonForDisablingIoLinkParametrization(terminalCapabilitiesX32, terminalFunction);
            this.buttonIolParametrizationX32.Enabled = this.reasonForDisabledParametrizationButtonX32 == null;
            
            terminalFunction = GetTerminalFunction(terminalFunctionList, 3);
            this.reasonForDisabledParametrizationButtonX33 = GetReasonForDisablingIoLinkParametrization(terminalCapabilitiesX33, terminalFunction);
            this.buttonIolParametrizationX33.Enabled = this.reasonForDisabledParametrizationButtonX33 == null;
            
            terminalFunction = GetTerminalFunction(terminalFunctionList, 4);
            this.reasonForDisabledParametrizationButtonX34 = GetReasonForDisablingIoLinkParametrization(terminalCapabilitiesX34, terminalFunction);
            this.buttonIolParametrizationX34.Enabled = this.reasonForDisabledParametrizationButtonX34 == null;
        }

        /// <summary>
        /// Returns the first matching reason text, checked in a fixed order, or null when
        /// parametrization is allowed; the order decides which message the user sees when several
        /// conditions apply.
        /// </summary>
        private string GetReasonForDisablingIoLinkParametrization(ITerminalCapabilities terminalCapabilities, TerminalFunction terminalFunction)
        {
            // Device-wide check comes first, so a device without IO-Link parameter access shows
            // the same reason for all four terminals.
            if (!DeviceProvidesIolParameterAccess)
            {
                return Resource.PresentDeviceDoesNotProvideIoLinkParameterAccess;
            }

            // Any state besides online and offline, such as a lost connection, disables the
            // button.
            if (this._connectionState != ConnectionState.Online && this._connectionState != ConnectionState.Offline)
            {
                return Resource.NotAvailableIfConnectionLost;
            }

            // A terminal not identified, or one without IO-Link, cannot be parametrized in either
            // connection state.
            if (terminalFunction == null || !terminalFunction.UsesIoLink)
            {
                return Resource.OnlyAvailableIfIoLinkIsActivatedAtThisTerminal;
            }

            // Holds the result of ConfiguredIdsAndCurrentIdsAreIdentical for this terminal; below,
            // a false value leads to the mismatch reason.
            bool configuredAndConnectedDevicesAreMismatching =
                TerminalFunctionIdentification.ConfiguredIdsAndCurrentIdsAreIdentical(this.Device,
                    terminalCapabilities, terminalFunction);

            // Online the checks run in this order: a device must be connected, its ids must pass
            // the identity check, and a description must be known.
            if (this._connectionState == ConnectionState.Online)
            {
                if (NoIoLinkDeviceIsConnected(terminalFunction.IdentifierValues))
                {
                    return Resource.OnlyAvailableIfAnIoLinkDeviceIsConnected;
                }

                // Reached only with a connected device, so a false identity result here means
                // configured and connected ids differ.
                if (!configuredAndConnectedDevicesAreMismatching)
                {
                    return Resource.OnlyAvailableIfConfiguredAndConnectedIoLinkDeviceMatch;
                }

                if (terminalFunction.IoLinkDeviceDescription == null)
                {
                    return Resource.OnlyAvailableIfIoLinkDeviceDescriptionIsKnown;
                }
            }
            else if (this._connectionState == ConnectionState.Offline)
            {
                // Offline the description check comes first, and the mismatch reason needs three
                // conditions together: the identity check fails, current ids show a connected
                // device, and the configured ids were not the ones used for identification.
                if (terminalFunction.IoLinkDeviceDescription == null)
                {
                    return Resource.OnlyAvailableIfIoLinkDeviceDescriptionIsKnown;
                }

                // Example: identity check false, current vendor and device ids 0 and 0, so
                // NoIoLinkDeviceIsConnected is true and this condition is false, leaving the
                // button enabled offline.
                if (!configuredAndConnectedDevicesAreMismatching &&
                    !NoIoLinkDeviceIsConnected(terminalFunction.IdentifierValues) &&
                    !ConfiguredIdentifierDifferFromNullAndWereUsedForIdentification(terminalFunction))
                {
                    return Resource.OnlyAvailableIfConfiguredAndConnectedIoLinkDeviceMatch;
                }
            }

            // Null is the signal to enable the button and to suppress the tooltip.
            return null;
        }
        
        /// <summary>
        /// Treats missing identifier values, a missing current vendor or device id, or both ids
        /// equal to zero as no connected device.
        /// </summary>
        private static bool NoIoLinkDeviceIsConnected(IdentifierValues identifierValues)
        {
            if (identifierValues?.CurrentVendorId == null || identifierValues.CurrentDeviceId == null)
            {
                return true;
            }
            
            // Both ids must be zero; vendor 0 with device 5 counts as a connected device and
            // returns false.
            if (identifierValues.CurrentVendorId.Value == 0 && identifierValues.CurrentDeviceId.Value == 0)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// True only when the terminal function's vendor and device ids are both set and equal to
        /// the configured vendor and device ids.
        /// </summary>
        private static bool ConfiguredIdentifierDifferFromNullAndWereUsedForIdentification(TerminalFunction terminalFunction)
        {
            if (terminalFunction.VendorId != null && terminalFunction.DeviceId != null &&
                terminalFunction.IdentifierValues.ConfiguredVendorId != null &&
                terminalFunction.IdentifierValues.ConfiguredDeviceId != null &&
                terminalFunction.VendorId.Value == terminalFunction.IdentifierValues.ConfiguredVendorId.Value &&
                terminalFunction.DeviceId.Value == terminalFunction.IdentifierValues.ConfiguredDeviceId.Value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the device value as an int, or null when the parameter is missing, the read
        /// returns null, the device value is null or the result reports an error.
        /// </summary>
        private int? ReadParameterValues(IParameter parameter)
        {
            if (parameter != null &&
                    this.ParameterManager.Read(parameter) is var parameterResult &&
                    parameterResult != null &&
                    parameterResult.ParameterValue?.DeviceValue != null &&
                    !parameterResult.HasError)
            {
                // The converted value comes from a further Read call on the same parameter.
                return Convert.ToInt32(this.ParameterManager.Read(parameter).ParameterValue.DeviceValue);
            }
            return null;
        }

        /// <summary>
        /// Refreshes the four cached sub-index 0 values; a value that cannot be read becomes null.
        /// </summary>
        private void GetParameterValues()
        {
            this.valueOf0x24A1Sub0 = this.ReadParameterValues(param0x24A1Sub0);
            this.valueOf0x24A2Sub0 = this.ReadParameterValues(param0x24A2Sub0);
            this.valueOf0x24A3Sub0 = this.ReadParameterValues(param0x24A3Sub0);
            this.valueOf0x24A4Sub0 = this.ReadParameterValues(param0x24A4Sub0);
        }
     
        /// <summary>
        /// Each data button is enabled unless its cached value is exactly 0; a null value compares
        /// as not equal to 0, so an unreadable value leaves the button enabled.
        /// </summary>
        private void DataButtonState()
        {
            this.buttonIoddX31Data.Enabled = this.valueOf0x24A1Sub0 != 0;
            this.buttonIoddX32Data.Enabled = this.valueOf0x24A2Sub0 != 0;
            this.buttonIoddX33Data.Enabled = this.valueOf0x24A3Sub0 != 0;
            this.buttonIoddX34Data.Enabled = this.valueOf0x24A4Sub0 != 0;
        }


        /// <summary>
        /// Hides the dialog.
        /// </summary>
        public override void OnHide()
        {
           // Detaches the handler added in OnShow so a hidden dialog no longer refreshes on
           // connection changes.
           if (this._connectionManager != null)
           {
              this._connectionManager.ConnectionStateChanged -= this.OnConnectionStateChanged;
           }

            base.OnHide();
            // All four monitors are stopped whatever the panel state; RefreshAll or
            // ExpandedChanged restarts them.
            this.parameterMonitorComponentX31.Stop();
            this.parameterMonitorComponentX32.Stop();
            this.parameterMonitorComponentX33.Stop();
            this.parameterMonitorComponentX34.Stop();

            // Matches the Subscribe in OnShow so Notify no longer triggers refreshes while hidden.
            TerminalFunctionIdentification?.Unsubscribe(this);
        }

        /// <summary>
        /// Identifies terminals 1 to 4 in order and returns a list of exactly four entries; an
        /// entry is null when the service is missing or identification returns null.
        /// </summary>
        private IList<TerminalFunction> IdentifyTerminalFunctions()
        {
            // Full identification, including signal flows without an IODD, with the process data
            // id read from the device rather than taken from configuration, as the option names
            // state.
            var terminalFunctionIdentificationOptions =
                new TerminalFunctionIdentificationOptions(
                    complete: true,
                    identifySignalFlowsWithoutIodd: true,
                    enforceReadProcessDataIdFromDevice: true);

            var terminalFunctionList = new List<TerminalFunction>();

            // The null-conditional keeps a slot for each terminal even without the service, so
            // list positions stay aligned with terminal numbers.
            TerminalFunction terminalFunction = TerminalFunctionIdentification?.IdentifyTerminalFunction(
                Device, 1, terminalFunctionIdentificationOptions);
            terminalFunctionList.Add(terminalFunction);

            terminalFunction = TerminalFunctionIdentification?.IdentifyTerminalFunction(Device, 2, terminalFunctionIdentificationOptions);
            terminalFunctionList.Add(terminalFunction);

            terminalFunction = TerminalFunctionIdentification?.IdentifyTerminalFunction(Device, 3, terminalFunctionIdentificationOptions);
            terminalFunctionList.Add(terminalFunction);

            terminalFunction = TerminalFunctionIdentification?.IdentifyTerminalFunction(Device, 4, terminalFunctionIdentificationOptions);
            terminalFunctionList.Add(terminalFunction);

            return terminalFunctionList;
        }

        /// <summary>
        /// Maps a one-based terminal number to the list position; terminal 3 reads index 2.
        /// </summary>
        private static TerminalFunction GetTerminalFunction(IList<TerminalFunction> terminalFunctionList, int terminalNumber)
        {
            if (terminalFunctionList == null)
            {
                return null;
            }

            // Returns null for a null list or a terminal number beyond the list; a number below 1
            // is not checked.
            if (terminalFunctionList.Count < terminalNumber )
            {
                return null;
            }
            return terminalFunctionList[terminalNumber - 1];
        }

        /// <summary>
        /// Sets the title, expanded state and click handling of a terminal panel from the
        /// identified function; every case but the IO-Link case collapses the panel and blocks
        /// expansion by click.
        /// </summary>
        private static void UpdatePanelText(ExpandablePanel expandablePanel, string panelTitlePrefix,
            TerminalFunction terminalFunction)
        {
            // Example for terminal 1 with no function: title "X3.1 " followed by the not-supported
            // text.
            if (terminalFunction == null)
            {
                expandablePanel.Text = panelTitlePrefix + EmptySpace + Resource.NotSupported;
                expandablePanel.IsExpanded = false;
                expandablePanel.DisableClickHandling();
            }
            else if (!terminalFunction.SupportedByPresentToolVersion)
            {
                // Unsupported function: "X3.1 - " plus the display name, a space and the
                // not-supported text.
                expandablePanel.Text = panelTitlePrefix + Hyphen + terminalFunction.DisplayName + EmptySpace +
                                       Resource.NotSupported;
                expandablePanel.IsExpanded = false;
                expandablePanel.DisableClickHandling();
            }
            else if (!terminalFunction.UsesIoLink)
            {
                // Function known but IO-Link not in use: display name followed by the
                // IO-Link-not-activated text.
                expandablePanel.Text = panelTitlePrefix + Hyphen + terminalFunction.DisplayName + EmptySpace +
                                       Resource.IoLinkNotActivated;
                expandablePanel.IsExpanded = false;
                expandablePanel.DisableClickHandling();
            }
            else
            {
                // IO-Link in use: the title defaults to the prefix and display name.
                var titleComplete = panelTitlePrefix + Hyphen + terminalFunction.DisplayName;
                // When the function comes from an IODD the title names the vendor and device, for
                // example "X3.2 - IO-Link: " followed by the vendor, " - " and the device name for
                // the product id.
                if (terminalFunction.Source == TerminalFunction.FunctionSource.IoLinkDeviceDescription && terminalFunction.IoLinkDeviceDescription != null)
                {
                    titleComplete = panelTitlePrefix + " - IO-Link: " + terminalFunction.IoLinkDeviceDescription.Vendor + Hyphen + terminalFunction.IoLinkDeviceDescription.GetDeviceName(terminalFunction.ProductId);
                }

                expandablePanel.Text = titleComplete;
                // Expanding here lets RefreshAll start this terminal's monitor right after the
                // titles are set.
                expandablePanel.IsExpanded = true;
                expandablePanel.EnableClickHandling();
            }
        }


        /// <summary>
        /// Keeps polling tied to visibility: expanding a panel starts its terminal's monitor and
        /// collapsing stops it; the other three handlers do the same for their terminals.
        /// </summary>
        private void ExpandablePanelX3_1_ExpandedChanged(object sender, EventArgs e)
        {
            if (expandablePanelX3_1.IsExpanded)
            {
                this.parameterMonitorComponentX31.Start();
            }
            else
            {
                this.parameterMonitorComponentX31.Stop();
            }
        }

        private void ExpandablePanelX3_2_ExpandedChanged(object sender, EventArgs e)
        {
            if (expandablePanelX3_2.IsExpanded)
            {
                this.parameterMonitorComponentX32.Start();
            }
            else
            {
                this.parameterMonitorComponentX32.Stop();
            }
        }

        private void ExpandablePanelX3_3_ExpandedChanged(object sender, EventArgs e)
        {
            if (expandablePanelX3_3.IsExpanded)
            {
                this.parameterMonitorComponentX33.Start();
            }
            else
            {
                this.parameterMonitorComponentX33.Stop();
            }
        }

        private void ExpandablePanelX3_4_ExpandedChanged(object sender, EventArgs e)
        {
            if (expandablePanelX3_4.IsExpanded)
            {
                this.parameterMonitorComponentX34.Start();
            }
            else
            {
                this.parameterMonitorComponentX34.Stop();
            }
        }

        /// <summary>
        /// Opens the dialog named by the link label's tag, which RefreshAll sets only when the
        /// input and output parameter exists.
        /// </summary>
        private void LinkLabelInputAndOutput_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!(sender is LinkLabel linkLabel))
            {
                return;
            }

            if (linkLabel.Tag == null)
            {
                return;
            }

            // A missing tag returns above, so navigation never gets a null target.
            this.ParameterDialogContainer.NavigateTo(linkLabel.Tag.ToString());
        }

        /// <summary>
        /// This method opens the IO-Link event diagnosis dialog.
        /// </summary>
        /// <param name="sender">Button used to trigger the IO-Link event diagnosis dialog.</param>
        /// <param name="terminalNo">Terminal number.</param>
        private void ShowIOLinkEventDiagnosis(object sender, int terminalNo)
        {
            // The button tag set in the designer holds the index text such as "0x24A1"; it is
            // passed to the diagnosis dialog together with the terminal number, and the dialog is
            // shown modally.
            var details = new IOLinkEventDiagnosis(Device, (sender as Button)?.Tag.ToString(), terminalNo);
            details.ShowDialog();
        }

        /// <summary>
        /// Each data button handler passes its own terminal number, 1 to 4, alongside the button
        /// whose tag holds the matching index.
        /// </summary>
        private void ButtonX31Data_Click(object sender, EventArgs e)
        {
            this.ShowIOLinkEventDiagnosis(sender, 1);
        }

        private void ButtonX32Data_Click(object sender, EventArgs e)
        {
            this.ShowIOLinkEventDiagnosis(sender, 2);
        }

        private void ButtonX33Data_Click(object sender, EventArgs e)
        {
            this.ShowIOLinkEventDiagnosis(sender, 3);
        }

        private void ButtonX34Data_Click(object sender, EventArgs e)
        {
            this.ShowIOLinkEventDiagnosis(sender, 4);
        }
    
        /// <summary>
        /// Updates the cached sub-index 0 value of index 0x24A4 when the value component reports a
        /// new result, then recomputes the data button states; the three handlers below do the same
        /// for their indexes.
        /// </summary>
        private void ParameterValueComponent_24A4Sub0_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            // Results without a value are ignored, so the cached value stays as it was.
            if (e?.ParameterResult?.ParameterValue?.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // Unverified values are skipped, so only confirmed values change the data button.
            if (!e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // The int is taken from DeviceValue, while the null check above is on Value.
            this.valueOf0x24A4Sub0 =
                Convert.ToInt32(e.ParameterResult.ParameterValue
                    .DeviceValue);
            DataButtonState();
        }

        private void ParameterValueComponent_24A3Sub0_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (!e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            this.valueOf0x24A3Sub0 =
                Convert.ToInt32(e.ParameterResult.ParameterValue
                    .DeviceValue);
            DataButtonState();
        }

        private void ParameterValueComponent_24A2Sub0_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (!e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            this.valueOf0x24A2Sub0 =
                Convert.ToInt32(e.ParameterResult.ParameterValue
                    .DeviceValue);
            DataButtonState();
        }

        private void ParameterValueComponent_24A1Sub0_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (!e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            this.valueOf0x24A1Sub0 =
                Convert.ToInt32(e.ParameterResult.ParameterValue
                    .DeviceValue);
            DataButtonState();
        }

        /// <summary>
        /// Reacts only to changes of this dialog's device and only when the state differs from the
        /// cached one.
        /// </summary>
        private void OnConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // The connection manager raises this for every device, so events for other devices are
            // ignored.
            if (e.Device != this.Device)
            {
                return;
            }

            // The state is read from the connection manager rather than from the event arguments.
            var connectionState = this._connectionManager.GetConnectionState(this.Device);
            // A repeated state causes no refresh, which avoids rebuilding the view on duplicate
            // events.
            if (connectionState == this._connectionState) { return; }

            // Updated before RefreshAll, so the reason checks during the refresh use the new
            // state.
            this._connectionState = connectionState;
            // Going online always refreshes; other states such as a lost connection only update
            // the cached state.
            if (connectionState == ConnectionState.Online)
            {
                this.RefreshAll();
            }
            else if (connectionState != ConnectionState.Online && connectionState == ConnectionState.Offline)
            {
                // Going offline refreshes only in the parameterization frame.
                if (applicationController.ApplicationFrame == ApplicationFrames.Parameterization)
                {
                    this.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Sets Device variant-related data.
        /// </summary>
        /// <param name="terminalFunction">The terminal function.</param>
        /// <param name="descriptionLabel">The description label.</param>
        private static void SetDeviceVariantRelatedData(TerminalFunction terminalFunction, Label descriptionLabel)
        {
            // Sets the description label from the IODD: empty without variants, the first
            // variant's description without a product id, otherwise the description for the
            // product id.
            if (descriptionLabel == null)
            {
                return;
            }

            if (terminalFunction?.IoLinkDeviceDescription?.DeviceVariants == null)
            {
                descriptionLabel.Text = string.Empty;

                return;
            }

            // Without a product id the first listed variant is taken as the best available
            // description.
            if (terminalFunction.ProductId == null)
            {
                descriptionLabel.Text = terminalFunction.IoLinkDeviceDescription.DeviceVariants?.First()?.Description ?? string.Empty;

                return;
            }

            // A null description from the lookup becomes an empty label rather than keeping the
            // previous text.
            var description = terminalFunction.IoLinkDeviceDescription.GetDescription(terminalFunction.ProductId);
            descriptionLabel.Text = description ?? string.Empty;
        }

        /// <summary>
        /// Each button passes its own terminal's capabilities; those fields are set only when
        /// Initialize found device capabilities.
        /// </summary>
        private void ButtonIolParametrizationX31_Click(object sender, EventArgs e)
        {
            this.CallIolParametrizationDialog(this.terminalCapabilitiesX31);
        }
        
        private void ButtonIolParametrizationX32_Click(object sender, EventArgs e)
        {
            this.CallIolParametrizationDialog(this.terminalCapabilitiesX32);
        }

        private void ButtonIolParametrizationX33_Click(object sender, EventArgs e)
        {
            this.CallIolParametrizationDialog(this.terminalCapabilitiesX33);
        }

        private void ButtonIolParametrizationX34_Click(object sender, EventArgs e)
        {
            this.CallIolParametrizationDialog(this.terminalCapabilitiesX34);
        }

        /// <summary>
        /// Opens the IO-Link parametrization dialog for one terminal and, after it closes, tells
        /// the user when the active process data id of that terminal has changed.
        /// </summary>
        private void CallIolParametrizationDialog(ITerminalCapabilities terminalCapabilities)
        {
            string idsOfActiveProcessDataBefore;

            // The id before the dialog comes from the function stored by the last RefreshAll, not
            // from a new read.
            switch (terminalCapabilities.TerminalNumber)
            {
                case 1:
                    idsOfActiveProcessDataBefore = this.recentTerminalFunctionX31?.IdOfCurrentProcessData;
                    break;
                case 2:
                    idsOfActiveProcessDataBefore = recentTerminalFunctionX32?.IdOfCurrentProcessData;
                    break;
                case 3:
                    idsOfActiveProcessDataBefore = recentTerminalFunctionX33?.IdOfCurrentProcessData;
                    break;
                case 4:
                    idsOfActiveProcessDataBefore = recentTerminalFunctionX34?.IdOfCurrentProcessData;
                    break;
                default:
                    idsOfActiveProcessDataBefore = null;
                    break;
            }
            
            // Asked before the dialog opens, so its warning box appears first and decides whether
            // the dialog is view-only.
            var viewOnly = this.CheckBackupMethodRestore(terminalCapabilities);
            
            // The form is shown modally and disposed when the using block ends.
            using (IolParametrizationForm dialog = new IolParametrizationForm())
            {
                dialog.Initialize(this.Device, terminalCapabilities.TerminalNumber, UserRole.IodDesigner, viewOnly);
                dialog.ShowDialog(this);
            }

            // Without an assigned IODD there is nothing to compare, so no message is shown.
            var iodd = this.IoLinkDeviceDescriptionManager.GetAssignedIodd(this.Device, terminalCapabilities.TerminalNumber);
            if (iodd == null)
            {
                return;
            }

            // The id after the dialog comes from the configuration manager; a null result also
            // ends the method silently.
            var idsOfActiveProcessDataAfter = this.IoLinkConfigurationManager.GetIdOfActiveProcessData(this.Device, terminalCapabilities.TerminalNumber, iodd, true, true);
            if (idsOfActiveProcessDataAfter == null)
            {
                return;
            }

            // Equal ids mean the selection did not change; a null id before and any id after
            // counts as a change.
            if (idsOfActiveProcessDataAfter.Equals(idsOfActiveProcessDataBefore))
            {
                return;
            }
            
            // The product name from the description manager is preferred, with the device display
            // name as the fallback.
            var descriptionProvider = SystemManager.GetService<IDescriptionManager>();
            var currentDeviceName = descriptionProvider?.GetDescription(Device)?.ProductName ?? Device.DisplayName;
            MessageBox.Show(this,
                string.Format(Resource.SelectionOfIoLinkProcessDataHasBeenChangedText, Device.DisplayName, currentDeviceName), 
                Resource.SelectionOfIoLinkProcessDataHasBeenChangedTitle, 
                MessageBoxButtons.OK, 
                MessageBoxIcon.Information);
        }

        /// <summary>
        /// Returns true, after showing a warning, when the backup method parameter of the terminal
        /// reads exactly 2; offline, with no backup address, no parameter, or a failed read it
        /// returns false without a message.
        /// </summary>
        private bool CheckBackupMethodRestore(ITerminalCapabilities terminalCapabilities)
        {
            // Offline there is no device value to check, so the dialog always opens editable.
            if (this._connectionState == ConnectionState.Offline)
            {
                return false;
            }
            
            // Terminals without a backup method address skip the check.
            if (null == terminalCapabilities?.BackupMethodAddress)
            {
                return false;
            }

            var param = this.ParameterManager.GetIndexParameter(this.Device, terminalCapabilities.BackupMethodAddress.Index,
                terminalCapabilities.BackupMethodAddress.SubIndex);
            if (param == null)
            {
                return false;
            }

            // A null result, a null device value or an error each return false.
            var res = this.ParameterManager.Read(param);
            if (res == null || res.ParameterValue?.DeviceValue == null || res.HasError)
            {
                return false;
            }

            try
            {
                var backupValue = Convert.ToInt32(res.ParameterValue.DeviceValue);
                // Any value besides 2 returns false; for example 1 opens the dialog editable.
                if (2 != backupValue)
                {
                    return false;
                }
            }
            catch
            {
                // ignored
            }

            // The message names the terminal, the parameter as index in four hex digits and
            // sub-index in decimal with its display name, and the value text read above.
            MessageBox.Show(
                string.Format(
                    Resource.ViewOnlyBecauseRestore
                    , terminalCapabilities.TerminalNumber,
                    $"0x{terminalCapabilities.BackupMethodAddress.Index:X4}:{terminalCapabilities.BackupMethodAddress.SubIndex:D} - {Defines.GetDisplayNameAfterColonOrComplete(this.Device, param.Id)}",
                    res.ParameterValue.ValueText), 
            Resource.Attention, 
            MessageBoxButtons.OK, 
            MessageBoxIcon.Exclamation);

            // True makes CallIolParametrizationDialog open the form in view-only mode.
            return true;
        }

        /// <summary>
        /// Disabled buttons raise no mouse events of their own in Windows Forms, so the hosting
        /// panel's mouse moves are used to find the button under the pointer and show why it is
        /// disabled.
        /// </summary>
        private void HandleMouseMoveForDisabledButtonsToolTip(object sender, MouseEventArgs e)
        {
            if (!(sender is Panel panel))
            {
                return;
            }

            // GetChildAtPoint finds the button even when it is disabled, which is what lets the
            // reason be shown.
            if (panel.GetChildAtPoint(e.Location) is Button hitButton)
            {
                // Once shown, the tooltip is not shown again until the pointer leaves the button
                // and isShown is reset.
                if (!this.isShown)
                {
                    if (hitButton == this.buttonIolParametrizationX31)
                    {
                        if (this.reasonForDisabledParametrizationButtonX31 != null)
                        {
                            // The tooltip is placed 18 pixels below the pointer, relative to the
                            // panel; a null reason means the button is enabled and nothing is
                            // shown.
                            this.toolTipIolParametrization.Show(this.reasonForDisabledParametrizationButtonX31, panel, e.Location.X, e.Location.Y + 18);
                            this.isShown = true;
                        }
                    }
                    else if (hitButton == this.buttonIolParametrizationX32)
                    {
                        if (this.reasonForDisabledParametrizationButtonX32 != null)
                        {
                            this.toolTipIolParametrization.Show(this.reasonForDisabledParametrizationButtonX32, panel, e.Location.X, e.Location.Y + 18);
                            this.isShown = true;
                        }
                    }
                    else if (hitButton == this.buttonIolParametrizationX33)
                    {
                        if (this.reasonForDisabledParametrizationButtonX33 != null)
                        {
                            this.toolTipIolParametrization.Show(this.reasonForDisabledParametrizationButtonX33, panel, e.Location.X, e.Location.Y + 18);
                            this.isShown = true;
                        }
                    }
                    else if (hitButton == this.buttonIolParametrizationX34)
                    {
                        if (this.reasonForDisabledParametrizationButtonX34 != null)
                        {
                            this.toolTipIolParametrization.Show(this.reasonForDisabledParametrizationButtonX34, panel, e.Location.X, e.Location.Y + 18);
                            this.isShown = true;
                        }
                    }
                }
            }
            else
            {
                // Leaving the button hides the tooltip and lets the next entry show it again.
                this.toolTipIolParametrization.Hide(panel);
                this.isShown = false;
            }
        }

        /// <summary>
        /// Shared by the four parametrization panels; the designer wires each panel's MouseMove
        /// here.
        /// </summary>
        private void Panel_MouseMove(object sender, MouseEventArgs e)
        {
            this.HandleMouseMoveForDisabledButtonsToolTip(sender, e);
        }

        private void Button_MouseEnter(object sender, System.EventArgs e)
        {
            if (!(sender is Button hitButton))
            {
                return;
            }

            // Only the four parametrization buttons restart the tooltip; any other button returns
            // unchanged.
            if (hitButton != this.buttonIolParametrizationX31 && hitButton != this.buttonIolParametrizationX32
                                                              && hitButton != this.buttonIolParametrizationX33 && hitButton != this.buttonIolParametrizationX34)
            {
                return;
            }

            // Assign Active property a different value than what was already set before -> restart mechanism in .NET.
            // The mechanism cares about small timeouts so no wrong tooltip should be shown even when the 
            // mouse enters and leaves several buttons in a short period of time.
            this.toolTipIolParametrization.Active = false;
            this.toolTipIolParametrization.Active = true;
        }

        /// <summary>
        /// Callback from the terminal function identification service; it may arrive on another
        /// thread and leads to a full refresh for this dialog's device.
        /// </summary>
        public void Notify(IDevice device, IList<TerminalFunction> terminalFunctionList)
        {
            // Calls on a non-UI thread are marshalled to the UI thread with a blocking Invoke, and
            // the current call returns.
            if (InvokeRequired) { Invoke(new NotifyTerminalFunctionChanged(Notify), device, terminalFunctionList); return; }

            // Notifications for other devices are ignored.
            if (device != this.Device)
            {
                return;
            }

            RefreshAll();
        }
    }
}
