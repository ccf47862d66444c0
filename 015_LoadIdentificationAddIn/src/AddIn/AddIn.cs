using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.AddOns;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;
#if LOADIDENTIFICATION_PAGE
using LoadIdentificationAddIn.GUI;
#endif
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.Tools;
using Microsoft.Practices.Unity;
using System.Drawing;


namespace LoadIdentificationAddIn.AddIn
{
    /// <summary>
    /// Plug-in entry point. It offers the identification page only for the supported device
    /// families and creates its control.
    /// </summary>
    public class AddIn : IAddIn
    {
        private IDescriptionManager _DescriptionManager;

        /// <summary>
        /// Unity fills this through the Dependency attribute. If it has not happened yet, the
        /// getter triggers injection on first use.
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (_DescriptionManager == null)
                    SystemManager.InjectServices(this);

                return _DescriptionManager;
            }

            set
            {
                _DescriptionManager = value;
            }
        }

        /*---------------------------------------------------------------------------*/


        public void StartUpAddIn()
        {
        }



        public void ShutDownAddIn()
        {
        }

        /*---------------------------------------------------------------------------*/



        public Lanrovel.Engineering.ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {

            //Check whether Load Identification is installed
            if (!AddOnManager.IsInstalled(AddOns.LoadIdentification))
            {
                // Returning null means no page is offered.
                return null;
            }

            //Casting context to device. Not working => context is not the selected device => return
            var device = context as IDevice;
            if (device == null)
                return null;

            ///Get device instance
            IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);

            // Only these five device families get the page; every other device gets null.
            if (DeviceCheck.Is9400HighLine(deviceDescription) || DeviceCheck.Isi700(deviceDescription) || DeviceCheck.Isi900(deviceDescription) || DeviceCheck.Isi750(deviceDescription) || DeviceCheck.Is8400TopLine(deviceDescription))
            {
                IAddInManager addInManager = SystemManager.GetService<IAddInManager>();
                var result = addInManager.CreateAddInControlDescription(
                                        this,
                                        "LoadIdentification_AddIn",
                                        Resources.Titel_Hauptseite,
                                        10000,
                                        (Image)null
                                       );
                return new ReadOnlyCollection<IAddInControlDescription>(new IAddInControlDescription[] { result });
            }
            else
            {
                return null;
            }



        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Only descriptions created by this instance are served; others get null so another
            // add-in can answer.
            if (controlDescription.AddIn != this) return null;

            var device = context as IDevice;
            if (device == null) return null;

            ///Get device instance
            IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);

#if LOADIDENTIFICATION_PAGE
            IdentificationControl control = new IdentificationControl();
            control.AddInControlDescription = controlDescription;
            control.Device = context as IDevice;
            // Version as Major plus Minor/100. For example, 1.7 gives 1.07 and 0.20 gives 0.2. A
            // minor value of 100 or more would overlap the next major.
            float version = (deviceDescription.Identity.Version.Major * 100 + deviceDescription.Identity.Version.Minor) / 100f;
            // Firmware below these versions still gets the control, but disabled, so the page
            // shows and cannot be used.
            if ((DeviceCheck.Is8400TopLine(deviceDescription) && deviceDescription.Identity.Version.Major < 15) ||
                (DeviceCheck.Is9400HighLine(deviceDescription) && deviceDescription.Identity.Version.Major < 12) ||
                (DeviceCheck.Isi700(deviceDescription) && version < 1.07f) ||
                (DeviceCheck.Isi900(deviceDescription) && version < 0.13f) ||
                (DeviceCheck.Isi750(deviceDescription) && version < 0.20f))
            {
                control.Enabled = false;
            }
            return control;
#else
            return null;
#endif


        }



        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            ;
        }



    }
}
