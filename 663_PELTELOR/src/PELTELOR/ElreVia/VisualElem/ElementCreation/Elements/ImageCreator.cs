/*
 * Builds an image visualization element of type "VisuFbElemImage". Settings are collected through
 * this class's properties and written onto a GenericVisualElem when the base creator calls
 * SetVisualElementMembers. Nearly all properties forward to helper objects declared at the bottom
 * of the class, each holding one group of settings such as bitmap, clipping, scaling, position,
 * border or animation expressions. Transparency is the only state kept directly, and it is paired
 * with flags so that it is written only when explicitly assigned. GetUnderlyingCreators hands the
 * full helper list to the base class.
 */
using System;
using System.Drawing;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Static;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common.Animation;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	/// <summary>
	/// Responsible for the creation of a VisuFbElemImage object.
	/// </summary>
	sealed class ImageCreator
		: TextElementCreator
		, IImageCreator2
	{
		#region Inner Members

		/// <summary>
		/// Transparency values. They are meaningful only when the matching flag below is true.
		/// </summary>
		private bool _bTransparent;
		private Color _transparentColor;

		/// <summary>
		/// Set by the Transparent and TransparentColor setters, so neither member is written unless
		/// it was assigned.
		/// </summary>
		private bool _bTransparentSet;
		private bool _bTransparentColorSet;

		#endregion

		#region TypeCreator Overriden Members

		/// <summary>
		/// Gets the ProgID of the object to create.
		/// </summary>
		protected override string TypeName
		{
			get { return "VisuFbElemImage"; }
		}

		/// <summary>
		/// Sets the newly created VisualElement's members from the properties and infos.
		/// This method must be overwritten/extended by the derived classes.
		/// </summary>
		/// <param name="genericVisualElem">The VisualElement to set.</param>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			// Base members are written first, then transparency, then the helper groups.
			base.SetVisualElementMembers(genericVisualElem);

			// m_bTransparent is written whenever Transparent was assigned, even if it was assigned
			// false.
			if (_bTransparentSet)
				SetVisualElementMember(genericVisualElem, "m_bTransparent", _bTransparent);
			// The transparent color goes through the base SetColor helper used for Color values,
			// not through SetVisualElementMember.
			if (_bTransparentColorSet)
				SetColor(genericVisualElem, "m_dwTransparentColor", _transparentColor);

			// Helpers apply their settings in this order, starting with the static bitmap ID.
			_bitmapElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_clippingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_scalingElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_rectangularElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_borderedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedTextElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedColoredElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
			_animatedElementCreatorHelper.SetVisualElementMembers(genericVisualElem);
		}

		#endregion

		#region IVisualElemCreator2 Members

		/// <summary>
		/// Position and Center share the rectangular helper, which writes them during
		/// SetVisualElementMembers.
		/// </summary>
		public Rectangle Position
		{
			get
			{
				return this._rectangularElementCreatorHelper.Position;
			}
			set
			{
				this._rectangularElementCreatorHelper.Position = value;
			}
		}

		public Point Center
		{
			get
			{
				return this._rectangularElementCreatorHelper.Center;
			}
			set
			{
				this._rectangularElementCreatorHelper.Center = value;
			}
		}

		#endregion

		#region IBitmapElementCreator Members

		/// <summary>
		/// Static bitmap ID, applied by the bitmap helper that was built with the m_stStaticID
		/// member name.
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

		#region IScalingElementCreator Members

		/// <summary>
		/// The scaling helper for images is built with
		/// ScalingElementCreatorHelper.IMAGE_SCALING_TYPES as well as the member name.
		/// </summary>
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

		#region IClippingElementCreator Members

		/// <summary>
		/// Clipping and ShowFrame are kept by the clipping helper, which was built with the
		/// m_bClipFrame and m_bShowFrame member names.
		/// </summary>
		public bool Clipping
		{
			get
			{
				return _clippingElementCreatorHelper.Clipping;
			}
			set
			{
				_clippingElementCreatorHelper.Clipping = value;
			}
		}

		public bool ShowFrame
		{
			get
			{
				return _clippingElementCreatorHelper.ShowFrame;
			}
			set
			{
				_clippingElementCreatorHelper.ShowFrame = value;
			}
		}

		#endregion

		#region IBorderedElementCreator Members

		/// <summary>
		/// Border settings are forwarded to the bordered helper, which for images targets the
		/// m_StaticColors color members.
		/// </summary>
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

		#region IImageCreator Members

		public bool Transparent
		{
			get
			{
				throw new System.Exception("Not yet implemented.");
			}

			// Assigning records both the value and the flag. The flag is never cleared, so once
			// Transparent has been assigned, every later SetVisualElementMembers call writes it.
			set
			{
				_bTransparent = value;
				_bTransparentSet = true;
			}
		}

		public Color TransparentColor
		{
			get
			{
				throw new System.Exception("Not yet implemented.");
			}

			// Same pattern as Transparent: the color and its flag are set together, and the flag
			// stays set.
			set
			{
				_transparentColor = value;
				_bTransparentColorSet = true;
			}
		}

		#endregion

		#region IBorderedElementCreator2 Members

		/// <summary>
		/// Named style colors for the border live in the same bordered helper as FrameColor and
		/// FrameColorAlarm.
		/// </summary>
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

		#region IAnimatedElementCreator Members

		/// <summary>
		/// Visibility and input-deactivation expressions are held by the generic animated helper.
		/// </summary>
		public string InvisibleExpression
		{
			get
			{
				return this._animatedElementCreatorHelper.InvisibleExpression;
			}

			set
			{
				this._animatedElementCreatorHelper.InvisibleExpression = value;
			}
		}
		public string DeactivateInputsExpression
		{
			get
			{
				return this._animatedElementCreatorHelper.DeactivateInputsExpression;
			}

			set
			{
				this._animatedElementCreatorHelper.DeactivateInputsExpression = value;
			}
		}

		#endregion

		#region IAnimatedRectangularElementCreator Members

		/// <summary>
		/// Absolute movement expressions are held by the animated rectangular helper.
		/// </summary>
		public string AbsoluteMovementX
		{
			get
			{
				return this._animatedRectangularElementCreatorHelper.AbsoluteMovementX;
			}
			set
			{
				this._animatedRectangularElementCreatorHelper.AbsoluteMovementX = value;
			}
		}
		public string AbsoluteMovementY
		{
			get
			{
				return this._animatedRectangularElementCreatorHelper.AbsoluteMovementY;
			}
			set
			{
				this._animatedRectangularElementCreatorHelper.AbsoluteMovementY = value;
			}
		}
		public string AbsoluteMovementRotation
		{
			get
			{
				return this._animatedRectangularElementCreatorHelper.AbsoluteMovementRotation;
			}
			set
			{
				this._animatedRectangularElementCreatorHelper.AbsoluteMovementRotation = value;
			}
		}
		public string AbsoluteMovementScaling
		{
			get
			{
				return this._animatedRectangularElementCreatorHelper.AbsoluteMovementScaling;
			}
			set
			{
				this._animatedRectangularElementCreatorHelper.AbsoluteMovementScaling = value;
			}
		}

		/// <summary>
		/// The relative corner movements use the same animated rectangular helper as the absolute
		/// ones.
		/// </summary>
		public string RelativeMovementTopLeftX
		{
			get
			{
				return this._animatedRectangularElementCreatorHelper.RelativeMovementTopLeftX;
			}
			set
			{
				this._animatedRectangularElementCreatorHelper.RelativeMovementTopLeftX = value;
			}
		}
		public string RelativeMovementTopLeftY
		{
			get
			{
				return this._animatedRectangularElementCreatorHelper.RelativeMovementTopLeftY;
			}
			set
			{
				this._animatedRectangularElementCreatorHelper.RelativeMovementTopLeftY = value;
			}
		}
		public string RelativeMovementBottomRightX
		{
			get
			{
				return this._animatedRectangularElementCreatorHelper.RelativeMovementBottomRightX;
			}
			set
			{
				this._animatedRectangularElementCreatorHelper.RelativeMovementBottomRightX = value;
			}
		}
		public string RelativeMovementBottomRightY
		{
			get
			{
				return this._animatedRectangularElementCreatorHelper.RelativeMovementBottomRightY;
			}
			set
			{
				this._animatedRectangularElementCreatorHelper.RelativeMovementBottomRightY = value;
			}
		}

		#endregion

		#region IAnimatedTextElementCreator Members

		/// <summary>
		/// All text-related expressions are forwarded to the animated text helper.
		/// </summary>
		public string TextVariableExpression
		{
			get
			{
				return this._animatedTextElementCreatorHelper.TextVariableExpression;
			}

			set
			{
				this._animatedTextElementCreatorHelper.TextVariableExpression = value;
			}
		}

		public string TooltipVariableExpression
		{
			get
			{
				return this._animatedTextElementCreatorHelper.TooltipVariableExpression;
			}

			set
			{
				this._animatedTextElementCreatorHelper.TooltipVariableExpression = value;
			}
		}

		public string Textlist
		{
			get
			{
				return this._animatedTextElementCreatorHelper.Textlist;
			}

			set
			{
				this._animatedTextElementCreatorHelper.Textlist = value;
			}
		}

		public string TextIndex
		{
			get
			{
				return this._animatedTextElementCreatorHelper.TextIndex;
			}

			set
			{
				this._animatedTextElementCreatorHelper.TextIndex = value;
			}
		}

		public string TooltipIndex
		{
			get
			{
				return this._animatedTextElementCreatorHelper.TooltipIndex;
			}

			set
			{
				this._animatedTextElementCreatorHelper.TooltipIndex = value;
			}
		}

		public string FontNameExpression
		{
			get
			{
				return this._animatedTextElementCreatorHelper.FontNameExpression;
			}

			set
			{
				this._animatedTextElementCreatorHelper.FontNameExpression = value;
			}
		}

		public string FontHeightExpression
		{
			get
			{
				return this._animatedTextElementCreatorHelper.FontHeightExpression;
			}

			set
			{
				this._animatedTextElementCreatorHelper.FontHeightExpression = value;
			}
		}

		public string FontFlagsExpression
		{
			get
			{
				return this._animatedTextElementCreatorHelper.FontFlagsExpression;
			}

			set
			{
				this._animatedTextElementCreatorHelper.FontFlagsExpression = value;
			}
		}

		public string CharSetExpression
		{
			get
			{
				return this._animatedTextElementCreatorHelper.CharSetExpression;
			}

			set
			{
				this._animatedTextElementCreatorHelper.CharSetExpression = value;
			}
		}

		public string FontColorExpression
		{
			get
			{
				return this._animatedTextElementCreatorHelper.FontColorExpression;
			}

			set
			{
				this._animatedTextElementCreatorHelper.FontColorExpression = value;
			}
		}

		#endregion

		#region IAnimatedBorderedElementCreator Members

		/// <summary>
		/// Border animation expressions are kept in the animated bordered helper.
		/// </summary>
		public string LineWidthExpression
		{
			get
			{
				return this._animatedBorderedElementCreatorHelper.LineWidthExpression;
			}

			set
			{
				this._animatedBorderedElementCreatorHelper.LineWidthExpression = value;
			}
		}

		public string FrameColorExpression
		{
			get
			{
				return this._animatedBorderedElementCreatorHelper.FrameColorExpression;
			}

			set
			{
				this._animatedBorderedElementCreatorHelper.FrameColorExpression = value;
			}
		}

		public string FrameColorAlarmExpression
		{
			get
			{
				return this._animatedBorderedElementCreatorHelper.FrameColorAlarmExpression;
			}

			set
			{
				this._animatedBorderedElementCreatorHelper.FrameColorAlarmExpression = value;
			}
		}

		public string FrameAttributesExpression
		{
			get
			{
				return this._animatedBorderedElementCreatorHelper.FrameAttributesExpression;
			}

			set
			{
				this._animatedBorderedElementCreatorHelper.FrameAttributesExpression = value;
			}
		}

		#endregion

		#region IAnimatedColoredElementCreator Members

		/// <summary>
		/// Color animation expressions go to the animated colored helper.
		/// </summary>
		public string ToggleColorExpression
		{
			get
			{
				return this._animatedColoredElementCreatorHelper.ToggleColorExpression;
			}

			set
			{
				this._animatedColoredElementCreatorHelper.ToggleColorExpression = value;
			}
		}

		public string ColorExpression
		{
			get
			{
				return this._animatedColoredElementCreatorHelper.ColorExpression;
			}

			set
			{
				this._animatedColoredElementCreatorHelper.ColorExpression = value;
			}
		}

		public string ColorAlarmExpression
		{
			get
			{
				return this._animatedColoredElementCreatorHelper.ColorAlarmExpression;
			}

			set
			{
				this._animatedColoredElementCreatorHelper.ColorAlarmExpression = value;
			}
		}

		#endregion

		#region IAnimatedBitmapElementCreator Members

		/// <summary>
		/// The animated bitmap ID expression is separate from the static BitmapID and is kept in
		/// its own helper.
		/// </summary>
		public string BitmapIDExpression
		{
			get
			{
				return this._animatedBitmapElementCreatorHelper.BitmapIDExpression;
			}
			set
			{
				this._animatedBitmapElementCreatorHelper.BitmapIDExpression = value;
			}
		}

		#endregion

		#region IPropertyHolder Members

		/// <summary>
		/// Returns all eleven helpers so the base class can reach the settings they hold.
		/// </summary>
		protected override IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] {
				_bitmapElementCreatorHelper,
				_clippingElementCreatorHelper,
				_scalingElementCreatorHelper,
				_rectangularElementCreatorHelper,
				_borderedElementCreatorHelper,
				_animatedRectangularElementCreatorHelper,
				_animatedTextElementCreatorHelper,
				_animatedColoredElementCreatorHelper,
				_animatedBitmapElementCreatorHelper,
				_animatedBorderedElementCreatorHelper,
				_animatedElementCreatorHelper,
			};
		}

		#endregion

		/// <summary>
		/// Helper fields are set by field initializers, so they exist before any property of this
		/// class is used. Each is built with member names for an image element.
		/// </summary>
		private BitmapElementCreatorHelper _bitmapElementCreatorHelper = new BitmapElementCreatorHelper("m_stStaticID");
		private ClippingElementCreatorHelper _clippingElementCreatorHelper = new ClippingElementCreatorHelper("m_bClipFrame", "m_bShowFrame");
		private ScalingElementCreatorHelper _scalingElementCreatorHelper = new ScalingElementCreatorHelper("m_nIsotropicType", ScalingElementCreatorHelper.IMAGE_SCALING_TYPES);
		private RectangularElementCreatorHelper _rectangularElementCreatorHelper = new RectangularElementCreatorHelper();
		/// <summary>
		/// Border colors here target m_StaticColors, whereas the frame creator's bordered helper
		/// targets m_Colors.
		/// </summary>
		private BorderedElementCreatorHelper _borderedElementCreatorHelper = new BorderedElementCreatorHelper("m_StaticColors.dwNormalColor", "m_StaticColors.dwAlarmColor");
		private AnimatedRectangularElementCreatorHelper _animatedRectangularElementCreatorHelper = new AnimatedRectangularElementCreatorHelper();
		private AnimatedTextElementCreatorHelper _animatedTextElementCreatorHelper = new AnimatedTextElementCreatorHelper();
		private AnimatedColoredElementCreatorHelper _animatedColoredElementCreatorHelper = new AnimatedColoredElementCreatorHelper();
		private AnimatedBitmapElementCreatorHelper _animatedBitmapElementCreatorHelper = new AnimatedBitmapElementCreatorHelper();
		private AnimatedBorderedElementCreatorHelper _animatedBorderedElementCreatorHelper = new AnimatedBorderedElementCreatorHelper();
		private AnimatedElementCreatorHelper _animatedElementCreatorHelper = new AnimatedElementCreatorHelper();
	}
}
