/*
 * Builds and reads back the settings of a polygon visual element. Property setters store values
 * either in the class's own fields or in a set of helper objects. SetVisualElementMembers later
 * writes the stored values onto a GenericVisualElem. Position and center carry flags so that only
 * assigned values get written, and the polygon type is written only once it holds a non-negative
 * value. Fill works the other way: it copies the element's points and center into the fields and
 * marks them set, so a following write pushes the same values back. GetUnderlyingCreators hands
 * the nine helper objects to the base class as one array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	/// <summary>
	/// Most public properties are plain pass-throughs to a single helper field. The state specific
	/// to polygons is the type, the point array and the center, each with its own handling in
	/// SetVisualElementMembers and Fill.
	/// </summary>
	internal sealed class PolygonCreator : TextElementCreator, IPolygonCreator3
	{
		#region Members

		/// <summary>
		/// The cast of -1 acts as an "unset" marker. SetVisualElementMembers writes m_StaticType
		/// only for a non-negative value, so no type is written until Type is assigned.
		/// </summary>
		private VisuEnumPolygonType _type = (VisuEnumPolygonType) (-1);

		/// <summary>
		/// Points to write onto the element's polygon. A null array skips point syncing even when
		/// _bPositionSet is true.
		/// </summary>
		private Point[] _position;
		private Point _center;

		/// <summary>
		/// The Position and Center setters and Fill set these flags, and nothing in this class
		/// clears them. Assigning the default Point (0,0) as the center therefore still causes a
		/// write.
		/// </summary>
		private bool _bCenterSet;
		private bool _bPositionSet;

    /// <summary>
    /// Frame color helper, built with the member paths for the normal and alarm frame colors.
    /// FrameColor, FrameColorAlarm, LineWidth, FrameAttributes and the style frame colors all
    /// forward to it.
    /// </summary>
    private readonly BorderedElementCreatorHelper _borderedElementCreatorHelper =
      new BorderedElementCreatorHelper("m_StaticColors.NormalColors.dwFrameColor",
                                       "m_StaticColors.AlarmColors.dwFrameColor");

    /// <summary>
    /// Fill color helper, built with the normal and alarm fill color member paths. Color,
    /// ColorAlarm and the two style fill colors forward to it.
    /// </summary>
    private readonly ColoredElementCreatorHelper _coloredElementCreatorHelper =
      new ColoredElementCreatorHelper("m_StaticColors.NormalColors.dwFillColor",
                                      "m_StaticColors.AlarmColors.dwFillColor");

    private readonly FilledElementCreatorHelper _filledElementCreatorHelper = new FilledElementCreatorHelper();

    private readonly AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper =
      new AnimatedTextElementCreatorHelper();

    private readonly AnimatedColoredElementCreatorHelper _animatedColoredElementCreatorHelper =
      new AnimatedColoredElementCreatorHelper();

    private readonly AnimatedColoredElementCreatorHelperEx _animatedColoredElementCreatorHelperEx =
      new AnimatedColoredElementCreatorHelperEx();

    private readonly AnimatedFilledElementCreatorHelper _animatedFilledElementCreatorHelper =
      new AnimatedFilledElementCreatorHelper();

    private readonly AnimatedBorderedElementCreatorHelper _animatedBorderedElementCreatorHelper =
      new AnimatedBorderedElementCreatorHelper();

    private readonly AnimatedElementCreatorHelper _animatedElementCreatorHelper = new AnimatedElementCreatorHelper();

		#endregion
    // Members
    #region Members

    #region Implementation of Abstract basic members

    protected override string TypeName

		{
			get { return "VisuFbElemPolygon"; }
		}

		#endregion

		/// <summary>
		/// Writes the base class's members first, then the polygon's own type, points and center,
		/// then the members of the helpers called below, in a fixed order.
		/// </summary>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			base.SetVisualElementMembers(genericVisualElem);

			// Skips the -1 marker set by the field initializer, so m_StaticType stays untouched
			// while the type is unset.
			if ((int) _type >= 0)
			{
				SetVisualElementMember(genericVisualElem, "m_StaticType", _type.ToString());
			}

			if (_bPositionSet)
			{
				// Points are synced only when the underlying element is a VisualPolygon. For any
				// other element the as-cast yields null and the points are left as they are.
				GenericVisualElem.VisualPolygon polygon = genericVisualElem.GetVisualElem() as GenericVisualElem.VisualPolygon;
				if (polygon != null && _position != null)
				{
					// The count is captured before any removal. When points were removed, this
					// count is larger than _position.Length, so the loop below modifies every
					// index instead of inserting.
					int currentPointCount = polygon.PointCount;

					// remove unused points
					for (int i = currentPointCount - _position.Length; i > 0; i--)
					{
						// Removes from the front, not the end, so the surviving points shift down
						// before they are overwritten. For example, with 5 existing points and 3
						// new ones, index 0 is removed twice, leaving 3 points to modify.
						polygon.RemovePoint(0);
					}

					// For example, with 2 existing points and 4 new ones, indexes 0 and 1 are
					// modified and new points are inserted at 2 and 3. An empty array removes
					// every existing point and writes nothing.
					for (int i = 0; i < _position.Length; i++)
					{
						if (i < currentPointCount)
						{
							polygon.ModifyPoint(i, _position[i]);
						}
						else
						{
							polygon.InsertPoint(i, _position[i]);
						}
					}
				}
			}

			// The center is stored as two separate integer members rather than as one point value.
			if (_bCenterSet)
			{
				SetVisualElementMember(genericVisualElem, "m_StaticCenter.iX", _center.X);
				SetVisualElementMember(genericVisualElem, "m_StaticCenter.iY", _center.Y);
			}

			// Helpers write after the polygon's own members, so any member a helper also writes
			// ends with the helper's value.
			_borderedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_coloredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_filledElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedTextElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedColoredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedColoredElementCreatorHelperEx.SetVisualElementMembers(genericVisualElem);
			_animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
		}

		#region Implementation of IPolygonCreator

		public VisuEnumPolygonType Type
		{
			get { throw new Exception("Not yet implemented."); }
			// Only the setter stores a value; SetVisualElementMembers then writes the stored type
			// by its enum name.
			set { _type = value; }
		}

		public Point[] Position
		{
			get { return _position; }
			// Any assignment, including null, marks the position as set. The array is kept by
			// reference, so changes made to it afterwards show up in the next write.
			set
			{
				_position = value;
				_bPositionSet = true;
			}
		}

		public Point Center
		{
			get { return _center; }
			// Marks the center as set so that SetVisualElementMembers writes both coordinates,
			// even when the value equals the default.
			set
			{
				_center = value;
				_bCenterSet = true;
			}
		}

		/// <summary>
		/// The static frame properties from here to FrameAttributes keep their values in the
		/// bordered helper, which received the frame color member paths at construction.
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
		/// Fill style is held by the filled helper, which was built without member paths, unlike
		/// the bordered and colored helpers.
		/// </summary>
		public VisuEnumBrushStyle FillAttributes
		{
			get { return _filledElementCreatorHelper.FillAttributes; }
			set { _filledElementCreatorHelper.FillAttributes = value; }
		}

	  public Point[] DynamicPosition
	  {
	    get { throw new Exception("Not yet implemented."); }
	    set { throw new Exception("Not yet implemented."); }
	  }

	  /// <summary>
	  /// Style colors sit beside the plain Color and ColorAlarm values in the same colored helper,
	  /// so both kinds of fill color are stored in one place.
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

	  /// <summary>
	  /// Style frame colors share the bordered helper with FrameColor and FrameColorAlarm.
	  /// </summary>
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

	  #endregion

		#region AnimatedElementCreatorHelper

		/// <summary>
		/// Use <see cref="IAnimatedElementCreator.InvisibleExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string InvisibleExpression
		{
			// Visibility and input-deactivation expressions are kept by the general animated
			// helper, which SetVisualElementMembers calls last.
			get { return _animatedElementCreatorHelper.InvisibleExpression; }
			set { _animatedElementCreatorHelper.InvisibleExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedElementCreator.DeactivateInputsExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string DeactivateInputsExpression
		{
			get { return _animatedElementCreatorHelper.DeactivateInputsExpression; }
			set { _animatedElementCreatorHelper.DeactivateInputsExpression = value; }
		}

		#endregion

		#region AnimatedTextElementCreatorHelper

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.TextVariableExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string TextVariableExpression
		{
			// The text, tooltip and font expressions from here to FontColorExpression all forward
			// to the animated text helper.
			get { return _animatedTextElementCreatorHelper.TextVariableExpression; }
			set { _animatedTextElementCreatorHelper.TextVariableExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.TooltipVariableExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string TooltipVariableExpression
		{
			get { return _animatedTextElementCreatorHelper.TooltipVariableExpression; }
			set { _animatedTextElementCreatorHelper.TooltipVariableExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.Textlist"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string Textlist
		{
			get { return _animatedTextElementCreatorHelper.Textlist; }
			set { _animatedTextElementCreatorHelper.Textlist = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.TextIndex"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string TextIndex
		{
			get { return _animatedTextElementCreatorHelper.TextIndex; }
			set { _animatedTextElementCreatorHelper.TextIndex = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.TooltipIndex"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string TooltipIndex
		{
			get { return _animatedTextElementCreatorHelper.TooltipIndex; }
			set { _animatedTextElementCreatorHelper.TooltipIndex = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.FontNameExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string FontNameExpression
		{
			get { return _animatedTextElementCreatorHelper.FontNameExpression; }
			set { _animatedTextElementCreatorHelper.FontNameExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.FontHeightExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string FontHeightExpression
		{
			get { return _animatedTextElementCreatorHelper.FontHeightExpression; }
			set { _animatedTextElementCreatorHelper.FontHeightExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.FontFlagsExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string FontFlagsExpression
		{
			get { return _animatedTextElementCreatorHelper.FontFlagsExpression; }
			set { _animatedTextElementCreatorHelper.FontFlagsExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.CharSetExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string CharSetExpression
		{
			get { return _animatedTextElementCreatorHelper.CharSetExpression; }
			set { _animatedTextElementCreatorHelper.CharSetExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedTextElementCreator.FontColorExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string FontColorExpression
		{
			get { return _animatedTextElementCreatorHelper.FontColorExpression; }
			set { _animatedTextElementCreatorHelper.FontColorExpression = value; }
		}

		#endregion

		#region AnimatedBorderedElementCreatorHelper

		/// <summary>
		/// LineWidthExpression goes to the animated bordered helper, while the static LineWidth is
		/// kept by the static bordered helper.
		/// </summary>
		public string LineWidthExpression
		{
			get { return _animatedBorderedElementCreatorHelper.LineWidthExpression; }
			set { _animatedBorderedElementCreatorHelper.LineWidthExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedBorderedElementCreator.FrameColorExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string FrameColorExpression
		{
			get { return _animatedBorderedElementCreatorHelper.FrameColorExpression; }
			set { _animatedBorderedElementCreatorHelper.FrameColorExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedBorderedElementCreator.FrameColorAlarmExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string FrameColorAlarmExpression
		{
			get { return _animatedBorderedElementCreatorHelper.FrameColorAlarmExpression; }
			set { _animatedBorderedElementCreatorHelper.FrameColorAlarmExpression = value; }
		}

		/// <summary>
		/// Use <see cref="IAnimatedBorderedElementCreator.FrameAttributesExpression"/> instead.
		/// </summary>
		/// <since>3.5.2.18</since>
		public string FrameAttributesExpression
		{
			get { return _animatedBorderedElementCreatorHelper.FrameAttributesExpression; }
			set { _animatedBorderedElementCreatorHelper.FrameAttributesExpression = value; }
		}

		#endregion

		#region AnimatedColoredElementCreatorHelper

		[Obsolete("This is not the correct method. Use 'ToggleColExpression' instead.")]
		public string ToggleColorExpression
		{
			// These three obsolete properties still read and write the older animated colored
			// helper. The names their Obsolete messages point to live on the Ex helper further
			// down, so the two sets store separate values.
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

		#endregion

		#region AnimatedColoredElementCreatorHelperEx

		public string ToggleColExpression
		{
			// ToggleColExpression, ColorFillExpression and ColorAlarmFillExpression are the
			// replacements named by the Obsolete attributes above. The frame color expressions
			// exist only on this Ex helper.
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

		#endregion

		#region AnimatedFilledElementCreatorHelper

		public string FillAttributesExpression
		{
			// FillAttributesExpression goes to the animated filled helper, while the static
			// FillAttributes is kept by the filled helper.
			get { return _animatedFilledElementCreatorHelper.FillAttributesExpression; }
			set { _animatedFilledElementCreatorHelper.FillAttributesExpression = value; }
		}

		#endregion

		#endregion

    #region Implementation of ICreatorFillingFromElement members

    /// <summary>
    /// Reads an existing element into this creator, the reverse of SetVisualElementMembers. The
    /// base class's state is read first, then the points and the center.
    /// </summary>
    public override void Fill(GenericVisualElem genericVisualElem)
    {
      base.Fill(genericVisualElem);

      GenericVisualElem.VisualPolygon polygon = genericVisualElem.GetVisualElem() as GenericVisualElem.VisualPolygon;

      // Points are copied in index order, so writing them back keeps the same order and count.
      var points = new List<Point>();

      // Reads every point of the polygon, including points at (0,0).
      for (int i = 0; i < polygon.PointCount; i++)
      {
        points.Add(polygon.GetPoint(i));
      }

      // Marking the position as set means the next SetVisualElementMembers writes these same
      // points onto its target element.
      _position = points.ToArray();
      _bPositionSet = true;

      // The center is read from the same two member paths that SetVisualElementMembers writes, so
      // a fill followed by a write keeps the same center.
      _center.X = GetNumericVisualElementMemberValueAsInt(genericVisualElem, "m_StaticCenter.iX");
      _center.Y = GetNumericVisualElementMemberValueAsInt(genericVisualElem, "m_StaticCenter.iY");
      _bCenterSet = true;
    }

    #endregion // Implementation of ICreatorFillingFromElement

    #region Overrides of AbstractVisualElementCreator

    /// <summary>
    /// Returns all nine helper fields as one array, in the order they are declared.
    /// </summary>
    protected override IEnumerable<object> GetUnderlyingCreators()
    {
      return new object[] {
        _borderedElementCreatorHelper, _coloredElementCreatorHelper, _filledElementCreatorHelper,
        _animatedTextElementCreatorHelper, _animatedColoredElementCreatorHelper, _animatedColoredElementCreatorHelperEx,
        _animatedFilledElementCreatorHelper, _animatedBorderedElementCreatorHelper, _animatedElementCreatorHelper };
    }

    #endregion
  }
}
