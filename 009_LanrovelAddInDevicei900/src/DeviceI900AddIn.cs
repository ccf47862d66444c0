using System.Collections.Generic;
using Lanrovel.AddIn.DeviceI900.FunctionExtensions;
using Lanrovel.AddIn.DeviceI900Base;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900;

namespace Lanrovel.AddIn.DeviceI900
{
    /// <summary>
    /// Declared by no part, written from its callers (the i9xx device family plug-in registers it with the
    /// add-in manager) and its siblings: the tabs of an i900 (diagnosis and, for extended safety devices,
    /// the safety diagnosis, and the settings: 351's dialog tree in a parameter dialog container, as the i750 add-in
    /// shows its own) and, at start-up, the add-in's function strategy factory.
    /// </summary>
    public class DeviceI900AddIn : IAddIn
    {
        private IAddInControlDescription diagnosisControlDescription;
        private IAddInControlDescription safetyDiagnosisControlDescription;
        private IAddInControlDescription settingsControlDescription;

        public void StartUpAddIn()
        {
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new FunctionStrategyFactory());
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (!I900EncodedTypeEquator.IsI900(context))
            {
                return null;
            }

            IAddInManager addInManager = SystemManager.GetService<IAddInManager>();

            // Created once and reused: GetControl matches the descriptions by reference.
            if (diagnosisControlDescription == null)
            {
                diagnosisControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.i900.Diagnosis", CommonResources.TabPageNameDiagnosis, 1000, null);
            }

            if (safetyDiagnosisControlDescription == null)
            {
                safetyDiagnosisControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.i900.SafetyDiagnosis", CommonResources.TabPageNameSafetyDiagnosis, 1200, null);
            }

            if (settingsControlDescription == null)
            {
                settingsControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.i900.Settings", CommonResources.TabPageNameSettings, 1400, null);
            }

            var list = new List<IAddInControlDescription> { diagnosisControlDescription };
            if (I900EncodedTypeEquator.IsI900ExtendedSafety(context))
            {
                list.Add(safetyDiagnosisControlDescription);
            }

            list.Add(settingsControlDescription);
            return new ReadOnlyCollection<IAddInControlDescription>(list);
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            if (controlDescription == null || controlDescription.AddIn != this || !I900EncodedTypeEquator.IsI900(context))
            {
                return null;
            }

            var device = context as IDevice;

#if DEVICEI900_DIAGNOSIS_CONTROL // see the project file
            if (controlDescription == diagnosisControlDescription)
            {
                var diagnosisControl = new DiagnosisControl();
                diagnosisControl.Initialize(controlDescription, device);
                return diagnosisControl;
            }
#endif

            if (controlDescription == safetyDiagnosisControlDescription && I900EncodedTypeEquator.IsI900ExtendedSafety(context))
            {
                var safetyControl = new SafetyDiagnosis();
                safetyControl.Initialize(device, controlDescription);
                return safetyControl;
            }

            if (controlDescription == settingsControlDescription)
            {
                var control = new ParameterDialogContainer();
                control.Initialize(device, controlDescription, new Defines().SettingsOverview(device));
                return control;
            }

            return null;
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            (addInControl as System.Windows.Forms.UserControl)?.Dispose();
        }
    }
}
