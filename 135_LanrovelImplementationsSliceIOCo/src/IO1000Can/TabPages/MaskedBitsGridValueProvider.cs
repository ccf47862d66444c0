using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    #region Using Directives

    using Engineering;
    using Engineering.Parameter.Contracts.Model;

    #endregion Using Directives

    /// <summary>
    /// Grid value provider for combo boxes. Stores multiple bits from
    /// one parameter. With the two attributes start bit and bit count
    /// the shown bits can be modified.
    /// </summary>
    internal class MaskedBitsGridValueProvider : IGridValueProvider, IParameterResultNotification
    {
        /// <summary>
        /// Tracing support.
        /// </summary>
        private readonly ITracing _tracing;

        /// <summary>
        /// The underlying parameter/value pair.
        /// </summary>
        private IParameterValue _parameterValue;

        /// <summary>
        /// A list of parameter- and UI-values assigned to the different
        /// combo box selection indexes.
        /// </summary>
        private readonly MaskedBitsComboBoxItem[] _listItems;

        /// <summary>
        /// The combo box acting as editor control.
        /// </summary>
        private ComboBox _control;

        /// <summary>
        /// The mode of the action manager.
        /// </summary>
        private readonly IActionManager _actionManager;

        /// <summary>
        /// The last generated error text.
        /// </summary>
        private string _lastErrorText = "";

        #region ctors

        /// <summary>
        /// Creates a new instance of MaskedBitsGridValueProvider.
        /// </summary>
        /// <param name="cell">Reference to the grid cell this input control
        /// is bound to.</param>
        /// <param name="parameterValue">Reference to the underlying parameter.</param>
        /// <param name="startBit">Count of bits to the left of the mask.</param>
        /// <param name="bitCount">Count of masked bits.</param>
        /// <param name="listItems">Combo boc list items.</param>
        public MaskedBitsGridValueProvider(DataGridViewCell cell, IParameterValue parameterValue,
                                           byte startBit, byte bitCount,
                                           MaskedBitsComboBoxItem[] listItems)
        {
            // Save parameters
            StartBit = startBit;
            // These values are not validated here. StartBit + BitCount must stay within 8 bits for
            // both the mask and the shift.
            BitCount = bitCount;

            // Get tracing
            _tracing = SystemManager.GetTracing(this);

            // Check if it's already initialized (because service injection happens even after
            // constructor and the it's too late, e.g. ICollection DataSource property is already found null)
            if(SystemManager.IsInitialized)
            {
                // If the system is not initialized yet, ParameterManager stays unset here. A write
                // before it is set throws, and the exception is caught and traced.
                SystemManager.InjectServices(this);
            }

            // Store instance of ActionManager
            _actionManager = SystemManager.GetService<IActionManager>();

            // Save parameters
            Cell = cell;
            _parameterValue = parameterValue;
            _listItems = listItems;
        }

        #endregion ctors

        #region Properties

        /// <summary>
        /// The count of bits left of the bit value.
        /// </summary>
        public byte StartBit { get; private set; }

        /// <summary>
        /// The length of the mask.
        /// </summary>
        public byte BitCount { get; private set; }

        /// <summary>
        /// An instance of the IParameterManager interface.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        #endregion Properties

        #region Methods

        #region private methods

        /// <summary>
        /// Method for receiving selection changed events by the combo box.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">SelectedIndex changed event arguments.</param>
        private void control_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The field is replaced by the sender, so later calls work on the control that raised
            // the event.
            _control = sender as ComboBox;

            if(_control == null)
            {
                return;
            }

            // SelectedIndex is set in BeginEdit before the handler is attached. This check also
            // ignores changes while the editor is not shown.
            if(_control.Visible == false)
            {
                return;
            }

            // BeginEdit stores the cell in Tag, so a combo box without it was not created here.
            if(!(_control.Tag is DataGridViewCell))
            {
                return;
            }

            // Shifting the selection into place can overflow a byte. With SelectionValue 3 and
            // StartBit 7 the result is 384, so Convert.ToByte throws, the exception is traced and
            // nothing is written. A SelectedIndex of -1 also throws here.
            try
            {
                // Convert the internal value to a parameter value
                byte selectionValue = Convert.ToByte(_listItems[_control.SelectedIndex].SelectionValue << StartBit);

                // Create a mask for the bits to set
                byte mask = CreateBitMask(StartBit, BitCount);

                // Mask the selected value
                byte maskedSelectionValue = Convert.ToByte(selectionValue & mask);

                // Clear masked bits in current parameter value
                maskedSelectionValue = Convert.ToByte((Convert.ToByte(_parameterValue.Value) & ~mask) | maskedSelectionValue);

                // Write value back
                var paramVal = ParameterManager.CreateParameterValue(_parameterValue.Parameter,
                    maskedSelectionValue, maskedSelectionValue);

                // This provider passes itself as the receiver of the result. Worked example with
                // value 0xA5, StartBit 2, BitCount 3 and selection 5: the mask is 0x1C and the
                // shifted selection is 0x14. 0xA5 & ~0x1C gives 0xA1, and 0xA1 | 0x14 gives 0xB5,
                // so only bits 2 to 4 change.
                ParameterManager.StartWrite(this, paramVal);
            }
            catch(Exception ex)
            {
                _tracing.Exception(ex);
            }
        }

        /// <summary>
        /// Create a bit mask with a begin bit and the bit size.
        /// </summary>
        /// <param name="startBit">Begin bit of mask.</param>
        /// <param name="bitCount">Count of masked bits.</param>
        /// <returns>Calculated bit mask.</returns>
        private byte CreateBitMask(byte startBit, byte bitCount)
        {
            // StartBit + BitCount must not exceed 8, or a shift passes 255 and Convert.ToByte
            // throws. With BitCount 3 the first loop builds 0x07, and StartBit 2 shifts it to
            // 0x1C. A BitCount of 0 gives mask 0, so no bits are ever changed.
            byte mask = 0;

            // Set bits starting from right
            for(int i = 0; i < bitCount; i++)
            {
                // Shift left
                mask = Convert.ToByte(mask << 1);

                // Or set "1" in right most position
                mask = Convert.ToByte(mask | 0x01);
            }

            // Shift mask to left by startBit
            for(int i = 0; i < startBit; i++)
            {
                // Shift left
                mask = Convert.ToByte(mask << 1);
            }

            return mask;
        }

        /// <summary>
        /// Method to search for the current parameter value in the
        /// selection list of this combo box.
        /// </summary>
        /// <returns>List item text when found otherwise a
        /// "not defined" text.</returns>
        private string GetValueString()
        {
            try
            {
                // The field is extracted as (value & mask) >> StartBit, so 0xB5 gives 0x14 >> 2 =
                // 5. The first matching item wins when SelectionValues repeat. If nothing matches,
                // the "not defined" text is shown.
                foreach(var item in _listItems)
                {
                    // Search list value in combo box list
                    if(((Convert.ToByte(Convert.ToByte(_parameterValue.Value) & CreateBitMask(StartBit, BitCount)) >> StartBit) == item.SelectionValue))
                    {
                        return item.DisplayText;
                    }
                }

                // Nothing found, return unknown string
                return Resources.NotDefined;
            }
            catch(Exception ex)
            {
                _tracing.Exception(ex);
                return Resources.NotDefined;
            }
        }

        #endregion private methods

        #region IGridValueProvider Members

        /// <summary>
        /// A bool value to decide which parameter manager start functions
        /// have to be used.
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Reference to the parent grid cell of this input control.
        /// </summary>
        public DataGridViewCell Cell { get; private set; }

        /// <summary>
        /// Updates the combo box edit control with the current value.
        /// </summary>
        public void UpdateCell()
        {
            // Set cell value
            Cell.Value = HasError ? _lastErrorText : GetValueString();

            // Determine the current action manager mode
            var mode = ActionManagerExecutionLevel.LocalParameterization;
            // Without an action manager the mode stays local parameterization, so the cell is
            // coloured as writable.
            if (_actionManager != null)
            {
                mode = _actionManager.ExecutionLevel;
            }

            // An error takes priority over the read-only colouring, so an erroneous cell is always
            // shown in the error colour.
            if(HasError)
            {
                // Display an error color
                Cell.Style.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (mode != ActionManagerExecutionLevel.LocalParameterization)
            {
                // Display a readonly color
                Cell.Style.BackColor = IsOnline
                                           ? ModuleGridControl.OnlineReadonlyBackColor
                                           : ModuleGridControl.OfflineReadonlyBackColor;
            }
            else if(IsOnline)
            {
                // Display a writable color
                Cell.Style.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                // Display a writable color
                Cell.Style.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            }
        }

        /// <summary>
        /// Is true when an error is set.
        /// </summary>
        public bool HasError { get; protected set; }

        /// <summary>
        /// Sets the error.
        /// </summary>
        /// <param name="errorText"></param>
        public virtual void SetError(string errorText)
        {
            // SetParameterValue clears HasError, so the flag must be set after this call.
            // Reversing the order would lose the error.
            SetParameterValue(null);
            HasError    = true;
            _lastErrorText = errorText;
        }

        /// <summary>
        /// Places a new combo box editor control into
        /// the grid cell and prolongs the life of the value provider.
        /// </summary>
        public void BeginEdit()
        {
            // Don't do anything for readonly or internal cells
            if(Cell.ReadOnly)
            {
                return;
            }

            // Create new combo box control
            _control = new ComboBox
                {
                    DropDownStyle = ComboBoxStyle.DropDownList,
                    Dock = DockStyle.Fill,
                    Tag = Cell
                };

            // No read-only colour is needed here, because read-only cells have already returned
            // above.
            if (HasError)
            {
                _control.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else
            if (IsOnline)
            {
                _control.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                _control.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            }

            // Add list items to combo box
            foreach(var item in _listItems)
            {
                // Items are added in the same order as _listItems, so a combo index is also an
                // index into _listItems, and the selection handler relies on that. The cell text
                // is matched with FindString, which gives -1 and no selection when no item text
                // starts with it.
                _control.Items.Add(item.DisplayText);
            }

            // Select value
            _control.SelectedIndex = _control.FindString(Cell.Value.ToString());

            // Receive value changed events
            _control.SelectedIndexChanged += control_SelectedIndexChanged;

            // Clear editing panel
            Cell.DataGridView.EditingPanel.Controls.Clear();

            // Add combo box to editing panel
            Cell.DataGridView.EditingPanel.Controls.Add(_control);
        }

        /// <summary>
        /// Called, when editing is finished.
        /// </summary>
        public void EndEdit()
        {
            // _control stays null when BeginEdit returned early for a read-only cell.
            if(_control != null)
            {
              _control.SelectedIndexChanged -= control_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Finally sets the keyboard focus to the input control.
        /// </summary>
        public void SetFocus()
        {
        }

        /// <summary>
        /// The contained parameters.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue> Parameters
        {
            get
            {
                // A new single-entry collection is built on every call, so it holds the value
                // current at that moment.
                return new System.Collections.ObjectModel.ReadOnlyCollection<IParameterValue>(new[] { _parameterValue });
            }
        }

        #endregion IGridValueProvider Members

        #region IParameterResultNotification Members

        /// <summary>
        /// Sets a new parameter and value.
        /// </summary>
        /// <param name="paramValue"></param>
        public void SetParameterValue(IParameterValue paramValue)
        {
            // The error is cleared even when the value is null or belongs to another parameter.
            HasError = false;

            if(paramValue == null)
            {
                return;
            }

            // Values for any other parameter are ignored and the stored value is kept.
            if(paramValue.Parameter == _parameterValue.Parameter)
            {
                _parameterValue = paramValue;
            }
        }

        /// <summary>
        /// Method is called when the parameter read/write transaction
        /// has finished.
        /// </summary>
        /// <param name="result"></param>
        public void NotifyFinished(IParameterResult result)
        {
            // Nothing to do here
        }

        #endregion IParameterResultNotification Members

        #endregion Methods
    }
}
