namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// A signal source that is computed and not recorded on the device.
    /// </summary>
    public interface IVirtualSignalSource : ISignalSource
    {
    }
}
