using System;
using System.Collections.Generic;

namespace DorsaVo
{
    /// <summary>
    /// A class representing the LXD element .\Identity
    /// </summary>
    public class LXDIdentity : LXDElement
    {
        #region LXDIdentity: Consts

        /// <summary>
        /// Element name 'Identity' of XML document
        /// </summary>
        public const String LXD_IDENTITY = "Identity";
        
        /// <summary>
        /// Element name 'DeviceFamily' of XML document
        /// </summary>
        public const String LXD_DEVICEFAMILY = "DeviceFamily";

        /// <summary>
        /// Element name 'OrderNumber' of XML document
        /// </summary>
        public const String LXD_ORDERNUMBER = "OrderNumber";

        /// <summary>
        /// Element name 'ProductFamily' of XML document
        /// </summary>
        public const String LXD_PRODUCTFAMILY = "ProductFamily";

        /// <summary>
        /// Element name 'ProductInfoText' of XML document
        /// </summary>
        public const String LXD_PRODUCTINFOTEXT = "ProductInfoText";

        /// <summary>
        /// Element name 'ProductName' of XML document
        /// </summary>
        public const String LXD_PRODUCTNAME = "ProductName";

        /// <summary>
        /// Element name 'ProductNumber' of XML document
        /// </summary>
        public const String LXD_PRODUCTNUMBER = "ProductNumber";

        /// <summary>
        /// Element name 'ProductRevision' of XML document
        /// </summary>
        public const String LXD_PRODUCTREVISION = "ProductRevision";

        /// <summary>
        /// Element name 'VendorName' of XML document
        /// </summary>
        public const String LXD_VENDORNAME = "VendorName";

        /// <summary>
        /// Element name 'Property' of XML document
        /// </summary>
        public const String LXD_PROPERTY = "Property";

        #endregion

        #region LXDIdentity: Methods

        /// <summary>
        /// This method evaluates if an element of type 'typeOfChild' is allowed to be a child element of this element.
        /// Plain, localized, software identification, documentation and property elements are allowed as child elements.
        /// </summary>
        /// <param name="typeOfChild">The child type to create derivative of LXDElement for</param>
        /// <returns>True, if that type is allowed as child element, otherwise False</returns>
        protected override bool IsAllowedChildType(System.Type typeOfChild)
        {
            // Exact type matches only, so LXDError, which derives from LXDLocalizedElement, is
            // still refused here.
            if ((typeOfChild == typeof(LXDElement)) ||
                (typeOfChild == typeof(LXDLocalizedElement)) ||
                (typeOfChild == typeof(LXDLanrovelSoftwareIdentification)) ||
                (typeOfChild == typeof(LXDDocumentation)) ||
                (typeOfChild == typeof(LXDProperty)))
            {
                return (true);
            }
            return (false);
        }
        #endregion

        #region LXDIdentity: Constructors

        /// <summary>
        /// Constructor of LXDIdentity. Creates a new instance of LXDIdentity.
        /// </summary>
        /// <param name="parentLXDElement">The parent LXD element</param>
        public LXDIdentity(LXDElement parentLXDElement) : base(parentLXDElement)
        {
            _elementName = LXD_IDENTITY;
        }
        #endregion

        #region LXDIdentity: Creator

        /// <summary>
        /// Creates the new instance of the LXD element with given element name.
        /// </summary>
        /// <param name="childElementName">The element name of the child lxd element to create</param>
        internal override LXDElement CreateChild(String childElementName)
        {
            LXDElement lxdChild;

            switch (childElementName)
            {
                case LXDLanrovelSoftwareIdentification.LXD_LENZESOFTWAREIDENTIFICATION:
                    lxdChild = new LXDLanrovelSoftwareIdentification(this);
                    break;
                // Documentation is matched by a literal string because no constant is used for it
                // here.
                case "Documentation":
                    lxdChild = new LXDDocumentation(this);
                    break;
                // Each of these four names gets a localized element whose child name comes from
                // the XML.
                case LXD_DEVICEFAMILY:
                    lxdChild = new LXDLocalizedElement(this);
                    break;
                case LXD_PRODUCTFAMILY:
                    lxdChild = new LXDLocalizedElement(this);
                    break;
                case LXD_PRODUCTINFOTEXT:
                    lxdChild = new LXDLocalizedElement(this);
                    break;
                case LXD_PRODUCTNAME:
                    lxdChild = new LXDLocalizedElement(this);
                    break;
                case LXD_PROPERTY:
                    lxdChild = new LXDProperty(this);
                    break;
                default:
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }
            return (lxdChild);
        }

        #endregion

        #region LXDIdentity: Public methods

        /// <summary>
        /// Creates and adds a new LXDProperty element to the current LXD identity.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="propertyValue">The value of the property.</param>
        public void AddProperty(String propertyName, String propertyValue)
        {
            // The constructor adds the property to this identity; an existing property with the
            // same name is not replaced, and lookups return the first one.
            LXDProperty lxdProperty = new LXDProperty(this);
            lxdProperty.Name = propertyName;
            lxdProperty.Value = propertyValue;
        }

        /// <summary>
        /// Get a property from the LXDIdentity element by its name.
        /// </summary>
        /// <param name="propertyName">The name of the property to get.</param>
        /// <returns>The corresponding property element or null if the property could not be found</returns>
        public LXDProperty GetProperty(String propertyName)
        {
            foreach (LXDElement lxdChildElement in _childList)
            {
                LXDProperty lxdProperty = lxdChildElement as LXDProperty;
                // String == compares by value and in ordinal order; a property with no Name
                // matches only a null propertyName.
                if ((lxdProperty != null) && (lxdProperty.Name == propertyName))
                {
                    return (lxdProperty);
                }
            }

            return (null);
        }

        /// <summary>
        /// Gets the value of a specific property of the identity element.
        /// </summary>
        /// <param name="propertyName">Name of the property to search for.</param>
        /// <returns>The value of the property or null if the property was not found</returns>
        public String GetPropertyValue(String propertyName)
        {
            foreach (LXDElement lxdChildElement in _childList)
            {
                LXDProperty lxdProperty = lxdChildElement as LXDProperty;
                if ((lxdProperty  != null) && (lxdProperty.Name == propertyName))
                {
                    return (lxdProperty.Value);
                }
            }    
        
            return (null);
        }

        #endregion

        #region LXDIdentity: Internal child element properties

        /// <summary>
        /// Gets the mnemonic byte string that represents the functionality available in this device.
        /// </summary>
        public string DeviceFamily
        {
            get 
            {
                LXDLocalizedElement deviceFamily = this.DeviceFamilyElement;
                if (deviceFamily == null)
                {
                    return null;
                }

                return (deviceFamily.CDATA);
            }
        }

        /// <summary>
        /// Gets an element containing the mnemonic byte string that represents the functionality available in this device.
        /// 
        /// Example for a CDATA string: [Example 1] "Parameter Block Controller (x20-Firmware 01.00.xx)" [Example 2] "Energy Transfer Device 1103 2V350 VF-based drive system"
        /// </summary>
        public LXDLocalizedElement DeviceFamilyElement
        {
            get
            {
                return (this.GetFirstChildWith(LXD_DEVICEFAMILY) as LXDLocalizedElement);
            }
        }

        /// <summary>
        /// Accesses the LXDLanrovelSoftwareIdentification child element.
        /// </summary>
        public LXDLanrovelSoftwareIdentification LanrovelSoftwareIdentification
        {
            get
            {
                return (this.GetFirstChildWith(LXDLanrovelSoftwareIdentification.LXD_LENZESOFTWAREIDENTIFICATION) as LXDLanrovelSoftwareIdentification);
            }
        }

        /// <summary>
        /// Gets a string containing the order number of the product referenced by the LXD.
        /// </summary>
        public string OrderNumber
        {
            get
            {
                // Throws NullReferenceException when no OrderNumber child exists, unlike the
                // localized getters, which return null.
                return (this.GetFirstChildWith(LXD_ORDERNUMBER).CDATA);
            }
        }

        /// <summary>
        /// Gets the mnemonic byte string for the product family of the device.
        /// </summary>
        public string ProductFamily
        {
            get
            {
                LXDLocalizedElement productFamily = this.ProductFamilyElement;
                if (productFamily == null)
                {
                    return null;
                }

                return (productFamily.CDATA);
            }
        }

        /// <summary>
        /// Gets an element containing the mnemonic byte string for the product family of the device.
        /// 
        /// Example for a CDATA string: "3xxx"
        /// </summary>
        public LXDLocalizedElement ProductFamilyElement
        {
            get
            {
                return (this.GetFirstChildWith(LXD_PRODUCTFAMILY) as LXDLocalizedElement);
            }
        }

        /// <summary>
        /// Gets the text message giving information about the device.
        /// 
        /// Example for a CDATA string: "Note: Parameters for firmware version ''from V02.00.xx'' only. Suitable for PLC master control." 
        /// </summary>
        public string ProductInfoText
        {
            get
            {
                LXDLocalizedElement productInfoText = this.ProductInfoTextElement;
                if (productInfoText == null)
                {
                    return null;
                }

                return (productInfoText.CDATA);
            }
        }

        /// <summary>
        /// Gets an element containing a localized text message giving information about the device.
        /// 
        /// Example for a CDATA string: "Note: Parameters for firmware version ''from V02.00.xx'' only. Suitable for PLC master control." 
        /// </summary>
        public LXDLocalizedElement ProductInfoTextElement
        {
            get
            {
                return (this.GetFirstChildWith(LXD_PRODUCTINFOTEXT) as LXDLocalizedElement);
            }
        }

        /// <summary>
        /// Gets the name of the device product.
        /// 
        /// Example for a CDATA string: "Parameter Block Controller (x20-Firmware 01.00.xx)"
        /// </summary>
        public string ProductName
        {
            get
            {
                LXDLocalizedElement productName = this.ProductNameElement;
                if (productName == null)
                {
                    return null;
                }

                return (productName.CDATA);
            }
        }

        /// <summary>
        /// Gets an element containing a localized name of the device product.
        /// 
        /// Example for a CDATA string: "Parameter Block Controller (x20-Firmware 01.00.xx)" 
        /// </summary>
        public LXDLocalizedElement ProductNameElement
        {
            get
            {
                return (this.GetFirstChildWith(LXD_PRODUCTNAME) as LXDLocalizedElement);
            }
        }

        /// <summary>
        /// Gets the language (culture) format independent string representation of this product's number.
        /// </summary>
        public string ProductNumber
        {
            get
            {
                LXDElement lxdElement = this.GetFirstChildWith(LXD_PRODUCTNUMBER);
                // Falls back to the text when there is no CDATA, so both
                // "<ProductNumber><![CDATA[x]]></ProductNumber>" and
                // "<ProductNumber>x</ProductNumber>" give "x"; a missing element throws.
                return (lxdElement.CDATA ?? lxdElement.Text);
            }
        }

        /// <summary>
        /// Gets the language (culture) format independent string representation of this product's revision.
        /// 
        /// Example for a string: "V110"
        /// </summary>
        public string ProductRevision
        {
            get
            {
                LXDElement lxdElement = this.GetFirstChildWith(LXD_PRODUCTREVISION);
                return (lxdElement.CDATA ?? lxdElement.Text);
            }
        }

        /// <summary>
        /// Gets the language (culture) format independent string representation of the device's manufacturer. 
        /// </summary>
        public string VendorName
        {
            get
            {
                // Throws when there is no VendorName child; text content is ignored, only CDATA is
                // returned.
                return (this.GetFirstChildWith(LXD_VENDORNAME).CDATA);
            }
        }

        /// <summary>
        /// Gets the DocumentationElement containing information about the device product documentation.
        /// </summary>
        public LXDDocumentation Documentation
        {
            get
            {
                return (this.GetFirstChildWith("Documentation") as LXDDocumentation);
            }
        }

        /// <summary>
        /// Get the list of defined properties of the identity element.
        /// </summary>
        public System.Collections.Generic.ICollection<LXDProperty> Properties
        {
            get
            {
                // A new list is built on each call, in document order.
                System.Collections.Generic.List<LXDProperty> properties = new System.Collections.Generic.List<LXDProperty>();

                foreach (LXDElement lxdChildElement in _childList)
                {
                    LXDProperty lxdProperty = lxdChildElement as LXDProperty;
                    if (lxdProperty != null)
                    {
                        properties.Add(lxdProperty);
                    }
                }

                return (properties);
            }
        }
        #endregion
    }
}
