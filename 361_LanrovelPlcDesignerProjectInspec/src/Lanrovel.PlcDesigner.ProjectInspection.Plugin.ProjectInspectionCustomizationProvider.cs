/*
 * Answers the host's OEM customization queries and decides, once per process, whether the Lanrovel
 * project inspection replaces the built-in one. HasValue and GetValue recognise the same five
 * section/key pairs. Three of these pairs return that decision, one returns the installer folder
 * and one returns a filter over add-on GUIDs. The decision comes first from command-line switches,
 * and otherwise from the registry entry whose ExePath matches the running executable; PlugIn reads
 * the same flag to decide whether to attach its handlers.
 */
using System;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Microsoft.Win32;
using Lanrovel.PlcDesigner.Common;

namespace Lanrovel.PlcDesigner.ProjectInspection.Plugin
{
    [TypeGuid("{A7373466-28DE-4E53-84E6-D35C293FBFE3}")]
    public class ProjectInspectionCustomizationProvider : IOEMCustomizationProvider
    {
        Guid SoftMotionId = new Guid("A0B407CF-58E0-4A6B-861A-7B44D938257A");
        Guid DeviceSoftMotionPlugin = new Guid("d329d17a-8ffe-4378-aa2d-1d6f10272c8d");
        Guid DeviceSMEditorFactory = new Guid("b58cdd58-c0b7-4530-bc80-f16a7e7e73b6");

        /// <summary>
        /// Evaluated on first read and then cached for the process, so later registry or argument
        /// changes are not seen.
        /// </summary>
        public static readonly Lazy<bool> USE_LANROVEL_PROJECT_INSPECTOR =
                    new Lazy<bool>(UseLanrovelProjectInspector);

        static bool UseLanrovelProjectInspector()
        {
            // Check for cmd argument
            if (LanrovelHelper.Has_ElreviaProjectInspection_ArgSet())
            {
                // Off is tested before On, so with both present the result is true; if
                // Has_ElreviaProjectInspection_ArgSet is true but neither Off nor On is set, the
                // registry decides.
                if (LanrovelHelper.Is_ElreviaProjectInspectionOff_ArgSet())
                    return true;

                if (LanrovelHelper.Is_ElreviaProjectInspectionOn_ArgSet())
                    return false;
            }
            // Normal registry key management
            bool returnStatement = false;
            // Without an entry assembly there is no path to match against ExePath, so the default
            // false is returned.
            var exePath = System.Reflection.Assembly.GetEntryAssembly()?.Location;

            if (exePath == null)
                return returnStatement;

            string baseKeyPath = @"SOFTWARE\Lanrovel\PlcDesigner";
            RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(baseKeyPath);

            if (baseKey != null)
            {
                // The first subkey whose ExePath equals the entry assembly location, ignoring
                // case, decides. A missing ElreviaProjectInspection value gives false, "no" in any
                // case gives true and any other text gives false. If no subkey matches, the result
                // is false.
                foreach (string archviveKeyName in baseKey.GetSubKeyNames())
                {
                    RegistryKey archiveKey = baseKey.OpenSubKey(archviveKeyName);
                    if (archiveKey != null)
                    {
                        string archiveExePath = archiveKey.GetValue("ExePath")?.ToString();

                        if (archiveExePath != null &&
                            archiveExePath.Equals(exePath, StringComparison.OrdinalIgnoreCase))
                        {
                            string elreviaProjectInspection = archiveKey.GetValue("ElreviaProjectInspection")?.ToString();
                            if (elreviaProjectInspection == null)
                                return returnStatement;

                            if (elreviaProjectInspection.Equals("no", StringComparison.OrdinalIgnoreCase))
                                return true;

                            return false;
                        }
                    }
                }
            }

            return returnStatement;
        }

        /// <summary>
        /// Must stay in step with GetValue: each pair reported here has a branch there, and unknown
        /// pairs give false here and null there.
        /// </summary>
        public bool HasValue(string stSection, string stKey)
        {
            if (stSection == "InstallerIntegration" && stKey == "FilterAddOnGuid")
                return true;

            if (stSection == "InstallerIntegration" && stKey == "InstallerLocation")
                return true;

            if (stSection == "InstallerIntegration" && stKey == "DisableAddonService")
                return true;

            if (stSection == "ProjectInspection" && stKey == "DisableProjectInspection")
                return true;

            if (stSection == "PackageManager" && stKey == "DoNotUseInstaller")
                return true;

            return false;
        }

        public object GetValue(string stSection, string stKey)
        {
            // The Path value under the installer key wins, and the fixed default folder is used
            // only when that value is absent; the as-cast yields null if the stored value is not a
            // string.
            if (stSection == "InstallerIntegration" && stKey == "InstallerLocation")
            {
                //get specified location or fallback to default 
                var installerLocation = (Registry.GetValue("HKEY_LOCAL_MACHINE" + "\\" + @"SOFTWARE\WOW6432Node\Lanrovel\PLCDesignerInstaller", "Path", null)
                    ?? @"C:\Program Files (x86)\Lanrovel\PlcDesigner-Installer") as string;

                return installerLocation;
            }

            if (stSection == "InstallerIntegration" && stKey == "FilterAddOnGuid")
                return new Func<Guid, bool>(FilterFunc);

            if (stSection == "InstallerIntegration" && stKey == "DisableAddonService")
                return USE_LANROVEL_PROJECT_INSPECTOR.Value;

            if (stSection == "ProjectInspection" && stKey == "DisableProjectInspection")
            {
                return USE_LANROVEL_PROJECT_INSPECTOR.Value;
            }

            if (stSection == "PackageManager" && stKey == "DoNotUseInstaller")
            {
                return USE_LANROVEL_PROJECT_INSPECTOR.Value;
            }

            return null;
        }

        /// <summary>
        /// Returns false for the three GUIDs held in the fields above and true for every other
        /// add-on GUID.
        /// </summary>
        private bool FilterFunc(Guid AddOnId)
        {
            if (AddOnId == SoftMotionId || AddOnId == DeviceSoftMotionPlugin || AddOnId == DeviceSMEditorFactory)
            {
                return false;
            }

            return true;
        }
    }
}
