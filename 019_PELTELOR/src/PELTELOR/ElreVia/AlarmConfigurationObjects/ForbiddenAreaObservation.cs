/*
 * Models an area observation built from four texts: the observed expression, a lower bound, an
 * upper bound and an optional hysteresis. Search, content lookup, replacement, rename and
 * refactoring all pick one of these texts by its offset from ForbiddenAreaExpression (0, 2, 4 or
 * 5), so those switch statements must stay in step. Code generation passes the GetAlarmCondition
 * result through unchanged. When a hysteresis is set, it also assigns four lazy variables and
 * joins two bound checks with AND.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Sealed observation whose generated condition is GetAlarmCondition as is, with its hysteresis
    /// parts joined by AND; OutOfAreaObservation negates the condition and joins its parts with OR
    /// instead.
    /// </summary>
    [TypeGuid("{C8EDF587-43AE-4621-874A-8951D23CD687}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class ForbiddenAreaObservation : AreaObservation, IForbiddenAreaObservation, ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation, ISupportsGenericRefactoringOperation
    {
        #region IObservationType Members

        public override string Name
        {
            get { return Strings.ForbiddenAreaObservation_Name; }
        }

        public override ObservationType Type
        {
            get { return ObservationType.ForbiddenArea; }
        }

        /// <summary>
        /// Each read builds a separate object through the parameterless constructor; none of the
        /// current texts are passed to it.
        /// </summary>
        public override IObservationType NewInstance
        {
            get { return new ForbiddenAreaObservation(); }
        }

        #endregion


        #region IAlarmConfigurationChildObject Members

        /// <summary>
        /// A block is added only for a text that is neither null nor empty, in the order
        /// expression, lower bound, upper bound, hysteresis, each tagged with its own editor
        /// position; with all four empty the result is an empty array.
        /// </summary>
        public override SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            List<SearchableTextBlock> lSearchableTexts = new List<SearchableTextBlock>();

            if (!String.IsNullOrEmpty(this._stExpression))
                AlarmConfigurationChildObject.AddSearchableTextBlock(lSearchableTexts, this._stExpression, EditorPosition.ForbiddenAreaExpression, tablePosition);
            if (!String.IsNullOrEmpty(this._stLowerBound))
                AlarmConfigurationChildObject.AddSearchableTextBlock(lSearchableTexts, this._stLowerBound, EditorPosition.ForbiddenAreaLowerBoundExpression, tablePosition);
            if (!String.IsNullOrEmpty(this._stUpperBound))
                AlarmConfigurationChildObject.AddSearchableTextBlock(lSearchableTexts, this._stUpperBound, EditorPosition.ForbiddenAreaUpperBoundExpression, tablePosition);
            if (!String.IsNullOrEmpty(this._stHysteresis))
                AlarmConfigurationChildObject.AddSearchableTextBlock(lSearchableTexts, this._stHysteresis, EditorPosition.ForbiddenAreaHysteresis, tablePosition);

            return lSearchableTexts.ToArray();
        }

        /// <summary>
        /// Works on the distance of position from ForbiddenAreaExpression: 0 gives the expression,
        /// 2 the lower bound, 4 the upper bound and 5 the hysteresis. Any other distance returns
        /// String.Empty, while a mapped field that is null returns null.
        /// </summary>
        public override string GetContentString(EditorPosition position)
        {
            string stContent = String.Empty;

            switch(position - EditorPosition.ForbiddenAreaExpression)
            {
                case 0:
                    stContent = this._stExpression;
                    break;

                case 2:
                    stContent = this._stLowerBound;
                    break;

                case 4:
                    stContent = this._stUpperBound;
                    break;

                case 5:
                    stContent = this._stHysteresis;
                    break;
            }

            return stContent;
        }

        /// <summary>
        /// Edits the selected text in place through AlarmCommon.Replace, using the same offset
        /// mapping as GetContentString. nPosition and moAlarmGroup are not used, an offset outside
        /// 0, 2, 4 and 5 changes nothing, and the result is null in every case.
        /// </summary>
        public override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
        {
            switch(position - EditorPosition.ForbiddenAreaExpression)
            {
                case 0:
                    AlarmCommon.Replace(ref this._stExpression, nPositionOffset, nLength, stReplacement);
                    break;

                case 2:
                    AlarmCommon.Replace(ref this._stLowerBound, nPositionOffset, nLength, stReplacement);
                    break;

                case 4:
                    AlarmCommon.Replace(ref this._stUpperBound, nPositionOffset, nLength, stReplacement);
                    break;

                case 5:
                    AlarmCommon.Replace(ref this._stHysteresis, nPositionOffset, nLength, stReplacement);
                    break;
            }
            return null;
        }

        public override string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            // A null lazy-variable list is forwarded, so the three-argument overload serves both
            // calls.
            return GetLanguageModelContribution(stMessageGuidPragma, tablePosition, null);
        }

        public override string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
        {
            // The forbidden area alarm is the area condition itself, with no negation.
            return GetAlarmCondition(stMessageGuidPragma, tablePosition, lStLazyVariables);
        }

        /// <summary>
        /// One slot when only the expression is used, four once a hysteresis is set (expression,
        /// hysteresis, lower bound, upper bound); GetLanguageModelAssignLazyVariables and the slot
        /// indexes 2 and 3 used in GetHysteresisConsideringExpression rely on this count and order.
        /// </summary>
        public override int RequiredLazyVariables()
        {
            return (String.IsNullOrEmpty(this._stHysteresis)) ? 1 : 4;
        }

        public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetHysteresisConsideringExpression(stMessageGuidPragma, tablePosition, null);
        }

        public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
        {
            // Runs before the hysteresis test, so the configuration check is made even when the
            // result is null.
            CheckIncompleteConfiguration();

            // Without a hysteresis text there is no hysteresis term, and the caller gets null.
            if (String.IsNullOrEmpty(this._stHysteresis))
                return null;

            string stExpressionPragma = GetExpressionPragma(stMessageGuidPragma, tablePosition);
            string stLowerBoundExpressionPragma = GetLowerBoundExpressionPragma(stMessageGuidPragma, tablePosition);
            string stUpperBoundExpressionPragma = GetUpperBoundExpressionPragma(stMessageGuidPragma, tablePosition);
            string stHysteresisExpressionPragma = GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition);

            // The lower bound check uses lazy slot 2 and the upper bound check below uses slot 3,
            // matching the order in which GetLanguageModelAssignLazyVariables fills the slots.
            string stAlarmUndueBeforeLowerBoundExceeded = GetUpperLimitHysteresisExpression(stExpressionPragma, GetLowerBoundComparisonOperator(true), stHysteresisExpressionPragma, stLowerBoundExpressionPragma, this._stLowerBound, lStLazyVariables, 2);
            string stAlarmUndueBeforeUpperBoundFallenBelow = GetLowerLimitHysteresisExpression(stExpressionPragma, GetUpperBoundComparisonOperator(false), stHysteresisExpressionPragma, stUpperBoundExpressionPragma, this._stUpperBound, lStLazyVariables, 3);

            // Both bound checks must hold, so the two parts are joined with AND.
            return String.Format("({0}) AND ({1})", stAlarmUndueBeforeLowerBoundExceeded, stAlarmUndueBeforeUpperBoundFallenBelow);
        }

        public override string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
        {
            System.Text.StringBuilder stbAssignment = new System.Text.StringBuilder();

            stbAssignment.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[0], GetExpressionPragma(stMessageGuidPragma, tablePosition), this.Expression);

            if (RequiredLazyVariables() > 1)
                stbAssignment.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[1], GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition), this.Hysteresis);

            if (RequiredLazyVariables() > 2)
                stbAssignment.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[2], GetLowerBoundExpressionPragma(stMessageGuidPragma, tablePosition), this.LowerBound);

            if (RequiredLazyVariables() > 3)
                stbAssignment.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[3], GetUpperBoundExpressionPragma(stMessageGuidPragma, tablePosition), this.UpperBound);

            return stbAssignment.ToString();
        }

        #endregion

        #region ISupportsRefactoringRenameOperation Members

        /// <summary>
        /// Only the low eight bits of node.Position are kept as the editor position; for example,
        /// 0x1205 &amp; 0xff gives 0x05. The result is true for the four mapped offsets whether or
        /// not AlarmCommon.Replace changed the text, and false for any other offset.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bSuccess = false;
            long lPosition = node.Position;

            EditorPosition editorPosition = (EditorPosition)(lPosition & 0xffL);

            switch(editorPosition - EditorPosition.ForbiddenAreaExpression)
            {
                case 0:
                    this._stExpression = AlarmCommon.Replace(this._stExpression, renameOperation, node);
                    bSuccess = true;
                    break;

                case 2:
                    this._stLowerBound = AlarmCommon.Replace(this._stLowerBound, renameOperation, node);
                    bSuccess = true;
                    break;

                case 4:
                    this._stUpperBound = AlarmCommon.Replace(this._stUpperBound, renameOperation, node);
                    bSuccess = true;
                    break;

                case 5:
                    this._stHysteresis = AlarmCommon.Replace(this._stHysteresis, renameOperation, node);
                    bSuccess = true;
                    break;
            }

            return bSuccess;
        }

        /// <summary>
        /// Column-based renaming is not handled here: the call changes nothing and reports false.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            return false;
        }

        #endregion

        #region ISupportsRefactoringRemoveOperation Members

        /// <summary>
        /// Never asks for the observation to be deleted; removal is carried out as an edit of the
        /// referencing text through Refactor.
        /// </summary>
        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            bDeleteObject = false;
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }

        #endregion

        #region ISupportsGenericRefactoringOperation Members

        /// <summary>
        /// The masked low byte only picks the field, but the helper receives the full, unmasked
        /// node position. A null or empty field is skipped and reports false, as does an unmapped
        /// offset. Otherwise the helper can rewrite the field through the ref argument, and its
        /// result is returned.
        /// </summary>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool bSuccess = false;
            long lPosition = node.Position;
            EditorPosition editorPosition = (EditorPosition)(lPosition & 0xffL);

            switch(editorPosition - EditorPosition.ForbiddenAreaExpression)
            {
                case 0:
                    if (!String.IsNullOrEmpty(this._stExpression))
                        bSuccess = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, lPosition, ref this._stExpression);
                    break;

                case 2:
                    if (!String.IsNullOrEmpty(this._stLowerBound))
                        bSuccess = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, lPosition, ref this._stLowerBound);
                    break;

                case 4:
                    if (!String.IsNullOrEmpty(this._stUpperBound))
                        bSuccess = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, lPosition, ref this._stUpperBound);
                    break;

                case 5:
                    if (!String.IsNullOrEmpty(this._stHysteresis))
                        bSuccess = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, lPosition, ref this._stHysteresis);
                    break;
            }

            return bSuccess;
        }

        #endregion

        #region IAreaObservation Members

        /// <summary>
        /// These four overrides give the base class the editor positions of this observation's
        /// texts; they must match the cases used in the switch statements above.
        /// </summary>
        protected override EditorPosition ExpressionPosition
        {
            get { return EditorPosition.ForbiddenAreaExpression; }
        }

        protected override EditorPosition LowerBoundExpressionPosition
        {
            get { return EditorPosition.ForbiddenAreaLowerBoundExpression; }
        }
        
        protected override EditorPosition UpperBoundExpressionPosition
        {
            get { return EditorPosition.ForbiddenAreaUpperBoundExpression; }
        }
        
        protected override EditorPosition HysteresisExpressionPosition
        {
            get { return EditorPosition.ForbiddenAreaHysteresis; }
        }


        #endregion
    }
}
