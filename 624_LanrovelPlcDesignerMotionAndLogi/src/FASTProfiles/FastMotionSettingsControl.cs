using System;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
    /// <summary>
    /// The LanrovelMotion version page: the primary project's version of the basic blocks, its state against the
    /// installed profiles, and the version to update to (or none). Written from its callers (no part holds it);
    /// laid out in code.
    /// </summary>
    public class FastMotionSettingsControl : UserControl
    {
        private readonly Label _lblState = new Label { AutoSize = true, Left = 8, Top = 8 };
        private readonly Label _lblProvided = new Label { AutoSize = true, Left = 8, Top = 30 };
        protected readonly ComboBox _cbUpdateTo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 8, Top = 56, Width = 300 };

        public FastMotionSettingsControl()
        {
            Controls.AddRange(new Control[] { _lblState, _lblProvided, _cbUpdateTo });
            FillItems();
        }

        /// <summary>Shows the state and offers "do not update" first, then the installed versions, newest first.</summary>
        protected void FillItems()
        {
            _cbUpdateTo.Items.Clear();
            OptionHelper.GenerateItems(_cbUpdateTo, v => new UpdateToVersionItem(v), true);
            _lblState.Text = StateText();
            var profiles = LanrovelMotionProfiles.Singleton;
            _lblProvided.Text = profiles.Profiles == null || profiles.Profiles.Count == 0
                ? FASTProfileResource.Info_NoProfileInstalled
                : FASTProfileResource.Info_MinVersion + profiles.Profiles[profiles.Profiles.Count - 1].Header.Version + "  " + FASTProfileResource.Info_MaxVersion + profiles.Profiles[0].Header.Version;
        }

        /// <summary>The project's version against the installed profiles.</summary>
        internal static string StateText()
        {
            Version current = LanrovelMotionVersion.GetVersion();
            if (current == null)
                return FASTProfileResource.Info_VersionNotSet;
            if (LanrovelMotionProfiles.Singleton.FindExactProfile(current) == null)
                return FASTProfileResource.Info_VersionNotAvailable;
            Version max = NewestInstalled();
            return max != null && current < max ? string.Format(FASTProfileResource.Info_VersionOutdated, max) : FASTProfileResource.Info_VersionUpToDate;
        }

        /// <summary>The newest installed profile version; null where none is installed.</summary>
        internal static Version NewestInstalled()
        {
            foreach (FASTProfileHeader header in LanrovelMotionProfiles.Singleton.AvailableVersions ?? new FASTProfileHeader[0])
                return header.Version;
            return null;
        }

        /// <summary>The version chosen to update to; null for "do not update".</summary>
        protected FASTProfileHeader Chosen => (_cbUpdateTo.SelectedItem as UpdateToVersionItem)?.UpdateToVersion;

        /// <summary>Updates the project to the chosen version (which cleans all); nothing to refuse.</summary>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            if (Chosen != null)
            {
                LanrovelMotionVersion.SetVersion(Chosen.Version, true);
            }
            return true;
        }
    }
}
