using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.SafetyValidation.Views
{
    /// <summary>
    /// Takes the data of the device under test (those kept in its folder before, else blank) and keeps them in the
    /// device's folder, where the protocol and the safety hints read them.
    /// </summary>
    internal sealed class SafetyDeviceDataView : SafetyView, ISafetyDeviceDataView
    {
        private readonly PropertyGrid _grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

        internal SafetyDeviceDataView(IToolBase toolBase) : base(toolBase, Resources.DeviceDataTitle)
        {
            AddCommitButton(Resources.Continue, () => Data.Save(Validation.ActiveDeviceSafetyValidationOutputFolderPath));
            AddDismissButton(Resources.Cancel);
            Controls.Add(_grid);
            _grid.BringToFront();
        }

        public ISafetyParameterValueStorage safetyParameterValueStorage { get; set; }

        internal DeviceData Data => (DeviceData)_grid.SelectedObject;

        public override void Initialize()
        {
            _grid.SelectedObject = (DeviceData)Validation.GetDeviceData() ?? new DeviceData();
        }
    }
}
