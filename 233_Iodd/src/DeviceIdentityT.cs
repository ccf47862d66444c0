/*
 * Represents the identity of a device. Its numeric vendor and device ids, vendor name and
 * additional ids are attributes. Its children are text references for vendor text, vendor URL,
 * device name and device family, plus a vendor logo element and a device variant collection.
 * CreateChild builds each child from its element name, giving every TextRefT the name under which
 * its getter searches. Numeric ids are parsed on each read, default to 0 when absent, and are
 * written back in decimal.
 */
namespace Iodd
{
    using System;

    public class DeviceIdentityT : ElementT
    {
        public const string ConstDeviceIdentity = "DeviceIdentity";

        public const string ConstVendorId = "vendorId";
        public const string ConstVendorName = "vendorName";
        public const string ConstDeviceId = "deviceId";
        public const string ConstAdditionalDeviceIds = "additionalDeviceIds";
        public const string ConstVendorText = "VendorText";
        public const string ConstVendorUrl = "VendorUrl";
        public const string ConstDeviceName = "DeviceName";
        public const string ConstDeviceFamily = "DeviceFamily";
        public const string ConstVendorLogo = "VendorLogo";
        public const string ConstVendorLogoName = "name";

        /// <summary>
        /// Accepts only TextRefT children.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(TextRefT))
            {
                return true;
            }
            return false;
        }

        public DeviceIdentityT(ElementT parentElement) : base(parentElement) { }

        /// <summary>
        /// The four text children become TextRefT objects carrying their own element name.
        /// VendorLogo has no dedicated class and is built as a plain ElementT named VendorLogo.
        /// DeviceVariantCollection gets its collection class.
        /// </summary>
        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case ConstVendorText:
                    return new TextRefT(this, ConstVendorText);
                case ConstVendorUrl:
                    return new TextRefT(this, ConstVendorUrl);
                case ConstDeviceName:
                    return new TextRefT(this, ConstDeviceName);
                case ConstDeviceFamily:
                    return new TextRefT(this, ConstDeviceFamily);
                case ConstVendorLogo:
                    return new ElementT(this, ConstVendorLogo);

                case "DeviceVariantCollection":
                    return new DeviceVariantCollectionT(this);

                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstDeviceIdentity);
            }
        }

        /// <summary>
        /// A missing attribute reads as 0. Text must be decimal within 0 to 65535, so hexadecimal
        /// text with a 0x prefix throws FormatException and "70000" throws OverflowException.
        /// </summary>
        public UInt16 VendorId
        {
            get
            {
                var value = GetAttributeValue(ConstVendorId);
                if (value == null) return 0;
                return UInt16.Parse(value);
            }
            set { this.AddAttribute(ConstVendorId, value.ToString()); }
        }

        public string VendorName
        {
            get { return this.GetAttributeValue(ConstVendorName); }
            set { this.AddAttribute(ConstVendorName, value); }
        }

        /// <summary>
        /// Parsed as UInt32, so decimal text up to 4294967295 is accepted; a missing attribute
        /// reads as 0.
        /// </summary>
        public UInt32 DeviceId
        {
            get
            {
                var value = GetAttributeValue(ConstDeviceId);
                if (value == null) return 0;
                return UInt32.Parse(value);
            }
            set { this.AddAttribute(ConstDeviceId, value.ToString()); }
        }

        /// <summary>
        /// Kept as raw text; any list it holds is not split here.
        /// </summary>
        public string AdditionalDeviceIds
        {
            get { return this.GetAttributeValue(ConstAdditionalDeviceIds); }
            set { this.AddAttribute(ConstAdditionalDeviceIds, value); }
        }

        public TextRefT VendorText
        {
            get { return this.GetFirstChildWith(ConstVendorText) as TextRefT; }
        }

        public TextRefT VendorUrl
        {
            get { return this.GetFirstChildWith(ConstVendorUrl) as TextRefT; }
        }

        public TextRefT DeviceName
        {
            get { return this.GetFirstChildWith(ConstDeviceName) as TextRefT; }
        }

        public TextRefT DeviceFamily
        {
            get { return this.GetFirstChildWith(ConstDeviceFamily) as TextRefT; }
        }

        /// <summary>
        /// Returned without a cast, since CreateChild built it as a plain ElementT.
        /// </summary>
        public ElementT VendorLogo
        {
            get { return this.GetFirstChildWith(ConstVendorLogo); }
        }

        /// <summary>
        /// Null when there is no DeviceVariantCollection child.
        /// </summary>
        public DeviceVariantCollectionT DeviceVariantCollection
        {
            get { return this.GetFirstChildWith("DeviceVariantCollection") as DeviceVariantCollectionT; }
        }
        #endregion
    }
}
