/*
 * Numeric error and warning codes, passed to IConverterContext.AddError and AddWarning and
 * returned by IConverterMessage.GetErrorId.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// NONE, declared last, has the same value as NoError (0), so Enum.GetName or ToString on 0 may
    /// return either name, and comparisons treat both as equal.
    /// </summary>
    public enum ErrorId
    {
        /// <summary>
        /// Undefined (-1) is kept apart from NoError (0), so "no code known" and "no error" are
        /// distinct values.
        /// </summary>
        [ReleasedEnumMember] Undefined = -1,
        [ReleasedEnumMember] NoError = 0,
        /// <summary>
        /// Numbering skips 1 here and 15 and 16 further down; casting such a number still gives an
        /// ErrorId, whose ToString prints just the digits, e.g. "15".
        /// </summary>
        [ReleasedEnumMember] InvalidSizeOf = 2,
        [ReleasedEnumMember] InvalidTime = 3,
        [ReleasedEnumMember] InvalidBitConst = 4,
        [ReleasedEnumMember] InvalidPointerToByteAssignment = 5,
        [ReleasedEnumMember] InvalidPragmaIf = 6,
        [ReleasedEnumMember] InvalidAssignment = 7,
        [ReleasedEnumMember] InvalidUnsignedDataType = 8,
        [ReleasedEnumMember] InvalidPointerMember = 9,
        [ReleasedEnumMember] InvalidPointerVariable = 10,
        [ReleasedEnumMember] InvalidPointerReturn = 11,
        [ReleasedEnumMember] InvalidLiteralAssignmentToUserDefined = 12,
        [ReleasedEnumMember] InvalidLiteralUserDefinedOperator = 13,
        [ReleasedEnumMember] InvalidPointerToPointerType = 14,
        [ReleasedEnumMember] InvalidCallWithInoutParametersFromElseIf = 17,
        [ReleasedEnumMember] InvalidCallWithInoutParametersFromRepeat = 18,
        [ReleasedEnumMember] ExternalMethodCalled = 19,
        [ReleasedEnumMember] MissingCrcIdAttribute = 20,
        [ReleasedEnumMember] InvalidChildElementsListAttribute = 21,
		[ReleasedEnumMember] MissingGenerateChecksumAttribute = 22,
        [ReleasedEnumMember] NoVariableOwnerVariables = 23,
        [ReleasedEnumMember] DataTypeOverriddenAmbiguously = 24,
        [ReleasedEnumMember] IncompatiblePointerAssignment = 25,
        [ReleasedEnumMember] SecurityError = 26,
        [ReleasedEnumMember] InvalidLeftOperandError = 27,
        [ReleasedEnumMember] ErrorneousPointerAssignment = 28,
        [ReleasedEnumMember] InvalidOutputParameterInitialization = 29,
        [ReleasedEnumMember] InvalidOutputParameterInitializationFunctionCall = 30,
        // Another version's name.
        NONE = NoError,
    }
}
