/*
 * Renders linked-variable property cells: a factory hands out one shared LinkedVariableRenderer,
 * which draws the cell value as text. The two toggle/tap placeholder strings are shown as
 * localized texts with no button. Any other value gets a small button with the linked-variable
 * icon at the right edge of the cell. Values that are not strings are drawn and reported as empty
 * text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.LinkedVariable
{
    // Factory object that creates renderer objects.
    internal sealed class LinkedVariableRendererFactory : IPropertyViewRendererFactory
    {
        /// <summary>
        /// Created once and returned for every guid.
        /// </summary>
        private LinkedVariableRenderer _renderer;

        internal LinkedVariableRendererFactory()
        {
            _renderer = new LinkedVariableRenderer();
        }

        #region IPropertyViewRendererFactory Members

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }
        #endregion
    }

    // This renderer sample is shows the real value as a string.
    internal sealed class LinkedVariableRenderer : IPropertyViewRenderer
    {
        /// <summary>
        /// Loaded once per renderer instance; DrawCell skips the icon when it is null.
        /// </summary>
        private Icon _icon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(LinkedVariableRenderer), "PELTELOR.ElreVia.VisualElem.Resources.LinkedVariable.ico");

        #region IPropertyViewRenderer Members

        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // Nothing is drawn unless the description, its value and the graphics object are all
            // present.
            if ((null != nodeDescription) && (null != nodeDescription.Value) && (null != g))
            {
                Rectangle rect = nodeDescription.Bounds;
                Pen pen = new Pen(Color.Black);

                string _stText = nodeDescription.Value as string;
                if (null == _stText)
                {
                    _stText = string.Empty;
                }
                // The placeholders are swapped for display texts only; GetStringRepresentation
                // still returns the raw placeholder string.
                if ("<toggle/tap variable>".Equals(_stText))
                {
                    _stText = Strings.LinkedVariable_Text;
                }
                else if ("<NOT toggle/tap variable>".Equals(_stText))
                {
                    _stText = Strings.LinkedVariableInverted_Text;
                }
                else
                {
                    // draw the button
                    Rectangle btnRect = new Rectangle(
                        rect.Right - (rect.Height - 2) - 1,
                        rect.Top + 1,
                        rect.Height - 2,
                        rect.Height - 2);
                    // The button is a square with side height minus 2, one pixel in from the right
                    // and top edges. Example: right 200, top 0, height 20 gives a button at X 181,
                    // Y 1, 18 by 18.
                    ControlPaint.DrawButton(g, btnRect, ButtonState.Normal);

                    // draw the icon
                    Rectangle rectImage = new Rectangle(
                        btnRect.X,
                        btnRect.Y,
                        0,
                        btnRect.Height);

                    // The icon starts at the button's left edge, keeps its own width and is
                    // stretched to the button height.
                    if (_icon != null)
                    {
                        rectImage.Width = _icon.Width;
                        g.DrawIcon(_icon, rectImage);
                    }
                }
                // The text uses the whole cell bounds, so long text can run under the button.
                g.DrawString(_stText, nodeDescription.Font, new SolidBrush(nodeDescription.ForeColor), rect);
            }
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds.Width;
        }

        /// <summary>
        /// Returns the value only when it is a string, otherwise an empty string.
        /// </summary>
        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            if (null == nodeDescription.Value)
            {
                return string.Empty;
            }
            else
            {
                string _stText = nodeDescription.Value as string;
                if (null == _stText)
                {
                    return string.Empty;
                }
                else
                {
                    return _stText;
                }
            }
        }

        #endregion
    }
}
