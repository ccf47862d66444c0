/*
 * Channel settings carried in IPrintData: a number, name, device and unit, plus Y division, offset
 * and position, all three held as strings.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Application
{
    public interface IChannelConfiguration
    {
        int ChannelNumber { get; set; }
        string ChannelName { get; set; }
        string DeviceName { get; set; }
        string Unit { get; set; }
        string YDiv { get; set; }
        string YOffset { get; set; }
        string YPosition { get; set; }
    }
}
