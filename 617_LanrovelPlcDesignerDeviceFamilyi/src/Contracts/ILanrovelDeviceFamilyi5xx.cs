namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Contracts
{
    /// <summary>
    /// The system interface under which the i5xx device family plug-in is registered; the plug-in
    /// serves no members to other plug-ins, its work is done on initialization.
    /// </summary>
    public interface ILanrovelDeviceFamilyi5xx
    {
    }
}
