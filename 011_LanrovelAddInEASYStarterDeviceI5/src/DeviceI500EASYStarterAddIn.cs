/*
 * Offers the Extras tab for an i500 device while it is offline. The host first calls
 * GetControlDescriptions with a context and then GetControl with the description it got back. One
 * description is created on first need and reused from then on, and GetControl builds a view only
 * for that same instance, giving it a fresh ExtrasI500ViewModel. Start-up, shut-down and release
 * do nothing.
 */
using System.Collections.Generic;
using Lanrovel.AddIn.EASYStarter.DeviceI500.Extras;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DeviceI500.Strategies;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Lanrovel.Wpf.Integration;

namespace Lanrovel.AddIn.EASYStarter.DeviceI500
{
    /// <summary>
    /// The i500 EASY Starter add-in, in no part, written as its i700 and i750 siblings are: the
    /// Extras tab, which shows <see cref="ExtrasI500Control"/>, for an i500 device while it is
    /// offline.
    /// </summary>
    public class DeviceI500EASYStarterAddIn : IAddIn
    {
        /// <summary>
        /// Created by the first qualifying GetControlDescriptions call. GetControl compares against
        /// it by reference.
        /// </summary>
        private IAddInControlDescription extrasControlDescription;

        public void StartUpAddIn()
        {
        }

        public void ShutDownAddIn()
        {
        }

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // Any connection state other than Disconnected counts as online, so a device that is
            // still connecting gets no tab.
            if (I500EncodedTypeEquator.Isi500(context) && !IsOnline(context))
            {
                if (this.extrasControlDescription == null)
                {
                    this.extrasControlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(this, "Lanrovel.i500.Extras", CommonResources.TabPageNameExtras, 10000, null);
                }

                return new ReadOnlyCollection<IAddInControlDescription>(new List<IAddInControlDescription> { this.extrasControlDescription });
            }

            // Other contexts get null, not an empty collection.
            return null;
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // The online state is not checked again here, so a device that connected after its
            // descriptions were fetched still gets a view.
            if (controlDescription == null || controlDescription != this.extrasControlDescription || !I500EncodedTypeEquator.Isi500(context))
            {
                return null;
            }

            return new WpfHostAddInControl(controlDescription, new ExtrasI500Control { DataContext = new ExtrasI500ViewModel(context as IDevice) });
        }

        private static bool IsOnline(object context)
        {
            // A context that is not an IDevice counts as offline.
            return context is IDevice device && SystemManager.GetService<IConnectionManager>().GetConnectionState(device) != ConnectionState.Disconnected;
        }
    }
}
