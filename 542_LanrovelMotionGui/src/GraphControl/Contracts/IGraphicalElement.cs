#region Using Directives

using System.Drawing;
using System.Drawing.Drawing2D;
using Lanrovel.Motion.Gui.GraphControl.Implementation;

#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Defines methods, properties and events to be used by graphical elements of GraphControl.
    /// </summary>
    public interface IGraphicalElement : ITransformHolder, IStateContainer
    {
        /// <summary>
        /// Graphical element's ID.
        /// </summary>
        UniqueId Id { get; }

        /// <summary>
        /// Returns the capability module of this segment specified
        /// by <i>T</i>.
        /// </summary>
        /// <typeparam name="T">Capability module type.</typeparam>
        /// <returns>Specified capability module.</returns>
        T GetCapabilityModule<T>() where T : IOperatable;

        /// <summary>
        /// Capabilities that this graphical element can rely on.
        /// </summary>
        Capabilities Capabilities { get; }

        /// <summary>
        /// Scale of on the horizontal axes.
        /// </summary>
        IScale XScale { get; }

        /// <summary>
        /// Scale of on the vertical axes.
        /// </summary>
        IScale YScale { get; }

        /// <summary>
        /// Returns whether this graph element is in the specified search
        /// area of graph control.
        /// </summary>
        /// <param name="searchArea">Search area.</param>
        /// <param name="paperPoint">Paper point where the search is done.</param>
        /// <param name="screenPoint">Screen point where the search is done.</param>
        /// <param name="graphics">Graphics with the search area transformation applied.</param>
        bool Search(SearchAreas searchArea, PointF paperPoint, PointF screenPoint, Graphics graphics, ICoordinateEncoder scalingStrategy);

        /// <summary>
        /// Returns approximate coordinate value of the specified (X, Y) coordinate value 
        /// according to scales' resolution 
        /// </summary>
        /// <param name="x">X-coordinate value.</param>
        /// <param name="y">Y-coordinate value.</param>
        /// <returns>Approximated coordinate value. </returns>
        PointF GetApproximateCoordinateValue(float x, float y);
		/// <summary>
		/// Same as the (x, y) overload, taking both coordinates as one point. The result is snapped
		/// to the resolution of XScale and YScale.
		/// </summary>
		PointF GetApproximateCoordinateValue(PointF point);
	}
}
