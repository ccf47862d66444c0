using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.VisualElem.Trace;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
	[TypeGuid("{C24AF6D3-A66D-4CE1-B5C3-14980AC4F4B9}")]
	internal sealed class AppearanceSettingsDialog 
					: Form, IAppearanceSettingsDialogModelListener, ITraceAppearanceSettingsDialog2
	{
        #region Fields
        private IAppearanceSettingsDialogViewListener _appearanceSettingsDialogViewListener;
        //Flag if current focus is localy on the dialog, indicates that updates come from the dialog itself
        private bool _bFromController = false;

        private List<AxisSettingsControl> _yAxesControls;
        private List<TabPage> _yAxisTabPages;
        private ITraceMgrPacket _traceMgrPacket;
        private ulong? _ulTaskCycleTimeMicros;
        private int _iProjectHandle;
        private Guid _gdVisualization;
        private Guid _gdApplication;
        private ETraceMgrPacketConsumer _eConsumer;
        private IDataSourceObject _datasoure;
        private string _stApplication;
        #endregion


        #region Construction / Initialization / Destruction / Load

        public AppearanceSettingsDialog()
		{

		}

        public AppearanceSettingsDialog(	ITraceMgrPacket traceMgrPacketWorkingCopy, 
			                                ulong? ulTaskCycleTimeMicros, 
			                                int iProjectHandle, 
			                                Guid gdVisualization,
            			                    ETraceMgrPacketConsumer eConsumer) 
        {        
            Initialize(traceMgrPacketWorkingCopy, ulTaskCycleTimeMicros, iProjectHandle, gdVisualization, eConsumer);
		}

        public AppearanceSettingsDialog(ITraceMgrPacket traceMgrPacketWorkingCopy,
                                        ulong? ulTaskCycleTimeMicros,
                                        int iProjectHandle,
                                        Guid gdVisualization,
                                        ETraceMgrPacketConsumer eConsumer,
                                        IVisualElem trendVisuElem)
        {
            Initialize(traceMgrPacketWorkingCopy, ulTaskCycleTimeMicros, iProjectHandle, gdVisualization, eConsumer, trendVisuElem);
        }

        public void Initialize(ITraceMgrPacket traceMgrPacket,
                               ulong? ulTaskCycleTimeMicros,
                               int iProjectHandle,
                               Guid gdVisualization,
                               ETraceMgrPacketConsumer eConsumer)
        {
            Initialize(traceMgrPacket, ulTaskCycleTimeMicros, iProjectHandle, gdVisualization, eConsumer, null);
        }

        public void Initialize(ITraceMgrPacket traceMgrPacket,
                               ulong? ulTaskCycleTimeMicros,
                               int iProjectHandle,
                               Guid gdVisualization,
                               ETraceMgrPacketConsumer eConsumer,
                               IVisualElem trendVisuElem)
        {
            _traceMgrPacket = traceMgrPacket;
            _ulTaskCycleTimeMicros = ulTaskCycleTimeMicros; 
            _iProjectHandle = iProjectHandle;
            _gdVisualization = gdVisualization;
            _gdApplication = Utilities.GetApplicationGuid(iProjectHandle, gdVisualization);
            _eConsumer = eConsumer;

            if (CompilerVersions.GE_V35_12)
            {
                // check if the dialog was called from a trend visu elem
                // inside a remote application
                InitDatasourceInformationForRemoteTrendRecording(trendVisuElem);
            }

            InitializeComponent();
			// do this before axis settings controls are initialized!
			if(Utilities.GetCurrentVisuElemBaseVersion() < new Version(3,5,15,0))
			{
				_lbAxisColorSelectionControl.Visible = false;
				_cmbAxisColorSelectionControl.Visible = false;
			}

            _avsT.Initialize(traceMgrPacket, ulTaskCycleTimeMicros, iProjectHandle, gdVisualization, eConsumer, _gdApplication, _datasoure);
            _avsY.Initialize(traceMgrPacket, ulTaskCycleTimeMicros, iProjectHandle, gdVisualization, eConsumer, _gdApplication, _datasoure);

            // Add the additional tab pages containing the specific controls, if eConsumer is ETraceMgrPacketConsumer.Trend
            if (eConsumer == ETraceMgrPacketConsumer.Trend && CompilerVersions.GE_V35_12)
            {
                _trendVariableSettingsControl.Initialize(traceMgrPacket, iProjectHandle, gdVisualization, eConsumer, _datasoure, _stApplication);
            }

			// Initialize the y-axis list
			_yAxisTabPages = new System.Collections.Generic.List<TabPage>();
			_yAxisTabPages.Add(_yAxisTabPage);

			_yAxesControls = new System.Collections.Generic.List<AxisSettingsControl>();
			_yAxesControls.Add(_avsY);

            
            Text = Strings.EditAppearance_Text;

            // initialize controller
            IAxisSettingsControlViewListener xAxisCtrl = _avsT.Controller;
            IAxisSettingsControlViewListener yAxisCtrl = _avsY.Controller;
            ITrendVariableSettingsManager trendVarCtrl = null;
            if (eConsumer == ETraceMgrPacketConsumer.Trend && CompilerVersions.GE_V35_12)
            {
                trendVarCtrl = _trendVariableSettingsControl.Manager;
            }
     
            _appearanceSettingsDialogViewListener = new AppearanceSettingsDialogController(this, traceMgrPacket, xAxisCtrl, yAxisCtrl, trendVarCtrl, iProjectHandle, gdVisualization, eConsumer);
            _appearanceSettingsDialogViewListener.Initialize();
        }

        private void InitDatasourceInformationForRemoteTrendRecording(IVisualElem trendElem)
        {
            if (trendElem == null)
            {
                return;
            }
            ITypeNodeTree descrTree = trendElem.DescriptionTree;

            _stApplication = GetConfiguredValue(descrTree, "Application");
            string stDataSource = GetConfiguredValue(descrTree, "DataSource");

            _datasoure = null;
            if (!string.IsNullOrEmpty(stDataSource))
            {
                int iHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                List<Core.Objects.IObject> liogDataSources = APEnvironment.ObjectMgrUtilities.GetAllObjects(iHandle, typeof(IDataSourceObject));
                if (liogDataSources != null && 0 < liogDataSources.Count)
                {
                    bool bFound = false;
                    int i = 0;
                    while (!bFound && i < liogDataSources.Count)
                    {
                        if (liogDataSources[i].MetaObject.Name.Equals(stDataSource))
                        {
                            bFound = true;
                        }
                        else
                        {
                            i++;
                        }
                    }
                    if (bFound)
                    {
                        _datasoure = liogDataSources[i] as IDataSourceObject;
                    }
                }
            }
        }

        private string GetConfiguredValue(ITypeNodeTree descriptionTree, string stAttribute)
        {
            string stConfiguredValue = null;
            ITypeNode[] tns = Utilities.FindTypeNodesByAttribute(descriptionTree, stAttribute);
            if (tns != null && 1 == tns.Length)
            {
                IBasicTypeNode bTN = tns[0] as IBasicTypeNode;
                if (bTN != null)
                {
                    stConfiguredValue = bTN.Value as string;
                }
            }
            return stConfiguredValue;
        }

        /// <summary>
		/// Shows the modal dialog and saves the position to the registry
		/// </summary>
		/// <returns>dialog result</returns>
		public DialogResult ShowDialogAndStorePosition()
		{
			return ShowDialogAndStorePosition(null);
		}

		/// <summary>
		/// Shows the modal dialog and saves the position to the registry
		/// </summary>
		/// <param name="owner">owner window</param>
		/// <returns>dialog result</returns>
		public DialogResult ShowDialogAndStorePosition(IWin32Window owner)
		{
			DialogResult eResult = DialogResult.Cancel;

            // predefined constant to restore last position and size of dialog
            Guid guidNamedPositionAppearanceTraceDialog = new Guid(
				"{5D74C3C3-5DD4-4CF8-9BFF-FF3764AEAA22}");

            // predefined constant to restore last position and size of dialog
			DialogHelper.RestoreStateWithPosition(this, guidNamedPositionAppearanceTraceDialog);

			eResult = ShowDialog(owner);
            
            // dialog was successfully closed -> store state in registry
            if (DialogResult.OK == eResult)
			{
                DialogHelper.StoreState(this, guidNamedPositionAppearanceTraceDialog);
			}

			return eResult;
		}
		#endregion
        
        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Button _buttonReset;
        private System.Windows.Forms.Button _btUseAsDefault;
        private System.Windows.Forms.TabPage _yAxisTabPage;
        private System.Windows.Forms.TabPage _xaxisTabPage;
        private System.Windows.Forms.TabControl _axisTabControl;
        private PELTELOR.ElreVia.FPlot.FPlotControl _fplotPreview;
        private System.Windows.Forms.Panel m_panelPreview;
        private PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis.AxisSettingsControl _avsT;
        private PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis.AxisSettingsControl _avsY;
        private PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl _backColorSelectionControl;
        private PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl _cmbAxisColorSelectionControl;
        private System.Windows.Forms.Label _lbAxisColorSelectionControl;
        private System.Windows.Forms.Label _lbBackColorSelectionControl;
        private System.Windows.Forms.LinkLabel _linkAddYAxis;
        private System.Windows.Forms.LinkLabel _linkDeleteYAxis;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.GroupBox _gbBackground;
        private System.Windows.Forms.ComboBox _cmbBackground;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private System.Windows.Forms.TabPage _VariablesTabPage;
        private PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings.TrendVariableSettingsControl _trendVariableSettingsControl;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppearanceSettingsDialog));
			this._divider = new System.Windows.Forms.Label();
			this._btOK = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._linkAddYAxis = new System.Windows.Forms.LinkLabel();
			this._linkDeleteYAxis = new System.Windows.Forms.LinkLabel();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._splitContainer = new System.Windows.Forms.SplitContainer();
			this._axisTabControl = new System.Windows.Forms.TabControl();
			this._xaxisTabPage = new System.Windows.Forms.TabPage();
			this._avsT = new PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis.AxisSettingsControl();
			this._yAxisTabPage = new System.Windows.Forms.TabPage();
			this._avsY = new PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis.AxisSettingsControl();
			this._VariablesTabPage = new System.Windows.Forms.TabPage();
			this._trendVariableSettingsControl = new PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings.TrendVariableSettingsControl();
			this._gbBackground = new System.Windows.Forms.GroupBox();
			this._lbAxisColorSelectionControl = new System.Windows.Forms.Label();
			this._lbBackColorSelectionControl = new System.Windows.Forms.Label();
			this._cmbAxisColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
			this._cmbBackground = new System.Windows.Forms.ComboBox();
			this._backColorSelectionControl = new PELTELOR.ElreVia.VisualElem.Trace.Common.StyleColorSelectionControl();
			this._btUseAsDefault = new System.Windows.Forms.Button();
			this.m_panelPreview = new System.Windows.Forms.Panel();
			this._fplotPreview = new PELTELOR.ElreVia.FPlot.FPlotControl();
			this._buttonReset = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.Panel1.SuspendLayout();
			this._splitContainer.Panel2.SuspendLayout();
			this._splitContainer.SuspendLayout();
			this._axisTabControl.SuspendLayout();
			this._xaxisTabPage.SuspendLayout();
			this._yAxisTabPage.SuspendLayout();
			this._VariablesTabPage.SuspendLayout();
			this._gbBackground.SuspendLayout();
			this.m_panelPreview.SuspendLayout();
			this.SuspendLayout();
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOK.Name = "_btOK";
			this._btOK.Click += new System.EventHandler(this._buttonOk_Click);
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			// 
			// _linkAddYAxis
			// 
			resources.ApplyResources(this._linkAddYAxis, "_linkAddYAxis");
			this._linkAddYAxis.Name = "_linkAddYAxis";
			this._linkAddYAxis.TabStop = true;
			this._linkAddYAxis.UseCompatibleTextRendering = true;
			this._linkAddYAxis.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkAddYAxis_LinkClicked);
			// 
			// _linkDeleteYAxis
			// 
			resources.ApplyResources(this._linkDeleteYAxis, "_linkDeleteYAxis");
			this._linkDeleteYAxis.Name = "_linkDeleteYAxis";
			this._linkDeleteYAxis.TabStop = true;
			this._linkDeleteYAxis.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkDeleteYAxis_LinkClicked);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel1
			// 
			this._splitContainer.Panel1.Controls.Add(this._axisTabControl);
			// 
			// _splitContainer.Panel2
			// 
			this._splitContainer.Panel2.Controls.Add(this._gbBackground);
			this._splitContainer.Panel2.Controls.Add(this._btUseAsDefault);
			this._splitContainer.Panel2.Controls.Add(this.m_panelPreview);
			this._splitContainer.Panel2.Controls.Add(this._buttonReset);
			// 
			// _axisTabControl
			// 
			resources.ApplyResources(this._axisTabControl, "_axisTabControl");
			this._axisTabControl.Controls.Add(this._xaxisTabPage);
			this._axisTabControl.Controls.Add(this._yAxisTabPage);
			this._axisTabControl.Controls.Add(this._VariablesTabPage);
			this._axisTabControl.Name = "_axisTabControl";
			this._axisTabControl.SelectedIndex = 2;
			this._axisTabControl.SelectedIndexChanged += new System.EventHandler(this._axisTabControl_SelectedIndexChanged);
			// 
			// _xaxisTabPage
			// 
			this._xaxisTabPage.Controls.Add(this._avsT);
			resources.ApplyResources(this._xaxisTabPage, "_xaxisTabPage");
			this._xaxisTabPage.Name = "_xaxisTabPage";
			this._xaxisTabPage.UseVisualStyleBackColor = true;
			// 
			// _avsT
			// 
			resources.ApplyResources(this._avsT, "_avsT");
			this._avsT.Name = "_avsT";
			// 
			// _yAxisTabPage
			// 
			this._yAxisTabPage.Controls.Add(this._avsY);
			resources.ApplyResources(this._yAxisTabPage, "_yAxisTabPage");
			this._yAxisTabPage.Name = "_yAxisTabPage";
			this._yAxisTabPage.UseVisualStyleBackColor = true;
			// 
			// _avsY
			// 
			resources.ApplyResources(this._avsY, "_avsY");
			this._avsY.Name = "_avsY";
			// 
			// _VariablesTabPage
			// 
			this._VariablesTabPage.Controls.Add(this._trendVariableSettingsControl);
			resources.ApplyResources(this._VariablesTabPage, "_VariablesTabPage");
			this._VariablesTabPage.Name = "_VariablesTabPage";
			// 
			// _trendVariableSettingsControl
			// 
			resources.ApplyResources(this._trendVariableSettingsControl, "_trendVariableSettingsControl");
			this._trendVariableSettingsControl.Name = "_trendVariableSettingsControl";
			// 
			// _gbBackground
			// 
			resources.ApplyResources(this._gbBackground, "_gbBackground");
			this._gbBackground.Controls.Add(this._lbAxisColorSelectionControl);
			this._gbBackground.Controls.Add(this._lbBackColorSelectionControl);
			this._gbBackground.Controls.Add(this._cmbAxisColorSelectionControl);
			this._gbBackground.Controls.Add(this._cmbBackground);
			this._gbBackground.Controls.Add(this._backColorSelectionControl);
			this._gbBackground.Name = "_gbBackground";
			this._gbBackground.TabStop = false;
			// 
			// _lbAxisColorSelectionControl
			// 
			resources.ApplyResources(this._lbAxisColorSelectionControl, "_lbAxisColorSelectionControl");
			this._lbAxisColorSelectionControl.Name = "_lbAxisColorSelectionControl";
			// 
			// _lbBackColorSelectionControl
			// 
			resources.ApplyResources(this._lbBackColorSelectionControl, "_lbBackColorSelectionControl");
			this._lbBackColorSelectionControl.Name = "_lbBackColorSelectionControl";
			// 
			// _cmbAxisColorSelectionControl
			// 
			resources.ApplyResources(this._cmbAxisColorSelectionControl, "_cmbAxisColorSelectionControl");
			this._cmbAxisColorSelectionControl.Name = "_cmbAxisColorSelectionControl";
			this._cmbAxisColorSelectionControl.ToolTip = "";
			this._cmbAxisColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._cmbAxisColorSelectionControl_SelectedColorChanged);
			// 
			// _cmbBackground
			// 
			this._cmbBackground.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbBackground.FormattingEnabled = true;
			this._cmbBackground.Items.AddRange(new object[] {
            resources.GetString("_cmbBackground.Items"),
            resources.GetString("_cmbBackground.Items1"),
            resources.GetString("_cmbBackground.Items2")});
			resources.ApplyResources(this._cmbBackground, "_cmbBackground");
			this._cmbBackground.Name = "_cmbBackground";
			this._cmbBackground.SelectedIndexChanged += new System.EventHandler(this._cmbBackground_SelectedIndexChanged);
			// 
			// _backColorSelectionControl
			// 
			resources.ApplyResources(this._backColorSelectionControl, "_backColorSelectionControl");
			this._backColorSelectionControl.Name = "_backColorSelectionControl";
			this._backColorSelectionControl.ToolTip = "";
			this._backColorSelectionControl.SelectedColorChanged += new System.EventHandler(this._backColorPicker_SelectedColorChanged);
			// 
			// _btUseAsDefault
			// 
			resources.ApplyResources(this._btUseAsDefault, "_btUseAsDefault");
			this._btUseAsDefault.Name = "_btUseAsDefault";
			this._btUseAsDefault.Click += new System.EventHandler(this._btUseAsDefault_Click);
			// 
			// m_panelPreview
			// 
			resources.ApplyResources(this.m_panelPreview, "m_panelPreview");
			this.m_panelPreview.Controls.Add(this._fplotPreview);
			this.m_panelPreview.Name = "m_panelPreview";
			// 
			// _fplotPreview
			// 
			resources.ApplyResources(this._fplotPreview, "_fplotPreview");
			this._fplotPreview.ForeColor = System.Drawing.SystemColors.ControlText;
			this._fplotPreview.MixedChannel = false;
			this._fplotPreview.MultiChannel = false;
			this._fplotPreview.Name = "_fplotPreview";
			this._fplotPreview.TabStop = false;
			// 
			// _buttonReset
			// 
			resources.ApplyResources(this._buttonReset, "_buttonReset");
			this._buttonReset.Name = "_buttonReset";
			this._buttonReset.Click += new System.EventHandler(this._buttonReset_Click);
			// 
			// AppearanceSettingsDialog
			// 
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._btCancel;
			this.Controls.Add(this._splitContainer);
			this.Controls.Add(this._linkDeleteYAxis);
			this.Controls.Add(this._linkAddYAxis);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.Controls.Add(this._divider);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AppearanceSettingsDialog";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._splitContainer.Panel1.ResumeLayout(false);
			this._splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			this._axisTabControl.ResumeLayout(false);
			this._xaxisTabPage.ResumeLayout(false);
			this._yAxisTabPage.ResumeLayout(false);
			this._VariablesTabPage.ResumeLayout(false);
			this._gbBackground.ResumeLayout(false);
			this._gbBackground.PerformLayout();
			this.m_panelPreview.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion

        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Workaround for windows bug (never repaints the axis settings),
            // grouppanel and button are white when the dialog is first shown
            _axisTabControl.SelectedIndex = 2;
            _axisTabControl.SelectedIndex = 1;
            _axisTabControl.SelectedIndex = 0;
        }
     
		#endregion
		
		#region IAppearanceSettingsDialogModelListener Members

		
		public void SetEnabled(EditorPosition editorPosition, bool bEnable)
		{
			switch (editorPosition)
			{
				case EditorPosition.Ok:
					_btOK.Enabled = bEnable;
					break;
				
				case EditorPosition.UseAsDefault:
					_btUseAsDefault.Enabled = bEnable;
					break;

				case EditorPosition.BackColor:
					_backColorSelectionControl.Enabled = bEnable;
					break;

				case EditorPosition.AddYAxis:
					_linkAddYAxis.Enabled = bEnable;
					break;


				case EditorPosition.DeleteYAxis:
					_linkDeleteYAxis.Enabled = bEnable;
					break;

				default:
					break;
			}
		}

		public void ShowError(EditorPosition editorPosition, string stErrorMsg)
		{
			switch (editorPosition)
			{
				case EditorPosition.Ok:
					_errorProvider.SetError(_btOK, stErrorMsg);
					_errorProvider.SetIconAlignment(_btOK, ErrorIconAlignment.MiddleLeft);
					break;				

				case EditorPosition.UseAsDefault:
					_errorProvider.SetError(_btUseAsDefault, stErrorMsg);
					_errorProvider.SetIconAlignment(_btUseAsDefault, ErrorIconAlignment.MiddleLeft);
					break;
					
				default:
					break;
			}
		}

        public void ShowDiagramBackground(EDiagramBackground eDiagramBackground)
        {
            _bFromController = true;

            try
            {
                int i = (int)eDiagramBackground;
                if (-1 == (int)eDiagramBackground)
                {
                    i = 0;
                }
                _cmbBackground.SelectedIndex = i;
            }
            finally
            {
                _bFromController = false;
            }
        }

        public void ShowBackColor(INamedStyleColor styleColor, int iColor)
        {
            _bFromController = true;

            try
            {
                _backColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
            }
            finally
            {
                _bFromController = false;
            }
        }

		public void ShowAxisColor(INamedStyleColor styleColor, int iColor)
		{
			_bFromController = true;

			try
			{
				_cmbAxisColorSelectionControl.SetSelectedNamedColor(styleColor, iColor);
			}
			finally
			{
				_bFromController = false;
			}
		}

        public void UpdatePreview(  IAxisScaler scaler, 
                                    PlotDiagramConfig diagramConfig, 
                                    PlotAxisConfig xAxisConfig, 
                                    PlotAxisConfig yAxisConfig)
        {
            _fplotPreview.ChangeScaler(scaler);

            _fplotPreview.BeginUpdate();
            _fplotPreview.SetCommonDiagramConfig(diagramConfig);
            _fplotPreview.SetCommonXAxisConfig(xAxisConfig);
            _fplotPreview.SetCommonYAxisConfig(yAxisConfig);
            _fplotPreview.EndUpdate();
        }

		public void ShowStyleColors(System.Collections.Generic.ICollection<IVisualizationStyleEntry> styleColors)
		{
			_bFromController = true;

			try
			{
				_backColorSelectionControl.SetStyleColors(styleColors);
				_cmbAxisColorSelectionControl.SetStyleColors(styleColors);
			}
			finally
			{
				_bFromController = false;
			}
		}

        #endregion

        #region IAppearanceSettingsDialogModelListener Members

		public IAxisSettingsControlViewListener AddAdditionalYAxis(bool bAddAtSecondLastPosition)
		{
			AxisSettingsControl avsNew = new AxisSettingsControl(_traceMgrPacket, _ulTaskCycleTimeMicros, _iProjectHandle, _gdVisualization, _eConsumer, _gdApplication);
			_yAxesControls.Add(avsNew);

			TabPage tabPageNew = new TabPage();
			tabPageNew.Text = Strings.TraceYAxis_Text;
			tabPageNew.Controls.Add(avsNew);

			_yAxisTabPages.Add(tabPageNew);

			if (bAddAtSecondLastPosition)
			{
				// put the plot config tab page so that it stays as the last tab page
				Control ctrlPlotConfig = _axisTabControl.Controls[_axisTabControl.Controls.Count - 1];
				_axisTabControl.Controls.Remove(ctrlPlotConfig);
				_axisTabControl.Controls.Add(tabPageNew);
				_axisTabControl.Controls.Add(ctrlPlotConfig);  
			}
			else
			{
				_axisTabControl.Controls.Add(tabPageNew);
			}

			return avsNew.Controller;
		}

		public void DeleteAdditionalYAxis(int iWhichAdditionalYAxis)
		{
			if (0 <= iWhichAdditionalYAxis)
			{
				if (iWhichAdditionalYAxis < _yAxesControls.Count)
				{
					_yAxesControls.RemoveAt(iWhichAdditionalYAxis + 1);  
				}

				TabPage towDelete = _yAxisTabPages[iWhichAdditionalYAxis + 1];
				if (iWhichAdditionalYAxis < _yAxisTabPages.Count)
				{
					_yAxisTabPages.RemoveAt(iWhichAdditionalYAxis + 1);  
				}
				                
				_axisTabControl.Controls.Remove(towDelete);
			}
		}
        
        public void ClearAdditionalYAxes()
        {
            System.Diagnostics.Debug.Assert(_yAxesControls.Count == _yAxisTabPages.Count);
            for (int i = _yAxesControls.Count - 1; i >= 1; i--)
            {
                _yAxesControls.RemoveAt(i);
                TabPage tabPage = _yAxisTabPages[i];
                _yAxisTabPages.RemoveAt(i);
                _axisTabControl.TabPages.Remove(tabPage);
            }
        }

		public void ShowYAxisDescription(int iWhichYAxis, string stDescription)
		{
			if (0 <= iWhichYAxis && iWhichYAxis < _axisTabControl.TabCount)
			{
				_yAxisTabPages[iWhichYAxis].Text = stDescription;
				_axisTabControl.Refresh();
			}
		}

        public void ShowVariableSettingsTab(bool bShow)
        {
            if (!bShow)
            {
                _axisTabControl.Controls.Remove(_VariablesTabPage);
            }
        }

        #endregion
        
        #region EventHandles by the Dialog
        private void _cmbBackground_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bFromController && _appearanceSettingsDialogViewListener != null)
            {
                _appearanceSettingsDialogViewListener.DiagramBackgroundChanged((EDiagramBackground)_cmbBackground.SelectedIndex);
            }
        }

        private void _backColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            if (!_bFromController)
            {
                INamedStyleColor iNamedStyleColorSelected = _backColorSelectionControl.SelectedNamedColor;
                _appearanceSettingsDialogViewListener.BackColorChanged(iNamedStyleColorSelected);
            }
        }

		private void _cmbAxisColorSelectionControl_SelectedColorChanged(object sender, EventArgs e)
		{
			if (!_bFromController)
			{
				INamedStyleColor iNamedStyleColorSelected = _cmbAxisColorSelectionControl.SelectedNamedColor;
				_appearanceSettingsDialogViewListener.AxisColorChanged(iNamedStyleColorSelected);
			}
		}

        private void _buttonReset_Click(object sender, EventArgs e)
        {
            _appearanceSettingsDialogViewListener.Reset();
        }

        private void _btUseAsDefault_Click(object sender, EventArgs e)
        {
            _appearanceSettingsDialogViewListener.UseAsDefault();
        }

        private void _buttonOk_Click(object sender, EventArgs e)
        {
            _appearanceSettingsDialogViewListener.SaveChanges();
        }

		private void _axisTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			_appearanceSettingsDialogViewListener.AxisConfigurationSelected(_axisTabControl.SelectedIndex);
		}

		private void _linkAddYAxis_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_appearanceSettingsDialogViewListener.AddAdditionalYAxis();
		}

		private void _linkDeleteYAxis_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			_appearanceSettingsDialogViewListener.DeleteAdditionalYAxis();
		}
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// This dialog has an associated onlinehelp topic
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            // no keyword help anymore
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return _appearanceSettingsDialogViewListener.GetOnlineHelpUrl();
        }
        #endregion

        #region ITraceAppearanceSettingsDialog2 Members

        public ITraceMgrPacket ModifiedPacket
        {
            get {return _appearanceSettingsDialogViewListener.GetModifiedPackage();}
        }

        #endregion
    }
}
