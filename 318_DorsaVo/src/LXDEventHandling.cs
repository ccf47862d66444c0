/*
 * Holds the Event children of an EventHandling element. CreateChild turns an Event tag into an
 * LXDEvent parented to this object, and Events collects those children in child order.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
  public class LXDEventHandling : LXDElement
  {
    public const string LXD_EVENTHANDLING = "EventHandling";

    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      if (typeOfChild == typeof(LXDEvent))
      {
        return true;
      }
      return false;
    }

    public LXDEventHandling(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_EVENTHANDLING;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      LXDElement element;
      switch (childElementName)
      {
        case LXDEvent.LXD_EVENT:
          element = new LXDEvent(this);
          break;
        default:
          element = base.CreateChild(childElementName);
          break;
      }
      return element;
    }
    #region FB-Specific
    /// <summary>
    /// Gets the collection of events.
    /// </summary>
    /// <value>The collection of events.</value>
    public ICollection<LXDEvent> Events
    {
      get
      {
        // Capacity is the full child count, which is an upper bound on the number of events. The
        // list is new on each call, so editing it leaves the children unchanged.
        List<LXDEvent> list = new List<LXDEvent>(this._childList.Count);

        foreach (LXDElement element in base._childList)
        {
          // Children of any other type are skipped by the as cast.
          LXDEvent e = element as LXDEvent;
          if (e != null)
          {
            list.Add(e);
          }
        }

        return list;
      }
    }
    #endregion //FB-Specific
  }
  //end of class LXDEventHandling
}
//end of DorsaVo namespace
