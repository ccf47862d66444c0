/*
 * Describes the Drive Solution Designer, which is found under two registry locations: its own key,
 * read as versioned, and a Windows uninstall key that is shown as version 3.0 and read as
 * unversioned. ExecutableInfos runs the base lookup once per location by switching the
 * currentRegistryPath and versioned fields, which ExecutableRegistryEntries and Versioned return,
 * and then restores them. The combined entries then get their versions replaced from the
 * appDataPath line of a System.ini file next to each executable. To find an executable, the base
 * lookup is tried first, then DSD.exe below InstallLocation.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using ExecutableInfo = Lanrovel.Implementations.ZenmeTo.Model.ExecutableInfo;
using ExecutableRegistryEntry = Lanrovel.Implementations.ZenmeTo.Model.ExecutableRegistryEntry;
using System.Text.RegularExpressions;

namespace Lanrovel.Implementations.ZenmeTo.Programs
{
    internal class DSD : ProgramBase, IProgram
    {
        private const string RegistryPathDSD30 = @"Microsoft\Windows\CurrentVersion\Uninstall\{2A51AF78-27BE-4BA5-AF53-90846870AA57}";
        private const string RegistryPathDSD = @"Lanrovel\DSD";
        /// <summary>
        /// This is the key that ExecutableRegistryEntries yields. It is switched only inside
        /// ExecutableInfos and is RegistryPathDSD outside it.
        /// </summary>
        private string currentRegistryPath = RegistryPathDSD;
        /// <summary>
        /// Starts false. After the first read of ExecutableInfos it is left true.
        /// </summary>
        private bool versioned = false;

        public override string Name
        {
            get { return "Drive Solution Designer"; }
        }

        public override bool Versioned
        {
            get { return this.versioned; }
        }

        public override ReadOnlyCollection<IExecutableInfo> ExecutableInfos
        {
            get
            {
                var extendedInfoList = new List<IExecutableInfo>();

                // ExecutableRegistryEntries and Versioned return these two fields, so the first
                // base call works on the DSD key as versioned and the second on the 3.0 uninstall
                // key as unversioned.
                this.currentRegistryPath = RegistryPathDSD;
                this.versioned = true;
                var baseInfoList = base.ExecutableInfos;
                if (baseInfoList != null)
                {
                    extendedInfoList.AddRange(baseInfoList);
                }

                this.currentRegistryPath = RegistryPathDSD30;
                this.versioned = false;
                baseInfoList = base.ExecutableInfos;
                if (baseInfoList != null)
                {
                    extendedInfoList.AddRange(base.ExecutableInfos);
                }

                // Restores the DSD key and the versioned flag, so reads of
                // ExecutableRegistryEntries or Versioned outside this getter report the default
                // location.
                this.currentRegistryPath = RegistryPathDSD;
                this.versioned = true;

                // Gives null rather than an empty collection when neither location yields entries.
                // ZenmeTo.GetInstalledToolsList tests exactly this null to leave the tool out.
                if (extendedInfoList.Count == 0)
                {
                    return null;
                }
                else
                {
                    // Version correction runs on the merged list, so entries from both registry
                    // locations are covered.
                    this.CorrectDsdVersions(extendedInfoList);
                    return new ReadOnlyCollection<IExecutableInfo>(extendedInfoList); ;
                }
            }
        }

        protected override string GetDisplayName(RegistryKey versionedKey, Version version)
        {
            // RegistryKey.ToString returns the full key path, so any key below the uninstall GUID
            // path is named "Drive Solution Designer 3.0". All other keys use the base naming.
            if (versionedKey.ToString().Contains(RegistryPathDSD30))
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} 3.0", this.Name);
            }
            else
            {
                return base.GetDisplayName(versionedKey, version);
            }
        }

        protected override IEnumerable<ExecutableRegistryEntry> ExecutableRegistryEntries
        {
            get
            {
                // Yields a single entry for whichever key is currently selected, always with
                // ExePath as the value name.
                yield return new ExecutableRegistryEntry(this.currentRegistryPath, "ExePath");
            }
        }

        protected override FileInfo GetExecutableProgram(RegistryKey applicationRegistryKey, string executableValueName)
        {
            // The base resolution through executableValueName is tried first for every key,
            // whatever its location.
            FileInfo base30Path = base.GetExecutableProgram(applicationRegistryKey, executableValueName);
            if (base30Path != null)
            {
                return base30Path;
            }

            // InstallLocation is a standard value of Windows uninstall keys such as the 3.0 path.
            // When it is missing or not a string, the result is null.
            var installationDirectory = applicationRegistryKey.GetValue("InstallLocation") as string;
            if (installationDirectory != null)
            {
                try
                {
                    return new FileInfo(Path.Combine(installationDirectory, "DSD.exe"));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the base behaviour with no action, so no global language is written for this
        /// tool.
        /// </summary>
        public override void WriteGlobalLanguage(CultureInfo culture)
        {
            // nothing to do
        }

        public bool ShowRevisionNumber
        {
            get { return true; }
        }

        /// <summary>
        /// Replaces the Version of each entry with the one embedded in the appDataPath line of
        /// System.ini beside its executable. An entry keeps its version when it is not the concrete
        /// ExecutableInfo, has no directory, has no System.ini or has no matching line.
        /// </summary>
        private void CorrectDsdVersions(IEnumerable<IExecutableInfo> dsdList)
        {
            foreach (var item in dsdList)
            {
                var baseInfo = item as ExecutableInfo;
                if (baseInfo == null)
                    continue;

                try
                {
                    string directory = baseInfo.ExecutablePath.DirectoryName;
                    if (!string.IsNullOrEmpty(directory))
                    {
                        // System.ini enthält den Wert appDataPath. Dieser Wert enthält die Versionsnummer
                        FileInfo iniFile = new FileInfo(Path.Combine(directory, "System.ini"));
                        if (iniFile.Exists)
                        {
                            using (TextReader reader = new StreamReader(iniFile.FullName))
                            {
                                string line;
                                while ((line = reader.ReadLine()) != null)
                                {
                                    // The loop does not stop at the first match, so if several
                                    // appDataPath lines carry a version, the last one wins.
                                    if (line.Trim().StartsWith("appDataPath=", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Einfaches Muster: V dann Ziffer...
                                        var regex = new Regex(@"V\d+\.\d+\.\d+\.\d+");
                                        var versionMatch = regex.Match(line);

                                        if (versionMatch.Success)
                                        {
                                            var versionValue = versionMatch.Value;
                                            if (versionValue.StartsWith("V", StringComparison.OrdinalIgnoreCase))
                                            {
                                                versionValue = versionValue.Substring(1);
                                            }

                                            // The Version constructor throws OverflowException for
                                            // a component above Int32.MaxValue, such as
                                            // V1.2.3.99999999999. The empty catch then skips the
                                            // rest of this entry, and I/O errors are handled the
                                            // same way.
                                            baseInfo.Version = new Version(versionValue);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }
            }
        }
    }
}
