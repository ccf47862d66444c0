namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI700
{
    /// <summary>
    /// Tracks the device state.
    /// </summary>
    public class DeviceStateInfo
    {
        /// <summary>
        /// The axis number.
        /// </summary>
        private int? axis;

        /// <summary>
        /// The axis command.
        /// </summary>
        private byte? axisCommand;

        /// <summary>
        /// The cyclic control activation.
        /// </summary>
        private byte? cyclicControlActivation;

        /// <summary>
        /// The drive mode.
        /// </summary>
        private byte? driveMode;

        /// <summary>
        /// The speed.
        /// </summary>
        private double? speed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStateInfo"/> class.
        /// </summary>
        public DeviceStateInfo()
        {
        }

        /// <summary>
        /// Gets or sets the number of the axis.
        /// </summary>
        /// <value>
        /// Axis number.
        /// </value>
        public int Axis
        {
            get
            {
                // Each getter returns 0 when its field was never set or was cleared. Use the
                // matching Is…Set property to tell "unset" apart from a real 0.
                return this.axis.GetValueOrDefault();
            }

            // Setting a value marks it as present until the next Clear.
            set
            {
                this.axis = value;
            }
        }

        /// <summary>
        /// Gets or sets the axis command.
        /// </summary>
        /// <value>
        /// The axis command.
        /// </value>
        public byte AxisCommand
        {
            get
            {
                return this.axisCommand.GetValueOrDefault();
            }

            set
            {
                this.axisCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the cyclic control.
        /// </summary>
        /// <value>
        /// The cyclic control.
        /// </value>
        public byte CyclicControlActivation
        {
            get
            {
                return this.cyclicControlActivation.GetValueOrDefault();
            }

            set
            {
                this.cyclicControlActivation = value;
            }
        }

        /// <summary>
        /// Gets or sets the drive mode.
        /// </summary>
        /// <value>
        /// The drive mode.
        /// </value>
        public byte DriveMode
        {
            get
            {
                return this.driveMode.GetValueOrDefault();
            }

            set
            {
                this.driveMode = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is axis command set.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is axis command set; otherwise, <c>false</c>.
        /// </value>
        public bool IsAxisCommandSet
        {
            get
            {
                // True only after a value was stored. Restore steps use this to skip writing
                // values that were never read.
                return this.axisCommand != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is cyclic control activation set.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is cyclic control activation set; otherwise, <c>false</c>.
        /// </value>
        public bool IsCyclicControlActivationSet
        {
            get
            {
                return this.cyclicControlActivation != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is drive mode set.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is drive mode set; otherwise, <c>false</c>.
        /// </value>
        public bool IsDriveModeSet
        {
            get
            {
                return this.driveMode != null;
            }
        }

        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        /// <value>
        /// The speed.
        /// </value>
        public double Speed
        {
            // Speed has no Is…Set flag, so an unset speed reads as 0.
            get
            {
                return this.speed.GetValueOrDefault();
            }

            set
            {
                this.speed = value;
            }
        }

        /// <summary>
        /// Clears the set values.
        /// </summary>
        public void Clear()
        {
            // Speed is not cleared here. It keeps the value read by the last RunAction.
            this.axisCommand = null;
            this.axis = null;
            this.cyclicControlActivation = null;
            this.driveMode = null;
        }
    }
}
