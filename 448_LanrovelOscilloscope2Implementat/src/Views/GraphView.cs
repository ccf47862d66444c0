/*
 * Shows a list of oscillograms as tabs and draws the channels of the selected one as curves on an
 * embedded chart, together with cursors, a trigger marker and zoom scroll bars. There is a single
 * trend panel, and it is moved into whichever tab is selected. Selecting a tab sets the list's
 * selected oscillogram and rebinds Oscillogram, which moves the channel and oscillogram event
 * subscriptions and redraws. Model change events lead to DrawCurve, which rebuilds one chart
 * series from the recorded values, and then to TrendViewControl_PostDrawCurves, which repaints the
 * cursors and the trigger marker. The zoom range is stored in the oscillogram's
 * ZoomXMin..ZoomYMax, and boolean flags keep the chart-to-model and model-to-chart copies and the
 * scroll bar updates from re-entering each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    /// <summary>
    /// Class representing the graph view
    /// </summary>
    public sealed class GraphView : UserControl, IGraphView
    {
        #region Fields

        /// <summary>
        /// The tab page that currently holds PanelTrendControl; the panel has to be removed from
        /// this tab before it can be added to another one.
        /// </summary>
        private TabPage trendViewHost;

        /// <summary>
        /// Backing field for Oscillograms; the setter moves the added, removed and selected
        /// handlers, so assign through the property.
        /// </summary>
        private IOscillogramList oscillograms;

        /// <summary>
        /// True while TabControl_Selected pushes a tab choice into the model; the
        /// OscillogramSelected handler and nested Selected calls then return, so the selection is
        /// not echoed back.
        /// </summary>
        private bool updatingViewToModel;

        /// <summary>
        /// Chart that holds curves, cursors and axes; XMin, XMax, YMin and YMax of this view read
        /// and write straight through to it.
        /// </summary>
        private OscilloscopeGraphView_WinForm chart;

        /// <summary>
        /// Backing field for Oscillogram; the setter moves event subscriptions, so assign through
        /// the property except where the getter is meant.
        /// </summary>
        private IOscillogram oscillogram;

        /// <summary>
        /// Re-entry guard for DrawCurve: a nested call made while a curve is being built returns at
        /// once without drawing.
        /// </summary>
        private bool isDrawCurveEntered;

        /// <summary>
        /// True while UpdateHorizontalScrollBar writes bar values; UpdateHorizontalViewPosition
        /// then returns, so the bar's ValueChanged does not move the axis back.
        /// </summary>
        private bool isUpdatingViewToHorizontalScrollBar;

        /// <summary>
        /// Vertical counterpart: UpdateVerticalViewPosition returns while UpdateVerticalScrollBar
        /// writes the bar.
        /// </summary>
        private bool isUpdatingViewToVerticalScrollBar;

        /// <summary>
        /// Set by ResetScrollBars; both ValueChanged handlers ignore bar changes while it is true.
        /// </summary>
        private bool isUpdatingScrollBars;

        /// <summary>
        /// Guards ResetHorizontalScrollBar against re-entry.
        /// </summary>
        private bool isUpdatingHorizontalScrollBar;

        /// <summary>
        /// True while the stored zoom range is copied onto the chart; ReadVisibleViewRangeFromView
        /// then returns, so the copy is not read straight back.
        /// </summary>
        private bool isWritingVisibleViewRangeToView;

        /// <summary>
        /// True while the chart range is copied into the oscillogram; WriteVisibleViewRangeToView
        /// then returns.
        /// </summary>
        private bool isReadingVisibleViewRangeFromView;

        /// <summary>
        /// Last value applied through IsHorizontalScrollBarVisible; IsScrollBarVisible also keeps
        /// the horizontal panel shown while it is true.
        /// </summary>
        private bool isHorizontalScrollBarVisible;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel PanelTrendControl;

        private System.Windows.Forms.HScrollBar HorizontalScrollBar;

        private System.Windows.Forms.VScrollBar VerticalScrollBar;

        private System.Windows.Forms.Panel HorizontalScrollBarPanel;

        private System.Windows.Forms.Panel PaddingPanel;

        private System.Windows.Forms.Panel VerticalScrollBarPanel;

        private System.Windows.Forms.TabControl TabControl;

        private System.Windows.Forms.TabPage tabPage1;

        private System.Windows.Forms.Panel MainPanel;

        private System.Windows.Forms.Button TabPageCloseButton;

        /// <summary>
        /// Scroll factors per oscillogram, created on first use by ViewInfo, so switching tabs does
        /// not mix up the factors of different oscillograms.
        /// </summary>
        private readonly Dictionary<IOscillogram, OscillogramViewInfo> viewInfo = new Dictionary<IOscillogram, OscillogramViewInfo>();

        #endregion Fields

        #region Construtor

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphView"/> class.
        /// </summary>
        /// <param name="toolBase">The oscilloscope's tool base</param>
        public GraphView(IToolBase toolBase)
        {
            // Everything below reads the tool base's oscillogram list, so a null argument is
            // rejected before any control is built.
            if (toolBase ==  null)
            {
                throw new ArgumentNullException("toolBase");
            }

            // Creates PanelTrendControl, the tabs and the scroll bars that the following steps
            // use.
            InitializeComponent();

            ToolBase = toolBase;

            // The chart is created here, docked to fill the trend panel, and hooked so that ruler
            // drags and mouse zooms reach this view.
            this.chart = new OscilloscopeGraphView_WinForm();
            this.chart.OnRulerPositionChange += new OscilloscopeGraphView_WinForm.RulerPositionChange(this.Cursor_OnRulerPositionChanged);
            this.chart.OnVerticalZoom += this.Chart_OnVerticalZoom;
            this.chart.OnHorizontalZoom += this.Chart_OnHorizontalZoom;
            this.chart.Dock = DockStyle.Fill;
            PanelTrendControl.Controls.Add(this.chart);

            // The designer tab holds the panel at first; ReloadTabPages, run by the Oscillograms
            // setter below, removes the panel from it before clearing all tabs.
            trendViewHost = tabPage1;

            this.PaddingPanel.BackColor = SystemColors.Control;

            // Order matters: the list setter rebuilds the tabs and hooks list events, then
            // Oscillogram is bound to the list's selection, which hooks channel events and draws.
            this.Oscillograms = toolBase.Oscillograms;

            this.Oscillogram = Oscillograms.SelectedOscillogram;
        }

        /// <summary>
        /// After a zoom made on the chart, the bar is refitted to the new axis range and that range
        /// is stored back into the oscillogram.
        /// </summary>
        private void Chart_OnHorizontalZoom()
        {
            this.UpdateHorizontalScrollBar();
            this.ReadVisibleViewRangeFromView();
        }

        /// <summary>
        /// Same as the horizontal case, but for the Y axis and the vertical bar.
        /// </summary>
        private void Chart_OnVerticalZoom()
        {
            this.UpdateVerticalScrollBar();
            this.ReadVisibleViewRangeFromView();
        }

        /// <summary>
        /// xValue is the chart x of the dragged ruler; it is snapped to a sample index of the
        /// active cursor, and the horizontal cursor lines move to the y values of the new samples.
        /// </summary>
        private void Cursor_OnRulerPositionChanged(double xValue)
        {
            this.SetRulerGridScaleXPosition(xValue);

            this.PaintHorizontalCursorLine();
        }

        /// <summary>
        /// private class for the view info
        /// </summary>
        private class OscillogramViewInfo
        {
            /// <summary>
            /// X factor
            /// </summary>
            public double XFactor;

            /// <summary>
            /// Y factor
            /// </summary>
            public double YFactor;
        }

        #endregion Construtor

        #region Properties

        /// <summary>
        /// Gets or sets the presenter.
        /// </summary>
        /// <date>12.07.2019</date>
        public IPresenter Presenter
        {
            get;

            set;
        }

        /// <summary>
        /// private property for view info
        /// </summary>
        private OscillogramViewInfo ViewInfo
        {
            // Returns null when no oscillogram is bound; otherwise it adds an entry the first
            // time, so each oscillogram keeps its own X and Y factors.
            get
            {
                if (this.Oscillogram == null)
                {
                    return null;
                }

                if (!this.viewInfo.ContainsKey(this.Oscillogram))
                {
                    this.viewInfo.Add(this.Oscillogram, new OscillogramViewInfo());
                }

                return this.viewInfo[this.Oscillogram];
            }
        }

        #endregion Properties


        #region IGraphView Members

        /// <model>
        /// <![CDATA[The <i>Oscillogram</i> displayed by this console</i>.]]>
        /// </model>
        public IOscillogram Oscillogram
        {
            get
            {
                return this.oscillogram;
            }

            // Handlers are removed from the old oscillogram before the field changes, because the
            // getter reads the field; a new delegate of the same target and method compares equal,
            // so the -= takes effect.
            private set
            {
                if (Oscillogram != null)
                {
                    foreach (IChannel channel in Oscillogram.Channels)
                    {
                        channel.PropertyChanged -= new PropertyChangedEventHandler(Channel_PropertyChanged);
                    }

                    Oscillogram.Channels.ChannelSignalSourceChanged -= Channels_ChannelSignalSourceChanged;
                    Oscillogram.Channels.ChannelAdded -= Channels_ChannelAdded;
                    Oscillogram.Channels.ChannelRemoved -= Channels_ChannelRemoved;
                    Oscillogram.PropertyChanged -= new PropertyChangedEventHandler(this.Oscillogram_PropertyChanged);
                }

                // A null value stops here, with the old subscriptions already removed; Dispose and
                // CleanUp use this to detach from the model.
                oscillogram = value;

                if (Oscillogram == null)
                {
                    return;
                }

                IsZoomingActive = Oscillogram.IsZoomingActive;
                // The chart axes and scroll bars take the new oscillogram's stored zoom range
                // before its channels are drawn.
                this.WriteVisibleViewRangeToView();

                // Each current channel is hooked here; channels added later are hooked in
                // Channels_ChannelAdded.
                foreach (IChannel channel in Oscillogram.Channels)
                {
                    channel.PropertyChanged += new PropertyChangedEventHandler(Channel_PropertyChanged);
                }

                Oscillogram.Channels.ChannelSignalSourceChanged += Channels_ChannelSignalSourceChanged;
                Oscillogram.Channels.ChannelAdded += Channels_ChannelAdded;
                Oscillogram.Channels.ChannelRemoved += Channels_ChannelRemoved;
                Oscillogram.PropertyChanged += new PropertyChangedEventHandler(Oscillogram_PropertyChanged);

                // Rebuilds every series of the new oscillogram.
                this.RefreshView();
            }
        }

        /// <model>
        /// <![CDATA[The <i>OscillogramList</i> displayed by this console</i>.]]>
        /// </model>
        public IOscillogramList Oscillograms
        {
            get
            {
                return this.oscillograms;
            }

            set
            {
                // Old list handlers go first, then the tabs are rebuilt from the new list and its
                // handlers added; a null list leaves no tabs and no handlers.
                UnregisterEvents();
                oscillograms = value;
                ReloadTabPages();
                RegisterEvents();
            }
        }

        /// <summary>
        /// Redraws one curve and repaints the cursors; DrawCurve ignores channels that do not
        /// belong to the current oscillogram.
        /// </summary>
        public void RefreshView(IChannel channel)
        {
            if (channel == null)
            {
                return;
            }

            this.DrawCurve(channel, true);

            this.TrendViewControl_PostDrawCurves();
        }

        public bool IsZoomingActive
        {
            get
            {
                // Reads through to the bound oscillogram, so it needs Oscillogram to be set.
                return Oscillogram.IsZoomingActive;
            }

            set
            {
                // Switching zoom rewrites the axes from the stored range, shows or hides the
                // scroll bars, and resets both bars to their default 0..100 state before the
                // cursors are repainted.
                if (value == IsZoomingActive)
                {
                    return;
                }

                Oscillogram.IsZoomingActive = value;
                this.WriteVisibleViewRangeToView();
                this.ResetScrollBars();

                this.TrendViewControl_PostDrawCurves();
            }
        }
        public double XMin
        {
            // The axis limits live on the chart; WriteVisibleViewRangeToView sets them from the
            // oscillogram and ReadVisibleViewRangeFromView copies them back.
            get { return this.chart.XMin; }
            set { this.chart.XMin = value; }
        }
        public double XMax
        {
            get { return this.chart.XMax; }
            set { this.chart.XMax = value; }
        }
        public double YMin
        {
            get { return this.chart.YMin; }
            set { this.chart.YMin = value; }
        }
        public double YMax
        {
            get { return this.chart.YMax; }
            set { this.chart.YMax = value; }
        }
        /// <model>
        /// <![CDATA[The <i>picture</i> currently displayed by the <i>console</i>.]]>
        /// </model>
        public object Picture
        {
            get
            {
                // Returns whatever the chart renders as its picture, typed as object.
                return this.chart.Picture();
            }
        }

        /// <interfaceOperation>
        /// <![CDATA[Prints the <i>Oscilloscope</i> to the specified <i>device context</i> restricted by the specified <i>region</i>.]]>
        /// </interfaceOperation>
        /// <param name="dc">
        /// <![CDATA[A <i>device context</i> to print the <i>Oscilloscope</i> to.        ]]>
        /// </param>
        /// <param name="x">
        /// <![CDATA[The upper left corner <i>X-ordinate</i> of the <i>printing region</i>.
        ///
        ///     This value is measured in <a>Logical units</a>.]]>
        /// </param>
        /// <param name="y">
        /// <![CDATA[The upper left corner <i>Y-ordinate</i> of the <i>printing region</i>.
        ///
        ///     This value is measured in <a>Logical units</a>.]]>
        /// </param>
        /// <param name="width">
        /// <![CDATA[The width of the <i>printing region</i>.
        ///
        ///     This value is measured in <a>Logical units</a>.]]>
        /// </param>
        /// <param name="height">
        /// <![CDATA[The height of the <i>printing region</i>.
        ///
        ///     This value is measured in <a>Logical units</a>.]]>
        /// </param>
        public void PrintGraph(IntPtr dc, int x, int y, int width, int height)
        {
            // Printing is done by the chart into the given device context and region.
            this.chart.Print(dc, x, y, width, height);
        }
        #region AutoScale

        /// <interfaceOperation>
        /// <![CDATA[Normalizes the <i>scaling values</i> of the <i>Displayed curves</i>.]]>
        /// </interfaceOperation>
        /// <updates>
        /// <![CDATA[The <i>curve scaling values</i> for each of the <i>Displayed curves</i>.]]>
        /// </updates>
        public void AutoScale()
        {
            // Delegated to the tool base for the current oscillogram; this view changes no state
            // here.
            this.ToolBase.AutoScale(this.Oscillogram);
        }

        #endregion AutoScale
        #region SetAllToZero

        /// <interfaceOperation>
        /// <![CDATA[<p class="dynamicCircleAction">Sets the <i>curve position</i> and <i>curve offset</i> of the <i>Displayed curves</i> (for all trends) to {0.0}.</p>]]>
        /// </interfaceOperation>
        /// <updates>
        /// <![CDATA[<p class="dynamicCirclePreConditionPlusEffect">If this <i>console</i> is <i>write able</i>:</p>
        /// <p class="dynamicCirclePreCondition">The <i>curve position</i> for each <i>Displayed curves</i>.</p>
        /// <p class="dynamicCirclePreCondition">The <i>curve offset</i> for each <i>Displayed curves</i>.</p>]]>
        /// </updates>
        public void SetAllToZero()
        {
            // Delegated to the tool base for the current oscillogram, like AutoScale.
            this.ToolBase.SetAllToZero(this.Oscillogram);
        }

        #endregion SetAllToZero
        #region Cursor Control

        /// <interfaceOperation>
        /// <![CDATA[Centers the <i>position</i> of the first <i>cursor</i> in this console and updates any <i>console dependent data</i> that is out of date.]]>
        /// </interfaceOperation>
        /// <updates>
        /// <![CDATA[The <i>position</i> of the first <i>cursor</i> in this <i>console</i>.]]>
        /// </updates>
        public void CenterCursor1()
        {
            // Centering needs a bound oscillogram, visible cursors and a cursor channel; otherwise
            // nothing changes.
            if (this.Oscillogram == null)
            {
                return;
            }

            if (!this.Oscillogram.IsCursorVisible)
            {
                return;
            }

            if (this.Oscillogram.CursorChannel == null)
            {
                return;
            }

            // Cursor 1 snaps to the sample nearest the middle of the visible X range, then the
            // panel and the cursor lines are repainted.
            this.Oscillogram.Cursor1Index = this.FindXMidPoint(this.Oscillogram.CursorChannel);

            this.PanelTrendControl.Refresh();
            this.TrendViewControl_PostDrawCurves();
        }

        /// <interfaceOperation>
        /// <![CDATA[Centers the <i>position</i> of the second <i>cursor</i> in this console and updates any <i>console dependent data</i> that is out of date.]]>
        /// </interfaceOperation>
        /// <updates>
        /// <![CDATA[The <i>position</i> of the second <i>cursor</i> in this <i>console</i>.]]>
        /// </updates>
        public void CenterCursor2()
        {
            if (this.Oscillogram == null)
            {
                return;
            }

            if (!this.Oscillogram.IsCursorVisible)
            {
                return;
            }

            if (this.Oscillogram.CursorChannel == null)
            {
                return;
            }

            // Same steps as CenterCursor1, applied to cursor 2.
            this.Oscillogram.Cursor2Index = this.FindXMidPoint(this.Oscillogram.CursorChannel);

            this.PanelTrendControl.Refresh();
            this.TrendViewControl_PostDrawCurves();
        }
        #endregion Cursor Control

        #region Dimension Data

        /// <property>
        /// <![CDATA[The <i>width</i> of the displayable region of this <i>console</i>.

        /// This value is measured in <a>Logical units</a>.]]>
        /// </property>
        public int GraphWidth
        {
            // Size of the trend panel alone, not of the whole control with tabs and scroll bars.
            get { return PanelTrendControl.Width; }
        }

        /// <property>
        /// <![CDATA[The <i>height</i> of the displayable region of this <i>console</i>.

        /// This value is measured in <a>Logical units</a>.]]>
        /// </property>
        public int GraphHeight
        {
            get { return PanelTrendControl.Height; }
        }

        #endregion Dimension Data

        #region Toolbar
        /// <summary>
        /// Middle of the visible axis, e.g. XMin 2 and XMax 6 give 2 + 4/2 = 4, which is then
        /// snapped to the nearest valid sample of the channel.
        /// </summary>
        private int FindXMidPoint(IChannel channel)
        {
            double tAxisMin = this.chart.XMin;
            double tAxisMax = this.chart.XMax;
            double xMid = tAxisMin + ((tAxisMax - tAxisMin) / 2);

            return this.GetNearestDataPointFromXPosition(channel, xMid);
        }
        #endregion Toolbar

        /// <interfaceOperation>
        /// <![CDATA[OK]]>
        /// </interfaceOperation>
        public IToolBase ToolBase { get; private set; }

        /// <interfaceOperation>
        /// <![CDATA[OK]]>
        /// </interfaceOperation>
        [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1502:ElementMustNotBeOnSingleLine", Justification = "TE: This is a property which is used in the external create-export-template-tool")]
        public bool IsReadOnly { get => !this.PanelTrendControl.Enabled; set => this.PanelTrendControl.Enabled = !value; }

        #endregion IGraphView Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Clearing Oscillogram removes the channel and oscillogram handlers, so the model no
            // longer refers to this control.
            Oscillogram = null;
            Presenter = null;

            base.Dispose(disposing);
        }

        #region IView Members

        /// <summary>
        /// Rebuilds all curves: the chart is reset, each channel is drawn without a layout refresh,
        /// and then one panel refresh, a cursor repaint and a scroll bar update follow; Oscillogram
        /// must not be null.
        /// </summary>
        public void RefreshView()
        {
            // Layout stays suspended while the series are replaced, so the panel is not laid out
            // once per curve.
            this.PanelTrendControl.SuspendLayout();
            try
            {
                ClearCurves();
                foreach (var channel in Oscillogram.Channels)
                {
                    this.DrawCurve(channel, false);
                }

                PanelTrendControl.Refresh();
                TrendViewControl_PostDrawCurves();

                // Visibility is set after drawing, because the horizontal bar is fitted to the
                // chart's data range, which exists only once the series are there.
                this.IsHorizontalScrollBarVisible = this.IsHorizontalScrollBarNeeded;
                this.WriteVisibleViewRangeToView();
            }
            finally
            {
                this.PanelTrendControl.ResumeLayout(true);
            }
        }

        private bool IsHorizontalScrollBarNeeded
        {
            get
            {
                // A merged oscillogram always gets the bar. Other oscillograms get it when the
                // viewed time span is shorter than the recorded one, or when zoom is on, e.g.
                // ViewTimeBase 10 against TimeBase 50 shows it.
                if (this.Oscillogram is IMergedOscillogram)
                {
                    return true;
                }

                var oscillogram = this.Oscillogram as IOnlineOscillogram;
                if (oscillogram != null)
                {
                    // Online oscillograms compare against the time base of their record setup, not
                    // against their own.
                    return this.Oscillogram.ViewTimeBase < oscillogram.RecordSetup.TimeBase || this.IsZoomingActive;
                }

                return this.Oscillogram.ViewTimeBase < this.Oscillogram.TimeBase || this.IsZoomingActive;
            }
        }

        private void Oscillogram_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only events from the bound oscillogram are handled.
            if (sender != Oscillogram)
            {
                return;
            }

            switch (e.PropertyName)
            {
                // Cursor changes only repaint the panel and the cursor lines; no series is
                // rebuilt.
                case "Cursor1Index":
                case "Cursor2Index":
                case "IsCursorVisible":
                case "CursorChannel":
                    this.PanelTrendControl.Refresh();
                    this.TrendViewControl_PostDrawCurves();
                    break;

                // Position is added to every x value, so all curves are rebuilt and the bar is
                // refitted to the shifted data.
                case "Position":
                    this.RefreshView();
                    this.UpdateHorizontalScrollBar();
                    break;

                case "TimeBase":
                    // A time base change rebuilds the curves only for merged oscillograms; for
                    // others the event is ignored here.
                    if (this.Oscillogram is IMergedOscillogram)
                    {
                        this.RefreshView();
                        this.UpdateHorizontalScrollBar();
                    }

                    break;

                // ViewTimeBase divides every x value, so the curves are rebuilt and the bar
                // visibility is recomputed.
                case "ViewTimeBase":
                    this.RefreshView();
                    this.IsHorizontalScrollBarVisible = this.IsHorizontalScrollBarNeeded;
                    break;
            }
        }

        #endregion IView Members

        #region Private methods

        /// <summary>
        /// Reload the channels
        /// </summary>
        private void ReloadTabPages()
        {
            // The panel is detached from its old host first, because clearing the tabs would
            // otherwise dispose or orphan it together with that tab.
            if (trendViewHost != null)
            {
                trendViewHost.Controls.Remove(PanelTrendControl);
            }

            this.TabControl.TabPages.Clear();
            if (this.oscillograms == null)
            {
                return;
            }

            // Tabs follow the list's order; null entries get no tab.
            foreach (var tabOscillogram in Oscillograms.Oscillograms)
            {
                AddTabPage(tabOscillogram);
            }

            // The panel moves to whichever tab the control reports as selected; the close button
            // is offered only for archived oscillograms.
            trendViewHost = this.TabControl.SelectedTab;
            if (trendViewHost != null)
            {
                trendViewHost.Controls.Add(this.PanelTrendControl);
                this.PanelTrendControl.Refresh();

                this.TabPageCloseButton.Visible = trendViewHost.Tag is IArchivedOscillogram;
            }
            else
            {
                this.TabPageCloseButton.Visible = false;
            }
        }

        private void AddTabPage(IOscillogram tabOscillogram)
        {
            if (tabOscillogram == null)
            {
                return;
            }

            // Long names are cut, e.g. a 70-character name becomes its first 64 characters,
            // trimmed, plus an ellipsis.
            var tabName = tabOscillogram.ToString().Trim();
            if (tabName.Length > 64)
            {
                tabName = tabName.Substring(0, 64).Trim() + "…";
            }

            var tabPage = new TabPage
            {
                Tag = tabOscillogram,
                Text = tabName,
                BackColor = Color.Transparent
            };
            // If reading the archive file name throws, the page, which is not yet in the tab
            // control, is disposed before the exception is rethrown.
            try
            {
                if (tabOscillogram is IArchivedOscillogram item)
                {
                    tabPage.ToolTipText = item.FileName;
                }
            }
            catch (Exception)
            {
                tabPage.Dispose();
                throw;
            }

            this.TabControl.TabPages.Add(tabPage);
        }

        /// <summary>
        /// Unregister events.
        /// </summary>
        private void UnregisterEvents()
        {
            // Does nothing without a list; it is also called before the first list is assigned.
            if (this.oscillograms == null)
            {
                return;
            }

            oscillograms.OscillogramAdded -= Oscillograms_OscillogramAdded;
            oscillograms.OscillogramRemoved -= Oscillograms_OscillogramRemoved;
            oscillograms.OscillogramSelected -= Oscillograms_OscillogramSelected;
        }

        /// <summary>
        /// Register events.
        /// </summary>
        private void RegisterEvents()
        {
            if (this.oscillograms == null)
            {
                return;
            }

            oscillograms.OscillogramAdded += Oscillograms_OscillogramAdded;
            oscillograms.OscillogramRemoved += Oscillograms_OscillogramRemoved;
            oscillograms.OscillogramSelected += Oscillograms_OscillogramSelected;
        }

        /// <summary>
        /// Called, if the selected <see cref="IOscillogram"/> changed.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="IOscillogramList"/>.
        /// </param>
        /// <param name="args">
        /// The <see cref="OscillogramEventArgs"/>.
        /// </param>
        private void Oscillograms_OscillogramSelected(object sender, OscillogramEventArgs args)
        {
            // While this view sets the selection itself, the echo is ignored. Otherwise the tab is
            // found by reference to its Tag; when none matches, SelectedTab is set to null.
            if (updatingViewToModel)
            {
                return;
            }

            TabPage selectedOscillogramTab = null;
            foreach (TabPage tabPage in this.TabControl.TabPages)
            {
                if (tabPage.Tag == args.Oscillogram)
                {
                    selectedOscillogramTab = tabPage;
                    break;
                }
            }

            this.TabControl.SelectedTab = selectedOscillogramTab;
        }

        /// <summary>
        /// Called, if an <see cref="IOscillogram"/> was removed.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="IOscillogramList"/>.
        /// </param>
        /// <param name="args">
        /// The <see cref="OscillogramEventArgs"/>.
        /// </param>
        private void Oscillograms_OscillogramRemoved(object sender, OscillogramEventArgs args)
        {
            // The tab is matched by reference to its Tag; an oscillogram without a tab is ignored.
            TabPage oscillogramTab = null;
            foreach (TabPage tabPage in this.TabControl.TabPages)
            {
                if (tabPage.Tag == args.Oscillogram)
                {
                    oscillogramTab = tabPage;
                    break;
                }
            }

            if (oscillogramTab != null)
            {
                this.TabControl.TabPages.Remove(oscillogramTab);
            }
        }

        /// <summary>
        /// Called, if an <see cref="IOscillogram"/> was added.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="IOscillogramList"/>.
        /// </param>
        /// <param name="args">
        /// The <see cref="OscillogramEventArgs"/>.
        /// </param>
        private void Oscillograms_OscillogramAdded(object sender, OscillogramEventArgs args)
        {
            // The new tab is appended at the end and is not selected.
            AddTabPage(args.Oscillogram);
        }

        private void Channels_ChannelRemoved(object sender, ChannelEventArgs args)
        {
            // The removed channel loses its signal source and this view's handler; its series is
            // left on the chart until the next full redraw.
            args.Channel.SignalSource = null;
            args.Channel.PropertyChanged -= new PropertyChangedEventHandler(Channel_PropertyChanged);

            this.UpdateHorizontalScrollBar();
        }

        /// <summary>
        /// Called when a channel is added
        /// </summary>
        private void Channels_ChannelAdded(object sender, ChannelEventArgs args)
        {
            // The curve is drawn before the channel is hooked, and then the bar is refitted to
            // include the new data.
            this.DrawCurve(args.Channel, true);
            this.TrendViewControl_PostDrawCurves();
            args.Channel.PropertyChanged += new PropertyChangedEventHandler(Channel_PropertyChanged);
            this.UpdateHorizontalScrollBar();
        }

        /// <summary>
        /// Called when a channel signal source is changed
        /// </summary>
        private void Channels_ChannelSignalSourceChanged(object sender, ChannelEventArgs args)
        {
            // Layout is suspended around the redraw and resumed with a layout pass, even if
            // drawing throws.
            PanelTrendControl.SuspendLayout();
            try
            {
                this.DrawCurve(args.Channel, true);
                this.TrendViewControl_PostDrawCurves();
                this.UpdateHorizontalScrollBar();
            }
            finally
            {
                PanelTrendControl.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Called when channel property is changed
        /// </summary>
        private void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any channel property change rebuilds that channel's whole series, then repaints the
            // cursors.
            IChannel channel = sender as IChannel;

            if (channel == null)
            {
                return;
            }

            this.DrawCurve(channel, true);

            this.TrendViewControl_PostDrawCurves();
        }

        /// <summary>
        /// Repaints cursor lines and the trigger marker after curves change. It is skipped while
        /// the user drags a cursor, so the drag is not disturbed.
        /// </summary>
        private void TrendViewControl_PostDrawCurves()
        {
            if (this.Oscillogram == null)
            {
                return;
            }

            if (this.chart.CursorDragging)
            {
                return;
            }

            this.chart.SetChannelDetails(this.Oscillogram.Channels);
            this.PaintCursorLines();
            var oscillogram = this.Oscillogram as IOnlineOscillogram;
            // Online oscillograms take the trigger from their record setup, others from
            // themselves.
            var trigger = oscillogram != null ? oscillogram.RecordSetup.Trigger : this.Oscillogram.Trigger;

            // The marker is placed only for a trigger with an index of 0 or more and a delay that
            // is not positive, at the x of that sample on the cursor channel.
            if (trigger != null && trigger.TriggerIndex >= 0 && trigger.Delay <= 0)
            {
                var triggerXPosition = this.GetScaledCurveXValue(this.Oscillogram.CursorChannel, trigger.TriggerIndex);
                this.chart.SetTrigerAnnotation(triggerXPosition);
                this.chart.Refresh();
            }
        }

        private void HorizontalScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Bar changes made by ResetScrollBars are ignored; otherwise the axis follows the
            // thumb.
            if (isUpdatingScrollBars)
            {
                return;
            }

            this.UpdateHorizontalViewPosition();
        }

        private void VerticalScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // The axis follows the thumb, then the cursors are repainted, because their horizontal
            // lines depend on the Y range.
            if (isUpdatingScrollBars)
            {
                return;
            }

            this.UpdateVerticalViewPosition();
            this.TrendViewControl_PostDrawCurves();
        }

        private void TabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Nested Selected events raised while the model is being updated are ignored.
            if (updatingViewToModel)
            {
                return;
            }

            // The single trend panel moves to the newly selected tab. The list's selection is then
            // set, and its OscillogramSelected echo is ignored because of the flag. Oscillogram is
            // rebound to whatever the list now reports.
            updatingViewToModel = true;
            try
            {
                if (trendViewHost != null)
                {
                    trendViewHost.Controls.Remove(PanelTrendControl);
                }

                trendViewHost = e.TabPage;

                if (trendViewHost != null)
                {
                    trendViewHost.Controls.Add(PanelTrendControl);
                }

                this.Oscillograms.SelectedOscillogram = e.TabPage.Tag as IOscillogram;

                TabPageCloseButton.Visible = e.TabPage.Tag is IArchivedOscillogram;
                this.Oscillogram = Oscillograms.SelectedOscillogram;
            }
            finally
            {
                // Cleared in finally so that a throwing setter does not leave tab selection
                // blocked.
                updatingViewToModel = false;
            }
        }

        /// <summary>
        /// Only archived tabs can be closed. The index is read before the removal, and then the tab
        /// before it is selected.
        /// </summary>
        private void TabPageCloseButton_Click(object sender, System.EventArgs e)
        {
            var selectedOscillogramTab = this.TabControl.SelectedTab;
            if (selectedOscillogramTab == null)
            {
                return;
            }

            var selectedIndex = this.TabControl.TabPages.IndexOf(selectedOscillogramTab);

            var archivedOscillogram = selectedOscillogramTab.Tag as IArchivedOscillogram;
            if (archivedOscillogram == null)
            {
                return;
            }

            Oscillograms.Remove(archivedOscillogram);
            this.TabControl.SelectedIndex = selectedIndex - 1;
        }
        #region Draw Curve
        /// <summary>
        /// Rebuilds the chart series of one channel from its recorded values; doRefresh is passed
        /// to ResumeLayout. The series is keyed by channel number.
        /// </summary>
        private void DrawCurve(IChannel channel, bool doRefresh)
        {
            // Nested calls return here without drawing.
            if (isDrawCurveEntered)
            {
                return;
            }

            isDrawCurveEntered = true;
            try
            {
                if (Oscillogram == null)
                {
                    return;
                }

                // Channels outside the bound oscillogram are ignored.
                if (!Oscillogram.Channels.Contains(channel))
                {
                    return;
                }

                if (channel == null)
                {
                    return;
                }

                // The old series is removed first, so a redraw replaces it; a channel without a
                // signal source ends with an empty series.
                var number = channel.Number;
                this.chart.RemoveSeries(number);

                int RecordedValuesCount = channel.RecordedValues.Count;
                if(RecordedValuesCount < 0)
                {
                    return;
                }

                try
                {
                    // prevent unnecessary repaints
                    this.PanelTrendControl.SuspendLayout();

                    // Get points to draw
                    List<PrivatePoint> curvePointsList = new List<PrivatePoint>();
                    const int defaultCurveMultiplicator = 1;
                    // An inverted channel flips the sign of its scaled value before the position
                    // is added.
                    var multiplicator = channel.IsInverted ? -1 : defaultCurveMultiplicator;

                    var isSteppedCurve = false;
                    if(channel.SignalSource != null)
                    {
                        // Boolean sources, or the tool-wide stepped setting, make the curve draw
                        // in steps.
                        isSteppedCurve = channel.SignalSource.NumberSet.ToString() == "BOOL" || ToolBase.IsSteppedCurveDrawStyleOnlyActive;

                        // Sample index i is placed at x = sampleRate * i / viewTimeBase +
                        // position, e.g. sampleRate 0.001, viewTimeBase 0.1 and position 0 put
                        // index 50 at x 0.5.
                        var position = this.Oscillogram.Position;
                        var viewTimeBase = this.Oscillogram.ViewTimeBase;
                        var sampleRate = this.Oscillogram.SampleRate;

                        var mergedOscillogram = this.Oscillogram as IMergedOscillogram;
                        var onlineOscillogram = this.Oscillogram as IOnlineOscillogram;


                        // Online oscillograms use the sample rate of their record setup.
                        if (onlineOscillogram != null)
                        {
                            sampleRate = onlineOscillogram.RecordSetup.SampleRate;

                            viewTimeBase = onlineOscillogram.ViewTimeBase;
                        }
                        if (mergedOscillogram != null)
                        {
                            // In a merged oscillogram each channel is shifted by its parent's
                            // offset, e.g. Position 0, GetPosition 0.2 and viewTimeBase 0.1 give
                            // position 2.
                            position = this.Oscillogram.Position + ((double)mergedOscillogram.GetPosition(channel.ParentOscillogram) / (double)viewTimeBase);

                            var mergedChannel = channel as IMergedChannel;
                            // For IMergedChannels, sampleRate is linked with viewSampleRate
                            if (mergedChannel != null)
                            {
                                sampleRate = mergedChannel.ParentOscillogram.SampleRate;
                            }
                        }

                        // Average spacing of valid samples in chart x; a larger step between valid
                        // points is treated as a gap below.
                        var avgPointsDistance = System.Math.Abs(CalculatePointDistanceAverage(channel.RecordedValues, sampleRate, viewTimeBase));

                        // RecordedValues are Decimation dependent
                        for (int index = 0; index < RecordedValuesCount; index++)
                        {
                            var recordedValue = channel.RecordedValues[index].Value;
                            var scaledValueByChannelSource = channel.SignalSource as IScaled;
                            // Sources that scale turn the raw value into the displayed unit before
                            // offset and division.
                            if(scaledValueByChannelSource != null)
                            {
                                // Scale, if the source is scaled
                                recordedValue = scaledValueByChannelSource.Scale(recordedValue);
                            }

                            //  Value zum Anzeigen aufbereiten
                            double yPointValue = (multiplicator * ((recordedValue.ToDouble() + channel.Offset.ToDouble()) / channel.Div.ToDouble())) + channel.Position.ToDouble();

                            // Y example: value 3, offset 1, div 2 and position 4 give (3+1)/2+4 =
                            // 6, or -2+4 = 2 when inverted. Quality above 0 marks the point valid.
                            var privatePoint = new PrivatePoint((Convert.ToDouble(sampleRate) * index) / Convert.ToDouble(viewTimeBase) + position, yPointValue, channel.RecordedValues[index].Quality > 0);
                            // Valid points are active; invalid points stay inactive unless they
                            // lie inside a gap.
                            privatePoint.IsActive = privatePoint.IsValid;
                            curvePointsList.Add(privatePoint);
                            // For a valid point, the loop looks back for the previous valid point.
                            // If the step exceeds 1.4 times the average, every point from that one
                            // to here is activated, so the invalid points in between are drawn.
                            // E.g. average 1 and valid x 2 then 5: the step 3 is above 1.4.
                            if(privatePoint.IsValid) {
                                int tmp = curvePointsList.Count - 2;
                                while (tmp >= 0 && !curvePointsList[tmp].IsValid) {
                                    tmp--;
                                }
                                if (tmp >= 0 && System.Math.Abs(privatePoint.X - curvePointsList[tmp].X) > avgPointsDistance*1.4) {
                                    for (int k = tmp; k < curvePointsList.Count; k++) {
                                        curvePointsList[k].IsActive = true;
                                    }
                                }
                            }
                        }
                    }

                    // Only active points go into the arrays, so invalid points outside gaps are
                    // dropped entirely.
                    var PointsBufferCount = curvePointsList.Where(value => value.IsActive).Count();
                    double[] XPoints = new double[PointsBufferCount];
                    double[] YPoints = new double[PointsBufferCount];
                    int[] curvePointsIsActiveByteArray = new int[PointsBufferCount];

                    int i = 0;
                    foreach (var curvePoint in curvePointsList)
                    {
                        if(curvePoint.IsActive) {
                            if (curvePoint.IsValid)
                            {
                                XPoints[i] = curvePoint.X;
                                YPoints[i] = curvePoint.Y;
                            }
                            else
                            {
                                // Invalid points that were activated inside a gap are written as
                                // NaN pairs.
                                XPoints[i] = double.NaN;
                                YPoints[i] = double.NaN;
                                // visualize quality bad
                            }

                            curvePointsIsActiveByteArray[i] = curvePoint.IsValid ? 0 : 1;

                            ++i;
                        }
                    }

                    // The series is created with the channel's color, visibility and step style.
                    this.chart.CreateSeries(number, XPoints, YPoints, channel.Color, channel.IsVisible, isSteppedCurve);
                }
                finally
                {
                    // Runs even on an early return inside the try, so layout is always resumed and
                    // the chart refreshed.
                    PanelTrendControl.ResumeLayout(doRefresh);
                    this.chart.Refresh();
                }
            }
            finally
            {
                // Cleared in finally, so an exception or an early return does not block later
                // draws.
                isDrawCurveEntered = false;
            }
        }

        /// <summary>
        /// Calculates average distance between valid points for given channel
        /// </summary>
        private static double CalculatePointDistanceAverage(ReadOnlyCollection<IRecordedValue> recordedValues, double sampleRate, double timeBase)
        {
            // Returns 0 for null or empty input. Example with four valid samples, sampleRate 0.5
            // and timeBase 1: pairs (0,1) and (2,3) each add 0.5, so the average is 0.5.
            double avgDistance = 0;
            if (recordedValues == null) return avgDistance;
            if (recordedValues.Count == 0) return avgDistance;
            try
            {
                // First throws when no sample has a nonzero quality; the catch below turns that
                // into 0.
                int i = recordedValues.IndexOf(recordedValues.First(x => x.Quality != 0));
                int cnt = 0;

                while (0 <= i && i < recordedValues.Count)
                {
                    int j = i + 1;
                    while (j < recordedValues.Count && recordedValues[j].Quality == 0) j++;

                    // j is the next valid sample after i, or the count if none follows, so the
                    // distance spans any invalid samples between them.
                    double dist = sampleRate * (j - i) / timeBase;
                    avgDistance += dist;
                    cnt++;
                    // The walk resumes after j, so each pair of samples is measured once.
                    i = j + 1;
                }
                avgDistance /= cnt;
            }
            catch (Exception)
            {
                // Any failure yields 0, which makes DrawCurve treat every step between valid
                // points as a gap.
                avgDistance = 0;
            }
            return avgDistance;
        }
        #endregion Draw Curve
        #region Painting
        private void ClearCurves()
        {
            try
            {
                // The chart is reset only when the tool base has a device facade; errors are
                // reported quietly through the frame adapter instead of propagating.
                if (this.ToolBase?.DeviceFacade == null)
                {
                    return;
                }

                this.chart.ResetChart();
            }
            catch (Exception ex)
            {
                this.ToolBase?.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError("<<<Exception>>>", ex);
            }
        }

        private void PaintCursorLines()
        {
            // All cursors are hidden first, so nothing stays drawn when cursors are off;
            // trendViewHost must be set at this point.
            this.chart.HideAllCursor();

            this.trendViewHost.Refresh();

            if (this.Oscillogram == null)
            {
                return;
            }

            if (!this.Oscillogram.IsCursorVisible)
            {
                return;
            }

            // Cursor indexes are turned into chart x by the same mapping the curves use, on the
            // cursor channel.
            var cursor1XPosition = this.GetScaledCurveXValue(this.Oscillogram.CursorChannel, this.Oscillogram.Cursor1Index);
            this.chart.SetCursor1(cursor1XPosition);

            var cursor2XPosition = this.GetScaledCurveXValue(this.Oscillogram.CursorChannel, this.Oscillogram.Cursor2Index);
            this.chart.SetCursor2(cursor2XPosition);

            this.chart.Refresh();

            // The horizontal lines follow at the y values of the two cursor samples.
            this.PaintHorizontalCursorLine();
        }

        private void PaintHorizontalCursorLine()
        {
            // Needs a bound oscillogram. It draws nothing without a visible cursor channel that
            // has recorded values.
            if (this.Oscillogram.CursorChannel == null)
            {
                return;
            }

            if (this.Oscillogram.CursorChannel.RecordedValues == null)
            {
                return;
            }

            if (this.Oscillogram.CursorChannel.RecordedValues.Count == 0)
            {
                return;
            }

            if (!this.Oscillogram.CursorChannel.IsVisible)
            {
                return;
            }

            const int defaultCurveMultiplicator = 1;
            var scaleMultiplicator = this.Oscillogram.CursorChannel.IsInverted ? -1 : defaultCurveMultiplicator;

            // A negative index leaves that line unchanged. The y formula matches DrawCurve, e.g.
            // value 3, offset 1, div 2 and position 4 give 6.
            if (this.Oscillogram.Cursor1Index >= 0)
            {
                var scaledCursorValue = this.Oscillogram.CursorChannel.RecordedValues[this.Oscillogram.Cursor1Index].Value;
                var scaledByChannelSource = this.Oscillogram.CursorChannel.SignalSource as IScaled;
                if(scaledByChannelSource != null)
                {
                    scaledCursorValue = scaledByChannelSource.Scale(scaledCursorValue);
                }

                double yValue1 = (((scaledCursorValue.ToDouble() + this.Oscillogram.CursorChannel.Offset.ToDouble()) / this.Oscillogram.CursorChannel.Div.ToDouble()) * scaleMultiplicator) + this.Oscillogram.CursorChannel.Position.ToDouble();
                this.chart.SetHorizontalLine1(yValue1);
            }

            if (this.Oscillogram.Cursor2Index >= 0)
            {
                var scaledCursorValue = this.Oscillogram.CursorChannel.RecordedValues[this.Oscillogram.Cursor2Index].Value;
                var scaledByChannelSource = this.Oscillogram.CursorChannel.SignalSource as IScaled;
                if(scaledByChannelSource != null)
                {
                    scaledCursorValue = scaledByChannelSource.Scale(scaledCursorValue);
                }

                double yValue2 = (((scaledCursorValue.ToDouble() + this.Oscillogram.CursorChannel.Offset.ToDouble()) / this.Oscillogram.CursorChannel.Div.ToDouble()) * scaleMultiplicator) + this.Oscillogram.CursorChannel.Position.ToDouble();
                this.chart.SetHorizontalLine2(yValue2);
            }

            this.chart.Refresh();
        }

        /// <summary>
        /// Gets or sets the ruler1 grid scale x position.
        /// </summary>
        private void SetRulerGridScaleXPosition(double value)
        {
            // Without a cursor channel the ruler has no effect.
            if (this.Oscillogram.CursorChannel == null)
            {
                return;
            }

            // A value of exactly 0 keeps the cursor indexes and only refreshes the readout;
            // otherwise the active ruler, 1 or 2, picks which cursor index is moved.
            if (!value.Equals(0))
            {
                if (this.chart.ActiveRuler == 1)
                {
                    this.Oscillogram.Cursor1Index = this.GetNearestDataPointFromXPosition(this.Oscillogram.CursorChannel, value);
                }
                else
                {
                    this.Oscillogram.Cursor2Index = this.GetNearestDataPointFromXPosition(this.Oscillogram.CursorChannel, value);
                }
            }

            // The readout shows the x of the chosen sample, not the raw ruler position, so it
            // matches the curve.
            double currentValue = this.GetScaledCurveXValue(this.Oscillogram.CursorChannel, this.chart.ActiveRuler == 1 ? this.Oscillogram.Cursor1Index : this.Oscillogram.Cursor2Index);
            this.chart.SetVerticalCusrorValue(currentValue);

            this.chart.Refresh();
        }

        /// <summary>
        /// Get then Nearest value scaled for the passed <paramref name="xPosScaleToSearch"/>
        /// </summary>
        private int GetNearestDataPointFromXPosition(IChannel channel, double xPosScaleToSearch)
        {
            // Uses another channel of the oscillogram that has data when the given one is empty;
            // returns 0 when none has data.
            int lastValidIndex = 0;

            // Find any channel with values and grab its length if the parameter isn't passed
            if (channel.RecordedValues.Count <= 0)
            {
                foreach (IChannel foundChannel in Oscillogram.Channels)
                {
                    if (foundChannel != null && foundChannel.RecordedValues != null && foundChannel.RecordedValues.Count > 0)
                    {
                        channel = foundChannel;
                        break;
                    }
                }
            }

            if (channel.RecordedValues.Count <= 0) 
            {
                return 0;
            }

            // Positions past the last sample clamp to the last index, and positions before the
            // first sample clamp to index 0.
            if (xPosScaleToSearch > this.GetScaledCurveXValue(channel, channel.RecordedValues.Count - 1))
            {
                return channel.RecordedValues.Count - 1;
            }

            if (xPosScaleToSearch < this.GetScaledCurveXValue(channel, 0))
            {
                return 0;
            }

            // Scans valid samples in order and returns the closer of the last valid one below and
            // the first one at or above. E.g. x 1.0 and 1.5 searched with 1.3 give diffs 0.3 and
            // 0.2, so the later index wins; ties go to the later one.
            for (int i = 0; i < channel.RecordedValues.Count; i++)
            {
                if (channel.RecordedValues[i].Quality != 0)
                {
                    double scaleCurveXValue = this.GetScaledCurveXValue(channel, i);
                    if (scaleCurveXValue == xPosScaleToSearch)
                    {
                        return i;
                    }

                    if (scaleCurveXValue >= xPosScaleToSearch)
                    {
                        var diffLastValue = Math.Abs(this.GetScaledCurveXValue(channel, lastValidIndex) - xPosScaleToSearch);
                        var diffCurrentValue = Math.Abs(this.GetScaledCurveXValue(channel, i) - xPosScaleToSearch);
                        return diffLastValue >= diffCurrentValue ? i : lastValidIndex;
                    }

                    lastValidIndex = i;
                }
            }

            // Reached when no valid sample lies at or above the position.
            return 0;
        }

        /// <summary>
        /// Gets the scaled CurveX values.
        /// </summary>
        private double GetScaledCurveXValue(IChannel channel, int index)
        {
            // Same index-to-x mapping as DrawCurve: index * sampleRate / viewTimeBase + position.
            // Online oscillograms take the sample rate from the record setup.
            var onlineOscillogram = this.Oscillogram as IOnlineOscillogram;
            var mergedOscillogram = this.Oscillogram as IMergedOscillogram;

            var position = this.Oscillogram.Position;
            var sampleRate = onlineOscillogram?.RecordSetup.SampleRate ?? this.Oscillogram.SampleRate;
            var viewTimeBase = this.Oscillogram.ViewTimeBase;

            // A null channel skips the merged offset. A merged channel without a parent
            // oscillogram maps to 0.
            if (mergedOscillogram != null && channel != null)
            {

                if (channel.ParentOscillogram == null)
                {
                    return 0;
                }

                position = this.Oscillogram.Position + ((double)mergedOscillogram.GetPosition(channel.ParentOscillogram) / (double)viewTimeBase);

                var mergedChannel = channel as IMergedChannel;

                // For IMergedChannels, sampleRate is linked with viewSampleRate
                if (mergedChannel != null)
                {
                    sampleRate = mergedChannel.ParentOscillogram.SampleRate;
                }
            }

            return Convert.ToDouble(index) * sampleRate / viewTimeBase + position;
        }

        /// <summary>
        /// Sets whether the scroll bar is visible.
        /// </summary>
        private bool IsScrollBarVisible
        {
            // Set-only. Nothing changes when both panels already match the value. The horizontal
            // panel also stays shown while the horizontal bar is wanted on its own.
            set
            {
                if ((this.HorizontalScrollBarPanel.Visible == value) && (this.VerticalScrollBarPanel.Visible == value))
                {
                    return;
                }

                HorizontalScrollBarPanel.Visible = value || this.isHorizontalScrollBarVisible;
                VerticalScrollBarPanel.Visible = value;

                if (this.HorizontalScrollBarPanel.Visible)
                {
                    this.UpdateHorizontalScrollBar();
                }
            }
        }

        private bool IsHorizontalScrollBarVisible
        {
            // Showing the panel refits the bar. Hiding it resets the stored and displayed X range
            // to 0..10.
            set
            {
                if (this.isHorizontalScrollBarVisible == value)
                {
                    return;
                }

                this.isHorizontalScrollBarVisible = value;
                this.HorizontalScrollBarPanel.Visible = value;

                if (this.HorizontalScrollBarPanel.Visible)
                {
                    this.UpdateHorizontalScrollBar();
                }
                else
                {
                    this.Oscillogram.ZoomXMin = 0;
                    this.Oscillogram.ZoomXMax = 10;
                    this.XMin = this.Oscillogram.ZoomXMin;
                    this.XMax = this.Oscillogram.ZoomXMax;
                }
            }
        }
        /// <summary>
        /// Resets the scroll bar display values
        /// </summary>
        private void ResetScrollBars()
        {
            // Resets the vertical bar to 0..100 with a thumb as large as the bar, and sets YFactor
            // to 0, which makes UpdateVerticalViewPosition ignore the bar; the horizontal bar is
            // then refitted. Bar events are ignored meanwhile.
            if (isUpdatingScrollBars)
            {
                return;
            }

            isUpdatingScrollBars = true;

            try
            {
                this.VerticalScrollBar.Minimum = 0;
                this.VerticalScrollBar.Maximum = 100;
                this.VerticalScrollBar.Value = 0;
                this.VerticalScrollBar.LargeChange = 100;
                this.VerticalScrollBar.SmallChange = 100;
                this.ViewInfo.YFactor = 0;

                this.UpdateHorizontalScrollBar();
            }
            finally
            {
                this.isUpdatingScrollBars = false;
            }
        }

        /// <summary>
        /// Same default state for the horizontal bar; XFactor 0 makes UpdateHorizontalViewPosition
        /// ignore the bar.
        /// </summary>
        private void ResetHorizontalScrollBar()
        {
            if (isUpdatingHorizontalScrollBar)
            {
                return;
            }

            isUpdatingHorizontalScrollBar = true;

            try
            {
                this.HorizontalScrollBar.Minimum = 0;
                this.HorizontalScrollBar.Maximum = 100;
                this.HorizontalScrollBar.Value = 0;
                this.HorizontalScrollBar.LargeChange = 100;
                this.HorizontalScrollBar.SmallChange = 100;
                this.ViewInfo.XFactor = 0;
            }
            finally
            {
                this.isUpdatingHorizontalScrollBar = false;
            }
        }
        /// <summary>
        /// Updates the horizontal scroll bar.
        /// </summary>
        /// <date>22.11.2016</date>
        private void UpdateHorizontalScrollBar()
        {
            // Does nothing while the bar is not shown, and Visible is also false while a parent is
            // hidden.
            if (!this.HorizontalScrollBar.Visible)
            {
                return;
            }

            if (this.isUpdatingViewToHorizontalScrollBar)
            {
                return;
            }

            this.isUpdatingViewToHorizontalScrollBar = true;

            try
            {
                const double DefaultRangeMax = 10;
                const double DefaultRangeMin = 0;
                // Mult equals Int32.MaxValue. Dividing by the largest magnitude and then by 2
                // keeps every scaled bar value inside the int range.
                const double Mult = 2.147483647e9;

                double rangeMin = this.chart.XDataMin;
                // The data range reaches at least 10 on the right.
                double rangeMax = Math.Max(this.chart.XDataMax, DefaultRangeMax);

                double axisMin = this.chart.XMin;
                double axisMax = this.chart.XMax;
                double axisRange = Math.Abs(axisMax - axisMin);
                // Ranges within 1e-8 of 10 are snapped to exactly 10, so rounding noise counts as
                // the default range.
                if (Math.Abs(axisRange - DefaultRangeMax) < 1e-8)
                {
                    axisRange = DefaultRangeMax;
                }

                double range = Math.Abs(rangeMax - rangeMin);
                if (Math.Abs(range - DefaultRangeMax) < 1e-8)
                {
                    range = DefaultRangeMax;
                }

                // Data and axis both at the default 0..10 reset the bar. When the axis range
                // equals the data range, the bar keeps its previous values.
                if (rangeMin.Equals(DefaultRangeMin) && rangeMax.Equals(DefaultRangeMax) && axisMin.Equals(DefaultRangeMin) && axisMax.Equals(DefaultRangeMax))
                {
                    this.ResetHorizontalScrollBar();
                }
                else if (Math.Abs(axisRange - range) >= 1e-7)
                {
                    // not zoomed out completely
                    double factor = Mult / Math.Max(Math.Max(Math.Abs(rangeMax), Math.Abs(rangeMin)), Math.Abs(axisRange)) / 2;
                    // Example: data 0..20 and axis 5..10 give a factor of about 53.7 million,
                    // Maximum about 1.07e9, LargeChange and Value about 2.68e8, and SmallChange a
                    // fifth of LargeChange.
                    this.HorizontalScrollBar.Maximum = Convert.ToInt32(rangeMax * factor);
                    this.HorizontalScrollBar.Minimum = Convert.ToInt32(rangeMin * factor);
                    this.HorizontalScrollBar.LargeChange = Convert.ToInt32(axisRange * factor);
                    this.HorizontalScrollBar.SmallChange = Convert.ToInt32(axisRange * factor / 5);
                    this.HorizontalScrollBar.Value = Convert.ToInt32(Math.Max(Math.Min(axisMin * factor, this.HorizontalScrollBar.Maximum), this.HorizontalScrollBar.Minimum));
                    // The factor is stored so that UpdateHorizontalViewPosition can turn bar
                    // values back into axis values.
                    this.ViewInfo.XFactor = factor;
                }
            }
            catch (OverflowException)
            {
                /*OverflowException with View Channel_Important_Position_TriggerActive!!!*/
            }
            finally
            {
                this.isUpdatingViewToHorizontalScrollBar = false;
            }
        }

        /// <summary>
        /// Updates the vertical scroll bar.
        /// </summary>
        /// <date>19.01.2018</date>
        private void UpdateVerticalScrollBar()
        {
            // The vertical bar works against a fixed reference span of 10 units, from -5 to 5,
            // rather than against the data range.
            if (!this.VerticalScrollBar.Visible)
            {
                return;
            }

            if (this.isUpdatingViewToVerticalScrollBar)
            {
                return;
            }

            this.isUpdatingViewToVerticalScrollBar = true;

            try
            {
                double axisMin = this.chart.YMin;
                double axisMax = this.chart.YMax;
                double axisRange = Math.Abs(axisMax - axisMin);
                if (Math.Abs(axisRange - 10d) < 1e-8)
                {
                    axisRange = 10d;
                }

                double range = Math.Abs(10d);
                if (Math.Abs(range - 10d) < 1e-8)
                {
                    range = 10d;
                }

                // The default axis -5..5 puts the bar in its 0..100 state with YFactor 0.
                if (axisMin.Equals(-5d) && axisMax.Equals(5d))
                {
                    this.VerticalScrollBar.Minimum = 0;
                    this.VerticalScrollBar.Maximum = 100;
                    this.VerticalScrollBar.Value = 0;
                    this.VerticalScrollBar.LargeChange = 100;
                    this.VerticalScrollBar.SmallChange = 100;
                    this.ViewInfo.YFactor = 0;
                    this.isUpdatingScrollBars = false;
                }

                // An axis span within 1e-7 of 10 leaves the bar as it is.
                if (Math.Abs(axisRange - range) < 1e-7)
                {
                    return;
                }

                // Example: axis -2..2 gives a span of 4 and a factor of about 2684.35; Maximum
                // becomes 13422, Minimum -13422, LargeChange 10737, and Value rounds to -5369.
                double factor = 2147483647 / axisRange / 200000;
                this.VerticalScrollBar.Maximum = Convert.ToInt32(5d * factor);
                this.VerticalScrollBar.Minimum = Convert.ToInt32(-5d * factor);
                this.VerticalScrollBar.LargeChange = Convert.ToInt32(axisRange * factor);
                this.VerticalScrollBar.SmallChange = Convert.ToInt32(axisRange * factor) / 5;
                // The vertical bar grows downward while Y grows upward, hence the negated axisMax
                // here and in UpdateVerticalViewPosition.
                this.VerticalScrollBar.Value = Convert.ToInt32(Math.Max(Math.Min(-axisMax * factor, this.VerticalScrollBar.Maximum), this.VerticalScrollBar.Minimum));
                this.ViewInfo.YFactor = factor;
            }
            catch (OverflowException)
            {
                /*OverflowException with View Channel_Important_Position_TriggerActive!!!*/
            }
            finally
            {
                this.isUpdatingViewToVerticalScrollBar = false;
            }
        }

        /// <summary>
        /// Updates the vertical view position.
        /// </summary>
        private void UpdateVerticalViewPosition()
        {
            // Turns the thumb back into Y limits: -Value/factor and -(Value+LargeChange)/factor.
            // E.g. Value -5369, LargeChange 10737 and factor 2684.35 give about 2 and -2.
            if (this.isUpdatingViewToVerticalScrollBar)
            {
                return;
            }

            double factor = this.ViewInfo.YFactor;
            if (factor.Equals(0))
            {
                return;
            }

            this.chart.VericalAxisZoom(-this.VerticalScrollBar.Value / factor, -(this.VerticalScrollBar.Value + this.VerticalScrollBar.LargeChange) / factor);

            // The new Y range is stored in the oscillogram after the chart axis has moved.
            this.ReadVisibleViewRangeFromView();
        }

        /// <summary>
        /// Updates the horizontal view position.
        /// </summary>
        /// <date>22.11.2016</date>
        private void UpdateHorizontalViewPosition()
        {
            // Turns the thumb back into X limits: Value/factor and (Value+LargeChange)/factor.
            // With a factor of about 53.7 million, a Value of about 2.68e8 gives 5 and a
            // LargeChange of the same size gives 10.
            if (this.isUpdatingViewToHorizontalScrollBar)
            {
                return;
            }

            double factor = this.ViewInfo.XFactor;
            if (factor.Equals(0))
            {
                return;
            }

            this.chart.HorizontalAxisZoom(this.HorizontalScrollBar.Value / factor, (this.HorizontalScrollBar.Value + this.HorizontalScrollBar.LargeChange) / factor);

            this.ReadVisibleViewRangeFromView();
        }

        /// <summary>
        /// Copies the chart's four axis limits into the oscillogram's zoom range; it is skipped
        /// during a write so the values being applied are not read straight back. Needs a bound
        /// oscillogram.
        /// </summary>
        private void ReadVisibleViewRangeFromView()
        {
            if (this.isReadingVisibleViewRangeFromView)
            {
                return;
            }

            if (this.isWritingVisibleViewRangeToView)
            {
                return;
            }

            this.isReadingVisibleViewRangeFromView = true;

            try
            {
                this.Oscillogram.ZoomXMin = this.XMin;
                this.Oscillogram.ZoomXMax = this.XMax;
                this.Oscillogram.ZoomYMin = this.YMin;
                this.Oscillogram.ZoomYMax = this.YMax;
            }
            finally
            {
                this.isReadingVisibleViewRangeFromView = false;
            }
        }

        /// <summary>
        /// Applies the stored zoom range to the chart. Order: bar visibility, axes, zoom mode,
        /// horizontal bar visibility, then both bars are refitted.
        /// </summary>
        private void WriteVisibleViewRangeToView()
        {
            if (this.isReadingVisibleViewRangeFromView)
            {
                return;
            }

            if (this.isWritingVisibleViewRangeToView)
            {
                return;
            }

            this.isWritingVisibleViewRangeToView = true;

            try
            {
                if (PanelTrendControl == null)
                {
                    return;
                }

                // Both bar panels follow the zoom flag, although the horizontal one stays shown
                // while it is needed on its own.
                this.IsScrollBarVisible = this.IsZoomingActive;

                this.XMin = this.Oscillogram.ZoomXMin;
                this.XMax = this.Oscillogram.ZoomXMax;
                this.YMin = this.Oscillogram.ZoomYMin;
                this.YMax = this.Oscillogram.ZoomYMax;

                this.chart.EnableZoomAndUpdateUi(this.IsZoomingActive);

                var onlineOscillogram = this.Oscillogram as IOnlineOscillogram;
                if (onlineOscillogram != null)
                {
                    // Same rule as IsHorizontalScrollBarNeeded, except that merged oscillograms
                    // are not forced to show the bar here.
                    this.IsHorizontalScrollBarVisible = this.Oscillogram.ViewTimeBase < onlineOscillogram.RecordSetup.TimeBase || this.IsZoomingActive;
                }
                else
                {
                    this.IsHorizontalScrollBarVisible = this.Oscillogram.ViewTimeBase < this.Oscillogram.TimeBase || this.IsZoomingActive;
                }

                // The bars are refitted last, after the axes hold the new range; earlier
                // visibility changes could have fitted them to the old axes.
                this.UpdateVerticalScrollBar();
                this.UpdateHorizontalScrollBar();
            }
            finally
            {
                this.isWritingVisibleViewRangeToView = false;
            }
        }
        #endregion Painting

        #endregion Private methods

        /// <summary>
        /// Clean up the view.
        /// </summary>
        public void CleanUp()
        {
            // List handlers are removed while the field still holds the list, and then the
            // oscillogram is detached. Assigning the field directly skips ReloadTabPages, so the
            // tabs stay.
            UnregisterEvents();
            Oscillogram = null;
            oscillograms = null;

            if (Presenter != null)
            {
                // The presenter is cleaned up before it is dropped. The tool base is cleared last.
                this.Presenter.Cleanup();
            }

            Presenter = null;

            this.ToolBase = null;
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphView));
            this.HorizontalScrollBar = new System.Windows.Forms.HScrollBar();
            this.VerticalScrollBar = new System.Windows.Forms.VScrollBar();
            this.HorizontalScrollBarPanel = new System.Windows.Forms.Panel();
            this.PaddingPanel = new System.Windows.Forms.Panel();
            this.VerticalScrollBarPanel = new System.Windows.Forms.Panel();
            this.TabControl = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.PanelTrendControl = new System.Windows.Forms.Panel();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.TabPageCloseButton = new System.Windows.Forms.Button();
            this.HorizontalScrollBarPanel.SuspendLayout();
            this.VerticalScrollBarPanel.SuspendLayout();
            this.TabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.MainPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // HorizontalScrollBar
            //
            resources.ApplyResources(this.HorizontalScrollBar, "HorizontalScrollBar");
            this.HorizontalScrollBar.Name = "HorizontalScrollBar";
            this.HorizontalScrollBar.ValueChanged += new System.EventHandler(this.HorizontalScrollBar_ValueChanged);
            //
            // VerticalScrollBar
            //
            resources.ApplyResources(this.VerticalScrollBar, "VerticalScrollBar");
            this.VerticalScrollBar.Name = "VerticalScrollBar";
            this.VerticalScrollBar.SmallChange = 10;
            this.VerticalScrollBar.ValueChanged += new System.EventHandler(this.VerticalScrollBar_ValueChanged);
            //
            // HorizontalScrollBarPanel
            //
            this.HorizontalScrollBarPanel.Controls.Add(this.HorizontalScrollBar);
            resources.ApplyResources(this.HorizontalScrollBarPanel, "HorizontalScrollBarPanel");
            this.HorizontalScrollBarPanel.Name = "HorizontalScrollBarPanel";
            //
            // PaddingPanel
            //
            resources.ApplyResources(this.PaddingPanel, "PaddingPanel");
            this.PaddingPanel.Name = "PaddingPanel";
            //
            // VerticalScrollBarPanel
            //
            this.VerticalScrollBarPanel.Controls.Add(this.VerticalScrollBar);
            this.VerticalScrollBarPanel.Controls.Add(this.PaddingPanel);
            resources.ApplyResources(this.VerticalScrollBarPanel, "VerticalScrollBarPanel");
            this.VerticalScrollBarPanel.Name = "VerticalScrollBarPanel";
            //
            // TabControl
            //
            this.TabControl.Controls.Add(this.tabPage1);
            this.TabControl.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.TabControl, "TabControl");
            this.TabControl.Multiline = true;
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.TabControl_Selected);
            //
            // tabPage1
            //
            this.tabPage1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.tabPage1.Controls.Add(this.PanelTrendControl);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            //
            // PanelTrendControl
            //
            resources.ApplyResources(this.PanelTrendControl, "TrendViewControl");
            this.PanelTrendControl.Name = "TrendViewControl";
            //
            // MainPanel
            //
            this.MainPanel.Controls.Add(this.TabPageCloseButton);
            this.MainPanel.Controls.Add(this.TabControl);
            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.Name = "MainPanel";
            //
            // TabPageCloseButton
            //
            resources.ApplyResources(this.TabPageCloseButton, "TabPageCloseButton");
            this.TabPageCloseButton.Image = ViewResources.Close;
            this.TabPageCloseButton.Name = "TabPageCloseButton";
            this.TabPageCloseButton.UseVisualStyleBackColor = true;
            this.TabPageCloseButton.Click += new System.EventHandler(this.TabPageCloseButton_Click);
            //
            // GraphView
            //
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.HorizontalScrollBarPanel);
            this.Controls.Add(this.VerticalScrollBarPanel);
            this.Name = "GraphView";
            resources.ApplyResources(this, "$this");
            this.HorizontalScrollBarPanel.ResumeLayout(false);
            this.VerticalScrollBarPanel.ResumeLayout(false);
            this.TabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.MainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        #region Nested classes

        /// <summary>
        /// Class represents a curve point, which may be delayed due to online mode
        /// </summary>
        private class PrivatePoint
        {
            /// <summary>
            /// X-Axis position of the point
            /// </summary>
            public readonly double X;

            /// <summary>
            /// Y-Axis position of the point
            /// </summary>
            public readonly double Y;

            /// <summary>
            /// If this point is valid, otherwise quality stamp is bad
            /// </summary>
            public readonly bool IsValid;

            /// <summary>
            /// If this point should be displayed
            /// </summary>
            public bool IsActive;

            /// <summary>
            /// Initializes a new instance of the <see cref="PrivatePoint"/> class.
            /// </summary>
            public PrivatePoint(double x, double y, bool isValid)
            {
                // Points start inactive; DrawCurve activates valid points and any invalid points
                // that fall inside a gap.
                this.X = x;
                this.Y = y;
                this.IsValid = isValid;
                this.IsActive = false;
            }
        }
        #endregion Nested classes
    }
}
