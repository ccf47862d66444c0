/*
 * Device description that adds identity, product name and the DescriptionSource it came from.
 */
namespace Lanrovel.Model.Device
{
    public interface IDeviceDescription : IDescription
    {
        IDescriptionIdentity Identity { get; }

        string ProductName { get; }

        DescriptionSource Source { get; }
    }
}
