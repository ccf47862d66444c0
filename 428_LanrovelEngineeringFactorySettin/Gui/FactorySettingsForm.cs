using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.FactorySettings
{
    /// <summary>
    /// Resets devices to their factory settings: it shows the reset options of the devices'
    /// factory-settings extension, and Start runs the factory-settings transfer of each device.
    /// The extension's control enables Start and Close as its options allow.
    /// </summary>
    public class FactorySettingsForm : TransferForm
    {
        private readonly Button buttonStart = new Button { Text = "Start", Dock = DockStyle.Bottom };
        private readonly List<IFactorySettingsTransfer> transfers = new List<IFactorySettingsTransfer>();
        private List<IDevice> devices;

        public FactorySettingsForm(string title)
        {
            Text = title;
            Controls.Add(buttonStart);
            buttonStart.Click += (sender, args) => Start();
        }

        /// <summary>
        /// Takes the devices and shows the reset options of their extension; false when there is
        /// no device or the first has no factory-settings extension.
        /// </summary>
        public bool Initialize(List<IDevice> devices)
        {
            this.devices = devices;
            var extension = devices.Count > 0 ? GetExtension(devices[0]) : null;
            if (extension == null)
            {
                return false;
            }

            var optionControl = extension.GetResetOptionControl;
            if (optionControl != null)
            {
                optionControl.Dock = DockStyle.Top;
                Controls.Add(optionControl);
            }

            extension.ResetOptionChanged += (sender, args) =>
            {
                buttonStart.Enabled = args.EnableStart;
                ButtonClose.Enabled = args.EnableClose;
            };
            return true;
        }

        protected override void OnTransfersFinished(ITransferProcess process)
        {
            transfers.ForEach(transfer => AddMessage(transfer.EndingMessage));
        }

        private static IFactorySettingsFunctionExtension GetExtension(IDevice device)
        {
            return SystemManager.FunctionStrategyManager.GetFunctionStrategy<IFactorySettingsFunctionExtension>(device);
        }

        private void Start()
        {
            buttonStart.Enabled = false;
            transfers.Clear();
            transfers.AddRange(devices.Select(device => GetExtension(device).GetFactorySettingsTransfer(device)));
            StartTransfers(transfers.Cast<ITransfer>());
        }
    }
}
