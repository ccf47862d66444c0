// The zoom field beside the visual editor's zoom button (no part held it): written from its callers, the compound
// visual editor, which creates and places it, and the editor, which shows its zoom factor in it (VisualEditor.3).
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Shows the editor's zoom factor in percent; a percentage typed in and confirmed with Enter zooms the editor,
    /// Escape or leaving the field shows the editor's zoom again.
    /// </summary>
    internal class ZoomControl : TextBox
    {
        private VisualEditor _editor;
        private float _fZoomFactor = 1f;

        internal void Initialize(VisualEditor editor, Font font, Rectangle zoomButtonBounds)
        {
            _editor = editor;
            Font = font;
            TextAlign = HorizontalAlignment.Right;
            // left of the zoom button, as the compound editor places it on a resize
            Bounds = new Rectangle(zoomButtonBounds.X - 45, zoomButtonBounds.Y, 65, 20);
            ShowZoomFactor();
        }

        internal float ZoomFactor
        {
            get { return _fZoomFactor; }
            set
            {
                _fZoomFactor = value;
                ShowZoomFactor();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
            {
                float fZoom;
                if (TryParsePercent(Text, out fZoom) && _editor != null)
                {
                    _editor.ZoomFactor = fZoom;
                }
                ShowZoomFactor();
                e.Handled = e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                ShowZoomFactor();
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            ShowZoomFactor();
        }

        /// <summary>"150%", "150" or " 150 % " give 1.5; anything that is no positive number gives nothing.</summary>
        internal static bool TryParsePercent(string stText, out float fZoom)
        {
            fZoom = 0f;
            float fPercent;
            string stNumber = (stText ?? string.Empty).Trim().TrimEnd('%').Trim();
            if (!float.TryParse(stNumber, NumberStyles.Float, CultureInfo.CurrentCulture, out fPercent) || fPercent <= 0f)
            {
                return false;
            }
            fZoom = fPercent / 100f;
            return true;
        }

        private void ShowZoomFactor()
        {
            Text = string.Format("{0:d}%", (int)Math.Round((double)(_fZoomFactor * 100f)));
        }
    }
}
