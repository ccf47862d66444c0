/*
 * Models a "Lib" element whose Id and File values are stored as attributes in the inherited
 * attribute collection. The base class therefore reads, writes and clones them along with any
 * other attribute. Each getter reads its entry, and each setter either creates or overwrites it.
 */
using System;

namespace DorsaVo
{
    public class LXDLib : LXDElement
    {
        #region Construction elements

        // Defines the element name
        public const String LXD_LIB = "Lib";
        // The Id of the lib
        public const String LXD_ID = "Id";
        // The file name of the lib
        public const String LXD_FILE = "File";


        #endregion


        #region Constructors
        /// <summary>
        /// The base constructor adds this instance to the parent's child list, so creating it with
        /// a parent already places it in the tree.
        /// </summary>
        public LXDLib(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            _elementName = LXD_LIB;
        }
        #endregion

        #region Get Set funtions

        public String Id
        {
            get
            {
                // Returns null when the element has no Id attribute.
                return (_attributes[LXD_ID]);
            }
            set
            {
                // The attribute is added on first assignment and replaced after that.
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

        public String File
        {
            get
            {
                // Returns null when the element has no File attribute.
                return (_attributes[LXD_FILE]);
            }
            set
            {
                if (_attributes[LXD_FILE] == null)
                {   // create attribute
                    _attributes.Add(LXD_FILE, value);
                }
                else
                {   // set attribute
                    _attributes[LXD_FILE] = value;
                }
            }
        }
        #endregion

    }
}
