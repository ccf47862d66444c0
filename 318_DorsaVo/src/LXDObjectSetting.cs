/*
 * Wraps an object-setting XML element that assigns a string Value to one object entry. The entry
 * is addressed by Index, stored as hexadecimal, and SubIndex, stored as decimal.
 */
using System;
using System.Globalization;

namespace DorsaVo
{
  public class LXDObjectSetting : LXDElement
  {
    public const string LXD_OBJECTSETTING = "ObjectSetting";
    public const string LXD_INDEX = "Index";
    public const string LXD_SUBINDEX = "SubIndex";
    public const string LXD_VALUE = "Value";

    public LXDObjectSetting(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_OBJECTSETTING;
    }

    /// <summary>
    /// 255 is written as "FF" and read back with HexNumber.
    /// </summary>
    public int Index
    {
      get { return Int32.Parse(_attributes[LXD_INDEX], NumberStyles.HexNumber); }
      set
      {
        if (_attributes[LXD_INDEX] == null)
          _attributes.Add(LXD_INDEX, string.Format("{0:X}", value));
        else
          _attributes[LXD_INDEX] = string.Format("{0:X}", value);
      }
    }

    /// <summary>
    /// The sub-index is decimal, so 255 is written as "255", not "FF".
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

    public string Value
    {
      get { return _attributes[LXD_VALUE]; }
      set
      {
        if (_attributes[LXD_VALUE] == null)
          _attributes.Add(LXD_VALUE, value);
        else
          _attributes[LXD_VALUE] = value;
      }
    }
  }
}
