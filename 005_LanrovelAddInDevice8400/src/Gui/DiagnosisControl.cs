// Written for the build: the diagnosis tab of an 8400 device (no part holds it), as the sibling add-ins' diagnosis
// pages (006, 008) are: the common diagnosis page whose Fieldbus, I/O terminal and (for a Protec) Safety diagnosis
// buttons open the dialogs of the part's dialog maker.
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device8400
{
    public class DiagnosisControl : DiagnosisMainControl
    {
        public IDevice Device { get; private set; }

        public void Initialize(IAddInControlDescription addInControlDescription, IDevice device)
        {
            this.AddInControlDescription = addInControlDescription;
            this.Device = device;
            string encodedType = SystemManager.GetService<IDescriptionManager>()?.GetDescription(device)?.Identity?.EncodedType;
            this.LogbookVisible = false;
            this.DeviceIdentificationVisible = false;
            this.FieldBusDiagnosisVisible = true;
            this.IOTerminalVisible = true;
            this.SafetyDiagnosisVisible = encodedType != null && Utility.Is8400Protec(encodedType);
        }

        protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
            using (Form dialog = Diagnosis8400DialogMaker.GetDiagnosisDialog(this.Device, option))
            {
                dialog?.ShowDialog(this);
            }
        }
    }
}
