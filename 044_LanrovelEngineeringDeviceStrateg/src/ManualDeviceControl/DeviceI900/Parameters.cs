/*
 * Builds the i900 axis command parameter address at sub-index 1, shifting the base index by 2048
 * for any axis number above 1.
 */
namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI900
{
    using Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// Class which currently contains all parameters.
    /// </summary>
    internal static class Parameters
    {
        public static IndexId GetAxisCommandCode(int axis)
        {
            const int IdxAxisCommandCode = 10274;
            return new IndexId(GetAddress(axis, IdxAxisCommandCode), 1);
        }

        private static int GetAddress(int axis, int index)
        {
            const int Axis2OffSet = 2048;

            // For example, axis 2 gives 10274 + 2048 = 12322, while axis 1, 0 or a negative number
            // keeps 10274.
            return index + (axis > 1 ? Axis2OffSet : 0);
        }
    }
}
