/*
 * A parameter of a safety option description: its id, display texts, unit, default value, data
 * type, allowed values, visibility, and index and subindex held as strings.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface ISafetyParameter
    {
        string Id { get; }

        string DisplayName { get; }

        string Unit { get; }

        object DefaultValue { get; }

        string Description { get; }

        ParameterDataType DataType { get; }

        IParameterValueRange ValueRange { get; }

        bool IsVisible { get; }

        string Index { get; }

        string SubIndex { get; }
    }
}
