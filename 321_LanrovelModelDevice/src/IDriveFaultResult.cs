/*
 * Contract for a drive fault result: one state per axis, plus any error object.
 */
using System.Collections.Generic;

namespace Lanrovel.Model.Device
{
    public interface IDriveFaultResult
    {
        Dictionary<AxisSpecifier, DriveFaultState> Result { get; }

        bool HasError { get; }

        object ErrorInstance { get; }
    }
}
