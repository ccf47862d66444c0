/*
 * Models an object-list XML element whose children are object templates and objects. CreateChild
 * builds the right child type from an element name while reading. Objects, ObjectTemplates and the
 * two Get methods scan the same child list by type. Write emits the element's attributes, text and
 * CDATA, then every template ordered by name, followed by every object ordered by index, whatever
 * order the children are stored in. SortChildElements applies the same ordering to the stored list
 * itself, through the nested comparer.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace DorsaVo
{
  public class LXDObjectList : LXDElement
  {
    public const string LXD_OBJECTLIST = "ObjectList";
    public LXDObjectList(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_OBJECTLIST;
    }

    /// <summary>
    /// Types are matched exactly with ==, so a subclass of LXDObjectTemplate or LXDObject is
    /// rejected here even though the as-casts elsewhere would accept it.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDObjectTemplate) ||
          typeOfChild == typeof(LXDObject) )
        return true;

      return false;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement lxdElement;
      // Known names produce the matching type with this list as parent; any other name falls back
      // to the base class's own handling.
      switch (childElementName)
      {
        case LXDObjectTemplate.LXD_OBJECTTEMPLATE:
          lxdElement = new LXDObjectTemplate(this);
          break;
        case LXDObject.LXD_OBJECT:
          lxdElement = new LXDObject(this);
          break;
        default:
          lxdElement = base.CreateChild(childElementName);
          break;
      };
      return lxdElement;
    }

    /// <summary>
    /// Builds a new list on each call, sized to the full child count, holding only the LXDObject
    /// children in stored order. Adding to or removing from the returned list does not change the
    /// children.
    /// </summary>
    public System.Collections.Generic.ICollection<LXDObject> Objects
    {
      get
      {
        System.Collections.Generic.List<LXDObject> objects = new System.Collections.Generic.List<LXDObject>(_childList.Count);
        foreach (LXDElement lxdElement in _childList)
        {
          LXDObject lxdObject = lxdElement as LXDObject;
          if (lxdObject != null)
            objects.Add(lxdObject);
        }
        return objects;
      }
    }

    public System.Collections.Generic.ICollection<LXDObjectTemplate> ObjectTemplates
    {
      get
      {
        System.Collections.Generic.List<LXDObjectTemplate> objectTemplates = new System.Collections.Generic.List<LXDObjectTemplate>(_childList.Count);
        foreach (LXDElement lxdElement in _childList)
        {
          LXDObjectTemplate objectTemplate = lxdElement as LXDObjectTemplate;
          if (objectTemplate != null)
            objectTemplates.Add(objectTemplate);
        }
        return objectTemplates;
      }
    }

    /// <summary>
    /// Linear scan that returns the first object whose Index equals the argument, or null when none
    /// matches.
    /// </summary>
    public LXDObject GetObject(int index)
    {
      foreach (LXDElement lxdElement in _childList)
      {
        LXDObject lxdObject = lxdElement as LXDObject;
        if ((lxdObject != null) && (lxdObject.Index == index) )
          return lxdObject;
      }
      return null;
    }

    /// <summary>
    /// The first template whose Name equals the argument wins. string.Equals is an ordinal,
    /// case-sensitive comparison, so "Motor" does not match "motor".
    /// </summary>
    public LXDObjectTemplate GetObjectTemplate(string name)
    {
      foreach (LXDElement lxdElement in _childList)
      {
        LXDObjectTemplate lxdObjectTemplate = lxdElement as LXDObjectTemplate;
        if ((lxdObjectTemplate != null) && lxdObjectTemplate.Name.Equals(name))
          return lxdObjectTemplate;
      }
      return null;
    }

    /// <summary>
    /// A list with no children writes nothing at all, not even an empty element, so attributes set
    /// on an empty list are not written.
    /// </summary>
    internal override void Write(XmlWriter xmlWriter, CultureInfo culture)
    {
      if (ChildCount == 0)
        return;

      xmlWriter.WriteStartElement(_elementName);

      // Write Attributes.
      foreach (string attributeName in _attributes.Keys)
        xmlWriter.WriteAttributeString(attributeName, _attributes[attributeName]);

      if (_text != null)
        xmlWriter.WriteString(_text);

      if (_cdata != null)
        xmlWriter.WriteCData(_cdata);

      // Write Children.
      SortedDictionary<string, LXDObjectTemplate> sortedObjectTemplates = new SortedDictionary<string, LXDObjectTemplate>();
      SortedDictionary<string, LXDObject> sortedObjects = new SortedDictionary<string, LXDObject>();

      foreach (LXDElement lxdElement in _childList)
      {
        LXDObjectTemplate objectTemplate = lxdElement as LXDObjectTemplate;
        if (objectTemplate != null)
          sortedObjectTemplates.Add(objectTemplate.Name, objectTemplate);

        LXDObject lxdObject = lxdElement as LXDObject;
        if (lxdObject != null)
          sortedObjects.Add(lxdObject.Index.ToString(LXD.NUMERICFORMATPROVIDER).PadLeft(5, '0'), lxdObject);
      }

      // Write sorted objectTemplates
      foreach (LXDObjectTemplate objectTemplate in sortedObjectTemplates.Values)
        objectTemplate.Write(xmlWriter, culture);

      // Write sorted objects
      foreach (LXDObject lxdObject in sortedObjects.Values)
        lxdObject.Write(xmlWriter, culture);

      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Reorders the stored children in place using the comparer below. List.Sort is not stable, so
    /// children that compare equal may change their relative order.
    /// </summary>
    public void SortChildElements()
    {
      LXDObjectListChildElementComparer objectListChildElementComparer = new LXDObjectListChildElementComparer();
      _childList.Sort(objectListChildElementComparer);
    }

    // compares:
    // ObjectTemplate vs. ObjectTemplate by name 
    // ObjectTemplate vs. Object is always true i.e. ObjectTemplate < Object
    // Object vs. Object by index
    internal class LXDObjectListChildElementComparer : System.Collections.Generic.IComparer<LXDElement>
    {
      /// <summary>
      /// Any pairing that involves a child of another type returns 0, so such children get no
      /// defined position. Template names compare with string.CompareTo, which is
      /// culture-sensitive.
      /// </summary>
      public int Compare(LXDElement x, LXDElement y)
      {
        if (x is LXDObjectTemplate)
        {
          if (y is LXDObjectTemplate)
          {
            LXDObjectTemplate objectTemplateX = x as LXDObjectTemplate;
            LXDObjectTemplate objectTemplateY = y as LXDObjectTemplate;
            return objectTemplateX.Name.CompareTo(objectTemplateY.Name);
          }
          else if (y is LXDObject)
          {
            return -1;
          }
          else
            return 0;
        }
        else if (x is LXDObject)
        {
          if (y is LXDObjectTemplate)
          {
            return 1;
          }
          else if (y is LXDObject)
          {
            LXDObject objectX = x as LXDObject;
            LXDObject objectY = y as LXDObject;
            return objectX.Index.CompareTo(objectY.Index);
          }
          else
            return 0;
        }
        else
          return 0;
      }
    }
  }
}
