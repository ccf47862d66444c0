/*
 * Completion data for a device reset: a null error message means success, and any other value,
 * even an empty one, counts as an error.
 */
using System;

namespace Lanrovel.Engineering.Security.Contracts.Services
{
    public class ResetDeviceEventArgs : EventArgs
    {
        public ResetDeviceEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
        public bool HasError => ErrorMessage != null;
    }
}
