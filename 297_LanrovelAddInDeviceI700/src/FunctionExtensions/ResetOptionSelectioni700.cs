/*
 * Holds a reset's choices: online or offline state, and flags for loading factory settings and
 * deleting the logbook.
 */
using Lanrovel.AddIn.DeviceI700.FunctionExtensions.FactorySettings;

namespace Lanrovel.AddIn.DeviceI700.FunctionExtensions
{
    public enum OnlineState { Online, Offline };

    public class ResetOptionSelectioni700
    {
        public OnlineState AppliedOnlineState { get; set; }

        public bool LoadFactorySetting { get; set; }

        public bool DeleteLogbook { get; set; }
    }
}
