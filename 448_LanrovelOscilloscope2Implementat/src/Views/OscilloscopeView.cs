/*
 * Builds the oscilloscope's composite control from the five sub-views the view factory creates,
 * and forwards RefreshView and CleanUp to each of them. Its WinForms timer's ticks become
 * TimerElapsed events for the presenter. Assigning Presenter cleans up the previous presenter and
 * initializes the new one with this view, whose sub-views already exist once the constructor has
 * run.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    /// <summary>
    /// The oscilloscope's main control: the tool bar above, the settings on the left, the graph with the channel
    /// list below it and the status line at the bottom, each made by the tool's view factory. Its timer drives the
    /// presenter's status polling.
    /// </summary>
    public class OscilloscopeView : UserControl, IOscilloscopeView
    {
        /// <summary>
        /// This is a WinForms timer, so TimerElapsed is raised on the UI thread and handlers can
        /// touch the controls directly.
        /// </summary>
        private readonly Timer _timer = new Timer();

        private IPresenter _presenter;

        private MouseCursorShape _mouseCursorShape;

        public OscilloscopeView(IToolBase toolBase)
        {
            ToolBase = toolBase ?? throw new ArgumentNullException(nameof(toolBase));
            Name = "OscilloscopeView";
            Dock = DockStyle.Fill;

            ToolBarView = toolBase.ViewFactory.CreateView<IToolBarView>(toolBase);
            SettingsView = toolBase.ViewFactory.CreateView<ISettingsView>(toolBase);
            GraphView = toolBase.ViewFactory.CreateView<IGraphView>(toolBase);
            ChannelListView = toolBase.ViewFactory.CreateView<IChannelListView>(toolBase);
            StatusView = toolBase.ViewFactory.CreateView<IStatusView>(toolBase);

            var graphAndChannels = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            Add(graphAndChannels.Panel1, GraphView, DockStyle.Fill);
            Add(graphAndChannels.Panel2, ChannelListView, DockStyle.Fill);
            // Controls added later are docked first. The status line and the tool bar therefore
            // span the full width, the settings sit between them on the left, and the split
            // container fills the rest.
            Controls.Add(graphAndChannels);
            Add(this, SettingsView, DockStyle.Left);
            Add(this, ToolBarView, DockStyle.Top);
            Add(this, StatusView, DockStyle.Bottom);

            _timer.Tick += (sender, e) => TimerElapsed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler TimerElapsed;

        public IToolBase ToolBase { get; }

        public IGraphView GraphView { get; }

        public IChannelListView ChannelListView { get; }

        public ISettingsView SettingsView { get; }

        public IToolBarView ToolBarView { get; }

        public IStatusView StatusView { get; }

        public IPresenter Presenter
        {
            get => _presenter;
            set
            {
                // Assigning the same presenter again cleans it up and initializes it anew.
                _presenter?.Cleanup();
                _presenter = value;
                _presenter?.Initialize(this);
            }
        }

        public bool IsReadOnly { get; set; }

        public bool IsEnabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        public MouseCursorShape MouseCursorShape
        {
            get => _mouseCursorShape;
            set
            {
                _mouseCursorShape = value;
                // Only Busy gives the wait cursor; every other shape resets to the default cursor.
                Cursor = value == MouseCursorShape.Busy ? Cursors.WaitCursor : Cursors.Default;
            }
        }

        public void StartTimer(int interval)
        {
            // The timer rejects intervals below 1, so an interval of zero or less becomes 1
            // millisecond.
            _timer.Interval = Math.Max(1, interval);
            _timer.Start();
        }

        public void StopTimer()
        {
            _timer.Stop();
        }

        public void OnShowControl()
        {
            Visible = true;
            RefreshView();
        }

        public void OnHideControl()
        {
            Visible = false;
        }

        public void RefreshView()
        {
            ToolBarView.RefreshView();
            SettingsView.RefreshView();
            GraphView.RefreshView();
            ChannelListView.RefreshView();
            StatusView.RefreshView();
        }

        public void CleanUp()
        {
            // The timer stops first so that no tick reaches a presenter that is being cleaned up.
            // The presenter stays assigned, so a later assignment calls its Cleanup again.
            StopTimer();
            _presenter?.Cleanup();
            ToolBarView.CleanUp();
            SettingsView.CleanUp();
            GraphView.CleanUp();
            ChannelListView.CleanUp();
            StatusView.CleanUp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Sub-views that are controls are child controls, and base.Dispose disposes them.
                _timer.Dispose();
            }

            base.Dispose(disposing);
        }

        private static void Add(Control parent, IView view, DockStyle dock)
        {
            // A view that is not a Control, null included, is left out of the layout.
            if (view is Control control)
            {
                control.Dock = dock;
                parent.Controls.Add(control);
            }
        }
    }
}
