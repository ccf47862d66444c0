/*
 * Builds follow-up user diagnostics for names the checker could not resolve: an unknown function
 * block or program reference, a VAR_EXTERNAL without a matching global, an instruction on an
 * undeclared variable, and a jump to a label not found. Each entry method checks its arguments,
 * searches the application context or the instruction stream for near misses, and reports at most
 * one error of its own through the Reporter. AddDetails entries then point at what was found. The
 * shared private search walks every object for a same-named object and for exported globals, split
 * into uncommented and outcommented ones.
 */
using System;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using Rules = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations.Rules;
using Checker = PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Checker;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{
    /// <summary>
    /// Simple helper Miscellaneous.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class Helper
    {
        private const char CH_DOT = '.';

        #region position handling

        #region backward (not for Program FB VAR_EXTERNAL)

        /// <summary>
        /// Reports why stX could not be resolved. For a Task it is an unknown program, and null is
        /// returned. Otherwise the context is searched first with the flag false: a hit is reported
        /// as a forward function block type with a detail, and that provider is returned. Failing
        /// that, a hit on the search with true returns null with no message, and no hit at all
        /// gives the unknown-type error.
        /// </summary>
        internal static AbstractObjectProvider ErrorFBRefButNoFBTypeBackward(SafetyObjectType cobtype, string stX, IAppContextProvider appcontext, Reporter rep, IPositionProvider pos)
        {
            if (stX == null)
                throw new ArgumentNullException("stX");
            if (appcontext == null)
                throw new ArgumentNullException("appcontext");
            if (rep == null)
                throw new ArgumentNullException("rep");
            if (pos == null)
                throw new ArgumentNullException("pos");

            if (cobtype == SafetyObjectType.Task)
            {
                rep.UserError(pos, "A44_UnknownProgXInTask", stX);
                return null;
            }
            else
            {
	            AbstractObjectProvider opro;
	            opro = appcontext.FindFirstObjectAlternativeMatch(stX, false);
	            if (opro != null)
	            {
	                rep.UserError(pos, "L22c_ForwardFbTypeX", stX);
	                rep.AddDetails(opro.PPosONameOTypeOUseage, "_seeReferredFbtype");
	                return opro;
	            }
	            else
	            {
	                opro = appcontext.FindFirstObjectAlternativeMatch(stX, true);
	                if (opro != null)
	                    return null;
	                else
	                {
	                    rep.UserError(pos, "L22b_UnknownFbTypeX", stX);
	                    return null;
	                }
	            }
            }
        }

        /// <summary>
        /// Of the three search results only the third, an outcommented exported global with that
        /// name, is used; it is attached as a detail to the missing-variable error.
        /// </summary>
        internal static void ErrorNoVarForExternal(IAppContextProvider appcontext, Reporter rep, IPositionProvider pos, XIdentifier identVar)
        {
            IPositionProvider spare, ppSameid, ppGlobal;
            if (identVar == null)
                throw new ArgumentNullException("identVar");
            if (appcontext == null)
                throw new ArgumentNullException("appcontext");
            if (rep == null)
                throw new ArgumentNullException("rep");
            if (pos == null)
                throw new ArgumentNullException("pos");

            MyFindGlobalAlternativeMatches(appcontext, identVar, out spare, out ppSameid, out ppGlobal);
            rep.UserError(pos, "V14_LMMNoVarForExternalX", identVar.VisibleName);
            if (ppGlobal != null)
                rep.AddDetails(ppGlobal, "_seeDefinitionOfXIsCommented", identVar.VisibleName);
        }

        /// <summary>
        /// The most specific finding wins. An object with that name comes first, then an
        /// uncommented exported global used without VAR_EXTERNAL, else a plain not-defined error.
        /// For that error the detail prefers the declaration found locally for nVarRef over an
        /// outcommented global.
        /// </summary>
        internal static void ErrorInstructionOnUnknownNonblankVar(
			DeclarationCursor dcurLocal, IAppContextProvider appcontext, int nVarRef, 
			XIdentifier identRef, Reporter rep, IPositionProvider pos)
        {
            if (dcurLocal == null)
                throw new ArgumentNullException("dcurLocal");
            if (appcontext == null)
                throw new ArgumentNullException("appcontext");
            if (identRef == null)
                throw new ArgumentNullException("stVar");
            if (rep == null)
                throw new ArgumentNullException("rep");
            if (pos == null)
                throw new ArgumentNullException("pos");

            string stFullname = identRef.VisibleName;
            // Each dot-separated part must pass the identifier check, e.g. "a.b" checks "a" then
            // "b". The first failing part ends the method, so no lookup is done for malformed
            // text.
            string[] astIdent = stFullname.Split(CH_DOT);
            foreach (string stIdent in astIdent)
                if (!Checker.CheckVarOrLabelIdentifier(stIdent, rep, pos, "L01aef_I35_I41_LMMIdentifierExpectedX"))
                    return;

            IPositionProvider pp1 = null;
            // Moves a cursor obtained from GetNew rather than dcurLocal itself.
            DeclarationCursor dcur = (DeclarationCursor) dcurLocal.GetNew();
            if (dcur.MoveToVarnameID(nVarRef, true))
                pp1 = dcur;

            IPositionProvider ppObjectSameName, ppGlobalVar, ppGlobalVarOutcommented;
            MyFindGlobalAlternativeMatches(appcontext, identRef, out ppObjectSameName, out ppGlobalVar, out ppGlobalVarOutcommented);
            if (ppObjectSameName != null)
            {
                rep.UserError(pos, "L51b_ObjectXUsedLikeVariable", stFullname);
                rep.AddDetails(ppObjectSameName, "_seeDefinitionOfX", stFullname);
            }
            else if (ppGlobalVar != null)
            {
                rep.UserError(pos, "L52_AccessGlobalXWithoutExternal", stFullname);
                rep.AddDetails(ppGlobalVar, "_seeLMMSeeDeclarationX", stFullname);
            }
            else
            {
                rep.UserError(pos, "L51a_LMMIdentXNotDefined", stFullname);
                if (pp1 != null)
                    rep.AddDetails(pp1, "_seeDefinitionOfXIsCommented", stFullname);
                else if (ppGlobalVarOutcommented != null)
                    rep.AddDetails(ppGlobalVarOutcommented, "_seeDefinitionOfXIsCommented", stFullname);
            }
        }

        /// <summary>
        /// Scans the whole instruction stream of icurAll for label nLabelID. Because the opcode is
        /// compared in its uncommented form, outcommented labels match too and are kept in a
        /// separate variable.
        /// </summary>
        internal static void ErrorMissingForwardLabel(int nLabelID, string stLabel, InstructionCursor icurAll, Reporter rep, IPositionProvider pos)
        {
            if (icurAll == null)
                throw new ArgumentNullException("icurAll");
            if (stLabel == null)
                throw new ArgumentNullException("stLabel");
            if (rep == null)
                throw new ArgumentNullException("rep");
            if (pos == null)
                throw new ArgumentNullException("pos");

            if (!Checker.CheckVarOrLabelIdentifier(stLabel, rep, pos, "L01aef_I35_I41_LMMIdentifierExpectedX"))
                return;

            IPositionProvider ppForwardLabel = null, ppCommentedLabel = null;
            // The cursor is advanced before the first read. Each matching label overwrites the
            // previous one, so the last occurrence of each kind is the one reported.
            icurAll.MoveNext(true);
            while (icurAll.Valid)
            {
                Instruction instr = icurAll.PInstruction;
                if (instr.UncommentedOpcode == SafetyOpCodes.Label && instr.OpArg == nLabelID)
                    if (instr.OutCommented)
                        ppCommentedLabel = new PositionProvider(icurAll);
                    else
                        ppForwardLabel = new PositionProvider(icurAll);
                icurAll.MoveNext(true);
            }

            // An uncommented label that exists anywhere takes precedence and is reported with the
            // backward-jump key. An outcommented one only adds a detail to the no-such-label
            // error.
            if (ppForwardLabel != null)
            {
                rep.UserError(pos, "I76_plcopen_BackwardJumpToXForbidden", stLabel);
                rep.AddDetails(ppForwardLabel, "_seeDefinitionOfX", stLabel);
            }
            else if (ppCommentedLabel != null)
            {
                rep.UserError(pos, "I75_LMMNoSuchLabelX", stLabel);
                rep.AddDetails(ppCommentedLabel, "_seeDefinitionOfXIsCommented", stLabel);
            }
            else
            {
                rep.UserError(pos, "I75_LMMNoSuchLabelX", stLabel);
            }

        }

        /// <summary>
        /// Walks every object and fills up to three positions for identPath: an object whose name
        /// potentially matches, an uncommented exported global, and an outcommented exported
        /// global. Later objects overwrite earlier hits, so each out value holds the last one
        /// found, or null.
        /// </summary>
        private static void MyFindGlobalAlternativeMatches(IAppContextProvider appcontext, XIdentifier identPath, out IPositionProvider ppObjectSameName, out IPositionProvider ppGlobalVar, out IPositionProvider ppGlobalVarOutcommented)
        {
            ppObjectSameName = null;
            ppGlobalVar = null;
            ppGlobalVarOutcommented = null;

            ObjectCursor ocur = appcontext.AllObjects;
            ocur.MoveNext(true);
            while (ocur.Valid)
            {
                ICodeObject obj = ocur.PObject;

                if (ocur.PIdentifier.IsMatchingIec(Same.Potentially, identPath))
                    ppObjectSameName = new PositionProvider(ocur.PPosONameOTypeOUseage);

                // Declarations must not be reported twice.
                if (!ocur.PObject.FormatReport.ReportedMalformat && !ocur.PObject.FormatReport.EncounteredIncompatFwdNewCodes)
                {
                    // Only the first potentially matching declaration per object is examined, so a
                    // non-global first match hides a later global of the same name in that object.
                    DeclarationCursor dcur = new DeclarationCursor(ocur);
                    if (dcur.MoveToFirstMatchingIec(Same.Potentially, identPath, true))
                    {
                        DeclarationEntry centry = dcur.PEntry;
                        if (Rules.IecIsExportedGlobal(centry.Scope))
                        {
                            // A global with such a name
                            if (!centry.OutCommented)
                                ppGlobalVar = new PositionProvider(dcur);
                            else
                                ppGlobalVarOutcommented = new PositionProvider(dcur);
                        }
                    }
                }
                ocur.MoveNext(true);
            }
        }
        #endregion backward (not for Program FB VAR_EXTERNAL)
        #endregion position handling
    }
}
