// Written for the build: the fieldbus and I/O diagnosis pages that the 9400 control makers create (no part holds
// them). They are plain pages: each shows its title (for a fieldbus module with its slot) in the extension dialog,
// and keeps the device it was initialised with.
using System.Windows.Forms;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device9400
{
    public abstract class Device9400DiagnosisPage : UserControl, IDiagnosisMonitorControl
    {
        public IDevice Device { get; private set; }

        public void Initialize(IDevice device)
        {
            this.Device = device;
        }
    }

    public class Device9400IOTabControl : Device9400DiagnosisPage
    {
    }

    public class Device9400StatelineIOTabControl : Device9400DiagnosisPage
    {
    }
}

namespace Lanrovel.AddIn.Device9400.FieldBus
{
    /// <summary>A fieldbus page: its title and the parameter offset of its module's slot (0 for the device's own CAN).</summary>
    public abstract class Device9400FieldbusControl : Device9400DiagnosisPage, IFieldbusDiagnosisMonitorControl
    {
        public int Offset { get; private set; }

        public void Init(string title, int offset)
        {
            this.Text = title;
            this.Offset = offset;
        }
    }

    public class Device9400CanFieldbusControl : Device9400FieldbusControl
    {
    }

    public class Device9400MxiDeviceNetFieldbusControl : Device9400FieldbusControl
    {
    }

    public class Device9400MxiEtherCatFieldbusControl : Device9400FieldbusControl
    {
    }

    public class Device9400MxiEthernetIPFieldbusControl : Device9400FieldbusControl
    {
    }

    public class Device9400MxiInterbusFieldbusControl : Device9400FieldbusControl
    {
    }

    public class Device9400MxiPowerLinkFieldbusControl : Device9400FieldbusControl
    {
    }

    public class Device9400MxiProfibusFieldbusControl : Device9400FieldbusControl
    {
    }

    public class Device9400MxiProfinetFieldbusControl : Device9400FieldbusControl
    {
    }
}
