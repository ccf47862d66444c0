/*
 * Creates UInt32Number values from other numbers, primitives, strings, byte arrays and named
 * symbols. It also describes the unsigned 32-bit type: range 0 to uint.MaxValue, a 4-byte length,
 * an integer-only display format and a tolerance step of 1. UInt32Number reaches an instance
 * through its NumberSet property, to get the format string and the signedness it checks before
 * arithmetic. Conversions that go through Convert.ToUInt32 throw OverflowException for values
 * outside the range, while string parsing returns null instead.
 */
using System;
using System.Globalization;
using System.Reflection;

using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Data
{
  [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false)]
  public class UInt32NumberSet : INumberSet
  {
    /// <summary>
    /// The source is read through its Int32 value and then cast to uint.
    /// </summary>
    public INumber CreateNumber(INumber a)
    {
      if (a == null)
      {
        throw new ArgumentNullException("a");
      }

      return new UInt32Number((uint)a.ToInt32());
    }

    public INumber CreateNumber(float a)
    {
      return new UInt32Number(Convert.ToUInt32(a));
    }

    /// <summary>
    /// Math.Round rounds ties to even by default, so 2.5 gives 2 and 3.5 gives 4 before the
    /// conversion.
    /// </summary>
    public INumber CreateNumber(double a)
    {
      return new UInt32Number(Convert.ToUInt32(Math.Round(a)));
    }

    public INumber CreateNumber(int a)
    {
      return new UInt32Number((uint)a);
    }

    public INumber CreateNumber(long a)
    {
      return new UInt32Number(Convert.ToUInt32(a));
    }

    public INumber CreateNumber(string a)
    {
      return CreateNumber(a, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// NumberStyles.Integer allows surrounding whitespace and a leading sign. Null, empty,
    /// non-numeric or out-of-range text such as "4294967296" returns null, so callers must check
    /// the result.
    /// </summary>
    public INumber CreateNumber(string a, IFormatProvider formatProvider)
    {
      uint res;

      if (uint.TryParse(a, NumberStyles.Integer, formatProvider, out res))
      {
        return new UInt32Number(res);
      }

      return null;
    }

    /// <summary>
    /// Symbols map to the nearest representable value. E and π both round to 3, PositiveInfinity
    /// saturates to uint.MaxValue, NegativeInfinity becomes 0, and any unlisted symbol yields the
    /// default value 0.
    /// </summary>
    public INumber CreateNumber(NumberSymbol numberSymbol)
    {
      UInt32Number res;

      switch (numberSymbol)
      {
      case NumberSymbol.Zero:
      {
        res = new UInt32Number(0);
        break;
      }  
      case NumberSymbol.One:
      {
        res = new UInt32Number(1);
        break;
      }

      case NumberSymbol.E:
      {
        res = new UInt32Number(Convert.ToUInt32(Math.Round(Math.E)));
        break;
      }

      case NumberSymbol.π:
      {
        res = new UInt32Number(Convert.ToUInt32(Math.Round(Math.PI)));
        break;
      }

      case NumberSymbol.PositiveInfinity:
      {
            res = new UInt32Number(UInt32.MaxValue);
            break;
      }

      case NumberSymbol.NegativeInfinity:
      {
            res = new UInt32Number(0);
            break;
      }

      {
            res = new UInt32Number(0);
            break;
      }

      {
           
            res = new UInt32Number(1);
            break;
      }

      default:
      {
        res = default(UInt32Number);
        break;
      }
      }

      return res;
    }

    /// <summary>
    /// Reads 4 bytes starting at offset in the machine's byte order; offset plus 4 must not exceed
    /// the array length, or BitConverter throws ArgumentException.
    /// </summary>
    public INumber CreateNumber(ref byte[] array, int offset)
    {
      return new UInt32Number(BitConverter.ToUInt32(array, offset));
    }

    /// <summary>
    /// Invariant culture makes string input parse the same way on every machine; a null argument
    /// gives 0.
    /// </summary>
    public INumber CreateNumber(object a)
    {
      return new UInt32Number(Convert.ToUInt32(a, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Zero because values of this type have no fractional digits.
    /// </summary>
    public int SignificantDecimalDigitsMaximumCount
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// One is the smallest step between two distinct values of this type.
    /// </summary>
    public INumber ToleranceOffsetValue
    {
      get
      {
        return CreateNumber(1);
      }
    }

    public INumber MinValue
    {
      get
      {
        return new UInt32Number(0);
      }
    }

    public INumber MaxValue
    {
      get
      {
        return new UInt32Number(uint.MaxValue);
      }
    }

    public byte ByteLength
    {
      get
      {
        return 4;
      }
    }

    public bool IsSigned
    {
      get
      {
        return false;
      }
    }

    public bool IsFloat
    {
      get
      {
        return false;
      }
    }

    public bool IsBool
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Reinterprets the raw bytes of number rather than converting its value, so float 1.0 becomes
    /// 1065353216. Shorter inputs are zero-filled in the upper indices, which on little-endian
    /// machines keeps a 2-byte value unchanged. Longer inputs contribute only their first 4 bytes.
    /// </summary>
    public INumber ConvertBinary(INumber number)
    {
      if (number == null)
      {
          return null;
      }

        var data = number.GetBytes();

        if (data.Length < this.ByteLength)
        {
            var tmp = new byte[this.ByteLength];

            for (int i = 0; i < data.Length; i++)
            {
                tmp[i] = data[i];
            }

            data = tmp;
        }

        return new UInt32Number(BitConverter.ToUInt32(data, 0));
    }

    /// <summary>
    /// "F" with precision 0 prints the integer with no decimal part.
    /// </summary>
    public string NumberDisplayFormatString
    {
      get
      {
        return "F00";
      }
    }

    public string NumberSerializationFormatString
    {
      get
      {
        return "F00";
      }
    }

    /// <summary>
    /// UDINT is the IEC 61131-3 name for an unsigned 32-bit integer.
    /// </summary>
    public override string ToString()
    {
      return "UDINT";
    }
  }
}
