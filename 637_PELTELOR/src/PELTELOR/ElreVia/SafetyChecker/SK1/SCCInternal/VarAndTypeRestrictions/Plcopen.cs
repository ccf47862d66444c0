/*
 * Decides whether a function block type may be referenced, whether FB instances must be called
 * exactly once, and whether a variable of a predefined type may be declared or accessed in a given
 * scope at the Basic or Extended safety level. The entry points pick a subset delta object for the
 * level and pass it to MyPredeftypeAllowsVar, which routes by type class to a per-type helper;
 * each helper maps declaration scope, definition scope and modifier to one subset check. Helpers
 * report through an error key: null means allowed, and the boolean results are derived from that
 * key.
 */
using System;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;

using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;       // ReservedNames.ClassifyReservedFbName()
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas;  // delta checks
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;     // InternalLogicErrorException

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions {    /*ExactNamespace*/

[ConditionalActivateMessages("AP.Safety")]      // logging and assertions not needed in checker
    internal static class Plcopen
    {
        /// <summary>
        /// Standard FB names accepted at every level, with or without the SF_ prefix.
        /// </summary>
        private static readonly string[]
                    BASIC_STD_FBS = {"CTU", "CTD", "CTUD", "TON", "TOF", "TP"};

        /// <summary>
        /// Standard FB names accepted only when the extended subset is active.
        /// </summary>
        private static readonly string[]
                    EXTENDED_NONBASIC_STD_FBS = {"SR", "RS", "F_TRIG", "R_TRIG"};

        internal static bool MustCallInstancesExactlyOnce (AbstractObjectProvider oproInstType)
        {
            bool                    ret;

            // A null provider yields false; otherwise only the Callonce usage in the object's meta
            // info makes it true.
            ret = oproInstType != null && oproInstType.PObject.ObjectMetaInfo.Useage == SafetyUseage.Callonce;

            return ret;
        }

        internal static bool FbtyperefAllowed (bool bExtended, string stFBType)
        {
            string          stType;
            string          stStd;
            
            if(stFBType == null)
                throw new ArgumentNullException("stFBType");

            // Upper-cased copy so the table lookups below ignore case.
            stType = stFBType.ToUpperInvariant();

            // user-defined FB?
            if(!ReservedNames.ClassifyReservedFbName(stFBType, out stStd))
                return true;
            
            // std FB?
            if(Array.Find(BASIC_STD_FBS, stType.Equals) != null)
                return true;
            if(Array.Find(EXTENDED_NONBASIC_STD_FBS, stType.Equals) != null)
                return bExtended;
            
            // std FBs with prefix SF_:
            if(stType.StartsWith("SF_"))
            {
                if(Array.Find(BASIC_STD_FBS, stType.Substring("SF_".Length).Equals) != null)
                    return true;
                if(Array.Find(EXTENDED_NONBASIC_STD_FBS, stType.Substring("SF_".Length).Equals) != null)
                    return bExtended;
            }
            
            // Reserved names that match neither table, with or without the prefix, are refused.
            return false;
        }
        internal static bool PredeftypeAllowsExtendedImportOfGlobal (ScopeModifier modGlob, TypeClass tc)
        {
            FullScope               scGlob;
            string                  errkey;
            bool                    bAllowed;

            // Models an external declaration that imports a global defined with modGlob, checked
            // as a declaration against the extended subset; the error key is discarded.
            scGlob = new FullScope(ScopeBase.VAR_GLOBAL, modGlob);
            bAllowed = MyPredeftypeAllowsVar(ExtendedVarTypes.Delta, VarUse.Decl, ScopeBase.VAR_EXTERNAL, scGlob, tc, out errkey);
            
            return bAllowed;
        }

        internal static bool PredeftypeAllowsVarUse (SafetyCodeLevel level, VarUse use, IScopeProvider scope, TypeClass tcEffective, out string outErrkeyVarXTypeT)
        {
            bool                    bAllowed;

            if(scope == null)
                throw new ArgumentNullException("scope");

            // Levels other than Basic and Extended impose no type restriction and report no key.
            switch(level)
            {
            case SafetyCodeLevel.Basic:
                bAllowed = MyPredeftypeAllowsVar(BasicVarTypes.Delta, use, scope.PDecl.BaseScope, scope.PDefn, tcEffective, out outErrkeyVarXTypeT);
                break;
            case SafetyCodeLevel.Extended:
                bAllowed = MyPredeftypeAllowsVar(ExtendedVarTypes.Delta, use, scope.PDecl.BaseScope, scope.PDefn, tcEffective, out outErrkeyVarXTypeT);
                break;
            default:
                bAllowed = true;
                outErrkeyVarXTypeT = null;
                break;
            }

            return bAllowed;
        }
        
        private static bool MyPredeftypeAllowsVar (_3S.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas.ISubsetVarTypes subset, VarUse use, ScopeBase scopeDecl, FullScope scopeDefn, TypeClass tcEffective, out string outErrkeyVarXTypeT)
        {
            bool                    bAllowed;

            // A SUB entry that is being declared, or a non-SUB entry that is only used, passes
            // without a type check, so the type rules apply only to non-SUB declarations and to
            // uses through SUB. For example, VAR_SUB with VarUse.Decl gives true == true, so the
            // key is null.
            if((scopeDecl == ScopeBase.VAR_SUB) == (use == VarUse.Decl))
                outErrkeyVarXTypeT = null;
            else
            switch(tcEffective)
            {
            // BOOL and SAFEBOOL are accepted in every scope.
            case TypeClass.BOOL:
            case TypeClass.SAFEBOOL:
                outErrkeyVarXTypeT = null;      // allowed
                break;
            case TypeClass.INT:
            case TypeClass.SAFEINT:
            case TypeClass.DINT:
            case TypeClass.SAFEDINT:
                MyIntDintAllowsVar(subset, scopeDecl, scopeDefn.Modifier, out outErrkeyVarXTypeT);
                break;
            case TypeClass.TIME:
            case TypeClass.SAFETIME:
                MyTimeAllowsVar(subset, use, scopeDecl, scopeDefn.BaseScope, scopeDefn.Modifier, out outErrkeyVarXTypeT);
                break;
            case TypeClass.WORD:
            case TypeClass.SAFEWORD:
                MyWordAllowsVar(subset, scopeDecl, scopeDefn.BaseScope, scopeDefn.Modifier, out outErrkeyVarXTypeT);
                break;
            case TypeClass.BYTE:
            case TypeClass.SAFEBYTE:
            case TypeClass.DWORD:
            case TypeClass.SAFEDWORD:
                MyByteDwordAllowsVar(subset, scopeDecl, scopeDefn.BaseScope, scopeDefn.Modifier, out outErrkeyVarXTypeT);
                break;
            // A type class without a case here is an internal error, not a user diagnostic.
            default:
                throw new InternalLogicErrorException(CodesClass.PredefTypes);
            }
            // Allowed exactly when the chosen helper left no error key.
            bAllowed = outErrkeyVarXTypeT == null;

            return bAllowed;
        }
        private static void MyIntDintAllowsVar (_3S.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas.ISubsetVarTypes subset, ScopeBase scopeDecl, ScopeModifier modDefn, out string outErrkeyVarXTypeT)
        {
            bool                    bReadonly;

            // Only a CONSTANT definition counts as read-only for the subset check.
            bReadonly = modDefn == ScopeModifier.CONSTANT;
            // Access through SUB to INT or DINT is allowed without a check; only non-SUB
            // declarations are checked.
            if(scopeDecl == ScopeBase.VAR_SUB)
                outErrkeyVarXTypeT = null;
            else
                outErrkeyVarXTypeT = subset.ChkNumericVarNonsubDecl(bReadonly);
        }
        private static void MyTimeAllowsVar (_3S.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas.ISubsetVarTypes subset, VarUse use, ScopeBase scopeDecl, ScopeBase scopeDefn, ScopeModifier modDefn, out string outErrkeyVarXTypeT)
        {
            bool                    bReadonly;
            bool                    bSubAccess;

            bReadonly = modDefn == ScopeModifier.CONSTANT;
            switch(scopeDecl)
            {
            case ScopeBase.VAR_EXTERNAL:
            case ScopeBase.VAR_GLOBAL:
            case ScopeBase.VAR_GLOBAL_OUTSIGN:
                // Globals mapped to I/O get their own check, regardless of CONSTANT.
                if(modDefn == ScopeModifier.IOIN || modDefn == ScopeModifier.IOOUT)
                    outErrkeyVarXTypeT = subset.ChkTimeVarGlobalAtIO();
                else
                    outErrkeyVarXTypeT = subset.ChkTimeVarGlobalNonIO(bReadonly);
                break;
            case ScopeBase.VAR:
                outErrkeyVarXTypeT = subset.ChkTimeVarLocal(bReadonly);
                break;
            // A TIME input declared in the block itself is allowed.
            case ScopeBase.VAR_INPUT:
                outErrkeyVarXTypeT = null;
                break;
            case ScopeBase.VAR_STATIC:
            case ScopeBase.VAR_OUTPUT:
            case ScopeBase.VAR_IN_OUT:
                outErrkeyVarXTypeT = subset.ChkTimeVarForbiddenScope;
                break;
            case ScopeBase.VAR_SUB:
                // MyPredeftypeAllowsVar never routes a SUB declaration here, so reaching this is
                // an internal error.
                if(use == VarUse.Decl)
                    throw new InternalLogicErrorException();
                // Only a constant assignment to an input pin counts as sub access for the input
                // check.
                bSubAccess = use == VarUse.ConstInputAssign;
                switch(scopeDefn)
                {
                case ScopeBase.VAR_OUTPUT:
                    outErrkeyVarXTypeT = subset.ChkTimeVarAccessOutput(bReadonly);
                    break;
                case ScopeBase.VAR_INPUT:
                    outErrkeyVarXTypeT = subset.ChkTimeVarAccessInput(bSubAccess);
                    break;
                // Through SUB, TIME is checked only for elements defined as inputs or outputs; any
                // other definition scope throws.
                default:
                    throw new InternalLogicErrorException();
                }
                break;
            default:
                throw new InternalLogicErrorException(CodesClass.Scopes);
            }
        }
        private static void MyWordAllowsVar (_3S.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas.ISubsetVarTypes subset, ScopeBase scopeDecl, ScopeBase scopeDefn, ScopeModifier modDefn, out string outErrkeyVarXTypeT)
        {
            bool                    bReadonly;

            switch(scopeDecl)
            {
            // WORD outputs declared here need no check.
            case ScopeBase.VAR_OUTPUT:
                outErrkeyVarXTypeT = null;
                break;
            case ScopeBase.VAR_SUB:
                // Reading a sub-element defined as an output is allowed; other definition scopes
                // go through the input-access check.
                if(scopeDefn == ScopeBase.VAR_OUTPUT)
                    outErrkeyVarXTypeT = null;
                else
                    outErrkeyVarXTypeT = subset.ChkWordVarAccessInput();
                break;
            case ScopeBase.VAR:
                bReadonly = modDefn == ScopeModifier.CONSTANT;
                outErrkeyVarXTypeT = subset.ChkWordVarLocal(bReadonly);
                break;
            case ScopeBase.VAR_EXTERNAL:
            case ScopeBase.VAR_GLOBAL:
            case ScopeBase.VAR_GLOBAL_OUTSIGN:
                // A global-family declaration whose definition is itself external passes.
                // Otherwise, I/O-mapped ones are checked with a flag that is true only for IOOUT,
                // and the rest are checked by read-only status.
                if(scopeDefn == ScopeBase.VAR_EXTERNAL)
                    outErrkeyVarXTypeT = null;
                else
                if(modDefn == ScopeModifier.IOIN || modDefn == ScopeModifier.IOOUT)
                    outErrkeyVarXTypeT = subset.ChkWordVarGlobalAtIO(modDefn == ScopeModifier.IOOUT);
                else
                {
                    bReadonly = modDefn == ScopeModifier.CONSTANT;
                    outErrkeyVarXTypeT = subset.ChkWordVarGlobalNonIO(bReadonly);
                }
                break;
            case ScopeBase.VAR_INPUT:
                outErrkeyVarXTypeT = subset.ChkWordVarOwnInput();
                break;
            case ScopeBase.VAR_STATIC:
            case ScopeBase.VAR_IN_OUT:
                // Static and in-out WORD variables get the subset's forbidden-scope key directly,
                // with no check call.
                outErrkeyVarXTypeT = subset.ChkWordVarForbiddenScope;
                break;
            default:
                throw new InternalLogicErrorException(CodesClass.Scopes);
            }
        }
        private static void MyByteDwordAllowsVar (_3S.ElreVia.SafetyChecker.SK1.SCCInternal.SubsetDeltas.ISubsetVarTypes subset, ScopeBase scopeDecl, ScopeBase scopeDefn, ScopeModifier modDefn, out string outErrkeyVarXTypeT)
        {
            bool                    bAtIO;

            // Both IOIN and IOOUT count as mapped to I/O.
            bAtIO = modDefn == ScopeModifier.IOIN || modDefn == ScopeModifier.IOOUT;
            if(scopeDecl == ScopeBase.VAR_SUB)
                outErrkeyVarXTypeT = subset.ChkByteDwordVarAccessSub();
            else
                outErrkeyVarXTypeT = subset.ChkByteDwordVarNonsubDecl(bAtIO);
        }
    }
}
