namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    /// <summary>
    /// State of the tools.
    /// </summary>
    public enum ToolsState
    {
        /// <summary>
        /// None is last, so it is not the default; the default value is NewToolsAvailable.
        /// </summary>
        NewToolsAvailable,
        ToolsInstalled,
        Maintenance,
        None,
        LibrariesAvailable
    }
}
