using System;

namespace DorsaVo
{
    /// <summary>
    /// A class representing the LXD element .\ErrorList\Origin
    /// </summary>
    public class LXDOrigin : LXDElement
    {
        #region LXDOrigin: Consts

        /// <summary>
        /// Element name 'Origin' of XML document
        /// </summary>
        public const String LXD_ORIGIN = "Origin";

        /// <summary>
        /// Attribute 'ID' of element 'Origin' of XML document
        /// </summary>
        public const String LXD_ID = "ID";
        #endregion

        #region LXDOrigin: Constructors

        /// <summary>
        /// Constructor of LXDOrigin. Creates new instance of LXDOrigin.
        /// </summary>
        /// <param name="parentLXDElement">The parent LXD element</param>
        public LXDOrigin(LXDElement parentLXDElement) : base(parentLXDElement) 
        {
            // The element name is fixed by the constructor, but Read and CloneTo overwrite it
            // afterwards.
            _elementName = LXD_ORIGIN;
        }
        #endregion

        #region LXDOrigin: Properties

        /// <summary>
        /// Gets or sets the Origin ID that associates this LXD element to the according device error
        /// </summary>
        public String ID
        {
            get
            {
                return (_attributes[LXD_ID]);
            }
            set
            {
                // When the attribute already holds several values, the indexer replaces them with
                // this single value.
                if (_attributes[LXD_ID] == null)
                {   // create attribute
                    _attributes.Add(LXD_ID, value);
                }
                else
                {   // set attribute
                    _attributes[LXD_ID] = value;
                }
            }
        }

        #endregion
    }
}
