// Written for the build: the diagnosis tab of an 8400 device (no part holds it), as the sibling add-ins' diagnosis
// pages (006, 008) are: the common diagnosis page whose Fieldbus, I/O terminal and (for a Protec) Safety diagnosis
// buttons open the dialogs of the part's dialog maker, and whose Logbook button (for a BaseLine) the BaseLine logbook page.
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
            this.LogbookVisible = encodedType != null && Utility.Is8400BL(encodedType);
            this.DeviceIdentificationVisible = false;
            this.FieldBusDiagnosisVisible = true;
            this.IOTerminalVisible = true;
            this.SafetyDiagnosisVisible = encodedType != null && Utility.Is8400Protec(encodedType);
        }

        protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
            if (option == DiagnosisOption.Logbook)
            {
                using (var form = new Form { Text = LogbookBaseline.LogBookControl.Title, Size = new System.Drawing.Size(900, 600), StartPosition = FormStartPosition.CenterParent })
                using (var logbook = new LogbookBaseline.LogBookControl { Dock = DockStyle.Fill })
                {
                    logbook.Init(this.Device);
                    form.Controls.Add(logbook);
                    form.ShowDialog(this);
                }

                return;
            }

            using (Form dialog = Diagnosis8400DialogMaker.GetDiagnosisDialog(this.Device, option))
            {
                dialog?.ShowDialog(this);
            }
        }
    }
}
