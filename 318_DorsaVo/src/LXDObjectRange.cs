/*
 * Wraps an object-range XML element that holds a minimum and maximum index, both as hexadecimal
 * attributes parsed with HexNumber.
 */
using System;
using System.Globalization;

namespace DorsaVo
{
  public class LXDObjectRange : LXDElement
  {
    public const string LXD_MAXINDEX = "MaxIndex";
    public const string LXD_MININDEX = "MinIndex";
    public const string LXD_OBJECTRANGE = "ObjectRange";

    public LXDObjectRange(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_OBJECTRANGE;
    }

    /// <summary>
    /// "X4" pads to at least four uppercase hex digits, so 26 is written as "001A", while 0x12345
    /// keeps all five digits.
    /// </summary>
    public int MinIndex
    {
      get { return Int32.Parse(_attributes[LXD_MININDEX], NumberStyles.HexNumber); }
      set
      {
        if (_attributes[LXD_MININDEX] == null)
          _attributes.Add(LXD_MININDEX, string.Format("{0:X4}", value));
        else
          _attributes[LXD_MININDEX] = string.Format("{0:X4}", value);
      }
    }

    public int MaxIndex
    {
      get { return Int32.Parse(_attributes[LXD_MAXINDEX], NumberStyles.HexNumber); }
      set
      {
        if (_attributes[LXD_MAXINDEX] == null)
          _attributes.Add(LXD_MAXINDEX, string.Format("{0:X4}", value));
        else
          _attributes[LXD_MAXINDEX] = string.Format("{0:X4}", value);
      }
    }
  }
}
