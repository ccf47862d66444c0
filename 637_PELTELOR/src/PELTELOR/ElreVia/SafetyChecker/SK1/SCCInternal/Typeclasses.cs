/*
 * Classifies predefined TypeClass values and maps them between standard and safe variants by
 * treating SAFEBOOL as a flag: ToStandard clears its bits, ToSafe sets them, and IsSafe tests
 * them. The IsAny* and IsSigned predicates first pass through ToStandard, so a safe type and its
 * standard counterpart get the same answer. User-defined and unresolved classes are left unchanged
 * by both mappings and are never safe.
 */
using System;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal {    /*ExactNamespace*/
[ConditionalActivateMessages("AP.Safety")]      // logging and assertions not needed in checker
    internal static class Typeclasses {
        internal const string       TYPENAME_UNRESOLVED_VARREF = "(unresolved)";

        /// <summary>
        /// Predefined means anything except UserdefType and UnresolvedVarRef; every other helper
        /// here relies on this split.
        /// </summary>
        internal static bool IsPredefType(TypeClass tc)
        {
            bool                    bOk = tc != TypeClass.UserdefType && tc != TypeClass.UnresolvedVarRef;
            return bOk;
        }

        internal static bool ConversionPreservesBits(TypeClass tcFrom, TypeClass tcTo)
        {
            int                     iTypeWidthFrom;
            int                     iTypeWidthTo;

            // Only predefined classes are compared by their bits below, so others throw instead.
            if(!IsPredefType(tcFrom))
                throw new ArgumentOutOfRangeException("tcFrom");
            if(!IsPredefType(tcTo))
                throw new ArgumentOutOfRangeException("tcTo");

            // Keeps bits 5 to 7 of each enum value as the width. For example, masked values 0x20
            // and 0x40 give true from 0x20 to 0x40 and false back, and equal widths give true.
            iTypeWidthFrom = (int)tcFrom      & (int)0xE0;
            iTypeWidthTo   = (int)tcTo        & (int)0xE0;

            return iTypeWidthFrom<=iTypeWidthTo;
        }
        internal static TypeClass ToStandard (TypeClass tc)
        {
            return !IsPredefType(tc)
            ?       tc
            :       tc & ~TypeClass.SAFEBOOL;
        }
        internal static TypeClass ToSafe (TypeClass tc)
        {
            return !IsPredefType(tc)
            ?       tc
            :       ToStandard(tc) | TypeClass.SAFEBOOL;
        }
        internal static TypeClass SafetyGenericBool (TypeClass tcGuard)
        {
            // Generic<Bool> is SAFEBOOL at safe guard, BOOL outside.
            return (TypeClass)   (IsSafe(tcGuard) ? TypeClass.SAFEBOOL : TypeClass.BOOL);
        }
        internal static TypeClass SafetyGeneric (TypeClass tcGuard, TypeClass tc)
        {
            TypeClass               tcRet;

            // The guard alone decides which variant of tc is returned; a non-predefined tc comes
            // back unchanged either way.
            tcRet = IsSafe(tcGuard) ? ToSafe(tc) : ToStandard(tc);

            return tcRet;
        }
        internal static bool IsSafe (TypeClass tc)
        {
            return !IsPredefType(tc)
            ?       false
            :       (tc & TypeClass.SAFEBOOL) != 0;
        }
        internal static bool IsAnyBoolean (TypeClass tc)
        {
            tc = ToStandard(tc);
            return tc == TypeClass.BOOL;
        }
        internal static bool IsAnyTime (TypeClass tc)
        {
            tc = ToStandard(tc);
            return tc == TypeClass.TIME;
        }
        internal static bool IsAnyMagnitude (TypeClass tc)
        {
            tc = ToStandard(tc);
            return tc == TypeClass.INT || tc == TypeClass.DINT || tc == TypeClass.TIME;
        }
        internal static bool IsSigned (TypeClass tc)
        {
            tc = ToStandard(tc);
            return tc == TypeClass.INT || tc == TypeClass.DINT;
        }
    }
}
