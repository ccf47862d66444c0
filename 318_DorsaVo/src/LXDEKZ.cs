/*
 * Holds a flat element of attributes (control unit, device variant, memory type, main and sub
 * software revision) with no child handling of its own. The caller chooses the element name, so
 * one class serves elements stored under different names; the two SWIdentification constants are
 * defined alongside it as names of that kind.
 */
using System;

namespace DorsaVo
{
    public class LXDEKZ : LXDElement
    {
        #region const
        public const string LXD_SWIDENTIFICATIONBASEEKZ = "SWIdentificationBaseEKZ";
        public const string LXD_SWIDENTIFICATIONMODULEEKZ = "SWIdentificationModuleEKZ";
        public const string LXD_CONTROLUNIT = "ControlUnit";
        public const string LXD_DEVICEVARIANT = "DeviceVariant";
        public const string LXD_MEMORYTYPE = "MemoryType";
        public const string LXD_SW_REVISION_MAIN = "SW_Revision_main";
        public const string LXD_SW_REVISION_SUB = "SW_Revision_sub";
        #endregion
        #region Constructor
        /// <summary>
        /// Sets the name after the base constructor has run, so the given name is what this element
        /// carries; a null name is stored as given.
        /// </summary>
        public LXDEKZ(LXDElement parentLXDElement, string elementName) 
            : base(parentLXDElement)
        {
            _elementName = elementName;
        }
        #endregion
        #region Properties
        public String ControlUnit
        {
            // Each property here is the raw attribute text: null when absent, and not checked on
            // write. The revision values are therefore never parsed as numbers.
            get { return _attributes[LXD_CONTROLUNIT]; }
            set { if (null == _attributes[LXD_CONTROLUNIT]) _attributes.Add(LXD_CONTROLUNIT, value); else _attributes[LXD_CONTROLUNIT] = value; }
        }
        public String DeviceVariant
        {
            get { return _attributes[LXD_DEVICEVARIANT]; }
            set { if (null == _attributes[LXD_DEVICEVARIANT]) _attributes.Add(LXD_DEVICEVARIANT, value); else _attributes[LXD_DEVICEVARIANT] = value; }
        }
        public String MemoryType
        {
            get { return _attributes[LXD_MEMORYTYPE]; }
            set { if (null == _attributes[LXD_MEMORYTYPE]) _attributes.Add(LXD_MEMORYTYPE, value); else _attributes[LXD_MEMORYTYPE] = value; }
        }
        public String SW_Revision_main
        {
            get { return _attributes[LXD_SW_REVISION_MAIN]; }
            set { if (null == _attributes[LXD_SW_REVISION_MAIN]) _attributes.Add(LXD_SW_REVISION_MAIN, value); else _attributes[LXD_SW_REVISION_MAIN] = value; }
        }
        public String SW_Revision_sub
        {
            get { return _attributes[LXD_SW_REVISION_SUB]; }
            set { if (null == _attributes[LXD_SW_REVISION_SUB]) _attributes.Add(LXD_SW_REVISION_SUB, value); else _attributes[LXD_SW_REVISION_SUB] = value; }
        }
        #endregion
    }
}
