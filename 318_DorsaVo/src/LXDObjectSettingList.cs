/*
 * Models a list element whose only children are LXDObjectSetting elements. CreateChild builds
 * those settings from the element name while reading. ObjectSettings and GetObjectSetting read
 * them back by scanning the child list.
 */
using System.Collections.Generic;

namespace DorsaVo
{
  public class LXDObjectSettingList : LXDElement
  {
    public const string LXD_OBJECTSETTINGLIST = "ObjectSettingList";

    protected override bool IsAllowedChildType(System.Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDObjectSetting))
        return true;

      return false;
    }

    public LXDObjectSettingList(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_OBJECTSETTINGLIST;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement lxdElement;
      switch (childElementName)
      {
        case LXDObjectSetting.LXD_OBJECTSETTING:
          lxdElement = new LXDObjectSetting(this);
          break;
        default:
          lxdElement = base.CreateChild(childElementName);
          break;
      };
      return lxdElement;
    }

    /// <summary>
    /// A new list on each call, containing only the setting children in stored order.
    /// </summary>
    public System.Collections.Generic.ICollection<LXDObjectSetting> ObjectSettings
    {
      get
      {
        List<LXDObjectSetting> objectSettings = new List<LXDObjectSetting>(_childList.Count);
        foreach (LXDElement lxdElement in _childList)
        {
          LXDObjectSetting lxdObjectSetting = lxdElement as LXDObjectSetting;
          if (lxdObjectSetting != null)
            objectSettings.Add(lxdObjectSetting);
        }
        return objectSettings;
      }
    }

    /// <summary>
    /// A setting matches only when both Index and SubIndex are equal, and the first match is
    /// returned; otherwise the result is null. The "is" test only rejects non-setting children.
    /// Both attributes are parsed on every comparison, so a setting without one of them makes the
    /// scan throw.
    /// </summary>
    public LXDObjectSetting GetObjectSetting(int index, int subIndex)
    {
      foreach (LXDElement lxdElement in _childList)
      {
        LXDObjectSetting lxdObjectSetting = lxdElement as LXDObjectSetting;
        if ((lxdObjectSetting is LXDObjectSetting) && (index == lxdObjectSetting.Index) && (subIndex == lxdObjectSetting.SubIndex))
          return lxdObjectSetting;
      }
      return null;
    }
  }
}
