namespace Lanrovel.Motion.Implementations.Presenter
{
    /// <summary>
    /// Data point class.
    /// </summary>
    [System.CLSCompliant(false)]
    public class DataPoint
    {
        /// <summary>
        /// Initializes a new instance of the DataPoint class.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        public DataPoint(double x, double y)
        {
            // The 2D form sets Z and W to the same constant-table default, so a 2D point written
            // under the Z-writing version gets that default for Z.
            this.X = x;
            this.Y = y;
            this.Z = ConstantTable.GetDouble(0);
            this.W = ConstantTable.GetDouble(0);
        }

        /// <summary>
        /// Initializes a new instance of the DataPoint class.
        /// </summary>
        /// <param name="x">X value.</param>
        /// <param name="y">Y value.</param>
        /// <param name="z">Z value.</param>
        /// <param name="w">W value.</param>
        public DataPoint(double x, double y, double z, double w)
        {
            // Values are fixed after construction; a point must be replaced, not edited, to change
            // coordinates.
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.W = w;
        }

        /// <summary>
        /// Gets X value.
        /// </summary>
        public double X { get; private set; }

        /// <summary>
        /// Gets Y value.
        /// </summary>
        public double Y { get; private set; }

        /// <summary>
        /// Gets Z value.
        /// </summary>
        public double Z { get; private set; }

        /// <summary>
        /// Gets W value.
        /// </summary>
        public double W { get; private set; }
    }
}
