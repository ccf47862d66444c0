/*
 * Holds the metadata of one parsed safety object. The name, version, comment and creator-display
 * strings are set directly through properties. Type, usage and code level are read-only and change
 * only when SetObjectProperties decodes them from one packed integer.
 */
namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
    #region Using

    using System;

    #endregion Using

    [ConditionalActivateMessages("AP.Safety")]

    internal class ObjectMetaInfo :  IObjectMetaInfo
    {
        #region Members

        string _stObjectname = String.Empty;
        /// <summary>
        /// Type, usage and level stay at their MASK values until SetObjectProperties is called.
        /// </summary>
        SafetyObjectType _type = SafetyObjectType.MASK;
        SafetyUseage _usage = SafetyUseage.MASK;
        SafetyCodeLevel _level = SafetyCodeLevel.MASK;
        string _stObjectVersionString = String.Empty;
        string _stObjectComment = String.Empty;
        string _stCreatorDisplay = String.Empty;

        #endregion Members

        #region Construction

        internal ObjectMetaInfo ()
        {
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Bits 16–23 give the type (8 bits), bits 12–15 the usage and bits 8–11 the level; bits
        /// 0–7 and 24–31 are ignored. Example: 0x00031200 gives type 3, usage 1, level 2.
        /// </summary>
        internal void SetObjectProperties (Int32 nProperties)
        {
            int nObjectTypeNum = nProperties >> 16;
            int nObjectUseageNum = nProperties >> 12;
            int nObjectLevelNum = nProperties >> 8;

            // The masks keep each value within its bit width, even for negative input. The enum
            // casts are not validated, so a number with no named member is stored as is.
            _type = (SafetyObjectType) (nObjectTypeNum & 0x000000FF);
            _usage = (SafetyUseage) (nObjectUseageNum & 0x0000000F);
            _level = (SafetyCodeLevel) (nObjectLevelNum & 0x0000000F);
        }

        #endregion Methods

        #region Properties

        public String ObjectName
        {
            get
            {
                return _stObjectname;
            }

            set
            {
                _stObjectname = value;
            }
        }

        public String ObjectVersionString
        {
            get
            {
                return _stObjectVersionString;
            }

            set
            {
                _stObjectVersionString = value;
            }
        }

        public String ObjectComment
        {
            get
            {
                return _stObjectComment;
            }

            set
            {
                _stObjectComment = value;
            }
        }

        public String CreatorDisplay
        {
            get
            {
                return _stCreatorDisplay;
            }

            set
            {
                _stCreatorDisplay = value;
            }
        }

        /// <summary>
        /// Type, Useage and Level have no setters; SetObjectProperties is the only way to change
        /// them.
        /// </summary>
        public SafetyObjectType Type
        {
            get
            {
                return _type;
            }
        }

        public SafetyUseage Useage
        {
            get
            {
                return _usage;
            }
        }

        public SafetyCodeLevel Level
        {
            get
            {
                return _level;
            }
        }

        #endregion Properties
    }
}
