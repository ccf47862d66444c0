using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    /// <summary>
    /// Identifies which mode is used during selection of placeholders.
    /// </summary>
    [Flags]
    public enum VersionUpdateFlags : UInt64
    {
        /// <summary>
        /// No specific settings chosen (default)
        /// </summary>
        [ReleasedEnumMember]
        Regular					= 0x0000000000000000,
        /// <summary>
        /// Resolves placeholders to the default versions of the respective (system) installation
        /// </summary>
        [ReleasedEnumMember]
        NoUpdates				= 0x0000000000000001,
        /// <summary>
        /// Avoids causing any GUI
        /// </summary>
        [ReleasedEnumMember]
        SilentMode				= 0x0000000000000002,
        /// <summary>
        /// Replaces placeholders and updates the versions to new version if available
        /// </summary>
        [ReleasedEnumMember]
        UpdateAll				= 0x000000000000FFFC,
        /// <summary>
        /// Bit 0x4 lies inside the UpdateAll mask, so UpdateAll also updates custom providers.
        /// </summary>
        [ReleasedEnumMember]
        UpdateAllCustomProviders = 0x0000000000000004,
        /// <summary>
        /// Replaces library placeholders and updates library versions if a new version is available
        /// </summary>
        [ReleasedEnumMember]
        UpdateLibraries			= 0x0000000000000008,
        /// <summary>
        /// Replaces compiler placeholders and updates compiler versions if a new version is available
        /// </summary>
        [ReleasedEnumMember]
        UpdateCompiler			= 0x0000000000000010,
        /// <summary>
        /// Replaces visualization placeholders and updates visualization versions if a new version is available
        /// </summary>
        [ReleasedEnumMember]
        UpdateVisualisation		= 0x0000000000000020,
        /// <summary>
        /// Replaces device placeholders and updates device versions if a new version is available
        /// </summary>
        [ReleasedEnumMember]
        UpdateDevices			= 0x0000000000000040,
        /// <summary>
        /// Replaces VisualizationStyle placeholders and updates visualization versions if a new version is available
        /// </summary>
        [ReleasedEnumMember]
        UpdateVisualisationStyles = 0x0000000000000080,
        /// <summary>
        /// Replaces placeholder reference that do not exist in the project with unbound placeholders
        /// </summary>
        [ReleasedEnumMember]
        UpdateUnresolvedUnboundPlaceholders = 0x0000000000000100,
        // The flags the file commands (270) set: a project made by a wizard, and a project told that it was updated.
        Wizard = 0x0000000000000200,
        NotifyProjectIsUpdated = 0x0000000000000400,
        // Another version's names (665).
        None = Regular,
        All = UpdateAll,
    }
}
