using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.ComponentModel.Com2Interop;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using NamedFontEditorHierarchical = PELTELOR.ElreVia.VisualEditor.PropertyView2.NamedFontEditorHierarchical;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// editor that delegates the editing of a cell to a sub-editor
    /// determined by the node type and the edited column
    /// </summary>
    class GenericEditor : ITreeTableViewEditor2
    {
        #region + Fields + +

        /// <summary>
        /// Each sub-editor is built once per generic editor in the constructor, and every cell
        /// routed to the same kind shares the same instance.
        /// </summary>
        private readonly IHierarchicalPropertiesEditorHost _editorHost;
        private ITreeTableViewEditor IntellisenseEditorWithoutConstants;
        private ITreeTableViewEditor IntellisenseEditorForVariableTypes;
        private ITreeTableViewEditor IntellisenseEditorForVariables;
        private ITreeTableViewEditor IntellisenseEditorForImages;
        private ITreeTableViewEditor TextBoxWithErrorProvider;
        private ITreeTableViewEditor TextBoxEditorWithErrorProvider;
        private readonly HierachicalPropertiesEditorModel _model;
        /// <summary>
        /// Column of the edit in progress, or -1 when none has begun. AcceptEdit receives no column
        /// index, so the column stored by BeginEdit or OneClickEdit decides which sub-editor
        /// accepts the value.
        /// </summary>
        private int _currentColumn = -1;

        #endregion + Fields + +

        #region + Properties + +

        /// <summary>
        /// returns the commandset-model of the generic editor
        /// </summary>
        internal HierachicalPropertiesEditorModel Model { get { return _model; } }

        #endregion + Properties + +

        #region + Methodes + +
        /// <summary>
        /// create a generic editor
        /// </summary>
        /// <param name="baseEditorObject"></param>
        /// <param name="editorHost"></param>
        /// <param name="model"></param>
        internal GenericEditor(ObjectEntry baseEditorObject, IHierarchicalPropertiesEditorHost editorHost, HierachicalPropertiesEditorModel model, ErrorProviderPositionConfiguration errorProviderWithPosition)
        {
            _editorHost = editorHost;
            _model = model;
            InitializeIntellisenseEditors(baseEditorObject, errorProviderWithPosition);
        }

        /// <summary>
        /// Stores the value selected in the control into the cell.
        /// The value may be discarded on return if the node
        /// instance supports a more appropriate validation.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="control">The control used for editing. This is predetermined by the
        /// node supplying BeginEdit(), but cannot be fixed because the tree table view supports
        /// virtual tree tables with heterogeneous content.</param>
        /// <returns>value to be stored in cell.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Routing uses the stored column, so the same sub-editor that created the control also
            // reads it back, provided no other column was touched between BeginEdit and
            // AcceptEdit.
            var baseEditor = GetEditorFromNode(node, _currentColumn);
            Debug.Assert(baseEditor != null, "baseEditor != null");
            return baseEditor.AcceptEdit(node, control);
        }

        /// <summary>
        /// Returns a control to used for editing the specified cell.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="nColumnIndex">Index of column being edited.</param>
        /// <param name="cImmediate">The character pressed, or '\0' if editing started by special action
        /// like F2.</param>
        /// <param name="bEditComplete">Set to true if editing an immediate action is all that's needed, and
        /// other return values are irrelevant, or remains false otherwise.</param>
        /// <returns>A control to used for editing the specified cell or null if this node doesn't
        /// support editing this cell.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // The placeholder text is cleared from the cell before the sub-editor is chosen and
            // created, so the editor starts with an empty value and never with the hint text.
            RemovePlaceholderText(node, nColumnIndex);

            _currentColumn = nColumnIndex;             // Must be called after RemovePlaceholderText() and before GetEditorFromNode().

            var baseEditor = GetEditorFromNode(node, nColumnIndex);
            Debug.Assert(baseEditor != null, "baseEditor != null");
            return baseEditor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        }

        private void RemovePlaceholderText(TreeTableViewNode node, int nColumnIndex)
        {
            var hasPlaceholdersNode = node.View.GetModelNode(node) as IHasPlaceholderTexts;
            if (hasPlaceholdersNode != null && hasPlaceholdersNode.IsPlaceholderDisplayed(nColumnIndex))
            {
                node.CellValues[nColumnIndex] = string.Empty;
            }
        }

        /// <summary>
        /// If this returns true check clicks instead of double-clicks for editing, and if
        /// BeginEdit() is called before the mouse button is released. If the node doesn't
        /// need any changes, an editor can be returned but isn't used for editing.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="nColumnIndex">Index of column being edited.</param>
        /// <returns>True for drop-down sub-editors where the drop-down selection can be
        /// done in the same operation.</returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // OneClickEdit can be called before BeginEdit, so the column is stored here as well to
            // keep a later AcceptEdit routed to the right sub-editor.
            _currentColumn = nColumnIndex;
            var baseEditor = GetEditorFromNode(node, nColumnIndex);
            Debug.Assert(baseEditor != null, "baseEditor != null");
            return baseEditor.OneClickEdit(node, nColumnIndex);
        }

        private void InitializeIntellisenseEditors(ObjectEntry baseEditorObject, ErrorProviderPositionConfiguration errorProviderWithPosition)
        {
            // Without a base editor there is no project handle or object guid for the input
            // assistance, so every slot falls back to the shared plain text box editor.
            if (Model.BaseEditorAvailable)
            {
                IntellisenseEditorWithoutConstants = new InputAssistantTextBoxTreeTableViewEditor(baseEditorObject.ProjectHandle, baseEditorObject.ObjectGuid, false, errorProviderWithPosition);
                IntellisenseEditorForVariableTypes = new InputAssistantVariableTypesTextBoxTreeTableViewEditor(baseEditorObject.ProjectHandle, baseEditorObject.ObjectGuid, false, errorProviderWithPosition);
                IntellisenseEditorForImages = new InputAssistantImagesTextBoxTreeTableViewEditor(baseEditorObject.ProjectHandle, baseEditorObject.ObjectGuid, errorProviderWithPosition);
                TextBoxWithErrorProvider = new InputAssistantTextListEntryTreeTableViewEditor(baseEditorObject.ProjectHandle, baseEditorObject.ObjectGuid, errorProviderWithPosition);
                IntellisenseEditorForVariables = new IconSelectTextBoxTreeTableViewEditor(baseEditorObject, errorProviderWithPosition);
                TextBoxEditorWithErrorProvider = new TextBoxWithErrorProviderTreeTableViewEditor(errorProviderWithPosition);
            }
            else
            {
                IntellisenseEditorWithoutConstants = TextBoxTreeTableViewEditor.TextBox;
                IntellisenseEditorForVariableTypes = TextBoxTreeTableViewEditor.TextBox;
                IntellisenseEditorForImages = TextBoxTreeTableViewEditor.TextBox;
                TextBoxWithErrorProvider = TextBoxTreeTableViewEditor.TextBox;
                IntellisenseEditorForVariables = TextBoxTreeTableViewEditor.TextBox;
                TextBoxEditorWithErrorProvider = TextBoxTreeTableViewEditor.TextBox;
            }
        }

        /// <summary>
        /// Description and Default columns take the same text editor for every node kind. The other
        /// columns depend on whether the node is a PropertyNode or a StandardPropertyNode. Anything
        /// not matched gets a plain text box, so the result is never null.
        /// </summary>
        private ITreeTableViewEditor GetEditorFromNode(TreeTableViewNode node, int nColumnIndex = -1)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node", "null");
            }

            if (node.View == null)
            {
                throw new ArgumentException("The node is not associated with a view", "node");
            }

            var anyNode = node.View.GetModelNode(node);

            // The view column index is mapped to a logical column first, so routing does not
            // depend on the column order currently shown.
            var logicalColumn = Model.GetLogicalColumn(nColumnIndex);
            switch (logicalColumn)
            {
                case EditorColumns.Description:
                case EditorColumns.Default:
                    return TextBoxWithErrorProvider;
            }

            var propertyNode = anyNode as PropertyNode;
            if (propertyNode != null)
            {
                switch (logicalColumn)
                {
                    case EditorColumns.Name:
                        return TextBoxEditorWithErrorProvider;

                    case EditorColumns.Value:
                        return DetermineValueColumnEditor(propertyNode);

                    case EditorColumns.Direction:
                    case EditorColumns.Constant:
                        return DeterminePropertyTypeColumnEditor(nColumnIndex);

                    case EditorColumns.DataType:
                        return IntellisenseEditorForVariableTypes;

                    case EditorColumns.Address:
                        return IntellisenseEditorForVariables;
                }
            }

            var standardPropertyNode = anyNode as StandardPropertyNode;
            // A standard property node can only be edited in its Name column. Its other columns
            // fall through to the plain text box.
            if (standardPropertyNode != null && logicalColumn == EditorColumns.Name)
            {
                return DetermineStandardPropertyTypeColumnEditor(nColumnIndex, standardPropertyNode);
            }

            return TextBoxTreeTableViewEditor.TextBox;
        }

        /// <summary>
        /// A new fixed-choice editor is built on every call from the current editor mode. A plain
        /// text box is used when no drop-down values exist for the column.
        /// </summary>
        private ITreeTableViewEditor DeterminePropertyTypeColumnEditor(int nColumnIndex)
        {
            var collection = HierarchicalPropertiesEditorUtilities.GetDropdownValuesForTTV(Model.GetLogicalColumn(nColumnIndex), Model.EditorMode);
            if (collection != null)
            {
                return new FixedChoiceTreeTableViewEditor(collection);
            }

            return TextBoxTreeTableViewEditor.TextBox;
        }

        /// <summary>
        /// Builds a drop-down of the standard frame properties allowed for this node. The current
        /// entry is preselected by matching its localized display name.
        /// </summary>
        private ITreeTableViewEditor DetermineStandardPropertyTypeColumnEditor(int nColumnIndex, StandardPropertyNode selectedNode)
        {
            if (_model.GetLogicalColumn(nColumnIndex) == EditorColumns.Name)
            {
                var filteredPropertyIdentifiers = HierarchicalStandardPropertiesUtils.GetFilteredStandardFrameProperties(_model.Sentinel, selectedNode, Model.EditorMode);
                ILocalizedPropertiesHelper2 localizedPropertiesHelper = APEnvironment.CreateLocalizedPropertiesHelper();
                var selectedNodeText = string.Empty;
                string fullStandardFramePropertyName;

                // The node text is looked up as a standard frame property first. Two special
                // identifiers have their own localized names. For any other text, selectedNodeText
                // stays empty and usually matches no list entry.
                var standardFramePropertyNode = HierarchicalStandardPropertiesUtils.FindStandardFramePropertyNode(selectedNode.Text, out fullStandardFramePropertyName, false);
                if (standardFramePropertyNode != null)
                {
                    selectedNodeText = localizedPropertiesHelper.GetNameFromVisibleNode(standardFramePropertyNode);
                }
                else if (selectedNode.Text == "m_pInputHandler")
                {
                    selectedNodeText = localizedPropertiesHelper.InputConfiguration;
                }
                else if (selectedNode.Text == "ForwardInputs")
                {
                    selectedNodeText = localizedPropertiesHelper.ForwardInputs;
                }

                // Stays -1 when the list is empty or the name is not found, which leaves the combo
                // box with no selection.
                var selectedItemIndexInFilteredStandardFrameProperties = -1;
                if (filteredPropertyIdentifiers.Count > 0)
                {
                    selectedItemIndexInFilteredStandardFrameProperties = filteredPropertyIdentifiers.FindIndex(t => t == selectedNodeText);
                }

                return new StandardPropertyTreeTableViewEditor(filteredPropertyIdentifiers, selectedItemIndexInFilteredStandardFrameProperties);
            }

            return TextBoxTreeTableViewEditor.TextBox;
        }

        private ITreeTableViewEditor DetermineValueColumnEditor(PropertyNode propertyNode)
        {
            // Only unmapped values get a type-specific editor. Mapped values, and text lists or
            // enums with no entries, are edited as plain text.
            if (propertyNode.DataEntry.MappingType == MappingType.CreateNew)
            {
                switch (
                    propertyNode.DataEntry.GenericValue.EditorType)
                {
                    case EditorType.Color:
                        return CreateColorTreeTableViewEditor();

                    case EditorType.Font:
                        return ColorFontOneCellTreeTableViewEditor.CreateColorFontPickerTreeTableViewEditor(_editorHost);

                    case EditorType.BooleanCheckbox:
                        return CheckBoxTreeTableViewEditor.CheckBox;

                    case EditorType.Text:
                    case EditorType.Variable:
                        return IntellisenseEditorWithoutConstants;

                    case EditorType.Image:
                        return IntellisenseEditorForImages;

                    case EditorType.Textlist:
                        var nameList = PropertyViewCommon.DynamicTextListProvider.GetDynamicTextLists();
                        if (nameList.Count > 0)
                        {
                            // An empty first entry lets the user clear the text list choice. With
                            // two dynamic lists, the drop-down shows three entries with "" at
                            // index 0.
                            nameList.Insert(0, string.Empty);
                            return new StringChoiceTreeTableViewEditor(nameList, true, true);
                        }
                        break;

                    case EditorType.Combobox:
                        List<string> names = HierarchicalPropertiesEditorUtilities.GetEnumValues(Model.BaseEditorObject, propertyNode.DataEntry.VariableType);
                        if (names.Count > 0)
                        {
                            // This wrapper is a shared singleton whose items are replaced on each
                            // call, so only one enum drop-down can be active at a time.
                            return FixedChoiceWrapperTreeTableViewEditor.GetSingletonEditor(names);
                        }
                        break;
                }
            }

            return TextBoxTreeTableViewEditor.TextBox;
        }

        /// <summary>
        /// Sets the node's control position offset. The offset holds the selection
        /// start and the selection length of the position where a click into the control occurs.
        /// </summary>
        /// <param name="lPositionOffset">Offset</param>
        /// <param name="control">The control for which to set the offset.</param>
        /// <remarks>The corresponding functions GetPositionOffset is called from this
        /// implementation to set the textmarker where we have clicked if we switch from 
        /// the textbox to the realtextbox</remarks>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            // The long value packs the selection start and length. Select takes (start, length),
            // so nEnd is used here as a length.
            int nOffset, nEnd;
            ControlPositionHelper.SplitPosition(lPositionOffset, out nOffset, out nEnd);
            var textBox = control as TextBox;
            if (textBox != null)
            {
                textBox.Select(nOffset, nEnd);
            }
        }

        /// <summary>
        /// Gets the node's influence to the control position offset. 
        /// </summary>
        /// <param name="control">The control for which to retrieve the offset.</param>
        /// <returns></returns>
        /// <remarks>The corresponding functions GetPositionOffset is called from this
        /// implementation to set the textmarker where we have clicked if we switch from 
        /// the textbox to the realtextbox</remarks>
        public long GetPositionOffset(Control control)
        {
            var textBox = control as TextBox;
            if (textBox != null)
            {
                var nOffset = textBox.SelectionStart;
                var nEnd = textBox.SelectionLength;
                return ControlPositionHelper.CombinePosition(nOffset, nEnd);
            }
            // Controls that are not text boxes report a zero offset.
            return 0;
        }

        private ITreeTableViewEditor CreateColorTreeTableViewEditor()
        {
            // Without named colors the shared default color editor is used.
            var namedColors = HierarchicalPropertiesEditorUtilities.DeriveNamedColors(_editorHost);

            if (namedColors.Length > 0)
            {
                return new ColorTreeTableViewEditor(namedColors, true);
            }

            return ColorTreeTableViewEditor.ColorEditor;
        }
        #endregion + Methodes + +
    }

    /// <summary>
    /// This editor class combines the ColorEditorWithNamedColors and the namedFontEditor
    /// in the TreeTableViewNode to a one cell selection. If the user clicks on the upper 
    /// or lower half of the cell one of the above mentioned named editors will be active.
    /// </summary>
    public class ColorFontOneCellTreeTableViewEditor : ITreeTableViewEditor
    {
        #region + Fields + +

        /// <summary>
        /// Both sub-editors are created once per instance. BeginEdit chooses one of them for each
        /// edit, based on where the cursor is in the cell.
        /// </summary>
        private readonly NamedFontEditorHierarchical _fontEditor;
        private readonly ColorTreeTableViewEditor _colorEditor;

        #endregion + Fields + +

        #region + Ctor + +

        private ColorFontOneCellTreeTableViewEditor(object[][] namedColors, IEnumerable<INamedFontDescription> namedFonts)
        {
            _colorEditor = new ColorTreeTableViewEditor(namedColors, true);
            _fontEditor = new NamedFontEditorHierarchical(namedFonts);
        }

        private ColorFontOneCellTreeTableViewEditor(IEnumerable<INamedFontDescription> namedFonts)
        {
            _colorEditor = new ColorTreeTableViewEditor(true);
            _fontEditor = new NamedFontEditorHierarchical(namedFonts);
        }

        #endregion + Ctor + +

        #region + Methods + +

        /// <summary>
        /// Creates the color font one cell tree table view editor.
        /// </summary>
        /// <param name="editorHost">The editor host.</param>
        /// <returns></returns>
        public static ColorFontOneCellTreeTableViewEditor CreateColorFontPickerTreeTableViewEditor(IHierarchicalPropertiesEditorHost editorHost)
        {
            // The color editor is given named colors only when some exist. Fonts are always
            // passed, even when the sequence is empty.
            var namedColors = HierarchicalPropertiesEditorUtilities.DeriveNamedColors(editorHost);
            IEnumerable<INamedFontDescription> namedFonts = HierarchicalPropertiesEditorUtilities.DeriveNamedFonts(editorHost);
            if (namedColors.Length > 0)
            {
                return new ColorFontOneCellTreeTableViewEditor(namedColors, namedFonts);
            }
            
            return new ColorFontOneCellTreeTableViewEditor(namedFonts);
        }

        /// <summary>
        /// Returns true when the cursor is in the font half of the cell. The bounds of the chosen
        /// half come back in bounds.
        /// </summary>
        private bool DetermineEditorToUse(TreeTableViewNode node, int nColumnIndex, out System.Drawing.Rectangle bounds)
        {
            // The choice uses the live cursor position, so it is only meaningful while the click
            // that started editing is still current.
            System.Drawing.Point pt = node.View.PointToClient(Cursor.Position);
            return HierarchicalPropertiesColumnHelper.DetermineSplitCellBounds(node.GetBounds(nColumnIndex, CellBoundsPortion.Value), pt, out bounds);
        }

        /// <summary>
        /// Stores the value selected in the control into the cell.
        /// The value may be discarded on return if the node
        /// instance supports a more appropriate validation.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="control">The control used for editing. This is predetermined by the
        /// node supplying BeginEdit(), but cannot be fixed because the tree table view supports
        /// virtual tree tables with heterogeneous content.</param>
        /// <returns>value to be stored in cell.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The color editor's control is recognized by a ColorPicker as its first child. Any
            // other control is treated as the font editor's.
            bool isColorPicker = control.Controls.Count > 0 && control.Controls[0] is ColorPicker;

            var hierarchicalPropertyNode = node.View.GetModelNode(node) as PropertyNode;
            // inputFont is only returned when the color control's first child is not a
            // ColorPicker, which leaves the cell's font unchanged.
            var inputFont = hierarchicalPropertyNode.DataEntry.GenericValue.Value as IFontDescription2;

            if (!isColorPicker) // Font picking
            {
                return _fontEditor.AcceptEdit(node, control) as IFontDescription2;
            }

            // Color picking
            _colorEditor.AcceptEdit(node, control);
            // The value from the color sub-editor is dropped. A named style color is built instead
            // from the picker's canonical name, with the composite color as fallback.
            var picker = control.Controls[0] as ColorPicker;
            if (picker != null)
            {
                var compositeColor = picker.Color;
                var selectedNamedColor = picker.SelectedNamedColor;
                var namedColor = APEnvironment.CreateNamedStyleColor();
                namedColor.SetCanonicalName(NamedColorHelper.GetCanonicalName(selectedNamedColor));
                namedColor.SetFallbackColor(compositeColor);
                return namedColor;
            }

            return inputFont;
        }

        /// <summary>
        /// Returns a control to used for editing the specified cell.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="nColumnIndex">Index of column being edited.</param>
        /// <param name="cImmediate">The character pressed, or '\0' if editing started by special action
        /// like F2.</param>
        /// <param name="bEditComplete">Set to true if editing an immediate action is all that's needed, and
        /// other return values are irrelevant, or remains false otherwise.</param>
        /// <returns>A control to used for editing the specified cell or null if this node doesn't
        /// support editing this cell.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Both sub-editors read their starting value from the cell. The cell is therefore
            // loaded with the value each one expects before its BeginEdit runs.
            Control control;
            var propertyNode = node.View.GetModelNode(node) as PropertyNode;
            var fontHelper = new FontDescriptionHelper(propertyNode.DataEntry.GenericValue.Value);

            // Determine correct editor to use.
            System.Drawing.Rectangle bounds;
            if (DetermineEditorToUse(node, nColumnIndex, out bounds))
            {
                // We need to re-set the font description in the old situation.
                node.CellValues[nColumnIndex] = fontHelper.FontDescription;

                // The font editor uses the cell's node (value) to retrieve the font description.
                control = _fontEditor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
                // The control is sized to the clicked half of the cell, not to the whole cell.
                control.Bounds = bounds;
            }
            else
            {
                // The colorpicker editor uses the nodes value to restore the formerly selected color.
                // We need to re-set the former color in the old node value situation.

                var oldNodeValue = node.CellValues[nColumnIndex];
                // An unnamed color has no color name, so both name slots are filled with the
                // color's string form instead.
                var color = NamedColorHelper.CreateNamedColor(fontHelper.Color, fontHelper.ColorName, fontHelper.ColorName);
                if (!fontHelper.IsNamedColor)
                {
                    color[1] = ConvertToString(fontHelper.Color);
                    color[2] = ConvertToString(fontHelper.Color);
                }

                node.CellValues[nColumnIndex] = color;
                control = _colorEditor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
                control.Bounds = bounds;
                // Both child controls are made 2 pixels shorter so they fit within the half-cell
                // bounds.
                control.Controls[0].Height -= 2;
                control.Controls[1].Height -= 2;
                // The original cell value is restored as soon as the color control exists, so the
                // temporary color array is never left in the cell.
                node.CellValues[nColumnIndex] = oldNodeValue;
            }

            return control;
        }

        /// <summary>
        /// Returns strings unchanged and returns null for null. Other values are converted only
        /// when their TypeConverter can produce a string, and otherwise null is returned.
        /// </summary>
        private string ConvertToString(object value)
        {
            string str = value as string;
            if (str != null)
            {
                return str;
            }

            if (value != null)
            {
                System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(value);
                if (converter != null && converter.CanConvertTo(typeof(string)))
                {
                    return converter.ConvertToString(value);
                }
            }

            return null;
        }

        /// <summary>
        /// If this returns true check clicks instead of double-clicks for editing, and if
        /// BeginEdit() is called before the mouse button is released. If the node doesn't
        /// need any changes, an editor can be returned but isn't used for editing.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="nColumnIndex">Index of column being edited.</param>
        /// <returns>True for drop-down sub-editors where the drop-down selection can be
        /// done in the same operation.</returns>
        /// <remarks>We have to determine the sub-editor in BeginEdit method and display it for its entire bounds.</remarks>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Always true, because which sub-editor is used is decided in BeginEdit from where the
            // click lands.
            return true;
        }

        #endregion + Methods + +
    }
}
