using System;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// This interface contains members for device commands.
    /// </summary>
    public interface IDeviceCommand
    {
        /// <summary>
        /// Called when the execution progress is changed.
        /// </summary>
        event EventHandler ProgressChanged;

        /// <summary>
        /// Gets or sets whether the operation should be aborted. If set to <c>true</c>, no further executions will be done.
        /// </summary>
        bool Abort { get; set; }

        /// <summary>
        /// Gets or sets a value that stores some service error binary object.
        /// </summary>
        object ErrorObject { get; set; }

        /// <summary>
        /// Gets the execution progress in percent (0% - 100%).
        /// </summary>
        int Progress { get; }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the command execution completed successfully; otherwise <c>false</c>.
        /// </returns>
        bool Execute();

        /// <summary>
        /// Executes the command by starting a thread and observing the progress. Client code can subscribe on the events to determine the current operation.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the command starts execution completed successfully; otherwise <c>false</c>.
        /// </returns>
        bool ExecuteWithProgressObservation();
    }
}
