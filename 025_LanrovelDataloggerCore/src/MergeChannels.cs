using System.Drawing;

namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// Represents a logger channel based on merge data.
    /// </summary>
    public class MergeChannel : Channel, Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IMergeChannel
    {

        /// <summary>
        /// The current merge data set.
        /// </summary>
        Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet mergeSourceDataSet = null;

        /// <summary>
        /// Current data source channel reference.
        /// </summary>
        Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel mergeSourceChannel = null;

        /// <summary>
        /// The merge data set index.
        /// </summary>
        int mergeSourceDataSetIndex;

        /// <summary>
        /// Creates the merge channel.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="channel">The channel.</param>
        /// <param name="mergeChannelNumber">The merge channel number.</param>
        /// <param name="channelColor">Color of the channel.</param>
        public MergeChannel(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet dataSet,
                            Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel channel,
                            short mergeChannelNumber,
                            System.Drawing.Color channelColor)
            : base(mergeChannelNumber, channel.Variable, channelColor)
        {
            // The source set and channel are kept so the merge set can later find, remove or
            // refresh this copy when its source changes.
            mergeSourceDataSet = dataSet;
            mergeSourceChannel = channel;
            CurveColor = channel.CurveColor;
            CurveInverse = channel.CurveInverse;
            Visible = channel.Visible;
            YScalePosition = channel.YScalePosition;
            OffsetYInternValue = channel.OffsetYInternValue;
            DivYInternValue = channel.DivYInternValue;
            // YScalePosition is assigned a second time from the same source value; the result
            // equals the earlier assignment.
            YScalePosition = channel.YScalePosition;
            // The curve point collection is assigned by reference, not copied, so the copy shows
            // the source's points until LoadCurvePoints assigns a new collection.
            CurvePointCollection = channel.CurvePointCollection;
        }

        #region IMergeChannel

        /// <summary>
        /// Gets the merge data set.
        /// </summary>
        /// <value>The merge data set.</value>
        public Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet MergeSourceDataSet
        {
            get
            {
                return mergeSourceDataSet;
            }
        }

        /// <summary>
        /// Gets the merge source reference.
        /// </summary>
        /// <value>The merge source reference.</value>
        public Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel MergeSourceChannel
        {
            get
            {
                return mergeSourceChannel;
            }
        }

        /// <summary>
        /// Gets or sets the merge data set index.
        /// </summary>
        /// <value>The merge data set index.</value>
        public int MergeSourceDataSetIndex
        {
            get
            {
                return mergeSourceDataSetIndex;
            }
            set
            {
                mergeSourceDataSetIndex = value;
            }
        }

        #endregion
    }


    /// <summary>
    /// Represents a logger channels object based on merge data.
    /// </summary>
    public class MergeChannels : DataloggerChannels
    {

        /// <summary>
        /// Adds a new channel to the channels collection.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="dataSet">The data set.</param>
        /// <param name="sourceDataSet">The source data set.</param>
        /// <param name="sourceChannel">The source channel.</param>
        /// <returns>The new channel.</returns>
        public override Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel CreateChannel(
            short channelNumber,
            Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet dataSet,
            Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet sourceDataSet,
            Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IChannel sourceChannel)
        {
            // Red is the fallback for channel numbers without an entry in DefaultColor.
            Color color = Color.Red;
            if (DefaultColor.ContainsKey(channelNumber))
            {
                color = DefaultColor[channelNumber];
            }

            // The copy takes its curve color from the source channel, so the color chosen here is
            // what the base constructor receives before that assignment replaces it.
            MergeChannel mergeChannel = new MergeChannel(sourceDataSet, sourceChannel, channelNumber, color);
            // The channel is inserted here, so callers get a channel that is already part of the
            // collection.
            InsertChannel(mergeChannel);
            
            return mergeChannel;
        }
    }
}
