// The motion editor's own number contract (Lanrovel.Motion.Contracts.Math), which no part holds:
// the model contracts (539) take it and the session's DoubleNumber (547) implements it.
using System;

namespace Lanrovel.Motion.Contracts.Math
{
    /// <summary>
    /// A number of one number set; every operation returns a new number.
    /// </summary>
    public interface INumber : IFormattable
    {
        /// <summary>
        /// Add, Sub, Mul and Div each take another INumber or one of four primitive types. Since
        /// every operation returns a new number, the caller works with the returned value.
        /// </summary>
        INumber Add(INumber v);
        INumber Add(float v);
        INumber Add(double v);
        INumber Add(int v);
        INumber Add(long v);
        INumber Sub(INumber v);
        INumber Sub(float v);
        INumber Sub(double v);
        INumber Sub(int v);
        INumber Sub(long v);
        INumber Mul(INumber v);
        INumber Mul(float v);
        INumber Mul(double v);
        INumber Mul(int v);
        INumber Mul(long v);
        INumber Div(INumber v);
        INumber Div(float v);
        INumber Div(double v);
        INumber Div(int v);
        INumber Div(long v);
        /// <summary>
        /// A number set can create NaN through NumberSymbol.NaN, so a number may hold it; this is
        /// the check for it.
        /// </summary>
        bool IsNaN();
        double ToDouble();
        float ToSingle();
        int ToInt32();
        long ToInt64();
        /// <summary>
        /// These overloads sit beside IFormattable's two-argument ToString. The number set's
        /// display and serialization format strings can be passed as format.
        /// </summary>
        string ToString(string format);
        string ToString(IFormatProvider formatProvider);
        /// <summary>
        /// IsEqualTo and the four comparison families below share one shape: an INumber overload,
        /// the same with an explicit tolerance, and one overload per primitive. Only the tolerance
        /// overloads let the caller set the allowed difference.
        /// </summary>
        bool IsEqualTo(INumber actual);
        bool IsEqualTo(INumber actual, INumber tolerance);
        bool IsEqualTo(float actual);
        bool IsEqualTo(double actual);
        bool IsEqualTo(int actual);
        bool IsEqualTo(long actual);
        bool IsGreaterThan(INumber threshold);
        bool IsGreaterThan(INumber threshold, INumber tolerance);
        bool IsGreaterThan(float threshold);
        bool IsGreaterThan(double threshold);
        bool IsGreaterThan(int threshold);
        bool IsGreaterThan(long threshold);
        bool IsGreaterOrEqualThan(INumber threshold);
        bool IsGreaterOrEqualThan(INumber threshold, INumber tolerance);
        bool IsGreaterOrEqualThan(float threshold);
        bool IsGreaterOrEqualThan(double threshold);
        bool IsGreaterOrEqualThan(int threshold);
        bool IsGreaterOrEqualThan(long threshold);
        /// <summary>
        /// NumberHelper.Max calls IsLessThan(INumber) and returns its first argument unless that
        /// one is less, so for equal numbers it returns the first.
        /// </summary>
        bool IsLessThan(INumber threshold);
        bool IsLessThan(INumber threshold, INumber tolerance);
        bool IsLessThan(float threshold);
        bool IsLessThan(double threshold);
        bool IsLessThan(int threshold);
        bool IsLessThan(long threshold);
        bool IsLessOrEqualThan(INumber threshold);
        bool IsLessOrEqualThan(INumber threshold, INumber tolerance);
        bool IsLessOrEqualThan(float threshold);
        bool IsLessOrEqualThan(double threshold);
        bool IsLessOrEqualThan(int threshold);
        bool IsLessOrEqualThan(long threshold);

        /// <summary>
        /// The number set that made this number.
        /// </summary>
        INumberSet Factory { get; }
    }
}
