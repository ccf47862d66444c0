/*
 * Tracks, per device, whether its parameters have been saved since the last online write, and asks
 * listeners before work continues with unsaved devices. StartUp subscribes to two service events:
 * an error-free online write of a downloadable parameter sets the device's flag to false, and a
 * successful parameter-set save sets it to true, each change raising ParametersSavedStateChanged.
 * The flag lives in a ParameterStateDataElement fetched per device from the project manager, so
 * the queries read the same state the handlers write. StartUp must run before any write or save is
 * observed.
 */
namespace Lanrovel.Implementations.ParameterStateManager
{
    using System;
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
    using Lanrovel.Engineering.ParameterStateManager.Contracts.Services;
    using Lanrovel.Model.Device;
    using Unity;

    [Component]
    public class ParameterStateComponent : IParameterStateManager, IComponent
    {
        #region Private Fields

        /// <summary>
        /// Explicit backing delegate for ParametersSavedStateChanged, so
        /// FireParametersSavedStateChangedEvent can invoke it directly.
        /// </summary>
        private EventHandler<ParametersSavedStateChangedEventArgs> parametersSavedStateChangedHandler;

        private IApplicationLogic applicationLogic;

        private IParameterManager parameterManager;

        private IDeviceManager deviceManager;

        #endregion

        #region Public Properties

        /// <summary>
        /// Each of the three getters calls SystemManager.InjectServices while its field is still
        /// null, so the dependency can be filled in on first access rather than only through the
        /// setter.
        /// </summary>
        [Dependency]
        public IApplicationLogic ApplicationLogic
        {
            get
            {
                if (this.applicationLogic == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.applicationLogic;
            }

            set
            {
                this.applicationLogic = value;
            }
        }

        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                if (this.parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterManager;
            }

            set
            {
                this.parameterManager = value;
            }
        }

        [Dependency]
        public IDeviceManager DeviceManager
        {
            get
            {
                if (this.deviceManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceManager;
            }

            set
            {
                this.deviceManager = value;
            }
        }

        #endregion

        #region IParameterStateManager Members

        /// <summary>
        /// Wraps the single device in a list so the one-device and many-device queries share one
        /// rule.
        /// </summary>
        public bool? GetParametersSavedState(IDevice device)
        {
            return this.GetParametersSavedState(new List<IDevice>() { device });
        }

        /// <summary>
        /// Returns null when no device has a known state; otherwise it returns the last known value
        /// met, stopping at the first false. For example, states [true, null, false, true] give
        /// true, then false and a break, so false; [null, true] gives true. The result is true only
        /// if every known state is true.
        /// </summary>
        public bool? GetParametersSavedState(IEnumerable<IDevice> devices)
        {
            bool? returnValue = null;

            foreach (IDevice device in devices)
            {
                ParameterStateDataElement dataElement = ParameterStateDataElement.GetInstance(device);

                if (dataElement.ParametersSaved.HasValue)
                {
                    returnValue = dataElement.ParametersSaved;

                    if (!returnValue.Value)
                    {
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Devices with unknown state are ignored. If no device is known unsaved and savable, the
        /// short-circuit returns true without raising anything; otherwise the list goes to
        /// OnParametersetSaveRequest, whose answer is the result.
        /// </summary>
        public bool CheckParametersSavedState(IEnumerable<IDevice> devices)
        {
            List<IDevice> devicesNotParametersSaved = new List<IDevice>();

            ISaveParameterSet saveParameterSetService = SystemManager.GetService<ISaveParameterSet>();

            foreach (IDevice device in devices)
            {
                ParameterStateDataElement dataElement = ParameterStateDataElement.GetInstance(device);

                if (dataElement.ParametersSaved.HasValue)
                {
                    if (!dataElement.ParametersSaved.Value && saveParameterSetService.CanSaveParameterSet(device))
                    {
                        devicesNotParametersSaved.Add(device);
                    }
                }
            }

            return devicesNotParametersSaved.Count <= 0 || this.OnParametersetSaveRequest(devicesNotParametersSaved);
        }

        #endregion

        #region Public Events

        public event EventHandler<ParametersSavedStateChangedEventArgs> ParametersSavedStateChanged
        {
            add
            {
                this.parametersSavedStateChangedHandler += value;
            }

            remove
            {
                this.parametersSavedStateChangedHandler -= value;
            }
        }

        public event EventHandler<ParametersetSaveRequestEventArgs> ParameterSetSaveRequest;

        #endregion

        #region Private methods

        /// <summary>
        /// Exceptions thrown by subscribers are caught here, so they do not reach the write or save
        /// handler that reported the change.
        /// </summary>
        private void FireParametersSavedStateChangedEvent(IEnumerable<IDevice> devices, bool state)
        {
            try
            {
                if (this.parametersSavedStateChangedHandler != null)
                {
                    this.parametersSavedStateChangedHandler(this, new ParametersSavedStateChangedEventArgs { Devices = devices, ParameterSetSavedState = state });
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region IComponent members
        /// <summary>
        /// Each subscription is made only if its service is registered; if one is missing, that
        /// half of the state tracking never happens.
        /// </summary>
        public void StartUp()
        {
            var parameterManagerEvents = SystemManager.GetService<IParameterManagerEvents>();

            if (parameterManagerEvents != null)
            {
                parameterManagerEvents.ParameterOnlineValueWritten += this.parameterManagerEvents_ParameterOnlineValueWritten;
            }

            ISaveParameterSet saveParameterSetService = SystemManager.GetService<ISaveParameterSet>();

            if (saveParameterSetService != null)
            {
                saveParameterSetService.SaveParameterSetFinished += this.saveParameterSet_SaveParameterSetFinished;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// A failed save leaves the flag unchanged, so a device already marked unsaved stays
        /// unsaved.
        /// </summary>
        private void saveParameterSet_SaveParameterSetFinished(object sender, SaveParameterSetFinishedEventArgs e)
        {
            if (e.Success)
            {
                ParameterStateDataElement.GetInstance(e.Device).ParametersSaved = true;
                this.FireParametersSavedStateChangedEvent(new List<IDevice>() { e.Device }, true);
            }
        }

        private void parameterManagerEvents_ParameterOnlineValueWritten(object sender, ParameterResultEventArgs e)
        {
            // An errored write, a parameter that is not downloadable, or one with no resolvable
            // device leaves the state unchanged.
            if (!e.ParameterResult.HasError)
            {
                if (!e.ParameterResult.Parameter.Attributes.IsDownloadable())
                {
                    return;
                }

                IDevice device = this.ParameterManager.GetDevice(e.ParameterResult.Parameter);

                if (device == null)
                {
                    return;
                }

                ParameterStateDataElement.GetInstance(device).ParametersSaved = false;
                this.FireParametersSavedStateChangedEvent(new List<IDevice>() { device }, false);
            }
        }

        /// <summary>
        /// When the action manager is not at AllActionsExecutable, no request is raised and the
        /// caller may proceed. Otherwise subscribers get a read-only view of the devices and can
        /// set Cancel; with no subscriber the answer is also true.
        /// </summary>
        private bool OnParametersetSaveRequest(IEnumerable<IDevice> devices)
        {
            var actionManager = SystemManager.GetService<Lanrovel.Engineering.Action.Contracts.Services.IActionManager>();

            if (actionManager.ExecutionLevel != Lanrovel.Engineering.Action.Contracts.Services.ActionManagerExecutionLevel.AllActionsExecutable)
            {
                return true;
            }

            if (this.ParameterSetSaveRequest != null)
            {
                var e = new ParametersetSaveRequestEventArgs(new ReadOnlyCollection<IDevice>(devices));
                this.ParameterSetSaveRequest(this, e);
                return !e.Cancel;
            }

            return true;
        }

        #endregion
    }
}
