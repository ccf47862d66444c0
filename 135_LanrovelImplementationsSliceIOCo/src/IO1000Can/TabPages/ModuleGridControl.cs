/*
 * Builds and runs a three-column grid (title, value, unit) of device parameters for one Slice IO
 * module, shown as an add-in tab page. InitTabControl takes the module and gets an
 * IModuleDataAccess strategy for its device description. CreateGrid then picks one layout: first
 * by asking that strategy whether the module is digital, analog, counter or one of five specified
 * module types, and for counters and analog inputs also by the description's encoded type string.
 * Each row builder looks parameters up by index and sub index, binds an IGridValueProvider to a
 * value or unit cell, and records the parameter-to-cell link in cellsByParameter. Subscriptions
 * follow the parameters in the visible rows, and Notify passes incoming values or errors to each
 * linked cell's provider. The mouse and key handlers start and end editing on the grid and on the
 * cell's provider, and note the last provider involved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using PartialByteComboBoxItem = Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages.PartialByteComboBoxItem;
using Lanrovel.Engineering.SliceIO.Contracts.Strategies;
using Lanrovel.Gui.Common;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Implementations.SliceIO.Controls.Common;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    /// <summary>
    /// This class describes the layout and functionality of an DataGridview with different settings for software component "Grid_Layout"
    /// </summary>
    [HelpContextType(HelpTargetContext.Dialog)]
    [HelpDialogReferenceName("HI_00000023")]
    public class ModuleGridControl : BasicDialogHelpControl, IAddInControl, IParameterSubscriber
    {
        #region Constants

        /// <summary>
        /// Back color for headline rows made by CreateGridHeadline. It fills all three cells so the
        /// heading stands apart from section and parameter rows.
        /// </summary>
        private static readonly Color HeadLineBackColor = SystemColors.ControlDark;

        #endregion

        #region Static Fields

        /// <summary>
        /// Back color of title, unit and spacer cells throughout the layouts. The break-time and
        /// serial option rows set the same system color directly. The six colors are internal, so
        /// other types in this assembly can read them.
        /// </summary>
        internal static readonly Color OfflineReadonlyBackColor = SystemColors.Control;

        /// <summary>
        /// Used once in this file, for the selection cell of the S310 layout, which is the only
        /// cell here colored as writable.
        /// </summary>
        internal static readonly Color OfflineWriteableBackColor = SystemColors.Window;

        /// <summary>
        /// Nothing in this file assigns the four online and error colors to a cell.
        /// </summary>
        internal static readonly Color OnlineReadonlyBackColor = Colors.DeviceReadOnlyValue;

        internal static readonly Color OnlineWriteableBackColor = Colors.DeviceValue;

        internal static readonly Color OnlineErrorReadonlyBackColor = Colors.ReadError;

        internal static readonly Color OnlineErrorWriteableBackColor = Colors.WriteError;
        #endregion

        #region Fields

        /// <summary>
        /// Links each parameter to every cell that shows it. One parameter can back several cells,
        /// for example several bit rows reading one byte, or an analog value and unit cell. One
        /// cell can also appear under several parameters, as the two-byte and four-byte rows do, so
        /// a notification for any of them reaches it. Only RegisterParameter fills it; 511 is just
        /// the starting capacity.
        /// </summary>
        private readonly Dictionary<IParameter, List<DataGridViewCell>> cellsByParameter =
                new Dictionary<IParameter, List<DataGridViewCell>>(511);

        /// <summary>
        /// Parameters currently subscribed at the ParameterManager. UpdateParameterSubscription
        /// keeps it equal to the parameters of the visible rows, and SetOffline empties it.
        /// </summary>
        private readonly List<IParameter> subscribedParameters = new List<IParameter>();

        /// <summary>
        /// Every provider made by the row builders, in creation order. GetValueProvider searches it
        /// one by one by cell reference, and UpdateCells and SetOffline walk all of it.
        /// </summary>
        private readonly List<IGridValueProvider> gridValueProviders = new List<IGridValueProvider>();


        #endregion

        #region Constructors and Destructors

        #region Constructor

        /// <summary>
        /// Initializes a new instance of type ModuleGridControl
        /// </summary>
        public ModuleGridControl()
        {
            // Services are injected only when the system manager is initialized, so the Dependency
            // properties can stay null. UpdateParameterSubscription and Dispose check
            // ParameterManager for that case.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            // Creates the grid and wires its events. Columns, rows and subscriptions come later,
            // from InitTabControl.
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        #region Dependency injection

        /// <summary>
        /// Provides the DescriptionManager
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// The strategy manager
        /// </summary>
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager { get; set; }

        /// <summary>
        /// The module manager
        /// </summary>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        /// <summary>
        /// Managing access to parameters.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Manages the connection of the configuration software online and offline
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// Provide action handling.
        /// </summary>
        [Dependency]
        public IActionManager ActionManager { get; set; }

        #endregion

        #region IAddInControl

        /// <summary>
        /// Gets the text to be displayed in the dialog.
        /// </summary>
        public string AddInText
        {
            get
            {
                // The tab caption is a fixed resource string and does not depend on the module.
                return Resources.ModuleConfiguration;
            }
        }

        /// <summary>
        /// Gets a reference to the dialog (to which it can now be cast).
        /// </summary>
        public Control AddInControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets or sets the addin control description.
        /// </summary>
        public IAddInControlDescription AddInControlDescription { get; set; }

        /// <summary>
        /// Gets a value indicating whether licence is required.
        /// </summary>
        public bool LicenceRequired
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Notifies the control if it comes into view of the visible area of the dialog.
        /// </summary>
        public void OnShowAddInControl()
        {
            // Redraws every cell from its provider's current state each time the tab comes into
            // view, so values that arrived while it was hidden appear. Subscriptions are left
            // unchanged.
            this.UpdateCells();
        }

        /// <summary>
        /// Notifies the control if it will be hide from its current position in the visible area of the dialog.
        /// </summary>
        public void OnHideAddInControl()
        {
        }

        #endregion

        #endregion

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Initializes the tab control.
        /// </summary>
        /// <param name="context">the context object of the tab.</param>
        public void InitTabControl(object context)
        {
            // Any context that is not an IDeviceModule, null included, leaves the control without
            // columns, rows or subscriptions.
            this.module = context as IDeviceModule;

            if (this.module == null)
            {
                return;
            }

            // The help provider is fetched from the service locator on each call rather than
            // injected, and is made specific to this module.
            var helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();
            this.HelpProvider = helpProviderFactory.GetDeviceModuleHelpProvider(this.module);

            // The device owning the module decides which description, and so which strategy, is
            // used.
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var deviceDescription = this.DescriptionManager.GetDescription(device);

            // Must be set before CreateGrid, which asks the strategy for every layout decision and
            // offset.
            this.moduleDataAccessStrategy = this.GetModuleDataAccessStrategy(deviceDescription);
            this.CreateGrid();
        }

        /// <summary>
        /// Asks the strategy manager for the IModuleDataAccess registered for the description. A
        /// null result makes CreateGrid fail on its first IsDigital call.
        /// </summary>
        private IModuleDataAccess GetModuleDataAccessStrategy(IDeviceDescription deviceDescription)
        {
            return this.DeviceStrategyManager.GetStrategy<IModuleDataAccess>(deviceDescription);
        }

        /// <summary>
        /// Adds the title, value and unit columns in that order and keeps the index Columns.Add
        /// returns for each. Every row builder addresses cells through titleIndex, valueIndex and
        /// unitIndex, so these must be set before any row is added. Title and unit columns are read
        /// only. The value column is writable at column level, and each value cell then gets its
        /// own ReadOnly flag.
        /// </summary>
        private void CreateColumns(DataGridView dataGridView)
        {
            this.titleColumn = new DataGridViewTextBoxColumn
            {
                Name = Resources.Title,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 220
            };

            this.titleIndex = dataGridView.Columns.Add(this.titleColumn);

            // The value column is a ParameterValueColumn and cannot be sorted, so the row order
            // built by the layout methods stays as built.
            this.valueColumn = new ParameterValueColumn
            {
                Name = Resources.Value,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = false,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = 250
            };

            this.valueIndex = dataGridView.Columns.Add(this.valueColumn);

            this.unitColumn = new DataGridViewTextBoxColumn
            {
                Name = Resources.Unit,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                ReadOnly = true,
                Width = 150
            };

            this.unitIndex = dataGridView.Columns.Add(this.unitColumn);
        }

        private void CreateGrid()
        {
            // BeginInit and EndInit through ISupportInitialize bracket the row creation. The
            // finally block makes EndInit run even when a row builder throws.
            System.ComponentModel.ISupportInitialize schedule = this.grid;
            schedule.BeginInit();
            try
            {
                // Old rows go first; the layout methods then append rows in display order.
                this.grid.Rows.Clear();
                this.CreateColumns(this.grid);

                // The order of tests matters. Digital and analog are checked first, and input wins
                // over output; a digital or analog module that is neither gets only the columns.
                // Counter modules branch again by encoded type in CreateCounterGrid. The five
                // specified module types are tried last, and a module matching none shows an empty
                // grid.
                if (this.moduleDataAccessStrategy.IsDigital(this.module))
                {
                    if (this.moduleDataAccessStrategy.IsInput(this.module))
                    {
                        this.CreateDigitalInputGrid();
                    }
                    else if (this.moduleDataAccessStrategy.IsOutput(this.module))
                    {
                        this.CreateDigitalOutputGrid();
                    }
                }
                else if (this.moduleDataAccessStrategy.IsAnalog(this.module))
                {
                    if (this.moduleDataAccessStrategy.IsInput(this.module))
                    {
                        this.CreateAnalogInputGrid();
                    }
                    else if (this.moduleDataAccessStrategy.IsOutput(this.module))
                    {
                        this.CreateAnalogOutputGrid();
                    }
                }
                else if (this.moduleDataAccessStrategy.IsCounter(this.module))
                {
                    this.CreateCounterGrid();
                }
                else if (this.moduleDataAccessStrategy.IsSpecifiedModule(this.module, SliceIOModuleType.EPM_S_620_R001))
                {
                    this.CreateEpmS620ModuleGrid();
                }
                else if (this.moduleDataAccessStrategy.IsSpecifiedModule(this.module, SliceIOModuleType.EPM_S_310_R001))
                {
                    this.CreateEpmS310ModuleGrid();
                }
                else if (this.moduleDataAccessStrategy.IsSpecifiedModule(this.module, SliceIOModuleType.EPM_S_207_R001))
                {
                    this.CreateEpmS207ModuleGrid();
                }
                else if (this.moduleDataAccessStrategy.IsSpecifiedModule(this.module, SliceIOModuleType.EPM_S_640_R001))
                {
                    this.CreateEpmS640ModuleGrid();
                }
                else if (this.moduleDataAccessStrategy.IsSpecifiedModule(this.module, SliceIOModuleType.EPM_S_650_R001))
                {
                    this.CreateEpmS650ModuleGrid();
                }

                // Draws every cell once from its provider while still inside the init block, so
                // the first display shows default values before any device data arrives.
                this.UpdateCells();
            }
            finally
            {
                schedule.EndInit();
            }

            // Runs after EndInit so the grid's displayed row range is current. It subscribes to
            // the parameters of the rows first in view.
            this.UpdateParameterSubscription();
        }

        /// <summary>
        /// Create a standard grid row with unit in the SliceIO configurator grid.
        /// Has partial access to value cell.
        /// </summary>
        /// <param name="rawText">displayed label text for this row</param>
        /// <param name="highByteIndex">index in high 1 byte of unit</param>
        /// <param name="lowByteIndex">index in low 1 byte of unit</param>
        /// <param name="subIndexSignalFunction">subIndex</param>
        private void CreateBaudrateGridRow(string rawText, int highByteIndex, int lowByteIndex, int subIndexSignalFunction)
        {
            // One value cell driven by two parameters at the same sub index: a high byte and a low
            // byte. HighLowByteGridValueProvider gets both default values and a fixed item list.
            // Both parameters must exist; a missing one throws when its DefaultValue is read,
            // after this row has been added.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            var device = this.DeviceModuleManager.GetDevice(this.module);

            var highBytePart = this.ParameterManager.GetParameter(
                device,
                new IndexId(highByteIndex, subIndexSignalFunction));

            var lowBytePart = this.ParameterManager.GetParameter(
                device,
                new IndexId(lowByteIndex, subIndexSignalFunction));

            // Each item pairs the shown text with a high byte and a low byte value; for example
            // the 125 kHz item carries 1 and 128. The texts are fixed here and not taken from
            // resources.
            var items = new HighLowByteComboBoxItem[]
            {
                    new HighLowByteComboBoxItem("2 MHz", 0, 24),
                    new HighLowByteComboBoxItem("1,5 MHz", 0, 32),
                    new HighLowByteComboBoxItem("1 MHz", 0, 48),
                    new HighLowByteComboBoxItem("500 kHz", 0, 96),
                    new HighLowByteComboBoxItem("250 kHz", 0, 192),
                    new HighLowByteComboBoxItem("125 kHz", 1, 128)
            };

            this.RegisterGridValueProvider(new HighLowByteGridValueProvider(
                newRow.Cells[this.valueIndex],
                highBytePart.DefaultValue,
                lowBytePart.DefaultValue,
                items));

            // The cell is writable whatever write attributes the two parameters have.
            newRow.Cells[this.valueIndex].ReadOnly = false;

            // Both byte parameters point to the same cell, so a notification for either one
            // refreshes the combined display.
            this.RegisterParameter(highBytePart, newRow.Cells[this.valueIndex]);
            this.RegisterParameter(lowBytePart, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates a grid line for bit counter value.
        /// </summary>
        /// <param name="rawText">displayed name of line.</param>
        /// <param name="index">index in user area.</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        /// <param name="bitValue">the value of bit <c>false</c> or <c>true</c></param>
        /// <param name="value0Text">text in cell if bit value is 0</param>
        /// <param name="value1Text">text in cell if bit value is 1</param>
        private DataGridViewRow CreateBitValueCounterGridRow(string rawText, int index, int subIndexSignalFunction, int bitValue, string value0Text, string value1Text)
        {
            // Returns the row so callers such as CreateEpmS310ModuleGrid can collect it and
            // override its ReadOnly flag. bitValue goes to BitGridValueProvider as a bit number;
            // for example 7 picks the gate-function bit in the counter layouts. value0Text and
            // value1Text label the two states of that bit.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndexSignalFunction));

            this.RegisterGridValueProvider(new BitGridValueProvider(
                newRow.Cells[this.valueIndex],
                parameter.DefaultValue,
                bitValue,
                value0Text,
                value1Text));

            // Writability follows the parameter's write attribute. A missing parameter throws at
            // DefaultValue above, leaving the added row with no provider.
            newRow.Cells[this.valueIndex].ReadOnly = !parameter.Attributes.HasWriteAccess();

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);

            return newRow;
        }

        /// <summary>
        /// Creates a grid line for bit counter value.
        /// </summary>
        /// <param name="newRow">display the value of the comboBoxItems in this row</param>
        /// <param name="rawText">displayed name of line</param>
        /// <param name="parameterValue">parameter index in user area</param>
        /// <param name="bitMask">mask of bits witch belong to comboBoxItem</param>
        /// <param name="partialByteArray">combo box items</param>
        /// <param name="readOnly">is partialByte read only</param>
        private void CreatePartialByteGridValueProviderGridRow(
                DataGridViewRow newRow,
                string rawText,
                IParameterValue parameterValue,
                int bitMask,
                PartialByteComboBoxItem[] partialByteArray,
                bool readOnly)
        {
            // Fills a row the caller has already added. The provider gets the parameter value, the
            // mask and the items. The masks used in this file pick groups of bits: 112 covers bits
            // 4 to 6, where the reset items 16, 48 and 80 lie.
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            this.RegisterGridValueProvider(new PartialByteGridValueProvider(
                newRow.Cells[this.valueIndex], 
                parameterValue, 
                bitMask, 
                partialByteArray));

            newRow.Cells[this.valueIndex].ReadOnly = readOnly;

            // Links the cell to the parameter behind the passed value, so the row builders that
            // call this need no separate link.
            this.RegisterParameter(parameterValue.Parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Create a standard grid row with unit in the SliceIO configurator grid, which multiply it content by the given value.
        /// </summary>
        /// <param name="rawText">displayed label text for this row</param>
        /// <param name="index">index in user area</param>
        /// <param name="subIndex">sub index in user area</param>
        /// <param name="valueToBeMultiplied">value to be multiplied with the raw value</param>
        /// <param name="unitText">displayed unit text for this value</param>
        private void CreateMultiplyContentGridRow(string rawText, int index, int subIndex, double valueToBeMultiplied, string unitText)
        {
            // The lookup comes before any row is added, so a missing parameter leaves no empty
            // line. Only the S620 pulse-length row uses this overload.
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndex));

            if (parameter == null)
            {
                return;
            }

            var newRow = AddNewRow(this.grid);

            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            newRow.Cells[this.unitIndex].Value = unitText;
            newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;

            // The provider gets the same three trailing constants as in the four-byte overload
            // below, so both kinds of multiply row are set up alike.
            this.RegisterGridValueProvider(new MultiplyContentGridvalueProvider(
                newRow.Cells[this.valueIndex],
                parameter.DefaultValue,
                valueToBeMultiplied,
                48,
                8388607,
                8388607));

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
            // Always writable, whatever the parameter's attributes.
            newRow.Cells[this.valueIndex].ReadOnly = false;
        }

        /// <summary>
        /// Create a standard grid row with unit in the SliceIO configurator grid, which multiply it content by the given value.
        /// </summary>
        /// <param name="rawText">displayed label text for this row</param>
        /// <param name="byte0">index in most significant byte</param>
        /// <param name="byte1">index in second most significant byte</param>
        /// <param name="byte2">index in third most significant byte</param>
        /// <param name="byte3">index in least significant byte</param>
        /// <param name="subIndexSignalFunction">sub index in user area</param>
        /// <param name="factor">value to be multiplied with the raw value</param>
        /// <param name="unitText">displayed unit text for this value</param>
        private void CreateMultiplyContentGridRow(string rawText, int byte0, int byte1, int byte2, int byte3, int subIndexSignalFunction, double factor, string unitText)
        {
            // The row is added first and the whole build sits in a try block. Any exception, such
            // as a missing byte parameter whose DefaultValue is read, removes the half-built row.
            // byte0 is the most significant byte and byte3 the least; the S620 layout passes
            // 12547, 12546, 12545 and 12544 for its first channel.
            var newRow = AddNewRow(this.grid);
            try
            {
                newRow.Cells[this.titleIndex].Value = rawText;
                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

                newRow.Cells[this.unitIndex].Value = unitText;
                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;

                var device = this.DeviceModuleManager.GetDevice(this.module);

                var leastSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte3, subIndexSignalFunction));

                var thirdMostSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte2, subIndexSignalFunction));

                var secondMostSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte1, subIndexSignalFunction));

                var mostSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte0, subIndexSignalFunction));

                // The provider receives the bytes least significant first, the reverse of this
                // method's parameter order.
                this.RegisterGridValueProvider(new FourByteToWordMultiplyGridValueProvider(
                    newRow.Cells[this.valueIndex],
                    leastSignificantByte.DefaultValue,
                    thirdMostSignificantByte.DefaultValue,
                    secondMostSignificantByte.DefaultValue,
                    mostSignificantByte.DefaultValue,
                    factor,
                    48,
                    8388607, 
                    8388607));

                newRow.Cells[this.valueIndex].ReadOnly = false;
                
                // All four byte parameters point to the one cell, so a change in any byte
                // refreshes the combined value.
                this.RegisterParameter(leastSignificantByte, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(thirdMostSignificantByte, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(secondMostSignificantByte, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(mostSignificantByte, newRow.Cells[this.valueIndex]);
            }
            catch (Exception)
            {
                this.grid.Rows.Remove(newRow);
            }
        }

        /// <summary>
        /// Create a standard grid row with unit in the SliceIO configurator grid by substract two other values from each other.
        /// </summary>
        /// <param name="rawText">displayed label text for this row</param>
        /// <param name="byte0">index in most significant byte</param>
        /// <param name="byte1">index in second most significant byte</param>
        /// <param name="byte2">index in third most significant byte</param>
        /// <param name="byte3">index in least significant byte</param>
        /// <param name="index5620">index in user area</param>
        /// <param name="subIndexSignalFunction">sub index in user area</param>
        /// <param name="subIndex5620">sub index 5620 PWM</param>
        /// <param name="unitText">displayed unit text for this value</param>
        private void CreateSubtractContentGridRow(string rawText, int byte0, int byte1, int byte2, int byte3, int index5620, int subIndexSignalFunction, int subIndex5620, string unitText)
        {
            // Builds a row from five parameters: four bytes forming one value, byte0 most
            // significant, plus a separate parameter at index5620 and subIndex5620. The S620
            // layout uses it for pulse pause, with the same cycle-length bytes and the same 22048
            // parameter as its pulse-length row. As in the four-byte multiply overload, any
            // exception removes the row.
            var newRow = AddNewRow(this.grid);
            try
            {
                newRow.Cells[this.titleIndex].Value = rawText;
                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

                newRow.Cells[this.unitIndex].Value = unitText;
                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;

                var device = this.DeviceModuleManager.GetDevice(this.module);

                var overall5620 = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(index5620, subIndex5620));

                var leastSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte3, subIndexSignalFunction));

                var thirdMostSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte2, subIndexSignalFunction));

                var secondMostSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte1, subIndexSignalFunction));

                var mostSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte0, subIndexSignalFunction));

                this.RegisterGridValueProvider(new SubtractContentGridValueProvider(
                    newRow.Cells[this.valueIndex],
                    leastSignificantByte.DefaultValue,
                    thirdMostSignificantByte.DefaultValue,
                    secondMostSignificantByte.DefaultValue,
                    mostSignificantByte.DefaultValue,
                    overall5620.DefaultValue,
                    1,
                    8388607));

                // Always read only, unlike the two multiply rows, which are always writable.
                newRow.Cells[this.valueIndex].ReadOnly = true;
                
                // All five parameters point to the cell, so a notification for the single
                // parameter or for any byte refreshes it.
                this.RegisterParameter(overall5620, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(leastSignificantByte, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(thirdMostSignificantByte, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(secondMostSignificantByte, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(mostSignificantByte, newRow.Cells[this.valueIndex]);
            }
            catch (Exception)
            {
                this.grid.Rows.Remove(newRow);
            }
        }
        /// <summary>
        /// create standard grid line;
        /// </summary>
        /// <param name="headline">Text in first column</param>
        private void CreateGridHeadline(string headline)
        {
            // Column headers are hidden, so this row serves as the table heading. The unit cell
            // shows the Unit caption, and all three cells are read only with the headline color.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = headline;
            newRow.Cells[this.titleIndex].Style.BackColor = HeadLineBackColor;
            newRow.Cells[this.valueIndex].Style.BackColor = HeadLineBackColor;
            newRow.Cells[this.unitIndex].Value = Resources.Unit;
            newRow.Cells[this.unitIndex].Style.BackColor = HeadLineBackColor;
            newRow.Cells[this.titleIndex].ReadOnly = true;
            newRow.Cells[this.valueIndex].ReadOnly = true;
            newRow.Cells[this.unitIndex].ReadOnly = true;
        }

        private void CreateChannelHeadline(string headline)
        {
            // Section heading inside the grid, such as module configuration, a channel or a
            // counter. Value and unit stay blank, and no parameter or provider is attached, so it
            // never changes after creation.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = headline;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            newRow.Cells[this.valueIndex].Value = string.Empty;
            newRow.Cells[this.valueIndex].Style.BackColor = OfflineReadonlyBackColor;

            newRow.Cells[this.unitIndex].Value = string.Empty;
            newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;

            newRow.Cells[this.titleIndex].ReadOnly = true;
            newRow.Cells[this.valueIndex].ReadOnly = true;
            newRow.Cells[this.unitIndex].ReadOnly = true;
        }

        private void CreateFreeLine()
        {
            // Blank read-only spacer row with no provider, placed between sections.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
            newRow.Cells[this.valueIndex].Style.BackColor = OfflineReadonlyBackColor;
            newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
            newRow.Cells[this.titleIndex].ReadOnly = true;
            newRow.Cells[this.valueIndex].ReadOnly = true;
            newRow.Cells[this.unitIndex].ReadOnly = true;
        }

        /// <summary>
        /// Adds three empty strings, one per column made by CreateColumns, and returns the row
        /// object. Callers work on the returned row rather than on an index, which is how the
        /// builders can later remove exactly that row.
        /// </summary>
        private static DataGridViewRow AddNewRow(DataGridView gridView)
        {
            var index = gridView.Rows.Add(string.Empty, string.Empty, string.Empty);
            return gridView.Rows[index];
        }

        /// <summary>
        /// creates the Digital Input Grid.
        /// </summary>
        private void CreateDigitalInputGrid()
        {
            // Digital rows have no units, so the unit column is hidden.
            this.unitColumn.Visible = false;

            var rawText = Resources.DigitalInput;
            // channelOffset is added to each channel number before the sub index and bit are
            // worked out.
            var channelOffset = this.moduleDataAccessStrategy.GetChannelOffset(this.module);
            this.CreateGridHeadline(rawText);

            // GetNumberOfChannels is called again at every loop test.
            for (var index = 0; index < this.moduleDataAccessStrategy.GetNumberOfChannels(this.module); index++)
            {
                this.CreateFreeLine();
                this.CreateChannelHeadline(string.Format("{0} {1}", rawText, index + 1));

                // Eight channels share one sub index. With channelOffset 3 and loop index 6,
                // parameterIndex is 9, the sub index is 9 / 8 + 1 = 2 and the bit is 9 % 8 = 1.
                // bitMask holds a bit number, passed to BitGridValueProvider where
                // CreateBitValueCounterGridRow passes its bit.
                var parameterIndex = channelOffset + index;
                var subIndexParameterProcessData = parameterIndex / 8 + 1;
                var bitMask = parameterIndex % 8;
                var device = this.DeviceModuleManager.GetDevice(this.module);
                var parameterCurrentValue = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(24576, subIndexParameterProcessData));

                // Each row is built only if its parameter exists, so a module lacking an index
                // just shows fewer rows.
                if (parameterCurrentValue != null)
                {
                    var newRow = AddNewRow(this.grid);
                    newRow.Cells[this.titleIndex].Value = Resources.ChannelState;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    this.RegisterGridValueProvider(new BitGridValueProvider(
                        newRow.Cells[this.valueIndex],
                        parameterCurrentValue.DefaultValue,
                        bitMask,
                        false.ToString(),
                        true.ToString()));

                    // In this layout the state row is always read only and the inverting row
                    // always writable. Neither looks at the parameter's write attribute, unlike
                    // the digital output rows.
                    newRow.Cells[this.valueIndex].ReadOnly = true;

                    this.RegisterParameter(parameterCurrentValue, newRow.Cells[this.valueIndex]);
                }

                var parameterMask = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(24578, subIndexParameterProcessData));

                if (parameterMask != null)
                {
                    var newRow = AddNewRow(this.grid);
                    newRow.Cells[this.titleIndex].Value = Resources.ChannelInverting;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

                    this.RegisterGridValueProvider(new BitGridValueProvider(
                        newRow.Cells[this.valueIndex],
                        parameterMask.DefaultValue,
                        bitMask,
                        false.ToString(),
                        true.ToString()));

                    newRow.Cells[this.valueIndex].ReadOnly = false;

                    this.RegisterParameter(parameterMask, newRow.Cells[this.valueIndex]);
                }
            }
        }

        /// <summary>
        /// creates the Digital Output Grid.
        /// </summary>
        private void CreateDigitalOutputGrid()
        {
            this.unitColumn.Visible = false;

            var rawText = Resources.DigitalOutput;
            // Same per-channel sub index and bit as the digital input grid. Each channel gets up
            // to four rows, and each row's writability comes from its parameter's write attribute.
            var channelOffset = this.moduleDataAccessStrategy.GetChannelOffset(this.module);

            this.CreateGridHeadline(rawText);

            for (var index = 0; index < this.moduleDataAccessStrategy.GetNumberOfChannels(this.module); index++)
            {
                this.CreateFreeLine();
                this.CreateChannelHeadline(string.Format("{0} {1}", rawText, index + 1));

                var parameterIndex = channelOffset + index;
                var subIndexParameterProcessData = parameterIndex / 8 + 1;
                var bitMask = parameterIndex % 8;
                var device = this.DeviceModuleManager.GetDevice(this.module);

                // Index 25088 gives the state row, 25090 the inverting row, 25094 the error-state
                // selection and 25095 the error state. All four use the same bit number for a
                // given channel.
                var parameterCurrentValue = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(25088, subIndexParameterProcessData));

                if (parameterCurrentValue != null)
                {
                    var newRow = AddNewRow(this.grid);
                
                    newRow.Cells[this.titleIndex].Value = Resources.ChannelState;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    this.RegisterGridValueProvider(new BitGridValueProvider(
                        newRow.Cells[this.valueIndex],
                        parameterCurrentValue.DefaultValue,
                        bitMask,
                        false.ToString(),
                        true.ToString()));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterCurrentValue.Attributes.HasWriteAccess();

                    this.RegisterParameter(parameterCurrentValue, newRow.Cells[this.valueIndex]);
                }

                var parameterMask = this.ParameterManager.GetParameter(
                        device,
                        new IndexId(25090, subIndexParameterProcessData));

                if (parameterMask != null)
                {
                    var newRow = AddNewRow(this.grid);
                    
                    newRow.Cells[this.titleIndex].Value = Resources.ChannelInverting;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

                    this.RegisterGridValueProvider(new BitGridValueProvider(
                        newRow.Cells[this.valueIndex],
                        parameterMask.DefaultValue,
                        bitMask,
                        false.ToString(),
                        true.ToString()));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterMask.Attributes.HasWriteAccess();

                    this.RegisterParameter(parameterMask, newRow.Cells[this.valueIndex]);
                }

                var parameterErrorSelect = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(25094, subIndexParameterProcessData));

                if (parameterErrorSelect != null)
                {
                    var newRow = AddNewRow(this.grid);
                    
                    newRow.Cells[this.titleIndex].Value = Resources.ErrorStateSelection;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

                    // The error-state selection row labels its two bit values with resource texts
                    // rather than False and True.
                    this.RegisterGridValueProvider(new BitGridValueProvider(
                        newRow.Cells[this.valueIndex],
                        parameterErrorSelect.DefaultValue,
                        bitMask,
                        Resources.ErrorStateSelection0,
                        Resources.ErrorStateSelection1));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterErrorSelect.Attributes.HasWriteAccess();

                    this.RegisterParameter(parameterErrorSelect, newRow.Cells[this.valueIndex]);
                }

                var parameterErrorState = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(25095, subIndexParameterProcessData));

                if (parameterErrorState != null)
                {
                    var newRow = AddNewRow(this.grid);

                    newRow.Cells[this.titleIndex].Value = Resources.ErrorState;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

                    this.RegisterGridValueProvider(new BitGridValueProvider(
                        newRow.Cells[this.valueIndex],
                        parameterErrorState.DefaultValue,
                        bitMask,
                        false.ToString(),
                        true.ToString()));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterErrorState.Attributes.HasWriteAccess();
                    
                    this.RegisterParameter(parameterErrorState, newRow.Cells[this.valueIndex]);
                }
            }
        }

        /// <summary>
        /// creates the Analog Input Grid.
        /// </summary>
        private void CreateAnalogInputGrid()
        {
            // Analog rows show a unit, taken per channel from the function parameter.
            this.unitColumn.Visible = true;

            var rawText = Resources.AnalogInput;
            var channelOffset = this.moduleDataAccessStrategy.GetChannelOffset(this.module);
            // The strategy's module offset plus one. It is the sub index used for every
            // configuration parameter of this module.
            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;
            var channelNumber = this.moduleDataAccessStrategy.GetNumberOfChannels(this.module);

            // start index in user area of modul configuration
            var indexModuleConfiguration = 12544;

            // number of sub indexes for analog configuration per channel
            var analogSubIndexNumber = 1;
            // The defaults above (index 12544, one index per channel, channel count from the
            // strategy) apply to every encoded type not listed below. The cases override them
            // before the channel loop reads them.
            this.CreateGridHeadline(rawText);

            // With no description no module-configuration section is built, but the channel loop
            // still runs with the defaults.
            var description = this.DescriptionManager.GetDescription(this.module);
            if (description != null)
            {
                var deviceTypeAsString = description.Identity.EncodedType;
                switch (deviceTypeAsString)
                {
                    // Type 1030 fixes the count at four channels and steps six indexes per channel
                    // from 12550, so channel 2 (loop index 1) reads its function at 12550 + 1 * 6
                    // = 12556. Its configuration section adds an operation-mode row from 12548
                    // before the accept row.
                    case "1030":
                        {
                            // start index in user area of modul configuration
                            indexModuleConfiguration = 12550;

                            // number of sub indexes for analog configuration per channel
                            analogSubIndexNumber = 6;

                            channelNumber = 4;

                            this.CreateFreeLine();
                            this.CreateChannelHeadline(Resources.ModuleConfiguration);

                            var device = this.DeviceModuleManager.GetDevice(this.module);
                            var parameterOperationMode = this.ParameterManager.GetParameter(
                                device,
                                new IndexId(12548, subIndexUserArea));

                            if (parameterOperationMode != null)
                            {
                                var newRow = AddNewRow(this.grid);
                                newRow.Cells[this.titleIndex].Value = parameterOperationMode.DisplayName;
                                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                                this.RegisterGridValueProvider(
                                    new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOperationMode.DefaultValue));
                                newRow.Cells[this.valueIndex].ReadOnly = !parameterOperationMode.Attributes.HasWriteAccess();
                                // Tag carries the parameter on the cell; nothing in this class
                                // reads it back.
                                newRow.Cells[this.valueIndex].Tag = parameterOperationMode;
                                this.RegisterParameter(parameterOperationMode, newRow.Cells[this.valueIndex]);
                            }

                            // Index 12799 at sub index 0 is the same parameter
                            // CreateAcceptModuleParameterGrid shows. Here it is built inline in
                            // every branch, and with a Tag.
                            var parameterOffset = this.ParameterManager.GetParameter(
                                device,
                                new IndexId(12799, 0));

                            if (parameterOffset != null)
                            {
                                var newRow = AddNewRow(this.grid);
                                newRow.Cells[this.titleIndex].Value = parameterOffset.DisplayName;
                                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                                this.RegisterGridValueProvider(
                                    new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOffset.DefaultValue));
                                newRow.Cells[this.valueIndex].ReadOnly = !parameterOffset.Attributes.HasWriteAccess();
                                newRow.Cells[this.valueIndex].Tag = parameterOffset;
                                this.RegisterParameter(parameterOffset, newRow.Cells[this.valueIndex]);
                            }

                            break;
                        }
                    // Type 1027 uses the same start of 12550 and step of six as 1030. It keeps the
                    // strategy's channel count and adds a second mode row from 12549.
                    case "1027":
                        {
                            indexModuleConfiguration = 12550;
                            analogSubIndexNumber = 6;

                            this.CreateFreeLine();
                            this.CreateChannelHeadline(Resources.ModuleConfiguration);

                            var device = this.DeviceModuleManager.GetDevice(this.module);
                            var parameterOperationMode = this.ParameterManager.GetParameter(
                                device,
                                new IndexId(12548, subIndexUserArea));

                            if (parameterOperationMode != null)
                            {
                                var newRow = AddNewRow(this.grid);
                                newRow.Cells[this.titleIndex].Value = parameterOperationMode.DisplayName;
                                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                                this.RegisterGridValueProvider(
                                    new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOperationMode.DefaultValue));
                                newRow.Cells[this.valueIndex].ReadOnly = !parameterOperationMode.Attributes.HasWriteAccess();
                                newRow.Cells[this.valueIndex].Tag = parameterOperationMode;
                                this.RegisterParameter(parameterOperationMode, newRow.Cells[this.valueIndex]);
                            }

                            // The variable is reused for the mode parameter at 12549. The first
                            // row keeps its own provider and link, so reusing the variable does
                            // not touch it.
                            parameterOperationMode = this.ParameterManager.GetParameter(
                                device,
                                new IndexId(12549, subIndexUserArea));

                            if (parameterOperationMode != null)
                            {
                                var newRow = AddNewRow(this.grid);
                                newRow.Cells[this.titleIndex].Value = parameterOperationMode.DisplayName;
                                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                                this.RegisterGridValueProvider(
                                    new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOperationMode.DefaultValue));
                                newRow.Cells[this.valueIndex].ReadOnly = !parameterOperationMode.Attributes.HasWriteAccess();
                                newRow.Cells[this.valueIndex].Tag = parameterOperationMode;
                                this.RegisterParameter(parameterOperationMode, newRow.Cells[this.valueIndex]);
                            }

                            var parameterOffset = this.ParameterManager.GetParameter(
                                device,
                                new IndexId(12799, 0));

                            if (parameterOffset != null)
                            {
                                var newRow = AddNewRow(this.grid);
                                newRow.Cells[this.titleIndex].Value = parameterOffset.DisplayName;
                                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                                this.RegisterGridValueProvider(
                                    new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOffset.DefaultValue));
                                newRow.Cells[this.valueIndex].ReadOnly = !parameterOffset.Attributes.HasWriteAccess();
                                newRow.Cells[this.valueIndex].Tag = parameterOffset;
                                this.RegisterParameter(parameterOffset, newRow.Cells[this.valueIndex]);
                            }

                            break;
                        }

                    // Types 1035 and 1036 start at 12548, step six indexes per channel, and show
                    // only the accept row in their configuration section.
                    case "1035":
                    case "1036":
                        {
                            // start index in user area of modul configuration
                            indexModuleConfiguration = 12548;

                            // number of sub indexes for analog configuration per channel
                            analogSubIndexNumber = 6;

                            this.CreateFreeLine();
                            this.CreateChannelHeadline(Resources.ModuleConfiguration);

                            var device = this.DeviceModuleManager.GetDevice(this.module);
                            var parameterOffset = this.ParameterManager.GetParameter(
                                device,
                                new IndexId(12799, 0));

                            if (parameterOffset != null)
                            {
                                var newRow = AddNewRow(this.grid);
                                newRow.Cells[this.titleIndex].Value = parameterOffset.DisplayName;
                                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                                this.RegisterGridValueProvider(
                                    new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOffset.DefaultValue));
                                newRow.Cells[this.valueIndex].ReadOnly = !parameterOffset.Attributes.HasWriteAccess();
                                newRow.Cells[this.valueIndex].Tag = parameterOffset;
                                this.RegisterParameter(parameterOffset, newRow.Cells[this.valueIndex]);
                            }

                            break;
                        }

                    // Unlisted types keep index 12544 and a step of one, so channel n reads index
                    // 12544 + n - 1.
                    default:
                        {
                            this.CreateFreeLine();
                            this.CreateChannelHeadline(Resources.ModuleConfiguration);

                            var device = this.DeviceModuleManager.GetDevice(this.module);
                            var parameterOffset = this.ParameterManager.GetParameter(
                                device,
                                new IndexId(12799, 0));

                            if (parameterOffset != null)
                            {
                                var newRow = AddNewRow(this.grid);
                                newRow.Cells[this.titleIndex].Value = parameterOffset.DisplayName;
                                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                                this.RegisterGridValueProvider(
                                    new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOffset.DefaultValue));
                                newRow.Cells[this.valueIndex].ReadOnly = !parameterOffset.Attributes.HasWriteAccess();
                                newRow.Cells[this.valueIndex].Tag = parameterOffset;
                                this.RegisterParameter(parameterOffset, newRow.Cells[this.valueIndex]);
                            }

                            break;
                        }
                }
            }

            for (var index = 0; index < channelNumber; index++)
            {
                this.CreateFreeLine();
                this.CreateChannelHeadline(string.Format("{0} {1}", rawText, index + 1));

                // Default layout, loop index 2: analogIndex is 12544 + 2 * 1 = 12546, and with
                // channelOffset 4 the process-data sub index is 4 + 2 + 1 = 7.
                var analogIndex = indexModuleConfiguration + (index * analogSubIndexNumber);
                var subIndexProcessData = channelOffset + index + 1;
                var device = this.DeviceModuleManager.GetDevice(this.module);
                var parameterChannelState = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(25601, subIndexProcessData));
                var parameterFunction = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(analogIndex, subIndexUserArea));

                // The state row needs both parameters. The provider gets the channel state as the
                // value plus the function parameter, and the cell's writability follows the
                // function parameter.
                if (parameterChannelState != null && parameterFunction != null)
                {
                    var newRow = AddNewRow(this.grid);
                    newRow.Cells[this.titleIndex].Value = Resources.ChannelState;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    this.RegisterGridValueProvider(
                        new AnalogValueGridValueProvider(
                            newRow.Cells[this.valueIndex],
                            parameterChannelState.DefaultValue,
                            parameterFunction.DefaultValue));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterFunction.Attributes.HasWriteAccess();
                    newRow.Cells[this.valueIndex].Tag = parameterChannelState;

                    // Only the state parameter is linked to the value cell. The function parameter
                    // is linked to the unit cell below, so a change in the function refreshes the
                    // unit through that cell's own provider.
                    this.RegisterParameter(parameterChannelState, newRow.Cells[this.valueIndex]);

                    this.RegisterGridValueProvider(
                        new AnalogChannelUnitGridValueProvider(newRow.Cells[this.unitIndex], parameterFunction.DefaultValue));
                    newRow.Cells[this.unitIndex].ReadOnly = true;
                    newRow.Cells[this.unitIndex].Tag = parameterFunction;
                    newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;

                    this.RegisterParameter(parameterFunction, newRow.Cells[this.unitIndex]);
                }

                // Same index and sub index as parameterFunction, so this signal-function row and
                // the unit cell above follow one parameter.
                var parameterSignalFunction = this.ParameterManager.GetParameter(
                        device,
                        new IndexId(analogIndex, subIndexUserArea));

                if (parameterSignalFunction != null)
                {
                    var newRow = AddNewRow(this.grid);
                    
                    newRow.Cells[this.titleIndex].Value = Resources.SignalFunction;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                    this.RegisterGridValueProvider(
                        new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterSignalFunction.DefaultValue));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterSignalFunction.Attributes.HasWriteAccess();
                    newRow.Cells[this.valueIndex].Tag = parameterSignalFunction;

                    this.RegisterParameter(parameterSignalFunction, newRow.Cells[this.valueIndex]);
                }
            }
        }

        /// <summary>
        /// creates the Analog Output Grid.
        /// </summary>
        private void CreateAnalogOutputGrid()
        {
            // Sections are the accept row, then per channel a state row, a signal-function row and
            // two error rows. Unlike the input grid, nothing depends on the encoded type.
            this.unitColumn.Visible = true;

            var rawText = Resources.AnalogOutput;
            var channelOffset = this.moduleDataAccessStrategy.GetChannelOffset(this.module);
            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;
            

            this.CreateGridHeadline(rawText);
            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameterOffset = this.ParameterManager.GetParameter(
                device,
                new IndexId(12799, 0));

            if (parameterOffset != null)
            {
                var newRow = AddNewRow(this.grid);
                newRow.Cells[this.titleIndex].Value = parameterOffset.DisplayName;
                newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                this.RegisterGridValueProvider(new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOffset.DefaultValue));
                newRow.Cells[this.valueIndex].ReadOnly = !parameterOffset.Attributes.HasWriteAccess();
                newRow.Cells[this.valueIndex].Tag = parameterOffset;
                this.RegisterParameter(parameterOffset, newRow.Cells[this.valueIndex]);
            }

            for (var index = 0; index < this.moduleDataAccessStrategy.GetNumberOfChannels(this.module); index++)
            {
                this.CreateFreeLine();
                this.CreateChannelHeadline(string.Format("{0} {1}", rawText, index + 1));

                // Output function indexes step by one from 12546. The two process-data sub indexes
                // are always equal; channelOffset 2 and loop index 0 give 3 for both.
                var analogIndex = 12546 + index;
                var subIndexProcessData = channelOffset + index + 1;
                var subIndexProcessData5620 = channelOffset + index + 1;

                var parameterChannelState = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(25617, subIndexProcessData5620));

                var parameterFunction = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(analogIndex, subIndexUserArea));

                if (parameterChannelState != null && parameterFunction != null)
                {
                    var newRow = AddNewRow(this.grid);
                    
                    newRow.Cells[this.titleIndex].Value = Resources.ChannelState;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    this.RegisterGridValueProvider(
                        new AnalogValueGridValueProvider(
                            newRow.Cells[this.valueIndex],
                            parameterChannelState.DefaultValue,
                            parameterFunction.DefaultValue));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterFunction.Attributes.HasWriteAccess();
                    newRow.Cells[this.valueIndex].Tag = parameterChannelState;

                    this.RegisterParameter(parameterChannelState, newRow.Cells[this.valueIndex]);

                    this.RegisterGridValueProvider(
                        new AnalogChannelUnitGridValueProvider(newRow.Cells[this.unitIndex], parameterFunction.DefaultValue));
                    newRow.Cells[this.unitIndex].ReadOnly = true;
                    newRow.Cells[this.unitIndex].Tag = parameterFunction;
                    newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;

                    this.RegisterParameter(parameterFunction, newRow.Cells[this.unitIndex]);
                }

                var parameterSignalFunction = this.ParameterManager.GetParameter(
                        device,
                        new IndexId(analogIndex, subIndexUserArea));

                if (parameterSignalFunction != null)
                {
                    var newRow = AddNewRow(this.grid);
                    
                    newRow.Cells[this.titleIndex].Value = Resources.SignalFunction;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                    this.RegisterGridValueProvider(
                        new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterSignalFunction.DefaultValue));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterSignalFunction.Attributes.HasWriteAccess();
                    newRow.Cells[this.valueIndex].Tag = parameterSignalFunction;
                    
                    this.RegisterParameter(parameterSignalFunction, newRow.Cells[this.valueIndex]);
                }

                // Error rows here use indexes 25667 and 25668 with the per-channel sub index and
                // the default provider, not bit providers as in the digital output grid.
                var parameterErrorStateSelection = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(25667, subIndexProcessData));

                if (parameterErrorStateSelection != null)
                {
                    var newRow = AddNewRow(this.grid);

                    newRow.Cells[this.titleIndex].Value = Resources.ErrorStateSelection;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                    this.RegisterGridValueProvider(
                        new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterErrorStateSelection.DefaultValue));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterErrorStateSelection.Attributes.HasWriteAccess();
                    newRow.Cells[this.valueIndex].Tag = parameterErrorStateSelection;
                    
                    this.RegisterParameter(parameterErrorStateSelection, newRow.Cells[this.valueIndex]);
                }

                var parameterErrorState = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(25668, subIndexProcessData));

                if (parameterErrorState != null)
                {
                    var newRow = AddNewRow(this.grid);

                    newRow.Cells[this.titleIndex].Value = Resources.ErrorState;
                    newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
                    newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
                    this.RegisterGridValueProvider(
                        new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterErrorState.DefaultValue));

                    newRow.Cells[this.valueIndex].ReadOnly = !parameterErrorState.Attributes.HasWriteAccess();
                    newRow.Cells[this.valueIndex].Tag = parameterErrorState;

                    this.RegisterParameter(parameterErrorState, newRow.Cells[this.valueIndex]);
                }
            }
        }

        /// <summary>
        /// Registers the grid value provider.
        /// </summary>
        /// <param name="gridValueProvider">The grid value provider.</param>
        private void RegisterGridValueProvider(IGridValueProvider gridValueProvider)
        {
            // Null is ignored. Contains uses the provider's equality, so a provider equal to one
            // already listed is not added twice.
            if (gridValueProvider == null)
            {
                return;
            }

            if (this.gridValueProviders.Contains(gridValueProvider))
            {
                return;
            }

            this.gridValueProviders.Add(gridValueProvider);
        }

        /// <summary>
        /// Gets the value provider.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <returns>The value provider for the datagrid cell.</returns>
        private IGridValueProvider GetValueProvider(DataGridViewCell cell)
        {
            // Returns the first provider bound to this exact cell, or null. Where several
            // providers share a cell, only the first in registration order is found.
            return this.gridValueProviders.Where(gvp => gvp.Cell == cell).FirstOrDefault();
        }

        /// <summary>
        /// Gets the grid cell.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>grid cell.</returns>
        private IEnumerable<DataGridViewCell> GetCell(IParameter parameter)
        {
            // Reads the dictionary by indexer, so the parameter must have been linked through
            // RegisterParameter. The callers here pass subscribed parameters, which come from the
            // keys of cellsByParameter.
            return this.cellsByParameter[parameter];
        }

        /// <summary>
        /// Updating the Parameter Cell.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void UpdateParameterCells(IParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var originCellList = this.GetCell(parameter);
            if (originCellList == null)
            {
                return;
            }

            // Each linked cell is refreshed through its first provider. Cells without one are
            // skipped, and a cell linked twice is refreshed twice.
            foreach (var valueProvider in originCellList.Select(this.GetValueProvider).Where(valueProvider => valueProvider != null))
            {
                valueProvider.UpdateCell();
            }
        }

        /// <summary>
        /// Updates all cells based on their value provider.
        /// </summary>
        private void UpdateCells()
        {
            // Full redraw of every provider in creation order. Used after building the grid and
            // whenever the tab is shown.
            foreach (var ivp in this.gridValueProviders)
            {
                ivp.UpdateCell();
            }
        }

        /// <summary>
        /// handling the situation when the connaction manager turn to online.
        /// </summary>
        internal void SetOnline()
        {
            // Going online only renews the subscriptions of the visible parameters; the values
            // then arrive through Notify.
            this.UpdateParameterSubscription();
        }

        /// <summary>
        /// handling the situation when the connaction manager turn to offline.
        /// </summary>
        internal void SetOffline()
        {
            // unsubscribe and update all visible cells
            var parameters = this.subscribedParameters.ToList();
            // Iterates over a copy because subscribedParameters is changed inside the loop. Each
            // parameter's cells are redrawn before the parameter is dropped.
            foreach (var parameter in parameters)
            {
                this.UpdateParameterCells(parameter);
                this.subscribedParameters.Remove(parameter);
            }

            // One unsubscribe call for the whole copied list, after the loop.
            this.ParameterManager.Unsubscribe(this, parameters);

            // find all cells, that should be setled to offline
            foreach (var valueProvider in this.gridValueProviders)
            {
                // Every provider, subscribed or not, loses its device value and its online flag
                // and then redraws, so all cells return to their offline display.
                valueProvider.SetParameterValue(null);
                valueProvider.IsOnline = false;
                valueProvider.UpdateCell();
            }
        }

        /// <summary>
        /// Checks if the cell can be edit or not.
        /// </summary>
        /// <param name="sender">Object that called this event handler.</param>
        /// <param name="e">parameters of type <see cref="DataGridViewCellCancelEventArgs"/>.</param>
        private void CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Cancels editing in every cell unless the action manager's execution level is
            // OutputDelayTime. The handlers below call grid.BeginEdit, which raises this event, so
            // a cancel here stops the grid's own edit even though they still call the provider's
            // BeginEdit.
            if (this.ActionManager.ExecutionLevel != ActionManagerExecutionLevel.OutputDelayTime)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// clean cells editing panel after end editing.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The EventArgs.</param>
        private void CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// if grid cell was clicked once begin editing of the selected cell
        /// </summary>
        /// <param name="sender">source of event <see cref="DataGridView"/>.</param>
        /// <param name="e">encapsulates the arguments of grid cell mouse events see <see cref="DataGridViewCellEventArgs"/>.</param>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // do not react on headline clicked
            if (e.RowIndex < 0)
            {
                // A negative row index means the column header area; clicks there are ignored.
                return;
            }

            // set cursor selection index
            var clickedCell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // The clicked cell is made current before BeginEdit, which acts on the current cell.
            // Editing thus starts on a single click instead of waiting for a keystroke or F2.
            if (clickedCell == null)
            {
                return;
            }

            this.grid.CurrentCell = clickedCell;

            // start edit in place
            this.grid.BeginEdit(true);

            // The start of the edit is also passed to the cell's provider. currentProvider records
            // it so grid_MouseDown can give it focus again.
            var provider = this.GetValueProvider(clickedCell);

            if (provider != null)
            {
                // only for handling PasteFocus
                this.currentProvider = provider;

                provider.BeginEdit();
            }
        }

        /// <summary>
        /// if editing was ended.
        /// </summary>
        /// <param name="sender">source of event <see cref="DataGridView"/>.</param>
        /// <param name="e">event arguments.</param>
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // do not react on headline clicked
            if (e.RowIndex < 0)
            {
                // Ends the provider's edit for the cell that finished editing, then removes every
                // control from the grid's editing panel.
                return;
            }

            var currentCell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            if (currentCell == null)
            {
                return;
            }

            var provider = this.GetValueProvider(currentCell);
            if (provider != null)
            {
                // only for handling PasteFocus
                this.currentProvider = provider;

                provider.EndEdit();
            }

            this.grid.EditingPanel.Controls.Clear();
        }

        /// <summary>
        /// if editing cell was lost from focus.
        /// </summary>
        /// <param name="sender">source of event <see cref="DataGridView"/>.</param>
        /// <param name="e">event arguments.</param>
        private void grid_CellLeave(object sender, DataGridViewCellEventArgs e)
        {
            // do not react on headline clicked
            if (e.RowIndex < 0)
            {
                // Leaving a cell, by mouse or by keyboard, ends its provider's edit and records
                // that provider as current.
                return;
            }

            var currentCell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            if (currentCell == null)
            {
                return;
            }

            var provider = this.GetValueProvider(currentCell);
            if (provider != null)
            {
                // only for handling PasteFocus
                this.currentProvider = provider;

                provider.EndEdit();
            }
        }

        /// <summary>
        /// if Shift s pressed, enable editing in place (so the edit control appears on keydown, 
        /// which changes current cell value).
        /// use default for any other key-handling.
        /// </summary>
        /// <param name="sender">source of event <see cref="DataGridView"/>.</param>
        /// <param name="e">event arguments.</param>
        private void grid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // enable editing in place (so the edit control appears on key down,
            // which changes current cell value)
            if (e.KeyCode != Keys.Tab && e.KeyCode != Keys.Right && e.KeyCode != Keys.Left && e.KeyCode != Keys.Up && e.KeyCode != Keys.Down && e.KeyCode != Keys.Return && e.Control == false && e.KeyCode != Keys.ShiftKey && this.grid.IsCurrentCellInEditMode == false && this.grid.CurrentRow != null
                && this.grid.CurrentCell.ColumnIndex == this.valueIndex && this.grid.CurrentCell.ReadOnly == false)
            {
                // start edit in place
                this.grid.BeginEdit(true);

                // Reached only when no edit is active, the current cell is a writable value cell,
                // and the key is not Tab, an arrow, Return, Shift or a Ctrl combination. The
                // CurrentRow check comes before any use of CurrentCell. The provider is told to
                // begin editing together with the grid.
                var provider = this.GetValueProvider(this.grid.CurrentCell);

                if (provider != null)
                {
                    // only for handling PasteFocus
                    this.currentProvider = provider;

                    provider.BeginEdit();
                }
            }
        }

        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            // Return outside edit mode jumps to the value cell of the current row and starts
            // editing there if it is writable. e.Handled is set only in that case, so on a
            // read-only cell the grid still handles Return itself after the current cell has
            // moved.
            if (e.KeyCode == Keys.Return && this.grid.IsCurrentCellInEditMode == false)
            {
                var row = this.grid.CurrentRow;
                if (row != null)
                {
                    var newEditCell = row.Cells[this.valueIndex];
                    this.grid.CurrentCell = newEditCell;

                    if (!newEditCell.ReadOnly)
                    {
                        this.grid.BeginEdit(true);

                        var provider = this.GetValueProvider(newEditCell);
                        if (provider != null)
                        {
                            // only for handling PasteFocus
                            this.currentProvider = provider;

                            provider.BeginEdit();
                        }

                        e.Handled = true;
                    }
                }
            }
        }

        private void grid_MouseDown(object sender, MouseEventArgs e)
        {
            // A press outside any row, where HitTest gives a negative row index, sends focus back
            // to the provider that last began or ended an edit. Presses on rows are left to the
            // grid.
            if (this.grid.HitTest(e.X, e.Y).RowIndex < 0)
            {
                if (this.currentProvider != null)
                {
                    this.currentProvider.SetFocus();
                }

                return;
            }
        }

        /// <summary>
        /// notifies the subscriber about a new Value for parameters that
        /// are subscribed via <see cref="Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager.Subscribe(Lanrovel.Engineering.Parameter.Contracts.Model.IParameterSubscriber,System.Collections.Generic.IEnumerable{Lanrovel.Engineering.Parameter.Contracts.Model.IParameter})"/> or
        /// <see cref="Engineering.Parameter.Contracts.Services.IParameterManager.SubscribeByProject"/> when a value arrives 
        /// from the connected device or an error occured during execution of a get request.
        /// </summary>
        /// <param name="parameterResult">
        /// contains parameter value or error generated during execution of a get request.
        /// </param>
        public void Notify(IParameterResult parameterResult)
        {
            // Notify finds every cell linked to the parameter and updates each cell's first
            // provider. Cells that have no provider are skipped.
            IEnumerable<DataGridViewCell> cellList = this.GetCell(parameterResult.Parameter);

            if (cellList == null)
            {
                return;
            }

            foreach (var valueProvider in cellList.Select(this.GetValueProvider).Where(valueProvider => valueProvider != null))
            {
                // An error reaches the provider only as its text; no value is set in that case.
                if (parameterResult.HasError)
                {
                    valueProvider.SetError(parameterResult.Error.ToString());
                }
                else
                {
                    valueProvider.SetParameterValue(parameterResult.ParameterValue);
                }

                // IsOnline is true only when the value came from the device, so values from other
                // sources leave the provider marked not online. Each provider redraws at once.
                valueProvider.IsOnline = parameterResult.DataSource == ParameterValueDataSource.Device;
                valueProvider.UpdateCell();
            }
        }

        /// <summary>
        /// refister parameters red only from device.
        /// </summary>
        /// <param name="parameter">displayed parameter</param>
        /// <param name="cell">cell, which was updated</param>
        private void RegisterParameter(IParameter parameter, DataGridViewCell cell)
        {
            // Appends without a duplicate check. Linking the same parameter and cell twice lists
            // the cell twice, and its provider then updates twice for each notification.
            if (this.cellsByParameter.ContainsKey(parameter))
            {
                this.cellsByParameter[parameter].Add(cell);
            }
            else
            {
                this.cellsByParameter.Add(parameter, new List<DataGridViewCell> { cell });
            }
        }

        /// <summary>
        /// updates the subscription of parameters.
        /// </summary>
        internal void UpdateParameterSubscription()
        {
            // Returns early when services were not injected.
            if (this.ParameterManager == null)
            {
                return;
            }

            // Compares against the visible set. Parameters no longer visible are redrawn, marked
            // offline and dropped; newly visible ones are added. Subscribed {A, B} with visible
            // {B, C} unsubscribes A, subscribes C and keeps B.
            var parametersInView = this.GetParametersInView();
            var unsubscribeList = this.subscribedParameters.Where(parameter => !parametersInView.Contains(parameter)).ToList();

            foreach (var parameter in unsubscribeList)
            {
                this.UpdateParameterCells(parameter);
                var provideList = this.GetCell(parameter).Select(this.GetValueProvider);
                foreach (var valueProvider in provideList)
                {
                    valueProvider.IsOnline = false;
                    valueProvider.UpdateCell();
                }

                this.subscribedParameters.Remove(parameter);
            }

            // Unsubscribe and Subscribe are each called once per update, empty lists included.
            this.ParameterManager.Unsubscribe(this, unsubscribeList);

            var subscribeList = new List<IParameter>();
            foreach (
                var parameter in parametersInView.Where(parameter => !this.subscribedParameters.Contains(parameter)))
            {
                subscribeList.Add(parameter);
                this.subscribedParameters.Add(parameter);
            }

            this.ParameterManager.Subscribe(this, subscribeList);
        }

        /// <summary>
        /// get list of visable parameters.
        /// </summary>
        /// <returns>list of visable parameters <see cref="List{T}"/>.</returns>
        private List<IParameter> GetParametersInView()
        {
            var result = new List<IParameter>();
            // The visible range runs from FirstDisplayedScrollingRowIndex over
            // DisplayedRowCount(true) rows, partly shown rows included. On an empty grid the count
            // is zero, so the loop does not run.
            var displayedRowCount = this.grid.DisplayedRowCount(true);
            var firstRow = this.grid.FirstDisplayedScrollingRowIndex;
            // For each cell of a visible row, every dictionary entry is scanned and its cells
            // compared by reference, and a matching parameter is added only once. The cost grows
            // with visible cells times all linked cells.
            for (var rowOffset = firstRow; rowOffset < firstRow + displayedRowCount; rowOffset++)
            {
                // get all parameters that are visible in the grid
                // use this.cellsByParameter.Keys as iterator to speed up search process
                foreach (var entry in this.grid.Rows[rowOffset].Cells.Cast<DataGridViewCell>().SelectMany(cell => this.cellsByParameter, (cell, entry) => new { cell, entry }).SelectMany(@t => @t.entry.Value, (@t, listCell) => new { @t, listCell }).Where(@t => ReferenceEquals(@t.listCell, @t.@t.cell) && !result.Contains(@t.@t.entry.Key)).Select(@t => @t.@t.entry))
                {
                    result.Add(entry.Key);
                }
            }

            return result;
        }

        private void CreateCounterGrid()
        {
            // Counter modules are told apart by the description's encoded type. An unknown type or
            // a missing description leaves only the columns.
            var deviceDescription = this.DescriptionManager.GetDescription(this.module);
            if (deviceDescription == null)
            {
                return;
            }

            var deviceTypeAsString = deviceDescription.Identity.EncodedType;
            switch (deviceTypeAsString)
            {
                // Types 2241, 2242, 2243, 2244 and 2497 select the S600, S602, S601, S603 and S604
                // layouts, in that order.
                case "2241":
                {
                    this.CreateEpmS600ModuleGrid();
                    break;
                }
                case "2242":
                {
                    this.CreateEpmS602ModuleGrid();
                    break;
                }

                case "2243":
                {
                    this.CreateEpmS601ModuleGrid();
                    break;
                }
                case "2244":
                {
                    this.CreateEpmS603ModuleGrid();
                    break;
                }

                case "2497":
                {
                    this.CreateEpmS604ModuleGrid();
                    break;
                }
                default:
                    {
                        break;
                    }
            }
        }

        private void CreateEpmS207ModuleGrid()
        {
            // Digital input layout with counter status per channel. The channel state is bit index
            // + 23 of parameter 21552 at subIndex5430, so channel 1 reads bit 24. The tick value
            // is bits 0 to 15 of that same parameter, and rising and falling edge evaluation use
            // bit index - 1 of 12548 and 12549.
            this.unitColumn.Visible = false;

            var rawText = Resources.DigitalInput;
            this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, false, false, false, true);
            // One status sub index from GetCounterIndexOffset serves every channel of this module.
            var subIndex5430 = this.moduleDataAccessStrategy.GetCounterIndexOffset(this.module, 0x5430);
            var indexInput = 12546;
            // Here the user-area sub index is the slot offset itself, without the +1 that other
            // layouts add to GetModuleOffset.
            var subIndexUserArea = this.DeviceModuleManager.GetSlot(this.module).Offset;

            this.CreateGridHeadline(rawText);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            this.CreateAcceptModuleParameterGrid();
            this.CreateFreeLine();

            for (var index = 1; index <= this.moduleDataAccessStrategy.GetNumberOfChannels(this.module); index++)
            {
                this.CreateChannelHeadline(string.Format("{0} {1}", Resources.DigitalInput, index));
                this.CreateBitValueCounterGridRow(Resources.ChannelState, 21552, subIndex5430, index + 23, false.ToString(), true.ToString());
                this.CreateExtractedBitsValueGridRow(Resources.TickValueCurrentChannelStatus, 21552, subIndex5430, 0, 15);
                this.CreateDefaultGridRow(Resources.InputDelay, indexInput, subIndexUserArea);
                this.CreateBitValueCounterGridRow(Resources.EvaluationRisingEdge, 12548, subIndexUserArea, index - 1, Resources.Inhibit, Resources.Released);
                this.CreateBitValueCounterGridRow(Resources.EvaluationFallingEdge, 12549, subIndexUserArea, index - 1, Resources.Inhibit, Resources.Released);

                this.CreateFreeLine();
                // Each channel's input delay reads the next index: channel 1 reads 12546 and
                // channel 2 reads 12547.
                indexInput++;
            }
        }

        private void CreateEpmS310ModuleGrid()
        {
            // Builds a mode/status row, a selector row, and two status rows per output for four
            // counters at sub indexes subIndex5640 + 1 to subIndex5640 + 4.
            this.unitColumn.Visible = false;

            var subIndex5440 = this.moduleDataAccessStrategy.GetCounterIndexOffset(this.module, 0x5440);
            var subIndex5640 = this.moduleDataAccessStrategy.GetCounterIndexOffset(this.module, 0x5640);

            this.CreateGridHeadline(Resources.DigitalOutput);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameterIndex = new IndexId(21568, subIndex5440);
            var parameterModeStatus = this.ParameterManager.GetParameter(
                device,
                parameterIndex);
            // Without the mode/status parameter the method logs an error and stops after the
            // headings, so none of the counter rows are built.
            if (parameterModeStatus == null)
            {
                Engineering.SystemManager.GetTracing(this)
                    .Error("parameter " + parameterIndex.IdString + "could not be read.");
                return;
            }

            // Mask 65280 covers bits 8 to 15. Each label is listed twice, once plain and once with
            // 32768 added (256 and 33024 = 256 + 32768), so both states of bit 15 carry a text.
            var items = new PartialByteComboBoxItem[]
            {
                    new PartialByteComboBoxItem(Resources.AllOk, 0),
                    new PartialByteComboBoxItem(Resources.AllOk, 32768),
                    new PartialByteComboBoxItem(Resources.NoNextETS, 256),
                    new PartialByteComboBoxItem(Resources.NoNextETS, 33024),
                    new PartialByteComboBoxItem(Resources.NoNewETS, 512),
                    new PartialByteComboBoxItem(Resources.NoNewETS, 33280),
                    new PartialByteComboBoxItem(Resources.FIFOFull, 768),
                    new PartialByteComboBoxItem(Resources.FIFOFull, 33536)
            };

            var partialByteRow = AddNewRow(this.grid);
            this.CreatePartialByteGridValueProviderGridRow(
                partialByteRow,
                Resources.ModeStatus,
                parameterModeStatus.DefaultValue,
                65280,
                items,
                true);

            // Selector row. Its value cell has no parameter and gets a
            // PartialGridUpdateUsingSelectionProvider at the end, once the rows that provider
            // refers to exist.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = Resources.CurrentNumber;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
            newRow.Cells[this.valueIndex].Style.BackColor = OfflineWriteableBackColor;
            newRow.Cells[this.valueIndex].ReadOnly = false;

            this.CreateFreeLine();
            var names = new List<string> { "1", "2", "3", "4" };
            this.CreateChannelHeadline(string.Format("{0} {1}", Resources.DigitalOutput, 1));

            // row index of counter offset
            // loop to after create the channel1 of every counter
            var outputRowGridsContainer = new List<DataGridViewRow>[names.Count];
            // outputRowGridsContainer[i] gathers the four rows of counter i + 1: output 1 state
            // and tick, then output 2 state and tick. The rows come from two loops, so the grid
            // lists all output-1 rows before all output-2 rows.
            var outputRowGrids =
                new Dictionary<string, List<DataGridViewRow>>();
            for (var index = 1; index <= names.Count; index++)
            {
                outputRowGridsContainer[index - 1] = new List<DataGridViewRow>();
                // Output 1 state is bit 31 of parameter 22080, and output 2 state (second loop) is
                // bit 30. Both tick rows read bits 0 to 15 of that parameter. ReadOnly is forced
                // true after creation, whatever the parameter's write attribute says.
                var row = this.CreateBitValueCounterGridRow(Resources.ChannelState, 22080, subIndex5640 + index, 31, false.ToString(), true.ToString());
                outputRowGridsContainer[index - 1].Add(row);
                row.Cells[this.valueIndex].ReadOnly = true;

                row = this.CreateExtractedBitsValueGridRow(Resources.TickValueChannelStatus, 22080, subIndex5640 + index, 0, 15);
                outputRowGridsContainer[index - 1].Add(row);
                row.Cells[this.valueIndex].ReadOnly = true;
            }

            this.CreateFreeLine();
            this.CreateChannelHeadline(string.Format("{0} {1}", Resources.DigitalOutput, 2));
            for (var index = 1; index <= names.Count; index++)
            {
                var row = this.CreateBitValueCounterGridRow(Resources.ChannelState, 22080, subIndex5640 + index, 30, false.ToString(), true.ToString());
                outputRowGridsContainer[index - 1].Add(row);
                row.Cells[this.valueIndex].ReadOnly = true;

                row = this.CreateExtractedBitsValueGridRow(Resources.TickValueChannelStatus, 22080, subIndex5640 + index, 0, 15);
                outputRowGridsContainer[index - 1].Add(row);
                row.Cells[this.valueIndex].ReadOnly = true;
            }

            for (var index = 0; index < names.Count; index++)
            {
                // Maps the names "1" to "4" to their row lists. The selection provider gets this
                // map together with the name list.
                outputRowGrids.Add(names[index], outputRowGridsContainer[index]);
            }

            this.RegisterGridValueProvider(
                new PartialGridUpdateUsingSelectionProvider(newRow.Cells[this.valueIndex], names, outputRowGrids));

            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
            newRow.Cells[this.valueIndex].Style.BackColor = OfflineWriteableBackColor;
            newRow.Cells[this.valueIndex].ReadOnly = false;
        }

        /// <summary>
        /// EDS_S3_ECKZF
        /// </summary>
        private void CreateEpmS600ModuleGrid()
        {
            // Configuration lists five frequency rows at 12545 to 12549, then one counter whose
            // control rows use 12551 to 12554. Its start and end values are four-byte rows, the
            // first index most significant: start 12559 to 12562, end 12555 to 12558.
            this.unitColumn.Visible = false;

            var indexInput = 12545;
            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;

            this.CreateGridHeadline(Resources.Counter);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            this.CreateAcceptModuleParameterGrid();
            // The switch only picks the label for each of the five consecutive indexes; the index
            // left after the loop is not used again.
            for (var index = 0; index < 5; index++)
            {
                var titleCaptionText = string.Empty;
                switch (index)
                {
                    case 0:
                    {
                        titleCaptionText = Resources.FrequencyTrackA;
                        break;
                    }

                    case 1:
                    {
                        titleCaptionText = Resources.FrequencyTrackB;
                        break;
                    }

                    case 2:
                    {
                        titleCaptionText = Resources.FrequencyLatch;
                        break;
                    }

                    case 3:
                    {
                        titleCaptionText = Resources.FrequencyGate;
                        break;
                    }

                    case 4:
                    {
                        titleCaptionText = Resources.FrequencyReset;
                        break;
                    }
                }

                this.CreateDefaultGridRow(titleCaptionText, indexInput, subIndexUserArea);
                indexInput = indexInput + 1;
            }

            this.CreateFreeLine();
            this.CreateChannelHeadline(string.Format("{0} {1}", Resources.Counter, 0));
            this.CreateSignalEvaluationGridRow(Resources.SignalProcessing, 12554, subIndexUserArea);
            // Parameter 12554 is read by three rows: signal evaluation under mask 7, hardware gate
            // under mask 120, and gate function as bit 7.
            this.CreateHardwareGateFunctionGridRow(Resources.HardwareGate, 12554, subIndexUserArea);
            this.CreateBitValueCounterGridRow(Resources.GateFunction, 12554, subIndexUserArea, 7, Resources.CancelGateFunction, Resources.PauseGateFunction);
            this.CreateOutputGridRow(Resources.OutputSwitches, 12553, subIndexUserArea);
            this.CreateBitValueCounterGridRow(Resources.Counting, 12553, subIndexUserArea, 3, Resources.CountingNonInverted, Resources.CountingInverted);
            this.CreateResetGridRow(Resources.Reset, 12553, subIndexUserArea);
            this.CreateCounterFunctionGridRow(Resources.CounterFunction, 12552, subIndexUserArea);
            this.CreateBitValueCounterGridRow(Resources.AlarmGateClosed, 12551, subIndexUserArea, 1, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.AlarmGateOpen, 12551, subIndexUserArea, 0, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.AlarmOverflow, 12551, subIndexUserArea, 2, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.AlarmDownStream, 12551, subIndexUserArea, 3, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.AlarmComparison, 12551, subIndexUserArea, 4, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.AlarmEndValue, 12551, subIndexUserArea, 5, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.LatchValue, 12551, subIndexUserArea, 6, false.ToString(), true.ToString());
            this.CreateFourByteGridRow(Resources.StartValue, 12559, 12560, 12561, 12562, subIndexUserArea);
            this.CreateFourByteGridRow(Resources.EndValue, 12555, 12556, 12557, 12558, subIndexUserArea);
            this.CreateDefaultGridRow(Resources.Hysteresis, 12563, subIndexUserArea);
            this.CreateDefaultGridRow(Resources.OutputPulseDuration, 12564, subIndexUserArea);
            // The current counter value is read from 21504 at the sub index from
            // GetCounterIndex5400Offset, not from the user area.
            this.CreateDefaultGridRow(Resources.CurrentCounterValue, 21504, this.moduleDataAccessStrategy.GetCounterIndex5400Offset(this.module));
        }

        /// <summary>
        /// EDS_S3_ECKAF_Z.
        /// </summary>
        private void CreateEpmS601ModuleGrid()
        {
            // Two counters share one module. Four frequency rows sit at 12545 to 12548, and each
            // counter's rows are placed by walking indexInput up and down from a fixed start.
            this.unitColumn.Visible = false;

            var indexInput = 12545;
            var subIndex = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;
            var subIndex5400 = this.moduleDataAccessStrategy.GetCounterIndex5400Offset(this.module);

            this.CreateGridHeadline(Resources.Counter);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            this.CreateAcceptModuleParameterGrid();

            for (var index = 0; index < 4; index++)
            {
                var titleCaptionText = string.Empty;
                switch (index)
                {
                    case 0:
                    {
                        titleCaptionText = Resources.FrequencyZ0TrackA;
                        break;
                    }

                    case 1:
                    {
                        titleCaptionText = Resources.FrequencyZ0TrackB;
                        break;
                    }

                    case 2:
                    {
                        titleCaptionText = Resources.FrequencyZ1TrackA;
                        break;
                    }

                    case 3:
                    {
                        titleCaptionText = Resources.FrequencyZ1TrackB;
                        break;
                    }
                }

                this.CreateDefaultGridRow(titleCaptionText, indexInput, subIndex);
                indexInput = indexInput + 1;
            }

            // Status and control
            indexInput = 12552;
            // Counter 0 starts at 12552 for signal evaluation and the gate bit, 12551 for output
            // and counting, 12550 for counter function, and 12549 for the alarm bits.
            for (var index = 0; index < 2; index++)
            {
                this.CreateFreeLine();
                this.CreateChannelHeadline(string.Format("{0} {1}", Resources.Counter, index));
                this.CreateSignalEvaluationGridRow(Resources.SignalProcessing, indexInput, subIndex);
                this.CreateBitValueCounterGridRow(Resources.GateFunction, indexInput, subIndex, 7, Resources.CancelGateFunction, Resources.PauseGateFunction);
                indexInput--;
                this.CreateOutputGridRow(Resources.ComparisonBitSet, indexInput, subIndex);
                this.CreateBitValueCounterGridRow(Resources.Counting, indexInput, subIndex, 3, Resources.CountingNonInverted, Resources.CountingInverted);
                indexInput--;
                this.CreateCounterFunctionGridRow(Resources.CounterFunction, indexInput, subIndex);
                indexInput--;
                this.CreateBitValueCounterGridRow(Resources.AlarmOverflow, indexInput, subIndex, 2, false.ToString(), true.ToString());
                this.CreateBitValueCounterGridRow(Resources.AlarmDownStream, indexInput, subIndex, 3, false.ToString(), true.ToString());
                this.CreateBitValueCounterGridRow(Resources.AlarmComparison, indexInput, subIndex, 4, false.ToString(), true.ToString());
                this.CreateBitValueCounterGridRow(Resources.AlarmEndValue, indexInput, subIndex, 5, false.ToString(), true.ToString());

                // 12549 + 12 gives 12561, so the start value reads 12561 to 12564, most
                // significant first.
                indexInput = indexInput + 12;

                var startValueByte1 = indexInput;
                indexInput++;
                var startValueByte2 = indexInput;
                indexInput++;
                var startValueByte3 = indexInput;
                indexInput++;
                var startValueByte4 = indexInput;

                this.CreateFourByteGridRow(
                    Resources.StartValue,
                    startValueByte1,
                    startValueByte2,
                    startValueByte3,
                    startValueByte4,
                    subIndex);

                // From 12564, minus 8 and then plus 1 gives 12557, so the end value reads 12557 to
                // 12560.
                indexInput = indexInput - 8;

                indexInput++;
                var endValueByte1 = indexInput;
                indexInput++;
                var endValueByte2 = indexInput;
                indexInput++;
                var endValueByte3 = indexInput;
                indexInput++;
                var endValueByte4 = indexInput;

                this.CreateFourByteGridRow(
                    Resources.EndValue,
                    endValueByte1,
                    endValueByte2,
                    endValueByte3,
                    endValueByte4,
                    subIndex);

                // Same step again: from 12560, minus 8 and plus 1 gives 12553, so the set value
                // reads 12553 to 12556.
                indexInput = indexInput - 8;

                indexInput++;
                var setValueByte1 = indexInput;
                indexInput++;
                var setValueByte2 = indexInput;
                indexInput++;
                var setValueByte3 = indexInput;
                indexInput++;
                var setValueByte4 = indexInput;

                this.CreateFourByteGridRow(
                    Resources.SetValue,
                    setValueByte1,
                    setValueByte2,
                    setValueByte3,
                    setValueByte4,
                    subIndex);

                // From 12556, plus 8 gives 12564, and the pre-increment makes hysteresis read
                // 12565.
                indexInput = indexInput + 8;
                this.CreateDefaultGridRow(Resources.Hysteresis, ++indexInput, subIndex);
                // The current value sub index is the 5400 offset plus the counter number.
                this.CreateDefaultGridRow(Resources.CurrentCounterValue, 21504, subIndex5400 + index);
                // Counter 1 restarts at 12570. Its indexes then run 12570 down to 12567, start
                // 12579 to 12582, end 12575 to 12578, set 12571 to 12574, and hysteresis 12583.
                indexInput = 12570;
            }
        }

        /// <summary>
        /// EDS_S3_ECKAF_S.
        /// </summary>
        private void CreateEpmS602ModuleGrid()
        {
            // Same pattern as S600 but with three frequency rows (12545 to 12547) and every
            // counter index two lower. There are no hardware-gate, gate-alarm, latch or
            // pulse-duration rows.
            this.unitColumn.Visible = false;

            var indexInput = 12545;
            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;

            this.CreateGridHeadline(Resources.Counter);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            this.CreateAcceptModuleParameterGrid();
            for (var index = 0; index < 3; index++)
            {
                var titleCaptionText = string.Empty;
                switch (index)
                {
                    case 0:
                    {
                        titleCaptionText = Resources.FrequencyTrackA;
                        break;
                    }

                    case 1:
                    {
                        titleCaptionText = Resources.FrequencyTrackB;
                        break;
                    }

                    case 2:
                    {
                        titleCaptionText = Resources.FrequencyReset;
                        break;
                    }
                }

                this.CreateDefaultGridRow(titleCaptionText, indexInput, subIndexUserArea);
                indexInput = indexInput + 1;
            }

            this.CreateFreeLine();
            this.CreateChannelHeadline(string.Format("{0} {1}", Resources.Counter, 0));
            this.CreateSignalEvaluationGridRow(Resources.SignalProcessing, 12552, subIndexUserArea);
            this.CreateBitValueCounterGridRow(Resources.GateFunction, 12552, subIndexUserArea, 7, Resources.CancelGateFunction, Resources.PauseGateFunction);
            this.CreateOutputGridRow(Resources.ComparisonBitSet, 12551, subIndexUserArea);
            this.CreateBitValueCounterGridRow(Resources.Counting, 12551, subIndexUserArea, 3, Resources.CountingNonInverted, Resources.CountingInverted);
            this.CreateResetGridRow(Resources.Reset, 12551, subIndexUserArea);
            this.CreateCounterFunctionGridRow(Resources.CounterFunction, 12550, subIndexUserArea);
            this.CreateBitValueCounterGridRow(Resources.AlarmOverflow, 12549, subIndexUserArea, 2, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.AlarmDownStream, 12549, subIndexUserArea, 3, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.AlarmComparison, 12549, subIndexUserArea, 4, false.ToString(), true.ToString());
            this.CreateBitValueCounterGridRow(Resources.AlarmEndValue, 12549, subIndexUserArea, 5, false.ToString(), true.ToString());
            this.CreateFourByteGridRow(Resources.StartValue, 12557, 12558, 12559, 12560, subIndexUserArea);
            this.CreateFourByteGridRow(Resources.EndValue, 12553, 12554, 12555, 12556, subIndexUserArea);
            this.CreateDefaultGridRow(Resources.Hysteresis, 12561, subIndexUserArea);
            this.CreateDefaultGridRow(Resources.CurrentCounterValue, 21504, this.moduleDataAccessStrategy.GetCounterIndex5400Offset(this.module));
        }

        /// <summary>
        /// EDS_S3_ECKR.
        /// </summary>
        private void CreateEpmS603ModuleGrid()
        {
            this.unitColumn.Visible = false;

            // Frequency rows sit at 12544 to 12547. Counter 1 uses 12549 for signal evaluation and
            // 12548 for the counting bit; counter 2 uses 12551 and 12550. Headings number the
            // counters from 1, while S601 numbers from 0.
            var indexInput = 12544;
            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;
            var subIndex5400 = this.moduleDataAccessStrategy.GetCounterIndex5400Offset(this.module);

            this.CreateGridHeadline(Resources.Counter);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            this.CreateAcceptModuleParameterGrid();
            for (var index = 0; index < 4; index++)
            {
                var titleCaptionText = string.Empty;
                switch (index)
                {
                    case 0:
                    {
                        titleCaptionText = Resources.FrequencyZ0TrackA;
                        break;
                    }

                    case 1:
                    {
                        titleCaptionText = Resources.FrequencyZ0TrackB;
                        break;
                    }

                    case 2:
                    {
                        titleCaptionText = Resources.FrequencyZ1TrackA;
                        break;
                    }

                    case 3:
                    {
                        titleCaptionText = Resources.FrequencyZ1TrackB;
                        break;
                    }
                }

                this.CreateDefaultGridRow(titleCaptionText, indexInput, subIndexUserArea);
                indexInput = indexInput + 1;
            }

            indexInput = 12549;
            for (var index = 0; index < 2; index++)
            {
                this.CreateFreeLine();
                this.CreateChannelHeadline(string.Format("{0} {1}", Resources.Counter, index + 1));
                this.CreateSignalEvaluationGridRow(Resources.SignalProcessing, indexInput, subIndexUserArea);
                indexInput--;
                this.CreateBitValueCounterGridRow(Resources.Counting, indexInput, subIndexUserArea, 3, Resources.CountingNonInverted, Resources.CountingInverted);
                this.CreateDefaultGridRow(Resources.CurrentCounterValue, 21504, subIndex5400 + index);
                indexInput = 12551;
            }
        }

        private void CreateEpmS604ModuleGrid()
        {
            // Single-channel layout. Break time and baud rate each combine two byte parameters
            // (12545/12546 and 12547/12548). Parameter 12552 is split into a mode field under mask
            // 3 plus separate rows for bits 2, 3 and 4. The current value comes from 21520 at the
            // 5410 offset.
            this.unitColumn.Visible = false;

            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;

            this.CreateGridHeadline(Resources.Counter);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            this.CreateAcceptModuleParameterGrid();
            this.CreateBreakTimeGridRow(Resources.PauseTime, 12545, 12546, subIndexUserArea);
            this.CreateBaudrateGridRow(Resources.Baudrate, 12547, 12548, subIndexUserArea);
            this.CreateDefaultGridRow(Resources.Normalization, 12550, subIndexUserArea);
            this.CreateDefaultGridRow(Resources.DataBitLength, 12551, subIndexUserArea);
            this.CreateProcessModeGridRow(Resources.Mode, 12552, subIndexUserArea);
            this.CreateBitValueCounterGridRow(Resources.SlidingDirection, 12552, subIndexUserArea, 2, Resources.LSBFirst, Resources.MSBFirst);
            this.CreateBitValueCounterGridRow(Resources.EdgeClockSignal, 12552, subIndexUserArea, 3, Resources.FallingEdge, Resources.RisingEdge);
            this.CreateBitValueCounterGridRow(Resources.Coding, 12552, subIndexUserArea, 4, Resources.StandardCode, Resources.GrayCode);
            this.CreateDefaultGridRow(Resources.SSIFunction, 12556, subIndexUserArea);
            this.CreateDefaultGridRow(Resources.CurrentCounterValue, 21520, this.moduleDataAccessStrategy.GetCounterIndex5410Offset(this.module));
        }

        private void CreateEpmS620ModuleGrid()
        {
            this.unitColumn.Visible = true;

            // The user-area sub index comes from GetModuleOffset with only the last flag true,
            // where most other layouts pass four true flags.
            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, false, false, false, true) + 1;
            var subIndex5620 = this.moduleDataAccessStrategy.GetCounterIndexOffset(this.module, 0x5620);
            var indexInput = 12547;

            this.CreateGridHeadline(Resources.PWM);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);

            this.CreateAcceptModuleParameterGrid();
            this.CreateFreeLine();

            for (var index = 0; index < this.moduleDataAccessStrategy.GetNumberOfChannels(this.module); index++)
            {
                this.CreateChannelHeadline(string.Format("{0} {1}", Resources.PWM, index + 1));
                // Channel 1 reads cycle-length bytes 12547 (most significant) down to 12544.
                // indexInput is then set to 12551, so every later channel reads 12551 down to
                // 12548. Pulse length is parameter 22048 at subIndex5620, which rises by one per
                // channel.
                this.CreateMultiplyContentGridRow(
                    Resources.CycleLength,
                    indexInput,
                    indexInput - 1,
                    indexInput - 2,
                    indexInput - 3,
                    subIndexUserArea,
                    1,
                    Resources.X20p83ns);
                this.CreateMultiplyContentGridRow(Resources.PulseLength, 22048, subIndex5620, 1, Resources.X20p83ns);
                this.CreateSubtractContentGridRow(
                    Resources.PulsePause,
                    indexInput,
                    indexInput - 1,
                    indexInput - 2,
                    indexInput - 3,
                    22048,
                    subIndexUserArea,
                    subIndex5620,
                    Resources.X20p83ns);
                
                this.CreateFreeLine();
                subIndex5620++;
                indexInput = 12551;
            }
        }

        /// <summary>
        /// creates the Module Grid.
        /// </summary>
        private void CreateEpmS640ModuleGrid()
        {
            // The two serial module layouts share CreateModuleGridBody and differ only in headline
            // and option count; 12 here gives options 2 to 12.
            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;
            var newRow = this.CreateModuleGridBody(Resources.RS232, subIndexUserArea);
            // newRow holds the parameter index returned by the body, where the option rows begin.
            this.CreateModuleGridOptions(newRow, 12, subIndexUserArea);
        }

        /// <summary>
        /// creates the Module Grid.
        /// </summary>
        private void CreateEpmS650ModuleGrid()
        {
            var subIndexUserArea = this.moduleDataAccessStrategy.GetModuleOffset(this.module, false, true, true, true, true) + 1;
            var newRow = this.CreateModuleGridBody(Resources.RS485, subIndexUserArea);
            // 14 gives options 2 to 14, thirteen rows.
            this.CreateModuleGridOptions(newRow, 14, subIndexUserArea);
        }

        /// <summary>
        /// Creates the whole body of EPM-SXXX including all the basically required setups and information.
        /// </summary>
        /// <param name="headline">The headline of the grid.</param>
        /// <param name="subIndexUserArea">original sub index in user area generated through slice io manager.</param>
        /// <returns>the index grid position.</returns>
        private int CreateModuleGridBody(string headline, int subIndexUserArea)
        {
            // Fixed layout from index 12546: diagnose alarm at 12546, baud rate at 12547, protocol
            // at 12548, then four rows that all read 12549. Returns 12550, the first option index.
            this.unitColumn.Visible = false;
            var indexInput = 12546;
            var rawText = headline;

            this.CreateGridHeadline(rawText);

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.ModuleConfiguration);
            this.CreateAcceptModuleParameterGrid();

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.CommunicationSetup);
            this.CreateDefaultGridRow(Resources.DiagnoseAlarm, indexInput, subIndexUserArea);
            indexInput++;
            this.CreateDefaultGridRow(Resources.Baudrate, indexInput, subIndexUserArea);
            indexInput++;
            this.CreateDefaultGridRow(Resources.Protokoll, indexInput, subIndexUserArea);
            indexInput++;

            this.CreateFreeLine();
            this.CreateChannelHeadline(Resources.Option1Setup);
            // The four option-1 rows share one parameter. Each passes a different first number (0,
            // 2, 4, 6) and the same 2 to its MaskedBitsGridValueProvider, and the index moves on
            // only once after all four.
            this.CreateDataBitsGridRow(Resources.Databits, indexInput, subIndexUserArea);
            this.CreateParityGridRow(Resources.Parity, indexInput, subIndexUserArea);
            this.CreateStopBitsGridRow(Resources.Stopbits, indexInput, subIndexUserArea);
            this.CreateFlowControlGridRow(Resources.Flowcontrol, indexInput, subIndexUserArea);
            indexInput++;

            this.CreateFreeLine();
            return indexInput;
        }

        /// <summary>
        /// Creates the basic options (in regard to <paramref name="maxOptionsNumber"/>) of EPM-SXXX, e.g. EPM S640, EPM S650.
        /// </summary>
        /// <param name="startIndex">Parameter index to start with.</param>
        /// <param name="maxOptionsNumber">Maximum number of options of a device.</param>
        /// <param name="subIndex">The sub index for EPM-S.</param>
        private void CreateModuleGridOptions(int startIndex, int maxOptionsNumber, int subIndex)
        {
            this.CreateChannelHeadline(Resources.OptionsSettings);
            // Numbering starts at option 2, with one parameter index per option. With startIndex
            // 12550 and a maximum of 12, option 2 reads 12550 and option 12 reads 12560.
            // CreateDefaultGridRow drops any option whose parameter is missing.
            for (var i = 2; i <= maxOptionsNumber; i++)
            {
                this.CreateDefaultGridRow(Resources.Option + " " + i, startIndex, subIndex);
                startIndex += 1;
            }
        }

        /// <summary>
        /// Creates a grid line for input and output signal evaluation.
        /// </summary>
        /// <param name="rawText">displayed name of line.</param>
        /// <param name="index">index in user area.</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        private void CreateSignalEvaluationGridRow(string rawText, int index, int subIndexSignalFunction)
        {
            // Mask 7 covers bits 0 to 2, enough for the item values 0 to 4. Writability follows
            // the parameter's write attribute. A missing parameter throws when DefaultValue is
            // read, after the row has already been added.
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndexSignalFunction));

            var newRow = AddNewRow(this.grid);

            var items = new PartialByteComboBoxItem[]
            {
                    new PartialByteComboBoxItem(Resources.CounterDisabled, 0),
                    new PartialByteComboBoxItem(Resources.EncoderOneFold, 1),
                    new PartialByteComboBoxItem(Resources.EncoderTwoFold, 2),
                    new PartialByteComboBoxItem(Resources.EncoderFourFold, 3),
                    new PartialByteComboBoxItem(Resources.EncoderDirection, 4)
            };

            this.CreatePartialByteGridValueProviderGridRow(
                newRow, 
                rawText, 
                parameter.DefaultValue, 
                7, // 0x00000111 
                items, 
                !parameter.Attributes.HasWriteAccess());

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates a grid line for output gate.
        /// </summary>
        /// <param name="rawText">displayed name of line.</param>
        /// <param name="index">index in user area.</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        private void CreateOutputGridRow(string rawText, int index, int subIndexSignalFunction)
        {
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndexSignalFunction));

            // Item values 1, 2 and 4 are single bits within mask 7, and 0 means none is set.
            var items = new PartialByteComboBoxItem[]
            {
                    new PartialByteComboBoxItem(Resources.Never, 0),
                    new PartialByteComboBoxItem(Resources.CounterMoreThenCompare, 1),
                    new PartialByteComboBoxItem(Resources.CounterLessThenCompare, 2),
                    new PartialByteComboBoxItem(Resources.CounterEqualToCompare, 4)
            };

            var newRow = AddNewRow(this.grid);
            this.CreatePartialByteGridValueProviderGridRow(
                newRow, 
                rawText, 
                parameter.DefaultValue, 
                7, // 0x00000111
                items, 
                !parameter.Attributes.HasWriteAccess());

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates a grid line for reset.
        /// </summary>
        /// <param name="rawText">displayed name of line.</param>
        /// <param name="index">index in user area.</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        private void CreateResetGridRow(string rawText, int index, int subIndexSignalFunction)
        {
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndexSignalFunction));

            // Mask 112 spans bits 4 to 6. Item 16 sets bit 4 alone, 48 sets bits 4 and 5, and 80
            // sets bits 4 and 6.
            var items = new PartialByteComboBoxItem[]
            {
                    new PartialByteComboBoxItem(Resources.ResetInputDisabled, 0),
                    new PartialByteComboBoxItem(Resources.HighLevel, 16),
                    new PartialByteComboBoxItem(Resources.RisingEdge, 48),
                    new PartialByteComboBoxItem(Resources.RisingEdgeOnce, 80)
            };

            var newRow = AddNewRow(this.grid);
            this.CreatePartialByteGridValueProviderGridRow(
                newRow, 
                rawText, 
                parameter.DefaultValue, 
                112,
                items, 
                !parameter.Attributes.HasWriteAccess());

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates a grid line for counter function.
        /// </summary>
        /// <param name="rawText">displayed name of line.</param>
        /// <param name="index">index in user area.</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        private void CreateCounterFunctionGridRow(string rawText, int index, int subIndexSignalFunction)
        {
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndexSignalFunction));
            var newRow = AddNewRow(this.grid);

            // Mask 63 covers bits 0 to 5. Each non-zero item is one of those bits, from 1 up to
            // 32.
            var items = new PartialByteComboBoxItem[]
            {
                    new PartialByteComboBoxItem(Resources.ContinuousCount, 0),
                    new PartialByteComboBoxItem(Resources.OnceForwards, 1),
                    new PartialByteComboBoxItem(Resources.OnceBackwards, 2),
                    new PartialByteComboBoxItem(Resources.OnceNoMainDirection, 4),
                    new PartialByteComboBoxItem(Resources.PeriodicForward, 8),
                    new PartialByteComboBoxItem(Resources.PeriodicBackward, 16),
                    new PartialByteComboBoxItem(Resources.PeriodicNoDirection, 32)
            };

            this.CreatePartialByteGridValueProviderGridRow(
                newRow, 
                rawText, 
                parameter.DefaultValue,
                63,
                items, 
                !parameter.Attributes.HasWriteAccess());

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates a grid line for a combined 4 byte parameter integer value.
        /// </summary>
        /// <param name="rawText">displayed name of line.</param>
        /// <param name="byte0">index of most significant byte .</param>
        /// <param name="byte1">index of second most significant byte .</param>
        /// <param name="byte2">index of third most significant byte .</param>
        /// <param name="byte3">index of least significant byte .</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        private void CreateFourByteGridRow(string rawText, int byte0, int byte1, int byte2, int byte3, int subIndexSignalFunction)
        {
            // Four-byte value without a factor, built from the most significant index byte0 down
            // to byte3. The row is added before the lookups, and if a lookup or the provider
            // throws, the catch removes it.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            var device = this.DeviceModuleManager.GetDevice(this.module);
            try
            {
                var leastSignificantByte =
                    this.ParameterManager.GetParameter(
                        device,
                        new IndexId(byte3, subIndexSignalFunction));

                var thirdMost =
                this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte2, subIndexSignalFunction));

                var secondMost =
                    this.ParameterManager.GetParameter(
                        device,
                        new IndexId(byte1, subIndexSignalFunction));

                var mostSignificantByte = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(byte0, subIndexSignalFunction));

                this.RegisterGridValueProvider(new FourByteToWordGridValueProvider(
                    newRow.Cells[this.valueIndex],
                    leastSignificantByte.DefaultValue,
                    thirdMost.DefaultValue,
                    secondMost.DefaultValue,
                    mostSignificantByte.DefaultValue));

                this.RegisterParameter(leastSignificantByte, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(thirdMost, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(secondMost, newRow.Cells[this.valueIndex]);
                this.RegisterParameter(mostSignificantByte, newRow.Cells[this.valueIndex]);
            }
            catch (Exception)
            {
                this.grid.Rows.Remove(newRow);
            }

            newRow.Cells[this.valueIndex].ReadOnly = false;
        }

        /// <summary>
        /// Creates or remove a standard grid row in the SliceIO configurator grid.
        /// </summary>
        /// <param name="rawText">displayed label text for this row</param>
        /// <param name="index">index in user area</param>
        /// <param name="subIndexSignalFunction">sub index for channel information</param>
        private void CreateDefaultGridRow(string rawText, int index, int subIndexSignalFunction)
        {
            // Adds the row, then removes it again if the parameter is missing, so layouts can ask
            // for indexes a module may lack without leaving a blank line. Most single-parameter
            // rows in the layouts come from here.
            var newRow = AddNewRow(this.grid);
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndexSignalFunction));
            
            if (parameter == null)
            {
                this.grid.Rows.Remove(newRow);
                return;
            }

            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            this.RegisterGridValueProvider(
                new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameter.DefaultValue));
            // Writability follows the parameter's write attribute; the unit cell is left empty.
            newRow.Cells[this.valueIndex].ReadOnly = !parameter.Attributes.HasWriteAccess();

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates a grid line for hardware gate function.
        /// </summary>
        /// <param name="rawText">displayed name of line.</param>
        /// <param name="index">index in user area.</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        private void CreateHardwareGateFunctionGridRow(string rawText, int index, int subIndexSignalFunction)
        {
            // Mask 120 spans bits 3 to 6, and the items are 0 and 8, that is bit 3. The cell is
            // always writable, whatever the parameter's attribute.
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndexSignalFunction));

            var newRow = AddNewRow(this.grid);

            var items = new PartialByteComboBoxItem[]
            {
                    new PartialByteComboBoxItem(Resources.GateDeactivate, 0),
                    new PartialByteComboBoxItem(Resources.GateActivate, 8)
            };

            this.CreatePartialByteGridValueProviderGridRow(
                newRow, 
                rawText, 
                parameter.DefaultValue, 
                120,
                items, 
                false);

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }


        /// <summary>
        /// Creates accept module parameter grid.
        /// </summary>
        private void CreateAcceptModuleParameterGrid()
        {
            // Accept row used by the counter, PWM, S207 and serial layouts. It shows parameter
            // 12799 at sub index 0 under the parameter's own display name. It is skipped entirely
            // if the parameter is missing, and unlike the inline copies in the analog layouts it
            // sets no Tag.
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameterOffset = this.ParameterManager.GetParameter(
                device,
                new IndexId(12799, 0));

            if (parameterOffset == null)
            {
                return;
            }

            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = parameterOffset.DisplayName;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;
            newRow.Cells[this.unitIndex].Style.BackColor = OfflineReadonlyBackColor;
            this.RegisterGridValueProvider(new DefaultGridValueProvider(newRow.Cells[this.valueIndex], parameterOffset.DefaultValue));
            newRow.Cells[this.valueIndex].ReadOnly = !parameterOffset.Attributes.HasWriteAccess();
            this.RegisterParameter(parameterOffset, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates a grid line for process mode.
        /// </summary>
        /// <param name="rawText">displayed name of line.</param>
        /// <param name="index">index in user area.</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        private void CreateProcessModeGridRow(string rawText, int index, int subIndexSignalFunction)
        {
            // Mask 3 covers bits 0 and 1. The items are 1 and 2, with no entry for 0 or 3, and the
            // cell is always writable.
            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameter = this.ParameterManager.GetParameter(
                device,
                new IndexId(index, subIndexSignalFunction));

            var newRow = AddNewRow(this.grid);

            var items = new PartialByteComboBoxItem[]
            {
                    new PartialByteComboBoxItem(Resources.MonitoringMode, 1),
                    new PartialByteComboBoxItem(Resources.MasterMode, 2)
            };

            this.CreatePartialByteGridValueProviderGridRow(
                newRow, 
                rawText, 
                parameter.DefaultValue, 
                3, // 0x00000011
                items, 
                false);

            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// creates a special break time grid row.
        /// </summary>
        /// <param name="rawText">String value which is displayed in the grid.</param>
        /// <param name="highByteIndex">userarea offset of the high byte.</param>
        /// <param name="lowByteIndex">userarea offset of the low byte.</param>
        /// <param name="subIndexSignalFunction">subindex in user area.</param>
        private void CreateBreakTimeGridRow(string rawText, int highByteIndex, int lowByteIndex, int subIndexSignalFunction)
        {
            // Same two-byte scheme as CreateBaudrateGridRow with its own items; the 64 µs item
            // carries high byte 12 and low byte 0. The title color is the same system color as
            // OfflineReadonlyBackColor.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = SystemColors.Control;

            var device = this.DeviceModuleManager.GetDevice(this.module);

            var highBytePart = this.ParameterManager.GetParameter(
                device,
                new IndexId(highByteIndex, subIndexSignalFunction));

            var lowBytePart = this.ParameterManager.GetParameter(
                device,
                new IndexId(lowByteIndex, subIndexSignalFunction));

            var items = new HighLowByteComboBoxItem[]
            {
                    new HighLowByteComboBoxItem("1 µs", 0, 48),
                    new HighLowByteComboBoxItem("2 µs", 0, 96),
                    new HighLowByteComboBoxItem("4 µs", 0, 192),
                    new HighLowByteComboBoxItem("8 µs", 1, 128),
                    new HighLowByteComboBoxItem("16 µs", 3, 0),
                    new HighLowByteComboBoxItem("32 µs", 6, 0),
                    new HighLowByteComboBoxItem("48 µs", 9, 0),
                    new HighLowByteComboBoxItem("64 µs", 12, 0)
            };

            this.RegisterGridValueProvider(new HighLowByteGridValueProvider(
                newRow.Cells[this.valueIndex],
                highBytePart.DefaultValue,
                lowBytePart.DefaultValue,
                items));

            newRow.Cells[this.valueIndex].ReadOnly = false;

            this.RegisterParameter(highBytePart, newRow.Cells[this.valueIndex]);
            this.RegisterParameter(lowBytePart, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates the data bits parameter grid for EPM-SXXX, e.g. EPM S640, EPM S650.
        /// </summary>
        /// <param name="rawText">String value which is displayed in the grid.</param>
        /// <param name="index">The parameter index.</param>
        /// <param name="subIndex">The sub index.</param>
        private void CreateDataBitsGridRow(string rawText, int index, int subIndex)
        {
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = SystemColors.Control;

            var device = this.DeviceModuleManager.GetDevice(this.module);

            var parameter = this.ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            // Four items with values 0 to 3. The provider gets 0 and 2 after the value; the
            // parity, stop-bit and flow-control rows pass 2, 4 and 6 with the same 2, so the four
            // rows differ in that first number and in their items.
            var items = new MaskedBitsComboBoxItem[]
            {
                new MaskedBitsComboBoxItem($"5 {Resources.Databits}", 0), 
                new MaskedBitsComboBoxItem($"6 {Resources.Databits}", 1), 
                new MaskedBitsComboBoxItem($"7 {Resources.Databits}", 2), 
                new MaskedBitsComboBoxItem($"8 {Resources.Databits}", 3) 
            };

            this.RegisterGridValueProvider(new MaskedBitsGridValueProvider(newRow.Cells[this.valueIndex], parameter.DefaultValue, 0, 2, items));

            newRow.Cells[this.valueIndex].ReadOnly = false;
            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates the parity bits parameter grid for EPM-SXXX, e.g. EPM S640, EPM S650.
        /// </summary>
        /// <param name="rawText">String value which is displayed in the grid.</param>
        /// <param name="index">The parameter index.</param>
        /// <param name="subIndex">The sub index.</param>
        private void CreateParityGridRow(string rawText, int index, int subIndex)
        {
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = SystemColors.Control;

            var device = this.DeviceModuleManager.GetDevice(this.module);

            var parameter = this.ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            // The fourth item's text is the Even label plus a trailing space, so its display text
            // differs from the third item's.
            var items = new MaskedBitsComboBoxItem[]
            {
                new MaskedBitsComboBoxItem(Resources.None, 0), 
                new MaskedBitsComboBoxItem(Resources.Odd, 1), 
                new MaskedBitsComboBoxItem(Resources.Even, 2), 
                new MaskedBitsComboBoxItem(Resources.Even + " ", 3) 
            };

            this.RegisterGridValueProvider(new MaskedBitsGridValueProvider(newRow.Cells[this.valueIndex], parameter.DefaultValue, 2, 2, items));

            newRow.Cells[this.valueIndex].ReadOnly = false;
            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates the stop bits parameter grid for EPM-SXXX, e.g. EPM S640, EPM S650.
        /// </summary>
        /// <param name="rawText">String value which is displayed in the grid.</param>
        /// <param name="index">The parameter index.</param>
        /// <param name="subIndex">The sub index.</param>
        private void CreateStopBitsGridRow(string rawText, int index, int subIndex)
        {
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = SystemColors.Control;

            var device = this.DeviceModuleManager.GetDevice(this.module);

            var parameter = this.ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            // Three items with values 1 to 3; none carries 0.
            var items = new MaskedBitsComboBoxItem[]
            {
                new MaskedBitsComboBoxItem("1", 1), 
                new MaskedBitsComboBoxItem("1,5", 2), 
                new MaskedBitsComboBoxItem("2", 3),
            };

            this.RegisterGridValueProvider(new MaskedBitsGridValueProvider(newRow.Cells[this.valueIndex], parameter.DefaultValue, 4, 2, items));

            newRow.Cells[this.valueIndex].ReadOnly = false;
            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Creates the flow control parameter grid for EPM-SXXX, e.g. EPM S640, EPM S650.
        /// </summary>
        /// <param name="rawText">String value which is displayed in the grid.</param>
        /// <param name="index">The parameter index.</param>
        /// <param name="subIndex">The sub index.</param>
        private void CreateFlowControlGridRow(string rawText, int index, int subIndex)
        {
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = SystemColors.Control;

            var device = this.DeviceModuleManager.GetDevice(this.module);

            var parameter = this.ParameterManager.GetParameter(device, new IndexId(index, subIndex));

            // Three items with values 0 to 2; no item carries 3.
            var items = new MaskedBitsComboBoxItem[]
            {
                new MaskedBitsComboBoxItem(Resources.None, 0), 
                new MaskedBitsComboBoxItem(Resources.Hardware, 1), 
                new MaskedBitsComboBoxItem(Resources.XonXoff, 2)
            };

            this.RegisterGridValueProvider(new MaskedBitsGridValueProvider(newRow.Cells[this.valueIndex], parameter.DefaultValue, 6, 2, items));

            newRow.Cells[this.valueIndex].ReadOnly = false;
            this.RegisterParameter(parameter, newRow.Cells[this.valueIndex]);
        }

        /// <summary>
        /// Create a standard grid row with unit in the SliceIO configurator grid.
        /// </summary>
        /// <param name="rawText">displayed label text for this row</param>
        /// <param name="index">index in user area</param>
        /// <param name="subIndexSignalFunction">sub index</param>
        /// <param name="startBitInValue">first bit there relevant data is during</param>
        /// <param name="endBitInValue">last bit there relevant data is during</param>
        private DataGridViewRow CreateExtractedBitsValueGridRow(string rawText, int index, int subIndexSignalFunction, int startBitInValue, int endBitInValue)
        {
            // Passes the first and last bit to ExtractedBitsValueProvider; every call in this file
            // uses 0 and 15. The row is returned so the S310 layout can collect it and set it read
            // only. A missing parameter throws after the row is added, and the row is not removed.
            var newRow = AddNewRow(this.grid);
            newRow.Cells[this.titleIndex].Value = rawText;
            newRow.Cells[this.titleIndex].Style.BackColor = OfflineReadonlyBackColor;

            var device = this.DeviceModuleManager.GetDevice(this.module);
            var parameterExtractedBitsValue = this.ParameterManager.GetParameter(
                    device,
                    new IndexId(index, subIndexSignalFunction));
            
            this.RegisterGridValueProvider(new ExtractedBitsValueProvider(
                newRow.Cells[this.valueIndex],
                parameterExtractedBitsValue.DefaultValue,
                startBitInValue,
                endBitInValue));

            newRow.Cells[this.valueIndex].ReadOnly = !parameterExtractedBitsValue.Attributes.HasWriteAccess();

            this.RegisterParameter(parameterExtractedBitsValue, newRow.Cells[this.valueIndex]);

            return newRow;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes everything still subscribed before the base class disposes. A ToList
            // copy is passed, so the manager gets a snapshot of the list.
            if (disposing && this.ParameterManager != null)
            {
                this.ParameterManager.Unsubscribe(this, this.subscribedParameters.ToList());
            }

            if (disposing && (this.components != null))
            {
                // Disposes the components, empties the three lookup lists and drops the module.
                this.components.Dispose();
                this.subscribedParameters.Clear();
                this.cellsByParameter.Clear();
                this.gridValueProviders.Clear();

                this.module = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the grid. It cannot add, delete or resize rows, hides column and row headers
        /// (headline rows take their place), selects one full row at a time, and disables clipboard
        /// copy and error icons. It wires the begin-edit, click, leave, key-down, preview-key and
        /// mouse-down handlers. Size and placement come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleGridControl));
            this.grid = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.ColumnHeadersVisible = false;
            resources.ApplyResources(this.grid, "grid");
            this.grid.EnableHeadersVisualStyles = false;
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.ShowCellErrors = false;
            this.grid.ShowEditingIcon = false;
            this.grid.ShowRowErrors = false;
            this.grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(CellBeginEdit);
            this.grid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellClick);
            this.grid.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellLeave);
            this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grid_KeyDown);
            this.grid.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.grid_PreviewKeyDown);
            this.grid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grid_MouseDown);
            // 
            // ModuleGridControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.grid);
            this.Name = "ModuleGridControl";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Set by InitTabControl; every layout method depends on it, so it must be set before
        /// CreateGrid.
        /// </summary>
        private IModuleDataAccess moduleDataAccessStrategy;

        /// <summary>
        /// Module shown by this control. It stays null until InitTabControl receives a module and
        /// is cleared again in Dispose.
        /// </summary>
        private IDeviceModule module;

        /// <summary>
        /// Column positions returned by Columns.Add in CreateColumns; all row builders index cells
        /// with them.
        /// </summary>
        private int titleIndex;

        private int valueIndex;

        private int unitIndex;

        private DataGridViewTextBoxColumn titleColumn;

        private DataGridViewTextBoxColumn valueColumn;

        /// <summary>
        /// Digital, counter and serial layouts hide the unit column; analog and PWM layouts show
        /// it.
        /// </summary>
        private DataGridViewTextBoxColumn unitColumn;

        private DataGridView grid;

        /// <summary>
        /// Provider that last began or ended an edit, set by the click, leave, key and end-edit
        /// handlers. grid_MouseDown gives it focus again when a press lands outside any row.
        /// </summary>
        private IGridValueProvider currentProvider;

        /// <summary>
        /// Checked in Dispose, which disposes it and clears the lookup lists when it is set.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}
