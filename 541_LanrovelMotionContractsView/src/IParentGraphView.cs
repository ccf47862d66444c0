namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Contract for the parent graph view, used from inner and outer splitter movements.
    /// </summary>
    public interface IParentGraphView
    {
        /// <summary>
        /// To refresh all the control points on View
        /// </summary>
        void RefreshControlPoints();
    }
}
