/*
 * Shows one bit of an integer parameter as one of two texts and lets the user flip it with a
 * two-entry combo box. BeginEdit builds the combo box in the grid's editing panel and hooks key
 * and selection events. The handlers call WriteParameter, which sets or clears the bit in the
 * current value and starts a write through ParameterManager, passing this object to receive the
 * result. EndEdit unhooks the events, and NotifyFinished only traces failed writes.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    internal class BitGridValueProvider : BaseGridValueProvider, IParameterResultNotification
    {
        #region Private Fields
        /// <summary>
        /// Selection text when editing began; IsValueChanged compares against it so Return writes
        /// only on a real change.
        /// </summary>
        private string previousSelection = string.Empty;
        /// <summary>
        /// Set by every key press so that the SelectedIndexChanged that follows opens the drop-down
        /// instead of writing.
        /// </summary>
        private bool selectedByKey;
        private ComboBox control;
        private readonly int bitMask;
        private readonly string value0Text;
        private readonly string value1Text;
        #endregion

        #region Constructor
        public BitGridValueProvider(DataGridViewCell cell, IParameterValue parameterValue, int bit, string value0Text, string value1Text)
            : base(cell, parameterValue)
        {
            this.value0Text = value0Text;
            this.value1Text = value1Text;
            // Example: bit 3 gives mask 8.
            bitMask = 1 << bit;
        }
        #endregion

        #region Public Methods

        #region BeginEdit

        public override void BeginEdit()
        {
            // Opens no editor for a missing or read-only cell, or while there is no value; after
            // SetError, ParameterValue is null.
            if (Cell == null)
                return;
            if (Cell.ReadOnly)
                return;

            if (ParameterValue == null)
                return;
            if (ParameterValue.Parameter == null)
                return;
            
            control = new ComboBox()
            {
                Dock = DockStyle.Fill,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Tag = Cell,
            };
            if (HasError)
            {
                control.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
            }
            else
            {
                if (IsOnline)
                    control.BackColor = ModuleGridControl.OnlineWriteableBackColor;
                else
                    control.BackColor = ModuleGridControl.OfflineWriteableBackColor;               
            }
            control.Items.Add(value0Text);
            control.Items.Add(value1Text);
            // Preselects the entry matching the shown text; if none matches the index is -1 and
            // nothing is selected.
            control.SelectedIndex = control.FindString(Cell.Value.ToString());
            // Handlers are attached after the preselection so setting SelectedIndex above does not
            // trigger a write.
            control.KeyDown += control_KeyDown;
            control.PreviewKeyDown += control_PreviewKeyDown;
            control.SelectedIndexChanged += control_SelectedIndexChanged;

            Cell.DataGridView.EditingPanel.Controls.Clear();
            Cell.DataGridView.EditingPanel.Controls.Add(control);
            if (Cell.DataGridView.EditingPanel.Controls[0] is ComboBox)
                Cell.DataGridView.EditingPanel.Controls[0].Focus();

            // Convert.ToString returns an empty string when nothing is selected, which matches the
            // field's initial value.
            previousSelection = Convert.ToString(control.SelectedItem);
        }

        #endregion

        #region EndEdit

        public override void EndEdit()
        {
            if (control == null)
                return;
            control.KeyDown -= control_KeyDown;
            control.PreviewKeyDown -= control_PreviewKeyDown;
            control.SelectedIndexChanged -= control_SelectedIndexChanged;
        }

        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Reads control, so it is valid only after BeginEdit has created one.
        /// </summary>
        public bool IsValueChanged { get { return previousSelection != Convert.ToString(control.SelectedItem); } }

        #region NotifyFinished

        public void NotifyFinished(IParameterResult result)
        {
            if (result.HasError)
            {
                Tracing.Error("Error writing parameter's: {0} value. Error: {1}", result.Parameter.DisplayName, result.Error);
                return;
            }
        }


        #endregion


        #endregion
        

        #region Private Methods
        #region control_KeyDown
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            selectedByKey = true;
            if (e.KeyCode == Keys.Escape)
            {
                // cancel edit mode and do nothing
                selectedByKey = false;
                // CancelEdit followed by EndEdit leaves edit mode without writing anything.
                Cell.DataGridView.CancelEdit();
                Cell.DataGridView.EndEdit();
                e.Handled = true;
                return;
            }
        }
        #endregion

        #region control_SelectedIndexChanged
        private void control_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox control = sender as ComboBox;
            // A key-driven change, such as an arrow key in the closed list, only opens the
            // drop-down so the user can confirm with Return. A mouse pick writes at once and ends
            // the edit.
            if (selectedByKey)
            {
                // prevent lose focus by key up
                selectedByKey = false;
                if (control != null && !control.DroppedDown)
                {
                    control.DroppedDown = true;
                    return;
                }
        }
            else
            {
                if (HasError)
                    return;
                if (control == null)
                    return;
                if (!control.Visible)
                    return;
                if (!(control.Tag is DataGridViewCell))
                    return;
                WriteParameter(Convert.ToString(control.SelectedItem));
                Cell.DataGridView.EndEdit();
                return;
            }

        }
        #endregion

        #region control_PreviewKeyDown
        private void control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            ComboBox control = sender as ComboBox;
            if (control == null)
                return;

            // Return writes only when the selection differs from the one at edit start, and ends
            // editing either way.
            if (e.KeyCode == Keys.Return)
            {
                if (IsValueChanged)
                    WriteParameter(Convert.ToString(control.SelectedItem));
                Cell.DataGridView.EndEdit();
                return;
            }
        }
        #endregion

        /// <summary>
        /// Only bytes[0] from BitConverter is passed on, so the written value holds the low eight
        /// bits. Example: value 5, mask 2, value1Text chosen gives 5 | 2 = 7, written as 7.
        /// </summary>
        private void WriteParameter(string selectedItem)
        {
            try
            {
                int bitsetValue = Convert.ToInt32(ParameterValue.Value);

                bool bitRead = true;
                // Any selection text other than value0Text sets the bit.
                if (value0Text.Equals(selectedItem))
                    bitRead = false;

                bitsetValue = bitRead ? bitsetValue | bitMask : bitsetValue & ~bitMask;

                byte[] bytes = BitConverter.GetBytes(bitsetValue);
                IParameterValue parameterWrite = ParameterManager.CreateParameterValue(ParameterValue.Parameter, bytes[0], null);

                ParameterManager.StartWrite(this, parameterWrite);
            }
            catch (Exception ex)
            {
                Tracing.Exception(ex);
            }
        }

        #endregion

        #region GetValueString
        protected override string GetValueString(IParameterValue parameterValue)
        {
            if (parameterValue == null)
                return "";
            try
            {
                // A null value uses the default. Example: mask 4 and value 6 give 6 & 4 = 4, so
                // value1Text is shown.
                uint value = Convert.ToUInt32(parameterValue.Value ?? parameterValue.Parameter.DefaultValue.Value);
                return ((value & bitMask) != 0) ? value1Text : value0Text;

            }
            catch (Exception ex)
            {
                Tracing.Exception(ex);
                return "null";
            }
        }

        #endregion 
    }
}
