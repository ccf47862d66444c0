using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// The target profile's version of a component is going to be set to a specific version.
    /// </summary>
    /// <remarks>
    /// Table
    /// <list type="table">
    /// <item><description>Cached presence</description><description>Yes [PlugIn guid and version of the profile file]</description></item>
    /// <item><description>Designer item name/icon text</description><description>Does "ServerPath[%%Version] PlugInGuid Version" exist in the.[i]potool file?<br/> yes: "ServerPath Version PlugInGuid Version" <br/> no: "ServerPath Version PlugInGuid"</description></item>
    /// <item><description>Designer location text<br/>"When adding the PlugIn to an installation item, the Designer will choose a file matching the search pattern. When a file matching the service pack default name is present, this file is chosen. Otherwise the latest version of the first matching file alphabetically will be chosen."</description><description>SELECTFIRSTALPHABETICAL "%ProfilePath%/(?&lt;ServerPath&gt;.*)((?&lt;NonVersionPart&gt;\.(library|package))?(?&lt;ServicePack[ service pack]&gt;[ service pack])\k&lt;ServicePack&gt;(?&lt;VersionPart&gt;[._-][0-9]{4}\.[0-9]{2}\.[0-9]{2}?))(\k&lt;VersionPart&gt;)?(?&lt;Versioninformation&gt;(?&lt;NonVersionPart&gt;\.(library|package))?(\k&lt;VersionPart&gt;)?)?\.(plcprj|plchistory)$"</description></item>
    /// <item><description>Installation tool location text</description><description>SELECTFIRSTALPHABETICAL "%ProfilePath%/(?&lt;ServerPath&gt;.*)((?&lt;NonVersionPart&gt;\.(library|package))?(?&lt;ServicePack[ service pack]&gt;[ service pack])\k&lt;ServicePack&gt;(?&lt;VersionPart&gt;[._-][0-9]{4}\.[0-9]{2}\.[0-9]{2}?))(\k&lt;VersionPart&gt;)?(?&lt;Versioninformation&gt;(?&lt;NonVersionPart&gt;\.(library|package))?(\k&lt;VersionPart&gt;)?)?\.(plcprj|plchistory)$"</description></item>
    /// </list>
    /// </remarks>
    [ReleasedInterface("3.5.10.0")]
    public interface IProfileChangeItem : IItem, IItemRequiresTargetProfile
    {
        /// <summary>
        /// The plug-in whose version in the target profile is to be modified.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        Guid PlugInGuid { get; }

        /// <summary>
        /// The new version of the component in the target profile.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        Version Version { get; }
    }
}
