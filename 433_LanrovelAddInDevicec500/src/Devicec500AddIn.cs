using System;
using System.Collections.Generic;
using Lanrovel.AddIn.Devicec500.FunctionStrategy;
using Lanrovel.AddIn.Devicec500.Gui;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceC5x0.Strategies;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using Lanrovel.Wpf.Integration;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.ParameterDialogs.Devicec500;
using System.Windows.Forms;

namespace Lanrovel.AddIn.Devicec500
{
	/// <summary>
	/// A common add-in with all devices of the the Lanrovel PLC series c50,in case property is c50.
	/// </summary>
    public class Devicec500AddIn : IAddIn
    {
        private IAddInControlDescription diagnosisControlDescriptionController;
        private IAddInControlDescription settingsControlDescription;
        private IAddInControlDescription logbookControlDescription;
        /// <summary>
        /// Maximum number of favorite entries kept.
        /// </summary>
        public const int NumberOfFavoriteEntries = 50;
        /// <summary>
        /// Maximum number of favorite entries shown in the monitor window.
        /// </summary>
        public const int NumberOfFavoriteEntriesInMonitorWindow = 8;


        private IDescriptionManager descriptionManager;

        [Dependency]
        public IDescriptionManager DescriptionManager {
            // Services are injected on first access if the field is still empty.
            get
            {
                //as this class is referenced by GUID in addInEnv.xml, the injection
                // attributes specified at the IDescriptionManager property are completely ignored. So
                // we must initialize the DescriptionManager member manually if it is null. This also
                // leads to the fact that attribute notations are misleading and are only
                // informational left here.
                if (descriptionManager == null)
                    SystemManager.InjectServices(this);
                return descriptionManager;
            }
            set
            {
                descriptionManager = value;
            }
        }

        private ILxdDescriptionManager lxdDescriptionManager;

        [Dependency]
        [CLSCompliant(false)]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            // Services are injected on first access if the field is still empty, the same as for
            // DescriptionManager.
            get
            {
                //as this class is referenced by GUID in addInEnv.xml, the injection
                // attributes specified at the ILxdDescriptionManager property are completely ignored. So
                // we must initialize the DescriptionManager member manually if it is null. This also
                // leads to the fact that attribute notations are misleading and are only
                // informational left here.
                if (lxdDescriptionManager == null)
                    SystemManager.InjectServices(this);
                return lxdDescriptionManager;
            }
            set
            {
                lxdDescriptionManager = value;
            }
        }

#region IAddIn

        /// <summary>
        /// Start up add-in
        /// </summary>
		public void StartUpAddIn()
        {
            //register function strategy
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new FunctionStrategyFactory());
        }

        /// <summary>
		/// Shut down add-in
		/// </summary>
        public void ShutDownAddIn()
        {
        }

        /// <summary>
		/// Get control descriptions
		/// </summary>
		/// <param name="context">Context</param>
		/// <returns>Control descriptions</returns>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (C500EncodedTypeEquator.Isc550(context))
            {
                
				//no dependency injection available
                IAddInManager addInManager = SystemManager.GetService<IAddInManager>();
                // create diagnosis control description
                if (diagnosisControlDescriptionController == null)
                    diagnosisControlDescriptionController = addInManager.CreateAddInControlDescription(this, "Lanrovel.c550.DiagnosisContoller", CommonResources.TabPageNameDiagnosis, 1000);

                // create settings control description
                if (settingsControlDescription == null)
                    settingsControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.c550.Settings", CommonResources.TabPageNameSettings, 1200);

                // create logbook control description
                var applicationController = SystemManager.GetService<IApplicationController>();
                // A missing application controller is treated as the standard view, so the logbook
                // tab is offered whenever the frame cannot be checked.
                var isStandardView = applicationController == null || applicationController.ApplicationFrame == ApplicationFrames.Standard;
                // The logbook description is created only once it is first asked for in the
                // standard view; in other views it may stay null.
                if (logbookControlDescription == null && isStandardView)
                    logbookControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.c550.Logbook", CommonResources.TabPageNameLogbook, 1100);

                // Descriptions are cached in fields, so every call returns the same instances;
                // GetControl relies on this to match them by reference.
                var controlList = new List<IAddInControlDescription>()
                {
                    diagnosisControlDescriptionController,
                    settingsControlDescription
                };

                // The logbook is added only in the standard view, so a null description is never
                // put in the list.
                if (isStandardView)
                    controlList.Add(logbookControlDescription);

                return new ReadOnlyCollection<IAddInControlDescription>(controlList);
            }
            // Contexts that are not c550 devices get null rather than an empty collection.
            return null;
        }

        /// <summary>
		/// Get control
		/// </summary>
		/// <param name="controlDescription">Control description</param>
		/// <param name="context">Context</param>
		/// <returns>Control</returns>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            if (controlDescription == null)
                return null;
            // Descriptions created by other add-ins are refused, so the reference checks below
            // only see this add-in's own descriptions.
            if (controlDescription.AddIn != this)
                return null;
            var device = context as IDevice;
            // The context must be a c550 device; any other object, including null, falls through
            // and returns null.
            if (C500EncodedTypeEquator.Isc550(device))
            {
                //create control
                if (controlDescription == diagnosisControlDescriptionController)
                {
                    DiagnosisControl control = new DiagnosisControl();
                    // The control is initialized with the device right after it is built, so each
                    // request gets a new control bound to that device.
                    control.Initialize(controlDescription, device);
                    return control;
                }
                if (controlDescription == settingsControlDescription)
                {
                    // The parameter dialog descriptions are built from the device, so the settings
                    // page reflects this device's own settings.
                    var parameterDialogDescriptionsC500 = new Defines().SettingsOverview(device);
                    var parameterDialogContainer = new ParameterDialogContainer();
                    parameterDialogContainer.Initialize(device, controlDescription, parameterDialogDescriptionsC500);
                    return parameterDialogContainer;
                }
                if (controlDescription == logbookControlDescription)
                {
                    LogbookControl userControl = new LogbookControl(device);
                    // The WPF logbook is wrapped in a host control, and its show and hide handlers
                    // are passed on so the logbook learns when its tab is shown or hidden.
                    return new WpfHostAddInControl(logbookControlDescription, userControl, userControl.OnShow, userControl.OnHide);
                }
            }
            return null;
        }

        /// <summary>
		/// Release add-in control
		/// </summary>
		/// <param name="addInControl">Add-in control</param>
        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            // Only controls that are Windows Forms user controls are disposed; any other control
            // is left alone, and null is ignored.
            var release = addInControl as UserControl;
            release?.Dispose();
        }

#endregion IAddIn
    }
}
