using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	/// <summary>
	/// Draws a trace cell as an optional icon followed by the packet name, truncated with "..." to
	/// the space left.
	/// </summary>
	sealed class TraceRenderer : IPropertyViewRenderer
	{
		#region Data

		private Icon _icon;

		#endregion


		#region Constructor

		internal TraceRenderer()
			: base()
		{
			// If the icon is not found, _icon stays null and DrawCell draws text only, using the
			// whole cell width.
			this._icon = APEnvironment.Engine.ResourceManager.GetIcon(
				this.GetType(), 
				@"PELTELOR.ElreVia.VisualElem.Resources.TraceSmall.ico");
		}

		#endregion


		#region Implementation of interface IPropertyViewRenderer

		/// <summary>
		/// Draws the content of the node for the specified column index that should be the specified cell using the specified graphics instance.
		/// </summary>
		/// <param name="nodeDescription">An IPropertyViewNodeDescription instance describing the Node that should be drawn.</param>
		/// <param name="nColumnIndex">The zero-based column index of the column to be drawed. A value of -1 indicates the whole node. Negative values identifies columns not visible in the columns rect (usually only useful when columns could be scrolled): -2 => one column on the left and so forth.</param>
		/// <param name="g">The graphics instance that should be used for drawing.</param>
		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex,
			Graphics g)
		{
			if (nodeDescription.Value == null)
			{
				return;
			}

			// Nothing is drawn for a bundle without a packet, because its text is empty.
			string stText = GetStringRepresentation(nodeDescription, nColumnIndex);
			if (string.IsNullOrEmpty(stText))
			{
				return;
			}

			Rectangle clipRect = nodeDescription.Bounds;
			if (this._icon != null)
			{
				Rectangle iconRect = nodeDescription.Bounds;

				// The icon sits 1 px in from the top-left corner and is drawn at its own size.
				iconRect.X += 1;
				iconRect.Y += 1;
				iconRect.Width = this._icon.Width;
				iconRect.Height = this._icon.Height;
				g.DrawIcon(this._icon, iconRect);

				// The text starts 2 px past the icon. For example, a 16 px icon in a 100 px cell
				// leaves 82 px for the text.
				clipRect.X += this._icon.Width + 2;
				clipRect.Y += 2;
				clipRect.Width -= this._icon.Width + 2;
			}

			// Truncate text if longer than column width.
			stText = GetTruncatedText(stText, clipRect.Width, nodeDescription.Font);

			// And finally draw the node text.
			g.DrawString(stText, nodeDescription.Font, new SolidBrush(nodeDescription.ForeColor), clipRect);
		}

		/// <summary>
		/// Retrieves the editable area for the specified cell. This can be used to place the edit control relative to the cell.
		/// </summary>
		/// <param name="nodeDescription">An IPropertyViewNodeDescription instance describing the Node whose the editable area should be retrieved.</param>
		/// <param name="nColumnIndex">The zero-based column index of the column whose the editable area should be treetrieved.</param>
		/// <param name="g">The graphics instance that should be used for drawing.</param>
		/// <returns>A Rectangle object which defines the editable area.</returns>
		public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex,
			Graphics g)
		{
			return nodeDescription.Bounds;
		}

		/// <summary>
		/// Returns the preferred width for the specified cell.
		/// </summary>
		/// <param name="nodeDescription">An IPropertyViewNodeDescription instance describing the Node whose the preferred width should be retrieved.</param>
		/// <param name="nColumnIndex">The zero-based column index of the column whose the preferred width should be retrieved.</param>
		/// <param name="g">The graphics instance that should be used for drawing.</param>
		/// <returns>The preferred width.</returns>
		public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex,
			Graphics g)
		{
			return nodeDescription.Bounds.Width;
		}

		/// <summary>
		/// Retrieves the string representation of the content of the node for the specified cell.
		/// This is mainly used by the editing process.
		/// </summary>
		/// <param name="nodeDescription">An IPropertyViewNodeDescription instance describing the Node whose the string representation should be retrieved.</param>
		/// <param name="nColumnIndex">The zero-based column index of the column whose the string representation should be retrieved.</param>
		/// <returns>The string representation of the content or null if no string representation is available.</returns>
		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			// An empty string is returned here, not null, so callers can test the result with
			// IsNullOrEmpty.
			if (nodeDescription.Value == null)
			{
				return string.Empty;
			}

			ElementPacketBundle bundle = nodeDescription.Value as ElementPacketBundle;
			if (bundle == null)
			{
				// Values that are not bundles fall back to their ToString.
				return nodeDescription.Value.ToString();
			}

			ITraceMgrPacket packet = bundle.Packet;
			if (packet == null)
			{
				return string.Empty;
			}

			return packet.PacketName;
		}

		/// <summary>
		/// Truncates the provided string dependent on the provided width.
		/// </summary>
		/// <param name="stText">The string to check.</param>
		/// <param name="iColWidth">The (column) width which should not be exceeded.</param>
		/// <param name="font">The font which is used to calculate the needed size.</param>
		/// <returns>The truncated string.</returns>
		internal string GetTruncatedText(string stText, int iColWidth, Font font)
		{
			System.Drawing.Size size;
			size = TextRenderer.MeasureText(stText, font);

			int iWidth = size.Width;

			// Truncate text if longer than column width.
			if (iWidth > iColWidth)
			{
				StringBuilder strBuilder = new StringBuilder();
				strBuilder.Append(stText).Append("...");

				// Characters are removed from the end of the original text, just before the "...",
				// one per pass, and the text is measured again each time. If even "..." alone is
				// too wide, the loop stops when i drops below 0 and returns "...".
				for (int i = stText.Length - 1; iWidth > iColWidth && i >= 0; i--)
				{
					strBuilder.Remove(i, 1);
					stText = strBuilder.ToString();
					size = System.Windows.Forms.TextRenderer.MeasureText(stText, font);
					iWidth = size.Width;
				}
			}

			return stText;
		}

		#endregion
	}
}
