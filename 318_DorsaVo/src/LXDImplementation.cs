using System;

namespace DorsaVo
{
    /// <summary>
    /// A class representing the LXD element Implementation
    /// </summary>
    public class LXDImplementation : LXDElement
    {
        #region Construction elements

        /// <summary>
        /// Defines the name of the implementation element.
        /// </summary>
        public const String LXD_IMPLEMENTATION = "Implementation";
        /// <summary>
        /// Defines the name attribute of the implementation element.
        /// </summary>
        public const String LXD_NAME = "Name";


        #endregion


        #region Constructors
        /// <summary>
        /// This constructor creates a new LXDImplementation instance.
        /// </summary>
        /// <param name="parentLXDElement">The parent element.</param>
        public LXDImplementation(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            // Read and CloneTo overwrite this default name with the one from the source.
            _elementName = LXD_IMPLEMENTATION;
        }
        #endregion

        #region Get Set functionss

        /// <summary>
        /// Gets or sets the name of the implementation.
        /// </summary>
        public String Name
        {
            get
            {
                return (_attributes[LXD_NAME]);
            }
            set
            {
                // Both branches give the attribute a single value; the split keeps the style of
                // the other setters.
                if (_attributes[LXD_NAME] == null)
                {   // create attribute
                    _attributes.Add(LXD_NAME, value);
                }
                else
                {   // set attribute
                    _attributes[LXD_NAME] = value;
                }
            }
        }

        #endregion

    }
}
