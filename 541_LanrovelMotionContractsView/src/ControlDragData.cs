namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Carries the information of a control being dragged.
    /// </summary>
    public class ControlDragData
    {
        /// <summary>
        /// Draw mode of the dragged curve.
        /// </summary>
        public string CurveDrawMode { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ControlDragData()
        {
        }
    }
}
