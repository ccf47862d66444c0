namespace Lanrovel.Motion.Implementations.View
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter;
    using Lanrovel.Motion.Contracts.Presenter.Presenters;
    using Lanrovel.Motion.Gui.OtherControls;
    using ICommand = Lanrovel.Motion.Contracts.Presenter.IUndoableCommand;

    /// <summary>
    /// Debug Window for graph points dialog
    /// </summary>
    public class DebugWindow : Form
    {
        #region private fields

        /// <summary>
        /// current presneter instance
        /// </summary>
        private IToolBarPresenter _presenter;

        /// <summary>
        /// export points command
        /// </summary>
        private ICommand _cmdExportPoint;

        /// <summary>
        /// designer components
        /// </summary>
        private IContainer components;

        /// <summary>
        /// debug control hosted by the window
        /// </summary>
        private DebugControl debugControl;

        #endregion private fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugWindow"/> class.
        /// </summary>
        public DebugWindow()
        {
            // Creates debugControl, which InitializeDebugWindow subscribes to, so this must run
            // first.
            InitializeComponent();
        }

        #endregion Constructor

        #region public method

        /// <summary>
        /// Initializes debug window
        /// </summary>
        /// <param name="parentPresenter">current presneter instance</param>
        /// <param name="cmdModifySettings">modify settings command</param>
        /// <param name="session">current session</param>
        /// <param name="cmdExportPoint">export points command</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        public void InitializeDebugWindow(IToolBarPresenter parentPresenter, ICommand cmdModifySettings, IViewSession session, ICommand cmdExportPoint)
        {
            // Call InitializeDebugWindow once per window. Each call adds another handler, so a
            // second call would run the export command twice per ExpotPoint event.
            this.debugControl.ExpotPoint += new EventHandler<ExportpointEventArgs>(this.FireExportPointCommand);
            // FireExportPointCommand relies on both fields being set here before the first export
            // event.
            this._presenter = parentPresenter;
            this._cmdExportPoint = cmdExportPoint;
        }
        #endregion public method

        #region protected method

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components may be null. The hosted debugControl is disposed by base.Dispose through
            // the Controls collection, not through components.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion protected method

        #region private method

        /// <summary>
        /// Shown event for debug window
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void SettingsWindow_Shown(object sender, EventArgs e)
        {
            // Forwarded so the control can do its work only once the window is visible.
            this.debugControl.OnShown();
        }

        /// <summary>
        /// Fires the export point command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExportpointEventArgs"/> instance containing the event data.</param>
        private void FireExportPointCommand(object sender, ExportpointEventArgs e)
        {
            // The receiving command reads the curves by these keys: displacement as XValues,
            // velocity as YValues, acceleration as ZValues and jerk as WValues. Changing the
            // mapping changes what is exported.
            var commandParameters = new System.Collections.Generic.Dictionary<ParameterName, object>()
            {
                { ParameterName.NoOfpoints, e.NoOfPoints },
                { ParameterName.XValues, e.Displacement },
                { ParameterName.YValues, e.Velocity },
                { ParameterName.ZValues, e.Acceleration },
                { ParameterName.WValues, e.Jerk }
            };

            this._presenter.ExecuteIndirectCommand(this._cmdExportPoint, commandParameters, false);
        }

        /// <summary>
        /// Builds the window layout.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(DebugWindow));
            this.debugControl = new DebugControl();
            this.SuspendLayout();

            // debugControl
            resources.ApplyResources(this.debugControl, "debugControl");
            this.debugControl.Name = "debugControl";
            this.debugControl.NoOfPoints = 0;

            // DebugWindow
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.debugControl);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DebugWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Shown += new EventHandler(this.SettingsWindow_Shown);
            this.ResumeLayout(false);
        }

        #endregion private method
    }
}
