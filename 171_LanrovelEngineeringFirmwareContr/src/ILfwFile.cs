/*
 * Gives the firmware file's name, full name and full config file name.
 */
namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public interface ILfwFile
    {
        string FileName { get; }

        string FullFileName { get; }

        string FullConfigFileName { get; }
    }
}
