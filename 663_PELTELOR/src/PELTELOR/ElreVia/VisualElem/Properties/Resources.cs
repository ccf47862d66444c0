// Written from its callers: the element model's images that the XY chart configuration dialog's context menu
// shows (add, delete, move up, move down). No part holds the images: each is a blank placeholder.
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.Properties
{
    internal static class Resources
    {
        internal static Bitmap Add { get { return new Bitmap(16, 16); } }

        internal static Bitmap Delete { get { return new Bitmap(16, 16); } }

        internal static Bitmap MoveUp { get { return new Bitmap(16, 16); } }

        internal static Bitmap MoveDown { get { return new Bitmap(16, 16); } }
    }
}
