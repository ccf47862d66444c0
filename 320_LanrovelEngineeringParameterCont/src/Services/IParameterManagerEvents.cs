using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// This interface provides event notifications for the <see cref="IParameterManager"/>.
    /// </summary>
    [Service]
    public interface IParameterManagerEvents
    {
        /// <summary>
        /// Indicates that the offline parameter value has been changed.
        /// </summary>
        event EventHandler<ParameterResultEventArgs> ParameterOfflineValueChanged;

        /// <summary>
        /// Indicates that the parameter value has been written to the device.
        /// </summary>
        event EventHandler<ParameterResultEventArgs> ParameterOnlineValueWritten;

        /// <summary>
        /// Indicates that the parameter list is going to be initialized.
        /// </summary>
        event EventHandler<CancelParameterEventArgs> ParameterAdding;

        /// <summary>
        /// Indicates that there are write request that are part of logical write sequence e.g.: communication parameters are written.
        /// </summary>
        event EventHandler<DeviceEventArgs> StartingWriteSequence;

        /// <summary>
        /// Indicates that the logical write sequence has beed finished.
        /// </summary>
        event EventHandler<DeviceEventArgs> WriteSequenceFinished;
    }
}
