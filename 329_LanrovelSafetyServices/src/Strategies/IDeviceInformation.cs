namespace Lanrovel.Safety.Strategies
{
    public interface IDeviceInformation : IDeviceStrategy
    {
    }
}
