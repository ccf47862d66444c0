namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// The device-specific LDA options entered in the export dialog.
    /// </summary>
    public interface ILdaOptions
    {
    }
}
