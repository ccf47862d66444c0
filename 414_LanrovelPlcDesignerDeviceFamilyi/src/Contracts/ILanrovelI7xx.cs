namespace Lanrovel.PlcDesigner.DeviceFamilyi7xx.Contracts
{
    /// <summary>
    /// The system interface under which the i7xx device family plug-in is registered; the plug-in
    /// serves no members to other plug-ins, its work is done on initialization.
    /// </summary>
    public interface ILanrovelI7xx
    {
    }
}
