namespace PELTELOR.ElreVia.PropertyView.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.PropertyView2;

	/****************************************************************************/
	/// <summary>
	///  Responsible for rendering labels as a combo of icon and text.
	/// </summary>
	/****************************************************************************/
	public class IconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		#region Constructors (2x)
		/************************************************************************/
		/// <summary>
		///  Create a new default instance of <c>IconLabelTreeTableViewRenderer</c>
		///  by setting format flags.
		/// </summary>
		/************************************************************************/
		public IconLabelTreeTableViewRenderer(bool bPathEllipses)
				: base(bPathEllipses)
		{
		} // public IconLabelTreeTableViewRenderer(bool bPathEllipses)

		/************************************************************************/
		/// <summary>
		///  Create a new default instance of <c>IconLabelTreeTableViewRenderer</c>
		///  by setting format flags.
		/// </summary>
		/************************************************************************/
		public IconLabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly)
				: base(bPathEllipses, bConsiderReadOnly)
		{
		} // public IconLabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly)
		#endregion // Constructors (2x)

		#region ITreeTableViewRenderer Members (4x)
		/************************************************************************/
		/// <summary>
		///  Renders an item label by drawing icon and text using GDI+.
		/// </summary>
		/****************************************************************************/
		public override void DrawCell(ITreeTableViewNode node,
				int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			ITreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException(
						"The node is not associated with a view.");
			}

			// Only IconLabelTreeTableViewCellData values are drawn. Any other cell value leaves
			// the cell untouched.
			IconLabelTreeTableViewCellData data
					= node.CellValues[nColumnIndex] as IconLabelTreeTableViewCellData;
			Rectangle boundsRect = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			if (data == null)
			{
				return;
			}

			// Read-only state is worked out from the node and the view, the same way as in the
			// base class.
			bool isReadOnly = IsColumnReadOnly(node, nColumnIndex);
			if (data.Image != null)
			{
				// The icon is drawn only when the cell is wider than the icon plus 4 pixels. For
				// example, with a 16-pixel icon the cell must be at least 21 pixels wide.
				if (boundsRect.Width > SystemInformation.SmallIconSize.Width + 4)
				{
					g.DrawImageUnscaled(
							data.Image,
							boundsRect.Left + 2,
							boundsRect.Top
									+ (boundsRect.Height - SystemInformation.SmallIconSize.Height)
									/ 2,
							SystemInformation.SmallIconSize.Width,
							SystemInformation.SmallIconSize.Height);
				}
			}

			// Passing the whole cell data uses the override, which converts only its Label.
			string strValue = this.ConvertToString(data);
			// The text begins past the icon area whether or not an image exists: 2 pixels of
			// padding, the icon, then a 4-pixel gap, 6 pixels in total. For a 16-pixel icon that
			// is 22 pixels.
			boundsRect.X = boundsRect.X + (SystemInformation.SmallIconSize.Width + 6);
			boundsRect.Width = boundsRect.Width - (SystemInformation.SmallIconSize.Width + 6);

			// Text is skipped when the label cannot be converted or when no width remains after
			// the icon.
			if (strValue == null || boundsRect.Width <= 0)
			{
				return;
			}

			strValue = strValue.Replace("\r\n", "  ");
			strValue = strValue.Replace("\r", "  ");
			strValue = strValue.Replace("\n", "  ");

			StringFormat format = this.GetStringFormat(view, nColumnIndex);
			using (Brush fillBrush = this.GetBackColorBrush(node, nColumnIndex))
			{
				g.FillRectangle(fillBrush, boundsRect);
			}

			using (Brush brush = isReadOnly
					? this.GetReadOnlyForeColorBrush(node, nColumnIndex)
					: this.GetForeColorBrush(node, nColumnIndex))
			{
				using (Font font = new Font(
						view.Font, this.GetFontStyle(node, nColumnIndex)))
				{
					// We need to clip the string since
					// TextRenderer.MeasureText() and
					// Graphics.DrawString() do not support a max length
					// parameter, unlike the Win32 APIs.
					if (strValue.Length > MAX_STRING_LENGTH)
					{
						strValue = strValue.Substring(0, MAX_STRING_LENGTH);
					}

					// Checking for SolidBrush is actually the same as
					// checking if the Foreground color is set by the
					// RenderingMode for color support.
					if (brush is SolidBrush)
					{
						// This static version takes the path-ellipsis choice from the format's
						// trimming, not from the instance field.
						TextFormatFlags flags = GetTextFormatFlags(format);
						TextRenderer.DrawText(
								g,
								strValue,
								font,
								boundsRect,
								((SolidBrush)brush).Color,
								Color.Transparent,
								flags);
					}
					else
					{
						g.DrawString(strValue, font, brush, boundsRect, format);
					}
				}
			}
		} // public override void DrawCell(ITreeTableViewNode, int, Graphics)

		/************************************************************************/
		/// <summary>
		///  Returns the portion of the specified column within the specified
		///  <c>ITreeTableViewNode</c> which can be interacted with via the
		///  <see cref="KeyboardFocusManager" />.
		/// </summary>
		/// <param name="node">
		///  The object that represents the row containing the column.
		/// </param>
		/// <param name="nColumnIndex">
		///  The column to return the
		///  <see cref="KeyboardFocusManager" /> area for.
		/// </param>
		/// <param name="g">
		///  Graphics to use when drawing in the area.
		/// </param>
		/// <returns>
		///  Area which can be interacted with via the
		///  <see cref="KeyboardFocusManager" />.
		/// </returns>
		/************************************************************************/
		public override Rectangle GetEditableArea(ITreeTableViewNode node,
			int nColumnIndex, Graphics g)
		{
			Rectangle result = base.GetEditableArea(node, nColumnIndex, g);
			// This uses an offset of icon plus 4 pixels, which differs from the icon plus 6 pixels
			// used for drawing.
			result.X = result.X + (SystemInformation.SmallIconSize.Width + 4);
			result.Width = result.Width - (SystemInformation.SmallIconSize.Width + 4);
			return result;
		} // public override Rectangle GetEditableArea(ITreeTableViewNode, int, Graphics)

		/************************************************************************/
		/// <summary>
		///  Calculates the amount of space needed to draw the icon and the
		///  string within the cell.
		/// </summary>
		/// <param name="node">
		///  The object that represents the row containing the column.
		/// </param>
		/// <param name="nColumnIndex">
		///  The column to measure.
		/// </param>
		/// <param name="g">
		///  Graphics to use when drawing in the area.
		/// </param>
		/// <returns>
		///  The size of the column.
		/// </returns>
		/************************************************************************/
		public override int GetPreferredWidth(ITreeTableViewNode node,
			int nColumnIndex, Graphics g)
		{
			// The icon width and 4 pixels are added even when the cell has no image.
			return base.GetPreferredWidth(node, nColumnIndex, g)
					+ SystemInformation.SmallIconSize.Width + 4;
		} // public override int GetPreferredWidth(ITreeTableViewNode, int, Graphics)

		/************************************************************************/
		/// <summary>
		///  Converts an <c>object</c> value to its string equivalent.
		/// </summary>
		/// <param name="value">
		///  Value to convert to a <c>String</c> valuetype.
		/// </param>
		/// <returns>
		///  The string equivalent of the value;
		///  An empty string is returned if it cannot be converted.
		/// </returns>
		/************************************************************************/
		protected override string ConvertToString(object value)
		{
			IconLabelTreeTableViewCellData cellValue = value as IconLabelTreeTableViewCellData;
			if (cellValue == null)
			{
				// A value that is not cell data gives an empty string rather than null, so
				// DrawCell's null test only catches a label that cannot be converted.
				return String.Empty;
			}

			return base.ConvertToString(cellValue.Label);
		} // protected override string ConvertToString(object value)

		#endregion // ITreeTableViewRenderer Members (4x)
		
		#region Public Properties (4x)
		/************************************************************************/
		/// <summary>
		///  Used in <c>ContentType.NormalString</c> field for the
		///  <see cref="ITreeTableViewRenderer" /> object and passed as an argument
		///  to the <c>GDI+ string</c> drawing method.Ensures that the
		///  renderer ends calls with ellipsis.
		/// </summary>
		/************************************************************************/
		public static new ITreeTableViewRenderer NormalString
		{
			get
			{
				// These hide the base statics, so callers must name this type to get icon
				// renderers.
				return s_normalString;
			} // get
		} // public static new ITreeTableViewRenderer NormalString

		/************************************************************************/
		/// <summary>
		///  Used in <c>ContentType.PathString</c> field for the
		///  <see cref="ITreeTableViewRenderer" /> object and passed as an argument
		///  to the <c>GDI+ string</c> drawing method.Ensures that the
		///  renderer ends calls with ellipsis.
		/// </summary>
		/************************************************************************/
		public static new ITreeTableViewRenderer PathString
		{
			get
			{
				return s_pathString;
			} // get
		} // public static new ITreeTableViewRenderer PathString

		/************************************************************************/
		/// <summary>
		///  Used in <c>ContentType.NormalString</c> field for the
		///  <see cref="ITreeTableViewRenderer" /> object and passed as an argument
		///  to the <c>GDI+ string</c> drawing method.Ensures that the
		///  renderer ends calls with ellipsis.
		/// </summary>
		/************************************************************************/
		public static new ITreeTableViewRenderer NormalStringWithReadOnly
		{
			get
			{
				return s_normalStringWithReadOnly;
			} // get
		} // public static new ITreeTableViewRenderer NormalStringWithReadOnly

		/************************************************************************/
		/// <summary>
		///  Used in <c>ContentType.PathString</c> field for the
		///  <see cref="ITreeTableViewRenderer" /> object and passed as an argument
		///  to the <c>GDI+ string</c> drawing method.Ensures that the
		///  renderer ends calls with ellipsis.
		/// </summary>
		/************************************************************************/
		public static new ITreeTableViewRenderer PathStringWithReadOnly
		{
			get
			{
				return s_pathStringWithReadOnly;
			} // get
		} // public static new ITreeTableViewRenderer PathStringWithReadOnly
		#endregion // Public Properties (4x)
		
		#region Private Methods (2x)

		/************************************************************************/
		/// <summary>
		///  Checks if the cell is readonly at view level or node level.
		/// </summary>
		/// <param name="node">
		///  the tree node whose column is to draw.
		/// </param>
		/// <param name="nColumnIndex">
		///  Tthe column of the model node.
		/// </param>
		/// <returns>
		///  <c>true</c> if the cell is readonly;<c>false</c> otherwisek.
		/// </returns>
		/************************************************************************/
		private bool IsColumnReadOnly(ITreeTableViewNode node, int nColumnIndex)
		{
			bool isReadOnly = false;
			if (_bConsiderReadOnly)
			{
				// Throws if View is null when read-only handling is on, because View is read
				// before it is checked.
				isReadOnly = node.View.ReadOnly;
				if (!isReadOnly && node.View != null)
				{
					// Not readonly at view level, check at cell level.
					ITreeTableNode modelNode = node.View.GetModelNode(node);
					if (modelNode != null)
					{
						isReadOnly |= !modelNode.IsEditable(nColumnIndex);
					}
				}
			}

			return isReadOnly;
		} // private bool IsColumnReadOnly(ITreeTableViewNode, int)

		/************************************************************************/
		/// <summary>
		///  Returns proper <c>TextFormatFlags</c>.
		/// </summary>
		/// <param name="format">
		/// 	The provided format flags.
		/// </param>
		/// <returns>
		///  The proper <c>TextFormatFlags</c>.
		/// </returns>
		/************************************************************************/
		private static TextFormatFlags GetTextFormatFlags(StringFormat format)
		{
			TextFormatFlags flags = TextFormatFlags.EndEllipsis
					| TextFormatFlags.NoPrefix
					| TextFormatFlags.SingleLine
					| TextFormatFlags.VerticalCenter;
			// The masked test works because EllipsisPath holds its own bits among the
			// StringTrimming values.
			if ((format.Trimming & StringTrimming.EllipsisPath)
					== StringTrimming.EllipsisPath)
			{
				flags |= TextFormatFlags.PathEllipsis;
			}
			switch (format.Alignment)
			{
				case StringAlignment.Near:
					flags |= TextFormatFlags.Default;
					break;
				case StringAlignment.Center:
					flags |= TextFormatFlags.HorizontalCenter;
					break;
				case StringAlignment.Far:
					flags |= TextFormatFlags.Right;
					break;
			} // switch

			return flags;
		} // private static TextFormatFlags GetTextFormatFlags(StringFormat)
		#endregion // Private Methods (2x)
		
		#region Data Fields (5x)
		/// <summary>
		/// These are separate instances from the base-class fields of the same names.
		/// </summary>
		private static ITreeTableViewRenderer s_normalStringWithReadOnly
				= new IconLabelTreeTableViewRenderer(
						false,
						true);

		private static ITreeTableViewRenderer s_pathStringWithReadOnly
				= new IconLabelTreeTableViewRenderer(
						true,
						true);

		private static ITreeTableViewRenderer s_normalString
				= new IconLabelTreeTableViewRenderer(false);

		private static ITreeTableViewRenderer s_pathString
				= new IconLabelTreeTableViewRenderer(true);

		private const int MAX_STRING_LENGTH = 4096;
		#endregion // Data Fields (5x)
	} // public class IconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
} // namespace PELTELOR.ElreVia.PropertyView.Controls
