/*
 * Exposes only the name of a file held in a device application.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    public interface IFileInformation
    {
        string FileName { get; }
    }
}
