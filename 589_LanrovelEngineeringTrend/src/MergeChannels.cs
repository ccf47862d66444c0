using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;
using System.Drawing;

namespace Lanrovel.Engineering.Trend
{
    public class MergeChannel : Channel, IMergeChannel
    {
        private IDataSet mergeSourceDataSet;
        private IChannel mergeSourceChannel;
        private int mergeSourceDataSetIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        public MergeChannel(IDataSet dataSet, IChannel channel, short mergeChannelNumber, Color channelColor)
                : base(mergeChannelNumber, channel.Variable, channelColor)//here mergechanelnumber updated instead of original channelnumber in base
        {
            this.mergeSourceDataSet = dataSet;
            this.mergeSourceChannel = channel;

            // The display settings are copied once; later changes on the source channel do not
            // flow through.
            this.CurveColor = channel.CurveColor;
            this.CurveInverse = channel.CurveInverse;
            this.Visible = channel.Visible;
            this.YScalePosition = channel.YScalePosition;

            this.OffsetYInternValue = channel.OffsetYInternValue;
            this.DivYInternValue = channel.DivYInternValue;
            this.YScalePosition = channel.YScalePosition;

            //curve value="fetch"
            CurvePointCollection = channel.CurvePointCollection;
        }

        /// <summary>
        /// Dataset associated to the merge channel
        /// </summary>
        public IDataSet MergeSourceDataSet
        {
            get { return this.mergeSourceDataSet; }
        }

        /// <summary>
        /// Channel associated to the merge channel
        /// </summary>
        public IChannel MergeSourceChannel
        {
            get { return this.mergeSourceChannel; }
        }

        /// <summary>
        /// to find the previous index of the dependent file so that
        /// once the new file gets added, dataset will be updated on it.
        /// </summary>
        public int MergeSourceDataSetIndex
        {
            get
            {
                return this.mergeSourceDataSetIndex;
            }
            set
            {
                this.mergeSourceDataSetIndex = value;
            }
        }
    }

    /// <summary>
    /// This class is used to create and maintain channels in merge dataset
    /// </summary>
    public class MergeChannels : DataloggerChannels
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MergeChannels()
        {
        }

        /// <summary>
        /// This is used to create the channel object without specifying the variable.
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <returns>Return as channel object</returns>
        public override IChannel CreateChannel(short channelNumber, IDataSet dataSet, IDataSet sourceDataSet, IChannel sourceChannel)
        {
            // Red is used when the channel number has no entry in the default colour table.
            Color channelColor = Color.Red;
            if (DefaultColor.ContainsKey((int)channelNumber))
            {
                channelColor = DefaultColor[(int)channelNumber];
            }

            MergeChannel newChannel = new MergeChannel(sourceDataSet, sourceChannel, channelNumber, channelColor);

            //generate property changed event for addition of channel
            InsertChannel(newChannel);

            return newChannel;
        }
    }


}
