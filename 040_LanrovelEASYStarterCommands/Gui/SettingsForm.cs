/*
 * Shows a fixed dialog with two radio buttons for the "SuggestNewFilenames" setting. The buttons
 * are preselected from the configuration service, and the choice is written back to the user
 * settings only when the dialog closes with OK.
 */
namespace Lanrovel.EASYStarter.Gui
{
    using System;
    using System.Windows.Forms;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Configuration.Contracts.Model;
    using Lanrovel.Engineering.Configuration.Contracts.Services;

    /// <summary>
    /// The EASY Starter settings: how the offline frame names the file of a device that is saved
    /// the first time ("SuggestNewFilenames": device type and name, or the name only).
    /// </summary>
    public class SettingsForm : Form
    {
        /// <summary>
        /// The configuration key and the only two values this form ever writes for it.
        /// </summary>
        private const string SuggestNewFilenames = "SuggestNewFilenames";
        private const string WithDeviceType = "Devicetype_Devicename";
        private const string NameOnly = "Devicename";

        private readonly RadioButton radioWithDeviceType = new RadioButton { Text = "File names: device type and device name", Dock = DockStyle.Top, AutoSize = true };
        private readonly RadioButton radioNameOnly = new RadioButton { Text = "File names: device name only", Dock = DockStyle.Top, AutoSize = true };
        private readonly Button buttonOk = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

        public SettingsForm()
        {
            Text = "Settings";
            Width = 400;
            Height = 160;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { radioNameOnly, radioWithDeviceType, buttonOk });
            AcceptButton = buttonOk;
            // A missing setting reads as the device-type value, so the device-type option is the
            // default.
            var setting = Configuration.GetValue(SuggestNewFilenames, WithDeviceType);
            // Any stored value other than the name-only one, even an unknown string, selects the
            // device-type option.
            radioNameOnly.Checked = setting == NameOnly;
            radioWithDeviceType.Checked = !radioNameOnly.Checked;
        }

        /// <summary>
        /// Resolved from the system manager on every access rather than cached.
        /// </summary>
        private static IConfiguration Configuration => SystemManager.GetService<IConfiguration>();

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Closing any other way, for example with the window's close button, leaves the stored
            // setting unchanged.
            if (DialogResult == DialogResult.OK)
            {
                Configuration.SetValue(StorageOption.UserSettings, SuggestNewFilenames, radioNameOnly.Checked ? NameOnly : WithDeviceType);
                // The value set on the line above is persisted only by this call.
                Configuration.Save();
            }
        }
    }
}
