/*
 * Puts an oscillogram view on the clipboard in four forms: a text report with scaled values, the
 * same report with unscaled recorded values, a table offered both as tab-separated text and as
 * CSV, or a bitmap of the view. Each public method returns at once for a null view, clears the
 * clipboard, fills a new DataObject and hands it over with SetDataObject. Exceptions are reported
 * through the frame environment's quiet error display instead of being rethrown. Two private
 * builders write semicolon-separated lines in the frame's regional culture, and the text copies
 * then turn every semicolon into a tab. Both builders share the same trigger description and the
 * same curve data layout of a time and a value column per channel.
 */
using System;
using System.Drawing;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    internal class ClipboardOperator : IClipboardOperator
    {
        #region Methods

        /// <summary>
        /// Readable report with scaled values; semicolons become tabs so that pasting into a
        /// spreadsheet splits the columns.
        /// </summary>
        public void CopyAsText(IGraphView graphView)
        {
            if (graphView == null)
            {
                return;
            }

            try
            {
                Clipboard.Clear();

                DataObject dataObject = new DataObject();
                string text = GetAsText(graphView, false);
                text = text.Replace(';', '\t');
                dataObject.SetData(DataFormats.Text, true, text);
                // Passing true asks Windows to keep the data on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception ex)
            {
                // The quiet error display does not throw, so a failed copy returns normally,
                // possibly with the clipboard already cleared.
                graphView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(ViewResources.ErrorCopyOperation, ex);
            }
        }

        /// <summary>
        /// Offers the table twice: as plain text with tabs for pasting into cells, and under the
        /// CSV format as a UTF-8 stream of the semicolon text, which starts with version and
        /// culture lines.
        /// </summary>
        public void CopyAsTable(IGraphView graphView)
        {
            if (graphView == null)
            {
                return;
            }

            try
            {
                Clipboard.Clear();

                string csvText = GetAsCsv(graphView);
                string excelText = csvText.Replace(';', '\t');

                DataObject dataObject = new DataObject();
                dataObject.SetText(excelText);
                using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(csvText)))
                {
                    // The data object is handed to the clipboard inside the using block, while the
                    // stream is still open.
                    dataObject.SetData(DataFormats.CommaSeparatedValue, memoryStream);
                    Clipboard.SetDataObject(dataObject, true);
                }
            }
            catch (Exception ex)
            {
                graphView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(ViewResources.ErrorCopyOperation, ex);
            }
        }

        /// <summary>
        /// Unlike the other copies, this one also returns quietly when the view has no oscillogram;
        /// the picture comes from Common.GetAsBitmap.
        /// </summary>
        public void CopyAsImage(IGraphView graphView)
        {
            if (graphView == null)
            {
                return;
            }

            try
            {
                if (graphView.Oscillogram == null)
                {
                    return;
                }

                Clipboard.Clear();

                DataObject dataObject = new DataObject();
                Bitmap bitmap = Common.GetAsBitmap(graphView);
                dataObject.SetData(DataFormats.Bitmap, true, bitmap);
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception ex)
            {
                graphView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(ViewResources.ErrorCopyOperation, ex);
            }
        }

        /// <summary>
        /// Same report as CopyAsText, but with the recorded values as stored, without the signal
        /// source's scaling.
        /// </summary>
        public void CopyAsRawValues(IGraphView graphView)
        {
            if (graphView == null)
            {
                return;
            }

            try
            {
                Clipboard.Clear();

                DataObject dataObject = new DataObject();
                string text = GetAsText(graphView, true);
                text = text.Replace(';', '\t');
                dataObject.SetData(DataFormats.Text, true, text);
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception ex)
            {
                graphView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(ViewResources.ErrorCopyOperation, ex);
            }
        }

        /// <summary>
        /// Builds three titled sections: scan settings, trigger settings and curve data.
        /// takeRawValues only decides whether curve samples pass through the source's scaling; the
        /// trigger value is always written both scaled and internal.
        /// </summary>
        private static string GetAsText(IGraphView graphView, bool takeRawValues)
        {
            StringBuilder sb = new StringBuilder("");

            // scope settings section
            IOscillogram oscillogram = graphView.Oscillogram;
            // An online oscillogram reports its settings through RecordSetup; any other
            // oscillogram serves as its own settings.
            IOscillogramSettings recordSetup = oscillogram;
            if (oscillogram is IOnlineOscillogram onlineOscillogram)
            {
                recordSetup = onlineOscillogram.RecordSetup;
            }

            // This culture formats the numbers and upper-cases the section titles, so decimal
            // separators follow the user's region.
            CultureInfo culture =
                graphView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

            sb.AppendLine(ViewResources.ScanSettings.ToUpper(culture));

            sb.AppendLine(string.Format(culture, "{0};{1}", ViewResources.TimeBase,
                Converter.ToString(culture, recordSetup.TimeBase, 3)));
            sb.AppendLine(string.Format(culture, "{0};{1}", ViewResources.SampleRate,
                Converter.ToString(culture, recordSetup.SampleRate)));

            // trigger settings section
            sb.AppendLine();
            sb.AppendLine(ViewResources.TriggerSettings.ToUpper(culture));

            sb.Append(ViewResources.TriggerDelay);
            sb.Append(";");
            // The delay is written as a percentage.
            sb.Append(Convert.ToString(recordSetup.Trigger.Delay, culture));
            sb.AppendLine(" %");

            // The casts are made up front. The chain below tests forced, then channel, signal
            // source and system event triggers, and a trigger of none of these kinds leaves only
            // the delay line in the section.
            IChannelTrigger channelTrigger = recordSetup.Trigger as IChannelTrigger;
            ISystemEventTrigger systemEventTrigger = recordSetup.Trigger as ISystemEventTrigger;
            ISignalSourceTrigger triggerWithSignalSource = recordSetup.Trigger as ISignalSourceTrigger;

            // Forced trigger?
            if (recordSetup.Trigger is IForcedTrigger)
            {
                sb.Append(ViewResources.TriggerSource);
                sb.Append(";");
                sb.AppendLine(ViewResources.ForcedTrigger);
            }

            // Channel trigger?
            else if (channelTrigger != null)
            {
                sb.Append(ViewResources.TriggerSource);
                sb.Append(";");
                sb.Append(ViewResources.Channel);
                sb.Append(" ");
                // The trigger channel is named by its number, in the same form as the "Channel n"
                // headers in the curve data.
                sb.AppendLine(Convert.ToString(channelTrigger.TriggerChannel.Number, culture));

                sb.Append(ViewResources.TriggerEdge);
                sb.Append(";");
                sb.AppendLine(Converter.ToString(channelTrigger.TriggerEdge));

                // get trigger value (take scaling factor into account)
                INumber triggerValue = ((ITriggerWithValue)channelTrigger).TriggerValue;
                // Both start as the trigger's stored value; only the scaled copy is converted when
                // the triggering channel's source is scaled, and its unit is appended right after
                // the number with no separator.
                INumber scaledTriggerValue = ((ITriggerWithValue)channelTrigger).TriggerValue;
                string valueUnit = string.Empty;
                if (channelTrigger.TriggerChannel.SignalSource is IScaled scaled)
                {
                    scaledTriggerValue = scaled.Scale(scaledTriggerValue);
                    valueUnit = scaled.Unit;
                }

                sb.Append(ViewResources.TriggerValue);
                sb.Append(";");
                sb.Append(Converter.ToString(scaledTriggerValue)).AppendLine(valueUnit);

                sb.Append(ViewResources.TriggerValueInternal);
                sb.Append(";");
                sb.AppendLine(Converter.ToString(triggerValue));
            }

            // signal source trigger?
            else if (triggerWithSignalSource != null)
            {
                sb.Append(ViewResources.TriggerSource);
                sb.Append(";");
                // A signal source trigger is named by the source's name rather than a channel
                // number; its scaling below comes from that source.
                sb.AppendLine(triggerWithSignalSource.SignalSource.Name);

                sb.Append(ViewResources.TriggerEdge);
                sb.Append(";");
                sb.AppendLine(Converter.ToString(triggerWithSignalSource.TriggerEdge));

                // get trigger value (take scaling factor into account)
                INumber triggerValue = ((ITriggerWithValue)triggerWithSignalSource).TriggerValue;
                INumber scaledTriggerValue = ((ITriggerWithValue)triggerWithSignalSource).TriggerValue;
                string valueUnit = string.Empty;
                if (triggerWithSignalSource.SignalSource is IScaled scaled)
                {
                    scaledTriggerValue = scaled.Scale(scaledTriggerValue);
                    valueUnit = scaled.Unit;
                }

                sb.Append(ViewResources.TriggerValue);
                sb.Append(";");
                sb.Append(Converter.ToString(scaledTriggerValue)).AppendLine(valueUnit);

                sb.Append(ViewResources.TriggerValueInternal);
                sb.Append(";");
                sb.AppendLine(Converter.ToString(triggerValue));
            }

            // system event trigger?
            else if (systemEventTrigger != null)
            {
                sb.Append(ViewResources.TriggerSource);
                sb.Append(";");
                // A system event trigger writes only the event text, with no edge or value rows.
                sb.AppendLine(systemEventTrigger.SystemEvent);
            }

            // curve data section

            sb.AppendLine();
            sb.AppendLine(ViewResources.CurveData.ToUpper(culture));
            // The array is sized by the oscillogram's signal source count and filled in list
            // order; only its maximum is used, to set how many data rows follow.
            int[] channelCounts = new int[oscillogram.Channels.SignalSourcesCount];
            // Channels without a signal source are left out of every header and data column.
            List<IChannel> channelList = oscillogram.Channels.Where(channel => channel.SignalSource != null).ToList();

            for (int i = 0; i < channelList.Count; i++)
            {
                // each channel needs 2 data columns: time [s], value
                sb.Append(string.Format(culture, "{0} {1};;", ViewResources.Channel, channelList[i].Number));
                channelCounts[i] = channelList[i].RecordedValues.Count;
            }

            // remove last delimiter
            sb.Remove(sb.Length - 1, 1);

            // new line
            sb.AppendLine();

            // data column headers (signal symbol)
            foreach (IChannel channel in channelList)
            {
                // Semicolons in a source name become spaces, so the name cannot split into extra
                // columns; the empty cell after it sits above the value column.
                sb.Append(string.Format(culture, "{0};;", channel.SignalSource.Name.Replace(';', ' ')));
            }

            // remove last delimiter
            sb.Remove(sb.Length - 1, 1);

            // new line
            sb.AppendLine();

            // data column headers (t, values), each values header contain signal unit
            foreach (IChannel channel in channelList)
            {
                // Every cell is written with a trailing semicolon, so the last character is
                // dropped after each row.
                sb.Append(string.Format(culture, "t/s;y/{0};", channel.Unit));
            }

            // remove last delimiter
            sb.Remove(sb.Length - 1, 1);

            // new line
            sb.AppendLine();

            // data lines for each data column

            int channelCount = channelCounts.Max();
            // Rows run up to the longest channel; e.g. channels with 3 and 5 samples give 5 rows,
            // and the shorter channel gets "-" in both cells for rows 4 and 5.
            for (int recordedValue = 0; recordedValue < channelCount; recordedValue++)
            {
                foreach (IChannel channel in channelList)
                {
                    // The time cell is the row index times SampleRate divided by 1e9; e.g. index 3
                    // with 1000 gives 3e-6 s.
                    if (recordedValue >= channel.RecordedValues.Count)
                    {
                        // use empty values for short channels
                        sb.Append("-;-;");
                    }
                    else
                    {
                        // Use "time = index multiplied by sample rate in nsec converted to seconds" instead of
                        // timestamp recorded in device to avoid gliches caused by time frames.
                        sb.Append(
                            Convert.ToString(
                        Convert.ToUInt64(recordedValue) * recordSetup.SampleRate / 1000000000.0, culture));
                        sb.Append(";");

                        INumber rawValue = channel.RecordedValues[recordedValue].Value;
                        // Scaling is skipped for raw copies and for sources without IScaled, so
                        // those cells show the stored value.
                        if (!takeRawValues && channel.SignalSource is IScaled scaled)
                        {
                            rawValue = scaled.Scale(rawValue);
                        }

                        sb.Append(Convert.ToString(rawValue, culture));
                        sb.Append(";");
                    }
                }

                // remove last delimiter
                sb.Remove(sb.Length - 1, 1);

                // new line
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Produces the table form. Version and culture lines come first, then the settings and
        /// trigger lines without section titles, then the same curve data layout as GetAsText, with
        /// values always scaled.
        /// </summary>
        private static string GetAsCsv(IGraphView graphView)
        {
            StringBuilder sb = new StringBuilder("");

            // version header to secure backwards compatibility of import method if format modification happens
            CultureInfo culture =
                graphView.ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

            sb.AppendLine("Version;1.1");
            sb.Append("Culture;");
            // The culture name records the conventions that were used to format the numbers below.
            sb.AppendLine(culture.Name);
            sb.AppendLine();

            IOscillogram oscillogram = graphView.Oscillogram;
            IOscillogramSettings recordSetup = oscillogram;
            if (oscillogram is IOnlineOscillogram onlineOscillogram)
            {
                recordSetup = onlineOscillogram.RecordSetup;
            }

            sb.AppendLine(string.Format(culture, ViewResources.TimeBase + ";{0}",
                Converter.ToString(culture, recordSetup.TimeBase, 3)));
            sb.AppendLine(string.Format(culture, ViewResources.SampleRate + ";{0}",
                Converter.ToString(culture, recordSetup.SampleRate)));

            sb.Append(ViewResources.TriggerDelay);
            sb.Append(";");
            sb.Append(Convert.ToString(recordSetup.Trigger.Delay, culture));
            sb.AppendLine(" %");

            IChannelTrigger channelTrigger = recordSetup.Trigger as IChannelTrigger;
            ISystemEventTrigger systemEventTrigger = recordSetup.Trigger as ISystemEventTrigger;
            ISignalSourceTrigger triggerWithSignalSource = recordSetup.Trigger as ISignalSourceTrigger;

            // Forced trigger?
            if (recordSetup.Trigger is IForcedTrigger)
            {
                sb.Append(ViewResources.TriggerSource + ";");
                sb.AppendLine(ViewResources.ForcedTrigger);
            }

            // Channel trigger?
            else if (channelTrigger != null)
            {
                sb.Append(ViewResources.TriggerSource + ";");
                sb.Append(ViewResources.Channel);
                sb.Append(" ");
                sb.AppendLine(Convert.ToString(channelTrigger.TriggerChannel.Number, culture));

                // Here the edge row has a fixed English label instead of the resource string
                // GetAsText uses.
                sb.Append("Trigger level;");
                sb.AppendLine(Converter.ToString(channelTrigger.TriggerEdge));

                // get trigger value (take scaling factor into account)
                INumber triggerValue = ((ITriggerWithValue)channelTrigger).TriggerValue;
                INumber scaledTriggerValue = ((ITriggerWithValue)channelTrigger).TriggerValue;
                string valueUnit = string.Empty;
                if (channelTrigger.TriggerChannel.SignalSource is IScaled scaled)
                {
                    scaledTriggerValue = scaled.Scale(scaledTriggerValue);
                    valueUnit = scaled.Unit;
                }

                sb.Append(ViewResources.TriggerValue + ";");
                sb.Append(Converter.ToString(scaledTriggerValue)).AppendLine(valueUnit);

                sb.Append(ViewResources.TriggerValueInternal + ";");
                sb.AppendLine(Converter.ToString(triggerValue));
            }

            // signal source trigger?
            else if (triggerWithSignalSource != null)
            {
                sb.Append(ViewResources.TriggerSource + ";");
                sb.AppendLine(triggerWithSignalSource.SignalSource.Name);

                sb.Append("Trigger Level;");
                sb.AppendLine(Converter.ToString(triggerWithSignalSource.TriggerEdge));

                // get trigger value (take scaling factor into account)
                INumber triggerValue = ((ITriggerWithValue)triggerWithSignalSource).TriggerValue;
                INumber scaledTriggerValue = ((ITriggerWithValue)triggerWithSignalSource).TriggerValue;
                string valueUnit = string.Empty;
                if (triggerWithSignalSource.SignalSource is IScaled scaled)
                {
                    scaledTriggerValue = scaled.Scale(scaledTriggerValue);
                    valueUnit = scaled.Unit;
                }

                sb.Append(ViewResources.TriggerValue + ";");
                sb.Append(Converter.ToString(scaledTriggerValue)).AppendLine(valueUnit);

                sb.Append(ViewResources.TriggerValueInternal + ";");
                sb.AppendLine(Converter.ToString(triggerValue));
            }

            // system event trigger?
            else if (systemEventTrigger != null)
            {
                sb.Append(ViewResources.TriggerSource + ";");
                sb.AppendLine(systemEventTrigger.SystemEvent);
            }

            // Counted as in GetAsText: the array is sized by SignalSourcesCount and only its
            // maximum sets the row count.
            int[] channelCounts = new int[oscillogram.Channels.SignalSourcesCount];

            List<IChannel> channelList = oscillogram.Channels.Where(channel => channel.SignalSource != null).ToList();

            for (int i = 0; i < channelList.Count; i++)
            {
                // each channel needs 2 data columns: timestamp [s], value
                sb.Append(string.Format(culture, "{0} {1};;", ViewResources.Channel, channelList[i].Number));
                channelCounts[i] = channelList[i].RecordedValues.Count;
            }

            // remove last delimiter
            sb.Remove(sb.Length - 1, 1);

            // new line
            sb.AppendLine();

            // add data column headers (signal symbol)
            foreach (IChannel channel in channelList)
            {
                sb.Append(string.Format(culture, "{0};;", channel.SignalSource.Name.Replace(';', ' ')));
            }

            // remove last delimiter
            sb.Remove(sb.Length - 1, 1);

            // new line
            sb.AppendLine();

            // add data column headers (t, values), each values header contain signal unit
            foreach (IChannel channel in channelList)
            {
                sb.Append(string.Format(culture, "t/s;y/{0};", channel.Unit));
            }

            // remove last delimiter
            sb.Remove(sb.Length - 1, 1);

            // new line
            sb.AppendLine();

            // add data lines for each data column
            int channelCount = channelCounts.Max();
            for (int recordedValue = 0; recordedValue < channelCount; recordedValue++)
            {
                foreach (IChannel channel in channelList)
                {
                    if (recordedValue >= channel.RecordedValues.Count)
                    {
                        // use empty values for short channels
                        sb.Append("-;-;");
                    }
                    else
                    {
                        // Use "time = index multiplied by sample rate in nsec converted to seconds" instead of
                        // timestamp recorded in device to avoid gliches caused by time frames.
                        sb.Append(Convert.ToString((ulong)recordedValue * recordSetup.SampleRate / 1000000000.0, culture));
                        sb.Append(";");

                        INumber rawValue = channel.RecordedValues[recordedValue].Value;
                        // There is no raw option here: every value from a scaled source is
                        // converted.
                        if (channel.SignalSource is IScaled scaled)
                        {
                            rawValue = scaled.Scale(rawValue);
                        }

                        sb.Append(Convert.ToString(rawValue, culture));
                        sb.Append(";");
                    }
                }

                // remove last delimiter
                sb.Remove(sb.Length - 1, 1);

                // new line
                sb.AppendLine();
            }

            return sb.ToString();
        }

        #endregion
    }
}
