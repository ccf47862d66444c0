/*
 * Supplies the tab controls an I750 device shows in the host application, and registers the
 * device's function strategy factory at startup. GetControlDescriptions creates each tab
 * description once, caches it in a field and returns the subset that fits the given context.
 * GetControl then matches an incoming description against those cached fields by reference and
 * builds the matching control. ReleaseAddInControl disposes controls when the host lets them go.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.DeviceI750.Strategies;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.ParameterDialogs.Devicei750;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.AddIn.DeviceI900;
using Lanrovel.Model.Device;
using Lanrovel.Wpf.Integration;
using System.Windows.Forms;

namespace Lanrovel.AddIn.DeviceI750
{
    public class DeviceI750AddIn : IAddIn
    {
        /// <summary>
        /// These descriptions are created lazily and reused for every later context, so GetControl
        /// can recognise them by reference identity.
        /// </summary>
        private IAddInControlDescription diagnosisControlDescription;
        private IAddInControlDescription safetyDiagnosisControlDescription;
        private IAddInControlDescription settingsControlDescription;
        private IAddInControlDescription logbookControlDescription;

        public const int NumberOfFavoriteEntries = 50;
        public const int NumberOfFavoriteEntriesInMonitorWindow = 8;

        /// <summary>
        /// The Dependency attribute marks this property for Unity property injection, so it stays
        /// null until injection has run on this instance.
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        public void StartUpAddIn()
        {
            // Injects this add-in's dependency members before the strategy factory is registered.
            SystemManager.InjectServices(this);
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new Lanrovel.Engineering.DeviceI750.Strategies.FunctionStrategies.FunctionStrategyFactoryI750());
        }

        public void ShutDownAddIn()
        {
        }

        /// <summary>
        /// Returns null, not an empty collection, for contexts that are not I750. For example, a
        /// plain I750 in the AllSoftware frame yields Diagnosis, Settings and Logbook, while an
        /// extended-safety I750 in another frame yields Diagnosis, Settings and SafetyDiagnosis.
        /// </summary>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (I750EncodedTypeEquator.IsI750(context))
            {
                IAddInManager addInManager = SystemManager.GetService<IAddInManager>();

                if (diagnosisControlDescription == null)
                {
                    diagnosisControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.i750.Diagnosis", CommonResources.TabPageNameDiagnosis, 1000, null);
                }

                // Once a safety description is cached, it stays cached for later contexts, so the
                // per-call flag below still decides whether it is listed.
                bool isExtendedSafetyDevice = I750EncodedTypeEquator.IsI750ExtendedSafety(context);
                if (safetyDiagnosisControlDescription == null && isExtendedSafetyDevice)
                {
                    safetyDiagnosisControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.i750.SafetyDiagnosis", CommonResources.TabPageNameSafetyDiagnosis, 1200, null);
                }

                IApplicationController ac = SystemManager.GetService<IApplicationController>();
                // If no application controller is registered, the logbook is shown.
                bool showLogBook = ac == null || ac.ApplicationFrame == ApplicationFrames.AllSoftware;
                if (logbookControlDescription == null && showLogBook)
                {
                    logbookControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.i750.Logbook", CommonResources.TabPageNameLogbook, 1100, null);
                }

                if (settingsControlDescription == null)
                {
                    settingsControlDescription = addInManager.CreateAddInControlDescription(this, "Lanrovel.i750.Settings", CommonResources.TabPageNameSettings, 1400, null);
                }

                var list = new List<IAddInControlDescription> { diagnosisControlDescription, settingsControlDescription };

                if (showLogBook)
                {
                    list.Add(logbookControlDescription);
                }

                if (isExtendedSafetyDevice)
                {
                    list.Add(safetyDiagnosisControlDescription);
                }

                return new ReadOnlyCollection<IAddInControlDescription>(list);
            }

            return null;
        }

        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Rejects null descriptions and descriptions that another add-in created.
            if ((controlDescription == null) || controlDescription.AddIn != this)
            {
                return null;
            }

            // The device is null when the context is not an IDevice, and it is passed on as is.
            var device = context as IDevice;

            if (I750EncodedTypeEquator.IsI750(context))
            {
                // Descriptions are compared by reference with the cached fields, so only objects
                // returned by this instance's GetControlDescriptions match.
                if (controlDescription == diagnosisControlDescription)
                {
                    var diagnosisControl = new DiagnosisControl();
                    diagnosisControl.Initialize(controlDescription, device);
                    return diagnosisControl;
                }

                if (controlDescription == logbookControlDescription)
                {
                    var ctrl = new LogbookControl(device);
                    // The logbook is a WPF control, so it is wrapped in a host that forwards show
                    // and hide to it.
                    return new WpfHostAddInControl(this.logbookControlDescription, ctrl, ctrl.OnShow, ctrl.OnHide);
                }

                // The context is checked again, so a cached safety description cannot produce a
                // safety control for a device without extended safety.
                if (I750EncodedTypeEquator.IsI750ExtendedSafety(context) && controlDescription == safetyDiagnosisControlDescription)
                {
                    var safetyControl = new SafetyDiagnosis();
                    safetyControl.Initialize(device, controlDescription);
                    return safetyControl;
                }

                if (controlDescription == settingsControlDescription)
                {
                    var control = new ParameterDialogContainer();
                    // The settings dialog is filled with the settings overview that Defines builds
                    // for this device.
                    control.Initialize(device, controlDescription, new Defines().SettingsOverview(device));
                    return control;
                }
            }

            // Returns null for non-I750 contexts and for descriptions that match none of the
            // cached fields.
            return null;
        }

        /// <summary>
        /// Only Windows Forms UserControl instances are disposed; null and any other control type
        /// are ignored.
        /// </summary>
        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            (addInControl as UserControl)?.Dispose();
        }
    }
}
