/*
 * Supplies the in-place editors for parameter cells of a tree-table view and turns an edited
 * control back into cell data. The view calls BeginEdit, which picks an editor from the cell's
 * data type. A bit-string value opens a modal checkbox dialog that writes straight into the model.
 * Fixed-choice cells get a drop-down list and Range32 cells get a text box. AcceptEdit later reads
 * the control's Tag to recover the original cell data, validates the entry against the parameter's
 * data type and limits, and returns new cell data or throws FormatException with a localized
 * message. Each instance keeps the node, column and combo box of its current edit in fields
 * between these calls, and picking a drop-down entry ends the edit at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;


namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    /// <summary>
    /// Label and Editor Provider for TreeView, for Full Control you implement ITreeTableViewEditor
    /// </summary>
    class CIPParameterValueEditor : ITreeTableViewEditor
    {
        // 469's editor contract names the view node by its interface; the view hands in its TreeTableViewNode.
        Control ITreeTableViewEditor.BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
            => BeginEdit((TreeTableViewNode)node, nColumnIndex, cImmediate, ref bEditComplete);
        /// <summary>
        /// These forward to the public overloads with the node cast to TreeTableViewNode, so any
        /// other node type throws InvalidCastException.
        /// </summary>
        object ITreeTableViewEditor.AcceptEdit(ITreeTableViewNode node, Control control) => AcceptEdit((TreeTableViewNode)node, control);
        bool ITreeTableViewEditor.OneClickEdit(ITreeTableViewNode node, int nColumnIndex) => OneClickEdit((TreeTableViewNode)node, nColumnIndex);

        /// <summary>
        /// Shared instances, one per EditorType; because edit state lives in instance fields, each
        /// shared instance tracks only the edit it began most recently.
        /// </summary>
        public static ITreeTableViewEditor ValueEditor { get; } = new CIPParameterValueEditor(EditorType.ValueEditor);

        public static ITreeTableViewEditor DataTypeEditor { get; } = new CIPParameterValueEditor(EditorType.DataTypeEditor);

        /// <summary>
        /// -1 means no edit in progress; BeginEdit sets it and AcceptEdit's finally block resets
        /// it, and the selection handler checks it before ending an edit.
        /// </summary>
        int _currentColumnIndex = -1;
        /// <summary>
        /// Kept so AcceptEdit can detach the selection handler; nothing here sets it back to null
        /// after the first drop-down edit.
        /// </summary>
        ComboBox _currentComboBox;
        /// <summary>
        /// Node being edited, needed by the selection handler to end the edit on the right node.
        /// </summary>
        TreeTableViewNode _currentNode;
        /// <summary>
        /// Decides whether bit strings open the checkbox dialog and whether fixed-choice values are
        /// range-checked; only ValueEditor does either.
        /// </summary>
        readonly EditorType _currentEditorType;

        public CIPParameterValueEditor(EditorType editorType)
        {
            _currentEditorType = editorType;
        }

        /// <summary>
        /// Returns the in-place control for one cell, or null when no inline control is used: after
        /// the bit-string dialog, or when the cell data is neither fixed-choice nor Range32 or
        /// doesn't match its declared Type.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(nameof(node));
            }

            _currentNode = node;
            // The view node is mapped to its model node, whose ICIPParameterItemProvider side
            // supplies the parameter's data type, limits and value.
            ITreeTableNode modelNode = _currentNode.View.GetModelNode(_currentNode);
            ICIPParameterItemProvider itemProvider = modelNode as ICIPParameterItemProvider;
            // Must be set before CreateCheckboxForm, which writes the dialog result into this
            // column.
            _currentColumnIndex = nColumnIndex;
            

            TreeTableView view = node.View as TreeTableView;
            if (view == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }
            // The cell data's Type chooses the editor below, and the cell data itself becomes the
            // control's Tag for AcceptEdit.
            GenericCellTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as GenericCellTreeTableViewCellData;
            if (cellData == null)
            {
                throw new System.ArgumentException("The node does not contain GenericCellTreeTableViewCellData.");
            }

            // If the ParameterValue is a BitString, a Form is neccessary to set the value 
            if (CIPDataTypeExtension.IsBitString(itemProvider.Param.Datatype) && _currentEditorType == EditorType.ValueEditor)
            {
                // The dialog commits on its own, so no inline control is returned and execution
                // falls through to return null.
                CreateCheckboxForm(itemProvider, modelNode, view);
            }
            else if (cellData.Type == GenericCellDataType.FixedChoice)
            {
                FixedChoiceCellTreeTableViewCellData choiceData = cellData as FixedChoiceCellTreeTableViewCellData;
                if (choiceData != null)
                {
                    _currentComboBox = new ComboBox();
                    _currentComboBox = CreateComboBox(_currentComboBox, view, nColumnIndex, node, choiceData);
                    return _currentComboBox;
                }
            }
            else if (cellData.Type == GenericCellDataType.Range32)
            {
                Range32CellTreeTableViewCellData rangeData = cellData as Range32CellTreeTableViewCellData;
                if (rangeData != null)
                {
                    TextBox textBox = new TextBox();
                    // cImmediate is the character that started the edit, or '\0' when none did.
                    textBox = CreateTextBox(textBox, view, nColumnIndex, node, rangeData, cImmediate);
                    return textBox;
                }
            }

            return null;
        }


        /// <summary>
        /// Creates the form for setting the bitstring variables
        /// </summary>
        /// <param name="itemProvider"></param>
        /// <param name="modelNode"></param>
        /// <param name="view"></param>
        private void CreateCheckboxForm(ICIPParameterItemProvider itemProvider, ITreeTableNode modelNode, TreeTableView view)
        {
            // Cursor position needed because the value is called on MouseDown event
            CheckboxControl _ccBitStringValue = new CheckboxControl(Cursor.Position);
            _ccBitStringValue.SetForm(itemProvider.Param, itemProvider.Param.IsReadOnly);
            if (_ccBitStringValue.ShowDialog() == DialogResult.OK)
            {
                // On OK the result text is read from the first child of the dialog's first child
                // and written into the model at the edited column; on any other result nothing
                // changes.
                modelNode.SetValue(_currentColumnIndex, _ccBitStringValue.Controls[0].Controls[0].Text);
                // Raising Changed for this model node lets the view redraw the row, since this
                // path never goes through AcceptEdit.
                view.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, modelNode));
            }
        }

        /// <summary>
        /// Creates a TextBox
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="view"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="node"></param>
        /// <param name="rangedata"></param>
        /// <param name="cImmediate"></param>
        /// <returns></returns>
        private TextBox CreateTextBox(TextBox textBox, TreeTableView view, int nColumnIndex, TreeTableViewNode node, Range32CellTreeTableViewCellData rangedata, char cImmediate)
        {
            HorizontalAlignment align = view.Columns[nColumnIndex].TextAlign;

            textBox.BackColor = view.BackColor;
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
            textBox.Font = view.Font;
            textBox.ForeColor = view.ForeColor;
            // Without a typed character the box shows the current value; with one, e.g. '7', the
            // box starts as "7" so the keystroke that opened the editor isn't lost.
            textBox.Text = cImmediate == '\0' ? ConvertToString(rangedata) : cImmediate.ToString();
            textBox.TextAlign = align;
            // Tag carries the original cell data so AcceptEdit can rebuild a Range32 cell with the
            // same Min, Max, Signed and Converter.
            textBox.Tag = rangedata;

            // Selecting all lets the first keystroke replace the shown value; after a typed
            // character the caret goes to index 1, right behind it, so typing continues.
            if (cImmediate == '\0')
            {
                textBox.SelectAll();
            }
            else
            {
                textBox.Select(1, 0);
            }

            return textBox;
        }

        /// <summary>
        /// Creates a Combobox
        /// </summary>
        /// <param name="currentComboBox"></param>
        /// <param name="view"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="node"></param>
        /// <param name="choicedata"></param>
        /// <returns></returns>
        private ComboBox CreateComboBox(ComboBox currentComboBox, TreeTableView view, int nColumnIndex, TreeTableViewNode node, FixedChoiceCellTreeTableViewCellData choicedata)
        {
            _currentComboBox.BackColor = view.BackColor;
            _currentComboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
            // DropDownList allows only listed items, so SelectedIndex is the whole result
            // AcceptEdit needs.
            _currentComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _currentComboBox.Font = view.Font;
            _currentComboBox.ForeColor = view.ForeColor;
            _currentComboBox.IntegralHeight = true;
            // Unsorted keeps item order equal to choicedata.Items, so Selection and the index read
            // in AcceptEdit refer to the same entries.
            _currentComboBox.Sorted = false;

            _currentComboBox.Items.Clear();
            foreach (object itemsObject in choicedata.Items)
            {
                _currentComboBox.Items.Add(itemsObject.ToString());
            }
            // The initial selection is set before the handler is attached, so it doesn't end the
            // edit right away.
            _currentComboBox.SelectedIndex = choicedata.Selection;
            _currentComboBox.Tag = choicedata;
            // From here on every selection change ends the edit; AcceptEdit detaches the handler
            // again.
            _currentComboBox.SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);

            return _currentComboBox;
        }

        private void ComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            // After AcceptEdit has reset the state this does nothing, so a late event can't end a
            // further edit.
            if ((_currentNode != null) && (_currentColumnIndex >= 0))
            {
                _currentNode.EndEdit(_currentColumnIndex, false);
            }

        }

        /// <summary>
        /// Turns the edit control back into cell data for the view, or null when the Tag holds no
        /// cell data of a handled type; invalid entries throw FormatException with a localized
        /// message.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            try
            {
                // The direct cast throws InvalidCastException if Tag holds some other object; a
                // null Tag gives null, and the method returns null.
                GenericCellTreeTableViewCellData cellData = (GenericCellTreeTableViewCellData)control.Tag;
                
                ITreeTableNode modelNode = node.View.GetModelNode(node);
                ICIPParameterItemProvider itemProvider = modelNode as ICIPParameterItemProvider;

                if (cellData != null)
                {
                    if (cellData.Type == GenericCellDataType.FixedChoice)
                    {
                        FixedChoiceCellTreeTableViewCellData choiceData = cellData as FixedChoiceCellTreeTableViewCellData;
                        if (choiceData != null)
                        {
                            // Default message naming the data type; replaced when a range check
                            // fails.
                            string error_msg = string.Format(Strings.InvalidType, itemProvider.Param.Datatype.ToDataTypeString());
                            bool avail = true;

                            if (_currentEditorType == EditorType.ValueEditor)
                            {
                                // The range is checked only when at least one limit is set; an
                                // empty string means that limit is absent.
                                if (itemProvider.Param.Minimum != "" || itemProvider.Param.Maximum != "")
                                {
                                    string value = "";
                                    // For bit strings the parameter's current value is checked,
                                    // otherwise the enum value at the chosen index; with no
                                    // selection the empty string is checked.
                                    if (CIPDataTypeExtension.IsBitString(itemProvider.Param.Datatype))
                                        value = itemProvider.Param.Value;
                                    else
                                    {
                                        if (((ComboBox)control).SelectedIndex >= 0)
                                            value = itemProvider.Param.EnumtypeList[((ComboBox)control).SelectedIndex].EnumValue.ToString();
                                    }
                                    if (!IecParser.CheckRange(itemProvider.Param.Minimum, itemProvider.Param.Maximum, value, itemProvider.Param.Datatype))
                                    {
                                        error_msg = string.Format(Strings.ValueOutsideLimits);
                                        avail = false;
                                    }
                                }

                                if (!avail)
                                {
                                    throw new System.FormatException(error_msg);
                                }

                                // A bit-string edit whose control isn't a combo box returns a
                                // one-item choice holding the parameter's current value at index
                                // 0.
                                if (CIPDataTypeExtension.IsBitString(itemProvider.Param.Datatype))
                                {
                                    if (control.AccessibilityObject.Role != AccessibleRole.ComboBox)
                                    {
                                        List<string> item = new List<string>
                                        {
                                            itemProvider.Param.Value
                                        };
                                        return new FixedChoiceCellTreeTableViewCellData(0, item);
                                    }
                                }
                            }
                            // Otherwise keeps the original items with the new index; in the
                            // data-type editor no limits are checked at all.
                            return new FixedChoiceCellTreeTableViewCellData(((ComboBox)control).SelectedIndex, choiceData.Items);
                        }
                    }


                    if (cellData.Type == GenericCellDataType.Range32)
                    {
                        Range32CellTreeTableViewCellData rangeData = cellData as Range32CellTreeTableViewCellData;
                        if (rangeData != null)
                        {
                            string value = ((TextBox)control).Text;
                            // Commas become dots before any check, so "1,5" is validated and
                            // stored as "1.5".
                            value = value.Replace(",", ".");

                            // tmpval is what gets validated and value what gets stored; they
                            // differ only when scaling converts tmpval or a fixed parameter
                            // rewrites value.
                            string tmpval = value;

                            if (itemProvider != null)
                            {
                                string error_msg = string.Format(Strings.InvalidType, itemProvider.Param.Datatype.ToDataTypeString());

                                // A number format with '.' as decimal separator, used only to
                                // format the data type's own bounds in the error message.
                                System.Globalization.NumberFormatInfo info = new System.Globalization.NumberFormatInfo();
                                info.NumberDecimalSeparator = ".";


                                ConfigParameterUsrPrmTreeModel model = node.View.Model as ConfigParameterUsrPrmTreeModel;
                                // Raw display counts as off unless the view's model is a
                                // ConfigParameterUsrPrmTreeModel with ShowRawValues set.
                                bool showRaw = false;
                                if (model != null)
                                    showRaw = model.ShowRawValues;

                                // With scaling and scaled display, the typed value is converted to
                                // its raw form so the type and range checks work on raw values,
                                // while the returned cell keeps the typed text.
                                if (itemProvider.Param.SupportScaling || itemProvider.Param.SupportsExtendedPrecisionScaling)
                                {
                                    if (!showRaw)
                                        tmpval = itemProvider.Param.GetRawValue(tmpval);
                                }


                                bool valueOk = false;
                                // The format check comes first; if it fails, the InvalidType
                                // message is kept.
                                if (Helper.CheckValues(itemProvider.Param.Datatype, tmpval))
                                {
                                    valueOk = true;
                                    // For fixed parameters the stored text is rewritten by
                                    // InsertFixedValue, while the range check below still uses
                                    // tmpval.
                                    if (itemProvider.Param.bIsFixed)
                                        value = IecParser.InsertFixedValue(itemProvider.Param.ParameterName, value, itemProvider.Param.EnumtypeList);

                                    if (itemProvider.Param.Minimum != "" || itemProvider.Param.Maximum != "")
                                    {
                                        if (!IecParser.CheckRange(itemProvider.Param.Minimum, itemProvider.Param.Maximum, tmpval, itemProvider.Param.Datatype))
                                        {
                                            if (itemProvider.Param.Datatype.IsBitString())
                                                error_msg = string.Format(Strings.EnterBitValueBetweenMinandMax, itemProvider.Param.Minimum, itemProvider.Param.Maximum);
                                            else if (itemProvider.Param.Datatype.IsString())
                                                error_msg = string.Format(Strings.EnterLengthBetweenMinandMax, itemProvider.Param.Minimum, itemProvider.Param.Maximum);
                                            else
                                            {
                                                // Limits for the message are taken in the same raw
                                                // or scaled form the user sees; a missing limit
                                                // falls back to the data type's own bound.
                                                string min = itemProvider.Param.GetMinimumValue(showRaw);
                                                string max = itemProvider.Param.GetMaximumValue(showRaw);

                                                if (string.IsNullOrEmpty(max))
                                                    max = IecParser.GetMaxValue(itemProvider.Param.Datatype.GetTypeClass(), info);

                                                if (string.IsNullOrEmpty(min))
                                                    min = IecParser.GetMinValue(itemProvider.Param.Datatype.GetTypeClass(), info);

                                                error_msg = string.Format(Strings.EnterValueBetweenMinandMax, min, max);
                                            }
                                             
                                            valueOk = false;
                                        }
                                    }
                                }

                                if (!valueOk)
                                {
                                    throw new System.FormatException(error_msg);
                                }




                                // The new cell keeps the old cell's Min, Max, Signed and Converter
                                // and only replaces the text.
                                return new Range32CellTreeTableViewCellData(value, rangeData.Min, rangeData.Max, rangeData.Signed, rangeData.Converter);
                            }
                            else
                            {
                                // Without a parameter provider the text is stored without any
                                // check.
                                return new Range32CellTreeTableViewCellData(value, rangeData.Min, rangeData.Max, rangeData.Signed, rangeData.Converter);
                            }
                        }
                    }
                }

                return null;
            }
            finally
            {
                // Runs on every exit, including the FormatException paths; state is cleared only
                // once a combo box has been created, and from then on this happens on every call.
                if (_currentComboBox != null)
                {
                    // A new delegate with the same target and method removes the handler added in
                    // CreateComboBox, because delegates compare by target and method.
                    _currentComboBox.SelectedIndexChanged -= new EventHandler(ComboBox_SelectedIndexChanged);
                    _currentNode = null;
                    _currentColumnIndex = -1;
                }
            }
        }

        /// <summary>
        /// Single-click editing is not supported
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns>always false</returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }


        /// <summary>
        /// converts celdata to string 
        /// </summary>
        /// <param name="value">the GenericCellTreeTableViewCellData value</param>
        /// <returns>string representation of celldata</returns>
        protected string ConvertToString(object value)
        {
            // Null or any other type gives the empty string.
            GenericCellTreeTableViewCellData cellData = value as GenericCellTreeTableViewCellData;
            if (cellData == null)
            {
                return string.Empty;
            }
            return cellData.ToString();
        }
    }
}
