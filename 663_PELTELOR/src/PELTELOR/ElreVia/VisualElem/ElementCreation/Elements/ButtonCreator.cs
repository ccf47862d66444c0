/*
 * Builds the generic element description of a button. Setters on this class only store values,
 * either in its own three fields or in one of eight helper objects, and nothing reaches an element
 * until SetVisualElementMembers runs. That method lets the text base class write its members
 * first, then writes the button height and the state expression when they were given, then calls
 * the helpers in a fixed order. Most public properties are one-line forwards to a helper, so
 * properties from several interfaces share the same state: for example, Color and StyleColor both
 * live in _coloredElementCreatorHelper. GetUnderlyingCreators exposes the helpers as a list for
 * base-class logic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    #region ButtonCreator
    /// <summary>
    /// Adds button-specific members on top of what TextElementCreator writes; the IButtonCreator2
    /// members are met by the forwarding properties below.
    /// </summary>
    sealed class ButtonCreator : TextElementCreator, IButtonCreator2
    {
        #region Members
        /// <summary>
        /// Holds both Position and Center, so how those two values relate is decided inside this
        /// helper, not here.
        /// </summary>
        private RectangularElementCreatorHelper _rectangularElementCreatorHelper =
            new RectangularElementCreatorHelper();
        /// <summary>
        /// The two strings are the member paths for the normal and alarm colors. Color, ColorAlarm,
        /// StyleColor and StyleColorAlarm all go through this one instance.
        /// </summary>
        private ColoredElementCreatorHelper _coloredElementCreatorHelper =
            new ColoredElementCreatorHelper(
                "m_StaticColors.dwNormalColor", "m_StaticColors.dwAlarmColor");
        /// <summary>
        /// Paired with the bitmap helper below: both point into m_BitmapInfo, one for the scaling
        /// type and one for the static bitmap ID.
        /// </summary>
        private ScalingElementCreatorHelper _scalingElementCreatorHelper =
            new ScalingElementCreatorHelper(
                "m_BitmapInfo.m_nIsotropicType", ScalingElementCreatorHelper.IMAGE_SCALING_TYPES);
        private BitmapElementCreatorHelper _bitmapElementCreatorHelper =
            new BitmapElementCreatorHelper("m_BitmapInfo.m_stStaticID");
        /// <summary>
        /// The animation helpers take no member path; they hold the expression strings set through
        /// the properties further down.
        /// </summary>
        private AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper =
            new AnimatedTextElementCreatorHelper();
        private AnimatedColoredElementCreatorHelper _animatedColoredElementCreatorHelper =
            new AnimatedColoredElementCreatorHelper();
        private AnimatedElementCreatorHelper _animatedElementCreatorHelper =
            new AnimatedElementCreatorHelper();
        private AnimatedBitmapElementCreatorHelper _animatedBitmapElementCreatorHelper =
            new AnimatedBitmapElementCreatorHelper();

        /// <summary>
        /// Stored only by the ButtonHeight setter. _bButtonHeightSet records whether a value was
        /// ever assigned, so a height of 0 is still written while an untouched height is left out.
        /// </summary>
        private int _iButtonHeight;
        private bool _bButtonHeightSet = false;
        /// <summary>
        /// Null means no state expression was given, and the member is skipped. Any non-null
        /// string, including an empty one, is written.
        /// </summary>
        private string _stButtonStateExpression = null;
        #endregion

        #region AbstractVisualElemCreator-Nested Class Overrides

        /// <summary>
        /// Fixed for every button, whichever helpers were filled.
        /// </summary>
        protected override string TypeName
        {
            get
            {
                return "VisuFbElemButton";
            }
        }

        /// <summary>
        /// Base text members are written first, so button members follow them. The helpers are then
        /// called in the order listed here.
        /// </summary>
        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            base.SetVisualElementMembers(genericVisualElem);
            // Skipped when ButtonHeight was never set. A new creator leaves m_iButtonHeight
            // untouched, while ButtonHeight = 0 writes 0.
            if (_bButtonHeightSet)
            {
                SetVisualElementMember(
                    genericVisualElem, "m_iButtonHeight", _iButtonHeight);
            }
            if (_stButtonStateExpression != null)
            {
                // The expression string is passed as given under the DigitalVar member path, with
                // no check on its content.
                SetVisualElementMember(
                    genericVisualElem, "m_pButtonStateVariable..DigitalVar", _stButtonStateExpression);
            }
            _rectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _coloredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _scalingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _bitmapElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

            _animatedTextElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedColoredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
        }

        #endregion

        #region IButtonCreator.cs

        #region IRectangularElementCreator Members

        public Rectangle Position
        {
            get
            {
                return _rectangularElementCreatorHelper.Position;
            }
            set
            {
                _rectangularElementCreatorHelper.Position = value;
            }
        }

        public Point Center
        {
            get
            {
                return _rectangularElementCreatorHelper.Center;
            }
            set
            {
                _rectangularElementCreatorHelper.Center = value;
            }
        }

        #endregion

        #region IColoredElementCreator Members

        /// <summary>
        /// Kept by the same colored helper as StyleColor, the one built with the dwNormalColor and
        /// dwAlarmColor paths.
        /// </summary>
        public Color Color
        {
            get
            {
                return _coloredElementCreatorHelper.Color;
            }
            set
            {
                _coloredElementCreatorHelper.Color = value;
            }
        }

        public Color ColorAlarm
        {
            get
            {
                return _coloredElementCreatorHelper.ColorAlarm;
            }
            set
            {
                _coloredElementCreatorHelper.ColorAlarm = value;
            }
        }

        #endregion

        /// <summary>
        /// Stores the height and raises _bButtonHeightSet. Nothing here clears that flag, so once
        /// set, the height is written on every SetVisualElementMembers call.
        /// </summary>
        public int ButtonHeight
        {
            get
            {
                throw new Exception("Not yet implemented.");
            }
            set
            {
                _iButtonHeight = value;
                _bButtonHeightSet = true;
            }
        }

        #region IButtonWithBitmapElementCreator Members

        /// <summary>
        /// Static bitmap ID, kept by the helper built with the m_BitmapInfo.m_stStaticID path.
        /// BitmapIDExpression further down goes to a different helper.
        /// </summary>
        public string BitmapID
        {
            get
            {
                return _bitmapElementCreatorHelper.BitmapID;
            }
            set
            {
                _bitmapElementCreatorHelper.BitmapID = value;
            }
        }

        #endregion

        #region IButtonWithBitmapCreator Members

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

        /// <summary>
        /// Stored as given. Setting null again removes the member from later output, since
        /// SetVisualElementMembers checks only for null.
        /// </summary>
        public string ButtonStateExpression
        {
            get
            {
                throw new Exception("Not yet implemented.");
            }
            set
            {
                _stButtonStateExpression = value;
            }
        }

        #endregion

        #region IButtonWithStylesCreator Members

        /// <summary>
        /// Same helper as Color and ColorAlarm, so the plain and styled colors share one state.
        /// </summary>
        public INamedStyleColor StyleColor
        {
            get
            {
                return _coloredElementCreatorHelper.StyleColor;
            }
            set
            {
                _coloredElementCreatorHelper.StyleColor = value;
            }
        }

        public INamedStyleColor StyleColorAlarm
        {
            get
            {
                return _coloredElementCreatorHelper.StyleColorAlarm;
            }
            set
            {
                _coloredElementCreatorHelper.StyleColorAlarm = value;
            }
        }

        #endregion

        #endregion

        #region ISwitchButtonExtCreator.cs

        #region IAnimatedElementCreator Members

        /// <summary>
        /// The properties below forward to the animation helpers without checks, storing each
        /// expression exactly as the string given.
        /// </summary>
        public string InvisibleExpression
        {
            get
            {
                return _animatedElementCreatorHelper.InvisibleExpression;
            }
            set
            {
                _animatedElementCreatorHelper.InvisibleExpression = value;
            }
        }

        public string DeactivateInputsExpression
        {
            get
            {
                return _animatedElementCreatorHelper.DeactivateInputsExpression;
            }
            set
            {
                _animatedElementCreatorHelper.DeactivateInputsExpression = value;
            }
        }

        #endregion

        #region IAnimatetedTextElementCreator Members

        /// <summary>
        /// The text and tooltip expressions, the text list, both indexes and all font expressions
        /// are held by the one animated text helper.
        /// </summary>
        public string TextVariableExpression
        {
            get
            {
                return _animatedTextElementCreatorHelper.TextVariableExpression;
            }
            set
            {
                _animatedTextElementCreatorHelper.TextVariableExpression = value;
            }
        }

        public string TooltipVariableExpression
        {
            get
            {
                return _animatedTextElementCreatorHelper.TooltipVariableExpression;
            }
            set
            {
                _animatedTextElementCreatorHelper.TooltipVariableExpression = value;
            }
        }

        public string Textlist
        {
            get
            {
                return _animatedTextElementCreatorHelper.Textlist;
            }
            set
            {
                _animatedTextElementCreatorHelper.Textlist = value;
            }
        }

        public string TextIndex
        {
            get
            {
                return _animatedTextElementCreatorHelper.TextIndex;
            }
            set
            {
                _animatedTextElementCreatorHelper.TextIndex = value;
            }
        }

        public string TooltipIndex
        {
            get
            {
                return _animatedTextElementCreatorHelper.TooltipIndex;
            }
            set
            {
                _animatedTextElementCreatorHelper.TooltipIndex = value;
            }
        }

        public string FontNameExpression
        {
            get
            {
                return _animatedTextElementCreatorHelper.FontNameExpression;
            }
            set
            {
                _animatedTextElementCreatorHelper.FontNameExpression = value;
            }
        }

        public string FontHeightExpression
        {
            get
            {
                return _animatedTextElementCreatorHelper.FontHeightExpression;
            }
            set
            {
                _animatedTextElementCreatorHelper.FontHeightExpression = value;
            }
        }

        public string FontFlagsExpression
        {
            get
            {
                return _animatedTextElementCreatorHelper.FontFlagsExpression;
            }
            set
            {
                _animatedTextElementCreatorHelper.FontFlagsExpression = value;
            }
        }

        public string CharSetExpression
        {
            get
            {
                return _animatedTextElementCreatorHelper.CharSetExpression;
            }
            set
            {
                _animatedTextElementCreatorHelper.CharSetExpression = value;
            }
        }

        public string FontColorExpression
        {
            get
            {
                return _animatedTextElementCreatorHelper.FontColorExpression;
            }
            set
            {
                _animatedTextElementCreatorHelper.FontColorExpression = value;
            }
        }

        #endregion

        #region IAnimatedColoredElementCreator Members

        /// <summary>
        /// Animated colors go to their own helper, separate from the static colors kept by
        /// _coloredElementCreatorHelper.
        /// </summary>
        public string ToggleColorExpression
        {
            get
            {
                return _animatedColoredElementCreatorHelper.ToggleColorExpression;
            }
            set
            {
                _animatedColoredElementCreatorHelper.ToggleColorExpression = value;
            }
        }

        public string ColorExpression
        {
            get
            {
                return _animatedColoredElementCreatorHelper.ColorExpression;
            }
            set
            {
                _animatedColoredElementCreatorHelper.ColorExpression = value;
            }
        }

        public string ColorAlarmExpression
        {
            get
            {
                return _animatedColoredElementCreatorHelper.ColorAlarmExpression;
            }
            set
            {
                _animatedColoredElementCreatorHelper.ColorAlarmExpression = value;
            }
        }

        #endregion

        #region IAnimatedBitmapElementCreator Members
        /// <summary>
        /// Animated counterpart of BitmapID, held by its own helper rather than by
        /// _bitmapElementCreatorHelper.
        /// </summary>
        public string BitmapIDExpression
        {
            get
            {
                return _animatedBitmapElementCreatorHelper.BitmapIDExpression;
            }
            set
            {
                _animatedBitmapElementCreatorHelper.BitmapIDExpression = value;
            }
        }
        #endregion

        #endregion

        #region AbstractVisualElemCreator Template Methods

        /// <summary>
        /// Builds a new array of all eight helpers on each call, in field order. Callers that walk
        /// the list, such as a Fill implementation, visit the helpers in this order.
        /// </summary>
        protected override IEnumerable<object> GetUnderlyingCreators()
        {
            return new object[] { _rectangularElementCreatorHelper, _coloredElementCreatorHelper, _scalingElementCreatorHelper, 
                _bitmapElementCreatorHelper, _animatedTextElementCreatorHelper, _animatedColoredElementCreatorHelper, 
                _animatedElementCreatorHelper, _animatedBitmapElementCreatorHelper};
        }

        #endregion
    }
    #endregion
}
