using System.Collections.Generic;
using System.Windows.Forms;
#if DEVICEIXXX_DIAGNOSIS_CONTROL // see the project file
using Lanrovel.Gui.Deviceixxx.DiagnosticDialogs;
#endif
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.AddIn.Devicei400.FunctionExtensions;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.AddIn.Devicei400
{
    /// <summary>
    /// Add-in that contributes a diagnosis tab and a settings tab, plus device-specific function
    /// strategies, only for devices recognised by I400EncodedTypeEquator.
    /// </summary>
    public class Devicei400AddIn : IAddIn 
    {
        #region Fields

        /// <summary>
        /// Defines the maximum amount of favorites, displayed in the Startwindow
        /// </summary>
        public const int NumberOfFavoriteEntries = 50;

        /// <summary>
        /// Holds the diagnosis control description
        /// </summary>
        private IAddInControlDescription diagnosisControlDescription;

        /// <summary>
        /// Holds the settings control description
        /// </summary>
        private IAddInControlDescription settingsControlDescription;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the ServiceAddInManager
        /// </summary>
        [Dependency]
        public IAddInManager AddInManager { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Method to start the AddIn
        /// </summary>
        public void StartUpAddIn()
        {
            // Services must be injected before the factory is registered, because strategy lookups
            // can arrive as soon as registration completes and they rely on the injected managers.
            SystemManager.InjectServices(this);
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new FunctionStrategyFactory());
        }

        /// <summary>
        /// Methode to terminate the AddIn
        /// </summary>
        public void ShutDownAddIn()
        {
        }

        /// <summary>
        /// Returns all IAddInControlDescription of this AddIn.
        /// </summary>
        /// <param name="context">Context</param>
        /// <returns>IAddInControlDescription</returns>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // Returning null rather than an empty collection signals that this add-in contributes
            // nothing for devices outside the family.
            if (!I400EncodedTypeEquator.Isi400(context))
            {
                return null;
            }

            // display a diagnosis tab
            if (this.diagnosisControlDescription == null)
            {
                // Descriptions are created once and reused, so GetControl can match them by
                // reference; creating new ones per call would make those equality checks fail.
                this.diagnosisControlDescription = this.AddInManager.CreateAddInControlDescription(this, "Lanrovel.i400.Diagnosis", CommonResources.TabPageNameDiagnosis, 1000);
            }

            // display a settings tab
            if (this.settingsControlDescription == null)
            {
                this.settingsControlDescription = this.AddInManager.CreateAddInControlDescription(this, "Lanrovel.i400.Settings", CommonResources.TabPageNameSettings, 1200);
            }

            // Both descriptions are always returned together, diagnosis first, for every matching
            // device.
            return new ReadOnlyCollection<IAddInControlDescription>(new[] { this.diagnosisControlDescription, this.settingsControlDescription });
        }

        /// <summary>
        /// Returns the IAddInControl for a given IAddInControlDescription.
        /// </summary>
        /// <param name="controlDescription">IAddInControlDescription</param>
        /// <param name="context">Context.</param>
        /// <returns>IAddInControl</returns>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Rejects descriptions owned by another add-in before any device check, so foreign
            // descriptions never reach the reference comparisons below.
            if (controlDescription == null || controlDescription.AddIn != this)
            {
                return null;
            }

            IDevice device = context as IDevice;

            // Re-checks the device family because the context passed here may differ from the one
            // used when the descriptions were handed out.
            if (!I400EncodedTypeEquator.Isi400(context))
            {
                return null;
            }
            else
            {
#if DEVICEIXXX_DIAGNOSIS_CONTROL // see the project file
                // return diagnosis control
                if (controlDescription == this.diagnosisControlDescription)
                {
                    DiagnosisControl diagnosisControl = new DiagnosisControl();
                    diagnosisControl.Initialize(controlDescription, device);
                    return diagnosisControl;
                }

#endif
#if DEVICEIXXX_DIALOG_TREE // see the project file
                // return settings control
                if (controlDescription == this.settingsControlDescription)
                {
                    // A new container is built on every call; the caller owns it and hands it back
                    // through ReleaseAddInControl for disposal.
                    ParameterDialogContainer setupContainer = new ParameterDialogContainer();
                    setupContainer.Initialize(
                        device,
                        controlDescription,
                        new List<ParameterDialogDescription>
                            {
                                Defines.ActuatingSpeedOverview(device),
                            });
                    return setupContainer;
                }
#endif
            }

            // Reached when the description belongs to this add-in but is neither cached instance.
            return null;
        }

        /// <inheritdoc />
        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            // Only controls that derive from UserControl are disposed; anything else passed in is
            // left untouched.
            var userControl = addInControl as UserControl;
            if (userControl != null)
            {
                userControl.Dispose();
            }
        }

        #endregion
    }
}
