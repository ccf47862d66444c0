/*
 * A status bar control for the oscilloscope. It shows a general message, the oscilloscope status,
 * the test name, the cursor positions and a progress bar for the predicted recording time. The
 * cursor text updates itself through the PropertyChanged event of the assigned oscillogram. The
 * progress bar is advanced by a Windows Forms timer: StartRecordingTimePrediction starts it, the
 * Tick handler steps the bar until it reaches 100, and ResetRecordingTimePrediction stops and
 * hides it. CleanUp detaches the oscillogram and the timer handler and clears the references.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Common;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    public partial class StatusView : UserControl, IStatusView
    {
        private IOscillogram _oscillogram;

        public StatusView(IToolBase toolBase)
        {
            ToolBase = toolBase;
            InitializeComponent();
            // InitializeComponent has already set the default device image from ViewResources. The
            // environment's 16x16 image replaces it only if every link in this null-conditional
            // chain is present.
            var image = ToolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter()?.ResourceProvider?.DeviceImage16X16;
            if (image != null)
            {
                OscilloscopeStatusLabel.Image = image;
            }
        }

        public IToolBase ToolBase { get; private set; }

        #region IView implementation

        public IPresenter Presenter { get; set; }

        public bool IsReadOnly
        {
            // Read-only is the inverse of Enabled, so a read-only status bar is also disabled.
            get => !Enabled;
            set => Enabled = !value;
        }

        public void RefreshView()
        {
        }

        #endregion

        #region IStatusView implementation

        public IOscillogram Oscillogram
        {
            get => _oscillogram;
            set
            {
                // The handler is removed from the previous oscillogram before the swap, so an
                // oscillogram that is no longer shown cannot change the cursor label. Assigning
                // the same instance again removes and then re-adds the handler, so it stays
                // subscribed only once. Assigning null just detaches.
                if (_oscillogram is not null)
                {
                    _oscillogram.PropertyChanged -= Oscillogram_PropertyChanged;
                }

                _oscillogram = value;

                if (_oscillogram is not null)
                {
                    _oscillogram.PropertyChanged += Oscillogram_PropertyChanged;
                }
            }
        }

        public string OscilloscopeStatus
        {
            get => OscilloscopeStatusLabel.Text;
            set => OscilloscopeStatusLabel.Text = value;
        }

        /// <summary>
        /// Displays a general Message 
        /// </summary>
        public string Message
        {
            get => MessageTextLabel.Text;
            set
            {
                // A plain message always resets the background, which clears the yellow highlight
                // that SetMessage sets for the online state.
                MessageTextLabel.BackColor = SystemColors.ButtonFace;
                MessageTextLabel.Text = value;
            }
        }

        public string TestName
        {
            get => TestNameLabel.Text;
            set
            {
                TestNameLabel.BackColor = SystemColors.ButtonFace;
                TestNameLabel.Text = value;
            }
        }

        /// <summary>
        /// Displays a status or error messagetext
        /// This method shows the message for error Messages or changes in the CommunicationState (e.g. online/offline)
        /// </summary>
        /// <param name="messageText"></param>
        /// <param name="isOnline"></param>
        public void SetMessage(string messageText, bool isOnline)
        {
            // The background is yellow only when isOnline is true, and ButtonFace otherwise.
            MessageTextLabel.BackColor = isOnline ? Color.Yellow : SystemColors.ButtonFace;
            MessageTextLabel.Text = messageText;
        }

        public void ShowRecordingTimePrediction()
        {
            RecordTimePredictionProgressBar.Value = 0;
            RecordTimePredictionProgressBar.Visible = true;
            // Refresh repaints at once rather than waiting for the message loop, so the empty bar
            // appears even if the UI thread is busy next.
            Refresh();
        }

        public bool IsRecordingTimePredictionVisible => RecordTimePredictionProgressBar.Visible;

        public void StartRecordingTimePrediction(int milliSeconds)
        {
            // The bar starts at 10 and rises by 10 on each tick. For example, with 2000 ms the
            // interval is 200 ms, and nine ticks (1800 ms) bring the value to 100, where the Tick
            // handler stops the timer.
            RecordTimePredictionProgressBar.Value = 10;
            RecordTimePredictionProgressBar.Step = 10;
            RecordTimePredictionProgressBar.Visible = true;

            // For zero or negative times, only the interval is set and the timer is not started
            // here.
            if (milliSeconds <= 0)
            {
                RecordingProgressPredictionTimer.Interval = 10;
            }
            else
            {
                // Math.Max keeps the interval at least 1, because integer division of a time below
                // 10 ms gives 0. For example, 5 / 10 is 0, which becomes 1.
                RecordingProgressPredictionTimer.Interval = System.Math.Max(1, milliSeconds / 10);
                RecordingProgressPredictionTimer.Start();
            }
        }

        public void ResetRecordingTimePrediction()
        {
            // The timer is stopped before the bar is cleared, so no later tick can move the hidden
            // bar forward again.
            RecordingProgressPredictionTimer.Stop();
            RecordTimePredictionProgressBar.Value = 0;
            RecordTimePredictionProgressBar.Visible = false;
        }

        #endregion



        private void Oscillogram_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only cursor-related properties rebuild the label, and all other property changes are
            // ignored.
            switch (e.PropertyName)
            {
                case nameof(Oscillogram.CursorChannel):
                case nameof(Oscillogram.IsCursorVisible):
                case nameof(Oscillogram.Cursor1Index):
                case nameof(Oscillogram.Cursor2Index):
                    {
                        string unit = Oscillogram.GetCursorXUnit();
                        string c1 = Converter.ToString(Oscillogram.GetCursor1X()) + unit;
                        string c2 = Converter.ToString(Oscillogram.GetCursor2X()) + unit;
                        // The third value is the distance between the cursors, cursor 2 minus
                        // cursor 1, in the same X unit. It is negative when cursor 2 lies left of
                        // cursor 1.
                        string cResult = Converter.ToString(Oscillogram.GetCursor2X().Sub(Oscillogram.GetCursor1X())) + unit;
                        CultureInfo culture = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;
                        // The text is formatted with the environment's regional culture, and the
                        // label is emptied while the cursors are hidden.
                        CursorPositionStatusLabel.Text = Oscillogram.IsCursorVisible ? string.Format(culture, ViewResources.XPositionText, c1, c2, cResult) : string.Empty;
                    }
                    break;
                default:
                    break;
            }
        }

        private void RecordingProgressPredictionTimer_Tick(object sender, EventArgs e)
        {
            // Stepping and stopping are checked separately, so the tick that brings the value to
            // 100 also stops the timer.
            if (RecordTimePredictionProgressBar.Value < 100)
            {
                RecordTimePredictionProgressBar.PerformStep();
            }

            if (RecordTimePredictionProgressBar.Value >= 100)
            {
                RecordingProgressPredictionTimer.Stop();
            }
        }

        public void CleanUp()
        {
            // The presenter is cleaned up first, while the view still holds its references. Then
            // the oscillogram and timer handlers are detached and every reference is set to null.
            Presenter?.Cleanup();
            Oscillogram = null;
            RecordingProgressPredictionTimer.Tick -= RecordingProgressPredictionTimer_Tick;
            Presenter = null;
            ToolBase = null;
        }

        public void HideSafetyTestName()
        {
            TestNameLabel.Visible = false;
        }

        public void ShowSafetyTestName()
        {
            TestNameLabel.Visible = true;
        }
    }
}
