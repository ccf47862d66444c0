/*
 * Holds two string constants giving the DriveMode and ParametersetVersion supplement names.
 */
namespace Lanrovel.Implementations.DeviceApplication
{
    internal static class Names
    {
        public const string DriveModeSupplementName = "DriveMode";

        public const string ParametersetVersionSupplementName = "ParametersetVersion";
    }
}
