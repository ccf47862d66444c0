namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// The loader configuration of a device application; only the loader configuration builder reads
    /// and changes it.
    /// </summary>
    public interface ILoaderConfiguration
    {
    }
}
