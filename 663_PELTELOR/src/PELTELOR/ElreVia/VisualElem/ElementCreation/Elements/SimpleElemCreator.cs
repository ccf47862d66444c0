/*
 * Builds a simple shape element with a frame, a fill, an optional gradient, text and animation
 * settings. Nearly every interface property forwards to one of twelve helper objects, each
 * covering one aspect such as rectangle, border, fill colour, fill style, gradient or a group of
 * animation expressions. SetVisualElementMembers lets the base class write first. It then writes
 * the shape type if one was given, and passes the element to the helpers in a fixed order. Frame
 * and fill colour helpers are built with member paths under m_StaticColors.NormalColors and
 * AlarmColors, which is why Color here means the fill colour.
 */
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	/// <summary>
	/// Text handling comes from TextElementCreator, whose SetVisualElementMembers runs first.
	/// </summary>
	internal sealed class SimpleElemCreator
		: TextElementCreator
		, ISimpleElemCreator3
	{
		#region ISimpleElemCreator3 Members

		/// <summary>
		/// _type starts at -1. Only an assigned value of zero or above is written to the element.
		/// </summary>
		public VisuEnumSimpleType Type
		{
			get { throw new Exception("Not yet implemented."); }
			set { _type = value; }
		}

		/// <summary>
		/// Position and Center both live in the rectangular helper.
		/// </summary>
		public Rectangle Position
		{
			get { return _rectangularElementCreatorHelper.Position; }
			set { _rectangularElementCreatorHelper.Position = value; }
		}

		public Point Center
		{
			get { return _rectangularElementCreatorHelper.Center; }
			set { _rectangularElementCreatorHelper.Center = value; }
		}

		/// <summary>
		/// Frame colours, width and pen style all belong to the bordered helper, whose colour paths
		/// end in dwFrameColor.
		/// </summary>
		public Color FrameColor
		{
			get { return _borderedElementCreatorHelper.FrameColor; }
			set { _borderedElementCreatorHelper.FrameColor = value; }
		}

		public Color FrameColorAlarm
		{
			get { return _borderedElementCreatorHelper.FrameColorAlarm; }
			set { _borderedElementCreatorHelper.FrameColorAlarm = value; }
		}

		public int LineWidth
		{
			get { return _borderedElementCreatorHelper.LineWidth; }
			set { _borderedElementCreatorHelper.LineWidth = value; }
		}

		public VisuEnumPenStyle FrameAttributes
		{
			get { return _borderedElementCreatorHelper.FrameAttributes; }
			set { _borderedElementCreatorHelper.FrameAttributes = value; }
		}

		/// <summary>
		/// Color and ColorAlarm are the fill colours, because the colored helper is built with the
		/// dwFillColor paths.
		/// </summary>
		public Color Color
		{
			get { return _coloredElementCreatorHelper.Color; }
			set { _coloredElementCreatorHelper.Color = value; }
		}

		public Color ColorAlarm
		{
			get { return _coloredElementCreatorHelper.ColorAlarm; }
			set { _coloredElementCreatorHelper.ColorAlarm = value; }
		}

		/// <summary>
		/// The fill brush style has its own helper, separate from the fill colour.
		/// </summary>
		public VisuEnumBrushStyle FillAttributes
		{
			get { return _filledElementCreatorHelper.FillAttributes; }
			set { _filledElementCreatorHelper.FillAttributes = value; }
		}

		/// <summary>
		/// Named style colours follow the same split. The plain ones go to the fill colour helper,
		/// the Frame ones to the bordered helper.
		/// </summary>
		public INamedStyleColor StyleColor
		{
			get { return _coloredElementCreatorHelper.StyleColor; }
			set { _coloredElementCreatorHelper.StyleColor = value; }
		}

		public INamedStyleColor StyleColorAlarm
		{
			get { return _coloredElementCreatorHelper.StyleColorAlarm; }
			set { _coloredElementCreatorHelper.StyleColorAlarm = value; }
		}

		public INamedStyleColor StyleFrameColor
		{
			get { return _borderedElementCreatorHelper.StyleFrameColor; }
			set { _borderedElementCreatorHelper.StyleFrameColor = value; }
		}

		public INamedStyleColor StyleFrameColorAlarm
		{
			get { return _borderedElementCreatorHelper.StyleFrameColorAlarm; }
			set { _borderedElementCreatorHelper.StyleFrameColorAlarm = value; }    
		}

		/// <summary>
		/// Visibility and input-locking expressions go to the generic animation helper.
		/// </summary>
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

		/// <summary>
		/// All eight movement expressions are held by the animated rectangular helper. These are
		/// the absolute X, Y, rotation and scaling ones and the relative ones for the top-left and
		/// bottom-right corners.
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

		public string AbsoluteMovementRotation
		{
			get { return _animatedRectangularElementCreatorHelper.AbsoluteMovementRotation; }
			set { _animatedRectangularElementCreatorHelper.AbsoluteMovementRotation = value; }
		}

		public string AbsoluteMovementScaling
		{
			get { return _animatedRectangularElementCreatorHelper.AbsoluteMovementScaling; }
			set { _animatedRectangularElementCreatorHelper.AbsoluteMovementScaling = value; }
		}

		public string RelativeMovementTopLeftX
		{
			get { return _animatedRectangularElementCreatorHelper.RelativeMovementTopLeftX; }
			set { _animatedRectangularElementCreatorHelper.RelativeMovementTopLeftX = value; }
		}

		public string RelativeMovementTopLeftY
		{
			get { return _animatedRectangularElementCreatorHelper.RelativeMovementTopLeftY; }
			set { _animatedRectangularElementCreatorHelper.RelativeMovementTopLeftY = value; }
		}

		public string RelativeMovementBottomRightX
		{
			get { return _animatedRectangularElementCreatorHelper.RelativeMovementBottomRightX; }
			set { _animatedRectangularElementCreatorHelper.RelativeMovementBottomRightX = value; }
		}

		public string RelativeMovementBottomRightY
		{
			get { return _animatedRectangularElementCreatorHelper.RelativeMovementBottomRightY; }
			set { _animatedRectangularElementCreatorHelper.RelativeMovementBottomRightY = value; }
		}

		/// <summary>
		/// Text, tooltip and font expressions go to the text animation helper, as in LineCreator.
		/// </summary>
		public string TextVariableExpression
		{
			get { return _animatedTextElementCreatorHelper.TextVariableExpression; }
			set { _animatedTextElementCreatorHelper.TextVariableExpression = value; }
		}

		public string TooltipVariableExpression
		{
			get { return _animatedTextElementCreatorHelper.TooltipVariableExpression; }
			set { _animatedTextElementCreatorHelper.TooltipVariableExpression = value; }
		}

		public string Textlist
		{
			get { return _animatedTextElementCreatorHelper.Textlist; }
			set { _animatedTextElementCreatorHelper.Textlist = value; }
		}

		public string TextIndex
		{
			get { return _animatedTextElementCreatorHelper.TextIndex; }
			set { _animatedTextElementCreatorHelper.TextIndex = value; }
		}

		public string TooltipIndex
		{
			get { return _animatedTextElementCreatorHelper.TooltipIndex; }
			set { _animatedTextElementCreatorHelper.TooltipIndex = value; }
		}

		public string FontNameExpression
		{
			get { return _animatedTextElementCreatorHelper.FontNameExpression; }
			set { _animatedTextElementCreatorHelper.FontNameExpression = value; }
		}

		public string FontHeightExpression
		{
			get { return _animatedTextElementCreatorHelper.FontHeightExpression; }
			set { _animatedTextElementCreatorHelper.FontHeightExpression = value; }
		}

		public string FontFlagsExpression
		{
			get { return _animatedTextElementCreatorHelper.FontFlagsExpression; }
			set { _animatedTextElementCreatorHelper.FontFlagsExpression = value; }
		}

		public string CharSetExpression
		{
			get { return _animatedTextElementCreatorHelper.CharSetExpression; }
			set { _animatedTextElementCreatorHelper.CharSetExpression = value; }
		}

		public string FontColorExpression
		{
			get { return _animatedTextElementCreatorHelper.FontColorExpression; }
			set { _animatedTextElementCreatorHelper.FontColorExpression = value; }
		}

		/// <summary>
		/// Border animation expressions use their own helper, separate from the static bordered
		/// helper that holds the frame colours and width.
		/// </summary>
		public string LineWidthExpression
		{
			get { return _animatedBorderedElementCreatorHelper.LineWidthExpression; }
			set { _animatedBorderedElementCreatorHelper.LineWidthExpression = value; }
		}

		public string FrameColorExpression
		{
			get { return _animatedBorderedElementCreatorHelper.FrameColorExpression; }
			set { _animatedBorderedElementCreatorHelper.FrameColorExpression = value; }
		}

		public string FrameColorAlarmExpression
		{
			get { return _animatedBorderedElementCreatorHelper.FrameColorAlarmExpression; }
			set { _animatedBorderedElementCreatorHelper.FrameColorAlarmExpression = value; }
		}

		public string FrameAttributesExpression
		{
			get { return _animatedBorderedElementCreatorHelper.FrameAttributesExpression; }
			set { _animatedBorderedElementCreatorHelper.FrameAttributesExpression = value; }
		}

		/// <summary>
		/// The three members marked Obsolete still store their values in the older colour animation
		/// helper. Their replacements below go to the Ex helper, and SetVisualElementMembers passes
		/// the element to both.
		/// </summary>
		[Obsolete("This is not the correct method. Use 'ToggleColExpression' instead.")]
		public string ToggleColorExpression
		{
			get { return _animatedColoredElementCreatorHelper.ToggleColorExpression; }
			set { _animatedColoredElementCreatorHelper.ToggleColorExpression = value; }
		}

		[Obsolete("This is not the correct method. Use 'ColorFillExpression' instead.")]
		public string ColorExpression
		{
			get { return _animatedColoredElementCreatorHelper.ColorExpression; }
			set { _animatedColoredElementCreatorHelper.ColorExpression = value; }
		}

		[Obsolete("This is not the correct method. Use 'ColorAlarmFillExpression' instead.")]
		public string ColorAlarmExpression
		{
			get { return _animatedColoredElementCreatorHelper.ColorAlarmExpression; }
			set { _animatedColoredElementCreatorHelper.ColorAlarmExpression = value; }
		}

		/// <summary>
		/// Toggle, fill and frame colour expressions, normal and alarm, are all held by the Ex
		/// helper.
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
		/// The fill brush style expression goes to the animated fill helper, not the static fill
		/// helper.
		/// </summary>
		public string FillAttributesExpression
		{
			get { return _animatedFilledElementCreatorHelper.FillAttributesExpression;  }
			set { _animatedFilledElementCreatorHelper.FillAttributesExpression = value; }
		}

		/// <summary>
		/// UseGradient and Gradient are both kept by the gradient helper, which
		/// SetVisualElementMembers calls after the fill helpers.
		/// </summary>
		public bool UseGradient
		{
			get { return _gradientElementCreatorHelper.UseGradient; }
			set { _gradientElementCreatorHelper.UseGradient = value; }
		}

		public GradientView Gradient
		{
			get { return _gradientElementCreatorHelper.Gradient; }
			set { _gradientElementCreatorHelper.Gradient = value; }
		}

		#endregion

		/// <summary>
		/// Order of writes: the base class, then the shape type, then each helper as listed below.
		/// </summary>
		protected override void SetVisualElementMembers( GenericVisualElem genericVisualElem )
		{
			base.SetVisualElementMembers( genericVisualElem );

			// Example: a fresh creator holds -1, so the check fails and m_StaticType is not
			// written. Once Type has been assigned a value of zero or above, its ToString text is
			// written.
			if ( 0 <= _type )
			{
				SetVisualElementMember( genericVisualElem, "m_StaticType", _type.ToString() );		
			}
			
			// The static helpers run before the animation helpers. The older colour animation
			// helper runs just before its Ex counterpart.
			_rectangularElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_borderedElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_coloredElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_filledElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_gradientElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_animatedTextElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_animatedColoredElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_animatedColoredElementCreatorHelperEx.SetVisualElementMembers(genericVisualElem);
			_animatedElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
		}

		#region Implementation

		/// <summary>
		/// Marker for "no type given"; it lies outside the range the write check accepts.
		/// </summary>
		private VisuEnumSimpleType _type = (VisuEnumSimpleType)( - 1 );
		private RectangularElementCreatorHelper
			_rectangularElementCreatorHelper = new RectangularElementCreatorHelper();

		/// <summary>
		/// The frame colour paths point into the same NormalColors and AlarmColors groups as the
		/// fill colours below, each under dwFrameColor.
		/// </summary>
		private BorderedElementCreatorHelper
			_borderedElementCreatorHelper = new BorderedElementCreatorHelper(
				"m_StaticColors.NormalColors.dwFrameColor",
				"m_StaticColors.AlarmColors.dwFrameColor");

		/// <summary>
		/// Fill colour helper. The same class in LineCreator gets flat m_StaticColors paths, which
		/// is why the paths are passed in here.
		/// </summary>
		private ColoredElementCreatorHelper
			_coloredElementCreatorHelper = new ColoredElementCreatorHelper(
				"m_StaticColors.NormalColors.dwFillColor",
				"m_StaticColors.AlarmColors.dwFillColor");

		private FilledElementCreatorHelper _filledElementCreatorHelper
			= new FilledElementCreatorHelper();

		private GradientElementCreatorHelper _gradientElementCreatorHelper
			= new GradientElementCreatorHelper();

		private AnimatedRectangularElementCreatorHelper
			_animatedRectangularElementCreatorHelper
				= new AnimatedRectangularElementCreatorHelper();

		private AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper
			= new AnimatedTextElementCreatorHelper();

		private AnimatedColoredElementCreatorHelper _animatedColoredElementCreatorHelper
			= new AnimatedColoredElementCreatorHelper();

		/// <summary>
		/// Readonly, so this helper instance cannot be replaced after construction.
		/// </summary>
		private readonly AnimatedColoredElementCreatorHelperEx _animatedColoredElementCreatorHelperEx
			= new AnimatedColoredElementCreatorHelperEx();

		private AnimatedFilledElementCreatorHelper _animatedFilledElementCreatorHelper
			= new AnimatedFilledElementCreatorHelper();

		private AnimatedBorderedElementCreatorHelper _animatedBorderedElementCreatorHelper
			= new AnimatedBorderedElementCreatorHelper();

		private AnimatedElementCreatorHelper _animatedElementCreatorHelper
			= new AnimatedElementCreatorHelper();

		/// <summary>
		/// Element type name returned to the base class.
		/// </summary>
		protected override string TypeName { get { return "VisuFbElemSimple"; } }

		/// <summary>
		/// Returns all twelve helper fields, static and animated, as plain objects for the base
		/// class.
		/// </summary>
		protected override IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] { _rectangularElementCreatorHelper,
				_borderedElementCreatorHelper,
				_coloredElementCreatorHelper,
				_filledElementCreatorHelper,
				_gradientElementCreatorHelper,
				_animatedRectangularElementCreatorHelper,
				_animatedTextElementCreatorHelper,
				_animatedColoredElementCreatorHelper,
				_animatedFilledElementCreatorHelper,
				_animatedBorderedElementCreatorHelper,
				_animatedElementCreatorHelper,
				_animatedColoredElementCreatorHelperEx
			};
		}

		#endregion
	}
}
