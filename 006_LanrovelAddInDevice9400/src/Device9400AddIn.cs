using Lanrovel.Model.Device;
using System.Windows.Controls;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;
#if DEVICE9400_EXTRAS
using Lanrovel.AddIn.Device9400.Extras;
#endif
using Lanrovel.AddIn.Device9400.FunctionExtensions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.AddOns;
using Lanrovel.Engineering.ConnectionManager.Contracts;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Wpf.Integration;

namespace Lanrovel.AddIn.Device9400
{
    /// <summary>
    /// Add-in for the 9400 device family. Diagnosis is always offered, settings only for non power
    /// supply modules with the licensed function, extras only while the device is not online.
    /// </summary>
    public class Device9400AddIn : IAddIn
    {
        /// <summary>
        /// Control descriptions are created lazily once and reused, so GetControl can match a
        /// request by reference against these fields.
        /// </summary>
        IAddInControlDescription diagnosisControlDescription;
        IAddInControlDescription settingsControlDescription;
        IAddInControlDescription extrasControlDescription;
        private readonly EncodedTypeEquator encodedType = new EncodedTypeEquator();

        IConnectionManager connectionManager;

        [Microsoft.Practices.Unity.Dependency]
        public IConnectionManager ConnectionManager
        {
            set
            {
                this.connectionManager = value;
            }
            get
            {
                // Services are injected on first read when the container has not set them yet;
                // after injection the field may still be null if no service is registered.
                if (this.connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.connectionManager;
            }
        }

        /// <see cref="IAddIn.StartUpAddIn"/> 
        public void StartUpAddIn()
        {
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new FunctionStrategyFactory());
        }

        /// <see cref="IAddIn.ShutDownAddIn"/> 
        public void ShutDownAddIn()
        {

        }

        /// <see cref="IAddIn.GetControlDescriptions"/> 
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // Any context that is not a 9400 device gets no tabs at all, signalled by null rather
            // than an empty collection.
            if (!this.encodedType.Is9400(context))
            {
                return null;
            }
            IAddInManager addInManager = SystemManager.GetService<IAddInManager>();

            if (this.diagnosisControlDescription == null)
            {
                // The last argument orders the tabs: diagnosis 1000, settings 1200, extras 10000,
                // so extras always sorts last.
                this.diagnosisControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.9400.Diagnosis", CommonResources.TabPageNameDiagnosis, 1000);
            }

            if (this.settingsControlDescription == null)
            {
                // The settings description is created even when it is not returned, so the field
                // is set for later comparisons.
                this.settingsControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.9400.Settings", CommonResources.TabPageNameSettings, 1200);
            }

            var result = new System.Collections.Generic.List<IAddInControlDescription>() { diagnosisControlDescription };

            // Power supply modules never get a settings tab, regardless of licensing.
            if (!this.encodedType.Is9400PSModule(context))
            {
                if (AddOnManager.IsFunctionAvailable("SettingsPage9400"))
                {
                    result.Add(this.settingsControlDescription);
                }
            }

            // Extras are offered only while disconnected; a non device context counts as offline
            // here.
            if (!IsOnline(context))
            {
                if (this.extrasControlDescription == null)
                {
                    this.extrasControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.9400.Extras", CommonResources.TabPageNameExtras, 10000);
                }
                result.Add(this.extrasControlDescription);
            }

            return new ReadOnlyCollection<IAddInControlDescription>(result);
        }


        /// <see cref="IAddIn.GetControl"/> 
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Descriptions created by other add-ins are ignored.
            if (controlDescription.AddIn != this)
            {
                return null;
            }

            IDevice device = context as IDevice;

            // The power supply check must come first, because a power supply module may also
            // satisfy Is9400 and would otherwise get the standard diagnosis control.
            if (controlDescription == this.diagnosisControlDescription)
            {
                if (this.encodedType.Is9400PSModule(device))
                {
                    DiagnosisControl9400PowerSupply addInControl = new DiagnosisControl9400PowerSupply();
                    addInControl.Initialize(controlDescription, device);
                    return addInControl;
                }
                else if (this.encodedType.Is9400(device))
                {
                    DiagnosisControl addInControl = new DiagnosisControl();
                    addInControl.Initialize(controlDescription, device);
                    return addInControl;
                }
            }

            // The power supply check repeats the one made when the tab list was built, in case a
            // stale description is passed with a power supply device.
#if DEVICE9400_SETTINGS_PAGES
            if (controlDescription == this.settingsControlDescription && !this.encodedType.Is9400PSModule(device))
            {
                ParameterDialogContainer parameterDialogContainer = new ParameterDialogContainer();
                parameterDialogContainer.Initialize(device, controlDescription, new System.Collections.Generic.List<ParameterDialogDescription>() { Defines.Overview(device) });
                return parameterDialogContainer;
            }
#endif

#if DEVICE9400_EXTRAS
            if (controlDescription == this.extrasControlDescription)
            {
                Extras9400Control extrasControl = new Extras9400Control
                {
                    DataContext = new Extras9400ViewModel(device)
                };
                // The WPF view is wrapped for the host; UpdateCommunicationPath is handed over so
                // the host can notify the view.
                return new WpfHostAddInControl(this.extrasControlDescription, extrasControl, extrasControl.UpdateCommunicationPath);
            }
#endif

            return null;
        }


        /// <see cref="IAddIn.ReleaseAddInControl"/> 
        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            // Only Windows Forms user controls are disposed here; other control kinds are left to
            // their own lifetime.
            if (addInControl is System.Windows.Forms.UserControl formsControl)
            {
                formsControl.Dispose();
            }
        }

        private bool IsOnline(object context)
        {
            // Any state other than Disconnected, including intermediate states, counts as online.
            return context is IDevice device && this.ConnectionManager.GetConnectionState(device) != ConnectionState.Disconnected;
        }
    }
}
