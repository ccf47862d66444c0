using System;

namespace Iodd
{
    /// <summary>
    /// Header of the IODD file.
    /// 
    /// Contains meta information about profile. Not used by IODD readers.
    /// 
    /// Elements:
    ///     ProfileHeader
    ///     ISO15745Reference
    /// </summary>
    public class ProfileHeaderT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;ProfileHeader>
        /// </summary>
        public const string ConstProfileHeader = "ProfileHeader";

        /// <summary>
        /// Constant value that represents the XML element for ProfileIdentification
        /// e.g.&lt;ProfileIdentification>
        /// </summary>
        public const string ConstProfileIdentification = "ProfileIdentification";

        /// <summary>
        /// Constant value that represents the XML element for ProfileRevision
        /// e.g.&lt;ProfileRevision>
        /// </summary>
        public const string ConstProfileRevision = "ProfileRevision";

        /// <summary>
        /// Constant value that represents the XML element for ProfileName
        /// e.g.&lt;ProfileName>
        /// </summary>
        public const string ConstProfileName = "ProfileName";

        /// <summary>
        /// Constant value that represents the XML element for ProfileSource
        /// e.g.&lt;ProfileSource>
        /// </summary>
        public const string ConstProfileSource = "ProfileSource";

        /// <summary>
        /// Constant value that represents the XML element for ProfileClassID
        /// e.g.&lt;ProfileClassID>
        /// </summary>
        public const string ConstProfileClassID = "ProfileClassID";

        /// <summary>
        /// Create a child of type ProfileHeaderT.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // The five header fields have no own class and are plain ElementT, so the base type
            // itself must be allowed.
            if (typeOfChild == typeof(ISO15745ReferenceT) ||  // Accept ISO15745Reference
                typeOfChild == typeof(ElementT) // Accept Element (ProfileIdentification,ProfileRevision,ProfileName,ProfileSource,ProfileClassID)
                )
                return true;

            return false;
        }

        /// <summary>
        /// Constructor to create an instance of ProfileHeaderT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public ProfileHeaderT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Create an instance of child depending on
        /// name.
        /// </summary>
        /// <param name="childElementName"> Name of child to be created.</param>
        /// <returns>Instance of new element type.</returns>
        internal override ElementT CreateChild(string childElementName)
        {
            ElementT child;
            switch (childElementName)
            {
                // These five fields are generic elements that keep their own name, so lookup by
                // name below works.
                case ProfileHeaderT.ConstProfileIdentification:
                    child = new ElementT(this, ConstProfileIdentification);
                    break;

                case ProfileHeaderT.ConstProfileRevision:
                    child = new ElementT(this, ConstProfileRevision);
                    break;

                case ProfileHeaderT.ConstProfileName:
                    child = new ElementT(this, ConstProfileName);
                    break;

                case ProfileHeaderT.ConstProfileSource:
                    child = new ElementT(this, ConstProfileSource);
                    break;

                case ProfileHeaderT.ConstProfileClassID:
                    child = new ElementT(this, ConstProfileClassID);
                    break;

                // ISO15745Reference has its own class with typed accessors for its parts.
                case ISO15745ReferenceT.ConstISO15745Reference:
                    child = new ISO15745ReferenceT(this);
                    break;

                // Any other name, including a nested ProfileHeader, goes to the base factory.
                default:
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public override string ElementName
        {
            get
            {
                // A constructor-given name takes priority over the default.
                if (_elementName != null) return _elementName;

                return ConstProfileHeader;
            }
        }

        /// <summary>
        /// Profile identification information for free and proprietary data.
        /// </summary>
        public ElementT ProfileIdentification => GetFirstChildWith(ConstProfileIdentification);

        /// <summary>
        /// Profile revision version of a profile(Specification 1.1)
        /// The value of this parameter shall be identical with the version number
        /// of the last version entry DeviceRevision/@version of the
        /// last DeviceRevision element in table 10.1and if existing identical
        /// with the value of the last DocumentInfo @version entry.
        /// The value format follows the pattern "V " major ". " minor ". " bugfix
        /// with the three placeholders in decimal ASCII e.g. "V 1.2.0";
        /// More details can be found in IEC 61131-9 and IEC 63044-6.
        /// </summary>
        public ElementT ProfileRevision => GetFirstChildWith(ConstProfileRevision);

        /// <summary>
        /// Profile name.(11.2)
        /// Should be compare with the devices name of the IO-Device file
        /// </summary>
        public ElementT ProfileName => GetFirstChildWith(ConstProfileName);

        /// <summary>
        /// Name of the file vendor plus manufacturer website if available.
        /// Vendor name should be identical to the deviceVendor parameter in the IO-Device file.
        /// </summary>
        public ElementT ProfileSource => GetFirstChildWith(ConstProfileSource);

        /// <summary>
        /// Profile class (11.4).
        /// 
        /// Should be"IODD basic application".
        /// </summary>
        public ElementT ProfileClassID => GetFirstChildWith(ConstProfileClassID);

        /// <summary>
        /// Nested ProfileHeader child element of this ProfileHeader
        /// </summary>
        public ElementT ProfileHeader => GetFirstChildWith(ConstProfileHeader);

        /// <summary>
        /// Reference to the ISO15745Reference child element of this ProfileHeader
        /// </summary>
        public ISO15745ReferenceT ISO15745Reference => GetFirstChildWith(ISO15745ReferenceT.ConstISO15745Reference) as ISO15745ReferenceT;
    }
}
