/*
 * One parameter's value within a parameter set, together with that value's data length.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface IParameterValue
    {
        ISafetyParameter Parameter { get; }

        object Value { get; }

        uint ValueDataLength { get; }
    }
}
