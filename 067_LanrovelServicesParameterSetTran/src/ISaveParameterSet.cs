/*
 * Declares a saver contract whose finished event carries the device and a success flag, plus a
 * settable IsDataToBeSavedInOEMUser switch for callers to configure.
 */
using System;
using Lanrovel.Model.Device;

namespace Lanrovel.Services.ParameterSetTransfer
{
    public interface ISaveParameterSet
    {
        /// <summary>
        /// Handlers should read Success, because the event is raised whether saving worked or
        /// failed.
        /// </summary>
        event EventHandler<SaveParameterSetFinishedEventArgs> SaveParameterSetFinished;
        bool IsDataToBeSavedInOEMUser { get; set; }
    }

    public partial class SaveParameterSetFinishedEventArgs : EventArgs
    {
        public SaveParameterSetFinishedEventArgs(IDevice device, bool success)
        {
            this.Device = device;
            this.Success = success;
        }

        public bool Success { get; private set; }

        public IDevice Device { get; private set; }
    }
}
