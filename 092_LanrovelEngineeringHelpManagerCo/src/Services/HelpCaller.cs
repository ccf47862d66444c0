namespace Lanrovel.Engineering.HelpManager.Contracts.Services
{
    public enum HelpCaller
    {
        /// <summary>
        /// ParameterCall takes 3 and None takes 4 by counting on from DeviceCall.
        /// </summary>
        ApplicationCall  = 0,
        DeviceCall = 1,
        DeviceModuleCall,
        ParameterCall,
        None,

        // Names of the help manager implementation for the same callers.
        EditorAndEngineering = DeviceCall,
        Module = DeviceModuleCall,
        DialogOrControl = ParameterCall,

        // Names the help providers of the help manager utilities use.
        Device = DeviceCall,
        ParameterManager = ParameterCall
    }
}
