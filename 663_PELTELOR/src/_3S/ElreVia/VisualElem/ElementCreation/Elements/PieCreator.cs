/*
 * Builds a VisuFbElemPie element on top of the text handling inherited from TextElementCreator.
 * Nearly every public property forwards to one of twelve helper creators covering position, frame,
 * fill colors, gradient and animation expressions. The class itself keeps the begin and end
 * angles, their optional variable expressions and the line-only flag. SetVisualElementMembers
 * writes the base members, then the helpers, then the pie fields, and finally pushes the position
 * onto the VisualPie. Fill goes the other way and reads the pie fields back from an existing
 * element.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements{
    internal sealed class PieCreator: TextElementCreator, IPieCreator2, IPieCreator{
        private readonly RectangularElementCreatorHelper _rectangularElementCreatorHelper = new RectangularElementCreatorHelper();
        /// <summary>
        /// Constructed with the normal and alarm frame color member paths, so the frame settings
        /// land in the NormalColors and AlarmColors frame entries.
        /// </summary>
        private readonly BorderedElementCreatorHelper _borderedElementCreatorHelper = new BorderedElementCreatorHelper("m_StaticColors.NormalColors.dwFrameColor", "m_StaticColors.AlarmColors.dwFrameColor");
        /// <summary>
        /// Same pattern as the frame helper but pointed at the fill color entries; Color,
        /// ColorAlarm and their style variants are stored here.
        /// </summary>
        private readonly ColoredElementCreatorHelper _coloredElementCreatorHelper = new ColoredElementCreatorHelper("m_StaticColors.NormalColors.dwFillColor", "m_StaticColors.AlarmColors.dwFillColor");
        private readonly FilledElementCreatorHelper _filledElementCreatorHelper = new FilledElementCreatorHelper();
        private readonly GradientElementCreatorHelper _gradientElementCreatorHelper = new GradientElementCreatorHelper();

        /// <summary>
        /// The animated helpers hold expression strings rather than fixed values; each receives the
        /// properties whose names end in Expression or describe a movement.
        /// </summary>
        private readonly AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper = new AnimatedTextElementCreatorHelper();
        private readonly AnimatedColoredElementCreatorHelper _animatedColoredElementCreatorHelper = new AnimatedColoredElementCreatorHelper();
        private readonly AnimatedColoredElementCreatorHelperEx _animatedColoredElementCreatorHelperEx = new AnimatedColoredElementCreatorHelperEx();
        private readonly AnimatedFilledElementCreatorHelper _animatedFilledElementCreatorHelper = new AnimatedFilledElementCreatorHelper();
        private readonly AnimatedBorderedElementCreatorHelper _animatedBorderedElementCreatorHelper = new AnimatedBorderedElementCreatorHelper();
        private readonly AnimatedElementCreatorHelper _animatedElementCreatorHelper = new AnimatedElementCreatorHelper();
        private readonly AnimatedRectangularElementCreatorHelper _animatedRectangularElementCreatorHelper = new AnimatedRectangularElementCreatorHelper();

        /// <summary>
        /// Begin defaults to 0 and end to 1. Both are written on every SetVisualElementMembers
        /// call, whether or not a caller assigned them.
        /// </summary>
        private short _sBeginAngle;
        private short _sEndAngle = 1;
        /// <summary>
        /// Unlike the fixed angles, these expressions are written only after a setter or Fill has
        /// raised the matching flag below.
        /// </summary>
        private  string _stBeginAngleVariable;
        private  string _stEndAngleVariable;


        private bool _bOnlyCircleLine;
        private bool _bBeginAngleVariableSet;
        private bool _bEndAngleVariableSet;


        /// <summary>
        /// SetVisualElementMembers and Fill use the same member paths, so a value written by one is
        /// found again by the other.
        /// </summary>
        private static readonly string VISUAL_ELEM_MEMBER_BEGIN_ANGLE = "m_AngleBegin";
        private static readonly string VISUAL_ELEM_MEMBER_END_ANGLE = "m_AngleEnd";
        private static readonly string VISUAL_ELEM_MEMBER_BEGIN_ANGLE_VARIABLE = "m_AngleBegin_Var..pVarNumber";
        private static readonly string VISUAL_ELEM_MEMBER_END_ANGLE_VARIABLE = "m_AngleEnd_Var..pVarNumber";
        private static readonly string VISUAL_ELEM_MEMBER_ONLY_CIRCLE_LINE = "m_ShowOnlyLine";

        protected override string TypeName{
            get{
                return "VisuFbElemPie";
            }
        }

        /// <summary>
        /// Order: base text members, then the static helpers, then the animated helpers, then the
        /// pie fields, and last the rectangle taken from the rectangular helper's Position.
        /// </summary>
        protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem){
            base.SetVisualElementMembers(genericVisualElem);

            _rectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _borderedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _coloredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _filledElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _gradientElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

            _animatedTextElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedColoredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
            _animatedColoredElementCreatorHelperEx.SetVisualElementMembers(genericVisualElem);
            _animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);

            // The angles and the line-only flag are written unconditionally, defaults included.
            SetVisualElementMember(genericVisualElem, VISUAL_ELEM_MEMBER_BEGIN_ANGLE, _sBeginAngle);
            SetVisualElementMember(genericVisualElem, VISUAL_ELEM_MEMBER_END_ANGLE, _sEndAngle);
            SetVisualElementMember(genericVisualElem, VISUAL_ELEM_MEMBER_ONLY_CIRCLE_LINE, _bOnlyCircleLine);
            // CheckAndSet receives the flag together with the path and value. The flag is true
            // once BeginAngleVariable or EndAngleVariable was assigned, or when Fill found the
            // member on an element.
            CheckAndSet(genericVisualElem, _bBeginAngleVariableSet, VISUAL_ELEM_MEMBER_BEGIN_ANGLE_VARIABLE, _stBeginAngleVariable);
            CheckAndSet(genericVisualElem, _bEndAngleVariableSet, VISUAL_ELEM_MEMBER_END_ANGLE_VARIABLE, _stEndAngleVariable);

            // GetVisualElem may return another type; the as-cast then gives null and the rectangle
            // step is skipped. Example: a Position of (10, 20, 100, 50) is passed as x 10, y 20,
            // width 100 and height 50.
            GenericVisualElem.VisualPie visualPie = genericVisualElem.GetVisualElem() as GenericVisualElem.VisualPie;
            Rectangle pos = _rectangularElementCreatorHelper.Position;
            if (visualPie != null){
                visualPie.SetRectAfterDuplication(pos.X,pos.Y, pos.Width, pos.Height);
            }
        }

        public Rectangle Position{
            get{
                return _rectangularElementCreatorHelper.Position;
            }
            set{
                _rectangularElementCreatorHelper.Position = value;
            }
        }

        /// <summary>
        /// Center is kept by the same rectangular helper as Position; how the two relate is decided
        /// inside that helper.
        /// </summary>
        public Point Center{
            get{
                return _rectangularElementCreatorHelper.Center;
            }
            set{
                _rectangularElementCreatorHelper.Center = value;
            }
        }

        /// <summary>
        /// The frame properties from here through StyleFrameColorAlarm keep no state here and
        /// forward to the bordered helper.
        /// </summary>
        public int LineWidth{
            get{
                return _borderedElementCreatorHelper.LineWidth;
            }
            set{
                _borderedElementCreatorHelper.LineWidth = value;
            }
        }

        public Color FrameColor{
            get{
                return _borderedElementCreatorHelper.FrameColor;
            }
            set{
                _borderedElementCreatorHelper.FrameColor = value;
            }
        }

        public Color FrameColorAlarm{
            get{
                return _borderedElementCreatorHelper.FrameColorAlarm;
            }
            set{
                _borderedElementCreatorHelper.FrameColorAlarm = value;
            }
        }

        public VisuEnumPenStyle FrameAttributes{
            get{
                return _borderedElementCreatorHelper.FrameAttributes;
            }
            set{
                _borderedElementCreatorHelper.FrameAttributes = value;
            }
        }

        public INamedStyleColor StyleFrameColor{
            get{
                return _borderedElementCreatorHelper.StyleFrameColor;
            }
            set{
                _borderedElementCreatorHelper.StyleFrameColor = value;
            }
        }

        public INamedStyleColor StyleFrameColorAlarm{
            get{
                return _borderedElementCreatorHelper.StyleFrameColorAlarm;
            }
            set{
                _borderedElementCreatorHelper.StyleFrameColorAlarm = value;
            }
        }

        /// <summary>
        /// The fill color properties forward to the colored helper, whose paths point at the normal
        /// and alarm fill color entries.
        /// </summary>
        public Color Color{
            get{
                return _coloredElementCreatorHelper.Color;
            }
            set{
                _coloredElementCreatorHelper.Color = value;
            }
        }

        public Color ColorAlarm{
            get{
                return _coloredElementCreatorHelper.ColorAlarm;
            }
            set{
                _coloredElementCreatorHelper.ColorAlarm = value;
            }
        }

        public INamedStyleColor StyleColor{
            get{
                return _coloredElementCreatorHelper.StyleColor;
            }
            set{
                _coloredElementCreatorHelper.StyleColor = value;
            }
        }

        public INamedStyleColor StyleColorAlarm{
            get{
                return _coloredElementCreatorHelper.StyleColorAlarm;
            }
            set{
                _coloredElementCreatorHelper.StyleColorAlarm = value;
            }
        }

        /// <summary>
        /// The static fill style is forwarded to the filled helper, which SetVisualElementMembers
        /// writes after the colored helper.
        /// </summary>
        public VisuEnumBrushStyle FillAttributes{
            get{
                return _filledElementCreatorHelper.FillAttributes;
            }
            set{
                _filledElementCreatorHelper.FillAttributes = value;
            }
        }

        /// <summary>
        /// Text, tooltip, text list, index and font expressions all go to the animated text helper,
        /// which SetVisualElementMembers applies right after the static helpers.
        /// </summary>
        public string TextVariableExpression{
            get{
                return _animatedTextElementCreatorHelper.TextVariableExpression;
            }
            set{
                _animatedTextElementCreatorHelper.TextVariableExpression = value;
            }
        }

        public string TooltipVariableExpression{
            get{
                return _animatedTextElementCreatorHelper.TooltipVariableExpression;
            }
            set{
                _animatedTextElementCreatorHelper.TooltipVariableExpression = value;
            }
        }

        public string Textlist{
            get{
                return _animatedTextElementCreatorHelper.Textlist;
            }
            set{
                _animatedTextElementCreatorHelper.Textlist = value;
            }
        }

        public string TextIndex{
            get{
                return _animatedTextElementCreatorHelper.TextIndex;
            }
            set{
                _animatedTextElementCreatorHelper.TextIndex = value;
            }
        }

        public string TooltipIndex{
            get{
                return _animatedTextElementCreatorHelper.TooltipIndex;
            }
            set{
                _animatedTextElementCreatorHelper.TooltipIndex = value;
            }
        }

        public string FontNameExpression{
            get{
                return _animatedTextElementCreatorHelper.FontNameExpression;
            }
            set{
                _animatedTextElementCreatorHelper.FontNameExpression = value;
            }
        }

        public string FontHeightExpression{
            get{
                return _animatedTextElementCreatorHelper.FontHeightExpression;
            }
            set{
                _animatedTextElementCreatorHelper.FontHeightExpression = value;
            }
        }

        public string FontFlagsExpression{
            get{
                return _animatedTextElementCreatorHelper.FontFlagsExpression;
            }
            set{
                _animatedTextElementCreatorHelper.FontFlagsExpression = value;
            }
        }

        public string CharSetExpression{
            get{
                return _animatedTextElementCreatorHelper.CharSetExpression;
            }
            set{
                _animatedTextElementCreatorHelper.CharSetExpression = value;
            }
        }

        public string FontColorExpression{
            get{
                return _animatedTextElementCreatorHelper.FontColorExpression;
            }
            set{
                _animatedTextElementCreatorHelper.FontColorExpression = value;
            }
        }

        /// <summary>
        /// Frame expressions are held in the animated bordered helper, one of the creators returned
        /// by GetUnderlyingCreators.
        /// </summary>
        public string LineWidthExpression{
            get{
                return _animatedBorderedElementCreatorHelper.LineWidthExpression;
            }
            set{
                _animatedBorderedElementCreatorHelper.LineWidthExpression = value;
            }
        }

        public string FrameColorExpression{
            get{
                return _animatedBorderedElementCreatorHelper.FrameColorExpression;
            }
            set{
                _animatedBorderedElementCreatorHelper.FrameColorExpression = value;
            }
        }

        public string FrameColorAlarmExpression{
            get{
                return _animatedBorderedElementCreatorHelper.FrameColorAlarmExpression;
            }
            set{
                _animatedBorderedElementCreatorHelper.FrameColorAlarmExpression = value;
            }
        }

        public string FrameAttributesExpression{
            get{
                return _animatedBorderedElementCreatorHelper.FrameAttributesExpression;
            }
            set{
                _animatedBorderedElementCreatorHelper.FrameAttributesExpression = value;
            }
        }

        /// <summary>
        /// The three obsolete properties read and write the older animated colored helper. That is
        /// a separate instance from the Ex helper used by ToggleColExpression and the fill and
        /// frame color expressions.
        /// </summary>
        [Obsolete("This is not the correct method. Use 'ToggleColExpression' instead.")]
        public string ToggleColorExpression{
            get{
                return _animatedColoredElementCreatorHelper.ToggleColorExpression;
            }
            set{
                _animatedColoredElementCreatorHelper.ToggleColorExpression = value;
            }
        }

        [Obsolete("This is not the correct method. Use 'ColorFillExpression' instead.")]
        public string ColorExpression{
            get{
                return _animatedColoredElementCreatorHelper.ColorExpression;
            }
            set{
                _animatedColoredElementCreatorHelper.ColorExpression = value;
            }
        }

        [Obsolete("This is not the correct method. Use 'ColorAlarmFillExpression' instead.")]
        public string ColorAlarmExpression{
            get{
                return _animatedColoredElementCreatorHelper.ColorAlarmExpression;
            }
            set{
                _animatedColoredElementCreatorHelper.ColorAlarmExpression = value;
            }
        }
        
        /// <summary>
        /// Replacement color expressions stored in the Ex helper; fill and frame colors each have a
        /// normal and an alarm expression.
        /// </summary>
        public string ToggleColExpression
        {
            get { return _animatedColoredElementCreatorHelperEx.ToggleColExpression; }
            set { _animatedColoredElementCreatorHelperEx.ToggleColExpression = value; }
        }

        public string ColorFillExpression
        {
            get { return _animatedColoredElementCreatorHelperEx.ColorFillExpression; }
            set { _animatedColoredElementCreatorHelperEx.ColorFillExpression = value; }
        }

        public string ColorFrameExpression
        {
            get { return _animatedColoredElementCreatorHelperEx.ColorFrameExpression; }
            set { _animatedColoredElementCreatorHelperEx.ColorFrameExpression = value; }
        }

        public string ColorAlarmFillExpression
        {
            get { return _animatedColoredElementCreatorHelperEx.ColorAlarmFillExpression; }
            set { _animatedColoredElementCreatorHelperEx.ColorAlarmFillExpression = value; }
        }

        public string ColorFrameAlarmExpression
        {
            get { return _animatedColoredElementCreatorHelperEx.ColorFrameAlarmExpression; }
            set { _animatedColoredElementCreatorHelperEx.ColorFrameAlarmExpression = value; }
        }

        /// <summary>
        /// The fill style expression is held in the animated filled helper.
        /// </summary>
        public string FillAttributesExpression{
            get{
                return _animatedFilledElementCreatorHelper.FillAttributesExpression;
            }
            set{
                _animatedFilledElementCreatorHelper.FillAttributesExpression = value;
            }
        }

        /// <summary>
        /// The invisibility and input deactivation expressions go to the general animated helper,
        /// which SetVisualElementMembers applies last among the helpers.
        /// </summary>
        public string InvisibleExpression{
            get{
                return _animatedElementCreatorHelper.InvisibleExpression;
            }
            set{
                _animatedElementCreatorHelper.InvisibleExpression = value;
            }
        }

        public string DeactivateInputsExpression{
            get{
                return _animatedElementCreatorHelper.DeactivateInputsExpression;
            }
            set{
                _animatedElementCreatorHelper.DeactivateInputsExpression = value;
            }
        }


        /// <summary>
        /// The angles are plain short values with no range check, so whatever the caller assigns is
        /// written as is.
        /// </summary>
        public short BeginAngle{
            get{
                return _sBeginAngle;
            }
            set{
                _sBeginAngle = value;
            }
        }

        public short EndAngle{
            get{
                return _sEndAngle;
            }
            set{
                _sEndAngle = value;
            }
        }

        /// <summary>
        /// Assigning either variable expression, even null, raises its flag; after that, only Fill
        /// can clear it again.
        /// </summary>
        public string BeginAngleVariable{
            get{
                return _stBeginAngleVariable;
            }
            set{
                _stBeginAngleVariable = value;
                _bBeginAngleVariableSet = true;
            }
        }

        public string EndAngleVariable{
            get{
                return _stEndAngleVariable;
            }
            set{
                _stEndAngleVariable = value;
                _bEndAngleVariableSet = true;
            }
        }

        /// <summary>
        /// Defaults to false and is written on every SetVisualElementMembers call.
        /// </summary>
        public bool OnlyCircleLine{
            get{
                return _bOnlyCircleLine;
            }
            set{
                _bOnlyCircleLine = value;
            }
        }


        /// <summary>
        /// Movement expressions go to the animated rectangular helper;
        /// AbsoluteMovementInteriorRotation maps to that helper's AbsoluteMovementRotation.
        /// </summary>
        public string AbsoluteMovementX
        {
            get { return _animatedRectangularElementCreatorHelper.AbsoluteMovementX; }
            set { _animatedRectangularElementCreatorHelper.AbsoluteMovementX = value; }
        }

        public string AbsoluteMovementY
        {
            get { return _animatedRectangularElementCreatorHelper.AbsoluteMovementY; }
            set { _animatedRectangularElementCreatorHelper.AbsoluteMovementY = value; }
        }

        public string AbsoluteMovementScaling{
            get{
                return _animatedRectangularElementCreatorHelper.AbsoluteMovementScaling;
            }
            set{
                _animatedRectangularElementCreatorHelper.AbsoluteMovementScaling = value;
            }
        }

        public string AbsoluteMovementInteriorRotation{
            get{
                return _animatedRectangularElementCreatorHelper.AbsoluteMovementRotation;
            }
            set{
                _animatedRectangularElementCreatorHelper.AbsoluteMovementRotation = value;
            }
        }

        /// <summary>
        /// After the base class reads its part, the angles are read as int and narrowed to short.
        /// The cast keeps the low 16 bits, so 70000 would become 4464. The variable flags come
        /// straight from the out parameters, so reading an element that lacks those members clears
        /// them.
        /// </summary>
        public override void Fill(GenericVisualElem elem){
            base.Fill(elem);
            _sBeginAngle = (short)GetNumericVisualElementMemberValueAsInt(elem, VISUAL_ELEM_MEMBER_BEGIN_ANGLE);
            _sEndAngle = (short)GetNumericVisualElementMemberValueAsInt(elem, VISUAL_ELEM_MEMBER_END_ANGLE);
            _stBeginAngleVariable = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_BEGIN_ANGLE_VARIABLE, out _bBeginAngleVariableSet);
            _stEndAngleVariable = GetVisualElemStringMember(elem, VISUAL_ELEM_MEMBER_END_ANGLE_VARIABLE, out _bEndAngleVariableSet);
            // OnlyCircleLine changes only when the member exists and holds a bool; otherwise the
            // current value, false by default, is kept.
            IVisualElemMember visualElemMemberOnlyCircleLine = elem.GetVisualElemMember(VISUAL_ELEM_MEMBER_ONLY_CIRCLE_LINE);
            if (visualElemMemberOnlyCircleLine != null && visualElemMemberOnlyCircleLine.Value != null &&
                visualElemMemberOnlyCircleLine.Value is bool){
                _bOnlyCircleLine = (bool)visualElemMemberOnlyCircleLine.Value;
            }
        }


        /// <summary>
        /// Lists all twelve helpers in field order, static helpers first and animated ones after.
        /// </summary>
        protected override IEnumerable<object> GetUnderlyingCreators(){
            return new object[] {
                _rectangularElementCreatorHelper,
                _borderedElementCreatorHelper,
                _coloredElementCreatorHelper,
                _filledElementCreatorHelper,
                _gradientElementCreatorHelper,
                _animatedTextElementCreatorHelper,
                _animatedColoredElementCreatorHelper,
                _animatedColoredElementCreatorHelperEx,
                _animatedFilledElementCreatorHelper,
                _animatedBorderedElementCreatorHelper,
                _animatedElementCreatorHelper,
                _animatedRectangularElementCreatorHelper
            };
        }
    }
}
