/*
 * Drives the per-terminal step of a terminal configuration wizard, where the user picks a terminal
 * function and, for IO-Link functions, sees IODD data, process-data mapping grids, signal scaling
 * and port settings. For other functions it shows one signal-flow editor for the function's pins.
 * Property changes on the bound step arrive in HandleStepPropertyChanged, which switches to the UI
 * thread, decides which panels to show, then rebuilds or updates the combo, grids, scaling
 * container and port settings. User actions write back into the step: the mode combo, the grid
 * context menu, the IODD dialog, PDO selection and configuration import. The step then raises
 * further property changes that re-render the control. Guard flags stop programmatic combo changes
 * from being handled as user input, and Initialize must bind a SingleTerminalModeSelectionStep2
 * before the control is shown.
 */
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Iodd.Repository;
using Lanrovel.Engineering;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.IoLFlows;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.NonIoLFlows;
using Lanrovel.Gui.ParameterToolbox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ContainerControl = Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls.IoLFlows.ContainerControl;
using Parameter = Iodd.ApplicationConfiguration.Parameter;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.StepControls
{
    /// <summary>
    /// Wizard page for one terminal, bound to a SingleTerminalModeSelectionStep2 through the Step
    /// property of its base class. It keeps no terminal model of its own. Every value it shows is
    /// read from the step on each property change, and every user decision is written back to the
    /// step rather than held here, except the guard flags, the cached image paths and the current
    /// context-menu target.
    /// </summary>
    public class SingleTerminalModeSelectionStepControl2 : StepControl2
    {
        #region Member Variables

        /// <summary>
        /// True while UpdateComboBoxItems fills the mode combo or moves its selection.
        /// ComboBoxMode_SelectedIndexChanged returns at once while this is set, so an index change
        /// made by code is never treated as a new user choice and never written back to the step.
        /// </summary>
        private bool initializingComboBox;
        /// <summary>
        /// True while ComboBoxMode_SelectedIndexChanged handles a user choice. Assigning
        /// SelectedTerminalFunction inside that handler raises a step property change, and
        /// UpdateComboBoxItems returns early while this is set so it does not move the combo under
        /// the handler. The flag is cleared before the handler's device-refresh phase, so the
        /// selections made there do update the combo again.
        /// </summary>
        private bool reactingOnComboBoxUserSelection;
        /// <summary>
        /// False until InitializePortSettingsTabPage has run once. While false,
        /// HandleStepPropertyChanged rebuilds the port settings, grids and scaling container
        /// whatever property changed, so the first visible IO-Link view is always fully built.
        /// </summary>
        private bool tabPagePortSettingsInitialized;

        // context menu attributes
        private int selectedRow;
        /// <summary>
        /// Target of the grid context menu, recorded by DataGridView_CellMouseClick: the grid that
        /// was clicked, the row index in selectedRow, and the row's signal description. The menu
        /// handlers read the row's Tag again through these two fields, so the grid and the row must
        /// still agree when a menu item is clicked.
        /// </summary>
        private DataGridView selectedDataGridView;
        /// <summary>
        /// Set only when a usage cell with a PdiSignalDescription tag is clicked and never cleared.
        /// A later click on another cell leaves the previous description in place, and the menu
        /// handlers check only that it is not null before acting.
        /// </summary>
        private PdiSignalDescription selectedSignalDescription;

        /// <summary>
        /// Gate for the configuration import and export buttons. Initialize sets it to false, and
        /// HandleStepPropertyChanged shows either button only when this is true and the mapping tab
        /// is visible, and when a configuration (export) or an IODD (import) is present.
        /// </summary>
        private bool allowCfgExportImport;

        // contain all stuff necessary for ContainerControl
        private List<InputSignalData> listOfInputSignalData;
        /// <summary>
        /// The signal rows last built for the grids or the scaling container. ShowInputMapping,
        /// ShowOutputMapping and InitializeSignalScalingAndInterconnectionsTabPage each replace
        /// these lists with fresh ones, and the scaling ContainerControl is given the lists
        /// themselves when it is created.
        /// </summary>
        private List<OutputSignalData> listOfOutputSignalData;

        // store the recent vendor logo and device icon file paths from IODD
        private string recentVendorLogoFilePath;
        /// <summary>
        /// Path of the image last loaded into the vendor logo and the device icon picture boxes.
        /// HandleStepPropertyChanged reloads an image only when the IODD reports a different path,
        /// so repeated property changes for the same IODD do not fetch the same image again.
        /// </summary>
        private string recentDeviceIconFilePath;

        /// <summary>
        /// True while RefreshPdoSelectionUi clears and refills the PDO combo.
        /// ComboBoxPdoSelection_SelectedIndexChanged returns while this is set, so setting
        /// SelectedIndex from code never calls SelectPdo on the step.
        /// </summary>
        private bool refreshingPdoSelectionUi;
        /// <summary>
        /// Backing field for the lazily created ParameterManager property. It stays null until that
        /// property is first read.
        /// </summary>
        private IIndexParameterManager parameterManager;
        /// <summary>
        /// True while ComboBoxPdoSelection_SelectedIndexChanged asks the user and calls SelectPdo.
        /// RefreshPdoSelectionUi returns at once while this is set, so a rebuild triggered by the
        /// step cannot clear the combo whose selected item the handler is still reading.
        /// </summary>
        private bool reactingOnUserPdeSelection;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the child controls only. No step is bound yet, so Initialize must be called
        /// before any property change reaches this control.
        /// </summary>
        public SingleTerminalModeSelectionStepControl2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the control to its step and finishes the layout parts that depend on the terminal.
        /// It adds two read-only parameter controls, picks the terminal picture and places the PDO
        /// combo next to its caption. It throws ArgumentOutOfRangeException when the step is not a
        /// SingleTerminalModeSelectionStep2.
        /// </summary>
        public override void Initialize(Step2 step)
        {
            base.Initialize(step);
            // The SingleTerminalModeSelectionStep property casts Step with 'as', so a step of any
            // other type reads as null here and is rejected before any member of it is used.
            if (SingleTerminalModeSelectionStep == null)
            {
                throw new ArgumentOutOfRangeException(nameof(step), string.Format(InvalidStepType, GetType().Name));
            }
            pictureBoxUnsupportedTerminalFunction.Image = Lanrovel.Gui.Common.CommonResources.ImageWarning;

            // The parameter id embeds the terminal number, so terminal 2 gives "I24A2:11" here and
            // "I24A2:12" below. Both controls share parameterMonitorComponent and so update only
            // while that monitor runs.
            ParameterControl parameterControlVendorId = new ParameterControl
            {
                Name = string.Concat(nameof(parameterControlVendorId)),
                LanrovelLayout = 11,
                AllowEdit = false,
                ParameterId = $"I24A{SingleTerminalModeSelectionStep.TerminalNumber}:11",
                Location = new Point(0, 1),
                ParameterMonitor = parameterMonitorComponent,
            };
            // The second control is placed at y 51 below this one at y 1, so the two stack inside
            // panelConfiguredIoLink. That panel is shown only when the configured IO-Link ids
            // match the requested ones, or when no IODD was found for valid ids.
            panelConfiguredIoLink.Controls.Add(parameterControlVendorId);

            ParameterControl parameterControlDeviceId = new ParameterControl
            {
                Name = string.Concat(nameof(parameterControlDeviceId)),
                LanrovelLayout = 11,
                AllowEdit = false,
                ParameterId = $"I24A{SingleTerminalModeSelectionStep.TerminalNumber}:12",
                Location = new Point(0, 51),
                ParameterMonitor = parameterMonitorComponent,
            };
            panelConfiguredIoLink.Controls.Add(parameterControlDeviceId);

            // The monitor is bound to the device here but only started in OnShow, so reading does
            // not begin until the page becomes visible.
            comboBoxMode.Focus();
            parameterMonitorComponent.Initialize(Sequence.Device);

            this.allowCfgExportImport = false;
            this.toolTipCfgExport.SetToolTip(this.buttonCfgExport, "Export configuration");
            this.toolTipCfgImport.SetToolTip(this.buttonCfgImport, "Import configuration");
            // A device reporting four terminals uses the AppIO picture set for terminal numbers 1
            // to 4. Any other device uses the StdIO set for terminals 1 and 2. A terminal number
            // outside those cases leaves the picture box with whatever image its resources gave
            // it.
            if (4 == SingleTerminalModeSelectionStep.DeviceCapabilities.CountOfTerminals)
            {
                if (1 == SingleTerminalModeSelectionStep.TerminalNumber)
                {
                    pictureBoxX3x.Image = Resource.AppIO_X3_1_160x60;
                }
                else if (2 == SingleTerminalModeSelectionStep.TerminalNumber)
                {
                    pictureBoxX3x.Image = Resource.AppIO_X3_2_160x60;
                }
                else if (3 == SingleTerminalModeSelectionStep.TerminalNumber)
                {
                    pictureBoxX3x.Image = Resource.AppIO_X3_3_160x60;
                }
                else if (4 == SingleTerminalModeSelectionStep.TerminalNumber)
                {
                    pictureBoxX3x.Image = Resource.AppIO_X3_4_160x60;
                }
            }
            else
            {
                if (1 == SingleTerminalModeSelectionStep.TerminalNumber)
                {
                    pictureBoxX3x.Image = Resource.StdIO_X3_1_160x60;
                }
                else if (2 == SingleTerminalModeSelectionStep.TerminalNumber)
                {
                    pictureBoxX3x.Image = Resource.StdIO_X3_2_160x60;
                }
            }
            // The message quotes the mapping tab's own caption, so it stays consistent with
            // whatever text the resources give that tab.
            this.labelMappingNotFeasible.Text = string.Format(Lanrovel.Gui.Deviceixxx.ParameterDialogs.Resource.NoScalingBecauseMappingNotFeasible, this.tabPageSignalMappings.Text);

            // The PDO combo and the read-only PDO label share one slot to the right of the
            // caption. For example, a caption at X 10 with width 80 gives x 100, and both controls
            // move to x 100 at the combo's Y. RefreshPdoSelectionUi then shows exactly one of
            // them.
            int x = labelActivePdoInfo.Location.X + labelActivePdoInfo.Size.Width + 10;
            comboBoxPdoSelection.Location = new Point(x, comboBoxPdoSelection.Location.Y);
            labelActivePdo.Location = new Point(x, comboBoxPdoSelection.Location.Y);
        }

        #endregion

        #region Overridden members of LzePanel

        /// <summary>
        /// Starts the parameter monitor each time the page is shown, so the ParameterControls added
        /// in Initialize refresh only while visible.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();
            parameterMonitorComponent.Start();
        }

        /// <summary>
        /// Stops the monitor when the page is hidden, pairing with OnShow.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            parameterMonitorComponent.Stop();
        }

        #endregion

        #region Event callbacks

        /// <summary>
        /// Central renderer for the page, called whenever a property of the step changes. It first
        /// decides every panel's visibility from the selected terminal function and then applies
        /// all of them at once. It rebuilds the heavy parts only when needed: a full rebuild on the
        /// first call, on a SelectedTerminalFunction change or on a reinitialization, and an update
        /// in place after SetSignalFlow. The non-IO-Link editor is refreshed afterwards.
        /// </summary>
        protected override void HandleStepPropertyChanged(object sender, PropertyChangedEventArgs e)

        {
            // The step may raise its event on another thread. Invoke runs this same method
            // synchronously on the UI thread with the same arguments, and the return keeps the
            // worker-thread call from touching any control.
            if (this.InvokeRequired)
            {
                this.Invoke(new PropertyChangedEventHandler(HandleStepPropertyChanged), new object[] { sender, e });
                return;
            }
            base.HandleStepPropertyChanged(sender, e);

            // An inactive step changes nothing on the page except focus. Panels keep the
            // visibility they had from the last active call.
            if (!SingleTerminalModeSelectionStep.IsActive)
            {
                return;
            }

            // Only a finished, successful identification leads to a re-render. In any other
            // execution status this call just returns focus to the mode combo.
            if (SingleTerminalModeSelectionStep.Status.ExecutionStatus == SingleTerminalModeSelectionStep2.ExecutionStatus.IdentificationFinishedSuccessfully)
            {
                // The combo is synchronised first so its selection matches the step. During a user
                // selection UpdateComboBoxItems returns early and leaves the combo as the user set
                // it.
                var actualTerminalFunction = SingleTerminalModeSelectionStep.SelectedTerminalFunction;
                UpdateComboBoxItems(SingleTerminalModeSelectionStep.TerminalFunctionList, actualTerminalFunction);

                // Every section starts hidden, and the branches below only turn flags on. A
                // section the current function does not need is therefore hidden by the
                // assignments after the decision block, and no earlier state leaks through.
                bool sectionBoxConfiguredIsVisible = false;
                bool sectionIoddDataIsVisible = false;
                bool sectionRequestedIoLinkIsVisible = false;
                bool sectionIoddNotFoundIsVisible = false;
                bool sectionSelectIoddIsVisible = false;
                bool tabViewMappingIsVisible = false;
                bool panelMappingIsInvalidIsVisible = false;
                bool buttonInitializeIsVisible = false;
                bool masterConstraintViolations = false;
                bool tabViewPortSettingsIsVisible = false;

                bool buttonImportExportIsVisible;

                // The IO-Link view needs a function that exists, is supported by this tool and
                // uses IO-Link. A function that fails any of these checks leaves every IO-Link
                // section hidden.
                if (actualTerminalFunction != null && actualTerminalFunction.SupportedByPresentToolVersion && actualTerminalFunction.UsesIoLink)
                {
                    // mode selected on basis of IODD?
                    if (actualTerminalFunction.Source != TerminalFunction.FunctionSource.Ediag)
                    {
                        // The IODD chooser appears for any IO-Link function not taken from the
                        // Ediag source. The button reads as a prompt when no IODD is attached yet
                        // and as a change option once one is attached.
                        sectionSelectIoddIsVisible = true;
                        // Select IODD
                        buttonSelectIodd.Text = (actualTerminalFunction.IoLinkDeviceDescription == null) ? Resource.PleaseSelect : Resource.ButtonIoddChange;
                    }


                    // VendorId and DeviceId are nullable, and a lifted comparison with null is
                    // false. An unidentified device (null ids) or a zero id therefore skips the
                    // mapping, IODD and port-settings sections altogether.
                    if (actualTerminalFunction.VendorId > 0 && actualTerminalFunction.DeviceId > 0)
                    {
                        // usable configuration found
                        tabViewPortSettingsIsVisible = (null != actualTerminalFunction.ApplicationConfiguration);

                        // Ids are valid but no IODD is attached. The page shows the configured ids
                        // and a not-found warning, and the mapping tab appears only when no
                        // mapping is known to be invalid.
                        if (null == actualTerminalFunction.IoLinkDeviceDescription)
                        {
                            // Nothing found, but a valid identification available
                            sectionBoxConfiguredIsVisible = true;
                            sectionIoddNotFoundIsVisible = true;


                            // A mapping counts as invalid only when it exists, its validity is
                            // known and that validity is false. A null validity is treated as not
                            // invalid, so the mapping tab is shown. Without an IODD no
                            // reinitialize button is offered; the text asks for an IODD instead.
                            if ((actualTerminalFunction.InputMapping != null && actualTerminalFunction.InputMappingIsValid.HasValue && !actualTerminalFunction.InputMappingIsValid.Value) ||
                                (actualTerminalFunction.OutputMapping != null && actualTerminalFunction.OutputMappingIsValid.HasValue && !actualTerminalFunction.OutputMappingIsValid.Value))
                            {
                                // mapping is (or was) invalid
                                panelMappingIsInvalidIsVisible = true;
                                this.labelMappingIsInvalid_MappingPage.Text = Resource.MappingIsInvalidSelectIodd;
                                this.labelMappingIsInvalid_ScalingPage.Text = Resource.MappingIsInvalidSelectIodd;
                            }
                            else
                            {
                                tabViewMappingIsVisible = true;
                            }
                        }
                        else
                        {
                            // An IODD is attached. Its identity, vendor text, device name and
                            // images are shown, and the page chooses between the configured-ids
                            // panel and the requested-ids panel.
                            sectionIoddDataIsVisible = true;

                            // Configured? -> label 5
                            if (null != SingleTerminalModeSelectionStep.ActualConfiguredVendorId
                                && 0 < SingleTerminalModeSelectionStep.ActualConfiguredVendorId
                                && null != SingleTerminalModeSelectionStep.ActualConfiguredDeviceId
                                && 0 < SingleTerminalModeSelectionStep.ActualConfiguredDeviceId
                                && SingleTerminalModeSelectionStep.ActualConfiguredVendorId == actualTerminalFunction.VendorId
                                && SingleTerminalModeSelectionStep.ActualConfiguredDeviceId == actualTerminalFunction.DeviceId)
                            {
                                // The configured-ids panel is shown only when both configured ids
                                // are present, both are above zero, and both equal the function's
                                // ids. For example, configured 310/5 against requested 310/6 shows
                                // the requested-ids panel instead.
                                sectionBoxConfiguredIsVisible = true;
                            }
                            else
                            {
                                sectionRequestedIoLinkIsVisible = true;
                            }

                            // The requested ids come from the IODD identifier, not from the
                            // function, and are formatted with the invariant culture so digit
                            // grouping never changes with the user's locale.
                            this.textBoxReqVendorId.Text = actualTerminalFunction.IoLinkDeviceDescription.Identifier.VendorId.ToString(CultureInfo.InvariantCulture);
                            this.textBoxReqDeviceId.Text = actualTerminalFunction.IoLinkDeviceDescription.Identifier.DeviceId.ToString(CultureInfo.InvariantCulture);

                            sectionIoddDataIsVisible = true;
                            this.textBoxVendorText.Text = actualTerminalFunction.IoLinkDeviceDescription.Vendor;
                            this.textBoxDeviceName.Text = actualTerminalFunction.IoLinkDeviceDescription.GetDeviceName(actualTerminalFunction.ProductId);
                            //The new (PDC2) 'GetVendorIcon()' is implemented recursive.
                            // But please: remember the path to the recent vendor logo.
                            // If it's the same, we don't have to fetch the image again.
                            if ((this.recentVendorLogoFilePath == null) || !this.recentVendorLogoFilePath.Equals(actualTerminalFunction.IoLinkDeviceDescription.VendorLogoFilePath))
                            {
                                // The logo is reloaded only when its path differs from the cached
                                // one, or when no path is cached yet, and the cached path is
                                // updated together with the image.
                                this.pictureBoxVendorLogo.Image = actualTerminalFunction.IoLinkDeviceDescription.GetVendorIcon();
                                this.recentVendorLogoFilePath = actualTerminalFunction.IoLinkDeviceDescription.VendorLogoFilePath;
                            }
                            //The new (PDC2) 'GetDeviceIcon()' is implemented recursive.
                            // But please: remember the path to the recent device icon.
                            // If it's the same, we don't have to fetch the image again.
                            var deviceIconFilePath = actualTerminalFunction.IoLinkDeviceDescription.GetDeviceIconFilePath(actualTerminalFunction.ProductId);
                            // Same caching as the vendor logo, but the path depends on ProductId,
                            // so switching the product variant of the same IODD loads the matching
                            // icon.
                            if ((this.recentDeviceIconFilePath == null) || !this.recentDeviceIconFilePath.Equals(deviceIconFilePath))
                            {
                                this.pictureBoxDeviceIcon.Image = actualTerminalFunction.IoLinkDeviceDescription.GetDeviceIcon(actualTerminalFunction.ProductId);
                                this.recentDeviceIconFilePath = deviceIconFilePath;
                            }

                            //with valid identification

                            // Invalid mapping -> show label 16 ("...please select a suited IODD, then initialize mapping...")
                            if ((actualTerminalFunction.InputMapping != null && actualTerminalFunction.InputMappingIsValid.HasValue && !actualTerminalFunction.InputMappingIsValid.Value) ||
                                (actualTerminalFunction.OutputMapping != null && actualTerminalFunction.OutputMappingIsValid.HasValue && !actualTerminalFunction.OutputMappingIsValid.Value))
                            {
                                panelMappingIsInvalidIsVisible = true;
                                buttonInitializeIsVisible = true;


                                // With an IODD attached, an invalid mapping shows the reinitialize
                                // buttons. The explanatory text differs when the strategy says the
                                // vendor and device ids denote an extension box, and that test
                                // needs both ids to have values.
                                if (actualTerminalFunction.UsesIoLink
                                    && actualTerminalFunction.VendorId.HasValue && actualTerminalFunction.DeviceId.HasValue
                                    && SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.IoLinkIdentifierIndicateExtensionBox(actualTerminalFunction.VendorId.Value, actualTerminalFunction.DeviceId.Value))
                                {
                                    // special text for ExtensionBox => c.f. FS 182
                                    this.labelMappingIsInvalid_MappingPage.Text = Resource.ReinitializationInfoText_Ebox;
                                    this.labelMappingIsInvalid_ScalingPage.Text = Resource.ReinitializationInfoText_Ebox;
                                }
                                else
                                {
                                    // IoLink but not ExtensionBox
                                    this.labelMappingIsInvalid_MappingPage.Text = Resource.ReinitializationInfoText_CommonIolDevice;
                                    this.labelMappingIsInvalid_ScalingPage.Text = Resource.ReinitializationInfoText_CommonIolDevice;
                                }
                            }
                            else
                            {
                                tabViewMappingIsVisible = true;
                            }
                        }
                    }
                }
                // The collected flags are applied to the panels in one place, so each panel's
                // visibility here depends only on the decision made in this call.
                panelConfiguredIoLink.Visible = sectionBoxConfiguredIsVisible;
                panelIoddData.Visible = sectionIoddDataIsVisible;
                panelRequestedIoLink.Visible = sectionRequestedIoLinkIsVisible;
                panelIoddNotFound.Visible = sectionIoddNotFoundIsVisible;

                panelSelectIodd.Visible = sectionSelectIoddIsVisible;
                panelMappingAndUsage.Visible = tabViewMappingIsVisible;
                // When the tab control is hidden and is about to become visible, the scaling tab
                // is selected first, so the page opens on scaling rather than on the tab that was
                // last active. Both operands are plain bools, so '&' gives the same result as
                // '&&'.
                if (!this.tabControlIolBasedTerminalFunction.Visible & tabViewPortSettingsIsVisible)
                {
                    tabControlIolBasedTerminalFunction.SelectTab(tabPageSignalScalingsAndInterconnections);
                }

                // The whole tab control (mapping, scaling and port settings) follows the
                // port-settings flag, which needs valid ids and an ApplicationConfiguration on the
                // function.
                tabControlIolBasedTerminalFunction.Visible = tabViewPortSettingsIsVisible;
                if (tabViewPortSettingsIsVisible)
                {
                    // initialize the port settings tab page
                    if (!this.tabPagePortSettingsInitialized ||
                        e.PropertyName.Equals(nameof(SingleTerminalModeSelectionStep.SelectedTerminalFunction)) ||
                        e.PropertyName.Equals(nameof(SingleTerminalModeSelectionStep.ReinitializeMappingAndApplicationConfiguration)))
                    {
                        // A full rebuild happens on the first call, when the selected function was
                        // replaced, or on a reinitialization. Other property changes skip this and
                        // keep the current port-settings controls.
                        this.InitializePortSettingsTabPage();

                        if (tabViewMappingIsVisible)
                        {
                            // Full rebuild order: the PDO combo first, then the grids cleared and
                            // refilled, then the constraint check. The scaling container is
                            // rebuilt only when there are no violations and is removed otherwise,
                            // so it never shows a configuration the terminal cannot hold.
                            RefreshPdoSelectionUi();
                            ShowInputMapping(false);
                            ShowOutputMapping(false);
                            // Signal scaling and interconnect
                            // remove the old ContainerControl
                            masterConstraintViolations = this.ShowMasterConstraintViolations();
                            if (!masterConstraintViolations)
                            {
                                this.InitializeSignalScalingAndInterconnectionsTabPage(actualTerminalFunction);
                            }
                            else
                            {
                                this.RemoveContainerControlFromSignalScalingsAndInterconnectionsTabPage();
                            }
                        }
                    }
                    else
                    {
                        // After a signal flow changes, the grids are updated in place: only the
                        // usage cells of existing rows change. The rows, scroll position and PDO
                        // combo are left as they are, while the scaling container is still rebuilt
                        // or removed by the same violation check.
                        if (e.PropertyName.Equals(nameof(SingleTerminalModeSelectionStep.SetSignalFlow)))
                        {
                            if (tabViewMappingIsVisible)
                            {
                                ShowInputMapping(true);
                                ShowOutputMapping(true);
                                // Signal scaling and interconnect
                                // remove the old ContainerControl
                                masterConstraintViolations = this.ShowMasterConstraintViolations();
                                if (!masterConstraintViolations)
                                {
                                    this.InitializeSignalScalingAndInterconnectionsTabPage(actualTerminalFunction);
                                }
                                else
                                {
                                    this.RemoveContainerControlFromSignalScalingsAndInterconnectionsTabPage();
                                }
                            }
                        }
                    }
                }

                // Export needs an ApplicationConfiguration on the function, and import needs only
                // an IODD. Both also require the gate flag and a visible mapping tab, and each
                // button is enabled exactly when it is visible.
                buttonImportExportIsVisible = this.allowCfgExportImport && tabViewMappingIsVisible && (actualTerminalFunction?.ApplicationConfiguration != null);
                this.buttonCfgExport.Visible = buttonImportExportIsVisible;
                this.buttonCfgExport.Enabled = buttonImportExportIsVisible;

                bool isIoLinkDevice = (actualTerminalFunction?.IoLinkDeviceDescription != null);
                buttonImportExportIsVisible = this.allowCfgExportImport && tabViewMappingIsVisible && isIoLinkDevice;
                this.buttonCfgImport.Visible = buttonImportExportIsVisible;
                this.buttonCfgImport.Enabled = buttonImportExportIsVisible;
                // Both the error panel and the not-feasible panel on the scaling tab follow
                // masterConstraintViolations. That flag stays false on every path that did not run
                // the check in this call, which hides both panels.
                panelConfigurationError.Visible = masterConstraintViolations;

                // check if mapping is feasible
                this.panelMappingNotFeasible.Visible = masterConstraintViolations;

                // infoMessage that not all signales can be processed
                if (tabViewMappingIsVisible && !masterConstraintViolations && SingleTerminalModeSelectionStep.IoLinkDeviceProvidesMoreSignalsThanCanBeProcessed)
                {
                    // The info line is shown only with a working mapping, no violations, and a
                    // step reporting more device signals than can be processed. It is hidden in
                    // every other case, so it cannot outlive the condition.
                    this.labelInfoMoreSignalsThanMappable.Text = string.Format(Resource.NotAllSignalsCanBeProcessed, Device.DisplayName);
                    this.panelInfoMoreSignalsThanMappable.Visible = true;
                }
                else
                {
                    this.panelInfoMoreSignalsThanMappable.Visible = false;
                }
                // Both tabs carry an invalid-mapping panel, and both are driven by the same flags.
                // A reinitialize button appears only when the mapping is invalid and an IODD is
                // attached; the no-IODD case shows the text without a button.
                panelMappingIsInvalid_MappingPage.Visible = panelMappingIsInvalidIsVisible;
                buttonInitialize_MappingPage.Visible = panelMappingIsInvalidIsVisible & buttonInitializeIsVisible;
                panelMappingIsInvalid_ScalingPage.Visible = panelMappingIsInvalidIsVisible;
                buttonInitialize_ScalingPage.Visible = panelMappingIsInvalidIsVisible & buttonInitializeIsVisible;
                // The combo is re-enabled on every successful render.
                comboBoxMode.Enabled = true;

                bool nonIoLinkVisible = false;
                // Non-IO-Link functions get the pin signal-flow editor instead of the tabs.
                // Unsupported functions get neither.
                if (actualTerminalFunction != null && actualTerminalFunction.SupportedByPresentToolVersion && !actualTerminalFunction.UsesIoLink)
                {
                    nonIoLinkVisible = true;
                    // The editor is rebuilt on each render unless a DiAndDiControl is already
                    // hosted and the function value is 1. For example, value 1 with a
                    // DiAndDiControl present keeps that control and its state, while value 48
                    // builds a fresh AiAndDiControl every time.
                    if (this.NonIoLinkSignalFlowControl == null || !(this.NonIoLinkSignalFlowControl is DiAndDiControl &&
                        1 == actualTerminalFunction.FunctionSelectionParameterDeviceValue))
                    {
                        this.InitializeNonIoLinkSignalFlowControl(actualTerminalFunction);
                    }
                }
                panelNonIoLinkSignalFlows.Visible = nonIoLinkVisible;

                // Hiding is not enough: the hosted editor is removed, so
                // NonIoLinkSignalFlowControl returns null and
                // UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow forwards to no editor.
                if (!nonIoLinkVisible)
                {
                    panelNonIoLinkSignalFlows.Controls.Clear();
                }

                // The unsupported warning appears only for a function that the device description
                // accepts but this tool cannot configure.
                panelUnsupportedTerminalFunction.Visible = (actualTerminalFunction != null)
                    && (actualTerminalFunction.ValidFromPointOfViewOfDeviceDescription) && (!actualTerminalFunction.SupportedByPresentToolVersion);
            }
            // Focus returns to the mode combo on every call, including the early-return cases for
            // other statuses.
            this.comboBoxMode.Focus();
            return;
        }

        /// <summary>
        /// Clears the non-IO-Link panel and hosts one editor chosen by the function-selection
        /// device value, initialised with the function and the IO-Link binary signal consumer.
        /// Editors whose inputs can claim destinations also get
        /// UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow as a callback. Any exception while
        /// building an editor is swallowed, so the panel may stay empty.
        /// </summary>
        private void InitializeNonIoLinkSignalFlowControl(TerminalFunction selectedTerminalFunction)
        {
            this.panelNonIoLinkSignalFlows.Controls.Clear();
            // A null function makes both '?.' expressions null, so it returns here too. Past this
            // check the function is not null, because at least one of its lists exists.
            if (selectedTerminalFunction?.NonIoLinkInputSignalFlowList == null && selectedTerminalFunction?.NonIoLinkOutputSignalFlowList == null)
            {
                return;
            }
            // Only the analog editors use this value, as the terminal passed to
            // GetAnalogInputTerminalDestinationCandidates. Terminal 3 maps to 1, and every other
            // terminal number maps to 2.
            var terminalDestination = 2; // 1 or 2 depending on DC or HIO
            if (3 == selectedTerminalFunction.TerminalNumber)
            {
                terminalDestination = 1; // 1 or 2 depending on DC or HIO
            }

            try
            {
                // A device value that has no case adds nothing, leaving the panel empty while it
                // is still made visible by the caller.
                switch (selectedTerminalFunction.FunctionSelectionParameterDeviceValue)
                {
                    case 0: // ENC
                        var encControl = new EncControl();
                        encControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(encControl);
                        break;
                    case 1: // DI & DI
                        var diAndDiControl = new DiAndDiControl();
                        diAndDiControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(diAndDiControl);
                        break;
                    // The DI & DO editor gets no destination callback, so choices made in it do
                    // not remove destinations from other flows.
                    case 2: // DI & DO
                        var diAndDoControl = new DiAndDoControl();
                        diAndDoControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device));
                        this.panelNonIoLinkSignalFlows.Controls.Add(diAndDoControl);
                        break;
                    // Like DI & DO, this editor is built without the destination callback.
                    case 4: // DI & PO
                        var diAndPoControl = new DiAndPoControl();
                        diAndPoControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device));
                        this.panelNonIoLinkSignalFlows.Controls.Add(diAndPoControl);
                        break;
                    case 15: // LRHTL_ENC
                        var lowResHtlEncControl = new LowResHtlEncControl();
                        lowResHtlEncControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(lowResHtlEncControl);
                        break;
                    case 16: // PI & DI
                        var piAndDiControl = new PiAndDiControl();
                        piAndDiControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(piAndDiControl);
                        break;
                    // PI & DO is built without the destination callback, matching the other
                    // output-paired editors above.
                    case 17: // PI & DO
                        var piAndDoControl = new PiAndDoControl();
                        piAndDoControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device));
                        this.panelNonIoLinkSignalFlows.Controls.Add(piAndDoControl);
                        break;
                    case 19: // PI & PDIR
                        var piAndPDirControl = new PiAndPDirControl();
                        piAndPDirControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(piAndPDirControl);
                        break;
                    case 32: // TP & DI
                        var tpAndDiControl = new TpAndDiControl();
                        tpAndDiControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(tpAndDiControl);
                        break;
                    case 33: // TP & DO
                        var tpAndDoControl = new TpAndDoControl();
                        tpAndDoControl.Initialize(
                             selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(tpAndDoControl);
                        break;
                    case 35: // TP & PO
                        var tpAndPoControl = new TpAndPoControl();
                        tpAndPoControl.Initialize(
                             selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(tpAndPoControl);
                        break;
                    // Both device values share one editor. It takes the analog destination
                    // candidates in addition to the binary consumer, since these functions carry
                    // an analog input next to a digital one.
                    case 48: // AI2 & DI
                    case 50: // AI2 & AI3 & DI
                        var aiAndDiControl = new AiAndDiControl();
                        aiAndDiControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetBinaryIoLinkSignalConsumer(Device),
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetAnalogInputTerminalDestinationCandidates(Device, terminalDestination),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(aiAndDiControl);
                        break;
                    // The analog-with-output editors get analog destination candidates but no
                    // binary consumer.
                    case 49: // AI2 & DO
                    case 51: // AI2 & AI3 & DO
                        var aiAndDoControl = new AiAndDoControl();
                        aiAndDoControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetAnalogInputTerminalDestinationCandidates(Device, terminalDestination),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(aiAndDoControl);
                        break;
                    case 52: // AI2 & PO
                        var aiAndPoControl = new AiAndPoControl();
                        aiAndPoControl.Initialize(
                            selectedTerminalFunction,
                            SingleTerminalModeSelectionStep.IoLinkFunctionStrategy.GetAnalogInputTerminalDestinationCandidates(Device, terminalDestination),
                            UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);
                        this.panelNonIoLinkSignalFlows.Controls.Add(aiAndPoControl);
                        break;
                    // The analog-output and temperature editors take only the function and get
                    // neither a consumer nor a callback.
                    case 64: // AO
                        var aoControl = new AoControl();
                        aoControl.Initialize(selectedTerminalFunction);
                        this.panelNonIoLinkSignalFlows.Controls.Add(aoControl);
                        break;
                    case 65: // TMP_SENSOR
                        var tempSensorControl = new TempSensorControl();
                        tempSensorControl.Initialize(selectedTerminalFunction);
                        this.panelNonIoLinkSignalFlows.Controls.Add(tempSensorControl);
                        break;
                }
            }
            catch
            {
                //NOP
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Keeps the mode combo aligned with the step. It fills the items only on the first call
        /// and then selects the entry that matches the actual function, inserting the please-select
        /// entry when nothing matches. Matching depends on Source: Device and Ediag functions match
        /// by Identifier, ManualSelection functions by UsesIoLink plus device value. A function
        /// with any other source never matches.
        /// </summary>
        private void UpdateComboBoxItems(IList<TerminalFunction> terminalFunctionList, TerminalFunction actualTerminalFunction)
        {
            if (this.comboBoxMode == null || terminalFunctionList == null)
            {
                return;
            }

            // Returns during a user selection so that handler's own write to the step cannot move
            // the combo under it.
            if (reactingOnComboBoxUserSelection)
            {
                return;
            }

            // Set before any item or index change so ComboBoxMode_SelectedIndexChanged ignores
            // every change made in this method, and cleared on the single exit at the end.
            initializingComboBox = true;

            // Items are added only while the combo is empty, in list order, so combo position
            // equals list index plus any please-select offset. Later calls only move the
            // selection.
            if (this.comboBoxMode.Items.Count == 0)
            {
                foreach (var terminalFunction in terminalFunctionList)
                {
                    this.comboBoxMode.Items.Add(terminalFunction.DisplayName);
                }
            }

            if (actualTerminalFunction != null)
            {

                int? index = null;
                foreach (var terminalFunction in terminalFunctionList)
                {
                    if (terminalFunction.Source == actualTerminalFunction.Source)
                    {
                        if (terminalFunction.Source == TerminalFunction.FunctionSource.Device)
                        {
                            if (terminalFunction.Identifier.Equals(actualTerminalFunction.Identifier))
                            {
                                // IndexOf gives the position in the list, which equals the combo
                                // position because the items were added in list order.
                                index = terminalFunctionList.IndexOf(terminalFunction);
                                break;
                            }
                        }
                        else if (terminalFunction.Source == TerminalFunction.FunctionSource.Ediag)
                        {
                            if (terminalFunction.Identifier.Equals(actualTerminalFunction.Identifier))
                            {
                                index = terminalFunctionList.IndexOf(terminalFunction);
                                break;
                            }
                        }
                        else if (terminalFunction.Source == TerminalFunction.FunctionSource.ManualSelection)
                        {
                            if (terminalFunction.UsesIoLink == actualTerminalFunction.UsesIoLink)
                            {
                                if (terminalFunction.FunctionSelectionParameterDeviceValue.Equals(actualTerminalFunction.FunctionSelectionParameterDeviceValue))
                                {
                                    index = terminalFunctionList.IndexOf(terminalFunction);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (index.HasValue)
                {
                    // Offset is 1 only while the first item is the please-select text. For
                    // example, items ["Please select", A, B] with a match at list index 1 select
                    // combo index 2, which is B.
                    var offset = (0 < comboBoxMode.Items.Count && Resource.PleaseSelect.Equals(comboBoxMode.Items[0]?.ToString())) ? 1 : 0;
                    this.comboBoxMode.SelectedIndex = index.Value + offset;
                }
                else
                {
                    // No entry matches the actual function, so the combo shows the please-select
                    // prompt rather than a wrong function.
                    AddAndActivatePleaseSelect();
                }
            }
            else
            {
                AddAndActivatePleaseSelect();
            }

            initializingComboBox = false;
        }

        /// <summary>
        /// Puts the please-select prompt at the top and selects it, once. If the first item already
        /// is the prompt, it returns and leaves the current selection alone.
        /// </summary>
        private void AddAndActivatePleaseSelect()
        {
            if (0 < comboBoxMode.Items.Count)
            {
                var first = comboBoxMode.Items[0];
                if (first != null && first.ToString().Equals(Resource.PleaseSelect))
                {
                    return;
                }
            }
            // Inserting at 0 shifts every function down by one, which is the offset
            // UpdateComboBoxItems applies afterwards.
            comboBoxMode.Items.Insert(0, Resource.PleaseSelect);
            comboBoxMode.SelectedIndex = 0;
        }

        /// <summary>
        /// Turns a user choice in the mode combo into a new selected function on the step. On an
        /// IO-Link master that is online, it asks whether to switch the device now when the choice
        /// turns IO-Link on or off. On yes it writes the mode to the device, waits, re-identifies
        /// the terminal, and picks an IODD-based function before setting the selection.
        /// </summary>
        private void ComboBoxMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializingComboBox)
            {
                // this is no user selection, we should do nothing
                return;
            }
            reactingOnComboBoxUserSelection = true;

            var activateIol = false;
            var deactivateIol = false;
            TerminalFunction userSelectedTerminalFunction = null;

            var pleaseSelect = Resource.PleaseSelect;

            // select the right SinglePortModeSelection
            foreach (var terminalFunction in SingleTerminalModeSelectionStep.TerminalFunctionList)
            {
                // The selected item is matched to a function by display name, and the first
                // function with that name is used.
                if (terminalFunction.DisplayName.Equals(comboBoxMode.SelectedItem.ToString()))
                {
                    // Choosing the function that is already selected does nothing: the loop breaks
                    // with userSelectedTerminalFunction null and both flags false, so the refresh
                    // block below is skipped.
                    if (SingleTerminalModeSelectionStep.SelectedTerminalFunction != null && SingleTerminalModeSelectionStep.SelectedTerminalFunction.DisplayName.Equals(terminalFunction.DisplayName))
                    {
                        // it's the same, we do nothing 
                        break;
                    }

                    // A copy of the list entry is selected, never the entry itself, so edits to
                    // the selection do not change the list. Predecessor links it to the function
                    // identified before the change.
                    userSelectedTerminalFunction = new TerminalFunction(terminalFunction)
                    {
                        Predecessor = SingleTerminalModeSelectionStep.ActualTerminalFunction
                    };

                    // Only an IO-Link master that was online when the sequence started can switch
                    // the device at once. Every other case just sets the selection on the step.
                    if (SingleTerminalModeSelectionStep.IsIoLinkMaster)
                    {
                        if (Sequence.InitialConnectionState == ConnectionState.Online)
                        {
                            // check if the user must decide it the port mode will be changed now or later
                            if (userSelectedTerminalFunction.Source != TerminalFunction.FunctionSource.Ediag && this.AskForIolActivation(userSelectedTerminalFunction))
                            {
                                // user selected IO-Link mode; 'ask' to decide now or later
                                if (MessageBox.Show(
                                    string.Format(Gui.Deviceixxx.ParameterDialogs.Resource.ChangeTerminalModeAndActivateIoLink, SingleTerminalModeSelectionStep.TerminalNumber),
                                    Gui.Deviceixxx.ParameterDialogs.Resource.ChangeTerminalModeInDeviceInstantlyTitle,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // Mapping is deactivated before the new function value is
                                    // written. The selection itself is set only after the refresh
                                    // below, once the device reports its new ids.
                                    SingleTerminalModeSelectionStep.DeactivateMapping();
                                    SingleTerminalModeSelectionStep.WriteFunctionSelectionParameterValue(userSelectedTerminalFunction.FunctionSelectionParameterDeviceValue);
                                    activateIol = true;
                                }
                                else
                                {
                                    // Answering no keeps the device unchanged, and only the
                                    // planned function is stored in the step.
                                    SingleTerminalModeSelectionStep.SelectedTerminalFunction = userSelectedTerminalFunction;
                                }
                            }
                            else if (this.AskForIolDeactivation(userSelectedTerminalFunction))
                            {
                                // user selected Standard IO mode; 'ask' to decide now or later
                                if (MessageBox.Show(
                                    string.Format(Gui.Deviceixxx.ParameterDialogs.Resource.ChangeTerminalModeAndDeactivateIoLink, SingleTerminalModeSelectionStep.TerminalNumber),
                                    Gui.Deviceixxx.ParameterDialogs.Resource.ChangeTerminalModeInDeviceInstantlyTitle,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // Switching to a standard mode writes the value without
                                    // deactivating the mapping first, and the selection is set
                                    // after the refresh below.
                                    SingleTerminalModeSelectionStep.WriteFunctionSelectionParameterValue(userSelectedTerminalFunction.FunctionSelectionParameterDeviceValue);
                                    deactivateIol = true;
                                }
                                else
                                {
                                    SingleTerminalModeSelectionStep.SelectedTerminalFunction = userSelectedTerminalFunction;
                                }
                            }
                            else
                            {
                                SingleTerminalModeSelectionStep.SelectedTerminalFunction = userSelectedTerminalFunction;
                            }
                        }
                        else
                        {
                            SingleTerminalModeSelectionStep.SelectedTerminalFunction = userSelectedTerminalFunction;
                        }
                    }
                    else
                    {
                        SingleTerminalModeSelectionStep.SelectedTerminalFunction = userSelectedTerminalFunction;
                    }
                    break;
                }
            }

            //remove please select if selected item is now a really function
            if (comboBoxMode.Items[0].ToString().Equals(pleaseSelect) && !comboBoxMode.SelectedItem.ToString().Equals(pleaseSelect))
            {
                // Once a real function is chosen the prompt is no longer offered, so it is removed
                // while it is the first item.
                comboBoxMode.Items.RemoveAt(0);
            }

            // Cleared before the device refresh, so the SelectedTerminalFunction assignments below
            // do update the combo through UpdateComboBoxItems.
            reactingOnComboBoxUserSelection = false;

            if (activateIol || deactivateIol)
            {
                uint currentVendorId = 0;
                uint currentDeviceId = 0;
                // The refresh runs on the UI thread and blocks it, so the wait cursor is the only
                // sign of progress until the finally block restores it.
                this.Cursor = Cursors.WaitCursor;

                try
                {

                    if (activateIol)
                    {
                        // Activation polls the communication status; deactivation only sleeps 500
                        // ms before the ids are read.
                        WaitForEstablishedIoLinkCommunication();
                    }
                    else
                    {
                        Thread.Sleep(500);
                    }
                    // The ids are read back from the device, then configured ids, validation
                    // method and the actual function are refreshed on the step. The new actual
                    // function becomes the Predecessor of the pending selection.
                    SingleTerminalModeSelectionStep.RefreshCurrentIds(out currentVendorId, out currentDeviceId);

                    SingleTerminalModeSelectionStep.RefreshConfiguredIds(out var configuredVendorId, out var configuredDeviceId);
                    SingleTerminalModeSelectionStep.RefreshValidationMethod(out var validationMethod);
                    SingleTerminalModeSelectionStep.IdentifyActualTerminalFunction();
                    userSelectedTerminalFunction.Predecessor = SingleTerminalModeSelectionStep.ActualTerminalFunction;

                    // specify idOfCurrentProcessData if user activated IO-Link
                    if (activateIol)
                    {
                        // With an IODD for the identified device, the pending function gets the id
                        // of the process data the configuration manager reports as active, so the
                        // mapping grids use that PDO.
                        if (this.SingleTerminalModeSelectionStep.ActualTerminalFunction?.IoLinkDeviceDescription != null)
                        {
                            var ioLinkConfigurationManager = SystemManager.GetService<IIoLinkConfigurationManager>();
                            userSelectedTerminalFunction.IdOfCurrentProcessData = ioLinkConfigurationManager.GetIdOfActiveProcessData(
                                this.Device, this.SingleTerminalModeSelectionStep.TerminalNumber,
                                this.SingleTerminalModeSelectionStep.ActualTerminalFunction.IoLinkDeviceDescription, false, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the refresh is shown as a message box and processing goes on.
                    // The ids may still be 0, which leads to the plain-selection branch below.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }

                // if user activates IO-Link we should try to search an IODD, otherwise we can ignore it
                if (activateIol)
                {
                    // The pending function takes the ProductId of the newly identified function,
                    // which later picks the device name and icon from the IODD.
                    userSelectedTerminalFunction.ProductId = this.SingleTerminalModeSelectionStep.ActualTerminalFunction?.ProductId;
                    // if vendor and device id are valid, search IODD
                    if (currentVendorId > 0 && currentDeviceId > 0)
                    {
                        // The IODD search uses the ids read from the device and asks for profile
                        // revision 1.1. It also reports whether an application configuration can
                        // be built from the IODD.
                        var iodd = SystemManager.GetService<IIoLinkDeviceDescriptionManager>().SearchIodd(Device, currentVendorId, currentDeviceId, IoddIdentifier.ProfileRevision.V1_1, out bool isApplicationConfigurationAvailable);
                        if (iodd == null)
                        {
                            // No IODD available => configuring in IO-Link mode is currently not possible
                            SingleTerminalModeSelectionStep.SelectedTerminalFunction = userSelectedTerminalFunction;
                        }
                        else
                        {
                            // With an application configuration available, a matching Ediag
                            // extension-box function is preferred when it already has an IODD and
                            // a configuration. Otherwise the step builds an expanded IO-Link
                            // function from the pending one and the found IODD.
                            if (isApplicationConfigurationAvailable)
                            {
                                // usable IODD found
                                TerminalFunction eboxTerminalFunction = this.SearchEBoxTerminalFunction(currentVendorId, currentDeviceId);

                                if (eboxTerminalFunction?.IoLinkDeviceDescription != null && eboxTerminalFunction.ApplicationConfiguration != null)
                                {
                                    // ExtensionBox found
                                    SingleTerminalModeSelectionStep.SelectedTerminalFunction = eboxTerminalFunction;
                                }
                                else
                                {
                                    SingleTerminalModeSelectionStep.SelectedTerminalFunction = this.SingleTerminalModeSelectionStep.GetExpandedIoLinkBasedTerminalFunction(userSelectedTerminalFunction, iodd);
                                }
                            }
                            else
                            {
                                SingleTerminalModeSelectionStep.SelectedTerminalFunction = this.SingleTerminalModeSelectionStep.GetExpandedIoLinkBasedTerminalFunction(userSelectedTerminalFunction, iodd);
                            }
                        }
                    }
                    else
                    {
                        // No ids available => configuring in IO-Link mode is currently not possible
                        SingleTerminalModeSelectionStep.SelectedTerminalFunction = userSelectedTerminalFunction;
                    }
                }

                // After a deactivation the pending function is set as it is, with no IODD search.
                if (deactivateIol)
                {
                    SingleTerminalModeSelectionStep.SelectedTerminalFunction = userSelectedTerminalFunction;
                }
            }
        }

        /// <summary>
        /// Indicates whether there is a need to ask whether IO-Link communication should be later activated or not.
        /// </summary>
        /// <param name="userSelectedTerminalFunction"></param>
        /// <returns>True if IO-Link communication should be activated, false otherwise.</returns>
        private bool AskForIolActivation(TerminalFunction userSelectedTerminalFunction)
        {
            // True when the terminal currently runs no supported IO-Link function and the user
            // picked a supported, description-valid IO-Link function. For example, actual = a DI
            // mode and chosen = IO-Link gives true, while actual = IO-Link and chosen = IO-Link
            // gives false.
            return ((SingleTerminalModeSelectionStep?.ActualTerminalFunction == null || !SingleTerminalModeSelectionStep.ActualTerminalFunction.SupportedByPresentToolVersion || !SingleTerminalModeSelectionStep.ActualTerminalFunction.UsesIoLink) &&
                (userSelectedTerminalFunction != null && userSelectedTerminalFunction.SupportedByPresentToolVersion && userSelectedTerminalFunction.ValidFromPointOfViewOfDeviceDescription && (userSelectedTerminalFunction.UsesIoLink)));
        }

        /// <summary>
        /// Indicates whether there is a need to ask whether IO-Link communication should be later deactivated or not.
        /// </summary>
        /// <param name="userSelectedTerminalFunction"></param>
        /// <returns>True if IO-Link communication should be deactivated, false otherwise.</returns>
        private bool AskForIolDeactivation(TerminalFunction userSelectedTerminalFunction)
        {
            // Mirror of AskForIolActivation: true when the terminal currently runs IO-Link, or has
            // no supported function, and the user picked a supported, description-valid function
            // that does not use IO-Link.
            return ((SingleTerminalModeSelectionStep?.ActualTerminalFunction == null || !SingleTerminalModeSelectionStep.ActualTerminalFunction.SupportedByPresentToolVersion || SingleTerminalModeSelectionStep.ActualTerminalFunction.UsesIoLink) &&
            (userSelectedTerminalFunction != null && userSelectedTerminalFunction.SupportedByPresentToolVersion && userSelectedTerminalFunction.ValidFromPointOfViewOfDeviceDescription && (!userSelectedTerminalFunction.UsesIoLink)));
        }

        /// <summary>
        /// Blocks the calling thread for 1.5 s, then, if a communication status parameter exists,
        /// reads it every 500 ms until it reports an accepted state or 10 s pass. The worst case is
        /// therefore about 11.5 s plus read times. Read errors and exceptions only end or continue
        /// the wait and never reach the caller.
        /// </summary>
        private void WaitForEstablishedIoLinkCommunication()
        {
            // static wait to allow device to fill needed Id's
            Thread.Sleep(1500);

            // Are communication status parameter available?
            if (null == SingleTerminalModeSelectionStep.TerminalCapabilities.CommunicationStatusAddress)
            {
                return;
            }

            var communicationStatusParameter = ParameterManager.GetParameter(Sequence.Device, SingleTerminalModeSelectionStep.TerminalCapabilities.CommunicationStatusAddress);
            if (null == communicationStatusParameter)
            {
                return;
            }

            // The deadline is taken after the fixed sleep, so the polling window is a full 10 s on
            // top of it.
            var endDate = DateTime.Now.AddSeconds(10);
            try
            {
                while (DateTime.Now < endDate)
                {
                    Thread.Sleep(500);
                    var result = parameterManager.Read(communicationStatusParameter);

                    if (null != result)
                    {
                        if (null != result.ParameterValue?.DeviceValue && !result.HasError)
                        {
                            // The device value is converted with Convert.ToInt32, so any numeric
                            // device type works. A value that cannot be converted throws and ends
                            // the wait through the empty catch.
                            int value = System.Convert.ToInt32(result.ParameterValue.DeviceValue);
                            // valid values are RUN(4), PREOPERATION(2), SIO(0)
                            if (value == 4 || value == 2 || value == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the first Ediag function in the step's list that uses IO-Link and whose IODD
        /// identifier has both the given vendor id and device id, or null when none does. Functions
        /// without an IODD identifier are skipped.
        /// </summary>
        private TerminalFunction SearchEBoxTerminalFunction(uint expectedVendorId, uint expectedDeviceId)
        {
            foreach (var terminalFunction in SingleTerminalModeSelectionStep.TerminalFunctionList)
            {
                if ((null != terminalFunction?.IoLinkDeviceDescription?.Identifier)
                    && terminalFunction.UsesIoLink && (terminalFunction.Source == TerminalFunction.FunctionSource.Ediag)
                    && expectedVendorId == terminalFunction.IoLinkDeviceDescription.Identifier.VendorId && expectedDeviceId == terminalFunction.IoLinkDeviceDescription.Identifier.DeviceId)
                {
                    return terminalFunction;
                }
            }
            return null;
        }

        /// <summary>
        /// Initializes the 'Port Settings' tabpage.
        /// </summary>
        private void InitializePortSettingsTabPage()
        {
            // Every port-setting control is shown only when the selected function's port
            // configuration provides its item. It is initialised with that item and the matching
            // step parameter. A function without a configuration therefore hides all six controls.
            PortConfiguration portConfiguration = this.SingleTerminalModeSelectionStep.SelectedTerminalFunction?.ApplicationConfiguration?.PortConfiguration;

            if (portConfiguration?.ValidationMethod == null)
            {
                this.avControlValidationMethod.Visible = false;
            }
            else
            {
                this.avControlValidationMethod.Initialize(portConfiguration.ValidationMethod, SingleTerminalModeSelectionStep.ParameterValidationMethod);
                this.avControlValidationMethod.Visible = true;
            }

            if (portConfiguration?.BackupMethod == null)
            {
                this.avControlBackupMethod.Visible = false;
            }
            else
            {
                this.avControlBackupMethod.Initialize(portConfiguration.BackupMethod, SingleTerminalModeSelectionStep.ParameterBackupMethod);
                this.avControlBackupMethod.Visible = true;
            }

            if (portConfiguration?.RevisionIdCheck == null)
            {
                this.avControlRevisionIdCheck.Visible = false;
            }
            else
            {
                this.avControlRevisionIdCheck.Initialize(portConfiguration.RevisionIdCheck, SingleTerminalModeSelectionStep.ParameterRevisionIdCheck);
                this.avControlRevisionIdCheck.Visible = true;
            }

            if (portConfiguration?.PortCycleTime == null)
            {
                this.lvControlPortCycleTime.Visible = false;
            }
            else
            {
                this.lvControlPortCycleTime.Initialize(portConfiguration.PortCycleTime, SingleTerminalModeSelectionStep.ParameterPortCycleTime);
                this.lvControlPortCycleTime.Visible = true;
            }

            if (portConfiguration?.ErrorResponse == null)
            {
                this.avControlErrorResponse.Visible = false;
            }
            else
            {
                this.avControlErrorResponse.Initialize(portConfiguration.ErrorResponse, SingleTerminalModeSelectionStep.ParameterErrorResponse);
                this.avControlErrorResponse.Visible = true;
            }

            if (portConfiguration?.WarningResponse == null)
            {
                this.avControlWarningResponse.Visible = false;
            }
            else
            {
                this.avControlWarningResponse.Initialize(portConfiguration.WarningResponse, SingleTerminalModeSelectionStep.ParameterWarningResponse);
                this.avControlWarningResponse.Visible = true;
            }

            // Marks the page as built, so later property changes rebuild it only for a new
            // function or a reinitialization.
            this.tabPagePortSettingsInitialized = true;
        }

        /// <summary>
        /// Removes the ContainerControl from the 'Signal scaling and interconnections' tabpage.
        /// </summary>
        private void RemoveContainerControlFromSignalScalingsAndInterconnectionsTabPage()
        {
            // remove the old ContainerControl
            ContainerControl containerControl = null;
            // Only the first ContainerControl on the tab is removed. The loop breaks before the
            // removal so the Controls collection is never changed while being enumerated.
            foreach (Control control in this.tabPageSignalScalingsAndInterconnections.Controls)
            {
                var cc = control as ContainerControl;
                if (cc != null)
                {
                    containerControl = cc;
                    break;
                }
            }
            if (containerControl != null)
            {
                this.tabPageSignalScalingsAndInterconnections.Controls.Remove(containerControl);
            }
        }

        /// <summary>
        /// Initializes the 'Signal scaling and interconnections' tabpage.
        /// </summary>
        /// <param name="terminalFunction"></param>
        private void InitializeSignalScalingAndInterconnectionsTabPage(TerminalFunction terminalFunction)
        {
            // Rebuilds the scaling tab for the function: it removes the old container, builds
            // fresh input and output row lists for the active PD usage, and hosts a new
            // ContainerControl. The container gets both destination callbacks. A null function
            // returns at once and leaves any existing container in place.
            if (terminalFunction == null)
            {
                return;
            }

            this.RemoveContainerControlFromSignalScalingsAndInterconnectionsTabPage();

            // set up the list for ContainerControl
            PdUsage activePdUsage = terminalFunction.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage;

            // Each list starts empty and is filled only when the active PD usage has that
            // direction. A function with inputs only gives the container an empty output list
            // rather than stale rows.
            this.listOfInputSignalData = new List<InputSignalData>();
            if (activePdUsage?.ProcessDataInUsage != null)
            {
                listOfInputSignalData = this.GetInputSignalData(terminalFunction);
            }

            this.listOfOutputSignalData = new List<OutputSignalData>();
            if (activePdUsage?.ProcessDataOutUsage != null)
            {
                this.listOfOutputSignalData = this.GetOutputSignalData(terminalFunction);
            }

            ContainerControl containerControl = new ContainerControl();
            // The container receives the step, the function, both row lists, the sequence's binary
            // and analog consumers, the binary output sources and both callbacks. These callbacks
            // let a destination chosen in one flow be removed from all others.
            containerControl.Initialize(this.SingleTerminalModeSelectionStep, terminalFunction, this.listOfInputSignalData, this.listOfOutputSignalData, this.Sequence.BinarySignalConsumer,
                this.Sequence.AnalogSignalConsumer, this.SingleTerminalModeSelectionStep.BinaryOutputSourceDescriptions, this.UpdateDestinationUsagesInitiatedByIoLinkSignalFlow, this.UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow);

            containerControl.Location = new Point(10, 2);
            this.tabPageSignalScalingsAndInterconnections.Controls.Add(containerControl);
        }

        /// <summary>
        /// Builds the input rows for the grid and the container. When the IODD describes the
        /// current PDO, there is one row per described signal, with its flow matched by source bit
        /// offset and a usage text from data type and flow. Otherwise it falls back to the mapping
        /// entries, and a row appears only for an entry that has a flow at the same offset.
        /// </summary>
        private List<InputSignalData> GetInputSignalData(TerminalFunction terminalFunction)
        {
            var result = new List<InputSignalData>();

            // The descriptions come from the PD description chosen by IdOfCurrentProcessData, so
            // switching the PDO changes which signals are listed.
            var signalDescriptions = terminalFunction?.IoLinkDeviceDescription?.PdCollectionDescription.GetPdDescription(terminalFunction.IdOfCurrentProcessData)?.PdiInDescription?.SignalDescriptions;
            var signalFlows = terminalFunction?.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage?.ProcessDataInUsage?.SignalFlows;
            if (signalDescriptions != null)
            {
                foreach (var signalDescription in signalDescriptions.Values)
                {
                    string usageText = string.Empty;
                    InputSignalFlow signalFlow = null;

                    if (signalFlows != null)
                    {
                        // Only the first flow whose SourceBitOffset equals the signal's bit offset
                        // is used, and a signal with no such flow keeps a null flow and an empty
                        // usage text.
                        foreach (var sf in signalFlows)
                        {
                            if (sf.SourceBitOffset == signalDescription.BitOffset)
                            {
                                signalFlow = sf;
                                break;
                            }
                        }
                    }

                    // A binary signal gets a usage text only when its flow feeds a signal pool.
                    // Otherwise the text stays empty, which the grid shows as not used.
                    if (signalDescription.DataType == PdiSignalDescription.SignalDataType.Binary)
                    {
                        if (signalFlow?.SignalPool != null)
                        {
                            usageText = Resource.UseAsBinarySignal;
                        }
                    }
                    else if (signalDescription.DataType == PdiSignalDescription.SignalDataType.Integer16 || signalDescription.DataType == PdiSignalDescription.SignalDataType.Unisgned16
                        || (signalDescription.DataType == PdiSignalDescription.SignalDataType.Float32 && this.SingleTerminalModeSelectionStep.TerminalCapabilities.Input.Float32Support))
                    {
                        // Integer16 and unsigned 16 always count as analog. Float32 counts only
                        // when the terminal input reports Float32 support, and any other type
                        // falls to NotSupported.
                        if (signalFlow?.SignalPool != null)
                        {
                            usageText = Resource.UseAsAnalogSignal;
                        }
                        else
                        {
                            if (signalFlow?.DestinationParameter != null)
                            {
                                // The destination parameter is looked up by index and subindex on
                                // the step's device. An unknown parameter leaves the usage text
                                // empty rather than showing an id that does not resolve.
                                var parameter = this.ParameterManager?.GetParameter(this.SingleTerminalModeSelectionStep.Sequence.Device, new IndexId(signalFlow.DestinationParameter.Index, signalFlow.DestinationParameter.SubIndex));
                                if (parameter != null)
                                {
                                    usageText = string.Format(Resource.MapToParameterX, parameter.Id.IdString, parameter.DisplayName);
                                }
                                else
                                {
                                    usageText = string.Empty;
                                }
                            }
                        }
                    }
                    else
                        usageText = Resource.NotSupported;

                    // These rows carry the IODD signal description, which the grid later stores as
                    // the row Tag and uses to allow the context menu and in-place updates.
                    var inputSignalData = new InputSignalData
                    {
                        BitOffset = signalDescription.BitOffset,
                        SignalName = signalDescription.Name,
                        TextualDescription = signalDescription.TextualDescription,
                        DataType = signalDescription.DataType.ToString(),
                        BitLength = signalDescription.BitLength,
                        UsageText = usageText,
                        InputSignalFlow = signalFlow,
                        SignalDescription = signalDescription
                    };
                    result.Add(inputSignalData);
                }
                return result;
            }


            // The fallback needs a mapping entry list and at least one flow; without either, an
            // empty list is returned.
            if (terminalFunction?.InputMapping?.MappingEntryList == null || signalFlows == null || signalFlows.Count == 0)
            {
                return result;
            }
            foreach (var index in terminalFunction.InputMapping.MappingEntryList.Keys)
            {
                var mappingEntry = terminalFunction.InputMapping.MappingEntryList[index];
                // Empty and stuffing entries carry no signal and are skipped.
                if (mappingEntry != null && !mappingEntry.IsEmpty && !mappingEntry.IsStuffing)
                {
                    // The row name is made from the entry's bit offset, for example an entry at
                    // bit 16 becomes "Signal with offset 16".
                    var startBit = terminalFunction.InputMapping.GetBitOffset(mappingEntry);
                    var signalName = string.Format("Signal with offset {0}", startBit);
                    var dataTypeText = "Unknown";
                    // An entry one bit long is shown as Binary, and any other length as Unknown,
                    // since no IODD type is available here.
                    if (1 == mappingEntry.DataLength)
                    {
                        dataTypeText = PdiSignalDescription.SignalDataType.Binary.ToString();
                    }
                    foreach (var signalFlow in signalFlows)
                    {
                        if (startBit == signalFlow.SourceBitOffset)
                        {
                            var usageText = string.Empty;
                            // Without an IODD the usage comes from the flow alone: a binary pool,
                            // any other pool as analog, else the destination parameter's name when
                            // it resolves.
                            if (signalFlow.SignalPool != null && signalFlow.SignalPool.Type == SignalPoolType.Binary)
                            {
                                usageText = Resource.UseAsBinarySignal;
                            }
                            else if (signalFlow.SignalPool != null)
                            {
                                usageText = Resource.UseAsAnalogSignal;
                            }
                            else if (signalFlow.DestinationParameter != null)
                            {
                                var parameter = this.ParameterManager?.GetParameter(this.SingleTerminalModeSelectionStep.Sequence.Device, new IndexId(signalFlow.DestinationParameter.Index, signalFlow.DestinationParameter.SubIndex));
                                usageText = parameter != null
                                    ? string.Format(Resource.MapToParameterX, parameter.Id.IdString, parameter.DisplayName)
                                    : string.Empty;
                            }

                            var inputSignalData = new InputSignalData
                            {
                                BitOffset = startBit,
                                SignalName = signalName,
                                DataType = dataTypeText,
                                BitLength = mappingEntry.DataLength,
                                UsageText = usageText,
                                InputSignalFlow = signalFlow
                            };
                            // Fallback rows carry no SignalDescription, so ShowInputMapping makes
                            // them read-only. The break keeps one row per entry even when several
                            // flows share the offset.
                            result.Add(inputSignalData);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Output counterpart of GetInputSignalData. Flows are matched by their first destination
        /// bit offset, parameters are sources (MapFromParameterX), and Float32 outputs are never
        /// treated as analog. Its fallback works like the input fallback and adds only entries that
        /// have a flow.
        /// </summary>
        private List<OutputSignalData> GetOutputSignalData(TerminalFunction terminalFunction)
        {
            var result = new List<OutputSignalData>();

            var signalDescriptions = terminalFunction?.IoLinkDeviceDescription?.PdCollectionDescription.GetPdDescription(terminalFunction.IdOfCurrentProcessData)?.PdiOutDescription?.SignalDescriptions;
            var signalFlows = terminalFunction?.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage?.ProcessDataOutUsage?.SignalFlows;
            if (signalDescriptions != null)
            {
                foreach (var signalDescription in signalDescriptions.Values)
                {
                    string usageText = string.Empty;
                    OutputSignalFlow signalFlow = null;

                    if (signalFlows != null)
                    {
                        foreach (var sf in signalFlows)
                        {
                            // Index 0 of DestinationBitOffsets is read on every flow without a
                            // length check, so each output flow is expected to carry at least one
                            // destination offset.
                            if (sf.DestinationBitOffsets[0] == signalDescription.BitOffset)
                            {
                                signalFlow = sf;
                                break;
                            }
                        }
                    }

                    if (signalDescription.DataType == PdiSignalDescription.SignalDataType.Binary)
                    {
                        if (signalFlow?.SignalPool != null)
                        {
                            usageText = Resource.UseAsBinarySignal;
                        }
                    }
                    else if (signalDescription.DataType == PdiSignalDescription.SignalDataType.Integer16 || signalDescription.DataType == PdiSignalDescription.SignalDataType.Unisgned16)
                    {
                        // Only 16-bit integer outputs are analog here. Float32 and any other type
                        // get NotSupported regardless of terminal capabilities.
                        if (signalFlow?.SignalPool != null)
                        {
                            usageText = Resource.UseAsAnalogSignal;
                        }
                        else
                        {
                            if (signalFlow?.SourceParameter != null)
                            {
                                // The source parameter is resolved by index and subindex, and an
                                // unresolved parameter leaves an empty usage text.
                                var parameter = this.ParameterManager?.GetParameter(this.SingleTerminalModeSelectionStep.Sequence.Device, new IndexId(signalFlow.SourceParameter.Index, signalFlow.SourceParameter.SubIndex));
                                if (parameter != null)
                                {
                                    usageText = string.Format(Resource.MapFromParameterX, parameter.Id.IdString, parameter.DisplayName);
                                }
                                else
                                {
                                    usageText = string.Empty;
                                }
                            }
                        }
                    }
                    else
                        usageText = Resource.NotSupported;

                    var outputSignalData = new OutputSignalData
                    {
                        BitOffset = signalDescription.BitOffset,
                        SignalName = signalDescription.Name,
                        TextualDescription = signalDescription.TextualDescription,
                        DataType = signalDescription.DataType.ToString(),
                        BitLength = signalDescription.BitLength,
                        UsageText = usageText,
                        OutputSignalFlow = signalFlow,
                        SignalDescription = signalDescription
                    };
                    result.Add(outputSignalData);
                }
                return result;
            }


            // Fallback for outputs without an IODD description, needing a mapping entry list and
            // at least one flow.
            if (terminalFunction?.OutputMapping?.MappingEntryList == null || signalFlows == null || signalFlows.Count == 0)
            {
                return result;
            }
            foreach (var index in terminalFunction.OutputMapping.MappingEntryList.Keys)
            {
                var mappingEntry = terminalFunction.OutputMapping.MappingEntryList[index];
                if (mappingEntry != null && !mappingEntry.IsEmpty && !mappingEntry.IsStuffing)
                {
                    var startBit = terminalFunction.OutputMapping.GetBitOffset(mappingEntry);
                    var signalName = string.Format("Signal with offset {0}", startBit);
                    var dataTypeText = "Unknown";
                    if (1 == mappingEntry.DataLength)
                    {
                        dataTypeText = PdiSignalDescription.SignalDataType.Binary.ToString();
                    }
                    foreach (var signalFlow in signalFlows)
                    {
                        // An entry gets a row only when some flow's first destination offset
                        // equals the entry's start bit.
                        if (startBit == signalFlow.DestinationBitOffsets[0])
                        {
                            var usageText = string.Empty;

                            if (signalFlow.SignalPool != null && signalFlow.SignalPool.Type == SignalPoolType.Binary)
                            {
                                usageText = Resource.UseAsBinarySignal;
                            }
                            else if (signalFlow.SignalPool != null)
                            {
                                usageText = Resource.UseAsAnalogSignal;
                            }
                            else if (signalFlow.SourceParameter != null)
                            {
                                var parameter = this.ParameterManager?.GetParameter(this.SingleTerminalModeSelectionStep.Sequence.Device, new IndexId(signalFlow.SourceParameter.Index, signalFlow.SourceParameter.SubIndex));
                                if (parameter != null)
                                {
                                    usageText = string.Format(Resource.MapFromParameterX, parameter.Id.IdString, parameter.DisplayName);
                                }
                                else
                                {
                                    usageText = string.Empty;
                                }
                            }

                            var outputSignalData = new OutputSignalData
                            {
                                BitOffset = startBit,
                                SignalName = signalName,
                                DataType = dataTypeText,
                                BitLength = mappingEntry.DataLength,
                                UsageText = usageText,
                                OutputSignalFlow = signalFlow
                            };
                            result.Add(outputSignalData);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Refills the PDO combo from the step's selectable PDOs and shows either the combo or a
        /// read-only label. With zero PDOs the label shows the active PDO, or Unknown. With more
        /// than one the combo appears with the active PDO selected, and with exactly one the label
        /// shows it.
        /// </summary>
        private void RefreshPdoSelectionUi()
        {
            if (reactingOnUserPdeSelection)
            {
                return;
            }

            // Guard for the whole refill, so Items.Clear and SelectedIndex do not reach
            // ComboBoxPdoSelection_SelectedIndexChanged.
            refreshingPdoSelectionUi = true;

            comboBoxPdoSelection.Items.Clear();
            if (this.SingleTerminalModeSelectionStep.SelectablePdos == null || this.SingleTerminalModeSelectionStep.SelectablePdos.Count == 0)
            {
                comboBoxPdoSelection.Enabled = false;
                comboBoxPdoSelection.Visible = false;
                labelActivePdo.Text = this.SingleTerminalModeSelectionStep.ActivePdo ?? Resource.Unknown;
                labelActivePdo.Visible = true;
            }
            else
            {
                // Add valid PDOs to comboBoxPdoSelection
                int? indexToSelect = null;
                for (int i = 0; i < this.SingleTerminalModeSelectionStep.SelectablePdos.Count; i++)
                {
                    var pdo = this.SingleTerminalModeSelectionStep.SelectablePdos[i];
                    comboBoxPdoSelection.Items.Add(pdo);
                    // PDOs are compared with string ==, that is by value. If the active PDO
                    // appears twice, the last occurrence is selected.
                    if (pdo == this.SingleTerminalModeSelectionStep.ActivePdo)
                    {
                        indexToSelect = i;
                    }
                }

                // Lifted comparison: a null index (active PDO not in the list) compares false, so
                // the combo is left without a selection.
                if (0 <= indexToSelect)
                {
                    this.comboBoxPdoSelection.SelectedIndex = indexToSelect.Value;
                }

                // A single choice is not worth a drop-down, so it is shown as a label; for example
                // one PDO "A" shows the label "A".
                if (1 < this.comboBoxPdoSelection.Items.Count)
                {
                    this.comboBoxPdoSelection.Visible = this.comboBoxPdoSelection.Enabled = true;
                    labelActivePdo.Visible = false;
                }
                else
                {
                    this.comboBoxPdoSelection.Visible = this.comboBoxPdoSelection.Enabled = false;
                    labelActivePdo.Text = this.SingleTerminalModeSelectionStep.ActivePdo ?? Resource.Unknown;
                    labelActivePdo.Visible = true;
                }
            }

            refreshingPdoSelectionUi = false;
        }

        /// <summary>
        /// Fills the input grid from GetInputSignalData. With updateOnly false it clears and adds
        /// one row per signal. With updateOnly true it finds existing rows whose Tag is the same
        /// signal-description object and rewrites only their usage cell. Signals with no matching
        /// row are then skipped, so update mode never adds rows.
        /// </summary>
        private void ShowInputMapping(bool updateOnly)
        {
            if (!updateOnly)
            {
                this.dataGridViewIn.Rows.Clear();
            }

            this.listOfInputSignalData = GetInputSignalData(this.SingleTerminalModeSelectionStep.SelectedTerminalFunction);
            foreach (var inputSignalData in this.listOfInputSignalData)
            {
                if (inputSignalData != null)
                {
                    DataGridViewRow newRow = null;
                    if (updateOnly)
                    {
                        foreach (DataGridViewRow row in this.dataGridViewIn.Rows)
                        {
                            if (row.Tag != null)
                            {
                                // Tags are compared by reference, so a row is found only if the
                                // description object is the same instance. A null Tag is never
                                // matched, which leaves fallback rows untouched in update mode.
                                if (row.Tag == inputSignalData.SignalDescription)
                                {
                                    newRow = row;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        newRow = new DataGridViewRow();
                        // CreateCells takes values in column order: bit offset, name, data type,
                        // bit length. The usage cell is filled below.
                        newRow.CreateCells(this.dataGridViewIn, inputSignalData.BitOffset, inputSignalData.SignalName, inputSignalData.DataType, inputSignalData.BitLength);

                        var tooltipStringBuilder = new StringBuilder();
                        tooltipStringBuilder.AppendLine(inputSignalData.SignalName);
                        if (!string.IsNullOrEmpty(inputSignalData.TextualDescription))
                        {
                            tooltipStringBuilder.AppendLine(inputSignalData.TextualDescription);
                        }
                        // The tooltip shows the name and, when present, the IODD's textual
                        // description on its own line.
                        newRow.Cells[this.ColumnNameIn.Index].ToolTipText = tooltipStringBuilder.ToString();

                        // The Tag links the row to its signal description, which is read by the
                        // click handler, the menu handlers and update mode.
                        newRow.Tag = inputSignalData.SignalDescription;
                        this.dataGridViewIn.Rows.Add(newRow);
                    }
                    if (newRow != null && this.ColumnUsageIn != null)
                    {
                        newRow.Cells[this.ColumnUsageIn.Index].Value = inputSignalData.UsageText;
                        if (inputSignalData.SignalDescription != null)
                        {
                            // A NotSupported usage is shown in italics on the control colour. Any
                            // other usage gets a white background that also stays white when
                            // selected, marking it as a cell the menu can change.
                            if (inputSignalData.UsageText.Equals(Resource.NotSupported))
                            {
                                newRow.Cells[this.ColumnUsageIn.Index].Style.Font = new Font(this.dataGridViewIn.DefaultCellStyle.Font, FontStyle.Italic);
                                newRow.Cells[this.ColumnUsageIn.Index].Style.BackColor = SystemColors.Control;
                            }
                            else
                            {
                                newRow.Cells[this.ColumnUsageIn.Index].Style.BackColor = SystemColors.Window;
                                newRow.Cells[this.ColumnUsageIn.Index].Style.SelectionBackColor = SystemColors.Window;
                            }
                        }
                        else
                        {
                            // Rows without a description come from the mapping fallback. They are
                            // grey and read-only, and the click handler never opens a menu for
                            // them because their Tag is null.
                            newRow.Cells[this.ColumnUsageIn.Index].Style.BackColor = SystemColors.Control;
                            newRow.ReadOnly = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Output counterpart of ShowInputMapping, filling dataGridViewOut from GetOutputSignalData
        /// with the same full-rebuild and update-only modes.
        /// </summary>
        private void ShowOutputMapping(bool updateOnly)
        {
            if (!updateOnly)
            {
                this.dataGridViewOut.Rows.Clear();
            }

            this.listOfOutputSignalData = GetOutputSignalData(this.SingleTerminalModeSelectionStep.SelectedTerminalFunction);
            foreach (var outputSignalData in this.listOfOutputSignalData)
            {
                if (outputSignalData != null)
                {
                    DataGridViewRow newRow = null;
                    if (updateOnly)
                    {
                        foreach (DataGridViewRow row in this.dataGridViewOut.Rows)
                        {
                            if (row.Tag == outputSignalData.SignalDescription)
                            {
                                newRow = row;
                                break;
                            }
                        }
                    }
                    else
                    {
                        newRow = new DataGridViewRow();
                        newRow.CreateCells(this.dataGridViewOut, outputSignalData.BitOffset, outputSignalData.SignalName, outputSignalData.DataType, outputSignalData.BitLength);

                        var tooltipStringBuilder = new StringBuilder();
                        tooltipStringBuilder.AppendLine(outputSignalData.SignalName);
                        if (!string.IsNullOrEmpty(outputSignalData.TextualDescription))
                        {
                            tooltipStringBuilder.AppendLine(outputSignalData.TextualDescription);
                        }
                        newRow.Cells[this.ColumnNameIn.Index].ToolTipText = tooltipStringBuilder.ToString();

                        newRow.Tag = outputSignalData.SignalDescription;
                        this.dataGridViewOut.Rows.Add(newRow);
                    }
                    if (newRow != null && ColumnUsageOut != null)
                    {
                        newRow.Cells[this.ColumnUsageOut.Index].Value = outputSignalData.UsageText;
                        if (outputSignalData.SignalDescription != null)
                        {
                            if (outputSignalData.UsageText.Equals(Resource.NotSupported))
                            {
                                newRow.Cells[this.ColumnUsageOut.Index].Style.Font = new Font(this.dataGridViewIn.DefaultCellStyle.Font, FontStyle.Italic);
                                newRow.Cells[this.ColumnUsageOut.Index].Style.BackColor = SystemColors.Control;
                            }
                            else
                            {
                                newRow.Cells[this.ColumnUsageOut.Index].Style.BackColor = SystemColors.Window;
                                newRow.Cells[this.ColumnUsageOut.Index].Style.SelectionBackColor = SystemColors.Window;
                            }
                        }
                        else
                        {
                            newRow.Cells[this.ColumnUsageIn.Index].Style.BackColor = SystemColors.Control;
                            newRow.ReadOnly = true;
                        }
                    }
                }
            }
        }

        // only the first three messages should be displayed
        private bool ShowMasterConstraintViolations()
        {
            // Shows up to three master-constraint violations of the selected function in the error
            // label and returns true when there is at least one. Exceeded signal counts and
            // exceeded mapping entries are worded per direction and pool type. Other violation
            // types add no line, but still count toward the three.
            IList<ValidationMasterConstraintsError> errorMessages = this.SingleTerminalModeSelectionStep?.SelectedTerminalFunction?.MasterConstraintsViolations;

            bool retVal = false;
            if (errorMessages != null && errorMessages.Count != 0)
            {
                var builder = new StringBuilder();
                int counter = 0;
                foreach (var errorMessage in errorMessages)
                {
                    // count of available signal flows exceeds the actual count of signal flows
                    var u = errorMessage as UsageSelectionExceedsMaximum;
                    if (u != null)
                    {
                        if (u.SignalDirection == PdiDescription.Direction.In)
                        {
                            builder.AppendLine(u.SignalPoolType == SignalPoolType.Binary
                                ? string.Format(Resource.CountOfBinaryInputsExceedsMaximum, u.CountOfExceeds, u.Maximum)
                                : string.Format(Resource.CountOfAnalogInputsExceedsMaximum, u.CountOfExceeds, u.Maximum));
                        }
                        else
                        {
                            builder.AppendLine(u.SignalPoolType == SignalPoolType.Binary
                                ? string.Format(Resource.CountOfBinaryOutputsExceedsMaximum, u.CountOfExceeds, u.Maximum)
                                : string.Format(Resource.CountOfAnalogOutputsExceedsMaximum, u.CountOfExceeds, u.Maximum));
                        }
                    }
                    else
                    {
                        var u2 = errorMessage as CountOfNeededMappingEntriesExceedsMaximum;
                        if (u2 != null)
                        {
                            builder.AppendLine(u2.SignalDirection == PdiDescription.Direction.In
                                ? string.Format(Resource.InputMappingEntriesExceedsMaximum, u2.CountOfExceeds)
                                : string.Format(Resource.OutputMappingEntriesExceedsMaximum, u2.CountOfExceeds));
                        }
                    }
                    // Pre-increment counts every violation visited. With five violations, for
                    // example, the loop stops after the third, whatever their types.
                    if (3 == ++counter)
                    {
                        break; // at most we will show the first three violations
                    }
                }
                if (counter > 0)
                {
                    this.labelConfigurationError.Text = builder.ToString();
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Opens the IODD chooser preset with the selected function's ids. On OK with a leaflet, a
        /// matching Ediag extension-box function is selected directly when one exists; otherwise
        /// the step attaches the chosen IODD. Cancel and a null leaflet change nothing, and the
        /// dialog is disposed either way.
        /// </summary>
        private void ButtonSelectIodd_Click(object sender, EventArgs e)
        {
            // select vendor and device
            var dlg = new IoddSelectionForm2();
            dlg.Initialize(this.Device, this.SingleTerminalModeSelectionStep.TerminalCapabilities, this.SingleTerminalModeSelectionStep.SelectedTerminalFunction?.VendorId, this.SingleTerminalModeSelectionStep.SelectedTerminalFunction?.DeviceId);

            if (DialogResult.OK == dlg.ShowDialog(this))
            {
                // Own list-node for eBox, not connected to the leaflet!
                IoddLeaflet leaflet = dlg.SelectedLeaflet;
                if (leaflet != null)
                {
                    TerminalFunction eBoxTerminalFunction = this.SearchEBoxTerminalFunction(leaflet.VendorId, leaflet.DeviceId);
                    if (eBoxTerminalFunction != null)
                    {
                        SingleTerminalModeSelectionStep.SelectedTerminalFunction = eBoxTerminalFunction;
                    }
                    else
                    {
                        this.SingleTerminalModeSelectionStep.SetIodd(dlg.SelectedLeaflet);
                    }
                }
            }
            dlg.Dispose();
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// The bound step seen as a SingleTerminalModeSelectionStep2, or null when Step is of
        /// another type, which Initialize rejects.
        /// </summary>
        public SingleTerminalModeSelectionStep2 SingleTerminalModeSelectionStep
        {
            get
            {
                return Step as SingleTerminalModeSelectionStep2;
            }
        }

        /// <summary>
        /// Fetches the index parameter service on first use and caches it in parameterManager, so
        /// later reads reuse the same instance.
        /// </summary>
        private IIndexParameterManager ParameterManager
        {
            get
            {
                return parameterManager ?? (parameterManager = SystemManager.GetService<IIndexParameterManager>());
            }
        }

        /// <summary>
        /// The hosted non-IO-Link editor is always the panel's first child, because
        /// InitializeNonIoLinkSignalFlowControl clears the panel before adding one. It is null when
        /// the panel is empty.
        /// </summary>
        private Control NonIoLinkSignalFlowControl
        {
            get
            {
                if (this.panelNonIoLinkSignalFlows.Controls.Count == 0)
                {
                    return null;
                }

                return this.panelNonIoLinkSignalFlows.Controls[0];
            }
        }

        #endregion

        #region Event handler context menu

        /// <summary>
        /// Marks the clicked signal as not used, with parameter index and subindex 0. Direction
        /// comes from which grid was clicked. Types other than binary, the 16-bit integers and
        /// Float32 are ignored.
        /// </summary>
        private void ToolStripMenuItemDoNotUse_Click(object sender, EventArgs e)
        {
            if (this.selectedSignalDescription == null)
            {
                return;
            }
            if (this.selectedSignalDescription.DataType != PdiSignalDescription.SignalDataType.Binary
                && this.selectedSignalDescription.DataType != PdiSignalDescription.SignalDataType.Integer16
                && this.selectedSignalDescription.DataType != PdiSignalDescription.SignalDataType.Unisgned16
                && this.selectedSignalDescription.DataType != PdiSignalDescription.SignalDataType.Float32)
            {
                return;
            }
            // The description passed on is read again from the row Tag at selectedRow, not from
            // selectedSignalDescription, so the row recorded by the last click decides which
            // signal changes.
            this.SingleTerminalModeSelectionStep.SetSignalFlow(this.selectedDataGridView == this.dataGridViewIn ? PdiDescription.Direction.In : PdiDescription.Direction.Out,
                                                               this.selectedDataGridView.Rows[this.selectedRow].Tag as PdiSignalDescription,
                                                               SingleTerminalModeSelectionStep2.UsageType.NotUsed,
                                                               0, 0);
        }

        /// <summary>
        /// Lets the user pick a parameter to receive an input signal or feed an output signal. The
        /// allowed parameters and the dialog title depend on the clicked grid. Only an
        /// index-addressed parameter is written back as a MapToParameter flow; cancel or another id
        /// type leaves the flow unchanged.
        /// </summary>
        private void ToolStripMenuItemMapToParameter_Click(object sender, EventArgs e)
        {
            if (this.selectedSignalDescription == null)
            {
                return;
            }

            var dlg = new SelectParameterForm();
            var parameters = SingleTerminalModeSelectionStep.IoLinkConfigurationManager.GetAllowedSelectionParameters(Sequence.Device, this.selectedDataGridView == this.dataGridViewIn ? ParameterSelectionScenario.Input : ParameterSelectionScenario.Output);
            var title = Gui.Deviceixxx.ParameterDialogs.Resource.SelectParameterFormAsSignalDestinationTitle;
            if (this.selectedDataGridView == this.dataGridViewOut)
            {
                title = Gui.Deviceixxx.ParameterDialogs.Resource.SelectParameterFormAsSignalSourceTitle;
            }
            dlg.Initialize(Device, parameters, title);
            if (DialogResult.OK == dlg.ShowDialog(this))
            {
                var id = dlg.SelectedParameter?.Id as IndexId;
                if (id != null)
                {
                    this.SingleTerminalModeSelectionStep.SetSignalFlow(this.selectedDataGridView == this.dataGridViewIn ? PdiDescription.Direction.In : PdiDescription.Direction.Out,
                                                                       this.selectedDataGridView.Rows[this.selectedRow].Tag as PdiSignalDescription,
                                                                       SingleTerminalModeSelectionStep2.UsageType.MapToParameter,
                                                                       id.Index, id.SubIndex);
                }
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Uses the clicked signal as a binary signal when it is binary, or as an analog signal
        /// when it is one of the 16-bit integers or Float32. Any other type leaves the flow
        /// unchanged.
        /// </summary>
        private void ToolStripMenuItemUseAsSignal_Click(object sender, EventArgs e)
        {
            if (this.selectedSignalDescription == null)
            {
                return;
            }
            if (this.selectedSignalDescription.DataType == PdiSignalDescription.SignalDataType.Binary)
            {
                this.SingleTerminalModeSelectionStep.SetSignalFlow(this.selectedDataGridView == this.dataGridViewIn ? PdiDescription.Direction.In : PdiDescription.Direction.Out,
                                                                   this.selectedDataGridView.Rows[this.selectedRow].Tag as PdiSignalDescription,
                                                                   SingleTerminalModeSelectionStep2.UsageType.BinarySignal,
                                                                   0, 0);
            }
            else if (this.selectedSignalDescription.DataType == PdiSignalDescription.SignalDataType.Integer16 || this.selectedSignalDescription.DataType == PdiSignalDescription.SignalDataType.Unisgned16 || this.selectedSignalDescription.DataType == PdiSignalDescription.SignalDataType.Float32)
            {
                this.SingleTerminalModeSelectionStep.SetSignalFlow(this.selectedDataGridView == this.dataGridViewIn ? PdiDescription.Direction.In : PdiDescription.Direction.Out,
                                                                   this.selectedDataGridView.Rows[this.selectedRow].Tag as PdiSignalDescription,
                                                                   SingleTerminalModeSelectionStep2.UsageType.AnalogSignal,
                                                                   0, 0);
            }
        }

        #endregion

        #region User interface events

        /// <summary>
        /// Opens the usage menu for a left or right click on the usage column of a grid row with a
        /// signal description. It first records the grid, the row and the description for the menu
        /// handlers. The menu items offered depend on the signal type and the grid.
        /// </summary>
        private void DataGridView_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var dataGridView = sender as DataGridView;
            if (dataGridView == null)
            {
                return;
            }
            // The grid is recorded before any check, even for clicks that open no menu, so the
            // menu handlers always work on the grid clicked last.
            this.selectedDataGridView = dataGridView;

            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
            {
                return;
            }
            // Header clicks give a negative row index and open nothing.
            if (e.RowIndex < 0)
            {
                return;
            }
            this.selectedRow = e.RowIndex;

            // Select indexed row
            dataGridView.CurrentCell = dataGridView[e.ColumnIndex, e.RowIndex];
            // Rows without a Tag come from the mapping fallback and have no description, so they
            // offer no menu.
            if (dataGridView.CurrentCell == null || dataGridView.CurrentRow?.Tag == null)
            {
                return;
            }
            // Only the usage column opens the menu. Clicks on offset, name, type or length only
            // select the row.
            if (dataGridView == this.dataGridViewIn && dataGridView.CurrentCell.ColumnIndex != this.ColumnUsageIn.Index)
            {
                return;
            }
            if (dataGridView == this.dataGridViewOut && dataGridView.CurrentCell.ColumnIndex != this.ColumnUsageOut.Index)
            {
                return;
            }
            var pdiSignalDescription = dataGridView.CurrentRow.Tag as PdiSignalDescription;
            if (pdiSignalDescription != null)
            {
                // Set context menu visible, select right items an locate it correctly
                this.selectedSignalDescription = pdiSignalDescription;

                // Binary signals offer use as a binary signal or do not use, and no parameter
                // mapping.
                if (pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Binary)
                {
                    this.toolStripMenuItemUseAsSignal.Visible = true;
                    this.toolStripMenuItemUseAsSignal.Enabled = true;
                    this.toolStripMenuItemUseAsSignal.Text = Resource.UseAsBinarySignal;

                    this.toolStripMenuItemMapToParameter.Visible = false;
                    this.toolStripMenuItemMapToParameter.Enabled = false;

                    this.toolStripMenuItemDoNotUse.Visible = true;
                    this.toolStripMenuItemDoNotUse.Enabled = true;
                    this.contextMenuStrip.Show(Cursor.Position.X, Cursor.Position.Y);
                }
                else if (pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Integer16 || pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Unisgned16)
                {
                    // 16-bit integers offer all three items, with the parameter item reading "map
                    // to" for inputs and "map from" for outputs.
                    this.toolStripMenuItemUseAsSignal.Visible = true;
                    this.toolStripMenuItemUseAsSignal.Enabled = true;
                    this.toolStripMenuItemUseAsSignal.Text = Resource.UseAsAnalogSignal;

                    this.toolStripMenuItemMapToParameter.Visible = true;
                    this.toolStripMenuItemMapToParameter.Enabled = true;
                    this.toolStripMenuItemMapToParameter.Text = dataGridView == this.dataGridViewIn ? Resource.MapToParameter : Resource.MapFromParameter;

                    this.toolStripMenuItemDoNotUse.Visible = true;
                    this.toolStripMenuItemDoNotUse.Enabled = true;
                    this.contextMenuStrip.Show(Cursor.Position.X, Cursor.Position.Y);
                }
                else if (dataGridView == this.dataGridViewIn && pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Float32 && this.SingleTerminalModeSelectionStep.TerminalCapabilities.Input.Float32Support)
                {
                    // Float32 offers the menu only on the input grid and only with terminal
                    // Float32 support, and then without parameter mapping.
                    this.toolStripMenuItemUseAsSignal.Visible = true;
                    this.toolStripMenuItemUseAsSignal.Enabled = true;
                    this.toolStripMenuItemUseAsSignal.Text = Resource.UseAsAnalogSignal;

                    this.toolStripMenuItemMapToParameter.Visible = false;
                    this.toolStripMenuItemMapToParameter.Enabled = false;

                    this.toolStripMenuItemDoNotUse.Visible = true;
                    this.toolStripMenuItemDoNotUse.Enabled = true;
                    this.contextMenuStrip.Show(Cursor.Position.X, Cursor.Position.Y);
                }
                else
                {
                    // Any other type hides every item and shows no menu, although the description
                    // is still recorded.
                    this.toolStripMenuItemUseAsSignal.Visible = false;
                    this.toolStripMenuItemUseAsSignal.Enabled = false;

                    this.toolStripMenuItemMapToParameter.Visible = false;
                    this.toolStripMenuItemMapToParameter.Enabled = false;

                    this.toolStripMenuItemDoNotUse.Visible = false;
                    this.toolStripMenuItemDoNotUse.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Shared by the reinitialize buttons on the mapping and scaling tabs. A property change
        /// named ReinitializeMappingAndApplicationConfiguration makes HandleStepPropertyChanged
        /// rebuild the port settings, grids and scaling container.
        /// </summary>
        private void ButtonInitialize_Click(object sender, EventArgs e)
        {
            this.SingleTerminalModeSelectionStep.ReinitializeMappingAndApplicationConfiguration();
        }

        /// <summary>
        /// Imports an application configuration file for the selected IODD. It reads the file
        /// against that IODD, rejects a configuration whose identifier does not fit the IODD, and
        /// selects a copy of the function carrying it after the configuration manager completes it.
        /// Any failure is shown in a message box and the selection stays unchanged.
        /// </summary>
        private void ButtonCfgImport_Click(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.CheckFileExists = true;
            dlg.Filter = "Application configuration file (*.acfg)|*.acfg";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // The IODD of the selected function is dereferenced without a null check. The
                    // import button is only made visible when that IODD exists.
                    var applicationConfiguration = Iodd.ApplicationConfiguration.ApplicationConfiguration.Read(new FileInfo(dlg.FileName), this.SingleTerminalModeSelectionStep.SelectedTerminalFunction.IoLinkDeviceDescription, false);

                    if (!applicationConfiguration.Identifier.FitsToIodd(this.SingleTerminalModeSelectionStep.SelectedTerminalFunction.IoLinkDeviceDescription.Identifier))
                    {
                        throw new InvalidOperationException(dlg.FileName + " does not fit to selected IODD!");
                    }

                    var importedTerminalFunction = new TerminalFunction(this.SingleTerminalModeSelectionStep.SelectedTerminalFunction)
                    {
                        ApplicationConfiguration = applicationConfiguration
                    };

                    // The imported configuration is completed on a copy of the function before it
                    // is assigned, so a failure here leaves the step's current selection
                    // untouched.
                    Lanrovel.Engineering.SystemManager.GetService<IIoLinkConfigurationManager>().PreciseAndCompleteApplicationConfiguration(Device, importedTerminalFunction);

                    this.SingleTerminalModeSelectionStep.SelectedTerminalFunction = importedTerminalFunction;
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message, Resource.Error, MessageBoxButtons.OK);
                }
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Saves the selected function's application configuration to a chosen file. A copy of the
        /// configuration is made and its generic data reinitialised before writing, so the live
        /// configuration is not changed by the export. A write failure is swallowed, showing no
        /// success message.
        /// </summary>
        private void ButtonCfgExport_Click(object sender, EventArgs e)
        {
            TerminalFunction terminalFunction = this.SingleTerminalModeSelectionStep.SelectedTerminalFunction;
            if (terminalFunction?.ApplicationConfiguration == null)
            {
                return;
            }
            string initialFileName = string.Empty;

            if (terminalFunction.IoLinkDeviceDescription != null)
            {
                var validFileName = GetValidFileName(terminalFunction.IoLinkDeviceDescription.DeviceName);
                // The suggested name is a minute timestamp in yyyy-MM-dd-HH-mm form, a space, the
                // cleaned device name and the ids. For example device name "Sensor/X 1" with
                // vendor 310 and device 5 ends in "Sensor X 1 VId=310 DId=5.acfg". Without an IODD
                // the suggestion is empty.
                initialFileName = DateTime.Now.ToString("yyyy-MM-dd-HH-mm ") + validFileName +
                        " VId=" + terminalFunction.IoLinkDeviceDescription.Identifier.VendorId.ToString() + " DId=" +
                        terminalFunction.IoLinkDeviceDescription.Identifier.DeviceId.ToString() + ".acfg";
            }

            var dlg = new SaveFileDialog
            {
                AddExtension = true,
                Filter = "Application configuration file (*.acfg)|*.acfg",
                FileName = initialFileName
            };

            if (DialogResult.OK == dlg.ShowDialog(this))
            {
                try
                {
                    var applicationConfiguration = new Iodd.ApplicationConfiguration.ApplicationConfiguration(terminalFunction.ApplicationConfiguration);
                    applicationConfiguration.ReInitializeGenericData();
                    Iodd.ApplicationConfiguration.ApplicationConfiguration.Write(applicationConfiguration, new FileInfo(dlg.FileName));
                    MessageBox.Show(string.Format(Resource.SuccessfullySaved, dlg.FileName), Resource.Success, MessageBoxButtons.OK);
                }
                catch
                {
                }
            }
            dlg.Dispose();
        }

        /// <summary>
        /// Makes a device name usable in a file name: every character that is not a letter or digit
        /// becomes a space, and runs of spaces are collapsed. For example "A/B--C" gives "A B C"
        /// and "(X)" gives " X ", keeping outer spaces. Null or empty input gives an empty string.
        /// </summary>
        private static string GetValidFileName(string candidate)
        {
            if (string.IsNullOrEmpty(candidate))
            {
                return string.Empty;
            }

            var retVal = string.Empty;
            for (int i = 0; i < candidate.Length; i++)
            {
                var c = candidate[i];
                if (Char.IsLetterOrDigit(c))
                {
                    retVal += c.ToString();
                }
                else
                {
                    retVal += " ";
                }
            }
            // Each Replace halves the runs of spaces, so the loop repeats until no double space
            // remains; four spaces become two, then one.
            while (retVal.Contains("  "))
            {
                retVal = retVal.Replace("  ", " ");
            }

            return retVal;
        }

        /// <summary>
        /// Focusing the newly selected tab page after each tab switch makes the focus rectangle
        /// follow the visible page.
        /// </summary>
        private void TabControlIolBasedTerminalFunction_SelectedIndexChanged(object sender, EventArgs e)
        {
            // fix focus rectangle issue
            tabControlIolBasedTerminalFunction.SelectedTab.Focus();
        }

        #endregion

        #region Other internal

        /// <summary>
        /// Shortens text to fit the label's width, ending it with "...". Prefix widths are measured
        /// in growing order plus the width of the ellipsis. At the first prefix that overflows, the
        /// prefix one character shorter is returned with "..." appended. Text that already fits is
        /// returned unchanged.
        /// </summary>
        internal static string TextLengthCorrection(string text, Label label)
        {
            if (TextRenderer.MeasureText(text, label.Font).Width > label.Width)
            {
                var d = TextRenderer.MeasureText("...", label.Font).Width;
                // Prefixes up to Length-1 characters are measured. If all of them fit together
                // with the ellipsis, the loop ends without returning and the whole text is
                // returned.
                for (int i = 1; i < text.Length; i++)
                {
                    if (TextRenderer.MeasureText(text.Substring(0, i), label.Font).Width + d > label.Width)
                    {
                        return text.Substring(0, i - 1) + "...";
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Keeps each destination used by at most one flow when an IO-Link input flow claims
        /// destinations. Those destinations are removed from every other flow of the same pool type
        /// on the scaling container, and the affected labels are refreshed. Binary claims also
        /// clear the pin-2 flows, while analog claims clear only the other analog controls.
        /// </summary>
        private void UpdateDestinationUsagesInitiatedByIoLinkSignalFlow(InputSignalFlow initiatorSignalFlow)
        {
            var initiatorDestinationUsages = initiatorSignalFlow?.SignalPool?.DestinationUsageList;
            if (initiatorDestinationUsages == null || initiatorDestinationUsages.Count == 0)
            {
                return;
            }

            // Without a scaling container there are no other flows to update, so the claim stands
            // alone.
            var containerControl = GetIoLinkContainerControl();
            if (containerControl == null)
            {
                return;
            }

            // For comparison of destinations we need to ask InputSignalFlow
            if (initiatorSignalFlow.SignalPool.Type == SignalPoolType.Binary)
            {
                // Binary
                if (containerControl.BinaryInControlList != null && 0 < containerControl.BinaryInControlList.Count)
                {
                    foreach (var binaryInControl in containerControl.BinaryInControlList)
                    {
                        if (binaryInControl?.InputSignalFlow?.SignalPool?.DestinationUsageList != null && binaryInControl.InputSignalFlow.SignalPool.DestinationUsageList.Count != 0)
                        {
                            // The initiating flow keeps its own destinations, and only the other
                            // binary flows lose them.
                            if (binaryInControl.InputSignalFlow != initiatorSignalFlow)
                            {
                                RemoveDestinationUsages(binaryInControl.InputSignalFlow, initiatorDestinationUsages);
                                binaryInControl.UpdateSignalUsageLabel();
                            }
                        }
                    }
                }

                // The pin-2 digital and pulse inputs also hold destinations, so a binary claim
                // removes the same destinations from them and then refreshes their shown usages.
                if (containerControl.DigitalInputPin2 != null)
                {
                    RemoveDestinationUsages(containerControl.DigitalInputPin2, initiatorDestinationUsages);
                    containerControl.UpdatePin2Usages();
                }
                if (containerControl.PulseInPin2 != null)
                {
                    RemoveDestinationUsages(containerControl.PulseInPin2, initiatorDestinationUsages);
                    containerControl.UpdatePin2Usages();
                }
            }
            // Analog claims are checked separately after binary ones. Because a pool has one type,
            // at most one of the two blocks does any work.
            if (initiatorSignalFlow.SignalPool.Type == SignalPoolType.Analog)
            {
                // Analog
                if (containerControl.AnalogInControlList != null && 0 < containerControl.AnalogInControlList.Count)
                {
                    foreach (var analogInControl in containerControl.AnalogInControlList)
                    {
                        if (analogInControl?.InputSignalFlow?.SignalPool?.DestinationUsageList != null && analogInControl.InputSignalFlow.SignalPool.DestinationUsageList.Count != 0)
                        {
                            if (analogInControl.InputSignalFlow != initiatorSignalFlow)
                            {
                                RemoveDestinationUsages(analogInControl.InputSignalFlow, initiatorSignalFlow.SignalPool.DestinationUsageList);
                                analogInControl.UpdateSignalUsageLabel();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a claim made on one pin of a non-IO-Link flow. The pin's destinations are
        /// removed from every IO-Link binary flow on the scaling container, and then from the
        /// hosted non-IO-Link editor. That editor receives the pin number so it can spare the
        /// initiating pin. Nothing happens when the pin has no destinations.
        /// </summary>
        private void UpdateDestinationUsagesInitiatedByNonIoLinkSignalFlow(int initiatorPin, NonIoLinkInputSignalFlow initiatorSignalFlow)
        {
            // The pin must exist as a key with a non-null list. For example, a claim on pin 4 of a
            // flow that only maps pins 2 and 3 returns here.
            if (initiatorSignalFlow.PinsAndDestinationUsages == null || !initiatorSignalFlow.PinsAndDestinationUsages.ContainsKey(initiatorPin) || initiatorSignalFlow.PinsAndDestinationUsages[initiatorPin] == null)
            {
                return;
            }
            var initiatorDestinationUsages = initiatorSignalFlow.PinsAndDestinationUsages[initiatorPin];
            if (initiatorDestinationUsages == null || initiatorDestinationUsages.Count == 0)
            {
                return;
            }

            // The container may be null, and the null-conditional read below then skips the
            // IO-Link part while the editor update still runs.
            var containerControl = GetIoLinkContainerControl();

            // Binary
            var controlList = containerControl?.BinaryInControlList;
            if (controlList != null && 0 < controlList.Count)
            {
                foreach (var binaryInControl in controlList)
                {
                    if (binaryInControl?.InputSignalFlow?.SignalPool?.DestinationUsageList != null &&
                        binaryInControl.InputSignalFlow.SignalPool.DestinationUsageList.Count != 0)
                    {
                        // No control is skipped here, since the initiator is not an IO-Link flow
                        // and cannot be one of these binary controls.
                        RemoveDestinationUsages(binaryInControl.InputSignalFlow, initiatorDestinationUsages);
                        binaryInControl.UpdateSignalUsageLabel();
                    }
                }
            }

            // Binary / Analog
            if (0 < this.panelNonIoLinkSignalFlows.Controls.Count)
            {
                // Only the first child is examined, which is the single editor
                // InitializeNonIoLinkSignalFlowControl hosts. Each editor type has its own
                // RemoveDestinationUsages, so the type is tested cast by cast.
                Control control = this.panelNonIoLinkSignalFlows.Controls[0];
                var diAndDiControl = control as DiAndDiControl;
                if (diAndDiControl != null)
                {
                    diAndDiControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                }
                else
                {
                    var aiAndDiControl = control as AiAndDiControl;
                    if (aiAndDiControl != null)
                    {
                        aiAndDiControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }

                    var diAndDoControl = control as DiAndDoControl;
                    if (diAndDoControl != null)
                    {
                        diAndDoControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }
                    var aiAndDoControl = control as AiAndDoControl;
                    if (aiAndDoControl != null)
                    {
                        aiAndDoControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }

                    var diAndPoControl = control as DiAndPoControl;
                    if (diAndPoControl != null)
                    {
                        diAndPoControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }
                    var encControl = control as EncControl;
                    if (encControl != null)
                    {
                        encControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }
                    var lowResHtlEncControl = control as LowResHtlEncControl;
                    if (lowResHtlEncControl != null)
                    {
                        lowResHtlEncControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }

                    var piAndDiControl = control as PiAndDiControl;
                    if (piAndDiControl != null)
                    {
                        piAndDiControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }
                    var piAndPdirControl = control as PiAndPDirControl;
                    if (piAndPdirControl != null)
                    {
                        piAndPdirControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }

                    var tpAndDiControl = control as TpAndDiControl;
                    if (tpAndDiControl != null)
                    {
                        tpAndDiControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }
                    var tpAndDoControl = control as TpAndDoControl;
                    if (tpAndDoControl != null)
                    {
                        tpAndDoControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }
                    var tpAndPoControl = control as TpAndPoControl;
                    if (tpAndPoControl != null)
                    {
                        tpAndPoControl.RemoveDestinationUsages(initiatorPin, initiatorDestinationUsages);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first ContainerControl hosted on the scaling tab, or null when the tab has
        /// none. It is null when the tab is empty or when the last render removed the container
        /// because of constraint violations.
        /// </summary>
        private ContainerControl GetIoLinkContainerControl()
        {
            if (this.tabPageSignalScalingsAndInterconnections?.Controls == null || this.tabPageSignalScalingsAndInterconnections.Controls.Count == 0)
            {
                return null;
            }

            foreach (var c in this.tabPageSignalScalingsAndInterconnections.Controls)
            {
                var containerControl = c as ContainerControl;
                if (containerControl != null)
                {
                    return containerControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes each of the initiator's destinations from the flow's signal pool, one call per
        /// destination.
        /// </summary>
        private static void RemoveDestinationUsages(InputSignalFlow inputSignalFlow, IEnumerable<Parameter> initiatorDestinationUsages)
        {
            foreach (var destinationUsage in initiatorDestinationUsages)
            {
                inputSignalFlow.SignalPool.RemoveDestinationUsage(destinationUsage);
            }
        }

        /// <summary>
        /// Same as the overload above for generic parameters. Only index parameters are removed,
        /// each converted to a Parameter from its index and subindex, and any other parameter kind
        /// is ignored.
        /// </summary>
        private static void RemoveDestinationUsages(InputSignalFlow inputSignalFlow, IEnumerable<IParameter> initiatorDestinationUsages)
        {
            foreach (var destinationUsage in initiatorDestinationUsages)
            {
                var indexParameter = destinationUsage as IIndexParameter;
                if (indexParameter != null)
                {
                    inputSignalFlow.SignalPool.RemoveDestinationUsage(new Parameter(indexParameter.Index, indexParameter.SubIndex));
                }
            }
        }

        /// <summary>
        /// Removes each destination from the non-IO-Link flow by index and subindex, passing null
        /// as the first argument of RemoveDestinationUsage.
        /// </summary>
        private static void RemoveDestinationUsages(NonIoLinkInputSignalFlow nonIoLinkInputSignalFlow, IEnumerable<Parameter> initiatorDestinationUsages)
        {
            foreach (var destinationUsage in initiatorDestinationUsages)
            {
                nonIoLinkInputSignalFlow.RemoveDestinationUsage(null, destinationUsage.Index, destinationUsage.SubIndex);
            }
        }

        // comboBoxPdoSelection
        private void ComboBoxPdoSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A refill by RefreshPdoSelectionUi changes the index without a user choice, so it is
            // ignored.
            if (refreshingPdoSelectionUi)
            {
                return;
            }

            // Choosing the PDO that is already current does nothing, without asking the user. The
            // comparison is against the selected function's IdOfCurrentProcessData.
            if (comboBoxPdoSelection.SelectedItem.ToString().Equals(this.SingleTerminalModeSelectionStep.SelectedTerminalFunction?.IdOfCurrentProcessData))
            {
                return; // PDO is already active, no need to change
            }

            // Set around the dialog and SelectPdo so a re-render raised by the step does not
            // refill the combo while its selected item is still needed.
            reactingOnUserPdeSelection = true;

            bool useAlreadyExistingSignalConfigurations = false;

            var pdoSelectionChangedForm = new PdoSelectionChangedForm();
            // Only OK reads the user's choice. Cancel leaves
            // useAlreadyExistingSignalConfigurations false, and SelectPdo is still called with the
            // new PDO.
            if (DialogResult.OK == pdoSelectionChangedForm.ShowDialog(this))
            {
                useAlreadyExistingSignalConfigurations = pdoSelectionChangedForm.UseAlreadyExistingSignalConfigurations;
            }
            pdoSelectionChangedForm.Dispose();

            this.SingleTerminalModeSelectionStep.SelectPdo(comboBoxPdoSelection.SelectedItem.ToString(), useAlreadyExistingSignalConfigurations);

            reactingOnUserPdeSelection = false;
        }

        #endregion

        #region Member overrides

        /// <summary>
        /// The vendor logo and device icon are disposed and detached before the container's
        /// components, so the images loaded from the IODD in HandleStepPropertyChanged do not
        /// outlive the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (pictureBoxDeviceIcon?.Image != null)
                {
                    pictureBoxDeviceIcon.Image.Dispose();
                    pictureBoxDeviceIcon.Image = null;
                }

                if (pictureBoxVendorLogo?.Image != null)
                {
                    pictureBoxVendorLogo.Image.Dispose();
                    pictureBoxVendorLogo.Image = null;
                }

                components?.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the control tree and applies the localized resources for layout and text. It
        /// wires the events this class relies on: both grids share DataGridView_CellMouseClick,
        /// both reinitialize buttons share ButtonInitialize_Click, and the mode combo, PDO combo,
        /// tab control, buttons and menu items each have their own handler. Both grids are
        /// read-only with full-row selection and no user row changes, so rows change only through
        /// ShowInputMapping and ShowOutputMapping.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SingleTerminalModeSelectionStepControl2));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pictureBoxX3x = new System.Windows.Forms.PictureBox();
            this.comboBoxMode = new System.Windows.Forms.ComboBox();
            this.labelT11 = new System.Windows.Forms.Label();
            this.labelT10 = new System.Windows.Forms.Label();
            this.buttonSelectIodd = new System.Windows.Forms.Button();
            this.labelIoddInfo = new System.Windows.Forms.Label();
            this.panelSelectIodd = new System.Windows.Forms.Panel();
            this.panelIoddData = new System.Windows.Forms.Panel();
            this.textBoxDeviceName = new System.Windows.Forms.TextBox();
            this.textBoxVendorText = new System.Windows.Forms.TextBox();
            this.pictureBoxDeviceIcon = new System.Windows.Forms.PictureBox();
            this.pictureBoxVendorLogo = new System.Windows.Forms.PictureBox();
            this.panelConfiguredIoLink = new System.Windows.Forms.Panel();
            this.panelRequestedIoLink = new System.Windows.Forms.Panel();
            this.textBoxReqDeviceId = new System.Windows.Forms.TextBox();
            this.textBoxReqVendorId = new System.Windows.Forms.TextBox();
            this.labelReqDeviceIdInfo = new System.Windows.Forms.Label();
            this.labelReqVendorIdInfo = new System.Windows.Forms.Label();
            this.panelIoddNotFound = new System.Windows.Forms.Panel();
            this.labelIoddNotFound = new System.Windows.Forms.Label();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.panelMappingAndUsage = new System.Windows.Forms.Panel();
            this.panelInfoMoreSignalsThanMappable = new System.Windows.Forms.Panel();
            this.labelInfoMoreSignalsThanMappable = new System.Windows.Forms.Label();
            this.pictureBoxInfoMoreSignalsThanMappable = new System.Windows.Forms.PictureBox();
            this.labelActivePdo = new System.Windows.Forms.Label();
            this.comboBoxPdoSelection = new System.Windows.Forms.ComboBox();
            this.labelActivePdoInfo = new System.Windows.Forms.Label();
            this.panelConfigurationError = new System.Windows.Forms.Panel();
            this.labelConfigurationError = new System.Windows.Forms.Label();
            this.pictureBoxConfigurationError = new System.Windows.Forms.PictureBox();
            this.dataGridViewOut = new System.Windows.Forms.DataGridView();
            this.ColumnBitOffsetOut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNameOut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDatatypeOut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnBitLengthOut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUsageOut = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewIn = new System.Windows.Forms.DataGridView();
            this.ColumnBitOffsetIn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnNameIn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDatatypeIn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnBitLengthIn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnUsageIn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelProcessDataOut = new System.Windows.Forms.Label();
            this.labelProcessDataIn = new System.Windows.Forms.Label();
            this.labelT14 = new System.Windows.Forms.Label();
            this.buttonCfgExport = new System.Windows.Forms.Button();
            this.buttonCfgImport = new System.Windows.Forms.Button();
            this.panelMappingIsInvalid_MappingPage = new System.Windows.Forms.Panel();
            this.buttonInitialize_MappingPage = new System.Windows.Forms.Button();
            this.labelMappingIsInvalid_MappingPage = new System.Windows.Forms.Label();
            this.pictureBoxMappingIsInvalid_MappingPage = new System.Windows.Forms.PictureBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemUseAsSignal = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemMapToParameter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDoNotUse = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTipCfgImport = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipCfgExport = new System.Windows.Forms.ToolTip(this.components);
            this.tabControlIolBasedTerminalFunction = new System.Windows.Forms.TabControl();
            this.tabPageSignalMappings = new System.Windows.Forms.TabPage();
            this.tabPageSignalScalingsAndInterconnections = new System.Windows.Forms.TabPage();
            this.panelMappingIsInvalid_ScalingPage = new System.Windows.Forms.Panel();
            this.buttonInitialize_ScalingPage = new System.Windows.Forms.Button();
            this.labelMappingIsInvalid_ScalingPage = new System.Windows.Forms.Label();
            this.pictureBoxMappingIsInvalid_ScalingPage = new System.Windows.Forms.PictureBox();
            this.panelMappingNotFeasible = new System.Windows.Forms.Panel();
            this.labelMappingNotFeasible = new System.Windows.Forms.Label();
            this.pictureBoxMappingNotFeasible = new System.Windows.Forms.PictureBox();
            this.tabPagePortSettings = new System.Windows.Forms.TabPage();
            this.avControlWarningResponse = new AllowedValueControl();
            this.avControlErrorResponse = new AllowedValueControl();
            this.avControlRevisionIdCheck = new AllowedValueControl();
            this.avControlBackupMethod = new AllowedValueControl();
            this.avControlValidationMethod = new AllowedValueControl();
            this.lvControlPortCycleTime = new LinearValueControl();
            this.panelNonIoLinkSignalFlows = new System.Windows.Forms.Panel();
            this.panelUnsupportedTerminalFunction = new System.Windows.Forms.Panel();
            this.labelUnsupportedTerminalFunction = new System.Windows.Forms.Label();
            this.pictureBoxUnsupportedTerminalFunction = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxX3x)).BeginInit();
            this.panelSelectIodd.SuspendLayout();
            this.panelIoddData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVendorLogo)).BeginInit();
            this.panelRequestedIoLink.SuspendLayout();
            this.panelIoddNotFound.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.panelMappingAndUsage.SuspendLayout();
            this.panelInfoMoreSignalsThanMappable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfoMoreSignalsThanMappable)).BeginInit();
            this.panelConfigurationError.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxConfigurationError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIn)).BeginInit();
            this.panelMappingIsInvalid_MappingPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMappingIsInvalid_MappingPage)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            this.tabControlIolBasedTerminalFunction.SuspendLayout();
            this.tabPageSignalMappings.SuspendLayout();
            this.tabPageSignalScalingsAndInterconnections.SuspendLayout();
            this.panelMappingIsInvalid_ScalingPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMappingIsInvalid_ScalingPage)).BeginInit();
            this.panelMappingNotFeasible.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMappingNotFeasible)).BeginInit();
            this.tabPagePortSettings.SuspendLayout();
            this.panelUnsupportedTerminalFunction.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUnsupportedTerminalFunction)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxX3x
            // 
            resources.ApplyResources(this.pictureBoxX3x, "pictureBoxX3x");
            this.pictureBoxX3x.Name = "pictureBoxX3x";
            this.pictureBoxX3x.TabStop = false;
            // 
            // comboBoxMode
            // 
            this.comboBoxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxMode, "comboBoxMode");
            this.comboBoxMode.FormattingEnabled = true;
            this.comboBoxMode.Name = "comboBoxMode";
            this.comboBoxMode.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMode_SelectedIndexChanged);
            // 
            // labelT11
            // 
            resources.ApplyResources(this.labelT11, "labelT11");
            this.labelT11.Name = "labelT11";
            // 
            // labelT10
            // 
            resources.ApplyResources(this.labelT10, "labelT10");
            this.labelT10.Name = "labelT10";
            // 
            // buttonSelectIodd
            // 
            resources.ApplyResources(this.buttonSelectIodd, "buttonSelectIodd");
            this.buttonSelectIodd.Name = "buttonSelectIodd";
            this.buttonSelectIodd.UseVisualStyleBackColor = true;
            this.buttonSelectIodd.Click += new System.EventHandler(this.ButtonSelectIodd_Click);
            // 
            // labelIoddInfo
            // 
            resources.ApplyResources(this.labelIoddInfo, "labelIoddInfo");
            this.labelIoddInfo.Name = "labelIoddInfo";
            // 
            // panelSelectIodd
            // 
            this.panelSelectIodd.Controls.Add(this.buttonSelectIodd);
            this.panelSelectIodd.Controls.Add(this.labelIoddInfo);
            resources.ApplyResources(this.panelSelectIodd, "panelSelectIodd");
            this.panelSelectIodd.Name = "panelSelectIodd";
            // 
            // panelIoddData
            // 
            this.panelIoddData.Controls.Add(this.textBoxDeviceName);
            this.panelIoddData.Controls.Add(this.textBoxVendorText);
            this.panelIoddData.Controls.Add(this.pictureBoxDeviceIcon);
            this.panelIoddData.Controls.Add(this.pictureBoxVendorLogo);
            resources.ApplyResources(this.panelIoddData, "panelIoddData");
            this.panelIoddData.Name = "panelIoddData";
            // 
            // textBoxDeviceName
            // 
            resources.ApplyResources(this.textBoxDeviceName, "textBoxDeviceName");
            this.textBoxDeviceName.Name = "textBoxDeviceName";
            this.textBoxDeviceName.ReadOnly = true;
            // 
            // textBoxVendorText
            // 
            resources.ApplyResources(this.textBoxVendorText, "textBoxVendorText");
            this.textBoxVendorText.Name = "textBoxVendorText";
            this.textBoxVendorText.ReadOnly = true;
            // 
            // pictureBoxDeviceIcon
            // 
            resources.ApplyResources(this.pictureBoxDeviceIcon, "pictureBoxDeviceIcon");
            this.pictureBoxDeviceIcon.Name = "pictureBoxDeviceIcon";
            this.pictureBoxDeviceIcon.TabStop = false;
            // 
            // pictureBoxVendorLogo
            // 
            resources.ApplyResources(this.pictureBoxVendorLogo, "pictureBoxVendorLogo");
            this.pictureBoxVendorLogo.Name = "pictureBoxVendorLogo";
            this.pictureBoxVendorLogo.TabStop = false;
            // 
            // panelConfiguredIoLink
            // 
            resources.ApplyResources(this.panelConfiguredIoLink, "panelConfiguredIoLink");
            this.panelConfiguredIoLink.Name = "panelConfiguredIoLink";
            // 
            // panelRequestedIoLink
            // 
            this.panelRequestedIoLink.Controls.Add(this.textBoxReqDeviceId);
            this.panelRequestedIoLink.Controls.Add(this.textBoxReqVendorId);
            this.panelRequestedIoLink.Controls.Add(this.labelReqDeviceIdInfo);
            this.panelRequestedIoLink.Controls.Add(this.labelReqVendorIdInfo);
            resources.ApplyResources(this.panelRequestedIoLink, "panelRequestedIoLink");
            this.panelRequestedIoLink.Name = "panelRequestedIoLink";
            // 
            // textBoxReqDeviceId
            // 
            resources.ApplyResources(this.textBoxReqDeviceId, "textBoxReqDeviceId");
            this.textBoxReqDeviceId.Name = "textBoxReqDeviceId";
            this.textBoxReqDeviceId.ReadOnly = true;
            // 
            // textBoxReqVendorId
            // 
            resources.ApplyResources(this.textBoxReqVendorId, "textBoxReqVendorId");
            this.textBoxReqVendorId.Name = "textBoxReqVendorId";
            this.textBoxReqVendorId.ReadOnly = true;
            // 
            // labelReqDeviceIdInfo
            // 
            resources.ApplyResources(this.labelReqDeviceIdInfo, "labelReqDeviceIdInfo");
            this.labelReqDeviceIdInfo.Name = "labelReqDeviceIdInfo";
            // 
            // labelReqVendorIdInfo
            // 
            resources.ApplyResources(this.labelReqVendorIdInfo, "labelReqVendorIdInfo");
            this.labelReqVendorIdInfo.Name = "labelReqVendorIdInfo";
            // 
            // panelIoddNotFound
            // 
            this.panelIoddNotFound.Controls.Add(this.labelIoddNotFound);
            this.panelIoddNotFound.Controls.Add(this.pictureBoxWarning);
            resources.ApplyResources(this.panelIoddNotFound, "panelIoddNotFound");
            this.panelIoddNotFound.Name = "panelIoddNotFound";
            // 
            // labelIoddNotFound
            // 
            resources.ApplyResources(this.labelIoddNotFound, "labelIoddNotFound");
            this.labelIoddNotFound.Name = "labelIoddNotFound";
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            // 
            // panelMappingAndUsage
            // 
            this.panelMappingAndUsage.Controls.Add(this.panelInfoMoreSignalsThanMappable);
            this.panelMappingAndUsage.Controls.Add(this.labelActivePdo);
            this.panelMappingAndUsage.Controls.Add(this.comboBoxPdoSelection);
            this.panelMappingAndUsage.Controls.Add(this.labelActivePdoInfo);
            this.panelMappingAndUsage.Controls.Add(this.panelConfigurationError);
            this.panelMappingAndUsage.Controls.Add(this.dataGridViewOut);
            this.panelMappingAndUsage.Controls.Add(this.dataGridViewIn);
            this.panelMappingAndUsage.Controls.Add(this.labelProcessDataOut);
            this.panelMappingAndUsage.Controls.Add(this.labelProcessDataIn);
            this.panelMappingAndUsage.Controls.Add(this.labelT14);
            resources.ApplyResources(this.panelMappingAndUsage, "panelMappingAndUsage");
            this.panelMappingAndUsage.Name = "panelMappingAndUsage";
            // 
            // panelInfoMoreSignalsThanMappable
            // 
            this.panelInfoMoreSignalsThanMappable.Controls.Add(this.labelInfoMoreSignalsThanMappable);
            this.panelInfoMoreSignalsThanMappable.Controls.Add(this.pictureBoxInfoMoreSignalsThanMappable);
            resources.ApplyResources(this.panelInfoMoreSignalsThanMappable, "panelInfoMoreSignalsThanMappable");
            this.panelInfoMoreSignalsThanMappable.Name = "panelInfoMoreSignalsThanMappable";
            // 
            // labelInfoMoreSignalsThanMappable
            // 
            resources.ApplyResources(this.labelInfoMoreSignalsThanMappable, "labelInfoMoreSignalsThanMappable");
            this.labelInfoMoreSignalsThanMappable.Name = "labelInfoMoreSignalsThanMappable";
            // 
            // pictureBoxInfoMoreSignalsThanMappable
            // 
            this.pictureBoxInfoMoreSignalsThanMappable.Image = Resource.ic_info_32x32;
            resources.ApplyResources(this.pictureBoxInfoMoreSignalsThanMappable, "pictureBoxInfoMoreSignalsThanMappable");
            this.pictureBoxInfoMoreSignalsThanMappable.Name = "pictureBoxInfoMoreSignalsThanMappable";
            this.pictureBoxInfoMoreSignalsThanMappable.TabStop = false;
            // 
            // labelActivePdo
            // 
            resources.ApplyResources(this.labelActivePdo, "labelActivePdo");
            this.labelActivePdo.Name = "labelActivePdo";
            // 
            // comboBoxPdoSelection
            // 
            this.comboBoxPdoSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxPdoSelection, "comboBoxPdoSelection");
            this.comboBoxPdoSelection.FormattingEnabled = true;
            this.comboBoxPdoSelection.Name = "comboBoxPdoSelection";
            this.comboBoxPdoSelection.SelectedIndexChanged += new System.EventHandler(this.ComboBoxPdoSelection_SelectedIndexChanged);
            // 
            // labelActivePdoInfo
            // 
            resources.ApplyResources(this.labelActivePdoInfo, "labelActivePdoInfo");
            this.labelActivePdoInfo.Name = "labelActivePdoInfo";
            // 
            // panelConfigurationError
            // 
            this.panelConfigurationError.Controls.Add(this.labelConfigurationError);
            this.panelConfigurationError.Controls.Add(this.pictureBoxConfigurationError);
            resources.ApplyResources(this.panelConfigurationError, "panelConfigurationError");
            this.panelConfigurationError.Name = "panelConfigurationError";
            // 
            // labelConfigurationError
            // 
            resources.ApplyResources(this.labelConfigurationError, "labelConfigurationError");
            this.labelConfigurationError.Name = "labelConfigurationError";
            // 
            // pictureBoxConfigurationError
            // 
            resources.ApplyResources(this.pictureBoxConfigurationError, "pictureBoxConfigurationError");
            this.pictureBoxConfigurationError.Name = "pictureBoxConfigurationError";
            this.pictureBoxConfigurationError.TabStop = false;
            // 
            // dataGridViewOut
            // 
            this.dataGridViewOut.AllowUserToAddRows = false;
            this.dataGridViewOut.AllowUserToDeleteRows = false;
            this.dataGridViewOut.AllowUserToResizeRows = false;
            this.dataGridViewOut.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewOut.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewOut.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnBitOffsetOut,
            this.ColumnNameOut,
            this.ColumnDatatypeOut,
            this.ColumnBitLengthOut,
            this.ColumnUsageOut});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewOut.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.dataGridViewOut, "dataGridViewOut");
            this.dataGridViewOut.MultiSelect = false;
            this.dataGridViewOut.Name = "dataGridViewOut";
            this.dataGridViewOut.RowHeadersVisible = false;
            this.dataGridViewOut.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewOut.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DataGridView_CellMouseClick);
            // 
            // ColumnBitOffsetOut
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            this.ColumnBitOffsetOut.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(this.ColumnBitOffsetOut, "ColumnBitOffsetOut");
            this.ColumnBitOffsetOut.Name = "ColumnBitOffsetOut";
            this.ColumnBitOffsetOut.ReadOnly = true;
            // 
            // ColumnNameOut
            // 
            this.ColumnNameOut.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            this.ColumnNameOut.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.ColumnNameOut, "ColumnNameOut");
            this.ColumnNameOut.Name = "ColumnNameOut";
            this.ColumnNameOut.ReadOnly = true;
            // 
            // ColumnDatatypeOut
            // 
            this.ColumnDatatypeOut.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            this.ColumnDatatypeOut.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColumnDatatypeOut.FillWeight = 40F;
            resources.ApplyResources(this.ColumnDatatypeOut, "ColumnDatatypeOut");
            this.ColumnDatatypeOut.Name = "ColumnDatatypeOut";
            this.ColumnDatatypeOut.ReadOnly = true;
            // 
            // ColumnBitLengthOut
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            this.ColumnBitLengthOut.DefaultCellStyle = dataGridViewCellStyle5;
            resources.ApplyResources(this.ColumnBitLengthOut, "ColumnBitLengthOut");
            this.ColumnBitLengthOut.Name = "ColumnBitLengthOut";
            this.ColumnBitLengthOut.ReadOnly = true;
            // 
            // ColumnUsageOut
            // 
            this.ColumnUsageOut.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ColumnUsageOut, "ColumnUsageOut");
            this.ColumnUsageOut.Name = "ColumnUsageOut";
            this.ColumnUsageOut.ReadOnly = true;
            // 
            // dataGridViewIn
            // 
            this.dataGridViewIn.AllowUserToAddRows = false;
            this.dataGridViewIn.AllowUserToDeleteRows = false;
            this.dataGridViewIn.AllowUserToResizeRows = false;
            this.dataGridViewIn.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewIn.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewIn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnBitOffsetIn,
            this.ColumnNameIn,
            this.ColumnDatatypeIn,
            this.ColumnBitLengthIn,
            this.ColumnUsageIn});
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewIn.DefaultCellStyle = dataGridViewCellStyle6;
            resources.ApplyResources(this.dataGridViewIn, "dataGridViewIn");
            this.dataGridViewIn.MultiSelect = false;
            this.dataGridViewIn.Name = "dataGridViewIn";
            this.dataGridViewIn.RowHeadersVisible = false;
            this.dataGridViewIn.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewIn.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DataGridView_CellMouseClick);
            // 
            // ColumnBitOffsetIn
            // 
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            this.ColumnBitOffsetIn.DefaultCellStyle = dataGridViewCellStyle7;
            resources.ApplyResources(this.ColumnBitOffsetIn, "ColumnBitOffsetIn");
            this.ColumnBitOffsetIn.Name = "ColumnBitOffsetIn";
            this.ColumnBitOffsetIn.ReadOnly = true;
            // 
            // ColumnNameIn
            // 
            this.ColumnNameIn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Control;
            this.ColumnNameIn.DefaultCellStyle = dataGridViewCellStyle8;
            resources.ApplyResources(this.ColumnNameIn, "ColumnNameIn");
            this.ColumnNameIn.Name = "ColumnNameIn";
            this.ColumnNameIn.ReadOnly = true;
            // 
            // ColumnDatatypeIn
            // 
            this.ColumnDatatypeIn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            this.ColumnDatatypeIn.DefaultCellStyle = dataGridViewCellStyle9;
            this.ColumnDatatypeIn.FillWeight = 40F;
            resources.ApplyResources(this.ColumnDatatypeIn, "ColumnDatatypeIn");
            this.ColumnDatatypeIn.Name = "ColumnDatatypeIn";
            this.ColumnDatatypeIn.ReadOnly = true;
            // 
            // ColumnBitLengthIn
            // 
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Control;
            this.ColumnBitLengthIn.DefaultCellStyle = dataGridViewCellStyle10;
            resources.ApplyResources(this.ColumnBitLengthIn, "ColumnBitLengthIn");
            this.ColumnBitLengthIn.Name = "ColumnBitLengthIn";
            this.ColumnBitLengthIn.ReadOnly = true;
            // 
            // ColumnUsageIn
            // 
            this.ColumnUsageIn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.ColumnUsageIn, "ColumnUsageIn");
            this.ColumnUsageIn.Name = "ColumnUsageIn";
            this.ColumnUsageIn.ReadOnly = true;
            // 
            // labelProcessDataOut
            // 
            resources.ApplyResources(this.labelProcessDataOut, "labelProcessDataOut");
            this.labelProcessDataOut.Name = "labelProcessDataOut";
            // 
            // labelProcessDataIn
            // 
            resources.ApplyResources(this.labelProcessDataIn, "labelProcessDataIn");
            this.labelProcessDataIn.Name = "labelProcessDataIn";
            // 
            // labelT14
            // 
            resources.ApplyResources(this.labelT14, "labelT14");
            this.labelT14.Name = "labelT14";
            // 
            // buttonCfgExport
            // 
            resources.ApplyResources(this.buttonCfgExport, "buttonCfgExport");
            this.buttonCfgExport.Name = "buttonCfgExport";
            this.buttonCfgExport.UseVisualStyleBackColor = true;
            this.buttonCfgExport.Click += new System.EventHandler(this.ButtonCfgExport_Click);
            // 
            // buttonCfgImport
            // 
            resources.ApplyResources(this.buttonCfgImport, "buttonCfgImport");
            this.buttonCfgImport.Name = "buttonCfgImport";
            this.buttonCfgImport.UseVisualStyleBackColor = true;
            this.buttonCfgImport.Click += new System.EventHandler(this.ButtonCfgImport_Click);
            // 
            // panelMappingIsInvalid_MappingPage
            // 
            this.panelMappingIsInvalid_MappingPage.Controls.Add(this.buttonInitialize_MappingPage);
            this.panelMappingIsInvalid_MappingPage.Controls.Add(this.labelMappingIsInvalid_MappingPage);
            this.panelMappingIsInvalid_MappingPage.Controls.Add(this.pictureBoxMappingIsInvalid_MappingPage);
            resources.ApplyResources(this.panelMappingIsInvalid_MappingPage, "panelMappingIsInvalid_MappingPage");
            this.panelMappingIsInvalid_MappingPage.Name = "panelMappingIsInvalid_MappingPage";
            // 
            // buttonInitialize_MappingPage
            // 
            resources.ApplyResources(this.buttonInitialize_MappingPage, "buttonInitialize_MappingPage");
            this.buttonInitialize_MappingPage.Name = "buttonInitialize_MappingPage";
            this.buttonInitialize_MappingPage.UseVisualStyleBackColor = true;
            this.buttonInitialize_MappingPage.Click += new System.EventHandler(this.ButtonInitialize_Click);
            // 
            // labelMappingIsInvalid_MappingPage
            // 
            resources.ApplyResources(this.labelMappingIsInvalid_MappingPage, "labelMappingIsInvalid_MappingPage");
            this.labelMappingIsInvalid_MappingPage.Name = "labelMappingIsInvalid_MappingPage";
            // 
            // pictureBoxMappingIsInvalid_MappingPage
            // 
            resources.ApplyResources(this.pictureBoxMappingIsInvalid_MappingPage, "pictureBoxMappingIsInvalid_MappingPage");
            this.pictureBoxMappingIsInvalid_MappingPage.Name = "pictureBoxMappingIsInvalid_MappingPage";
            this.pictureBoxMappingIsInvalid_MappingPage.TabStop = false;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemUseAsSignal,
            this.toolStripMenuItemMapToParameter,
            this.toolStripMenuItemDoNotUse});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // toolStripMenuItemUseAsSignal
            // 
            this.toolStripMenuItemUseAsSignal.Name = "toolStripMenuItemUseAsSignal";
            resources.ApplyResources(this.toolStripMenuItemUseAsSignal, "toolStripMenuItemUseAsSignal");
            this.toolStripMenuItemUseAsSignal.Click += new System.EventHandler(this.ToolStripMenuItemUseAsSignal_Click);
            // 
            // toolStripMenuItemMapToParameter
            // 
            this.toolStripMenuItemMapToParameter.Name = "toolStripMenuItemMapToParameter";
            resources.ApplyResources(this.toolStripMenuItemMapToParameter, "toolStripMenuItemMapToParameter");
            this.toolStripMenuItemMapToParameter.Click += new System.EventHandler(this.ToolStripMenuItemMapToParameter_Click);
            // 
            // toolStripMenuItemDoNotUse
            // 
            this.toolStripMenuItemDoNotUse.Name = "toolStripMenuItemDoNotUse";
            resources.ApplyResources(this.toolStripMenuItemDoNotUse, "toolStripMenuItemDoNotUse");
            this.toolStripMenuItemDoNotUse.Click += new System.EventHandler(this.ToolStripMenuItemDoNotUse_Click);
            // 
            // tabControlIolBasedTerminalFunction
            // 
            this.tabControlIolBasedTerminalFunction.Controls.Add(this.tabPageSignalMappings);
            this.tabControlIolBasedTerminalFunction.Controls.Add(this.tabPageSignalScalingsAndInterconnections);
            this.tabControlIolBasedTerminalFunction.Controls.Add(this.tabPagePortSettings);
            resources.ApplyResources(this.tabControlIolBasedTerminalFunction, "tabControlIolBasedTerminalFunction");
            this.tabControlIolBasedTerminalFunction.Name = "tabControlIolBasedTerminalFunction";
            this.tabControlIolBasedTerminalFunction.SelectedIndex = 0;
            this.tabControlIolBasedTerminalFunction.SelectedIndexChanged += new System.EventHandler(this.TabControlIolBasedTerminalFunction_SelectedIndexChanged);
            // 
            // tabPageSignalMappings
            // 
            this.tabPageSignalMappings.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSignalMappings.Controls.Add(this.panelMappingAndUsage);
            this.tabPageSignalMappings.Controls.Add(this.panelMappingIsInvalid_MappingPage);
            resources.ApplyResources(this.tabPageSignalMappings, "tabPageSignalMappings");
            this.tabPageSignalMappings.Name = "tabPageSignalMappings";
            // 
            // tabPageSignalScalingsAndInterconnections
            // 
            resources.ApplyResources(this.tabPageSignalScalingsAndInterconnections, "tabPageSignalScalingsAndInterconnections");
            this.tabPageSignalScalingsAndInterconnections.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSignalScalingsAndInterconnections.Controls.Add(this.panelMappingIsInvalid_ScalingPage);
            this.tabPageSignalScalingsAndInterconnections.Controls.Add(this.panelMappingNotFeasible);
            this.tabPageSignalScalingsAndInterconnections.Name = "tabPageSignalScalingsAndInterconnections";
            // 
            // panelMappingIsInvalid_ScalingPage
            // 
            this.panelMappingIsInvalid_ScalingPage.Controls.Add(this.buttonInitialize_ScalingPage);
            this.panelMappingIsInvalid_ScalingPage.Controls.Add(this.labelMappingIsInvalid_ScalingPage);
            this.panelMappingIsInvalid_ScalingPage.Controls.Add(this.pictureBoxMappingIsInvalid_ScalingPage);
            resources.ApplyResources(this.panelMappingIsInvalid_ScalingPage, "panelMappingIsInvalid_ScalingPage");
            this.panelMappingIsInvalid_ScalingPage.Name = "panelMappingIsInvalid_ScalingPage";
            // 
            // buttonInitialize_ScalingPage
            // 
            resources.ApplyResources(this.buttonInitialize_ScalingPage, "buttonInitialize_ScalingPage");
            this.buttonInitialize_ScalingPage.Name = "buttonInitialize_ScalingPage";
            this.buttonInitialize_ScalingPage.UseVisualStyleBackColor = true;
            this.buttonInitialize_ScalingPage.Click += new System.EventHandler(this.ButtonInitialize_Click);
            // 
            // labelMappingIsInvalid_ScalingPage
            // 
            resources.ApplyResources(this.labelMappingIsInvalid_ScalingPage, "labelMappingIsInvalid_ScalingPage");
            this.labelMappingIsInvalid_ScalingPage.Name = "labelMappingIsInvalid_ScalingPage";
            // 
            // pictureBoxMappingIsInvalid_ScalingPage
            // 
            resources.ApplyResources(this.pictureBoxMappingIsInvalid_ScalingPage, "pictureBoxMappingIsInvalid_ScalingPage");
            this.pictureBoxMappingIsInvalid_ScalingPage.Name = "pictureBoxMappingIsInvalid_ScalingPage";
            this.pictureBoxMappingIsInvalid_ScalingPage.TabStop = false;
            // 
            // panelMappingNotFeasible
            // 
            this.panelMappingNotFeasible.Controls.Add(this.labelMappingNotFeasible);
            this.panelMappingNotFeasible.Controls.Add(this.pictureBoxMappingNotFeasible);
            resources.ApplyResources(this.panelMappingNotFeasible, "panelMappingNotFeasible");
            this.panelMappingNotFeasible.Name = "panelMappingNotFeasible";
            // 
            // labelMappingNotFeasible
            // 
            resources.ApplyResources(this.labelMappingNotFeasible, "labelMappingNotFeasible");
            this.labelMappingNotFeasible.Name = "labelMappingNotFeasible";
            // 
            // pictureBoxMappingNotFeasible
            // 
            resources.ApplyResources(this.pictureBoxMappingNotFeasible, "pictureBoxMappingNotFeasible");
            this.pictureBoxMappingNotFeasible.Name = "pictureBoxMappingNotFeasible";
            this.pictureBoxMappingNotFeasible.TabStop = false;
            // 
            // tabPagePortSettings
            // 
            this.tabPagePortSettings.BackColor = System.Drawing.SystemColors.Control;
            this.tabPagePortSettings.Controls.Add(this.avControlWarningResponse);
            this.tabPagePortSettings.Controls.Add(this.avControlErrorResponse);
            this.tabPagePortSettings.Controls.Add(this.avControlRevisionIdCheck);
            this.tabPagePortSettings.Controls.Add(this.avControlBackupMethod);
            this.tabPagePortSettings.Controls.Add(this.avControlValidationMethod);
            this.tabPagePortSettings.Controls.Add(this.lvControlPortCycleTime);
            resources.ApplyResources(this.tabPagePortSettings, "tabPagePortSettings");
            this.tabPagePortSettings.Name = "tabPagePortSettings";
            // 
            // avControlWarningResponse
            // 
            resources.ApplyResources(this.avControlWarningResponse, "avControlWarningResponse");
            this.avControlWarningResponse.Name = "avControlWarningResponse";
            // 
            // avControlErrorResponse
            // 
            resources.ApplyResources(this.avControlErrorResponse, "avControlErrorResponse");
            this.avControlErrorResponse.Name = "avControlErrorResponse";
            // 
            // avControlRevisionIdCheck
            // 
            resources.ApplyResources(this.avControlRevisionIdCheck, "avControlRevisionIdCheck");
            this.avControlRevisionIdCheck.Name = "avControlRevisionIdCheck";
            // 
            // avControlBackupMethod
            // 
            resources.ApplyResources(this.avControlBackupMethod, "avControlBackupMethod");
            this.avControlBackupMethod.Name = "avControlBackupMethod";
            // 
            // avControlValidationMethod
            // 
            resources.ApplyResources(this.avControlValidationMethod, "avControlValidationMethod");
            this.avControlValidationMethod.Name = "avControlValidationMethod";
            // 
            // lvControlPortCycleTime
            // 
            this.lvControlPortCycleTime.BackColor = System.Drawing.SystemColors.Control;
            this.lvControlPortCycleTime.HandleIntAsFloat = false;
            resources.ApplyResources(this.lvControlPortCycleTime, "lvControlPortCycleTime");
            this.lvControlPortCycleTime.Name = "lvControlPortCycleTime";
            // 
            // panelNonIoLinkSignalFlows
            // 
            resources.ApplyResources(this.panelNonIoLinkSignalFlows, "panelNonIoLinkSignalFlows");
            this.panelNonIoLinkSignalFlows.Name = "panelNonIoLinkSignalFlows";
            // 
            // panelUnsupportedTerminalFunction
            // 
            this.panelUnsupportedTerminalFunction.Controls.Add(this.pictureBoxUnsupportedTerminalFunction);
            this.panelUnsupportedTerminalFunction.Controls.Add(this.labelUnsupportedTerminalFunction);
            resources.ApplyResources(this.panelUnsupportedTerminalFunction, "panelUnsupportedTerminalFunction");
            this.panelUnsupportedTerminalFunction.Name = "panelUnsupportedTerminalFunction";
            // 
            // labelUnsupportedTerminalFunction
            // 
            resources.ApplyResources(this.labelUnsupportedTerminalFunction, "labelUnsupportedTerminalFunction");
            this.labelUnsupportedTerminalFunction.Name = "labelUnsupportedTerminalFunction";
            // 
            // pictureBoxUnsupportedTerminalFunction
            // 
            resources.ApplyResources(this.pictureBoxUnsupportedTerminalFunction, "pictureBoxUnsupportedTerminalFunction");
            this.pictureBoxUnsupportedTerminalFunction.Name = "pictureBoxUnsupportedTerminalFunction";
            this.pictureBoxUnsupportedTerminalFunction.TabStop = false;
            // 
            // SingleTerminalModeSelectionStepControl2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tabControlIolBasedTerminalFunction);
            this.Controls.Add(this.panelNonIoLinkSignalFlows);
            this.Controls.Add(this.panelIoddData);
            this.Controls.Add(this.buttonCfgImport);
            this.Controls.Add(this.buttonCfgExport);
            this.Controls.Add(this.panelIoddNotFound);
            this.Controls.Add(this.panelRequestedIoLink);
            this.Controls.Add(this.panelConfiguredIoLink);
            this.Controls.Add(this.panelSelectIodd);
            this.Controls.Add(this.labelT10);
            this.Controls.Add(this.pictureBoxX3x);
            this.Controls.Add(this.comboBoxMode);
            this.Controls.Add(this.labelT11);
            this.Controls.Add(this.panelUnsupportedTerminalFunction);
            this.Name = "SingleTerminalModeSelectionStepControl2";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxX3x)).EndInit();
            this.panelSelectIodd.ResumeLayout(false);
            this.panelIoddData.ResumeLayout(false);
            this.panelIoddData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDeviceIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVendorLogo)).EndInit();
            this.panelRequestedIoLink.ResumeLayout(false);
            this.panelRequestedIoLink.PerformLayout();
            this.panelIoddNotFound.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.panelMappingAndUsage.ResumeLayout(false);
            this.panelMappingAndUsage.PerformLayout();
            this.panelInfoMoreSignalsThanMappable.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxInfoMoreSignalsThanMappable)).EndInit();
            this.panelConfigurationError.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxConfigurationError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewIn)).EndInit();
            this.panelMappingIsInvalid_MappingPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMappingIsInvalid_MappingPage)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            this.tabControlIolBasedTerminalFunction.ResumeLayout(false);
            this.tabPageSignalMappings.ResumeLayout(false);
            this.tabPageSignalScalingsAndInterconnections.ResumeLayout(false);
            this.panelMappingIsInvalid_ScalingPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMappingIsInvalid_ScalingPage)).EndInit();
            this.panelMappingNotFeasible.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMappingNotFeasible)).EndInit();
            this.tabPagePortSettings.ResumeLayout(false);
            this.panelUnsupportedTerminalFunction.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUnsupportedTerminalFunction)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxX3x;
        /// <summary>
        /// Drop-down-list combo of terminal functions by display name, possibly led by the
        /// please-select prompt. UpdateComboBoxItems fills it once and
        /// ComboBoxMode_SelectedIndexChanged handles the user's choice.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxMode;
        private System.Windows.Forms.Label labelT11;
        private System.Windows.Forms.Label labelT10;
        private System.Windows.Forms.Button buttonSelectIodd;
        private System.Windows.Forms.Label labelIoddInfo;
        private System.Windows.Forms.Panel panelSelectIodd;
        private System.Windows.Forms.Panel panelIoddData;
        /// <summary>
        /// Holds the device icon loaded from the IODD; its image is disposed in Dispose.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxDeviceIcon;
        private System.Windows.Forms.PictureBox pictureBoxVendorLogo;
        /// <summary>
        /// Hosts the two ParameterControls created in Initialize.
        /// </summary>
        private System.Windows.Forms.Panel panelConfiguredIoLink;
        private System.Windows.Forms.Panel panelRequestedIoLink;
        private System.Windows.Forms.Label labelReqDeviceIdInfo;
        private System.Windows.Forms.Label labelReqVendorIdInfo;
        private System.Windows.Forms.Panel panelIoddNotFound;
        private System.Windows.Forms.Label labelIoddNotFound;
        private System.Windows.Forms.PictureBox pictureBoxWarning;
        private System.Windows.Forms.TextBox textBoxReqVendorId;
        private System.Windows.Forms.TextBox textBoxReqDeviceId;
        private System.Windows.Forms.TextBox textBoxDeviceName;
        private System.Windows.Forms.TextBox textBoxVendorText;
        private System.Windows.Forms.Panel panelMappingAndUsage;
        private System.Windows.Forms.Label labelT14;
        private System.Windows.Forms.Label labelProcessDataOut;
        private System.Windows.Forms.Label labelProcessDataIn;
        /// <summary>
        /// Input process-data grid with offset, name, type, length and usage columns. Each row's
        /// Tag holds the signal description when the IODD provided one.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridViewIn;
        /// <summary>
        /// Output process-data grid, with the same column layout and Tag use as the input grid.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridViewOut;
        private System.Windows.Forms.Panel panelConfigurationError;
        private System.Windows.Forms.Label labelConfigurationError;
        private System.Windows.Forms.PictureBox pictureBoxConfigurationError;
        private System.Windows.Forms.Panel panelMappingIsInvalid_MappingPage;
        private System.Windows.Forms.Label labelMappingIsInvalid_MappingPage;
        private System.Windows.Forms.PictureBox pictureBoxMappingIsInvalid_MappingPage;
        private System.Windows.Forms.Button buttonInitialize_MappingPage;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnBitOffsetIn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNameIn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDatatypeIn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnBitLengthIn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnUsageIn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnBitOffsetOut;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnNameOut;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDatatypeOut;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnBitLengthOut;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnUsageOut;
        /// <summary>
        /// Usage menu for grid rows, shown at the cursor by DataGridView_CellMouseClick with items
        /// set per signal type.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemUseAsSignal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemMapToParameter;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDoNotUse;
        private System.Windows.Forms.Button buttonCfgExport;
        private System.Windows.Forms.Button buttonCfgImport;
        private System.Windows.Forms.ToolTip toolTipCfgImport;
        private System.Windows.Forms.ToolTip toolTipCfgExport;
        /// <summary>
        /// Hosts the mapping, scaling and port-settings tabs, and is visible only for IO-Link
        /// functions that have an application configuration.
        /// </summary>
        private System.Windows.Forms.TabControl tabControlIolBasedTerminalFunction;
        private System.Windows.Forms.TabPage tabPagePortSettings;
        private System.Windows.Forms.TabPage tabPageSignalMappings;
        /// <summary>
        /// The scaling ContainerControl is added to and removed from this page at run time, next to
        /// the two fixed warning panels.
        /// </summary>
        private System.Windows.Forms.TabPage tabPageSignalScalingsAndInterconnections;
        private LinearValueControl lvControlPortCycleTime;
        private AllowedValueControl avControlValidationMethod;
        private AllowedValueControl avControlBackupMethod;
        private AllowedValueControl avControlWarningResponse;
        private AllowedValueControl avControlErrorResponse;
        private AllowedValueControl avControlRevisionIdCheck;
        private System.Windows.Forms.Panel panelMappingIsInvalid_ScalingPage;
        private System.Windows.Forms.Button buttonInitialize_ScalingPage;
        private System.Windows.Forms.Label labelMappingIsInvalid_ScalingPage;
        private System.Windows.Forms.PictureBox pictureBoxMappingIsInvalid_ScalingPage;
        private System.Windows.Forms.Panel panelMappingNotFeasible;
        private System.Windows.Forms.Label labelMappingNotFeasible;
        private System.Windows.Forms.PictureBox pictureBoxMappingNotFeasible;
        private System.Windows.Forms.Panel panelInfoMoreSignalsThanMappable;
        private System.Windows.Forms.Label labelInfoMoreSignalsThanMappable;
        private System.Windows.Forms.PictureBox pictureBoxInfoMoreSignalsThanMappable;
        /// <summary>
        /// Holds at most one non-IO-Link signal-flow editor, and is cleared whenever the selected
        /// function is not a supported non-IO-Link one.
        /// </summary>
        private System.Windows.Forms.Panel panelNonIoLinkSignalFlows;
        /// <summary>
        /// PDO choice shown only when more than one PDO is selectable. Otherwise labelActivePdo
        /// takes its place at the same position.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxPdoSelection;
        private System.Windows.Forms.Label labelActivePdoInfo;
        private System.Windows.Forms.Label labelActivePdo;
        private System.Windows.Forms.Panel panelUnsupportedTerminalFunction;
        private System.Windows.Forms.Label labelUnsupportedTerminalFunction;
        private System.Windows.Forms.PictureBox pictureBoxUnsupportedTerminalFunction;

        #endregion
    }
}
