using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.AddIn.Oscilloscope2
{
    /// <summary>
    /// The oscilloscope tab of one device: the tool of the device's family, made by the tool implementations
    /// container, the device's online recording (one channel for each of the device's channels, numbered from 1, at
    /// the device's first default sample rate, else its minimum, and first time base, on a forced trigger) selected
    /// in the tool's list, and the tool's oscilloscope control filling the tab.
    /// </summary>
    internal class OscilloscopeAddInControl : UserControl, IAddInControl
    {
        private readonly ToolImplementationsContainer toolImplementationsContainer;

        public OscilloscopeAddInControl(IAddInControlDescription controlDescription, object context, RecordableDevice recordableDevice)
        {
            AddInControlDescription = controlDescription;
            Dock = DockStyle.Fill;
            toolImplementationsContainer = new ToolImplementationsContainer(recordableDevice);
            Tool = toolImplementationsContainer.GetToolBaseImplementation(context);
            var channels = Enumerable.Range(1, Tool.DeviceFacade.ChannelCount).Select(number => Tool.ModelFactory.CreateChannel<IChannel>((uint)number));
            var onlineOscillogram = Tool.ModelFactory.CreateOscillogram<IOnlineOscillogram>(Tool.ModelFactory.CreateChannelList(channels));
            onlineOscillogram.SampleRate = Tool.DeviceFacade.DefaultSampleRates.DefaultIfEmpty(Tool.DeviceFacade.MinimumSampleRate).First();
            onlineOscillogram.TimeBase = Tool.DeviceFacade.CalculateAllowedTimeBaseValues(onlineOscillogram).First();
            onlineOscillogram.Trigger = Tool.ModelFactory.CreateTrigger<IForcedTrigger>();
            onlineOscillogram.BackupSetup();
            Tool.Oscillograms.Add(onlineOscillogram);
            Tool.Oscillograms.SelectedOscillogram = onlineOscillogram;
            var oscilloscopeControl = (Control)Tool.OscilloscopeControl;
            oscilloscopeControl.Dock = DockStyle.Fill;
            Controls.Add(oscilloscopeControl);
        }

        public IToolBase Tool { get; }

        public Control AddInControl => this;

        public IAddInControlDescription AddInControlDescription { get; }

        public void OnShowAddInControl()
        {
            Tool.IsGuiActive = true;
            Tool.OscilloscopeControl.OnShowControl();
        }

        public void OnHideAddInControl()
        {
            Tool.IsGuiActive = false;
            Tool.OscilloscopeControl.OnHideControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Tool.Cleanup();
                toolImplementationsContainer.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
