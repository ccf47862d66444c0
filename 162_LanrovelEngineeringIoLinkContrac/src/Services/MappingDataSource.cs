namespace Lanrovel.Engineering.IoLink.Contracts.Services
{
    /// <summary>
    /// Chooses between the values cached by the mapping observer and a direct access to the device.
    /// </summary>
    public enum MappingDataSource
    {
        Observer,
        Device,

        // Name other parts read Observer under.
        Observe = Observer
    }
}
