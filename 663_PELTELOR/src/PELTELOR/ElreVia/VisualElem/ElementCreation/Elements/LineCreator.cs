/*
 * Builds a line element. Most interface properties hand their values to five helper objects.
 * SetVisualElementMembers later passes the target GenericVisualElem to each of those helpers,
 * after the base class has written its own part. Width, pen style and drawing direction are kept
 * in fields of this class. Each is written only once it has been given a value. Last, the two
 * points of the element's polygon are placed on opposite corners of Position, so the line follows
 * the rectangle held by the rectangular helper.
 */
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	/// <summary>
	/// Text handling comes from TextElementCreator, whose SetVisualElementMembers runs before
	/// anything in this class.
	/// </summary>
	internal sealed class LineCreator
		: TextElementCreator
		, ILineCreator2
	{
		#region ILineCreator2 Members

		/// <summary>
		/// Position and Center share the rectangular helper. Position is also read back in
		/// SetVisualElementMembers to place the line's two end points.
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
		/// The colour pair goes to a helper that was built with this element's normal and alarm
		/// colour member paths under m_StaticColors.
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

		public int LineWidth
		{
			get {  throw new Exception("Not yet implemented."); }
			// Setting the width also raises _bLineWidthSet. Without that flag the width is never
			// written, not even the starting value 1.
			set { _iLineWidth = value; _bLineWidthSet = true; }
		}

		public VisuEnumPenStyle LineStyle
		{
			get { throw new Exception("Not yet implemented."); }
			// No flag is kept here. A style counts as given when its value is zero or above, as
			// checked in SetVisualElementMembers.
			set { _lineStyle = value; }
		}

		public bool FromTopLeft
		{
			get { throw new Exception("Not yet implemented."); }
			// Like LineWidth, the setter marks the value as given, so an assigned false can be
			// told apart from never assigned.
			set { _bFromTopLeft = value; _bFromTopLeftSet = true; }
		}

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

		public string LineWidthExpression
		{
			get { throw new Exception("Not yet implemented."); }
			set { throw new Exception("Not yet implemented."); }
		}

		public string LineStyleExpression
		{
			get { throw new Exception("Not yet implemented."); }
			set { throw new Exception("Not yet implemented."); }
		}

		public string FromTopLeftExpression
		{
			get { throw new Exception("Not yet implemented."); }
			set { throw new Exception("Not yet implemented."); }
		}

		/// <summary>
		/// Visibility and input-locking expressions go to the generic animation helper. The text,
		/// tooltip and font expressions below go to the text animation helper.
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
		/// Colour animation expressions use their own helper, separate from the static colour
		/// helper above.
		/// </summary>
		public string ToggleColorExpression
		{
			get { return _animatedColoredElementCreatorHelper.ToggleColorExpression; }
			set { _animatedColoredElementCreatorHelper.ToggleColorExpression = value; }
		}

		public string ColorExpression
		{
			get { return _animatedColoredElementCreatorHelper.ColorExpression; }
			set { _animatedColoredElementCreatorHelper.ColorExpression = value; }
		}

		public string ColorAlarmExpression
		{
			get { return _animatedColoredElementCreatorHelper.ColorAlarmExpression; }
			set { _animatedColoredElementCreatorHelper.ColorAlarmExpression = value; }
		}

		#endregion

		/// <summary>
		/// Order of writes: the base class first, then every helper, then the line's own static
		/// look, and finally the end points.
		/// </summary>
		protected override void SetVisualElementMembers( GenericVisualElem genericVisualElem )
		{
			base.SetVisualElementMembers( genericVisualElem );

			_rectangularElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_coloredElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_animatedTextElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_animatedColoredElementCreatorHelper.SetVisualElementMembers( genericVisualElem );
			_animatedElementCreatorHelper.SetVisualElementMembers( genericVisualElem );

			// The width goes under m_StaticElementLook only after LineWidth was assigned.
			// Otherwise this method does not touch that member.
			if ( _bLineWidthSet )
			{
				SetVisualElementMember( genericVisualElem,
					"m_StaticElementLook._StaticLineWidth", _iLineWidth );
			}

			// The field starts at -1, so this check fails until LineStyle is assigned. The style
			// is written as the enum's ToString text, not as a number.
			if ( 0 <= _lineStyle )
			{
				SetVisualElementMember( genericVisualElem,
					"m_StaticElementLook._StaticPenStyle", _lineStyle.ToString() );
			}

			if ( _bFromTopLeftSet )
			{
				SetVisualElementMember( genericVisualElem,
					"m_StaticElementLook._bLineFromTopLeft", _bFromTopLeft );
			}

			// The as-cast yields null when the element is not a VisualPolygon, and then the end
			// points are skipped.
			GenericVisualElem.VisualPolygon visualPolygon
				= genericVisualElem.GetVisualElem()
					as GenericVisualElem.VisualPolygon;

			Rectangle rect = _rectangularElementCreatorHelper.Position;

			// Only a two-point polygon is changed; any other point count is left alone. Example:
			// Position (10, 20, 100, 50) puts point 0 at (10, 70), bottom-left, and point 1 at
			// (110, 20), top-right. The points are placed this way whatever FromTopLeft holds;
			// that flag reaches the element only through the member written above.
			if ( visualPolygon != null && 2 == visualPolygon.PointCount )
			{
				Point oBottomLeft = new Point( rect.X, rect.Y + rect.Height );
				visualPolygon.ModifyPoint( 0, oBottomLeft);
				Point oTopRight = new Point( rect.X + rect.Width, rect.Y );
				visualPolygon.ModifyPoint( 1, oTopRight);
			}
		}

		#region Implementation

		private int _iLineWidth = 1;
		/// <summary>
		/// -1 lies outside the non-negative range the write check accepts, so it stands for "no
		/// style given".
		/// </summary>
		private VisuEnumPenStyle _lineStyle = (VisuEnumPenStyle)( - 1 );
		private bool _bFromTopLeft;

		private RectangularElementCreatorHelper
			_rectangularElementCreatorHelper = new RectangularElementCreatorHelper();

		/// <summary>
		/// The member paths are constructor arguments so one helper class can serve elements whose
		/// colour members sit at different paths. SimpleElemCreator passes nested ones.
		/// </summary>
		private ColoredElementCreatorHelper
			_coloredElementCreatorHelper = new ColoredElementCreatorHelper(
				"m_StaticColors.dwNormalColor",
				"m_StaticColors.dwAlarmColor" );

		private AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper
			= new AnimatedTextElementCreatorHelper();

		private AnimatedColoredElementCreatorHelper _animatedColoredElementCreatorHelper
			= new AnimatedColoredElementCreatorHelper();

		private AnimatedElementCreatorHelper _animatedElementCreatorHelper
			= new AnimatedElementCreatorHelper();

		/// <summary>
		/// These flags record whether LineWidth and FromTopLeft were assigned. Both start false.
		/// </summary>
		private bool _bLineWidthSet;
		private bool _bFromTopLeftSet;
		/// <summary>
		/// Element type name returned to the base class.
		/// </summary>
		protected override string TypeName { get { return "VisuFbElemLine"; } }

		/// <summary>
		/// Hands the base class all five helper fields as plain objects. These are the same five
		/// that SetVisualElementMembers calls.
		/// </summary>
		protected override IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] { _rectangularElementCreatorHelper,
				_coloredElementCreatorHelper,
				_animatedTextElementCreatorHelper,
				_animatedColoredElementCreatorHelper,
				_animatedElementCreatorHelper };
		}

		#endregion
	}
}
