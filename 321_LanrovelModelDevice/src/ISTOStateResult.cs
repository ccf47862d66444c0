using System.Collections.Generic;

namespace Lanrovel.Model.Device
{
    /// <summary>
    /// Contract for an STO result: one state per axis, plus any error object.
    /// </summary>
    public interface ISTOStateResult
    {
        Dictionary<AxisSpecifier, STOState> Result { get; }

        bool HasError { get; }

        object ErrorInstance { get; }
    }
}
