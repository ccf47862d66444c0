namespace Lanrovel.Motion.Implementations.View.HelperClasses
{
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// A point the graph and tappet views hand to their commands, made from its two coordinates.
    /// </summary>
    public class PointXY : ExtremumPoint
    {
        public PointXY()
        {
        }

        public PointXY(INumber x, INumber y)
        {
            this.X = x;
            this.Y = y;
        }
    }
}
