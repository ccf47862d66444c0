using System;

namespace DorsaVo
{
    /// <summary>
    /// A class representing the LXD element .\ErrorList\Error
    /// </summary>
    public class LXDError : LXDLocalizedElement
    {
        #region LXDError: Consts

        /// <summary>
        /// Element name 'Error' of XML document
        /// </summary>
        public const String LXD_ERROR = "Error";

        /// <summary>
        /// Attribute 'Number' of element 'Error' of XML document
        /// </summary>
        public const String LXD_NUMBER = "Number";
   
        /// <summary>
        /// Attribute 'Number16Bit' of element 'Error' of XML document
        /// </summary>
        public const String LXD_NUMBER16BIT = "Number16Bit";

        /// <summary>
        /// Attribute 'TID' of element 'Error' of XML document
        /// </summary>
        public const String LXD_TID = "TID";

        /// <summary>
        /// Attribute 'TextRefID' of element 'Error' of XML document
        /// </summary>
        public const String LXD_TEXTREFID = "TextRefID";

        #endregion

        #region LXDError: Constructors
        
        /// <summary>
        /// Constructor of LXDError. Creates new instance of LXDError. Gets LXDLocalizedElement constructors too.
        /// </summary>
        /// <param name="parentLXDElement">The parent LXD element</param>
        public LXDError(LXDElement parentLXDElement) : base(parentLXDElement) 
        {
            _elementName = LXD_ERROR;
        }

        #endregion

        #region LXDError: Properties

        /// <summary>
        /// Gets or sets the error number that associates this LXD element to the according device error.
        /// </summary>
        public long Number
        {
            get
            {
                if (_attributes[LXD_NUMBER] == null)
                {
                    // A missing attribute gives -1, which the sort comparer treats as "no number".
                    return (-1);
                }
                // An attribute that does not parse as a long throws FormatException or
                // OverflowException here.
                return (long.Parse(_attributes[LXD_NUMBER], LXD.NUMERICFORMATPROVIDER));
            }
            set
            {
                if (_attributes[LXD_NUMBER] == null)
                {   // create attribute
                    // value.ToString uses the shared provider so that writing matches the parse in
                    // the getter.
                    _attributes.Add(LXD_NUMBER, value.ToString(LXD.NUMERICFORMATPROVIDER));
                }
                else
                {   // set attribute
                    _attributes[LXD_NUMBER] = value.ToString(LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        /// <summary>
        /// Gets or sets the error 16-bit number. The usage of this parameter is optional.
        /// </summary>
        public int Number16Bit
        {
            get
            {
                if (_attributes[LXD_NUMBER16BIT] == null)
                {
                    // A missing attribute gives 0, so it cannot be told apart from a stored 0.
                    return (-0);
                }
                return (Int32.Parse(_attributes[LXD_NUMBER16BIT], LXD.NUMERICFORMATPROVIDER));
            }
            set
            {
                if (_attributes[LXD_NUMBER16BIT] == null)
                {   // create attribute
                    _attributes.Add(LXD_NUMBER16BIT, value.ToString(LXD.NUMERICFORMATPROVIDER));
                }
                else
                {   // set attribute
                    _attributes[LXD_NUMBER16BIT] = value.ToString(LXD.NUMERICFORMATPROVIDER);
                }
            }
        }

        /// <summary>
        /// Gets or sets the error "type information ID" (also maybe known as "Fault TID") that associates this LXD element to the according device error.
        /// </summary>
        public String TID
        {
            get
            {
                return (_attributes[LXD_TID]);
            }
            set
            {
                // A null value passed to Add creates an attribute that the indexer still reports
                // as missing.
                if (_attributes[LXD_TID] == null)
                {   // create attribute
                    _attributes.Add(LXD_TID, value);
                }
                else
                {   // set attribute
                    _attributes[LXD_TID] = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the error text reference ID that associates this LXD element to its online help.
        /// </summary>
        public String TextRefID
        {
            get
            {
                return (_attributes[LXD_TEXTREFID]);
            }
            set
            {
                if (_attributes[LXD_TEXTREFID] == null)
                {   // create attribute
                    _attributes.Add(LXD_TEXTREFID, value);
                }
                else
                {   // set attribute
                    _attributes[LXD_TEXTREFID] = value;
                }
            }
        }

        #endregion
    }
}
