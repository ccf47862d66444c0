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
    /// opens it) and the logbook page of an i500 device; the safety diagnosis page of an i650 Motec with a safety option
    /// (ES, ES on CIP Safety, ES with safe I/O).
    /// </summary>
    public class Devicei500AddIn : IAddIn
    {
        /// <summary>
        /// Created once and reused, because GetControl matches the description by reference.
        /// </summary>
        private IAddInControlDescription diagnosisControlDescription;
        private IAddInControlDescription logbookControlDescription;
        private IAddInControlDescription safetyDiagnosisControlDescription;

        public void StartUpAddIn()
        {
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (HasSafetyOption(context))
            {
                if (this.safetyDiagnosisControlDescription == null)
                {
                    this.safetyDiagnosisControlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(
                        this, "Lanrovel.i500.SafetyDiagnosis", CommonResources.TabPageNameSafetyDiagnosis, 1200, null);
                }

                return new ReadOnlyCollection<IAddInControlDescription>(new List<IAddInControlDescription> { this.safetyDiagnosisControlDescription });
            }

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
            if (controlDescription == null || controlDescription.AddIn != this)
            {
                return null;
            }

            if (controlDescription == this.safetyDiagnosisControlDescription && HasSafetyOption(context))
            {
                var safetyDiagnosisControl = new SafetyDiagnosis.SafetyDiagnosisControl();
                safetyDiagnosisControl.Initialize(context as IDevice, controlDescription);
                return safetyDiagnosisControl;
            }

            if (!IsI500(context))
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

        /// <summary>
        /// Whether the context is an i650 Motec with one of the safety options the safety diagnosis page shows.
        /// </summary>
        private static bool HasSafetyOption(object context)
        {
            return Lanrovel.Engineering.DeviceI500.Strategies.I500EncodedTypeEquator.Isi650MotecES(context)
                || Lanrovel.Engineering.DeviceI500.Strategies.I500EncodedTypeEquator.Isi650MotecES_CIP(context)
                || Lanrovel.Engineering.DeviceI500.Strategies.I500EncodedTypeEquator.Isi650MotecES_IO(context);
        }
    }
}
