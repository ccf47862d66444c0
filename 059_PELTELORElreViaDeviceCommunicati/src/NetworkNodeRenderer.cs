#region Using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

#endregion


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	///     Renderer, der verschiedene Bilder und den Text in Netzwerk-Knoten darstellt.
	/// </summary>
	public class NetworkNodeRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		///     Konstruktor setzt Referenz auf ImageList mit den Knoten-Bildern.
		/// </summary>
		public NetworkNodeRenderer(ImageList networkImageList)
		{
			// The list is held, not copied; images added to it later are picked up by GetIcon.
			_networkImageList = networkImageList;
		}

		#region Implementation of ITreeTableViewRenderer

		/// <summary>
		///     Preferred Width vom Node zurückgeben.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");
			Control control = node.View as Control;
			if (control == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Only column 0 yields NetworkNodeData; for other columns nodeData is null and the
			// lines below throw NullReferenceException.
			var nodeData = node.CellValues[nColumnIndex] as NetworkNodeData;

			// Font
			FontStyle fontStyle = nodeData.FontStyle;
			// The font derived from the control font is disposed after measuring, so each call
			// allocates one Font.
			using (var font = new Font(control.Font, fontStyle))
			{
				Size iNodeSize = TextRenderer.MeasureText(nodeData.Label, font);

				// The 4 pixels cover the gap between icon and text; DrawCell uses 2 before the
				// icon plus 6 after it, so the measured width is smaller than the drawn width.
				return iNodeSize.Width + GetIcon(nodeData).Width + 4;
			}
		}

		/// <summary>
		///     Rechteck, in dem ein Control möglichst ohne Löcher angezeigt werden soll.
		///     Bsp.: Controls werden anstatt des PlcConfigView-Knotens im Editmodus angezeigt.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			// der eigentliche Wert der Zelle
			var nodeData = node.CellValues[nColumnIndex] as NetworkNodeData;

			int iImageWidth = GetIcon(nodeData).Width;
			Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
			// Shifts the edit area past the icon, e.g. a 16 pixel icon moves X by 20 and shrinks
			// Width by 20.
			rc.X += iImageWidth + 4;
			rc.Width -= iImageWidth + 4;

			return rc;
		}

		/// <summary>
		///     Zeichnet das Icon ganz links, errechnet dann den neuen Rahmen und zeichnet dann den Text.
		/// </summary>
		/// <param name="node">
		///     Der <see cref="TreeTableViewNode" />, der gezeichnet wird.
		/// </param>
		/// <param name="nColumnIndex">
		///     Die zu zeichnende Spalte.
		/// </param>
		/// <param name="g">
		///     Das Graphics-Objekt, in das gezeichnet wird.
		/// </param>
		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");

			TreeTableView ctlTree = node.View;
			if (ctlTree == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Get the size of the current node
			Rectangle boundsInner = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);

			// Draw the string
			var nodeData = node.CellValues[nColumnIndex] as NetworkNodeData;
			// Cells without NetworkNodeData are left blank instead of throwing.
			if (nodeData != null)
			{
				// Icon am Anfang des Nodes anzeigen
				var imgPlc = new Rectangle(boundsInner.Left + 2, boundsInner.Top + (boundsInner.Height - GetIcon(nodeData).Height) / 2,
				                           GetIcon(nodeData).Width, GetIcon(nodeData).Height);
				Image imgToDraw = GetIcon(nodeData);
				g.DrawImage(imgToDraw, imgPlc);

				// inneren Bereich verkleinern
				boundsInner.X += imgToDraw.Width + 6;
				boundsInner.Width -= imgToDraw.Width + 6;

				// Font
				FontStyle fontStyle = nodeData.FontStyle;

				// Pen and brush.
				using (Brush foreBrush = new SolidBrush(ctlTree.ForeColor))
				using (var font = new Font(ctlTree.Font, fontStyle))
				{
					// Draw text
					g.DrawString(nodeData.Label, font, foreBrush, boundsInner, STRING_FORMAT);
				}
			}
		}

		/// <summary>
		///     Gets the string to draw.
		/// </summary>
		/// <returns>
		///     TreeString-Attribut des Nodes.
		/// </returns>
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			var nodeData = node.CellValues[nColumnIndex] as NetworkNodeData;
			if (nodeData == null)
				return String.Empty;

			// The tree string is returned here, not the label, so searches and copies use
			// TreeString even where the drawn label differs.
			return nodeData.TreeString;
		}

		#endregion

		#region Private methods

		/// <summary>
		///     Returns Icon for a given node depending on the nImageIndex property.
		/// </summary>
		protected Image GetIcon(NetworkNodeData data)
		{
			// An index past the end of the list falls back to image 0; a negative index is not
			// caught and makes the indexer throw.
			if (data.nImageIndex < _networkImageList.Images.Count)
				return _networkImageList.Images[data.nImageIndex];
			else
				return _networkImageList.Images[0];
		}

		#endregion

		#region Member variables

		private static readonly StringFormat STRING_FORMAT;
		private readonly ImageList _networkImageList;

		#endregion

		#region Static routines

		static NetworkNodeRenderer()
		{
			// Shared by every renderer and never disposed; GenericTypographic avoids the extra
			// padding of the default format.
			STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
			STRING_FORMAT.Alignment = StringAlignment.Near;
			// NoWrap together with EllipsisCharacter keeps the label on one line and cuts it with
			// "..." when the cell is too narrow.
			STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			// HotkeyPrefix.None draws an ampersand in a node name literally instead of as an
			// underline.
			STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			STRING_FORMAT.LineAlignment = StringAlignment.Center;
			STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
		}

		#endregion
	}
}
