using System;
using System.Diagnostics;
using System.Windows;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Compatibility;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
    /// <summary>
    /// Class providing functionality to create <see cref="IAvailableHotkeysProvider"/> based on values in targetsettings
    /// </summary>
    public class TargetsettingsHotkeysParser
    {
        private ITargetSettings _targetSettings;

        private IDeviceIdentification _devIdent;

        /// <summary>
        /// Paths are joined by plain concatenation, so each constant keeps its trailing backslash.
        /// </summary>
        private const string KeyboardUsageSection = "visualization\\keyboardusage\\";
        private const string AdditionalKeysSection = "additionalkeys\\";
        private const string NotAvailableKeysSection = "notavailablekeys\\";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ts">Targetsettings containing keyboard settings</param>
        /// <param name="devIdent">Identification of current device</param>
        /// <exception cref="ArgumentNullException">ts or devIdent are null</exception>
        public TargetsettingsHotkeysParser(ITargetSettings ts, IDeviceIdentification devIdent)
        {
            if (ts == null)
            {
                throw new ArgumentNullException(nameof(ts));
            }
            if (devIdent == null)
            {
                throw new ArgumentNullException(nameof(devIdent));
            }
            _targetSettings = ts;
            _devIdent = devIdent;
        }

        /// <summary>
        /// Parses targetsettings
        /// </summary>
        /// <returns><see cref="IAvailableHotkeysProvider"/> created based on targetsettings</returns>
        public DeviceBasedHotkeysProvider ParseTargetSettings()
        {
            // Starts empty; only the settings below add keys.
            DeviceBasedHotkeysProvider retProvider = new DeviceBasedHotkeysProvider(_devIdent);

            string stBaseKeys = LocalTargetSettings.BaseKeys.GetStringValue(_targetSettings);
            // A missing setting or "default" (case-sensitive) starts from the standard set; any
            // other value starts empty.
            if (stBaseKeys == null || String.Equals(stBaseKeys, "default"))
            {
                // add all keys in default mode
                retProvider.AddKeys(AllStandardKeysHotkeyProvider.Guid);
            }
            // else by default empty
            AddAdditionalKeys(retProvider);
            // Runs after the additions, so a key listed in both sections ends up unavailable.
            RemoveNotAvailableKeys(retProvider);

            string stAvailableModifiers = LocalTargetSettings.AvailableModifiers.GetStringValue(_targetSettings);
            // Without this setting the provider keeps Shift, Ctrl and Alt.
            if (!String.IsNullOrEmpty(stAvailableModifiers))
            {
                // Entries are not trimmed, so " CTRL" does not match; unknown names are ignored,
                // and a list with none valid gives no modifiers.
                string[] arrMods = stAvailableModifiers.Split(',');
                HotkeyModifiers mods = 0;
                foreach (string stMod in arrMods)
                {
                    if (String.Equals(stMod, "SHIFT", StringComparison.OrdinalIgnoreCase))
                    {
                        mods |= HotkeyModifiers.Shift;
                    }
                    else if (String.Equals(stMod, "CTRL", StringComparison.OrdinalIgnoreCase))
                    {
                        mods |= HotkeyModifiers.Ctrl;
                    }
                    else if (String.Equals(stMod, "ALT", StringComparison.OrdinalIgnoreCase))
                    {
                        mods |= HotkeyModifiers.Alt;
                    }
                }
                retProvider.AvailableModifiers = mods;
            }
            return retProvider;
        }

        /// <summary>
        /// Gets section in targetsettings by path.
        /// </summary>
        /// <param name="stPath">Path in backslash-form. The first element has to
        /// be the section (not the root node!)</param>
        /// <returns><see cref="ITargetSection"/> or null if not found</returns>
        private ITargetSection GetTargetSectionByPath(string stPath)
        {
            Debug.Assert(stPath != null);

            // Empty entries are dropped, so the trailing backslash adds no empty part.
            string[] parts = stPath.Split(new [] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            // At least a section and one subsection are expected.
            Debug.Assert(parts.Length > 1);

            //np: visualization\keyboardusage\additionalkeys\"
            ITargetSection cur = _targetSettings.Sections[parts[0]];

            if (cur != null)
            {
                for (int i = 1; i < parts.Length; i++)
                {
                    // A missing subsection stops the walk and returns null.
                    cur = cur.SubSections[parts[i]];
                    if (cur == null)
                    {
                        return null;
                    }
                }
            }
            // Returns null when the top section itself is missing.
            return cur;
        }

        /// <summary>
        /// Removes keys described in targetsettings from declared keys on which is set current device
        /// </summary>
        private void RemoveNotAvailableKeys(DeviceBasedHotkeysProvider retProvider)
        {
            Debug.Assert(retProvider != null);

            ITargetSection sect = GetTargetSectionByPath(KeyboardUsageSection + NotAvailableKeysSection);
            if (sect != null)
            {
                foreach (ITargetSetting item in sect.Settings)
                {
                    // Invalid names are skipped silently.
                    if (!String.IsNullOrEmpty(item.Name) && PELTELOR.ElreVia.VisualEditor.Hotkeys.HotkeyUtils.IsValidHotkeyCanonicalName(item.Name))
                    {
                        retProvider.RemoveKey(item.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Adds keys described in targetsettings to declared keys on which is set current device
        /// </summary>
        private void AddAdditionalKeys(DeviceBasedHotkeysProvider retProvider)
        {
            Debug.Assert(retProvider != null);

            ITargetSection sect = GetTargetSectionByPath(KeyboardUsageSection + AdditionalKeysSection);
            if (sect != null)
            {
                foreach (ITargetSetting item in sect.Settings)
                {
                    // Only int settings are used; the key code comes from the default value, not
                    // from a current value.
                    if (item.Type == SettingType.Integer && !String.IsNullOrEmpty(item.Name) && item.DefaultValue is int)
                    {
                        string name = item.Name;
                        if (PELTELOR.ElreVia.VisualEditor.Hotkeys.HotkeyUtils.IsValidHotkeyCanonicalName(name))
                        {
                            int key = (int)item.DefaultValue;
                            // Added as device keys, not base keys, so they are localized from the
                            // device string table.
                            retProvider.AddKey(key, name);
                        }
                    }
                }
            }
        }
    }
}
