/*
 * Draws a color swatch followed by a text label for cells whose value is a Color, or an object
 * array that NamedColorHelper recognises as a named color. GetHelperFromObject wraps the cell
 * value in an ICellObjectHelper, which supplies both the swatch color and the label text. Values
 * it does not recognise fall back to white. DrawCell clips drawing to the label rectangle, draws a
 * black-bordered swatch twice as wide as the row is high, moves the text area right by the same
 * amount and draws the label. The base renderer paints semi-transparent colors opaque and shows
 * opaque text for plain colors. ColorWithAlphaLabelTreeTableViewRenderer keeps the original text
 * and reports a fixed width.
 */
using NamedColorHelper = PELTELOR.ElreVia.Controls.Controls.NamedColorHelper;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	public class ColorLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		#region Fields (2)

		/// <summary>
		/// A shared instance without path ellipses, returned by ColorLabel.
		/// </summary>
		private static readonly ITreeTableViewRenderer s_colorLabel = new ColorLabelTreeTableViewRenderer(false);
		/// <summary>
		/// A static brush shared by every draw call and never disposed. It paints the swatch
		/// border.
		/// </summary>
		private static readonly Brush blackBrush = new SolidBrush(Color.Black);

		#endregion Fields

		#region Constructors (1) 

		public ColorLabelTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
		}

		#endregion Constructors

		#region Methods (3) 

		// Public Methods (2) 

		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new System.ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new System.ArgumentNullException("g");
			}
			ITreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			// GetHelperFromObject never returns null, so the helper calls below need no null
			// check.
			ICellObjectHelper helper = GetHelperFromObject(node.CellValues[nColumnIndex]);
			StringFormat format = _leftFormat;
			Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			// The clip is saved so the finally block can restore it even if drawing throws.
			// IntersectClip keeps the swatch and text from painting outside this cell.
			System.Drawing.Region oldClip = g.Clip;
			try
			{
				g.IntersectClip(r);

				using (Brush tb = new SolidBrush(view.ForeColor))
				{
					Color col; bool bSemiTransparent = false;

					// Any alpha below 255 is dropped for the swatch, keeping the same RGB values.
					// For example, ARGB(128,255,0,0) is painted as an opaque (255,0,0).
					if (helper.Color.A < 255)
					{	// semi transparent
						col = Color.FromArgb(helper.Color.R, helper.Color.G, helper.Color.B);
						bSemiTransparent = true;
					}
					else
					{	// opaque
						col = helper.Color;
					}

					using (Font f = new Font("Tahoma", 12f, FontStyle.Bold))
					{
						using (Brush brush = new SolidBrush(col))
						{	// draw colored rectangle slightly smaller to draw a black border around it
							// With r.Height = 20, the black rectangle is 33×13 at offset 4 and the
							// colored one is 31×11 at offset 5. This leaves a 1-pixel black border
							// on every side.
							g.FillRectangle(blackBrush, r.X + 4, r.Y + 4, r.Height * 2 - 7, r.Height - 7);
							g.FillRectangle(brush, r.X + 5, r.Y + 5, r.Height * 2 - 9, r.Height - 9);
						}
					}

					// The text area moves right past the swatch plus a 5-pixel gap, which is 45
					// pixels when the height is 20. GetPreferredWidth adds the same amount.
					r.X += r.Height * 2 + 5;
					r.Width -= r.Height * 2 + 5;

					string stValue = helper.ConvertToString(this);

					// Only plain Color values get their text rebuilt from the opaque color, so the
					// label matches the swatch. Named colors keep their localized name.
					if (bSemiTransparent == true && helper is CellColorObjectHelper)
					{	// strip off alpha channel -> change helper
						helper = GetHelperFromObject(col);
						stValue = helper.ConvertToString(this);
					}

					// The label uses the view's font family with the style that GetFontStyle
					// returns for this node and column.
					using (Font f = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
					{
						g.DrawString(stValue, f, tb, r, format);
					}
				}
			}
			finally
			{
				g.Clip = oldClip;
			}

		}

		public override int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			// This matches the shift DrawCell applies before drawing text, so the preferred width
			// covers both the swatch and the label.
			int nColorBoxWidth = 5 + r.Height * 2;

			return (base.GetPreferredWidth(node, nColumnIndex, g) + nColorBoxWidth);
		}

		// Internal Methods (1) 

		internal ICellObjectHelper GetHelperFromObject(object cellValue)
		{
			// Color is tested first. A value that is neither a Color nor a named color gets a
			// white helper rather than causing an exception.
			if (cellValue is Color)
			{
				return new CellColorObjectHelper((Color)cellValue);
			}
			else if (NamedColorHelper.IsNamedColor(cellValue))
			{
				return new NamedColorObjectHelper((object[])cellValue);
			}
			else
			{	// unknown
				return new CellColorObjectHelper(Color.White);
			}
		}

		#endregion Methods

		#region Classes (2)

		// Nested Classes (2) 


		internal interface ICellObjectHelper
		{
			/// <summary>
			/// The swatch color. Its alpha may be below 255, and DrawCell handles that case.
			/// </summary>
			Color Color { get; }
			/// <summary>
			/// Label text. The renderer is passed in so plain colors can use its ConvertToString.
			/// </summary>
			string ConvertToString(ColorLabelTreeTableViewRenderer renderer);
		}

		internal class CellColorObjectHelper : ICellObjectHelper
		{
			#region Fields (1) 

			private readonly Color _color;

			#endregion Fields

			#region Constructors (1) 

			public CellColorObjectHelper(Color c)
			{
				this._color = c;
			}

			#endregion Constructors

			#region Properties (1) 

			public Color Color
			{
				get
				{
					return this._color;
				}
			}

			#endregion Properties

			#region Methods (1) 

			// Public Methods (1) 

			public string ConvertToString(ColorLabelTreeTableViewRenderer renderer)
			{
				// The text comes from the renderer's own ConvertToString, applied to the stored
				// color.
				return renderer.ConvertToString(_color);
			}

			#endregion Methods
		}

		internal class NamedColorObjectHelper : ICellObjectHelper
		{
			#region Fields (1) 

			private readonly object[] _namedColor;

			#endregion Fields

			#region Constructors (1) 

			public NamedColorObjectHelper(object[] namedColor)
			{
				// The constructor throws ArgumentException for arrays that NamedColorHelper does
				// not recognise. GetHelperFromObject checks first, so the exception is not raised
				// through that path.
				if (NamedColorHelper.IsNamedColor(namedColor) == false)
				{
					throw new ArgumentException("namedColor");
				}
				this._namedColor = namedColor;
			}

			#endregion Constructors

			#region Properties (1) 

			public Color Color
			{
				get
				{
					// The color is resolved again on every read, and DrawCell reads Color several
					// times per draw.
					return NamedColorHelper.GetColor(_namedColor);
				}
			}

			#endregion Properties

			#region Methods (1) 

			// Public Methods (1) 

			public string ConvertToString(ColorLabelTreeTableViewRenderer renderer)
			{
				// The localized name is used, and the renderer argument is ignored.
				return NamedColorHelper.GetLocalizedName(this._namedColor);
			}

			#endregion Methods
		}


		#endregion Classes

		public static ITreeTableViewRenderer ColorLabel { get { return s_colorLabel; } }
	}

	/// <summary>
	/// Draws the same bordered swatch as its base class, but the label keeps the text of the
	/// original color, alpha included, instead of being rebuilt from the opaque color.
	/// </summary>
	public class ColorWithAlphaLabelTreeTableViewRenderer : ColorLabelTreeTableViewRenderer
	{
		#region Fields (2)

		private static readonly ITreeTableViewRenderer s_colorLabel = new ColorWithAlphaLabelTreeTableViewRenderer(false);
		/// <summary>
		/// The base class's black brush is private, so this class keeps its own static brush for
		/// the swatch border.
		/// </summary>
		private static readonly Brush blackBrush = new SolidBrush(Color.Black);

		#endregion Fields

		#region Constructors (1) 

		public ColorWithAlphaLabelTreeTableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
		}

		#endregion Constructors

		#region Methods (2) 

		// Public Methods (2) 

		public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new System.ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new System.ArgumentNullException("g");
			}
			ITreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			ICellObjectHelper helper = GetHelperFromObject(node.CellValues[nColumnIndex]);
			StringFormat format = _leftFormat;
			Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			System.Drawing.Region oldClip = g.Clip;
			try
			{
				g.IntersectClip(r);

				using (Brush tb = new SolidBrush(view.ForeColor))
				{
					Color col;
					// Alpha is stripped only for the swatch fill. The label below is still built
					// from the original helper.
					if (helper.Color.A < 255)
					{
            // semi transparent
            col = Color.FromArgb(helper.Color.R, helper.Color.G, helper.Color.B);
					}
					else
					{	// opaque
            col = helper.Color;
					}

					using (Font f = new Font("Tahoma", 12f, FontStyle.Bold))
					{
						using (Brush brush = new SolidBrush(col))
						{	// draw colored rectangle slightly smaller to draw a black border around it
              g.FillRectangle(blackBrush, r.X + 4, r.Y + 4, r.Height * 2 - 7, r.Height - 7);
							g.FillRectangle(brush, r.X + 5, r.Y + 5, r.Height * 2 - 9, r.Height - 9);
						}
					}

					r.X += r.Height * 2 + 5;
					r.Width -= r.Height * 2 + 5;

					// Unlike the base class, the text is never rebuilt from the opaque color.
					string stValue = helper.ConvertToString(this);

					using (Font f = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
					{
						g.DrawString(stValue, f, tb, r, format);
					}
				}
			}
			finally
			{
				g.Clip = oldClip;
			}

		}

		public override int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
		  // A fixed width, whatever the text, swatch or row height.
		  return 220;
		}

		#endregion Methods

    /// <summary>
    /// Accessed through this type, ColorLabel returns the alpha-keeping instance. Through the base
    /// type, it returns the base instance.
    /// </summary>
    public static ITreeTableViewRenderer ColorLabel { get { return s_colorLabel; } }
	}
}
