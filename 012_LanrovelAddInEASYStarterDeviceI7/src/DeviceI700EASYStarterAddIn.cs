/*
 * Supplies an Extras tab for I700 devices that are offline and builds that tab's WPF control.
 * StartUpAddIn registers the function strategy factory. The host then asks GetControlDescriptions
 * for the tab description and passes it back to GetControl. GetControl only answers for the exact
 * description instance this add-in cached. IsOnline uses the connection manager, which is injected
 * lazily on first read.
 */
using System.Windows.Controls;
using Lanrovel.AddIn.DeviceI700Base;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.EASYStarter.DeviceI700.Extras;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Wpf.Integration;
using Microsoft.Practices.Unity;
using Lanrovel.AddIn.EASYStarter.DeviceI700.FunctionExtensions;

namespace Lanrovel.AddIn.EASYStarter.DeviceI700
{
    /// <summary>
    /// The default add-in which uses the extras implementation since we extend an existing tab instead of introducing a new one.
    /// </summary>

    public class DeviceI700EASYStarterAddIn : IAddIn
    {
        /// <summary>
        /// Created on the first request for an offline I700 device and reused afterwards, so
        /// GetControl can match descriptions by reference.
        /// </summary>
        private IAddInControlDescription extrasControlDescription;
        private readonly I700EncodedTypeEquator i700EncodedType = new I700EncodedTypeEquator();
        private IConnectionManager connectionManager;

        [Dependency]
        public IConnectionManager ConnectionManager
        {
            // If the setter has not been called yet, services are injected on the first read, so
            // callers still get a manager.
            get
            {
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
            // Registration of function strategies
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new FunctionStrategyFactory());
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // Online I700 devices get no Extras tab, and in that case callers receive null rather
            // than an empty collection.
            if (i700EncodedType.IsI700(context) && !IsOnline(context))
            {
                var addInManager = SystemManager.GetService<IAddInManager>();
                if (extrasControlDescription == null)
                {
                    extrasControlDescription = addInManager.CreateAddInControlDescription(this, addInId: "Lanrovel.i700.Extras",
                        name: CommonResources.TabPageNameExtras, sortIndex: 10000, image: null);
                }
                return new ReadOnlyCollection<IAddInControlDescription>(new[] { extrasControlDescription });
            }
            return null;
        }

        public void ReleaseAddInControl(IAddInControl addInControl) { }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Descriptions that belong to another add-in are rejected before any work is done.
            if (controlDescription == null || controlDescription.AddIn != this) return null;

            // Stays null when the context passes the I700 check without being an IDevice, and the
            // view model receives it unchanged.
            var device = context as IDevice;
            if (i700EncodedType.IsI700(context))
            {
                if (controlDescription == extrasControlDescription)
                {
                    return new WpfHostAddInControl(extrasControlDescription,
                        new ExtrasI700Control() { DataContext = new ExtrasI700ViewModel(device) });
                }
            }

            return null;
        }

        private bool IsOnline(object context)
        {
            var device = context as IDevice;
            // A null device is treated as offline, and any nonzero connection state counts as
            // online.
            return device != null && ConnectionManager.GetConnectionState(device) != 0;
        }
    }
}
