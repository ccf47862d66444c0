/*
 * Finds locally installed PlcDesigner 3.x versions through the registry and can start one of them
 * on a project. Each subkey under the 3.x key is named by a version. A subkey counts only if its
 * Path value is set and PlcDesigner\Common\PlcDesigner.exe exists under it. Among those, the
 * newest 3.28 version is the relevant one, and OpenRelevantPLCVersion recomputes it on each call
 * before launching its executable.
 */
using Lanrovel.PlcDesigner.ProjectInspection.Plugin;
using Lanrovel.PlcDesigner.Common;
using Microsoft.Win32;
using System.Windows.Forms;
using System;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin.OEMInstaller
{
    public static class Helper
    {
        private static readonly string registryName = @"SOFTWARE\WOW6432Node\Lanrovel\PlcDesigner3.x";
        private static readonly string pathregistryValue = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Lanrovel\PlcDesigner3.x\";
        private static readonly string plcExePath = @"PlcDesigner\Common\PlcDesigner.exe";

        public static bool CheckRelevantOldPLCDesignerVersionInstalled()
        {
            return GetRelevantOldVersion() != null;
        }

        private static Version GetRelevantOldVersion()
        {
            RegistryKey openSubKeyresult = Registry.LocalMachine.OpenSubKey(registryName, false);
            if (openSubKeyresult != null)
            {
                List<Version> pluginVersionsIsInRegistry = new List<Version>();

                foreach (var entriesvalue in openSubKeyresult.GetSubKeyNames())
                {
                    string path = (String)Registry.GetValue(pathregistryValue + entriesvalue, "Path", null);

                    if (string.IsNullOrEmpty(path))
                        continue;
                    
                    if (File.Exists(Path.Combine(path, plcExePath)))
                    {
                        // A counted subkey whose name is not a version string makes the Version
                        // constructor throw.
                        Version pluginVersion = new Version(entriesvalue);
                        pluginVersionsIsInRegistry.Add(pluginVersion);
                    }
                }

                return pluginVersionsIsInRegistry.Where(x => x.Major == 3 && x.Minor == 28).OrderByDescending(x => x).FirstOrDefault();
            }
            return null;
        }

        internal static Version GetCurrentVersionofProject(string profileNameOfProject)
        {
            // Takes six characters starting at index 14 of the profile name and parses them as a
            // Version; a shorter name, or a slice that is not a version, throws.
            return new Version(profileNameOfProject.Substring(14, 6));
        }

        internal static void OpenRelevantPLCVersion(string path)
        {
            Version relevant = GetRelevantOldVersion();

            if(relevant == null)
            {
                return;
            }
            RegistryKey openSubKeyresult = Registry.LocalMachine.OpenSubKey(registryName, false);
            if (openSubKeyresult != null)
            {
                foreach (var entriesvalue in openSubKeyresult.GetSubKeyNames())
                {
                    // Subkey names are parsed again and compared by value with the relevant
                    // version, and the first equal one is launched.
                    if(new Version(entriesvalue) == relevant)
                    {
                        string Pathvalue = (String)Registry.GetValue(pathregistryValue + entriesvalue, "Path", null);

                        string profileValue = (String)Registry.GetValue(pathregistryValue + entriesvalue, "Profile", "");

                        // A missing Profile value becomes an empty --profile argument; both the
                        // profile and the project path are wrapped in double quotes.
                        System.Diagnostics.Process.Start(Path.Combine(Pathvalue, plcExePath), "--profile=\"" + profileValue + "\"" + " --project=\"" + path + "\"");
                        return;
                    }
                }
            }
        }
    }
}
