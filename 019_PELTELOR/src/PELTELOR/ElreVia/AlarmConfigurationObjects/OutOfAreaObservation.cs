/*
 * Models an area observation built from four texts: the observed expression, a lower bound, an
 * upper bound and an optional hysteresis. It turns these texts into generated condition text. The
 * generated condition is the GetAlarmCondition result wrapped in NOT. With a hysteresis set, it
 * also assigns four lazy variables and joins two bound checks with OR. Search, content lookup,
 * replacement, rename and refactoring all pick a text by its offset from OutOfAreaExpression (0,
 * 2, 4 or 5), so those switch statements and the position overrides have to agree.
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
    /// Mirrors ForbiddenAreaObservation with the OutOfArea editor positions. Apart from its name
    /// and type, it differs only in the NOT wrapper, the OR join and which hysteresis helper each
    /// bound uses.
    /// </summary>
    [TypeGuid("{361C8A6D-AD37-4853-BC6C-FAC83307B13A}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class OutOfAreaObservation : AreaObservation, IOutOfAreaObservation, ISupportsRefactoringRenameOperation, ISupportsRefactoringRemoveOperation, ISupportsGenericRefactoringOperation
    {
        #region IObservationType Members

        public override string Name
        {
            get { return Strings.OutOfAreaObservation_Name; }
        }

        public override ObservationType Type
        {
            get { return ObservationType.OutOfArea; }
        }

        public override IObservationType NewInstance
        {
            // A fresh instance that carries none of this object's texts.
            get { return new OutOfAreaObservation(); }
        }

        #endregion


        #region IAlarmConfigurationChildObject Members

        /// <summary>
        /// Null and empty texts produce no block, so the array holds zero to four entries, in
        /// expression, lower bound, upper bound, hysteresis order.
        /// </summary>
        public override SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            List<SearchableTextBlock> lSearchableTexts = new List<SearchableTextBlock>();

            if (!String.IsNullOrEmpty(this._stExpression))
                AlarmConfigurationChildObject.AddSearchableTextBlock(lSearchableTexts, this._stExpression, EditorPosition.OutOfAreaExpression, tablePosition);
            if (!String.IsNullOrEmpty(this._stLowerBound))
                AlarmConfigurationChildObject.AddSearchableTextBlock(lSearchableTexts, this._stLowerBound, EditorPosition.OutOfAreaLowerBoundExpression, tablePosition);
            if (!String.IsNullOrEmpty(this._stUpperBound))
                AlarmConfigurationChildObject.AddSearchableTextBlock(lSearchableTexts, this._stUpperBound, EditorPosition.OutOfAreaUpperBoundExpression, tablePosition);
            if (!String.IsNullOrEmpty(this._stHysteresis))
                AlarmConfigurationChildObject.AddSearchableTextBlock(lSearchableTexts, this._stHysteresis, EditorPosition.OutOfAreaHysteresis, tablePosition);

            return lSearchableTexts.ToArray();
        }

        /// <summary>
        /// Offsets 1 and 3, or any value outside the four mapped ones, fall through to
        /// string.Empty; a mapped but unset field yields null.
        /// </summary>
        public override string GetContentString(EditorPosition position)
        {
            string stContent = string.Empty;

            switch(position - EditorPosition.OutOfAreaExpression)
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
        /// Applies the edit to the mapped text by reference and ignores unmapped offsets; null is
        /// returned whatever happens, so callers get no message from this method.
        /// </summary>
        public override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, String stReplacement, IMetaObject moAlarmGroup)
        {
            switch(position - EditorPosition.OutOfAreaExpression)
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
            // Delegates with a null lazy-variable list.
            return GetLanguageModelContribution(stMessageGuidPragma, tablePosition, null);
        }

        public override string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
        {
            string stAlarmCondition = GetAlarmCondition(stMessageGuidPragma, tablePosition, lStLazyVariables);

            // Negating the area condition is what separates this observation from the forbidden
            // area one, which returns the condition without a wrapper.
            return String.Format("NOT ({0})", stAlarmCondition);
        }

        public override int RequiredLazyVariables()
        {
            // The hysteresis text decides the count: a null or empty hysteresis needs only slot 0;
            // otherwise slots 0 to 3 are used.
            return (String.IsNullOrEmpty(this._stHysteresis)) ? 1 : 4;
        }

        public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition)
        {
            return GetHysteresisConsideringExpression(stMessageGuidPragma, tablePosition, null);
        }

        public override string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
        {
            // Checked first, ahead of the null return for a missing hysteresis.
            CheckIncompleteConfiguration();

            if (String.IsNullOrEmpty(this._stHysteresis))
                return null;

            string stExpressionPragma = GetExpressionPragma(stMessageGuidPragma, tablePosition);
            string stLowerBoundExpressionPragma = GetLowerBoundExpressionPragma(stMessageGuidPragma, tablePosition);
            string stUpperBoundExpressionPragma = GetUpperBoundExpressionPragma(stMessageGuidPragma, tablePosition);
            string stHysteresisExpressionPragma = GetHysteresisExpressionPragma(stMessageGuidPragma, tablePosition);

            // Here the lower bound uses the lower-limit helper with
            // GetLowerBoundComparisonOperator(false) and the upper bound uses the upper-limit
            // helper with GetUpperBoundComparisonOperator(true), the reverse of the forbidden area
            // pairing; slots 2 and 3 again belong to the lower and upper bound.
            string stAlarmUndueBeforeLowerBoundFallenBelow = GetLowerLimitHysteresisExpression(stExpressionPragma, GetLowerBoundComparisonOperator(false), stHysteresisExpressionPragma, stLowerBoundExpressionPragma, this._stLowerBound, lStLazyVariables, 2);
            string stAlarmUndueBeforeUpperBoundExceeded = GetUpperLimitHysteresisExpression(stExpressionPragma, GetUpperBoundComparisonOperator(true), stHysteresisExpressionPragma, stUpperBoundExpressionPragma, this._stUpperBound, lStLazyVariables, 3);

            // Either bound check is enough, hence OR.
            return String.Format("({0}) OR ({1})", stAlarmUndueBeforeLowerBoundFallenBelow, stAlarmUndueBeforeUpperBoundExceeded);
        }

        /// <summary>
        /// Appends CRLF-terminated assignments for slots 0 up to RequiredLazyVariables() minus one,
        /// so the list must hold at least that many names; without a hysteresis only the expression
        /// is assigned.
        /// </summary>
        public override string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables)
        {
            System.Text.StringBuilder stbAssignment = new System.Text.StringBuilder();

            stbAssignment.AppendFormat("{0} := {1}{2};\r\n", lStLazyVariables[0], GetExpressionPragma(stMessageGuidPragma, tablePosition), this.Expression);

            // Because the count is only 1 or 4, this test and the next two are either all false or
            // all true.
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
        /// node.Position is masked with 0xff before the comparison, so only the low byte decides
        /// the field; for example, 0x0702 keeps 0x02, which is then compared as an EditorPosition.
        /// Success is reported for every mapped offset regardless of what AlarmCommon.Replace did.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bSuccess = false;
            long lPosition = node.Position;

            EditorPosition editorPosition = (EditorPosition)(lPosition & 0xffL);

            switch(editorPosition - EditorPosition.OutOfAreaExpression)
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
        /// Always false; the column argument is ignored.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            return false;
        }

        #endregion

        #region ISupportsRefactoringRemoveOperation Members

        /// <summary>
        /// bDeleteObject is always false, so the observation stays in place; the work done is the
        /// same as a generic Refactor call on the node.
        /// </summary>
        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            bDeleteObject = false;
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }

        #endregion

        #region ISupportsGenericRefactoringOperation Members

        /// <summary>
        /// Null or empty texts are left untouched and yield false. The helper receives the whole
        /// node position rather than the masked byte, and the field by reference so it can write
        /// the new text back.
        /// </summary>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool bSuccess = false;
            long lPosition = node.Position;
            EditorPosition editorPosition = (EditorPosition)(lPosition & 0xffL);

            switch(editorPosition - EditorPosition.OutOfAreaExpression)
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
        /// These overrides tie the base class's position slots to the OutOfArea editor positions;
        /// changing one here requires changing the matching switch cases too.
        /// </summary>
        protected override EditorPosition ExpressionPosition
        {
            get { return EditorPosition.OutOfAreaExpression; }
        }

        protected override EditorPosition LowerBoundExpressionPosition
        {
            get { return EditorPosition.OutOfAreaLowerBoundExpression; }
        }
        
        protected override EditorPosition UpperBoundExpressionPosition
        {
            get { return EditorPosition.OutOfAreaUpperBoundExpression; }
        }
        
        protected override EditorPosition HysteresisExpressionPosition
        {
            get { return EditorPosition.OutOfAreaHysteresis; }
        }

        #endregion
    }
}
