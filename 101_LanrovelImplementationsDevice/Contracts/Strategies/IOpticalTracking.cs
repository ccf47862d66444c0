namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Starts and stops the optical tracking (blinking LED) of the device it was handed out for.
    /// </summary>
    public interface IOpticalTracking
    {
        bool HasOpticalTracking { get; }

        object StartOpticalTracking(ushort trackTime);

        object StopOpticalTracking();
    }
}
