/*
 * Connects the installer to installations recorded in the machine registry. It discovers installs
 * under the 32- and 64-bit vendor keys and turns each into an InstallationInfo, one per additional
 * folder where shared installs exist. It also parses and builds product keys, versions and ids,
 * and performs uninstalls. An uninstall first removes an additional folder when others remain.
 * Otherwise it matches Windows Uninstall registry entries by display name and by a version taken
 * from the install folder name, runs their commands elevated, and then clears the install
 * directory.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PELTELOR.ELREVIA.Installer;

namespace InstallerCustomization;

public class InstallationProvider : PELTELOR.ELREVIA.Installer.Customization.IInstallationProvider
{
    private readonly IFileSystem _io;
    private readonly PELTELOR.ELREVIA.Installer.Services.IShellService _shellService;

    private const RegistryHive HKLM = RegistryHive.LocalMachine;

    public string Identifier => "PlcDesigner";
    public string ProductType => "ELREVIA";
    public string CustomizationKey => "PlcDesigner";
    public Version SupportedInstallerVersion => new(4, 255, 255, 99999);
    public string DefaultAddOnChannel => "Releases";

    /// <summary>
    /// Claims only instances of this assembly's InstallationInfo type.
    /// </summary>
    public bool CanHandle(IInstallationInfo installationInfo)
    {
        return installationInfo is InstallationInfo;
    }

    public IEnumerable<IInstallationInfo> GetInstallations()
    {
        var setups = GetOEMInstallationsFromRegistry().OrderByDescending(p => p.Version);

        foreach (var setup in setups)
        {
            var key = new ProductKey();
            key.Generation = new Version(setup.Version.Major, setup.Version.Minor, setup.Version.Build, 0);
            key.Bit = setup.Bit;
            var version = new ProductVersion(new Version(setup.Version.Revision, 0, 0, 0), "");
            var id = new ProductId(key, version);
            var installationInfo = new InstallationInfo(id, setup.Location, setup.InstallationId, null);

            if (installationInfo.SupportsSharedInstallation && installationInfo.GetAdditionalFolders().Any())
            {
                foreach (var installation in installationInfo.GetAdditionalFolders())
                {
                    yield return installationInfo.Duplicate(installation);
                }
            }
            else
            {
                yield return installationInfo;
            }
        }
    }

    /// <summary>
    /// Holds the raw values read from one registry setup subkey before they are converted to
    /// product ids.
    /// </summary>
    internal class RegistryInfo
    {
        internal Version Version { get; set; }
        internal int Bit { get; set; }
        internal Guid InstallationId { get; set; }
        internal string Location { get; set; }
    }

    /// <summary>
    /// Collects setups from the 32-bit key, reached through the WOW6432Node path, and, on 64-bit
    /// Windows, from the 64-bit registry view. GetRegistryInfos builds its list eagerly, so a bad
    /// value in any subkey throws inside the try and the whole result becomes an empty list.
    /// </summary>
    private IEnumerable<RegistryInfo> GetOEMInstallationsFromRegistry()
    {
        try
        {
            IEnumerable<RegistryInfo> setups = Enumerable.Empty<RegistryInfo>();
            var keyPath32 = @"SOFTWARE\WOW6432Node\Lanrovel\PlcDesigner3.x";
            var key32 = Registry.LocalMachine.OpenSubKey(keyPath32);
            if (key32 != null)
            {
                setups = setups.Concat(GetRegistryInfos(key32, 32));
            }
            if (Environment.Is64BitOperatingSystem)
            {
                var keyPath64 = @"SOFTWARE\Lanrovel\PlcDesigner";
                var key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(keyPath64);
                if (key64 != null)
                {
                    setups = setups.Concat(GetRegistryInfos(key64, 64));
                }
            }
            return setups;
        }
        catch (Exception)
        {
        }
        return new List<RegistryInfo>();
    }

    /// <summary>
    /// A subkey is kept only when it has a Version value and a Path whose Common folder holds the
    /// product executable. A missing Version skips the subkey, while an unparsable Version or RegID
    /// throws to the caller.
    /// </summary>
    private IEnumerable<RegistryInfo> GetRegistryInfos(RegistryKey registryKey, int bit)
    {
        var setups = new List<RegistryInfo>();
        foreach (var setupName in registryKey.GetSubKeyNames())
        {
            var setupKey = registryKey.OpenSubKey(setupName);
            if (setupKey != null)
            {
                var str = (string)setupKey.GetValue("Version");
                if (str != null)
                {
                    var newVersion = new Version(str);
                    var workingSetup = new RegistryInfo
                    {
                        Version = newVersion,
                        Bit = bit,
                        InstallationId = Guid.Parse((string)setupKey.GetValue("RegID")),
                        Location = (string)setupKey.GetValue("Path"),
                    };
                    if (!string.IsNullOrEmpty(workingSetup.Location) && File.Exists(Path.Combine(workingSetup.Location, @"PlcDesigner\Common\PlcDesigner.exe")))
                    {
                        setups.Add(workingSetup);
                    }
                }
            }
        }
        return setups;
    }

    /// <summary>
    /// The parser's null result is turned into a FormatException, so callers get either an id or an
    /// error.
    /// </summary>
    public IProductId Parse(string productIdString)
    {
        var productId = ProductIdParser.ParseProductId(productIdString);
        if (productId is null) throw new FormatException();
        return productId;
    }

    /// <summary>
    /// Only InstallationInfo is handled; any other implementation reports false without anything
    /// being done.
    /// </summary>
    public async Task<bool> Uninstall(IInstallationInfo installationInfo, bool silent)
    {
        if (installationInfo is not InstallationInfo info)
            return false;

        return await this.UninstallAsync(info, silent).ConfigureAwait(false);
    }

    /// <summary>
    /// Only the exact product display name is accepted; any other product yields null.
    /// </summary>
    public IProductKey GetProductKey(string product, string generation, int bit)
    {
        if (product != "PLC Designer") return null;
        var version = ParseGenerationString(generation);
        return new ProductKey { Bit = bit, Generation = version };
    }

    private Version ParseGenerationString(string generation)
    {
        var parts = generation.Split('.');
        if (parts.Length >= 3)
        {
            return new Version(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), 0);
        }

        return new Version(int.Parse(parts[0]), int.Parse(parts[1]), 0, 0);
    }

    public IProductVersion GetProductVersion(IProductKey key, int patch, int hotfix, int build, string annotation)
    {
        if (key.CustomizationKey != "PLCDesigner" || key.ProductName != "PLC Designer") return null;
        return new ProductVersion(new Version(patch, 0, 0, 0), "");
    }

    public IProductId GetProductId(IProductKey productKey, IProductVersion productVersion)
    {
        return new ProductId(productKey, productVersion);
    }

    public string CreateSetupArguments(
        string setupPath,
        IProductId productId,
        bool silent,
        bool isModular,
        string destinationFolder,
        string installationName,
        string logFilePath,
        bool noPackages)
    {
        if (productId is not ProductId) return null;
        var sb = new StringBuilder();
        return sb.ToString();
    }

    /// <summary>
    /// The installer's proposed arguments are used unchanged.
    /// </summary>
    public string CreateStartArguments(IInstallationInfo info, string profile, string projectPath, string proposedArguments)
    {
        return proposedArguments;
    }

    /// <summary>
    /// For an additional folder, the plug-in cache file is removed first. The folder list is
    /// captured before deletion. With three folders, the chosen one is deleted and true is
    /// returned. With a single folder, it is deleted and the whole installation is then
    /// uninstalled. With no folders listed, nothing is deleted here and the full uninstall runs.
    /// </summary>
    private async Task<bool> UninstallAsync(InstallationInfo info, bool silent)
    {
        if (info.IsAdditionalFolder())
        {
            var additionalFolder = info.AdditionalRootDirectory;
            var remaining = info.GetAdditionalFolders().ToArray();

            var cacheFile = info.CalculatePlugInCacheFile(info.AdditionalRootDirectory);
            if (File.Exists(cacheFile))
                File.Delete(cacheFile);

            if (remaining.Length != 0)
            {
                Directory.Delete(additionalFolder, true);

                if (remaining.Length > 1)
                    return true;
            }
        }

        return await this.UninstallCompletelyAsync(info, silent).ConfigureAwait(false);
    }

    /// <summary>
    /// Needs a non-empty installation id and an install folder whose last segment is a version. It
    /// scans the 32-bit Uninstall registry entries and, for each entry whose display name contains
    /// a known token and whose DisplayVersion equals that folder name, runs the uninstall command
    /// elevated and waits. The first failing exit code, cancelled elevation or other exception
    /// returns false. After at least one attempt, the install directory is cleared and, when that
    /// succeeds, deleted. The result tells whether any uninstall command was attempted.
    /// </summary>
    private async Task<bool> UninstallCompletelyAsync(InstallationInfo info, bool silent)
    {
        if (info.InstallationId == Guid.Empty) return false;

        var location = info.Location?.ToString() ?? string.Empty;

        // For a Location ending in \4.2.1 this is "4.2.1". A folder name that is not a version
        // gives null and ends the uninstall with false.
        var expectedVersion = ExtractVersionFromPath(location);

        if (string.IsNullOrWhiteSpace(expectedVersion))
            return false;

        var processed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        bool didAttemptUninstall = false;

        try
        {
            // 32-bit only
            RegistryView[] views = { RegistryView.Registry32 };

            foreach (var view in views)
            {
                using var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
                using var key = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                if (key is null) continue;

                foreach (var subKeyName in key.GetSubKeyNames())
                {
                    // The key combines the view and the subkey name, so each entry is processed
                    // only once per view.
                    var uniq = $"{view}:{subKeyName}";
                    if (!processed.Add(uniq))
                        continue;

                    using var subKey = key.OpenSubKey(subKeyName);
                    if (subKey is null) continue;

                    var displayName = subKey.GetValue("DisplayName")?.ToString()?.Trim();
                    if (!ShouldUninstallByName(displayName))
                        continue;

                    var displayVersion = subKey.GetValue("DisplayVersion")?.ToString()?.Trim();
                    if (string.IsNullOrWhiteSpace(displayVersion))
                        continue;

                    // exact match required
                    if (!string.Equals(displayVersion, expectedVersion, StringComparison.OrdinalIgnoreCase))
                        continue;

                    // In silent mode the quiet uninstall command is preferred, with a fallback to
                    // the normal one when the entry has none.
                    var uninstallCommand =
                        (silent ? subKey.GetValue("QuietUninstallString")?.ToString() : null)
                        ?? subKey.GetValue("UninstallString")?.ToString();

                    if (string.IsNullOrWhiteSpace(uninstallCommand))
                        continue;

                    var normalized = NormalizeUninstallCommand(uninstallCommand, silent);
                    var exeToRun = normalized.exe;
                    var args = normalized.args;

                    // UseShellExecute is required for the runas verb, which requests elevation;
                    // the window is hidden for silent runs.
                    var psi = new ProcessStartInfo
                    {
                        FileName = exeToRun,
                        Arguments = args,
                        UseShellExecute = true,
                        Verb = "runas",
                        WindowStyle = silent ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal
                    };

                    try
                    {
                        // From here on, an uninstall is being attempted
                        didAttemptUninstall = true;

                        using var process = Process.Start(psi);
                        if (process is null) return false;

                        await process.WaitForExitAsync().ConfigureAwait(false);
                        // Exit codes 3010 and 1641 count as success alongside 0; any other code
                        // stops the scan with false.
                        if (process.ExitCode != 0 && process.ExitCode != 3010 && process.ExitCode != 1641) return false;
                    }
                    catch (System.ComponentModel.Win32Exception ex) when (ex.NativeErrorCode == 1223)
                    {
                        // UAC canceled by user
                        return false; // user aborted => treat as not uninstalled
                    }
                }
            }
        }
        catch
        {
            return false;
        }

        // Directory cleanup follows only an attempted uninstall. A run that found no matching
        // entry returns false and leaves the files untouched.
        if (didAttemptUninstall)
        {
            if (await PELTELOR.ELREVIA.Installer.IOUtils.ClearDirectoryAsync(info.Location, _io))
            {
                _io?.Directory.Delete(info.Location);
            }
        }

        return didAttemptUninstall;
    }

    /// <summary>
    /// Splits an uninstall command into an executable and its arguments. Windows Installer commands
    /// are normalized to msiexec.exe with an uninstall switch; for example, silent "MsiExec.exe
    /// /I{ABC}" becomes ("msiexec.exe", "/X {ABC} /qn /norestart"). Otherwise a quoted executable
    /// path is split off, then an unquoted first token that exists as a file; anything else runs
    /// through cmd.exe /C.
    /// </summary>
    private static (string exe, string args) NormalizeUninstallCommand(string uninstallString, bool silent)
    {
        uninstallString = uninstallString.Trim();

        if (uninstallString.IndexOf("msiexec", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            // Normalize to correct executable name (.exe included)
            uninstallString = Regex.Replace(
                uninstallString,
                @"(?i)\bmsiexec(\.exe)?\b",
                "msiexec.exe");

            // Some uninstall strings use "/I" for "Install" (e.g. "/I {GUID}") instead of "/X".
            // Normalize this to proper "/X" to prevent uninstall failures/hangs.
            uninstallString = Regex.Replace(uninstallString, @"(?i)\s/ i\b", " /x");
            uninstallString = Regex.Replace(uninstallString, @"(?i)\s/I\b", " /X");
            uninstallString = Regex.Replace(uninstallString, @"(?i)\s/INSTALL\b", " /X");
            uninstallString = Regex.Replace(uninstallString, @"(?i)/X\{", "/X {");

            if (silent)
            {
                // Add quiet flags only if not already present
                if (!Regex.IsMatch(uninstallString, @"(?i)\s/q(n|b|r|f|u)?\b"))
                    uninstallString += " /qn";

                // This is checked separately from the quiet flag, so a command that already has
                // /qb still gets /norestart.
                if (!Regex.IsMatch(uninstallString, @"(?i)\s/norestart\b"))
                    uninstallString += " /norestart";
            }

            // Remove leading msiexec.exe (+ any whitespace) and pass the rest as args
            var args = uninstallString.Substring("msiexec.exe".Length).Trim();
            return ("msiexec.exe", args);
        }

        // quoted EXE: "C:\path\uninst.exe" /SILENT
        var rx = new Regex(@"^""(?<exe>[^""]+)""\s*(?<args>.*)$");
        var m = rx.Match(uninstallString);
        if (m.Success)
        {
            return (m.Groups["exe"].Value, m.Groups["args"].Value ?? string.Empty);
        }

        // unquoted EXE path + args: C:\path\uninst.exe /SILENT
        var space = uninstallString.IndexOf(' ');
        // Only the first space is tried. An unquoted path containing spaces therefore does not
        // exist as a file and falls through to the cmd.exe wrapper.
        if (space > 0)
        {
            var maybeExe = uninstallString.Substring(0, space);
            if (File.Exists(maybeExe))
                return (maybeExe, uninstallString.Substring(space + 1));
        }

        // cmd.exe wrapper
        var args2 = silent ? "/C \"" + uninstallString + "\"" : "/C " + uninstallString;
        // In silent mode the whole command is quoted after /C; otherwise it is appended as is.
        return ("cmd.exe", args2);
    }

    /// <summary>
    /// Blank names never match. Otherwise, any listed token found case-insensitively anywhere in
    /// the display name qualifies the entry.
    /// </summary>
    private static bool ShouldUninstallByName(string displayName)
    {
        if (string.IsNullOrWhiteSpace(displayName))
            return false;

        return UninstallNameContainsAny.Any(token => displayName.IndexOf(token, StringComparison.OrdinalIgnoreCase) >= 0);
    }

    private static readonly string[] UninstallNameContainsAny = new[]
          {
            "Lanrovel PLC Designer Setup",
            "Lanrovel - PLC Designer"
        };

    /// <summary>
    /// Trailing separators are trimmed first, so ...\4.2.1\ still yields "4.2.1", while ...\Current
    /// or ...\4.2 yields null.
    /// </summary>
    private static string ExtractVersionFromPath(string installationPath)
    {
        if (string.IsNullOrWhiteSpace(installationPath))
            return null;

        var normalized = installationPath.Trim().TrimEnd('\\', '/');
        var lastSegment = Path.GetFileName(normalized);
        if (string.IsNullOrWhiteSpace(lastSegment))
            return null;

        // Require strict version format for the folder naming convention.
        // Allow 3 or 4 parts (e.g. "4.2.1", "4.2.1.0").
        const string versionPattern = @"^\d+(\.\d+){2,3}$";
        if (!Regex.IsMatch(lastSegment, versionPattern))
            return null;

        return lastSegment;
    }
}
