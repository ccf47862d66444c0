using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Implements a tree table view cell renderer for cells of type
	/// <see cref="RepositoryIconLabelTreeTableViewCellData"/>
	/// </summary>
	internal class RepositoryIconLabelTreeTableViewRenderer : ITreeTableViewRenderer2
	{
		#region data members

		/// <summary>A left-aligned string format object that prevents line breaks and trims whitespace at the end of the line.</summary>
		protected StringFormat _leftFormat;
		/// <summary>A center-aligned string format object that prevents line breaks and trims whitespace at the end of the line.</summary>
		protected StringFormat _centerFormat;
		/// <summary>A right-aligned string format object that prevents line breaks and trims whitespace at the end of the line.</summary>
		protected StringFormat _rightFormat;

		/// <summary>
		/// Space left of the cell content, in pixels.
		/// </summary>
		private const int _iOuterPadding = 2;
		/// <summary>
		/// Gap after each icon. With a 16 px small icon, each icon uses 16 + 4 = 20 px.
		/// </summary>
		private const int _iInnerPadding = 4;

		#endregion data members

		#region properties
		/// <summary>
		/// Queried on every DrawCell call, so the highlight follows the current search text without
		/// creating a new renderer. Null or empty text means no highlight.
		/// </summary>
		internal Func<string> HighlightSubstringDelegate { get; private set; }
		#endregion properties

		#region constructors
		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="highlightSubstringDelegate">Delegate to get the highlight string to be highlighted temporary in device repository names.</param>
		public RepositoryIconLabelTreeTableViewRenderer(Func<string> highlightSubstringDelegate)
			: this(highlightSubstringDelegate, false)
		{
		}

		public RepositoryIconLabelTreeTableViewRenderer(Func<string> highlightSubstringDelegate, bool bPathEllipses)
		{
			this.HighlightSubstringDelegate = highlightSubstringDelegate;

			this._leftFormat = new StringFormat(StringFormat.GenericDefault);
			this._leftFormat.Alignment = StringAlignment.Near;
			this._leftFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			this._leftFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			this._leftFormat.LineAlignment = StringAlignment.Center;
			// EllipsisPath shortens the middle of the text and keeps its end visible.
			// EllipsisCharacter cuts the text at its end.
			this._leftFormat.Trimming = bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter;

			this._centerFormat = new StringFormat(StringFormat.GenericDefault);
			this._centerFormat.Alignment = StringAlignment.Center;
			this._centerFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			this._centerFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			this._centerFormat.LineAlignment = StringAlignment.Center;
			this._centerFormat.Trimming = bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter;

			this._rightFormat = new StringFormat(StringFormat.GenericDefault);
			this._rightFormat.Alignment = StringAlignment.Far;
			this._rightFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			this._rightFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			this._rightFormat.LineAlignment = StringAlignment.Center;
			this._rightFormat.Trimming = bPathEllipses ? StringTrimming.EllipsisPath : StringTrimming.EllipsisCharacter;
		}
		#endregion constructors

		#region ITreeTableViewRenderer2 implementation

		/// <summary>
		/// Gets a value indicating whether the given tree table view node needs a tooltip window when
		/// the mouse cursor hovers over it.
		/// </summary>
		/// <param name="node">A tree table view node.</param>
		/// <param name="nColumnIndex">The zero based index of the column to check.</param>
		/// <returns><c>true</c>, if the cell at that node and column has a user defined tooltip; otherwise, <c>false</c>.</returns>
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			// Only the first column has tooltips.
			if (nColumnIndex == 0)
			{
				RepositoryIconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as RepositoryIconLabelTreeTableViewCellData;
				if (cellData != null && !string.IsNullOrEmpty(cellData.ToolTip))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Customized rendering of tree table view node cells.
		/// </summary>
		/// <param name="node">The node representing the row containing the cell.</param>
		/// <param name="nColumnIndex">The zero based index of the column.</param>
		/// <param name="g">An instance of Graphics.</param>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");
			if (node.View == null) throw new ArgumentException("The node is not associated with a view.");

			RepositoryIconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as RepositoryIconLabelTreeTableViewCellData;
			// Cells whose value is not RepositoryIconLabelTreeTableViewCellData stay empty.
			Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

			if (cellData != null)
			{
				// set usable bounds of cell			
				rc.X += _iOuterPadding;
				rc.Width -= _iOuterPadding;

				// paint icon image
				if (cellData.Image != null)
				{
					// check if there is enough free space to display icon
					if (rc.Width > SystemInformation.SmallIconSize.Width + _iInnerPadding)
					{
						// The icon is centred vertically. For example, a 22 px row with a 16 px
						// icon gives an offset of (22 - 16) / 2 = 3.
						g.DrawImage(cellData.Image, rc.Left, rc.Top + (rc.Height - SystemInformation.SmallIconSize.Height) / 2,
							SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);

						// set remaining free space
						rc.X += SystemInformation.SmallIconSize.Width + _iInnerPadding;
						// The space is consumed only when the icon was drawn. A cell of 20 px or
						// less skips the icon, and the text keeps the full width.
						rc.Width -= SystemInformation.SmallIconSize.Width + _iInnerPadding;
					}
				}

				// paint add icon image
				if (cellData.AdditionalImage != null)
				{
					// check if there is enough free space to display icon
					if (rc.Width > SystemInformation.SmallIconSize.Width + _iInnerPadding)
					{
						// The additional icon follows the same space check, so in a narrow cell it
						// can be dropped while the main icon is shown.
						g.DrawImage(cellData.AdditionalImage, rc.Left, rc.Top + (rc.Height - SystemInformation.SmallIconSize.Height) / 2,
							SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);

						// set remaining free space
						rc.X += SystemInformation.SmallIconSize.Width + _iInnerPadding;
						rc.Width -= SystemInformation.SmallIconSize.Width + _iInnerPadding;
					}
				}

				// try to convert cellData value to string
				string stValue = ConvertToString(cellData);
				// Null means the label cannot be converted to a string, and no text is drawn.
				if (stValue != null)
				{
					// check if there is enough free space to display text
					if (rc.Width > 0)
					{
						// replace newline with blanks to prevent this flag ef. 20222
						stValue = stValue.Replace("\r\n", "  ");
						// "\r\n" was replaced first, so a CRLF pair becomes two blanks, not four.
						// GetPreferredWidth uses the same replacements, so measured and drawn text
						// match.
						stValue = stValue.Replace("\r", "  ");
						stValue = stValue.Replace("\n", "  ");

						// there is free space left for text- paint it
						using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
						{
							// Highlight substring in device repository names.
							string highlightText = HighlightSubstringDelegate != null ? HighlightSubstringDelegate() : null;
							// The match ignores case, but the highlighted part is taken from
							// stValue, so it keeps the displayed casing.
							int nIndexStart = !string.IsNullOrEmpty(highlightText) ? stValue.IndexOf(highlightText, StringComparison.OrdinalIgnoreCase) : -1;
							if (nIndexStart >= 0 && highlightText != null)
							{
								string stNotHighlightedLeft = stValue.Substring(0, nIndexStart);
								string stHighlighted = stValue.Substring(nIndexStart, highlightText.Length);
								// Note: TextRenderer.MeasureText(String.Empty, font) does not work correctly!
								int nShiftX = TextRenderer.MeasureText("<" + stNotHighlightedLeft + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
								// Both strings are wrapped in "<" and ">", and the width of "<>"
								// is subtracted. This cancels the fixed padding MeasureText adds
								// and gives 0 for an empty prefix.
								int nWidth = TextRenderer.MeasureText("<" + stHighlighted + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
								Rectangle rcHighlight = new Rectangle(rc.X + nShiftX, rc.Y, nWidth, rc.Height);
								// Clipping keeps the yellow box inside the text area when the text
								// is cut by an ellipsis.
								rcHighlight.Intersect(rc);
								g.FillRectangle(Brushes.Yellow, rcHighlight);
							}
							TextFormatFlags textFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
							// The text is drawn after the highlight so it appears on top of the
							// yellow box.
							TextRenderer.DrawText(g, stValue, font, rc, Color.Black, textFormatFlags);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the area of a cell of a tree table view that can contain an editing intEditor.
		/// </summary>
		/// <param name="node">The tree table view node object.</param>
		/// <param name="nColumnIndex">The zero based index of the column to check.</param>
		/// <param name="g">A graphics object used to calculate the size so the method can
		///   calculate the preferred size and location.</param>
		/// <returns>A rectangle that contains the editable area</returns>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// Only the main image narrows the editable area, and the gap after it is
			// _iOuterPadding, not _iInnerPadding.
			RepositoryIconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as RepositoryIconLabelTreeTableViewCellData;
			Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

			// set usable bounds
			rc.X += _iOuterPadding;
			rc.Width -= _iOuterPadding;

			// set usable bounds reduced by icon to be painted
			if (cellData != null && cellData.Image != null)
			{
				rc.X += SystemInformation.SmallIconSize.Width + _iOuterPadding;
				rc.Width -= SystemInformation.SmallIconSize.Width + _iOuterPadding;
			}

			return rc;
		}

		/// <summary>
		/// Calculates the preferred width which is needed to display the label of the cell.
		/// </summary>
		/// <param name="node">The node representing the row containing the cell.</param>
		/// <param name="nColumnIndex">The zero based index of the column.</param>
		/// <param name="g">A graphics object used to calculate the size.</param>
		/// <returns>The preferred width in pixels.</returns>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (g == null) throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (view == null) throw new ArgumentException("The node is not associated with a view.");

			RepositoryIconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as RepositoryIconLabelTreeTableViewCellData;

			// try to convert cellData value to string
			string stValue = ConvertToString(cellData);
			// This value applies only when there is no text. Otherwise it is replaced by the
			// measured width below.
			int nResult = _iOuterPadding;
			if (stValue != null)
			{
				// replace newline with blanks to prevent this flag ef. 20222
				stValue = stValue.Replace("\r\n", "  ");
				stValue = stValue.Replace("\r", "  ");
				stValue = stValue.Replace("\n", "  ");

				// calculate extent of the string
				StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
				using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
				{
					nResult = TextRenderer.MeasureText(stValue, font).Width;
				}
				// With 80 px of text and one 16 px icon, the result is 80 + 2 + 20 = 102.
				nResult += _iOuterPadding;
			}

			// add icon extent
			if (cellData != null && cellData.Image != null)
			{
				nResult += SystemInformation.SmallIconSize.Width + _iInnerPadding;
			}

			// add add icon extent
			if (cellData != null && cellData.AdditionalImage != null)
			{
				nResult += SystemInformation.SmallIconSize.Width + _iInnerPadding;
			}

			return nResult;
		}

		/// <summary>
		/// Gets a simple text that is rendered for the designated column and node. It
		/// is used when the control creates a tool tip window that is shown when the
		/// mouse cursor hovers over the node.
		/// </summary>
		/// <param name="node">The node that contains the cell with the value to excert.</param>
		/// <param name="nColumnIndex">The zero based index of the column.</param>
		/// <returns>The string that can be used as tool tip text.</returns>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null) throw new ArgumentNullException("node");

			RepositoryIconLabelTreeTableViewCellData cellData = node.CellValues[nColumnIndex] as RepositoryIconLabelTreeTableViewCellData;
			// A tooltip takes precedence over the label text.
			if (NeedsTooltip(node, nColumnIndex))
			{
				return cellData.ToolTip;
			}

			TypeConverter converter = cellData != null ? TypeDescriptor.GetConverter(cellData.Label) : null;
			if (converter != null && converter.CanConvertTo(typeof(string)))
			{
				return converter.ConvertToString(cellData.Label);
			}

			return string.Empty;
		}
		#endregion

		#region other methods

		/// <summary>
		/// If the given value is a RepositoryIconLabelTreeTableViewCellData and its label can be converted
		/// to a string then a string representation of the cell label is created and returned.
		/// </summary>
		/// <param name="value">The value to convert into a string</param>
		/// <returns>The string representation of the value or null.</returns>
		protected string ConvertToString(object value)
		{
			// Returns null when the value is not this cell type or its label has no string
			// conversion.
			RepositoryIconLabelTreeTableViewCellData cellData = value as RepositoryIconLabelTreeTableViewCellData;
			if (cellData != null)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(cellData.Label);
				if (converter != null && converter.CanConvertTo(typeof(string)))
				{
					return converter.ConvertToString(cellData.Label);
				}
			}

			return null;
		}

		/// <summary>
		/// Gets a string format class based on the current settings. Depending on the
		/// horizontal alignment of the column one of the 3 StringFormat instances
		/// _leftFormat, centerFormat or _rightFormat created in the constructor will be
		/// returned.
		/// </summary>
		/// <param name="view">The tree control.</param>
		/// <param name="nColumnIndex">The zero based column index.</param>
		/// <returns></returns>
		protected StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
		{
			if (view == null) throw new ArgumentNullException("view");

			switch (view.Columns[nColumnIndex].TextAlign)
			{
				case HorizontalAlignment.Left: return this._leftFormat;
				case HorizontalAlignment.Center: return this._centerFormat;
				case HorizontalAlignment.Right: return this._rightFormat;
				// Any other alignment falls back to the left format.
				default: return this._leftFormat;
			}
		}

		/// <summary>
		/// Gets the font style based on the given node and column.
		/// </summary>
		/// <param name="node">A TreeTableViewNode instance.</param>
		/// <param name="nColumnIndex">The zero based column index.</param>
		/// <returns>A FontStyle value.</returns>
		protected FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			return FontStyle.Regular;
		}

		/// <summary>
		/// Gets the foreground brush used for drawing on the client area of the associated tree.
		/// </summary>
		/// <param name="node">The Node that represents the row that contains the cell to paint.</param>
		/// <param name="nColumnIndex">The zero based index of the column that represents the cell to paint.</param> 
		/// <returns>A Brush instance.</returns>
		protected Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// A new brush is returned on each call, so the caller owns it and must dispose it.
			return new SolidBrush(node.View.ForeColor);
		}

		/// <summary>
		/// Gets the brush instance used for painting the background of a cell.
		/// </summary>
		/// <param name="node">The Node that represents the row that contains the cell to paint.</param>
		/// <param name="nColumnIndex">The zero based index of the column that represents the cell to paint.</param>
		/// <returns>A Brush instance.</returns>
		protected Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// A new brush is returned on each call, so the caller owns it and must dispose it.
			return new SolidBrush(Color.Transparent);
		}

		#endregion other methods
	}


	#region RepositoryIconLabelTreeTableViewCellData

	/// <summary>
	/// Implements a tree table view cell data value with an image and a label.
	/// </summary>
	public class RepositoryIconLabelTreeTableViewCellData : IComparable
	{
		#region data

		/// <summary>
		/// The image, label and tooltip are fixed at construction. Only the additional image can
		/// change later.
		/// </summary>
		private readonly Image _image;
		private Image _additionalImage;
		private readonly object _label;
		private readonly string _stToolTip;

		#endregion data

		#region constructor

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="label">The label object.</param>
		public RepositoryIconLabelTreeTableViewCellData(Image image, object label, string stToolTip)
		{
			_image = image;
			_label = label;
			_stToolTip = stToolTip;
		}

		#endregion constructor

		#region properties

		/// <summary>
		/// Gets the image.
		/// </summary>
		public Image Image
		{
			get { return _image; }
		}

		/// <summary>
		/// Gets or sets the additional image which may be painted beside the actual icon
		/// </summary>
		public Image AdditionalImage
		{
			get { return _additionalImage; }
			set { _additionalImage = value; }
		}

		/// <summary>
		/// Gets the label.
		/// </summary>
		public object Label
		{
			get { return _label; }
		}

		/// <summary>
		/// Gets the tool tip
		/// </summary>
		public string ToolTip
		{
			get { return _stToolTip; }
		}

		#endregion properties

		#region IComparable Member

		/// <summary>
		/// Compares the actual instance against another one. The result value can be evaluated as following:
		/// 		-1: This instance is less in value than obj.
		/// 		0: This instance is equal on value than obj.
		/// 		1: This instance is greater in value than obj.
		/// </summary>
		/// <param name="obj">A RepositoryIconLabelTreeTableViewCellData instance to compare to.</param>
		/// <returns>An Integer value as described above.</returns>
		public int CompareTo(object obj)
		{
			object o1 = this._label;
			// An argument of another type throws InvalidCastException.
			object o2 = ((RepositoryIconLabelTreeTableViewCellData)obj)._label;

			// If both labels are IComparable, the labels' own ordering is used. Otherwise their
			// ToString results are compared using the current culture.
			if (o1 is IComparable && o2 is IComparable)
			{
				return ((IComparable)o1).CompareTo(o2);
			}
			else
			{
				return o1.ToString().CompareTo(o2.ToString());
			}
		}

		#endregion
	}
	#endregion
}
