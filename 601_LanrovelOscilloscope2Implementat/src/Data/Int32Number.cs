using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Oscilloscope2.Common;
using System;
using System.Globalization;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
    /// <summary>
    /// This structure holds an Int32 value and provides
    /// the necessary arithmetic functions for it.
    /// Its number set is created once and then shared
    /// by all other Int32Numbers.
    /// </summary>
    internal struct Int32Number : INumber
    {
        #region Members

        /// <summary>
        /// The stored value never changes after construction, so every arithmetic method returns a
        /// new instance instead of altering this one.
        /// </summary>
        private readonly int _number;
        /// <summary>
        /// This field is shared by all instances and created on first use through NumberSet. Two
        /// threads arriving at the same time may each create a set; either result behaves the same
        /// because the set holds no state.
        /// </summary>
        private static Int32NumberSet _factory = null;

        #endregion Members

        #region Initialization

        /// <summary>
        /// Constructor.
        /// <param name="number">Value to save.</param>
        /// </summary>
        internal Int32Number(int number)
		{
			// Any int is accepted as the stored value, including int.MinValue and int.MaxValue.
			_number = number;
		}

		#endregion Initialization


        #region INumber Members

        /// <summary>
        /// Returns the sum of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to add.</param>
        /// <returns>Result of summation.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public INumber Add(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // The sum is computed in int arithmetic before the cast, so it follows the project's
            // overflow-checking setting rather than widening. The call to a.ToInt32 decides how a
            // non-integer a is narrowed.
            return new Int32Number((int)(_number + a.ToInt32()));
        }

        /// <summary>
        /// Returns the sum of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to add.</param>
        /// <returns>Result of summation.</returns>
        public INumber Add(float a) =>
            new Int32Number(Convert.ToInt32(_number + a));

        /// <summary>
        /// Returns the sum of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to add.</param>
        /// <returns>Result of summation.</returns>
        public INumber Add(double a) =>
            new Int32Number(Convert.ToInt32(_number + a));

        /// <summary>
        /// Returns the sum of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to add.</param>
        /// <returns>Result of summation.</returns>
        public INumber Add(int a) =>
            new Int32Number(_number + a);

        /// <summary>
        /// Returns the sum of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to add.</param>
        /// <returns>Result of summation.</returns>
        public INumber Add(long a) =>
            new Int32Number(Convert.ToInt32(_number + a));

        /// <summary>
        /// Returns the difference between a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to substract.</param>
        /// <returns>Result of substraction.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public INumber Sub(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // This is a plain int subtraction; the narrowing of a non-integer a happens inside
            // a.ToInt32.
            return new Int32Number(_number - a.ToInt32());
        }

        /// <summary>
        /// Returns the difference between a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to substract.</param>
        /// <returns>Result of substraction.</returns>
        public INumber Sub(float a) =>
            new Int32Number(Convert.ToInt32(_number - a));

        /// <summary>
        /// Returns the difference between a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to substract.</param>
        /// <returns>Result of substraction.</returns>
        public INumber Sub(double a) =>
            new Int32Number(Convert.ToInt32(_number - a));

        /// <summary>
        /// Returns the difference between a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to substract.</param>
        /// <returns>Result of substraction.</returns>
        public INumber Sub(int a) =>
            new Int32Number(_number - a);

        /// <summary>
        /// Returns the difference between a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to substract.</param>
        /// <returns>Result of substraction.</returns>
        public INumber Sub(long a) =>
            new Int32Number(Convert.ToInt32(_number - a));

        /// <summary>
        /// Returns the product of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to multiply.</param>
        /// <returns>Result of multiplication.</returns>
        public INumber Mul(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // The product is formed in int arithmetic, so the cast does not widen it. Large
            // operands behave according to the overflow-checking setting.
            return new Int32Number((int)(_number * a.ToInt32()));
        }

        /// <summary>
        /// Returns the product of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to multiply.</param>
        /// <returns>Result of multiplication.</returns>
        public INumber Mul(float a) =>
            new Int32Number(Convert.ToInt32(_number * a));

        /// <summary>
        /// Returns the product of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to multiply.</param>
        /// <returns>Result of multiplication.</returns>
        public INumber Mul(double a) =>
            new Int32Number(Convert.ToInt32(_number * a));

        /// <summary>
        /// Returns the product of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to multiply.</param>
        /// <returns>Result of multiplication.</returns>
        public INumber Mul(int a) =>
            new Int32Number(_number * a);

        /// <summary>
        /// Returns the product of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to multiply.</param>
        /// <returns>Result of multiplication.</returns>
        public INumber Mul(long a) =>
            new Int32Number(Convert.ToInt32(_number * a));

        /// <summary>
        /// Returns the quotient of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to divide.</param>
        /// <returns>Quotient of division.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public INumber Div(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // Integer division truncates toward zero, so 7 divided by 2 gives 3, and a zero
            // divisor throws DivideByZeroException.
            return new Int32Number((int)(_number / a.ToInt32()));
        }

        /// <summary>
        /// Returns the quotient of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to divide.</param>
        /// <returns>Quotient of division.</returns>
        public INumber Div(float a) =>
            new Int32Number(Convert.ToInt32(_number / a));


        /// <summary>
        /// Returns the quotient of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to divide.</param>
        /// <returns>Quotient of division.</returns>
        public INumber Div(double a) =>
            new Int32Number(Convert.ToInt32(_number / a));

        /// <summary>
        /// Returns the quotient of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to divide.</param>
        /// <returns>Quotient of division.</returns>
        public INumber Div(int a) =>
            new Int32Number(_number / a);

        /// <summary>
        /// Returns the quotient of a given number and the "this" object.
        /// </summary>
        /// <param name="a">Number to divide.</param>
        /// <returns>Quotient of division.</returns>
        public INumber Div(long a) =>
            new Int32Number(Convert.ToInt32(_number / a));

        /// <summary>
        /// Check whether the provided float is a system defined non-value.
        /// </summary>
        /// <returns>True if the provided value is not a number.</returns>
        public bool IsNaN() => false;


        /// <summary>
        /// Returns the double value of the "this" object.
        /// </summary>
        /// <returns>"This" object as double.</returns>
        public double ToDouble() =>
            Convert.ToDouble(_number);

        /// <summary>
        /// Returns the float value of the "this" object.
        /// </summary>
        /// <returns>"This" object as float.</returns>
        public float ToSingle() =>
            Convert.ToSingle(_number);

        /// <summary>
        /// Returns the int value of the "this" object.
        /// </summary>
        /// <returns>"This" object as int.</returns>
        public int ToInt32() =>
            _number;

        /// <summary>
        /// Returns the long value of the "this" object.
        /// </summary>
        /// <returns>"This" object as long.</returns>
        public long ToInt64() =>
            Convert.ToInt64(_number);

        /// <summary>
        /// Returns the ulong value of the "this" object.
        /// </summary>
        /// <returns>"This" object as ulong.</returns>
        public ulong ToUInt16() =>
            Convert.ToUInt16(_number);

        /// <summary>
        /// Returns the ulong value of the "this" object.
        /// </summary>
        /// <returns>"This" object as ulong.</returns>
        public ulong ToUInt32() =>
            Convert.ToUInt32(_number);

        /// <summary>
        /// Returns the ulong value of the "this" object.
        /// </summary>
        /// <returns>"This" object as ulong.</returns>
        public ulong ToUInt64() =>
            Convert.ToUInt64(_number);

        /// <summary>
        /// Returns a representing array of the "this" object.
        /// </summary>
        /// <returns>"This" object as array.</returns>
        public byte[] GetBytes() =>
            BitConverter.GetBytes(this._number);

        /// <summary>
        /// Convert the numeric value of the current System.Object to its equivalent string representation using the specified format and tje current culture's formatting conventions.
        /// </summary>
        /// <param name="format">A standard numeric format string.</param>
        /// <returns>Result string.</returns>
        public string ToString(string format) =>
            this._number.ToString(format, CultureInfo.CurrentCulture);

        /// <summary>
        /// Convert the numeric value of the current System.Object to its equivalent string representation using the specified format and culture-specific format information.
        /// </summary>
        /// <param name="format">A standard numeric format string.</param>
        /// <param name="formatProvider">An System.IFormatProvider that supplies culture-specific format information about this instance.</param>
        /// <returns>Result string.</returns>
        public string ToString(string format, IFormatProvider formatProvider) =>
            this._number.ToString(format, formatProvider);

        /// <summary>
        /// Convert the numeric value of the current System.Object to its equivalent string representation using the specified culture-specific format information.
        /// </summary>
        /// <param name="formatProvider">An System.IFormatProvider that supplies culture-specific format information about this instance.</param>
        /// <returns>Result string.</returns>
        public string ToString(IFormatProvider formatProvider) =>
            this._number.ToString(formatProvider);

        /// <summary>
        /// Convert the numeric value of the current System.Object to its equivalent string representation using the default format and tje current culture's formatting conventions.
        /// </summary>
        /// <returns>Result string.</returns>
        public override string ToString() =>
            this._number.ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture);

        /// <summary>
        /// Determines the equality of this object with another number.
        /// </summary>
        /// <param name="a">The number to compare with.</param>
        /// <returns>True if equal.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public bool IsEqualTo(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // A value above Int32.MaxValue cannot equal any stored int. Checking it before ToInt32
            // means such a value returns false instead of reaching a conversion that cannot hold
            // it.
            if (a.IsGreaterThan(NumberSet.MaxValue.ToInt32()))
                return false;

            // A value below Int32.MinValue is handled the same way, returning false before any
            // conversion is tried.
            if (a.IsLessThan(NumberSet.MinValue.ToInt32()))
                return false;
            try
            {
                // The range checks above rule out out-of-range values. The catch below turns any
                // remaining conversion failure into false, so this method never throws for a
                // non-null argument.
                return _number == a.ToInt32();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Determines the equality of this object with another number.
        /// </summary>
        /// <param name="a">The number to compare with.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>True if equal.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> or <paramref name="tolerance"/> are null.</exception>
        public bool IsEqualTo(INumber a, INumber tolerance)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            if (tolerance is null)
                throw new ArgumentNullException(nameof(tolerance));

            // The difference is computed as a minus this and then made absolute, so the comparison
            // is symmetric. For example, with this 10, a 13 and tolerance 3, the difference is 3
            // and the result is true; with tolerance 2 the result is false. The subtraction runs
            // in a's own type, so a floating-point a keeps its fraction until Abs.
            return Lanrovel.Oscilloscope2.Common.Math.Abs(a.Sub(this)).IsLessOrEqualThan(tolerance);
        }

        /// <summary>
        /// Determines the equality of this object with another number.
        /// </summary>
        /// <param name="a">The number to compare with.</param>
        /// <returns>True if equal.</returns>
        public bool IsEqualTo(float a) =>
            (this._number == a);

        /// <summary>
        /// Determines the equality of this object with another number.
        /// </summary>
        /// <param name="a">The number to compare with.</param>
        /// <returns>True if equal.</returns>
        public bool IsEqualTo(double a) =>
            (this._number == a);

        /// <summary>
        /// Determines the equality of this object with another number.
        /// </summary>
        /// <param name="a">The number to compare with.</param>
        /// <returns>True if equal.</returns>
        public bool IsEqualTo(int a) =>
            (this._number == a);

        /// <summary>
        /// Determines the equality of this object with another number.
        /// </summary>
        /// <param name="a">The number to compare with.</param>
        /// <returns>True if equal.</returns>
        public bool IsEqualTo(long a) =>
            (this._number == a);

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public bool IsGreaterThan(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // Any argument above Int32.MaxValue is larger than every stored int, so this returns
            // false without converting the argument.
            if (a.IsGreaterThan(NumberSet.MaxValue.ToInt32()))
                return false;

            // Any argument below Int32.MinValue is smaller than every stored int, so this returns
            // true.
            if (a.IsLessThan(NumberSet.MinValue.ToInt32()))
                return true;

            return _number > a.ToInt32();
        }

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> or <paramref name="tolerance"/> are null.</exception>
        public bool IsGreaterThan(INumber a, INumber tolerance)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            if (tolerance is null)
                throw new ArgumentNullException(nameof(tolerance));

            // The method is true if this exceeds either a plus tolerance or a minus tolerance.
            // Because a minus tolerance is the smaller bound when the tolerance is positive, the
            // second test usually decides the result. For example, with this 10, a 11 and
            // tolerance 2, the bound 9 makes the result true.
            return IsGreaterThan(a.Add(tolerance)) || IsGreaterThan(a.Sub(tolerance));
        }

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        public bool IsGreaterThan(float a) =>
            _number > a;

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        public bool IsGreaterThan(double a) =>
            _number > a;

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        public bool IsGreaterThan(int a) =>
            _number > a;

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        public bool IsGreaterThan(long a) =>
            _number > a;

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public bool IsGreaterOrEqualThan(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // These range shortcuts match IsGreaterThan: an argument above the int range gives
            // false, and one below it gives true.
            if (a.IsGreaterThan(NumberSet.MaxValue.ToInt32()))
                return false;

            if (a.IsLessThan(NumberSet.MinValue.ToInt32()))
                return true;

            return _number >= a.ToInt32();
        }

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> or <paramref name="tolerance"/> are null.</exception>
        public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            if (tolerance is null)
                throw new ArgumentNullException(nameof(tolerance));

            // The result is true if this is at least either bound. With a positive tolerance this
            // passes whenever this is at least a minus tolerance. For example, with this 8, a 10
            // and tolerance 2, the result is true.
            return IsGreaterOrEqualThan(a.Add(tolerance)) || IsGreaterOrEqualThan(a.Sub(tolerance));
        }

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        public bool IsGreaterOrEqualThan(float a) =>
            _number >= a;

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        public bool IsGreaterOrEqualThan(double a) =>
            _number >= a;

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        public bool IsGreaterOrEqualThan(int a) =>
            _number >= a;

        /// <summary>
        /// Determines the "greaterthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "greaterthan" operator.</param>
        /// <returns>True if "this" is greater than "number".</returns>
        public bool IsGreaterOrEqualThan(long a) =>
            _number >= a;

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public bool IsLessThan(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // These range shortcuts are the mirror of the greater-than tests: an argument above
            // Int32.MaxValue gives true, and one below Int32.MinValue gives false.
            if (a.IsGreaterThan(NumberSet.MaxValue.ToInt32()))
                return true;

            if (a.IsLessThan(NumberSet.MinValue.ToInt32()))
                return false;

            return _number < a.ToInt32();
        }

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>True if "this" is less than "number".</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> or <paramref name="tolerance"/> are null.</exception>
        public bool IsLessThan(INumber a, INumber tolerance)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            if (tolerance is null)
                throw new ArgumentNullException(nameof(tolerance));

            // With a positive tolerance, the test against a plus tolerance usually decides the
            // result. For example, with this 12, a 11 and tolerance 2, the bound 13 makes the
            // result true.
            return IsLessThan(a.Add(tolerance)) || IsLessThan(a.Sub(tolerance));
        }

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        public bool IsLessThan(float a) =>
            _number < a;

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        public bool IsLessThan(double a) =>
            _number < a;

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        public bool IsLessThan(int a) =>
            _number < a;

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        public bool IsLessThan(long a) =>
            _number < a;

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> is null.</exception>
        public bool IsLessOrEqualThan(INumber a)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            // These are the same range shortcuts as in IsLessThan, so an out-of-range argument
            // never reaches ToInt32.
            if (a.IsGreaterThan(NumberSet.MaxValue.ToInt32()))
                return true;

            if (a.IsLessThan(NumberSet.MinValue.ToInt32()))
                return false;

            return _number <= a.ToInt32();
        }

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>True if "this" is less than "number".</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="a"/> or <paramref name="tolerance"/> are null.</exception>
        public bool IsLessOrEqualThan(INumber a, INumber tolerance)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            if (tolerance is null)
                throw new ArgumentNullException(nameof(tolerance));

            // The result is true if this is no more than either bound. For example, with this 13,
            // a 11 and tolerance 2, the upper bound 13 makes the result true.
            return IsLessOrEqualThan(a.Add(tolerance)) || IsLessOrEqualThan(a.Sub(tolerance));
        }

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        public bool IsLessOrEqualThan(float a) =>
            _number <= a;

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        public bool IsLessOrEqualThan(double a) =>
            _number <= a;

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        public bool IsLessOrEqualThan(int a) =>
            _number <= a;

        /// <summary>
        /// Determines the "lessthan" of this object and another number.
        /// </summary>
        /// <param name="a">The number to compare with a "lessthan" operator.</param>
        /// <returns>True if "this" is less than "number".</returns>
        public bool IsLessOrEqualThan(long a) =>
            _number <= a;

        /// <summary>
        /// Access the NumberSet of this instance.
        /// </summary>
        /// <value>Reference to the NumberSet.</value>
        public INumberSet NumberSet
        {
            // The set is created on the first access. If a new Int32NumberSet is ever given state,
            // the shared field and the unsynchronised creation both need a second look.
            get => _factory ?? (_factory = new Int32NumberSet());
        }
        /// <summary>
        /// The value is boxed as an int, so callers that read Value receive an Int32 object.
        /// </summary>
        public object Value => _number;
        #endregion INumber Members

    }
}
