namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    /// <summary>
    /// Arguments handed to a module import strategy.
    /// </summary>
    public class ModuleImportArgs
    {
    }
}
