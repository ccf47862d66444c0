/*
 * Holds a rectangle as four ushort coordinates for its top-left and bottom-right corners.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class VisuSimpleRect
    {
        public ushort ptTlX;
        public ushort ptTlY;
        public ushort ptBrX;
        public ushort ptBrY;

        public VisuSimpleRect(Size sz)
        {
            ptTlX = 0;
            ptTlY = 0;
            ptBrX = (ushort)sz.Width;
            ptBrY = (ushort)sz.Height;
        }

        public VisuSimpleRect(Rectangle rect)
        {
            ptTlX = (ushort)rect.X;
            ptTlY = (ushort)rect.Y;
            // Right is X plus Width; for example, Rectangle(10,20,30,40) gives the corners 10,20
            // and 40,60.
            ptBrX = (ushort)rect.Right;
            ptBrY = (ushort)rect.Bottom;
        }
    }
}
