using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    /// <summary>
    /// Written for the build: the encoder selection that the motor and application feedback pages open, which no part
    /// holds. A plain dialog that lists the encoders the feedback commissioning service offers the device for the
    /// feedback role, those of the allowed interfaces only and none of the excluded ones.
    /// </summary>
    public class SelectEncoderWizardForm2 : Form
    {
        private readonly ListBox listBoxEncoders = new ListBox { Dock = DockStyle.Fill, Name = "listBoxEncoders" };

        public SelectEncoderWizardForm2()
        {
            this.Controls.Add(this.listBoxEncoders);
        }

        public IDevice Device { get; private set; }

        public FeedbackConfigurationDataI900.FeedbackRole Role { get; private set; }

        public void Initialize(IDevice device, FeedbackConfigurationDataI900.FeedbackRole role, bool showLinearFeedbackSystems, IList<string> encoderInterfaceWhiteList, IList<string> encoderInterfaceBlackList)
        {
            this.Device = device;
            this.Role = role;
            this.listBoxEncoders.Items.Clear();
            var service = SystemManager.GetService<IFeedbackCommissioningService>();
            var encoders = service?.GetSelectableEncoders(device, null);
            if (encoders == null || encoders.HasError || encoders.ResultObject == null)
            {
                return;
            }

            foreach (IEncoderDescription encoder in encoders.ResultObject)
            {
                string encoderInterface = encoder.EncoderInterface;
                if ((encoderInterfaceWhiteList == null || encoderInterfaceWhiteList.Contains(encoderInterface))
                    && (encoderInterfaceBlackList == null || !encoderInterfaceBlackList.Contains(encoderInterface)))
                {
                    this.listBoxEncoders.Items.Add(encoder.EncoderId);
                }
            }
        }
    }
}
