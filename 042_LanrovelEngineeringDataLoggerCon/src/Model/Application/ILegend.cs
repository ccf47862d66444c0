/*
 * A print legend entry pairing a channel number with its curve colour and symbol image.
 */
using System.Drawing;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Application
{
    public interface ILegend
    {
        int ChannelNumber { get; set; }
        Color CurveColor { get; set; }
        Image ChannelSymbol { get; set; }
    }
}
