/*
 * Represents one device variant, with product id, symbol and icon held as string attributes and a
 * name and description held as text-reference children. CreateChild gives each TextRefT the
 * element name under which the Name and Description getters look it up again.
 */
namespace Iodd
{
    using System;

    public class DeviceVariantT : ElementT
    {
        public const string ConstDeviceVariant = "DeviceVariant";
        public const string ConstProductId = "productId";
        public const string ConstDeviceSymbol = "deviceSymbol";
        public const string ConstDeviceIcon = "deviceIcon";
        public const string ConstName = "Name";
        public const string ConstDescription = "Description";

        public DeviceVariantT(ElementT parentElement) : base(parentElement) { }

        /// <summary>
        /// Only TextRefT children are accepted.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(TextRefT))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Name and Description each become a TextRefT carrying that name; other names go to the
        /// base class.
        /// </summary>
        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case ConstName:
                    return new TextRefT(this, ConstName);
                case ConstDescription:
                    return new TextRefT(this, ConstDescription);

                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties
        /// <summary>
        /// Falls back to DeviceVariant when no element name is held.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstDeviceVariant);
            }
        }

        /// <summary>
        /// Product id stays as text; no format is checked.
        /// </summary>
        public string ProductId
        {
            get { return this.GetAttributeValue(ConstProductId); }
            set { this.AddAttribute(ConstProductId, value); }
        }

        /// <summary>
        /// Symbol and icon are stored as the given text, with no check of their content.
        /// </summary>
        public string DeviceSymbol
        {
            get { return this.GetAttributeValue(ConstDeviceSymbol); }
            set { this.AddAttribute(ConstDeviceSymbol, value); }
        }

        public string DeviceIcon
        {
            get { return this.GetAttributeValue(ConstDeviceIcon); }
            set { this.AddAttribute(ConstDeviceIcon, value); }
        }

        /// <summary>
        /// Null when no Name child of class TextRefT exists.
        /// </summary>
        public TextRefT Name
        {
            get { return this.GetFirstChildWith(ConstName) as TextRefT; }
        }

        public TextRefT Description
        {
            get { return this.GetFirstChildWith(ConstDescription) as TextRefT; }
        }
        #endregion
    }
}
