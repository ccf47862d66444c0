namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Fixed indices of the graph control: its first scale, and the first (zero) index of a
    /// graphical object's control point sets.
    /// </summary>
    public static class GraphConstants
    {
        public const int FirstScaleId = 0;

        public const byte ZeroIndexed = 0;
    }
}
