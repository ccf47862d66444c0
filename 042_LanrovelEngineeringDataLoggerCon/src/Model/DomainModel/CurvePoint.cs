namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    /// <summary>
    /// CurvePoint class.
    /// </summary>
    public class CurvePoint
    {
        /// <summary>
        /// Instance of x value.
        /// </summary>
        private object valueX;

        /// <summary>
        /// Instance of y value.
        /// </summary>
        private object valueY;

        /// <summary>
        /// Instance of valueOk.
        /// </summary>
        private bool valueOk;

        /// <summary>
        /// Initializes a new instance of the CurvePoint class.
        /// </summary>
        /// <param name="valueX">value x coordinate</param>
        /// <param name="valueY">value y coordinate</param>
        /// <param name="valueOk">value ok.</param>
        public CurvePoint(object valueX, object valueY, bool valueOk)
        {
            // X and Y are held as plain objects. The Y value is converted later by
            // CurvePoints.AddCurvePoint, so it must be convertible to that collection's data type.
            this.valueX = valueX;
            this.valueY = valueY;
            this.valueOk = valueOk;
        }

        /// <summary>
        /// Gets value of x.
        /// </summary>
        public object ValueX { get { return this.valueX; } }

        /// <summary>
        /// Gets value of y.
        /// </summary>
        public object ValueY { get { return this.valueY; } }

        /// <summary>
        /// Gets a value indicating whether value is ok.
        /// </summary>
        public bool ValueOk { get { return this.valueOk; } }
    }
}
