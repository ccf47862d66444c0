/*
 * A channel that, once ReferencedChannel is set, takes its signal source and recorded values from
 * that channel of another oscillogram while keeping its own display settings.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// A channel of the merged view: shows the values of a channel of another oscillogram.
    /// </summary>
    internal sealed class MergedChannel : Channel, IMergedChannel
    {
        private IChannel _referencedChannel;

        public MergedChannel(uint number) : base(number)
        {
        }

        public INumber MergeViewPosition { get; set; }

        public IChannel ReferencedChannel
        {
            get { return _referencedChannel; }
            set
            {
                _referencedChannel = value;
                // Takes the referenced channel's source through the base property, so SignalSource
                // can raise its own event before ReferencedChannel does; setting null clears the
                // source.
                SignalSource = value?.SignalSource;
                OnPropertyChanged("ReferencedChannel");
            }
        }

        public override ReadOnlyCollection<IRecordedValue> RecordedValues
        {
            // Reads through to the referenced channel on each access, so values recorded there
            // appear here; values set on this channel are seen only while no channel is
            // referenced.
            get { return ReferencedChannel != null ? ReferencedChannel.RecordedValues : base.RecordedValues; }
            set { base.RecordedValues = value; }
        }

        public override IChannel Clone()
        {
            // CopyTo copies the base settings. Setting ReferencedChannel afterwards also gives the
            // copy the referenced channel's signal source, so here the source is shared rather
            // than cloned.
            MergedChannel channel = CopyTo(new MergedChannel(Number));
            channel.ReferencedChannel = ReferencedChannel;
            channel.MergeViewPosition = MergeViewPosition;
            return channel;
        }
    }
}
