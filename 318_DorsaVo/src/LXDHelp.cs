using System;

namespace DorsaVo
{
    /// <summary>
    /// A class representing the LXD element Help
    /// </summary>
    public class LXDHelp : LXDElement
    {
        #region Construction elements

        // Defines the element name
        public const String LXD_HELP = "Help";
        // Name attribute of the help element
        public const String LXD_NAME = "Name";


        #endregion


        #region Constructors
        public LXDHelp(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            // The element name is fixed by the constructor; reading from XML later overwrites it.
            _elementName = LXD_HELP;
        }
        #endregion

        #region Get Set functions

        public String Name
        {
            get
            {
                return (_attributes[LXD_NAME]);
            }
            set
            {
                // Assigning through the indexer would also add a missing attribute; both branches
                // store a single value.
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
