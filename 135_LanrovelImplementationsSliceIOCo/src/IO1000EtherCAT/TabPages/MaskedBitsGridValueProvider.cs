/*
 * Edits a bit field inside a single byte-sized parameter value through a drop-down list of named
 * choices. The field is BitCount bits wide starting at StartBit. UpdateCell shows the first item
 * whose SelectionValue equals the masked, right-shifted bits and colors the cell by error,
 * execution level and online state. BeginEdit fills a ComboBox with the item texts; choosing one
 * merges the shifted value into the current byte, keeping bits outside the mask, and starts a
 * write through the injected ParameterManager. SetError and SetParameterValue toggle the error
 * flag and swap the held value.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    using System.Collections.ObjectModel;
    internal class MaskedBitsGridValueProvider : IGridValueProvider, IParameterResultNotification
    {
        private readonly ITracing _tracing;
        private IParameterValue _parameterValue;
        private readonly MaskedBitsComboBoxItem[] _listItems;
        private ComboBox _control;
        private readonly IActionManager _actionManager;
        private string _lastErrorText = string.Empty;

        /// <summary>
        /// ParameterManager is filled by Unity injection only when SystemManager is initialized;
        /// otherwise it stays null and a selection's write fails inside the handler's catch.
        /// </summary>
        public MaskedBitsGridValueProvider(DataGridViewCell cell, IParameterValue parameterValue, byte startBit, byte bitCount, MaskedBitsComboBoxItem[] listItems)
        {
            StartBit = startBit;
            BitCount = bitCount;

            _tracing = SystemManager.GetTracing(this);
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }
            _actionManager = SystemManager.GetService<IActionManager>();

            this.Cell = cell;
            _parameterValue = parameterValue;
            _listItems = listItems;
        }

        public byte StartBit { get; private set; }
        public byte BitCount { get; private set; }

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        #region Event Handler
        private void control_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the sender as the current control; non-combo senders, hidden combos and combos
            // not tagged with a cell are ignored.
            _control = sender as ComboBox;

            if (_control == null)
            {
                return;
            }

            if (!_control.Visible)
            {
                return;
            }

            if (!(_control.Tag is DataGridViewCell))
            {
                return;
            }

            try
            {
                // Example: SelectionValue 5, StartBit 2, BitCount 3 gives 20 and mask 28
                // (0b00011100); with current value 0xFF, 0xFF & ~28 = 227, OR 20 = 247. Overflow
                // above 255 or a SelectedIndex of -1 throws into the catch, and no write starts.
                var valueToSave = Convert.ToByte(_listItems[_control.SelectedIndex].SelectionValue << StartBit);
                var bitmask = CreateBitMask(StartBit, BitCount);

                // bring value back into bitrange;
                var paramValueResult = Convert.ToByte(valueToSave & bitmask);

                // now copy the selected value into paramValue, preserving all other bits:
                paramValueResult = Convert.ToByte(Convert.ToByte(Convert.ToByte(_parameterValue.Value) & ~bitmask) | paramValueResult);

                // A new value object is written; _parameterValue itself only changes when
                // SetParameterValue is called later.
                var newParamValue = ParameterManager.CreateParameterValue(_parameterValue.Parameter, paramValueResult, paramValueResult);

                ParameterManager.StartWrite(this, newParamValue);
            }
            catch (Exception ex)
            {
                _tracing.Exception(ex);
            }
        }
        #endregion

        #region Util functions
        /// <summary>
        /// Builds BitCount ones, then shifts them left StartBit times: start 2 and count 3 give 1,
        /// 3, 7, then 14, 28. Convert.ToByte throws once an intermediate value exceeds 255, for
        /// example count 8 with start 1.
        /// </summary>
        private byte CreateBitMask(byte startBit, byte bitCount)
        {
            byte bitmask = 0;

            for (int i = 0; i < bitCount; ++i)
            {
                bitmask = Convert.ToByte(bitmask << 1);
                bitmask = Convert.ToByte(bitmask | 0x01);
            }

            for (int j = 0; j < startBit; ++j)
            {
                bitmask = Convert.ToByte(bitmask << 1);
            }

            return bitmask;
        }
        #endregion

        #region IGridValueProvider implementation
        private string GetValueString()
        {
            try
            {
                foreach (var item in _listItems)
                {
                    // Reads the field back as (value & mask) >> StartBit; 247 with start 2 and
                    // count 3 gives 20 >> 2 = 5. Items are checked in order, and no match or a
                    // conversion failure shows the not-defined resource.
                    if( ((Convert.ToByte(_parameterValue.Value) & CreateBitMask(StartBit, BitCount)) >> StartBit)
                        == item.SelectionValue)
                    {
                        return item.DisplayText;
                    }
                }

                return Resources.NotDefined;
            }
            catch (Exception ex)
            {
                _tracing.Exception(ex);
                return Resources.NotDefined;
            }
        }

        public bool IsOnline { get; set; }


        public DataGridViewCell Cell { get; private set; }

        public void UpdateCell()
        {
            // While in error, the cell shows the last error text instead of a decoded value.
            this.Cell.Value = this.HasError ? _lastErrorText : this.GetValueString();

            // Without an action manager the level counts as Online, so only the online flag picks
            // the writeable color.
            var executionLevel = ActionManagerExecutionLevel.Online;
            if (_actionManager != null)
            {
                executionLevel = _actionManager.ExecutionLevel;
            }

            if (this.HasError)
            {
                this.Cell.Style.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (executionLevel != ActionManagerExecutionLevel.Online)
            {
                // A non-online execution level shows read-only colors whenever there is no error.
                this.Cell.Style.BackColor = this.IsOnline ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OfflineReadonlyBackColor;
            }
            else if (this.IsOnline)
            {
                this.Cell.Style.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                this.Cell.Style.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            }
        }

        public bool HasError { get; protected set; }

        public virtual void SetError(string errorText)
        {
            // SetParameterValue(null) clears HasError and keeps the current value, so HasError
            // must be set after it to stay true.
            SetParameterValue(null);
            HasError = true;
            this._lastErrorText = errorText;
        }

        public void BeginEdit()
        {
            if (Cell.ReadOnly)
            {
                return;
            }

            _control = new ComboBox
                           {
                               DropDownStyle = ComboBoxStyle.DropDownList,
                               Dock = DockStyle.Fill,
                               Tag = Cell
                           };

            if (HasError)
            {
                _control.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (IsOnline)
            {
                _control.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                _control.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            }

            foreach (var item in _listItems)
            {
                _control.Items.Add(item.DisplayText);
            }

            // FindString gives -1 when no item text starts with the cell text, which leaves
            // nothing selected; the handler is attached afterwards, so this preselection starts no
            // write.
            _control.SelectedIndex = _control.FindString(this.Cell.Value.ToString());

            _control.SelectedIndexChanged += control_SelectedIndexChanged;

            // The combo box replaces whatever editor the panel holds.
            this.Cell.DataGridView.EditingPanel.Controls.Clear();
            this.Cell.DataGridView.EditingPanel.Controls.Add(_control);
        }

        public void EndEdit()
        {
            if (_control != null)
            {
                // Detaches only from the most recently created combo box.
                _control.SelectedIndexChanged -= control_SelectedIndexChanged;
            }
        }

        public void SetFocus()
        {
        }

        public ReadOnlyCollection<IParameterValue> Parameters
        {
            get
            {
                // A new single-item collection is built on each call from the currently held
                // value.
                return new ReadOnlyCollection<IParameterValue>(new[] { _parameterValue });
            }
        }

        public void SetParameterValue(IParameterValue paramValue)
        {
            HasError = false;
            
            if(paramValue == null)
            {
                return;
            }

            // Values for any other parameter are ignored; the interface comparison is by
            // reference.
            if (paramValue.Parameter == _parameterValue.Parameter)
            {
                _parameterValue = paramValue;
            }
        }
        #endregion

        #region IParameterResultNotification implementation
        public void NotifyFinished(IParameterResult result)
        {
        }
        #endregion
    }
}
