/*
 * Edits a device's license settings: a config mode chosen from an enumeration parameter, and a
 * column of numeric values taken from a fixed range of host parameters. On handle creation, it
 * fills the mode drop-down and builds one read-only name box and one editable value box for each
 * existing parameter in a TableLayoutPanel. Every mode or value change copies the mode index and
 * all value texts into fields. Save writes those fields back into the host parameters, matching
 * value boxes to parameters by their order in the panel. Modes 0 and 2 disable the value boxes.
 */
#region Using directives

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Fast.Plugin.Lem;
using Lanrovel.PlcDesigner.Fast.Plugin.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

#endregion

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    /// <summary>
    /// Implements the license manager tab.
    /// </summary>
    public partial class LicenseManagerCtrl : UserControl, IEditorPage, IEditorPageAppearance, ILemEitor
    {
        private IConnectorEditor editor;
        /// <summary>
        /// 0x80001000 is the config-mode enumeration, and 0x80001001 to 0x80001005 are the value
        /// parameters. 0x80001002, inside that range, gets no text box and is written as "0" on
        /// save.
        /// </summary>
        private uint acConfigParameterNumber = 0x80001000u;
        private uint startingParameterNumber = 0x80001001u;
        private uint lastParameterNumber = 0x80001005u;
        private bool ignoreValueChanges;
        /// <summary>
        /// Value texts in panel order, refilled by addValuesToSaveList; while this list is empty,
        /// Save does nothing.
        /// </summary>
        private List<string> textBoxValuesList = new List<string>();
        /// <summary>
        /// The selected mode index as a string, the form in which it is compared with and written
        /// to the parameter value.
        /// </summary>
        private String selectedCBIndexToSave;

        #region ILemEditor

        public LicenseManagerCtrl(IConnectorEditor editor)
        {
            InitializeComponent();
            this.editor = editor;
        }

        /// <summary>
        /// Disposes internal components.
        /// </summary>
        /// <param name="disposing"><b>True</b> to dispose and release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                // The raised flag keeps the selection and texts set during loading from marking
                // the device changed. The mode list is filled first, so the SelectedIndexChanged
                // it raises finds no value boxes yet and leaves textBoxValuesList empty. Save then
                // writes nothing until the user changes a mode or a value.
                ignoreValueChanges = true;
                AddConfigModesToComboBox();
                AddConnectorDataToControls();
                ignoreValueChanges = false;
            }
            finally
            {
                base.OnHandleCreated(e);
            }
        }

        private void AddConfigModesToComboBox()
        {
            // Get necessary parameters.
            IParameter acConfigParameter = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).HostParameterSet.GetParameter(this.acConfigParameterNumber);
            IEnumerationDataElement enumerationDataElement = acConfigParameter as IEnumerationDataElement;
            if (((enumerationDataElement != null) && acConfigParameter.IsEnumeration))
            {
                foreach (IEnumerationValue enumerationValue in enumerationDataElement.EnumerationValues)
                {
                    cbConfigMode.Items.Add(enumerationValue.VisibleName);
                }
            }
            // The parameter value is taken as the index of the enumeration entry, e.g. "1" selects
            // the second entry.
            cbConfigMode.SelectedIndex = int.Parse(acConfigParameter.Value);
        }

        /// <summary>
        /// Records the mode and the value snapshot even while loading; ignoreValueChanges
        /// suppresses only the marking as changed.
        /// </summary>
        private void cbConfigMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!ignoreValueChanges)
            {
                editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
            }
            selectedCBIndexToSave = cbConfigMode.SelectedIndex.ToString();
            addValuesToSaveList();
            // Every control in the panel is one of the text boxes added in
            // AddConnectorDataToControls; ChangeTextboxStatus then touches only the value boxes.
            foreach (TextBox textBox in tlpApplicationCredits.Controls)
            {
                if (cbConfigMode.SelectedIndex == 0 || cbConfigMode.SelectedIndex == 2)
                {
                    ChangeTextboxStatus(textBox, false);
                }
                else
                {
                    ChangeTextboxStatus(textBox, true);
                }
            }
        }

        private void ChangeTextboxStatus(TextBox tb, bool activated)
        {
            // Matches the "tbValues" names and not the "tbName" boxes.
            if (tb.Name.Contains("tbValue"))
            {
                tb.Enabled = activated;
            }
        }

        /// <summary>
        /// The row index i counts only parameters that exist. With 0x80001001, 0x80001003,
        /// 0x80001004 and 0x80001005 present, the rows are 0 to 3, and 0x80001002 never gets a row.
        /// </summary>
        private void AddConnectorDataToControls()
        {
            int i = 0;
            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            for (uint j = startingParameterNumber ; j <= lastParameterNumber; j++)
            {
                if(j == 0x80001002u)
                {
                    // this Parameter is just for info. can't change.
                    continue;
                }
                if (connector.HostParameterSet.GetParameter(j) != null)
                {
                    var tb1 = new TextBox();
                    tb1.Name = "tbName" + i.ToString();
                    tlpApplicationCredits.Controls.Add(tb1, 0, i);
                    tb1.Text = connector.HostParameterSet.GetParameter(j).VisibleName;
                    // The name box takes 70 % and the value box 30 % of the panel width as it is
                    // at this moment.
                    tb1.Width = (int)(tlpApplicationCredits.Size.Width * 0.7);
                    tb1.BackColor = System.Drawing.SystemColors.Control;
                    tb1.Cursor = DefaultCursor;
                    tb1.TabStop = false;
                    tb1.ReadOnly = true;
                    var tb2 = new TextBox();
                    tb2.Name = "tbValues" + i.ToString();
                    tlpApplicationCredits.Controls.Add(tb2, 1, i);
                    // The text is set before the TextChanged handler is attached, so filling the
                    // box does not count as an edit.
                    tb2.Text = connector.HostParameterSet.GetParameter(j).Value;
                    tb2.Width = (int)(tlpApplicationCredits.Size.Width * 0.3);
                    tb2.TextAlign = HorizontalAlignment.Right;
                    // A limit of nine digits keeps typed values within int range: 999999999 is
                    // below 2147483647, so int.Parse in EditValues cannot overflow on them.
                    tb2.MaxLength = 9;
                    tb2.TextChanged += TextBoxValueChange;
                    tb2.KeyPress += NumbersAndEnter;
                    tb2.LostFocus += LostFocusEdit;
                    // Same rule as in cbConfigMode_SelectedIndexChanged: under modes 0 and 2 the
                    // value boxes start disabled.
                    if (cbConfigMode.SelectedIndex == 0 || cbConfigMode.SelectedIndex == 2)
                    {
                        tb2.Enabled = false;
                    }
                    i++;
                }
            }
        }

        private void TextBoxValueChange(object sender, EventArgs e)
        {
            if (!ignoreValueChanges)
            {
                editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
            }
            addValuesToSaveList();
        }

        /// <summary>
        /// Enter normalizes all value boxes; any other key except Backspace and digits is dropped
        /// by setting Handled.
        /// </summary>
        private void NumbersAndEnter(object sender, KeyPressEventArgs e)
        {
            char keyPressed = e.KeyChar;

            if (keyPressed == (char)Keys.Enter)
            {
                EditValues();
                return;
            }
            if (!(keyPressed == (char)Keys.Back) && !(char.IsDigit(keyPressed)))
            {
                e.Handled = true;
            }
        }

        private void LostFocusEdit(object sender, EventArgs e)
        {
            EditValues();
        }

        private void EditValues() //Normalizes the values (removes leading zeros, empty values become 0)
        {
            // Works on every value box, not only the one that lost focus or received Enter. Each
            // changed Text raises TextChanged just as a user edit would.
            foreach (TextBox textBox in tlpApplicationCredits.Controls) //Cleans up Values: (01 => 1)
            {
                if (textBox.Name.Contains("tbValue"))
                {
                    if (textBox.Text == "")
                    {
                        textBox.Text = "0";
                    }
                    textBox.Text = int.Parse(textBox.Text).ToString();
                }
            }
        }

        private void addValuesToSaveList() // adds the values to a variable. This variable will be used later to save to parameter list.
        {
            // Cleared and rebuilt on each call, so the list matches the value boxes as of the last
            // change.
            textBoxValuesList.Clear();
            foreach (TextBox textBox in tlpApplicationCredits.Controls)
            {
                if (textBox.Name.Contains("tbValue"))
                {
                    textBoxValuesList.Add(textBox.Text);

                }
            }
        }

        /// <summary>
        /// Writes the config mode and the entered values to the host parameters.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (!bCommit)
            {
                return;
            }
            // Empty until a mode or value change has filled the snapshot.
            if (!textBoxValuesList.Any())
            {
                return;
            }
            int nameOfTextBox = 0;
            // Passing true marks the device changed. The checks below stop on a missing connector,
            // a missing device meta object or an empty object GUID.
            IConnector deviceObject = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
            if(deviceObject == null)
            {
                return;
            }
            if (deviceObject?.GetDeviceObject()?.MetaObject == null)
            {
                return;
            }
            if (deviceObject.GetDeviceObject().MetaObject.ObjectGuid == Guid.Empty)
            {
                return;
            }
            try
            {
                IParameter configModeParameter = deviceObject.HostParameterSet.GetParameter(this.acConfigParameterNumber);
                if (configModeParameter.Value != this.selectedCBIndexToSave) //only change value when it has to be changed. Manual changes get reverted to initial when editing.
                {
                    configModeParameter.Value = this.selectedCBIndexToSave;
                }
                // The n-th value in the list goes to the n-th existing parameter other than
                // 0x80001002, the same order AddConnectorDataToControls used. With the list
                // ["5","0","12","3"], 0x80001001 gets 5, 0x80001003 gets 0, 0x80001004 gets 12 and
                // 0x80001005 gets 3.
                for (uint j = startingParameterNumber; j <= lastParameterNumber; j++)
                {
                    if (deviceObject.HostParameterSet.GetParameter(j) != null)
                    {
                        if (j == 0x80001002u)
                        {
                            // ignore this, it's set to 0, because it's just for info. can't change.
                            deviceObject.HostParameterSet.GetParameter(j).Value = "0";
                        }
                        else
                        {
                            deviceObject.HostParameterSet.GetParameter(j).Value = this.textBoxValuesList[nameOfTextBox];
                            nameOfTextBox++;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region IEditorPage

        /// <summary>
        /// Returns none-null if the object supports IEditorPageAppearance / IEditorPageAppearance2 
        /// and if you want to overwrite the behavior of the standard-implementation in te device editor.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The icon that should be used as tab-icon in the editor.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The page of the device editor.
        ///
        /// This name is used as an identifier for the editor-pages to the device.
        /// This name is used as the caption of the editor-tab.
        /// </summary>
        public string PageName
        {
            get { return Resources.TabPageLicenseTitle; }
        }

        /// <summary>
        /// The unique identifier string of the editor page.
        /// </summary>
        public string PageIdentifier
        {
            get { return "LicenseManagerTabPage"; }
        }

        #endregion
    }
}
