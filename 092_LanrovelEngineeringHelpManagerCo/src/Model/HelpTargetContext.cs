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
        MainHelp
    }
}
