using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
 
namespace DorsaVo 
{
  /// <summary>
  /// Implementation of a localized element with the optional attribute RID.
  /// With the RID the needed element can be found in the localization
  /// files.
  /// </summary>
  public class LXDLocalizedElement : LXDElement
  {
      public const string LXD_RID = "RID";

    /// <summary>
    /// The name is passed to the base class, which presumably uses it as the XML element name.
    /// </summary>
    public LXDLocalizedElement(LXDElement parentLXDElement, string name) : base(parentLXDElement, name) 
    {
    }
    public LXDLocalizedElement(LXDElement parentLXDElement) : base(parentLXDElement) 
    {
    }

      
	  public override LXDElement CloneTo(LXDElement parentOfClone)
	  {
	      // The base clone must produce an instance of the runtime type. A base clone that is not
	      // an LXDLocalizedElement is reported as an error below rather than returned.
	      LXDLocalizedElement clone = base.CloneTo(parentOfClone) as LXDLocalizedElement;
	      if (clone == null)
	      {
	          throw new System.ApplicationException("Error while creating clone for type " + GetType().Name);
	      }

	      // Clone all Dictionaries
          // We don't want to create new dictionaries for the clone because we want to share their 
          // references with the parent (and also with possible child elements).

          System.Diagnostics.Debug.Assert(EnclosingLXD != null);
          System.Diagnostics.Debug.Assert(clone.EnclosingLXD != null);

          // A clone without a parent, or one whose enclosing document is null, gets no localized
          // text. It keeps only what the base clone copied.
          if (parentOfClone != null && clone.EnclosingLXD != null)
          {
              // Clone all dictionary entries in all cultures
              foreach (System.Globalization.CultureInfo ci in EnclosingLXD.AvailableLocalizations)
              {
                  // The text is read from this element's enclosing document before the clone is
                  // touched, so the value always comes from the source and never from dictionaries
                  // the clone has already updated.
                  string cdata = GetLocalizedCDATA(ci);

                  // The text for the clone's own culture becomes the clone's CDATA. Every other
                  // culture goes into the dictionaries through UpdateDictionaries under this
                  // element's RID.
                  if (ci.Equals(clone.EnclosingLXD.Culture))
                  {
                      // Directly set the CDATA so that it doesn't appear in
                      // both localizations.
                      // NOTE: When setting CDATA we have to thake care, that the enclosing LXD's
                      // dictionaries are NULL. Otherwise overwriting them inside the property Cdata
                      // would overwrite the clone's locoalization, too!
                      clone._cdata = cdata;
                  }
                  else
                  {
                      // The RID is read from the source element, so the clone stays linked to the
                      // same localization entry only if the base clone copied the RID attribute.
                      clone.EnclosingLXD.UpdateDictionaries(ci, RID, cdata);
                  }
              }
          }

	      return clone;
	  }

      public string GetLocalizedCDATA(System.Globalization.CultureInfo cultureInfo)
      {
          // The default text comes first from the dictionary entry for the document's own culture.
          // Only when that entry is null or empty does the raw CDATA of this element take its
          // place.
          string localizedDefaultAttributeValue = EnclosingLXD.GetLocalizedStringFromDictionary(RID, EnclosingLXD.Culture);

          if (string.IsNullOrEmpty(localizedDefaultAttributeValue))
          {
              localizedDefaultAttributeValue = CDATA;
              
          }
          
          // The requested culture is looked up last. The default found above is passed along, so a
          // culture with no entry shows the document-culture text instead of nothing.
          return EnclosingLXD.GetLocalizedString(RID, cultureInfo, localizedDefaultAttributeValue);
      }

    internal override void Write(XmlWriter xmlWriter, System.Globalization.CultureInfo culture)
    {
      // This element
      xmlWriter.WriteStartElement(_elementName);

      // Attributes are written in the order the attribute collection enumerates its keys. Any RID
      // attribute is written as well, which keeps the link to the localization files.
      foreach (string key in _attributes.Keys) {
        xmlWriter.WriteAttributeString(key, _attributes[key]);
      }

      if (_text != null) {
        xmlWriter.WriteString(_text);
      }
      
      // A null _cdata means the element had no CDATA section, and none is written. When _cdata is
      // set, the localized text for the target culture is written instead of the raw value, so the
      // same tree can be written once per culture.
      if (_cdata != null) {
        // Write CDATA
        xmlWriter.WriteCData(GetLocalizedCDATA(culture));
      }

      // Write children
      foreach (LXDElement child in _childList)
        child.Write(xmlWriter, culture);

      xmlWriter.WriteEndElement();
    }
    
    /// <summary>
    /// Refererence ID of the localization value.
    /// </summary>
    public string RID
    {
       // Adds the attribute the first time it is set and overwrites it after that. The same
       // pattern is used by every attribute setter in this file.
       set {
              if (_attributes[LXD_RID] == null)
                _attributes.Add(LXD_RID,value);
              else
                 _attributes[LXD_RID] = value;
           }   

       // Returns whatever the attribute collection yields for a missing key, so callers must
       // expect that value when no RID was given.
       get {return _attributes[LXD_RID];}
    }
  }

   
  /// <summary>
  /// Implementation of the element \Device\Menu.
  /// The management agent for the LXD engine has to
  /// ensure, that only an element with the parent node \Device can
  /// be parent of a Menu element.
  /// </summary>
  public class LXDMenu : LXDElement
  {
    public const string LXD_MENU = "Menu";
    
    /// <summary>
    /// Only SubMenu children may be added under a Menu.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      // No need to check for "typeOfChild == typeof(LXDMenu)" because this element
      // doesn't have any children (recursive children) by definition.
      if (typeOfChild == typeof(LXDSubMenu))
        return true;
      return false;
    }

    public LXDMenu(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_MENU;
    }

    /// <summary>
    /// Create a child in a generic way.
    /// This method needs to be overwritten, so that also children like SubMenu can
    /// be created.
    /// </summary>
    /// <param name="childElementName"></param>
    /// <returns></returns>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
        // Menu has no Menu children
        // No need to check for "typeOfChild == typeof(LXDMenu)" because this element
        // doesn't have any children (recursive children) by definition.
        case "SubMenu":	child = new LXDSubMenu(this);		break;
        
        // Call base implementation in all other cases.
        default:				child = base.CreateChild(childElementName); break;
      }

      return child;
    }
    
    /// <summary>
    /// Sort all child elements.
    /// </summary>
    public void SortChildElements()
    {
      LXDMenuChildElementComparer lxdMenuElementComparer = new LXDMenuChildElementComparer();
      // List.Sort is not a stable sort. Children that the comparer reports as equal, such as
      // SubMenus without an Index, may change their relative order.
      _childList.Sort(lxdMenuElementComparer);
    }

    #region IComparer implementation
    
    /// <summary>
    /// Helper class to sort LXD child elements.
    /// </summary>
    internal class LXDMenuChildElementComparer : IComparer<LXDElement>
    {
      #region IComparer<LXDElement> Members

      /// <summary>
      /// Only two SubMenus that both carry an Index are ordered, by ascending Index. Every other
      /// pair counts as equal.
      /// </summary>
      public int Compare(LXDElement x, LXDElement y)
      {
        if (x is LXDSubMenu && y is LXDSubMenu)
        {
          LXDSubMenu lxdSubMenuA = x as LXDSubMenu;
          LXDSubMenu lxdSubMenuB = y as LXDSubMenu;

          // Index is read only after both HasAttribute checks, so a SubMenu without an Index never
          // reaches the Index property here.
          if(lxdSubMenuA.HasAttribute("Index") && lxdSubMenuB.HasAttribute("Index"))
          {
            if (lxdSubMenuA.Index < lxdSubMenuB.Index) return -1;
            if (lxdSubMenuA.Index > lxdSubMenuB.Index) return 1;
          }
        }
        // Reached for mixed element types, for missing Index attributes and for equal indexes.
        return 0;
      }

      #endregion
    }
    #endregion

    /// <summary>
    /// Builds a new list on every call. Adding to or removing from it does not change the children
    /// of this element.
    /// </summary>
    public ICollection<LXDSubMenu> SubMenus
    {
      get
      {
        // The capacity is the full child count, so the list never needs to grow even when every
        // child matches.
        List<LXDSubMenu> subMenus = new List<LXDSubMenu>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDSubMenu subMenu = element as LXDSubMenu;
          if (subMenu != null)
            subMenus.Add(subMenu);
        }
        return subMenus;
      }
    }
   }
   
  /// <summary>
  /// Implementation of the LXD element \Device\RefTemplates\MonitorWindowsConfiguration.
  /// This is technology specific.
  /// The management agent for the LXD engine has to
  /// ensure, that only an element with the parent node RefTemplates can
  /// be parent of a LXDMonitorWindowsConfiguration element.
  /// or the parent node \MonitorCollection (free engineering) element.
  /// </summary>
  public class LXDMonitorWindowsConfiguration : LXDElement
  {
    public const string LXD_MONITORWINDOWSCONFIGURATION = "MonitorWindowsConfiguration";

    /// <summary>
    /// Check if a child type is allowed to be added to this element.
    /// The device capabilities have to be obeyed.
    /// </summary>
    /// <param name="typeOfChild">The type to check</param>
    /// <returns>true if it may be added, otherwise false</returns>
    protected override bool IsAllowedChildType(System.Type typeOfChild) 
    {
      if (typeOfChild == typeof(LXDCodeMonitor) || 
          typeOfChild == typeof(LXDObjectMonitor))
        return true;

      return false;
    }

    public LXDMonitorWindowsConfiguration(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_MONITORWINDOWSCONFIGURATION;
    }

    public LXDCodeMonitor GetCodeMonitor(int index)
    {
      // The index counts over all children, not only CodeMonitors, so an ObjectMonitor at that
      // position yields null.
      return GetChild(index) as LXDCodeMonitor;
    }

    /// <summary>
    /// Create a child in a generic way.
    /// Background is that creating the child elements is more complex as the creating of the
    /// element itself. Once implemented this method can
    /// be used to create for all supported child element names a child object (of type LXD).
    /// </summary>
    /// <param name="childElementName">The name of the child elemnt.</param>
    /// <returns>The newly created LXD child element.</returns>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
        case "CodeMonitor": child = new LXDCodeMonitor(this); break;
        case "ObjectMonitor": child = new LXDObjectMonitor(this); break;

          // Call base implementation in all other cases.
        default:	child = base.CreateChild(childElementName); break;
      }

      return child;
    }
    /// <summary>
    /// Counts only CodeMonitor children. GetCodeMonitor indexes all children, so an index below
    /// this count may still return null when both monitor types are present.
    /// </summary>
    public int CodeMonitorCount
    {
      get
      {
        int count = 0;
        foreach (LXDElement child in _childList)
          if (child is LXDCodeMonitor)
            count++;

        return count;
      }
    }
    /// <summary>
    /// Each call returns a new snapshot list in child order.
    /// </summary>
    public ICollection<LXDCodeMonitor> CodeMonitors
    {
      get
      {
        List<LXDCodeMonitor> codeMonitors = new List<LXDCodeMonitor>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDCodeMonitor codeMonitor = element as LXDCodeMonitor;
          if (codeMonitor != null)
            codeMonitors.Add(codeMonitor);
        }
        return codeMonitors;
      }
    }

    public int ObjectMonitorCount
    {
      get
      {
        int count = 0;
        foreach (LXDElement child in _childList)
          if (child is LXDObjectMonitor)
            count++;

        return count;
      }
    }
    /// <summary>
    /// Each call returns a new snapshot list in child order.
    /// </summary>
    public ICollection<LXDObjectMonitor> ObjectMonitors
    {
      get
      {
        List<LXDObjectMonitor> objectMonitors = new List<LXDObjectMonitor>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDObjectMonitor objectMonitor = element as LXDObjectMonitor;
          if (objectMonitor != null)
            objectMonitors.Add(objectMonitor);
        }
        return objectMonitors;
      }
    }
  }
   
  /// <summary>
  /// Adds a Name attribute to a localized element. The localization itself stays keyed by RID.
  /// </summary>
  public class LXDNamedLocalizedElement : LXDLocalizedElement
  {
    public const string LXD_NAME = "Name";
    
    public LXDNamedLocalizedElement(LXDElement parentLXDElement, string name) : 
                                    base(parentLXDElement, name) {}
    public LXDNamedLocalizedElement(LXDElement parentLXDElement) : base(parentLXDElement) {}

    /// <summary>
    /// Adds the attribute on the first set and overwrites it after that.
    /// </summary>
    public string Name
    {
      set {
            if (_attributes[LXD_NAME] == null)
              _attributes.Add(LXD_NAME,value);
            else
               _attributes[LXD_NAME] = value;
         }   
      get {return _attributes[LXD_NAME];}
    }
  }
   

  /// <summary>
  /// Implementation of the element \Device\ParameterAddressMappingList.
  /// The management agent for the LXD engine has to
  /// ensure, that only an element with the parent node \Device can
  /// be parent of a ParameterAddressMappingList element.
  /// </summary>
  public class LXDParameterAddressMappingList : LXDElement
  {
    public const string LXD_PARAMETERADDRESSMAPPINGLIST = "ParameterAddressMappingList";
    
    /// <summary>
    /// Only ParameterAddressMapping children may be added.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDParameterAddressMapping))
        return true;
      return false;
    }

    public LXDParameterAddressMappingList(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PARAMETERADDRESSMAPPINGLIST;
    }

    /// <summary>
    /// Create a child in a generic way.
    /// This method needs to be overwritten, so that also children like ParameterAddressMapping can
    /// be created.
    /// </summary>
    /// <param name="childElementName"></param>
    /// <returns></returns>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
        case "ParameterAddressMapping":	      child = new LXDParameterAddressMapping(this);		break;
        
        // Call base implementation in all other cases.
        default:				child = base.CreateChild(childElementName); break;
      }

      return child;
    }
    
    /// <summary>
    /// Get the list of LXDParameterAddressMapping from this element.
    /// </summary>
    public ICollection<LXDParameterAddressMapping> ParameterAddressMappings
    {
      get
      {
        List<LXDParameterAddressMapping> parameterAddressMappings = new List<LXDParameterAddressMapping>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDParameterAddressMapping parameterAddressMapping = element as LXDParameterAddressMapping;
          if (parameterAddressMapping != null)
            parameterAddressMappings.Add(parameterAddressMapping);
        }
        return parameterAddressMappings;
      }
    }
    
    /// <summary>
    /// Gets the Parameter mapping with the 'name' !
    /// May return NULL if it cannot be found.
    /// </summary>
    /// <param name="name">Name of the parameter address mapping, for example 'LCPA.Feedback.f720StdSpeed'</param>
    /// <returns></returns>
    public LXDParameterAddressMapping GetParameterAddressMapping(string name)
    {
      foreach (LXDElement element in _childList)
      {
        LXDParameterAddressMapping parameterAddressMapping = element as LXDParameterAddressMapping;
        // The first child whose Name equals the argument is returned, so a duplicate name later in
        // the list is never found. The comparison is ordinal and case-sensitive.
        if ((parameterAddressMapping != null) && (parameterAddressMapping.Name != null) && parameterAddressMapping.Name.Equals(name))
          return parameterAddressMapping;
      }

      // Not found!

      return null;
    }

    /// <summary>
    /// Sort all child elements.
    /// </summary>
    public void SortChildElements()
    {
      LXDParameterAddressMappingListChildElementComparer edComparer = new LXDParameterAddressMappingListChildElementComparer();
      // Elements that compare as equal, such as mappings without a Name, have no guaranteed order
      // after this unstable sort.
      _childList.Sort(edComparer);
    }

    #region IComparer implementation
    /// <summary>
    /// Helper class to sort LXD child elements.
    /// </summary>
    internal class LXDParameterAddressMappingListChildElementComparer : IComparer<LXDElement>
    {
      #region IComparer<LXDElement> Members

      /// <summary>
      /// Only two mappings that both have a Name are ordered, using ordinal (culture-independent)
      /// string order. For example "B" sorts before "a" because 'B' is 0x42 and 'a' is 0x61.
      /// </summary>
      public int Compare(LXDElement x, LXDElement y)
      {
        LXDParameterAddressMapping lxdParameterAddressMappingA = x as LXDParameterAddressMapping;
        LXDParameterAddressMapping lxdParameterAddressMappingB = y as LXDParameterAddressMapping;
        if (lxdParameterAddressMappingA != null && lxdParameterAddressMappingB != null && lxdParameterAddressMappingA.Name != null && lxdParameterAddressMappingB.Name != null)
        {
          return string.CompareOrdinal(lxdParameterAddressMappingA.Name, lxdParameterAddressMappingB.Name);
        }
        return 0;
      }

      #endregion
    }
    #endregion
    
	}
   
  /// <summary>
  /// Implementation of the element \Device\ParameterAddressMappingList\ParameterAddressMapping.
  /// The management agent for the LXD engine has to
  /// ensure, that only an element with the parent node ParameterAddressMappingList can
  /// be parent of a ParameterAddressMapping element.
  /// </summary>
  public class LXDParameterAddressMapping : LXDElement
  {
    public const string LXD_PARAMETERADDRESSMAPPING = "ParameterAddressMapping";
    public const string LXD_NAME = "Name";

    /// <summary>
    /// Only Object address mappings may be added under a mapping.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDObjectAddressMapping))
        return true;
      return false;
    }

    public LXDParameterAddressMapping(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PARAMETERADDRESSMAPPING;
    }

    /// <summary>
    /// Create a child in a generic way.
    /// This method needs to be overwritten, so that also children like Object can
    /// be created.
    /// </summary>
    /// <param name="childElementName"></param>
    /// <returns></returns>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
        case "Object":	      child = new LXDObjectAddressMapping(this);		break;
        
        // Call base implementation in all other cases.
        default:				child = base.CreateChild(childElementName); break;
      }

      return child;
    }

    public string Name
    {
      set {
            if (_attributes[LXD_NAME] == null)
              _attributes.Add(LXD_NAME,value);
            else
               _attributes[LXD_NAME] = value;
         }   
      get {return _attributes[LXD_NAME];}
    }

    /// <summary>
    /// Get the list of LXDObjectAddressMapping from this element.
    /// </summary>
    public ICollection<LXDObjectAddressMapping> ObjectAddressMappings
    {
      get
      {
        List<LXDObjectAddressMapping> objectAddressMappings = new List<LXDObjectAddressMapping>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDObjectAddressMapping objectAddressMapping = element as LXDObjectAddressMapping;
          if (objectAddressMapping != null)
            objectAddressMappings.Add(objectAddressMapping);
        }
        return objectAddressMappings;
      }
    }
   }

  /// <summary>
  /// Implementation of a LXD-element lying under LXD-element \Device\ParameterGroupList. This element is used to organize
  /// Codes, Objects, CodeRanges and ObjectRanges into Groups.
  /// The children of a LXDParameterGroupList element are LXDParameterGroup elements. All their children
  /// must be of the one of the types LXDCodeRef, LXDCodeRange, LXDObjectRef, LXDObjectRange.
  /// </summary>
  public class LXDParameterGroupList : LXDElement
  {
    /// <summary>
    /// Name of the ParameterGroupList element.
    /// </summary>
    public const string LXD_PARAMETERGROUPLIST = "ParameterGroupList";

    /// <summary>
    /// Only ParameterGroup children may be added.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDParameterGroup))
        return true;
      return false;
    }

    public LXDParameterGroupList(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PARAMETERGROUPLIST;
    }

    /// <summary>
    /// Create a child in a generic way.
    /// This overwritten method can be used to create for all supported child element names a child object (of type LXD).
    /// </summary>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
        case "ParameterGroup":	      child = new LXDParameterGroup(this);		break;
        
        default:				child = base.CreateChild(childElementName); break;
      }

      return child;
    }

    /// <summary>
    /// Gets the LXDParameterGroup instance from this element by name. May return NULL if such an LXDParameterGroup defined under
    /// this element doesn't exist.
    /// </summary>
    /// <param name="name">Name of the LXDParameterGroup instance defined under this element</param>
    /// <returns></returns>
    public LXDParameterGroup GetParameterGroup(string name)
    {
      foreach (LXDElement element in _childList)
      {
        LXDParameterGroup parameterGroup = element as LXDParameterGroup;
        // The first matching group wins, and the match is case-sensitive. A null argument never
        // matches, because a null Name is skipped and Equals(null) is false.
        if ((parameterGroup != null) && (parameterGroup.Name != null) && parameterGroup.Name.Equals(name))
          return parameterGroup;
      }

      // Not found!

      return null;
    }

    /// <summary>
    /// Sort all child elements.
    /// </summary>
    public void SortChildElements()
    {
      // Groups without a Name compare as equal to every other group, so their position after this
      // unstable sort is not fixed.
      LXDParameterGroupListChildElementComparer parameterGroupListEntryComparer = new LXDParameterGroupListChildElementComparer();
      _childList.Sort(parameterGroupListEntryComparer);
    }
    #region IComparer implementation
    /// <summary>
    /// Helper class to sort LXD child elements for ParameterGroupList.
    /// </summary>
    internal class LXDParameterGroupListChildElementComparer : IComparer<LXDElement>
    {
      #region IComparer<LXDElement> Members

      public int Compare(LXDElement x, LXDElement y)
      {
        LXDParameterGroup lxdParameterGroupA = x as LXDParameterGroup;
        LXDParameterGroup lxdParameterGroupB = y as LXDParameterGroup;
        if (lxdParameterGroupA != null && lxdParameterGroupB != null && lxdParameterGroupA.Name != null && lxdParameterGroupB.Name != null)
        {
          // CompareTo on strings uses the current culture, unlike the ordinal order used for
          // ParameterAddressMapping names. The resulting order may therefore differ between
          // machines with different culture settings.
          return lxdParameterGroupA.Name.CompareTo(lxdParameterGroupB.Name);
        }
        return 0;
      }

      #endregion
    }
    #endregion

    /// <summary>
    /// Get the list of LXDParameterGroup from this element.
    /// </summary>
    public ICollection<LXDParameterGroup> ParameterGroups
    {
      get
      {
        List<LXDParameterGroup> ParameterGroups = new List<LXDParameterGroup>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDParameterGroup ParameterGroup = element as LXDParameterGroup;
          if (ParameterGroup != null)
            ParameterGroups.Add(ParameterGroup);
        }
        return ParameterGroups;
      }
    }
  }

  /// <summary>
  /// Implementation of a LXD-element lying under LXD-element \Device\ParameterGroupList\ParameterGroup. This element groups
  /// code references, code ranges, object references and object ranges.
  /// </summary>
  public class LXDParameterGroup : LXDElement
  {
    public const string LXD_PARAMETERGROUP = "ParameterGroup";
    public const string LXD_NAME = "Name";

    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      // Needs to be cheked for all child types that 'this element' can handle
      if (typeOfChild == typeof(LXDCodeRef) ||
          typeOfChild == typeof(LXDCodeRange) ||
          typeOfChild == typeof(LXDObjectRef) ||
          typeOfChild == typeof(LXDObjectRange) 
         )
        return true;

      return false;
    }

    public LXDParameterGroup(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PARAMETERGROUP;
    }

    /// <summary>
    /// Create a child in a generic way.
    /// This method needs to be overwritten, so that also children like Code and Object can
    /// be created.
    /// </summary>
    /// <param name="childElementName"></param>
    /// <returns></returns>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
        // Specific implementation for all LXDParameterGroup child types....
        case "CodeRange":   child = new LXDCodeRange(this);     break;
        case "Code":        child = new LXDCodeRef(this);       break;
        case "Object":      child = new LXDObjectRef(this);     break;
        case "ObjectRange": child = new LXDObjectRange(this);   break;

        // Call base implementation in all other cases.
        default:            child = base.CreateChild(childElementName); break;
      }

      return child;
    }
    
    /// <summary>
    /// Sort all child elements.
    /// </summary>
    public void SortChildElements()
    {
      // This sorts only this group's own children. It uses the nested comparer of this class, not
      // the ParameterGroupList comparer of the same name.
      LXDParameterGroupListChildElementComparer pgrComparer = new LXDParameterGroupListChildElementComparer();
      _childList.Sort(pgrComparer);
    }

    /// <summary>
    /// Helper class to sort LXD child elements for ParameterGroupList.
    /// </summary>
    internal class LXDParameterGroupListChildElementComparer : IComparer<LXDElement>
    {
      #region IComparer<LXDElement> Members

      /// <summary>
      /// Compares the two alements x and y twhich are of the types LXDCodeRange/LXDCodeRef/LXDObjectRef/LXDObjectRange
      /// Comparison order is as follows --
      /// (LXDCodeRef/LXDCodeRange) first, followed by LXDObjectRef/LXDObjectRange and if the elements
      /// being comapred are of the same type, they will be sorted accordingly. For example, LXDCodeRef will be sorted
      /// Number wise and followed by SubCode.
      /// </summary>
      /// <param name="x">An element of the parent element 'ParameterGroup' which is of type LXDCodeRange/LXDCodeRef/LXDObjectRef/LXDObjectRange.</param>
      /// <param name="y">An element of the parent element 'ParameterGroup' which is of type LXDCodeRange/LXDCodeRef/LXDObjectRef/LXDObjectRange.</param>
      /// <returns>Returns 0 if x and y are equal; a negative value if x is less than y; a positive value if x is greater than y</returns>
      public int Compare(LXDElement x, LXDElement y)
      {
        #region If the Type of x and y being compared are LXDCodeRef
        if (x is LXDCodeRef)
        {
          if (y is LXDCodeRef)
          {
            LXDCodeRef lxdCodeRefA = x as LXDCodeRef;
            LXDCodeRef lxdCodeRefB = y as LXDCodeRef;
            #region Compare based on Number first, followed by SubCode
            // Number is compared first and SubCode only breaks ties. For example, (5,2) sorts
            // before (6,0), and (5,1) sorts before (5,2).
            if (lxdCodeRefA.Number != lxdCodeRefB.Number)
              return lxdCodeRefA.Number.CompareTo(lxdCodeRefB.Number);
            return lxdCodeRefA.SubCode.CompareTo(lxdCodeRefB.SubCode);
	      #endregion
          }
          // LXDCodeRef has higher priority than LXDCodeRange, LXDObjectRef, LXDObjectRange
          return -1;
        }
        #endregion
        #region If the Type of x and y being compared are LXDCodeRange
        else if (x is LXDCodeRange)
        {
          // If y is LXDCodeRef, return 1, otherwise, if y is of type LXDCodeRange, proceed with the comparison as follows
          if (y is LXDCodeRef)
            return 1;
          else if (y is LXDCodeRange)
          {
            LXDCodeRange lxdCodeRangeA = x as LXDCodeRange;
            LXDCodeRange lxdCodeRangeB = y as LXDCodeRange;
            #region Compare based on MinCodeNumber first, followed by MaxCodeNumber
            // Ranges with the same MinCodeNumber are ordered by MaxCodeNumber. For example, 10..20
            // sorts before 10..30, and 9..50 sorts before both.
            if (lxdCodeRangeA.MinCodeNumber != lxdCodeRangeB.MinCodeNumber)
              return lxdCodeRangeA.MinCodeNumber.CompareTo(lxdCodeRangeB.MinCodeNumber);
            return lxdCodeRangeA.MaxCodeNumber.CompareTo(lxdCodeRangeB.MaxCodeNumber);
	        #endregion
          }
          // LXDCodeRange has higher priority than LXDObjectRef and LXDObjectRange
          return -1;
        }
        #endregion
        #region If the Type of x and y being compared are LXDObjectRef
        else if (x is LXDObjectRef)
        {
          // If y is either of the types LXDCodeRef or LXDCodeRange, return 1, otherwise, if y is of type LXDObjectRef, 
          // proceed with the comparison as follows
          if (y is LXDCodeRef)
            return 1;
          else if (y is LXDCodeRange)
            return 1;
          else if (y is LXDObjectRef)
          {
            LXDObjectRef lxdObjectRefA = x as LXDObjectRef;
            LXDObjectRef lxdObjectRefB = y as LXDObjectRef;            
            #region Compare based on Index first, followed by SubIndex
            // Index comes first and SubIndex breaks ties, the same scheme as Number and SubCode
            // for codes.
            if (lxdObjectRefA.Index != lxdObjectRefB.Index)
              return lxdObjectRefA.Index.CompareTo(lxdObjectRefB.Index);
            return lxdObjectRefA.SubIndex.CompareTo(lxdObjectRefB.SubIndex);
	        #endregion
          }
          // LXDObjectRef has higher priority than LXDObjectRange
          return -1;
        }
        #endregion
        #region If the Type of x and y being compared are LXDObjectRange
        else if (x is LXDObjectRange)
        {
          // If y is either of the types LXDCodeRef, LXDCodeRange or LXDObjectRef, return 1, otherwise, if y is of type LXDObjectRange, 
          // proceed with the comparison as follows
          if (y is LXDCodeRef)
            return 1;
          else if (y is LXDCodeRange)
            return 1;
          else if (y is LXDObjectRef)
            return 1;
          else if (y is LXDObjectRange)
          {
            LXDObjectRange lxdObjectRangeA = x as LXDObjectRange;
            LXDObjectRange lxdObjectRangeB = y as LXDObjectRange;
            #region Compare based on MinIndex first, followed by MaxIndex
            // Ranges are ordered by MinIndex, then MaxIndex, the same scheme as code ranges.
            if (lxdObjectRangeA.MinIndex != lxdObjectRangeB.MinIndex)
              return lxdObjectRangeA.MinIndex.CompareTo(lxdObjectRangeB.MinIndex);
            return lxdObjectRangeA.MaxIndex.CompareTo(lxdObjectRangeB.MaxIndex);
	        #endregion
          }
          else
            return -1;
		    }
        #endregion
        // Reached only when x is none of the four allowed child types.
        return 0;
      }
      #endregion
    }

    /// <summary>
    /// Name of the ParameterGroup.
    /// </summary>
    public string Name
    {
      set 
      {
        if (_attributes[LXD_NAME] == null)
            _attributes.Add(LXD_NAME, value);
        else
            _attributes[LXD_NAME] = value;
      }
      get { return _attributes[LXD_NAME]; }
    }

    /// <summary>
    /// Get the list of LXDCodeRange from this element.
    /// </summary>
    public ICollection<LXDCodeRange> CodeRanges
    {
      get
      {
        List<LXDCodeRange> CodeRanges = new List<LXDCodeRange>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDCodeRange CodeRange = element as LXDCodeRange;
          if (CodeRange != null)
            CodeRanges.Add(CodeRange);
        }
        return CodeRanges;
      }
    }

    /// <summary>
    /// Get the list of LXDCodeRef from this element.
    /// </summary>
    public ICollection<LXDCodeRef> Codes
    {
      get
      {
        List<LXDCodeRef> CodeRefs = new List<LXDCodeRef>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDCodeRef CodeRef = element as LXDCodeRef;
          if (CodeRef != null)
            CodeRefs.Add(CodeRef);
        }
        return CodeRefs;
      }
    }

    /// <summary>
    /// Get the list of LXDObjectRef from this element.
    /// </summary>
    public ICollection<LXDObjectRef> Objects
    {
      get
      {
        List<LXDObjectRef> ObjectRefs = new List<LXDObjectRef>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDObjectRef ObjectRef = element as LXDObjectRef;
          if (ObjectRef != null)
            ObjectRefs.Add(ObjectRef);
        }
        return ObjectRefs;
      }
    }

    /// <summary>
    /// Get the list of LXDObjectRange from this element.
    /// </summary>
    public ICollection<LXDObjectRange> ObjectRanges
    {
      get
      {
        List<LXDObjectRange> ObjectRanges = new List<LXDObjectRange>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDObjectRange ObjectRange = element as LXDObjectRange;
          if (ObjectRange != null)
            ObjectRanges.Add(ObjectRange);
        }
        return ObjectRanges;
      }
    }
  }

  /// <summary>
  /// Implementation of the LXD-element \Device\ParameterSetDefinition. This element holds
  /// the ParameterSet elements of the device.
  /// </summary>
  public class LXDParameterSetDefinition : LXDElement
  {
    public const string LXD_PARAMETERSETDEFINITION = "ParameterSetDefinition";

    /// <summary>
    /// Only ParameterSet children may be added.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      // No need to check for "typeOfChild == typeof(LXDParameterSetDefinition)" because this element
      // doesn't have any children (recursive children) by definition.
      if (typeOfChild == typeof(LXDParameterSet))
        return true;
      return false;
    }

    public LXDParameterSetDefinition(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PARAMETERSETDEFINITION;
    }
    
    /// <summary>
    /// Create a child in a generic way.
    /// This method needs to be overwritten, so that also children like ParameterSet can
    /// be created.
    /// </summary>
    /// <param name="childElementName"></param>
    /// <returns></returns>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
        // No need to check for "typeOfChild == typeof(LXDParameterSetDefinition)" because this element
        // doesn't have any children (recursive children) by definition.
        case "ParameterSet":	child = new LXDParameterSet(this);		break;
        
        // Call base implementation in all other cases.
        default:				child = base.CreateChild(childElementName); break;
      }

      return child;
    }

    /// <summary>
    /// Get the list of LXDParameterSet from this element.
    /// </summary>
    public ICollection<LXDParameterSet> ParameterSets
    {
      get
      {
        List<LXDParameterSet> parameterSets = new List<LXDParameterSet>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          LXDParameterSet LXDParameterSet = element as LXDParameterSet;
          if (LXDParameterSet != null)
            parameterSets.Add(LXDParameterSet);
        }
        return parameterSets;
      }
    }
  }

  /// <summary>
  /// Implementation of a LXD-element lying under LXD-element \Device\ParameterSetDefinition. This element describes
  /// a parameter set by its ID and its code number range.
  /// </summary>
  public class LXDParameterSet : LXDElement
  {
    #region Element and Attribute Names
    public const string LXD_PARAMETERSET = "ParameterSet";
    public const string LXD_PARSETID = "ParSetId";
    public const string LXD_MINCODENUMBER = "MinCodeNumber";
    public const string LXD_MAXCODENUMBER = "MaxCodeNumber";
    #endregion


    public LXDParameterSet(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PARAMETERSET;
    }

    /// <summary>
    /// Parameter set ID.
    /// </summary>
    public string ParSetId 
    {
      // Read-only. The ID comes only from the parsed attribute.
      get {return _attributes[LXD_PARSETID];}
    }

    /// <summary>
    /// MinCodeNumber of the ParameterSet.
    /// </summary>
    public int MinCodeNumber
    {
      // int.Parse throws when the attribute is missing or not an integer, and it uses the current
      // culture's number format.
      get { return int.Parse(_attributes[LXD_MINCODENUMBER]); }
    }

    /// <summary>
    /// MaxCodeNumber of the ParameterSet.
    /// </summary>
    public int MaxCodeNumber
    {
      // int.Parse throws when the attribute is missing or not an integer, like MinCodeNumber.
      get { return int.Parse(_attributes[LXD_MAXCODENUMBER]); }
    }
    }

  /// <summary>
  /// Implementation of a LXD-element lying under LXD-element \Device\PassiveDeviceModuleList. This element is used to describe
  /// different parts of the memory map of a device (a device may have several of these so-called
  /// Address Spaces).
  /// The management agent for the LXD engine has to
  /// ensure, that only an element with the parent node \Device\PassiveDeviceModuleList can
  /// be parent of a LXDPassiveDeviceModule element
  /// </summary>
  
  public class LXDPassiveDeviceModule : LXDDeviceModuleBase
  {
    /// <summary>
    /// Name of the PassiveDeviceModule element.
    /// </summary>
    public const string LXD_PASSIVEDEVICEMODULE = "PassiveDeviceModule";

    # region Methods

    /// <summary>
    /// Check if a child type is allowed to be added to this element.
    /// The device capabilities have to be obeyed.
    /// </summary>
    /// <param name="typeOfChild">The type to check</param>
    /// <returns>true if it may be added, otherwise false</returns>
    protected override bool IsAllowedChildType(System.Type typeOfChild) 
    {
      // This list must stay in step with the names handled in CreateChild, or elements created
      // from XML could be refused when they are added.
      if (typeOfChild == typeof(LXDIdentity) ||
        typeOfChild == typeof(LXDCodeList) ||
        typeOfChild == typeof(LXDObjectList) ||
        typeOfChild == typeof(LXDObjectExtensionList) ||
        typeOfChild == typeof(LXDParameterGroupList) ||
        typeOfChild == typeof(LXDMenu) ||
        typeOfChild == typeof(LXDErrorList))
        return true;

      return false;
    }

    public LXDPassiveDeviceModule(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PASSIVEDEVICEMODULE;
    }

    /// <summary>
    /// Create a child in a generic way.
    /// This overwritten method can be used to create for all supported child element names a child object (of type LXD).
    /// </summary>
    /// <param name="childElementName">The name of the child elemnt.</param>
    /// <returns>The newly created LXD child element.</returns>
    internal override LXDElement CreateChild(string childElementName)
    {
    	LXDElement child;

      switch (childElementName)
      {
        case "Identity":            child = new LXDIdentity(this);            break;
        case "CodeList":            child = new LXDCodeList(this);            break;
        case "ObjectList":          child = new LXDObjectList(this);          break;
        case "ObjectExtensionList": child = new LXDObjectExtensionList(this); break;
        case "Menu":                child = new LXDMenu(this);                break;
        case "ParameterGroupList":  child = new LXDParameterGroupList(this);  break;
        case "ErrorList":           child = new LXDErrorList(this);           break;

        default:					        child = base.CreateChild(childElementName); break;
      }

      return child;
    }
    
    #endregion
  }

  /// <summary>
  /// Represents a list of PassiveDeviceModule instances.
  /// </summary>
  public class LXDPassiveDeviceModuleList : LXDElement
  {
    /// <summary>
    /// Name of the PassiveDeviceModuleList element.
    /// </summary>
    public const string LXD_PASSIVEDEVICEMODULELIST = "PassiveDeviceModuleList";

    /// <summary>
    /// Only PassiveDeviceModule children may be added.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDPassiveDeviceModule))
        return true;
      return false;
    }

    public LXDPassiveDeviceModuleList(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PASSIVEDEVICEMODULELIST;
    }
    
    /// <summary>
    /// Create a child in a generic way.
    /// This method needs to be overwritten, so that also children like PassiveDeviceModule can
    /// be created.
    /// </summary>
    /// <param name="childElementName"></param>
    /// <returns></returns>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
        case "PassiveDeviceModule":		child = new LXDPassiveDeviceModule(this);		break;
        
        // Call base implementation in all other cases.
        default:				child = base.CreateChild(childElementName); break;
      }

      return child;
    }

    /// <summary>
    /// Get all PassiveDeviceModule instances as a collection.
    /// </summary>
    public ICollection<LXDPassiveDeviceModule> PassiveDeviceModules
    {
      get
      {
        List<LXDPassiveDeviceModule> pdModules = new List<LXDPassiveDeviceModule>(_childList.Count);
        foreach (LXDElement element in _childList)
        {
          if (element is LXDPassiveDeviceModule)
            pdModules.Add((LXDPassiveDeviceModule) element);
        }
        return pdModules;
      }
    }
  }

  /// <summary>
  /// Implementation of the LXD element \Device\RefTemplates\Picture.
  /// This is technology specific.
  /// The management agent for the LXD engine has to
  /// ensure, that only an element with the parent node RefTemplates can
  /// be parent of a LXDPicture element.
  /// </summary>
  public class LXDPicture : LXDElement
  {
    public const string LXD_PICTURE = "Picture";
    public const string LXD_QUALIFIER = "Qualifier";
    public const string LXD_FILENAME = "FileName";
    #region Methods
    public LXDPicture(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PICTURE;
    }
    #endregion
    public string Qualifier
    {
      set {
            if (_attributes[LXD_QUALIFIER] == null)
              _attributes.Add(LXD_QUALIFIER,value);
            else
               _attributes[LXD_QUALIFIER] = value;
         }   
      get {return _attributes[LXD_QUALIFIER];}
    }     

    public string FileName
    {
      set {
            if (_attributes[LXD_FILENAME] == null)
              _attributes.Add(LXD_FILENAME,value);
            else
               _attributes[LXD_FILENAME] = value;
         }   
      get {return _attributes[LXD_FILENAME];}
    }
  }


  /// <summary>
  /// Implementation of a LXD-element lying under LXD-element \Device\Identity. Holds key/value pairs in the XML file (as attributes).
  /// Technology specific.
  /// </summary>
  public class LXDProperty : LXDElement
  {
    public const string LXD_PROPERTY = "Property";
    public const string LXD_NAME = "Name";
    public const string LXD_VALUE = "Value";
    /// <summary>
    /// LXDProperty element constructor
    /// </summary>
    /// <param name="parentLXDElement">The parent of this new element</param>
    public LXDProperty(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_PROPERTY;
    }

    /// <summary>
    /// LXDProperty element constructor
    /// </summary>
    /// <param name="parentLXDElement">The parent of this new element</param>
    /// <param name="name">The name of this element</param>
    public LXDProperty(LXDElement parentLXDElement, string name) : base(parentLXDElement, name) 
    {
    }
    

    /// <summary>
    /// The name of the property.
    /// </summary>
    public string Name
    {
      set {
              if (_attributes[LXD_NAME] == null)
                _attributes.Add(LXD_NAME,value);
              else
                _attributes[LXD_NAME] = value;
          }   
      get {return _attributes[LXD_NAME];}
    }

    /// <summary>
    /// The value of the property (not localized)
    /// </summary>
    public string Value
    {
      set {
              if (_attributes[LXD_VALUE] == null)
                _attributes.Add(LXD_VALUE,value);
              else
                _attributes[LXD_VALUE] = value;
          }   
      get {return _attributes[LXD_VALUE];}
    }
  }

  public class LXDRedefine : LXDElement
  {
    public const string LXD_REDEFINE = "Redefine";
    
    /// <summary>
    /// Only CodeList and Menu children may be added under Redefine.
    /// </summary>
    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDCodeList) ||
        typeOfChild == typeof(LXDMenu))
        return true;
      return false;
    }

    public LXDRedefine(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_REDEFINE;
    }
    
    /// <summary>
    /// Create a child in a generic way.
    /// This method needs to be overwritten, so that also children like CodeList and Menu can
    /// be created.
    /// </summary>
    /// <param name="childElementName"></param>
    /// <returns></returns>
    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement child;

      switch (childElementName)
      {
	      case "CodeList":	child = new LXDCodeList(this);	break;
          case "Menu":	 child=new LXDMenu(this); break; 
        
        // Call base implementation in all other cases.
        default: child = base.CreateChild(childElementName); break;
      }

      return child;
    }

    public LXDCodeList CodeList
    {
      get
        {
          // there is exactly one
          return GetFirstChildWith("CodeList") as LXDCodeList;
        }
    }

    /// <summary>
    /// Each call returns a new snapshot list in child order.
    /// </summary>
    public ICollection<LXDMenu> Menus
    {
        get
        {
            List<LXDMenu> Menus = new List<LXDMenu>(_childList.Count);
            foreach (LXDElement element in _childList)
            {
                if (element is LXDMenu)
                    Menus.Add((LXDMenu)element);
            }
            return Menus;
        }
    }
  }

  /// <summary>
  /// Implementation of a LXD-element lying under LXD-element \Device\Identity\RefTemplates. To make a RefTemplate
  /// element unique the child elements Go, File and Extensions exist. This element is used to reference a RefTemplate
  /// Element defined as a child element of the RefTemplates element via its name.
  /// Technology specific.
  /// </summary>
  public class LXDRefTemplate : LXDElement
  {
    #region Element and Attribute Names
    public const string LXD_NAME = "Name";
    public const string LXD_REFTEMPLATE = "RefTemplate";
    #endregion
    #region Methods
    /// <summary>
    /// Constructor
    /// </summary>
    public LXDRefTemplate(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_REFTEMPLATE;
    }
    #endregion

    /// <summary>
    /// Name of the RefTemplate.
    /// </summary>
    public string Name
    {
      set {
            if (_attributes[LXD_NAME] == null)
              _attributes.Add(LXD_NAME,value);
            else
               _attributes[LXD_NAME] = value;
         }   
      get {return _attributes[LXD_NAME];}
    }
  }

   /// <summary>
  /// Implementation of a LXD-element lying under LXD-element \Device\CodeList\Code\SubCode. A SubCode element defines one
  /// displayed choice of a LXD CodeList Code enumeration by referencing a SelectText element definition. The attribute value
  /// specifies the index of this enumeration choice.
  /// Technology specific.
  /// </summary>
  public class LXDSelectText : LXDLocalizedElement
  {
    public const string LXD_SELECTTEXT = "SelectText";
    public const string LXD_VALUE = "Value";
    /// <summary>
    /// LXDSelectText element constructor
    /// </summary>
    /// <param name="parentLXDElement">The parent of this new element</param>
    public LXDSelectText(LXDElement parentLXDElement) : base(parentLXDElement)
    {
      _elementName = LXD_SELECTTEXT;
    }

    /// <summary>
    /// The index of this enumeration choice, stored as an attribute string and not parsed.
    /// </summary>
    public string Value
    {
      set {
              if (_attributes[LXD_VALUE] == null)
                _attributes.Add(LXD_VALUE,value);
              else
                _attributes[LXD_VALUE] = value;
          }   
      get {return _attributes[LXD_VALUE];}
    }
  }
}
