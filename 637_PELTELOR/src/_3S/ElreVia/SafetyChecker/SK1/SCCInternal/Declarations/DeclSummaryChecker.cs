/*
 * Reports findings about declarations in safety code objects. One check looks at how many
 * effective and commented-out user declarations a declaration part holds. Two cursor-driven passes
 * look for unused or write-only variables. The local pass skips declarations that
 * Rules.IecIsExportedGlobal accepts, and the global pass handles only those, minus SYSONLY ones.
 * Because the two filters are complementary, a declaration is judged by at most one pass. Both
 * passes hand each remaining declaration to MyCheckUseless, which decides using the first read,
 * write and callee uses recorded in its attributes and the access its scope demands.
 */
using System;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Global;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations
{
    [ConditionalActivateMessages("AP.Safety")]
    static internal class DeclSummaryChecker
    {
        /// <summary>
        /// Throws on a null provider, reporter or params. Every message here is reported at the
        /// position of the declaration part.
        /// </summary>
        static internal void CheckDeclarationPartSummary(
            AbstractObjectProvider opro,
            int nEffectiveUserDeclarations,
            int nOutcommentedDeclarations,
            Reporter rep,
            CheckerParams chkparms)
        {
            if (opro == null) throw new ArgumentNullException("opro");
            if (rep == null) throw new ArgumentNullException("rep");
            if (chkparms == null) throw new ArgumentNullException("chkparms");

            var di = opro.PObject;
            var mi = di.ObjectMetaInfo;
            var p = opro.PPosDeclpart;

            string msg;

            // With no declarations at all, a task gets an error and any other object type gets a
            // warning, both only if the rules ask for it. The commented-out warning sits in the
            // else branch, and it cannot fire when the total is zero anyway.
            if (nEffectiveUserDeclarations + nOutcommentedDeclarations == 0
                && Global.Rules.WarnNoUserDeclarationsAtAll(opro, out msg))
            {
                if (mi.Type == SafetyObjectType.Task)
                    rep.UserError(p, msg, mi.ObjectName);
                else
                    rep.UserWarning(Warn.NoEffect, p, msg, mi.ObjectName);
            }
            else
            {
                string msg2;

                if (nOutcommentedDeclarations > 0
                    && Global.Rules.WarnOutcommentedDeclarations(mi.Type, out msg2))
                {
                    rep.UserWarning(Warn.Outcommented, p, msg2, nOutcommentedDeclarations);
                }
            }

            // Runs regardless of the branches above. A MaxNumUserDeclarations of zero or less
            // disables the limit. Example: 12 effective declarations with a limit of 10 warns with
            // 12 and 10. Commented-out declarations are not counted.
            if (Global.Rules.WarnObjectLimits(mi.Level, opro.PIsLibraryElement)
                && chkparms.MaxNumUserDeclarations > 0
                && nEffectiveUserDeclarations > chkparms.MaxNumUserDeclarations) 
            {
                rep.UserWarning(Warn.UserLimit, p, "V01wL_NDeclarationsExceedLimitOfM",
                    nEffectiveUserDeclarations, chkparms.MaxNumUserDeclarations);
            }
        }

        /// <summary>
        /// Objects at Implicit or External level are skipped entirely.
        /// </summary>
        static internal void CheckUselessLocalDeclarations(
            DeclarationCursor dcur,
            IUserReporter rep)
        {
            if (dcur == null) throw new ArgumentNullException("dcur");
            if (rep == null) throw new ArgumentNullException("rep");

            if (dcur.ContextObjectMetaInfo.Level == SafetyCodeLevel.Implicit
                || dcur.ContextObjectMetaInfo.Level == SafetyCodeLevel.External) 
            {
                return;
            }

            // The cursor must be advanced once before the first Valid test. The loop ends when it
            // is no longer valid.
            dcur.MoveNext(false);
            while (dcur.Valid) {
                if (Rules.IecIsExportedGlobal(dcur.PDecl)) {
                    // global or retain in CFC program => false positive
                } else {
                    MyCheckUseless(dcur, rep);
                }
                dcur.MoveNext(false);
            }
        }

        static internal void CheckUselessGlobalDeclarations(
            DeclarationCursor dcur,
            IUserReporter rep)
        {
            if (dcur == null) throw new ArgumentNullException("dcur");
            if (rep == null) throw new ArgumentNullException("rep");

            dcur.MoveNext(false);
            while (dcur.Valid) {
                if (!Rules.IecIsExportedGlobal(dcur.PDecl)) {
                    // local or retain non CFC program => false positive
                } else {
                    // SYSONLY globals produce no usage message here.
                    if (dcur.PDecl.Modifier == ScopeModifier.SYSONLY) {
                        // C01hA_ScopeModInvalidOnDeclY. No safety message.
                    } else {
                        MyCheckUseless(dcur, rep);
                    }
                }
                dcur.MoveNext(false);
            }
        }

        /// <summary>
        /// Works on the provider that the cursor passes in, so it reads the declaration currently
        /// under the cursor.
        /// </summary>
        static private void MyCheckUseless(
            AbstractDeclarationProvider dpro,
            IUserReporter rep)
        {
            var da = dpro.PAttribs;
            // A never-called instance whose type must be called exactly once is an error.
            // Otherwise a warning is given only when there is no read, write or call at all. The
            // early return keeps elementary rules off instances.
            if (!da.PIsElementary) {
                // FB instances

                if (da.FirstCalleeUse == null
                    && Plcopen.MustCallInstancesExactlyOnce(da.PInsttype)) 
                {
                    rep.UserError(dpro, "I03_plcopen_VarXCallonceFbYRequiresCall",
                                  dpro.PVarname, dpro.PTypename);
                } else if (da.FirstReadUse == null
                        && da.FirstLValueUse == null 
                        && da.FirstCalleeUse == null) 
                {
                    rep.UserWarning(Warn.UnusedVar, dpro,
                                    "I13WU_UselessVar_XNoCallNoPass", 
                                    dpro.PVarname);
                }
                return;
            }

            if (da.IsGlobalWithImports || da.FirstCalleeUse != null) {
                // false positive
                // Note: in CFC programs, ops of connections to "local"
                // variables end also up in CalleeUses. So a warning "Y is
                // declared, but not used" in a "normal" program turns up as a 
                // "write-only" warning in this program variant.
                // We therefore cannot check FirstCalleeUse on non-global
                // variables.
                return;
            }

            // Both access calls write into msg, and its text is discarded.
            string msg; // not evaluated
            var reac = RestrictAccess.ReadableByScope(ReadType.OperandTree, da, out msg);
            var wacc = RestrictAccess.NormalAssignableByScope(dpro.ContextObjectMetaInfo.Level, da, out msg);

            // The read check comes first. A variable never read where its scope requires reading
            // is reported as never used or as assigned but never read. The write branch is only
            // reached when reads exist or are not required.
            if (da.FirstReadUse == null && reac == Access.WRequired) {
                if (da.FirstLValueUse == null) {
                    rep.UserWarning(Warn.UnusedVar, dpro,
                                    "I13WU_UselessVar_DeclaredXNeverUsed",
                                    dpro.PVarname);
                } else {
                    rep.UserWarning(Warn.UnusedVar, dpro,
                                    "I13WU_UselessVar_XAssignedButNeverRead",
                                    dpro.PVarname);
                }
            } else if (da.FirstLValueUse == null && wacc == Access.WRequired) {
                // Never read and never written gives the same never-used message as above.
                if (da.FirstReadUse == null) {
                    rep.UserWarning(Warn.UnusedVar, dpro,
                                    "I13WU_UselessVar_DeclaredXNeverUsed",
                                    dpro.PVarname);
                } else {
                    Encode codes;
                    bool detect;
                    // Read but never assigned: CONSTANT is suggested when the declaration is
                    // NORMAL, CONSTANT is allowed for its base scope at this level, and the
                    // definition's modifier matches CONSTANT at Extended level.
                    if (dpro.PDecl.Modifier == ScopeModifier.NORMAL
                        && RestrictModifiers.IsScopeModifierAllowed(dpro.PDecl.BaseScope, ScopeModifier.CONSTANT,
                                                                    dpro.ContextObjectMetaInfo.Level, out msg, out codes)
                        && Rules.IecImportMatchesModifier(SafetyCodeLevel.Extended, 
                                                          ScopeModifier.CONSTANT, dpro.PDefn.Modifier, out msg)
                        ) 
                    {
                        // condition fulfilled for import declarations in task conf. 
                        rep.UserWarning(Warn.UnusedVar, dpro,
                                        "I13WU_UselessVar_ValueOfXNeverChangedShouldBeConst",
                                        dpro.PDecl.ToString(), dpro.PVarname);
                    } else {
                        // Otherwise the message states that the scope requires an assignment,
                        // naming the declaration text and the variable.
                        rep.UserWarning(Warn.UnusedVar, dpro,
                                        "I13WU_UselessVar_ScopeXVarYRequiresAssign",
                                        dpro.PDecl.ToString(), dpro.PVarname);
                    }
                }
            }
        }
    }
}
