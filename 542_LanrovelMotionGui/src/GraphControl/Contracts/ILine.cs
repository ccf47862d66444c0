#region Using Directives

using System.Drawing;

#endregion

namespace  Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Interface for line graphical object implementations.
    /// </summary>
    public interface ILine : IGraphicalObject
    {
        /// <summary>
        /// Line end in the same coordinate system as StartPoint.
        /// </summary>
        PointF EndPoint { get; }
        /// <summary>
        /// Line start. Together with EndPoint it defines the line whose ExactBound is reported.
        /// </summary>
        PointF StartPoint { get; }
    }
}
