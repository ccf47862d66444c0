using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.Device8400
{
    /// <summary>
    /// Parameters identifiers helper class.
    /// </summary>
    internal static class Parameters
    {
        /// <summary>
        /// C00002 Controller inhibit.
        /// </summary>
        public static readonly CodeId ControllerInhibit = new CodeId(2, 16);

        /// <summary>
        /// C00158/0 ControllerInhibitStatus.
        /// </summary>
        public static readonly CodeId ControllerInhibitStatus = new CodeId(158, 0);

        /// <summary>
        /// C00155/0 ErrorState.
        /// </summary>
        public static readonly CodeId ErrorState = new CodeId(155, 0);

        /// <summary>
        /// C00462/2 ManualControlActive.
        /// </summary>
        public static readonly CodeId ManualControlActive = new CodeId(462, 2);

        /// <summary>
        /// C00462/1 ManualControlOnOff.
        /// </summary>
        public static readonly CodeId ManualControlOnOff = new CodeId(462, 1);

        /// <summary>
        /// C00150/0 ParameterC150.
        /// </summary>
        public static readonly CodeId ParameterC150 = new CodeId(150, 0);

        /// <summary>
        /// C00461/1 RampSeconds.
        /// </summary>
        public static readonly CodeId RampSeconds = new CodeId(461, 1);

        /// <summary>
        /// C00729/2 Speed.
        /// </summary>
        public static readonly CodeId Speed = new CodeId(729, 2);

        /// <summary>
        /// C00464/1 Timeout.
        /// </summary>
        public static readonly CodeId Timeout = new CodeId(464, 1);
    }

    /// <summary>
    /// Values of C00462/1, the manual control mode: off, or the drive controlled by the tool.
    /// </summary>
    internal enum Value_ManualControlOnOff : ushort
    {
        Off = 0,
        Controller = 1
    }

    /// <summary>
    /// Values of the controller inhibit command C00002/16.
    /// </summary>
    internal enum Value_ControllerInhibit : byte
    {
        NoInhibit = 0,
        Inhibit = 1
    }

    /// <summary>
    /// The value of the status word C00150 while the drive is under the control of the tool.
    /// </summary>
    internal enum Value_ParameterC150 : ushort
    {
        Controller = 1
    }
}
