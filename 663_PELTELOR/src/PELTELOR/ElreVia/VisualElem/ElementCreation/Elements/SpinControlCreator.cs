/*
 * Builds a VisuFbElemSpinControl element whose variable, number format, interval, minimum, maximum
 * and toggle color expression are held here as strings with one set flag each. Position goes to a
 * simple rectangular creator, and the invisible and deactivate-inputs expressions go to an
 * animation helper; both write their part first when members are set. The six strings then go
 * through CheckAndSet, and a font is written last if one was supplied. Fill reads the six strings
 * and flags back from an element but leaves the font fields untouched.
 */
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
    internal sealed class SpinControlCreator : AbstractVisualElemCreator, ISpinControlCreator
    {
        #region private variables

        /// <summary>
        /// Member paths in the generic element; each is used both when writing in
        /// SetVisualElementMembers and when reading in Fill, so both directions follow any change
        /// to it.
        /// </summary>
        private static string VISUAL_ELEM_MEMBER_VARIABLE = "m_pVariable..pVarNumber";
        private static string VISUAL_ELEM_MEMBER_NUMBER_FORMAT = "m_pFormat";
        private static string VISUAL_ELEM_MEMBER_INTERVAL = "m_pInterval..pVarNumber";
        private static string VISUAL_ELEM_MEMBER_MIN_VALUE = "m_ValueRange.m_pMinVariable..pVarNumber";
        private static string VISUAL_ELEM_MEMBER_MAX_VALUE = "m_ValueRange.m_pMaxVariable..pVarNumber";
        private static string VISUAL_ELEM_MEMBER_TOGGLE_COLOR = "m_pColorVariables..ToggleColor";

        // VisuFbElemSpinControl
        private string _stVariable;
        private string _stNumberFormat;
        private string _stInterval;
        private string _stMinValue;
        private string _stMaxValue;
        private string _stToggleColorExpression;
        /// <summary>
        /// Each flag pairs with the string field of the same name and is what CheckAndSet receives
        /// alongside the value; the setters turn it on and Fill overwrites it.
        /// </summary>
        private bool _bVariableSet;
        private bool _bNumberFormatSet;
        private bool _bIntervalSet;
        private bool _bMinValueSet;
        private bool _bMaxValueSet;
        private bool _bToggleColorExpressionSet;

        // Font properties
        private Font _font;
        private Color _fontColor;
        private INamedStyleFont _styleColoredFont;

        /// <summary>
        /// Position is forwarded to this creator, and its member-writing step runs before the
        /// animation helper's.
        /// </summary>
        private readonly SimpleRectangularElementCreator _simpleRectangularElementCreator = new SimpleRectangularElementCreator();
        private readonly AnimatedElementCreatorHelper _animatedElementCreatorHelper = new AnimatedElementCreatorHelper();

        #endregion

        protected override string TypeName
        {
            get { return "VisuFbElemSpinControl"; }
        }

        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
        {
            _simpleRectangularElementCreator.SetVisualElementMembers(genericVisualElem);
            _animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

            CheckAndSet(genericVisualElem, _bVariableSet, VISUAL_ELEM_MEMBER_VARIABLE, _stVariable);
            CheckAndSet(genericVisualElem, _bNumberFormatSet, VISUAL_ELEM_MEMBER_NUMBER_FORMAT, _stNumberFormat);
            CheckAndSet(genericVisualElem, _bIntervalSet, VISUAL_ELEM_MEMBER_INTERVAL, _stInterval);
            CheckAndSet(genericVisualElem, _bMinValueSet, VISUAL_ELEM_MEMBER_MIN_VALUE, _stMinValue);
            CheckAndSet(genericVisualElem, _bMaxValueSet, VISUAL_ELEM_MEMBER_MAX_VALUE, _stMaxValue);
            CheckAndSet(genericVisualElem, _bToggleColorExpressionSet, VISUAL_ELEM_MEMBER_TOGGLE_COLOR, _stToggleColorExpression);

            // Both font branches write to the same member path; if both kinds of font were
            // supplied, both calls run and the named style font is written second.
            if (null != _font && null != _fontColor)
                SetFont(genericVisualElem, "m_pStaticTextProperties..Font", _font, _fontColor);

            if (null != _styleColoredFont)
                SetFont(genericVisualElem, "m_pStaticTextProperties..Font", _styleColoredFont);
        }

        protected override IEnumerable<object> GetUnderlyingCreators()
        {
            return new object[] { _simpleRectangularElementCreator, _animatedElementCreatorHelper };
        }

        #region public members

        public Rectangle Position
        {
            get { return _simpleRectangularElementCreator.Position; }
            set { _simpleRectangularElementCreator.Position = value; }
        }

        public string Variable
        {
            get { return _stVariable; }
            set
            {
                // Setting the value, even to null, marks it as set.
                _stVariable = value;
                _bVariableSet = true;
            }
        }

        public string NumberFormat
        {
            get { return _stNumberFormat; }
            set
            {
                _stNumberFormat = value;
                _bNumberFormatSet = true;
            }
        }

        public string Interval
        {
            get { return _stInterval; }
            set
            {
                _stInterval = value;
                _bIntervalSet = true;
            }
        }

        public string MinValue
        {
            get { return _stMinValue; }
            set
            {
                _stMinValue = value;
                _bMinValueSet = true;
            }
        }

        public string MaxValue
        {
            get { return _stMaxValue; }
            set
            {
                _stMaxValue = value;
                _bMaxValueSet = true;
            }
        }

        public string ToggleColorExpression
        {
            get { return _stToggleColorExpression; }
            set
            {
                _stToggleColorExpression = value;
                _bToggleColorExpressionSet = true;
            }
        }

        /// <summary>
        /// Only stores the font and color; they reach the element when members are written.
        /// </summary>
        public void SetFont(Font font, Color color)
        {
            _font = font;
            _fontColor = color;
        }

        /// <summary>
        /// Stored apart from the Font and Color pair, so calling one SetFont overload does not undo
        /// the other.
        /// </summary>
        public void SetFont(INamedStyleFont styleFont)
        {
            _styleColoredFont = styleFont;
        }

        public string InvisibleExpression
        {
            get { return _animatedElementCreatorHelper.InvisibleExpression; }
            set { _animatedElementCreatorHelper.InvisibleExpression = value; }
        }

        public string DeactivateInputsExpression
        {
            get { return _animatedElementCreatorHelper.DeactivateInputsExpression; }
            set { _animatedElementCreatorHelper.DeactivateInputsExpression = value; }
        }

        public override void Fill(GenericVisualElem elem)
        {
            // The base fill runs first; the lookups below then overwrite every string and flag,
            // discarding values from earlier setter calls.
            base.Fill(elem);

            _stVariable = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_VARIABLE, out _bVariableSet);
            _stNumberFormat = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_NUMBER_FORMAT, out _bNumberFormatSet);
            _stInterval = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_INTERVAL, out _bIntervalSet);
            _stMinValue = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_MIN_VALUE, out _bMinValueSet);
            _stMaxValue = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_MAX_VALUE, out _bMaxValueSet);
            _stToggleColorExpression = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_TOGGLE_COLOR, out _bToggleColorExpressionSet);
        }

        #endregion
    }
}
