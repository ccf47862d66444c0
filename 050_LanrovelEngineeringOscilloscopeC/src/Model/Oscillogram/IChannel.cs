using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// One display and recording channel; it raises PropertyChanged so views can refresh.
    /// </summary>
    public interface IChannel : INotifyPropertyChanged
    {
        /// <summary>
        /// Number used by IChannelCollection's uint indexer, which differs from the list position.
        /// </summary>
        uint Number { get; set; }
        /// <summary>
        /// Color is an int rather than a System.Drawing.Color.
        /// </summary>
        int Color { get; set; }
        /// <summary>
        /// Color that a reset returns the channel to.
        /// </summary>
        int DefaultColor { get; }
        /// <summary>
        /// Changing it causes the collection's ChannelSignalSourceChanged event.
        /// </summary>
        ISignalSource SignalSource { get; set; }
        /// <summary>
        /// Visibility in the view.
        /// </summary>
        bool IsVisible { get; set; }
        /// <summary>
        /// Display inversion of the curve.
        /// </summary>
        bool IsInverted { get; set; }
        /// <summary>
        /// Auto-scaled channels are rescaled by the view.
        /// </summary>
        bool IsAutoScaled { get; set; }
        /// <summary>
        /// Samples of the last recording, in time order.
        /// </summary>
        ReadOnlyCollection<IRecordedValue> RecordedValues { get; set; }
        /// <summary>
        /// uint here, while the oscillogram's SampleRate is ulong.
        /// </summary>
        uint SampleRate { get; set; }
        /// <summary>
        /// Unit shown on the axis.
        /// </summary>
        string Unit { get; set; }

        /// <summary>
        /// Offset, position and div describe the vertical display scaling.
        /// </summary>
        INumber Offset { get; set; }

        /// <summary>
        /// Vertical position of the curve in the view.
        /// </summary>
        INumber Position { get; set; }

        /// <summary>
        /// Value per division on the vertical axis.
        /// </summary>
        INumber Div { get; set; }

        /// <summary>
        /// Clone from Channel a copy. No Update of the Device is running. Is useful for PLC-Tool extended to copy
        /// generic channel values instead of channel references.
        /// </summary>
        IChannel Clone();

        /// <summary>
        /// Back reference to the owning oscillogram.
        /// </summary>
        IOscillogram ParentOscillogram { get; set; }
    }
}
