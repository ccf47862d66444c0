using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reactive.Linq;
using System.Windows.Forms;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using ELREVIA.OpcUaSymbolPublishing.UI.Model;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace ELREVIA.OpcUaSymbolPublishing.UI.View
{
    public class OpcUaSymbolPublishingEditorView : UserControl, IEditorView, IView
    {
        public event EventHandler SearchForSymbols
        {
            add { this._searchSymbolsBtn.Click += value; }
            remove { this._searchSymbolsBtn.Click -= value; }
        }
        
        public event EventHandler CreateSymbol
        {
            add { this._createSymbolBtn.Click += value; }
            remove { this._createSymbolBtn.Click -= value; }
        }
        
        public event EventHandler SearchEvents
        {
            add { this._searchEventsBtn.Click += value; }
            remove { this._searchEventsBtn.Click -= value; }
        }

        public TreeTableView SymbolsTreeTableView
        {
            get { return this._ttvSymbols; }
        }
        
        internal TreeTableView EventsTreeTableView
        {
            get { return this._ttvEvents; }
        }
        
        internal IObservable<IAddressSpaceNode> RootNodeChanged { get; }

        internal IObservable<bool> UserMgmtForAccessRightsChanged { get; }

        
        public OpcUaSymbolPublishingEditorView() 
            : base()
        {
            this.InitializeComponent();
            AssignImage(_searchSymbolsBtn, Icons.MapToExistingVariable);
            AssignImage(_createSymbolBtn, Icons.CreateNewVariable);
            AssignImage(_searchEventsBtn, Icons.SearchSmall);
            this.Editor = new OpcUaSymbolPublishingPresenter(this);
            this.RootNodeChanged = Observable.FromEventPattern(
                    h => _cmbRootNodes.SelectedIndexChanged += h,
                    h => _cmbRootNodes.SelectedIndexChanged -= h)
                .Select(x => ((x.Sender as ToolStripComboBox)?.SelectedItem as AddressSpaceNodeListBoxItem)?.AddressSpaceNode)
                .Where(asn => !_bFromController);
            this.UserMgmtForAccessRightsChanged = Observable.FromEventPattern(
                    h => _userMgmtForAccessRightsCheckBox.CheckBox.CheckedChanged += h,
                    h => _userMgmtForAccessRightsCheckBox.CheckBox.CheckedChanged -= h)
                .Select(x => (x.Sender as CheckBox).Checked)
                .Where(asn => !_bFromController);

            if (!APEnvironment.SupportedFeatures.AlarmsAndEvents)
            {
                this._tabControl.TabPages.Remove(this._tabPageEvents);
            }
        }
        
        internal void EventOccurred(EEventNotification eWhichEvent, Guid gdObject)
        {
            this.Presenter.EventOccurred(eWhichEvent, gdObject);
        }
        
        private void AssignImage(ToolStripButton stButton, Icon icon)
        {
            stButton.Image = icon.ToBitmap();
            stButton.ImageAlign = ContentAlignment.MiddleLeft;
            stButton.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            stButton.ImageScaling = ToolStripItemImageScaling.None;
        }
        
        private OpcUaSymbolPublishingPresenter Presenter => (OpcUaSymbolPublishingPresenter)Editor;
        
        internal void ShowRootNodes(IEnumerable<IAddressSpaceNode> rootNodes)
        {
            try
            {
                _bFromController = true;
                _cmbRootNodes.Items.Clear();
                foreach (IAddressSpaceNode asn in rootNodes)
                {
                    var item = new AddressSpaceNodeListBoxItem(asn);
                    if (!_cmbRootNodes.Items.Contains(item))
                    {
                        _cmbRootNodes.Items.Add(item);
                    }
                }
            }
            finally
            {
                _bFromController = false;
            }
        }

        internal void SelectRootNode(IAddressSpaceNode rootNode)
        {
            try
            {
                _bFromController = true;
                if (rootNode == null)
                {
                    _cmbRootNodes.SelectedIndex = -1;
                    return;
                }
                var item = new AddressSpaceNodeListBoxItem(rootNode);
                _cmbRootNodes.SelectedItem = item;
            }
            finally
            {
                _bFromController = false;
            }
        }

        internal void ShowUseUserMgmtForAccessRights(bool bUseUserMgmtForAccessRights)
        {
            try
            {
                _bFromController = true;
                _userMgmtForAccessRightsCheckBox.CheckBox.Checked = bUseUserMgmtForAccessRights;
            }
            finally
            {
                _bFromController = false;
            }
        }
        internal void SetFocus(EEditorPosition ePosition)
        {
            switch (ePosition)
            {
                case EEditorPosition.RootNode:
                    _cmbRootNodes.Select();
                    _cmbRootNodes.Focus();
                    break;
                case EEditorPosition.UseUserMgmtForAccessRights:
                    _userMgmtForAccessRightsCheckBox.CheckBox.Select();
                    _userMgmtForAccessRightsCheckBox.CheckBox.Focus();
                    break;
            }
        }
        
        internal void ShowError(EEditorPosition ePosition, string stErrorMessage)
        {
            switch (ePosition)
            {
                case EEditorPosition.RootNode:
                    _errorProvider.SetIconAlignment(
                        _cmbRootNodes.Control, ErrorIconAlignment.MiddleLeft);
                    _errorProvider.SetError(_cmbRootNodes.Control, stErrorMessage);
                    break;
            }
        }
        
        internal void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.SearchEvents:
                    _searchEventsBtn.Enabled = bEnable;
                    break;
                
                case EEditorPosition.EventTypes:
                    _ttvEvents.Enabled = bEnable;
                    break;
            }
            
        }
        
        protected override void OnHandleDestroyed(EventArgs e)
        {
             ((OpcUaSymbolPublishingPresenter)this.Editor).ViewClosing();
             base.OnHandleDestroyed(e);
        }
        
        public IEditor Editor { get; }
        public Control Control => this;
        public Control[] Panes => null;
        
        // Roll our own implementation of "Caption" because we want to show the plugin-internal
        // information model alias in the title line of the editor.
        public string Caption
        {
            get
            {
                var metaObject = Editor.GetObjectToRead();
                var symPubObj = metaObject.Object as OpcUaSymbolPublishingObject;
                IOpcUaInformationModelIdentification modelId = symPubObj?.InformationModelId;
                if (modelId != null)
                {
                    modelId = APEnvironment.OpcUaInformationModelRepository.ModelIdentificationWithMetaInfo(modelId);
                }
                if (!String.IsNullOrEmpty(modelId?.Alias))
                {
                    return metaObject.Name + " [" + modelId.Alias + "]";
                }
                else if (modelId?.ModelUri != null)
                {
                    return metaObject.Name + " [" + modelId.ModelUri + "]";
                }
                else
                {
                    return metaObject.Name;
                }
            }
        }

        public string Description => string.Empty;
        public Icon SmallIcon => Icons.Cloud;
        public Icon LargeIcon => SmallIcon;
        public DockingPosition DefaultDockingPosition => DockingPosition.MDIChild;
        public DockingPosition PossibleDockingPositions => DockingPosition.MDIChild;

        public bool CanExecuteStandardCommand(Guid commandGuid) => 
            Presenter.CanExecuteStandardCommand(commandGuid);

        public int ComparePositions(long nPosition1, long nPosition2) => 0;

        public void ExecuteStandardCommand(Guid commandGuid) => 
            Presenter.ExecuteStandardCommand(commandGuid);

        public void Mark(long nPosition, int nLength, object tag)
        {
        }
        
        public void Select(long nPosition, int nLength) => Presenter.Select(nPosition, nLength);

        public void UnmarkAll(object tag)
        {
        }
        
        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = -1;
        }

        #region Equals and GetHashCode implementations
        public override int GetHashCode()
        {
            return 517744472 + System.Collections.Generic.EqualityComparer<IEditor>.Default.GetHashCode(Editor);
        }

        public override bool Equals(object obj)
        {
            var editor = obj as OpcUaSymbolPublishingEditorView;
            return editor != null &&
                   System.Collections.Generic.EqualityComparer<IEditor>.Default.Equals(this.Editor, editor.Editor);
        }
        #endregion

        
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
            base.Dispose(disposing);
        }
        
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(OpcUaSymbolPublishingEditorView));
            this._ttvSymbols = new TreeTableView();
            this._errorProvider = new ErrorProvider(this.components);
            this._tabControl = new TabControl();
            this._tabPageObjects = new TabPage();
            this._toolStripObjects = new ToolStrip();
            this._searchSymbolsBtn = new ToolStripButton();
            this._createSymbolBtn = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripLabel2 = new ToolStripLabel();
            this._cmbRootNodes = new ToolStripComboBox();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this._userMgmtForAccessRightsLabel = new ToolStripLabel();
            this._userMgmtForAccessRightsCheckBox = new ToolStripCheckBox();
            this._tabPageEvents = new TabPage();
            this._ttvEvents = new TreeTableView();
            this._toolStripEvents = new ToolStrip();
            this._searchEventsBtn = new ToolStripButton();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this._tabControl.SuspendLayout();
            this._tabPageObjects.SuspendLayout();
            this._toolStripObjects.SuspendLayout();
            this._tabPageEvents.SuspendLayout();
            this._toolStripEvents.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttvSymbols
            // 
            this._ttvSymbols.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvSymbols, "_ttvSymbols");
            this._ttvSymbols.AutoRestoreSelection = false;
            this._ttvSymbols.BackColor = System.Drawing.SystemColors.Window;
            this._ttvSymbols.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvSymbols.DoNotShrinkColumnsAutomatically = false;
            this._ttvSymbols.ForceFocusOnClick = false;
            this._ttvSymbols.GridLines = false;
            this._ttvSymbols.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvSymbols.HideSelection = false;
            this._ttvSymbols.ImmediateEdit = false;
            this._ttvSymbols.Indent = 20;
            this._ttvSymbols.KeepColumnWidthsAdjusted = true;
            this._ttvSymbols.Model = null;
            this._ttvSymbols.MultiSelect = true;
            this._ttvSymbols.Name = "_ttvSymbols";
            this._ttvSymbols.NoSearchStrings = false;
            this._ttvSymbols.OnlyWhenFocused = false;
            this._ttvSymbols.OpenEditOnDblClk = true;
            this._ttvSymbols.ReadOnly = false;
            this._ttvSymbols.Scrollable = true;
            this._ttvSymbols.ShowLines = true;
            this._ttvSymbols.ShowPlusMinus = true;
            this._ttvSymbols.ShowRootLines = false;
            this._ttvSymbols.ToggleOnDblClk = false;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._tabPageObjects);
            this._tabControl.Controls.Add(this._tabPageEvents);
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _tabPageObjects
            // 
            this._tabPageObjects.Controls.Add(this._toolStripObjects);
            this._tabPageObjects.Controls.Add(this._ttvSymbols);
            resources.ApplyResources(this._tabPageObjects, "_tabPageObjects");
            this._tabPageObjects.Name = "_tabPageObjects";
            this._tabPageObjects.UseVisualStyleBackColor = true;
            // 
            // _toolStripObjects
            // 
            this._toolStripObjects.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._toolStripObjects.Items.AddRange(new ToolStripItem[] {
            this._searchSymbolsBtn,
            this._createSymbolBtn,
            this.toolStripSeparator1,
            this.toolStripLabel2,
            this._cmbRootNodes,
            this.toolStripSeparator2,
            this._userMgmtForAccessRightsLabel,
            this._userMgmtForAccessRightsCheckBox});
            resources.ApplyResources(this._toolStripObjects, "_toolStripObjects");
            this._toolStripObjects.Name = "_toolStripObjects";
            // 
            // _searchSymbolsBtn
            // 
            this._searchSymbolsBtn.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._searchSymbolsBtn, "_searchSymbolsBtn");
            this._searchSymbolsBtn.Name = "_searchSymbolsBtn";
            // 
            // _createSymbolBtn
            // 
            this._createSymbolBtn.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._createSymbolBtn, "_createSymbolBtn");
            this._createSymbolBtn.Name = "_createSymbolBtn";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripLabel2
            // 
            resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
            this.toolStripLabel2.Name = "toolStripLabel2";
            // 
            // _cmbRootNodes
            // 
            this._cmbRootNodes.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cmbRootNodes, "_cmbRootNodes");
            this._cmbRootNodes.Name = "_cmbRootNodes";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // _userMgmtForAccessRightsLabel
            // 
            this._userMgmtForAccessRightsLabel.Name = "_userMgmtForAccessRightsLabel";
            resources.ApplyResources(this._userMgmtForAccessRightsLabel, "_userMgmtForAccessRightsLabel");
            // 
            // _userMgmtForAccessRightsCheckBox
            // 
            this._userMgmtForAccessRightsCheckBox.Name = "_userMgmtForAccessRightsCheckBox";
            resources.ApplyResources(this._userMgmtForAccessRightsCheckBox, "_userMgmtForAccessRightsCheckBox");
            // 
            // _tabPageEvents
            // 
            this._tabPageEvents.Controls.Add(this._ttvEvents);
            this._tabPageEvents.Controls.Add(this._toolStripEvents);
            resources.ApplyResources(this._tabPageEvents, "_tabPageEvents");
            this._tabPageEvents.Name = "_tabPageEvents";
            this._tabPageEvents.UseVisualStyleBackColor = true;
            // 
            // _ttvEvents
            // 
            this._ttvEvents.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvEvents, "_ttvEvents");
            this._ttvEvents.AutoRestoreSelection = false;
            this._ttvEvents.BackColor = System.Drawing.SystemColors.Window;
            this._ttvEvents.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvEvents.DoNotShrinkColumnsAutomatically = false;
            this._ttvEvents.ForceFocusOnClick = false;
            this._ttvEvents.GridLines = false;
            this._ttvEvents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvEvents.HideSelection = false;
            this._ttvEvents.ImmediateEdit = false;
            this._ttvEvents.Indent = 20;
            this._ttvEvents.KeepColumnWidthsAdjusted = true;
            this._ttvEvents.Model = null;
            this._ttvEvents.MultiSelect = true;
            this._ttvEvents.Name = "_ttvEvents";
            this._ttvEvents.NoSearchStrings = false;
            this._ttvEvents.OnlyWhenFocused = false;
            this._ttvEvents.OpenEditOnDblClk = true;
            this._ttvEvents.ReadOnly = false;
            this._ttvEvents.Scrollable = true;
            this._ttvEvents.ShowLines = true;
            this._ttvEvents.ShowPlusMinus = true;
            this._ttvEvents.ShowRootLines = false;
            this._ttvEvents.ToggleOnDblClk = false;
            // 
            // _toolStripEvents
            // 
            this._toolStripEvents.Items.AddRange(new ToolStripItem[] {
            this._searchEventsBtn});
            resources.ApplyResources(this._toolStripEvents, "_toolStripEvents");
            this._toolStripEvents.Name = "_toolStripEvents";
            // 
            // _searchEventsBtn
            // 
            this._searchEventsBtn.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this._searchEventsBtn, "_searchEventsBtn");
            this._searchEventsBtn.Name = "_searchEventsBtn";
            // 
            // OpcUaSymbolPublishingEditorView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._tabControl);
            this.Name = "OpcUaSymbolPublishingEditorView";
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this._tabControl.ResumeLayout(false);
            this._tabPageObjects.ResumeLayout(false);
            this._tabPageObjects.PerformLayout();
            this._toolStripObjects.ResumeLayout(false);
            this._toolStripObjects.PerformLayout();
            this._tabPageEvents.ResumeLayout(false);
            this._tabPageEvents.PerformLayout();
            this._toolStripEvents.ResumeLayout(false);
            this._toolStripEvents.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        
        private bool _bFromController;
        private System.ComponentModel.IContainer components;
        private TreeTableView _ttvSymbols;
        private ErrorProvider _errorProvider;
        private TabControl _tabControl;
        private TabPage _tabPageObjects;
        private ToolStrip _toolStripObjects;
        private ToolStripButton _searchSymbolsBtn;
        private ToolStripButton _createSymbolBtn;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripComboBox _cmbRootNodes;
        private TabPage _tabPageEvents;
        private ToolStrip _toolStripEvents;
        private ToolStripButton _searchEventsBtn;
        private TreeTableView _ttvEvents;
        private ToolStripLabel toolStripLabel2;
        private ToolStripLabel _userMgmtForAccessRightsLabel;
        private ToolStripCheckBox _userMgmtForAccessRightsCheckBox;
        private ToolStripSeparator toolStripSeparator2;
    }
}
