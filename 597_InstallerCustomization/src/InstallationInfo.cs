/*
 * Describes one installation on disk: product id, registry id, optional additional-folder name and
 * base location, from which it derives root, additional-root and relative folder names. Duplicate
 * produces a copy bound to another additional folder, and SelectProfile picks a startup profile.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;
using PELTELOR.ELREVIA.Installer;

namespace InstallerCustomization;

internal class InstallationInfo : PELTELOR.ELREVIA.Installer.IInstallationInfo
{
    public IProductId ProductId { get; set; }
    public Guid InstallationId { get; set; }
    public string Name { get; set; }
    public string Location { get; set; }
    public bool SupportsSharedInstallation { get; set; }

    public string RootDirectory => Path.Combine(Location, "PlcDesigner");
    /// <summary>
    /// Only installations that support sharing and have a non-blank name get a separate root. For
    /// Location C:\P and Name " A " this is C:\P\&lt;root folder&gt;\AdditionalFolders\A; otherwise
    /// it equals RootDirectory.
    /// </summary>
    public string AdditionalRootDirectory => SupportsSharedInstallation && !string.IsNullOrWhiteSpace(Name) ? Path.Combine(RootDirectory, "AdditionalFolders", Name.Trim()) : RootDirectory;
    public string RelativeProfilesPath => "Profiles";
    public string RelativePluginsPath => "PlugIns";
    public string RelativeCommonPath => "Common";
    public string ExecutableFileName => "PlcDesigner.exe";

    public InstallationInfo(IProductId productId, string location, Guid setupId, string name)
    {
        ProductId = productId;
        this.InstallationId = setupId;
        Name = name;

        Location = location;

        // Shared-installation support follows the key's IsModular flag, read by casting the id to
        // IProductKey.
        this.SupportsSharedInstallation = ((IProductKey)productId).IsModular;
    }

    public IInstallationInfo Duplicate(string name)
    {
        // A blank name becomes null, so the duplicate resolves its additional root back to
        // RootDirectory. The id, location and installation id are kept.
        name = string.IsNullOrWhiteSpace(name) ? null : name.Trim();
        return new InstallationInfo(this.ProductId, this.Location, this.InstallationId, name);
    }

    public string SelectProfile(IEnumerable<string> availableProfiles, string executableName, StartupContext context)
    {
        // Launching the installation's own executable, compared case-insensitively, selects no
        // profile. Any other executable gets the first available profile, or null when the list is
        // empty.
        if (executableName.Equals(this.ExecutableFileName, StringComparison.InvariantCultureIgnoreCase))
            return null;

        return availableProfiles.FirstOrDefault();
    }
}
