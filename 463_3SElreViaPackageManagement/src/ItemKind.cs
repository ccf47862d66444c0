using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Contains all elements that are part of a package (plug-ins, libraries description files etc.)
    /// </summary>
    /// <remarks>
    /// NOTE: New enumeration members need to be appended to the end of the list since serialization is depending on the order.
    /// </remarks>
    public enum ItemKind
    {
        /// <summary>
        /// Resource-only plug-in is defined in an IInstallItem
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        PlugIn = 0x0,

        /// <summary>
        /// Library
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        Library = 0x1,

        /// <summary>
        /// Device description
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        DeviceDescription = 0x2,

        /// <summary>
        /// Vendor description
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        VendorDescription = 0x3,

        /// <summary>
        /// Profile
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        Profile = 0x4,

        /// <summary>
        /// Informational Profile
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        InformationalProfile = 0x5,

        /// <summary>
        /// Change profile
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        ProfileChange = 0x6,

        /// <summary>
        /// Standard files
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        File = 0x7,

        /// <summary>
        /// Add command to menu
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        AddMenuCommand = 0x8,

        /// <summary>
        /// Add command to toolbar
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        AddToolbarCommand = 0x9,

        /// <summary>
        /// Assign short cut key to command
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        AssignShortcut = 0xA,

        /// <summary>
        /// Add documnet view for document template
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        AddView = 0xB,

        /// <summary>
        /// Add OnlineHelp File(s) or Folder(s)
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        OnlineHelpFileItem = 0xC,

        /// <summary>
        /// Merge OnlineHelp setups
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        OnlineHelpMergeItem = 0xD,

        /// <summary>
        /// Add/remove a menu command
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        MenuConfiguration = 0xE,

        /// <summary>
        /// Add/removes a entry from a ToolbarConfiguration
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        ToolbarConfiguration = 0xF,
        /// <summary>
        /// A keyboard configuration item
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        KeyboardConfiguration = 0x10,

        /// <summary>
        /// A visualization extension
        /// </summary>
        [ReleasedEnumMember("3.5.0.0")]
        [Obsolete("Due to the modularization of the PackageManager, visualization items have been moved to the corresponding AddOn. See ExtensionItem.")]
        VisualizationExtension = 0x11,

        /// <summary>
        /// Activates an option
        /// </summary>
        [ReleasedEnumMember("3.5.5.0")]
        Option = 0x12,

        /// <summary>
        /// Library profile
        /// </summary>
        [ReleasedEnumMember("3.5.7.0")]
        LibraryProfile = 0x13,

        /// <summary>
        /// A visualization style
        /// </summary>
        [ReleasedEnumMember("3.5.7.0")]
        [Obsolete("Due to the modularization of the PackageManager, visualization items have been moved to the corresponding AddOn. See ExtensionItem.")]
        VisualizationStyle = 0x14,

        /// <summary>
        /// External call
        /// </summary>
        [ReleasedEnumMember("3.5.7.0")]
        ExternalCall = 0x15,

        /// <summary>
        /// Folder
        /// </summary>
        [ReleasedEnumMember("3.5.7.0")]
        Folder = 0x16,

        /// <summary>
        /// Plug-In resource file
        /// </summary>
        [ReleasedEnumMember("3.5.7.0")]
        PlugInResourceFile = 0x17,

        /// <summary>
        /// Interface resource file
        /// </summary>
        [ReleasedEnumMember("3.5.7.0")]
        InterfaceResourceFile = 0x18,

        /// <summary>
        /// GAC resource file
        /// </summary>
        [ReleasedEnumMember("3.5.7.0")]
        GACResourceFile = 0x19,

        /// <summary>
        /// OnlineHelp structure information for a plug-in
        /// </summary>
        [ReleasedEnumMember("3.5.7.0")]
        OnlineHelpStructureItem = 0x1A,

        /// <summary>
        /// Unassign shortcut
        /// </summary>
        [ReleasedEnumMember("3.5.10.0")]
        UnassignShortcut = 0x1B,

        /// <summary>
        /// Compatibility interface file
        /// </summary>
        [ReleasedEnumMember("3.5.11.0")]
        CompatibilityInterfaceFile = 0x1C,

        /// <summary>
        /// Interface file
        /// </summary>
        [ReleasedEnumMember("3.5.11.0")]
        InterfaceFile = 0x1D,

        /// <summary>
        /// Extension menu item
        /// </summary>
        [ReleasedEnumMember("3.5.11.0")]
        ExtensionItem = 0x1E,

        /// <summary>
        /// Platform specific file
        /// </summary>
        [ReleasedEnumMember("3.5.15.0")]
        PlatformSpecificFile = 0x1F,

        /// <summary>
        /// Link item to order plug-in and interface items
        /// </summary>
        [ReleasedEnumMember("3.5.19.20")]
        Link = 0x20,
        // An HTML5 visualization element (665's package item).
        VisualizationElement = 10950,
    }
}
