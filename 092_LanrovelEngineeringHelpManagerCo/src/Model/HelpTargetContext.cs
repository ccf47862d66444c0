namespace Lanrovel.Engineering.HelpManager.Contracts.Model
{
    public enum HelpTargetContext
    {
        /// <summary>
        /// Only the first member has an explicit value, so the rest count up from zero; MainHelp is
        /// 5. Changing the order changes every stored or compared value.
        /// </summary>
        CommonModuleHelp        =   0,
        TechnologyApplicationHelp ,
        DeviceModuleHelp          ,
        DeviceHelp                ,
        ProductHelp               ,
        MainHelp,

        // Names of the help manager implementation for the same contexts.
        UserInterfaceHelp = CommonModuleHelp,
        AppHelp = TechnologyApplicationHelp,
        ModuleHelp = DeviceModuleHelp,
        ParameterHelp = DeviceHelp,
        TaskPlaneHelp = ProductHelp,
        MainHelpIndex = MainHelp,
        ProductContext = ProductHelp,
        LanrovelHelpContext = MainHelp,

        // Names the dialogs and add-in pages use: their pages are found in the main help's dialog map.
        Dialogs = MainHelp,
        DialogHelp = MainHelp,
        AddInPage = MainHelp,
        Dialog = MainHelp,
        DialogPage = MainHelp,
        Control = MainHelp,
        ParameterList = MainHelp,
        None = MainHelp,

        // The IPC motion settings page's name for a page found in the main help by its keyword.
        KeyWord = MainHelp,

        // The device add-ins' name for the help of the device.
        Device = DeviceHelp,

        // The safety editor's name for a chapter of a device module's help.
        ConfigurationContext = DeviceModuleHelp,

        // The i900 diagnosis page's name for the help of a parameter dialog's state.
        ParameterDialogState = MainHelp,

        // The i750 diagnosis page's name for the help of the device it shows.
        DeviceElement = DeviceHelp
    }
}
