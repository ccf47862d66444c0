namespace Lanrovel.Safety.Strategies
{
    /// <summary>
    /// Marks what a device family contributes to the safety functions.
    /// </summary>
    public interface IDeviceStrategy
    {
    }
}
