using System;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services
{
    /// <summary>
    /// Service for saving parameter set 
    /// </summary>
    [Service]
    public interface ISaveParameterSet
    {
        /// <summary>
        /// Checks if the specified device can save parameter set
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>True if theis device has the capability to save parameter set, otherwise false</returns>
        bool CanSaveParameterSet(IDevice device);

        /// <summary>
        /// Gets default save parameter set transfer for given device
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>Save parameter set transfer for given device</returns>
        ISaveParameterSetTransfer GetSaveParameterSetTransfer(IDevice device);

        /// <summary>
        /// Event to be raised when save parameter has finished (with success or failure).
        /// </summary>
        event EventHandler<SaveParameterSetFinishedEventArgs> SaveParameterSetFinished;

        /// <summary>
        /// Signals the save parameter set is finished
        /// </summary>
        /// <param name="device">device to save parameter set</param>
        /// <param name="success">indicates result of save parameter set operation</param>
        void OnSaveParameterSetFinished(IDevice device, bool success);
        /// <summary>
        /// specify what should be saved
        /// </summary>
        bool IsDataToBeSavedInOEMUser { get; set; }

    }

    /// <summary>
    /// Contains arguments passed by SaveParameterSetFinished event
    /// </summary>
    public class SaveParameterSetFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Create new instance of SaveParameterSetFinishedEventArgs
        /// </summary>
        /// <param name="device">target device (source of the event, too).</param>
        /// <param name="success">indicates result of save parameter set operation</param>
        public SaveParameterSetFinishedEventArgs(IDevice device, bool success)
        {
            // Device and Success have private setters and are set only here, so handlers of
            // SaveParameterSetFinished always see the values passed to OnSaveParameterSetFinished.
            // Device is the target device and also the event source; it is stored without a null
            // check.
            this.Device = device;
            // Success is false for a failed save as well, because the event is raised whether the
            // save succeeded or failed, so handlers must check this flag rather than assume the
            // set was stored on the device.
            this.Success = success;
        }

        /// <summary>
        /// The target device.
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Indicates result of save parameter set operation
        /// </summary>
        public bool Success { get; private set; }
    }
}
