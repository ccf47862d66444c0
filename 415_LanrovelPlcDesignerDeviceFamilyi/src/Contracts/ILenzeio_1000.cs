namespace PlcDesigner.DeviceFamilyio_1000.Contracts
{
    /// <summary>
    /// Written from its caller (no part declares it): the system interface under which the io_1000 device family
    /// plug-in, which registers the SliceIO add-ins, is registered. No caller asks it for more.
    /// </summary>
    public interface ILenzeio_1000
    {
    }
}
