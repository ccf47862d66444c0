/*
 * Draws tree table cells as single-line text on a background chosen from the event's state. Only
 * column 6 is colored by state: white when the event is inactive, green when its online status is
 * true and red when it is false. Every other column gets the red brush. The EventModel passed in
 * maps view nodes back to event nodes. The three brushes are static and shared by all instances.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.TaskConfigEditor.Common;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents {
    /// <summary>
    /// Colored Table View
    /// </summary>
    internal class ColoredLabelTreeTableViewRenderer : LabelTreeTableViewRenderer {
        // Brushes
        private static Brush _brushOK = new SolidBrush(Color.LightGreen);
        /// <summary>
        /// Static brushes are shared by every cell drawn, so they must never be disposed by a
        /// caller.
        /// </summary>
        private static Brush _brushERROR = new SolidBrush(Color.Red);
        private static Brush _brushInaktive = new SolidBrush(Color.White);

        private EventModel _eventModel;

        public ColoredLabelTreeTableViewRenderer(EventModel eventModel)
            : base( false ) {
            this._eventModel = eventModel;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g) {
            if (node == null) {
                throw new ArgumentNullException("node");
            }
            if (g == null) {
                throw new ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if (view == null) {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // When the converted text is null, nothing is drawn for the cell, not even its
            // background.
            object cellValue = node.CellValues[nColumnIndex];
            string text = ConvertToString(cellValue);
            if (text != null) {
                // ersetzen des Zeilenumbruchzeichens
                // muss davorgesetzt werden, weil sonst das Format müllig ist bzw. aA tw. gar nicht dargestellt wird
                text = text.Replace("\r\n", "  ");
                // "\r\n" is replaced first so that it becomes two spaces. For example, "a\r\nb"
                // becomes "a  b", whereas replacing "\r" and "\n" separately would give four
                // spaces.
                text = text.Replace("\r",   "  ");
                text = text.Replace("\n",   "  ");

                StringFormat format = this.GetStringFormat(view, nColumnIndex);
                Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
                // The text rectangle is moved 2 pixels right and made 2 pixels narrower, so the
                // fill and the text keep a small left margin.
                bounds.X = bounds.X + 2;
                bounds.Width = bounds.Width - 2;

                // The background brush is one of the shared static brushes, so it is not disposed.
                // The foreground brush and font below are disposed after the string is drawn.
                g.FillRectangle(GetBackColorBrush(node, nColumnIndex), bounds);

                using (Brush foreBrush = GetForeColorBrush(node, nColumnIndex))
                using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
                {
                    g.DrawString( text, font, foreBrush, bounds, format);
                }
                
            }
        }

        /// <summary>
        /// Farben für Spalten mit Brushes:
        /// ok = grün, nicht_ok = rot, inaktiv = weiß
        /// </summary>
        /// <param name="node">TreeTableViewNode</param>
        /// <param name="nColumnIndex">Spalte</param>
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex) {
            if (node == null || nColumnIndex != 6) // 6er Spalte ist die Funktionsspalte
            {
                return _brushERROR;
            }

            // When no event node is found for the view node, the cell falls through to the green
            // brush.
            EventNode modelNode = _eventModel.GetModelNode(node);
            if (modelNode != null) {
                if (!modelNode.SystemEvent.Active) {
                    return _brushInaktive;
                }
                if (modelNode.Onlinestatus) {
                    return _brushOK; // OK
                } else {
                    return _brushERROR; // error
                }
            }
            return _brushOK;
        }
    }
}
