/*
 * Wraps an XML element named "Object" that refers to an object by hexadecimal Index and decimal
 * SubIndex. It also carries Fixed, Value, DeviceValue and DeviceDataType attributes. Its only
 * allowed children are LXDProperty elements, which CreateChild builds from their element name.
 * Properties, GetProperty and GetPropertyValue then find those elements with linear scans over the
 * child list.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace DorsaVo
{
  public class LXDObjectRef : LXDElement
  {
    public const string LXD_FIXED = "Fixed";
    public const string LXD_INDEX = "Index";
    public const string LXD_SUBINDEX = "SubIndex";
    public const string LXD_OBJECT = "Object";
    public const string LXD_VALUE = "Value";
    public const string LXD_DEVICEVALUE = "DeviceValue";
    public const string LXD_DEVICEDATATYPE = "DeviceDataType";

    /// <summary>
    /// Only the exact type LXDProperty is accepted as a child.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDProperty))
        return true;

      return false;
    }

    public LXDObjectRef(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      // The written element name is "Object", the same text as LXD_OBJECT, not a name specific to
      // references.
      _elementName = LXD_OBJECT;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement lxdElement = null;
      if (childElementName == LXDProperty.LXD_PROPERTY)
        lxdElement = new LXDProperty(this);
      else
        lxdElement = base.CreateChild(childElementName);

      return lxdElement;
    }

    /// <summary>
    /// Returns a new list on each call, so changes to it do not reach the child list.
    /// </summary>
    public System.Collections.Generic.ICollection<LXDProperty> Properties
    {
      get
      {
        List<LXDProperty> properties = new List<LXDProperty>();
        foreach (LXDElement lxdElement in _childList)
        {
          LXDProperty lxdProperty = lxdElement as LXDProperty;
          if (lxdProperty != null)
            properties.Add(lxdProperty);
        }
        return properties;
      }
    }

    /// <summary>
    /// Returns the first property whose Name equals the argument (ordinal ==), or null if none
    /// matches.
    /// </summary>
    public LXDProperty GetProperty(string propertyName)
    {
      foreach (LXDElement lxdElement in _childList)
      {
        LXDProperty lxdProperty = lxdElement as LXDProperty;
        if ((lxdProperty != null) && (lxdProperty.Name == propertyName))
          return lxdProperty;
      }
      return null;
    }

    /// <summary>
    /// Performs the same scan as GetProperty but returns the property's Value. It returns null when
    /// no property has that name.
    /// </summary>
    public string GetPropertyValue(string propertyName)
    {
      foreach (LXDElement lxdElement in _childList)
      {
        LXDProperty lxdProperty = lxdElement as LXDProperty;
        if ((lxdProperty != null) && (lxdProperty.Name == propertyName))
          return lxdProperty.Value;
      }
      return null;
    }

    /// <summary>
    /// The index is stored as unpadded uppercase hexadecimal; for example, 4096 is written as
    /// "1000".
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
    /// A missing attribute reads as false. bool.Parse accepts "true" or "false" in any letter case,
    /// and other text throws FormatException.
    /// </summary>
    public bool Fixed
    {
      get
      {
        if (_attributes[LXD_FIXED] == null)
        {
          return false;
        }
        else
        {
          return bool.Parse(_attributes[LXD_FIXED]);
        }
      }
      // bool.ToString yields "True" or "False"; lower-casing stores "true" or "false".
      set
      {
        if (_attributes[LXD_FIXED] == null)
          _attributes.Add(LXD_FIXED, value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant());
        else
          _attributes[LXD_FIXED] = value.ToString(LXD.NUMERICFORMATPROVIDER).ToLowerInvariant();
      }

    }

    /// <summary>
    /// Value, DeviceValue and DeviceDataType are stored as given, with no conversion or checking.
    /// </summary>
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

    public string DeviceValue
    {
      get { return _attributes[LXD_DEVICEVALUE]; }
      set
      {
        if (_attributes[LXD_DEVICEVALUE] == null)
          _attributes.Add(LXD_DEVICEVALUE, value);
        else
          _attributes[LXD_DEVICEVALUE] = value;
      }
    }

    public string DeviceDataType
    {
      get { return _attributes[LXD_DEVICEDATATYPE]; }
      set
      {
        if (_attributes[LXD_DEVICEDATATYPE] == null)
          _attributes.Add(LXD_DEVICEDATATYPE, value);
        else
          _attributes[LXD_DEVICEDATATYPE] = value;
      }
    }
  }
}
