namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// The result of importing a module.
    /// </summary>
    public interface IImportResult
    {
    }
}
