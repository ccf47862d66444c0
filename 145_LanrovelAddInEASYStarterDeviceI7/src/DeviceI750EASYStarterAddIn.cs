/*
 * Offers an "Extras" tab for i750 devices, but only while the device is not connected.
 * GetControlDescriptions creates one control description through the add-in manager, caches it,
 * and returns it in a single-item collection. GetControl accepts only that cached description and
 * builds a WPF-hosted control whose view model wraps the device. The connection manager is
 * injected on first use if the container has not set it.
 */
using System.Collections.Generic;
using Lanrovel.AddIn.EASYStarter.DeviceI900.Extras;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DeviceI750.Strategies;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Lanrovel.Wpf.Integration;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.EASYStarter.DeviceI750
{
    public class DeviceI750EASYStarterAddIn : IAddIn
    {
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                // When the container has not set the property, InjectServices is called on this
                // instance so that the setter can fill the backing field before it is read.
                if (connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return connectionManager;
            }
            set => connectionManager = value;
        }

        public void StartUpAddIn()
        {
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // Returns null, not an empty collection, when the context is not an i750 or is
            // connected.
            if (context.IsI750() && !IsOnline(context))
            {
                var addInManager = SystemManager.GetService<IAddInManager>();
                // Created once and reused, because GetControl matches descriptions by reference
                // against this field.
                if (extrasControlDescription == null)
                {
                    extrasControlDescription = addInManager.CreateAddInControlDescription(this,
                        "Lanrovel.i750.Extras",
                        CommonResources.TabPageNameExtras, 10000, null);
                }

                return new ReadOnlyCollection<IAddInControlDescription>(new List<IAddInControlDescription>
                {
                    extrasControlDescription
                });
            }

            return null;
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Descriptions that belong to other add-ins are rejected.
            if (controlDescription == null || controlDescription.AddIn != this)
            {
                return null;
            }

            var device = context as IDevice;
            // Each call builds a new control and view model, while the description stays shared.
            if (context.IsI750() && controlDescription == extrasControlDescription)
            {
                return new WpfHostAddInControl(extrasControlDescription, new ExtrasI900Control
                    {DataContext = new ExtrasI900ViewModel(device)});
            }

            return null;
        }

        private bool IsOnline(object context)
        {
            var device = context as IDevice;
            // Any state other than Disconnected counts as online. A context that is not an IDevice
            // counts as offline.
            return device != null && ConnectionManager.GetConnectionState(device) != ConnectionState.Disconnected;
        }

        private IAddInControlDescription extrasControlDescription;
        private IConnectionManager connectionManager;
    }
}
