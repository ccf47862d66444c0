/*
 * Wraps an object-value-pattern XML element. It ties a Pattern string to one object entry,
 * addressed by a hexadecimal Index and a decimal SubIndex.
 */
using System;
using System.Globalization;

namespace DorsaVo
{
  public class LXDObjectValuePattern : LXDElement
  {
    public const string LXD_OBJECTVALUEPATTERN = "ObjectValuePattern";
    public const string LXD_INDEX = "Index";
    public const string LXD_SUBINDEX = "SubIndex";
    public const string LXD_PATTERN = "Pattern";

    public LXDObjectValuePattern(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_OBJECTVALUEPATTERN;
    }

    /// <summary>
    /// Stored as unpadded uppercase hexadecimal; for example, 8192 is written as "2000".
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
    /// Decimal text through LXD.NUMERICFORMATPROVIDER, unlike the hexadecimal Index.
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

    /// <summary>
    /// The pattern text is stored and returned unchanged.
    /// </summary>
    public string Pattern
    {
      get { return _attributes[LXD_PATTERN]; }
      set
      {
        if (_attributes[LXD_PATTERN] == null)
          _attributes.Add(LXD_PATTERN, value);
        else
          _attributes[LXD_PATTERN] = value;
      }
    }
  }
}
