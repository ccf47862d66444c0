/*
 * Maps outdated library display names to their replacement names, using a built-in table plus
 * optional OEM entries from the customization settings. Callers go through Singleton and call
 * LookForHardCodedLibrary. The first call merges the OEM entries into the shared table. The
 * current name is then reduced to a "Title, * (Company)" key when it carries an exact version and
 * looked up. A hit returns the replacement name and fills in its title and company, while a miss
 * or any exception returns an empty string.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManEditor;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class HardCodedUpdateProvider
    {
        /// <summary>
        /// Fills the static table with built-in entries, whose keys are mostly in the "Title, *
        /// (Company)" form that LookForHardCodedLibrary builds; several old names can map to one
        /// new name, as the three SysTypes keys do.
        /// </summary>
        private HardCodedUpdateProvider()
        {
            _dictHardCodedLibs.Add("AlarmManager Interfaces, * (Intern)", "Alarm Manager Interfaces, * (Intern)");
            _dictHardCodedLibs.Add("CmpErrors, * (System)", "CmpErrors Interfaces, * (System)");
            _dictHardCodedLibs.Add("Dataserver Interfaces 4, * (System)", "Data Server Interfaces, * (System)");
            _dictHardCodedLibs.Add("IBase, * (System)", "Base Interfaces, * (System)");
            _dictHardCodedLibs.Add("ICollections, * (System)", "Collections Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIecVarAccess8, * (System)", "IecVarAccess Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrv, * (System)", "IoDriver Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvBusControl, * (System)", "IoDriver Bus Control Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvCIPServices, * (System)", "IoDriver CIPService Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvDPV1C1, * (System)", "IoDriver DPV1C1 Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvDPV1C2, * (System)", "IoDriver DPV1C2 Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvEIPAcyclicServices, * (System)", "IoDriver EIPAcyclicService Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvHilscher, * (System)", "IoDriver Hilscher Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvParameter, * (System)", "IoDriver Parameter Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvPNAcyclicServices, * (System)", "IoDriver PNAcyclicService Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvProfibus, * (System)", "IoDriver Profibus Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvProfiNet, * (System)", "IoDriver ProfiNet Interfaces, * (System)");
            _dictHardCodedLibs.Add("IIoDrvProfiNetDevice, * (PELTELOR - Smart Software Solutions GmbH)", "IoDriver ProfiNet Device Interfaces, * (PELTELOR - Smart Software Solutions GmbH)");
            _dictHardCodedLibs.Add("Monitoringdata Interfaces 3, * (System)", "Monitoring Data Interfaces, * (System)");
            _dictHardCodedLibs.Add("ISysTypes2, * (System)", "SysTypes Interfaces, * (System)");
            _dictHardCodedLibs.Add("SysTypes, * (System)", "SysTypes Interfaces, * (System)");
            _dictHardCodedLibs.Add("#SysTypes", "SysTypes Interfaces, * (System)");
            _dictHardCodedLibs.Add("TraceMgr Interfaces, * (System)", "Trace Mgr Interfaces, * (System)");
            _dictHardCodedLibs.Add("VisuInterfaces, * (System)", "Visu2 Interfaces, * (System)");
            _dictHardCodedLibs.Add("Visu Interfaces, * (System)", "Visu2 Interfaces, * (System)");
        }

        internal static HardCodedUpdateProvider Singleton
        {
            get { return _singleton; }
        }

        /// <summary>
        /// Both out values start empty, but on a miss stCompany may still hold the company parsed
        /// from stCurrentLibrary, because ParseDisplayName writes it before the lookup.
        /// </summary>
        internal string LookForHardCodedLibrary(string stCurrentLibrary, out string stHardCodedReplacementTitle, out string stCompany)
        {
            stHardCodedReplacementTitle = string.Empty;
            stCompany = string.Empty;

            try
            {
                DetermineHardcodeLibraries();
                string stReplacement;
                string stTitle;
                AbstractVersion versionIgnore;
                // Only an exact version is widened: title "IBase" with company "System" becomes
                // the key "IBase, * (System)". Any other outcome leaves the text unchanged, so it
                // must then match a key verbatim.
                if (Common.ParseDisplayName(stCurrentLibrary, out stTitle, out versionIgnore, out stCompany)
                    && versionIgnore is ExactVersion)
                {
                    stCurrentLibrary = stTitle + ", * (" + stCompany + ")";
                }
                if (_dictHardCodedLibs.TryGetValue(stCurrentLibrary, out stReplacement))
                {
                    // The replacement is parsed only to split out its title and company; its
                    // version part is discarded.
                    Common.ParseDisplayName(stReplacement, out stHardCodedReplacementTitle, out versionIgnore, out stCompany);
                    return stReplacement;
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        private void DetermineHardcodeLibraries()
        {
            if (_bNeedToLookForHardcodedOemLibs)
            {
                // Cleared before the checks, so the OEM settings are read at most once, even when
                // they are missing or of another type.
                _bNeedToLookForHardcodedOemLibs = false;
                if (!APEnvironment.Engine.OEMCustomization.HasValue("ProjectEnvironment", "HardCodedLibs"))
                {
                    return;
                }

                System.Collections.Generic.IDictionary<string, string> hardcodedDictionary = APEnvironment.Engine.OEMCustomization.GetValue("ProjectEnvironment", "HardCodedLibs") as System.Collections.Generic.IDictionary<string, string>;
                if (hardcodedDictionary == null) return;

                foreach (System.Collections.Generic.KeyValuePair<string, string> entry in hardcodedDictionary)
                {
                    // Entries with an empty replacement are skipped, and keys already in the table
                    // are not overwritten, so built-in mappings take precedence over OEM ones.
                    if (String.IsNullOrEmpty(entry.Value)) continue;
                    if (!_dictHardCodedLibs.ContainsKey(entry.Key)) _dictHardCodedLibs[entry.Key] = entry.Value;
                }
            }
        }

        internal bool _bNeedToLookForHardcodedOemLibs = true;
        /// <summary>
        /// Shared by all lookups. It is declared before _singleton, so it already exists when
        /// _singleton's initializer runs the constructor that fills it; swapping the two
        /// declarations would leave it null at that moment.
        /// </summary>
        internal static readonly PELTELOR.ElreVia.Utilities.LDictionary<string, string> _dictHardCodedLibs
            = new PELTELOR.ElreVia.Utilities.LDictionary<string, string>();

        internal static readonly HardCodedUpdateProvider _singleton
            = new HardCodedUpdateProvider();
    }
}
