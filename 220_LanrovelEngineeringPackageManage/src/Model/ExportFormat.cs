namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// The form packages are exported in.
    /// </summary>
    public enum ExportFormat
    {
        Package,
        MotorDataExchange
    }
}
