/*
 * Declares enums that classify how a variable may be accessed, how it is assigned or read, and in
 * what kind of use.
 */
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions
{
    [ConditionalActivateMessages("AP.Safety")]
    internal enum Access
    {
        /// <summary>
        /// These members take the default values 0, 1 and 2 in declaration order, so reordering
        /// them changes their numbers.
        /// </summary>
        EForbidden,
        OkOptional,
        WRequired
    }

    [ConditionalActivateMessages("AP.Safety")]
    internal enum AssignType
    {
        ToNormalTarget,
        CallInPin
    }

    [ConditionalActivateMessages("AP.Safety")]
    internal enum ReadType
    {
        OperandTree,
        CallOutPin,
        CopyVarOutputPin
    }

    [ConditionalActivateMessages("AP.Safety")]
    internal enum VarUse
    {
        Decl,
        ConstInputAssign,
        OtherReadWrite,
        CallInPinAssignDefaultInit
    }
}
