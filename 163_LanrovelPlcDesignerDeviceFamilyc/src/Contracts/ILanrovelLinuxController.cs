namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Contracts
{
    /// <summary>
    /// The system interface under which the c4xx/c5xx device family plug-in is registered; the plug-in
    /// serves no members to other plug-ins, its work is done on initialization.
    /// </summary>
    public interface ILanrovelLinuxController
    {
    }
}
