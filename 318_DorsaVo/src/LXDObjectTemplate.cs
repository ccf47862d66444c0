/*
 * Represents a named object template. It accepts the same set of child types as the other object
 * element groups, and delegates all child creation to its base class. Its Name attribute is the
 * key LXDObjectList uses to sort templates and to find one by name.
 */
namespace DorsaVo
{
  public class LXDObjectTemplate : LXDObjectElementsGroup
  {
    public const string LXD_OBJECTTEMPLATE = "ObjectTemplate";
    public const string LXD_NAME = "Name";

    /// <summary>
    /// typeof(LXDElement) is in the list, and the test is exact equality, so a plain LXDElement
    /// child is allowed but its other subclasses not listed here are refused.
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

    public LXDObjectTemplate(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_OBJECTTEMPLATE;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement lxdElement;
      // The switch has only a default branch, so every child name is handled by the base class.
      switch (childElementName)
      {
        default:
          lxdElement = base.CreateChild(childElementName);
          break;
      };
      return lxdElement;
    }

    /// <summary>
    /// Names should be unique within a list, because LXDObjectList.Write keys a SortedDictionary on
    /// them and duplicates make it throw.
    /// </summary>
    public string Name
    {
      get { return _attributes[LXD_NAME]; }
      set
      {
        if (_attributes[LXD_NAME] == null)
          _attributes.Add(LXD_NAME, value);
        else
          _attributes[LXD_NAME] = value;
      }
    }
  }
}
