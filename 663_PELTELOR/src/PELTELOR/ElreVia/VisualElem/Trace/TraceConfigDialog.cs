/*
 * Hosts a trace configuration editor panel in a modal dialog with OK and Cancel buttons. One of
 * the Initialize overloads has to run before the dialog is used: they create the child controls
 * through InitializeComponent and pass the project, application, visualization and packet to the
 * panel, and the trend case also changes the title. ShowDialogAndStorePosition shows the dialog
 * only when the panel reports it usable, restoring and storing window state under a fixed key.
 * SaveChanges or ModifiedPacket then read the result back from the panel. A private layout engine
 * spreads the panel over the window and puts both buttons at the bottom right, sized by the system
 * scaling factors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    /// <summary>
    /// This class implements a dialog for entering and changing the trace configuration
    /// </summary>
	[TypeGuid("{1243F3EA-108C-458F-B426-2FD64958718D}")]
	public class TraceConfigDialog : Form, IHasAssociatedOnlineHelpTopic, ITraceConfigDialog4
	{
		private Button _btCancel;
		private Button _btOk;
		private TraceConfigEditor _panelTraceConfigEditor;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set only by the six-argument constructor, before Initialize runs, because Initialize
        /// hands it to the freshly created editor panel.
        /// </summary>
        private DataSourcesObject.IDataSourceObject _dataSource;

#region ctor
		/// <summary>
		/// Creates no child controls, so _panelTraceConfigEditor stays null until an Initialize
		/// overload runs; ShowDialogAndStorePosition then returns Cancel without showing anything.
		/// </summary>
		public TraceConfigDialog()
            : base()
        {
        }

        public TraceConfigDialog(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, IVisualElem element, DataSourcesObject.IDataSourceObject dataSource)
        {
            // Must precede Initialize, which forwards _dataSource to the panel right after
            // creating it.
            _dataSource = dataSource;
            Initialize(iProjectHandle, gdApplication, gdVisualization, traceMgrPacket, element);
        }
#endregion

#region Implementation:  virtual void Dispose
	/// <summary>
	/// The container is disposed only on explicit disposal; the child controls in Controls are
	/// released by the base Form.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}

	  base.Dispose(disposing);

	}
#endregion

#region Implementation:  void InitializeComponent{}
	/// <summary>
	/// Texts, positions and sizes come from the dialog's resources; OK and Cancel become the accept
	/// and cancel buttons with matching DialogResult values, and OK also flushes pending edits
	/// through OnbtOk_Click.
	/// </summary>
	private void InitializeComponent()
	{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TraceConfigDialog));
            this._btCancel = new Button();
            this._btOk = new Button();
            this._panelTraceConfigEditor = new TraceConfigEditor();
            this.SuspendLayout();
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // _btOk
            // 
            resources.ApplyResources(this._btOk, "_btOk");
            this._btOk.DialogResult = DialogResult.OK;
            this._btOk.Name = "_btOk";
            this._btOk.Click += new System.EventHandler(this.OnbtOk_Click);
            // 
            // _panelTraceConfigEditor
            // 
            resources.ApplyResources(this._panelTraceConfigEditor, "_panelTraceConfigEditor");
            this._panelTraceConfigEditor.Name = "_panelTraceConfigEditor";
            // 
            // TraceConfigDialog
            // 
            this.AcceptButton = this._btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._btOk);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._panelTraceConfigEditor);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TraceConfigDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
#endregion

#region ITraceConfigDialog implementation

        /// <summary>
        /// Initializes the dialog for the given project and application
        /// </summary>
        /// <param name="iProjectHandle">handle of the current project</param>
		public void Initialize(int iProjectHandle, Guid gdApplication, ITraceMgrPacket traceMgrPacket)
        {
            // Passes Guid.Empty as visualization and no element, so the trace consumer is used and
            // the title stays unchanged.
            Initialize(iProjectHandle, gdApplication, Guid.Empty, traceMgrPacket, null);
        }

        public DialogResult ShowDialogAndStorePosition()
        {
            return ShowDialogAndStorePosition(null);
        }

        public DialogResult ShowDialogAndStorePosition(System.Windows.Forms.IWin32Window owner)
        {
            // Cancel is the result whenever the dialog is not shown at all.
            DialogResult dlgRslt = DialogResult.Cancel;

            bool bUsableDialog = false;
            if (null != _panelTraceConfigEditor)
            {
                bUsableDialog = _panelTraceConfigEditor.IsDialogUsable();
            }

            //We show the trace config dialog only if there is something to configure...
            if (bUsableDialog)
            {
                Guid gdConfigKey = new Guid("{B76B0C95-74AF-4EA4-A99A-4F8F3DDC48C7}");
                DialogHelper.RestoreStateWithPosition(this, gdConfigKey);
                // Window state is restored before showing but stored only after OK, so a cancelled
                // dialog leaves the saved position as it was.
                dlgRslt = ShowDialog(owner);

                if (DialogResult.OK == dlgRslt)
                {
                    DialogHelper.StoreState(this, gdConfigKey);
                }
            }

            return dlgRslt;
        }

        /// <summary>
        /// Initializes the dialog for the given project, application and visualization
        /// </summary>
        /// <param name="iProjectHandle">handle of the current project</param>
		public void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket)
        {
            Initialize(iProjectHandle, gdApplication, gdVisualization, traceMgrPacket, null);
        }

		/// <summary>
		/// Initializes the modal mode of the trace config dialog
		/// </summary>
		public void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ITraceMgrPacket traceMgrPacket, IVisualElem element)
		{
			// Creates the child controls, so the panel exists for the calls that follow.
			InitializeComponent();
            ITraceConfigEditor panelEditor = _panelTraceConfigEditor;
            
            _panelTraceConfigEditor.SetDataSource(_dataSource);
            _panelTraceConfigEditor.SetOwningVisuElement(element);

			if (null != panelEditor)
			{
				ETraceMgrPacketConsumer eConsumer = ETraceMgrPacketConsumer.TraceMgrPacketConsumer_Trace;
				// A trend element switches the panel to trend packets and gives the dialog the
				// trend title; any other element keeps the trace consumer and the resource title.
				if (Utils.IsTrendElement(element))
				{
					eConsumer = ETraceMgrPacketConsumer.TraceMgrPacketConsumer_Trend;
					base.Text = Strings.TrendConfiguration_Title;
				}

                // No trend storage configurator is passed, and the panel is put in modal mode.
                panelEditor.Initialize(iProjectHandle, gdApplication, gdVisualization, traceMgrPacket, eConsumer, null, true);            
			}
		}

        /// <summary>
        /// Set the current editor owning this dialog. It will be notified in case of a change in visualization element type (datasource changes)
        /// </summary>
        /// <param name="editor"></param>
        public void SetOwningEditor(IEditor editor)
        {
            _panelTraceConfigEditor.SetOwningEditor(editor);
        }

        /// <summary>
        /// Initializes the modal mode of the trace config dialog
        /// </summary>
        public void Initialize(	int iProjectHandle, 
                                Guid gdApplication, 
								Guid gdVisualization,
                                ITraceMgrPacket traceMgrPacket,
                                ETraceMgrPacketConsumer eConsumer,
                                ITrendStorageConfigurator trendStorageConfigurator,
                                bool bModal)
        {
            // Creates the controls only if no earlier Initialize call did, so this overload can
            // follow another one without building a second panel.
            if (null == _panelTraceConfigEditor)
            {
			    InitializeComponent();
            }
            _panelTraceConfigEditor.Initialize(iProjectHandle, gdApplication, gdVisualization, traceMgrPacket, eConsumer, trendStorageConfigurator, bModal);

			// Here the consumer is given directly, and only the trend consumer changes the title.
			if (ETraceMgrPacketConsumer.TraceMgrPacketConsumer_Trend == eConsumer)
			{
				base.Text = Strings.TrendConfiguration_Title;
			}
		}

		/// <summary>
		/// Get the configured packet, if the dialog result is OK.
		/// </summary>
		/// <returns>The configured packet, or null</returns>
        public ITraceMgrPacket SaveChanges()
        {
            return _panelTraceConfigEditor.SaveChanges();
        }

        public ITraceMgrPacket ModifiedPacket
        {
            get
            {
                return _panelTraceConfigEditor.GetModifiedPackage();
            }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <returns></returns>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Get the help topic for this control.
        /// </summary>
        /// <returns></returns>
        public string GetOnlineHelpUrl()
        {
            return _panelTraceConfigEditor.GetOnlineHelpUrl();
        }

        /// <summary>
        /// Runs before the dialog closes with the OK result the button sets; the returned packet is
        /// ignored here and read later through SaveChanges or ModifiedPacket.
        /// </summary>
        private void OnbtOk_Click(object sender, System.EventArgs e)
        {
			//User may not have lost cell focus, so propagate possibly changed values.
            _panelTraceConfigEditor.SaveChanges();
        }
        #endregion

        #region custom layout
        private TraceConfigDialogLayoutEngine _layoutEngine = null;
        /// <summary>
        /// Built on first request and reused afterwards, so the scaling factors are read once per
        /// dialog.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (null == _layoutEngine)
                {
                    _layoutEngine = new TraceConfigDialogLayoutEngine();
                }
                return _layoutEngine;
            }
        }

        /// <summary>
        /// Places the controls using fixed design sizes multiplied by the ScalingMeasuringForm
        /// factors.
        /// </summary>
        private class TraceConfigDialogLayoutEngine : LayoutEngine
        {
            private float _fScaleFactorX = 0F;
            private float _fScaleFactorY = 0F;

            internal TraceConfigDialogLayoutEngine()
            {
                // Read once here; a later change in scaling is not picked up by this engine.
                SizeF fScaleFactors = ScalingMeasuringForm.ScalingFactors;
                _fScaleFactorX = fScaleFactors.Width;
                _fScaleFactorY = fScaleFactors.Height;
            }
            private int ScaleHorizontally(int iWidth)
            {
                // The cast truncates toward zero, e.g. 80 at factor 1.25 gives 100, and 5 at
                // factor 1.5 gives 7.
                return (int) (iWidth * _fScaleFactorX);
            }
            private int ScaleVertically(int iHeight)
            {
                return (int)(iHeight * _fScaleFactorY);
            }
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                TraceConfigDialog traceConfigDialog = (TraceConfigDialog)container;
                
                int iWinWidth    = traceConfigDialog.Bounds.Width;
                // Outer window bounds are used, border and caption included; the panel fills them,
                // and the buttons stay visible because they were added to Controls before it and
                // so lie above it in z-order.
                int iWinHeight   = traceConfigDialog.Bounds.Height;
                int iButtonWidth = ScaleHorizontally(80);
                int iButtonHeight= ScaleVertically(24);
                int iBtToBtDis	 = ScaleHorizontally(5);
                int iBtoRigMarg  = ScaleHorizontally(20);
                int iBtoMarg     = ScaleVertically(20);   
                // Subtracting the caption height takes the outer height toward client coordinates,
                // e.g. height 400, margin 20, button 24 and caption 23 give Y = 333.
                int iButtonPosY  = traceConfigDialog.Bounds.Height - iBtoMarg - iButtonHeight - System.Windows.Forms.SystemInformation.CaptionHeight;

                // config editor panel
                traceConfigDialog._panelTraceConfigEditor.SetBounds(0,		                    
                                                                    0, 
                                                                    iWinWidth, 
                                                                    iWinHeight);

                // cancel button
                Rectangle oBounds = traceConfigDialog._btCancel.Bounds;
                oBounds.Width = iButtonWidth;
                oBounds.Height = iButtonHeight;
                // Right-aligned, e.g. width 600, margin 20 and button 80 give X = 500.
                oBounds.X = traceConfigDialog.Bounds.Width - iBtoRigMarg - iButtonWidth;
                oBounds.Y = iButtonPosY; 
                traceConfigDialog._btCancel.Bounds = oBounds;
	
                // ok button
                oBounds = traceConfigDialog._btOk.Bounds;
                oBounds.Width = iButtonWidth;
                oBounds.Height = iButtonHeight;
                // Left of Cancel with the gap between them, e.g. 600 - 20 - 160 - 5 gives X = 415,
                // ending 5 pixels before Cancel at 500.
                oBounds.X = traceConfigDialog.Bounds.Width - iBtoRigMarg - (2 * iButtonWidth) - iBtToBtDis;
                oBounds.Y = iButtonPosY;
                traceConfigDialog._btOk.Bounds = oBounds;

                // False tells the caller that the parent needs no further layout pass.
                return false;
            }
        }
        #endregion
	}
}
