/*
 * Edits axis limits (X and Y minimum and maximum), a reference X velocity and a traverse type as
 * text, and reports each user change through the SettingChange event instead of checking values
 * itself. Each box keeps its last accepted text in Tag: the public setters write Text and Tag
 * together under suspendEvent, and the Validating handlers, attached on Load, compare Text against
 * Tag. When they differ the change is raised, a subscriber may set HasError and ErrorMessage, and
 * HasErrorAction then either accepts the text into Tag or sends focus back to the box, restoring
 * the old text unless the edit was confirmed with Enter.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using System;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.OtherControls
{
    public partial class SettingsControl : UserControl
    {
        #region private variables

        /// <summary>
        /// Static, so it is shared by every instance. True means a rejected edit is put back to
        /// Tag; textBox_KeyDown clears it only for the length of an Enter-triggered validation, so
        /// the rejected text stays in the box for correction, and each Validating handler sets it
        /// back to true.
        /// </summary>
        private static bool ignoreErrorProvider = true;
        /// <summary>
        /// Raised by the public setters while they write values, so ValidationData and the combo
        /// handler raise no SettingChange for changes made from code.
        /// </summary>
        private bool suspendEvent;

        #endregion private variables

        /// <summary>
        /// Raised synchronously from ValidationData; a handler can set HasError and ErrorMessage on
        /// this control, and the Validating handlers read them as soon as it returns.
        /// </summary>
        public event EventHandler<SettingControlEventArgs> SettingChange;

        public SettingsControl()
        {
            InitializeComponent();
            suspendEvent = false;
        }

        /// <summary>
        /// Applies the shared maximum length and the given alignment to the five editable boxes,
        /// but the read-only flag only to XMin and XMax. The traverse type list is filled from the
        /// enum names by appending, so each call adds every name again.
        /// </summary>
        public void Initialize(HorizontalAlignment alignment, bool isReadOnly)
        {
            textBox_XMin.MaxLength = PropertySettings.TextBoxMaxLength;
            textBox_XMax.MaxLength = PropertySettings.TextBoxMaxLength;
            textBox_YMin.MaxLength = PropertySettings.TextBoxMaxLength;
            textBox_YMax.MaxLength = PropertySettings.TextBoxMaxLength;
            textBox_ReferenceVelocityX.MaxLength = PropertySettings.TextBoxMaxLength;
            textBox_XMin.TextAlign = alignment;
            textBox_XMax.TextAlign = alignment;
            textBox_YMin.TextAlign = alignment;
            textBox_YMax.TextAlign = alignment;
            textBox_ReferenceVelocityX.TextAlign = alignment;
            textBox_XMin.ReadOnly = isReadOnly;
            textBox_XMax.ReadOnly = isReadOnly;
            comboBox_TraverseType.Items.AddRange(Enum.GetNames(typeof(TraverseType)));
        }

        public string XMin
        {
            get { return textBox_XMin.Text; }
            set
            {
                // Writing Text and Tag together marks the value as already accepted, so a later
                // Validating on the unchanged box raises no event.
                suspendEvent = true;
                textBox_XMin.Text = value;
                textBox_XMin.Tag = value;
                suspendEvent = false;
            }
        }

        public string XMax
        {
            get { return textBox_XMax.Text; }
            set
            {
                suspendEvent = true;
                textBox_XMax.Text = value;
                textBox_XMax.Tag = value;
                suspendEvent = false;
            }
        }

        public string YMin
        {
            get { return textBox_YMin.Text; }
            set
            {
                suspendEvent = true;
                textBox_YMin.Text = value;
                textBox_YMin.Tag = value;
                suspendEvent = false;
            }
        }

        public string YMax
        {
            get { return textBox_YMax.Text; }
            set
            {
                suspendEvent = true;
                textBox_YMax.Text = value;
                textBox_YMax.Tag = value;
                suspendEvent = false;
            }
        }

        public string ReferenceVelocityX
        {
            get { return textBox_ReferenceVelocityX.Text; }
            set
            {
                suspendEvent = true;
                textBox_ReferenceVelocityX.Text = value;
                textBox_ReferenceVelocityX.Tag = value;
                suspendEvent = false;
            }
        }

        public string TraverseType
        {
            get
            {
                if (comboBox_TraverseType != null && comboBox_TraverseType.SelectedItem != null)
                {
                    return comboBox_TraverseType.SelectedItem.ToString();
                }
                return "";
            }
            set
            {
                suspendEvent = true;
                if (comboBox_TraverseType != null && comboBox_TraverseType.Items != null)
                {
                    // IndexOf gives -1 for a name not in the list, and SelectedIndex -1 clears the
                    // selection, so an unknown name makes the getter return an empty string.
                    var indexOf = comboBox_TraverseType.Items.IndexOf(value);
                    comboBox_TraverseType.SelectedIndex = indexOf;
                }
                suspendEvent = false;
            }
        }

        /// <summary>
        /// The unit and name boxes have no Validating or KeyDown handler, so text written here
        /// never reaches Tag or SettingChange.
        /// </summary>
        public void SetUnitX(string unit)
        {
            textBox_XMinUnit.Text = unit;
        }

        public void SetUnitY(string unit)
        {
            textBox_YMaxUnit.Text = unit;
        }

        public string UnitX
        {
            get { return textBox_XMinUnit.Text; }
        }

        public string UnitY
        {
            get { return textBox_YMaxUnit.Text; }
        }

        /// <summary>
        /// The X name goes into textBox_MoveValue and the Y name into textBox_UnitValue, both
        /// read-only in the designer.
        /// </summary>
        public void SetXName(string name)
        {
            textBox_MoveValue.Text = name;
        }

        public void SetYName(string name)
        {
            textBox_UnitValue.Text = name;
        }

        private void SettingsControl_Load(object sender, EventArgs e)
        {
            // Handlers are attached here, so validation and Enter handling begin only once the
            // control has loaded.
            ValidationEvenRegister();
        }

        private void ValidationEvenRegister()
        {
            textBox_XMin.Validating += textBox_XMin_Validating;
            textBox_XMax.Validating += textBox_XMax_Validating;
            textBox_YMin.Validating += textBox_YMin_Validating;
            textBox_YMax.Validating += textBox_YMax_Validating;
            textBox_ReferenceVelocityX.Validating += textBox_ReferenceVelocityX_Validating;
            textBox_ReferenceVelocityX.KeyDown += textBox_KeyDown;
            textBox_XMin.KeyDown += textBox_KeyDown;
            textBox_XMax.KeyDown += textBox_KeyDown;
            textBox_YMin.KeyDown += textBox_KeyDown;
            textBox_YMax.KeyDown += textBox_KeyDown;
        }

        #region 数值校验

        private void textBox_ReferenceVelocityX_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both results are cleared before the event so an error from an earlier box cannot
            // carry over; if Text equals Tag no event is raised and the box counts as valid, which
            // also clears any shown error.
            ErrorMessage = string.Empty;
            HasError = false;
            var currenttextbox = sender as TextBox;
            // Example: Tag holds "10" and the user types "abc" then tabs away; the texts differ,
            // so SettingChange gets ReferenceSpeedX with "abc". If a subscriber sets HasError, the
            // box goes back to "10" with the message shown; if not, "abc" becomes the new Tag.
            if (currenttextbox != null && !currenttextbox.Text.Equals(currenttextbox.Tag.ToString()))
            {
                ValidationData(SettingControlParameter.ReferenceSpeedX, currenttextbox.Text);
            }
            HasErrorAction(currenttextbox, ErrorMessage);
            ignoreErrorProvider = true;
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled; other keys pass through untouched.
            if (e.KeyCode == Keys.Enter)
            {
                ignoreErrorProvider = false;
                // Validate makes the box raise Validating, so Enter goes through the same
                // path as tabbing out.
                Validate();
                ignoreErrorProvider = true;
            }
        }

        /// <summary>
        /// Same steps as the reference velocity handler, reporting XMin. The handlers never set
        /// e.Cancel, so focus is held only by the Focus call in NotNormalized.
        /// </summary>
        private void textBox_XMin_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ErrorMessage = string.Empty;
            HasError = false;
            var currenttextbox = sender as TextBox;
            if (currenttextbox != null && !currenttextbox.Text.Equals(currenttextbox.Tag.ToString()))
            {
                ValidationData(SettingControlParameter.XMin, currenttextbox.Text);
            }
            HasErrorAction(currenttextbox, ErrorMessage);
            ignoreErrorProvider = true;
        }

        private void textBox_XMax_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ErrorMessage = string.Empty;
            HasError = false;
            var currenttextbox = sender as TextBox;
            if (currenttextbox != null && !currenttextbox.Text.Equals(currenttextbox.Tag.ToString()))
            {
                ValidationData(SettingControlParameter.XMax, currenttextbox.Text);
            }
            HasErrorAction(currenttextbox, ErrorMessage);
            ignoreErrorProvider = true;
        }

        private void textBox_YMin_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ErrorMessage = string.Empty;
            HasError = false;
            var currenttextbox = sender as TextBox;
            if (currenttextbox != null && !currenttextbox.Text.Equals(currenttextbox.Tag.ToString()))
            {
                ValidationData(SettingControlParameter.YMin, currenttextbox.Text);
            }
            HasErrorAction(currenttextbox, ErrorMessage);
            ignoreErrorProvider = true;
        }

        private void textBox_YMax_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ErrorMessage = string.Empty;
            HasError = false;
            var currenttextbox = sender as TextBox;
            if (currenttextbox != null && !currenttextbox.Text.Equals(currenttextbox.Tag.ToString()))
            {
                ValidationData(SettingControlParameter.YMax, currenttextbox.Text);
            }
            HasErrorAction(currenttextbox, ErrorMessage);
            ignoreErrorProvider = true;
        }

        /// <summary>
        /// Accepting a value copies Text into Tag, which becomes the baseline for the next
        /// comparison and the text restored on a later rejection.
        /// </summary>
        private static void Normalized(TextBox textBox)
        {
            textBox.Tag = textBox.Text;
        }

        /// <summary>
        /// Outside an Enter validation the rejected text is replaced by the last accepted one; in
        /// both cases focus returns to the box with all text selected, so typing replaces it.
        /// </summary>
        private static void NotNormalized(TextBox textBox)
        {
            if (ignoreErrorProvider)
            {
                textBox.Text = textBox.Tag.ToString();
            }
            textBox.Focus();
            textBox.SelectAll();
        }

        private void HasErrorAction(TextBox textBox, string errorMessage)
        {
            if (!HasError)
            {
                Normalized(textBox);
            }
            else
            {
                NotNormalized(textBox);
            }
            // An empty message clears the error icon, so a valid or unchanged box drops any
            // earlier error here.
            errorProvider_ValidationData.SetError(textBox, errorMessage);
        }

        #endregion 数值校验

        #region 错误信息反馈

        /// <summary>
        /// Written by SettingChange subscribers and reset at the start of each Validating handler;
        /// the combo path neither resets nor reads them.
        /// </summary>
        public string ErrorMessage { get; set; }
        public bool HasError { get; set; }

        /// <summary>
        /// Only raises SettingChange; the verdict comes back through HasError and ErrorMessage.
        /// </summary>
        private void ValidationData(SettingControlParameter parameter, string value)
        {
            if (SettingChange != null && !suspendEvent)
            {
                SettingChange(this, new SettingControlEventArgs { SettingParameter = parameter, Value = value });
            }
        }

        private void comboBox_TraverseType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The setter's selection of -1 fires this with no selected item, but suspendEvent is
            // true then, so SelectedItem is read only for changes made by the user.
            if (!suspendEvent)
            {
                ValidationData(SettingControlParameter.TraverseType, comboBox_TraverseType.SelectedItem.ToString());
            }
        }

        #endregion 错误信息反馈
    }
}
