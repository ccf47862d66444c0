/*
 * Shows an integer parameter as one of a fixed list of texts and lets the user pick another
 * through a combo box. GetValueString looks up the current value, or the default, in the
 * CustomComboBoxItem array. BeginEdit fills a combo box with the array's Display texts in order.
 * WriteParameter maps the chosen index back into that array to get the value to write, so combo
 * index and array index must stay aligned. The key and selection handlers decide when to write and
 * when to leave edit mode, EndEdit unhooks them, and NotifyFinished traces failed writes.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages
{
    using System.Collections.ObjectModel;
    internal class CustomComboBoxValueProvider : IGridValueProvider, IParameterResultNotification
    {
        #region Private Fields
        private readonly ITracing tracing;
        private readonly ReadOnlyCollection<IParameterValue> parameters;
        /// <summary>
        /// Used in both directions, value to text for display and combo index to value for writing;
        /// its order defines the combo box indices.
        /// </summary>
        private readonly CustomComboBoxItem[] valueText;
        /// <summary>
        /// Unlike the other providers, SetError leaves this value in place.
        /// </summary>
        private IParameterValue parameterValue;
        private bool selectedByKey;
        private ComboBox control;
        private IActionManager actionManager;
        private string previousSelection = string.Empty;
        private string lastErrorText = "";
        #endregion

        #region Constructor
        public CustomComboBoxValueProvider(DataGridViewCell cell, IParameterValue parameter, CustomComboBoxItem[] valueText)
        {

            tracing = SystemManager.GetTracing(this);

            if (SystemManager.IsInitialized)
                SystemManager.InjectServices(this);
            actionManager = SystemManager.GetService<IActionManager>();

            Cell = cell;
            List<IParameterValue> parameterList = new List<IParameterValue>(2);
            parameterValue = parameter;
            parameterList.Add(parameterValue);
            parameters = parameterList.AsReadOnly();
            this.valueText = valueText;
        }
        #endregion

        #region Properties 

        /// <summary>
        /// Gets or sets a value indicating whether this instance is online.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is online; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnline { get; set; }

        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        /// <value>
        /// The parameter manager.
        /// </value>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }
        #endregion

        #region GetValueString
        /// <summary>
        /// Walks the items in order and returns the first Display whose ComboValue equals the
        /// value. It returns Resources.NotDefined when nothing matches or when anything throws, for
        /// example with no parameter value.
        /// </summary>
        private string GetValueString()
        {
            try
            {
                object value = parameterValue.Value ?? parameterValue.Parameter.DefaultValue.Value;
                foreach (CustomComboBoxItem comboBoxItem in valueText)
                {
                    // If the text is not an integer, TryParse sets iSetValue to 0, so the else
                    // branch matches an item whose ComboValue is 0.
                    int iSetValue = 0x0C00;
                    if (Int32.TryParse(value.ToString(), out iSetValue))
                    {
                        if (comboBoxItem.ComboValue != iSetValue)
                            continue;
                        return comboBoxItem.Display;
                    }
                    else
                    {
                        if (comboBoxItem.ComboValue == iSetValue)
                            return comboBoxItem.Display;
                    }
                }

                return Resources.NotDefined;
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
                return Resources.NotDefined;
            }
        }
        #endregion

        #region WriteParameter
        /// <summary>
        /// Ignores selectedItem and uses control.SelectedIndex; an index of −1 throws and is
        /// traced. The chosen value is wrapped, converted and wrapped again before the write
        /// starts.
        /// </summary>
        private void WriteParameter(string selectedItem)
        {
            try
            {
                int selectedValue = valueText[control.SelectedIndex].ComboValue;

                if (string.IsNullOrEmpty(Convert.ToString(selectedValue)))
                    return;

                IParameterValue newParameterValue = ParameterManager.CreateParameterValue(parameterValue.Parameter, selectedValue, null);

                // Converts the int to the parameter's declared ValueDataType before the second
                // CreateParameterValue.
                object value = Convert.ChangeType(newParameterValue.Value, newParameterValue.Parameter.ValueDataType);

                IParameterValue newValueToWrite = ParameterManager.CreateParameterValue(newParameterValue.Parameter, value, null);

                ParameterManager.StartWrite(this, newValueToWrite);
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
        }

        #endregion

        #region Event Handler
        private void control_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key press makes the next SelectedIndexChanged open the drop-down instead of
            // writing; Escape leaves edit mode without writing.
            selectedByKey = true;
            if (e.KeyCode == Keys.Escape)
            {
                // cancel edit mode and do nothing
                selectedByKey = false;
                Cell.DataGridView.CancelEdit();
                Cell.DataGridView.EndEdit();
                e.Handled = true;
            }
        }

        private void control_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox control = sender as ComboBox;
            // A key-driven change only opens the drop-down. A mouse pick writes immediately and
            // ends the edit.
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
                WriteParameter(control.SelectedItem.ToString());
                Cell.DataGridView.EndEdit();
            }
        }

        private void control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            ComboBox control = sender as ComboBox;
            if (control == null)
                return;

            // Return writes only when the selection changed since BeginEdit, then ends editing.
            if (e.KeyCode == Keys.Return)
            {
                if (IsValueChanged)
                    WriteParameter(Convert.ToString(control.SelectedItem));
                Cell.DataGridView.EndEdit();
            }
        }
        #endregion

        #region Public Methods

        #region UpdateCell

        public DataGridViewCell Cell
        {
            get;
            private set;
        }

        /// <summary>
        /// Compared with the base provider, an error always gets the writeable error color
        /// regardless of ReadOnly. At the Online execution level, an offline cell gets the offline
        /// writeable color even when it is read-only.
        /// </summary>
        public void UpdateCell()
        {

            Cell.Value = HasError ? lastErrorText : GetValueString();

            ActionManagerExecutionLevel executionLevel = ActionManagerExecutionLevel.Online;
            if (actionManager != null)
                executionLevel = actionManager.ExecutionLevel;

            if (HasError)
            {
                Cell.Style.BackColor = ModuleGridControl.OnlineErrorWriteableBackColor;
                return;
            }
            else
            {
                if (executionLevel != ActionManagerExecutionLevel.Online)
                    Cell.Style.BackColor = IsOnline ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OfflineReadonlyBackColor;
                else
                    Cell.Style.BackColor = IsOnline ? (Cell.ReadOnly ? ModuleGridControl.OnlineReadonlyBackColor : ModuleGridControl.OnlineWriteableBackColor) : ModuleGridControl.OfflineWriteableBackColor;
            }
        }

        #endregion

        /// <summary>
        /// No null checks on the value here, because SetError keeps parameterValue; the list is
        /// always built from valueText.
        /// </summary>
        public void BeginEdit()
        {
            if (Cell.ReadOnly)
                return;
            control = new ComboBox()
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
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

            foreach (CustomComboBoxItem comboBoxItem in valueText)
            {
                control.Items.Add(comboBoxItem.Display);
            }

            // FindString matches the first item that starts with the cell text, ignoring case.
            // With no match nothing is selected, and previousSelection keeps whatever it held
            // before.
            int index = control.FindString(Cell.Value.ToString());
            if (index > -1)
            {
                control.SelectedIndex = index;
                previousSelection = control.SelectedItem.ToString();
            }

            // Hooked after the preselection so setting SelectedIndex above does not start a write.
            control.SelectedIndexChanged += control_SelectedIndexChanged;
            control.KeyDown += control_KeyDown;
            control.PreviewKeyDown += control_PreviewKeyDown;

            Cell.DataGridView.EditingPanel.Controls.Clear();
            Cell.DataGridView.EditingPanel.Controls.Add(control);
            Cell.DataGridView.EditingPanel.Controls[0].Focus();
        }

        public void EndEdit()
        {
            if (control != null)
            {
                control.KeyDown -= control_KeyDown;
                control.PreviewKeyDown -= control_PreviewKeyDown;
                control.SelectedIndexChanged -= control_SelectedIndexChanged;
            }
        }

        #region SetFocus

        public void SetFocus()
        {
            if (Cell.ReadOnly)
                return;

            if (Cell.DataGridView.EditingPanel.Controls.Count > 0)
                Cell.DataGridView.EditingPanel.Controls[0].Focus();

        }

        #endregion

        #region Paramaters

        public ReadOnlyCollection<IParameterValue> Parameters
        {
            get
            {
                return parameters;
            }
        }
        #endregion

        #region SetParameterValue

        public void SetParameterValue(IParameterValue parameterValue)
        {
            // A null value is ignored and keeps the error; a non-null value clears it and replaces
            // the shown value.
            if (parameterValue == null)
                return;
            
            HasError = false;
            this.parameterValue = parameterValue;
        }

        #endregion

        #region SetError

        public bool HasError { get; protected set; }

        /// <summary>
        /// Only the text and color switch to the error. The stored value stays, so the editor and
        /// later updates still work from it.
        /// </summary>
        public virtual void SetError(string errorText)
        {
            HasError = true;
            lastErrorText = errorText;
        }

        #endregion

        #region IsValueChanged

        public bool IsValueChanged
        {
            get
            {
                // Reads control, so it is valid only after BeginEdit has created one.
                return previousSelection != Convert.ToString(control.SelectedItem);
            }
        }

        #endregion

        #region IParameterResultNotification Members
        public void NotifyFinished(IParameterResult result)
        {
            if (result.HasError)
            {
                tracing.Error("Error writing parameter's: {0} value. Error: {1}", result.Parameter.DisplayName, result.Error);
                return;
            }
        }
        #endregion
        #endregion
    }
}
