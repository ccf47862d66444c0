/*
 * Models a DeviceModule element on top of LXDDeviceModuleBase, which supplies the slot type and
 * most typed child lookups. This class decides which eleven child types are allowed and which
 * element names build them. Reading runs through ReadWithPreview and, as for a device, counts the
 * preview complete once an Identity child exists, setting the enclosing document's
 * PreviewCompleted flag. It adds lookups for Help, Redefine and BaseDeviceSpecific, the last also
 * as a full list.
 */
using System;
using System.Collections .Specialized;
using System.Xml;


namespace DorsaVo
{
	public class LXDDeviceModule : LXDDeviceModuleBase
	{
        #region const
        public const string LXD_DEVICEMODULE = "DeviceModule";
        #endregion
        #region overrides
        /// <summary>
        /// Exact type matches for the same eleven types that CreateChild builds. Compared with a
        /// device, it takes ObjectExtensionList, Redefine and BaseDeviceSpecific, but not DLL,
        /// SlotList, Inverter or the other device-only lists.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof (LXDIdentity) ||
                typeOfChild == typeof (LXDDescriptionInfo) ||
                typeOfChild == typeof (LXDHelp) ||
                typeOfChild == typeof (LXDCodeList) ||
                typeOfChild == typeof (LXDObjectList) ||
                typeOfChild == typeof (LXDObjectExtensionList) ||
                typeOfChild == typeof (LXDParameterGroupList) ||
                typeOfChild == typeof (LXDMenu) ||
                typeOfChild == typeof (LXDErrorList) ||
                typeOfChild == typeof (LXDRedefine) ||
                typeOfChild == typeof (LXDBaseDeviceSpecific))
                return true;            
            return false;
        }
        #endregion
        #region constructor
        /// <summary>
        /// Sets the name here because the base constructor in LXDDeviceModuleBase leaves it unset.
        /// </summary>
        public LXDDeviceModule(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXD_DEVICEMODULE;
        }
        #endregion
        #region implement abstract methods
        /// <summary>
        /// Maps each element name to a new child parented to this module; unknown names go to the
        /// base factory, and the description case again matches only "DescriptionInfo".
        /// </summary>
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement lxdChild = null;
            switch (childElementName)
            {
                case "BaseDeviceSpecific":
                    lxdChild = new LXDBaseDeviceSpecific(this);
                    break;
                case LXDDescriptionInfo.LXD_DESCRIPTIONINFO:
                    lxdChild = new LXDDescriptionInfo(this);
                    break;
                case "Identity":
                    lxdChild = new LXDIdentity(this);
                    break;
                case "CodeList":
                    lxdChild = new LXDCodeList(this);
                    break;
                case "ErrorList":
                    lxdChild = new LXDErrorList(this);
                    break;                
                case "Menu":
                    lxdChild = new LXDMenu(this);
                    break;
                case "Redefine":
                    lxdChild = new LXDRedefine(this);
                    break;
                case "ObjectList":
                    lxdChild = new LXDObjectList(this);
                    break;
                case "ObjectExtensionList":
                    lxdChild = new LXDObjectExtensionList(this);
                    break;
                case "Help":
                    lxdChild = new LXDHelp(this);
                    break;
                case "ParameterGroupList":
                    lxdChild = new LXDParameterGroupList(this);
                    break;
                default:
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }
            return lxdChild;
        }
        #endregion


        /// <summary>
        /// Same contract as on a device: the Identity's RIDs, or an empty, non-null collection
        /// while no Identity exists.
        /// </summary>
        internal StringCollection GetPreviewRIDs()
        {
            if (null != this.Identity)
                return LXDServiceProvider.GetAllChildRIDsOf(this.Identity);
            return (new StringCollection());
        }
        /// <summary>
        /// Delegates to ReadWithPreview, with ReadingPreviewCompleted below as this class's hook.
        /// </summary>
        internal override void Read(XmlReader xmlReader)
        {
            ReadWithPreview (xmlReader);
        }
        /// <summary>
        /// Returns true once Identity is present and sets the enclosing document's PreviewCompleted
        /// at the same moment; before that it returns false and leaves the flag alone.
        /// </summary>
        protected override bool ReadingPreviewCompleted()
        {
            if (null != this.Identity)
            {
                this.EnclosingLXD.PreviewCompleted = true;
                return true;
            }
            return false;
        }

        #region Properties

        /// <summary>
        /// Returns LXD/@x:DeviceModule/BaseDeviceSpecific child element
        /// </summary>
        public LXDBaseDeviceSpecific BaseDeviceSpecific
        {
            // Only the first BaseDeviceSpecific child; BaseDeviceSpecificList returns all of them.
            get { return GetFirstChildWith("BaseDeviceSpecific") as LXDBaseDeviceSpecific; }
        }
        /// <summary>
        /// Returns LXD/@x:DeviceModule/BaseDeviceSpecific child elements as collection
        /// </summary>
        public System.Collections.Generic.ICollection<LXDBaseDeviceSpecific> BaseDeviceSpecificList
        {
            get {
                // Builds a fresh list in child order on each call, selected by type rather than by
                // name. Editing it leaves the module's children unchanged, and with no matches it
                // is empty, not null.
                System.Collections.Generic.List<LXDBaseDeviceSpecific> childs = new System.Collections.Generic.List<LXDBaseDeviceSpecific>();
                foreach (LXDElement lxdChild in _childList)
                {
                    LXDBaseDeviceSpecific child = lxdChild as LXDBaseDeviceSpecific;
                    if (null != child)
                        childs.Add(child);
                }
                return childs;
            }
        }

        /// <summary>
        /// Returns LXD/@x:DeviceModule/Help child element
        /// </summary>
        public LXDHelp Help
        {
            get { return GetFirstChildWith("Help") as LXDHelp; }
        }
        /// <summary>
        /// Returns LXD/@x:DeviceModule/Redefine child element
        /// </summary>
        public LXDRedefine Redefine
        {
            get { return GetFirstChildWith("Redefine") as LXDRedefine; }
        }
        #endregion
    }
}
