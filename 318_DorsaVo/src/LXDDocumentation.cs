/*
 * Models a Documentation element whose only children are Picture elements: CreateChild builds an
 * LXDPicture for each "Picture" name, and Pictures returns them.
 */
using System;
using System.Collections.Generic;

namespace DorsaVo
{
    public class LXDDocumentation : LXDElement
    {
        #region Fields
         public const string LXD_DOCUMENTATION = "Documentation";
        #endregion
        #region overrides
        /// <summary>
        /// Exact type match on LXDPicture; anything else is refused.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDPicture)) 
                return true;
            return false;
        }
        #endregion
        #region constructors
        public LXDDocumentation(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_DOCUMENTATION;
        }
        #endregion
        #region internal
        /// <summary>
        /// Any name other than "Picture" goes to the base factory.
        /// </summary>
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement child = null;
            switch (childElementName)
            {
                case "Picture":
                    child = new LXDPicture (this);
                    break;
                default:
                    child = base.CreateChild(childElementName);
                    break;
            }
            return child;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Returns all child <see cref="LXDPicture"/> elements in this <see cref="LXDDocumentation"/>.
        ///</summary>
        public ICollection<LXDPicture> Pictures
        {
            get
            {
                // Built afresh on each call in child order, so adding to or removing from the
                // returned collection does not change the element's children. With no pictures it
                // is empty, not null.
                List<LXDPicture> childs = new List<LXDPicture>();
                foreach (LXDElement lxdChild in _childList)
                {
                    LXDPicture lxdPicture = lxdChild as LXDPicture;
                    if (null != lxdPicture)
                    {
                        childs.Add(lxdPicture);
                    }
                }
                return childs;
            }
        }
        #endregion
    }
}
