/*
 * Groups device variants: each DeviceVariant child element becomes a DeviceVariantT through
 * CreateChild, and DeviceVariantItems enumerates those children.
 */
namespace Iodd
{
    using System;
    using System.Collections.Generic;

    public class DeviceVariantCollectionT : ElementT
    {
        public const string ConstDeviceVariantCollection = "DeviceVariantCollection";

        /// <summary>
        /// Only DeviceVariantT children are accepted.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(DeviceVariantT))
            {
                return true;
            }
            return false;
        }

        public DeviceVariantCollectionT(ElementT parentElement) : base(parentElement) { }

        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case "DeviceVariant":
                    return new DeviceVariantT(this);
                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties
        /// <summary>
        /// Falls back to DeviceVariantCollection when the instance holds no element name.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstDeviceVariantCollection);
            }
        }

        /// <summary>
        /// Yields the DeviceVariantT children built by CreateChild.
        /// </summary>
        public IEnumerable<DeviceVariantT> DeviceVariantItems
        {
            get { return this.GetChildren<DeviceVariantT>(); }
        }
        #endregion
    }
}
