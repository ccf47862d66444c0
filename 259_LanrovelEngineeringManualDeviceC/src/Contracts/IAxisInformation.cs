/*
 * Read-only contract giving an axis a display name and a number.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    public interface IAxisInformation
    {
        string DisplayName { get; }
        int Number { get; }
    }
}
