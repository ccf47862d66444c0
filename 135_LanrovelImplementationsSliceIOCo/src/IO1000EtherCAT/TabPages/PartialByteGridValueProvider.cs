using System;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    /// <summary>
    /// Class for providing, editing and write partial byte grid values
    /// </summary>
    internal class PartialByteGridValueProvider : BaseGridValueProvider, IParameterResultNotification
    {
        /// <summary>
        /// Set by a key press so the next SelectedIndexChanged, caused by arrow keys, opens the
        /// list instead of writing.
        /// </summary>
        private bool selectedByKey;

        private ComboBox control;

        // for storing all the values of the partial byte
        private readonly PartialByteComboBoxItem[] valueText;

        /// <summary>
        /// Selects the bits of the parameter that this cell controls; the other bits must be kept
        /// on write.
        /// </summary>
        private readonly int bitMask;

        private string previousSelection = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PartialByteGridValueProvider" /> class.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="bitMask">The bit mask.</param>
        /// <param name="valueText">The value text.</param>
        public PartialByteGridValueProvider(DataGridViewCell cell, IParameterValue parameter, int bitMask, PartialByteComboBoxItem[] valueText)
            : base(cell, parameter)
        {
            this.valueText = valueText;
            this.bitMask = bitMask;
        }

        /// <summary>
        /// Override an method to begin the edit of the partial byte parameters
        /// </summary>
        public override void BeginEdit()
        {
            // A read-only cell gets no editor, so control stays null and IsValueChanged would
            // throw if called.
            if (this.Cell.ReadOnly)
            {
                return;
            }

            this.control = new ComboBox
            {
                Dock = DockStyle.Fill,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Tag = this.Cell,
                BackColor = HasError ? ModuleGridControl.OnlineErrorWriteableBackColor : ModuleGridControl.OnlineWriteableBackColor
            };

            foreach (var item in this.valueText)
            {
                this.control.Items.Add(item.Display);
            }

            this.control.Tag = this.Cell;

            // Matches by prefix against the display text; when nothing matches the index is -1 and
            // no item is selected.
            this.control.SelectedIndex = this.control.FindString(Convert.ToString(this.Cell.Value));
            this.control.KeyDown += this.control_KeyDown;
            this.control.PreviewKeyDown += this.control_PreviewKeyDown;
            this.control.SelectedIndexChanged += this.control_SelectedIndexChanged;
            this.Cell.DataGridView.EditingPanel.Controls.Clear();
            this.Cell.DataGridView.EditingPanel.Controls.Add(this.control);
            this.control.Focus();
            // Snapshot taken after the handlers are attached but SelectedIndex was already set, so
            // the initial selection does not trigger a write.
            this.previousSelection = Convert.ToString(this.control.SelectedItem);
        }

        /// <summary>
        /// Overrides the end edit event of the partial control to remove the events
        /// </summary>
        public override void EndEdit()
        {
            if (this.control != null)
            {
                this.control.KeyDown -= this.control_KeyDown;
                this.control.PreviewKeyDown -= this.control_PreviewKeyDown;
                this.control.SelectedIndexChanged -= this.control_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has changed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has changed; otherwise, <c>false</c>.
        /// </value>
        public bool IsValueChanged => this.previousSelection != Convert.ToString(this.control.SelectedItem);

        /// <summary>
        /// Handles the control_KeyDown event of the control.
        /// </summary>
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            this.selectedByKey = true;

            // If escape key is pressed then discharge the changes.
            if (e.KeyCode == Keys.Escape)
            {
                this.selectedByKey = false;
                this.Cell.DataGridView.CancelEdit();
                this.Cell.DataGridView.EndEdit();
                e.Handled = true;
            }
        }

        /// <summary>
        ///  Handles the control_SelectedIndexChanged event of the control.
        /// </summary>
        private void control_SelectedIndexChanged(object sender, EventArgs e)
        {
            var cell = sender as ComboBox;

            // If a value is selected from the drop down list and if the displayed value is not a error text the write the value.
            if (this.selectedByKey)
            {
                this.selectedByKey = false;
                if (cell != null && !cell.DroppedDown)
                {
                    cell.DroppedDown = true;
                }
            }
            else
            {
                // A cell whose parameter was invalid never writes from a mouse selection; Enter
                // still writes through the preview handler.
                if (HasError)
                {
                    return;
                }

                if (cell == null)
                {
                    return;
                }

                if (!cell.Visible)
                {
                    return;
                }

                if (cell.Tag is DataGridViewCell == false)
                {
                    return;
                }

                this.WriteParameter(Convert.ToString(cell.SelectedItem));
                Cell.DataGridView.EndEdit();
            }
        }

        /// <summary>
        ///  Handles the control_PreviewKeyDown event of the control.
        /// </summary>
        private void control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            var cell = sender as ComboBox;

            if (cell == null)
            {
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                WriteParameter(Convert.ToString(cell.SelectedItem));
                Cell.DataGridView.EndEdit();
            }
        }

        /// <summary>
        /// Writes the parameter.
        /// </summary>
        /// <param name="selectedItem">The SelectedElement.</param>
        private void WriteParameter(string selectedItem)
        {
            if (!IsValueChanged)
            {
                return;
            }

            try
            {
                // Read-modify-write: clears the masked bits of the current value and ORs in the
                // chosen item's bits. Example: value 0xF3, mask 0x0C, item 0x08 gives 0xFB. Only
                // the lowest byte is sent, so bits above bit 7 are dropped.
                var data = BitConverter.GetBytes((Convert.ToInt32(ParameterValue.Value) & ~this.bitMask) | this.valueText[this.control.SelectedIndex].BitValue);

                // Get the new value to be written to the parameter.
                var parameterValue = ParameterManager.CreateParameterValue(this.ParameterValue.Parameter, data[0], null);

                // Trigger for write parameter.
                ParameterManager.StartWrite(this, parameterValue);
            }
            catch (Exception exc)
            {
                this.Tracing.Exception(exc);
            }
        }

        /// <summary>
        /// Gets the parameter's value as a string.
        /// </summary>
        /// <param name="parameterValue">The IParameterValue object which contains a value to be converted to string.</param>
        /// <returns>
        /// A converted string from the given parameter value.
        /// </returns>
        protected override string GetValueString(IParameterValue parameterValue)
        {
            int value;
            if (parameterValue == null)
            {
                return Resources.NotDefined;
            }

            if (!parameterValue.IsValid)
            {
                // Marks the provider as errored, which blocks mouse-driven writes and colours the
                // editor as an error.
                HasError = true;
                return Resources.NotDefined;
            }

            try
            {
                value = Convert.ToInt32(parameterValue.Value != null ? parameterValue.Value : parameterValue.Parameter.DefaultValue.Value);
                // Shows the first item whose bits equal the masked value; with no match the cell
                // reads Resources.NotDefined.
                var resultedValue = this.valueText.Where(t => t.BitValue == (value & this.bitMask));
                foreach (var resultedItem in resultedValue)
                {
                    return resultedItem.Display;
                }

                return Resources.NotDefined;
            }
            catch (Exception exc)
            {
                this.Tracing.Exception(exc);
                return Resources.NotDefined;
            }
        }

        /// <summary>
        /// Notifies the finished method.
        /// </summary>
        /// <param name="result">The IParameterResult value.</param>
        public void NotifyFinished(IParameterResult result)
        {
            // Check if there is an error and log the same.
            if (result.HasError)
            {
                this.Tracing.Error(
                    "Error writing parameter's: {0} value. Error: {1}",
                    result.Parameter.DisplayName,
                    result.Error);
            }
        }
    }
}
