/*
 * A digital alarm observation that compares one expression with a second one using "=" or "<>". It
 * produces that condition as text for code generation, the Details display, search and replace,
 * rename and refactoring, and simple CSV import and export. The first expression lives in the
 * inherited _stExpression, while the second expression and the operator are stored here. Each text
 * field is addressed by a column EditorPosition. Rename and Refactor recover the column by masking
 * the low 8 bits of a node position, and condition building ORs the column with the table
 * position. Building the condition throws IncompleteConfigurationException when either expression
 * is empty.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Poi;
using PELTELOR.ElreVia.Core.SystemCategories;
using PELTELOR.ElreVia.Core.Tasks.Views;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.View;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.CompilerInterface;
using PELTELOR.ElreVia.EngineInterface;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TargetSettingsInterface;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{49b5b622-1e6e-4135-86f1-cbdaed25643c}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class DigitalObservation : ExpressionObservation, IDigitalObservation,
        PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring.ISupportsRefactoringRenameOperation,
        PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring.ISupportsRefactoringRemoveOperation,
        PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring.ISupportsGenericRefactoringOperation,
        ISupportSimpleCsvExport, ISupportSimpleCsvImport
    {
        #region Fields

        /// <summary>
        /// These operator tokens are used both in the generated condition and in the CSV operator
        /// column, so import and export use the same symbols.
        /// </summary>
        private const string EQUAL = "=";
        private const string NOT_EQUAL = "<>";

        /// <summary>
        /// Serialized under the key "ExpressionToCompare" and copied on duplication. It stays null
        /// until it is set through the property, DeriveExpression or CSV import.
        /// </summary>
        [ DefaultSerialization( "ExpressionToCompare" )]
        [StorageVersion( "3.4.3.0" )]
        [ DefaultDuplication( DuplicationMethod.Copy) ]
        private string _stExpressionToCompare = null;
        #endregion

        #region Properties

        public override string Name { get { return Strings.DigitalObservation_Name; } }
        
        public override string Details { get { return GetAlarmCondition(null, EditorPosition.Undefined); } }
        
        public override ObservationType Type { get { return ObservationType.Digital; } }

        public override IObservationType NewInstance
        {
            get { return new DigitalObservation(); }
        }

        /// <summary>
        /// Only non-empty expressions yield a block. Each block is tagged with its own column
        /// position, so a later Replace call can route the change back to the right field.
        /// </summary>
        public override SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            List<SearchableTextBlock> listTextBlocks = new List<SearchableTextBlock>();
            if (!String.IsNullOrEmpty(_stExpression))
            {
                AlarmConfigurationChildObject.AddSearchableTextBlock(listTextBlocks, _stExpression, EditorPosition.DigitalExpression, tablePosition);
            }
            if (!String.IsNullOrEmpty(_stExpressionToCompare))
            {
                AlarmConfigurationChildObject.AddSearchableTextBlock(listTextBlocks, _stExpressionToCompare, EditorPosition.DigitalExpressionToCompareWith, tablePosition);
            }
            return listTextBlocks.ToArray();
        }

        /// <summary>
        /// Any position other than the two expression columns returns an empty string.
        /// </summary>
        public override string GetContentString(EditorPosition position)
        {
            string result = string.Empty;
            switch (position)
            {
                case EditorPosition.DigitalExpressionToCompareWith:
                    result = _stExpressionToCompare;
                    break;

                case EditorPosition.DigitalExpression:
                    result = _stExpression;
                    break;

            }
            return result;

        }

        /// <summary>
        /// Splices the replacement into the field chosen by the column position, at the given
        /// offset and length. Other positions change nothing. Every path returns null, so no
        /// message is produced.
        /// </summary>
        public override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
        {
            switch (position)
            {
                case EditorPosition.DigitalExpressionToCompareWith:
                    PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmCommon.Replace(ref _stExpressionToCompare, nPositionOffset, nLength, stReplacement);
                    break;

                case EditorPosition.DigitalExpression:
                    AlarmCommon.Replace(ref _stExpression, nPositionOffset, nLength, stReplacement);
                    break;

            }
            return null;
        }

        protected override string GetAlarmCondition(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            CheckIncompleteConfiguration();

            string stErrorPragmaExpression = string.Empty;
            string stErrorPragmaExpressionToCompare = string.Empty;
            if (!String.IsNullOrEmpty(stMessageGuidPragma))
            {
                long nPosition = (long)EditorPosition.DigitalExpression | (long)tablePosition;
                if (CompilerVersions.GE_V35_5)
                {
                    stErrorPragmaExpression = CodeGeneration.Utils.GetErrorPositionPragma((EditorPosition)nPosition);

                    nPosition = (long)EditorPosition.DigitalExpressionToCompareWith | (long)tablePosition;
                    stErrorPragmaExpressionToCompare = CodeGeneration.Utils.GetErrorPositionPragma((EditorPosition)nPosition);
                }
                else
                {
                    stErrorPragmaExpression = stMessageGuidPragma + CodeGeneration.Utils.GetErrorPositionPragma((EditorPosition)nPosition);

                    nPosition = (long)EditorPosition.DigitalExpressionToCompareWith | (long)tablePosition;
                    stErrorPragmaExpressionToCompare = stMessageGuidPragma + CodeGeneration.Utils.GetErrorPositionPragma((EditorPosition)nPosition);
                }
            }
            StringBuilder sbResult = new StringBuilder();
            if (CompilerVersions.GE_V35_17)
            {
                  sbResult.Append("(" + stErrorPragmaExpression + _stExpression + ")");
            }
            else 
            {
                sbResult.Append(stErrorPragmaExpression + _stExpression);
            }
            // With Operator.None only the first expression is emitted, and the compare value is
            // left out entirely.
            if (Operator.None != _comparison)
            {
                sbResult.Append(" ");
                switch (_comparison)
                {
                    case Operator.Equal:
                        sbResult.Append(EQUAL);
                        break;

                    case Operator.NotEqual:
                        sbResult.Append(NOT_EQUAL);
                        break;
                }

                if (CompilerVersions.GE_V35_17)
                {
                    sbResult.Append(" (" + stErrorPragmaExpressionToCompare + _stExpressionToCompare + ")");
                }
                else 
                {
                    sbResult.Append( " " + stErrorPragmaExpressionToCompare + _stExpressionToCompare);
                }
            }
            return sbResult.ToString();
        }

        /// <summary>
        /// Only Equal and NotEqual are offered, matching the two symbols the condition builder and
        /// CSV code know.
        /// </summary>
        public override Operator[] SupportedOperators
        {
            get
            {
                return new Operator[] { Operator.Equal, Operator.NotEqual };
            }
        }

        public Operator Comparison
        {
            get
            {
                return _comparison;
            }
            set
            {
                // The setter validates the value before storing it. DeriveExpression and
                // FillFromCsv assign _comparison directly instead of going through this setter.
                this.CheckSupportedOperator(value);
                _comparison = value;
            }
        }

        /// <summary>
        /// Serialized and duplicated like the compare expression. A new observation starts with
        /// Equal.
        /// </summary>
        [ DefaultSerialization( "Comparison" )]
        [StorageVersion( "3.4.3.0" )]
        [ DefaultDuplication( DuplicationMethod.Copy) ]
        private Operator _comparison = Operator.Equal;  // default value

        public string ExpressionToCompare
        {
            get
            {
                return _stExpressionToCompare;
            }
            set
            {
                _stExpressionToCompare = value;
            }
        }

        #endregion

        public override string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetAlarmCondition(stMessageGuidPragma, tablePosition);
        }

        /// <summary>
        /// Parses a complete operator expression. On success the operator code becomes the
        /// comparison, operand 0 becomes the expression and operand 1 becomes the compare value. On
        /// failure all fields are left unchanged and false is returned.
        /// </summary>
        public bool DeriveExpression(string stExpression)
        {
            IOperatorExpression opComparison;
            bool bResult = CheckOperatorExpression(stExpression, out opComparison);
            if (bResult)
            {
                // Derive the comparison operator
                _comparison = opComparison.Code;

                // Derive the two expressions
                _stExpression = opComparison.Operands[0].ToString();
                _stExpressionToCompare = opComparison.Operands[1].ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Returns true only when the node's masked column is one of the two expression columns.
        /// Any other column changes nothing and returns false.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bResult = false;

            EditorPosition position = (EditorPosition)(node.Position & 255L);
            switch (position)
            {
                case EditorPosition.DigitalExpressionToCompareWith:
                    _stExpressionToCompare = AlarmCommon.Replace(_stExpressionToCompare, renameOperation, node);
                    bResult = true;
                    break;

                case EditorPosition.DigitalExpression:
                    _stExpression = AlarmCommon.Replace(_stExpression, renameOperation, node);
                    bResult = true;
                    break;

            }
            return bResult;

        }

        /// <summary>
        /// The column-index overload is not handled by this observation and always reports false.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            return false;
        }

        /// <summary>
        /// Never asks for the whole object to be deleted. The removal is carried out as a text edit
        /// through Refactor.
        /// </summary>
        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            bDeleteObject = false;
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }

        /// <summary>
        /// The helper receives the full node position, including the table part, and edits the
        /// chosen field in place through ref. An empty field is skipped, and the method then
        /// returns false.
        /// </summary>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool bResult = false;
            long lPosition = node.Position;
            EditorPosition position = (EditorPosition)(lPosition & 255L);
            switch (position)
            {
                case EditorPosition.DigitalExpressionToCompareWith:
                    if (!String.IsNullOrEmpty(_stExpressionToCompare))
                    {
                        bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, lPosition, ref _stExpressionToCompare);
                    }
                    break;
                case EditorPosition.DigitalExpression:
                    if (!String.IsNullOrEmpty(_stExpression))
                    {
                        bResult = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, lPosition, ref _stExpression);
                    }
                    break;

            }

            return bResult;
        }

        /// <summary>
        /// Writes three columns in this order: expression, operator symbol, compare value. Any
        /// operator other than Equal is written as "&lt;&gt;". Delimiters are then appended from
        /// the returned column index up to iCountColumns. For example, at index 3 with
        /// iCountColumns 5, two more delimiters are added.
        /// </summary>
        public string GetCsvSnippet(string stDelimiter, int iCountColumns)
        {
            StringBuilder sbResult = new StringBuilder();

            int iColumn = 0;
            iColumn = AlarmCommon.AppendToStringBuilder(sbResult, _stExpression, iColumn, stDelimiter);	// Expression
            iColumn = AlarmCommon.AppendToStringBuilder(sbResult, (Operator.Equal == _comparison ? EQUAL : NOT_EQUAL), iColumn, stDelimiter);	// Operator
            iColumn = AlarmCommon.AppendToStringBuilder(sbResult, _stExpressionToCompare, iColumn);	// Expression to compare
            for (int i = iColumn; i < iCountColumns; i++)
            {
                sbResult.Append(stDelimiter);
            }

            return sbResult.ToString();
        }

        /// <summary>
        /// Reads up to three cells in a fixed order. A missing cell is skipped and leaves the
        /// previous field value in place. Returns null when no problems were found, otherwise the
        /// collected import messages.
        /// </summary>
        public ICollection<IMessage> FillFromCsv(string[] stCsvData, int iRow, int iColumn)
        {
            List<IMessage> messageList = new List<IMessage>();
            CheckRequiredColumnsAvailable(stCsvData, messageList, iRow, iColumn, 3);

            int iCurrentColumna = 0;
            if (iCurrentColumna < stCsvData.Length)
            {
                _stExpression = stCsvData[iCurrentColumna];
                iCurrentColumna++;
            }
            if (iCurrentColumna < stCsvData.Length)
            {
                if (EQUAL.Equals(stCsvData[iCurrentColumna]))
                {
                    _comparison = (Operator.Equal);
                }
                else if (NOT_EQUAL.Equals(stCsvData[iCurrentColumna]))
                {
                    _comparison = (Operator.NotEqual);
                }
                else
                {
                    // An unrecognized operator is reported as an error and _comparison keeps its
                    // old value. The column index still advances, so the compare value is still
                    // read from the third cell.
                    string stSupportedOperators = string.Format("{0}, {1}", EQUAL, NOT_EQUAL);
                    string errorMessage = string.Format(Strings.ImportUnknownComparisonOperator_Error, stCsvData[iCurrentColumna], stSupportedOperators);
                    // The message records the row, the starting column of the detail cells and the
                    // offset within them.
                    AlarmImportMessage message = new AlarmImportMessage(errorMessage, Severity.Error, iRow, iColumn, iCurrentColumna);
                    messageList.Add(message);
                }
                iCurrentColumna++;
            }
            if (iCurrentColumna < stCsvData.Length)
            {
                _stExpressionToCompare = stCsvData[iCurrentColumna];
                iCurrentColumna++;
            }
            // Any cells beyond the three consumed ones are reported by the inherited check.
            CheckForUnusedDetailColumns(stCsvData, messageList, iRow, iColumn, iCurrentColumna);
            if (messageList.Count == 0)
            {
                return null;
            }
            else
            {
                return messageList;
            }
        }

        public override ICollection<string> DetermineExpressions()
        {
            List<string> expressionList = new List<string>();
            expressionList.AddRange(base.DetermineExpressions());
            // The compare expression is added with the Bool literal kind, next to the expressions
            // collected by the base class.
            CodeGeneration.Utils.AddExpression(expressionList, _stExpressionToCompare, EKindOfLiteral.Bool);
            return expressionList;
        }

        /// <summary>
        /// The main expression is checked first. When both are empty, the error points at the
        /// DigitalExpression column.
        /// </summary>
        private void CheckIncompleteConfiguration()
        {
            if (String.IsNullOrEmpty(_stExpression))
            {
                throw new IncompleteConfigurationException(this, EditorPosition.DigitalExpression);
            }
            if (String.IsNullOrEmpty(_stExpressionToCompare))
            {
                throw new IncompleteConfigurationException(this, EditorPosition.DigitalExpressionToCompareWith);
            }
        }
    }
}
