/*
 * Models an Event element of the document tree. It stores Name, Mode and Type as string attributes
 * and accepts one kind of child, the variable setting list: CreateChild builds it from its tag and
 * VariableSettingList returns it. Each attribute setter adds the entry when the indexer yields
 * null for the key and overwrites it otherwise.
 */
using System;

namespace DorsaVo
{
  public class LXDEvent : LXDElement
  {
    public const string LXD_EVENT = "Event";
    public const string LXD_NAME = "Name";
    public const string LXD_MODE = "Mode";
    public const string LXD_TYPE = "Type";

    /// <summary>
    /// Type equality is exact, so a subclass of LXDVariableSettingList is rejected here.
    /// </summary>
    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      //  allowed children
      if (typeOfChild == typeof (LXDVariableSettingList))
      {
        return true;
      }

      return false;
    }

    public LXDEvent(LXDElement parentLXDElement)
     : base (parentLXDElement)
    {
     // Replaces the element name after the base constructor has run; LXDEventHandling.CreateChild
     // matches on this same constant.
     _elementName = LXD_EVENT ;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement element;  //  return value

      switch (childElementName)
      {
        // Only the variable setting list tag gets a typed element; any other name goes to the base
        // CreateChild.
        case LXDVariableSettingList.LXD_VARIABLESETTINGLIST:
          element = new LXDVariableSettingList(this);
          break;
        default:
          element = base.CreateChild(childElementName);
          break;
      }
      return element;
    }
    #region FB-Specific
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
      get { return _attributes[LXD_NAME]; }
      set
      {
        // A null from the indexer means the attribute is absent, so it is added rather than
        // assigned.
        if (_attributes[LXD_NAME] == null)
        {
          _attributes.Add(LXD_NAME, value);
        }
        else
        {
          _attributes[LXD_NAME] = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the mode.
    /// </summary>
    /// <value>The mode.</value>
    public string Mode
    {
      get { return _attributes[LXD_MODE]; }
      set
      {
        if (_attributes[LXD_MODE] == null)
        {
          _attributes.Add(LXD_MODE, value);
        }
        else
        {
          _attributes[LXD_MODE] = value;
        }
      }
    }
    /// <summary>
    /// Gets or sets the type.
    /// </summary>
    /// <value>The type.</value>
    public string Type
    {
      get { return _attributes[LXD_TYPE]; }
      set
      {
        if (_attributes[LXD_TYPE] == null)
        {
          _attributes.Add(LXD_TYPE, value);
        }
        else
        {
          _attributes[LXD_TYPE] = value;
        }
      }
    }
    /// <summary>
    /// variable setting list
    /// </summary>
    public LXDVariableSettingList VariableSettingList
    {
      get
      {
        // The as cast turns a first match of another type into null, so callers must check for
        // null.
        return GetFirstChildWith(LXDVariableSettingList.LXD_VARIABLESETTINGLIST) as LXDVariableSettingList;
      }
    }
    #endregion //FB-Specific
  }
  //end of class LXDEvent
}
//end of DorsaVo namespace
