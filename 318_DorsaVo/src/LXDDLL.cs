/*
 * Models a DLL element whose only accepted children are Lib elements. On read, CreateChild builds
 * an LXDLib for each "Lib" child name and hands any other name to the base factory; GetLib later
 * searches those children by Id.
 */
using System;

namespace DorsaVo
{
	/// <summary>
	/// Represents an LXD/@x:DLL element
	/// </summary>
	public class LXDDLL : LXDElement
	{
        #region const
        // see documentation for within the root element valid element being child nodes.
        public const string LXD_DLL = "DLL";
        #endregion
        #region overrides
        /// <summary>
        /// Accepts LXDLib only, by exact type match, so even a class derived from LXDLib is
        /// refused.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDLib))
            {
                return true;
            }
            return false;
        }
        #endregion
        #region constructor
        public LXDDLL(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXD_DLL;
        }
        #endregion
        #region internal
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement child = null;
            switch (childElementName)
            {
                case "Lib":
                    child = new LXDLib(this);
                    break;
                default:
                    child = base.CreateChild(childElementName);
                    break;
            }
            return child;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns the first Lib child, in child order, whose Id equals id by case-sensitive string
        /// comparison. Libs without an Id are skipped, a null id matches nothing, and no match
        /// gives null.
        /// </summary>
        public LXDLib GetLib(string id)
        {
            foreach (LXDElement lxdElement in _childList)
            {
                LXDLib lib = lxdElement as LXDLib;
                if(null != lib && null != lib.Id && lib.Id.Equals(id))
                {
                    return lib;
                }
            }
            return null;
        }
        #endregion
    }
}
