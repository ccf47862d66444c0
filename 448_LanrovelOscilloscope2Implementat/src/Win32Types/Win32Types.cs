/*
 * Mirrors the Win32 POINT, RECT and WINDOWPOS structures and adds a few helpers. A POINT can be
 * built from a System.Drawing.Point, a RECT can be moved without resizing and has size accessors,
 * and readable ToString output is provided.
 */
using System;
using System.Drawing;

namespace Win32Types
{
    internal struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public POINT(Point point)
        {
            x = point.X;
            y = point.Y;
        }
    }

    internal struct RECT
    {
        public int left, top, right, bottom;

        public POINT Location
        {
            get => new POINT(left, top);
            set
            {
                // Right and bottom are shifted before left and top change because they use the old
                // corner; e.g. left 10 and right 50 moved to x 30 gives right 70, keeping the
                // width of 40.
                right -= left - value.x;
                bottom -= top - value.y;
                left = value.x;
                top = value.y;
            }
        }

        /// <summary>
        /// Reading gives the edge distance whichever edge is greater; setting always places right
        /// at left plus the value.
        /// </summary>
        internal uint Width
        {
            get => (uint)Math.Abs(right - left);
            // Abs needed for BIDI OS
            set => right = left + (int)value;
        }

        internal uint Height
        {
            get => (uint)Math.Abs(bottom - top);
            // Abs needed for BIDI OS
            set => bottom = top + (int)value;
        }

        public override string ToString() => $"{left}:{top}:{right}:{bottom}";
    }

    /// <summary>
    /// Fields follow the Win32 WINDOWPOS order; C# structs are laid out sequentially by default, so
    /// this order must be kept.
    /// </summary>
    internal struct WINDOWPOS
    {
        public IntPtr hwnd;
        public IntPtr hwndAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public uint flags;

        /// <summary>
        /// flags is cast to the SWP_Flags enum, so set bits print as names.
        /// </summary>
        public override string ToString() =>
            $"{x}:{y}:{cx}:{cy}:{((SWP_Flags)flags).ToString()}";
    }
}
