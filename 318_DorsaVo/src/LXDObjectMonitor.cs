/*
 * Wraps an object-monitor XML element. Each typed property reads or writes one string attribute,
 * converting in both directions. Index is kept as hexadecimal text. SubIndex, TimeBase and both
 * limits go through LXD.NUMERICFORMATPROVIDER, and the two type fields are stored as raw strings.
 */
using System;
using System.Globalization;

namespace DorsaVo
{
  public class LXDObjectMonitor : LXDElement
  {
    public const string LXD_OBJECTMONITOR = "ObjectMonitor";
    public const string LXD_DISPLAYTYPE = "DisplayType";
    public const string LXD_INSTRUMENTTYPE = "InstrumentType";
    public const string LXD_LOWERLIMIT = "LowerLimit";
    public const string LXD_INDEX = "Index";
    public const string LXD_SUBINDEX = "SubIndex";
    public const string LXD_TIMEBASE = "TimeBase";
    public const string LXD_UPPERLIMIT = "UpperLimit";
    public const string LXD_LOG = "log";
    public const string LXD_BARGRAPH = "bargraph";
    public const string LXD_TEXT = "text";
    public const string LXD_POINTER = "pointer";
    public const string LXD_ACTUAL = "actual";
    public const string LXD_MIN = "min";
    public const string LXD_MAX = "max";

    public LXDObjectMonitor(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_OBJECTMONITOR;
    }

    /// <summary>
    /// The index is stored as uppercase hexadecimal with no prefix or padding; for example, 6656 is
    /// written as "1A00" and parsed back with HexNumber. The getter has no default and parses
    /// whatever the attribute currently holds.
    /// </summary>
    public int Index
    {
      get { return Int32.Parse(_attributes[LXD_INDEX], NumberStyles.HexNumber); }
      // A null lookup is treated as "absent", so the key is added; otherwise the existing value is
      // replaced. Every setter in these classes follows this pattern.
      set
      {
        if (_attributes[LXD_INDEX] == null)
          _attributes.Add(LXD_INDEX, string.Format("{0:X}", value));
        else
          _attributes[LXD_INDEX] = string.Format("{0:X}", value);
      }
    }

    public string DisplayType
    {
      get { return _attributes[LXD_DISPLAYTYPE]; }
      set
      {
        if (_attributes[LXD_DISPLAYTYPE] == null)
          _attributes.Add(LXD_DISPLAYTYPE, value);
        else
          _attributes[LXD_DISPLAYTYPE] = value;
      }
    }

    public string InstrumentType
    {
      get { return _attributes[LXD_INSTRUMENTTYPE]; }
      set
      {
        if (_attributes[LXD_INSTRUMENTTYPE] == null)
          _attributes.Add(LXD_INSTRUMENTTYPE, value);
        else
          _attributes[LXD_INSTRUMENTTYPE] = value;
      }
    }

    /// <summary>
    /// Writing and parsing both use the same provider, so the decimal separator the setter produces
    /// is the one the getter expects.
    /// </summary>
    public double LowerLimit
    {
      get { return Double.Parse(_attributes[LXD_LOWERLIMIT], LXD.NUMERICFORMATPROVIDER); }
      set
      {
        if (_attributes[LXD_LOWERLIMIT] == null)
          _attributes.Add(LXD_LOWERLIMIT, value.ToString(LXD.NUMERICFORMATPROVIDER));
        else
          _attributes[LXD_LOWERLIMIT] = value.ToString(LXD.NUMERICFORMATPROVIDER);
      }
    }

    /// <summary>
    /// Unlike Index, the sub-index is plain decimal text: 10 is stored as "10", whereas Index would
    /// store it as "A".
    /// </summary>
    public int SubIndex
    {
      get { return Int32.Parse(_attributes[LXD_SUBINDEX], LXD.NUMERICFORMATPROVIDER); }
      set
      {
        if (_attributes[LXD_SUBINDEX] == null)
          _attributes.Add(LXD_SUBINDEX, value.ToString(LXD.NUMERICFORMATPROVIDER));
        else
          _attributes[LXD_SUBINDEX] = value.ToString(LXD.NUMERICFORMATPROVIDER);
      }
    }

    public int TimeBase
    {
      get { return Int32.Parse(_attributes[LXD_TIMEBASE], LXD.NUMERICFORMATPROVIDER); }
      set
      {
        if (_attributes[LXD_TIMEBASE] == null)
          _attributes.Add(LXD_TIMEBASE, value.ToString(LXD.NUMERICFORMATPROVIDER));
        else
          _attributes[LXD_TIMEBASE] = value.ToString(LXD.NUMERICFORMATPROVIDER);
      }
    }

    public double UpperLimit
    {
      get { return Double.Parse(_attributes[LXD_UPPERLIMIT], LXD.NUMERICFORMATPROVIDER); }
      set
      {
        if (_attributes[LXD_UPPERLIMIT] == null)
          _attributes.Add(LXD_UPPERLIMIT, value.ToString(LXD.NUMERICFORMATPROVIDER));
        else
          _attributes[LXD_UPPERLIMIT] = value.ToString(LXD.NUMERICFORMATPROVIDER);
      }
    }
  }
}
