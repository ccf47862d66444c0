/*
 * Builds and drives a three-column grid (title, value, unit) for one I/O module, binding value and
 * unit cells to device parameters and keeping them current through the parameter manager.
 * InitTabControl resolves the module's device, its description and a data-access strategy, then
 * CreateGrid clears the rows and runs one layout builder chosen by module kind; each builder adds
 * rows through shared row helpers. Every parameter-backed row registers a value provider that owns
 * the cell's display and editing, and records the parameter-to-cell link in cellsByParameter; one
 * parameter can feed several cells when rows show different bit fields of it. After building,
 * UpdateParameterSubscription subscribes every parameter bound to a grid cell, and Notify pushes
 * each result or error into the matching providers. SetOnline, SetOffline and Dispose change the
 * subscription set, while the grid event handlers start and end edits through the provider of the
 * clicked or focused cell.
 */
namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Engineering.Action.Contracts.Services;
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.HelpManager.Contracts.Model;
    using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.SliceIO.Contracts.Strategies;
    using Lanrovel.Gui.Common;
    using Lanrovel.GUI.HelpManager;
    using Lanrovel.Implementations.SliceIO.Controls.Common;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// A user control to edit the a grid of <see cref="IDeviceModule"/>.
    /// </summary>
    [HelpDialogReferenceName("HI_00000027")]
    [HelpContextType(HelpTargetContext.DialogPage)]
    public partial class ModuleGridControl : BasicDialogHelpControl, IAddInControl, IParameterSubscriber {
        /// <summary>
        /// Background of the three cells of the top headline row, applied in CreateGridHeadline.
        /// </summary>
        private static readonly Color HeadLineBackColor = SystemColors.ControlDark;
        /// <summary>
        /// State colours for cells. In this class the offline read-only colour paints titles,
        /// headlines, separators and unit cells, the offline writeable colour paints the
        /// running-number cell of the S310 layout, and the online read-only colour paints the
        /// custom combo box row. The fields are internal, so other types in the assembly can read
        /// them too.
        /// </summary>
        internal static readonly Color OfflineReadonlyBackColor = SystemColors.Control;
        internal static readonly Color OfflineWriteableBackColor = SystemColors.Window;
        internal static readonly Color OnlineReadonlyBackColor = Colors.DeviceReadOnlyValue;
        internal static readonly Color OnlineWriteableBackColor = Colors.DeviceValue;
        internal static readonly Color OnlineErrorReadonlyBackColor = Colors.ReadError;
        internal static readonly Color OnlineErrorWriteableBackColor = Colors.WriteError;
        /// <summary>
        /// Resolved from the device description in InitTabControl. CreateGrid and every layout
        /// builder ask it for the module kind and channel count, so it must be set before
        /// CreateGrid runs.
        /// </summary>
        private IModuleDataAccess moduleDataAccessStrategy;
        /// <summary>
        /// Provider that most recently began or ended an edit in a click, key or leave handler.
        /// grid_MouseDown gives focus back to it when a press lands outside every row.
        /// </summary>
        private IGridValueProvider currentProvider;
        /// <summary>
        /// Module shown by this control. It is set from the InitTabControl context, read by every
        /// builder to reach its slot, device and description, and cleared in Dispose.
        /// </summary>
        private IDeviceModule module;

        /// <summary>
        /// Signature of the predicate that CreateAnalogInputGrid uses to test the module's encoded
        /// type against its fixed list of strings.
        /// </summary>
        private delegate bool CheckEncodedType(string encodedType);

        #region Type Members

        #region Dependencies

        /// <summary>
        /// Gets or sets <see cref="IDescriptionManager"/> dependency.
        /// </summary>
        /// <seealso cref="IDescriptionManager"/>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IDeviceStrategyManager"/> dependency.
        /// </summary>
        /// <seealso cref="IDeviceStrategyManager"/>
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IDeviceModuleManager"/> dependency.
        /// </summary>
        /// <seealso cref="IDeviceModuleManager"/>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IParameterManager"/> dependency.
        /// </summary>
        /// <seealso cref="IParameterManager"/>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IConnectionManager"/> dependency.
        /// </summary>
        /// <seealso cref="IConnectionManager"/>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IActionManager"/> dependency.
        /// </summary>
        /// <seealso cref="IActionManager"/>
        [Dependency]
        public IActionManager ActionManager { get; set; }
        #endregion


        /// <summary>
        /// Maps each bound parameter to every cell that displays it. A list is needed because
        /// several rows can show different bits of one parameter, and the subtract row is listed
        /// under two parameters. Notify, UpdateParameterCells, UpdateParameterSubscription and
        /// GetParametersInView all look cells up here. The 511 only sets the initial capacity; the
        /// dictionary grows as needed.
        /// </summary>
        readonly Dictionary<IParameter, List<DataGridViewCell>> cellsByParameter =
            new Dictionary<IParameter, List<DataGridViewCell>>(511);
        /// <summary>
        /// Parameters currently subscribed at the parameter manager. UpdateParameterSubscription
        /// compares it with the grid, SetOffline empties it, and Dispose unsubscribes whatever is
        /// still in it.
        /// </summary>
        readonly List<IParameter> subscribedParameters = new List<IParameter>();
        /// <summary>
        /// Registered providers in registration order. GetValueProvider searches this list linearly
        /// by cell, while UpdateCells and SetOffline walk the whole list.
        /// </summary>
        readonly List<IGridValueProvider> gridValueProviders = new List<IGridValueProvider>();

        /// <summary>
        /// Column objects are kept so that layout builders can show or hide unitColumn. Rows
        /// address their cells through the index fields below, not through these objects.
        /// </summary>
        DataGridViewTextBoxColumn titleColumn;
        DataGridViewTextBoxColumn valueColumn;
        DataGridViewTextBoxColumn unitColumn;
        /// <summary>
        /// Positions returned by Columns.Add in CreateColumns. When the column collection starts
        /// empty they come out as 0, 1 and 2.
        /// </summary>
        int titleIndex;
        int valueIndex;
        int unitIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleGridControl"/> class.
        /// </summary>
        public ModuleGridControl() {
            // inject the dependencies if the SystemManager is already initialized
            if (Lanrovel.Engineering.SystemManager.IsInitialized) {
                // Fills the [Dependency] properties. When the system manager is not initialized
                // they stay null; UpdateParameterSubscription and Dispose check ParameterManager
                // for that case.
                Lanrovel.Engineering.SystemManager.InjectServices(this);
            }

            // Creates the grid and wires its event handlers, so it has to run before
            // InitTabControl adds any rows.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the description of the control to be used by
        /// an enclosing dialog or a parent control.
        /// </summary>
        /// <value>The description as a text.</value>
        public string AddInText {
            // Caption for the enclosing dialog, read from the resource strings.
            get { return Resources.ModuleConfiguration; }
        }

        /// <summary>
        /// Gets the reference to the AddIn control.
        /// </summary>
        /// <value>The reference to the AddIn control.</value>
        public Control AddInControl {
            get {
                // The control itself is the add-in view handed to the host.
                return this;
            }
        }

        /// <summary>
        /// Gets the description of the control to be used by a parent controller.
        /// </summary>
        /// <value>The AddIn description.</value>
        public IAddInControlDescription AddInControlDescription { get; set; }

        /// <summary>
        /// Gets the value for indicating whether has to be checked upon installation
        /// for the availability of specialized licences.
        /// </summary>
        /// <value>Always <c>false</c>.</value>
        public bool LicenceRequired {
            get {
                // This page needs no licence check when installed.
                return false;
            }
        }

        /// <summary>
        /// will be called after an AddIn control is shown.
        /// </summary>
        public void OnShowAddInControl() {
            // Redraws every bound cell from its provider each time the page is shown, in
            // registration order.
            UpdateCells();
        }

        /// <summary>
        /// will be called before an AddIn control is hided.
        /// </summary>
        public void OnHideAddInControl() {
        }

        /// <summary>
        /// Initializes this control with the device module passed by <paramref name="context"/>.
        /// </summary>
        /// <param name="context">The context potentially referring to an appropriate <see cref="IDeviceModule"/>.</param>
        public void InitTabControl(object context) {
            // Any context that is not an IDeviceModule leaves the control empty: no help provider,
            // no strategy and no rows are set up.
            module = context as IDeviceModule;
            if (module == null) {
                return;
            }

            // Module-specific help is attached before the grid is built.
            IHelpProviderFactory helpProviderFactory =
                Engineering.SystemManager.GetService<IHelpProviderFactory>();
            base.HelpProvider = helpProviderFactory.GetDeviceModuleHelpProvider(module);

            // The device's description decides which data-access strategy applies, so the device
            // must be resolved from the module first.
            IDevice device = DeviceModuleManager.GetDevice(module);
            IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);

            moduleDataAccessStrategy = GetModuleDataAccessStrategy(deviceDescription);

            // Runs only after module and strategy are both set, because every layout builder reads
            // both of them.
            CreateGrid();
        }

        /// <summary>
        /// Asks the strategy manager for the IModuleDataAccess registered for this device
        /// description.
        /// </summary>
        private IModuleDataAccess GetModuleDataAccessStrategy(IDeviceDescription deviceDescription) {
            return DeviceStrategyManager.GetStrategy<IModuleDataAccess>(deviceDescription);
        }


        /// <summary>
        /// Adds the title, value and unit columns with fixed widths of 220, 250 and 150. At column
        /// level only the value column, a ParameterValueColumn, is editable; the builders then lock
        /// or unlock single value cells per row.
        /// </summary>
        private void CreateColumns(DataGridView dataGridView) {
            titleColumn = new DataGridViewTextBoxColumn {
                Name = Resources.Title,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 220
            };
            // Stored so that row code can address the title cell by position.
            titleIndex = dataGridView.Columns.Add(titleColumn);

            // Sorting is disabled on this column so that rows keep the order in which the builders
            // create them.
            valueColumn = new ParameterValueColumn {
                Name = Resources.Value,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = false,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = 250
            };
            valueIndex = dataGridView.Columns.Add(valueColumn);

            unitColumn = new DataGridViewTextBoxColumn {
                Name = Resources.Unit,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 150
            };
            unitIndex = dataGridView.Columns.Add(unitColumn);
        }

        /// <summary>
        /// Rebuilds the grid for the current module. It removes the rows, adds the columns, runs
        /// exactly one layout builder, fills the new cells from their providers and finally
        /// subscribes to the parameters that are now bound in the grid.
        /// </summary>
        private void CreateGrid() {
            // BeginInit and EndInit bracket the bulk row creation. EndInit sits in the finally
            // block, so the grid leaves initialization mode even when a builder throws.
            ISupportInitialize iSupportInitialize = grid;
            iSupportInitialize.BeginInit();

            try {
                // Only the rows are removed here; the columns are added again by CreateColumns on
                // each call.
                grid.Rows.Clear();
                CreateColumns(grid);

                // Kinds are tested in order: digital, analog, counter, then the named module
                // types. The first match wins. A digital or analog module that the strategy
                // reports as neither input nor output gets no rows beyond the columns.
                if (moduleDataAccessStrategy.IsDigital(module)) {
                    if (moduleDataAccessStrategy.IsInput(module)) {
                        CreateDigitalInputGrid();
                    } else if (moduleDataAccessStrategy.IsOutput(module)) {
                        CreateDigitalOutputGrid();
                    }
                } else if (moduleDataAccessStrategy.IsAnalog(module)) {
                    if (moduleDataAccessStrategy.IsInput(module)) {
                        CreateAnalogInputGrid();
                    } else if (moduleDataAccessStrategy.IsOutput(module)) {
                        CreateAnalogOutputGrid();
                    }
                } else if (moduleDataAccessStrategy.IsCounter(module)) {
                    CreateCounterGrid();
                } else if (moduleDataAccessStrategy.IsSpecifiedModule(module, SliceIOModuleType.S620)) {
                    CreateEpmS620ModuleGrid();
                } else if (moduleDataAccessStrategy.IsSpecifiedModule(module, SliceIOModuleType.S310)) {
                    CreateEpmS310ModuleGrid();
                } else if (moduleDataAccessStrategy.IsSpecifiedModule(module, SliceIOModuleType.S207)) {
                    CreateEpmS207ModuleGrid();
                } else if (moduleDataAccessStrategy.IsSpecifiedModule(module, SliceIOModuleType.S208)) {
                    CreateEpmS208ModuleGrid();
                } else if (moduleDataAccessStrategy.IsSpecifiedModule(module, SliceIOModuleType.S604)) {
                    CreateEpmS604ModuleGrid();
                } else if (moduleDataAccessStrategy.IsSpecifiedModule(module, SliceIOModuleType.S640)) {
                    CreateEpmS640ModuleGrid();
                } else if (moduleDataAccessStrategy.IsSpecifiedModule(module, SliceIOModuleType.S650)) {
                    CreateEpmS650ModuleGrid();
                }

                // update the created cells with the values
                UpdateCells();
            } finally {
                iSupportInitialize.EndInit();
            }

            // Runs after EndInit so that the scan sees the finished rows. Parameters that are
            // already subscribed stay subscribed, and only new ones are added.
            UpdateParameterSubscription();
        }

        /// <summary>
        /// Top row of every layout. It puts the headline in the title cell and the unit resource
        /// text in the unit cell, which serves as the unit column label because the designer hides
        /// the column headers. All three cells are read-only.
        /// </summary>
        private void CreateGridHeadline(String headline) {
            DataGridViewRow dataGridViewRow = AddNewRow(grid);
            dataGridViewRow.Cells[titleIndex].Value = headline;
            dataGridViewRow.Cells[titleIndex].Style.BackColor = HeadLineBackColor;
            dataGridViewRow.Cells[valueIndex].Style.BackColor = HeadLineBackColor;
            dataGridViewRow.Cells[unitIndex].Value = Resources.Unit;
            dataGridViewRow.Cells[unitIndex].Style.BackColor = HeadLineBackColor;
            dataGridViewRow.Cells[titleIndex].ReadOnly = true;
            dataGridViewRow.Cells[valueIndex].ReadOnly = true;
            dataGridViewRow.Cells[unitIndex].ReadOnly = true;
        }

        /// <summary>
        /// Section header for a channel or configuration block. Its value and unit cells are blank,
        /// and all three cells are read-only and painted with the offline read-only colour.
        /// </summary>
        private void CreateChannelHeadline(String headline) {
            DataGridViewRow dataGridViewRow = AddNewRow(grid);
            dataGridViewRow.Cells[titleIndex].Value = headline;
            dataGridViewRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
            dataGridViewRow.Cells[valueIndex].Value = "";
            dataGridViewRow.Cells[valueIndex].Style.BackColor = OfflineReadonlyBackColor;
            dataGridViewRow.Cells[unitIndex].Value = "";
            dataGridViewRow.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;
            dataGridViewRow.Cells[titleIndex].ReadOnly = true;
            dataGridViewRow.Cells[valueIndex].ReadOnly = true;
            dataGridViewRow.Cells[unitIndex].ReadOnly = true;
        }

        /// <summary>
        /// Blank read-only separator row between sections.
        /// </summary>
        private void CreateFreeLine() {
            DataGridViewRow dataGridViewRow = AddNewRow(grid);
            dataGridViewRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
            dataGridViewRow.Cells[valueIndex].Style.BackColor = OfflineReadonlyBackColor;
            dataGridViewRow.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;
            dataGridViewRow.Cells[titleIndex].ReadOnly = true;
            dataGridViewRow.Cells[valueIndex].ReadOnly = true;
            dataGridViewRow.Cells[unitIndex].ReadOnly = true;
        }

        /// <summary>
        /// Adds a row holding three empty strings, one per column, and returns the row object at
        /// the index reported by Rows.Add.
        /// </summary>
        private static DataGridViewRow AddNewRow(DataGridView gridView) {
            int index = gridView.Rows.Add("", "", "");
            return gridView.Rows[index];
        }

        /// <summary>
        /// Digital input layout. Each channel gets a separator, a headline and, when its parameter
        /// exists, a read-only channel state row that shows bit 0 of the channel's input parameter.
        /// </summary>
        private void CreateDigitalInputGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            CreateGridHeadline(Resources.DigitalInput);

            int numberOfChannels = moduleDataAccessStrategy.GetNumberOfChannels(module);
            // Channels are numbered from 1, and the channel number is used directly as the
            // subindex.
            for (int i = 1; i <= numberOfChannels; i++) {
                // free line
                CreateFreeLine();

                // create headline
                CreateChannelHeadline(String.Format("{0} {1}", Resources.DigitalInput, i));
                // The device is resolved again for every channel. Example: with slot offset 3 and
                // channel 2 the lookup is index 0x6000 + 3 - 1 = 0x6002, subindex 2.
                IDevice device = DeviceModuleManager.GetDevice(module);
                IParameter currentForDelayInput = ParameterManager.GetParameter(device, new IndexId(0x6000 + baseIndex - 1, i));

                // A channel whose parameter is missing keeps only its separator and headline rows.
                if (currentForDelayInput != null) {
                    DataGridViewRow dataGridViewRowCurrentForDelayInput = AddNewRow(grid);

                    dataGridViewRowCurrentForDelayInput.Cells[titleIndex].Value = Resources.ChannelState;
                    dataGridViewRowCurrentForDelayInput.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    // The provider shows bit 0 of the value with the texts "False" and "True",
                    // which are what bool.ToString returns.
                    RegisterGridValueProvider(new BitGridValueProvider(dataGridViewRowCurrentForDelayInput.Cells[valueIndex], currentForDelayInput.DefaultValue, 0, false.ToString(), true.ToString()));
                    // Input state cells are never editable here, whatever the parameter's write
                    // attribute says.
                    dataGridViewRowCurrentForDelayInput.Cells[valueIndex].ReadOnly = true;
                    // Binding the value cell lets Notify route this parameter's results to the
                    // provider created above.
                    RegisterParameter(currentForDelayInput, dataGridViewRowCurrentForDelayInput.Cells[valueIndex]);
                }
            }
        }

        /// <summary>
        /// Digital output layout. It has the same shape as the input layout, but it reads index
        /// 0x7000 + offset - 1 and lets the cell be edited when the parameter grants write access.
        /// </summary>
        private void CreateDigitalOutputGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            CreateGridHeadline(Resources.DigitalOutput);

            int numberOfChannels = moduleDataAccessStrategy.GetNumberOfChannels(module);
            for (int i = 1; i <= numberOfChannels; i++) {
                // free line
                CreateFreeLine();

                // create headline
                CreateChannelHeadline(String.Format("{0} {1}", Resources.DigitalOutput, i));
                IDevice device = DeviceModuleManager.GetDevice(module);
                // Example: slot offset 1 and channel 4 give index 0x7000, subindex 4.
                IParameter currentForDelayInput = ParameterManager.GetParameter(device, new IndexId(0x7000 + baseIndex - 1, i));

                if (currentForDelayInput != null) {
                    DataGridViewRow dataGridViewRowCurrentForDelayInput = AddNewRow(grid);

                    dataGridViewRowCurrentForDelayInput.Cells[titleIndex].Value = Resources.ChannelState;
                    dataGridViewRowCurrentForDelayInput.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    RegisterGridValueProvider(new BitGridValueProvider(dataGridViewRowCurrentForDelayInput.Cells[valueIndex], currentForDelayInput.DefaultValue, 0, false.ToString(), true.ToString()));
                    // Editability follows the parameter's write attribute. CellBeginEdit still
                    // cancels any edit below the extended execution level.
                    dataGridViewRowCurrentForDelayInput.Cells[valueIndex].ReadOnly = !currentForDelayInput.Attributes.HasWriteAccess();
                    RegisterParameter(currentForDelayInput, dataGridViewRowCurrentForDelayInput.Cells[valueIndex]);
                }
            }
        }

        /// <summary>
        /// Analog input layout. It may add module configuration rows, then gives each channel a
        /// value row with its unit and a signal function row. The subindex of each channel's
        /// 0x3100-based parameter moves forward from baseSubIndex in steps of incSubIndex.
        /// </summary>
        private void CreateAnalogInputGrid() {
            unitColumn.Visible = true;
            // in diagnosis view this column is turned on

            String headlineCaption = Resources.AnalogInput;
            // The description supplies the encoded type that selects the subindex scheme below.
            IDeviceModuleDescription description = DescriptionManager.GetDescription(module);
            int numberOfChannels = moduleDataAccessStrategy.GetNumberOfChannels(module);
            ISlot slot = DeviceModuleManager.GetSlot(module);
            String encodedType = description.Identity.EncodedType;
            int baseIndex = slot.Offset;

            // Default scheme: start 1 and step 1, so channel n reads 0x3100-based subindex n.
            int baseSubIndex = 0x01;
            int incSubIndex = 0;
            CreateGridHeadline(headlineCaption);

            // True for exactly the eight listed strings; string.Equals(string) compares them
            // ordinally.
            CheckEncodedType checkEncodedType = (string value) => value.Equals("67507524") ||
                                                                  value.Equals("67310915") ||
                                                                  value.Equals("67835203") ||
                                                                  value.Equals("67900739") ||
                                                                  value.Equals("335942980") ||
                                                                  value.Equals("335746371") ||
                                                                  value.Equals("336336195") ||
                                                                  value.Equals("336270659");
            //Classic module grid
            if (checkEncodedType(encodedType)) {
                // Listed types use start 5 and step 4, so a listed type without a case below reads
                // subindices 5, 9, 13 and 17 for channels 1 to 4.
                baseSubIndex = 5;
                incSubIndex = 4;

                //Compatibility with new modules
                switch (description.Identity.EncodedType) {
                    // Four of the listed types move the start from 5 to 7. Some of them first add
                    // module configuration rows at subindex 5 or 6. Example: with start 7 and step
                    // 4, channel 3 reads subindex 7 + 2 × 4 = 15.
                    case "67507524":
                        //S713EtherCAT - S713SEtherCAT
                        CreateFreeLine();
                        CreateChannelHeadline(Resources.ModuleConfiguration);
                        // This configuration row uses subindex 5, the value before the shift by 2
                        // that follows.
                        CreateModuleConfigurationRow(Resources.ModuleUnitTemp, 0x3100 + baseIndex - 1, baseSubIndex);
                        baseSubIndex += 2;
                        break;
                    case "67310915":
                        //S705EtherCAT
                        CreateFreeLine();
                        CreateChannelHeadline(Resources.ModuleConfiguration);
                        CreateModuleConfigurationRow(Resources.ModuleUnitTemp, 0x3100 + baseIndex - 1, baseSubIndex);
                        // The second configuration row takes subindex 6, between the row at 5 and
                        // the first channel at 7.
                        CreateModuleConfigurationRow(Resources.ModuleFilter, 0x3100 + baseIndex - 1, baseSubIndex + 1);
                        baseSubIndex += 2;
                        break;
                    // This type gets no configuration rows; only the channel start moves to 7.
                    case "335942980":
                        //S715EtherCAT
                        baseSubIndex += 2;
                        break;
                    case "335746371":
                        //S731EtherCAT
                        CreateFreeLine();
                        CreateChannelHeadline(Resources.ModuleConfiguration);
                        // Only the subindex 6 row is shown for this type, although its start still
                        // moves to 7.
                        CreateModuleConfigurationRow(Resources.ModuleFilter, 0x3100 + baseIndex - 1, baseSubIndex + 1);
                        baseSubIndex += 2;
                        break;
                }
            }

            // Each channel gets its separator and headline even when its parameters are missing.
            for (int i = 1; i <= numberOfChannels; i++) {
                // free line
                CreateFreeLine();

                // create headline
                CreateChannelHeadline(String.Format("{0} {1}", headlineCaption, i));
                // The device is resolved inside the loop, once per channel.
                IDevice device = DeviceModuleManager.GetDevice(module);
                // The unit comes from the 0x3100-based parameter at the current moving subindex,
                // while the value comes from the 0x6000-based parameter at subindex i, the channel
                // number.
                IParameter unitForAnalogInput = ParameterManager.GetParameter(device, new IndexId(0x3100 + baseIndex - 1, baseSubIndex));
                IParameter valueForAnalogInput = ParameterManager.GetParameter(device, new IndexId(0x6000 + baseIndex - 1, i));

                // The value row requires both parameters because its provider is constructed with
                // both default values.
                if (unitForAnalogInput != null && valueForAnalogInput != null) {
                    DataGridViewRow dataGridViewRowValueForAnalogInput = AddNewRow(grid);

                    dataGridViewRowValueForAnalogInput.Cells[titleIndex].Value = Resources.ChannelState;
                    dataGridViewRowValueForAnalogInput.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    // The provider gets the value's default and the unit's default. The unit
                    // parameter's value is shown separately in the unit cell of the same row.
                    RegisterGridValueProvider(new AnalogValueGridValueProvider(dataGridViewRowValueForAnalogInput.Cells[valueIndex], valueForAnalogInput.DefaultValue, unitForAnalogInput.DefaultValue));

                    dataGridViewRowValueForAnalogInput.Cells[valueIndex].ReadOnly = !valueForAnalogInput.Attributes.HasWriteAccess();
                    dataGridViewRowValueForAnalogInput.Cells[valueIndex].Tag = valueForAnalogInput;
                    RegisterParameter(valueForAnalogInput, dataGridViewRowValueForAnalogInput.Cells[valueIndex]);

                    // The unit cell gets its own provider and is always read-only, so one row
                    // shows the value and its unit side by side.
                    RegisterGridValueProvider(new AnalogChannelUnitGridValueProvider(dataGridViewRowValueForAnalogInput.Cells[unitIndex], unitForAnalogInput.DefaultValue));
                    dataGridViewRowValueForAnalogInput.Cells[unitIndex].ReadOnly = true;
                    dataGridViewRowValueForAnalogInput.Cells[unitIndex].Tag = unitForAnalogInput;
                    dataGridViewRowValueForAnalogInput.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                    // Registering the unit parameter for the unit cell makes its notifications
                    // redraw the unit display.
                    RegisterParameter(unitForAnalogInput, dataGridViewRowValueForAnalogInput.Cells[unitIndex]);
                }

                // This lookup uses the same IndexId as the unit lookup above. When both exist,
                // this row shows that same parameter through a default provider, and the parameter
                // is then bound to both cells.
                IParameter signalFunctionForAnalogInput = ParameterManager.GetParameter(device, new IndexId(0x3100 + baseIndex - 1, baseSubIndex));

                // Added on its own, even when the value row above was skipped.
                if (signalFunctionForAnalogInput != null) {
                    DataGridViewRow dataGridViewRowSignalFunctionForAnalogInput = AddNewRow(grid);

                    dataGridViewRowSignalFunctionForAnalogInput.Cells[titleIndex].Value = Resources.SignalFunction;
                    dataGridViewRowSignalFunctionForAnalogInput.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    dataGridViewRowSignalFunctionForAnalogInput.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                    RegisterGridValueProvider(new DefaultGridValueProvider(dataGridViewRowSignalFunctionForAnalogInput.Cells[valueIndex], signalFunctionForAnalogInput.DefaultValue));
                    dataGridViewRowSignalFunctionForAnalogInput.Cells[valueIndex].ReadOnly = !signalFunctionForAnalogInput.Attributes.HasWriteAccess();
                    dataGridViewRowSignalFunctionForAnalogInput.Cells[valueIndex].Tag = signalFunctionForAnalogInput;
                    RegisterParameter(signalFunctionForAnalogInput, dataGridViewRowSignalFunctionForAnalogInput.Cells[valueIndex]);
                }

                // Moves the subindex forward: by incSubIndex for the listed types, otherwise by 1.
                if (incSubIndex != 0) {
                    baseSubIndex += incSubIndex;
                } else {
                    baseSubIndex += 1;
                }

            }
        }

        /// <summary>
        /// Analog output layout. Each channel gets a value row from the 0x7000-based parameter at
        /// subindex i, with its unit, and a signal function row. Both read a unit subindex that
        /// starts at 3 and rises by 1 per channel.
        /// </summary>
        private void CreateAnalogOutputGrid() {
            unitColumn.Visible = true;
            // in diagnosis view this column is turned on

            String headlineCaption = Resources.AnalogOutput;
            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            CreateGridHeadline(headlineCaption);

            int unitSubIndex = 0x03;
            int numberOfChannels = moduleDataAccessStrategy.GetNumberOfChannels(module);

            // Unlike the input layout, the device is resolved once, before the loop.
            IDevice device = DeviceModuleManager.GetDevice(module);
            for (int i = 1; i <= numberOfChannels; i++) {
                // free line
                CreateFreeLine();

                // create headline
                CreateChannelHeadline(String.Format("{0} {1}", headlineCaption, i));
                // Example: slot offset 2 and channel 1 give value index 0x7001, subindex 1, and
                // unit index 0x3101, subindex 3; channel 2 uses subindices 2 and 4.
                IParameter valueForAnalogOutput = ParameterManager.GetParameter(device, new IndexId(0x7000 + baseIndex - 1, i));
                IParameter unitForAnalogOutput = ParameterManager.GetParameter(device, new IndexId(0x3100 + baseIndex - 1, unitSubIndex));

                // Both parameters must exist for the value row; the signal function row below is
                // checked on its own.
                if (valueForAnalogOutput != null && unitForAnalogOutput != null) {
                    DataGridViewRow dataGridViewRowValueForAnalogOutput = AddNewRow(grid);

                    dataGridViewRowValueForAnalogOutput.Cells[titleIndex].Value = Resources.ChannelState;
                    dataGridViewRowValueForAnalogOutput.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    RegisterGridValueProvider(new AnalogValueGridValueProvider(dataGridViewRowValueForAnalogOutput.Cells[valueIndex], valueForAnalogOutput.DefaultValue, unitForAnalogOutput.DefaultValue));

                    dataGridViewRowValueForAnalogOutput.Cells[valueIndex].ReadOnly = !valueForAnalogOutput.Attributes.HasWriteAccess();
                    dataGridViewRowValueForAnalogOutput.Cells[valueIndex].Tag = valueForAnalogOutput;
                    RegisterParameter(valueForAnalogOutput, dataGridViewRowValueForAnalogOutput.Cells[valueIndex]);

                    RegisterGridValueProvider(new AnalogChannelUnitGridValueProvider(dataGridViewRowValueForAnalogOutput.Cells[unitIndex], unitForAnalogOutput.DefaultValue));
                    dataGridViewRowValueForAnalogOutput.Cells[unitIndex].ReadOnly = true;
                    dataGridViewRowValueForAnalogOutput.Cells[unitIndex].Tag = unitForAnalogOutput;
                    dataGridViewRowValueForAnalogOutput.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                    RegisterParameter(unitForAnalogOutput, dataGridViewRowValueForAnalogOutput.Cells[unitIndex]);
                }

                // Same IndexId as the unit lookup, so this row shows the unit parameter again,
                // this time through a default provider.
                IParameter signalFunctionForAnalogOutput = ParameterManager.GetParameter(device, new IndexId(0x3100 + baseIndex - 1, unitSubIndex));

                if (signalFunctionForAnalogOutput != null) {
                    DataGridViewRow dataGridViewRowSignalFunctionForAnalogOutput = AddNewRow(grid);

                    dataGridViewRowSignalFunctionForAnalogOutput.Cells[titleIndex].Value = Resources.SignalFunction;
                    dataGridViewRowSignalFunctionForAnalogOutput.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    dataGridViewRowSignalFunctionForAnalogOutput.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                    RegisterGridValueProvider(new DefaultGridValueProvider(dataGridViewRowSignalFunctionForAnalogOutput.Cells[valueIndex], signalFunctionForAnalogOutput.DefaultValue));
                    dataGridViewRowSignalFunctionForAnalogOutput.Cells[valueIndex].ReadOnly = !signalFunctionForAnalogOutput.Attributes.HasWriteAccess();
                    dataGridViewRowSignalFunctionForAnalogOutput.Cells[valueIndex].Tag = signalFunctionForAnalogOutput;
                    RegisterParameter(signalFunctionForAnalogOutput, dataGridViewRowSignalFunctionForAnalogOutput.Cells[valueIndex]);
                }

                // One unit subindex per channel.
                unitSubIndex += 1;
            }
        }

        /// <summary>
        /// Adds one configuration row with a default provider, editable when the parameter allows
        /// writing. When the parameter is missing, no row is added at all.
        /// </summary>
        private void CreateModuleConfigurationRow(String rowTitle, int index, int subIndex) {
            IDevice device = DeviceModuleManager.GetDevice(module);
            // Unlike the channel helpers, the caller passes the full index and subindex.
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            if (value != null) {
                DataGridViewRow parameterRow = AddNewRow(grid);

                parameterRow.Cells[titleIndex].Value = rowTitle;
                parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                parameterRow.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;

                RegisterGridValueProvider(new DefaultGridValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue));
                parameterRow.Cells[valueIndex].ReadOnly = !value.Attributes.HasWriteAccess();
                parameterRow.Cells[valueIndex].Tag = value;
                RegisterParameter(value, parameterRow.Cells[valueIndex]);
            }
        }

        /// <summary>
        /// Each provider is added only once: null is ignored, and so is a provider already in the
        /// list by Equals, which keeps UpdateCells from redrawing the same provider twice.
        /// </summary>
        private void RegisterGridValueProvider(IGridValueProvider gridValueProvider) {
            if (gridValueProvider == null) {
                return;
            }

            if (gridValueProviders.Contains(gridValueProvider)) {
                return;
            }

            gridValueProviders.Add(gridValueProvider);
        }

        /// <summary>
        /// Returns the first provider whose cell is this exact cell instance, or null when the cell
        /// has none. The search is linear in the number of providers.
        /// </summary>
        private IGridValueProvider GetValueProvider(DataGridViewCell cell) {
            return gridValueProviders.Where((IGridValueProvider gvp) => gvp.Cell == cell).FirstOrDefault();
        }

        /// <summary>
        /// The parameter must have been registered through RegisterParameter, because Dictionary's
        /// indexer throws KeyNotFoundException for any other key.
        /// </summary>
        private IEnumerable<DataGridViewCell> GetCell(IParameter parameter) {
            return cellsByParameter[parameter];
        }

        /// <summary>
        /// Redraws every cell bound to the parameter through its provider, skips cells that have no
        /// provider, and ignores a null parameter.
        /// </summary>
        private void UpdateParameterCells(IParameter parameter) {
            if (parameter == null) {
                return;
            }

            IEnumerable<DataGridViewCell> cells = GetCell(parameter);

            if (cells == null) {
                return;
            }

            // ToList materializes the providers first; then each one redraws its cell.
            cells.Select(GetValueProvider).Where(valueProvider => valueProvider != null).ToList().ForEach(valueProvider => valueProvider.UpdateCell());
        }

        /// <summary>
        /// Redraws all bound cells from their providers, in registration order.
        /// </summary>
        private void UpdateCells() {
            foreach (IGridValueProvider provider in gridValueProviders) {
                provider.UpdateCell();
            }
        }

        /// <summary>
        /// Subscribes every parameter bound in the grid. After SetOffline has emptied the
        /// subscribed list, that means every bound parameter.
        /// </summary>
        internal void SetOnline() {
            UpdateParameterSubscription();
        }

        /// <summary>
        /// Drops every subscription and switches every provider to offline display.
        /// </summary>
        internal void SetOffline() {
            // The list is copied because the loop removes items from subscribedParameters while
            // walking it.
            List<IParameter> parametersToUnsubscribe = subscribedParameters.ToList();

            // first update all rows, then unsubscribe
            foreach (IParameter parameter in parametersToUnsubscribe) {
                // Each parameter's cells are redrawn before its subscription ends, matching the
                // order noted above.
                UpdateParameterCells(parameter);
                subscribedParameters.Remove(parameter);
            }

            // One unsubscribe call covers the whole batch.
            ParameterManager.Unsubscribe(this, parametersToUnsubscribe);

            // Every registered provider is marked offline and redrawn, including providers whose
            // parameters were never subscribed.
            foreach (IGridValueProvider valueProvider in gridValueProviders) {
                valueProvider.IsOnline = false;
                valueProvider.UpdateCell();
            }
        }

        /// <summary>
        /// Cancels every grid edit unless the action manager runs at the extended execution level.
        /// Edits started by click, Return or typing all go through grid.BeginEdit, which raises
        /// this event.
        /// </summary>
        private void CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e) {
            if (ActionManager.ExecutionLevel != ActionManagerExecutionLevel.Extended) {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// A click on a data cell makes it the current cell, starts editing it right away and then
        /// lets its provider begin its own edit.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1502")]
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e) {
            // Negative indices come from header areas, which cannot be used to index the rows.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) {
                return;
            }

            DataGridViewCell cell = (grid.Rows[e.RowIndex]).Cells[e.ColumnIndex];
            if (cell == null) {
                return;
            }

            // handles the editing behaviour
            // first set the current cell
            grid.CurrentCell = cell;
            // second set editing
            grid.BeginEdit(true);

            // The provider is asked only after the grid has been told to begin editing the cell.
            IGridValueProvider valueProvider = GetValueProvider(cell);

            if (valueProvider != null) {
                // Remembered so that grid_MouseDown can later give focus back to it.
                currentProvider = valueProvider;
                valueProvider.BeginEdit();
            }
        }

        /// <summary>
        /// Callback from the parameter manager. It routes a result to every provider bound to one
        /// of the parameter's cells and skips cells that have no provider.
        /// </summary>
        public void Notify(IParameterResult parameterResult) {
            IEnumerable<DataGridViewCell> cells = GetCell(parameterResult.Parameter);

            if (cells == null) {
                return;
            }

            foreach (IGridValueProvider valueProvider in cells.Select(GetValueProvider).Where(valueProvider => valueProvider != null)) {
                // An error is handed over as the error's text; otherwise the new parameter value
                // replaces the provider's value.
                if (parameterResult.HasError) {
                    valueProvider.SetError(parameterResult.Error.ToString());
                } else {
                    valueProvider.SetParameterValue(parameterResult.ParameterValue);
                }

                // A provider counts as online only when the value came from the device. Example: a
                // result whose DataSource is Device marks the provider online; any other data
                // source marks it offline.
                valueProvider.IsOnline = parameterResult.DataSource == ParameterValueDataSource.Device;
                // Redraws after both the value and the online state are set, so the cell shows
                // them together.
                valueProvider.UpdateCell();
            }
        }

        /// <summary>
        /// When the grid ends a cell edit, this tells the cell's provider to end its edit and then
        /// empties the grid's editing panel.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1502")]
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex < 0) {
                return;
            }

            DataGridViewCell cell = (grid.Rows[e.RowIndex]).Cells[e.ColumnIndex];
            if (cell == null) {
                return;
            }

            IGridValueProvider valueProvider = GetValueProvider(cell);

            if (valueProvider != null) {
                currentProvider = valueProvider;
                valueProvider.EndEdit();
            }

            // Removes whatever editor controls are still in the editing panel after the provider's
            // EndEdit.
            grid.EditingPanel.Controls.Clear();
        }

        /// <summary>
        /// Also ends the provider's edit whenever the current cell is left, and remembers that
        /// provider for grid_MouseDown.
        /// </summary>
        private void grid_CellLeave(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex < 0) {
                return;
            }

            DataGridViewCell cell = (grid.Rows[e.RowIndex]).Cells[e.ColumnIndex];
            if (cell == null) {
                return;
            }

            IGridValueProvider valueProvider = GetValueProvider(cell);

            if (valueProvider != null) {
                currentProvider = valueProvider;
                valueProvider.EndEdit();
            }
        }

        /// <summary>
        /// Starts editing the current value cell when a key that is not Tab, an arrow, Return,
        /// Shift or a Ctrl chord is pressed, so typing goes straight into the editor.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1502")]
        private void grid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            // If any of the following keys is pressed, we'll assume that the user wants to edit this cell.
            if (((((((((e.KeyCode != Keys.Tab) && (e.KeyCode != Keys.Right)) && ((e.KeyCode != Keys.Left) && (e.KeyCode != Keys.Up))) && (e.KeyCode != Keys.Down)) && (e.KeyCode != Keys.Return)) && !e.Control) && (e.KeyCode != Keys.ShiftKey)) && !grid.IsCurrentCellInEditMode) && (grid.CurrentRow != null)) {
                // Only the value column can be entered by typing, and only when the cell is not
                // read-only. CurrentCell is already set here, so calling BeginEdit is enough.
                if ((grid.CurrentCell.ColumnIndex == valueIndex) && !grid.CurrentCell.ReadOnly) {
                    // handles the editing behaviour

                    // second set editing
                    grid.BeginEdit(true);

                    IGridValueProvider valueProvider = GetValueProvider(grid.CurrentCell);

                    if (valueProvider != null) {
                        currentProvider = valueProvider;
                        valueProvider.BeginEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Return pressed outside edit mode jumps to the value cell of the current row and starts
        /// editing it there.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1502")]
        private void grid_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Return) {
                if (!grid.IsCurrentCellInEditMode) {
                    DataGridViewRow row = grid.CurrentRow;

                    if (row != null) {
                        // The value cell becomes current even when it is read-only; in that case
                        // only the edit is skipped.
                        DataGridViewCell cell = row.Cells[valueIndex];

                        // handles the editing behaviour
                        // first set the current cell
                        grid.CurrentCell = cell;

                        // second set editing
                        if (!cell.ReadOnly) {
                            grid.BeginEdit(true);

                            IGridValueProvider valueProvider = GetValueProvider(cell);

                            if (valueProvider != null) {
                                currentProvider = valueProvider;
                                valueProvider.BeginEdit();
                            }

                            // The key is marked handled only when an edit started, so on read-only
                            // rows the grid still applies its own Return handling.
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A press outside every row, for example in the empty area below the last row, gives focus
        /// back to the provider last used for editing.
        /// </summary>
        private void grid_MouseDown(object sender, MouseEventArgs e) {
            if (grid.HitTest(e.X, e.Y).RowIndex < 0) {
                if (currentProvider != null) {
                    currentProvider.SetFocus();
                }
            }
        }

        /// <summary>
        /// Appends the cell to the parameter's list and creates the list on first use. One cell can
        /// be listed under several parameters, as the subtract row is.
        /// </summary>
        private void RegisterParameter(IParameter parameter, DataGridViewCell cell) {
            if (cellsByParameter.ContainsKey(parameter)) {
                cellsByParameter[parameter].Add(cell);
            } else {
                cellsByParameter.Add(parameter, new List<DataGridViewCell> {cell});
            }
        }

        /// <summary>
        /// Makes the subscribed set match the parameters bound to grid cells. Parameters that are
        /// no longer present are redrawn, switched offline and unsubscribed; new ones are
        /// subscribed. Nothing happens when no ParameterManager was injected.
        /// </summary>
        internal void UpdateParameterSubscription() {
            if (ParameterManager == null) {
                return;
            }

            // In view here means bound to a cell of any grid row, whether or not that row is
            // scrolled into sight.
            List<IParameter> inView = GetParametersInView();
            List<IParameter> toUnsubscribe = subscribedParameters.Where(parameter => !inView.Contains(parameter)).ToList();

            // first update all rows, then unsubscribe
            foreach (IParameter parameter in toUnsubscribe) {
                UpdateParameterCells(parameter);
                // Each cell's provider goes offline and redraws before the subscription ends.
                foreach (IGridValueProvider valueProvider in GetCell(parameter).Select(GetValueProvider)) {
                    valueProvider.IsOnline = false;
                    valueProvider.UpdateCell();
                }
                subscribedParameters.Remove(parameter);
            }

            // Called with the whole batch, even when the batch is empty.
            ParameterManager.Unsubscribe(this, toUnsubscribe);

            List<IParameter> toSubscribe = new List<IParameter>();

            // The subscribed list is updated in the same pass, so each parameter is added once.
            foreach (IParameter parameter in inView.Where(parameter => !subscribedParameters.Contains(parameter))) {
                toSubscribe.Add(parameter);
                subscribedParameters.Add(parameter);
            }

            // One batch subscribe; from then on the manager delivers results through Notify.
            ParameterManager.Subscribe(this, toSubscribe);
        }

        /// <summary>
        /// Collects, in row order, each parameter that has at least one cell in the grid rows, with
        /// no duplicates.
        /// </summary>
        private List<IParameter> GetParametersInView() {
            List<IParameter> parametersInView = new List<IParameter>();

            int numRows = grid.RowCount;

            for (int rowIndex = 0; rowIndex < numRows; rowIndex++) {
                // Compares each cell by reference against every list in cellsByParameter, so the
                // work grows with rows times cells times registered cells.
                foreach (KeyValuePair<IParameter, List<DataGridViewCell>> parameterEntry in
                    from cell in grid.Rows[rowIndex].Cells.Cast<DataGridViewCell>()
                    from entry in cellsByParameter
                    from listCell in entry.Value
                    where ReferenceEquals(listCell, cell) && !parametersInView.Contains(entry.Key)
                    select entry) {
                    // The where clause is evaluated lazily and reads parametersInView as it grows,
                    // so a parameter already found in an earlier cell is not added again.
                    parametersInView.Add(parameterEntry.Key);
                }
            }

            return parametersInView;
        }

        /// <summary>
        /// Picks the counter layout by the exact encoded type string. Two strings lead to each of
        /// the first four layouts and one leads to the S604 layout. With no description, or with
        /// any other string, only the columns remain.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateCounterGrid() {
            IDeviceModuleDescription description = DescriptionManager.GetDescription(module);
            if (description == null) {
                return;
            }

            switch (description.Identity.EncodedType) {
                case "146880512":
                case "415315968":
                    CreateEpmS600ModuleGrid();
                    break;
                case "147011594":
                case "415447050":
                    CreateEpmS601ModuleGrid();
                    break;
                case "415381505":
                case "146946049":
                    CreateEpmS602ModuleGrid();
                    break;
                case "147077259":
                case "415512715":
                    CreateEpmS603ModuleGrid();
                    break;
                case "2497":
                    CreateEpmS604ModuleGrid();
                    break;
            }
        }

        /// <summary>
        /// Layout in which each channel shows a state bit, a bit range from 0 to 15, an input delay
        /// and two edge flags. Channel i uses bit i - 1 of the shared state and edge parameters and
        /// subindex i + 2 for its own values. Example: channel 3 reads bit 2 of 0x6000-based
        /// subindex 1, bits 0 to 15 of 0x6000-based subindex 5, 0x3100-based subindex 5 for the
        /// delay, and bit 2 of 0x3100-based subindices 5 and 6 for the edges.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateEpmS207ModuleGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            // Index shared by the configuration rows; for slot offset 1 it is 0x3100.
            int cynBaseIndex = 0x3100 + baseIndex - 1;
            String headlineCaption = Resources.DigitalInput;
            int numberOfChannels = moduleDataAccessStrategy.GetNumberOfChannels(module);
            CreateGridHeadline(headlineCaption);
            CreateFreeLine();

            // create headline per channel
            for (int i = 1; i <= numberOfChannels; i++) {
                // create headline
                CreateChannelHeadline(String.Format("{0} {1}", Resources.DigitalInput, i));

                CreateBitValueCounterGridRow(Resources.ChannelState, 0x6000 + baseIndex - 1, 1, i - 1, false.ToString(), true.ToString());
                CreateExtractedBitsValueGridRow(Resources.TickValueCurrentChannelStatus, 0x6000 + baseIndex - 1, i + 2, 0, 15);
                CreateDefaultGridRow(Resources.InputDelay, cynBaseIndex, i + 2);
                CreateBitValueCounterGridRow(Resources.EvaluationRisingEdge, cynBaseIndex, 5, i - 1, Resources.Inhibit, Resources.Released);
                CreateBitValueCounterGridRow(Resources.EvaluationFallingEdge, cynBaseIndex, 6, i - 1, Resources.Inhibit, Resources.Released);

                // A separator is added only between channels, not after the last one.
                if (i < numberOfChannels) {
                    CreateFreeLine();
                }
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateEpmS208ModuleGrid() {
            // Builds exactly the same rows as the S207 layout.
            CreateEpmS207ModuleGrid();
        }

        /// <summary>
        /// Layout with a read-only module status combo, an editable running-number row, then two
        /// channel sections of four state and tick row pairs each. Finally the running-number cell
        /// gets a provider that receives those rows grouped under the selections "1" to "4".
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateEpmS310ModuleGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            int signalFuncSubIndex = 1;
            String headlineCaption = Resources.DigitalOutput;
            CreateGridHeadline(headlineCaption);
            CreateFreeLine();
            CreateChannelHeadline(Resources.ModuleConfiguration);
            // Module status from the 0x6000-based subindex 3. Each text appears twice, once with
            // 0x8000 added to its value, and the row is read-only.
            CreateCustomComoBoxGridRow(Resources.ModuleStatus, 0x6000 + baseIndex - 1, 3, new[] {
                                                                                    new CustomComboBoxItem(Resources.AllOk, 0),
                                                                                    new CustomComboBoxItem(Resources.AllOk, 0x8000),
                                                                                    new CustomComboBoxItem(Resources.NoNextETS, 0x100),
                                                                                    new CustomComboBoxItem(Resources.NoNextETS, 0x8100),
                                                                                    new CustomComboBoxItem(Resources.NoNewETS, 0x200),
                                                                                    new CustomComboBoxItem(Resources.NoNewETS, 0x8200),
                                                                                    new CustomComboBoxItem(Resources.FIFOFull, 0x300),
                new CustomComboBoxItem(Resources.FIFOFull, 0x8300)});
            // create the a row for the running number
            DataGridViewRow runningNumberRow = AddNewRow(grid);
            // The running-number row has no parameter of its own. Its value cell is driven by the
            // PartialGridUpdateSelectionProvider registered at the end of this method.
            runningNumberRow.Cells[titleIndex].Value = Resources.RunningNumber;
            runningNumberRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
            runningNumberRow.Cells[valueIndex].Style.BackColor = OfflineWriteableBackColor;
            runningNumberRow.Cells[valueIndex].ReadOnly = false;
            CreateFreeLine();

            // Register Partial row for increment according to selected channel
            List<String> selections = new List<String> { "1", "2", "3", "4"};

            // create headline for the first channel
            CreateChannelHeadline(String.Format("{0} {1}", Resources.DigitalOutput, 1));

            // allChannels1[k] gathers the rows for selection k + 1 from both channel sections.
            List<DataGridViewRow>[] allChannels1 = new List<DataGridViewRow>[selections.Count];
            Dictionary<string, List<DataGridViewRow>> rowsMap = new Dictionary<string, List<DataGridViewRow>>();
          
            for (int i = 1; i <= selections.Count; i++) {
                allChannels1[i-1] = new List<DataGridViewRow>();

                // First section: for i = 1 to 4, bit 6 of the 0x7000-based subindex 1, 4, 7 or 10,
                // each followed by the tick value at subindex 3, 6, 9 or 12. Both rows are made
                // read-only after they are created.
                var row = CreateBitValueCounterGridRow(Resources.ChannelState, 0x7000 + baseIndex - 1, signalFuncSubIndex, 6, false.ToString(), true.ToString());
                if (row != null) {
                    allChannels1[i - 1].Add(row);
                    row.Cells[valueIndex].ReadOnly = true;
                }

                row = CreateDefaultGridViewRow(Resources.TickValueChannelStatus, 0x7000 + baseIndex - 1, 3 * i);
                if (row != null) {
                    allChannels1[i - 1].Add(row);
                    row.Cells[valueIndex].ReadOnly = true;
                }

                signalFuncSubIndex += 3;
            }

            // create headline for the second channel
            signalFuncSubIndex = 1;
            // The second section resets the moving subindex to 1 so that it walks the same
            // subindices again.
            CreateFreeLine();
            CreateChannelHeadline(String.Format("{0} {1}", Resources.DigitalOutput, 2));

            // The loop repeats the first one with bit 7 instead of bit 6. Its tick rows read the
            // same parameters as in the first section, so each of those parameters is bound to two
            // cells.
            for (int i = 1; i <= selections.Count; i++) {
           
                // CreateBitValueCounterGridRow returns null when the parameter is absent, so such
                // rows are skipped.
                var row = CreateBitValueCounterGridRow(Resources.ChannelState, 0x7000 + baseIndex - 1, signalFuncSubIndex, 7, false.ToString(), true.ToString());
                if (row != null) {
                    allChannels1[i - 1].Add(row);
                    row.Cells[valueIndex].ReadOnly = true;
                }

                row = CreateDefaultGridViewRow(Resources.TickValueChannelStatus, 0x7000 + baseIndex - 1, 3 * i);
                if (row != null) {
                    allChannels1[i - 1].Add(row);
                    row.Cells[valueIndex].ReadOnly = true;
                }
                signalFuncSubIndex += 3;
            }

            // Key "1" receives the rows built with i = 1 in both sections, key "2" those with i =
            // 2, and so on. Rows whose parameter was missing are simply absent from the lists.
            for (int i = 0; i < selections.Count; i++) {
                rowsMap.Add(selections[i], allChannels1[i]);
            }

            // Registered last, after every row it refers to exists.
            RegisterGridValueProvider(new PartialGridUpdateSelectionProvider(runningNumberRow.Cells[valueIndex], selections, rowsMap));
        }

        /// <summary>
        /// Single-counter layout: five frequency rows, then counter 0 configuration spread over bit
        /// fields of subindices 11, 10, 9 and 8, then value rows and the current counter value.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateEpmS600ModuleGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            String headlineCaption = Resources.Counter;
            CreateGridHeadline(headlineCaption);
            CreateFreeLine();

            CreateChannelHeadline(Resources.ModuleConfiguration);
            // create row for the signal function row;
            int cynBaseIndex = 0x3100 + baseIndex - 1;

            // Subindices 2 to 6 map to the five frequency captions in order.
            for (int signalFuncSubIndex = 2; signalFuncSubIndex <= 6; signalFuncSubIndex++) {
                String rawText = String.Empty;

                // create typical frequency rows
                switch (signalFuncSubIndex) {
                    case 2:
                        rawText = Resources.FrequencyTrackA;
                        break;
                    case 3:
                        rawText = Resources.FrequencyTrackB;
                        break;
                    case 4:
                        rawText = Resources.FrequencyLatch;
                        break;
                    case 5:
                        rawText = Resources.FrequencyGate;
                        break;
                    case 6:
                        rawText = Resources.FrequencyReset;
                        break;
                }

                CreateDefaultGridRow(rawText, cynBaseIndex, signalFuncSubIndex);
            }

            // free line
            CreateFreeLine();
            // Subindex 11 is split three ways: mask 0x7 (bits 0–2) for signal processing, mask
            // 0x78 (bits 3–6) for the hardware gate and bit 7 for the gate function. Each row
            // binds its own provider to the same parameter.
            int signalFuncSubIndex1 = 11;
            CreateChannelHeadline(String.Format("{0} {1}", Resources.Counter, 0));
            // create counter module configuration rows
            CreateSignalEvaluationGridRow(Resources.SignalProcessing, cynBaseIndex, signalFuncSubIndex1);
            CreateHardwareGateFunctionGridRow(Resources.HardwareGate, cynBaseIndex, signalFuncSubIndex1);
            CreateBitValueCounterGridRow(Resources.GateFunction, cynBaseIndex, signalFuncSubIndex1, 7, Resources.CancelGateFunction, Resources.PauseGateFunction);
            // Subindex 10 is split the same way: mask 0x7 for output switches, bit 3 for the
            // counting direction and mask 0x70 (bits 4–6) for reset.
            signalFuncSubIndex1 = 10;
            CreateOutputGridRow(Resources.OutputSwitches, cynBaseIndex, signalFuncSubIndex1);
            CreateBitValueCounterGridRow(Resources.Counting, cynBaseIndex, signalFuncSubIndex1, 3, Resources.CountingNonInverted, Resources.CountingInverted);
            CreateResetGridRow(Resources.Reset, cynBaseIndex, signalFuncSubIndex1);
            CreateCounterFunctionGridRow(Resources.CounterFunction, cynBaseIndex, 9);

            // create diagnosis bit tracking rows
            signalFuncSubIndex1 = 8;
            // Seven flags from bits 0 to 6 of subindex 8, listed in a different order from their
            // bit numbers.
            CreateBitValueCounterGridRow(Resources.AlarmGateClosed, cynBaseIndex, signalFuncSubIndex1, 1, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.AlarmGateOpen, cynBaseIndex, signalFuncSubIndex1, 0, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.AlarmOverflow, cynBaseIndex, signalFuncSubIndex1, 2, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.AlarmDownStream, cynBaseIndex, signalFuncSubIndex1, 3, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.AlarmComparison, cynBaseIndex, signalFuncSubIndex1, 4, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.AlarmEndValue, cynBaseIndex, signalFuncSubIndex1, 5, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.LatchValue, cynBaseIndex, signalFuncSubIndex1, 6, false.ToString(), true.ToString());

            // Start, end, hysteresis and output pulse duration are at subindices 13, 12, 14 and
            // 15.
            CreateDefaultGridRow(Resources.StartValue, cynBaseIndex, 13);
            CreateDefaultGridRow(Resources.EndValue, cynBaseIndex, 12);
            CreateDefaultGridRow(Resources.Hysteresis, cynBaseIndex, 14);
            CreateDefaultGridRow(Resources.OutputPulseDuration, cynBaseIndex, 15);

            // The current counter value comes from the 0x6000-based parameter, subindex 1.
            CreateDefaultGridRow(Resources.CurrentCounterValue, 0x6000 + baseIndex - 1, 1);
        }

        /// <summary>
        /// Two-counter layout: four frequency rows, then for each counter a block whose subindices
        /// lie 9 apart. Example: counter 0 uses subindices 6 to 13 and counter 1 uses 15 to 22, so
        /// counter 1's signal processing row reads 9 + 9 × 1 = 18.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Usage", "CA1806")]
        private void CreateEpmS601ModuleGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            String headlineCaption = Resources.Counter;
            CreateGridHeadline(headlineCaption);

            int cynBaseIndex = 0x3100 + baseIndex - 1;
            CreateFreeLine();
            CreateChannelHeadline(Resources.ModuleConfiguration);

            for (int signalFuncSubIndex = 2; signalFuncSubIndex <= 5; signalFuncSubIndex++) {
                String rawText = String.Empty;

                // create typical frequency rows
                switch (signalFuncSubIndex) {
                    case 2:
                        rawText = Resources.FrequencyZ0TrackA;
                        break;
                    case 3:
                        rawText = Resources.FrequencyZ0TrackB;
                        break;
                    case 4:
                        rawText = Resources.FrequencyZ1TrackA;
                        break;
                    case 5:
                        rawText = Resources.FrequencyZ1TrackB;
                        break;
                }

                CreateDefaultGridRow(rawText, cynBaseIndex, signalFuncSubIndex);
            }

            // Counter headlines here are labelled 0 and 1.
            for (int channelId = 0; channelId < 2; channelId++) {
                CreateFreeLine();
                CreateChannelHeadline(String.Format("{0} {1}", Resources.Counter, channelId));
                // 9 + 8 × channelId + channelId equals 9 + 9 × channelId; the same stride applies
                // to every subindex in the block.
                int signalFuncSubIndex1 = 9 + 8 * channelId + channelId;
                CreateSignalEvaluationGridRow(Resources.SignalProcessing, cynBaseIndex, signalFuncSubIndex1);
                CreateBitValueCounterGridRow(Resources.GateFunction, cynBaseIndex, signalFuncSubIndex1, 7, Resources.CancelGateFunction, Resources.PauseGateFunction);

                signalFuncSubIndex1 = 8 + 8 * channelId + channelId;
                CreateOutputGridRow(Resources.ComparisonBitSet, cynBaseIndex, signalFuncSubIndex1);
                CreateBitValueCounterGridRow(Resources.Counting, cynBaseIndex, signalFuncSubIndex1, 3, Resources.CountingNonInverted, Resources.CountingInverted);
                CreateCounterFunctionGridRow(Resources.CounterFunction, cynBaseIndex, 7 + 8 * channelId + channelId);

                // create diagnosis bit tracking rows
                signalFuncSubIndex1 = 6 + 8 * channelId + channelId;
                CreateBitValueCounterGridRow(Resources.AlarmOverflow, cynBaseIndex, signalFuncSubIndex1, 2, false.ToString(), true.ToString());
                CreateBitValueCounterGridRow(Resources.AlarmDownStream, cynBaseIndex, signalFuncSubIndex1, 3, false.ToString(), true.ToString());
                CreateBitValueCounterGridRow(Resources.AlarmComparison, cynBaseIndex, signalFuncSubIndex1, 4, false.ToString(), true.ToString());
                CreateBitValueCounterGridRow(Resources.AlarmEndValue, cynBaseIndex, signalFuncSubIndex1, 5, false.ToString(), true.ToString());

                CreateDefaultGridRow(Resources.StartValue, cynBaseIndex, 12 + 8 * channelId + channelId);
                CreateDefaultGridRow(Resources.EndValue, cynBaseIndex, 11 + 8 * channelId + channelId);
                CreateDefaultGridRow(Resources.SetValue, cynBaseIndex, 10 + 8 * channelId + channelId);
                CreateDefaultGridRow(Resources.Hysteresis, cynBaseIndex, 13 + 8 * channelId + channelId);
                // Current values come from 0x6000-based subindices 1 and 2.
                CreateDefaultGridRow(Resources.CurrentCounterValue, 0x6000 + baseIndex - 1, channelId + 1);
            }
        }

        /// <summary>
        /// Single-counter layout shaped like S600, but with three frequency rows, no hardware gate,
        /// latch flag or pulse duration, alarm bits 2 to 5 only, and every configuration subindex
        /// two lower than in S600.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Usage", "CA1806")]
        private void CreateEpmS602ModuleGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            int cynBaseIndex = 0x3100 + baseIndex - 1;
            String headlineCaption = Resources.Counter;
            CreateGridHeadline(headlineCaption);
            CreateFreeLine();
            CreateChannelHeadline(Resources.ModuleConfiguration);

            for (int signalFuncSubIndex = 0; signalFuncSubIndex < 3; signalFuncSubIndex++) {
                String rawText = String.Empty;
                // create typical frequency rows
                switch (signalFuncSubIndex) {
                    case 0:
                        rawText = Resources.FrequencyTrackA;
                        break;
                    case 1:
                        rawText = Resources.FrequencyTrackB;
                        break;
                    case 2:
                        rawText = Resources.FrequencyReset;
                        break;
                }

                // The frequency rows use subindices 2, 3 and 4.
                CreateDefaultGridRow(rawText, cynBaseIndex, signalFuncSubIndex + 2);
            }

            CreateFreeLine();
            CreateChannelHeadline(String.Format("{0} {1}", Resources.Counter, 0));
            // Subindex 9 holds signal processing in mask 0x7 and the gate function in bit 7;
            // subindex 8 holds the output condition, counting bit 3 and reset.
            int signalFuncSubIndex1 = 9;
            CreateSignalEvaluationGridRow(Resources.SignalProcessing, cynBaseIndex, signalFuncSubIndex1);
            CreateBitValueCounterGridRow(Resources.GateFunction, cynBaseIndex, signalFuncSubIndex1, 7, Resources.CancelGateFunction, Resources.PauseGateFunction);
            signalFuncSubIndex1 = 8;
            CreateOutputGridRow(Resources.ComparisonBitSet, cynBaseIndex, signalFuncSubIndex1);
            CreateBitValueCounterGridRow(Resources.Counting, cynBaseIndex, signalFuncSubIndex1, 3, Resources.CountingNonInverted, Resources.CountingInverted);
            CreateResetGridRow(Resources.Reset, cynBaseIndex, signalFuncSubIndex1);
            CreateCounterFunctionGridRow(Resources.CounterFunction, cynBaseIndex, 7);
            signalFuncSubIndex1 = 6;

            // create diagnosis bit tracking rows
            CreateBitValueCounterGridRow(Resources.AlarmOverflow, cynBaseIndex, signalFuncSubIndex1, 2, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.AlarmDownStream, cynBaseIndex, signalFuncSubIndex1, 3, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.AlarmComparison, cynBaseIndex, signalFuncSubIndex1, 4, false.ToString(), true.ToString());
            CreateBitValueCounterGridRow(Resources.AlarmEndValue, cynBaseIndex, signalFuncSubIndex1, 5, false.ToString(), true.ToString());

            CreateDefaultGridRow(Resources.StartValue, cynBaseIndex, 11);
            CreateDefaultGridRow(Resources.EndValue, cynBaseIndex, 10);
            CreateDefaultGridRow(Resources.Hysteresis, cynBaseIndex, 12);

            CreateDefaultGridRow(Resources.CurrentCounterValue, 0x6000 + baseIndex - 1, 1);
        }

        /// <summary>
        /// Two-counter layout: four frequency rows at subindices 1 to 4, then for each counter a
        /// signal processing row, a counting direction bit and its current value.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Usage", "CA1806")]
        private void CreateEpmS603ModuleGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            int cynBaseIndex = 0x3100 + baseIndex - 1;
            String headlineCaption = Resources.Counter;
            CreateGridHeadline(headlineCaption);

            CreateFreeLine();
            CreateChannelHeadline(Resources.ModuleConfiguration);

            for (int signalFuncSubIndex = 0; signalFuncSubIndex < 4; signalFuncSubIndex++) {
                String rawText = String.Empty;
                // create typical frequency rows
                switch (signalFuncSubIndex) {
                    case 0:
                        rawText = Resources.FrequencyZ0TrackA;
                        break;
                    case 1:
                        rawText = Resources.FrequencyZ0TrackB;
                        break;
                    case 2:
                        rawText = Resources.FrequencyZ1TrackA;
                        break;
                    case 3:
                        rawText = Resources.FrequencyZ1TrackB;
                        break;
                }

                CreateDefaultGridRow(rawText, cynBaseIndex, signalFuncSubIndex + 1);
            }

            for (int channelId = 0; channelId < 2; channelId++) {
                CreateFreeLine();
                // Headlines are numbered 1 and 2 here, while the subindices are still derived from
                // channelId 0 and 1.
                CreateChannelHeadline(String.Format("{0} {1}", Resources.Counter, channelId + 1));
                // Counter 0 uses subindices 6 and 5, counter 1 uses 8 and 7.
                int signalFuncSubIndex1 = 6 + channelId * 2;
                CreateSignalEvaluationGridRow(Resources.SignalProcessing, cynBaseIndex, signalFuncSubIndex1);
                CreateBitValueCounterGridRow(Resources.Counting, cynBaseIndex, signalFuncSubIndex1 - 1, 3, Resources.CountingNonInverted, Resources.CountingInverted);
                CreateDefaultGridRow(Resources.CurrentCounterValue, 0x6000 + baseIndex - 1, channelId + 1);
            }
        }

        /// <summary>
        /// Layout of fixed configuration rows from subindices 2 to 11 plus the current value. It is
        /// reached both through the counter split and as a named module type.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Usage", "CA1806")]
        private void CreateEpmS604ModuleGrid() {
            unitColumn.Visible = false;
            // in diagnosis view this column is turned off

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            int cynBaseIndex = 0x3100 + baseIndex - 1;
            String headlineCaption = Resources.Counter;
            CreateGridHeadline(headlineCaption);

            CreateFreeLine();
            CreateChannelHeadline(Resources.ModuleConfiguration);

            // The idle time, baud rate and bit length rows offer fixed text and value lists and
            // are always editable; scaling is a plain row.
            CreateBreakTimeGridRow(Resources.IdleTime, cynBaseIndex, 2);
            CreateBaudRateGridRow(Resources.Baudrate, cynBaseIndex, 3);
            CreateDefaultGridRow(Resources.Scaling, cynBaseIndex, 5);
            CreateBitLengthEncoderGridRow(Resources.BitLenEncoder, cynBaseIndex, 6);

            int signalFuncSubIndex1 = 7;
            // Subindex 7 holds the mode in mask 0x3 and three single-bit flags at bits 2, 3 and 4.
            CreateProcessModeGridRow(Resources.Mode, cynBaseIndex, signalFuncSubIndex1);
            CreateBitValueCounterGridRow(Resources.SlidingDirection, cynBaseIndex, signalFuncSubIndex1, 2, Resources.LSBFirst, Resources.MSBFirst);
            CreateBitValueCounterGridRow(Resources.EdgeClockSignal, cynBaseIndex, signalFuncSubIndex1, 3, Resources.FallingEdge, Resources.RisingEdge);
            CreateBitValueCounterGridRow(Resources.Coding, cynBaseIndex, signalFuncSubIndex1, 4, Resources.StandardCode, Resources.GrayCode);

            CreateDefaultGridRow(Resources.SSIFunction, cynBaseIndex, 11);
            CreateDefaultGridRow(Resources.CurrentCounterValue, 0x6000 + baseIndex - 1, 1);
        }

        /// <summary>
        /// Pulse-width layout: each channel shows a cycle duration, a pulse duration and their
        /// difference, all with the same unit text.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateEpmS620ModuleGrid() {
            unitColumn.Visible = true;
            // in diagnosis view this column is turned on

            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            int cynBaseIndex = 0x3100 + baseIndex - 1;
            String headlineCaption = Resources.PWM;
            CreateGridHeadline(headlineCaption);
            CreateFreeLine();

            // The strategy is asked for the channel count on each pass, and channel n + 1 uses
            // subindex n + 1 in both indexes.
            for (int subIndex = 0; subIndex < moduleDataAccessStrategy.GetNumberOfChannels(module); subIndex++) {
                CreateChannelHeadline(String.Format("{0} {1}", Resources.PWM, subIndex + 1));
                // calc cycle duration - index 3100 0x01
                CreateMultiplyContentGridRow(Resources.CycleDuration, cynBaseIndex, subIndex + 1, 1f, Resources.X20p83ns);

                // calc pulse duration - index 7000 0x01
                CreateMultiplyContentGridRow(Resources.PulseDuration, 0x7000 + baseIndex - 1, subIndex + 1, 1f, Resources.X20p83ns);

                // calc interpulse period
                CreateSubtractContentGridRow(Resources.InterpulsePeriod, cynBaseIndex, 0x7000 + baseIndex - 1, subIndex + 1, Resources.X20p83ns);

                // A separator is added only between channels.
                if (subIndex < (moduleDataAccessStrategy.GetNumberOfChannels(module) - 1)) {
                    // free line
                    CreateFreeLine();
                }
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateEpmS640ModuleGrid() {
            // Shared serial body, then option rows up to option 12.
            int cynBaseIndex = CreateModuleGridBody(Resources.RS232);
            CreateModuleGridOptions(cynBaseIndex, 12);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateEpmS650ModuleGrid() {
            // Same body, with option rows up to option 14.
            int cynBaseIndex = CreateModuleGridBody(Resources.RS485);
            CreateModuleGridOptions(cynBaseIndex, 14);
        }

        /// <summary>
        /// Builds the communication section and the option-1 section, then returns the 0x3100-based
        /// index that the option rows reuse.
        /// </summary>
        private int CreateModuleGridBody(string headline) {
            int baseIndex = DeviceModuleManager.GetSlot(module).Offset;
            int cynBaseIndex = 0x3100 + baseIndex - 1;

            unitColumn.Visible = false;
            CreateGridHeadline(headline);
            CreateFreeLine();

            CreateChannelHeadline(Resources.CommunicationSetup);
            CreateDefaultGridRow(Resources.DiagnoseAlarm, cynBaseIndex, 3);
            CreateDefaultGridRow(Resources.Baudrate, cynBaseIndex, 4);
            CreateDefaultGridRow(Resources.Protokoll, cynBaseIndex, 5);
            CreateFreeLine();

            CreateChannelHeadline(Resources.Option1Setup);
            // Data bits, parity, stop bits and flow control all read the single parameter at
            // subindex 6. They differ in their item lists and in the pair of numbers passed to
            // their providers: 0/2, 2/2, 4/2 and 6/2.
            CreateDataBitsGridRow(Resources.Databits, cynBaseIndex, 6);
            CreateParityGridRow(Resources.Parity, cynBaseIndex, 6);
            CreateStopBitsGridRow(Resources.Stopbits, cynBaseIndex, 6);
            CreateFlowControlGridRow(Resources.Flowcontrol, cynBaseIndex, 6);
            CreateFreeLine();
            return cynBaseIndex;
        }

        /// <summary>
        /// Adds one row per option from subindex 7 to maxOptionsNumber + 5 and labels subindex i as
        /// option i - 5. Example: maxOptionsNumber 12 gives subindices 7 to 17, shown as options 2
        /// to 12, eleven rows in all.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateModuleGridOptions(int startIndex, int maxOptionsNumber) {
            CreateChannelHeadline(Resources.OptionsSettings);

            int optionsNumber = 2;
            for (int i = 7; i <= maxOptionsNumber + 5; i++) // 6 refers the main configuration options always present, so options can start from subindex 7
            {
                CreateDefaultGridRow(String.Format("{0} {1}", Resources.Option, optionsNumber), startIndex, i);
                optionsNumber++;
            }
        }

        /// <summary>
        /// Data bits row. Unlike most helpers, its cell stays editable whatever the parameter's
        /// write attribute says.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateDataBitsGridRow(String rawText, int index, int subIndex) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));
            
            // The four item texts pair a digit prefix with the resource text, with values 0 to 3.
            MaskedBitsComboBoxItem[] maskedBitsArray = new[] {new MaskedBitsComboBoxItem("5 " + Resources.Databits, 0),
                                                              new MaskedBitsComboBoxItem("6 " + Resources.Databits, 1),
                                                              new MaskedBitsComboBoxItem("7 " + Resources.Databits, 2),
                                                              new MaskedBitsComboBoxItem("8 " + Resources.Databits, 3)
                                                             };

            // The row was already added above, so it is removed again when the parameter is
            // missing.
            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            // The provider is given 0 and 2 with the four items; the sibling rows in
            // CreateModuleGridBody use the next pairs of numbers.
            RegisterGridValueProvider(new MaskedBitsGridValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue, 0, 2, maskedBitsArray));

            parameterRow.Cells[valueIndex].ReadOnly = false;
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateParityGridRow(String rawText, int index, int subIndex) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            MaskedBitsComboBoxItem[] maskedBitsArray = new[] {new MaskedBitsComboBoxItem(Resources.None, 0),
                                                              new MaskedBitsComboBoxItem(Resources.Odd, 1),
                                                              new MaskedBitsComboBoxItem(Resources.Even, 2),
                                                              new MaskedBitsComboBoxItem(Resources.Even + " ", 3)
                                                             };

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            // Same pattern as the data bits row, with 2 and 2.
            RegisterGridValueProvider(new MaskedBitsGridValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue, 2, 2, maskedBitsArray));

            parameterRow.Cells[valueIndex].ReadOnly = false;
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateStopBitsGridRow(String rawText, int index, int subIndex) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            // Three items with values 1 to 3; value 0 has no entry.
            MaskedBitsComboBoxItem[] maskedBitsArray = new[] {new MaskedBitsComboBoxItem("1", 1),
                                                              new MaskedBitsComboBoxItem("1,5", 2),
                                                              new MaskedBitsComboBoxItem("2", 3),
                                                             };

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            // Same pattern, with 4 and 2.
            RegisterGridValueProvider(new MaskedBitsGridValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue, 4, 2, maskedBitsArray));

            parameterRow.Cells[valueIndex].ReadOnly = false;
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateFlowControlGridRow(String rawText, int index, int subIndex) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            MaskedBitsComboBoxItem[] maskedBitsArray = new[] {new MaskedBitsComboBoxItem(Resources.None, 0),
                                                              new MaskedBitsComboBoxItem(Resources.Hardware, 1),
                                                              new MaskedBitsComboBoxItem(Resources.XonXoff, 2),
                                                             };

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            // Same pattern, with 6 and 2, and three items valued 0 to 2.
            RegisterGridValueProvider(new MaskedBitsGridValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue, 6, 2, maskedBitsArray));

            parameterRow.Cells[valueIndex].ReadOnly = false;
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        /// <summary>
        /// Signal processing row: mask 0x7 with five choices valued 0 to 4, all inside the mask.
        /// Editable when the parameter allows writing.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateSignalEvaluationGridRow(String rawText, int index, int subIndexSignalFunction) {
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));
            
            DataGridViewRow parameterRow = AddNewRow(grid);
            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            PartialByteComboBoxItem[] paritalBytes = new[] {new PartialByteComboBoxItem(Resources.CounterDisabled, 0),
                                                            new PartialByteComboBoxItem(Resources.EncoderOneFold, 1),
                                                            new PartialByteComboBoxItem(Resources.EncoderTwoFold, 2),
                                                            new PartialByteComboBoxItem(Resources.EncoderFourFold, 3),
                                                            new PartialByteComboBoxItem(Resources.EncoderDirection, 4)
                                                        };

            CreatePartialByteGridValueProviderGridRow(parameterRow, rawText, value.DefaultValue, 0x7, paritalBytes, !value.Attributes.HasWriteAccess());
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        /// <summary>
        /// Shows one bit of the parameter with the given texts for 0 and 1, editable when the
        /// parameter allows writing. It returns the row, or removes it and returns null when the
        /// parameter is missing; the S310 layout checks that result.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private DataGridViewRow CreateBitValueCounterGridRow(String rawText, int index, int subIndexSignalFunction, int bitValue, String value0Text, String value1Text) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));
            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return null;
            }

            RegisterGridValueProvider(new BitGridValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue, bitValue, value0Text, value1Text));

            parameterRow.Cells[valueIndex].ReadOnly = !value.Attributes.HasWriteAccess();
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
            return parameterRow;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateOutputGridRow(String rawText, int index, int subIndexSignalFunction) {
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));

            // The item array is allocated before the null check and filled only when the parameter
            // exists.
            PartialByteComboBoxItem[] paritalBytes = new PartialByteComboBoxItem[4];
            DataGridViewRow parameterRow = AddNewRow(grid);

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            paritalBytes[0] = new PartialByteComboBoxItem(Resources.Never, 0);
            paritalBytes[1] = new PartialByteComboBoxItem(Resources.CounterMoreThenCompare, 1);
            paritalBytes[2] = new PartialByteComboBoxItem(Resources.CounterLessThenCompare, 2);
            paritalBytes[3] = new PartialByteComboBoxItem(Resources.CounterEqualToCompare, 4);

            CreatePartialByteGridValueProviderGridRow(parameterRow, rawText, value.DefaultValue, 0x7, paritalBytes, !value.Attributes.HasWriteAccess());
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        /// <summary>
        /// Reset field in mask 0x70. Its values 0x10, 0x30 and 0x50 all lie within bits 4 to 6.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateResetGridRow(String rawText, int index, int subIndexSignalFunction) {
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));

            PartialByteComboBoxItem[] paritalBytes = new PartialByteComboBoxItem[4];
            DataGridViewRow parameterRow = AddNewRow(grid);

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            paritalBytes[0] = new PartialByteComboBoxItem(Resources.ResetInputDisabled, 0);
            paritalBytes[1] = new PartialByteComboBoxItem(Resources.HighLevel, 0x10);
            paritalBytes[2] = new PartialByteComboBoxItem(Resources.RisingEdge, 0x30);
            paritalBytes[3] = new PartialByteComboBoxItem(Resources.RisingEdgeOnce, 0x50);

            CreatePartialByteGridValueProviderGridRow(parameterRow, rawText, value.DefaultValue, 0x70, paritalBytes, !value.Attributes.HasWriteAccess());
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        /// <summary>
        /// Counter function field in mask 0x3F (bits 0–5); the seven choices are 0 and single bits
        /// from 1 to 0x20.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateCounterFunctionGridRow(String rawText, int index, int subIndexSignalFunction) {
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));

            DataGridViewRow parameterRow = AddNewRow(grid);

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            PartialByteComboBoxItem[] paritalBytes = new[] {new PartialByteComboBoxItem(Resources.ContinuousCount, 0),
                                                            new PartialByteComboBoxItem(Resources.OnceForwards, 1),
                                                            new PartialByteComboBoxItem(Resources.OnceBackwards, 2),
                                                            new PartialByteComboBoxItem(Resources.OnceNoMainDirection, 4),
                                                            new PartialByteComboBoxItem(Resources.PeriodicForward, 8),
                                                            new PartialByteComboBoxItem(Resources.PeriodicBackward, 0x10),
                                                            new PartialByteComboBoxItem(Resources.PeriodicNoDirection, 0x20),
                                                        };

            CreatePartialByteGridValueProviderGridRow(parameterRow, rawText, value.DefaultValue, 0x3F, paritalBytes, !value.Attributes.HasWriteAccess());
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }
        
        /// <summary>
        /// Plain value row with a DefaultGridValueProvider. The row is removed again when the
        /// parameter is missing, and its title is set only after that check.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateDefaultGridRow(String rawText, int index, int subIndexSignalFunction) {
            DataGridViewRow parameterRow = AddNewRow(grid);
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));
            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            RegisterGridValueProvider(new DefaultGridValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue));
            parameterRow.Cells[valueIndex].ReadOnly = !value.Attributes.HasWriteAccess();
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }
        
        /// <summary>
        /// Same as CreateDefaultGridRow but returns the row, or null when the parameter is missing,
        /// so the S310 layout can collect it.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private DataGridViewRow CreateDefaultGridViewRow(String rawText, int index, int subIndexSignalFunction) {
            DataGridViewRow parameterRow = AddNewRow(grid);
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));
            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return null;
            }

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            RegisterGridValueProvider(new DefaultGridValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue));
            parameterRow.Cells[valueIndex].ReadOnly = !value.Attributes.HasWriteAccess();
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
            return parameterRow;
        }
        
        /// <summary>
        /// Hardware gate field in mask 0x78 with values 0 and 8. It is always editable, because
        /// false is passed as readOnly.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateHardwareGateFunctionGridRow(String rawText, int index, int subIndexSignalFunction) {
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));

            DataGridViewRow parameterRow = AddNewRow(grid);

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            PartialByteComboBoxItem[] paritalBytes = new[] {new PartialByteComboBoxItem(Resources.GateDeactivate, 0),
                                                            new PartialByteComboBoxItem(Resources.GateActivate, 8)
                                                           };

            CreatePartialByteGridValueProviderGridRow(parameterRow, rawText, value.DefaultValue, 0x78, paritalBytes, false);
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        /// <summary>
        /// Mode field in mask 0x3 with values 1 and 2; values 0 and 3 have no entry. Always
        /// editable.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateProcessModeGridRow(String rawText, int index, int subIndexSignalFunction) {
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));

            DataGridViewRow parameterRow = AddNewRow(grid);

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            PartialByteComboBoxItem[] paritalBytes = new[] {new PartialByteComboBoxItem(Resources.MonitoringMode, 1),
                                                            new PartialByteComboBoxItem(Resources.MasterMode, 2)
                                                           };

            CreatePartialByteGridValueProviderGridRow(parameterRow, rawText, value.DefaultValue, 0x3, paritalBytes, false);
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }
        
        /// <summary>
        /// Combo row whose provider works on an IParameterValue created from the parameter's
        /// default value, rather than on the default value object itself. Always editable.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateBreakTimeGridRow(String rawText, int index, int subIndex) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));
            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            IParameterValue parameterValue = ParameterManager.CreateParameterValue(value, value.DefaultValue, null);

            CustomComboBoxItem[] comboBoxArray = new[] {new CustomComboBoxItem("1 µs", 48),
                                                        new CustomComboBoxItem("2 µs", 96),
                                                        new CustomComboBoxItem("4 µs", 192),
                                                        new CustomComboBoxItem("8 µs", 384),
                                                        new CustomComboBoxItem("16 µs", 768),
                                                        new CustomComboBoxItem("32 µs", 1536),
                                                        new CustomComboBoxItem("48 µs", 2304),
                                                        new CustomComboBoxItem("64 µs", 3072)
                                                     };

            RegisterGridValueProvider(new CustomComboBoxValueProvider(parameterRow.Cells[valueIndex], parameterValue, comboBoxArray));
            parameterRow.Cells[valueIndex].ReadOnly = false;
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }
        
        /// <summary>
        /// Same structure as the idle time row, with six baud rate choices.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateBaudRateGridRow(String rawText, int index, int subIndex) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));
            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            IParameterValue parameterValue = ParameterManager.CreateParameterValue(value, value.DefaultValue, null);

            CustomComboBoxItem[] comboBoxArray = new[] {new CustomComboBoxItem("2 MHz", 24),
                                                        new CustomComboBoxItem("1.5 MHz", 32),
                                                        new CustomComboBoxItem("1 MHz", 48),
                                                        new CustomComboBoxItem("500 kHz", 96),
                                                        new CustomComboBoxItem("250 kHz", 192),
                                                        new CustomComboBoxItem("125 kHz", 384)
                                                     };

            RegisterGridValueProvider(new CustomComboBoxValueProvider(parameterRow.Cells[valueIndex], parameterValue, comboBoxArray));
            parameterRow.Cells[valueIndex].ReadOnly = false;
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }
        
        /// <summary>
        /// Same structure, with 25 choices in which each value is one less than the bit count
        /// shown; for example "24 Bit" has the value 23.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateBitLengthEncoderGridRow(String rawText, int index, int subIndex) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));
            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            IParameterValue parameterValue = ParameterManager.CreateParameterValue(value, value.DefaultValue, null);

            CustomComboBoxItem[] comboBoxArray = new[] {new CustomComboBoxItem("8 Bit", 7),
                                                        new CustomComboBoxItem("9 Bit", 8),
                                                        new CustomComboBoxItem("10 Bit", 9),
                                                        new CustomComboBoxItem("11 Bit", 10),
                                                        new CustomComboBoxItem("12 Bit", 11),
                                                        new CustomComboBoxItem("13 Bit", 12),
                                                        new CustomComboBoxItem("14 Bit", 13),
                                                        new CustomComboBoxItem("15 Bit", 14),
                                                        new CustomComboBoxItem("16 Bit", 15),
                                                        new CustomComboBoxItem("17 Bit", 16),
                                                        new CustomComboBoxItem("18 Bit", 17),
                                                        new CustomComboBoxItem("19 Bit", 18),
                                                        new CustomComboBoxItem("20 Bit", 19),
                                                        new CustomComboBoxItem("21 Bit", 20),
                                                        new CustomComboBoxItem("22 Bit", 21),
                                                        new CustomComboBoxItem("23 Bit", 22),
                                                        new CustomComboBoxItem("24 Bit", 23),
                                                        new CustomComboBoxItem("25 Bit", 24),
                                                        new CustomComboBoxItem("26 Bit", 25),
                                                        new CustomComboBoxItem("27 Bit", 26),
                                                        new CustomComboBoxItem("28 Bit", 27),
                                                        new CustomComboBoxItem("29 Bit", 28),
                                                        new CustomComboBoxItem("30 Bit", 29),
                                                        new CustomComboBoxItem("31 Bit", 30),
                                                        new CustomComboBoxItem("32 Bit", 31)
                                                     };

            RegisterGridValueProvider(new CustomComboBoxValueProvider(parameterRow.Cells[valueIndex], parameterValue, comboBoxArray));
            parameterRow.Cells[valueIndex].ReadOnly = false;
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }
        
        /// <summary>
        /// Shows the bit range between startBitInValue and endBitInValue of the parameter; the S207
        /// layout uses bits 0 to 15.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateExtractedBitsValueGridRow(String rawText, int index, int subIndexSignalFunction, int startBitInValue, int endBitInValue) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            RegisterGridValueProvider(new ExtractedBitsValueProvider(parameterRow.Cells[valueIndex], value.DefaultValue, startBitInValue, endBitInValue));

            parameterRow.Cells[valueIndex].ReadOnly = !value.Attributes.HasWriteAccess();
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        /// <summary>
        /// Combo row that is always read-only and painted with the online read-only colour. Its
        /// provider gets an IParameterValue built from the parameter's default value.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateCustomComoBoxGridRow(String rawText, int index, int subIndex, CustomComboBoxItem[] comboBoxItems) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter value = ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            if (value == null) {
                grid.Rows.Remove(parameterRow);
                return;
            }

            IParameterValue parameterValue = ParameterManager.CreateParameterValue(value, value.DefaultValue, null);

            RegisterGridValueProvider(new CustomComboBoxValueProvider(parameterRow.Cells[valueIndex], parameterValue, comboBoxItems));

            parameterRow.Cells[valueIndex].ReadOnly = true;
            parameterRow.Cells[valueIndex].Style.BackColor = OnlineReadonlyBackColor;
            RegisterParameter(value, parameterRow.Cells[valueIndex]);
        }

        /// <summary>
        /// Shared tail of the partial-byte rows. It sets the title, registers a provider over
        /// bitMask and binds the value cell to the parameter that parameterValue belongs to. The
        /// caller has already added the row and checked that the parameter exists.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreatePartialByteGridValueProviderGridRow(DataGridViewRow row, String rawText, IParameterValue parameterValue, int bitMask, PartialByteComboBoxItem[] partialByteArray, bool readOnly) {
            row.Cells[titleIndex].Value = rawText;
            row.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            RegisterGridValueProvider(new PartialByteGridValueProvider(row.Cells[valueIndex],
                                                                       parameterValue, bitMask, partialByteArray));

            row.Cells[valueIndex].ReadOnly = readOnly;
            RegisterParameter(parameterValue.Parameter, row.Cells[valueIndex]);
        }

        /// <summary>
        /// Computed value row with a unit text. When the parameter is missing it returns before
        /// adding any row. The factor and the constants 0x30 and 0x7FFFFF are passed to the
        /// provider unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        private void CreateMultiplyContentGridRow(String rawText, int index, int subIndexSignalFunction, double valueToBeMultiplied, String unitText) {
            IDevice device = DeviceModuleManager.GetDevice(module);
            IParameter param = ParameterManager.GetParameter(device, new IndexId(index, subIndexSignalFunction));
            if (param == null) {
                return;
            }

            DataGridViewRow parameterRow = AddNewRow(grid);

            parameterRow.Cells[titleIndex].Value = rawText;
            parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
            parameterRow.Cells[unitIndex].Value = unitText;
            parameterRow.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;

            RegisterGridValueProvider(new MultiplyContentGridvalueProvider(parameterRow.Cells[valueIndex], param.DefaultValue, valueToBeMultiplied, 0x30, 0x7FFFFFL, 0x7FFFFFL));
            parameterRow.Cells[valueIndex].ReadOnly = !param.Attributes.HasWriteAccess();
            RegisterParameter(param, parameterRow.Cells[valueIndex]);
        }

        /// <summary>
        /// Difference row for the parameters at (param1, subIndex) and (param2, subIndex). It is
        /// always read-only and is bound to both parameters, so a notification for either one
        /// reaches it.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Usage", "CA2201")]
        [SuppressMessage("Microsoft.Design", "CA1031")]
        private void CreateSubtractContentGridRow(String rawText, int param1, int param2, int subIndex, String unitText) {
            DataGridViewRow parameterRow = AddNewRow(grid);

            try {
                parameterRow.Cells[titleIndex].Value = rawText;
                parameterRow.Cells[titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                parameterRow.Cells[unitIndex].Value = unitText;
                parameterRow.Cells[unitIndex].Style.BackColor = OfflineReadonlyBackColor;

                IDevice device = DeviceModuleManager.GetDevice(module);
                // If either lookup returns null, reading DefaultValue throws
                // NullReferenceException and the catch block removes the row.
                IParameter param1Reference = ParameterManager.GetParameter(device, new IndexId(param1, subIndex));
                IParameter param2Reference = ParameterManager.GetParameter(device, new IndexId(param2, subIndex));

                RegisterGridValueProvider(new SubtractContentGridValueProvider(parameterRow.Cells[valueIndex],
                                                                               param1Reference.DefaultValue,
                                                                               param2Reference.DefaultValue,
                                                                               1f, 0x7FFFFFL));

                parameterRow.Cells[valueIndex].ReadOnly = true;
                RegisterParameter(param1Reference, parameterRow.Cells[valueIndex]);
                RegisterParameter(param2Reference, parameterRow.Cells[valueIndex]);
            } catch (Exception) {
                // Any exception while filling the row removes it, so a half-built row does not
                // stay in the grid.
                grid.Rows.Remove(parameterRow);
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void Dispose(bool disposing) {
            // Unsubscribes everything still subscribed before any list is cleared. This is skipped
            // when no ParameterManager was injected.
            if (disposing && ParameterManager != null) {
                ParameterManager.Unsubscribe(this, subscribedParameters.ToList());
            }

            // The lists and the module reference are cleared only in this branch, that is, when
            // components is not null.
            if (disposing && (components != null)) {
                components.Dispose();
                // The parameter manager subscription is released above, before the lists are
                // cleared.
                subscribedParameters.Clear();
                cellsByParameter.Clear();
                gridValueProviders.Clear();
                module = null;
            }
            // The base control then disposes its child controls, including the grid.
            base.Dispose(disposing);
        }
    }
}
