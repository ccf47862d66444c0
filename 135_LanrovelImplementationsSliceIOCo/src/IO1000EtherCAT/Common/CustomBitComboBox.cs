/*
 * Edits one byte parameter through a drop-down whose entries come from a ComboBoxItemValues
 * key/text map. InitializeComboBox must run first: it injects services, fills the items, selects
 * the entry matching the default value and subscribes to ParameterManager. Notify then keeps the
 * selection, InitialValue and back color current, unless the user has an uncommitted choice. A
 * user choice is written through WriteParameter. When the map is shared, only the bits in its
 * BitMask change, so several boxes can edit separate bit fields of the same byte. Dispose ends the
 * subscription.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.Common
{
    public class CustomBitComboBox : ComboBox, IParameterResultNotification, IParameterSubscriber
    {
        /// <summary>
        /// Keys are the shifted item values, plus key -1, which maps to the not-defined text.
        /// </summary>
        private ComboBoxItemValues comboBoxItemValues;
        private IParameter parameter;
        private ITracing tracing;
        /// <summary>
        /// True while code sets the selection, so OnSelectedIndexChanged neither marks the value
        /// changed nor writes it.
        /// </summary>
        private bool selectionLocked;
        /// <summary>
        /// Set by navigation keys in OnKeyDown and cleared by OnSelectedIndexChanged, so a keyboard
        /// move is not written at once.
        /// </summary>
        private bool selectedByKey;
        /// <summary>
        /// True only while index -1 is shown with the not-defined text.
        /// </summary>
        private bool currentInvalidIndexSet;
        /// <summary>
        /// Read-only overlay on the parent, created once and reused when the control is not
        /// editable.
        /// </summary>
        private TextBox textBox;
        private bool isValueChanged;
        private EditMode editMode;
        private ValueStyle valueStyle;
        private IParameterResult lastParameterResult;
        /// <summary>
        /// Color.Empty means the original ForeColor has not been captured yet; SetForeColor
        /// captures it on first use so it can be restored.
        /// </summary>
        private Color defaultForeColor = Color.Empty;
        private bool isEditable = true;

        /// <summary>
        ///     A resolved dependency Property holding a reference to IParameterManager service instance.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        ///     A resolved dependency Property holding a reference to IActionManager service instance.
        /// </summary>
        [Dependency]
        public IActionManager ActionManager { get; set; }

        [Browsable(false)]
        public bool IsValueChanged
        {
            get => isValueChanged;
            private set
            {
                isValueChanged = value;
                SetForeColor();
            }
        }

        [Category("Behavior")]
        [DefaultValue(default(EditMode))]
        public EditMode EditMode
        {
            get => editMode;
            set
            {
                editMode = value;
                ApplyEditMode();
                SetBackColor();
            }
        }

        [Category("Appearance")]
        [DefaultValue(ValueStyle.Display)]
        public ValueStyle ValueStyle
        {
            get => valueStyle;
            set => valueStyle = value;
        }

        [Browsable(false)]
        public IParameterValue InitialValue { get; private set; }

        public CustomBitComboBox()
        {
            Height = 20;
            Width = 185;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private void SetForeColor()
        {
            if (defaultForeColor.IsEmpty)
            {
                defaultForeColor = ForeColor;
            }

            ForeColor = IsValueChanged ? Colors.EditChanged : defaultForeColor;
        }

        private void SetBackColor()
        {
            // Until a first successful result arrives, the back color is left unchanged.
            if (lastParameterResult == null)
            {
                return;
            }

            // An error takes precedence. Otherwise the color depends on two things: whether the
            // value comes from the offline data set or the device, and whether the control is
            // editable.
            if (lastParameterResult.HasError)
            {
                BackColor = Colors.ReadError;
                return;
            }

            if (isEditable)
            {
                BackColor = lastParameterResult.DataSource == ParameterValueDataSource.DriveOfflineDataSet ? Colors.OfflineValue : Colors.DeviceValue;
            }
            else
            {
                BackColor = lastParameterResult.DataSource == ParameterValueDataSource.DriveOfflineDataSet ? Colors.OfflineReadOnlyValue : Colors.DeviceReadOnlyValue;
            }
        }

        private void ApplyEditMode()
        {
            // Any ActionManager execution level other than Default disables the control, whatever
            // EditMode says.
            if (ActionManager != null && ActionManager.ExecutionLevel != ActionManagerExecutionLevel.Default)
            {
                Enabled = false;
                isEditable = false;
                return;
            }
            isEditable = ValueEditControl.IsEditable(EditMode, parameter);
            // Only ReadOnlyFromAll disables the control. Other non-editable modes leave it
            // enabled, but isEditable becomes false and ViewTextMode shows the text box overlay.
            Enabled = EditMode != EditMode.ReadOnlyFromAll;
        }

        private void FillItems()
        {
            Items.Clear();
            if (comboBoxItemValues?.ItemValues == null)
            {
                return;
            }

            // Key -1 is skipped so not-defined is never a selectable item. Only texts are stored,
            // so later lookups go by text.
            foreach (var comboBoxItem in comboBoxItemValues.ItemValues)
            {
                if (comboBoxItem.Key != -1)
                {
                    Items.Add(comboBoxItem.Value);
                }
            }
        }

        private void SelectItem(IParameterValue parameterValue)
        {
            // An incoming value is ignored while the list is open, so it does not replace the item
            // the user is browsing.
            if (DroppedDown)
                return;

            if (parameterValue == null)
            {
                return;
            }

            selectionLocked = true;
            var idxItem = -1;
            if (parameterValue.IsVerified)
            {
                idxItem = comboBoxItemValues.GetItemKey(parameterValue);
                // Example: texts {0:"Off",1:"On"} with start bit 2 give keys 0 and 4 and BitMask
                // 4. With shared bits, a value of 7 gives 7 & 4 = 4, so the item "On" is selected
                // through FindString.
                SelectIndexOfComboBox(idxItem == -1 ? idxItem : FindString(comboBoxItemValues.ItemValues[idxItem]));
            }
            else
            {
                SelectIndexOfComboBox(-1);
            }

            selectionLocked = false;
        }

        private void SelectIndexOfComboBox(int index)
        {
            // DropDownList cannot show text that is not in the list, so index -1 switches to
            // DropDown to display the not-defined text.
            ChangeDropDownStyle(index == -1 ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList);
            currentInvalidIndexSet = false;
            SelectedIndex = index;
            if (index != -1)
            {
                return;
            }

            currentInvalidIndexSet = true;
            // Key -1 is the not-defined entry that the ComboBoxItemValues constructor always adds.
            Text = comboBoxItemValues.ItemValues[index];
        }

        private void ViewTextMode()
        {
            if (!isEditable)
            {
                if (textBox == null)
                {
                    textBox = new TextBox
                    {
                        Location = Location,
                        Size = Size,
                        ReadOnly = true,
                        Visible = Visible
                    };
                    // Parent must already be set. The overlay takes the combo box's location, size
                    // and visibility.
                    Parent.Controls.Add(textBox);
                }

                textBox.BringToFront();
                textBox.Text = Text;
                FlatStyle = FlatStyle.Flat;
            }
            else
            {
                FlatStyle = FlatStyle.Standard;
                BringToFront();
            }
        }

        private void ChangeDropDownStyle(ComboBoxStyle comboBoxStyle)
        {
            // Skips the layout and repaint when the style is already set.
            if (DropDownStyle == comboBoxStyle)
            {
                return;
            }

            SuspendLayout();
            DropDownStyle = comboBoxStyle;
            ResumeLayout(true);
            Refresh();
        }

        /// <summary>
        ///     Initializes a parameter for the blend combo box.
        /// </summary>
        public void InitializeComboBox(IParameter parameter, ComboBoxItemValues comboBoxItemValues)
        {
            // Only parameters whose default value is a byte are accepted. Otherwise the control
            // stays empty and unsubscribed.
            if (parameter?.DefaultValue == null || !(parameter.DefaultValue.Value is byte))
            {
                return;
            }

            // ParameterManager, used below, is only set here when SystemManager is initialized.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            tracing = SystemManager.GetTracing(this);
            this.parameter = parameter;
            this.comboBoxItemValues = comboBoxItemValues;
            FillItems();
            ApplyEditMode();
            // InitialValue is the value that CancelEdit restores and the base into which
            // WriteParameter merges bits. Each Notify replaces it.
            InitialValue = parameter.DefaultValue;
            SelectItem(InitialValue);
            ParameterManager.Subscribe(this, new[] { parameter });
        }

        /// <summary>
        ///     Cancels the editing of a parameter.
        /// </summary>
        public void CancelEdit()
        {
            selectedByKey = false;
            if (DroppedDown)
            {
                DroppedDown = false;
            }

            if (InitialValue != null)
            {
                SelectItem(InitialValue);
            }

            isValueChanged = false;
            SetForeColor();
            OnLeave(null);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (selectionLocked)
            {
                return;
            }

            // Any selection not made by code marks the value as changed and colors the text.
            IsValueChanged = true;
            // A keyboard move to a valid item only opens the list. Enter, in OnPreviewKeyDown,
            // commits it, and leaving focus reverts it.
            if (selectedByKey && !currentInvalidIndexSet)
            {
                selectedByKey = false;
                if (!DroppedDown)
                {
                    DroppedDown = true;
                }
            }
            else if (selectedByKey && currentInvalidIndexSet)
            {
                // A keyboard move away from the not-defined state is written at once.
                selectedByKey = false;
                if (DroppedDown)
                {
                    DroppedDown = false;
                }

                WriteParameter();
                IsValueChanged = false;
                currentInvalidIndexSet = false;
            }
            else
            {
                // A mouse selection is written at once.
                WriteParameter();
                IsValueChanged = false;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Typed characters are always swallowed. While not-defined is shown, its text is put
            // back.
            if (currentInvalidIndexSet)
            {
                Text = Resources.NotDefined;
            }

            e.Handled = true;
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Return commits the current selection.
            if (e.KeyCode == Keys.Return)
            {
                WriteParameter();
                IsValueChanged = false;
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            //Selection via keyboard is not to be applied by changing the focus but applied by lost focus
            if (IsAnyNavigationKeyPressed(e.KeyCode))
            {
                selectedByKey = true;
            }

            //Cancel editing when escape is pressed
            if (e.KeyCode == Keys.Escape && !currentInvalidIndexSet)
            {
                CancelEdit();
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Leaving focus with an uncommitted choice discards it.
            if (IsValueChanged)
            {
                CancelEdit();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (textBox != null)
            {
                textBox.Visible = Visible;
            }
        }

        private bool IsAnyNavigationKeyPressed(Keys key)
        {
            return key == Keys.Left
                || key == Keys.Right
                || key == Keys.Up
                || key == Keys.Down
                || key == Keys.Home
                || key == Keys.End;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Unsubscribes only if InitializeComboBox got far enough to store a parameter.
            if (disposing && parameter != null)
            {
                ParameterManager.Unsubscribe(this, new[] { parameter });
            }
        }

        #region IParameterResultNotification members

        /// <summary>
        ///     Finishes writing a parameter and does a tracing for any error.
        /// </summary>
        /// <param name="result">An interface IParameterResult reference</param>
        public void NotifyFinished(IParameterResult result)
        {
            // A failed write is only traced; the selection is not reverted.
            if (result.HasError)
            {
                tracing.Error("Error writing parameter's: {0} value. Error: {1}", result.Parameter.DisplayName,
                    result.Error.ToString());
            }
        }

        #endregion

        #region IParameterSubscriber members

        public void Notify(IParameterResult parameterResult)
        {
            // Results for other parameters and error results are ignored, so the back color keeps
            // its previous state.
            if (parameterResult == null || parameter != parameterResult.Parameter)
            {
                return;
            }

            if (parameterResult.HasError)
            {
                return;
            }

            lastParameterResult = parameterResult;
            SetBackColor();
            InitialValue = parameterResult.ParameterValue;
            // An uncommitted user choice is kept on screen, but CancelEdit will now restore the
            // new value.
            if (isValueChanged)
            {
                return;
            }

            SelectItem(parameterResult.ParameterValue);
            ViewTextMode();
        }

        #endregion

        private void WriteParameter()
        {
            // Nothing is written without a user change, a parameter, a writable mode and a real
            // selection.
            if (!IsValueChanged || parameter == null || EditMode == EditMode.ReadOnlyFromAll || SelectedIndex == -1)
            {
                return;
            }

            try
            {
                var selectedIndexValue = Items[SelectedIndex].ToString();
                // Reverse lookup by text: with duplicate texts, the first matching key wins.
                var selectedIndex = comboBoxItemValues.ItemValues.Where(item => item.Value == selectedIndexValue).FirstOrDefault().Key;
                // If InitialValue does not parse as an int, the merge base is 0.
                int.TryParse(InitialValue.Value.ToString(), out int initialValue);
                // Unshared boxes write the key as it is. Convert.ToByte throws for keys outside
                // 0–255, and the catch below traces the exception.
                var newValue = Convert.ToByte(selectedIndex);
                if (comboBoxItemValues.IsShared)
                {
                    // Example: initial value 11 (1011b), BitMask 12 (1100b), selected key 4. Then
                    // (11 & ~12) | 4 = 3 | 4 = 7, so the bits outside the mask are kept.
                    newValue = Convert.ToByte((initialValue & ~comboBoxItemValues.BitMask) | selectedIndex);
                }
                IParameterValue newParameterValue = ParameterManager.CreateParameterValue(parameter, newValue, newValue);
                ParameterManager.StartWrite(this, newParameterValue);
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
        }
    }
}
