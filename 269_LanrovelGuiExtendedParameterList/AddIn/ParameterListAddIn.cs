using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Gui.ExtendedParameterList;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.ParameterList
{
    /// <summary>
    /// Offers the parameter list page for every device that has a parameter menu.
    /// </summary>
    public class ParameterListAddIn : IAddIn
    {
        /// <summary>
        /// The view context the page stores its settings under.
        /// </summary>
        private const string ViewContext = "ParameterList";

        /// <summary>
        /// Created once and reused; GetControl recognises it by reference.
        /// </summary>
        private IAddInControlDescription parameterListControlDescription;

        public void StartUpAddIn()
        {
        }

        public void ShutDownAddIn()
        {
        }

        /// <summary>
        /// Null, not an empty collection, when the context is not a device with a parameter menu.
        /// </summary>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            IDevice device = context as IDevice;
            IParameterMenu parameterMenu = SystemManager.GetService<IParameterMenu>();
            if (device == null || parameterMenu == null || parameterMenu.GetParameterMenu(device) == null)
            {
                return null;
            }

            if (parameterListControlDescription == null)
            {
                parameterListControlDescription = SystemManager.GetService<IAddInManager>().CreateAddInControlDescription(this, "Lanrovel.AddIn.ParameterList", ResourcesStrings.TabPageNameAllParameters, 100, null);
            }

            return new ReadOnlyCollection<IAddInControlDescription>(new[] { parameterListControlDescription });
        }

        /// <summary>
        /// The page for the device, showing the device's menu; null for a description of another
        /// add-in or a context that is not a device.
        /// </summary>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            IDevice device = context as IDevice;
            if (controlDescription == null || controlDescription != parameterListControlDescription || device == null)
            {
                return null;
            }

            var control = new ParameterListAddInControl(controlDescription) { ViewContext = ViewContext };
            control.Initialize(device);
            return control;
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            if (addInControl != null && addInControl.AddInControl != null)
            {
                // Disposing the page also unsubscribes it from the services it listens to.
                addInControl.AddInControl.Dispose();
            }
        }
    }
}
