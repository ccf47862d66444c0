/*
 * Serves one parameter row of the library parameter tree and reads and writes the current value
 * held in its VariableInfo. Values are compared as text, with null counted as empty. The declared
 * initial value, the current value and the value captured when the tree was built decide whether
 * the row is edited, has changes to apply or can be reset. In the parameter dialog only the
 * current value can be edited, and only while the model allows editing. In the export model only
 * the check box can be edited, and a checked row writes its CSV line into the export that its list
 * row passes down.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export;

    // Declared by no part; written from the parameter dialog's controller, model, renderers and importer, which call it.

    /// <summary>
    /// One parameter of a parameter list: its declared (default) value, and the current value that the user edits,
    /// resets or imports.
    /// </summary>
    internal class ParameterTreeTableNode : AbstractTreeTableNode
    {
        internal ParameterTreeTableNode(VariableInfo variableInfo, AbstractTreeTableModel model)
            : base(model)
        {
            VariableInfo = variableInfo;
            // A new row starts Checked.
            _eExport = EThreeCheckedStates.Checked;
        }

        internal VariableInfo VariableInfo { get; }

        /// <summary>
        /// Empty when there is no display type. The importer compares the file's type column with
        /// this text.
        /// </summary>
        internal string TypeName => VariableInfo.DisplayType?.ToString() ?? string.Empty;

        /// <summary>
        /// The declared initial value as text; empty when the declaration has none.
        /// </summary>
        private string DefaultValue => VariableInfo.Variable.Initial?.ToString() ?? string.Empty;

        private string CurrentValue => VariableInfo.ExpInitialValue?.ToString() ?? string.Empty;

        /// <summary>
        /// The value captured when the list row built this node; HasChangesToApply compares the
        /// current value against it.
        /// </summary>
        private string OriginalValue => VariableInfo.ExpInitialValueOrig?.ToString() ?? string.Empty;

        /// <summary>
        /// A parameter row is always a leaf.
        /// </summary>
        public override bool HasChildren => false;

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                    return new IconLabelTreeTableViewCellData(null, VariableInfo.Variable.OrgName);
                case COLIDX_TYPE_OR_EXPORT:
                    // In the export model this column carries the check state instead of the type
                    // name.
                    if (ENodeUsecases.LibraryParameterExportTreeTableModel == _eNodeUsecase)
                        return _eExport;
                    return TypeName;
                case COLIDX_CURRENT_VALUE:
                    // For an enumeration the cell offers the member names and preselects the
                    // current text.
                    if (VariableInfo.EnumMemberNames is not null)
                        return new EditableComboBoxValue(VariableInfo.EnumMemberNames, CurrentValue);
                    return CurrentValue;
                case COLIDX_DEFAULT_VALUE:
                    return DefaultValue;
                case COLIDX_COMMENT:
                    return VariableInfo.Variable.Comment ?? string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// An empty text gives back the declared value; any other text is parsed as the new value.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            // The check state is applied and the value handling below is skipped.
            if (COLIDX_TYPE_OR_EXPORT == nColumnIndex && value is EThreeCheckedStates eExport)
            {
                PropagateNewStateToMeAndChildren(eExport);
                return;
            }
            if (COLIDX_CURRENT_VALUE != nColumnIndex)
                return;

            // Null becomes empty and surrounding whitespace is trimmed before comparing. Example:
            // with a declared text of 5, the input " 5 " trims to "5", equals the default, and
            // restores Variable.Initial.
            string stText = (value?.ToString() ?? string.Empty).Trim();
            // Empty text and the declared text both restore Variable.Initial, so the row no longer
            // counts as differing from its default.
            if (stText.Length == 0 || stText == DefaultValue)
                VariableInfo.ExpInitialValue = VariableInfo.Variable.Initial;
            else
                VariableInfo.ExpInitialValue = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder().ParseExpression(stText);
            // Raised after either branch, even when the resulting text has not changed.
            RaiseChanged();
        }

        public override bool IsEditable(int nColumnIndex)
        {
            // In the export model the check box is the only editable cell.
            if (ENodeUsecases.LibraryParameterExportTreeTableModel == _eNodeUsecase)
                return COLIDX_TYPE_OR_EXPORT == nColumnIndex;
            // Outside the export model the cast requires a LibraryParameterTreeTableModel; any
            // other model type throws InvalidCastException.
            return COLIDX_CURRENT_VALUE == nColumnIndex && ((LibraryParameterTreeTableModel)_model).IsEditable;
        }

        /// <summary>
        /// Compared as text, so an expression whose text equals the original counts as unchanged.
        /// </summary>
        internal override bool HasChangesToApply() => CurrentValue != OriginalValue;

        internal override bool IsCurrentValueDifferentToDefaultValue() => CurrentValue != DefaultValue;

        internal override void Reset()
        {
            // An unedited row returns here without raising a change.
            if (!IsCurrentValueDifferentToDefaultValue())
                return;
            VariableInfo.ExpInitialValue = VariableInfo.Variable.Initial;
            RaiseChanged();
        }

        /// <summary>
        /// The state of a leaf is only its own flag.
        /// </summary>
        protected override EThreeCheckedStates GetExportStateConsideringChildren() => _eExport;

        /// <summary>A selected parameter adds its CSV row: library;list;name;type;value.</summary>
        internal override IEnumerable<LibraryParameterExport> Fill(LibraryParameterExport export)
        {
            // Only a fully Checked row writes a line. Example: for library Lib and list Params,
            // the row is Lib, the separator, Params, the separator, and then the text from ToCSV.
            if (EThreeCheckedStates.Checked == _eExport)
                export.AddCsvRow(export.VersionFreeDisplayName + VariableInfo.CSV_SEPARATOR + export.ParameterList
                    + VariableInfo.CSV_SEPARATOR + VariableInfo.ToCSV());
            // The row goes into the export that was passed in; the list row is what returns that
            // export.
            return Enumerable.Empty<LibraryParameterExport>();
        }
    }
}
