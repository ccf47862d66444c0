/*
 * Holds an assignment as two text fields, a target and a value expression, which form the content
 * of an alarm notification. The editor reads and edits the two sides through position-based
 * lookup, search and replace. Refactoring code reaches them through a cross-reference node, where
 * the low byte of the node position selects the side to change. The pair can also be filled by
 * parsing a complete assignment text, and both sides are handed out as expressions for further
 * analysis. Details requires both sides to be set and joins them into one assignment text.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Represents a VariableNotifiable.
    /// </summary>
    [TypeGuid("{B14E0A8D-1F21-4955-8506-D610D48C8878}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class VariableNotifiable : AbstractNotifiable, IVariableNotifiable, IAlarmNotifiable, IConfigurable, IAlarmNotifiable2, Refactoring.ISupportsRefactoringRenameOperation, Refactoring.ISupportsRefactoringRemoveOperation, Refactoring.ISupportsGenericRefactoringOperation, IHasExpression
    {
        #region user defined data

        /// <summary>
        /// The lvalue
        /// </summary>
        [DefaultSerialization("LValue")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stLValue;

        /// <summary>
        /// The rvalue
        /// </summary>
        [DefaultSerialization("RValue")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stRValue;
        #endregion

        #region IAlarmConfigurationElement Members

        public string Name
        {
            get { return Strings.VariableNotifiable_Name; }
        }

        /// <summary>
        /// Throws IncompleteConfigurationException unless both sides are non-empty, so the builder
        /// below always sees both values; for LValue bOut and RValue TRUE the result is bOut :=
        /// TRUE.
        /// </summary>
        public string Details
        {
            get
            {
                if (string.IsNullOrEmpty(_stLValue) || string.IsNullOrEmpty(_stRValue))
                {
                    throw new IncompleteConfigurationException(this);
                }

                StringBuilder sbDetails = new StringBuilder();
                if (!string.IsNullOrEmpty(_stLValue))
                {
                    sbDetails.Append(_stLValue).Append(" ");
                }
                sbDetails.Append(":=");
                if (!string.IsNullOrEmpty(_stRValue))
                {
                    sbDetails.Append(" ").Append(_stRValue);
                }
                return sbDetails.ToString();
            }
        }

        #endregion

        #region IVariableNotifiable members

        /// <summary>
        /// Gets or sets the lvalue.
        /// </summary>
        public string LValue
        {
            get { return _stLValue; }
            set { _stLValue = value; }
        }

        /// <summary>
        /// The setters accept any value, including null or empty; an incomplete pair shows up only
        /// when Details is read.
        /// </summary>
        public string RValue
        {
            get { return _stRValue; }
            set { _stRValue = value; }
        }

        #endregion

        #region IAlarmNotifiable Members

        /// <summary>
        /// Each read returns a new instance with both sides unset, not a copy of this one.
        /// </summary>
        public IAlarmNotifiable NewInstance
        {
            get
            {
                return new VariableNotifiable();
            }
        }

        #endregion

        #region IAlarmConfigurationObject Members

        /// <summary>
        /// Adds one block for each non-empty side, target first, each tagged with its own editor
        /// position; with both sides empty the array is empty.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition, int iIndex)
        {
            List<SearchableTextBlock> blocks = new List<SearchableTextBlock>();
            if (!string.IsNullOrEmpty(_stLValue))
            {
                AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, _stLValue, EditorPosition.VariableNotifiableLValue, tablePosition);
            }
            if (!string.IsNullOrEmpty(_stRValue))
            {
                AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, _stRValue, EditorPosition.VariableNotifiableRValue, tablePosition);
            }

            return blocks.ToArray();
        }

        /// <summary>
        /// Returns the text of the side named by position, and an empty string for any other
        /// position.
        /// </summary>
        public string GetContentString(EditorPosition position)
        {
            string stText = string.Empty;

            switch (position)
            {
                case EditorPosition.VariableNotifiableLValue:
                    stText = _stLValue;
                    break;

                case EditorPosition.VariableNotifiableRValue:
                    stText = _stRValue;
                    break;
            }

            return stText;
        }

        /// <summary>
        /// Changes only the side named by position, ignores other positions and always returns
        /// null.
        /// </summary>
        public ElreVia.Core.Messages.IMessage Replace(EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
        {
            switch (position)
            {
                case EditorPosition.VariableNotifiableLValue:
                    AlarmCommon.Replace(ref _stLValue, nPositionOffset, nLength, stReplacement);
                    break;

                case EditorPosition.VariableNotifiableRValue:
                    AlarmCommon.Replace(ref _stRValue, nPositionOffset, nLength, stReplacement);
                    break;
            }

            return null;
        }
        #endregion

        #region ISupportsCrossReferences Members region

        #region Rename region

        #region IISupportsRefactoringRenameOperation Members region

        public bool Rename(PELTELOR.ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            return false;
        }
        #endregion

        #endregion

        #endregion

        #region IHasExpression

        /// <summary>
        /// Only assignment expressions are accepted, matching the two sides this object stores.
        /// </summary>
        public bool IsSupportedExpression(IExpression expression)
        {
            return expression is IAssignmentExpression;
        }

        /// <summary>
        /// Scans and parses stDetail as a single expression. Only when the result is an assignment
        /// are both sides overwritten with the ToString text of its left and right operands. Any
        /// other expression leaves the fields untouched and returns false.
        /// </summary>
        public bool DeriveConfiguration(string stDetail)
        {
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stDetail, false, false, false, false);
            ILanguageModelManager21 lmmgr = APEnvironment.LanguageModelMgr as ILanguageModelManager21;
            IAssignmentExpression varNotifExpr = (lmmgr.CreateParser(scanner) as IParser2).ParseExpression() as IAssignmentExpression;
            if (varNotifExpr == null)
                return false;

            _stLValue = varNotifExpr.LValue.ToString();
            _stRValue = varNotifExpr.RValue.ToString();
            return true;                
        }

        #endregion

        #region ISupportsRefactoringRenameOperation Members

        public bool Rename(ElreVia.Refactoring.IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bSuccess = false;
            // The low byte of the node position selects the side; for example, a position of
            // 0x0102 masks to 0x02. A position naming neither side leaves both fields unchanged
            // and returns false.
            EditorPosition nPosition = (EditorPosition)(node.Position & 0xff);

            if (EditorPosition.VariableNotifiableLValue == nPosition)
            {
                // AlarmCommon.Replace returns the renamed text, which then replaces the stored
                // side.
                _stLValue = AlarmCommon.Replace(_stLValue, renameOperation, node);
                bSuccess = true;
            }
            else if (EditorPosition.VariableNotifiableRValue == nPosition)
            {
                _stRValue = AlarmCommon.Replace(_stRValue, renameOperation, node); 
                bSuccess = true;
            }

            return bSuccess;
        }

        #endregion

        #region ISupportsRefactoringRemoveOperation Members

        public bool Remove(ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            bool bSuccess = false;
            bDeleteObject = false;
            EditorPosition nPosition = (EditorPosition)(node.Position & 0xff);

            if (EditorPosition.VariableNotifiableLValue == nPosition)
            {
                // Removing the referenced target leaves no assignment to keep, so the whole object
                // is marked for deletion instead of its text being edited.
                bDeleteObject = true;
                bSuccess = true;
            }
            else if (EditorPosition.VariableNotifiableRValue == nPosition)
            {
                // The value side is rewritten in place by the standard text operation, and that
                // operation's result becomes the return value.
                bSuccess = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stRValue);
            }

            return bSuccess;
        }
        #endregion

        #region ISupportsGenericRefactoringOperation Members

        /// <summary>
        /// Applies the standard text operation to the side selected by the low byte of the node
        /// position. An empty or null side is skipped and reported as false.
        /// </summary>
        public bool Refactor(ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, ElreVia.Refactoring.RefactoringExecutionPerformerEventArgs refactoringEvent, ElreVia.Refactoring.ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool bSuccess = false;
            EditorPosition nPosition = (EditorPosition)(node.Position & 0xff);

            if (EditorPosition.VariableNotifiableLValue == nPosition)
            {
                if (!string.IsNullOrEmpty(_stLValue))
                {
                    bSuccess = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stLValue);
                }
            }
            else if (EditorPosition.VariableNotifiableRValue == nPosition)
            {
                if (!string.IsNullOrEmpty(_stRValue))
                {
                    bSuccess = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stRValue);
                }
            }

            return bSuccess;
        }

        #endregion

        #region IHasExpression Members region

        /// <summary>
        /// Returns the non-empty sides in the order target, then value, so the list holds zero, one
        /// or two entries.
        /// </summary>
        public ICollection<string> DetermineExpressions()
        {
            List<string> expressions = new List<string>();
            if (!string.IsNullOrEmpty(_stLValue))
            {
                expressions.Add(_stLValue);
            }
            if (!string.IsNullOrEmpty(_stRValue))
            {
                expressions.Add(_stRValue);
            }

            return expressions;
        }

        #endregion
    }
}
