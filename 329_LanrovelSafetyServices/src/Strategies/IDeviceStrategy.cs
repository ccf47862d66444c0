namespace Lanrovel.Safety.Strategies
{
    /// <summary>
    /// What a device family contributes to the safety functions; found by the device strategy manager.
    /// </summary>
    public interface IDeviceStrategy
    {
        string EncodedType { get; }
    }
}
