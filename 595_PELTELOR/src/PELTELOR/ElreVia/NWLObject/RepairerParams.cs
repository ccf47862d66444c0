/*
 * Repair options form a Flags enum, so values combine by bitwise OR.
 */
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    [Flags]
    public enum RepairerParams
    {
        None = 0,
        TransferFromRValueToAssignment = 1,
        TransferFromInputToBoxInput = 2,
        ClearTopLevelAssignmentModifier = 3,
        AddTransitionAssignment = 4
    };
}
