/*
 * Holds a numeric cell's text together with an inclusive minimum, maximum and signedness. Text is
 * turned into a number by a converter delegate, or by DefaultConverter when none is given.
 * Validate and Trim both parse through that converter. Validate reports whether the value is in
 * range; Trim clamps it into range.
 */
using System.Globalization;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  public class Range32CellTreeTableViewCellData : GenericCellTreeTableViewCellData
  {
    public delegate long Range32ValueConverter(string stValue, bool bSigned);

    private long _lMin;
    private long _lMax;
    private bool _bSigned;
    private string _stValue;
    private Range32ValueConverter _converter;

    public Range32CellTreeTableViewCellData(string stValue, long lMin, long lMax, bool bSigned, Range32ValueConverter converter)
    {
      Initialize(stValue, lMin, lMax, bSigned, converter);
    }
    public Range32CellTreeTableViewCellData(string stValue, bool bSigned)
    {
      // Without explicit bounds, signed cells use the int range and unsigned cells use 0 to
      // 4294967295.
      if (bSigned) 
      {
        Initialize(stValue, int.MinValue, int.MaxValue, bSigned, null);
      }
      else 
      {
        Initialize(stValue, 0, uint.MaxValue, bSigned, null);
      }
    }

    private void Initialize(string stValue, long lMin, long lMax, bool bSigned, Range32ValueConverter converter)
    {
      _converter = converter;
      // A null converter is replaced, so _converter is never null after Initialize.
      if (_converter == null)
      {
        _converter = new Range32ValueConverter(DefaultConverter);
      }
      _stValue = stValue;
      _bSigned = bSigned;
      _lMin = lMin;
      _lMax = lMax;
    }

    public override GenericCellDataType Type
    {
      get
      {
        return GenericCellDataType.Range32;
      }
    }

    public override string ToString()
    {
      try
      {
        // A null _stValue throws here and produces an empty string.
        return _stValue.ToString();
      }
      catch
      {
      }
      return string.Empty;
    }

    public long Min
    {
      get
      {
        return _lMin;
      }
    }

    public long Max
    {
      get
      {
        return _lMax;
      }
    }

    public bool Signed
    {
      get
      {
        return _bSigned;
      }
    }

    public bool Validate(string stValue)
    {
      // Parse failures are not caught. With the default converter, long.Parse's FormatException or
      // OverflowException reaches the caller.
      long lValue = _converter(stValue, _bSigned);
      return lValue >= _lMin && lValue <= _lMax;
    }

    public string Trim(string stValue)
    {
      long lValue = _converter(stValue, _bSigned);
      // Out-of-range numbers are clamped. For example, a signed cell with default bounds turns
      // "3000000000" into "2147483647".
      if (lValue < _lMin)
      {
        lValue = _lMin;
      }
      else if (lValue > _lMax)
      {
        lValue = _lMax;
      }
      return lValue.ToString();
    }

    public string Value
    {
      get
      {
        return _stValue;
      }
    }

    public override int CompareTo(object obj)
    {
      // Comparison uses the stored text, so "10" sorts before "9".
      return ToString().CompareTo(obj.ToString());
    }

    public Range32ValueConverter Converter
    {
      get 
      { 
        return _converter; 
      }
    }

    private long DefaultConverter(string stValue, bool bSigned)
    {
      // Only surrounding whitespace is allowed. Unsigned cells also reject a sign, so "-1" fails
      // to parse rather than being clamped to 0.
      NumberStyles styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;
      if (bSigned)
      {
        styles |= NumberStyles.AllowLeadingSign;
      }
      return long.Parse(stValue, styles);
    }
  }
}
