/*
 * Maps library display names to replacement library titles: a fixed table of entries with a
 * wildcard version, plus entries merged in from the OEM customization setting
 * "ProjectEnvironment"/"HardCodedLibs". Each lookup first merges the OEM entries (once per
 * instance), then reduces an exact-version name to its wildcard form, then searches the table. The
 * table is static, so every instance shares it and the OEM entries merged by one instance.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("{DE24C167-B159-40D3-9DDA-CB1D6483AE42}")]
    [SystemInterface("_3S.ElreVia.LibManObject.IHardCodedUpdateProvider")]
    class HardCodedUpdateProvider : IHardCodedUpdateProvider
    {
        /// <summary>
        /// Keys and values have the form "Name, * (Company)", so one entry matches every version of
        /// a library once the lookup has swapped its version for "*". Several keys may map to the
        /// same replacement.
        /// </summary>
        internal static readonly LDictionary<string, string> _dictHardCodedLibs = new LDictionary<string, string>();

        /// <summary>
        /// Each new instance writes these built-in entries again. Because the table is static and
        /// the keys are fixed, running this more than once still leaves one entry per key.
        /// </summary>
        public HardCodedUpdateProvider()
        {
            _dictHardCodedLibs["AlarmManager Interfaces, * (Intern)"] = "Alarm Manager Interfaces, * (Intern)";
            _dictHardCodedLibs["CmpErrors, * (System)"] = "CmpErrors Interfaces, * (System)";
            _dictHardCodedLibs["Dataserver Interfaces 4, * (System)"] = "Data Server Interfaces, * (System)";
            _dictHardCodedLibs["IBase, * (System)"] = "Base Interfaces, * (System)";
            _dictHardCodedLibs["ICollections, * (System)"] = "Collections Interfaces, * (System)";
            _dictHardCodedLibs["IIecVarAccess8, * (System)"] = "IecVarAccess Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrv, * (System)"] = "IoDriver Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvBusControl, * (System)"] = "IoDriver Bus Control Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvCIPServices, * (System)"] = "IoDriver CIPService Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvDPV1C1, * (System)"] = "IoDriver DPV1C1 Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvDPV1C2, * (System)"] = "IoDriver DPV1C2 Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvEIPAcyclicServices, * (System)"] = "IoDriver EIPAcyclicService Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvHilscher, * (System)"] = "IoDriver Hilscher Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvParameter, * (System)"] = "IoDriver Parameter Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvPNAcyclicServices, * (System)"] = "IoDriver PNAcyclicService Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvProfibus, * (System)"] = "IoDriver Profibus Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvProfiNet, * (System)"] = "IoDriver ProfiNet Interfaces, * (System)";
            _dictHardCodedLibs["IIoDrvProfiNetDevice, * (PELTELOR - Smart Software Solutions GmbH)"] = "IoDriver ProfiNet Device Interfaces, * (PELTELOR - Smart Software Solutions GmbH)";
            _dictHardCodedLibs["Monitoringdata Interfaces 3, * (System)"] = "Monitoring Data Interfaces, * (System)";
            _dictHardCodedLibs["ISysTypes2, * (System)"] = "SysTypes Interfaces, * (System)";
            _dictHardCodedLibs["SysTypes, * (System)"] = "SysTypes Interfaces, * (System)";
            // This key contains no version or company, so it only matches a name passed in exactly
            // this form.
            _dictHardCodedLibs["#SysTypes"] = "SysTypes Interfaces, * (System)";
            _dictHardCodedLibs["TraceMgr Interfaces, * (System)"] = "Trace Mgr Interfaces, * (System)";
            _dictHardCodedLibs["VisuInterfaces, * (System)"] = "Visu2 Interfaces, * (System)";
            _dictHardCodedLibs["Visu Interfaces, * (System)"] = "Visu2 Interfaces, * (System)";
        }

        /// <summary>
        /// Cleared by the first lookup on this instance, so the OEM setting is read at most once
        /// per instance.
        /// </summary>
        internal bool _bNeedToLookForHardcodedOemLibs = true;

        /// <summary>
        /// Returns the full replacement display name, or an empty string if there is none. On a
        /// hit, the out values hold the parsed name and company of the replacement. On a miss where
        /// the input parsed, stCompany still holds the input's company. Example: "IBase, *
        /// (System)" finds "Base Interfaces, * (System)".
        /// </summary>
        public string LookForHardCodedLibrary(string stCurrentLibrary, out string stHardCodedReplacementTitle, out string stCompany)
        {
            stHardCodedReplacementTitle = string.Empty;
            stCompany = string.Empty;
            // Any exception from parsing, the OEM lookup or the table search is swallowed, and the
            // method returns an empty string.
            try
            {
                DetermineHardcodeLibraries();
                if (Common.ParseDisplayName(stCurrentLibrary, out string stName, out ILibraryVersion version, out stCompany))
                {
                    if (version is IExactVersion)
                        stCurrentLibrary = stName + ", * (" + stCompany + ")";
                }
                if (_dictHardCodedLibs.TryGetValue(stCurrentLibrary, out string stHardCodedTitle))
                {
                    Common.ParseDisplayName(stHardCodedTitle, out stHardCodedReplacementTitle, out _, out stCompany);
                    return stHardCodedTitle;
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        public bool ExistsHardCodedLibrary(string stCurrentLibrary)
        {
            // A replacement exists exactly when the lookup returns a non-empty title.
            return string.Empty != LookForHardCodedLibrary(stCurrentLibrary, out _, out _);
        }

        private void DetermineHardcodeLibraries()
        {
            if (_bNeedToLookForHardcodedOemLibs)
            {
                // The flag is cleared before the setting is checked, so a missing or wrongly typed
                // setting is not retried on this instance.
                _bNeedToLookForHardcodedOemLibs = false;
                if (!APEnvironment.Engine.OEMCustomization.HasValue("ProjectEnvironment", "HardCodedLibs"))
                    return;
                if (!(APEnvironment.Engine.OEMCustomization.GetValue("ProjectEnvironment", "HardCodedLibs") is IDictionary<string, string> hardCodedLibDict))
                    return;
                foreach (KeyValuePair<string, string> keyValuePair in hardCodedLibDict)
                {
                    // OEM entries with a null or empty replacement are ignored.
                    if (!string.IsNullOrEmpty(keyValuePair.Value))
                    {
                        // Keys already in the table keep their value, so built-in entries and
                        // earlier OEM entries take precedence over later ones.
                        if (!_dictHardCodedLibs.ContainsKey(keyValuePair.Key))
                            _dictHardCodedLibs[keyValuePair.Key] = keyValuePair.Value;
                    }
                }
            }
        }
    }
}
