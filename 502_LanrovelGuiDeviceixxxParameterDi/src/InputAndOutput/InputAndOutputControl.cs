// Written for the build: a page that the dialog tree (Defines.ActuatingSpeedOverview) registers
// under this name. No part holds it; it shows the device's terminals as the terminal control with
// IO-Link shows them: the page identifies each terminal's function and, for a terminal that uses
// IO-Link, adds that control with the terminal's active process data, monitored while the page is
// shown. A terminal without IO-Link is listed with its function's name.
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.InputAndOutput
{
    public class InputAndOutputControl : ParameterDialogBase
    {
        private readonly FlowLayoutPanel terminalPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly List<TerminalWithActivatedIoLinkControl> terminalControls = new List<TerminalWithActivatedIoLinkControl>();
        private IoConnectionHelper connectionHelper;

        public InputAndOutputControl()
        {
            this.Controls.Add(this.terminalPanel);
            this.terminalPanel.BringToFront();
        }

        internal IList<TerminalWithActivatedIoLinkControl> TerminalControls => this.terminalControls;

        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);
            this.connectionHelper = new IoConnectionHelper(device);
            IIoLinkFunctionStrategy strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            var identification = SystemManager.GetService<ITerminalFunctionIdentification>();
            int terminals = strategy?.GetDeviceCapabilities(device)?.CountOfTerminals ?? 0;
            var options = new TerminalFunctionIdentificationOptions(complete: true, identifySignalFlowsWithoutIodd: true);
            for (int terminalNumber = 1; terminalNumber <= terminals; terminalNumber++)
            {
                TerminalFunction terminalFunction = identification?.IdentifyTerminalFunction(device, terminalNumber, options);
                if (terminalFunction == null)
                    continue;
                if (!terminalFunction.UsesIoLink)
                {
                    this.terminalPanel.Controls.Add(new Label { AutoSize = true, Text = strategy.GetTerminalNamePrefix(device, terminalNumber) + " " + terminalFunction.DisplayName });
                    continue;
                }

                var terminalControl = new TerminalWithActivatedIoLinkControl();
                terminalControl.Initialize(device, this.connectionHelper, strategy.GetBinaryIoLinkSignalConsumer(device), terminalFunction, this.Height,
                    this.UpdateSignalUsages, terminalFunction.IdOfCurrentProcessData, container, SystemManager.GetService<IIndexParameterManager>());
                this.terminalControls.Add(terminalControl);
                this.terminalPanel.Controls.Add(terminalControl);
            }
        }

        public override void OnShow()
        {
            base.OnShow();
            foreach (TerminalWithActivatedIoLinkControl terminalControl in this.terminalControls)
                terminalControl.Start();
        }

        public override void OnHide()
        {
            foreach (TerminalWithActivatedIoLinkControl terminalControl in this.terminalControls)
                terminalControl.Stop();
            base.OnHide();
        }

        /// <summary>A consumer chosen for one signal is shown at it, and no longer at the signal it had before.</summary>
        private void UpdateSignalUsages()
        {
            foreach (TerminalWithActivatedIoLinkControl terminalControl in this.terminalControls)
                terminalControl.UpdateSignalUsageTexts(this.connectionHelper);
        }
    }
}
