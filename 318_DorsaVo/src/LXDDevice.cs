/*
 * Models a Device element, the widest container here. IsAllowedChildType and CreateChild together
 * define the seventeen child kinds it takes, and each typed property fetches the first child with
 * a given element name, cast to its class. Reading goes through ReadWithPreview.
 * ReadingPreviewCompleted reports the preview as done once an Identity child exists and flags the
 * enclosing document. GetPreviewRIDs then draws the RIDs of that Identity through
 * LXDServiceProvider.
 */
using System;
using System.Xml;
using System.Collections.Specialized;

namespace DorsaVo
{
	/// <summary>
	/// Represents a LXD/@x:Device element
	/// </summary>
	public class LXDDevice : LXDElement
	{
        #region const
        // see documentation for within the root element valid element being child nodes.
        public const string LXD_DEVICE = "Device";
        /// <summary>
        /// Name of the optional attribute read and written through CatalogContentType.
        /// </summary>
        public const string LXD_CATALOGCONTENTTYPE = "CatalogContentType";
        #endregion
        #region overrides
        /// <summary>
        /// Admits exactly the seventeen types that CreateChild builds, compared by exact type, so
        /// derived types are refused. A new child kind has to appear both here and in CreateChild
        /// for the two to stay in step.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDAdapterUsing) ||
                typeOfChild == typeof(LXDStrategyList) ||
                typeOfChild == typeof(LXDDLL) ||
                typeOfChild == typeof(LXDIdentity) ||
                typeOfChild == typeof(LXDDescriptionInfo) ||
                typeOfChild == typeof(LXDInverter) ||
                typeOfChild == typeof(LXDHelp) ||
                typeOfChild == typeof(LXDCodeList) ||
                typeOfChild == typeof(LXDObjectList) ||
                typeOfChild == typeof(LXDParameterAddressMappingList) ||
                typeOfChild == typeof(LXDParameterGroupList) ||
                typeOfChild == typeof(LXDWriteFirst) ||
                typeOfChild == typeof(LXDMenu) ||
                typeOfChild == typeof(LXDErrorList) ||
                typeOfChild == typeof(LXDMonitorWindowsConfiguration) ||
                typeOfChild == typeof(LXDSlotList) ||
                typeOfChild == typeof(LXDPassiveDeviceModuleList)
                )
            {
                return true;
            }
            return false;
        }
        #endregion
        #region constructor
        /// <summary>
        /// Fixes the element name to "Device"; this class offers no constructor that takes another
        /// name.
        /// </summary>
        public LXDDevice(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXD_DEVICE;
        }
        #endregion
        #region internal
        /// <summary>
        /// Maps each element name to a new child with this device as its parent, and passes unknown
        /// names to the base factory. The description case matches only the short name
        /// "DescriptionInfo".
        /// </summary>
        internal override LXDElement CreateChild(string childElementName)
        {
            LXDElement child=null;
            switch (childElementName)
            {
                case LXDDescriptionInfo.LXD_DESCRIPTIONINFO:
                    child = new LXDDescriptionInfo(this);
                    break;
                case "Identity":
                    child = new LXDIdentity(this);
                    break;
                case "CodeList":
                    child = new LXDCodeList(this);
                    break;
                case "ErrorList":
                    child = new LXDErrorList(this);
                    break;                
                case "Menu":
                    child = new LXDMenu(this);
                    break;
                case "MonitorWindowsConfiguration":
                    child = new LXDMonitorWindowsConfiguration(this);
                    break;
                case "PassiveDeviceModuleList":
                    child = new LXDPassiveDeviceModuleList(this);
                    break;
                case "SlotList":
                    child = new LXDSlotList(this);
                    break;
                case "WriteFirst":
                    child = new LXDWriteFirst (this);
                    break;
                case "AdapterUsing":
                    child = new LXDAdapterUsing(this);
                    break;
                case "Inverter":
                    child = new LXDInverter(this);
                    break;
                case "ObjectList":
                    child = new LXDObjectList(this);
                    break;
                case "Help":
                    child = new LXDHelp(this);
                    break;
                case "ParameterGroupList":
                    child = new LXDParameterGroupList(this);
                    break;
                case "StrategyList":
                    child = new LXDStrategyList(this);
                    break;
                case LXDDLL.LXD_DLL:
                    child = new LXDDLL(this);
                    break;
                case "ParameterAddressMappingList":
                    child = new LXDParameterAddressMappingList(this);
                    break;
                default:
                    child = base.CreateChild(childElementName);
                    break;
            }
            return child;
        }

        /// <summary>
        /// Gives the RIDs under the Identity child, or an empty collection (never null) while no
        /// Identity exists, so callers can enumerate without a null check.
        /// </summary>
        internal StringCollection GetPreviewRIDs()
        {
            if (null != this.Identity)
                return LXDServiceProvider.GetAllChildRIDsOf(this.Identity);
            return (new StringCollection());
        }
        /// <summary>
        /// Delegates to the base's ReadWithPreview; ReadingPreviewCompleted below is the hook this
        /// class supplies for it.
        /// </summary>
        internal override void Read(XmlReader xmlReader)
        {
            ReadWithPreview(xmlReader);
        }
        /// <summary>
        /// Answers false until an Identity child is present. Once it is, the method also sets
        /// PreviewCompleted on the enclosing document before answering true, so the document-level
        /// flag and this answer change together.
        /// </summary>
        protected override bool ReadingPreviewCompleted()
        {
            if (null != this.Identity)
            {
                this.EnclosingLXD. PreviewCompleted = true;
                return true;
            }
            return false;
        }


        #endregion
        #region Properties
        /// <summary>
        /// Returns LXD/@x:Device/AdapterUsing child element
        /// </summary>
        public LXDAdapterUsing AdapterUsing
        {
            // Each child property looks up by element name, not by type. The 'as' cast turns a
            // missing child, or a child of another class stored under that name, into null, and
            // with duplicates only the first is returned.
            get { return  GetFirstChildWith("AdapterUsing") as LXDAdapterUsing; }
        }

        /// <summary>
        /// Returns LXD/@x:Device/CodeList child element
        /// </summary>
        public LXDCodeList CodeList
        {
            get { return  GetFirstChildWith("CodeList") as LXDCodeList; }
        }
        /// <summary>
        /// Optional
        ///</summary>
        public string CatalogContentType
        {
            // Raw attribute text, null when the attribute is absent; the setter stores any string,
            // null included, without checking it.
            get { return _attributes[LXD_CATALOGCONTENTTYPE]; }
            set { if (null == _attributes[LXD_CATALOGCONTENTTYPE]) _attributes.Add(LXD_CATALOGCONTENTTYPE, value); else _attributes[LXD_CATALOGCONTENTTYPE] = value; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/ErrorList child element
        /// </summary>
        public LXDErrorList ErrorList
        {
            get { return GetFirstChildWith("ErrorList") as LXDErrorList; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/Identity child element
        /// </summary>
        public LXDIdentity Identity
        {
            // Identity is the child the preview logic above waits for, and GetPreviewRIDs reads
            // its RIDs.
            get { return GetFirstChildWith("Identity") as LXDIdentity; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/Inverter child element
        /// </summary>
        public LXDInverter Inverter
        {
            get { return  GetFirstChildWith("Inverter") as LXDInverter; }
        }

        /// <summary>
        /// Returns LXD/@x:Device/Menu child element
        /// </summary>
        public LXDMenu Menu
        {
            get { return  GetFirstChildWith("Menu") as LXDMenu; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/MonitorWindowsConfiguration child element
        /// </summary>
        public LXDMonitorWindowsConfiguration MonitorWindowsConfiguration
        {
            get { return  GetFirstChildWith("MonitorWindowsConfiguration") as LXDMonitorWindowsConfiguration; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/SlotList child element
        /// </summary>
        public LXDSlotList SlotList
        {
            get { return  GetFirstChildWith("SlotList") as LXDSlotList; }
        }
        public LXDPassiveDeviceModuleList PassiveDeviceModuleList
        {
            get { return  GetFirstChildWith("PassiveDeviceModuleList") as LXDPassiveDeviceModuleList; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/WriteFirst child element
        /// </summary>
        public LXDWriteFirst WriteFirst
        {
            get { return  GetFirstChildWith("WriteFirst") as LXDWriteFirst; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/ObjectList child element
        /// </summary>
        public LXDObjectList ObjectList
        {
            get { return  GetFirstChildWith("ObjectList") as LXDObjectList; }
        }

        /// <summary>
        /// Returns LXD/@x:Device/Help child element
        /// </summary>
        public LXDHelp Help
        {
            get { return  GetFirstChildWith("Help") as LXDHelp; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/ParameterGroupList child element
        /// </summary>
        public LXDParameterGroupList ParameterGroupList
        {
            get { return  GetFirstChildWith("ParameterGroupList") as LXDParameterGroupList; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/StrategyList child element
        /// </summary>
        public LXDStrategyList StrategyList
        {
            get { return  GetFirstChildWith("StrategyList") as LXDStrategyList; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/DLL child element
        /// </summary>
        public LXDDLL DLL
        {
            // Uses the same LXD_DLL constant as CreateChild, so the name looked up is the name a
            // DLL child is read under.
            get { return GetFirstChildWith(LXDDLL.LXD_DLL) as LXDDLL; }
        }
        /// <summary>
        /// Returns LXD/@x:Device/ParameterAddressMappingList child element
        /// </summary>
        public LXDParameterAddressMappingList ParameterAddressMappingList
        {
            // Like the other lookups, this yields null until a ParameterAddressMappingList child
            // has been created.
            get { return GetFirstChildWith("ParameterAddressMappingList") as LXDParameterAddressMappingList; }
        }
        #endregion
    }
}
