/*
 * Holds one recording's settings, channels and view state, and derives measurements from the
 * channels' recorded values. The setters of the settings and cursor properties raise
 * PropertyChanged with the property name; the other view properties are plain auto-properties and
 * raise nothing. Every cursor measurement goes through GetScaledValue, which looks a cursor index
 * up in a channel's RecordedValues, returns null outside the recorded range and scales through the
 * signal source when it is IScaled. The X of a cursor is its index times SampleRate, turned from
 * nanoseconds into seconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A recording: the settings it was made with, its channels and the view on it (position, zoom, cursors).
    /// Times are in nanoseconds; SampleRate is the time between two recorded values.
    /// </summary>
    internal abstract class Oscillogram : IOscillogram
    {
        /// <summary>
        /// Shared factory for the double results of the cursor calculations.
        /// </summary>
        private static readonly INumberSet DoubleNumberSet = new DoubleNumberSet();

        private IChannelCollection _channels;
        private ulong _sampleRate;
        private ulong _timeBase;
        private ITrigger _trigger;
        private int _cursor1Index;
        private int _cursor2Index;
        private bool _isCursorVisible;

        public event PropertyChangedEventHandler PropertyChanged;

        protected Oscillogram(IChannelCollection channels)
        {
            // Goes through the setter so the collection gets this oscillogram as its parent.
            Channels = channels;
        }

        public IOscillogramList ParentList { get; set; }

        public IChannelCollection Channels
        {
            get { return _channels; }
            set
            {
                _channels = value;
                // A null collection is stored as is; only a non-null one gets this oscillogram as
                // its parent.
                if (_channels != null)
                {
                    _channels.ParentOscillogram = this;
                }

                OnPropertyChanged("Channels");
            }
        }

        public ulong SampleRate
        {
            get { return _sampleRate; }
            set
            {
                _sampleRate = value;
                OnPropertyChanged("SampleRate");
            }
        }

        public ulong TimeBase
        {
            get { return _timeBase; }
            set
            {
                _timeBase = value;
                OnPropertyChanged("TimeBase");
            }
        }

        public ITrigger Trigger
        {
            get { return _trigger; }
            set
            {
                _trigger = value;
                OnPropertyChanged("Trigger");
            }
        }

        /// <summary>
        /// Derived, so it raises no change event of its own. ValueCountMax is widened to ulong
        /// before the product; with 1000 values and SampleRate 100 ns it is 100000 ns.
        /// </summary>
        public ulong TimeBaseMax => ValueCountMax * SampleRate;

        /// <summary>
        /// The number of values recorded in the longest channel; before a recording, the number
        /// the settings configure, as the tools count it: the time base spans that many values
        /// less one, each a tenth of the sample rate long.
        /// </summary>
        public uint ValueCount
        {
            get
            {
                // Largest RecordedValues count over all channels; a channel with null values
                // counts as 0, and DefaultIfEmpty keeps Max from throwing on an empty collection.
                var recorded = Channels == null ? 0u : (uint)Channels.Select(ch => ch.RecordedValues?.Count ?? 0).DefaultIfEmpty(0).Max();
                // Recorded values win; with none, the count follows from the settings unless
                // SampleRate is 0, which would divide by zero. Example: TimeBase 1000 and
                // SampleRate 100 give 1000 * 10 / 100 + 1 = 101, with integer division.
                return recorded > 0 || SampleRate == 0 ? recorded : (uint)(TimeBase * 10 / SampleRate) + 1;
            }
        }

        public uint ValueCountMax { get; set; }

        public bool IsUploaded { get; set; }

        public DateTime UploadTime { get; set; }

        public double Position { get; set; }

        public ulong ViewTimeBase { get; set; }

        public string Comments { get; set; }

        public bool IsZoomingActive { get; set; }

        public double ZoomXMin { get; set; }

        public double ZoomXMax { get; set; }

        public double ZoomYMin { get; set; }

        public double ZoomYMax { get; set; }

        public bool IsCursorVisible
        {
            get { return _isCursorVisible; }
            set
            {
                _isCursorVisible = value;
                OnPropertyChanged("IsCursorVisible");
            }
        }

        public IChannel CursorChannel { get; set; }

        public int Cursor1Index
        {
            get { return _cursor1Index; }
            set
            {
                _cursor1Index = value;
                OnPropertyChanged("Cursor1Index");
            }
        }

        public int Cursor2Index
        {
            get { return _cursor2Index; }
            set
            {
                _cursor2Index = value;
                OnPropertyChanged("Cursor2Index");
            }
        }

        public uint CheckSum { get; set; }

        public IDeviceIdentificationData DeviceIdentificationData { get; set; }

        public uint MaxChannelNumber
        {
            // 0 when there is no collection or it holds no channels.
            get { return Channels == null ? 0u : Channels.Select(ch => ch.Number).DefaultIfEmpty(0u).Max(); }
        }

        public INumber GetCursor1Y(uint channelNumber)
        {
            // The channel is looked up by its number, not by its position in the collection.
            return GetValue(channelNumber, Cursor1Index);
        }

        public INumber GetCursor2Y(uint channelNumber)
        {
            return GetValue(channelNumber, Cursor2Index);
        }

        public bool GetCursor1Valid(uint channelNumber)
        {
            // True only when the channel exists, the index lies inside its recorded values and the
            // value there is not null.
            return GetValue(channelNumber, Cursor1Index) != null;
        }

        public bool GetCursor2Valid(uint channelNumber)
        {
            return GetValue(channelNumber, Cursor2Index) != null;
        }

        /// <summary>
        /// The time of cursor 1 in seconds from the start of the recording.
        /// </summary>
        public INumber GetCursor1X()
        {
            // Example: index 250 with SampleRate 100 ns gives 25000 ns, that is 2.5e-5 s; the
            // product is taken in double.
            return DoubleNumberSet.CreateNumber(Cursor1Index * (double)SampleRate / 1e9);
        }

        public INumber GetCursor2X()
        {
            return DoubleNumberSet.CreateNumber(Cursor2Index * (double)SampleRate / 1e9);
        }

        public string GetCursorXUnit()
        {
            // Matches the seconds that GetCursor1X and GetCursor2X return.
            return "s";
        }

        /// <summary>
        /// The scaled value at cursor 2 less the one at cursor 1.
        /// </summary>
        public INumber DeltaY(IToolBase toolBase, IChannel channel)
        {
            INumber y1 = GetScaledValue(channel, Cursor1Index);
            INumber y2 = GetScaledValue(channel, Cursor2Index);
            // The sign follows the cursor order: y1 2.0 and y2 5.5 give 3.5, swapped cursors give
            // -3.5. Null when either cursor has no value.
            return y1 == null || y2 == null ? null : DoubleNumberSet.CreateNumber(y2.ToDouble() - y1.ToDouble());
        }

        /// <summary>
        /// The root mean square of the scaled values between the cursors.
        /// </summary>
        public INumber RootMeanSquare(IToolBase toolBase, IChannel channel)
        {
            List<double> values = GetScaledValuesBetweenCursors(channel);
            // Null values in the range are skipped and the mean is over the values found: 3 and 4
            // give sqrt((9 + 16) / 2) ≈ 3.54. Null when the range holds no value.
            return values.Count == 0 ? null : DoubleNumberSet.CreateNumber(System.Math.Sqrt(values.Sum(v => v * v) / values.Count));
        }

        /// <summary>
        /// The sum of the scaled values between the cursors.
        /// </summary>
        public INumber SummarizeChannel(IToolBase toolBase, IChannel channel)
        {
            List<double> values = GetScaledValuesBetweenCursors(channel);
            // Null rather than 0 when no value lies between the cursors.
            return values.Count == 0 ? null : DoubleNumberSet.CreateNumber(values.Sum());
        }

        /// <summary>
        /// Places cursor 1 at the first and cursor 2 at the last recorded value.
        /// </summary>
        public void InitializeCursorPositions()
        {
            Cursor1Index = 0;
            // With no values both cursors sit at 0. When nothing is recorded yet, ValueCount comes
            // from the settings, so cursor 2 may lie past the recorded values and its lookups give
            // null.
            Cursor2Index = ValueCount > 0 ? (int)ValueCount - 1 : 0;
        }

        public void OnPropertyChanged(string propertyName)
        {
            // Public so other code can announce a change of a property whose setter raises
            // nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private INumber GetValue(uint channelNumber, int index)
        {
            // With no channel collection the channel is null, and GetScaledValue then returns
            // null.
            IChannel channel = Channels?[channelNumber];
            return GetScaledValue(channel, index);
        }

        private static INumber GetScaledValue(IChannel channel, int index)
        {
            // The bounds check keeps the indexer from throwing; a negative or too large index, or
            // a channel without values, gives null.
            if (channel?.RecordedValues == null || index < 0 || index >= channel.RecordedValues.Count)
            {
                return null;
            }

            INumber value = channel.RecordedValues[index]?.Value;
            IScaled scaled = channel.SignalSource as IScaled;
            // Sources that are not IScaled give the raw value unchanged.
            return value != null && scaled != null ? scaled.Scale(value) : value;
        }

        private List<double> GetScaledValuesBetweenCursors(IChannel channel)
        {
            var values = new List<double>();
            // Min and Max let the cursors stand in either order; both ends are included, so
            // cursors at 5 and 2 cover indices 2 to 5, four values.
            int first = System.Math.Min(Cursor1Index, Cursor2Index);
            int last = System.Math.Max(Cursor1Index, Cursor2Index);
            for (int i = first; i <= last; i++)
            {
                INumber value = GetScaledValue(channel, i);
                if (value != null)
                {
                    values.Add(value.ToDouble());
                }
            }

            return values;
        }
    }
}
