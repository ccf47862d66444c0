using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The _stExpression and _stHysteresis fields used throughout are inherited, and this class
    /// adds only the operator and the second expression.
    /// </summary>
    [TypeGuid("{1CF5048F-30D5-4133-B94C-4153018132BB}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class LowerLimitObservation : HysteresisSupportingObservation, ILowerLimitObservation, ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation, ISupportsGenericRefactoringOperation, ISupportSimpleCsvExport, ISupportSimpleCsvImport, IHasExpression
    {
        /// <summary>
        /// These symbols are written into generated condition text and CSV export, and CSV import
        /// accepts only these two.
        /// </summary>
        private const string LESS = "<";
        private const string LESS_EQUAL = "<=";

        /// <summary>
        /// Defaults to "&lt;", so a new observation already has a supported operator before
        /// anything is set.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Comparison")]
        [StorageVersion("3.4.3.0")]
        private Operator _comparison = Operator.LessThan;

        /// <summary>
        /// Starts as null, and CheckIncompleteConfiguration throws while it stays null or empty, so
        /// code cannot be generated until it is set.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("ExpressionToCompare")]
        [StorageVersion("3.4.3.0")]
        private string _stExpressionToCompare = null;

        public LowerLimitObservation()
        {
        }

        #region IObservationType

        /// <summary>
        /// Gets the name of the observation. This name can be localized.
        /// </summary>
        public override string Name
        {
            get { return Strings.LowerLimitObservation_Name; }
        }

        /// <summary>
        /// Gets the string that describes the observation.
        /// </summary>
        public override string Details
        {
            get { return GetAlarmCondition(null, EditorPosition.Undefined); }
        }

        /// <summary>
        /// Returns the type of this observation
        /// </summary>
        public override ObservationType Type
        {
            get { return ObservationType.LowerLimit; }
        }

        #region IConfigurable Members

        /// <summary>
        /// Returns a new instance of this observation
        /// </summary>
        public override IObservationType NewInstance
        {
            get { return new LowerLimitObservation(); }
        }

        #endregion

        #endregion

        #region IAlarmSearchable

        /// <summary>
        /// Gets all the search-able text blocks.
        /// </summary>
        public override SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            // Only non-empty fields are added, each tagged with its own EditorPosition so that a
            // later GetContentString or Replace call can find the same field again.
            List<SearchableTextBlock> blocks = new List<SearchableTextBlock>();

            if (!string.IsNullOrEmpty(_stExpression)) // [_stExpression][_comparison][_stExpressionToCompare]
                AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, _stExpression, EditorPosition.LowerLimitExpression, tablePosition);
            if (!string.IsNullOrEmpty(_stExpressionToCompare)) // [_stExpression][_comparison][_stExpressionToCompare]
                AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, _stExpressionToCompare, EditorPosition.LowerLimitExpressionToCompareWith, tablePosition);
            if (!string.IsNullOrEmpty(_stHysteresis))
                AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, _stHysteresis, EditorPosition.LowerLimitHysteresis, tablePosition);

            return blocks.ToArray();
        }

        #region IAlarmReplaceable

        /// <summary>
        /// Positions belonging to other observations fall through and give an empty string, but a
        /// matching field that is null is returned as null.
        /// </summary>
        public override string GetContentString(EditorPosition position)
        {
            string stContent = string.Empty;
            switch (position)
            {
                case EditorPosition.LowerLimitExpression: // [_stExpression][_comparison][_stExpressionToCompare]
                    stContent = _stExpression; // [_stExpression][_comparison][_stExpressionToCompare]
                    break;
                case EditorPosition.LowerLimitExpressionToCompareWith: // [_stExpression][_comparison][_stExpressionToCompare]
                    stContent = _stExpressionToCompare; // [_stExpression][_comparison][_stExpressionToCompare]
                    break;
                case EditorPosition.LowerLimitHysteresis:
                    stContent = _stHysteresis;
                    break;
            }
            return stContent;
        }

        /// <summary>
        /// The matching field is edited in place through ref, and unknown positions are ignored.
        /// The result is null in every case, including a replacement that changed nothing.
        /// </summary>
        public override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
        {
            switch(position)
            {
                case EditorPosition.LowerLimitExpression: // [_stExpression][_comparison][_stExpressionToCompare]
                    AlarmCommon.Replace(ref this._stExpression, nPositionOffset, nLength, stReplacement);  // [_stExpression][_comparison][_stExpressionToCompare]
                    break;
                case EditorPosition.LowerLimitExpressionToCompareWith: // [_stExpression][_comparison][_stExpressionToCompare]
                    AlarmCommon.Replace(ref this._stExpressionToCompare, nPositionOffset, nLength, stReplacement);// [_stExpression][_comparison][_stExpressionToCompare]
                    break;
                case EditorPosition.LowerLimitHysteresis:
                    AlarmCommon.Replace(ref this._stHysteresis, nPositionOffset, nLength, stReplacement);
                    break;
            }
            return null;
        }

        #endregion

        #endregion

        #region HysteresisSupportingObservation members

        /// <summary>
        /// Returns a logic expression that describes the current state of this observation.
        /// </summary>
        protected override string GetAlarmCondition(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            // Runs first, so an incomplete observation throws before any text is built.
            this.CheckIncompleteConfiguration();

            string stExpressionPragma = this.GetExpressionPragma(stMessageGuidPragma, tablePosition);
            string stExpressionToComparePragma = this.GetExpressionToComparePragma(stMessageGuidPragma, tablePosition);
            StringBuilder stBuilder = new StringBuilder();
            stBuilder.Append(stExpressionPragma).Append(this._stExpression);
            // With Operator.None only the bare expression is emitted. The setter and CSV import
            // never produce None, but deserialized data can.
            if (Operator.None != this._comparison)
            {
                stBuilder.Append(" ");
                stBuilder.Append(this.ComparisonOperator);
                stBuilder.Append(" ").Append(stExpressionToComparePragma).Append(this._stExpressionToCompare);
            }
            return stBuilder.ToString();
        }

        /// <summary>
        /// Returns the number of required lazy variables: 3 if the hysteresis is configured (not empty), otherwise 0.
        /// </summary>
        public override int RequiredLazyVariables()
        {
            // The count of 3 matches the three assignments that
            // GetLanguageModelAssignLazyVariables writes (expression, hysteresis, expression to
            // compare).
            if (!string.IsNullOrEmpty(this._stHysteresis))
            {
                return 3;
            }
            return 0;
        }

        #region IConfigurable
        /// <summary>
        /// Gets the operators supported by this observation. 
        /// </summary>
        public override Operator[] SupportedOperators
        {
            // A new array is returned on each call, so callers cannot change the set for other
            // callers.
            get
            {
                // Only "<" and "<=" allowed for LowerLimitObservation
                return new Operator[] { Operator.LessThan, Operator.LessEqual };
            }
        }
        #endregion

        #endregion

        #region ILowerLimitObservation

        /// <summary>
        /// Gets or set the comparison operator to use when comparing the values.
        /// </summary>
        public Operator Comparison
        {
            get
            {
                return _comparison;
            }
            set
            {
                // The check runs before the assignment, so the field changes only when
                // CheckSupportedOperator returns normally.
                CheckSupportedOperator(value);
                _comparison = value;
            }
        }

        /// <summary>
        /// Gets or set the expression to compare the [Expression] to.
        /// </summary>
        public string ExpressionToCompare
        {
            get
            {
                return _stExpressionToCompare;
            }
            set
            {
                // No validation happens here. An empty or null value is accepted and only rejected
                // later when code is generated.
                _stExpressionToCompare = value;
            }
        }

        #endregion

        #region IAlarmGenerator

        /// <summary>
        /// Returns a string representing the language model contribution of the observation. This string will not contain any preceeding or terminating punctuation.
        /// </summary>
        /// <param name="stMessageGuidPragma">The pragma to prefix the created code crawler work definition.</param>
        /// <param name="tablePosition">The observation table position of this observation <see cref="AlarmConfigurationObjects.EditorPosition"/>.</param>
        public override string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetAlarmCondition(stMessageGuidPragma, tablePosition);
        }
        #endregion

        #region IExpressionObservation2 Members
        /// <summary>
        /// Updates the [Expression] with the passed expression and returns true. If the expression could not be parsed, false is returned.
        /// </summary>
        public bool DeriveExpression(string stExpression)
        {
            // Parsing and operator checking are both delegated to CheckOperatorExpression, and
            // expr is used only when it reports success.
            IOperatorExpression expr = null;
            bool bCorrectExpression = CheckOperatorExpression(stExpression, out expr);
            if (bCorrectExpression)
            {
                // CheckOperatorExpression refuses operators not listed in SupportedOperators, so
                // only "<" or "<=" reach this point.
                this._comparison = expr.Code;
                // Update [Expression]
                this._stExpression = ((IExprement)expr.Operands[0]).ToString();
                // Operand 0 becomes the expression and operand 1 the limit, so the left side of a
                // parsed "a < b" becomes the observed expression. When parsing fails, none of the
                // three fields is touched.
                this._stExpressionToCompare = ((IExprement)expr.Operands[1]).ToString();
            }

            return bCorrectExpression;
        }

        /// <summary>
        /// Returns a string representing the language model contribution of the observation during the lazy variables algorithm. This string will not contain any preceeding or terminating punctuation.
        /// </summary>
        /// <param name="stMessageGuidPragma">The pragma to prefix the created code crawler work definition.</param>
        /// <param name="tablePosition">The observation table position of this observation <see cref="AlarmConfigurationObjects.EditorPosition"/>.</param>
        public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            // Delegates with no lazy variable list.
            return GetHysteresisConsideringExpression(stMessageGuidPragma, tablePosition, null);
        }

        public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
        {
            // This check comes before the hysteresis test, so an incomplete observation throws
            // even when no hysteresis is configured.
            CheckIncompleteConfiguration();

            if (string.IsNullOrEmpty(this._stHysteresis))
            {
                // Null, not an empty string, signals that there is no hysteresis expression to
                // generate.
                return null;
            }
            string stExpressionPragma = this.GetExpressionPragma(stMessageGuidPragma, tablePosition);
            string stExpressionToComparePragma = this.GetExpressionToComparePragma(stMessageGuidPragma, tablePosition);
            string stHysteresisPragma = this.GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition);
            return GetLowerLimitHysteresisExpression(stExpressionPragma, ComparisonOperator, stHysteresisPragma, stExpressionToComparePragma, _stExpressionToCompare, lStLazyVariables, 2);
        }

        /// <summary>
        /// Returns the required assignments for lazy variables in case this observation has hysteresis = 0
        /// </summary>
        public override string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
        {
            StringBuilder atemp = new StringBuilder();
            atemp.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[0], GetExpressionPragma(stMessageGuidPragma, tablePosition), this.Expression);
            if (RequiredLazyVariables() > 1)
            {
                atemp.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[1], GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition), this.Hysteresis);
            }
            if (RequiredLazyVariables() > 2)
            {
                atemp.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[2], GetExpressionToComparePragma(stMessageGuidPragma, tablePosition), this.ExpressionToCompare);
            }
            return atemp.ToString();
        }
        #endregion

        #region IAlarmRefactoringSupport

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bChanged = false;

            EditorPosition atpPosition = (EditorPosition)(int)(node.Position & 0xFF);

            switch (atpPosition)
            {
                case EditorPosition.LowerLimitExpression: // [_stExpression][_comparison][_stExpressionToCompare]
                    this._stExpression = AlarmCommon.Replace(this._stExpression, renameOperation, node); // [_stExpression][_comparison][_stExpressionToCompare]
                    // Reports a change whenever the position matches one of this observation's
                    // fields, whether or not the text actually changed.
                    bChanged = true;
                    break;
                case EditorPosition.LowerLimitExpressionToCompareWith: // [_stExpression][_comparison][_stExpressionToCompare]
                    this._stExpressionToCompare = AlarmCommon.Replace(this._stExpressionToCompare, renameOperation, node); // [_stExpression][_comparison][_stExpressionToCompare]
                    bChanged = true;
                    break;
                case EditorPosition.LowerLimitHysteresis:
                    this._stHysteresis = AlarmCommon.Replace(this._stHysteresis, renameOperation, node);
                    bChanged = true;
                    break;
            }
            return bChanged;
        }

        /// <summary>
        /// This column-based overload changes nothing and reports no change.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
           return false;
        }

        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            // The observation itself is never deleted. Removal is handled as an edit of the
            // referenced text snippet.
            bDeleteObject = false;
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }

        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool bChanged = false;

            // The full position is passed on to the helper, while only the masked low byte selects
            // the field.
            long refreferenceposition = node.Position;
            EditorPosition atpPosition = (EditorPosition)(int)(refreferenceposition & 0xFF);

            switch (atpPosition)
            {
                case EditorPosition.LowerLimitExpression: // [_stExpression][_comparison][_stExpressionToCompare]
                    // Empty fields are skipped, leaving bChanged false for that position.
                    if (!string.IsNullOrEmpty(this._stExpression)) // [_stExpression][_comparison][_stExpressionToCompare]
                    {
                        bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, refreferenceposition, ref this._stExpression); // [_stExpression][_comparison][_stExpressionToCompare]
                    }
                    break;
                case EditorPosition.LowerLimitExpressionToCompareWith: // [_stExpression][_comparison][_stExpressionToCompare]
                    if (!string.IsNullOrEmpty(this._stExpressionToCompare)) // [_stExpression][_comparison][_stExpressionToCompare]
                    {
                        bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, refreferenceposition, ref this._stExpressionToCompare); // [_stExpression][_comparison][_stExpressionToCompare]
                    }
                    break;
                case EditorPosition.LowerLimitHysteresis:
                    if (!string.IsNullOrEmpty(this._stHysteresis))
                    {
                        bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, refreferenceposition, ref this._stHysteresis);
                    }
                    break;
            }
            return bChanged;
        }
        #endregion

        #region ISupportSimpleCsvExport
        /// <summary>
        /// Columns are written in the same order that FillFromCsv reads them.
        /// </summary>
        public string GetCsvSnippet(string stDelimiter, int iCountColumns)
        {
            StringBuilder stBuilder = new StringBuilder();
            int iPassedColumns = 0;
            iPassedColumns = AlarmCommon.AppendToStringBuilder(stBuilder, _stExpression, iPassedColumns, stDelimiter); // [_stExpression][_comparison][_stExpressionToCompare]
            // Any operator other than LessThan, including None, is exported as "<=".
            iPassedColumns = AlarmCommon.AppendToStringBuilder(stBuilder, (Operator.LessThan == this._comparison ? LESS : LESS_EQUAL), iPassedColumns, stDelimiter); // [_stExpression][_comparison][_stExpressionToCompare]
            iPassedColumns = AlarmCommon.AppendToStringBuilder(stBuilder, _stExpressionToCompare, iPassedColumns, stDelimiter); // [_stExpression][_comparison][_stExpressionToCompare]
            // The hysteresis is appended through the overload without a delimiter, as the last of
            // the four columns.
            iPassedColumns = AlarmCommon.AppendToStringBuilder(stBuilder, _stHysteresis, iPassedColumns);
            // Adds one delimiter for each column from iPassedColumns up to iCountColumns. For
            // example, 4 passed columns with iCountColumns 6 append two delimiters, so every row
            // reaches the common width.
            for (int i = iPassedColumns; i < iCountColumns; i++)
            {
                stBuilder.Append(stDelimiter);
            }
            return stBuilder.ToString();
        }
        #endregion

        #region ISupportSimpleCsvImport

        public ICollection<IMessage> FillFromCsv(string[] stCsvData, int iRow, int iColumn)
        {
            List<IMessage> lMessages = new List<IMessage>();

            // Four columns are requested, matching the four fields read below.
            CheckRequiredColumnsAvailable(stCsvData, lMessages, iRow, iColumn, 4); // [_stExpression][_comparison][_stExpressionToCompare]

            int iDataIndex = 0;
            // Each column is read only if present. A short row leaves the remaining fields
            // unchanged rather than clearing them.
            if (iDataIndex < stCsvData.Length)
            {
                this._stExpression = stCsvData[iDataIndex]; // [_stExpression][_comparison][_stExpressionToCompare]
                iDataIndex++;
            }
            if (iDataIndex < stCsvData.Length)
            {
                // string.Equals is an exact ordinal match, so text such as " <" with a leading
                // space is rejected as unknown.
                if (LESS.Equals(stCsvData[iDataIndex]))
                {
                    this._comparison = Operator.LessThan; // [_stExpression][_comparison][_stExpressionToCompare]
                }
                else if (LESS_EQUAL.Equals(stCsvData[iDataIndex]))
                {
                    this._comparison = Operator.LessEqual; // [_stExpression][_comparison][_stExpressionToCompare]
                }
                else
                {
                    // An unknown symbol keeps the previous _comparison, records an error that
                    // names the column index and the allowed symbols, and lets the import
                    // continue.
                    string stAllowedValues = string.Format("{0}, {1}", LESS, LESS_EQUAL);
                    string stError = string.Format(Strings.ImportUnknownComparisonOperator_Error, stCsvData[iDataIndex], stAllowedValues);
                    lMessages.Add(new AlarmImportMessage(stError, Severity.Error, iRow, iColumn, iDataIndex));
                }
                iDataIndex++;
            }
            if (iDataIndex < stCsvData.Length)
            {
                this._stExpressionToCompare = stCsvData[iDataIndex]; 
                iDataIndex++;
            }
            if (iDataIndex < stCsvData.Length)
            {
                this._stHysteresis = stCsvData[iDataIndex];
                iDataIndex++;
            }
            // iDataIndex is at most 4 here, so any extra columns are reported by the unused-column
            // check.
            CheckForUnusedDetailColumns(stCsvData, lMessages, iRow, iColumn, iDataIndex);
            // Null rather than an empty collection means the row imported without messages.
            if (0 == lMessages.Count)
            {
                return null;
            }
            return lMessages;
        }

        #endregion

        public override ICollection<string> DetermineExpressions()
        {
            List<string> toReturn = new List<string>();
            toReturn.AddRange(base.DetermineExpressions());
            // The base list is extended with the compare expression, marked as a numeric literal
            // kind.
            CodeGeneration.Utils.AddExpression(toReturn, _stExpressionToCompare, CodeGeneration.EKindOfLiteral.Numeric);
            return toReturn;
        }

        #region private methods
        private string GetExpressionPragma(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            if (string.IsNullOrEmpty(stMessageGuidPragma))
            {
                return string.Empty;
            }
            // The field position and the table position are combined by bitwise OR into one long,
            // and Rename and Refactor recover the field by masking the low byte.
            long nEditorPosition = (long)EditorPosition.LowerLimitExpression | (long)tablePosition; // [_stExpression][_comparison][_stExpressionToCompare]
            return CodeGeneration.Utils.GetErrorPositionPragma(stMessageGuidPragma, nEditorPosition);
        }

        private string GetExpressionToComparePragma(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            if (string.IsNullOrEmpty(stMessageGuidPragma))
            {
                return string.Empty;
            }
            // Same scheme as GetExpressionPragma, tagged with the position of the expression to
            // compare.
            long nEditorPosition = (long)EditorPosition.LowerLimitExpressionToCompareWith | (long)tablePosition; // [_stExpression][_comparison][_stExpressionToCompare]
            return CodeGeneration.Utils.GetErrorPositionPragma(stMessageGuidPragma, nEditorPosition);
        }

        private string GetHysteresisExpressionPragma(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            if (string.IsNullOrEmpty(stMessageGuidPragma))
            {
                return string.Empty;
            }
            // Same scheme, tagged with the hysteresis position.
            long nEditorPosition = (long)EditorPosition.LowerLimitHysteresis | (long)tablePosition;
            return CodeGeneration.Utils.GetErrorPositionPragma(stMessageGuidPragma, nEditorPosition);
        }

        private string ComparisonOperator
        {
            get
            {
                // Operators other than LessThan and LessEqual map to an empty string, for example
                // None, which GetAlarmCondition leaves out of the text entirely.
                string stOperator = string.Empty;
                switch (this._comparison)
                {
                    case Operator.LessThan:
                        stOperator = LESS;
                        break;
                    case Operator.LessEqual:
                        stOperator = LESS_EQUAL;
                        break;
                }
                return stOperator;
            }
        }

        private void CheckIncompleteConfiguration()
        {
            // The expression is checked first, so when both are empty the exception names the
            // expression's position and not the compare position.
            if (string.IsNullOrEmpty(this._stExpression))
            {
                throw new IncompleteConfigurationException(this, EditorPosition.LowerLimitExpression); // [_stExpression][_comparison][_stExpressionToCompare]
            }
            if (string.IsNullOrEmpty(this._stExpressionToCompare))
            {
                throw new IncompleteConfigurationException(this, EditorPosition.LowerLimitExpressionToCompareWith); // [_stExpression][_comparison][_stExpressionToCompare]
            }
        }

        #endregion
    }
}
