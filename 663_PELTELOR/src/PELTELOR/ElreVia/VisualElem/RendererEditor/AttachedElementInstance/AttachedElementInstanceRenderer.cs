using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
{
	/// <summary>
	/// Draws an attached instance name with the icon of the matching input assistant item, or with
	/// the default variable icon when no item of that name exists.
	/// </summary>
	sealed class AttachedElementInstanceRenderer : IPropertyViewRenderer
	{
		#region Data

		private int _nProjectHandle;

		/// <summary>
		/// The icon for attached function block instances.
		/// </summary>
		private Icon _iconAttachedFunctionBlockInstance;

		/// <summary>
		/// The owning visualization element guid.
		/// </summary>
		private Guid _owningObjectGuid;

		string _stInterfaceToImplement;

		#endregion


		#region Constructor

		internal AttachedElementInstanceRenderer(int nProjectHandle, Guid owningObjectGuid, string stInterfaceToImplement)
			: base()
		{
			this._iconAttachedFunctionBlockInstance = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico");
			_nProjectHandle = nProjectHandle;
			_owningObjectGuid = owningObjectGuid;
			_stInterfaceToImplement = stInterfaceToImplement;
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

			string stText = nodeDescription.Value.ToString();
			if (string.IsNullOrEmpty(stText))
			{
				return;
			}

			Rectangle clipRect = nodeDescription.Bounds;
			// The item list is collected again on every paint, so the icon always reflects the
			// current project, at the cost of that lookup on each redraw.
			AttachedElementInstanceInputAssistantItem[] items = AttachedElementInstanceInputAssistantCategory.CollectItems(this._nProjectHandle, this._owningObjectGuid, this._stInterfaceToImplement);

			Icon iconToDraw = null;

			// Only string values get an icon. Other values are drawn as text only, across the full
			// cell width.
			string stValue = nodeDescription.Value as string;
			if (stValue != null)
			{
				bool bFound = false;
				if (items != null)
				{
					// The first item whose name matches exactly, case-sensitively, wins. A matched
					// item whose icon is null leaves the cell with no icon at all, not the default
					// one.
					for (int i = 0; i < items.Length && !bFound; i++)
					{
						bFound = items[i].Name.Equals(stValue);

						if (bFound)
						{
							iconToDraw = items[i].Icon;
						}
					}
				}

				if (!bFound)
				{
					// This also applies when CollectItems returns null.
					iconToDraw = _iconAttachedFunctionBlockInstance;
				}
			}

			if (iconToDraw != null)
			{
				Rectangle iconRect = nodeDescription.Bounds;

				iconRect.X += 1;
				iconRect.Y += 1;
				iconRect.Width = iconToDraw.Width;
				iconRect.Height = iconToDraw.Height;
				g.DrawIcon(iconToDraw, iconRect);

				// The text starts 2 px past the icon, so a 16 px icon in a 100 px cell leaves 82
				// px for the text.
				clipRect.X += iconToDraw.Width + 2;
				clipRect.Y += 2;
				clipRect.Width -= iconToDraw.Width + 2;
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
			if (nodeDescription.Value == null)
			{
				return string.Empty;
			}

			return nodeDescription.Value.ToString();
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

				// Characters are cut from the end of the name, before the "...", until the text
				// fits or the name is used up. If nothing fits, the result is "..." alone.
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
