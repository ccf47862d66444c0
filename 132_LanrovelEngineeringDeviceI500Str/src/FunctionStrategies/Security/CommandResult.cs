/*
 * Carries the outcome of a command: either a successful status byte with its text, or an error
 * message.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Strategies;
using Lanrovel.Model.ProjectManager;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.Security
{
    internal class CommandResult
    {
        /// <summary>
        /// Nullable so that the error form can report no status.
        /// </summary>
        private readonly byte? status;

        /// <summary>
        /// Success form: Error is left null.
        /// </summary>
        public CommandResult(byte status, string statusText)
        {
            Success = true;
            this.status = status;
            StatusText = statusText;
            Error = null;
        }

        /// <summary>
        /// Failure form: Status and StatusText are both null.
        /// </summary>
        public CommandResult(string error)
        {
            Success = false;
            status = null;
            StatusText = null;
            Error = error;
        }

        public bool Success { get; }

        public byte? Status => status;

        public string StatusText { get; }

        public string Error { get; }
    }
}
