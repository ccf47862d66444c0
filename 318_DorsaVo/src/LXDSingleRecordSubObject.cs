/*
 * Represents a record sub-object element named "SubObject", the same name LXDSingleArraySubObject
 * uses. It accepts the object-group child types plus LXDIpc. It carries a decimal SubIndex and a
 * raw TID attribute, and takes its name from a "Name" child element. CreateChild builds that child
 * as an LXDLocalizedElement, which NameElement and Name rely on to find and read it.
 */
using System;

namespace DorsaVo
{
  public class LXDSingleRecordSubObject : LXDObjectElementsGroup
  {
    public const string LXD_NAME = "Name";
    public const string LXD_SINGLERECORDSUBOBJECT = "SubObject";
    public const string LXD_SUBINDEX = "SubIndex";
    public const string LXD_TID = "TID";

    /// <summary>
    /// Matches the template's list of child types, with LXDIpc added; the comparison is exact type
    /// equality.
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
          typeOfChild == typeof(LXDProperty) ||
          typeOfChild == typeof(LXDIpc))
        return true;

      return false;
    }

    public LXDSingleRecordSubObject(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_SINGLERECORDSUBOBJECT;
    }

    /// <summary>
    /// Creating "Name" as an LXDLocalizedElement is what allows the cast in NameElement to succeed.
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

    /// <summary>
    /// Decimal text; for example, 12 is written as "12". A missing attribute makes the getter's
    /// parse throw.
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
    /// Returns the CDATA of the first "Name" child, or null if there is no such child or it is not
    /// an LXDLocalizedElement.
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
    /// Searches the children for the first one named "Name".
    /// </summary>
    public LXDLocalizedElement NameElement
    {
      get { return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement; }
    }

    /// <summary>
    /// Stored as given, with no parsing or validation.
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
