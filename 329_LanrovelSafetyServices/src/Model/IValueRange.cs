/*
 * Allowed values given as minimum, maximum and step, each typed as object.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface IValueRange : IParameterValueRange
    {
        object Minimum { get; }

        object Maximum { get; }

        object ValueStep { get; }
    }
}
