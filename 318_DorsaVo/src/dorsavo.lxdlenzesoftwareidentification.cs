using System;
using System.Collections.Generic;

namespace DorsaVo
{
    /// <summary>
    /// A class representing the LXD element .\Identity\LanrovelSoftwareIdentification
    /// </summary>
    public class LXDLanrovelSoftwareIdentification : LXDElement
    {
        #region LXDLanrovelSoftwareIdentification: Consts

        /// <summary>
        /// Element name 'LanrovelSoftwareIdentification' of XML document
        /// </summary>
        public const String LXD_LENZESOFTWAREIDENTIFICATION = "LanrovelSoftwareIdentification";

        /// <summary>
        /// Attribute 'EncodedType' of element 'LanrovelSoftwareIdentification' of XML document
        /// </summary>
        public const String LXD_ENCODEDTYPE = "EncodedType";

        /// <summary>
        /// Attribute 'Version' of element 'LanrovelSoftwareIdentification' of XML document
        /// </summary>
        public const String LXD_VERSION = "Version";
        #endregion

        #region LXDLanrovelSoftwareIdentification: Methods

        /// <summary>
        /// This method evaluates if an element of type 'typeOfChild' is allowed to be a child element of this element.
        /// Code value patterns, object value patterns and properties are allowed as child elements.
        /// </summary>
        /// <param name="typeOfChild">The child type to create derivative of LXDElement for</param>
        /// <returns>True, if that type is allowed as child element, otherwise False</returns>
        protected override bool IsAllowedChildType(System.Type typeOfChild)
        {
            // Exact type matches only; derived pattern types are refused by CreateChild<T>.
            if ((typeOfChild == typeof(LXDCodeValuePattern)) ||
                (typeOfChild == typeof(LXDObjectValuePattern)) ||
                (typeOfChild == typeof(LXDProperty)))
            {
                return (true);
            }
            return (false);
        }
        #endregion

        #region LXDLanrovelSoftwareIdentification: Constructors

        /// <summary>
        /// Constructor of LXDLanrovelSoftwareIdentification. Creates a new instance of LXDLanrovelSoftwareIdentification.
        /// </summary>
        /// <param name="parentLXDElement">The parent LXD element</param>
        public LXDLanrovelSoftwareIdentification(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_LENZESOFTWAREIDENTIFICATION;
        }
        #endregion

        #region LXDLanrovelSoftwareIdentification: Creator

        /// <summary>
        /// Creates the new instance of the LXD element with given element name.
        /// </summary>
        /// <param name="childElementName">The element name of the child lxd element to create</param>
        internal override LXDElement CreateChild(String childElementName)
        {
            LXDElement lxdChild;

            switch (childElementName)
            {
                // These literals must match the names the pattern and property classes write, or a
                // round trip would produce plain LXDElements.
                case "CodeValuePattern":
                    lxdChild = new LXDCodeValuePattern(this);
                    break;
                case "ObjectValuePattern":
                    lxdChild = new LXDObjectValuePattern(this);
                    break;
                case "Property":
                    lxdChild = new LXDProperty(this);
                    break;
                default:
                    lxdChild = base.CreateChild(childElementName);
                    break;
            }
            return (lxdChild);
        }

        #endregion

        #region LXDLanrovelSoftwareIdentification: Public methods

        /// <summary>
        /// Gets a child LXD property with a specific name.
        /// </summary>
        /// <param name="propertyName">The name of the specific lxd property</param>
        /// <returns>null, if the specified property does not exists or the LXD property, otherwise</returns>
        public LXDProperty GetProperty(String propertyName)
        {
            foreach (LXDElement lxdChildElement in _childList)
            {
                LXDProperty lxdProperty = lxdChildElement as LXDProperty;
                // Returns the first match when several properties share a name, for example after
                // AddProperty was called twice.
                if ((lxdProperty != null) && (lxdProperty.Name == propertyName))
                {
                    return (lxdProperty);
                }
            }

            return (null);
        }

        /// <summary>
        /// Gets a specific property value from the LanrovelSoftwareIdentification element.
        /// </summary>
        /// <param name="propertyName">Name of the property to search for.</param>
        /// <returns>The value of the property or null if the property was not found</returns>
        public String GetPropertyValue(String propertyName)
        {
            foreach (LXDElement lxdChildElement in _childList)
            {
                LXDProperty lxdProperty = lxdChildElement as LXDProperty;
                if ((lxdProperty != null) && (lxdProperty.Name == propertyName))
                {
                    return (lxdProperty.Value);
                }
            }

            return (null);
        }

        /// <summary>
        /// Creates and adds a new LXDProperty element to the current software identification.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="propertyValue">The value of the property.</param>
        public void AddProperty(String propertyName, String propertyValue)
        {
            // The constructor attaches the property to this element; no duplicate check is made.
            LXDProperty lxdProperty = new LXDProperty(this);
            lxdProperty.Name = propertyName;
            lxdProperty.Value = propertyValue;
        }

        #endregion

        #region LXDLanrovelSoftwareIdentification: Properties

        /// <summary>
        /// Gets or sets the formatting and encoding that this software identification is using.
        /// </summary>
        public String EncodedType
        {
            get
            {
                return (_attributes[LXD_ENCODEDTYPE]);
            }
            set
            {
                if (_attributes[LXD_ENCODEDTYPE] == null)
                {   // create attribute
                    _attributes.Add(LXD_ENCODEDTYPE, value);
                }
                else
                {   // set attribute
                    _attributes[LXD_ENCODEDTYPE] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a string representation of the software identification version. The version must consist of at least two, and no more than four period-separated integers. 
        /// Examples: 2.4, 2.3.4, 2.3.4.1 are valid. 2, 2.3+r3 are not valid.
        /// </summary>
        public String Version
        {
            get
            {
                return (_attributes[LXD_VERSION]);
            }
            set
            {
                // The value is not checked here, so an invalid version is only found when
                // TypedVersion is read.
                if (_attributes[LXD_VERSION] == null)
                {   // create attribute
                    _attributes.Add(LXD_VERSION, value);
                }
                else
                {   // set attribute
                    _attributes[LXD_VERSION] = value;
                }
            }
        }

        /// <summary>
        /// Gets the software identification version in a type safe manner. This property will only return a valid value if the Version attribute
        /// is available and a valid string is set!
        /// </summary>
        public System.Version TypedVersion
        {
            get
            {
                String version = _attributes[LXD_VERSION];
                if (version == null)
                {
                    return null;
                }
                // System.Version throws for strings such as "2" or "2.3+r3", so reading this
                // property can throw even though the attribute exists.
                return new System.Version(version);
            }
        }

        /// <summary>
        /// Returns a list of all LXDCodeValuePattern objects of this LXDLanrovelSoftwareIdentification object that are initialized at this moment.
        /// </summary>
        public ICollection<LXDCodeValuePattern> CodeValuePatterns
        {
            get
            {
                // A new list is built on each call; changing it does not change the children.
                List<LXDCodeValuePattern> codeValuePatterns = new List<LXDCodeValuePattern>(_childList.Count);    // preallocate list size with size of child list

                foreach (LXDElement lxdElement in _childList)
                {
                    LXDCodeValuePattern codeValuePattern = lxdElement as LXDCodeValuePattern;
                    if (codeValuePattern != null)
                    {
                        codeValuePatterns.Add(codeValuePattern);
                    }
                }

                return (codeValuePatterns);
            }
        }

        /// <summary>
        /// Returns a list of all LXDObjectValuePattern objects of this LXDLanrovelSoftwareIdentification object that are initialized at this moment.
        /// </summary>
        public ICollection<LXDObjectValuePattern> ObjectValuePatterns
        {
            get
            {
                List<LXDObjectValuePattern> objectValuePatterns = new List<LXDObjectValuePattern>(_childList.Count);    // preallocate list size with size of child list

                foreach (LXDElement lxdElement in _childList)
                {
                    LXDObjectValuePattern objectValuePattern = lxdElement as LXDObjectValuePattern;
                    if (objectValuePattern != null)
                    {
                        objectValuePatterns.Add(objectValuePattern);
                    }
                }

                return (objectValuePatterns);
            }
        }

        /// <summary>
        /// Get the list of defined properties of the LXDLanrovelSoftwareIdentification element.
        /// </summary>
        public ICollection<LXDProperty> Properties
        {
            get
            {
                // The capacity is an upper bound, since other child types are skipped.
                List<LXDProperty> properties = new List<LXDProperty>(_childList.Count);    // preallocate list size with size of child list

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
