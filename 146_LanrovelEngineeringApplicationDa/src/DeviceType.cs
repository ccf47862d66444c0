/*
 * Lists device types; i900 is the only member, with value 0.
 */
namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    public enum DeviceType
    {
        i900
    }
}
