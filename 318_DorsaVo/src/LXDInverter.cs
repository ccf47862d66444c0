using System;

namespace DorsaVo
{
    /// <summary>
    /// A class representing the LXD element Inverter
    /// </summary>
    public class LXDInverter : LXDElement
    {
        #region Construction elements

        /// <summary>
        /// Defines the name of the inverter element.
        /// </summary>
        public const String LXD_INVERTER = "Inverter";
        /// <summary>
        /// Defines the motor data partition attribute of the inverter element.
        /// </summary>
        public const String LXD_MOTORDATAPARTITION = "LanrovelMotorDataPartition";


        #endregion


        #region Constructors
        /// <summary>
        /// This constructor creates a new LXDInverter instance.
        /// </summary>
        /// <param name="parentLXDElement">The parent element.</param>
        public LXDInverter(LXDElement parentLXDElement)
            : base(parentLXDElement)
        {
            // Read and CloneTo overwrite this default name with the one from the source.
            _elementName = LXD_INVERTER;
        }
        #endregion

        #region Get Set functionss

        public String LanrovelMotorDataPartition
        {
            get
            {
                return (_attributes[LXD_MOTORDATAPARTITION]);
            }
            set
            {
                // Stored as a plain string with no check on its format.
                if (_attributes[LXD_MOTORDATAPARTITION] == null)
                {   // create attribute
                    _attributes.Add(LXD_MOTORDATAPARTITION, value);
                }
                else
                {   // set attribute
                    _attributes[LXD_MOTORDATAPARTITION] = value;
                }
            }
        }

        #endregion

    }
}
