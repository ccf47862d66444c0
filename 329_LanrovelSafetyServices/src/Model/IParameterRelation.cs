/*
 * Pairs a base parameter and a value with the parameters marked irrelevant; the description finds
 * relations by both.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public interface IParameterRelation
    {
        ISafetyParameter BaseParameter { get; }

        object Value { get; }

        IEnumerable<ISafetyParameter> IrrelevantParameters { get; }
    }
}
