/*
 * Identity node holding product-describing children, each a TextElement or LocalizedElement stored
 * under its own element name. Each AddX method appends a new child, and the matching property
 * returns the first child whose exact type and name both match. Several LocalizedElement children
 * can therefore coexist and are told apart only by name. CreateChildElement maps the same names
 * back to typed nodes when a tree is rebuilt from names and attribute lists, and returns null for
 * any other name.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class IdentityElement : ElementBase
    {
        internal const string ElementIdentity = "Identity";
        private const string ElementDeviceFamily = "DeviceFamily";
        private const string ElementOrderNumber = "OrderNumber";
        private const string ElementProductFamily = "ProductFamily";
        private const string ElementProductInfoText = "ProductInfoText";
        private const string ElementProductName = "ProductName";
        private const string ElementProductNumber = "ProductNumber";
        private const string ElementProductRevision = "ProductRevision";
        private const string ElementVendorName = "VendorName";

        internal IdentityElement() : base(ElementIdentity)
        {
        }

        internal IdentityElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementIdentity, propertyList)
        {
        }

        /// <summary>
        /// Null until AddDeviceFamily is called or a DeviceFamily child is created; if two were
        /// added, the first is returned.
        /// </summary>
        public LocalizedElement DeviceFamily
        {
            get
            {
                return GetFirstElement<LocalizedElement>(ElementDeviceFamily);
            }
        }

        /// <summary>
        /// Appends without replacing an existing DeviceFamily child, so a second call is not
        /// visible through the getter.
        /// </summary>
        public void AddDeviceFamily(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementDeviceFamily, rid, text));
        }

        /// <summary>
        /// The lookup requires the exact TextElement type as well as the name OrderNumber.
        /// </summary>
        public TextElement OrderNumber
        {
            get
            {
                return GetFirstElement<TextElement>(ElementOrderNumber);
            }
        }

        public void AddOrderNumber(string text)
        {
            AddElement(new TextElement(ElementOrderNumber, text));
        }

        public LocalizedElement ProductFamily
        {
            get
            {
                return GetFirstElement<LocalizedElement>(ElementProductFamily);
            }
        }

        public void AddProductFamily(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementProductFamily, rid, text));
        }

        /// <summary>
        /// ProductInfoText, like ProductName, ProductFamily and DeviceFamily, carries a resource id
        /// alongside its text.
        /// </summary>
        public LocalizedElement ProductInfoText
        {
            get
            {
                return GetFirstElement<LocalizedElement>(ElementProductInfoText);
            }
        }

        public void AddProductInfoText(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementProductInfoText, rid, text));
        }

        public LocalizedElement ProductName
        {
            get
            {
                return GetFirstElement<LocalizedElement>(ElementProductName);
            }
        }

        public void AddProductName(string rid, string text)
        {
            AddElement(new LocalizedElement(ElementProductName, rid, text));
        }

        public TextElement ProductNumber
        {
            get
            {
                return GetFirstElement<TextElement>(ElementProductNumber);
            }
        }

        public void AddProductNumber(string text)
        {
            AddElement(new TextElement(ElementProductNumber, text));
        }

        public TextElement ProductRevision
        {
            get
            {
                return GetFirstElement<TextElement>(ElementProductRevision);
            }
        }

        public void AddProductRevision(string text)
        {
            AddElement(new TextElement(ElementProductRevision, text));
        }

        public TextElement VendorName
        {
            get
            {
                return GetFirstElement<TextElement>(ElementVendorName);
            }
        }

        public void AddVendorName(string text)
        {
            AddElement(new TextElement(ElementVendorName, text));
        }

        /// <summary>
        /// Matched by type alone, because only one child name maps to this type.
        /// </summary>
        public LanrovelSoftwareIdentificationElement LanrovelSoftwareIdentification
        {
            get
            {
                return GetFirstElement<LanrovelSoftwareIdentificationElement>();
            }
        }

        /// <summary>
        /// Returns the new child for further use; version and internalVersion must be non-null,
        /// because their ToString is called while they are stored.
        /// </summary>
        public LanrovelSoftwareIdentificationElement AddLanrovelSoftwareIdentification(Version version,
                                                                                  Version internalVersion)
        {
            LanrovelSoftwareIdentificationElement element = new LanrovelSoftwareIdentificationElement(version,
                                                                                                internalVersion);
            AddElement(element);
            return element;
        }

        /// <summary>
        /// Inverse of the AddX methods: each known name gets back the element name and type its
        /// AddX method would create. Text-bearing children start with Text unset, because
        /// TextElement keeps Text outside the attribute list.
        /// </summary>
        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case ElementDeviceFamily:
                    return new LocalizedElement(ElementDeviceFamily, propertyList);
                case ElementOrderNumber:
                    return new TextElement(ElementOrderNumber, propertyList);
                case ElementProductFamily:
                    return new LocalizedElement(ElementProductFamily, propertyList);
                case ElementProductInfoText:
                    return new LocalizedElement(ElementProductInfoText, propertyList);
                case ElementProductName:
                    return new LocalizedElement(ElementProductName, propertyList);
                case ElementProductNumber:
                    return new TextElement(ElementProductNumber, propertyList);
                case ElementProductRevision:
                    return new TextElement(ElementProductRevision, propertyList);
                case ElementVendorName:
                    return new TextElement(ElementVendorName, propertyList);
                // Uses the shared constant, so the name the element carries and the name
                // recognised here stay the same.
                case LanrovelSoftwareIdentificationElement.ElementLanrovelSoftwareIdentification:
                    return new LanrovelSoftwareIdentificationElement(propertyList);
            }
            // Unknown names yield null, which AddElement then ignores.
            return null;
        }
    }
}
