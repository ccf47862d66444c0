using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Profiles are used to build up a cache of available components that can be distributed to installations, sites and projects.
    /// </summary>
    /// <remarks>
    /// Installation item name/icon text:
    /// - Does "NonVersionPart ServicePack VersionPart" exist in the i.[p/l]otool file?
    ///   - yes: "#NonVersionPart#Servicepack#VersionPart#" (parts that don't exist are left out)
    ///   - no: "#NonVersionPart#Servicepack#"
    ///   
    /// Installation item location text, installation tool location text:<br/>
    /// SELECTFIRSTALPHABETICAL "%ProfilePath%/(?&lt;ServerPath&gt;.*)((?&lt;NonVersionPart&gt;\.(library|package))?(?&lt;ServicePack[ service pack]&gt;[ service pack])\k&lt;ServicePack&gt;(?&lt;VersionPart&gt;[._-][0-9]{4}\.[0-9]{2}\.[0-9]{2})+)(?&lt;Versioninformation&gt;(\k&lt;NonVersionPart&gt;\.(library|package))?(\k&lt;VersionPart&gt;)?)?\.(plcprj|plchistory)$"
    ///
    /// Cached presence:<br/>
    /// Yes, if the file is newer than the cached file or not cached at all:<br/>
    /// "NonVersion Part#ServicePack[#VersionPart]#[ServerPath]"
    /// </remarks>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute("3.5.7.0")]
    public interface IProfileItem2 : IProfileItem, IFileBasedItem, IItem
    {
        /// <summary>
        /// If true, ElreVia will place a shortcut to the namespace into Startmenu/ElreVia/ProfileName.
        /// </summary>
        [ReleasedProperty("3.5.7.0")]
        bool CreateStartMenuLink { get; }

        /// <summary>
        /// If true, ElreVia will place a shortcut to the profile into Startmenu/ElreVia/ProfileName
        /// and a shortcut to the Profileinfofile into the desktop.
        /// </summary>
        [ReleasedProperty("3.5.7.0")]
        bool CreateDesktopLink { get; }
    }
}
