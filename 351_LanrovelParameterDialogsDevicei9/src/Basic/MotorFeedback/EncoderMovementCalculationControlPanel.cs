using System.Windows.Forms;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    /// <summary>
    /// Written for the build: the panel of the motor feedback page that shows the encoder movement calculation of one
    /// encoder parameter, which no part holds. A plain panel that keeps the device, the parameter ("0x2C4B:005") and
    /// the page's container it is handed, and follows the page's showing, hiding and refreshing.
    /// </summary>
    public class EncoderMovementCalculationControlPanel : UserControl
    {
        public IDevice Device { get; private set; }

        public string ParameterId { get; private set; }

        public IParameterDialogContainer Container { get; private set; }

        public bool Shown { get; private set; }

        public void Initialize(IDevice device, string parameterId, IParameterDialogContainer container)
        {
            this.Device = device;
            this.ParameterId = parameterId;
            this.Container = container;
        }

        public void OnShow()
        {
            this.Shown = true;
        }

        public void OnHide()
        {
            this.Shown = false;
        }

        public virtual void RefreshControls()
        {
        }
    }

    /// <summary>Written for the build: the calculation panel of the second formula, plain as its base.</summary>
    public class EncoderMovementCalculationControlPanelPlus10 : EncoderMovementCalculationControlPanel
    {
    }
}
