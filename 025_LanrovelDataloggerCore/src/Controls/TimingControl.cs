/*
 * Shows and edits the time base and sample rate of the active data set, and offers start and stop
 * buttons for online logging. InitializeControl has to run first: it stores the data set, fills
 * both drop-downs from the set's timing specifications, and enables or hides controls by data-set
 * type. It then calls UpdateControl, which selects the entries that match the current
 * specifications. A change of selection writes the chosen value back to the specifications in
 * microseconds. Start only raises StartButtonClicked, while stop asks an online set to stop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Datalogger.Core.Controls
{
    public partial class TimingControl : UserControl
    {
        #region Members
        #region Constants
        /// <summary>
        /// Bounds in microseconds for the time-base entry query; per the comments they are 20 ms
        /// and 540 s.
        /// </summary>
        const double TIME_BASE_MIN_Microseconds = 20000;    //Minimum Time Base of device; 20 ms
        const double TIME_BASE_MAX_Microseconds = 540000000;    //Maximum Time Base of device; 540 s 
        #endregion Constants

        IDataSet dataSet = null;
        ISession currentSession;
        #endregion Members

        /// <summary>
        /// Constructor
        /// </summary>
        public TimingControl()
        {
            InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Also read by btnStop_Click, which stops logging only while the start button is enabled.
        /// </summary>
        public bool EnableStartButton 
        { 
            get
            {
                return this.btnStart.Enabled;
            }
            set
            {
                this.btnStart.Enabled = value;
            }
        }

        /// <summary>
        /// True brings the stop button to the front of the z-order and focuses it; false sends it
        /// to the back and focuses start.
        /// </summary>
        public void DisplayStopButton(bool value)
        {
            if (value == true)
            {
                this.btnStop.BringToFront();
                this.btnStop.Focus();
            }
            else
            {
                this.btnStop.SendToBack();
                this.btnStart.Focus();
            }
        }

        public void EnableComboBoxSampleRate(bool value)
        {
            this.cmbSampleRate.Enabled = value;
        }

        public void EnableComboBoxTimeBase(bool value)
        {
            this.cmbTimeBase.Enabled = value;
        }

		private void btnStart_Click(object sender, EventArgs e)
		{
			if (this.StartButtonClicked != null)
			{
				this.StartButtonClicked(null, null);
			}
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // Stopping applies only to online data sets, and only while the start button is
            // enabled. The selections are refreshed from the specifications in every case.
            if (this.dataSet is OnlineDataSet)
            {
                if (this.EnableStartButton)
                {
                    (this.dataSet as OnlineDataSet).StopDatalogger();
                }
            }

            this.UpdateControl();
        }

        private void cmbTimeBase_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbTimeBase.SelectedItem == null)
            {
                return;
            }

            // While the drop-down is disabled, selection changes, including those made by
            // UpdateControl, are not written back.
            if (this.cmbTimeBase.Enabled)
            {
                // Item values are in milliseconds and are multiplied by 1000 to give microseconds,
                // e.g. 20 becomes 20000.
                double timeBaseValue = Convert.ToDouble(((ComboBoxItem)this.cmbTimeBase.SelectedItem).Value, CultureSettings.RegionalSettings);

                // An unchanged value is skipped, so selecting the item that already matches leaves
                // the specification alone.
                if (this.dataSet.TimingSpecifications.TimeBaseMicroseconds == (timeBaseValue * 1000))
                {
                    return;
                }

                this.dataSet.TimingSpecifications.TimeBaseMicroseconds = (timeBaseValue * 1000);
            }
		}   

        private void cmbTimeBase_KeyDown(object sender, KeyEventArgs e)
        {
        }

        public void InitializeControl(IDataSet dataSet)
        {
            this.dataSet = dataSet;

            // Both lists are emptied first, so a null data set leaves both drop-downs empty and
            // disabled.
            this.cmbTimeBase.Items.Clear();
            this.cmbSampleRate.Items.Clear();

            if (this.dataSet == null)
            {
                this.btnStart.Visible = true;
                this.btnStart.Enabled = false;
                this.cmbTimeBase.Enabled = false;
                this.cmbSampleRate.Enabled = false;
                return;
            }

            this.cmbTimeBase.Items.Clear();
			
            // Entries are returned in microseconds, within the bounds above.
            IList<double> timeBaseValidEntries = this.dataSet.TimingSpecifications.GetTimeBaseValidEntries(TIME_BASE_MIN_Microseconds, TIME_BASE_MAX_Microseconds);

			foreach (double timeBase in timeBaseValidEntries)
			{
				// An entry equal to 200 is left out of the list.
				if (timeBase == 200)
				{
					continue;
				}

			    // Example: 20000 µs gives val 20 and the label "20ms". 90000000 µs gives 90000 ms,
			    // which is 1 minute 30 seconds, labelled "90sec". Minutes are folded into seconds,
			    // but hours are not counted.
			    double val = timeBase / 1000;
			    TimeSpan timeSpan = TimeSpan.FromMilliseconds(val);
			    string msec = "";
			    if (timeSpan.Minutes != 0 || timeSpan.Seconds != 0)
			    {
			        msec = Convert.ToString((timeSpan.Minutes * 60) + timeSpan.Seconds, CultureSettings.RegionalSettings) + "sec";
			    }

			    if (timeSpan.Milliseconds != 0)
			    {
			        msec += timeSpan.Milliseconds.ToString(CultureSettings.RegionalSettings) + "ms";
			    }

			    ComboBoxItem elem = new ComboBoxItem(val, msec);
			    this.cmbTimeBase.Items.Add(elem);
			}

			this.cmbSampleRate.Items.Clear();
			// An entry labelled Max with value 10 sits at index 0, ahead of the queried entries.
			this.cmbSampleRate.Items.Add(new ComboBoxItem(10, Strings.Max));

			// Sample rates come from the same entry query with bounds 100 and 60000, and each
			// value is read as milliseconds for its label, e.g. 1500 gives "1sec500ms".
			IList<double> SampleRateValidEntries = this.dataSet.TimingSpecifications.GetTimeBaseValidEntries(100, 60000);

			foreach (double SampleRate in SampleRateValidEntries)
			{
				TimeSpan timeSpan = TimeSpan.FromMilliseconds(SampleRate);
				string msec = "";
				if (timeSpan.Minutes != 0 || timeSpan.Seconds != 0)
				{
					msec = Convert.ToString((timeSpan.Minutes * 60) + timeSpan.Seconds, CultureSettings.RegionalSettings) + "sec";
				}

				if (timeSpan.Milliseconds != 0)
				{
					msec += timeSpan.Milliseconds.ToString(CultureSettings.RegionalSettings) + "ms";
				}

				ComboBoxItem elem = new ComboBoxItem(SampleRate, msec);
				this.cmbSampleRate.Items.Add(elem);
			}

			// Both drop-downs are enabled before the type check, so a set that is neither online,
			// merged nor offline keeps both enabled.
			this.cmbTimeBase.Enabled = true;
            this.cmbSampleRate.Enabled = true;

			if (this.dataSet is OnlineDataSet)
            {
                this.lblSampleRate.Enabled = true;
                this.cmbSampleRate.Enabled = true;
                this.cmbSampleRate.BackColor = SystemColors.Window;
                this.lblSampleRateUnit.Enabled = true;
                this.btnStart.Visible = true;
                this.btnStop.Visible = true;
            }
            else if (this.dataSet is MergeDataSet || this.dataSet is OfflineDataSet)
            {
                // Merged and offline sets cannot change the sample rate or start logging, so those
                // controls are greyed out or hidden.
                this.lblSampleRate.Enabled = false;
                this.cmbSampleRate.Enabled = false;
                this.cmbSampleRate.BackColor = SystemColors.Control;
                this.lblSampleRateUnit.Enabled = false;
                this.btnStart.Visible = false;
                this.btnStop.Visible = false;
            }

            this.UpdateControl();
        }

        public void UpdateControl()
        {
            try
            {
                ComboBoxItem valueFound = null;
                foreach (ComboBoxItem item in this.cmbTimeBase.Items)
                {
                    // Specification microseconds divided by 1000 are compared exactly with item
                    // values in milliseconds, so a value with no equal item finds no match.
                    if (Convert.ToDouble(item.Value, CultureSettings.RegionalSettings) == (this.dataSet.TimingSpecifications.TimeBaseMicroseconds / 1000))
                    {
                        valueFound = item;
                        break;
                    }
                }

                if (valueFound == null)
                {
                    // With no match the last entry is selected. If the drop-down is enabled, the
                    // SelectedIndexChanged this raises writes that entry's value back into the
                    // specifications.
                    this.cmbTimeBase.SelectedIndex = this.cmbTimeBase.Items.Count - 1;
                }
                else
                {
                    this.cmbTimeBase.SelectedItem = valueFound;
                }

                valueFound = null;
                foreach (ComboBoxItem item in this.cmbSampleRate.Items)
                {
                    if (Convert.ToDouble(item.Value, CultureSettings.RegionalSettings) == (this.dataSet.TimingSpecifications.SampleRateMicroseconds / 1000))
                    {
                        valueFound = item;
                        break;
                    }
                }

                if (valueFound == null)
                {
                    this.cmbSampleRate.SelectedIndex = this.cmbSampleRate.Items.Count - 1;
                }
                else
                {
                    this.cmbSampleRate.SelectedItem = valueFound;
                }
            }
            catch
            {
                // A failure here is reported through the session's exception service, so
                // SetSession has to be called first.
                this.currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(Strings.ErrorTimeControlUpdate);
            }
        }

        /// <summary>
        /// session initialization
        /// </summary>
        /// <param name="session"></param>
        public void SetSession(ISession session)
        {
            if (session != null)
            {
                this.currentSession = session;
            }
        }
        #endregion Methods

        #region Events
        /// <summary>
        /// Raised by the start button; handlers receive a null sender and null arguments.
        /// </summary>
        public event EventHandler StartButtonClicked;
        #endregion Events

        private void cmbSampleRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbSampleRate.SelectedItem == null)
            {
                return;
            }

            if (this.cmbSampleRate.Enabled)
            {
                double sampleRateValue = Convert.ToDouble(((ComboBoxItem)this.cmbSampleRate.SelectedItem).Value, CultureSettings.RegionalSettings);

                if (this.dataSet.TimingSpecifications.SampleRateMicroseconds == (sampleRateValue * 1000))
                {
                    return;
                }

                // A running online logger is stopped before its sample rate changes.
                if (this.dataSet is OnlineDataSet)
                {
                    OnlineDataSet dataSet = this.dataSet as OnlineDataSet;
                    if (dataSet.IsMeasuring)
                    {
                        dataSet.StopDatalogger();
                    }
                }

                this.dataSet.TimingSpecifications.SampleRateMicroseconds = (sampleRateValue * 1000);
            }
        }

        private void cmbSampleRate_DropDown(object sender, EventArgs e)
        {
            // A warning is shown each time the list opens, before the user picks a value.
            MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm,Strings.WarningDeleteText, Strings.WarningDeleteCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void cmbSampleRate_KeyDown(object sender, KeyEventArgs e)
        {
            // No warning is shown when the key cannot move the selection, such as Up at the first
            // entry or Down at the last; every other key shows it.
            if (e.KeyValue == (int)Keys.PageUp || e.KeyValue == (int)Keys.Left || e.KeyValue == (int)Keys.Up)
            {
                if(cmbSampleRate.SelectedIndex == 0)
                {
                    return;
                }
            }

            if (e.KeyValue == (int)Keys.PageDown || e.KeyValue == (int)Keys.Right || e.KeyValue == (int)Keys.Down)
            {
                if (cmbSampleRate.SelectedIndex == cmbSampleRate.Items.Count - 1)
                {
                    return;
                }
            }

            MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.WarningDeleteText, Strings.WarningDeleteCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
