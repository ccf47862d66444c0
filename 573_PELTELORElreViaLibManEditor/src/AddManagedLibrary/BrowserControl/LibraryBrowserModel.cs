/*
 * Sorts, holds and draws the primary cell content of library browser nodes.
 * LibraryBrowserNodeComparer orders nodes by their comparison string.
 * LibraryBrowserPrimaryNodeData carries an icon, a text, a detail text, a tooltip and a font
 * style. LibraryBrowserPrimaryNodeDataRenderer draws that data as icon, text and gray italic
 * detail, from left to right. It highlights the HighlightText match in the text. Its width,
 * tooltip, string and serialized methods use the same data.
 */
using System;
using ImageConverterHelper = PELTELOR.ElreVia.UtilitiesContrib.ImageConverterHelper;
using PELTELOR.ElreVia.LibManObject;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.LibManEditor.BrowserControl;
using System.Linq;
using System.Collections;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
	/// <summary>
	/// Arguments must be AbstractLibraryBrowserTreeTableNode instances, or the casts throw. Strings
	/// starting with "(" get "ZZZZ" prepended, so "(Other)" compares as "ZZZZ(Other)" and sorts
	/// after a name such as "Alpha". The comparison ignores case.
	/// </summary>
	internal class LibraryBrowserNodeComparer : IComparer
	{
		public static readonly LibraryBrowserNodeComparer Singleton = new LibraryBrowserNodeComparer();

		public int Compare(object x, object y)
		{
			AbstractLibraryBrowserTreeTableNode lhs = (AbstractLibraryBrowserTreeTableNode)x;
			AbstractLibraryBrowserTreeTableNode rhs = (AbstractLibraryBrowserTreeTableNode)y;
			
			string left = lhs.GetComparisonString();
			string right = rhs.GetComparisonString();
			
			left = left.StartsWith("(") ? "ZZZZ" + left : left;
			right = right.StartsWith("(") ? "ZZZZ" + right : right;
			
			return string.Compare(left, right, true);
		}
	}
	
	/// <summary>
	/// Read-only after construction; a null Icon, Text or DetailText is just skipped when drawing
	/// and measuring.
	/// </summary>
	internal class LibraryBrowserPrimaryNodeData
	{
		internal System.Drawing.Icon Icon
		{
			get;
			private set;
		}
		
		internal String Text
		{
			get;
			private set;
		}
		
		internal String DetailText
		{
			get;
			private set;
		}
		
		internal String ToolTipText	
		{
			get;
			private set;
		}
		
		internal FontStyle FontStyle
		{
			get;
			private set;
		}
		
		internal LibraryBrowserPrimaryNodeData(Icon icon, string text, string detailText, string toolTipText, FontStyle fontStyle)
		{
			Icon = icon;
			Text = text;
			DetailText = detailText;
			ToolTipText = toolTipText;
			FontStyle = fontStyle;
		}
	}
	
	internal class LibraryBrowserPrimaryNodeDataRenderer : ITreeTableViewRenderer3
	{
		internal static readonly LibraryBrowserPrimaryNodeDataRenderer Singleton = new LibraryBrowserPrimaryNodeDataRenderer();
		/// <summary>
		/// Used only by GetPreferredWidth: no wrapping, and trailing spaces count toward the width.
		/// </summary>
		private static readonly StringFormat LEFT_FORMAT;
		private const string RENDERER_TYPE = "LibraryNode";
		
		/// <summary>
		/// Lives on the shared singleton, so one value applies to every view drawn with it.
		/// </summary>
		internal string HighlightText
		{
			get;
			set;
		}
		
		static LibraryBrowserPrimaryNodeDataRenderer()
		{
			LEFT_FORMAT = new StringFormat(StringFormat.GenericTypographic)
			{
				Alignment = StringAlignment.Near,
				FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
				HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
				LineAlignment = StringAlignment.Center,
				Trimming = StringTrimming.EllipsisCharacter
			};
		}
		
		public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
		{
			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;
			return data != null && !string.IsNullOrWhiteSpace(data.ToolTipText);
		}
		
		/// <summary>
		/// Layout: the icon sits 2 pixels in and is centered vertically. Text starts after the icon
		/// width plus 6 pixels. Each drawn piece is followed by a 12 pixel gap before the next.
		/// </summary>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			Rectangle	cellRect = node.GetBounds(nColumnIndex, CellBoundsPortion.ValueArea);
			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;
			
			if (data != null)
			{
				if (data.Icon != null)
				{
					Rectangle iconRect = new Rectangle(cellRect.Left + 2, cellRect.Top + (cellRect.Height - SystemInformation.SmallIconSize.Height) / 2, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
					g.DrawIcon(data.Icon, iconRect);
				}
				
				cellRect.X += SystemInformation.SmallIconSize.Width + 6;
				cellRect.Width -= SystemInformation.SmallIconSize.Width + 6;
				
				if (data.Text != null)
				{
					int x = 0;
					using (Font font = new Font(node.View.Font, data.FontStyle))
					{
						// Only the first case-insensitive occurrence is highlighted; an empty
						// HighlightText turns highlighting off.
						int foundIndex = !string.IsNullOrEmpty(HighlightText) ? data.Text.IndexOf(HighlightText, StringComparison.OrdinalIgnoreCase) : -1;
						if (foundIndex >= 0)
						{
							string textBeforeFound = data.Text.Substring(0, foundIndex);
							string foundText = data.Text.Substring(foundIndex, HighlightText.Length);
							// Each piece is measured between "<" and ">", then the width of "<>"
							// is subtracted. That way spaces at either end of the piece still
							// count, and the fixed extra of the brackets and padding cancels out.
							int widthForTextBefore = TextRenderer.MeasureText("<" + textBeforeFound + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
							int widthForText= TextRenderer.MeasureText("<" + foundText + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
							
							Rectangle highlightRect = new Rectangle(cellRect.X + widthForTextBefore, cellRect.Y, widthForText, cellRect.Height);
							// Clips the yellow box to the cell, so a match beyond the visible
							// width does not paint outside it.
							highlightRect.Intersect(cellRect);
							g.FillRectangle(Brushes.Yellow, highlightRect);
						}
						
						TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
						TextRenderer.DrawText(g, data.Text, font, cellRect, Color.Black, flags);
						// Uses the full text width even when DrawText cut the text with an
						// ellipsis, so the detail start can move past the cell edge.
						x = TextRenderer.MeasureText(data.Text, font).Width;
					}
					
					cellRect.X += x + 12;
					cellRect.Width -= x + 12;
				}
				
				if (data.DetailText != null)
				{
					int x = 0;
					using (Font font = new Font(node.View.Font, FontStyle.Italic))
					{
						TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
						TextRenderer.DrawText(g, data.DetailText, font, cellRect, Color.Gray, flags);
						x = TextRenderer.MeasureText(data.DetailText, font).Width;
					}
					
					cellRect.X += x + 12;
					cellRect.Width -= x + 12;
				}
			}
		}
		
		/// <summary>
		/// The value area minus the icon width plus 4 pixels.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			Rectangle	cellRect = node.GetBounds(nColumnIndex, CellBoundsPortion.ValueArea);
			cellRect.X += SystemInformation.SmallIconSize.Width + 4;
			cellRect.Width -= SystemInformation.SmallIconSize.Width + 4;
			
			return cellRect;
		}
		
		/// <summary>
		/// Follows DrawCell's layout, but measures with Graphics.MeasureString. Example: 16-pixel
		/// icon plus 6 gives 22, and a 100-pixel text plus 12 brings it to 134. Any other cell
		/// value gives 0.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			int result = 0;
			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;
			
			if (data != null)
			{
				result += SystemInformation.SmallIconSize.Width + 6;
				
				if (data.Text != null)
				{
					int x = 0;
					using (Font font = new Font(node.View.Font, data.FontStyle))
					{
						x = (int)g.MeasureString(data.Text, font, -1, LEFT_FORMAT).Width;
					}
					
					result += x + 12;
				}
				
				if (data.DetailText != null)
				{
					int x = 0;
					using (Font font = new Font(node.View.Font, FontStyle.Italic))
					{
						x = (int)g.MeasureString(data.DetailText, font, -1, LEFT_FORMAT).Width;
					}
					
					result += x + 12;
				}
			}
			
			return result;
		}
		
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;
			
			if (data == null)
			{
				return string.Empty;
			}
			
			return data.Text ?? string.Empty;
		}

		public string RendererType
		{
			get { return RENDERER_TYPE; }
		}

		/// <summary>
		/// Keys are "Test", "DetailText" and, only with an icon, "Icon" as a base64 string of a
		/// bitmap made from the icon handle. Text values may be null.
		/// </summary>
		public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			var dictionary = new Dictionary<string, string>();

			LibraryBrowserPrimaryNodeData data = node.CellValues[nColumnIndex] as LibraryBrowserPrimaryNodeData;
			if (data != null)
			{
				dictionary["Test"] = data.Text;
				dictionary[nameof(data.DetailText)] = data.DetailText;
				if (data.Icon != null)
				{
					dictionary[nameof(data.Icon)] = ImageConverterHelper.ImageToBase64Sting(Bitmap.FromHicon(data.Icon.Handle));
				}
			}

			return dictionary;
		}  
	}
}
