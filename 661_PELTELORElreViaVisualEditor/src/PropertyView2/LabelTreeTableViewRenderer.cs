using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
	/// <summary>
	/// A TreeTableViewRenderer class that draws strings.
	/// </summary>
	public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
	{

		readonly bool _bPathEllipses;
		protected StringFormat _leftFormat;
		protected StringFormat _centerFormat;
		protected StringFormat _rightFormat;

		/// <summary>
		/// A ITreeTableViewRenderer that draws normal string.
		/// </summary>
		private static ITreeTableViewRenderer s_normalStringWithReadOnly = new LabelTreeTableViewRenderer(false, true);

		/// <summary>
		/// A ITreeTableViewRenderer that draws path string.
		/// </summary>
		private static ITreeTableViewRenderer s_pathStringWithReadOnly = new LabelTreeTableViewRenderer(true, true);

		/// <summary>
		/// A ITreeTableViewRenderer that draws normal string.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new LabelTreeTableViewRenderer(false);

		/// <summary>
		/// A ITreeTableViewRenderer that draws path string.
		/// </summary>
		private static ITreeTableViewRenderer s_pathString = new LabelTreeTableViewRenderer(true);

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bPathEllipses">If <i>bPathEllipses</i> is <b>true</b>, creates a normal path string renderer. Otherwise, creates a normal string renderer.</param>
		public LabelTreeTableViewRenderer(bool bPathEllipses)
		{
			_bPathEllipses = bPathEllipses;

			// left
			_leftFormat = new StringFormat(StringFormat.GenericDefault);
			_leftFormat.Alignment = StringAlignment.Near;
			_leftFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			_leftFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			_leftFormat.LineAlignment = StringAlignment.Center;
			_leftFormat.Trimming = _bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter;

			// center
			_centerFormat = new StringFormat(StringFormat.GenericDefault);
			_centerFormat.Alignment = StringAlignment.Center;
			_centerFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			_centerFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			_centerFormat.LineAlignment = StringAlignment.Center;
			_centerFormat.Trimming = _bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter;

			// right
			_rightFormat = new StringFormat(StringFormat.GenericDefault);
			_rightFormat.Alignment = StringAlignment.Far;
			_rightFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			_rightFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			_rightFormat.LineAlignment = StringAlignment.Center;
			_rightFormat.Trimming = _bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="bPathEllipses">If <i>bPathEllipses</i> is <b>true</b>, creates a normal path string renderer. Otherwise, creates a normal string renderer.</param>
		/// <param name="bConsiderReadOnly">Wenn true dann wird die ReadOnly-Eigenschaft der TTV bzw. der MemberPropertyDescriptor beachtet. 
		/// Wenn der TreeTableView die Column TTM.COLUMN_READONLY enthält, dann wird über diesen TreeTableViewNode (Property) kontrolliert
		/// welche Zeilen als ReadOnly angezeigt werden. Bei IEC-Suggest wurde die Kontrolle auf den TreeTableView-Node verlagert</param>
		public LabelTreeTableViewRenderer(bool bPathEllipses, bool bConsiderReadOnly)
			: this(bPathEllipses)
		{
			this._bConsiderReadOnly = bConsiderReadOnly;
		}
		protected bool _bConsiderReadOnly;

		/// <summary>
		/// Draws a ITreeTableViewRenderer's cell.
		/// </summary>
		/// <param name="node">the node at issue</param>
		/// <param name="nColumnIndex">the column index to be drawn</param>
		/// <param name="g">the drawing area</param>
		public virtual void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// Upper bound on drawn characters, so very long values cost little to render.
			const int MAX_STRING_LENGTH = 4096;

			ITreeTableView view = TestForArgs(node, g);
			// A null conversion result draws nothing at all, not even the background.
			var text = ConvertToString(node.CellValues[nColumnIndex]);
			if (text != null)
			{
				bool bReadOnly = GetReadOnly(node, nColumnIndex);

				// multiline string has to be formatted
				text = text.Replace("\r\n", "  ");
				text = text.Replace("\r", "  ");
				text = text.Replace("\n", "  ");

				var stringFormat = GetStringFormat(view, nColumnIndex);

				// draw area of text
				var textBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
				// 2-pixel left inset for the text.
				textBounds.X += 2;
				textBounds.Width -= 2;

				using (var backgroundBrush = GetBackColorBrush(node, nColumnIndex))
				{
					g.FillRectangle(backgroundBrush, textBounds);
				}

				using (var foregroundBrush = bReadOnly ? this.GetReadOnlyForeColorBrush(node, nColumnIndex) : this.GetForeColorBrush(node, nColumnIndex))
				{
					using (var font = new Font(view.Font, this.GetFontStyle(node, nColumnIndex)))
					{
						if (text.Length > MAX_STRING_LENGTH)
						{
							text = text.Substring(0, MAX_STRING_LENGTH);
						}

						// TextRenderer takes only a color, so it serves solid brushes; any other
						// brush falls back to DrawString with the StringFormat.
						if (foregroundBrush is SolidBrush)
						{
							TextFormatFlags formatFlags = this.GetTextFormatFlags(stringFormat);
							TextRenderer.DrawText(g, text,
								font, textBounds,
								((System.Drawing.SolidBrush)foregroundBrush).Color,
								System.Drawing.Color.Transparent, formatFlags);
						}
						else
						{
							g.DrawString(text, font, foregroundBrush, textBounds, stringFormat);
						}
					}
				}
			}
		}
		/// <summary>
		/// Maps the GDI+ StringFormat used by DrawString onto the matching TextRenderer flags; Far
		/// and any other alignment become Right.
		/// </summary>
		private TextFormatFlags GetTextFormatFlags(StringFormat format)
		{
			TextFormatFlags ret = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

			if (this._bPathEllipses)
			{
				ret |= TextFormatFlags.PathEllipsis;
			}

			switch (format.Alignment)
			{
				case StringAlignment.Near:
					ret |= TextFormatFlags.Default;
					break;
				case StringAlignment.Center:
					ret |= TextFormatFlags.HorizontalCenter;
					break;
				default:
					ret |= TextFormatFlags.Right;
					break;
			}
			return ret;
		}

		/// <summary>
		 /// Wenn _bConsiderReadOnly dann wird vom readonly Flag  des TreeTableView und des TreeTableViewNode (Property)
		 /// der Endwert ermittelt.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		private bool GetReadOnly(ITreeTableViewNode node, int nColumnIndex)
		{
			bool bReadOnly = false;
			// Read-only applies only to renderers built with bConsiderReadOnly; the others always
			// draw with the normal color.
			if (this._bConsiderReadOnly)
			{
				// node.View is read here before its null test below, so a null view would throw on
				// this line.
				bReadOnly = node.View.ReadOnly;

				if (!bReadOnly && node.View != null)
				{
					// Ober ganze View zwar nicht ReadOnly aber evtl die Zeile ist es
					ITreeTableNode modelNode = node.View.GetModelNode(node);
					if (modelNode != null)
					{
						// A row that is not editable in this column counts as read-only even when
						// the view is not.
						bReadOnly |= !modelNode.IsEditable(nColumnIndex);
					}
				}
			}

			return bReadOnly;
		}

		/// <summary>
		/// Tests the arguments.
		/// </summary>
		/// <param name="node">the node the search for the view</param>
		/// <param name="g">the drawing area</param>
		/// <returns>the view for <i>node</i></returns>
		private ITreeTableView TestForArgs(ITreeTableViewNode node, Graphics g)
		{
			if (node == null) throw new ArgumentNullException(nameof(node));
			if (g == null) throw new ArgumentNullException(nameof(g));
			if (node.View == null) throw new ArgumentException("The node is not associated with a view.");
			return node.View;
		}

		/// <summary>
		/// Returns the full area for editing.
		/// </summary>
		/// <param name="node">the node at issue</param>
		/// <param name="nColumnIndex">the column index to be drawn</param>
		/// <param name="g">the drawing area</param>
		/// <returns>the full area for editing</returns>
		public virtual Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException(nameof(node));
			return node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
		}

		/// <summary>
		/// Gets the preferred width.
		/// </summary>
		/// <param name="node">the node at issue</param>
		/// <param name="nColumnIndex">the column index to be drawn</param>
		/// <param name="g">the drawing area</param>
		/// <returns>The preferred with.</returns>
		public virtual int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException(nameof(node));
			if (g == null) throw new ArgumentNullException(nameof(g));

			ITreeTableView view = node.View;
			if (view == null) throw new ArgumentException("The node is not associated with a view.");

			string s = GetStringForPreferredWidth(node, nColumnIndex);
			int nWidth = 0;
			if (!string.IsNullOrEmpty(s))
			{
				var stringFormat = GetStringFormat(view, nColumnIndex);

				using (var font = new Font(view.Font, this.GetFontStyle(node, nColumnIndex)))
				{
					// Measured with TextRenderer, matching the usual drawing path, plus the
					// 2-pixel inset; an empty string gives 2.
					nWidth = TextRenderer.MeasureText(s, font).Width;
				}
				nWidth += 2;
			}
			else
			{
				nWidth = 2;
			}
			return nWidth;			
		}

		/// <summary>
		/// Gets the string for Prefered Width.
		/// </summary>
		/// <param name="node">the node at issue</param>
		/// <param name="nModelColumnIndex">the column index within the model</param>
		/// <returns>string used for PreferredWidth Measurement.</returns>
		protected virtual string GetStringForPreferredWidth(ITreeTableViewNode node, int nModelColumnIndex)
		{
			// Same line-break replacement as drawing, so the measured width matches what is drawn.
			string s = ConvertToString(node.CellValues[nModelColumnIndex]);
			if (string.IsNullOrEmpty(s))
			{
				return s;
			}

			// multiline string has to be formatted
			s = s.Replace("\r\n", "  ");
			s = s.Replace("\r", "  ");
			s = s.Replace("\n", "  ");

			return s;
		}

		/// <summary>
		/// Returns a string representation of the cell value.
		/// </summary>
		/// <param name="node">the node at issue</param>
		/// <param name="nColumnIndex">the column index to be drawn</param>
		/// <returns>a string representation of the cell value</returns>
		public virtual string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException(nameof(node));
			return ConvertToString(node.CellValues[nColumnIndex]);
		}

		/// <summary>
		/// The property <c>NormalStringWithReadOnly</c> gets a ITreeTableViewRenderer that draws normal strings.
		/// </summary>
		public static ITreeTableViewRenderer NormalStringWithReadOnly
		{
			get { return s_normalStringWithReadOnly; }
		}

		/// <summary>
		/// The property <c>PathStringWithReadOnly</c> gets a ITreeTableViewRenderer that draws path strings.
		/// </summary>
		public static ITreeTableViewRenderer PathStringWithReadOnly
		{
			get { return s_pathStringWithReadOnly; }
		}

		/// <summary>
		/// The property <c>NormalString</c> gets a ITreeTableViewRenderer that draws normal strings.
		/// </summary>
		public static ITreeTableViewRenderer NormalString
		{
			get { return s_normalString; }
		}

		/// <summary>
		/// The property <c>PathString</c> gets a ITreeTableViewRenderer that draws path strings.
		/// </summary>
		public static ITreeTableViewRenderer PathString
		{
			get { return s_pathString; }
		}

		/// <summary>
		/// Converts a object to a string.
		/// </summary>
		/// <param name="value">the value to be converted</param>
		/// <returns>the string representation of the value (<b>null</b> if value is <b>null</b>)</returns>
		protected virtual string ConvertToString(object value)
		{
			if (value is string s)
			{
				return s;
			}

			if (value != null)
			{
				// Falls back to the type's TypeConverter; null is returned when it cannot convert
				// to string.
				var descriptor = TypeDescriptor.GetConverter(value);
				if (descriptor != null && descriptor.CanConvertTo(typeof(string)))
				{
					return descriptor.ConvertToString(value);
				}
			}

			return null;
		}

		/// <summary>
		/// Computes the string formatting for a column.
		/// </summary>
		/// <param name="view">the ITreeTableView</param>
		/// <param name="nModelColumnIndex">the column index within the model</param>
		/// <returns>the string formatting for a column</returns>
		protected virtual StringFormat GetStringFormat(ITreeTableView view, int nModelColumnIndex)
		{
			if (view == null) throw new ArgumentNullException(nameof(view));

			// Left and unknown alignments are split: Left uses the near format, anything other
			// than Right is centered.
			switch (view.Columns2[nModelColumnIndex].TextAlign)
			{
				case HorizontalAlignment.Left:
					break;
				case HorizontalAlignment.Right:
					return this._rightFormat;
				default: // center
					return this._centerFormat;
			}
			return this._leftFormat;
		}


		/// <summary>
		/// The vitrual GetFontStyle
		/// </summary>
		/// <param name="node">the node at issue</param>
		/// <param name="nColumnIndex">the column index to be drawn</param>
		/// <returns>the FontStyle of the origin cell</returns>
		protected virtual FontStyle GetFontStyle(ITreeTableViewNode node, int nColumnIndex)
		{
			return FontStyle.Regular;
		}

		/// <summary>
		/// The virtual GetForColorBrush
		/// </summary>
		/// <param name="node">the node at issue</param>
		/// <param name="nColumnIndex">the column index to be drawn</param>
		/// <returns>the ForColor brush of the cell</returns>
		protected virtual Brush GetForeColorBrush(ITreeTableViewNode node, int nColumnIndex)
		{
			return new SolidBrush(node.View.ForeColor);
		}

		/// <summary>
		/// Read-only text is drawn in the system gray text color.
		/// </summary>
		protected virtual Brush GetReadOnlyForeColorBrush(ITreeTableViewNode node, int nColumnIndex)
		{
			return new SolidBrush(System.Drawing.SystemColors.GrayText);
		}

		/// <summary>
		/// The virtual GetBackColorBrush
		/// </summary>
		/// <param name="node">the node at issue</param>
		/// <param name="nColumnIndex">the column index to be drawn</param>
		/// <returns>the BackColor brush of the origin cell</returns>
		protected virtual Brush GetBackColorBrush(ITreeTableViewNode node, int nColumnIndex)
		{
			// Transparent by default, so filling the text area leaves the view's own background
			// showing.
			return new SolidBrush(System.Drawing.Color.Transparent);
		}
	}
}
