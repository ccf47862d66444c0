namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;

    /// <summary>
    /// Two fixed profiles; the default value of the enum is Profile1.
    /// </summary>
    public enum OpenLoopProfile
    {
        Profile1,
        Profile2,

        // The names the i950 strategy uses.
        TrapezoidalProfile = Profile1,
        TriangularProfile = Profile2
    }

    /// <summary>
    /// Normal is the default value, so an unset direction reads as Normal.
    /// </summary>
    public enum MoveDirection
    {
        Normal,
        Inverse,

        // The names the i950 strategy uses.
        Right = Normal,
        Left = Inverse
    }

    /// <summary>
    /// Open-loop movement: direction and profile are set first and Run then uses them, so Run takes
    /// no speed argument.
    /// </summary>
    [Strategy]
    public interface IManualMOLProfile : IManualMovementBase, IDeviceStrategy
    {
        /* Qualities */
        MoveDirection GetDirection();

        ///<summary>
        /// Retrieves currently selected open loop profile from the device.
        ///</summary>
        OpenLoopProfile GetProfile();

        /// <summary>
        /// Callers should check this before using the other members.
        /// </summary>
        bool IsSupported();

        ///<summary>
        /// Sets the movement direction.
        ///</summary>
        void SetDirection(MoveDirection dir);

        ///<summary>
        /// Sets the open loop profile for further movements of the device.
        ///</summary>
        void SetProfile(OpenLoopProfile profile);

        ///<summary>
        /// Checks state and starts movement in configured direction and speed when runnable.
        ///</summary>
        void Run(int axisNumber, System.Threading.CancellationToken cancelToken);
    }
}
