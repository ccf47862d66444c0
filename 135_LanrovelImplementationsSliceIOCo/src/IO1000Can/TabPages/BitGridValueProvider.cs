/*
 * Shows one bit of an integer parameter value as one of two texts and lets the user flip it with a
 * two-item drop-down list. BeginEdit builds the combo box in the grid's editing panel. A mouse
 * selection writes at once, a key selection first opens the list, and Return writes only when the
 * choice differs from the one at edit start. Writing reads the whole current value, sets or clears
 * the masked bit and sends the first byte of the result through the parameter manager. The cell
 * text changes only when a new value arrives through SetParameterValue.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Gui.DiagnosisControl;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    /// <summary>
    /// This class is used to display, convert, and write parameterReadOnly bit values in a readable manner
    /// </summary>
    internal class BitGridValueProvider : BaseGridValueProvider, IParameterResultNotification
    {
        /// <summary>
        /// Set by any KeyDown, so the next SelectedIndexChanged opens the list instead of writing.
        /// Arrow keys can therefore browse without committing.
        /// </summary>
        private bool selectedByKey;
        private ComboBox control;
        private readonly int bitMask;
        private readonly string value0Text;
        private readonly string value1Text;
        private string previousSelection = string.Empty;
        
        /// <summary>
        /// Construct a new value provider that can handle bit oriented values when key down pressed
        /// </summary>
        public BitGridValueProvider(DataGridViewCell cell, IParameterValue parameterValue, int bit, string value0Text, string value1Text)
            : base(cell, parameterValue)
        {
            this.value0Text = value0Text;
            this.value1Text = value1Text;
            // Worked example: bit 3 gives mask 8. C# masks an int shift count to five bits, so bit
            // 32 would give mask 1.
            bitMask = 1 << bit; 
        }

        /// <summary>
        /// Add a comobo box to the edit panel..
        /// </summary>
        public override void BeginEdit()
        {
            if (Cell == null)
            {
                return;
            }

            if (Cell.ReadOnly)
            {
                return;
            }

            if (ParameterValue == null)
            {
                return;
            }

            if (ParameterValue.Parameter == null)
            {
                return;
            }

            control = new ComboBox
            {
                Dock = DockStyle.Fill,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Tag = Cell
            };

            if (HasError)
            {
                control.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else if (IsOnline)
            {
                control.BackColor = ModuleGridControl.OnlineWriteableBackColor;
            }
            else
            {
                control.BackColor = ModuleGridControl.OfflineWriteableBackColor;
            }
            control.Items.Add(value0Text); 
            control.Items.Add(value1Text); 
            // FindString matches the cell text as a case-insensitive prefix. No match gives -1 and
            // no selection. The index is set before the handlers are attached, so it triggers no
            // write.
            control.SelectedIndex = control.FindString(Cell.Value.ToString());
            control.KeyDown += control_KeyDown;
            control.PreviewKeyDown += control_PreviewKeyDown; 
            control.SelectedIndexChanged += control_SelectedIndexChanged;
            Cell.DataGridView.EditingPanel.Controls.Clear();
            Cell.DataGridView.EditingPanel.Controls.Add(control);

            if (Cell.DataGridView.EditingPanel.Controls[0] is ComboBox)
            {
                Cell.DataGridView.EditingPanel.Controls[0].Focus();
            }
            // Recorded so IsValueChanged can tell whether Return should write.
            previousSelection = Convert.ToString(control.SelectedItem);  
        }

        /// <summary>
        /// Remove the combo box from the editing panel.
        /// </summary>
        public override void EndEdit()
        {
            if (control == null)
            {
                return;
            }
            // Only the handlers are detached. The combo box stays in the editing panel until the
            // next BeginEdit clears it.
            control.KeyDown -= control_KeyDown;
            control.PreviewKeyDown -= control_PreviewKeyDown; 
            control.SelectedIndexChanged -= control_SelectedIndexChanged;
        }

        public bool IsValueChanged
        {
            get { return previousSelection != Convert.ToString(control.SelectedItem); }
        }

        private void control_KeyDown(object sender, KeyEventArgs e)
        { 
            // Escape clears the flag, cancels the grid edit and marks the key handled, so no
            // selection change follows.
            selectedByKey = true;
            if (e.KeyCode == Keys.Escape)
            {
                selectedByKey = false;
                Cell.DataGridView.CancelEdit();
                Cell.DataGridView.EndEdit();
                e.Handled = true;
            }
        }

        private void control_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (selectedByKey)
            {
                selectedByKey = false;
                if (comboBox != null && !comboBox.DroppedDown)
                {
                    comboBox.DroppedDown = true;
                }
            }
            else
            {
                // A mouse-driven change writes only while the cell has no error, the control is
                // visible and still tagged with a cell.
                if (HasError)
                {
                    return;
                }

                if (comboBox == null)
                {
                    return;
                }

                if (comboBox.Visible == false)
                {
                    return;
                }

                if (comboBox.Tag is DataGridViewCell == false)
                {
                    return;
                }
                WriteParameter(Convert.ToString(comboBox.SelectedItem));
                Cell.DataGridView.EndEdit();
            }
                 
        }

        private void control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox; 
            if (comboBox == null)
            {
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                // Return writes only when the selection differs from the one recorded at edit
                // start, and ends the edit either way.
                if (IsValueChanged)
                {
                    WriteParameter(Convert.ToString(comboBox.SelectedItem));
                }
                Cell.DataGridView.EndEdit();
            } 
        }

        private void WriteParameter(string selectedItem)
        {
            try
            {
                // Worked example: value 5 with mask 2 and value1Text chosen gives 7. Value 5 with
                // mask 4 and value0Text chosen gives 1. Any item other than value0Text sets the
                // bit.
                int x = Convert.ToInt32(ParameterValue.Value);
                bool activated = true;
                if (value0Text.Equals(selectedItem))
                {
                    activated = false;
                }
                x = activated ? x | bitMask : x & ~bitMask;
                // Only the first byte is written, which on little-endian platforms is the low
                // eight bits, so masks above bit 7 have no effect. Nothing is stored locally, so
                // the cell keeps its old text until a new value arrives.
                var buffer = BitConverter.GetBytes(x);
                var pValue = ParameterManager.CreateParameterValue(ParameterValue.Parameter, buffer[0]);
                ParameterManager.StartWrite(this, pValue);
            }
            catch (Exception ex)
            {
                Tracing.Exception(ex);
            }
        }
         
        protected override string GetValueString(IParameterValue parameterValue)
        {
            if (parameterValue == null)
            {
                // A missing value shows an empty cell here, unlike the base class's "null".
                return "";
            }
            try
            { 
                // A value without content falls back to the parameter's default. Example: 6 with
                // mask 4 is nonzero, so value1Text is shown.
                var value = Convert.ToUInt32(parameterValue.Value ?? parameterValue.Parameter.DefaultValue.Value);
                return ((value & bitMask) != 0) ? value1Text : value0Text;
            }
            catch (Exception ex)
            {
                Tracing.Exception(ex); 
                return "null";
            }
        }

        public void NotifyFinished(IParameterResult result)
        {
            // Only failed writes are traced. Success changes nothing here.
            if (result.HasError)
            {
                Tracing.Error("Error writing parameter's: {0} value. Error: {1}", result.Parameter.DisplayName, result.Error.ToString());
            }
        }
    }
}
