/*
 * Models a list element whose children are multiplexer objects, held in the inherited _childList.
 * CreateChild turns the element name "Multiplexer" into a new LXDMultiplexer owned by this list,
 * and IsAllowedChildType admits only that type. The read members filter _childList back down to
 * multiplexers, either by code number or as a whole.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDMultiplexerList : LXDElement
    {
        public const string LXD_MULTIPLEXERLIST = "MultiplexerList";

        /// <summary>
        /// The comparison is on the exact type, so a subclass of LXDMultiplexer is not admitted.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDMultiplexer))
                return true;

            return false;
        }

        public LXDMultiplexerList(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            this._elementName = LXDMultiplexerList.LXD_MULTIPLEXERLIST;
        }

        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement lxdChild;

            switch (childElementName)
            {
                case "Multiplexer":
                    lxdChild = new LXDMultiplexer(this);
                    break;
                default:
                    // Names other than "Multiplexer" go to the base implementation, which decides
                    // what to build for them.
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }

            return lxdChild;
        }

        #region Properties

        /// <summary>
        /// Scans the children in order, and the first multiplexer with a matching code number wins
        /// when several share one. Other child types are skipped by the as cast, and null means no
        /// match.
        /// </summary>
        public LXDMultiplexer GetMultiplexer(int codeNumber)
        {
            foreach (LXDElement e in this._childList)
            {
                LXDMultiplexer multiplexer = e as LXDMultiplexer;

                if ((multiplexer != null) && (codeNumber == multiplexer.CodeNumber))
                {
                    return multiplexer;
                }
            }

            return null;
        }

        public ICollection<LXDMultiplexer> Multiplexer
        {
            get
            {
                // A fresh list is built on each read, so changes to it do not touch the children.
                // The capacity is the child count, which is the most the filter can keep.
                List<LXDMultiplexer> multiplexerList = new List<LXDMultiplexer>(this._childList.Count);

                foreach (LXDElement element in this._childList)
                {
                    LXDMultiplexer currentMultiplexer = element as LXDMultiplexer;
                    if (currentMultiplexer != null)
                    {
                        multiplexerList.Add(currentMultiplexer);
                    }
                }

                return multiplexerList;
            }
        }

        #endregion
    }
}
