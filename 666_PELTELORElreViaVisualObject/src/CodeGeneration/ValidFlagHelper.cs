/*
 * Builds a combined flag value from the basic type nodes that trigger animation and hands it to
 * the next node marked as the flag variable. OptionalCalculateFlagValue ORs each node's flag into
 * shared state, and GetCurrentFlagValue returns that total and clears it when called for a
 * FlagVariable node. Flag nodes therefore have to be processed before their flag variable node and
 * on the same instance. OptionalGenerateFlagAssignment turns a nonzero total into an assignment of
 * that literal to the current access expression.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    [TypeGuid("{58734E85-F1D9-471e-BFA2-52E1E055FEDC}")]
    public class ValidFlagHelper : IValidFlagHelper2
    {
        /// <summary>
        /// Zero means no flag has been collected since the last flag variable node.
        /// </summary>
        private int _iCurrentFlagValue = 0;

        public void OptionalCalculateFlagValue(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node)
        {
            OptionalCalculateFlagValue(node, null);
        }

        public void OptionalCalculateFlagValue(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, IComplexInput[] complexInputs)
        {
            // Nodes whose value would not trigger animation contribute nothing.
            if (!InputVariableConfiguredUtitlity.NodeTriggersAnimation(node, false, complexInputs))
                return;

            // Minus one marks "no usable flag", so a value that fails to parse is skipped.
            int iFlagValue = -1;
            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.FlagValue, "FlagValue"))
            {
                string stMem = node.Attributes.GetAttributeValue("FlagValue");
                System.Diagnostics.Debug.Assert(stMem != null);
                iFlagValue = GetFlagValueFromText(stMem);
            }
            else if (Utilities.NodeHasOldAttribute(node, CommonAttributes.FlagOffset, "FlagOffset")
                && Utilities.NodeHasOldAttribute(node, CommonAttributes.FlagBase, "FlagBase"))
            {
                string stBase = node.Attributes.GetAttributeValue("FlagBase");
                string stOffset = node.Attributes.GetAttributeValue("FlagOffset");
                System.Diagnostics.Debug.Assert(stBase != null && stOffset != null);
                int iBase = GetFlagValueFromText(stBase);
                int iOffset = GetFlagValueFromText(stOffset);
                // Base 4 and offset 2 give 8; a zero, negative or unparsable part leaves the flag
                // at -1.
                if (iBase > 0 && iOffset > 0)
                    iFlagValue = iBase * iOffset;
            }
            // Collected flags accumulate by OR: 8 followed by 1 gives 9.
            if (iFlagValue != -1)
            {
                if (_iCurrentFlagValue == 0)
                    _iCurrentFlagValue = iFlagValue;
                else
                    _iCurrentFlagValue |= iFlagValue;
            }
        }

        /// <summary>
        /// Returns 0 for nodes without the FlagVariable attribute and leaves the accumulated value
        /// in place for a later flag variable node.
        /// </summary>
        public int GetCurrentFlagValue(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node)
        {
            int iRet = 0;
            if (Utilities.NodeHasOldAttribute(node, CommonAttributes.FlagVariable, "FlagVariable"))
            {
                if (_iCurrentFlagValue != 0)
                {
                    iRet = _iCurrentFlagValue;
                    _iCurrentFlagValue = 0;
                }
            }
            return iRet;
        }
        #region helpers

        internal PELTELOR.ElreVia.Core.LanguageModel.IStatement OptionalGenerateFlagAssignment(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, LazyDuplicateExpression curAccess, LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(node != null, "node != null");
            System.Diagnostics.Debug.Assert(curAccess != null, "curAccess != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            int iFlagValue = GetCurrentFlagValue(node);
            // A zero total yields no statement, so callers receive null.
            if (iFlagValue != 0)
            {
                return lmHelp.Builder.CreateAssignmentStatement(null,
                    lmHelp.Duplicate(curAccess.DuplicatedExpression),
                    lmHelp.Builder.CreateLiteralExpression(null, iFlagValue));
            }
            return null;
        }

        /// <summary>
        /// Parses one integer token with the language model scanner; text that does not start with
        /// an integer, or any exception, gives -1. "16" gives 16, and the unsigned result is cast
        /// to int.
        /// </summary>
        private int GetFlagValueFromText(string stText)
        {
            try
            {
                ulong iRet = 0;
                IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stText, false, false, false, false);
                IToken tok;
                bool bSigned = false, bOverflow = false;
                Operator opSign = Operator.None;
                if (scan.Match(TokenType.Integer, true, out tok) > 0)
                {
                    Debug.Assert(tok != null);
                    scan.GetInteger(tok, out iRet, out bSigned, out opSign, out bOverflow);
                    return (int)iRet;
                }
                return -1;
            }
            catch
            {
                // exp: LM can not convert 
                return -1;
            }
        }
        #endregion
    }
}
