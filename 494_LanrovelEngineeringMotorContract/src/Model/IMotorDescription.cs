namespace Lanrovel.Engineering.Motor.Contracts.Model {
    using DorsaVo;

    /// <summary>
    /// Motor description file, the file content of a motor and its model.
    /// </summary>
    public interface IMotorDescription {
        /// <summary>
        /// Gets the name of the motor description file for documentation purposes (RTF).
        /// </summary>
        /// <value>Filename of the motor description file, just the filename without considering paths.</value>
        string DescriptionFileName { get; }

        /// <summary>
        /// Gets the motor name.
        /// </summary>
        /// <value>The motor name.</value>
        string MotorName { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="IMotorDescription"/> is preview.
        /// </summary>
        /// <value>
        /// <c>true</c> if preview; otherwise, <c>false</c>.
        /// Preview means that motor data is available (from the index), but not from the motor
        /// description file.
        /// </value>
        bool IsPreview { get; }

        /// <summary>
        /// Resolves the preview state of the motor description file if the metadata of the
        /// motor were read from index. The motor description then contains the same data as a
        /// previously parsed motor description file.
        /// If no referenced motor description file exists, nothing happens.
        /// </summary>
        void ResolvePreview();

        /// <summary>
        /// The motor's LanrovelMotorID, in version C46/C86 (or previously: C1186/C86).
        /// </summary>
        int LanrovelMotorIdC86 { get; }

        /// <summary>
        /// The LXD representation of the motor.
        /// </summary>
        LXD Lxd { get; }

        /// <summary>
        /// The LXD representation of the LXDMotorContent node of the motor.
        /// </summary>
        LXDMotor LxdMotor { get; }
    }
}
