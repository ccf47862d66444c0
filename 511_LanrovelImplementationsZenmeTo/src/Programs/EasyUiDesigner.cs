/*
 * Defines two program descriptors that find installed executables through the local-machine
 * registry. The first picks the highest version-named subkey under its one registry entry and
 * reads the executable path, service pack and release version from that subkey to build at most
 * one entry. It stores the chosen subkey name in a private property, and the service-pack lookups
 * read it, so GetExecutableProgram must run before them. The second runs the base discovery twice,
 * switching a shared field between two registry paths, and merges the results. Its default
 * executable prefers entries whose display name contains the first level's name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Implementations.ZenmeTo.Model;
using Microsoft.Win32;
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    /// <summary>
    /// Overrides ExecutableInfos outright instead of relying on the base discovery, producing zero
    /// or one entry.
    /// </summary>
    internal class EasyUiDesigner : ProgramBase, IProgram
    {
        public override string Name
        {
            get { return "EasyUiDesigner"; }
        }

        public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        {
            get
            {
                // Only the first registry entry is used; the ExecutableRegistryEntries override
                // returns exactly one.
                ExecutableRegistryEntry entry = ExecutableRegistryEntries.ElementAt(0);

                List<IExecutableInfo> executableInfos = new List<IExecutableInfo>();

                // The entry's relative path is placed under SOFTWARE so it can be opened under
                // HKEY_LOCAL_MACHINE; a missing key yields an empty collection.
                string path = String.Format(CultureInfo.InvariantCulture, @"SOFTWARE\{0}", entry.RegistryPath);
                RegistryKey versionKey = RegistryReader.GetKeyFromLocalMachine(path);
                if (versionKey == null)
                {
                    return new ReadOnlyCollection<IExecutableInfo>(executableInfos);
                }

                // The highest version-named subkey name is stored here, and GetExecutableProgram
                // stores it again; the service-pack methods read the stored value rather than
                // taking it as an argument.
                this.HighestInstalledVersion = this.GetHighestInstalledVersion(versionKey);
                if (this.HighestInstalledVersion == null)
                {
                    return new ReadOnlyCollection<IExecutableInfo>(executableInfos);
                }

                // Opens the versioned subkey by its full path; if it is missing, the property
                // returns null instead of an empty collection, so callers must handle both.
                RegistryKey highestInstalledProgramVersioned = RegistryReader.GetKeyFromLocalMachine(path + "\\" + this.HighestInstalledVersion);
                if (highestInstalledProgramVersioned == null)
                {
                    return null;
                }
                // ReleaseVersion takes precedence over Version, and the text must parse as a
                // Version when the entry is built below, e.g. "2.4.1".
                string highestInstalledProgramVersion = (highestInstalledProgramVersioned.GetValue("ReleaseVersion") ?? highestInstalledProgramVersioned.GetValue("Version")).ToString();

                // The override recomputes the highest version from versionKey and reads the
                // ExePath value of that subkey directly, so the entry's value name argument is not
                // consulted.
                FileInfo executableProgram = GetExecutableProgram(versionKey, entry.ExecutableValueName);
                if (executableProgram != null &&  executableProgram.Exists)
                {
                    string displayName = "EASY UI Designer";
                    // The service-pack version is looked up only when a service-pack name exists;
                    // otherwise spVersion stays null.
                    string spName = GetServicePack(versionKey);

                    string spVersion = null;
                    if (!string.IsNullOrEmpty(spName))
                        spVersion = GetServicePackVersion(versionKey);

                    // The parent application key, not the versioned subkey, is stored as the
                    // entry's registry key.
                    executableInfos.Add(new ExecutableInfo(displayName, this.Name, new Version(highestInstalledProgramVersion), executableProgram, versionKey, spName, spVersion, null));
                }

                // The base AdjustVersions processes the list before it is wrapped read-only.
                executableInfos = new List<IExecutableInfo>(AdjustVersions(executableInfos));
                return new ReadOnlyCollection<IExecutableInfo>(executableInfos);
            }
        }
        protected override string GetDisplayName(Microsoft.Win32.RegistryKey versionedKey, Version version)
        {
            return "EASY UI Designer";
        }

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            get { return new [] { new ExecutableRegistryEntry(@"Lanrovel\EASYUIDesigner", "ExePath") }; }
        }

        /// <summary>
        /// Shared state written by ExecutableInfos and GetExecutableProgram and read by
        /// GetServicePack and GetServicePackVersion, which both return null while it is unset.
        /// </summary>
        private string HighestInstalledVersion { get; set; }

        /// <summary>
        /// Returns null when no subkey name parses as a version, when the versioned subkey cannot
        /// be opened, or when it has no string ExePath value; the file's existence is checked by
        /// the caller.
        /// </summary>
        protected override FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
        {
            this.HighestInstalledVersion = this.GetHighestInstalledVersion(applicationRegistryKey);
            if (string.IsNullOrEmpty(this.HighestInstalledVersion))
            {
                return null;
            }
            RegistryKey versionKey = applicationRegistryKey.OpenSubKey(this.HighestInstalledVersion);
            if (versionKey!=null)
            {
                string exePath = versionKey.GetValue("ExePath") as string;
                if (exePath != null)
                {
                     return new FileInfo(exePath);
                }
            }
            return null;
        }

        /// <summary>
        /// Every "SP" occurrence is removed from the ServicePack value, so "SP2" becomes "2"; a
        /// missing or empty value gives null.
        /// </summary>
        protected override string GetServicePack(RegistryKey applicationRegistryKey)
        {
            if (string.IsNullOrEmpty(this.HighestInstalledVersion))
            {
                return null;
            }
            RegistryKey versionKey = applicationRegistryKey.OpenSubKey(this.HighestInstalledVersion);
            if (versionKey != null)
            {
                string exePath = versionKey.GetValue("ServicePack") as string;
                if (!string.IsNullOrEmpty(exePath))
                {
                    return exePath.Replace("SP", string.Empty);
                }
            }
            return null;
        }

        /// <summary>
        /// Joins CurrentVersion and the stripped service pack with a dot. For example,
        /// CurrentVersion "1.3" and ServicePack "SP2" give "1.3.2". Without a service pack,
        /// CurrentVersion is returned unchanged, and a missing CurrentVersion gives null.
        /// </summary>
        protected override string GetServicePackVersion(RegistryKey applicationRegistryKey)
        {
            if (string.IsNullOrEmpty(this.HighestInstalledVersion))
            {
                return null;
            }
            RegistryKey versionKey = applicationRegistryKey.OpenSubKey(this.HighestInstalledVersion);
            if (versionKey != null)
            {
                string exePath = versionKey.GetValue("CurrentVersion") as string;
                if (!string.IsNullOrEmpty(exePath))
                {
                    string servicePack = GetServicePack(applicationRegistryKey);
                    if (!string.IsNullOrEmpty(servicePack))
                    {
                        exePath = String.Format("{0}.{1}", exePath, servicePack);
                    }
                    return exePath;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans the immediate subkeys, skips names VersionTryParse rejects, and returns the
        /// original name of the greatest Version. Subkeys "1.2", "1.10" and "Common" yield "1.10"
        /// because versions compare numerically; on a tie the first one seen is kept. Returns null
        /// for a null key or when no name parses.
        /// </summary>
        private string GetHighestInstalledVersion(RegistryKey applicationRegistryKey)
        {
            if (applicationRegistryKey == null)
            {
                return null;
            }
            // A null Key marks that nothing has been found yet, so the first parsed version always
            // replaces it.
            KeyValuePair<Version, string> highestVersion = new KeyValuePair<Version, string>(null, null);
            string[] subKeyNames = applicationRegistryKey.GetSubKeyNames();
            foreach (string subKeyName in subKeyNames)
            {
                Version subKeyVersion;

                if (!VersionTryParse(subKeyName, out subKeyVersion))
                {
                    // if subKey is no version, continue testing subKeys
                    continue;
                }
                if (highestVersion.Key == null || subKeyVersion > highestVersion.Key)
                {
                    highestVersion = new KeyValuePair<Version, string>(subKeyVersion, subKeyName);
                }
            }
            return highestVersion.Value;
        }
    }
    /// <summary>
    /// Finds executables under two registry paths by reusing the base discovery once per path.
    /// </summary>
    internal class Engineer : ProgramBase, IProgram
    {
        public override string Name
        {
            get { return "Lorlatix Engineer"; }
        }

        public override bool Versioned
        {
            get { return true; }
        }

        private const string RegistryPathHighLevel = "Lanrovel\\Engineer\\HighLevel";
        private const string RegistryPathStateLevel = "Lanrovel\\Engineer\\StateLevel";
        /// <summary>
        /// Read by ExecutableRegistryEntries, so the base discovery sees whichever path this field
        /// holds at the moment it runs; ExecutableInfos switches it around each base call.
        /// </summary>
        private string currentRegistryPath = RegistryPathHighLevel;

        public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        {
            get
            {
                List<IExecutableInfo> executables = new List<IExecutableInfo>();
                currentRegistryPath = RegistryPathHighLevel;
                // The base property reads ExecutableRegistryEntries, which builds its entry from
                // currentRegistryPath, so the field must be set before each call.
                IEnumerable<IExecutableInfo> collection = base.ExecutableInfos;
                if (collection != null)
                {
                    executables.AddRange(collection);
                }
                currentRegistryPath = RegistryPathStateLevel;
                collection = base.ExecutableInfos;
                if (collection != null)
                {
                    executables.AddRange(base.ExecutableInfos);
                }
                // Restored so that later reads of ExecutableRegistryEntries see the first path
                // again.
                currentRegistryPath = RegistryPathHighLevel;
                // Returns null rather than an empty collection when neither path yields anything;
                // GetHighestVersion checks for that.
                if (executables.Count == 0)
                {
                    return null;
                }
                return new ReadOnlyCollection<IExecutableInfo>(executables);
            }
        }

        public override IExecutableInfo DefaultExecutable
        {
            get
            {
                // Tries the first level and falls back to the second only when no display name
                // contains the first level's text.
                ExecutableInfo highestVersion = this.GetHighestVersion("HighLevel");
                if (highestVersion != null)
                {
                    return highestVersion;
                }
                return this.GetHighestVersion("StateLevel");
            }
        }

        /// <summary>
        /// Each call enumerates ExecutableInfos again and so rereads the registry. Among entries
        /// whose DisplayName contains name, it keeps the greatest Version, and the first one wins
        /// ties. Every element must be an ExecutableInfo because the loop variable casts to that
        /// type.
        /// </summary>
        private ExecutableInfo GetHighestVersion(string name)
        {
            ExecutableInfo highestExecutableInfo = null;
            // ExecutableInfos can return null, and then there is no version to return.
            IEnumerable<IExecutableInfo> executableInfos = this.ExecutableInfos;
            if (executableInfos == null)
            {
                return null;
            }
            foreach (ExecutableInfo exec in executableInfos)
            {
                if (exec.DisplayName.Contains(name))
                {
                    if (highestExecutableInfo == null || exec.Version > highestExecutableInfo.Version)
                    {
                        highestExecutableInfo = exec;
                    }
                }
            }
            if (highestExecutableInfo != null)
            {
                return highestExecutableInfo;
            }
            return null;
        }

        protected override string GetDisplayName(Microsoft.Win32.RegistryKey versionedKey, Version version)
        {
            // Only major and minor are kept: version 15.2.1 gives "Engineer 15.2".
            return string.Format(CultureInfo.InvariantCulture, "Engineer {0}.{1}", version.Major, version.Minor);
        }

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            get { return new[] { new ExecutableRegistryEntry(currentRegistryPath, "ExePath") }; }
        }

        /// <summary>
        /// When the base lookup finds nothing, falls back to StartEngineer.exe inside the folder
        /// from the key's Path value. For example, Path "C:\Apps\Eng" gives
        /// "C:\Apps\Eng\StartEngineer.exe". The file's existence is not checked here.
        /// </summary>
        protected override FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
        {
            FileInfo executableProgram = base.GetExecutableProgram(applicationRegistryKey, executableValueName);
            if (executableProgram == null)
            {
                string executablePath = applicationRegistryKey.GetValue("Path") as string;
                if (executablePath != null)
                {
                    executableProgram = new FileInfo(Path.Combine(executablePath, "StartEngineer.exe"));
                }
            }
            return executableProgram;
        }

        public override string AlternateProcess
        {
            get { return "AutomationSuite"; }
        }

    }
}
