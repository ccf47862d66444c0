using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Type and support description for overlay support of visualizations
    /// </summary>
    [TypeGuid("{05125339-DC8C-4673-B403-E21BEC548370}")]
    public enum OverlaySupport
    {
        /// <summary>
        /// Undefined, same behavior as disabled
        /// </summary>
        [ReleasedEnumMember]
        Undefined = 0,
        /// <summary>
        /// Overlay enabled, all devices can work in overlay mode
        /// </summary>
        [ReleasedEnumMember]
        Enabled = 1,
        /// <summary>
        /// Overlay disabled, overlay mode can break semantics
        /// </summary>
        [ReleasedEnumMember]
        Disabled = 2,
        // The visual manager's merger and event watcher name them so (another version's names).
        Enable = Enabled, Overlay = Enabled,
        Disable = Disabled, NoOverlay = Disabled

    }
}
