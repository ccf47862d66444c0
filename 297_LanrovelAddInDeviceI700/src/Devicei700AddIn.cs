using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.AddIn.DeviceI700Base;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ServiceDataUpload;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceI700
{
    /// <summary>
    /// Add-In class
    /// </summary>
    public class Devicei700AddIn : IAddIn
    {
        // EngineeringService control required for the device
        private IAddInControlDescription diagnosisControlDescription;
        /// <summary>
        /// Both descriptions are created once and cached, because GetControl matches them by
        /// reference. A new instance per call would never match, and no control would be returned.
        /// </summary>
        private IAddInControlDescription logbookControlDescription;

        private readonly I700EncodedTypeEquator i700EncodedType = new I700EncodedTypeEquator();

        #region IAddIn Members

        /// <summary>
        /// Provides the Add-In with an opportunity to perform initializations that are independent of any pattern
        /// that might be in context.
        /// </summary>
        public void StartUpAddIn()
        {
        }

        /// <summary>
        /// Provides the Add-In an opportunity to clean-up before termination.
        /// </summary>
        public void ShutDownAddIn()
        {
        }

        #endregion IAddIn Members

        #region IAddInContribution Members

        /// <summary>
        /// Provides the list of <see cref="IAddInControlDescription" />s for <see cref="IControl" />s that can be
        /// offered for a given context.
        /// </summary>
        /// <param name="context">Context for which control descriptions are requested.</param>
        /// <returns>A list of <see cref="IAddInControlDescription" /> s.</returns>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            // Any context that is not an i700 gets null rather than an empty collection.
            if (i700EncodedType.IsI700(context))
            {
                IAddInManager manager = SystemManager.GetService<IAddInManager>();

                // The description is created lazily on the first i700 request and reused for every
                // later context.
                if (this.diagnosisControlDescription == null)
                {
                    this.diagnosisControlDescription = manager.CreateAddInControlDescription(
                        this,
                        "Lanrovel.i700.Diagnosis",
                        CommonResources.TabPageNameDiagnosis,
                        1000,
                        null);
                }

                if (this.logbookControlDescription == null)
                {
                    this.logbookControlDescription = manager.CreateAddInControlDescription(
                        this,
                        "Lanrovel.i700.Logbook",
                        CommonResources.TabPageNameLogbook,
                        1100,
                        null);
                }

                // The diagnosis tab is always offered for an i700.
                var controlDescription = new List<IAddInControlDescription> { this.diagnosisControlDescription };

                var applicationController = SystemManager.GetService<IApplicationController>();
                // The logbook tab is added only when no application controller is registered or
                // the application frame is ParameterAtLeOne. In every other frame, only the
                // diagnosis tab is listed.
                if (applicationController == null
                    || applicationController.ApplicationFrame ==
                    ApplicationFrames.ParameterAtLeOne)
                {
                    controlDescription.Add(this.logbookControlDescription);
                }

                return new ReadOnlyCollection<IAddInControlDescription>(controlDescription);
            }

            return null;
        }

        /// <summary>
        /// Provides the Control for given context and IControlDescription.
        /// </summary>
        /// <param name="controlDescription">Control Description for which Control should be generated.</param>
        /// <param name="context">Context for Control generation.</param>
        /// <returns>The required <see cref="IAddInControl" />.</returns>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Descriptions that are null or belong to another add-in are refused before any
            // context check.
            if ((controlDescription == null) || (controlDescription.AddIn != this))
            {
                return null;
            }

            // The device is null when the context is not an IDevice. It is handed on unchanged to
            // the controls below.
            var device = context as IDevice;

            if (i700EncodedType.IsI700(context))
            {
                // Reference comparison against the cached field, so only descriptions issued by
                // GetControlDescriptions match.
                if (controlDescription == this.diagnosisControlDescription)
                {
                    var invoker = new DiagnosisControl();
                    // The double-axis flag lets the diagnosis control handle the second axis of
                    // two-axis models.
                    invoker.Initialize(controlDescription, device, i700EncodedType.IsDoubleAxis(device));
                    return invoker;
                }

                if (controlDescription == this.logbookControlDescription)
                {
                    // Each logbook control gets its own time-info instance.
                    ICurrentTimeInfo currentTimeInfo = new Logbook.CurrentTimeInfo();

                    return new LogbookEtherCATControl()
                    {
                        Device = device,
                        CurrentTimeInfo = currentTimeInfo
                    };
                }
            }

            // An i700 context with an unknown description, or a non-i700 context, yields null.
            return null;
        }

        /// <summary>
        /// Releases an <see cref="IAddInControl" /> interface which the Add-in handed over to the client before.
        /// </summary>
        /// <param name="addInControl">Instance of <see cref="IAddInControl" />.</param>
        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            // Only controls that are Windows Forms UserControls are disposed. Any other
            // IAddInControl is left untouched.
            var controlToBeDisposed = addInControl as System.Windows.Forms.UserControl;
            if (controlToBeDisposed != null)
            {
                controlToBeDisposed.Dispose();
            }
        }

        #endregion IAddInContribution Members
    }
}
