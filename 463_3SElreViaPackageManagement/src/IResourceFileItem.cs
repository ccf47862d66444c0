using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Resource files are localized into different languages
    /// </summary>
    /// <remarks>
    /// Installation item name/icon text:
    /// - Does "ServerPath[%%Version][Culture]" exist in the.[i/p/l]potool file?
    ///   - yes: "ServerPath Version Culture" (only Culture is left if Version info doesn't exist and Culture is neutral)
    ///          table icon, if Culture is neutral
    ///   - no:  "ServerPath [Version] [Culture]" (version and culture only if exists, culture only if not neutral)
    ///          table icon if Culture is neutral, Version information in italics if version computed
    ///
    /// Installation item location text:<br/>
    /// - (Culture neutral) SELECTFIRSTALPHABETICAL "%InterfacesPath%/(?&lt;ServerPath&gt;.*)(?&lt;VersionPart&gt;[._-][0-9]{4}\.[0-9]{2}\.[0-9]{2})?(\k&lt;VersionPart&gt;)?(?&lt;Versioninformation&gt;(\k&lt;VersionPart&gt;)?)?\.resources$"
    /// - (Culture not neutral) SELECTFIRSTALPHABETICAL "%InterfacesPath%/(?&lt;ServerPath&gt;.*)\ \[(?&lt;Culture&gt;.*)\](?&lt;VersionPart&gt;[._-][0-9]{4}\.[0-9]{2}\.[0-9]{2})?(\k&lt;VersionPart&gt;)?(?&lt;Versioninformation&gt;(\k&lt;VersionPart&gt;)?)?\.resources$"
    ///
    /// Installation tool location text:<br/>
    /// SELECTSPECIFICFILE as detected in Designer
    /// </remarks>
    [ReleasedInterface("3.5.10.0")]
    public interface IResourceFileItem : IFileBasedItem, IItem
    {
        /// <summary>
        /// Culture of the resource file.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        CultureInfo Culture { get; }
    }
}
