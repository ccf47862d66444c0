/*
 * Gives the parser named integer offsets for safety property fields: 8, 12, 16 and then 24,
 * leaving a wider step before ImplementationMode.
 */
using System;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Parser;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    [ConditionalActivateMessages("AP.Safety")]
    internal enum SafetyPropertiesOffset : int
    {
        Level = 8,
        Useage = 12,
        Type = 16,
        ImplementationMode = 24
    }
}
