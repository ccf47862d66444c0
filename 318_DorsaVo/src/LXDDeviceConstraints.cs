/*
 * Holds a device-constraints element with no child handling of its own: an encoded type and a
 * firmware version range, all kept as attribute text. Each firmware bound has a Version view,
 * which parses or formats that text, and a Text view, which passes it through unchanged.
 */
using System;

namespace DorsaVo
{
    public class LXDDeviceConstraints : LXDElement
    {
        public const string LXD_DEVICECONSTRAINTS = "DeviceConstraints";
        public const string LXD_ENCODEDTYPE = "EncodedType";
        public const string LXD_FIRMWAREVERSIONMAX = "FirmwareVersionMax";
        public const string LXD_FIRMWAREVERSIONMIN = "FirmwareVersionMin";

        public LXDDeviceConstraints(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_DEVICECONSTRAINTS;
        }

        public String EncodedType
        {
            get { return _attributes[LXD_ENCODEDTYPE]; }
            set { if (null == _attributes[LXD_ENCODEDTYPE]) _attributes.Add(LXD_ENCODEDTYPE, value); else _attributes[LXD_ENCODEDTYPE] = value; }
        }
        public System.Version FirmwareVersionMax
        {
            // Parses on every read, so the attribute must be present and hold a valid version
            // string. Use FirmwareVersionMaxText when it may be missing.
            get { return new System.Version(_attributes[LXD_FIRMWAREVERSIONMAX]); }
            // Version.ToString keeps only the components the value defines: new Version(1, 2) is
            // stored as "1.2" and new Version(1, 2, 3) as "1.2.3". There is no zero padding to
            // four parts as in LXDDescriptionInfo.TypedDocumentVersion.
            set { if (null == _attributes[LXD_FIRMWAREVERSIONMAX]) _attributes.Add(LXD_FIRMWAREVERSIONMAX, value.ToString()); else _attributes[LXD_FIRMWAREVERSIONMAX] = value.ToString(); }
        }
        public String FirmwareVersionMaxText
        {
            get { return _attributes[LXD_FIRMWAREVERSIONMAX]; }
            set { if (null == _attributes[LXD_FIRMWAREVERSIONMAX]) _attributes.Add(LXD_FIRMWAREVERSIONMAX, value); else _attributes[LXD_FIRMWAREVERSIONMAX] = value; }
        }
        public System.Version FirmwareVersionMin
        {
            // Same rules as the maximum: absent or malformed text makes this getter throw instead
            // of returning null.
            get { return new System.Version(_attributes[LXD_FIRMWAREVERSIONMIN]); }
            set { if (null == _attributes[LXD_FIRMWAREVERSIONMIN]) _attributes.Add(LXD_FIRMWAREVERSIONMIN, value.ToString()); else _attributes[LXD_FIRMWAREVERSIONMIN] = value.ToString(); }
        }
        public String FirmwareVersionMinText
        {
            get { return _attributes[LXD_FIRMWAREVERSIONMIN]; }
            set { if (null == _attributes[LXD_FIRMWAREVERSIONMIN]) _attributes.Add(LXD_FIRMWAREVERSIONMIN, value); else _attributes[LXD_FIRMWAREVERSIONMIN] = value; }
        }
    }
}
