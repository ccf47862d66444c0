/*
 * Abstract base shared by module elements. It adds a SlotType attribute and typed lookups for the
 * child elements that modules share, each returning the first child with that element name cast to
 * its class, or null. The constructor sets no element name, so each subclass sets _elementName
 * itself, as LXDDeviceModule does. Every member is virtual, so a subclass can redirect any lookup.
 */
using System;
using System.Collections .Specialized;


namespace DorsaVo
{
	public abstract class LXDDeviceModuleBase : LXDElement
	{
        #region const
        public const string LXD_SLOTTYPE = "SlotType";
        #endregion
        #region constructor
        protected LXDDeviceModuleBase(LXDElement parentLXDElement) 
            : base(parentLXDElement)
        {
        }
        #endregion
        #region virtual properties
        public virtual String SlotType
        {
            // The getter goes through GetAttributeValue, while the setter writes the _attributes
            // store directly with the usual add-or-overwrite step.
            get { return GetAttributeValue(LXD_SLOTTYPE);}
            set 
            {
                if (null == _attributes[LXD_SLOTTYPE]) 
                    _attributes.Add(LXD_SLOTTYPE, value); 
                else
                    _attributes[LXD_SLOTTYPE] = value; 
            }

        }

        /// <summary>
        /// Returns LXD/@x:DeviceModule/CodeList child element
        /// </summary>
        public virtual LXDCodeList CodeList
        {
            // Lookups go by element name, so what they find depends on which names the subclass's
            // CreateChild turns into children. A child of another class stored under the same name
            // comes back as null from the cast.
            get { return GetFirstChildWith("CodeList") as LXDCodeList; }
        }
        /// <summary>
        /// Returns LXD/@x:DeviceModule/ErrorList child element
        /// </summary>
        public virtual LXDErrorList ErrorList
        {
            get { return GetFirstChildWith("ErrorList") as LXDErrorList; }
        }
        /// <summary>
        /// Returns LXD/@x:DeviceModule/Identity child element
        /// </summary>
        public virtual LXDIdentity Identity
        {
            get { return GetFirstChildWith("Identity") as LXDIdentity; }
        }
        /// <summary>
        /// Returns LXD/@x:DeviceModule/Menu child element
        /// </summary>
        public virtual LXDMenu Menu
        {
            get { return GetFirstChildWith("Menu") as LXDMenu; }
        }
        /// <summary>
        /// Returns LXD/@x:DeviceModule/ObjectList child element
        /// </summary>
        public virtual LXDObjectList ObjectList
        {
            get { return GetFirstChildWith("ObjectList") as LXDObjectList; }
        }
        /// <summary>
        /// Returns LXD/@x:DeviceModule/ObjectExtensionList child element
        /// </summary>
        public virtual LXDObjectExtensionList ObjectExtensionList
        {
            get { return GetFirstChildWith("ObjectExtensionList") as LXDObjectExtensionList; }
        }

        /// <summary>
        /// Returns LXD/@x:DeviceModule/ParameterGroupList child element
        /// </summary>
        public virtual LXDParameterGroupList ParameterGroupList
        {
            get { return GetFirstChildWith("ParameterGroupList") as LXDParameterGroupList; }
        }
        #endregion

    }
}
