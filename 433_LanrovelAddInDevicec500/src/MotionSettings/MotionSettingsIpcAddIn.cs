namespace Lanrovel.AddIn.Devicec500.MotionSettings
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.AddInManagement.Contracts.Services;
    using Lanrovel.Engineering.DeviceC5x0.Strategies;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Model.Device;
    using Microsoft.Practices.Unity;

    /// <summary>
    ///   Add-in providing the motion settings tab page.
    /// </summary>
    public class MotionSettingsIpcAddIn : IAddIn
    {
        private IAddInControlDescription motionParameterListControlDescription;
        private IDescriptionManager descriptionManager;
        private ILxdDescriptionManager lxdDescriptionManager;
        #region Public Methods

        /// <summary>
        ///   Perform some additional initializations at startup
        /// </summary>
        public void StartUpAddIn()
        {
        }

        /// <summary>
        ///   Methods called when the application shuts down
        /// </summary>
        public void ShutDownAddIn()
        {
        }
        #endregion

        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (this.descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.descriptionManager;
            }

            set
            {
                this.descriptionManager = value;
            }
        }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (this.lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }

            set
            {
                this.lxdDescriptionManager = value;
            }
        }

        #region IAddIn Members

        /// <summary>
        /// Returns a list of descriptions for addIn controls, which provides a specific functionality of an available addIn.
        /// All addIn controls will be loaded automatically in the Properties/Settings section of the Address - Tree by state changing.
        /// Overridden from <see cref="IAddIn" />
        /// Context can be casted to...
        /// ApplicationAddIn        Application                     (Lanrovel.Model.Device.IApplication)<br></br>
        /// CommunicationAddIn      Device, ConfigurationItem       (Lanrovel.Model.Device.IDevice)<br></br>
        /// DevicesAddIn            Device                          (Lanrovel.Model.Device.IDevice)<br></br>
        /// GenerateNodeAddIn       Device                          (Lanrovel.Model.Device.IDevice)<br></br>
        /// PlantAddIn              Address                         (Lanrovel.Model.Construction.Main.IAddress)<br></br>
        /// SettingsAddIns          Null<br></br>
        /// </summary>
        /// <param name="context">context for creating useful AddInControls</param>
        /// <returns>List of matching AddInControlDescriptions</returns>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            var device = context as IDevice;
            // The tab is offered only for devices of this controller type whose application has a
            // description.
            if (C500EncodedTypeEquator.Isc550(device) && this.ApplicationDescriptionExists(device))
            {
                // The description is created once and reused. GetControl recognizes its own tab by
                // comparing against this reference.
                if (this.motionParameterListControlDescription == null)
                {
                    var addInManager = SystemManager.GetService<IAddInManager>();
                            this.motionParameterListControlDescription = addInManager.CreateAddInControlDescription(
                                this,
                                "Lanrovel.MotionSettings",
                                Strings.TabPageNameSettings,
                                2000,
                                null);
                }
                        // A temporary control is used only to probe for parameters, and it is
                        // disposed afterwards. If Initialize fails, the tab is still offered.
                        var motionSettingsControl = new MotionSettingsAddInControl();
                bool hideTab = motionSettingsControl.Initialize(this.motionParameterListControlDescription, device) && !motionSettingsControl.HasApplicationParameters();
                motionSettingsControl.Dispose();
                if (hideTab)
                {
                            // Returning null hides the tab when the application has no motion
                            // parameters.
                            return null;
                }

                return new ReadOnlyCollection<IAddInControlDescription>(new IAddInControlDescription[] { this.motionParameterListControlDescription });

            }

            return null;
        }

        /// <summary>
        /// Returns a new instance of a <c>IAddInControl</c> of the specified <c>IAddInControlDescription</c>.
        /// Overridden from <see cref="IAddIn" />
        /// Context can be casted to...
        /// ApplicationAddIn        Application                     (Lanrovel.Model.Device.IApplication)<br></br>
        /// CommunicationAddIn      Device, Connection              (Lanrovel.Model.Device.IDevice)<br></br>
        /// DevicesAddIn            Device                          (Lanrovel.Model.Device.IDevice)<br></br>
        /// GenerateNodeAddIn       Device                          (Lanrovel.Model.Device.IDevice)<br></br>
        /// PlantAddIn              Address                         (Lanrovel.Model.Construction.Main.IAddress)<br></br>
        /// SettingsAddIns          Null<br></br>
        /// </summary>
        /// <param name="controlDescription">Specification for the new instance.</param>
        /// <param name="context">Context of the new instance.</param>
        /// <returns>New instance of the specified <c>Control</c>.</returns>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            //Identify AddIn since multiple addIns are in one assembly
            if (controlDescription == null || controlDescription.AddIn != this)
            {
                return null;
            }

            // TabPage AddInControl 
            if (controlDescription == this.motionParameterListControlDescription)
            {
                var device = context as IDevice;
                // The same checks as GetControlDescriptions are repeated here, because the context
                // may have changed since the description was handed out.
                if (C500EncodedTypeEquator.Isc550(device) && this.ApplicationDescriptionExists(device))
                {
                    var addInControl = new MotionSettingsAddInControl();
                    if (addInControl.Initialize(controlDescription, device))
                    {
                        return addInControl;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Releases the specified <c>IAddInControl</c>
        /// Overridden from <see cref="IAddIn" />
        /// <param name="addInControl">Instance of an <c>IAddInControl</c></param> which should be released.
        /// </summary>
        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            // Only controls created by this add-in are disposed. Other control types are ignored.
            var disposableControl = addInControl as MotionSettingsAddInControl;
            if (disposableControl != null)
            {
                disposableControl.Dispose();
            }
        }

        /// <summary>
        /// Checks whether an application description exists for the application of the device
        /// </summary>
        /// <param name="device">IDevice</param>
        /// <returns>True if an application description exists</returns>
        private bool ApplicationDescriptionExists(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            // This throws if the application manager service is not registered, because its result
            // is not checked for null.
            var application = SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.IApplicationManager>()
                                           .GetApplication(device);
            if (application == null)
            {
                return false;
            }

            var applicationDescription = this.DescriptionManager.GetDescription(application);
            return applicationDescription != null;
        }
        #endregion
    }
}
