/*
 * Shows cursor readings for one channel of a data set: the horizontal position and its delta as
 * times, and the vertical value and its delta as decimals with units or as hexadecimal.
 * InitializeControl binds a data set, fills the channel combo box in ascending channel-number
 * order, then draws the readings through UpdateCursorFrame. Choosing a channel writes it back to
 * the data set's CursorChannel but does not redraw. Clicking either vertical label flips the
 * shared hex flag and redraws.
 */
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Lanrovel.Datalogger.Core.Controls {
    public partial class CursorControl : UserControl {

        /// <summary>
        /// Shared by both vertical text boxes; flipped by either label click and reset to false
        /// whenever a data set is bound.
        /// </summary>
        private bool showCursorValueHex = false;
        /// <summary>
        /// True only while the designer code runs, so the selection handler ignores changes raised
        /// before any data set is bound.
        /// </summary>
        private bool boolInit = false;
        /// <summary>
        /// The UpdateCursorFrame overloads that take no channel object dereference this directly,
        /// so InitializeControl must have bound a data set first.
        /// </summary>
        private IDataSet activeDataSet;
        public CursorControl() {
            boolInit = true;
            InitializeComponent();
            boolInit = false;
        }
        /// <summary>
        /// A null SelectedItem, as after the items are cleared, is ignored.
        /// </summary>
        private void cmbCursorChannel_SelectedIndexChanged(System.Object sender, EventArgs e) {
            if (boolInit || cmbCursorChannel.SelectedItem == null) {
                return;
            }
            ComboBoxItem comboBoxItem = (ComboBoxItem)cmbCursorChannel.SelectedItem;
            activeDataSet.CursorChannel = (IChannel)comboBoxItem.Value;
        }

        /// <summary>
        /// A null data set blanks the four text boxes and empties the combo box, but leaves the
        /// unit labels and the enabled state unchanged.
        /// </summary>
        public void InitializeControl(IDataSet activeDataSet) {
            this.activeDataSet = activeDataSet;
            boolInit = false;
            showCursorValueHex = false;
            if (this.activeDataSet == null) {
                txtCursorValueX.Text = string.Empty;
                txtCursorValueY.Text = string.Empty;
                txtCursorDeltaYValue.Text = string.Empty;
                txtCursorDeltaXValue.Text = string.Empty;
                cmbCursorChannel.Items.Clear();
                return;
            }
            // Order matters: loading may set CursorChannel to the first channel, which
            // UpdateCursorFrame then reads.
            LoadCursorChannelComboBox();
            UpdateCursorFrame();
        }

        public bool LoadCursorChannelComboBox() {
            bool enabled = false;
            ComboBoxItem selecteditem = null;
            IChannel curvechannel = null;
            IChannel channel = null;
            List<int> list;
            try {
                txtCursorDeltaXValue.Text = string.Empty;
                txtCursorDeltaYValue.Text = string.Empty;
                txtCursorValueX.Text = string.Empty;
                txtCursorValueY.Text = string.Empty;
                cmbCursorChannel.Items.Clear();
                list = new List<int>();
                // Channel numbers are sorted so the list is in numeric order whatever the
                // collection order; channels 3, 1, 2 are listed as 1, 2, 3.
                if (null != activeDataSet && 0 != activeDataSet.Channels.Count) {
                    foreach (IChannel c in activeDataSet.Channels.ToList()) {
                        list.Add((int)c.ChannelNumber);
                    }
                    list.Sort();
                }
                // Also reached with a null data set, because the list then stays empty.
                if (0 == list.Count) {
                    this.Enabled = false;
                    return false;
                }
                curvechannel = activeDataSet.CursorChannel;
                for (int i = 0; i < list.Count; i++) {
                    channel = activeDataSet.Channels.GetChannel(list[i]);
                    enabled = true;
                    ComboBoxItem item = new ComboBoxItem(channel, Convert.ToString(list[i], CultureSettings.RegionalSettings));
                    cmbCursorChannel.Items.Add(item);
                    // Matching is by reference to the current cursor channel object, not by
                    // number.
                    if (curvechannel == channel) {
                        selecteditem = item;
                    }
                }
                // If no item holds the current cursor channel, the lowest-numbered channel is
                // selected and becomes the cursor channel. Setting SelectedIndex also raises the
                // selection handler, which assigns that same channel.
                if (selecteditem == null) {
                    cmbCursorChannel.SelectedIndex = 0;
                    ComboBoxItem combSelectedItem = (ComboBoxItem)cmbCursorChannel.SelectedItem;
                    if (combSelectedItem != null & combSelectedItem.Value != null) {
                        activeDataSet.CursorChannel = (IChannel)combSelectedItem.Value;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    cmbCursorChannel.SelectedItem = selecteditem;
                }
                this.Enabled = enabled;
                return true;
            }
            finally {
                list = null;
                selecteditem = null;
                curvechannel = null;
                channel = null;
            }
        }
        /// <summary>
        /// Compares display text with the number formatted in the same culture used when loading.
        /// An unknown number, or a disabled combo box, leaves the selection unchanged.
        /// </summary>
        public void SelectChannel(int channelNumber) {
            if (cmbCursorChannel.Enabled) {
                foreach (ComboBoxItem item in cmbCursorChannel.Items) {
                    if (item.DisplayValue.ToString() == channelNumber.ToString(CultureSettings.RegionalSettings)) {
                        cmbCursorChannel.SelectedItem = item;
                        return;
                    }
                }
            }
        }
        public bool UpdateCursorFrame() {
            return UpdateCursorFrame(activeDataSet.CursorChannel);
        }
        /// <summary>
        /// An unknown channel number returns false without touching the displayed values.
        /// </summary>
        public bool UpdateCursorFrame(int channelNumber) {
            IChannel channel = activeDataSet.Channels.GetChannel(channelNumber);
            if (null != channel) {
                return UpdateCursorFrame(channel);
            }
            return false;
        }
        /// <summary>
        /// Returns false for a null channel, no items, no curve points, an error from the data set,
        /// or an exception.
        /// </summary>
        public bool UpdateCursorFrame(IChannel channel) {
            StringBuilder sb;
            try {
                if (null == channel) {
                    return false;
                }
                // The unit labels keep their previous text here.
                if (cmbCursorChannel.Items.Count == 0 || false == channel.HasCurvePoints) {
                    txtCursorDeltaXValue.Text = string.Empty;
                    txtCursorDeltaYValue.Text = string.Empty;
                    txtCursorValueX.Text = string.Empty;
                    txtCursorValueY.Text = string.Empty;
                    return false;
                }
                CursorFrameDetails cursorFrameValues;
                // On a time scale the timestamp fields are joined without zero padding, so
                // 09:05:03.007 shows as 9:5:3.7. The delta uses the same layout.
                if (activeDataSet.IsScaleTypeTime) {
                    cursorFrameValues = activeDataSet.GetCursorDateTime(channel, true);
                    if (cursorFrameValues.HasError) {
                        return false;
                    }
                    sb = new StringBuilder(cursorFrameValues.Timestamp.Hour.ToString(CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(cursorFrameValues.Timestamp.Minute.ToString(CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(cursorFrameValues.Timestamp.Second.ToString(CultureSettings.RegionalSettings));
                    sb.Append(".");
                    sb.Append(cursorFrameValues.Timestamp.Millisecond.ToString(CultureSettings.RegionalSettings));
                    txtCursorValueX.Text = sb.ToString();

                    sb = new StringBuilder(cursorFrameValues.DeltaTimeSpan.Hours.ToString(CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(cursorFrameValues.DeltaTimeSpan.Minutes.ToString(CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(cursorFrameValues.DeltaTimeSpan.Seconds.ToString(CultureSettings.RegionalSettings));
                    sb.Append(".");
                    sb.Append(cursorFrameValues.DeltaTimeSpan.Milliseconds.ToString(CultureSettings.RegionalSettings));
                    txtCursorDeltaXValue.Text = sb.ToString();
                }
                else {
                    cursorFrameValues = activeDataSet.GetCursorValues(channel);
                    if (cursorFrameValues.HasError) {
                        return false;
                    }
                    // HorizontalValue is taken as seconds. The whole part times 10,000,000 ticks
                    // builds the TimeSpan, and the fraction times 1000 gives the milliseconds. For
                    // example, 3725.25 shows as 1:02:05:250.
                    TimeSpan t = new TimeSpan(((long)cursorFrameValues.HorizontalValue) * 10000000);
                    double millisecond = (cursorFrameValues.HorizontalValue % 1) * 1000;
                    sb = new StringBuilder(t.Hours.ToString(CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(t.Minutes.ToString("00", CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(t.Seconds.ToString("00", CultureSettings.RegionalSettings));
                    sb.Append(":");
                    // Pads to three integer digits and keeps up to four decimals, so 12.5 becomes
                    // 012.5.
                    sb.Append(millisecond.ToString("000.####", CultureSettings.RegionalSettings));
                    txtCursorValueX.Text = sb.ToString();

                    t = new TimeSpan(((long)cursorFrameValues.HorizontalDelta) * 10000000);
                    millisecond = (cursorFrameValues.HorizontalDelta % 1) * 1000;
                    sb = new StringBuilder(t.Hours.ToString(CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(t.Minutes.ToString("00", CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(t.Seconds.ToString("00", CultureSettings.RegionalSettings));
                    sb.Append(":");
                    sb.Append(millisecond.ToString("000.####", CultureSettings.RegionalSettings));
                    txtCursorDeltaXValue.Text = sb.ToString();
                }
                if (false == cursorFrameValues.HasError) {
                    // Rounds to a whole number, converts it to Int64 and prints uppercase hex with
                    // an x prefix, so 254.6 becomes xFF. The unit labels are emptied.
                    if (showCursorValueHex) {
                        txtCursorDeltaYValue.Text = "x" + Convert.ToInt64(Math.Round(cursorFrameValues.VerticalDelta, 0)).ToString("X", CultureSettings.RegionalSettings);
                        txtCursorValueY.Text = "x" + Convert.ToInt64(Math.Round(cursorFrameValues.VerticalValue.Value)).ToString("X", CultureSettings.RegionalSettings);
                        lblUnitY.Text = string.Empty;
                        lblUnitDeltaY.Text = string.Empty;
                    }
                    else {
                        // Each label takes Utility.EngUnit as read right after the GetValue call
                        // for its value.
                        double dblvalue = Utility.GetValue(cursorFrameValues.VerticalDelta);
                        txtCursorDeltaYValue.Text = dblvalue.ToString(CultureSettings.RegionalSettings);
                        lblUnitDeltaY.Text = Utility.EngUnit;

                        dblvalue = Utility.GetValue(cursorFrameValues.VerticalValue.Value);
                        txtCursorValueY.Text = dblvalue.ToString(CultureSettings.RegionalSettings);
                        lblUnitY.Text = Utility.EngUnit;
                    }
                }
                else {
                    txtCursorValueY.Text = "-";
                    txtCursorDeltaYValue.Text = "-";
                }
                return true;
            }
            catch {
                txtCursorValueY.Text = Strings.NoData;
                txtCursorDeltaYValue.Text = Strings.NoData;
                txtCursorValueX.Text = Strings.NoData;
                txtCursorDeltaXValue.Text = Strings.NoData;
                return false;
            }
        }
        /// <summary>
        /// Both labels flip the same flag, so clicking either one switches both vertical boxes.
        /// </summary>
        private void lblCursorValueY_Click(object sender, EventArgs e) {
            showCursorValueHex = (!showCursorValueHex);
            if (null != activeDataSet) {
                UpdateCursorFrame(activeDataSet.CursorChannel);
            }
        }

        private void lblDeltaYValue_Click(object sender, EventArgs e) {
            showCursorValueHex = (!showCursorValueHex);
            if (null != activeDataSet) {
                UpdateCursorFrame(activeDataSet.CursorChannel);
            }
        }
    }
}
