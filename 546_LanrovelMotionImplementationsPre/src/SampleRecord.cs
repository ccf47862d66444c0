namespace Lanrovel.Motion.Implementations.Presenter
{
    /// <summary>
    /// Trajectory item class.
    /// </summary>
    [System.CLSCompliant(false)]
    public class SampleRecord
    {
        /// <summary>
        /// Initializes a new instance of the SampleRecord class.
        /// </summary>
        public SampleRecord()
        {
            // Every field starts at zero, so an unset section is written as zeros rather than
            // being omitted.
            this.Id = 0;
            this.BaseType = 0;
            this.Velocity = 0;
            this.Acceleration = 0;
            this.Torque = 0;
            this.Current = 0;
            this.Voltage = 0;
            this.Temperature = 0;
            this.Pressure = 0;
            this.Load = 0;
            this.Offset = 0;
        }

        /// <summary>
        /// Gets or sets identifier.
        /// </summary>
        public uint Id { get; set; }

        /// <summary>
        /// Gets or sets base type.
        /// </summary>
        public double BaseType { get; set; }

        /// <summary>
        /// Gets or sets velocity.
        /// </summary>
        public double Velocity { get; set; }

        /// <summary>
        /// Gets or sets acceleration.
        /// </summary>
        public double Acceleration { get; set; }

        /// <summary>
        /// Gets or sets torque.
        /// </summary>
        public double Torque { get; set; }

        /// <summary>
        /// Gets or sets current.
        /// </summary>
        public double Current { get; set; }

        /// <summary>
        /// Gets or sets voltage.
        /// </summary>
        public double Voltage { get; set; }

        /// <summary>
        /// Gets or sets temperature.
        /// </summary>
        public double Temperature { get; set; }

        /// <summary>
        /// Gets or sets pressure.
        /// </summary>
        public double Pressure { get; set; }

        /// <summary>
        /// Gets or sets load.
        /// </summary>
        public double Load { get; set; }

        /// <summary>
        /// Gets or sets offset.
        /// </summary>
        public double Offset { get; set; }
    }
}
