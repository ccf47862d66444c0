using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
    /// <summary>
    /// The LanrovelMotion version in the version compatibility dialog: the version page's choice, saved when the
    /// dialog is confirmed. Written from its caller (no part holds it).
    /// </summary>
    public class FastMotionVersionSelectionControl : FastMotionSettingsControl, IVersionSelectionControl
    {
        /// <summary>Whether a newer version than the project's is installed; automatically updated to it where asked.</summary>
        public bool NewVersionAvailable(bool bAutomaticUpdate)
        {
            Version current = LanrovelMotionVersion.GetVersion();
            Version max = NewestInstalled();
            bool available = max != null && (current == null || current < max);
            if (available && bAutomaticUpdate)
            {
                LanrovelMotionVersion.SetNewestVersion(true);
            }
            return available;
        }

        public void Initialize()
        {
            FillItems();
        }

        public void Save()
        {
            string stMessage = null;
            System.Windows.Forms.Control failedControl = null;
            Validate(ref stMessage, ref failedControl);
        }

        public void Cancel()
        {
        }

        /// <summary>Chooses the newest installed version; its display name with that version.</summary>
        public Dictionary<string, string> SetAllItemsToNewestVersion()
        {
            var result = new Dictionary<string, string>();
            if (_cbUpdateTo.Items.Count > 1)
            {
                _cbUpdateTo.SelectedIndex = 1;
                result[FASTProfileResource.ProfileArchiveDisplayName] = Chosen.Version.ToString();
            }
            return result;
        }
    }
}
