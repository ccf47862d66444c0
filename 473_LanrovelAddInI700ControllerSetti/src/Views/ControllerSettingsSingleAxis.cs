using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.I700ControllerSettings
{
    /// <summary>
    /// The controller settings tab of an i700 with one axis: the add-in hands it its tab's
    /// description and the device.
    /// </summary>
    public class ControllerSettingsSingleAxis : UserControl, IAddInControl
    {
        public ControllerSettingsSingleAxis()
        {
            Dock = DockStyle.Fill;
        }

        public IDevice Device { get; private set; }

        public bool IsDoubleAxis { get; private set; }

        public Control AddInControl => this;

        public IAddInControlDescription AddInControlDescription { get; private set; }

        public void Initialize(IAddInControlDescription controlDescription, IDevice device, bool isDoubleAxis)
        {
            AddInControlDescription = controlDescription;
            Device = device;
            IsDoubleAxis = isDoubleAxis;
        }

        public void OnShowAddInControl()
        {
        }

        public void OnHideAddInControl()
        {
        }
    }
}
