/*
 * Builds and serves the parameter-list rows of the library parameter tree. A list row creates one
 * parameter child per variable of its signature and seeds each with the library's current value
 * when one is held, then captures that value as the original. Import applies CSV rows to the
 * matching children. For each row that fails to split, names no variable of the list, or names a
 * different type, it records a typed issue with the importer and skips the row. For export, the
 * row stamps its name and whether anything beneath it is selected onto the export its library row
 * created, and hands that export down to its children.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Import;

    // Declared by no part; written from the parameter dialog's controller, model and importer, which call it.

    /// <summary>
    /// A parameter list (a global variable list of POU type ParameterList) of a library, holding one
    /// ParameterTreeTableNode per variable.
    /// </summary>
    internal class ParameterListTreeTableNode : AbstractTreeTableNode
    {
        /// <summary>
        /// A new row starts Checked; apart from the base state, the signature is all the row holds.
        /// </summary>
        internal ParameterListTreeTableNode(ISignature parameterListSignature, AbstractTreeTableModel model)
            : base(model)
        {
            ParameterListSignature = parameterListSignature;
            _eExport = EThreeCheckedStates.Checked;
        }

        internal ISignature ParameterListSignature { get; }

        /// <summary>
        /// LibraryTreeTableNode.FindParameterList matches this name case-insensitively, and Fill
        /// writes it into the export as the second CSV column.
        /// </summary>
        internal string Name => ParameterListSignature.Name;

        internal IEnumerable<ParameterTreeTableNode> Parameters => _lstChildren.OfType<ParameterTreeTableNode>();

        /// <summary>
        /// currentValues is keyed by variable name. A variable with no entry keeps the initial
        /// value that VariableInfo.Create gave it. Children are added in the order of
        /// ParameterListSignature.All.
        /// </summary>
        internal void AddChildNodes(AbstractTreeTableModel model, Guid gdApp, ILMPreCompileSet precom, IDictionary<string, IExpression> currentValues)
        {
            foreach (IVariable variable in ParameterListSignature.All)
            {
                VariableInfo vi = VariableInfo.Create(gdApp, precom, ParameterListSignature, variable, null);
                if (currentValues.TryGetValue(variable.Name, out IExpression expValue))
                    vi.ExpInitialValue = expValue;
                // The original is captured after any current value has been applied.
                // HasChangesToApply on the new parameter therefore reports false until the user
                // edits, resets or imports a value.
                vi.ExpInitialValueOrig = vi.ExpInitialValue;
                AddChild(new ParameterTreeTableNode(vi, model), this);
            }
        }

        /// <summary>The parameters whose value differs from the declared one: the ones the library manager object keeps.</summary>
        internal EditedParameterList GetEditedParameterList()
        {
            // Only parameters whose current text differs from their declared text are listed. A
            // list with none of these still yields an EditedParameterList for its signature, with
            // an empty variable list.
            return new EditedParameterList(ParameterListSignature,
                Parameters.Where(p => p.IsCurrentValueDifferentToDefaultValue()).Select(p => p.VariableInfo).ToList());
        }

        /// <summary>
        /// Sets the values of the rows of a CSV file (library;list;variable;type;value); rows that do not fit are
        /// recorded as issues of the importer and left out.
        /// </summary>
        internal void Import(string stFilePath, IEnumerable<string> lines, LibraryParameterImporter importer)
        {
            // Every line given is treated as a data row; nothing here skips a header.
            foreach (string stLine in lines)
            {
                // SplitCsvRow hands back only the variable, type and value columns. When it fails,
                // the issue quotes the expected column count and the row is skipped.
                if (!importer.SplitCsvRow(stLine, out string stVariableName, out string stVariableType, out string stValue))
                {
                    // A null resource string becomes empty, because string.Format throws on a null
                    // format.
                    importer.AddImportIssue(new ImportIssue(stFilePath, EImportIssue.UnexpectedNumberOfColumns,
                        string.Format(Strings.ImportIssueUnexpectedNumberOfColumns ?? string.Empty, LibraryParameterImporter.COUNT_COLUMNS)));
                    continue;
                }

                // Variable names match case-insensitively. When two names differ only by case, the
                // first child found wins.
                ParameterTreeTableNode parameter = Parameters.FirstOrDefault(p => string.Equals(p.VariableInfo.Variable.Name, stVariableName, StringComparison.OrdinalIgnoreCase));
                if (parameter is null)
                {
                    importer.AddImportIssue(new ImportIssue(stFilePath, EImportIssue.VariableNotFound,
                        string.Format(Strings.ImportIssueVariableNotFound ?? string.Empty, stVariableName)));
                    continue;
                }

                // The file's type column must equal the parameter's display type text, ignoring
                // case. On a mismatch the issue quotes the name, the type from the file and the
                // expected type.
                if (!string.Equals(parameter.TypeName, stVariableType, StringComparison.OrdinalIgnoreCase))
                {
                    importer.AddImportIssue(new ImportIssue(stFilePath, EImportIssue.UnexpectedType,
                        string.Format(Strings.ImportIssueUnexpectedType ?? string.Empty, stVariableName, stVariableType, parameter.TypeName)));
                    continue;
                }

                // Takes the same path as a user edit. An empty value, or one equal to the declared
                // text, restores the declared value; any other text is parsed. A later row for the
                // same variable overwrites an earlier one.
                parameter.SetValue(COLIDX_CURRENT_VALUE, stValue);
            }
        }

        public override object GetValue(int nColumnIndex)
        {
            if (COLIDX_NAME == nColumnIndex)
                return new IconLabelTreeTableViewCellData(null, Name);
            if (COLIDX_TYPE_OR_EXPORT == nColumnIndex && ENodeUsecases.LibraryParameterExportTreeTableModel == _eNodeUsecase)
                return GetExportStateConsideringChildren();
            // Every other column, and the export column outside the export model, shows an empty
            // string.
            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            // Only a check state on the export column is taken; anything else is ignored.
            if (COLIDX_TYPE_OR_EXPORT == nColumnIndex && value is EThreeCheckedStates eExport)
                PropagateNewStateToMeAndChildren(eExport);
        }

        public override bool IsEditable(int nColumnIndex)
        {
            return COLIDX_TYPE_OR_EXPORT == nColumnIndex && ENodeUsecases.LibraryParameterExportTreeTableModel == _eNodeUsecase;
        }

        /// <summary>Fills the export of its library with its name and the rows of the parameters selected.</summary>
        internal override IEnumerable<LibraryParameterExport> Fill(LibraryParameterExport export)
        {
            // Writes into the export that the library row created for this list.
            export.ParameterList = Name;
            // A list counts as selected when its state is Checked or CheckedLightGrayed.
            // RootTreeTableNode.Export keeps only the exports that are selected.
            export.SelectedForExport = EThreeCheckedStates.Unchecked != GetExportStateConsideringChildren();
            // The same export goes down to the children; a parameter child adds its CSV row only
            // when its own state is Checked.
            PropagateFillToChildNodes(export);
            // Exactly one export per list, which is what lets the library row join one entry per
            // list.
            return new[] { export };
        }
    }
}
