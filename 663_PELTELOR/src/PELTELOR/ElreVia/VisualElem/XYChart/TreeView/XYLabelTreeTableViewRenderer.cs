using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElem.XYChart.TreeView
{
    /// <summary>
    /// Shared renderer that draws swatch, caption with suffix and an error or warning icon.
    /// </summary>
    internal sealed class XYLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private bool _treatErrAsWar;  // erhält den Status aus dem Check-Dialog
        private static XYLabelTreeTableViewRenderer _instance = null;
        private static Brush _brushInvisible = new SolidBrush(Color.White); // unsichtbare Kurve

        /// <summary>
        /// The base renderer is created with false.
        /// </summary>
        private XYLabelTreeTableViewRenderer()
            : base(false)
        {
        }

        public static XYLabelTreeTableViewRenderer GetInstance()
        {
            if (_instance == null)
                _instance = new XYLabelTreeTableViewRenderer();
            return _instance;
        }

        /// <summary>
        /// Replaces the shared instance, so a previous TreatErrAsWar setting is lost.
        /// </summary>
        internal static void Reset()
        {
            _instance = new XYLabelTreeTableViewRenderer();
        }

        public bool TreatErrAsWar
        {
            set { _treatErrAsWar = value; }
            get { return _treatErrAsWar; }
        }

        /// <summary>
		/// Draws a specific cell in a TreeTable node
		/// </summary>
		/// <param name="node">The node of the cell to be drawn</param>
		/// <param name="nColumnIndex">The column of the cell to be drawn</param>
		/// <param name="g">The graphics context</param>
		/// <remarks>The drawing bounds are defined by calls to TreeTableViewNode.GetBounds</remarks>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null || g == null)
			{
				base.DrawCell(node, nColumnIndex, g);
				return;		// no cell or no graphics context available
			}

			TreeTableView view = node.View;
            if (view == null)
            {
                base.DrawCell(node, nColumnIndex, g);
                return;
            }

            // Cells that do not hold XYLabelTreeTableData are left undrawn.
            XYLabelTreeTableData labelData = node.CellValues[nColumnIndex] as XYLabelTreeTableData;

            if (labelData != null)
            {
                // fill the cell background and draw the text -----------
                Rectangle cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);

                // die Farben vorher zeichnen
                if (labelData.ShowColor == true)
                {
                    // now draw the Color with the FillRect command
                    int nColorRectHeight = 6;   // Höhe des Farbstreifens
                    // The swatch is 16x6 px, vertically centred and 4 px from the left.
                    int nColorRectWidth = 16;   // Breite des Farbstreifens
                    // Farbe
                    using (Brush br = new SolidBrush(labelData.Colour))  // r, g, b
                    {
                        using (Pen pen = new Pen(Color.Gray))
                        {
                            // nTop berechnen
                            Rectangle rectColor = new Rectangle(cellBounds.Left + 4, 
                                cellBounds.Top + cellBounds.Height / 2 - nColorRectHeight / 2, 
                                nColorRectWidth, 
                                nColorRectHeight);
                            // unsichtbare Kurven, Kurvenfarbe weiß
                            if (labelData.Visible == true) g.FillRectangle(br, rectColor);
                            else g.FillRectangle(_brushInvisible, rectColor);
                            // A grey frame keeps the white swatch of an invisible curve visible on
                            // a white background.
                            g.DrawRectangle(pen, 
                                rectColor
                                );
                        }
                    }
                    // Platzt vor dem Text
                    cellBounds.Offset(nColorRectWidth, 0);
                } // if (labelData.ShowColor == true)

                if (labelData.Text != null)
                {
                    if (labelData.ShowColor == true)
                    {
                        // Text begins 16 + 10 = 26 px after the cell start when a swatch is drawn.
                        cellBounds.X += 10;
                        cellBounds.Width -= 2;
                    }

                    StringFormat format = GetStringFormat(view, nColumnIndex);
                    using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex))
                    {
                        g.FillRectangle(backColorBrush, cellBounds);
                    }

                    using (Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex))
                    {
                        FontStyle fontStyle = GetFontStyle(node, nColumnIndex);
                        using (Font fnt = new Font(view.Font, fontStyle))
                        {
                            string stText = labelData.Text;      // Name anzeigen
                            stText += labelData.TextToAdd;       // Achse anzeigen und noch am Text dranhängen
                            g.DrawString(stText, fnt, foreColorBrush, (RectangleF)cellBounds, format);

                            // The icon is placed after the measured text width, 2 px further right
                            // and 2 px down.
                            SizeF sizeF = new SizeF();
                            sizeF = g.MeasureString(stText, fnt);
                            // nach der Row muß ein Platzt für das kleine Error/Warning-Icon sein
                            cellBounds.Offset((int)sizeF.Width, 0);
                        }
                    }
                } // if (labelData.Text != null)

                // ist ein Error vorhanden?
                if (labelData.InError == true)
                {
                    // The warning icon replaces the error icon when errors are treated as
                    // warnings.
                    using (Icon ico = new Icon(_treatErrAsWar == false ? Resources.Error : Resources.CheckWarning, 16, 16))
                    {
                        Rectangle bounds = new Rectangle(cellBounds.Left + 2, cellBounds.Top + 2, 16, 16);
                        g.DrawIcon(ico, bounds);
                    }
                } // if (labelData.InError == true)
            } // if (labelData != null)
        } // end public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)

        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Adds 15 px to the base width to leave room for the icon drawn after the text.
            return base.GetPreferredWidth(node, nColumnIndex, g) + 15;
        }

        /// <summary>
        /// Labels render as caption plus suffix, e.g. "X1" + " (X)" gives "X1 (X)".
        /// </summary>
        protected override string ConvertToString(object value)
        {
            if (value != null)
            {
                XYLabelTreeTableData labelData = value as XYLabelTreeTableData;

                // Beim Info-File legen texte ohne Node: Error Text Cell Value is not an XYLabelTreeTableData
                if (labelData == null)
                    return base.ConvertToString(value);

                // eine text hat immer 2 Strings
                return labelData.Text + labelData.TextToAdd;
            }

            return null;
        }
    }
}
