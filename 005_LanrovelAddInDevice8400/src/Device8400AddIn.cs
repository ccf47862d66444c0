// Written for the build: the 8400 add-in is in no part. Its start-up joins the part's function strategy factory to the
// program, and it offers an 8400 device the diagnosis tab, and while offline the extras tab, as the sibling device add-ins
// (006, 008) do.
using System;
using Lanrovel.AddIn.Device8400.Extras;
using Lanrovel.AddIn.Device8400.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Device8400
{
    /// <summary>
    /// Add-in of the 8400 devices: registers the 8400 function strategy factory at start-up; the diagnosis tab and, while
    /// the device is offline, the extras tab.
    /// </summary>
    public class Device8400AddIn : IAddIn
    {
        /// <summary>
        /// Created once and reused, because GetControl matches the description by reference.
        /// </summary>
        private IAddInControlDescription diagnosisControlDescription;
        private IAddInControlDescription extrasControlDescription;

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

            var result = new System.Collections.Generic.List<IAddInControlDescription> { this.diagnosisControlDescription };
            if (!IsOnline(context))
            {
                if (this.extrasControlDescription == null)
                {
                    this.extrasControlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(
                        this, "Lanrovel.8400.Extras", Lanrovel.Gui.Common.CommonResources.TabPageNameExtras, 10000, null);
                }

                result.Add(this.extrasControlDescription);
            }

            return new ReadOnlyCollection<IAddInControlDescription>(result);
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            if (controlDescription == null || !Is8400(context))
            {
                return null;
            }

            if (controlDescription == this.extrasControlDescription)
            {
                return CreateExtrasControl(controlDescription, context as IDevice);
            }

            if (controlDescription != this.diagnosisControlDescription)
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
        /// The extras page: its WPF view, with the view model of the device, in the WinForms host. A method of its own, so that
        /// where WPF is absent only showing this page fails.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IAddInControl CreateExtrasControl(IAddInControlDescription controlDescription, IDevice device)
        {
            return new Extras8400HostControl(controlDescription, new Extras8400Control { DataContext = new Extras8400ViewModel(device) });
        }

        private static bool IsOnline(object context)
        {
            return context is IDevice device && SystemManager.GetService<IConnectionManager>().GetConnectionState(device) != ConnectionState.Disconnected;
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
