namespace Lanrovel.Motion.Gui.Printing.Report
{
    /// <summary>
    /// Edges of a print area, as computed by <see cref="PrintMarginCalculator"/>.
    /// </summary>
    internal struct Bounds
    {
        public Bounds(float left, float top, float right, float bottom)
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
    }
}
