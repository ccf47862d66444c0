namespace Iodd
{
    /// <summary>
    /// Representation of ISO15745Reference.
    /// 
    /// Has the following elements:
    /// 
    /// ISO15745Part 1
    /// ISO15745Edition 1
    /// ProfileTechnology 1
    /// 
    /// </summary>
    public class ISO15745ReferenceT : ElementT
    {
        /// <summary>
        /// Constant for XML element name.
        /// </summary>
        public const string ConstISO15745Reference = "ISO15745Reference";

        /// <summary>
        /// Constant for XML element name.
        /// </summary>
        public const string ConstISO15745Part = "ISO15745Part";

        /// <summary>
        /// Constant for XML element name.
        /// </summary>
        public const string ConstISO15745Edition = "ISO15745Edition";

        /// <summary>
        /// Constant for XML element name.
        /// </summary>
        public const string ConstProfileTechnology = "ProfileTechnology";

        /// <summary>
        /// Constructor to create an instance of ISO15745ReferenceT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public ISO15745ReferenceT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Get the element name from constant.
        /// </summary>
        public override string ElementName
        {
            get
            {
                // A name given at construction wins over the default, so the same class can serve
                // under another element name.
                if (_elementName != null)
                    return _elementName;

                // Falls back to the standard element name when none was set.
                return ConstISO15745Reference;
            }
        }

        /// <summary>
        /// ISO15745Part
        /// </summary>
        public ElementT ISO15745Part => GetFirstChildWith(ConstISO15745Part);

        /// <summary>
        /// ISO15745Edition
        /// </summary>
        public ElementT ISO15745Edition => GetFirstChildWith(ConstISO15745Edition);

        /// <summary>
        /// ProfileTechnology
        /// </summary>
        public ElementT ProfileTechnology => GetFirstChildWith(ConstProfileTechnology);
    }
}
