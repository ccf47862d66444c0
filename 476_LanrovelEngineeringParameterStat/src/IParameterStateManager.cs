namespace Lanrovel.Engineering.ParameterStateManager.Contracts.Services
{
    using System;
    using System.ComponentModel;

    using Lanrovel.Model.Device;

    /// <summary>
    ///     Defines the dirty state consumer contract
    /// </summary>
    public interface IParameterStateManager
    {
        /// <summary>
        ///     This event is raised when the Parameters dirty state changed between <see langword="true"/> and &lt;false&gt;
        /// </summary>
        event EventHandler<ParametersSavedStateChangedEventArgs> ParametersSavedStateChanged;

        /// <summary>
        ///     This event is raised When the save activity is requested and Engineering is in global save state or in view save state
        /// </summary>
        event EventHandler<ParametersetSaveRequestEventArgs> ParameterSetSaveRequest;

        /// <summary>Saved state of the device's parameters: null while unknown.</summary>
        bool? GetParametersSavedState(IDevice device);
    }

    /// <summary>
    ///     Defines the arguments for the <see cref="IParameterStateManager.ParametersSavedStateChanged"/>
    /// </summary>
    public class ParametersSavedStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether [parameter set saved state].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [parameter set saved state]; otherwise, <c>false</c>.
        /// </value>
        public bool ParameterSetSavedState { get; set; }

        /// <summary>Gets or sets the devices whose saved state changed.</summary>
        public System.Collections.Generic.IEnumerable<IDevice> Devices { get; set; }
    }

    /// <summary>
    ///     Defines the arguments for a device deletion.
    /// </summary>
    [Serializable]
    public class DeviceDeletedEventArgs : EventArgs
    {
        /// <summary>Gets or sets a value indicating whether [cancel deletion].</summary>
        /// <value>
        ///   <c>true</c> if [cancel deletion]; otherwise, <c>false</c>.</value>
        public bool CancelDeletion { get; set; }
    }

    /// <summary>
    ///     Parameter set save request event arguments.
    /// </summary>
    public partial class ParametersetSaveRequestEventArgs : CancelEventArgs
    {
        /// <summary>Initializes a new instance of the <see cref="ParametersetSaveRequestEventArgs"/> class.</summary>
        /// <param name="devices">The devices.</param>
        public ParametersetSaveRequestEventArgs(Lanrovel.Engineering.ReadOnlyCollection<IDevice> devices)
        {
            // The devices argument is stored without a null check, so handlers reading Devices
            // must cope with null. Cancel comes from CancelEventArgs and starts as false; a
            // handler sets it to true to ask that the save of these parameter sets be stopped.
            this.Devices = devices;
        }

        public Lanrovel.Engineering.ReadOnlyCollection<IDevice> Devices { get; private set; }
    }
}
