/*
 * Runs a fixed set of dialog input routines for an input action. It recognizes a call expression
 * by its text or callee name, reads the call's arguments from a flat array of input variables, and
 * runs the matching routine on local copies. It then writes the results back to the variables that
 * are local visualization references. Each routine edits two parallel strings, the stored value
 * and the displayed output, which is either the same text or one asterisk per character in
 * password mode, plus 1-based caret and selection positions where the end of text is the length
 * plus one. Callers walk the variable array with a shared index that advances by a fixed count per
 * callee, and one static exponent flag is shared by every call, so results depend on the order in
 * which routines run.
 */
using System;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.ComponentModel.Design;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Helper class for function VisuDlg_ProcessChar
    /// </summary>
    abstract class InputSTUtilityFunctions
    {

        /// <summary>
        /// Returns true when the text that ToString gives for the call, arguments included, matches
        /// one of the listed forms. A call is therefore recognized only if it passes the expected
        /// argument names in the expected order. For example, VisuDlg_CheckedBack(stOutputValue,
        /// stVariableValue, bInit) matches, but the same call with another variable name as its
        /// first argument does not.
        /// </summary>
        public static bool IsInputSTFunction(ICallExpression callExpression)
        {
            bool isJustObject = false;
            string stFunctionCallName = callExpression.ToString();
            // Most forms are prefix tests, so further arguments after the listed ones still match.
            // The VisuDlg_CheckedBack and VisuDlg_ProcessClear forms use Equals and must match the
            // whole text, so adding a fourth argument to VisuDlg_CheckedBack makes it
            // unrecognized.
            if (stFunctionCallName.StartsWith("VisuDlg_ProcessChar(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessCharWithInit(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessCharW(wstOutputValue, wstVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessCharW_WithInit(wstOutputValue, wstVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessBack(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessBackPrepare(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessBackW(wstOutputValue, wstVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessExp(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessExpFloatFormatSwitch(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessChangeSign(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessChangeSignExtended(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, bInit")
                    || stFunctionCallName.Equals("VisuDlg_CheckedBack(stOutputValue, stVariableValue, bInit)")
                    || stFunctionCallName.Equals("VisuDlg_ProcessClear(stOutputValue, stVariableValue, flags, iCaretPosition, iSelectionStart, iSelectionEnd)")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedBackW(wstOutputValue, wstVariableValue, bInit)")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedAppend(stOutputValue, stVariableValue, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedAppendW(wstOutputValue, wstVariableValue, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedChangeSign(stOutputValue, stVariableValue, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedChangeSignExtended(stOutputValue, stVariableValue, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedExpFloatFormatSwitch(stOutputValue, stVariableValue")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedAppendExp(stOutputValue, stVariableValue, bInit")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedClear(stOutputValue, stVariableValue")
                    || stFunctionCallName.StartsWith("VisuDlg_CheckedChangeNumberFormat(stOutputValue, stVariableValue")
                    || stFunctionCallName.StartsWith("VisuDlg_ProcessChangeNumberFormat(stOutputValue, stVariableValue")
                    || stFunctionCallName.StartsWith("VisuDlgUtil_CloseNumpadExtended(stOutputValue, stVariableValue")
                    || stFunctionCallName.StartsWith("VisuDlgUtil_CloseNumpadExtended2(stOutputValue, stVariableValue")
                    || stFunctionCallName.StartsWith("VisuDlgUtil_SetbInitFormatValue(bInitFormatValue"))

                isJustObject = true;

            return isJustObject;
        }

        #region Check functions

        /// <summary>
        /// Returns false if any of the nCount entries starting at iStartIndex has no online
        /// variable reference, and true otherwise, including when nCount is zero. Every entry is
        /// visited even after a null is found. iStartIndex is passed by reference but is never
        /// changed here, so callers advance it themselves. The array must hold at least iStartIndex
        /// + nCount entries, because the loop indexes without testing the length.
        /// </summary>
        public static bool CheckParameters(IInputVariable[] variables, int nCount, ref int iStartIndex)
        {
            bool check = true;

            for (int i = 0; i < nCount; i++)
            {
                if (variables[iStartIndex + i].OnlineVarRef == null)
                    check = false;
            }

            return check;
        }

        /// <summary>
        /// Tests, without running anything, whether the call at iPos has all its arguments bound,
        /// using a fixed argument count per callee name. The counts are the same ones the public
        /// DoFunctionCall uses to advance. An unknown callee returns false and leaves iPos
        /// unchanged. Example: with iPos 3 and callee VisuDlg_CheckedBack, entries 3 to 5 are
        /// tested and iPos becomes 6.
        /// </summary>
        public static bool CheckFunctionCall(ICallExpression callExpression, IInputVariable[] variables, ref int iPos)
        {

            bool check = false;

            // The callee name is compared exactly, unlike the argument text in IsInputSTFunction.
            if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessChar")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessCharW"))
            {
                if (CheckParameters(variables, 7, ref iPos))
                    check = true;
                // iPos advances outside the if, so when this call is skipped the next call in the
                // list still starts at its own arguments.
                iPos += 7;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessClear"))
            {
                // VisuDlg_ProcessClear counts six entries, even though the private DoFunctionCall
                // never reads the third one.
                if (CheckParameters(variables, 6, ref iPos))
                    check = true;
                iPos += 6;      
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessCharWithInit")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessCharW_WithInit")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessChangeSignExtended"))
            {
                if (CheckParameters(variables, 8, ref iPos))
                    check = true;
                iPos += 8;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessExpFloatFormatSwitch")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessExp"))
            {
                if (CheckParameters(variables, 7, ref iPos))
                    check = true;
                iPos += 7;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessBack")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessBackPrepare")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessBackW"))
            {
                if (CheckParameters(variables, 6, ref iPos))
                    check = true;
                iPos += 6;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessChangeSign"))
            {
                if (CheckParameters(variables, 6, ref iPos))
                    check = true;
                iPos += 6;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessChangeNumberFormat"))
            {
                // VisuDlg_ProcessChangeNumberFormat takes ten entries: output, value, min, max,
                // format, caret, selection start and end, and then two flag entries, in the order
                // the private DoFunctionCall reads them.
                if (CheckParameters(variables, 10, ref iPos))
                    check = true;
                iPos += 10;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_CheckedAppend")
                || callExpression.Callee.ToString().Equals("VisuDlg_CheckedAppendW")
                || callExpression.Callee.ToString().Equals("VisuDlg_CheckedChangeSignExtended"))
            {
                if (CheckParameters(variables, 5, ref iPos))
                    check = true;
                iPos += 5;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_CheckedBack")
                || callExpression.Callee.ToString().Equals("VisuDlg_CheckedBackW")
                || callExpression.Callee.ToString().Equals("VisuDlg_CheckedExpFloatFormatSwitch")
                || callExpression.Callee.ToString().Equals("VisuDlg_CheckedClear"))
            {
                // These four names have three entries each. VisuDlg_CheckedClear reads only its
                // first two.
                if (CheckParameters(variables, 3, ref iPos))
                    check = true;
                iPos += 3;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_CheckedChangeSign")
                || callExpression.Callee.ToString().Equals("VisuDlg_CheckedAppendExp"))
            {
                if (CheckParameters(variables, 4, ref iPos))
                    check = true;
                iPos += 4;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlgUtil_SetbInitFormatValue"))
            {
                // VisuDlgUtil_SetbInitFormatValue takes two entries: the flag that is written back
                // and the entry whose text decides the new value.
                if (CheckParameters(variables, 2, ref iPos))
                    check = true;
                iPos += 2;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_CheckedChangeNumberFormat")
                || callExpression.Callee.ToString().Equals("VisuDlgUtil_CloseNumpadExtended"))
            {
                if (CheckParameters(variables, 7, ref iPos))
                    check = true;
                iPos += 7;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlgUtil_CloseNumpadExtended2"))
            {
                if (CheckParameters(variables, 10, ref iPos))
                    check = true;
                iPos += 10;
            }
            return check;
        }

        #endregion

        /// <summary>
        /// Runs one recognized routine. It reads the routine's arguments from variables starting at
        /// iPos into local strings, shorts and flags, calls the routine with those locals by
        /// reference, and writes the locals back to the entries they came from. Which entries are
        /// read, and at which offsets, depends on stFunctionCall. iParameters is only tested
        /// against zero and, in the last branch, against 3 and 4. The caller must already have
        /// checked that the entries exist and are not null.
        /// </summary>
        private static void DoFunctionCall(IIntegratedVisuInputActionExecuteArguments arguments, string stFunctionCall, IInputVariable[] variables, int iPos, int iParameters)
        {

            // Each reference stays null unless the branch for the current routine assigns it. A
            // null reference is skipped at write-back, so entries a routine does not read are
            // never written.
            IOnlineVarRef varOutputValue = null;
            IOnlineVarRef varVariableValue = null;
            IOnlineVarRef varbCasePassword = null;
            IOnlineVarRef varCaretPosition = null;
            IOnlineVarRef varSelectionStart = null;
            IOnlineVarRef varSelectionEnd = null;
            IOnlineVarRef varWinCEMin = null;
            IOnlineVarRef varWinCEMax = null;
            IOnlineVarRef varWinCEFormatValue = null;
            IOnlineVarRef varbHexSelected = null;

            // Defaults are used when a branch does not read the matching argument. For example,
            // bInit stays false for VisuDlg_ProcessChar, and iWinCEFormatValue stays 0 for
            // VisuDlg_ProcessChangeSign.
            bool bInit = false;
            string stOutputValue = string.Empty;
            string stVariableValue = string.Empty;
            string stWinCEMin = string.Empty;
            string stWinCEMax = string.Empty;
            string stDecimalPointKeyValue = string.Empty;
            bool bHexselected = false;
            bool bInitFormatValue = false;
            short iCaretPosition = 0;
            short iSelectionStart = 0;
            short iSelectionEnd = 0;
            int iWinCEFormatValue = 0;
            bool bsmaller0 = false;

            // With a count of zero nothing is read, and the routine runs on the defaults above.
            if (iParameters > 0)
            {
                // Names are grouped by argument layout, not by what the routines do. Groups
                // handled in one branch share output, value, caret, selection start and selection
                // end at offsets 0 to 4, and differ after that.
                bool bInitParam = stFunctionCall.Equals("VisuDlg_ProcessChar") || stFunctionCall.Equals("VisuDlg_ProcessCharW");
                bool bBackParam = stFunctionCall.Equals("VisuDlg_ProcessBack") || stFunctionCall.Equals("VisuDlg_ProcessBackPrepare") || stFunctionCall.Equals("VisuDlg_ProcessBackW");
                bool bExpParam = stFunctionCall.Equals("VisuDlg_ProcessExp") || stFunctionCall.Equals("VisuDlg_ProcessExpFloatFormatSwitch");
                bool bCharWithInitParam = stFunctionCall.Equals("VisuDlg_ProcessCharWithInit") || stFunctionCall.Equals("VisuDlg_ProcessCharW_WithInit") || stFunctionCall.Equals("VisuDlg_ProcessChangeSignExtended");
                bool bProcessChangeSign = stFunctionCall.Equals("VisuDlg_ProcessChangeSign");

                // These branches read variables from iPos, where the call's arguments start in
                // the list.
                if (bInitParam || bBackParam)
                {
                    varOutputValue = variables[iPos].OnlineVarRef;
                    varVariableValue = variables[iPos + 1].OnlineVarRef;
                    varCaretPosition = variables[iPos + 2].OnlineVarRef;
                    varSelectionStart = variables[iPos + 3].OnlineVarRef;
                    varSelectionEnd = variables[iPos + 4].OnlineVarRef;

                    if (bInitParam)
                    {
                        // For VisuDlg_ProcessChar only the lowest bit of entry 5 counts, so 1 and
                        // 3 both set bHexselected. That flag is what the dispatch below passes as
                        // the routine's bPassword argument.
                        bHexselected = (Convert.ToInt16(variables[iPos + 5].OnlineVarRef.Value) & 1) == 1;
                        // Entry 6 is the text to insert, passed on as stToConsume. The direct cast
                        // requires a string value.
                        stDecimalPointKeyValue = (string)variables[iPos + 6].OnlineVarRef.Value;
                    }
                    else
                    {
                        // The back routines take their init flag from entry 5, and the cast
                        // requires that value to be a boxed bool. The reference is kept so the
                        // cleared flag can be written back.
                        varbCasePassword = variables[iPos + 5].OnlineVarRef;
                        bInit = (bool)varbCasePassword.Value;
                    }

                    // Convert.ToString turns a null value into an empty string. Convert.ToInt16
                    // throws OverflowException for values outside -32768 to 32767.
                    stOutputValue = Convert.ToString(varOutputValue.Value);
                    stVariableValue = Convert.ToString(varVariableValue.Value);
                    iCaretPosition = Convert.ToInt16(varCaretPosition.Value);
                    iSelectionStart = Convert.ToInt16(varSelectionStart.Value);
                    iSelectionEnd = Convert.ToInt16(varSelectionEnd.Value);
                }
                else if (bExpParam || bCharWithInitParam || bProcessChangeSign)
                {
                    varOutputValue = variables[iPos].OnlineVarRef;
                    varVariableValue = variables[iPos + 1].OnlineVarRef;
                    varCaretPosition = variables[iPos + 2].OnlineVarRef;
                    varSelectionStart = variables[iPos + 3].OnlineVarRef;
                    varSelectionEnd = variables[iPos + 4].OnlineVarRef;
                    // VisuDlg_ProcessChangeSign has six arguments, so entry 5 is its flag word and
                    // no init flag is read. It is later dispatched to the extended routine with a
                    // fresh false init flag and format 0.
                    if (bProcessChangeSign)
                    {
                        bHexselected = (Convert.ToInt16(variables[iPos + 5].OnlineVarRef.Value) & 1) == 1;
                    }
                    else
                    {
                        // The exp routines and the with-init routines put the init flag at entry 5
                        // and the flag word at entry 6.
                        varbCasePassword = variables[iPos + 5].OnlineVarRef;
                        bInit = (bool)varbCasePassword.Value;
                        bHexselected = (Convert.ToInt16(variables[iPos + 6].OnlineVarRef.Value) & 1) == 1;
                        if (bCharWithInitParam)
                        {
                            // VisuDlg_ProcessChangeSignExtended reads entry 7 as the number format
                            // and keeps its reference so the format can be written back. The char
                            // routines read entry 7 as the text to insert.
                            if (stFunctionCall.Equals("VisuDlg_ProcessChangeSignExtended"))
                            {
                                varWinCEFormatValue = variables[iPos + 7].OnlineVarRef;
                                iWinCEFormatValue = Convert.ToInt32(varWinCEFormatValue.Value);
                            }
                            else
                                stDecimalPointKeyValue = (string)variables[iPos + 7].OnlineVarRef.Value;
                        }
                    }

                    stOutputValue = Convert.ToString(varOutputValue.Value);
                    stVariableValue = Convert.ToString(varVariableValue.Value);
                    iCaretPosition = Convert.ToInt16(varCaretPosition.Value);
                    iSelectionStart = Convert.ToInt16(varSelectionStart.Value);
                    iSelectionEnd = Convert.ToInt16(varSelectionEnd.Value);
                }
                else if (stFunctionCall.Equals("VisuDlgUtil_SetbInitFormatValue"))
                {
                    // Both text tests are case-sensitive: entry 0 counts as true only if its text
                    // is exactly "true", and entry 1 only if its text is exactly "1". Entry 0 is
                    // also the write-back target for bInitFormatValue.
                    varbHexSelected = variables[iPos].OnlineVarRef;
                    bInitFormatValue = variables[iPos].OnlineVarRef.Value.ToString().Equals("true");
                    bsmaller0 = variables[iPos + 1].OnlineVarRef.Value.ToString().Equals("1");
                }
                else if (stFunctionCall.Equals("VisuDlg_ProcessClear"))
                {
                    // VisuDlg_ProcessClear skips entry 2, so caret and selection come from entries
                    // 3 to 5. The strings use direct casts, which require string values.
                    varOutputValue = variables[iPos].OnlineVarRef;
                    varVariableValue = variables[iPos + 1].OnlineVarRef;
                    varCaretPosition = variables[iPos + 3].OnlineVarRef;
                    varSelectionStart = variables[iPos + 4].OnlineVarRef;
                    varSelectionEnd = variables[iPos + 5].OnlineVarRef;

                    stOutputValue = (string)varOutputValue.Value;
                    stVariableValue = (string)varVariableValue.Value;
                    iCaretPosition = Convert.ToInt16(varCaretPosition.Value);
                    iSelectionStart = Convert.ToInt16(varSelectionStart.Value);
                    iSelectionEnd = Convert.ToInt16(varSelectionEnd.Value);
                }
                else if (stFunctionCall.Equals("VisuDlg_ProcessChangeNumberFormat"))
                {
                    // Entry 8's lowest bit becomes bHexselected and entry 9's text "1" becomes
                    // bsmaller0. The dispatch passes them as the routine's bPassword and
                    // bHexclicked.
                    varOutputValue = variables[iPos].OnlineVarRef;
                    varVariableValue = variables[iPos + 1].OnlineVarRef;
                    varWinCEMin = variables[iPos + 2].OnlineVarRef;
                    varWinCEMax = variables[iPos + 3].OnlineVarRef;
                    varWinCEFormatValue = variables[iPos + 4].OnlineVarRef;
                    varCaretPosition = variables[iPos + 5].OnlineVarRef;
                    varSelectionStart = variables[iPos + 6].OnlineVarRef;
                    varSelectionEnd = variables[iPos + 7].OnlineVarRef;

                    stWinCEMin = (string)varWinCEMin.Value;
                    stWinCEMax = (string)varWinCEMax.Value;
                    stOutputValue = (string)varOutputValue.Value;
                    stVariableValue = (string)varVariableValue.Value;
                    iWinCEFormatValue = Convert.ToInt32(varWinCEFormatValue.Value);
                    iCaretPosition = Convert.ToInt16(varCaretPosition.Value);
                    iSelectionStart = Convert.ToInt16(varSelectionStart.Value);
                    iSelectionEnd = Convert.ToInt16(varSelectionEnd.Value);
                    if ((Convert.ToInt16(variables[iPos + 8].OnlineVarRef.Value) & 1) == 1)
                        bHexselected = true;
                    bsmaller0 = variables[iPos + 9].OnlineVarRef.Value.ToString().Equals("1");
                }
                else if (stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended2"))
                {
                    // VisuDlgUtil_CloseNumpadExtended2 reads output, value, min, max and format at
                    // entries 0 to 4, caret and selection at 6 to 8, and the flag word at 9.
                    varOutputValue = variables[iPos].OnlineVarRef;
                    varVariableValue = variables[iPos + 1].OnlineVarRef;
                    varWinCEMin = variables[iPos + 2].OnlineVarRef;
                    varWinCEMax = variables[iPos + 3].OnlineVarRef;
                    varWinCEFormatValue = variables[iPos + 4].OnlineVarRef;
                    // Entry 5 is the write-back target for bInitFormatValue. The close routine
                    // sets that flag to false, so false is what entry 5 receives.
                    varbHexSelected = variables[iPos + 5].OnlineVarRef;
                    varCaretPosition = variables[iPos + 6].OnlineVarRef;
                    varSelectionStart = variables[iPos + 7].OnlineVarRef;
                    varSelectionEnd = variables[iPos + 8].OnlineVarRef;

                    stWinCEMin = (string)varWinCEMin.Value;
                    stWinCEMax = (string)varWinCEMax.Value;
                    stOutputValue = (string)varOutputValue.Value;
                    stVariableValue = (string)varVariableValue.Value;
                    iWinCEFormatValue = Convert.ToInt32(varWinCEFormatValue.Value);
                    bInitFormatValue = varWinCEFormatValue.Value.ToString().Equals("true");
                    iCaretPosition = Convert.ToInt16(varCaretPosition.Value);
                    iSelectionStart = Convert.ToInt16(varSelectionStart.Value);
                    iSelectionEnd = Convert.ToInt16(varSelectionEnd.Value);
                    if ((Convert.ToInt16(variables[iPos + 9].OnlineVarRef.Value) & 1) == 1)
                        bHexselected = true;
                }
                else
                {
                    // The remaining names are the Checked routines and
                    // VisuDlgUtil_CloseNumpadExtended, which take no caret or selection. All of
                    // them read the output from entry 0 and the value from entry 1.
                    varOutputValue = variables[iPos].OnlineVarRef;
                    varVariableValue = variables[iPos + 1].OnlineVarRef;


                    bool specialFunctionCheck = false;

                    // These three read their extra entries at fixed offsets and never read an init
                    // flag.
                    if (stFunctionCall.Equals("VisuDlg_CheckedExpFloatFormatSwitch") || stFunctionCall.Equals("VisuDlg_CheckedChangeNumberFormat")
                        || stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended"))
                        specialFunctionCheck = true;

                    if (specialFunctionCheck)
                    {
                        // VisuDlg_CheckedChangeNumberFormat reads min, max and format at entries 2
                        // to 4, the flag word at 5 and the "1" test at 6, seven entries in all.
                        if (stFunctionCall.Equals("VisuDlg_CheckedChangeNumberFormat"))
                        {
                            varWinCEMin = variables[iPos + 2].OnlineVarRef;
                            stWinCEMin = (string)varWinCEMin.Value;
                            varWinCEMax = variables[iPos + 3].OnlineVarRef;
                            stWinCEMax = (string)varWinCEMax.Value;
                            varWinCEFormatValue = variables[iPos + 4].OnlineVarRef;
                            iWinCEFormatValue = Convert.ToInt32(varWinCEFormatValue.Value);
                            if ((Convert.ToInt16(variables[iPos + 5].OnlineVarRef.Value) & 1) == 1)
                                bHexselected = true;
                            bsmaller0 = variables[iPos + 6].OnlineVarRef.Value.ToString().Equals("1");
                        }
                        else if (stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended"))
                        {
                            // VisuDlgUtil_CloseNumpadExtended follows the same layout through
                            // entry 4. Entry 5 is the target for bInitFormatValue, which the
                            // routine clears, and the flag word is at entry 6.
                            varWinCEMin = variables[iPos + 2].OnlineVarRef;
                            stWinCEMin = (string)varWinCEMin.Value;
                            varWinCEMax = variables[iPos + 3].OnlineVarRef;
                            stWinCEMax = (string)varWinCEMax.Value;
                            varWinCEFormatValue = variables[iPos + 4].OnlineVarRef;
                            iWinCEFormatValue = Convert.ToInt32(varWinCEFormatValue.Value);
                            varbHexSelected = variables[iPos + 5].OnlineVarRef;
                            bInitFormatValue = variables[iPos + 5].OnlineVarRef.Value.ToString().Equals("true");

                            if ((Convert.ToInt16(variables[iPos + 6].OnlineVarRef.Value) & 1) == 1)
                                bHexselected = true;

                        }
                        else if ((Convert.ToInt16(variables[iPos + 2].OnlineVarRef.Value) & 1) == 1)
                            bHexselected = true;
                    }
                    else if (!stFunctionCall.Equals("VisuDlg_CheckedClear"))
                    {
                        // All other Checked routines keep their init flag at entry 2, and the
                        // count decides what follows. Four or five entries add the flag word at
                        // entry 3. Five entries add entry 4, which is the number format for
                        // VisuDlg_CheckedChangeSignExtended or the text to append for the append
                        // routines.
                        varbCasePassword = variables[iPos + 2].OnlineVarRef;
                        bInit = (bool)varbCasePassword.Value;

                        if (iParameters > 3)
                        {
                            if ((Convert.ToInt16(variables[iPos + 3].OnlineVarRef.Value) & 1) == 1)
                                bHexselected = true;
                        }
                        if (iParameters > 4)
                        {
                            if (stFunctionCall.Equals("VisuDlg_CheckedChangeSignExtended"))
                            {
                                // No reference is kept for this format, so it is used for this
                                // call only and is not written back.
                                iWinCEFormatValue = Convert.ToInt32(variables[iPos + 4].OnlineVarRef.Value);
                            }
                            else
                            {
                                stDecimalPointKeyValue = (string)variables[iPos + 4].OnlineVarRef.Value;
                            }
                        }
                    }

                    // These routines expect both entries to hold strings, because the values are
                    // cast directly.
                    stOutputValue = (string)varOutputValue.Value;
                    stVariableValue = (string)varVariableValue.Value;
                }
            }

            // Each W name is dispatched to the same routine as its plain name, so the two differ
            // only in the argument names IsInputSTFunction recognizes.
            if (stFunctionCall.Equals("VisuDlg_ProcessChar")
                || stFunctionCall.Equals("VisuDlg_ProcessCharW"))
            {
                // bHexselected goes in where the routine expects bPassword, so the lowest bit of
                // the flag word selects asterisk output.
                VisuDlg_ProcessChar(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, bHexselected, stDecimalPointKeyValue);
            }
            else if (stFunctionCall.Equals("VisuDlg_ProcessCharWithInit")
                || stFunctionCall.Equals("VisuDlg_ProcessCharW_WithInit"))
            {
                VisuDlg_ProcessCharWithInit(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, ref bInit, bHexselected, stDecimalPointKeyValue);
            }
            else if (stFunctionCall.Equals("VisuDlg_ProcessBack")
                || stFunctionCall.Equals("VisuDlg_ProcessBackPrepare")
                || stFunctionCall.Equals("VisuDlg_ProcessBackW"))
            {
                VisuDlg_ProcessBack(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, ref bInit);
            }
            else if (stFunctionCall.Equals("VisuDlg_ProcessClear"))
            {
                VisuDlg_ProcessClear(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd);
            }
            else if (stFunctionCall.Equals("VisuDlg_ProcessChangeNumberFormat"))
            {
                VisuDlg_ProcessChangeNumberFormat(ref stOutputValue, ref stVariableValue, ref stWinCEMin,
                    ref stWinCEMax, ref iWinCEFormatValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, bHexselected, bsmaller0);
            }
            else if (stFunctionCall.Equals("VisuDlg_ProcessChangeSignExtended"))
            {
                VisuDlg_ProcessChangeSignExtended(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, ref bInit, bHexselected, iWinCEFormatValue);
            }
            else if (stFunctionCall.Equals("VisuDlg_ProcessChangeSign"))
            {
                // specFlag is passed as the init flag. Because it is false, the exponent state is
                // not re-read from the value, and the flag is discarded afterwards.
                bool specFlag = false;

                VisuDlg_ProcessChangeSignExtended(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, ref specFlag, bHexselected, iWinCEFormatValue);

            }
            else if (stFunctionCall.Equals("VisuDlg_ProcessExp"))
            {
                VisuDlg_ProcessExp(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, ref bInit, bHexselected);
            }
            else if (stFunctionCall.Equals("VisuDlg_ProcessExpFloatFormatSwitch"))
            {
                VisuDlg_ProcessExpFloatFormatSwitch(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, ref bInit, bHexselected);
            }
            //Check methods
            else if (stFunctionCall.Equals("VisuDlg_CheckedAppend")
                || stFunctionCall.Equals("VisuDlg_CheckedAppendW"))
            {
                VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bHexselected, stDecimalPointKeyValue);
            }
            else if (stFunctionCall.Equals("VisuDlg_CheckedBack")
                || stFunctionCall.Equals("VisuDlg_CheckedBackW"))
            {
                VisuDlg_CheckedBack(ref stOutputValue, ref stVariableValue, ref bInit);
            }
            else if (stFunctionCall.Equals("VisuDlg_CheckedChangeSign"))
            {
                VisuDlg_CheckedChangeSign(ref stOutputValue, ref stVariableValue, ref bInit, bHexselected);
            }
            else if (stFunctionCall.Equals("VisuDlg_CheckedAppendExp"))
            {
                VisuDlg_CheckedAppendExp(ref stOutputValue, ref stVariableValue, ref bInit, bHexselected);
            }
            else if (stFunctionCall.Equals("VisuDlg_CheckedExpFloatFormatSwitch"))
            {
                VisuDlg_CheckedExpFloatFormatSwitch(ref stOutputValue, ref stVariableValue, bHexselected);
            }
            else if (stFunctionCall.Equals("VisuDlg_CheckedClear"))
            {
                VisuDlg_CheckedClear(ref stOutputValue, ref stVariableValue);
            }
            else if (stFunctionCall.Equals("VisuDlg_CheckedChangeNumberFormat"))
            {
                VisuDlg_CheckedChangeNumberFormat(ref stOutputValue, ref stVariableValue, ref stWinCEMin, ref stWinCEMax, ref iWinCEFormatValue, bHexselected, bsmaller0);
            }
            else if (stFunctionCall.Equals("VisuDlg_CheckedChangeSignExtended"))
            {
                VisuDlg_CheckedChangeSignExtended(ref stOutputValue, ref stVariableValue, ref bInit, bHexselected, iWinCEFormatValue);
            }
            else if (stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended2"))
            {
                VisuDlgUtil_CloseNumpadExtended2(ref stOutputValue, ref stVariableValue, ref stWinCEMin, ref stWinCEMax, ref iWinCEFormatValue, ref bInitFormatValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, bHexselected);
            }
            else if (stFunctionCall.Equals("VisuDlgUtil_CloseNumpadExtended"))
            {
                VisuDlgUtil_CloseNumpadExtended(ref stOutputValue, ref stVariableValue, ref stWinCEMin, ref stWinCEMax, ref iWinCEFormatValue, ref bInitFormatValue, bHexselected);
            }
            else if (stFunctionCall.Equals("VisuDlgUtil_SetbInitFormatValue"))
            {
                // The value read from entry 0 is replaced by bsmaller0, so entry 0 ends up true
                // exactly when entry 1's text is "1".
                VisuDlgUtil_SetbInitFormatValue(ref bInitFormatValue, bsmaller0);
            }

            // Write-back runs after the routine returns. Strings go through WriteValueAsString and
            // the other locals through WriteValue. A reference that is null, or of another kind,
            // fails the is test and is skipped.
            if (varOutputValue is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varOutputValue).Variable.WriteValueAsString(stOutputValue, arguments.GeneratedVisualizationInstance.GlobalContext);

            if (varVariableValue is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varVariableValue).Variable.WriteValueAsString(stVariableValue, arguments.GeneratedVisualizationInstance.GlobalContext);

            // bInit goes back to its entry, so once a routine has cleared it, the next call sees
            // false and keeps the existing text.
            if (varbCasePassword is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varbCasePassword).Variable.WriteValue(bInit, arguments.GeneratedVisualizationInstance.GlobalContext);

            if (varWinCEFormatValue is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varWinCEFormatValue).Variable.WriteValue(iWinCEFormatValue, arguments.GeneratedVisualizationInstance.GlobalContext);

            // varbHexSelected receives bInitFormatValue, not bHexselected. Only the
            // SetbInitFormatValue branch and the two close branches assign this reference.
            if (varbHexSelected is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varbHexSelected).Variable.WriteValue(bInitFormatValue, arguments.GeneratedVisualizationInstance.GlobalContext);

            if (varWinCEMin is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varWinCEMin).Variable.WriteValue(stWinCEMin, arguments.GeneratedVisualizationInstance.GlobalContext);

            if (varWinCEMax is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varWinCEMax).Variable.WriteValue(stWinCEMax, arguments.GeneratedVisualizationInstance.GlobalContext);

            if (varCaretPosition != null && varCaretPosition is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varCaretPosition).Variable.WriteValue(iCaretPosition, arguments.GeneratedVisualizationInstance.GlobalContext);

            if (varSelectionStart != null && varSelectionStart is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varSelectionStart).Variable.WriteValue(iSelectionStart, arguments.GeneratedVisualizationInstance.GlobalContext);

            if (varSelectionEnd != null && varSelectionEnd is ILocalVisualizationVarRef)
                ((ILocalVisualizationVarRef)varSelectionEnd).Variable.WriteValue(iSelectionEnd, arguments.GeneratedVisualizationInstance.GlobalContext);
        }


        /// <summary>
        /// Entry point for one call. It picks the argument count by callee name, runs the private
        /// overload only when CheckParameters finds every entry bound, and always advances iPos
        /// past those entries so a caller looping over several calls stays aligned. An unknown
        /// callee does nothing and leaves iPos unchanged. Example: callee VisuDlg_ProcessClear at
        /// iPos 0 uses entries 0 to 5 and leaves iPos at 6.
        /// </summary>
        public static void DoFunctionCall(IIntegratedVisuInputActionExecuteArguments arguments, ICallExpression callExpression, IInputVariable[] variables, ref int iPos)
        {
            string stFunctionCallName = callExpression.Callee.ToString();

            if (stFunctionCallName.Equals("VisuDlg_ProcessChar")
                || stFunctionCallName.Equals("VisuDlg_ProcessCharW"))
            {
                if (CheckParameters(variables, 7, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 7);
                iPos += 7;
            }
            else if (stFunctionCallName.Equals("VisuDlg_ProcessBack")
                || stFunctionCallName.Equals("VisuDlg_ProcessBackPrepare")
                || stFunctionCallName.Equals("VisuDlg_ProcessBackW"))
            {
                if (CheckParameters(variables, 6, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 6);
                iPos += 6;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessCharWithInit")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessCharW_WithInit")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessChangeSignExtended"))
            {
                if (CheckParameters(variables, 8, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 8);
                iPos += 8;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessClear"))
            {
                if (CheckParameters(variables, 6, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 6);
                iPos += 6;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessChangeNumberFormat"))
            {
                if (CheckParameters(variables, 10, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 10);
                iPos += 10;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessChangeSign"))
            {
                if (CheckParameters(variables, 6, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 6);
                iPos += 6;
            }
            else if (callExpression.Callee.ToString().Equals("VisuDlg_ProcessExpFloatFormatSwitch")
                || callExpression.Callee.ToString().Equals("VisuDlg_ProcessExp"))
            {
                if (CheckParameters(variables, 7, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 7);
                iPos += 7;
            }
            else if (stFunctionCallName.Equals("VisuDlg_CheckedAppend")
                || stFunctionCallName.Equals("VisuDlg_CheckedAppendW")
                || stFunctionCallName.Equals("VisuDlg_CheckedChangeSignExtended"))
            {
                if (CheckParameters(variables, 5, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 5);
                iPos += 5;
            }
            else if (stFunctionCallName.Equals("VisuDlg_CheckedBack")
                || stFunctionCallName.Equals("VisuDlg_CheckedBackW")
                || stFunctionCallName.Equals("VisuDlg_CheckedExpFloatFormatSwitch")
                || stFunctionCallName.Equals("VisuDlg_CheckedClear"))
            {
                if (CheckParameters(variables, 3, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 3);
                iPos += 3;
            }
            else if (stFunctionCallName.Equals("VisuDlg_CheckedChangeSign")
                || stFunctionCallName.Equals("VisuDlg_CheckedAppendExp"))
            {
                if (CheckParameters(variables, 4, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 4);
                iPos += 4;
            }
            else if (stFunctionCallName.Equals("VisuDlgUtil_SetbInitFormatValue"))
            {
                // Two entries are checked and skipped. The count passed on reaches the private
                // overload only through its zero test, because that overload's SetbInitFormatValue
                // branch never looks at the count.
                if (CheckParameters(variables, 2, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 4);
                iPos += 2;
            }
            else if (stFunctionCallName.Equals("VisuDlg_CheckedChangeNumberFormat")
                || stFunctionCallName.Equals("VisuDlgUtil_CloseNumpadExtended"))
            {
                if (CheckParameters(variables, 7, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 7);
                iPos += 7;
            }
            else if (stFunctionCallName.Equals("VisuDlgUtil_CloseNumpadExtended2"))
            {
                if (CheckParameters(variables, 10, ref iPos))
                    DoFunctionCall(arguments, callExpression.Callee.ToString(), variables, iPos, 10);
                iPos += 10;
            }
        }

        #region Static helper Methods

        /// <summary>
        /// Gets the literal value of an expression
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        public static string GetStringLiteralValue(IExpression expr)
        {
            // The expression's literal value is computed against the global signatures scope.
            IScope globalSignature = APEnvironment.LanguageModelMgr.GlobalSignatures(false);
            ILiteralValue literalValue = expr.Literal(globalSignature);
            object literal = null;

            // Only the kinds listed produce text. Any other kind leaves literal null and yields an
            // empty string.
            switch (literalValue.KindOf)
            {
                case KindOfLiteral.SignedLong:
                    literal = literalValue.SignedLong;
                    break;
                case KindOfLiteral.UnsignedLong:
                    literal = literalValue.UnsignedLong;
                    break;
                case KindOfLiteral.FloatingPoint:
                    literal = literalValue.Float;
                    break;
                case KindOfLiteral.Bool:
                    literal = literalValue.Bool;
                    break;
                case KindOfLiteral.String:
                    // Only a string that is exactly one quote or exactly one dollar sign gets a $
                    // prefix inside the quotes, giving '$'' or '$$'. Any other text is wrapped in
                    // quotes as it is, so abc gives 'abc'.
                    if (literalValue.String == "'" || literalValue.String == "$")
                        literal = String.Format("'${0}'", literalValue.String);
                    else
                        literal = String.Format("'{0}'", literalValue.String);
                    break;
            }

            return literal != null ? literal.ToString() : string.Empty;
        }

        /// <summary>
        /// While bInit is set, the next edit starts from empty text: both strings are cleared and
        /// the flag is reset, so only the first call after the flag is set clears anything.
        /// Example: value "42" with bInit true and an append of "7" gives "7", not "427".
        /// </summary>
        private static void DialogCheckInit(ref string stOutputValue, ref string stVariableValue, ref bool bInit)
        {
            if (bInit)
            {
                stOutputValue = string.Empty;
                stVariableValue = string.Empty;
                bInit = false;
            }
        }

        /// <summary>
        /// Unlike DialogCheckInit, this keeps the text. On the first call with bInit set, it clears
        /// the flag and re-derives the shared _XExp from whether the value already contains 'e' or
        /// 'E'. When bInit is false, the shared flag keeps whatever the previous routine left in
        /// it. Example: bInit true with value "1.5E+002" sets _XExp to true.
        /// </summary>
        private static void DialogCheckInitForExponential(ref bool bInit, string stVariableValue)
        {
            if (bInit == true)
            {
                bInit = false;
                _XExp = false;
                if (stVariableValue.Contains("e") || stVariableValue.Contains("E"))
                    _XExp = true;
            }
        }
        #endregion
        #region SoftMotion Visu Input Functions

        #region Check functions

        /// <summary>
        /// Appends at the end, ignores any caret, and always returns true. In password mode the
        /// output gains a single asterisk per call, whatever the length of stToAppend. Otherwise
        /// the output becomes a copy of the value. Example: value "12" with "3" appended, not in
        /// password mode, makes both strings "123".
        /// </summary>
        public static bool VisuDlg_CheckedAppend(ref string stOutputValue, ref string stVariableValue, ref bool bInit, bool bPassword, string stToAppend)
        {
            DialogCheckInit(ref stOutputValue, ref stVariableValue, ref bInit);
            stVariableValue = stVariableValue + stToAppend;
            if (bPassword == true)
            {
                stOutputValue += PASSWORD_CHAR;
            }
            else
                stOutputValue = stVariableValue;
            return true;
        }

        /// <summary>
        /// The local named _XExp is passed as ProcessExp's bInit. Because it is false, the exponent
        /// check does not run, and ProcessExp tests the static _XExp field, not this local. The
        /// caret values are throwaway locals.
        /// </summary>
        public static bool VisuDlg_CheckedAppendExp(ref string stOutputValue, ref string stVariableValue, ref bool bInit, bool bPassword)
        {
            bool _XExp = false;
            short iCaretPosition = 0;
            short iSelectionStart = 0;
            short iSelectionEnd = 0;
            DialogCheckInit(ref stOutputValue, ref stVariableValue, ref bInit);
            VisuDlg_ProcessExp(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref _XExp, bPassword);
            return true;
        }

        /// <summary>
        /// Adds an exponent of +0 unless the shared flag says the value already has one. A second
        /// press then changes nothing and still returns true. An empty value first gets a leading
        /// 0. The appends go through VisuDlg_CheckedAppend with an init flag that is false by then,
        /// so existing text is kept. The caret and an empty selection move to length plus one.
        /// Example: "12" becomes "12e+0" with the caret at 6.
        /// </summary>
        public static bool VisuDlg_ProcessExp(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, ref bool bInit, bool bPassword)
        {
            DialogCheckInitForExponential(ref bInit, stVariableValue);

            if (_XExp == false)
            {
                _XExp = true;
                if (stVariableValue == string.Empty)
                    VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, "0");
                VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, "e");
                VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, "+");
                VisuDlg_CheckedAppend(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, "0");
                iCaretPosition = Convert.ToInt16(stVariableValue.Length + 1);
                iSelectionStart = iCaretPosition;
                iSelectionEnd = iCaretPosition;
            }
            return true;
        }

        /// <summary>
        /// Switches the format without a caret: the caret values are discarded locals. The local
        /// _XExp is false and is passed as bInit, so the direction comes from the static _XExp
        /// field, not from the text.
        /// </summary>
        public static bool VisuDlg_CheckedExpFloatFormatSwitch(ref string stOutputValue, ref string stVariableValue, bool bPassword)
        {
            bool _XExp = false;
            short iCaretPosition = 0;
            short iSelectionStart = 0;
            short iSelectionEnd = 0;
            VisuDlg_ProcessExpFloatFormatSwitch(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref _XExp, bPassword);
            return true;
        }

        /// <summary>
        /// Switches the value between plain and E notation using float parsing. Before parsing, a
        /// decimal point is replaced with a comma, and it is put back afterwards. float.Parse reads
        /// the comma as the decimal separator, whatever the current culture. Text
        /// that does not parse throws FormatException.
        /// </summary>
        public static bool VisuDlg_ProcessExpFloatFormatSwitch(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, ref bool bInit, bool bPassword)
        {
            DialogCheckInitForExponential(ref bInit, stVariableValue);

            float _XFinalFloatValue;
            int comaPosition = stVariableValue.IndexOf('.');
            // Only the first point is swapped, and only when it is not at index 0.
            if (comaPosition > 0)
            {
                stVariableValue = stVariableValue.Remove(comaPosition, 1);
                stVariableValue = stVariableValue.Insert(comaPosition, ",");
            }
            _XFinalFloatValue = float.Parse(stVariableValue, System.Globalization.NumberStyles.Float, CommaDecimalSeparator);
            // The direction comes from the shared flag. When the flag is clear, the value is
            // formatted with "E", which uses the current culture, so 1234.5 gives "1.234500E+003"
            // in a culture that uses a point.
            if (_XExp == false)
            {
                _XExp = true;
                stVariableValue = _XFinalFloatValue.ToString("E");
            }
            else
            {
                // The exponent is taken from the last '-' or, if there is none, the last '+', with
                // its sign. Leading signs are trimmed first so that a negative value's own minus
                // is not taken. Example: "-1,5E+003" trims to "1,5E+003", has no '-', and yields
                // "+003", which is 3.
                string stWork = string.Copy(stVariableValue);
                stWork = stWork.TrimStart(new char[] { '+', '-' });

                int pos = stWork.LastIndexOf('-');
                if (pos == -1)
                {
                    pos = stWork.LastIndexOf('+');
                }
                stWork = stWork.Remove(0, pos);
                int exp = int.Parse(stWork);
                _XExp = false;
                // Exponents from -4 to 7 become fixed text with six decimals; exponent 3 for
                // 1234.5 gives "1234.500000". Outside that range the text keeps its E form while
                // the flag is cleared, so the next call formats to E again.
                if (exp >= -4 && exp < 8)
                {
                    stVariableValue = _XFinalFloatValue.ToString("F6");
                }
            }
            // Formatting used the current culture, so a comma separator is turned back into a
            // point, and the stored value leaves with a point.
            comaPosition = stVariableValue.IndexOf(',');
            if (comaPosition > 0)
            {
                stVariableValue = stVariableValue.Remove(comaPosition, 1);
                stVariableValue = stVariableValue.Insert(comaPosition, ".");
            }
            // The output is rebuilt from scratch because the text length changed. The caret and an
            // empty selection go to length plus one.
            stOutputValue = UpdateOutputValue(stVariableValue, bPassword);
            iCaretPosition = Convert.ToInt16(stVariableValue.Length + 1);
            iSelectionStart = iCaretPosition;
            iSelectionEnd = iCaretPosition;

            return true;
        }

        /// <summary>
        /// Converts E-notation text to fixed text using the culture's default number of decimals,
        /// and leaves text without 'e' or 'E' unchanged. It clears the shared _XExp even when
        /// applied to the limits, because the flag is not tied to one string. Example: "1.5e3"
        /// parses as 1500 and gives "1500.00" in a culture with two decimals and a point.
        /// </summary>
        internal static void ChangeExpToFloatIfNeeded(ref string stValue)
        {
            if (stValue.Contains("e") || stValue.Contains("E"))
            {
                float _XFinalFloatValue;
                int comaPosition = stValue.IndexOf('.');
                if (comaPosition > 0)
                {
                    stValue = stValue.Remove(comaPosition, 1);
                    stValue = stValue.Insert(comaPosition, ",");
                }
                _XFinalFloatValue = float.Parse(stValue, System.Globalization.NumberStyles.Float, CommaDecimalSeparator);
                _XExp = false;
                stValue = _XFinalFloatValue.ToString("F");
                comaPosition = stValue.IndexOf(',');
                if (comaPosition > 0)
                {
                    stValue = stValue.Remove(comaPosition, 1);
                    stValue = stValue.Insert(comaPosition, ".");
                }
            }
        }
        /// <summary>
        /// Keeps caret and selection usable after a format switch has changed the text length. A
        /// selection covering the whole old text is resized to cover the whole new text, and a
        /// caret resting at the old end moves to the new end. Otherwise positions stay unless the
        /// caret now lies past the new end; then caret and selection collapse onto the new end.
        /// Example: "255" to "FF" moves an end caret from 4 to 3.
        /// </summary>
        private static void VisuDlgUtil_AdjustCaretAndSelectionAfterNumberFormatChange(int iTextLengthBeforeChange, string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd)
        {
            int iTextLengthAfterChange = stVariableValue.Length;
            int iCaretPositionBeforeChange = iTextLengthBeforeChange + 1;
            int iCaretPositionAfterChange = iTextLengthAfterChange + 1;
            if ((iSelectionStart == 1) && (iSelectionEnd == iCaretPositionBeforeChange))
            {
                // whole text was selected before and only destination needs to be updated
                iSelectionEnd = (short)iCaretPositionAfterChange;
                if (iCaretPosition > 1)
                {
                    // caret and selection end coincide
                    iCaretPosition = iSelectionEnd;
                }
            }
            else if ((iSelectionStart == iCaretPositionBeforeChange) && (iSelectionEnd == iCaretPositionBeforeChange) && (iCaretPosition == iCaretPositionBeforeChange))
            {
                // no selection, just caret at the end - update all values to match the new target length
                iCaretPosition = (short)iCaretPositionAfterChange;
                iSelectionStart = iCaretPosition;
                iSelectionEnd = iCaretPosition;
            }
            else
            {
                // referred in all cases, that may not be able to be served with the simple schemes above
                if (iCaretPositionAfterChange < iCaretPosition)
                {
                    // update caret position & related values, when target is smaller than source
                    iCaretPosition = (short)iCaretPositionAfterChange;
                    iSelectionStart = iCaretPosition;
                    iSelectionEnd = iCaretPosition;
                }
            }
        }

        /// <summary>
        /// Records the length before the switch so the caret helper can tell whether caret and
        /// selection sat at the old end. The method returns false in every case, and the dispatcher
        /// does not use the result.
        /// </summary>
        internal static bool VisuDlg_ProcessChangeNumberFormat(ref string stOutputValue, ref string stVariableValue,
            ref string stMin, ref string stMax, ref int iFormatValue, ref short iCaretPosition,
                                 ref short iSelectionStart, ref short iSelectionEnd, bool bPassword, bool bHexclicked)
        {
            int iTextLengthBeforeChange = stVariableValue.Length;
            VisuDlg_CheckedChangeNumberFormat(ref stOutputValue, ref stVariableValue, ref stMin, ref stMax, ref iFormatValue, bPassword, bHexclicked);

            VisuDlgUtil_AdjustCaretAndSelectionAfterNumberFormatChange(iTextLengthBeforeChange, stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd);
            return false;
        }

        /// <summary>
        /// iFormatValue 1 means hexadecimal text and 0 means decimal. bHexclicked asks for 1 and
        /// its absence asks for 0, and only a value that differs from the request switches; any
        /// other iFormatValue never switches. The value, stMin and stMax are converted together.
        /// Example: "255" with min "0" and max "1000" and bHexclicked set gives "FF", "0" and
        /// "3E8".
        /// </summary>
        public static bool VisuDlg_CheckedChangeNumberFormat(ref string stOutputValue, ref string stVariableValue, ref string stMin, ref string stMax, ref int iFormatValue, bool bPassword, bool bHexclicked)
        {
            int iValue;
            bool formatChange = false;
            if (iFormatValue == 1 && !bHexclicked)
            {
                iFormatValue = 0;
                formatChange = true;
            }
            else if ((iFormatValue == 0) && (bHexclicked))
            {
                iFormatValue = 1;
                formatChange = true;
            }
            // An empty value is not converted, but the limits still follow the switched format.
            if (stVariableValue == string.Empty && !formatChange)
                return true;
            if (formatChange)
            {
                if (iFormatValue == 1)
                {
                    // Before converting to hex, a value in exponent form first goes through the
                    // float switch, and the limits are converted to fixed form through
                    // ChangeExpToFloatIfNeeded.
                    if (_XExp && stVariableValue != string.Empty)
                    {
                        VisuDlg_CheckedExpFloatFormatSwitch(ref stOutputValue, ref stVariableValue, bPassword);
                    }
                    ChangeExpToFloatIfNeeded(ref stMin);
                    ChangeExpToFloatIfNeeded(ref stMax);
                }
                // Points become commas so the comma-separator parse below can read them. Hex text
                // contains no point, so in the other direction this changes nothing.
                int comaPosition = stVariableValue.IndexOf('.');
                if (comaPosition > 0)
                {
                    stVariableValue = stVariableValue.Remove(comaPosition, 1);
                    stVariableValue = stVariableValue.Insert(comaPosition, ",");
                }
                comaPosition = stMin.IndexOf('.');
                if (comaPosition > 0)
                {
                    stMin = stMin.Remove(comaPosition, 1);
                    stMin = stMin.Insert(comaPosition, ",");
                }
                comaPosition = stMax.IndexOf('.');
                if (comaPosition > 0)
                {
                    stMax = stMax.Remove(comaPosition, 1);
                    stMax = stMax.Insert(comaPosition, ",");
                }
                // stMin and stMax must hold parseable numbers whenever the format switches,
                // because they are converted even when the value is empty.
                if (iFormatValue == 1)
                {
                    if (stVariableValue != string.Empty)
                    {
                        // Convert.ToInt32 rounds the float to the nearest integer, with halves
                        // going to even. ToString("X") writes negatives as 32-bit two's
                        // complement. Example: "-1" becomes "FFFFFFFF" and "2.5" becomes "2".
                        iValue = Convert.ToInt32(float.Parse(stVariableValue, System.Globalization.NumberStyles.Float, CommaDecimalSeparator));
                        stVariableValue = iValue.ToString("X");
                    }
                    iValue = Convert.ToInt32(float.Parse(stMin, System.Globalization.NumberStyles.Float, CommaDecimalSeparator));
                    stMin = iValue.ToString("X");
                    iValue = Convert.ToInt32(float.Parse(stMax, System.Globalization.NumberStyles.Float, CommaDecimalSeparator));
                    stMax = iValue.ToString("X");
                }
                else
                {
                    if (stVariableValue != string.Empty)
                    {
                        // With HexNumber, eight digits with the top bit set parse as a negative
                        // Int32, so "FFFFFFFF" returns to "-1".
                        iValue = Int32.Parse(stVariableValue, System.Globalization.NumberStyles.HexNumber);
                        stVariableValue = iValue.ToString("D");
                    }
                    iValue = Int32.Parse(stMin, System.Globalization.NumberStyles.HexNumber);
                    stMin = iValue.ToString("D");
                    iValue = Int32.Parse(stMax, System.Globalization.NumberStyles.HexNumber);
                    stMax = iValue.ToString("D");
                }
                stOutputValue = UpdateOutputValue(stVariableValue, bPassword);
            }
            return true;
        }

        /// <summary>
        /// Also resets the shared exponent flag, so the next exponent press adds a new exponent.
        /// </summary>
        public static bool VisuDlg_CheckedClear(ref string stOutputValue, ref string stVariableValue)
        {
            stOutputValue = string.Empty;
            stVariableValue = string.Empty;
            _XExp = false;
            return true;
        }

        /// <summary>
        /// Position 1 is the only caret position in empty text, because the end of text is length
        /// plus one.
        /// </summary>
        public static bool VisuDlg_ProcessClear(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd)
        {
            VisuDlg_CheckedClear(ref stOutputValue, ref stVariableValue);
            iCaretPosition = 1;
            iSelectionStart = 1;
            iSelectionEnd = 1;
            return false;
        }

        /// <summary>
        /// Removes the last character of the value and of the output independently and ignores any
        /// caret; each string is left alone when it is already empty. With bInit set the text is
        /// cleared first, so nothing more is removed. Only a removed lowercase 'e' clears the
        /// shared exponent flag. Example: "12e" with the flag set becomes "12" and the flag is
        /// cleared.
        /// </summary>
        public static bool VisuDlg_CheckedBack(ref string stOutputValue, ref string stVariableValue, ref bool bInit)
        {
            DialogCheckInit(ref stOutputValue, ref stVariableValue, ref bInit);
            if (stVariableValue.Length > 0)
            {
                if ((_XExp == true) && (stVariableValue[stVariableValue.Length - 1] == 'e'))
                    _XExp = false;
                stVariableValue = stVariableValue.Remove(stVariableValue.Length - 1);
            }

            if (stOutputValue.Length > 0)
            {
                stOutputValue = stOutputValue.Remove(stOutputValue.Length - 1);
            }

            return true;
        }

        /// <summary>
        /// Changes the sign in decimal format by passing format 0 on.
        /// </summary>
        public static bool VisuDlg_CheckedChangeSign(ref string stOutputValue, ref string stVariableValue, ref bool bInit, bool bPassword)
        {
            return VisuDlg_CheckedChangeSignExtended(ref stOutputValue, ref stVariableValue, ref bInit, bPassword, 0);
        }
        /// <summary>
        /// Clears the text first when bInit is set, then runs the sign change with a local false
        /// init flag. The exponent state therefore comes from the shared field, and the caret
        /// values are discarded.
        /// </summary>
        public static bool VisuDlg_CheckedChangeSignExtended(ref string stOutputValue, ref string stVariableValue, ref bool bInit, bool bPassword, int iFormatValue)
        {

            bool _XExp = false;
            short iCaretPosition = 0;
            short iSelectionStart = 0;
            short iSelectionEnd = 0;
            DialogCheckInit(ref stOutputValue, ref stVariableValue, ref bInit);
            return VisuDlg_ProcessChangeSignExtended(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd, ref _XExp, bPassword, iFormatValue);
        }

        /// <summary>
        /// Toggles the sign of the mantissa when the shared flag says there is no exponent, and the
        /// sign of the exponent otherwise. Empty text is left unchanged. In decimal format a
        /// leading '-' is added or removed. In hexadecimal format the text is parsed, negated and
        /// written back as two's complement. Example: hex "FF" becomes "FFFFFF01", and a second
        /// call turns it back into "FF".
        /// </summary>
        public static bool VisuDlg_ProcessChangeSignExtended(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, ref bool bInit, bool bPassword, int iFormatValue)
        {
            DialogCheckInitForExponential(ref bInit, stVariableValue);

            if (stVariableValue.Length > 0)
            {
                if (_XExp == false)
                {
                    // A leading '-' is removed in either format. In password mode the first
                    // asterisk goes with it, so the output keeps one character per value
                    // character.
                    if (stVariableValue[0] == '-')
                    {
                        stVariableValue = stVariableValue.Remove(0, 1);
                        if (bPassword == true)
                            stOutputValue = stOutputValue.Remove(0, 1);
                        iCaretPosition--;
                        iSelectionStart--;
                        iSelectionEnd--;
                    }
                    else
                    {
                        if (iFormatValue == 1)
                        {
                            // The value is negated as a 32-bit integer, so "1" becomes "FFFFFFFF".
                            int iConvertToDecimal = Int32.Parse(stVariableValue, System.Globalization.NumberStyles.HexNumber);
                            iConvertToDecimal *= -1;
                            stVariableValue = iConvertToDecimal.ToString("X");
                        }
                        else
                            stVariableValue = MINUS_CHAR + stVariableValue;

                        if (bPassword == true)
                            stOutputValue += PASSWORD_CHAR;
                        // Only decimal format shifts the positions by one, because the minus sign
                        // was inserted before them. Hex text can change length by more than one,
                        // so below the caret is put at the end instead.
                        if (iFormatValue == 0)
                        {
                            iCaretPosition++;
                            iSelectionStart++;
                            iSelectionEnd++;
                        }
                    }
                    if (iFormatValue == 1)
                    {
                        iCaretPosition = Convert.ToInt16(stVariableValue.Length + 1);
                        iSelectionStart = iCaretPosition;
                        iSelectionEnd = iCaretPosition;
                    }
                }
                else
                {
                    // Both 'e' and 'E' are searched. An 'e' at index 0 is skipped, and an 'e'
                    // as the last character makes the index past it throw.
                    int posexp = stVariableValue.IndexOfAny(new char[] { 'e', 'E' });
                    // The character right after the 'e' is treated as the exponent sign and
                    // replaced with the opposite one. Example: "2.5e-3" becomes "2.5e+3".
                    if (posexp > 0)
                    {
                        if (stVariableValue[posexp + 1] == '-')
                        {
                            stVariableValue = stVariableValue.Remove(posexp + 1, 1);
                            stVariableValue = stVariableValue.Insert(posexp + 1, "+");
                        }
                        else
                        {
                            stVariableValue = stVariableValue.Remove(posexp + 1, 1);
                            stVariableValue = stVariableValue.Insert(posexp + 1, "-");
                        }
                    }
                }
            }
            // In password mode the output was edited along with the value above. Otherwise the
            // output is a copy of the new value.
            if (bPassword == false)
                stOutputValue = stVariableValue;
            return true;
        }

        /// <summary>
        /// When closing in hexadecimal format, converts the value and both limits back to decimal,
        /// sets the format to 0 and returns true. In any other format nothing is converted and it
        /// returns false. bInitFormatValue is cleared in every case. In hex format all three
        /// strings must hold hex digits, because Int32.Parse throws FormatException on empty text.
        /// Example: "3E8" becomes "1000".
        /// </summary>
        public static bool VisuDlgUtil_CloseNumpadExtended(ref string stOutputValue, ref string stVariableValue, ref string stMin, ref string stMax, ref int iFormatValue, ref bool bInitFormatValue, bool bPassword)
        {
            bool formatChanged = false;
            if (iFormatValue == 1)
            {
                formatChanged = true;
                int iValue = Int32.Parse(stVariableValue, System.Globalization.NumberStyles.HexNumber);
                stVariableValue = iValue.ToString("D");
                stOutputValue = UpdateOutputValue(stVariableValue, bPassword);
                iFormatValue = 0;
                iValue = Int32.Parse(stMin, System.Globalization.NumberStyles.HexNumber);
                stMin = iValue.ToString("D");
                iValue = Int32.Parse(stMax, System.Globalization.NumberStyles.HexNumber);
                stMax = iValue.ToString("D");
            }
            bInitFormatValue = false;
            return formatChanged;
        }
        /// <summary>
        /// Performs the same close with caret handling. Caret and selection are adjusted only when
        /// a conversion took place, using the length from before it. The method returns false
        /// whether or not the format changed.
        /// </summary>
        public static bool VisuDlgUtil_CloseNumpadExtended2(ref string stOutputValue, ref string stVariableValue, ref string stMin, ref string stMax, ref int iFormatValue,
            ref bool bInitFormatValue, ref short iCaretPosition, ref short iSelectionStart, ref short iSelectionEnd, bool bPassword)
        {
            int iTextLengthBeforeChange = stVariableValue.Length;
            if (VisuDlgUtil_CloseNumpadExtended(ref stOutputValue, ref stVariableValue, ref stMin, ref stMax, ref iFormatValue, ref bInitFormatValue, bPassword))
                VisuDlgUtil_AdjustCaretAndSelectionAfterNumberFormatChange(iTextLengthBeforeChange, stVariableValue, ref iCaretPosition, ref iSelectionStart, ref iSelectionEnd);
            return false;
        }

        /// <summary>
        /// Copies bNewValue into the flag and returns true.
        /// </summary>
        public static bool VisuDlgUtil_SetbInitFormatValue(ref bool bInitFormatValue, bool bNewValue)
        {
            bInitFormatValue = bNewValue;
            return true;
        }
        #endregion

        #region Help Methods
        /// <summary>
        /// Builds the displayed text: one asterisk per value character in password mode, otherwise
        /// the value itself. Example: "1234" gives "****", and empty text gives empty output.
        /// </summary>
        internal static string UpdateOutputValue(string stVariableValue, bool bPassword)
        {
            string stOutputValue;
            if (bPassword)
            {
                stOutputValue = string.Empty;
                for (int i = 0; i <= stVariableValue.Length - 1; i++)
                    stOutputValue += PASSWORD_CHAR;
            }
            else
                stOutputValue = stVariableValue;
            return stOutputValue;
        }

        /// <summary>
        /// Inserts at the caret with a false init flag, so the exponent state comes from the shared
        /// flag rather than being re-read from the value.
        /// </summary>
        internal static void VisuDlg_ProcessChar(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart,
                                     ref short iSelectionEnd, bool bPassword, string stToConsume)
        {
            bool bInit = false;
            VisuDlg_ProcessCharWithInit(ref stOutputValue, ref stVariableValue, ref iCaretPosition, ref iSelectionStart,
                                     ref iSelectionEnd, ref bInit, bPassword, stToConsume);

        }

        /// <summary>
        /// Inserts stToConsume at the caret, or replaces the selection with it, in the value and
        /// the output at the same indexes, so the output must have as many characters as the value.
        /// Positions are 1-based: a caret at p inserts before the character at p, and a caret past
        /// the last character appends. Afterwards the caret advances by one, whatever the length of
        /// stToConsume, and the selection collapses onto it. Example: "123" with the caret at 2 and
        /// "9" gives "1923" with the caret at 3.
        /// </summary>
        internal static void VisuDlg_ProcessCharWithInit(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart,
                                     ref short iSelectionEnd, ref bool bInit, bool bPassword, string stToConsume)
        {
            int iPos = 0;
            int iNumSelChars = 0;
            char[] cSelectedChars = null;
            System.Text.StringBuilder sbuVariableValue = new System.Text.StringBuilder(stVariableValue);
            System.Text.StringBuilder sbuOutputValue = new System.Text.StringBuilder(stOutputValue);
            DialogCheckInitForExponential(ref bInit, stVariableValue);

            int iLast = stVariableValue.Length;
            string stToOutput = stToConsume;

            if (bPassword)
            {
                // In password mode the output gets one asterisk, whatever text is inserted.
                stToOutput = PASSWORD_CHAR;
            }
            // s < e -> smaller selection
            // s == e =. no selection
            // s -> selStart
            // e -> selEnd
            // s > e -> larger selection
            if (iSelectionStart == iSelectionEnd)
            {
                // no selection, insert char
                if (iCaretPosition <= iLast)
                {
                    iPos = iCaretPosition;
                    sbuVariableValue.Insert(iPos - 1, stToConsume);
                    sbuOutputValue.Insert(iPos - 1, stToOutput);
                }
                else if (iLast < iCaretPosition)
                {
                    sbuVariableValue.Append(stToConsume);
                    sbuOutputValue.Append(stToOutput);
                }
            }
            else
            {
                // The selection runs from start up to end, end excluded, in 1-based positions: end
                // - start characters at index start - 1 are removed and the new text takes their
                // place. Example: "12345" with selection 2 to 4 and "9" gives "1945" with the
                // caret at 3.
                iCaretPosition = iSelectionStart;
                iNumSelChars = iSelectionEnd - iSelectionStart;
                cSelectedChars = new char[iNumSelChars];
                // The removed characters are kept so that the code below can check whether an
                // exponent 'e' was deleted.
                sbuVariableValue.CopyTo(iSelectionStart - 1, cSelectedChars, 0, iNumSelChars);
                sbuVariableValue.Remove(iSelectionStart - 1, iNumSelChars);
                // also remove selection in output 
                sbuOutputValue.Remove(iSelectionStart - 1, iNumSelChars);

                // selected chars have been removed, handle as single char
                iPos = iSelectionStart;
                sbuVariableValue.Insert(iPos - 1, stToConsume);
                sbuOutputValue.Insert(iPos - 1, stToOutput);
            }
            iCaretPosition += 1;
            iSelectionStart = iCaretPosition;
            iSelectionEnd = iCaretPosition;
            // This runs only when the shared flag is set and characters were removed. A removed
            // lowercase 'e' clears the flag; otherwise the flag stays set.
            if (_XExp && cSelectedChars != null)
            {
                string stTemp = new string(cSelectedChars);
                _XExp = !stTemp.Contains("e");
            }
            stVariableValue = sbuVariableValue.ToString();
            stOutputValue = sbuOutputValue.ToString();
        }

        /// <summary>
        /// Handles backspace at the caret. With no selection it deletes the character before the
        /// caret, or the last character when the caret is past the end, and moves the caret one
        /// place left. With a selection it deletes the selected span and puts the caret and the
        /// selection end at the selection start. A caret at 1, or empty text, removes nothing.
        /// Value and output are cut at the same indexes, so they must have equal length.
        /// </summary>
        internal static void VisuDlg_ProcessBack(ref string stOutputValue, ref string stVariableValue, ref short iCaretPosition, ref short iSelectionStart,
                                     ref short iSelectionEnd, ref bool bInit)
        {
            int iPos = 0;
            int iNumSelChars = 0;
            char[] cSelectedChars = null;
            System.Text.StringBuilder sbuVariableValue = new System.Text.StringBuilder(stVariableValue);
            System.Text.StringBuilder sbuOutputValue = new System.Text.StringBuilder(stOutputValue);

            DialogCheckInitForExponential(ref bInit, stVariableValue);

            // last position in the string
            int iLast = stVariableValue.Length;

            // For empty text nothing is removed and all positions stay as they are.
            if (0 < iLast)
            {
                if (iSelectionStart == iSelectionEnd)
                {
                    // single char selection
                    if (iLast + 1 <= iCaretPosition)
                    {
                        // remove last character if caret is behind the last position
                        cSelectedChars = new char[1];
                        sbuVariableValue.CopyTo(iLast - 1, cSelectedChars, 0, 1);
                        sbuVariableValue.Remove(iLast - 1, 1);
                        sbuOutputValue.Remove(iLast - 1, 1);
                        iCaretPosition -= 1;
                    }
                    else if (1 < iCaretPosition)
                    {
                        // A caret at p removes index p - 2, the character at position p - 1.
                        // Example: "123" with the caret at 2 gives "23" with the caret at 1.
                        iPos = iCaretPosition - 1;

                        cSelectedChars = new char[1];
                        sbuVariableValue.CopyTo(iPos - 1, cSelectedChars, 0, 1);
                        sbuVariableValue.Remove(iPos - 1, 1);
                        sbuOutputValue.Remove(iPos - 1, 1);
                        iCaretPosition -= 1;
                    }
                }
                else
                {

                    // Example: "12345" with selection 2 to 4 gives "145", with the caret and both
                    // selection ends at 2.
                    iCaretPosition = iSelectionStart;
                    iNumSelChars = iSelectionEnd - iSelectionStart;
                    cSelectedChars = new char[iNumSelChars];
                    sbuVariableValue.CopyTo(iSelectionStart - 1, cSelectedChars, 0, iNumSelChars);
                    sbuVariableValue.Remove(iSelectionStart - 1, iNumSelChars);
                    // also remove selection in output 
                    sbuOutputValue.Remove(iSelectionStart - 1, iNumSelChars);
                    iSelectionEnd = iSelectionStart;
                }
            }
            // A deleted lowercase 'e' clears the shared exponent flag. Any other deletion leaves
            // the flag set.
            if (_XExp && cSelectedChars != null)
            {
                string stTemp = new string(cSelectedChars);
                _XExp = !stTemp.Contains("e");
            }
            stVariableValue = sbuVariableValue.ToString();
            stOutputValue = sbuOutputValue.ToString();
        }



        #endregion
        #region

        /// <summary>
        /// Every member is static and the class is abstract, so the class is not instantiated
        /// directly.
        /// </summary>
        protected InputSTUtilityFunctions()
        {
        }

        /// <summary>
        /// Holds the exponent state shared by every dialog and thread in the process. It is set
        /// when an exponent is added, and cleared by clear, by conversion to fixed form and by
        /// deleting an 'e'. It is re-derived from the text only when a routine runs with its init
        /// flag set. Routines called one after another on different values therefore see each
        /// other's state.
        /// </summary>
        private static bool _XExp = false;

        /// <summary>
        /// One asterisk is added or removed per character, so in password mode the output's length
        /// follows the value's.
        /// </summary>
        private static readonly string PASSWORD_CHAR = "*";
        /// <summary>
        /// Prefixed to the value when a decimal number without a leading minus changes sign.
        /// </summary>
        private static readonly string MINUS_CHAR = "-";

        /// <summary>
        /// Reads the comma that a decimal point is swapped for as the decimal separator, whatever
        /// the current culture.
        /// </summary>
        private static readonly System.Globalization.NumberFormatInfo CommaDecimalSeparator = new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," };

        #endregion

        #endregion
    }
}
