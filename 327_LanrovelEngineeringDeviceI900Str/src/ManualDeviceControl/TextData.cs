/*
 * Holds the fixed English texts shown for the i950 manual control preconditions, each read through
 * a static property.
 */
namespace Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl
{
    /// <summary>
    /// The texts of the i950 manual control preconditions.
    /// </summary>
    internal static class TextData
    {
        public static string PreconditionControllerEnabled => "Controller enabled.";

        /// <summary>
        /// Texts that begin with "You cannot execute this command" name a condition that blocks the
        /// command; the short ones name a condition that holds.
        /// </summary>
        public static string PreconditionControllerInhibited => "You cannot execute this command because the controller of the device is inhibited.";

        public static string PreconditionForRunningNoActiveError => "No active error.";

        public static string PreconditionNoSto => "You cannot execute this command because the device is in safe torque off state.";

        public static string PreconditionNoUndervoltage => "You cannot execute this command because an undervoltage was detected.";

        public static string PreconditionSwitchOnDisabled => "Switch on disabled.";

        public static string PreconditionSwitchOnEnabled => "Switch on enabled.";

        public static string PreconditionTorqueSet => "Torque limits set.";
    }
}
