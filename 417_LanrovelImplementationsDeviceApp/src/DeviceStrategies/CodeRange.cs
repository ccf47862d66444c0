/*
 * Holds a minimum and a maximum code number as two plain integer fields.
 */
namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
    internal struct CodeRange
    {
        internal int MinCodeNumber;
        internal int MaxCodeNumber;
    }
}
