/*
 * A settable record of two integer indices, a source and target type, and classification options.
 */
using System;

namespace Lanrovel.Motion.Implementations.Model;

internal class ParameterMapping
{
    public int FirstIndex { get; set; }

    public int SecondIndex { get; set; }

    public Type SourceType { get; set; }

    public Type TargetType { get; set; }

    public Contracts.Model.FunctionClassification Options { get; set; }
}
