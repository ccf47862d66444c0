// The motion editor's own number set contract (Lanrovel.Motion.Contracts.Math), which no part holds:
// the session's DoubleNumberSet (547) implements it and the session resolves it by name.
using System;

namespace Lanrovel.Motion.Contracts.Math
{
    /// <summary>
    /// Named special numbers that a number set can create.
    /// </summary>
    public enum NumberSymbol
    {
        NaN,
        Compute,
        MinValue,
        MaxValue,
        ZeroValue,
        DefaultValue,
        SmallestPositiveValue,
    }

    /// <summary>
    /// Creates the numbers of one number set.
    /// </summary>
    public interface INumberSet
    {
        INumber CreateNumber(INumber number);
        INumber CreateNumber(float number);
        INumber CreateNumber(double number);
        INumber CreateNumber(int number);
        INumber CreateNumber(long number);
        INumber CreateNumber(string number);
        INumber CreateNumber(string number, IFormatProvider formatProvider);
        INumber CreateNumber(NumberSymbol numberSymbol);
        int SignificantDecimalDigitsMaximumCount { get; }
        string NumberDisplayFormatString { get; }
        string NumberSerializationFormatString { get; }
        INumber ToleranceOffsetValue { get; }
    }
}
