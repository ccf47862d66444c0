    /*
     * Carries the point where a mouse event happened on a property control; it is set once at
     * construction and exposed read-only.
     */
    namespace PELTELOR.ElreVia.PropertyView.Controls
    {
        using System;
        using System.Drawing;
        using System.Windows.Forms;

        public class PropertyControlMouseEventArgs : EventArgs
        {
            private readonly Point _position;

            public PropertyControlMouseEventArgs(Point position)
            {
                _position = position;
            }

            public Point Position
            {
                get
                {
                    return _position;
                }
            }
        }
    }
