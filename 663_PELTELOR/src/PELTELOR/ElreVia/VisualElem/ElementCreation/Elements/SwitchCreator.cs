/*
 * Builds the generic element description of a switch whose type name and background image depend
 * on the chosen switch type. The background image helper is created in the constructor for the
 * default PushSwitch and rebuilt whenever SwitchType changes. Because a rebuild creates a fresh
 * helper with Yellow, SwitchType must be set before BackgroundImage, or the earlier image choice
 * is replaced. SetVisualElementMembers asks the four helpers in turn to write their members, and
 * GetUnderlyingCreators lists the current instances of the same four.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    #region SwitchCreator
    /// <summary>
    /// Derives directly from AbstractVisualElemCreator, and its SetVisualElementMembers does not
    /// call the base version.
    /// </summary>
    class SwitchCreator : AbstractVisualElemCreator, ISwitchCreator
    {
        #region Members
        /// <summary>
        /// Starts as PushSwitch, which decides both the first background image UID and the type
        /// name until SwitchType is set.
        /// </summary>
        private VisuEnumSwitchType _switchType = VisuEnumSwitchType.PushSwitch;
        /// <summary>
        /// Not initialized inline, because it depends on _switchType;
        /// CreateBackgroundImageElementCreatorHelper replaces it as a whole.
        /// </summary>
        private BackgroundImageElementCreatorHelper _backgroundImageElementCreatorHelper;
        /// <summary>
        /// Besides the variable path, this helper also holds Invisible, Tooltip and Position.
        /// </summary>
        private BooleanElementCreatorHelper _booleanElementCreatorHelper =
            new BooleanElementCreatorHelper("m_pVariable..pVariable");
        private ScalingElementCreatorHelper _scalingElementCreatorHelper =
            new ScalingElementCreatorHelper(
                "m_BitmapInfo.m_nIsotropicType", ScalingElementCreatorHelper.IMAGE_SCALING_TYPES);
        private SwitchElementCreatorHelper _switchElementCreatorHelper =
            new SwitchElementCreatorHelper();
        #endregion

        #region Construction

        public SwitchCreator()
        {
            CreateBackgroundImageElementCreatorHelper();
        }

        /// <summary>
        /// Maps the switch type to its name and builds a fresh helper for the UID prefix
        /// "Element-Switch-&lt;name&gt;-" with Yellow. For example, PowerSwitch gives
        /// "Element-Switch-PowerSwitch-". A type outside the five cases leaves the name empty,
        /// giving "Element-Switch--".
        /// </summary>
        private void CreateBackgroundImageElementCreatorHelper()
        {
            string switchTypeName = string.Empty;
            switch (_switchType)
            {
                case VisuEnumSwitchType.DipSwitch:
                    switchTypeName = "DipSwitch";
                    break;

                case VisuEnumSwitchType.PowerSwitch:
                    switchTypeName = "PowerSwitch";
                    break;

                case VisuEnumSwitchType.PushSwitch:
                    switchTypeName = "PushSwitch";
                    break;

                case VisuEnumSwitchType.PushSwitchLed:
                    switchTypeName = "PushSwitchLed";
                    break;

                case VisuEnumSwitchType.RockerSwitch:
                    switchTypeName = "RockerSwitch";
                    break;
            }
            string backgroundImageUid = string.Format("Element-Switch-{0}-", switchTypeName);
            _backgroundImageElementCreatorHelper = new BackgroundImageElementCreatorHelper(
                backgroundImageUid, VisuEnumBackgroundImage.Yellow);
        }

        #endregion

        #region AbstractVisualElemCreator-Nested Class Overrides

        protected override string TypeName
        {
            get
            {
                // Appends the enum name, so RockerSwitch yields "VisuFbElemRockerSwitch"; the
                // element type follows SwitchType directly.
                return "VisuFbElem" + _switchType.ToString();
            }
        }

        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            _booleanElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _scalingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _switchElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _backgroundImageElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
        }

        #endregion

        #region ISwitchCreator Members

        public VisuEnumSwitchType SwitchType
        {
            get
            {
                throw new System.Exception("Not yet implemented.");
            }
            set
            {
                // Comparing before assigning means that setting the same type again keeps the
                // current helper and its BackgroundImage. Only a real change rebuilds it.
                bool switchTypeChange = _switchType != value;
                _switchType = value;
                if (switchTypeChange)
                {
                    CreateBackgroundImageElementCreatorHelper();
                }
            }
        }

        /// <summary>
        /// Reads and writes the current helper, so this value is lost if SwitchType later changes
        /// to a different type.
        /// </summary>
        public VisuEnumBackgroundImage BackgroundImage
        {
            get
            {
                return _backgroundImageElementCreatorHelper.BackgroundImage;
            }
            set
            {
                _backgroundImageElementCreatorHelper.BackgroundImage = value;
            }
        }

        public VisuEnumSwitchBehaviour SwitchBehaviour
        {
            get
            {
                return _switchElementCreatorHelper.SwitchBehaviour;
            }
            set
            {
                _switchElementCreatorHelper.SwitchBehaviour = value;
            }
        }

        public string DeactivateInputs
        {
            get
            {
                return _switchElementCreatorHelper.DeactivateInputs;
            }
            set
            {
                _switchElementCreatorHelper.DeactivateInputs = value;
            }
        }
        #endregion

        #region IBooleanCreator Members

        public string Variable
        {
            get
            {
                return _booleanElementCreatorHelper.Variable;
            }
            set
            {
                _booleanElementCreatorHelper.Variable = value;
            }
        }

        #endregion

        #region IAnimatedElementCreator Members

        /// <summary>
        /// Invisible and Tooltip are kept on the boolean helper, not on a separate animation
        /// helper.
        /// </summary>
        public string Invisible
        {
            get
            {
                return _booleanElementCreatorHelper.Invisible;
            }
            set
            {
                _booleanElementCreatorHelper.Invisible = value;
            }
        }

        public string Tooltip
        {
            get
            {
                return _booleanElementCreatorHelper.Tooltip;
            }
            set
            {
                _booleanElementCreatorHelper.Tooltip = value;
            }
        }

        #endregion

        #region ISimpleRectangularElementCreator Members

        public Rectangle Position
        {
            get
            {
                return _booleanElementCreatorHelper.Position;
            }
            set
            {
                _booleanElementCreatorHelper.Position = value;
            }
        }

        #endregion

        #region IScalingCreator Members

        public VisuEnumIsotropicType ScaleType
        {
            get
            {
                return _scalingElementCreatorHelper.ScaleType;
            }
            set
            {
                _scalingElementCreatorHelper.ScaleType = value;
            }
        }

        #endregion

        #region AbstractVisualElemCreator Template Methods

        /// <summary>
        /// Returns the field values at call time, so after a SwitchType change the newly built
        /// background helper is the one listed.
        /// </summary>
        protected override IEnumerable<object> GetUnderlyingCreators()
        {
            return new object[] { _booleanElementCreatorHelper, 
                _scalingElementCreatorHelper, _switchElementCreatorHelper, 
                _backgroundImageElementCreatorHelper };
        }

        #endregion
    }
    #endregion
}
