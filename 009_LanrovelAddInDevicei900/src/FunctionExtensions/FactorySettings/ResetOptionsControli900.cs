/*
 * Shows reset actions as check boxes stacked top-down and reports, through ResetOptionChanged,
 * whether Start may be offered. The base class lists all six actions and marks its selection
 * Online. The offline subclass shows only the two default-setting boxes and marks its selection
 * Offline. Which boxes appear, which raise events and which count toward Start all come from the
 * virtual CheckBoxes list, so a subclass changes all three by overriding it. ResetOptions builds a
 * fresh selection from the boxes each time it is read.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;

namespace Lanrovel.AddIn.Devicei900.FunctionExtensions.FactorySettings
{
    /// <summary>
    /// The reset options of a connected i900, one check box an action of FactorySettingsTransferi900.
    /// Written from its callers (FactorySettingsFunctionExtensioni900, the transfer); no part holds it.
    /// </summary>
    public class ResetOptionsControli900 : UserControl, IResetOptions
    {
        /// <summary>
        /// Protected so the offline subclass can list and read the same boxes without creating its
        /// own.
        /// </summary>
        protected readonly CheckBox checkBoxRemoveProtection = new CheckBox { Name = "checkBoxRemoveProtection", Text = "Remove the write protection" };
        /// <summary>
        /// Checked from the start, so the first notice on load already enables Start in both
        /// variants.
        /// </summary>
        protected readonly CheckBox checkBoxLoadDefaultSetting = new CheckBox { Name = "checkBoxLoadDefaultSetting", Text = "Load the default settings", Checked = true };
        protected readonly CheckBox checkBoxApplicationLoadFactorySetting = new CheckBox { Name = "checkBoxApplicationLoadFactorySetting", Text = "Load the application's factory setting" };
        protected readonly CheckBox checkBoxSaveUserData = new CheckBox { Name = "checkBoxSaveUserData", Text = "Save the parameter set" };
        protected readonly CheckBox checkBoxDeleteLogbook = new CheckBox { Name = "checkBoxDeleteLogbook", Text = "Delete the logbook" };
        protected readonly CheckBox checkBoxEnableInverter = new CheckBox { Name = "checkBoxEnableInverter", Text = "Enable the inverter" };

        public ResetOptionsControli900(object context)
        {
            this.Context = context;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            // CheckBoxes is virtual and runs here in the base constructor; the offline override
            // only returns boxes already set by field initializers, so the panel gets exactly two
            // boxes offline.
            foreach (var checkBox in this.CheckBoxes)
            {
                checkBox.AutoSize = true;
                checkBox.CheckedChanged += (sender, e) => this.FireResetOptionChanged();
                panel.Controls.Add(checkBox);
            }

            this.Controls.Add(panel);
        }

        public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

        protected object Context { get; }

        protected virtual CheckBox[] CheckBoxes => new[] { this.checkBoxRemoveProtection, this.checkBoxLoadDefaultSetting, this.checkBoxApplicationLoadFactorySetting, this.checkBoxSaveUserData, this.checkBoxDeleteLogbook, this.checkBoxEnableInverter };

        public virtual ResetOptionSelectioni900 ResetOptions => new ResetOptionSelectioni900
        {
            AppliedOnlineState = OnlineState.Online,
            RemoveProtection = this.checkBoxRemoveProtection.Checked,
            LoadDefaultSetting = this.checkBoxLoadDefaultSetting.Checked,
            ApplicationLoadFactorySetting = this.checkBoxApplicationLoadFactorySetting.Checked,
            SaveUserData = this.checkBoxSaveUserData.Checked,
            DeleteLogbook = this.checkBoxDeleteLogbook.Checked,
            EnableInverter = this.checkBoxEnableInverter.Checked
        };

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Raised once on load so the host gets the initial Start and Close state before any
            // click; with the defaults, Start is enabled.
            this.FireResetOptionChanged();
        }

        /// <summary>
        /// Start is offered while an option is checked; close always.
        /// </summary>
        private void FireResetOptionChanged()
        {
            // Example: offline with both boxes cleared, Any is false, so EnableStart goes false
            // while EnableClose stays true.
            this.ResetOptionChanged?.Invoke(this, new ResetOptionsEventArgs { EnableStart = this.CheckBoxes.Any(c => c.Checked), EnableClose = true });
        }
    }

    /// <summary>
    /// Offline only the project's parameters can be set to their defaults: the default setting, or
    /// the application's factory setting. Written from its callers; no part holds it.
    /// </summary>
    public class ResetOptionsControli900Offline : ResetOptionsControli900
    {
        public ResetOptionsControli900Offline(object context)
            : base(context)
        {
        }

        protected override CheckBox[] CheckBoxes => new[] { this.checkBoxLoadDefaultSetting, this.checkBoxApplicationLoadFactorySetting };

        /// <summary>
        /// Flags not set here keep their default false, so an offline selection never asks for
        /// protection removal, saving, logbook deletion or enabling the inverter.
        /// </summary>
        public override ResetOptionSelectioni900 ResetOptions => new ResetOptionSelectioni900
        {
            AppliedOnlineState = OnlineState.Offline,
            LoadDefaultSetting = this.checkBoxLoadDefaultSetting.Checked,
            ApplicationLoadFactorySetting = this.checkBoxApplicationLoadFactorySetting.Checked
        };
    }
}
