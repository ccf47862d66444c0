/*
 * The full oscillogram model. It inherits the recording settings and adds channels, the parent
 * list, the view position and time base, a zoom rectangle, two cursors, a checksum and device
 * identification data. OnPropertyChanged is public, so code outside the implementation can raise
 * change notification for a named property.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IOscillogram : IOscillogramSettings, INotifyPropertyChanged
    {
        IOscillogramList ParentList { get; set; }

        IChannelCollection Channels { get; set; }

        double Position { get; set; }

        ulong ViewTimeBase { get; set; }

        string Comments { get; set; }

        bool IsZoomingActive { get; set; }

        double ZoomXMin { get; set; }
        double ZoomXMax { get; set; }
        double ZoomYMin { get; set; }
        double ZoomYMax { get; set; }

        bool IsCursorVisible { get; set; }
        IChannel CursorChannel { get; set; }
        int Cursor1Index { get; set; }
        int Cursor2Index { get; set; }

        uint CheckSum { get; set; }

        /// <summary>
        /// Y readings are looked up by channel number, not by IChannel. The matching Valid methods
        /// return a bool for each cursor and channel, while the X readings and their unit are
        /// shared by all channels.
        /// </summary>
        INumber GetCursor1Y(uint channelNumber);
        INumber GetCursor2Y(uint channelNumber);
        bool GetCursor1Valid(uint channelNumber);
        bool GetCursor2Valid(uint channelNumber);

        INumber GetCursor1X();
        INumber GetCursor2X();

        string GetCursorXUnit();

        /// <summary>
        /// These three measurements each work on one channel and take the tool base from the
        /// caller.
        /// </summary>
        INumber DeltaY(IToolBase toolBase, IChannel channel);
        INumber RootMeanSquare(IToolBase toolBase, IChannel channel);
        INumber SummarizeChannel(IToolBase toolBase, IChannel channel);

        /// <summary>
        /// Cursor1Index and Cursor2Index are plain ints here, so no range is enforced by this
        /// contract.
        /// </summary>
        void InitializeCursorPositions();

        uint MaxChannelNumber { get; }

        void OnPropertyChanged(string propertyName);

        IDeviceIdentificationData DeviceIdentificationData { get; set; }
    }
}
