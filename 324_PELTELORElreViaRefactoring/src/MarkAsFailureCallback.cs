/*
 * Two delegates: one takes an object GUID and an exception reason, the other maps an operation to
 * a string.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedDelegate]
    public delegate void MarkAsFailureCallback( Guid objectGuid, Exception reason );

    [ReleasedDelegate]
    public delegate string ReasonMapper( IRefactoringOperation operation );
}
