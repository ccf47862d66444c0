/*
 * Lets the user configure a math channel, either as two input channels combined by an arithmetic
 * operator or as an FFT with a window function, with a tab choosing between the two. Assigning
 * MathSignalSource copies its inputs, operator and window function into private-setter properties,
 * and each setter at once refreshes its combo box or tab. The source must therefore be assigned
 * before the view shows meaningful state. User selections in the combo boxes write straight to the
 * backing fields, which the getters then expose. The channel lists leave out the math channel
 * itself and any channel found in dependentChannelsDict, which holds the math channels that use it
 * as input.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    /// <summary>
    /// A channel-configuration view implementation based on Windows.Forms
    /// </summary>
    public class MathChannelConfigurationView : UserControl, IMathChannelConfigurationView
    {
        /// <summary>
        /// Highest WindowFunction value offered: the MathSignalSource setter adds one item for each
        /// value from 0 through 8 inclusive, nine entries.
        /// </summary>
        private const int LastWindowFunction = 8;

        /// <summary>
        /// Channel configuration view constructor
        /// </summary>
        public MathChannelConfigurationView(IToolBase toolBase)
        {
            // InitializeComponent must run before the two channel combo boxes are touched, because
            // it creates them.
            ToolBase = toolBase;
            InitializeComponent();
            ChannelAComboBox.InitializeColorDisplay();
            ChannelBComboBox.InitializeColorDisplay();
        }

        public IToolBase ToolBase { get; }

        /// <summary>
        /// presenter
        /// </summary>
        public Engineering.Oscilloscope.Contracts.Presenter.IPresenter Presenter { get; set; }

        /// <summary>
        /// GUI elements enable/disable status
        /// </summary>
        public bool IsReadOnly
        {
            // Reports the Enabled state of the channel A combo box. The setter writes the same
            // value to all four combo boxes, so they stay in step as long as only this setter
            // changes them.
            get { return ChannelAComboBox.Enabled; }
            set
            {
                ChannelAComboBox.Enabled = value;
                ChannelBComboBox.Enabled = value;
                OperatorComboBox.Enabled = value;
                WindowFunctionComboBox.Enabled = value;
            }
        }

        /// <summary>
        /// Updates the graphic presentation of a view
        /// </summary>
        public void RefreshView()
        {
            // Refreshes the channel lists, then the operator (which also picks the tab), then the
            // window-function selection. Each step reads only its own backing field.
            RefreshChannelA();
            RefreshChannelB();
            RefreshOperator();
            RefreshWindowFunction();
        }

        /// <summary>
        /// Maps channel numbers to source names of math channels that use the edited math channel
        /// as input, directly or through other math channels. recursiveFillChannelDict fills it,
        /// and both channel refresh methods read it to drop those channels from their lists.
        /// </summary>
        Dictionary<int, string> dependentChannelsDict = new Dictionary<int, string>();
        /// <summary>
        /// Walks the channels of the edited channel's oscillogram. For each math channel whose A or
        /// B input has the same signal source as the given channel, it first recurses into that
        /// math channel and then records it. Example: if channel 5 computes 1+2 and channel 6
        /// computes 5*3, calling this for channel 5 records 6 and then looks for users of 6. A null
        /// channel ends the recursion.
        /// </summary>
        private void recursiveFillChannelDict(IChannel channel)
        {
            if (channel == null) return;

            var signalSource = channel.SignalSource;
            var channels = MathSignalSource.ParentChannel.ParentOscillogram.Channels;
            foreach (var c in channels)
            {
                var mathSignal = c.SignalSource as IMathSignalSource;
                if (mathSignal == null) continue;    // only math channels can depend on other channels

                // The A input is checked first. A match records the channel, and continue skips
                // the B check, so a channel using the source on both inputs is handled once.
                if (mathSignal.ChannelA != null && mathSignal.ChannelA.SignalSource != null && mathSignal.ChannelA.SignalSource == signalSource)
                {
                    recursiveFillChannelDict(c);
                    dependentChannelsDict[(int)c.Number] = c.SignalSource.Name;
                    continue;
                }

                if (mathSignal.ChannelB != null && mathSignal.ChannelB.SignalSource != null && mathSignal.ChannelB.SignalSource == signalSource)
                {
                    recursiveFillChannelDict(c);
                    dependentChannelsDict[(int)c.Number] = c.SignalSource.Name;
                    continue;
                }
            }
        }

        /// <summary>
        /// refresh channel A
        /// </summary>
        private void RefreshChannelA()
        {
            // The list is rebuilt from scratch each time, so the current selection is reapplied
            // below by matching ChannelA.
            ChannelAComboBox.Items.Clear();
            ComboBoxColorItem<IChannel> selectedItem = null;
            var channels = MathSignalSource.ParentChannel.ParentOscillogram.Channels;

            // Must run before the loop, because the loop filters on dependentChannelsDict.
            recursiveFillChannelDict(mathSignalSource.ParentChannel); // search for Mathsignal-channel which use
                                                                      // current mathsignal channel as input
                                                                      // to avoid circular math references

            foreach (var channel in channels)
            {
                // Skips channels without a signal source and the math channel being edited, so it
                // cannot be its own input.
                if (channel.SignalSource != null && MathSignalSource.ParentChannel.Number != channel.Number)
                {
                    if (dependentChannelsDict.ContainsKey((int)channel.Number))
                        continue;

                    // Item text is number, colon and source name: channel 3 with source U1 shows
                    // as "3: U1". The channel's ARGB value becomes the item color.
                    var channelItem = new ComboBoxColorItem<IChannel>(channel,
                        channel.Number + ": " + channel.SignalSource.Name, System.Drawing.Color.FromArgb(channel.Color));
                    if (channel == ChannelA)
                    {
                        selectedItem = channelItem;
                    }
                    ChannelAComboBox.Items.Add(channelItem);
                }
            }

            // Prefers the item for the current ChannelA. If that channel was filtered out or is
            // null, the first item is chosen, and an empty list leaves nothing selected. Setting
            // SelectedItem raises SelectedIndexChanged, which writes the chosen item's channel
            // into channelA.
            if (selectedItem != null)
                ChannelAComboBox.SelectedItem = selectedItem;
            else if (ChannelAComboBox.Items.Count > 0)
                ChannelAComboBox.SelectedItem = ChannelAComboBox.Items[0];
        }

        /// <summary>
        /// refresh channel B
        /// </summary>
        private void RefreshChannelB()
        {
            // Same filtering and item layout as RefreshChannelA, applied to the B combo box and
            // matched against ChannelB.
            ChannelBComboBox.Items.Clear();
            ComboBoxColorItem<IChannel> selectedItem = null;
            var channels = MathSignalSource.ParentChannel.ParentOscillogram.Channels;

            recursiveFillChannelDict(mathSignalSource.ParentChannel); // search for Mathsignal-channel which use
                                                                      // current mathsignal channel as input
                                                                      // to avoid circular math references

            foreach (var channel in channels)
            {
                if (channel.SignalSource != null && MathSignalSource.ParentChannel.Number != channel.Number)
                {
                    if (dependentChannelsDict.ContainsKey((int)channel.Number))
                        continue;

                    var channelItem = new ComboBoxColorItem<IChannel>(channel,
                        channel.Number + ": " + channel.SignalSource.Name, System.Drawing.Color.FromArgb(channel.Color));
                    if (channel == ChannelB)
                    {
                        selectedItem = channelItem;
                    }
                    ChannelBComboBox.Items.Add(channelItem);
                }
            }

            if (selectedItem != null)
                ChannelBComboBox.SelectedItem = selectedItem;
            else if (ChannelAComboBox.Items.Count > 0)
                ChannelBComboBox.SelectedItem = ChannelBComboBox.Items[0];
        }

        /// <summary>
        /// Maps Operator to a combo index and a tab. Add, Substract, Multiply and Divide select
        /// indices 0 to 3 on the combined-channels tab, while Fft only selects the FFT tab.
        /// Changing the tab raises TabControl_Selected, which sets Operator and so calls back here.
        /// isRefreshingOperator makes that nested call return at once.
        /// </summary>
        private void RefreshOperator()
        {
            if (isRefreshingOperator)
                return;

            isRefreshingOperator = true;

            // finally clears the flag even if an event handler throws, so later refreshes are not
            // suppressed.
            try
            {
                switch (Operator)
                {
                    case MathOperator.Add:
                        OperatorComboBox.SelectedIndex = 0;
                        TabControl.SelectedTab = combinedChannelsTabPage;
                        break;

                    case MathOperator.Substract:
                        OperatorComboBox.SelectedIndex = 1;
                        TabControl.SelectedTab = combinedChannelsTabPage;
                        break;

                    case MathOperator.Multiply:
                        OperatorComboBox.SelectedIndex = 2;
                        TabControl.SelectedTab = combinedChannelsTabPage;
                        break;

                    case MathOperator.Divide:
                        OperatorComboBox.SelectedIndex = 3;
                        TabControl.SelectedTab = combinedChannelsTabPage;
                        break;

                    case MathOperator.Fft:
                        TabControl.SelectedTab = fftTabPage;
                        break;
                }
            }
            finally
            {
                isRefreshingOperator = false;
            }
        }

        /// <summary>
        /// Selects the combo item whose value equals windowFunction. If no item matches, as before
        /// MathSignalSource has filled the list, the selection is left as it is. The flag blocks
        /// re-entry the same way as in RefreshOperator.
        /// </summary>
        private void RefreshWindowFunction()
        {
            if (isRefreshingWindowFunction)
                return;

            isRefreshingWindowFunction = true;

            try
            {
                foreach (ComboBoxImageItem<WindowFunction> comboItem in WindowFunctionComboBox.Items)
                {
                    if (comboItem.Value == windowFunction)
                    {
                        WindowFunctionComboBox.SelectedItem = comboItem;
                        break;
                    }
                }
            }
            finally
            {
                isRefreshingWindowFunction = false;
            }
        }

        #region IPopupDialogView Members
        /// <summary>
        /// Exposes the control's size to the popup dialog through explicit interface members.
        /// </summary>
        int IPopupDialogView.Width { get { return Width; } }
        int IPopupDialogView.Height { get { return Height; } }
        #endregion

        #region IMathChannelConfigurationView Members

        public IViewContainerPopupDialog ParentDialog { get; set; }
        public bool IsReloadable
        {
            get { return false; }
        }
        public void Reload() { }
        public void SetDefaultFocus() { }
        public void Close()
        {
        }

        IMathSignalSource mathSignalSource;
        public IMathSignalSource MathSignalSource
        {
            get { return mathSignalSource; }
            // The field is stored first because the ChannelA and ChannelB setters rebuild lists
            // that read MathSignalSource.ParentChannel. A null value is stored but leaves the UI
            // untouched.
            set
            {
                mathSignalSource = value;
                if (value == null) return;
                ChannelA = mathSignalSource.ChannelA;
                ChannelB = mathSignalSource.ChannelB;
                Operator = mathSignalSource.Operator;
                // Window-function items must exist before WindowFunction is set, since
                // RefreshWindowFunction can only select an existing item. One item is added per
                // enum value from 0 to LastWindowFunction.
                for (WindowFunction windowFunction = 0; (int)windowFunction <= LastWindowFunction; windowFunction++)
                {
                    WindowFunctionComboBox.Items.Add(new ComboBoxImageItem<WindowFunction>(windowFunction,
                        MathSignalSource.GetWindowFunctionName(windowFunction)));
                }

                WindowFunction = mathSignalSource.WindowFunction;
            }
        }

        IChannel channelA;
        public IChannel ChannelA
        {
            get { return channelA; }
            // Only the MathSignalSource setter assigns this property, and each assignment rebuilds
            // the channel A list.
            private set
            {
                channelA = value;
                RefreshChannelA();
            }
        }

        IChannel channelB;
        public IChannel ChannelB
        {
            get { return channelB; }
            private set
            {
                channelB = value;
                RefreshChannelB();
            }
        }


        MathOperator _operator;
        /// <summary>
        /// The tab handler reads this value when the combined-channels tab is selected, to choose
        /// that tab's operator.
        /// </summary>
        MathOperator backupOperator;
        /// <summary>
        /// Re-entry guards for RefreshOperator and RefreshWindowFunction.
        /// </summary>
        bool isRefreshingOperator;
        bool isRefreshingWindowFunction;

        public MathOperator Operator
        {
            get { return _operator; }
            // Sets both _operator and backupOperator before refreshing, so right after this setter
            // the backup equals the current operator.
            private set
            {
                _operator = value;
                backupOperator = value;
                RefreshOperator();
            }
        }

        WindowFunction windowFunction;

        public WindowFunction WindowFunction
        {
            get { return windowFunction; }
            private set
            {
                windowFunction = value;
                RefreshWindowFunction();
            }
        }

        #endregion

        #region UI event hendler

        /// <summary>
        ///     when Engineering Oscillogram SignalSource selected
        /// </summary>
        private void ChannelAComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes the field, not the ChannelA property, because the setter would rebuild the
            // list inside its own selection event. With no selection, channelA becomes null.
            if (ChannelAComboBox.SelectedItem == null)
            {
                channelA = null;
                return;
            }

            channelA = ((ComboBoxColorItem<IChannel>)ChannelAComboBox.SelectedItem).Value;
        }

        /// <summary>
        /// when Engineering Oscillogram SignalSource selected
        /// </summary>
        private void ChannelBComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same as for channel A: a direct field write, and null when nothing is selected.
            if (ChannelBComboBox.SelectedItem == null)
            {
                channelB = null;
                return;
            }

            channelB = ((ComboBoxColorItem<IChannel>)ChannelBComboBox.SelectedItem).Value;
        }

        /// <summary>
        /// when Operator selected
        /// </summary>
        private void OperatorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indices 0 to 3 follow the same order as RefreshOperator. Any other index, such as -1
            // with no selection, leaves _operator unchanged. Fft is never set here; only selecting
            // the FFT tab sets it.
            switch (OperatorComboBox.SelectedIndex)
            {
                case 0:
                    _operator = MathOperator.Add;
                    break;

                case 1:
                    _operator = MathOperator.Substract;
                    break;

                case 2:
                    _operator = MathOperator.Multiply;
                    break;

                case 3:
                    _operator = MathOperator.Divide;
                    break;
            }
        }

        /// <summary>
        /// Switching tabs changes the operator. The combined tab takes backupOperator; the FFT tab
        /// saves the current operator and then sets Fft.
        /// </summary>
        private void TabControl_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == combinedChannelsTabPage)
            {
                // A backed-up Fft is replaced by Add, so the combined tab always holds one of the
                // four arithmetic operators.
                Operator = backupOperator == MathOperator.Fft ? MathOperator.Add : backupOperator;
            }
            else
            {
                backupOperator = Operator;
                Operator = MathOperator.Fft;
            }
        }

        private void WindowFunctionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (WindowFunctionComboBox.SelectedItem == null)
            {
                // With no selection, the window function falls back to Rectangle.
                windowFunction = WindowFunction.Rectangle;
                return;
            }

            windowFunction = ((ComboBoxImageItem<WindowFunction>)WindowFunctionComboBox.SelectedItem).Value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Forwards cleanup to both channel combo boxes, the same two the constructor set up for
        /// color display.
        /// </summary>
        public void CleanUp()
        {
            ChannelAComboBox.CleanUp();
            ChannelBComboBox.CleanUp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        ///     initialise UI
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MathChannelConfigurationView));
            this.ChannelALabel = new System.Windows.Forms.Label();
            this.ChannelBLabel = new System.Windows.Forms.Label();
            this.ChannelAComboBox = new System.Windows.Forms.ComboBox();
            this.ChannelBComboBox = new System.Windows.Forms.ComboBox();
            this.OperatorComboBox = new System.Windows.Forms.ComboBox();
            this.OperatorLabel = new System.Windows.Forms.Label();
            this.SimpleOperatorPanel = new System.Windows.Forms.Panel();
            this.TabControl = new System.Windows.Forms.TabControl();
            this.combinedChannelsTabPage = new System.Windows.Forms.TabPage();
            this.fftTabPage = new System.Windows.Forms.TabPage();
            this.FftPanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.WindowFunctionComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SimpleOperatorPanel.SuspendLayout();
            this.TabControl.SuspendLayout();
            this.combinedChannelsTabPage.SuspendLayout();
            this.fftTabPage.SuspendLayout();
            this.FftPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ChannelALabel
            // 
            resources.ApplyResources(this.ChannelALabel, "ChannelALabel");
            this.ChannelALabel.BackColor = System.Drawing.Color.Transparent;
            this.ChannelALabel.Name = "ChannelALabel";
            // 
            // ChannelBLabel
            // 
            resources.ApplyResources(this.ChannelBLabel, "ChannelBLabel");
            this.ChannelBLabel.Name = "ChannelBLabel";
            // 
            // ChannelAComboBox
            // 
            resources.ApplyResources(this.ChannelAComboBox, "ChannelAComboBox");
            this.ChannelAComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ChannelAComboBox.FormattingEnabled = true;
            this.ChannelAComboBox.Name = "ChannelAComboBox";
            this.ChannelAComboBox.SelectedIndexChanged += new System.EventHandler(this.ChannelAComboBox_SelectedIndexChanged);
            // 
            // ChannelBComboBox
            // 
            resources.ApplyResources(this.ChannelBComboBox, "ChannelBComboBox");
            this.ChannelBComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ChannelBComboBox.FormattingEnabled = true;
            this.ChannelBComboBox.Name = "ChannelBComboBox";
            this.ChannelBComboBox.SelectedIndexChanged += new System.EventHandler(this.ChannelBComboBox_SelectedIndexChanged);
            // 
            // OperatorComboBox
            // 
            resources.ApplyResources(this.OperatorComboBox, "OperatorComboBox");
            this.OperatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.OperatorComboBox.FormattingEnabled = true;
            this.OperatorComboBox.Items.AddRange(new object[] {
            resources.GetString("OperatorComboBox.Items"),
            resources.GetString("OperatorComboBox.Items1"),
            resources.GetString("OperatorComboBox.Items2"),
            resources.GetString("OperatorComboBox.Items3")});
            this.OperatorComboBox.Name = "OperatorComboBox";
            this.OperatorComboBox.SelectedIndexChanged += new System.EventHandler(this.OperatorComboBox_SelectedIndexChanged);
            // 
            // OperatorLabel
            // 
            resources.ApplyResources(this.OperatorLabel, "OperatorLabel");
            this.OperatorLabel.Name = "OperatorLabel";
            // 
            // SimpleOperatorPanel
            // 
            this.SimpleOperatorPanel.Controls.Add(this.ChannelALabel);
            this.SimpleOperatorPanel.Controls.Add(this.OperatorLabel);
            this.SimpleOperatorPanel.Controls.Add(this.ChannelBLabel);
            this.SimpleOperatorPanel.Controls.Add(this.OperatorComboBox);
            this.SimpleOperatorPanel.Controls.Add(this.ChannelBComboBox);
            resources.ApplyResources(this.SimpleOperatorPanel, "SimpleOperatorPanel");
            this.SimpleOperatorPanel.Name = "SimpleOperatorPanel";
            // 
            // TabControl
            // 
            this.TabControl.Controls.Add(this.combinedChannelsTabPage);
            this.TabControl.Controls.Add(this.fftTabPage);
            resources.ApplyResources(this.TabControl, "TabControl");
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.TabControl_Selected);
            // 
            // combinedChannelsTabPage
            // 
            this.combinedChannelsTabPage.Controls.Add(this.SimpleOperatorPanel);
            resources.ApplyResources(this.combinedChannelsTabPage, "combinedChannelsTabPage");
            this.combinedChannelsTabPage.Name = "combinedChannelsTabPage";
            this.combinedChannelsTabPage.UseVisualStyleBackColor = true;
            // 
            // fftTabPage
            // 
            this.fftTabPage.Controls.Add(this.FftPanel);
            resources.ApplyResources(this.fftTabPage, "fftTabPage");
            this.fftTabPage.Name = "fftTabPage";
            this.fftTabPage.UseVisualStyleBackColor = true;
            // 
            // FftPanel
            // 
            this.FftPanel.Controls.Add(this.label2);
            this.FftPanel.Controls.Add(this.WindowFunctionComboBox);
            this.FftPanel.Controls.Add(this.label1);
            resources.ApplyResources(this.FftPanel, "FftPanel");
            this.FftPanel.Name = "FftPanel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Name = "label2";
            // 
            // WindowFunctionComboBox
            // 
            resources.ApplyResources(this.WindowFunctionComboBox, "WindowFunctionComboBox");
            this.WindowFunctionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WindowFunctionComboBox.FormattingEnabled = true;
            this.WindowFunctionComboBox.Name = "WindowFunctionComboBox";
            this.WindowFunctionComboBox.SelectedIndexChanged += new System.EventHandler(this.WindowFunctionComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.ChannelAComboBox);
            this.Controls.Add(this.TabControl);
            this.Name = "MathChannelConfigurationView";
            this.SimpleOperatorPanel.ResumeLayout(false);
            this.SimpleOperatorPanel.PerformLayout();
            this.TabControl.ResumeLayout(false);
            this.combinedChannelsTabPage.ResumeLayout(false);
            this.fftTabPage.ResumeLayout(false);
            this.FftPanel.ResumeLayout(false);
            this.FftPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label ChannelALabel;
        private System.Windows.Forms.Label ChannelBLabel;
        /// <summary>
        /// Unlike the B and operator combo boxes, this one is added to the user control itself
        /// rather than to SimpleOperatorPanel, so it lies outside the tab pages.
        /// </summary>
        private System.Windows.Forms.ComboBox ChannelAComboBox;
        private System.Windows.Forms.ComboBox ChannelBComboBox;
        private System.Windows.Forms.ComboBox OperatorComboBox;
        private System.Windows.Forms.Label OperatorLabel;
        private System.Windows.Forms.Panel SimpleOperatorPanel;
        /// <summary>
        /// Holds the combined-channels and FFT pages; its Selected event drives the operator
        /// choice.
        /// </summary>
        private System.Windows.Forms.TabControl TabControl;
        private System.Windows.Forms.TabPage combinedChannelsTabPage;
        private System.Windows.Forms.TabPage fftTabPage;
        private System.Windows.Forms.Panel FftPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox WindowFunctionComboBox;

        #endregion
    }
}
