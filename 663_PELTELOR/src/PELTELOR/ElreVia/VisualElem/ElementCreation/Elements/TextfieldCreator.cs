/*
 * Builds the generic element description of a text field and can also read an element back into
 * its helpers. Setters store values either in a shadow-type field or in one of six helpers.
 * SetVisualElementMembers writes the text base members first, then the shadow type when one was
 * set, then each helper in turn. Fill goes the other way: it walks GetUnderlyingCreators and hands
 * the element to every helper that implements ICreatorFillingFromElement. Frame and fill colors
 * use separate helpers built with normal and alarm member paths, and the plain and styled variants
 * of each color share one helper.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    #region TextfieldCreator
    /// <summary>
    /// Implements ISimpleRectangularElementCreator directly, backed by a simple rectangular
    /// creator, so Position is the only geometry property offered.
    /// </summary>
    sealed class TextfieldCreator : TextElementCreator, ITextfieldCreator2, ISimpleRectangularElementCreator
    {
        #region Members
        /// <summary>
        /// -1 marks "not set": it casts to a negative int, which SetVisualElementMembers treats as
        /// no shadow and skips.
        /// </summary>
        private VisuEnumShadow _shadowType = (VisuEnumShadow)(-1);
        /// <summary>
        /// This instance backs Position and is listed first by GetUnderlyingCreators, so it is
        /// written and filled before the color helpers.
        /// </summary>
        private SimpleRectangularElementCreator _simpleRectangularElementCreatorHelper = 
            new SimpleRectangularElementCreator();
		/// <summary>
		/// Frame colors go to the dwFrameColor paths under NormalColors and AlarmColors. Line width
		/// and frame attributes are kept here as well.
		/// </summary>
		private BorderedElementCreatorHelper _borderedElementCreatorHelper =
			new BorderedElementCreatorHelper(
				"m_StaticColors.NormalColors.dwFrameColor", "m_StaticColors.AlarmColors.dwFrameColor");
		/// <summary>
		/// Fill colors use the dwFillColor paths, kept apart from the frame paths of the bordered
		/// helper.
		/// </summary>
		private ColoredElementCreatorHelper _coloredElementCreatorHelper = 
			new ColoredElementCreatorHelper(
				"m_StaticColors.NormalColors.dwFillColor", "m_StaticColors.AlarmColors.dwFillColor");
		private FilledElementCreatorHelper _filledElementCreatorHelper =
			new FilledElementCreatorHelper();
        private AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper =
            new AnimatedTextElementCreatorHelper();
        private AnimatedElementCreatorHelper _animatedElementCreatorHelper =
            new AnimatedElementCreatorHelper();
        #endregion

		#region AbstractVisualElemCreator-Nested Class Overrides

		protected override string TypeName
		{
			get
			{
				return "VisuFbElemTextfield";
			}
		}

        /// <summary>
        /// Writes the base text members, then the shadow type, then the helpers, in the same order
        /// as GetUnderlyingCreators lists them.
        /// </summary>
        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            base.SetVisualElementMembers(genericVisualElem);
            // Written only for non-negative values, so the -1 default skips it. The value goes
            // through ToString, so a defined value such as 0 appears as its enum name rather than
            // as a number.
            if (0 <= (int)_shadowType)
            {
                SetVisualElementMember(
                    genericVisualElem, "m_ShadowType",_shadowType.ToString());
            }
            _simpleRectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _borderedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _coloredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _filledElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedTextElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
        }

		#endregion

        #region ISimpleRectangularElementCreator Members

        public Rectangle Position
        {
            get
            {
                return _simpleRectangularElementCreatorHelper.Position;
            }
            set
            {
                _simpleRectangularElementCreatorHelper.Position = value;
            }
        }

        #endregion

        #region ICreator<> Members

        /// <summary>
        /// Replaces the base Fill without calling it. Helpers lacking ICreatorFillingFromElement
        /// are skipped, and the shadow type is not read back from the element.
        /// </summary>
        public override void Fill(GenericVisualElem elem)
        {
            foreach (var creator in GetUnderlyingCreators())
            {
                // The as cast yields null for helpers without the interface, and the check turns
                // that into a skip rather than an error.
                var elemCreatorFilling = creator as ICreatorFillingFromElement;
                if (elemCreatorFilling != null)
                {
                    elemCreatorFilling.Fill(elem);
                }
            }
        }
        #endregion

        #region IBorderedElementCreator Members

        /// <summary>
        /// All frame properties forward to the bordered helper, so FrameColor and StyleFrameColor
        /// share its state.
        /// </summary>
        public Color FrameColor
        {
            get
            {
				return _borderedElementCreatorHelper.FrameColor;
            }
            set
            {
				_borderedElementCreatorHelper.FrameColor = value;
            }
        }

        public Color FrameColorAlarm
        {
            get
            {
                return _borderedElementCreatorHelper.FrameColorAlarm;
            }
            set
            {
                _borderedElementCreatorHelper.FrameColorAlarm = value;
            }
        }

        public int LineWidth
        {
            get
            {
				return _borderedElementCreatorHelper.LineWidth;
            }
            set
            {
				_borderedElementCreatorHelper.LineWidth = value;
            }
        }

        public VisuEnumPenStyle FrameAttributes
        {
            get
            {
				return _borderedElementCreatorHelper.FrameAttributes;
            }
            set
            {
				_borderedElementCreatorHelper.FrameAttributes = value;
            }
        }

        #endregion

        #region IColoredElementCreator Members

        /// <summary>
        /// Fill colors. StyleColor and StyleColorAlarm below reach the same helper.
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

        #region IFilledElementCreator Members

        /// <summary>
        /// Brush style for the fill, held by the filled helper apart from the fill colors.
        /// </summary>
        public VisuEnumBrushStyle FillAttributes
        {
            get
            {
				return _filledElementCreatorHelper.FillAttributes;
            }
            set
            {
                _filledElementCreatorHelper.FillAttributes = value;
            }
        }

        #endregion

        #region ITextfieldCreator Members

        /// <summary>
        /// Any cast enum value is stored. A negative one behaves as if the shadow type had never
        /// been set, since it fails the check in SetVisualElementMembers.
        /// </summary>
        public VisuEnumShadow ShadowType
        {
            get
            {
                throw new System.Exception("Not yet implemented.");
            }
            set
            {
                _shadowType = value;
            }
        }

        #endregion

        #region ITextfieldWithStylesCreator Members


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

        public INamedStyleColor StyleFrameColor
        {
            get
            {
                return _borderedElementCreatorHelper.StyleFrameColor;
            }
            set
            {
                _borderedElementCreatorHelper.StyleFrameColor = value;
            }
        }

        public INamedStyleColor StyleFrameColorAlarm
        {
            get
            {
                return _borderedElementCreatorHelper.StyleFrameColorAlarm;
            }
            set
            {
                _borderedElementCreatorHelper.StyleFrameColorAlarm = value;
            }
        }


        #endregion

        #region ITextfieldExtCreator.cs

        #region IAnimatedElementCreator Members

        /// <summary>
        /// Animation properties forward to two helpers: visibility and input deactivation here, and
        /// text and font expressions to the animated text helper below.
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

        #region IAnimatedTextElementCreator Members

        /// <summary>
        /// Same set of text expressions as on ButtonCreator, backed by this class's own animated
        /// text helper instance.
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

        #endregion

        #region AbstractVisualElemCreator Template Methods

        /// <summary>
        /// Builds a new array of the six helpers on each call, and this order is the order in which
        /// Fill visits them. The shadow type is a plain field and is not in the list.
        /// </summary>
        protected override IEnumerable<object> GetUnderlyingCreators()
        {
            return new object[] { _simpleRectangularElementCreatorHelper, 
                _borderedElementCreatorHelper, _coloredElementCreatorHelper, _filledElementCreatorHelper, 
                _animatedTextElementCreatorHelper, _animatedElementCreatorHelper };
        }

        #endregion
    }
    #endregion
}
