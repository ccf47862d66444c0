using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Datalogger.Core;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.Trend.HelperClasses
{
    /// <summary>
    /// Gathers what the host's print dialog prints of a data set: its timing and trigger, one
    /// line and one legend entry per channel, and a picture of the trend view.
    /// </summary>
    public static class PrintHelper
    {
        public static IPrintData PreparePrintContent(IDataSet dataSet, Control view, ISession session)
        {
            var content = new PrintData();
            var timing = dataSet.TimingSpecifications;
            content.TimeConfiguration = timing == null ? string.Empty : string.Format(
                CultureInfo.CurrentCulture,
                Strings.PrintTimeConfiguration,
                timing.SampleRateMicroseconds,
                timing.TimeBaseMicroseconds);
            var trigger = dataSet.TriggerSpecifications;
            content.TriggerConfiguration = trigger == null ? string.Empty : string.Format(
                CultureInfo.CurrentCulture,
                Strings.PrintTriggerConfiguration,
                trigger.TriggerDelayPoint);

            var configurations = new List<IChannelConfiguration>();
            var legends = new List<ILegend>();
            foreach (IChannel channel in dataSet.Channels.ToList())
            {
                configurations.Add(new ChannelConfiguration
                {
                    ChannelNumber = channel.ChannelNumber,
                    ChannelName = channel.Variable.DisplayName,
                    DeviceName = channel.Variable.DeviceName,
                    Unit = channel.Variable.UserUnit,
                    YDiv = channel.DivYUserValue.ToString(CultureInfo.CurrentCulture),
                    YOffset = channel.OffsetYUserValue.ToString(CultureInfo.CurrentCulture),
                    YPosition = channel.YScalePosition.ToString(CultureInfo.CurrentCulture),
                });
                legends.Add(new Legend { ChannelNumber = channel.ChannelNumber, CurveColor = channel.CurveColor });
            }

            content.SetChannelConfigurations(configurations);
            content.SetLegends(legends);
            if (view.Width > 0 && view.Height > 0)
            {
                var graph = new Bitmap(view.Width, view.Height);
                view.DrawToBitmap(graph, new Rectangle(Point.Empty, view.Size));
                content.Graph = graph;
            }

            return content;
        }

        private sealed class ChannelConfiguration : IChannelConfiguration
        {
            public int ChannelNumber { get; set; }
            public string ChannelName { get; set; }
            public string DeviceName { get; set; }
            public string Unit { get; set; }
            public string YDiv { get; set; }
            public string YOffset { get; set; }
            public string YPosition { get; set; }
        }

        private sealed class Legend : ILegend
        {
            public int ChannelNumber { get; set; }
            public Color CurveColor { get; set; }
            public Image ChannelSymbol { get; set; }
        }
    }
}
