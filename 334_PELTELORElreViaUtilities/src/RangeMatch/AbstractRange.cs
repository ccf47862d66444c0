using System;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities.RangeMatch
{
    /// <summary>
    /// Abstract base class for all ranges
    /// </summary>
    /// <typeparam name="T">Type of elements to match in the range.</typeparam>
    public abstract class AbstractRange<T> where T : IComparable<T>
    {
        /// <summary>
        /// Check whether the range contains or covers a given value
        /// </summary>
        /// <param name="value">Value to check</param>
        /// <returns>True, if the specified <paramref name="value"/> is contained by this range; false otherwise.</returns>
        public abstract bool Contains(T value);

        /// <summary>
        /// Check whether the <paramref name="otherRange"/> overlaps with this range.
        /// </summary>
        /// <param name="otherRange">The range to check.</param>
        /// <returns>True, if it overlaps.</returns>
        public abstract bool Overlaps(AbstractRange<T> otherRange);

        // has to be abstract as soon as this abstract class is not inherited from outside of this lib
        // we need marking partical double dispatch functionality; here - visitor pattern is not the right choice, because a double dispatch shall work for different ranges
        internal abstract bool OverlapsInternal(IntervalRange<T> otherInterval);

        /// <summary>
        /// The string representation for this range.
        /// </summary>
        public abstract override string ToString();
    }

    /// <summary>
    /// A range that does not include any value.
    /// </summary>
    public sealed class EmptyRange<T> : AbstractRange<T> where T : IComparable<T>
    {
        /// <summary>
        /// Always returns false as an empty value cannot contain a value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool Contains(T value)
        {
            return false;
        }

        /// <summary>
        /// Always returns false as an empty range cannot overlap with anothermRanges.
        /// </summary>
        /// <param name="otherRange"></param>
        /// <returns></returns>
        public override bool Overlaps(AbstractRange<T> otherRange)
        {
            return false;
        }

        internal override bool OverlapsInternal(IntervalRange<T> otherInterval)
        {
            return false;
        }

        public override string ToString()
        {
            return "[]";
        }
    }

    /// <summary>
    /// A range containing one single value.
    /// </summary>
    public sealed class SingleValueRange<T> : AbstractRange<T> where T : IComparable<T>
    {
        /// <summary>
        /// The only value this range contains.
        /// </summary>
        public T Value { get; private set; }

        public SingleValueRange(T value)
        {
            Value = value;
        }

        public override bool Contains(T value)
        {
            return value.CompareTo(this.Value) == 0;
        }

        public override bool Overlaps(AbstractRange<T> otherRange)
        {
            // This relies on the other range's Contains, so it works for every range kind without
            // double dispatch.
            return otherRange.Contains(this.Value);
        }

        internal override bool OverlapsInternal(IntervalRange<T> otherInterval)
        {
            return otherInterval.Contains(this.Value);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}]", this.Value);
        }
    }

    /// <summary>
    /// A range containing all values between certain bounds.
    /// </summary>
    public sealed class IntervalRange<T> : AbstractRange<T> where T : IComparable<T>
    {
        /// <summary>
        /// The lower bound for this range.
        /// </summary>
        public T Lower { get; private set; }

        /// <summary>
        /// The upper bound for this range.
        /// </summary>
        public T Upper { get; private set; }

        /// <summary>
        /// Instanciates a new range covering all values between <paramref name="lower"/> and <paramref name="upper"/>.
        /// </summary>
        /// <param name="lower">Lower bound of this range, must be smaller or equal to <paramref name="upper"/>.</param>
        /// <param name="upper">Upper bound of this range.</param>
        public IntervalRange(T lower, T upper)
        {
            // Lower equal to Upper is allowed and covers exactly that one value.
            if (lower.CompareTo(upper) > 0)
            {
                throw new ArgumentOutOfRangeException("lower", lower, "Must be smaller or equal than " + upper);
            }
            this.Lower = lower;
            this.Upper = upper;
        }

        public override bool Contains(T value)
        {
            return (value.CompareTo(this.Lower) >= 0) && !(value.CompareTo(this.Upper) > 0);
        }

        public override bool Overlaps(AbstractRange<T> otherRange)
        {
            // Double dispatch: the other range decides how it overlaps an interval. An EmptyRange
            // therefore returns false, and a SingleValueRange tests whether its value is in this
            // interval.
            return otherRange.OverlapsInternal(this);
        }

        internal override bool OverlapsInternal(IntervalRange<T> otherInterval)
        {
            // The bounds are inclusive, so touching intervals overlap. For example, [1,3] and
            // [3,5] share 3. The check is made in both directions so that one interval lying
            // inside the other is also found.
            return this.Contains(otherInterval.Upper) || this.Contains(otherInterval.Lower)
                   || otherInterval.Contains(this.Upper) || otherInterval.Contains(this.Lower);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0},{1}]", this.Lower, this.Upper);
        }
    }
}
