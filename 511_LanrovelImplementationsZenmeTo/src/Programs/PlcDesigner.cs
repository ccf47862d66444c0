/*
 * Describes a program whose executables come from two registry locations: one is read through the
 * 64-bit view and one through the default view, instead of through the registry entry list, which
 * throws if read. The base adjusts the gathered entries, and they are then sorted newest first.
 * When an installer key with an existing executable is present, the result is cut to the newest
 * program entry plus the installer. Command lines carry a profile argument taken from the key's
 * Profile value or chosen by version.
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
    internal class PlcDesigner : ProgramBase, IProgram
    {
        public override string Name
        {
            get { return "Lorlatix PLC Designer"; }
        }

        public override bool Versioned
        {
            get { return true; }
        }

        /// <summary>
        /// Sorts after the base adjustment so the ordering applies to the final versions; the
        /// reversed comparison gives descending order, e.g. 3.5, 3.1, 3.0.
        /// </summary>
        protected override IEnumerable<IExecutableInfo> AdjustVersions(IEnumerable<IExecutableInfo> executableInfos)
        {
            List<IExecutableInfo> executables = base.AdjustVersions(executableInfos).ToList();
            executables.Sort(CompareExecutableInfos);
            return executables;
        }

        protected override string GetDisplayName(Microsoft.Win32.RegistryKey versionedKey, Version version)
        {
            // Only major and minor are kept: version 3.5.12 gives the prefix followed by "3.5".
            return string.Format(CultureInfo.InvariantCulture, "PLC Designer {0}.{1}", version.Major, version.Minor);
        }

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            // Reading this throws; the ExecutableInfos override gathers its keys directly instead.
            get { throw new ApplicationException("Property 'ExecutableInfos' is implemented, so this should not be used."); }
        }

        public override string GetCommandLine(IExecutableInfo executableInfo)
        {
            if (executableInfo.RegistryKey == null)
                return null;

            string profile;

            object value = executableInfo.RegistryKey.GetValue("Profile");

            if (value != null)
                profile = value.ToString();
            else
            {
                profile = executableInfo.Version >= new Version(3, 1) ? @"PLC Designer V3.1.0" : @"PLC Designer V3.0.0";
            }

            if (executableInfo.DisplayName.Contains("PLC Designer Installer"))
                return null;

            return string.Format(CultureInfo.InvariantCulture, "--profile=\"{0}\"", profile);
        }

        public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        {
            get
            {
                List<IExecutableInfo> executableInfos = new List<IExecutableInfo>();

                // The two locations are read through different registry views, and their entries
                // are concatenated before adjustment.
                RegistryKey plcDesignerApplicationKey = RegistryReader.GetKeyFromLocalMachineFor64Bit(@"SOFTWARE\Lanrovel\PlcDesigner");
                Dictionary<RegistryKey, Version> highestVersionKey = this.GetVersionedKeys(plcDesignerApplicationKey);
                executableInfos.AddRange(this.GetExecutableInfo(highestVersionKey, "ExePath"));

                plcDesignerApplicationKey = RegistryReader.GetKeyFromLocalMachine(@"SOFTWARE\Lanrovel\PlcDesigner3.x");
                highestVersionKey = GetVersionedKeys(plcDesignerApplicationKey);
                executableInfos.AddRange(this.GetExecutableInfo(highestVersionKey, "ExePath"));

                // After AdjustVersions the list is sorted newest first, so First below is the
                // highest version.
                executableInfos = new List<IExecutableInfo>(AdjustVersions(executableInfos));

                IExecutableInfo installer = this.InstallerExecutableInfo;

                // With an installer present, only the newest program entry and the installer are
                // returned, and older versions are dropped.
                if (installer != null)
                {
                    List<IExecutableInfo> infos = new List<IExecutableInfo>();
                    if (executableInfos.Any())
                    {
                        infos.Add(executableInfos.First());
                    }
                    infos.Add(installer);
                    return new ReadOnlyCollection<IExecutableInfo>(infos);
                }

                return new ReadOnlyCollection<IExecutableInfo>(executableInfos);
            }
        }

        /// <summary>
        /// Reads Version and ExePath from the installer key and yields null when the key is missing
        /// or the executable file does not exist. The Version text must parse; "2.1" gives a
        /// display name ending in "2.1".
        /// </summary>
        private IExecutableInfo InstallerExecutableInfo
        {
            get
            {
                RegistryKey installerKey = RegistryReader.GetKeyFromLocalMachineFor64Bit(@"\SOFTWARE\WOW6432Node\Lanrovel\PLCDesignerInstaller");
                if (installerKey != null)
                {
                    string version = installerKey.GetValue("Version").ToString();
                    FileInfo executablePath = this.GetExecutableProgram(installerKey, "ExePath");
                    Version plcDesigner = new Version(version);
                    string displayName = string.Format("PLC Designer Installer {0}.{1}", plcDesigner.Major,
                                                       plcDesigner.Minor);

                    if (executablePath != null && executablePath.Exists)
                    {
                        return new ExecutableInfo(displayName, this.Name,
                                                                plcDesigner, executablePath, installerKey, null, version, null);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// DisplayVersion is returned as the service-pack version, and an empty or missing value
        /// yields null.
        /// </summary>
        protected override string GetServicePackVersion(RegistryKey applicationRegistryKey)
        {
            string exePath = applicationRegistryKey.GetValue("DisplayVersion") as string;
            if (!string.IsNullOrEmpty(exePath))
            {
                return exePath;
            }

            return null;
        }

        /// <summary>
        /// Negating CompareTo reverses the order so that List.Sort puts higher versions first.
        /// </summary>
        private static int CompareExecutableInfos(IExecutableInfo executable1, IExecutableInfo executable2)
        {
            return executable1.Version.CompareTo(executable2.Version) * -1;
        }

        /// <summary>
        /// Maps each subkey whose name parses as a version to its opened key, skipping subkeys that
        /// fail to open or parse. A non-versioned program maps the application key itself to 0.0,
        /// and a null key gives an empty dictionary.
        /// </summary>
        protected Dictionary<RegistryKey, Version> GetHighestVersionKey(RegistryKey applicationKey)
        {
            Dictionary<RegistryKey, Version> result = new Dictionary<RegistryKey, Version>();

            if (applicationKey == null)
            {
                return result;
            }
            if (Versioned)
            {
                string[] subKeyNames = applicationKey.GetSubKeyNames();
                foreach (string subKeyName in subKeyNames)
                {
                    RegistryKey temp = applicationKey.OpenSubKey(subKeyName);
                    Version version;

                    if (temp != null && VersionTryParse(subKeyName, out version))
                    {
                        result.Add(temp, version);
                    }
                }
            }
            else
            {
                result.Add(applicationKey, new Version(0, 0));
            }
            return result;
        }

    }
}
