namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines the information related to the Packages and Tools tabs in System Configuration.
    /// </summary>
    [Service]
    public interface IToolsHintManager
    {
        /// <summary>
        /// Gets or sets a value indicating whether the Tools tabpage was visited.
        /// </summary>
        bool ToolsTabPageVisited { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the Packages tabpage was visited.
        /// </summary>
        bool PackagesTabPageVisited { get; set; }

        /// <summary>
        /// Checks to see if there are any new updates.
        /// </summary>
        /// <returns>A value indicating whether there are new tool updates.</returns>
        bool IsToolsUpdateAvailable();

        /// <summary>
        /// Reads the list of tools from the server.
        /// </summary>
        /// <returns>List of tools that are available to download.</returns>
        LanrovelToolHintsTool[] ReadServerHintFile();

        /// <summary>
        /// Gets a list of new updated tools.
        /// </summary>
        /// <returns>List of tools that have been updated or are new to the system configuration.</returns>
        IList<LanrovelToolHintsTool> RetrieveNewToolsList();

        /// <summary>
        /// Saves the latest tools listing signature to the appropriate location.
        /// </summary>
        void SaveServerChecksum();
    }
}
