using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;

namespace Lanrovel.AddIn.DeviceI900
{
    /// <summary>
    ///     Stores information about reset error command
    /// </summary>
    internal class ResetErrorCommand
    {
        /// <summary>
        ///     Gets the command's enable state
        /// </summary>       
        /// <returns>Whether the command is enabled</returns>
        public bool IsEnabled
        { 
            // Re-read on every access, so the command turns enabled or disabled as soon as the
            // application stops or starts running, with no cached state.
            get { return !SystemManager.GetService<IApplicationController>().IsSwitchSet(ApplicationSwitches.IsRunning); } 
        }
    }
}
