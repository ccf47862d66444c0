using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ServiceDataUpload;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Devicei500
{
    /// <summary>
    /// The i500 add-in (in no part; written from the i5xx device family plug-in that registers it, as
    /// its i700 and c500 siblings are): the diagnosis page (the ixxx diagnosis control, 118, as the i400 add-in
    /// opens it) and the logbook page of an i500 device.
    /// </summary>
    public class Devicei500AddIn : IAddIn
    {
        /// <summary>
        /// Created once and reused, because GetControl matches the description by reference.
        /// </summary>
        private IAddInControlDescription diagnosisControlDescription;
        private IAddInControlDescription logbookControlDescription;

        public void StartUpAddIn()
        {
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (!IsI500(context))
            {
                return null;
            }

            if (this.diagnosisControlDescription == null)
            {
                this.diagnosisControlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(
                    this, "Lanrovel.i500.Diagnosis", CommonResources.TabPageNameDiagnosis, 1000, null);
            }

            if (this.logbookControlDescription == null)
            {
                this.logbookControlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(
                    this, "Lanrovel.i500.Logbook", CommonResources.TabPageNameLogbook, 1100, null);
            }

            return new ReadOnlyCollection<IAddInControlDescription>(new List<IAddInControlDescription> { this.diagnosisControlDescription, this.logbookControlDescription });
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            if (controlDescription == null || controlDescription.AddIn != this || !IsI500(context))
            {
                return null;
            }

            if (controlDescription == this.diagnosisControlDescription)
            {
                var diagnosisControl = new Lanrovel.Gui.Deviceixxx.DiagnosticDialogs.DiagnosisControl();
                diagnosisControl.Initialize(controlDescription, context as IDevice);
                return diagnosisControl;
            }

            if (controlDescription != this.logbookControlDescription)
            {
                return null;
            }

            return new LogbookEtherCATControl { Device = context as IDevice };
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            (addInControl as System.Windows.Forms.UserControl)?.Dispose();
        }

        /// <summary>
        /// Whether the context is an i500 device, as I500EncodedTypeEquator (in this assembly) tells.
        /// </summary>
        private static bool IsI500(object context)
        {
            return Lanrovel.Engineering.DeviceI500.Strategies.I500EncodedTypeEquator.Isi500(context);
        }
    }
}
