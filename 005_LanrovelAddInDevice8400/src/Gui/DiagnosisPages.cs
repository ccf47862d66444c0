// Written for the build: the I/O, fieldbus and safety diagnosis pages that the 8400 control makers create (no part
// holds them). They are plain pages: each shows its title (a fieldbus page its module's) in the extension dialog, and
// keeps the device it was initialised with.
using System.Windows.Forms;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device8400
{
    public abstract class Device8400DiagnosisPage : UserControl, IDiagnosisMonitorControl
    {
        public IDevice Device { get; private set; }

        public void Initialize(IDevice device)
        {
            this.Device = device;
        }
    }
}

namespace Lanrovel.AddIn.Device8400.IOTabControls
{
    public class Device8400AsiIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400AsiSafetyIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400BaselineIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400CanIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400CanSafetyIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400EthercatProfinetProfibusIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400EthercatProfinetProfibusSafetyIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400HighlineToplineIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400MotecEasyTerminalIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400MotecExtensionTerminalIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400MotecStandardTerminalIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400ProtecTerminalIOTabControl : Device8400DiagnosisPage
    {
    }

    public class Device8400StatelineIOTabControl : Device8400DiagnosisPage
    {
    }
}

namespace Lanrovel.AddIn.Device8400.FieldBus
{
    /// <summary>A fieldbus page: its title and the parameter offset of its module (0: the 8400 has one).</summary>
    public abstract class Device8400FieldbusControl : Device8400DiagnosisPage, IFieldbusDiagnosisMonitorControl
    {
        public int Offset { get; private set; }

        public void Init(string title, int offset)
        {
            this.Text = title;
            this.Offset = offset;
        }
    }

    public class Device8400AsiFieldbusControl : Device8400FieldbusControl
    {
    }

    public class Device8400CanFieldbusControl : Device8400FieldbusControl
    {
    }

    public class Device8400EtherCatFieldbusControl : Device8400FieldbusControl
    {
    }

    public class Device8400EthernetIPFieldbusControl : Device8400FieldbusControl
    {
    }

    public class Device8400InterbusFieldbusControl : Device8400FieldbusControl
    {
    }

    public class Device8400ModbusTcpIpFieldbusControl : Device8400FieldbusControl
    {
    }

    public class Device8400PowerLinkFieldbusControl : Device8400FieldbusControl
    {
    }

    public class Device8400ProfibusFieldbusControl : Device8400FieldbusControl
    {
    }

    public class Device8400ProfinetFieldbusControl : Device8400FieldbusControl
    {
    }
}

namespace Lanrovel.AddIn.Device8400.SafetyDiagnosis
{
    /// <summary>The safety diagnosis page of an 8400 Protec.</summary>
    public class MainControl : Device8400DiagnosisPage
    {
    }
}
