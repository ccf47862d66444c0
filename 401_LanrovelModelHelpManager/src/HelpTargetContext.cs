/*
 * Lists the help context categories that HelpContextTypeAttribute can assign.
 */
namespace Lanrovel.Model.HelpManager
{
    public enum HelpTargetContext { CommonModuleHelp, TechnologyApplicationHelp, DeviceModuleHelp, DeviceHelp, ProductHelp, MainHelp }
}
