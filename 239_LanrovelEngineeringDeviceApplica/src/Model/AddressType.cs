namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// Selects whether a parameter is addressed by code/subcode or by index/subindex.
    /// </summary>
    public enum AddressType
    {
        Code = 0,
        Index = 1
    }
}
