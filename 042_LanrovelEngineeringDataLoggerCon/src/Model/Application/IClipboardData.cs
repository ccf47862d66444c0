/*
 * Supplies a clipboard string, and IChannels, ITimingSpecifications and ITriggerSpecifications
 * inherit it.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Application
{
    public interface IClipboardData
    {
        string GetClipboardData { get; }
    }
}
