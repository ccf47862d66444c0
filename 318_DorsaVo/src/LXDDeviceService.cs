/*
 * Models a DeviceService element with a numeric Number attribute and a localized Name child.
 * CreateChild builds an LXDLocalizedElement for the "Name" element, and the Name property returns
 * that child's CDATA text.
 */
using System;

namespace DorsaVo
{
	/// <summary>
	/// Represents a LXD/@x:DeviceService element
	/// </summary>
	public class LXDDeviceService : LXDElement
	{
        #region const
        public const string LXD_DEVICESERVICE = "DeviceService";
        public const string LXD_NAME = "Name";
        public const string LXD_NUMBER = "Number";
        #endregion
        #region overrides
        /// <summary>
        /// Only localized elements are accepted, which is the class CreateChild builds for Name.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (
                typeOfChild == typeof(LXDLocalizedElement)
                )
            {
                return true;
            }
            return false;
        }
        #endregion
        #region constructor
        public LXDDeviceService(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_DEVICESERVICE;
        }
        #endregion
        #region internal
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement child = null;
            // Only the exact, case-sensitive name "Name" becomes a localized child, and the name
            // is passed on so the child keeps it; every other name goes to the base factory.
            if(childElementName == LXD_NAME)
                child = new LXDLocalizedElement(this,LXD_NAME);
            else
                child = base.CreateChild(childElementName);
            return child;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Returns LXD/@x:DeviceService/Name child element
        /// </summary>
        public string Name
        {
            // Null when there is no Name child; otherwise the CDATA of the first one.
            get 
            { 
                LXDLocalizedElement locNameElement = NameElement;
                if (null == locNameElement)
                    return null;
                else
                    return (locNameElement.CDATA); 
            }
        }
        public LXDLocalizedElement NameElement
        {
            get { return GetFirstChildWith(LXD_NAME) as LXDLocalizedElement; }
        }


        /// <summary>
        /// Returns LXD/@x:DeviceService/@Number
        /// </summary>
        public int Number
        {
            // An absent attribute reads as 0, the same as a stored "0". Text that is not an
            // integer makes Int32.Parse throw.
            get 
            {
                if (null == _attributes[LXD_NUMBER])
                    return 0;
                return Int32.Parse(_attributes[LXD_NUMBER], LXD.NUMERICFORMATPROVIDER);
            }
            set 
            {
                // Formats with the same provider that the getter parses with, so a value
                // round-trips: 42 is stored as "42" and read back as 42.
                if(null == _attributes[LXD_NUMBER])
                    _attributes.Add(LXD_NUMBER, value.ToString(LXD.NUMERICFORMATPROVIDER));
                else
                    _attributes[LXD_NUMBER] = value.ToString(LXD.NUMERICFORMATPROVIDER);
            }
        }
        #endregion
    }
}
