// Written for the build: the 8400 add-in is in no part. Its start-up joins the part's function strategy factory to the
// program, and it offers an 8400 device the diagnosis tab, as the sibling device add-ins (006, 008) do.
using System;
using Lanrovel.AddIn.Device8400.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device8400
{
    /// <summary>
    /// Add-in of the 8400 devices: registers the 8400 function strategy factory at start-up; the diagnosis tab.
    /// </summary>
    public class Device8400AddIn : IAddIn
    {
        /// <summary>
        /// Created once and reused, because GetControl matches the description by reference.
        /// </summary>
        private IAddInControlDescription diagnosisControlDescription;

        public void StartUpAddIn()
        {
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new FunctionStrategyFactory(Is8400));
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (!Is8400(context))
            {
                return null;
            }

            if (this.diagnosisControlDescription == null)
            {
                this.diagnosisControlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(
                    this, "Lanrovel.8400.Diagnosis", Lanrovel.Gui.Common.CommonResources.TabPageNameDiagnosis, 1000, null);
            }

            return new ReadOnlyCollection<IAddInControlDescription>(new System.Collections.Generic.List<IAddInControlDescription> { this.diagnosisControlDescription });
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            if (controlDescription == null || controlDescription != this.diagnosisControlDescription || !Is8400(context))
            {
                return null;
            }

            var diagnosisControl = new DiagnosisControl();
            diagnosisControl.Initialize(controlDescription, context as IDevice);
            return diagnosisControl;
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            (addInControl as System.Windows.Forms.UserControl)?.Dispose();
        }

        /// <summary>
        /// Whether the context is a device whose description names an 8400 type.
        /// </summary>
        private static bool Is8400(object context)
        {
            IDevice device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            IDeviceDescription description = SystemManager.GetService<IDescriptionManager>()?.GetDescription(device);
            string encodedType = description?.Identity?.EncodedType;
            return !string.IsNullOrEmpty(encodedType) && Utility.Is8400(encodedType);
        }
    }
}
