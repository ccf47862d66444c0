/*
 * Paints and measures tree-table cells that hold SymbolConfigSymbolData: an optional check box
 * image, then the node icon, then the name in the node's colour. For bold data the name is split
 * at its last backslash: the part up to and including the backslash is drawn in the view font and
 * the rest in a bold copy of that font. For other data the whole name is drawn in the view font.
 * GetPreferredWidth and GetEditableArea work out their widths from the same check box, icon and
 * text pieces. One shared instance and one shared StringFormat serve every cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	class ColoredSymbolConfigRenderer : ITreeTableViewRenderer
	{
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// This is a hard cast, so a cell value of another type throws InvalidCastException
			// here, whereas DrawCell simply returns for it.
			SymbolConfigSymbolData data = (SymbolConfigSymbolData)node.CellValues[nColumnIndex];
			int nPreferred = data.Icon.Width + 4;
			
			// Only bold data is split, and -1 means there is no prefix, so the whole name is then
			// measured in the bold font below. Example: "Module\Var" gives index 6, so the prefix
			// is "Module\" and the last element is "Var".
			int nPrefixLength;
			if (data.Bold)
				nPrefixLength = data.Name.LastIndexOf('\\');
			else
				nPrefixLength = -1;
			if (nPrefixLength >= 0)
			{
				// calculate the width of the name's prefix
				string stPrefix = data.Name.Substring(0, nPrefixLength + 1);
				nPreferred += (int)g.MeasureString(stPrefix, view.Font, -1, STRING_FORMAT).Width;
			}

			// calculate the width of the name's remaining string 
			using (Font boldFont = new Font(view.Font, FontStyle.Bold))
			{
				string stLastElement;
				if (nPrefixLength >= 0)
					stLastElement = data.Name.Substring(nPrefixLength + 1);
				else
					stLastElement = data.Name;

				nPreferred += (int)g.MeasureString(stLastElement, boldFont, -1, STRING_FORMAT).Width;
			}

			if (data.CheckBoxPresent)
				nPreferred += Common.Checkbox_Checked.Width;

			return nPreferred;
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			SymbolConfigSymbolData data = (SymbolConfigSymbolData)node.CellValues[nColumnIndex];
			Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);

			// This skips the icon plus a 4-pixel gap, then the check box width when one is
			// present, leaving the area where the name text begins.
			nodeBounds.X = nodeBounds.Left + data.Icon.Width + 4;
			nodeBounds.Width -= data.Icon.Width + 4;

			if (data.CheckBoxPresent)
			{
				nodeBounds.X = nodeBounds.Left + Common.Checkbox_Checked.Width;
				nodeBounds.Width -= Common.Checkbox_Checked.Width;
			}

			return nodeBounds;
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			SymbolConfigSymbolData data = node.CellValues[nColumnIndex] as SymbolConfigSymbolData;
			if (data == null)
				return;

			Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.All);
			if (data.CheckBoxPresent)
			{
				// The image depends on the check state, the enabled flag and the wildcard flag. It
				// is drawn unscaled at the left edge and centred vertically, and the remaining
				// bounds then move right past it.
				Image checkStateImage = Common.ImageForCheckState(data.Checkstate, data.CheckBoxEnabled, data.CheckstateAsWildCard);
				Rectangle checkboxBounds = new Rectangle(nodeBounds.Left, nodeBounds.Top + ((nodeBounds.Height - checkStateImage.Height) / 2), checkStateImage.Width, checkStateImage.Height);
				g.DrawImageUnscaled(checkStateImage, checkboxBounds);

				nodeBounds.X += checkStateImage.Width;
				nodeBounds.Width -= checkStateImage.Width;
			}

			// The icon is inset 3 pixels and centred vertically, and the text starts 6 pixels past
			// the icon's width.
			Rectangle iconBounds = new Rectangle(nodeBounds.Left + 3, nodeBounds.Top + ((nodeBounds.Height - data.Icon.Height) / 2), data.Icon.Width, data.Icon.Height);
			g.DrawIcon(data.Icon, iconBounds);

			
			nodeBounds.X += (data.Icon.Width + 6);
			nodeBounds.Width -= (data.Icon.Width + 6);

			using (Brush textBrush = new SolidBrush(data.Color))
			{
				// For data that is not bold the prefix length is Length - 1, so the "prefix" is
				// the whole name in the regular font and nothing is drawn bold. An empty name
				// gives -1 and draws no text.
				int nPrefixLength;
				if (data.Bold) // only split name into module name/name for variable nodes
					nPrefixLength = data.Name.LastIndexOf('\\');
				else
					nPrefixLength = data.Name.Length - 1;
				if (nPrefixLength >= 0)
				{
					// draw the name's prefix
					string stPrefix = data.Name.Substring(0, nPrefixLength + 1);
					g.DrawString(stPrefix, view.Font, textBrush, nodeBounds, STRING_FORMAT);
					// The measured width of the prefix shifts the bounds, so the bold remainder
					// follows it on the same line.
					int nOffset = (int)g.MeasureString(stPrefix, view.Font, -1, STRING_FORMAT).Width;
					nodeBounds.X += nOffset;
					nodeBounds.Width -= nOffset;
				}
				
				if (data.Bold)
				{
                    // draw the name in _bold_ font
				    using (Font boldFont = new Font(view.Font, FontStyle.Bold))
				    {
				        string stLastElement;
				        if (nPrefixLength >= 0)
				            stLastElement = data.Name.Substring(nPrefixLength + 1);
				        else
				            stLastElement = data.Name;

				        g.DrawString(stLastElement, boldFont, textBrush, nodeBounds, STRING_FORMAT);
				    }
				}
            }
		}

		/// Returns the label of the cell physically at the given column index. If no
		/// label is stored at that position, an empty string is returned. Never returns
		/// null.			
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			
			SymbolConfigSymbolData data = node.CellValues[nColumnIndex] as SymbolConfigSymbolData;
			if (data == null)
				return string.Empty;
			return data.Name;
		}

		internal static readonly ColoredSymbolConfigRenderer Singleton = new ColoredSymbolConfigRenderer();
		/// <summary>
		/// NoWrap keeps each name on one line and EllipsisCharacter trims overflow with an
		/// ellipsis. MeasureTrailingSpaces counts trailing spaces in measurements, so the prefix
		/// and the remainder join up. HotkeyPrefix None keeps '&amp;' literal. Measuring and
		/// drawing share this format.
		/// </summary>
		private readonly static StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericDefault)
		{
			Alignment = StringAlignment.Near,
			FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
			HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
			LineAlignment = StringAlignment.Center,
			Trimming = StringTrimming.EllipsisCharacter,
		};
	}
}
