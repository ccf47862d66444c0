namespace PELTELOR.ElreVia.PropertyView.Controls
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;

	using PELTELOR.ElreVia.PropertyView2;
	using PELTELOR.ElreVia.Utilities;

	#region Class LabelTreeTableViewRenderer
	/****************************************************************************/
	/// <summary>
	///  Responsible for rendering cells as text labels.
	/// </summary>
	/****************************************************************************/
	public class LabelTreeTableViewRenderer
		: ITreeTableViewRenderer
	{
		#region Constructors (2x)
		/************************************************************************/
		/// <summary>
		///  Create a new default instance of <c>LabelTreeTableViewRenderer</c>
		///  by setting format flags
		/// </summary>
		/************************************************************************/
		public LabelTreeTableViewRenderer(bool bPathEllipses)
		{
			// The choice of path or character ellipsis is fixed for the renderer's lifetime,
			// because it is baked into all three formats and into the text flags.
			_bPathEllipses = bPathEllipses;

			#region _leftFormat
			_leftFormat = new StringFormat(StringFormat.GenericDefault);
			_leftFormat.Alignment = StringAlignment.Near;
			// NoWrap keeps each cell on one line. MeasureTrailingSpaces makes trailing blanks
			// count toward the text width.
			_leftFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces
					| StringFormatFlags.NoWrap;
			// With no hotkey prefix, an ampersand in a value is drawn literally instead of
			// underlining the next character.
			_leftFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			_leftFormat.LineAlignment = StringAlignment.Center;
			_leftFormat.Trimming = _bPathEllipses
					? StringTrimming.EllipsisPath
					: StringTrimming.EllipsisCharacter;
			#endregion // _leftFormat

			#region _centerFormat
			_centerFormat = new StringFormat(StringFormat.GenericDefault);
			_centerFormat.Alignment = StringAlignment.Center;
			_centerFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces
					| StringFormatFlags.NoWrap;
			_centerFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			_centerFormat.LineAlignment = StringAlignment.Center;
			_centerFormat.Trimming = _bPathEllipses
					? StringTrimming.EllipsisPath
					: StringTrimming.EllipsisCharacter;
			#endregion // _centerFormat

			#region _rightFormat
			_rightFormat = new StringFormat(StringFormat.GenericDefault);
			_rightFormat.Alignment = StringAlignment.Far;
			_rightFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces
					| StringFormatFlags.NoWrap;
			_rightFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			_rightFormat.LineAlignment = StringAlignment.Center;
			_rightFormat.Trimming = _bPathEllipses
					? StringTrimming.EllipsisPath
					: StringTrimming.EllipsisCharacter;
			#endregion // _rightFormat
		} // public LabelTreeTableViewRenderer(bool bPathEllipses)

		/************************************************************************/
		/// <summary>
		///  Create a new default instance of <c>LabelTreeTableViewRenderer</c>
		///  by setting format flags
		/// </summary>
		/************************************************************************/
		public LabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly)
				: this(bPathEllipses)
		{
			// When read-only handling is on, a cell is greyed if either the whole view or the
			// model cell is read-only.
			_bConsiderReadOnly = bConsiderReadOnly;
		} // public LabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly)
		#endregion // Constructors (2x)

		#region ITreeTableViewRenderer Members (5x)
		/************************************************************************/
		/// <summary>
		///  Renders an item label by drawing text using GDI+.
		/// </summary>
		/****************************************************************************/
		public virtual void DrawCell(ITreeTableViewNode node,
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

			// If the value cannot be converted, nothing is drawn, not even the background fill.
			string strValue = this.ConvertToString(node.CellValues[nColumnIndex]);
			if (strValue == null)
			{
				return;
			}

			bool isReadOnly = false;
			if (_bConsiderReadOnly)
			{
				// View is dereferenced here before the null test on the next line. DrawCell has
				// already rejected a null View above.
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

			// Line breaks become two spaces each, so the single-line layout keeps the text apart.
			// A CRLF pair is replaced first so it gives two spaces, not four.
			strValue = strValue.Replace("\r\n", "  ");
			strValue = strValue.Replace("\r", "  ");
			strValue = strValue.Replace("\n", "  ");

			StringFormat format = this.GetStringFormat(view, nColumnIndex);
			// The 2-pixel left inset matches the 2 pixels that GetPreferredWidth adds to the
			// measured text.
			Rectangle boundsRect = node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
			boundsRect.X = boundsRect.X + 2;
			boundsRect.Width = boundsRect.Width - 2;

			// The caller owns the brush and font and disposes of them after each use, because the
			// getters return a new instance on every call.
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
						// The cut to 4096 characters limits the cost of measuring and drawing.
						// Overflow is still shown with an ellipsis by the trimming flags.
						strValue = strValue.Substring(0, MAX_STRING_LENGTH);
					}

					// Checking for SolidBrush is actually the same as
					// checking if the Foreground color is set by the
					// RenderingMode for color support.
					if (brush is SolidBrush)
					{
						// TextRenderer (GDI) needs a flat color, so only a SolidBrush can take
						// this path. Any other brush is drawn with GDI+ DrawString using the
						// StringFormat instead.
						TextFormatFlags flags = this.GetTextFormatFlags(format);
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
		} // public virtual void DrawCell(ITreeTableViewNode, int, Graphics)

		/************************************************************************/
		/// <summary>
		///  Returns the portion of the specified column within the specified
		///  <c>TreeTableViewNode</c> which can be interacted with via the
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
		public virtual Rectangle GetEditableArea(ITreeTableViewNode node,
			int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// Without a node-level check, the whole content area counts as editable.
			return node.GetBounds(nColumnIndex, CellBoundsPortion.CellLabel);
		} // public virtual Rectangle GetEditableArea(ITreeTableViewNode, int, Graphics)

		/************************************************************************/
		/// <summary>
		///  Calculates the amount of space needed to draw the string within
		///  the cell.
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
		public virtual int GetPreferredWidth(ITreeTableViewNode node,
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

			string strMeasurableValue = this.GetStringForPreferredWidth(node, nColumnIndex);

			int nPreferredWidth = 0;
			// Both null and empty values get the same 2-pixel reserve as the left inset in
			// DrawCell.
			if (!String.IsNullOrEmpty(strMeasurableValue))
			{
				using (Font font = new Font(
						view.Font, this.GetFontStyle(node, nColumnIndex)))
				{
					// Although TextRenderer.MeasureText() does not support
					// max string length for strMeasurableValue
					// string as the Win32 APIs, it still works with
					// strings longer than 4096 chars.
					nPreferredWidth = TextRenderer.MeasureText(strMeasurableValue, font).Width;
				}

				// The extra 2 pixels cover the left inset used when drawing. For example, text
				// measuring 50 gives 52.
				nPreferredWidth += 2;
			}
			else
			{
				// If the column has no value at all, then we still need
				// to reserve the tiny space which is always included for a
				// string column value.
				nPreferredWidth = 2;
			}

			return nPreferredWidth;
		} // public virtual int GetPreferredWidth(ITreeTableViewNode, int, Graphics)

		/************************************************************************/
		/// <summary>
		///  Returns the value that should be used to measure the width of the
		///  string, when determining CellContent size.
		/// </summary>
		/// <param name="node">
		///  The object that represents the row containing the column.
		/// </param>
		/// <param name="nColumnIndex">
		///  The column to measure.
		/// </param>
		/// <returns>
		///  The value that should be used to measure the width of the
		///  string, when determining CellContent size.  This value may not
		///  necessarily be equal to the value that is drawn in the cell.
		/// </returns>
		/************************************************************************/
		protected virtual string GetStringForPreferredWidth(
			ITreeTableViewNode node, int nColumnIndex)
		{
			// The text is measured untruncated and at full length, so the width can exceed what
			// DrawCell shows once it cuts at 4096 characters.
			string strValue = this.ConvertToString(node.CellValues[nColumnIndex]);

			if (String.IsNullOrEmpty(strValue))
			{
				return strValue;
			}

			strValue = strValue.Replace("\r\n", "  ");
			strValue = strValue.Replace("\r", "  ");
			strValue = strValue.Replace("\n", "  ");

			return strValue;
		} // protected virtual string GetStringForPreferredWidth(ITreeTableViewNode, int)

		/************************************************************************/
		/// <summary>
		///  Returns the string value of the specified model node in its current
		///  GUI state. This is typically done for the purpose of copying the
		///  data to system clipboard, saving the data into file or printing
		///  etc.  When this renderer is used, the full text is returned,
		///  opposite to the way the text is trimmed for drawing into the cell.
		/// </summary>
		/// <param name="node">
		///  The model node.
		/// </param>
		/// <param name="nColumnIndex">
		///  The represented column in the model node.
		/// </param>
		/// <returns>
		///  The string representation of the model node in its current GUI
		///  state.
		/// </returns>
		/************************************************************************/
		public virtual string GetStringRepresentation(
				ITreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			// The returned text is the full converted value, with no line-break replacement and no
			// truncation.
			return this.ConvertToString(node.CellValues[nColumnIndex]);
		} // public virtual string GetStringRepresentation(ITreeTableViewNode, int)
		#endregion // ITreeTableViewRenderer Members (5x)

		#region Public Properties (4x)
		/************************************************************************/
		/// <summary>
		///  Used in <c>ContentType.NormalString</c> field for the
		///  <see cref="ITreeTableViewRenderer" /> object and passed as an argument
		///  to the <c>GDI+ string</c> drawing method.Ensures that the
		///  renderer ends calls with ellipsis.
		/// </summary>
		/************************************************************************/
		public static ITreeTableViewRenderer NormalStringWithReadOnly
		{
			get
			{
				// These four shared instances cover each mix of ellipsis style and read-only
				// handling, so callers can reuse them instead of building new ones.
				return s_normalStringWithReadOnly;
			} // get
		} // public static ITreeTableViewRenderer NormalStringWithReadOnly

		/************************************************************************/
		/// <summary>
		///  Used in <c>ContentType.PathString</c> field for the
		///  <see cref="ITreeTableViewRenderer" /> object and passed as an argument
		///  to the <c>GDI+ string</c> drawing method.Ensures that the
		///  renderer ends calls with path ellipsis.
		/// </summary>
		/************************************************************************/
		public static ITreeTableViewRenderer PathStringWithReadOnly
		{
			get
			{
				return s_pathStringWithReadOnly;
			} // get
		} // public static ITreeTableViewRenderer PathStringWithReadOnly

		/************************************************************************/
		/// <summary>
		///  Used in <c>ContentType.NormalString</c> field for the
		///  <see cref="ITreeTableViewRenderer" /> object and passed as an argument
		///  to the <c>GDI+ string</c> drawing method.Ensures that the
		///  renderer ends calls with ellipsis.
		/// </summary>
		/************************************************************************/
		public static ITreeTableViewRenderer NormalString
		{
			get
			{
				return s_normalString;
			} // get
		} // public static ITreeTableViewRenderer NormalString

		/************************************************************************/
		/// <summary>
		///  Used in <c>ContentType.PathString</c> field for the
		///  <see cref="ITreeTableViewRenderer" /> object and passed as an argument
		///  to the <c>GDI+ string</c> drawing method.Ensures that the
		///  renderer ends calls with path ellipsis.
		/// </summary>
		/************************************************************************/
		public static ITreeTableViewRenderer PathString
		{
			get
			{
				return s_pathString;
			} // get
		} // public static ITreeTableViewRenderer PathString
		#endregion // Public Properties (4x)

		#region Protected Methods (6x)
		/************************************************************************/
		/// <summary>
		///  Converts an <c>object</c> value to its string equivalent.
		///  This may include lookup tables from a resource for converting from
		///  an enum or other type to a string.
		/// </summary>
		/// <param name="value">
		///  Value to convert to a <c>String</c> valuetype.
		/// </param>
		/// <returns>
		///  The string equivalent of the value; renturns <c>null</c> if it cannot be converted.
		/// </returns>
		/************************************************************************/
		protected virtual string ConvertToString(object value)
		{
			// Strings pass through unchanged. Other values use their TypeConverter, and a value
			// with no string conversion gives null.
			if (value is string)
			{
				return (string)value;
			}

			if (value != null)
			{
				System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(value);

				if (converter != null && converter.CanConvertTo(typeof(string)))
				{
					return converter.ConvertToString(value);
				}
			}

			return null;
		} // protected virtual string ConvertToString(object value)

		/************************************************************************/
		/// <summary>
		///  Returns a <c>StringFormat</c> according to the give column index.
		/// </summary>
		/// <param name="view">
		///  The <c>TreeTableView</c> object which the model node
		///  given by <c>nModelColumnIndex</c> belongs to.
		/// </param>
		/// <param name="nModelColumnIndex">
		///  The column of the model node.
		/// </param>
		/// <returns>
		///  The proper <c>StringFormat</c> according to the give
		///  column index.
		/// </returns>
		/************************************************************************/
		protected virtual StringFormat GetStringFormat(
				ITreeTableView view, int nModelColumnIndex)
		{
			if (view == null)
			{
				throw new ArgumentNullException("view");
			}

			// Any alignment outside Left, Center or Right falls back to the left-aligned format.
			switch (view.Columns2[nModelColumnIndex].TextAlign)
			{
				case System.Windows.Forms.HorizontalAlignment.Left:
					return this._leftFormat;
				case System.Windows.Forms.HorizontalAlignment.Center:
					return this._centerFormat;
				case System.Windows.Forms.HorizontalAlignment.Right:
					return this._rightFormat;
				default:
					return this._leftFormat;
			}
		} // protected virtual StringFormat GetStringFormat(ITreeTableView, int)

		/************************************************************************/
		/// <summary>
		///  Returns a <c>FontStyle</c> according to the give column index.
		/// </summary>
		/// <param name="node">
		///  the tree node whose column is to draw.
		/// </param>
		/// <param name="nColumnIndex">
		///  Tthe column of the model node.
		/// </param>
		/// <returns>
		///  The proper <c>FontStyle</c> according to the give
		///  column index.
		/// </returns>
		/************************************************************************/
		protected virtual FontStyle GetFontStyle(
				ITreeTableViewNode node, int nColumnIndex)
		{
			// Override this to make a column bold or italic. DrawCell and GetPreferredWidth both
			// build their font from it, so the drawn text and the measured width stay in
			// agreement.
			return FontStyle.Regular;
		} // protected virtual FontStyle GetFontStyle(ITreeTableView, int)

		/************************************************************************/
		/// <summary>
		///  Returns the proper <c>Brush</c> object, for the foreground color.
		/// </summary>
		/// <param name="node">
		///  the tree node whose column is to draw.
		/// </param>
		/// <param name="nColumnIndex">
		///  the sub item of the node.
		/// </param>
		/// <returns>
		/// 	Brush object, which holds the correct color according to the style settings.
		/// </returns>
		/************************************************************************/
		protected virtual Brush GetForeColorBrush(
				ITreeTableViewNode node,
				int nColumnIndex)
		{
			// Each call returns a new brush that the caller must dispose of.
			return new SolidBrush(node.View.ForeColor);
		} // protected virtual Brush GetForeColorBrush(ITreeTableViewNode, int)

		/************************************************************************/
		/// <summary>
		///  Returns the proper <c>Brush</c> object, for the foreground color
		///  for the read only mode.
		/// </summary>
		/// <param name="node">
		///  the tree node whose column is to draw.
		/// </param>
		/// <param name="nColumnIndex">
		///  the sub item of the node.
		/// </param>
		/// <returns>
		/// 	Brush object, which holds the correct color according to the style settings.
		/// </returns>
		/************************************************************************/
		protected virtual Brush GetReadOnlyForeColorBrush(
				ITreeTableViewNode node,
				int nColumnIndex)
		{
			// A SolidBrush keeps read-only text on the TextRenderer path.
			return new SolidBrush(SystemColors.GrayText);
		} // protected virtual Brush GetReadOnlyForeColorBrush(ITreeTableViewNode, int)

		/************************************************************************/
		/// <summary>
		///  Returns the proper <c>Brush</c> object, for the background color.
		/// </summary>
		/// <param name="node">
		///  the tree node whose column is to draw.
		/// </param>
		/// <param name="nColumnIndex">
		///  the sub item of the node.
		/// </param>
		/// <returns>
		/// 	Brush object, which holds the correct color according to the style settings.
		/// </returns>
		/************************************************************************/
		protected virtual Brush GetBackColorBrush(
				ITreeTableViewNode node,
				int nColumnIndex)
		{
			// A transparent fill leaves the row background visible. Override this to paint a cell
			// color.
			return new SolidBrush(Color.Transparent);
		} // protected virtual Brush GetBackColorBrush(ITreeTableViewNode, int)
		#endregion // Protected Methods (6x)

		#region Private Methods (1x)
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
		private TextFormatFlags GetTextFormatFlags(StringFormat format)
		{
			// EndEllipsis is always set. PathEllipsis is added on top when path trimming was
			// chosen.
			TextFormatFlags flags = TextFormatFlags.EndEllipsis
					| TextFormatFlags.NoPrefix
					| TextFormatFlags.SingleLine
					| TextFormatFlags.VerticalCenter;
			if (this._bPathEllipses)
			{
				flags |= TextFormatFlags.PathEllipsis;
			}
			switch (format.Alignment)
			{
				case StringAlignment.Near:
					// Default adds no bits; left alignment is the GDI default.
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
		} // private TextFormatFlags GetTextFormatFlags(StringFormat)
		#endregion // Private Methods (1x)

		#region Data Fields (10x)
		/// <summary>
		/// These statics are set up when the type is first used. They share the format objects per
		/// instance, so the formats must not be changed at run time.
		/// </summary>
		private static ITreeTableViewRenderer s_normalStringWithReadOnly
				= new LabelTreeTableViewRenderer(
						false,
						true);

		private static ITreeTableViewRenderer s_pathStringWithReadOnly
				= new LabelTreeTableViewRenderer(
						true,
						true);

		private static ITreeTableViewRenderer s_normalString
				= new LabelTreeTableViewRenderer(false);

		private static ITreeTableViewRenderer s_pathString
				= new LabelTreeTableViewRenderer(true);

		private readonly bool _bPathEllipses;
		/// <summary>
		///  Draws simple left aligned text.
		/// </summary>
		protected StringFormat _leftFormat;
		/// <summary>
		///  Draws simple center aligned text.
		/// </summary>
		protected StringFormat _centerFormat;
		/// <summary>
		///  Draws simple right aligned text.
		/// </summary>
		protected StringFormat _rightFormat;
		/// <summary>
		///  Indicate whether to consider readonly value when painting the column.
		/// </summary>
		protected bool _bConsiderReadOnly;

		/// <summary>
		/// This is the largest number of characters drawn per cell.
		/// </summary>
		private const int MAX_STRING_LENGTH = 4096;
		#endregion // Data Fields (10x)
	} // public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
	#endregion // class LabelTreeTableViewRenderer
} // namespace PELTELOR.ElreVia.PropertyView.Controls
