/*
 * Adds a diagnosis tab for devices whose LXD identity reports the device family "IPC".
 * StartUpAddIn registers a function strategy factory that uses IsIPC as its device test.
 * GetControlDescriptions hands out a single cached description for such devices, GetControl turns
 * that description into an initialized DiagnosisControl, and ReleaseAddInControl disposes what was
 * handed out. The description and LXD services are fetched lazily through SystemManager injection.
 */
using System;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.DeviceIPC.FunctionExtentions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceIPC
{
    public class DeviceIPCAddIn : IAddIn, IAddInControlFactory
    {
        #region properties

        private IDescriptionManager descriptionManager;
        
        /// <summary>
        /// The description manager service.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency()]
        public IDescriptionManager DescriptionManager
        {
            // Injection through SystemManager happens only while the field is null; the setter
            // lets the container supply the service directly.
            get
            {
                if (this.descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.descriptionManager;
            }
            set { this.descriptionManager = value; }
        }

        private ILxdDescriptionManager lxdDescriptionManager;

        /// <summary>
        /// The LXD description manager service.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency()]
        [CLSCompliant(false)]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            // Same lazy-injection pattern; IsIPC depends on this service for every device check.
            get
            {
                if (this.lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.lxdDescriptionManager;
            }
            set { this.lxdDescriptionManager = value; }
        }

        #endregion

        #region control descriptors

        /// <summary>
        /// Descriptor for the diagnosis control.
        /// </summary>
        private IAddInControlDescription diagnosisControlDescriptionController;

        #endregion

        #region IAddIn members

        /// <summary>
        /// Called when the add-in is started.
        /// </summary>
        public void StartUpAddIn()
        {
            // The factory receives IsIPC as a delegate, so the same family test decides which
            // devices get these function strategies.
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(new FunctionStrategyFactory(this.IsIPC));
        }

        /// <summary>
        /// Called when the add-in is stopped.
        /// </summary>
        public void ShutDownAddIn()
        {}

        #endregion

        #region IAddInControlFactory members

        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
            if (this.IsIPC(context))
            {
                var addInManager = SystemManager.GetService<IAddInManager>();
                // The description is created once and reused, because GetControl recognizes it by
                // reference comparison with this field.
                if (this.diagnosisControlDescriptionController == null)
                {
                    this.diagnosisControlDescriptionController = addInManager.CreateAddInControlDescription(this, "Lanrovel.IPC.DiagnosisContoller",
                        Lanrovel.Gui.Common.CommonResources.TabPageNameDiagnosis, 1000, null);
                }

                return new ReadOnlyCollection<IAddInControlDescription>(new IAddInControlDescription[] { this.diagnosisControlDescriptionController });
            }

            // Non-IPC or non-device contexts get null rather than an empty collection.
            return null;
        }

        /// <summary>
        /// Returns null for a null description, for one from another add-in, for any description
        /// other than the cached one, or for a context that is not an IPC device.
        /// </summary>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            if (controlDescription == null)
            {
                return null;
            }

            // A control description was passed in, that is not coming from this add-in.
            if (controlDescription.AddIn != this)
            {
                return null;
            }

            if (controlDescription == this.diagnosisControlDescriptionController)
            {
                // A context that is not an IDevice becomes null here, and IsIPC then rejects it.
                IDevice device = context as IDevice;
                if (this.IsIPC(device))
                {
                    // Initialize must follow construction; it binds the control to the device and
                    // subscribes to connection changes.
                    DiagnosisControl control = new DiagnosisControl();
                    control.Initialize(controlDescription, device);
                    return control;
                }
            }

            return null;
        }

        /// <summary>
        /// Creates this add-in's control by its type, without a description or device; other types
        /// give null.
        /// </summary>
        public TAddInControlType CreateControl<TAddInControlType>() where TAddInControlType : IAddInControl
        {
            // The double cast through IAddInControl is needed because a generic type parameter
            // cannot be cast straight from DiagnosisControl.
            return typeof(TAddInControlType) == typeof(DiagnosisControl) ? (TAddInControlType)(IAddInControl)new DiagnosisControl() : default(TAddInControlType);
        }

        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            // Only Windows Forms user controls are disposed; any other control type is left as is.
            var userControl = addInControl as System.Windows.Forms.UserControl;
            if (userControl != null)
            {
                userControl.Dispose();
            }
        }

        #endregion

        #region private functions

        /// <summary>
        /// Each lookup step that yields null, whether the device, its LXD, or the identity, gives
        /// false instead of an exception.
        /// </summary>
        private bool IsIPC(object context)
        {
            var device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            LXDDevice lxd = this.LxdDescriptionManager.GetLxd(device);
            if (lxd == null)
            {
                return false;
            }

            LXDIdentity identity = lxd.Identity;
            if (identity == null)
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive, so "ipc" does not match.
            return identity.DeviceFamily == "IPC";
        }

        #endregion
    }
}
