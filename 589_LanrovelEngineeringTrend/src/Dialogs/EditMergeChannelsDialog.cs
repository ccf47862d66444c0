using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Datalogger.Core;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.Trend.Dialogs
{
    /// <summary>
    /// Picks the channel of another data set that a slot of the merge data set shows. The first
    /// entry, "none", empties the slot (SelectedChannel is then null).
    /// </summary>
    public class EditMergeChannelsDialog : Form
    {
        private readonly ListBox channelList = new ListBox { Dock = DockStyle.Fill };

        public EditMergeChannelsDialog(ISession session, DataSets dataSets)
        {
            this.Text = Strings.MergeChannel;
            this.ClientSize = new System.Drawing.Size(360, 260);
            this.StartPosition = FormStartPosition.CenterParent;
            this.channelList.Items.Add(Strings.None);
            foreach (var item in GetChannels(dataSets))
            {
                this.channelList.Items.Add(item);
            }

            this.channelList.SelectedIndex = 0;
            var ok = new Button { Text = Strings.ButtonTextOk, DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = Strings.ButtonTextCancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            this.Controls.Add(this.channelList);
            this.Controls.Add(buttons);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        /// <summary>
        /// Gets the channels offered: every channel of every data set but the merge data set itself.
        /// </summary>
        private static List<DataSetItem> GetChannels(DataSets dataSets)
        {
            var items = new List<DataSetItem>();
            var all = dataSets.ToList();
            for (int index = 0; index < all.Count; index++)
            {
                if (all[index] is MergeDataSet)
                {
                    continue;
                }

                foreach (IChannel channel in all[index].Channels.ToList())
                {
                    items.Add(new DataSetItem(all[index], channel, index));
                }
            }

            return items;
        }

        /// <summary>
        /// Gets the chosen channel; null for "none".
        /// </summary>
        public DataSetItem SelectedChannel => this.channelList.SelectedItem as DataSetItem;

        /// <summary>
        /// A channel of a data set, with the data set's place in the data set collection.
        /// </summary>
        public class DataSetItem
        {
            public DataSetItem(IDataSet dataSet, IChannel channel, int dataSetIndex)
            {
                this.DataSet = dataSet;
                this.Channel = channel;
                this.DataSetIndex = dataSetIndex;
            }

            public IDataSet DataSet { get; }

            public IChannel Channel { get; }

            public int DataSetIndex { get; }

            public override string ToString()
            {
                return this.DataSet.DisplayName + " / " + this.Channel.ChannelNumber + ": " + this.Channel.Variable.DisplayName;
            }
        }
    }
}
