/*
 * Models a record-object extension element. It accepts the same child types as an object template.
 * It carries a hexadecimal Index and a SubObjectCount attribute, and its name is held in a child
 * element rather than an attribute. CreateChild turns a "Name" child into an LXDLocalizedElement.
 * NameElement and Name then find that child and read its CDATA.
 */
using System;

namespace DorsaVo
{
  public class LXDRecordObjectExtension : LXDObjectElementsGroup
  {
    public const string LXD_INDEX = "Index";
    public const string LXD_SUBOBJECTCOUNT = "SubObjectCount";
    public const string LXD_NAME = "Name";
    public const string LXD_RECORDOBJECTEXTENSION = "RecordObjectExtension";

    /// <summary>
    /// Allowed child types are matched exactly, including the plain LXDElement type.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDLocalizedElement) ||
          typeOfChild == typeof(LXDRefTemplate) ||
          typeOfChild == typeof(LXDParameterType) ||
          typeOfChild == typeof(LXDDataType) ||
          typeOfChild == typeof(LXDDisplayFactor) ||
          typeOfChild == typeof(LXDLimits) ||
          typeOfChild == typeof(LXDSelectList) ||
          typeOfChild == typeof(LXDElement) ||
          typeOfChild == typeof(LXDBitTextList) ||
          typeOfChild == typeof(LXDObjectAttributes) ||
          typeOfChild == typeof(LXDProperty))
        return true;

      return false;
    }

    public LXDRecordObjectExtension(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_RECORDOBJECTEXTENSION;
    }

    /// <summary>
    /// A "Name" child must be created as an LXDLocalizedElement. Otherwise the "as" cast in
    /// NameElement would yield null and Name would return null.
    /// </summary>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement lxdElement;
      if (childElementName == LXD_NAME)
        lxdElement = new LXDLocalizedElement(this);
      else
        lxdElement = base.CreateChild(childElementName);

      return lxdElement;
    }

    public int Index
    {
      get { return Int32.Parse(_attributes[LXD_INDEX], System.Globalization.NumberStyles.HexNumber); }
      set
      {
        if (_attributes[LXD_INDEX] == null)
          _attributes.Add(LXD_INDEX, string.Format("{0:X}", value));
        else
          _attributes[LXD_INDEX] = string.Format("{0:X}", value);
      }
    }

    /// <summary>
    /// When the attribute is absent, the count reads as 1, and no attribute is added. Once set, the
    /// decimal text is parsed.
    /// </summary>
    public int SubObjectCount
    {
      get
      {
        if (_attributes[LXD_SUBOBJECTCOUNT] == null)
          return 1;
        else 
          return Int32.Parse(_attributes[LXD_SUBOBJECTCOUNT], LXD.NUMERICFORMATPROVIDER);
      }
      set
      {
        if (_attributes[LXD_SUBOBJECTCOUNT] == null)
          _attributes.Add(LXD_SUBOBJECTCOUNT, value.ToString(LXD.NUMERICFORMATPROVIDER));
        else
          _attributes[LXD_SUBOBJECTCOUNT] = value.ToString(LXD.NUMERICFORMATPROVIDER);
      }
    }

    /// <summary>
    /// Read-only. It returns the CDATA of the first "Name" child, or null when there is no such
    /// child or it is not an LXDLocalizedElement.
    /// </summary>
    public string Name
    {
      get
      {
        LXDLocalizedElement nameLXDElement = this.NameElement;
        if (nameLXDElement == null)
          return null;

        return nameLXDElement.CDATA;
      }
    }

    /// <summary>
    /// Looks up the first child named "Name" through GetFirstChildWith.
    /// </summary>
    public LXDLocalizedElement NameElement
    {
      get { return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement; }
    }
  }
}
