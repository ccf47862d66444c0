/*
 * Wraps one unsigned 32-bit value as an immutable INumber and does arithmetic, comparison,
 * conversion and formatting on it. Every arithmetic method returns a new UInt32Number and leaves
 * the receiver unchanged. Operands of other kinds are brought to uint through Convert.ToUInt32, so
 * a fractional operand is rounded to the nearest integer, with ties going to the even one, and a
 * negative or too large operand throws OverflowException. INumber operands are read through their
 * NumberSet: the signed branch reads ToInt32 and the unsigned branch reads ToUInt32. The NumberSet
 * is one UInt32NumberSet kept in a static field and shared by all values, and it supplies the
 * display format that ToString uses.
 */
using System;
using System.Globalization;

using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
  /// <summary>
  /// A default-constructed value holds 0, which is also what UInt32NumberSet returns for a symbol
  /// it does not map.
  /// </summary>
  internal struct UInt32Number : INumber
  {
    private readonly uint _number;
    /// <summary>
    /// Created on the first read of NumberSet and then shared by every instance; it holds no
    /// per-value state.
    /// </summary>
    private static UInt32NumberSet _factory;

    internal UInt32Number(uint number)
    {
      _number = number;
    }

    /// <summary>
    /// Picks the conversion from the operand's signedness. A signed operand goes through ToInt32,
    /// so any negative value makes Convert.ToUInt32 throw OverflowException. An unsigned operand
    /// goes through the ulong from ToUInt32, which throws when it is above uint.MaxValue.
    /// </summary>
    public INumber Add(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }

      if (a.NumberSet.IsSigned)
      {
        return new UInt32Number(_number + Convert.ToUInt32(a.ToInt32()));
      }

      return new UInt32Number(_number + Convert.ToUInt32(a.ToUInt32()));
    }

    /// <summary>
    /// Convert.ToUInt32 rounds ties to even, so Add(2.5f) adds 2 and Add(3.5f) adds 4; NaN, or any
    /// value outside 0 to uint.MaxValue after rounding, throws OverflowException.
    /// </summary>
    public INumber Add(float a)
    {
      return new UInt32Number(_number + Convert.ToUInt32(Convert.ToUInt32(a)));
    }

    public INumber Add(double a)
    {
      return new UInt32Number(_number + Convert.ToUInt32(Convert.ToUInt32(a)));
    }

    public INumber Add(int a)
    {
      return new UInt32Number(_number + Convert.ToUInt32(a));
    }

    public INumber Add(long a)
    {
      return new UInt32Number(_number + Convert.ToUInt32(Convert.ToUInt32(a)));
    }

    /// <summary>
    /// Reads the operand the same way as Add(INumber), so a negative signed operand throws before
    /// any subtraction happens.
    /// </summary>
    public INumber Sub(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }

      if (a.NumberSet.IsSigned)
      {
        return new UInt32Number(_number - Convert.ToUInt32(a.ToInt32()));
      }
      return new UInt32Number(_number - Convert.ToUInt32(a.ToUInt32()));
    }

    /// <summary>
    /// The operand is rounded before subtracting, so Sub(1.6f) on 10 subtracts 2 and gives 8.
    /// </summary>
    public INumber Sub(float a)
    {
      return new UInt32Number(_number - Convert.ToUInt32(a));
    }

    public INumber Sub(double a)
    {
      return new UInt32Number(_number - Convert.ToUInt32(a));
    }

    public INumber Sub(int a)
    {
      return new UInt32Number(_number - Convert.ToUInt32(a));
    }

    public INumber Sub(long a)
    {
      return new UInt32Number(_number - Convert.ToUInt32(a));
    }

    public INumber Mul(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }

      if (a.NumberSet.IsSigned)
      {
        return new UInt32Number(_number * Convert.ToUInt32(a.ToInt32()));
      }
      return new UInt32Number(_number * Convert.ToUInt32(a.ToUInt32()));
    }

    public INumber Mul(float a)
    {
      return new UInt32Number(_number * Convert.ToUInt32(a));
    }

    public INumber Mul(double a)
    {
      return new UInt32Number(_number * Convert.ToUInt32(a));
    }

    public INumber Mul(int a)
    {
      return new UInt32Number(_number * Convert.ToUInt32(a));
    }

    public INumber Mul(long a)
    {
      return new UInt32Number(_number * Convert.ToUInt32(a));
    }

    /// <summary>
    /// Integer division truncates, so 7 divided by 2 gives 3; a divisor of 0 throws
    /// DivideByZeroException.
    /// </summary>
    public INumber Div(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }

      if (a.NumberSet.IsSigned)
      {
        return new UInt32Number(_number / Convert.ToUInt32(a.ToInt32()));
      }
      return new UInt32Number(_number / Convert.ToUInt32(a.ToUInt32()));
    }

    /// <summary>
    /// The divisor is rounded before dividing. Div(0.4f) therefore divides by 0 and throws
    /// DivideByZeroException, while Div(2.6f) on 10 divides by 3 and gives 3.
    /// </summary>
    public INumber Div(float a)
    {
      return new UInt32Number(_number / Convert.ToUInt32(a));
    }

    public INumber Div(double a)
    {
      return new UInt32Number(_number / Convert.ToUInt32(a));
    }

    public INumber Div(int a)
    {
      return new UInt32Number(_number / Convert.ToUInt32(a));
    }

    public INumber Div(long a)
    {
      return new UInt32Number(_number / Convert.ToUInt32(a));
    }

    /// <summary>
    /// An integer value has no NaN state.
    /// </summary>
    public bool IsNaN()
    {
      return false;
    }

    public double ToDouble()
    {
      return Convert.ToDouble(_number);
    }

    public float ToSingle()
    {
      return Convert.ToSingle(_number);
    }

    public int ToInt32()
    {
      return (int)_number;
    }

    /// <summary>
    /// Widening to long is exact for every uint.
    /// </summary>
    public long ToInt64()
    {
      return _number;
    }

    public ulong ToUInt16()
    {
      return Convert.ToUInt16(_number);
    }

    public ulong ToUInt32()
    {
      return Convert.ToUInt32(_number);
    }

    public ulong ToUInt64()
    {
      return Convert.ToUInt64(_number);
    }

    /// <summary>
    /// Returns 4 bytes in the machine's byte order, as reported by BitConverter.IsLittleEndian;
    /// UInt32NumberSet.CreateNumber(ref byte[], int) reads them back in the same order.
    /// </summary>
    public byte[] GetBytes()
    {
      return BitConverter.GetBytes(_number);
    }

    /// <summary>
    /// Uses the shared set's "F00" format, which is fixed-point with no decimals, so 1234 formats
    /// as "1234" without group separators.
    /// </summary>
    public override string ToString()
    {
      return _number.ToString(NumberSet.NumberDisplayFormatString, CultureInfo.CurrentCulture);
    }

    public string ToString(string format)
    {
      return _number.ToString(format, CultureInfo.CurrentCulture);
    }

    public string ToString(string format, IFormatProvider formatProvider)
    {
      return _number.ToString(format, formatProvider);
    }

    /// <summary>
    /// With no format string the general "G" format applies.
    /// </summary>
    public string ToString(IFormatProvider formatProvider)
    {
      return _number.ToString(formatProvider);
    }

    /// <summary>
    /// Both sides are compared as long, so a negative signed operand is never equal. Any exception
    /// thrown while reading a's value yields false instead of propagating.
    /// </summary>
    public bool IsEqualTo(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      try
      {
        return _number == a.ToInt64();
      }
      catch (Exception)
      {
        return false;
      }
    }

    public bool IsEqualTo(INumber a, INumber tolerance)
    {
      return IsEqualTo(a);
    }

    /// <summary>
    /// The uint is converted to float for the comparison, and float keeps only 24 significant bits,
    /// so 16777217 compares equal to 16777216f.
    /// </summary>
    public bool IsEqualTo(float a)
    {
      return _number == a;
    }

    public bool IsEqualTo(double a)
    {
      return _number == a;
    }

    public bool IsEqualTo(int a)
    {
      return _number == a;
    }

    public bool IsEqualTo(long a)
    {
      return _number == a;
    }

    /// <summary>
    /// a is read through ToUInt32, which returns ulong, so the comparison runs in ulong.
    /// </summary>
    public bool IsGreaterThan(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      return _number > a.ToUInt32();
    }

    /// <summary>
    /// True when this value is greater than a plus tolerance or greater than a minus tolerance.
    /// Example: 5 against a = 5 with tolerance 1 checks 5 &gt; 6, then 5 &gt; 4, and returns true.
    /// </summary>
    public bool IsGreaterThan(INumber a, INumber tolerance)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      if (tolerance == null)
      {
        throw new ArgumentNullException("tolerance");
      }
      return IsGreaterThan(a.Add(tolerance)) || IsGreaterThan(a.Sub(tolerance));
    }

    public bool IsGreaterThan(float a)
    {
      return _number > a;
    }

    public bool IsGreaterThan(double a)
    {
      return _number > a;
    }

    public bool IsGreaterThan(int a)
    {
      return _number > a;
    }

    public bool IsGreaterThan(long a)
    {
      return _number > a;
    }

    public bool IsGreaterOrEqualThan(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      return _number >= a.ToUInt32();
    }

    public bool IsGreaterOrEqualThan(INumber a, INumber tolerance)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      if (tolerance == null)
      {
        throw new ArgumentNullException("tolerance");
      }
      return IsGreaterOrEqualThan(a.Add(tolerance)) || IsGreaterOrEqualThan(a.Sub(tolerance));
    }

    public bool IsGreaterOrEqualThan(float a)
    {
      return _number >= a;
    }

    public bool IsGreaterOrEqualThan(double a)
    {
      return _number >= a;
    }

    public bool IsGreaterOrEqualThan(int a)
    {
      return _number >= a;
    }

    public bool IsGreaterOrEqualThan(long a)
    {
      return _number >= a;
    }

    public bool IsLessThan(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      return _number < a.ToUInt32();
    }

    /// <summary>
    /// The a-minus-tolerance bound is only tried when a is signed or a is at least the tolerance,
    /// which keeps that subtraction from going below zero. Example: 2 against a = 0 with tolerance
    /// 1 checks 2 &lt; 1, skips the second bound because 0 &lt; 1, and returns false.
    /// </summary>
    public bool IsLessThan(INumber a, INumber tolerance)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      if (tolerance == null)
      {
        throw new ArgumentNullException("tolerance");
      }
      return IsLessThan(a.Add(tolerance))
        || ((a.NumberSet.IsSigned || a.IsGreaterOrEqualThan(tolerance)) && IsLessThan(a.Sub(tolerance)));
    }

    public bool IsLessThan(float a)
    {
      return _number < a;
    }

    public bool IsLessThan(double a)
    {
      return _number < a;
    }

    public bool IsLessThan(int a)
    {
      return _number < a;
    }

    public bool IsLessThan(long a)
    {
      return _number < a;
    }

    public bool IsLessOrEqualThan(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      return _number <= a.ToUInt32();
    }

    /// <summary>
    /// Uses the same guard as IsLessThan; for example, 4 against a = 5 with tolerance 1 checks 4
    /// &lt;= 6 and returns true at once.
    /// </summary>
    public bool IsLessOrEqualThan(INumber a, INumber tolerance)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }
      if (tolerance == null)
      {
        throw new ArgumentNullException("tolerance");
      }
      return IsLessOrEqualThan(a.Add(tolerance))
        || ((a.NumberSet.IsSigned || a.IsGreaterOrEqualThan(tolerance)) && IsLessOrEqualThan(a.Sub(tolerance)));
    }

    public bool IsLessOrEqualThan(float a)
    {
      return _number <= a;
    }

    public bool IsLessOrEqualThan(double a)
    {
      return _number <= a;
    }

    public bool IsLessOrEqualThan(int a)
    {
      return _number <= a;
    }

    public bool IsLessOrEqualThan(long a)
    {
      return _number <= a;
    }

    /// <summary>
    /// The ?? assignment stores the new set in the static field on first access, so later reads
    /// from any instance reuse it.
    /// </summary>
    public INumberSet NumberSet
    {
      get
      {
        return _factory ?? (_factory = new UInt32NumberSet());
      }
    }

    /// <summary>
    /// Returns the uint boxed as object, so a caller that unboxes must unbox to uint.
    /// </summary>
    public object Value
    {
      get
      {
        return _number;
      }
    }
  }
}
