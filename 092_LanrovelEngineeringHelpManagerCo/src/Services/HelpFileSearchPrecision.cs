namespace Lanrovel.Engineering.HelpManager.Contracts.Services
{
    /// <summary>
    /// Stepwise
    /// </summary>
    public enum HelpFileSearchPrecision
    {
        /// <summary>
        /// Values rise from 0 to 4 through MainHelp, with None as 5; reordering members changes
        /// these numbers.
        /// </summary>
        DownToCommonModuleHelp = 0,
        DownToDeviceModuleHelp,
        DownToDeviceHelp,
        DownToProductHelp,
        DownToMainHelp,
        None,

        // Names of the help manager implementation for the same precisions.
        Lib = DownToDeviceModuleHelp,
        Device = DownToDeviceHelp,
        ProductHelp = DownToProductHelp,
        MainHelp = DownToMainHelp,

        // The parameter list's name for help of the parameter's own device only.
        ExactMatch = DownToDeviceHelp,

        // The terminal configuration assistant's (502) name for help down to the device's own help.
        Moderate = DownToDeviceHelp,

        // The LES adapter's (623) name for help of the device in its preset version.
        PresetDeviceVersion = DownToDeviceHelp
    }
}
