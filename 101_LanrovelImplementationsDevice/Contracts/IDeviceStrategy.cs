namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Marks a strategy that a device family contributes; the device strategy manager finds it by the device.
    /// </summary>
    public interface IDeviceStrategy
    {
    }
}
