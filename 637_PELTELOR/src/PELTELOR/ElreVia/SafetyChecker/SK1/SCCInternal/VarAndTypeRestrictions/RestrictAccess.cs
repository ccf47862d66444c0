/*
 * Decides by scope what reading or assigning a variable may do, returning an Access value with an
 * optional error key. Each scope provider supplies a declaration scope (PDecl) and a definition
 * scope (PDefn); a VAR_SUB declaration takes the definition scope as its effective one.
 * AssignableByScope merges three partial verdicts, one from base scopes or input-pin rules and one
 * for each modifier, into a single result in which forbidding outranks requiring. ReadableByScope
 * works from scopes alone, and SubMissesVisibleElement also depends on the safety level.
 */
using System;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;     // InternalLogicErrorException

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions {    /*ExactNamespace*/
[ConditionalActivateMessages("AP.Safety")]      // logging and assertions not needed in checker
    internal static class RestrictAccess
    {
        internal static bool SubMissesVisibleElement (IScopeProvider scope, SafetyCodeLevel level)
        {
            bool                    ret;

            if(scope == null)
                throw new ArgumentNullException("scope");

            // 'Become SUB' not allowed in call context because funcs/FBs as variables need 'real' name.
            // Above-call context writable+readable due to the same InnOut/Out namespace at parent.
            if(scope.PDecl.BaseScope == ScopeBase.VAR_SUB)
            switch(scope.PDefn.BaseScope)
            {
            case ScopeBase.VAR_INPUT:
            case ScopeBase.VAR_OUTPUT:
            case ScopeBase.VAR_IN_OUT:
                ret = scope.PDefn.Modifier == ScopeModifier.SYSONLY && (level == SafetyCodeLevel.Basic || level == SafetyCodeLevel.Extended);
                break;
            default:
                ret = true;
                break;
            }else
                ret = false;

            return ret;
        }

        internal static bool ScopeAllowsAssignTwoPlaces (FullScope scope, out string errkeyVarX)
        {
            // The key is set whatever the result, so it only matters when false is returned, which
            // happens only for an IOOUT scope.
            errkeyVarX = "I12_iso_MappedOutputXAssignedTwoPlaces";  // plCOPEN: min 2 ed+amd, min extended
            return scope.Modifier != ScopeModifier.IOOUT;           // whether to combine
        }

        internal static Access ReadableByScope (ReadType readtype, IScopeProvider scope, out string errkeyElemXOfY)
        {
            Access                  ret;

            if(scope == null)
                throw new ArgumentNullException("scope");

            // Output pins of a call can be read only for elements defined as VAR_OUTPUT but
            // declared elsewhere; the key is set on both outcomes.
            if(readtype == ReadType.CallOutPin)
            {
                errkeyElemXOfY = "I67a_L54_L59_LMMXIsNoOutputOfY";
                if(scope.PDefn.BaseScope == ScopeBase.VAR_OUTPUT && scope.PDecl.BaseScope != ScopeBase.VAR_OUTPUT)  // 'Become VAR_OUTPUT' is allowed
                    ret = Access.OkOptional;                        // combinable with [CONDITION]
                else
                    ret = Access.EForbidden;
                return ret;
            }

            // For other reads the declaration scope decides, and SUB falls through to its
            // definition scope.
            errkeyElemXOfY = null;
            switch(scope.PDecl.BaseScope)
            {
            case ScopeBase.VAR_INPUT:
                // Own inputs, locals, statics and globals yield WRequired with no key.
                ret = Access.WRequired;
                break;
            case ScopeBase.VAR_OUTPUT:
                ret = Access.OkOptional;                // combinable with [CONDITION]
                break;
            case ScopeBase.VAR_IN_OUT:
                errkeyElemXOfY = "V10a_plcopen_AcceessInOutXForbidden";
                ret = Access.EForbidden;
                break;
            case ScopeBase.VAR_SUB:
                switch(scope.PDefn.BaseScope)    // effective scope of a 'become' variable
                {
                case ScopeBase.VAR_INPUT:
                    errkeyElemXOfY = "L54_iec_InputXAccessOutsideCallOfY";
                    ret = Access.EForbidden;
                    break;
                case ScopeBase.VAR_OUTPUT:                                              // combinable with [CONDITION]
                    ret = Access.OkOptional;
                    break;
                case ScopeBase.VAR_IN_OUT:
                    errkeyElemXOfY = "V10a_plcopen_AcceessInOutXForbidden";
                    ret = Access.EForbidden;
                    break;
                // Through SUB, anything not defined as input, output or in-out cannot be read as
                // an element.
                default:
                    errkeyElemXOfY = "I67a_L54_L59_LMMXIsNoOutputOfY";
                    ret = Access.EForbidden;                                            // forbidden by iec.
                    break;
                }
                break;
            case ScopeBase.VAR_EXTERNAL:
                // An external mapped to an I/O output yields OkOptional; other externals yield
                // WRequired.
                ret = scope.PDefn.Modifier == ScopeModifier.IOOUT
                ?   Access.OkOptional
                :   Access.WRequired;
                break;
            case ScopeBase.VAR_STATIC:
            case ScopeBase.VAR:
            case ScopeBase.VAR_GLOBAL:
            case ScopeBase.VAR_GLOBAL_OUTSIGN:
                ret = Access.WRequired;
                break;
            default:
                throw new InternalLogicErrorException(CodesClass.Scopes);
            }

            return ret;
        }
        internal static Access NormalAssignableByScope (SafetyCodeLevel level, IScopeProvider scope, out string errkeyElemXOfY)
        {
            return AssignableByScope(AssignType.ToNormalTarget, level, scope, out errkeyElemXOfY);
        }
        internal static Access AssignableByScope (AssignType assigntype, SafetyCodeLevel level, IScopeProvider scope, out string errkeyElemXOfY)
        {
            string                  errkeyDefnScope;    // context-specific error key and
            string                  errkeyDeclmod;      // final VarX key combined if any
            string                  errkeyVarx;
            Access                  accInput;
            Access                  accDeclmod;
            Access                  accVarxmod;
            Access                  accRet;
            
            if(scope == null)
                throw new ArgumentNullException("scope");
            
            // Call input pins are judged by the definition scope and the level; any other
            // assignment is judged by the declaration and definition base scopes.
            accInput = assigntype != AssignType.CallInPin
            ?       MyNormalAssignableByBaseScope(scope.PDecl.BaseScope, scope.PDefn.BaseScope, out errkeyDefnScope)
            :       InputAssignableByDefnScope(level, scope.PDefn.BaseScope, out errkeyDefnScope);
            accDeclmod = MyWriteableByDeclOrDefnModifier(level, scope.PDecl.Modifier, out errkeyDeclmod);
            accVarxmod = MyWriteableByDeclOrDefnModifier(level, scope.PDefn.Modifier, out errkeyVarx);

            // Precedence: a forbidding scope comes first, then the definition modifier, then the
            // declaration modifier; only when none forbids does a WRequired from the scope win.
            // For example, a NORMAL VAR_OUTPUT gives WRequired from the scope and OkOptional from
            // both modifiers, so the result is WRequired with a null key.
            if(accInput == Access.EForbidden)
            {
                errkeyElemXOfY = errkeyDefnScope;
                accRet = Access.EForbidden;
            }else if(accVarxmod == Access.EForbidden)
            {
                errkeyElemXOfY = errkeyVarx;
                accRet = Access.EForbidden;
            }else if(accDeclmod == Access.EForbidden)
            {
                errkeyElemXOfY = errkeyDeclmod;
                accRet = Access.EForbidden;
            }else if(accInput == Access.WRequired)
            {
                errkeyElemXOfY = errkeyDefnScope;
                accRet = Access.WRequired;
            }else if(accVarxmod == Access.WRequired || accDeclmod == Access.WRequired)
            {
                throw new InternalLogicErrorException();
            }else
            {
                // Reached only when all three verdicts are OkOptional.
                errkeyElemXOfY = null;  // can't get wrong for cop semantics
                accRet = Access.OkOptional;
            }

            return accRet;
        }

        internal static Access InputAssignableByDefnScope (SafetyCodeLevel level, ScopeBase scopeDefn, out string errkeyElemXOfY)
        {
            Access                  accRet;

            errkeyElemXOfY = null;
            switch(scopeDefn)
            {
            case ScopeBase.VAR_INPUT:
                accRet = Access.OkOptional;     // CONSTANT-ness is part of formal parameter type
                break;
            case ScopeBase.VAR_IN_OUT:          // loose until 'disable implicit read & assign'
                // At the Implicit level an in-out pin yields WRequired; at other levels it is
                // forbidden and the key stays null.
                accRet = level == SafetyCodeLevel.Implicit ? Access.WRequired : Access.EForbidden;
                break;
            case ScopeBase.VAR_STATIC:
            case ScopeBase.VAR_EXTERNAL:
            case ScopeBase.VAR:
            case ScopeBase.VAR_OUTPUT:
            case ScopeBase.VAR_SUB:
            case ScopeBase.VAR_GLOBAL:
            case ScopeBase.VAR_GLOBAL_OUTSIGN:
                // None of these scopes is an input, so binding one at a call input pin is
                // forbidden.
                errkeyElemXOfY = "I66a_L59_LMMXIsNoInputOfY";
                accRet = Access.EForbidden;
                break;
            default:
                throw new InternalLogicErrorException(CodesClass.Scopes);
            }

            return accRet;
        }

        private static Access MyNormalAssignableByBaseScope (ScopeBase scopeDecl, ScopeBase scopeDefn, out string errkeyElemXOfY)
        {
            Access                  acc;

            errkeyElemXOfY = null;
            switch(scopeDecl)
            {
            // Own inputs are never assignable in a normal assignment.
            case ScopeBase.VAR_INPUT:
                errkeyElemXOfY = "I71_I72_I73b_LMMXIsNoLValue";
                acc = Access.EForbidden;
                break;
            case ScopeBase.VAR_OUTPUT:
                acc = Access.WRequired;
                break;
            case ScopeBase.VAR_IN_OUT:
                errkeyElemXOfY = "V10a_plcopen_AcceessInOutXForbidden";
                acc = Access.EForbidden;
                break;
            // Every SUB path is forbidden; only the key differs, with inputs and in-outs of the
            // instance getting their own key.
            case ScopeBase.VAR_SUB:
                switch(scopeDefn)    // effective scope of a 'become' variable
                {
                case ScopeBase.VAR_INPUT:
                case ScopeBase.VAR_IN_OUT:
                    errkeyElemXOfY = "I73a_iec_FbinstInputOutsideOfCall_LMMXIsNoLValue";
                    acc = Access.EForbidden;
                    break;
                case ScopeBase.VAR_OUTPUT:
                default:
                    errkeyElemXOfY = "I71_I72_I73b_LMMXIsNoLValue";
                    acc = Access.EForbidden;
                    break;
                }
                break;
            case ScopeBase.VAR_STATIC:
            case ScopeBase.VAR_EXTERNAL:
            case ScopeBase.VAR:
            case ScopeBase.VAR_GLOBAL:
            case ScopeBase.VAR_GLOBAL_OUTSIGN:
                // These scopes, like VAR_OUTPUT, yield WRequired with no key.
                acc = Access.WRequired;
                break;
            default:
                throw new InternalLogicErrorException(CodesClass.Scopes);
            }

            return acc;
        }
        private static Access MyWriteableByDeclOrDefnModifier (SafetyCodeLevel level, ScopeModifier modToWrite, out string errkeyVarX)
        {
            Access                  acc;

            errkeyVarX = null;
            switch(modToWrite)
            {
            case ScopeModifier.CONSTANT:
                errkeyVarX = "I71_I72_I73b_LMMXIsNoLValue";
                acc = Access.EForbidden;
                break;
            case ScopeModifier.IOIN:
                errkeyVarX = "I71_I72_I73b_LMMXIsNoLValue";
                // The key is set even when the Implicit level turns IOIN into WRequired.
                acc = (level == SafetyCodeLevel.Implicit) ? Access.WRequired : Access.EForbidden;
                break;
            case ScopeModifier.NORMAL:
            case ScopeModifier.IOAPI:
            case ScopeModifier.SYSONLY:
                acc = Access.OkOptional;
                break;
            case ScopeModifier.IOOUT:
                // IOOUT never forbids but always requires a write, and carries a key for a mapped
                // output that is never written.
                errkeyVarX = "I13WU_UnusedVar_IooutXMappedNotWritten";
                acc = Access.WRequired;
                break;
            default:
                throw new InternalLogicErrorException(CodesClass.Scopes);
            }

            return acc;
        }
    }
}
