/*
 * Holds PDO mapping children. CreateChild builds an LXDPDOMapping for the element name
 * "PDOMapping" and defers other names to the base, and IsAllowedChildType admits exactly that
 * type. PDOMappings filters the inherited _childList back to that type.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDPDOMappingList : LXDElement
    {
        public const string LXD_PDOMAPPINGLIST = "PDOMappingList";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Only an exact type match is allowed, so subclasses of LXDPDOMapping are refused.
            if (typeOfChild == typeof(LXDPDOMapping))
                return true;

            return false;
        }

        public LXDPDOMappingList(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDPDOMappingList.LXD_PDOMAPPINGLIST;
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement lxdChild;

            switch (childElementName)
            {
                case "PDOMapping":
                    lxdChild = new LXDPDOMapping(this);
                    break;
                default:
                    // Any other element name is handed to the base factory.
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }

            return lxdChild;
        }

        #region Properties

        public ICollection<LXDPDOMapping> PDOMappings
        {
            get
            {
                // Matching children are copied into a new list in child order, so callers can
                // change the result without altering this element.
                List<LXDPDOMapping> returnList = new List<LXDPDOMapping>(this._childList.Count);
                foreach (LXDElement e in this._childList)
                {
                    LXDPDOMapping p = e as LXDPDOMapping;
                    if (p != null)
                        returnList.Add(p);
                }
                return returnList;
            }
        }

        #endregion
    }
}
