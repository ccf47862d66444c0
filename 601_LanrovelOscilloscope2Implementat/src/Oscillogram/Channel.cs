/*
 * Holds one oscillogram channel's display settings, scaling values and recorded values, and raises
 * PropertyChanged when an observed setting changes. The property setters go through SetField,
 * which stores a value and notifies only when it differs from the current one. Clone builds a new
 * channel with a cloned signal source and lets CopyTo fill in the rest directly, so the copy
 * raises no events while it is filled. Subclasses reuse CopyTo for their own clones.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// One channel of an oscillogram: the signal it records, the recorded values and how they are shown.
    /// </summary>
    internal class Channel : IChannel
    {
        /// <summary>
        /// The default colours of the channels, by channel number (1 is the first).
        /// </summary>
        private static readonly System.Drawing.Color[] DefaultColors =
        {
            System.Drawing.Color.Blue, System.Drawing.Color.Red, System.Drawing.Color.Green, System.Drawing.Color.DarkOrange,
            System.Drawing.Color.Magenta, System.Drawing.Color.DarkCyan, System.Drawing.Color.Brown, System.Drawing.Color.Black
        };

        private ISignalSource _signalSource;
        private int _color;
        private bool _isVisible = true;
        private bool _isInverted;
        private bool _isAutoScaled;
        private ReadOnlyCollection<IRecordedValue> _recordedValues;
        private INumber _offset;
        private INumber _position;
        private INumber _div;
        private string _unit;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Creates a channel with no signal source.
        /// </summary>
        public Channel(uint number) : this(number, null)
        {
        }

        public Channel(uint number, ISignalSource signalSource)
        {
            Number = number;
            _signalSource = signalSource;
            // Set on the field rather than through Color, so construction raises no event; the
            // colour depends on the channel number.
            _color = DefaultColor;
            // Starts as an empty collection rather than null, so readers can enumerate a channel
            // that has recorded nothing.
            _recordedValues = new ReadOnlyCollection<IRecordedValue>(new IRecordedValue[0]);
        }

        public uint Number { get; set; }

        /// <summary>
        /// Picks the colour cyclically, with number 1 as the first: (Number + 8 - 1) % 8 maps 1 to
        /// index 0 (blue), 8 to 7 (black), 9 back to 0, and 0 to 7.
        /// </summary>
        public int DefaultColor => DefaultColors[(int)((Number + DefaultColors.Length - 1) % DefaultColors.Length)].ToArgb();

        public int Color
        {
            get { return _color; }
            set { SetField(ref _color, value, "Color"); }
        }

        public ISignalSource SignalSource
        {
            get { return _signalSource; }
            set { SetField(ref _signalSource, value, "SignalSource"); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetField(ref _isVisible, value, "IsVisible"); }
        }

        public bool IsInverted
        {
            get { return _isInverted; }
            set { SetField(ref _isInverted, value, "IsInverted"); }
        }

        public bool IsAutoScaled
        {
            get { return _isAutoScaled; }
            set { SetField(ref _isAutoScaled, value, "IsAutoScaled"); }
        }

        public virtual ReadOnlyCollection<IRecordedValue> RecordedValues
        {
            get { return _recordedValues; }
            set { SetField(ref _recordedValues, value, "RecordedValues"); }
        }

        /// <summary>
        /// A plain auto-property, so a change of sample rate raises no PropertyChanged, unlike the
        /// properties that use SetField.
        /// </summary>
        public uint SampleRate { get; set; }

        public string Unit
        {
            get { return _unit; }
            set { SetField(ref _unit, value, "Unit"); }
        }

        public INumber Offset
        {
            get { return _offset; }
            set { SetField(ref _offset, value, "Offset"); }
        }

        public INumber Position
        {
            get { return _position; }
            set { SetField(ref _position, value, "Position"); }
        }

        public INumber Div
        {
            get { return _div; }
            set { SetField(ref _div, value, "Div"); }
        }

        /// <summary>
        /// Clone and CopyTo do not copy it, so a clone starts without a parent oscillogram.
        /// </summary>
        public IOscillogram ParentOscillogram { get; set; }

        public virtual IChannel Clone()
        {
            // The signal source is cloned, but CopyTo makes the clone share the recorded values
            // collection and the INumber settings by reference with this channel.
            return CopyTo(new Channel(Number, SignalSource?.Clone()));
        }

        /// <summary>
        /// Copies the settings and values of this channel to <paramref name="channel"/>.
        /// </summary>
        protected T CopyTo<T>(T channel) where T : Channel
        {
            // Writes the fields directly instead of using the properties, so the target raises no
            // PropertyChanged; Number and the signal source stay as the target was constructed.
            channel._color = _color;
            channel._isVisible = _isVisible;
            channel._isInverted = _isInverted;
            channel._isAutoScaled = _isAutoScaled;
            channel._recordedValues = _recordedValues;
            channel.SampleRate = SampleRate;
            channel._unit = _unit;
            channel._offset = _offset;
            channel._position = _position;
            channel._div = _div;
            return channel;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Uses static object.Equals, so null equals null, and a value equal to the old one changes
        /// nothing and raises no event. A different ReadOnlyCollection instance with the same items
        /// still counts as a change, because that class compares by reference.
        /// </summary>
        private void SetField<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
