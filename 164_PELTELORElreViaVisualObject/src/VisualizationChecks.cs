/*
 * Flag set of checks, one bit each from 1 to 64; zero selects no check.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [Flags()]
    public enum VisualizationChecks : ulong
    {
        /// <summary>
        /// HasFlag(DontGenerateErrors) is true for every value because it is zero, so test for this
        /// case by comparing the whole value to zero.
        /// </summary>
        [ReleasedEnumMember]
        DontGenerateErrors = (ulong)0,
        [ReleasedEnumMember]
        NonConstantArrayAccess = (ulong)1,
        [ReleasedEnumMember]
        PointerUsed = (ulong)2,
        [ReleasedEnumMember]
        ReferenceUsed = (ulong)4,
        [ReleasedEnumMember]
        CallUsed = (ulong)8,
        [ReleasedEnumMember]
        DirectAddressUsed = (ulong)16,
        [ReleasedEnumMember]
        LibraryGlobalVariablesUsed = (ulong)32,
        [ReleasedEnumMember]
        AlarmElementUsed = (ulong)64,
        /// <summary>
        /// All sets all 64 bits, so it includes every named check and also the unnamed higher bits.
        /// </summary>
        [ReleasedEnumMember]
        All = (ulong)0xFFFFFFFFFFFFFFFF
    }
}
