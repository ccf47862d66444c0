/*
 * Holds port children. The element name "Port" becomes a new LXDPort owned by this list, and other
 * names go to the base CreateChild. IsAllowedChildType admits exactly LXDPort, and Ports filters
 * the inherited _childList back to ports.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDPortList : LXDElement
    {
        public const string LXD_PORTLIST = "PortList";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Exact type comparison, so only LXDPort itself qualifies.
            if (typeOfChild == typeof(LXDPort))
                return true;

            return false;
        }

        public LXDPortList(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDPortList.LXD_PORTLIST;
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement lxdChild;

            switch (childElementName)
            {
                case "Port":
                    lxdChild = new LXDPort(this);
                    break;
                default:
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }

            return lxdChild;
        }

        #region Properties

        public ICollection<LXDPort> Ports
        {
            get
            {
                // Returns a new list filled in child order on each read, so changes to it do not
                // reach the element's children.
                List<LXDPort> returnList = new List<LXDPort>(this._childList.Count);
                foreach (LXDElement e in this._childList)
                {
                    LXDPort p = e as LXDPort;
                    if (p != null)
                        returnList.Add(p);
                }
                return returnList;
            }
        }

        #endregion
    }
}
