/*
 * Represents an array sub-object element named "SubObject". It extends LXDLocalizedElement and
 * adds ActualValue, DefaultValue, SubIndex and TID attributes. All of them are raw strings except
 * SubIndex, which is decimal. LXDSingleRecordSubObject writes the same element name, so the name
 * alone does not tell the two apart.
 */
using System;

namespace DorsaVo
{
  public class LXDSingleArraySubObject : LXDLocalizedElement
  {
    public const string LXD_SINGLEARRAYSUBOBJECT = "SubObject";
    public const string LXD_SUBINDEX = "SubIndex";
    public const string LXD_DEFAULTVALUE = "DefaultValue";
    public const string LXD_ACTUALVALUE = "ActualValue";
    public const string LXD_TID = "TID";

    public LXDSingleArraySubObject(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_SINGLEARRAYSUBOBJECT;
    }

    /// <summary>
    /// ActualValue and DefaultValue are kept as raw strings; interpreting them is left to the
    /// caller.
    /// </summary>
    public string ActualValue
    {
      get { return _attributes[LXD_ACTUALVALUE]; }
      set
      {
        if (_attributes[LXD_ACTUALVALUE] == null)
          _attributes.Add(LXD_ACTUALVALUE, value);
        else
          _attributes[LXD_ACTUALVALUE] = value;
      }
    }

    public string DefaultValue
    {
      get { return _attributes[LXD_DEFAULTVALUE]; }
      set
      {
        if (_attributes[LXD_DEFAULTVALUE] == null)
          _attributes.Add(LXD_DEFAULTVALUE, value);
        else
          _attributes[LXD_DEFAULTVALUE] = value;
      }
    }

    /// <summary>
    /// Decimal text through LXD.NUMERICFORMATPROVIDER; the getter has no default for a missing
    /// attribute.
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
    /// Stored and returned unchanged.
    /// </summary>
    public string TID
    {
      get { return _attributes[LXD_TID]; }
      set
      {
        if (_attributes[LXD_TID] == null)
          _attributes.Add(LXD_TID, value);
        else
          _attributes[LXD_TID] = value;
      }
    }
  }
}
