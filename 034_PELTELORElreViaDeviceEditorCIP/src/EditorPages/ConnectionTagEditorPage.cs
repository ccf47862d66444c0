/*
 * Shows one editable row per EtherNet/IP connection of a local adapter and lets the user set a
 * connection tag that can rewrite that connection's path. Register attaches an UpdateHandler to
 * the adapter model and binds the model. On the first call only, it also copies the module's
 * connections into Connections and builds an EthernetIPConnectionTagModel with one ConnectionNode
 * per connection. Edits go through ConnectionNode.SetValue into the EthernetIpConnection, and each
 * accepted edit then checks through the frame that the connector still exists. A parameter change
 * from the parent frame only sets a flag, which is acted on when the page is next shown; Dispose
 * in the designer part calls Unregister.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System.Linq;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EditorPages
{
    [AssociatedOnlineHelpTopicAttribute(@"core_EthernetIP_Configuration_Editor.chm::/_enic_edt_adapter_connection_tag.htm")]
    public partial class ConnectionTagEditorPage : UserControl, IEditorPage, IEditorPageAppearance3, IVerticalTabPageAppearance
    {
        /// <summary>
        /// Replaced on every Register and shared by Reload, Save and Unregister, which all do
        /// nothing while it is still null, that is before the first Register.
        /// </summary>
        private Parameters.UpdateHandler _updateHandler;
        /// <summary>
        /// variable to store the ConnectorEditorFrame (parent) control of this user control.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame = null;

        private LocalAdapter.LocalAdapterModel _adaptermodel;
        /// <summary>
        /// Filled once from the adapter's communication module during the first Register; Refill
        /// reads it to create the tree rows.
        /// </summary>
        public List<EthernetIpConnection> Connections { get; } = new List<EthernetIpConnection>();
        /// <summary>
        /// Set by _ehParameterChanged and cleared by the IsHidden setter, so a parameter change
        /// made while the page is hidden leads to a single Reload when the page is shown.
        /// </summary>
        private bool _bReload = false;

        private bool _isOnline = false;

        /// <summary>
        /// This method initialize the control (IDE usual action).
        /// </summary> 
        public ConnectionTagEditorPage()
        {
            InitializeComponent();
        }

        public CIPAdapterEditorBase Editor {get;set;}

        /// <summary>
        /// This method registers the model. It advises necessary events.
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="configModel"></param>
        public void Register(CIPAdapterEditorBase editor, LocalAdapter.LocalAdapterModel configModel)
        {
           
           ((System.ComponentModel.ISupportInitialize)this._deviceInfoBindingSource).BeginInit();
           Editor = editor;
           this._adaptermodel = configModel;
            // The handler gets both the editor and the adapter model and is reloaded at once,
            // before the model becomes the binding source's data.
            _updateHandler = new Parameters.UpdateHandler(editor, this._adaptermodel);
            _updateHandler.Reload();

            this._deviceInfoBindingSource.DataSource = this._adaptermodel;
           
            ((System.ComponentModel.ISupportInitialize)this._deviceInfoBindingSource).EndInit();

            // The tree model, the Connections list and the tree rows are built only on the first
            // Register.
            if (_ConnectionTagTree.Model == null)
            {
                foreach (EthernetIpConnection item in _adaptermodel.CommunicationModule.Connections)
                {
                    Connections.Add(item);
                }

                // The model receives the tree view and this control, since Control returns this.
                // Refill has to run after this assignment because it casts
                // _ConnectionTagTree.Model to EthernetIPConnectionTagModel.
                _ConnectionTagTree.Model = new EthernetIPConnectionTagModel(_ConnectionTagTree, this.Control);                
                this.Refill();
            }
        }

        /// <summary>
        /// SetProjectChange looks the connector up through ConnectorEditorFrame with this id, so it
        /// has to be set before the first edit is accepted.
        /// </summary>
        public int ConnectorId { get; set; }
        
        /// <summary>
        /// This method validates the synchronization between the model and the parameters during an update channel and reload.
        /// </summary>
        public void SetProjectChange(object sender, EventArgs e)
        {
            //Does this connector exist anymore? We need to find this out, before setting new data, to crech crash
            //which was caused by rowstatuses without a matching device parameter...
            IConnector connector = ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
            // The handler is reloaded only when the frame returns no connector for ConnectorId;
            // otherwise the call has no effect.
            if (connector==null)
                Reload();
        }

        public void Unregister()
        {
            if (_updateHandler!=null)
                this._updateHandler.Dispose();
        }
        /// <summary>
        /// This method returns the parent control.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _ParentFrame; }
            set
            {
                // Passing null while a frame is attached only detaches _ehParameterChanged. Any
                // other value becomes the frame and, if it is non-null, gets the handler attached.
                if (value == null &&
                    _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                }
                else
                {
                    _ParentFrame = value;
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    }
                }
            }
        }
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        #region updating output model
        public void Reload()
        {
            if (_updateHandler!=null) _updateHandler.Reload();
        }
#endregion

        /// <summary>
        /// This method fills the tree with all objects from the Connection List.
        /// </summary>
        void Refill()
        {
            // Each connection becomes one root-level row, in list order. Every call appends rows,
            // which is why this runs only from the first Register.
            foreach (EthernetIpConnection item in Connections)
            {
                ((EthernetIPConnectionTagModel)_ConnectionTagTree.Model).AddConnection(item);
            }            
        }

        /// <summary>
        /// This method saves model to parameters.
        /// </summary>
        public void Save(bool bCommit)
        {
            // bCommit is passed through unchanged, and the second argument is always true.
            if (_updateHandler!=null) _updateHandler.Save(bCommit, true);
        }
        #region IVisibleEditor Members

        bool _bIsHidden = true;

        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                _bIsHidden = value;
                // The Reload runs only when the page turns visible with a pending flag. The flag
                // is cleared first, so the next change starts a new cycle.
                if (!_bIsHidden && _bReload)
                {
                    _bReload = false;
                    Reload();
                }
            }
        }

        #endregion

        #region IEditorPage Members

        public string PageIdentifier
        {
            get { return @"ConnectionTagEditorPage"; }
        }

        public string PageName
        {
            get { return Strings.ConnectionTagPageName; }
        }

        public Icon Icon
        {
            get 
            {
                return null;
            }
        }

        #endregion

        #region IEditorPage Members

        public IList<Control> OnlineModeExcludeList 
        {
            get
            {
                // A new list holding only the tree is built on each call.
                return new List<Control>() { this._ConnectionTagTree };
            }
        }

        public bool IsOnline 
        {
            get
            {
                return _isOnline;
            }
            set
            {
                _isOnline = value;
                // Online mode makes the tree read-only, which blocks tag edits while online.
                _ConnectionTagTree.ReadOnly = value;
            }
        }

        public bool HasOnlineMode  
        {
            get { return false; }
        }

        #endregion

        #region IVerticalTabPageAppearance Members
        // do nothing, nothing has to be changed according to these methods
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
                // do nothing
            }
        }

        public System.Drawing.Color MarkerColor
        {
            get
            {
                return Color.Empty;
            }
            set
            {
                // do nothing
            }
        }

        public string ToolTipText
        {
            get { return String.Empty; }
        }

        #endregion

        public Control Control { get { return this; } }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Every accepted edit in the tree leads to the connector existence check in
        /// SetProjectChange.
        /// </summary>
        private void _ConnectionTagTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            SetProjectChange(sender, e);
        }
    }

    /// <summary>
    /// A tree model for the connection list
    /// </summary>
    class EthernetIPConnectionTagModel : AbstractTreeTableModel
    {
        public Control _control;
        public EthernetIPConnectionTagModel(TreeTableView view, Control control)
        {
            this._control = control;
            this.View = view;
            // Columns are added in the order that ConnectionNode's column constants 0 to 3 assume.
            // The last argument is true only for the connection tag column, the same column that
            // ConnectionNode.IsEditable accepts.
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnConnectionName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnTransportType, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnPath, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);            
            this.UnderlyingModel.AddColumn(Strings.TreeTableColumnConnectionTag, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
        }

        ///<summary>
        /// A Connection node is added as a child to the root node which is invisible (sentinel).
        /// </summary>
        public ConnectionNode AddConnection(EthernetIpConnection item)
        {            
            ConnectionNode cnode = null;
            try
            {
                // BeginUpdate and EndUpdate bracket the insertion, and the finally makes EndUpdate
                // run even if creating the node or AddRootNode throws.
                View.BeginUpdate();
                cnode = new ConnectionNode(item, this, _control);
                this.UnderlyingModel.AddRootNode(cnode);                
            }
            finally
            {
                View.EndUpdate();
            }
            return cnode;
        }
        public void RaiseChanged(ConnectionNode node)
        {
            if (node == null) { throw new ArgumentNullException("node"); }
            int nIndex;
            // ConnectionNode.Parent always returns null, so for these rows the index always comes
            // from the sentinel root.
            if (node.Parent != null)
            {
                nIndex = node.Parent.GetIndex(node);
            }
            else
            {
                nIndex = this.UnderlyingModel.Sentinel.GetIndex(node);
            }
            this.RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
        }
        /// <summary>
        /// Redetermines all data and updates the representation in the control.
        /// </summary>
        public void Invalidate()
        {
            // Only the first root row is reported, in a structure-changed event with a null
            // parent. With no rows, nothing is raised.
            if (this.UnderlyingModel.Sentinel.ChildCount > 0)
            {
                ITreeTableNode child = this.UnderlyingModel.Sentinel.GetChild(0);
                int nIndex = child.Parent == null ? this.UnderlyingModel.Sentinel.GetIndex(child) : child.Parent.GetIndex(child);

                this.RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, child));
            }
        }

        public TreeTableView View { get; }
    }

    class ConnectionNode : ITreeTableNode
    {
        private readonly EthernetIPConnectionTagModel _model;

        /// <summary>
        /// These indexes are shared by GetValue, SetValue and IsEditable and must match the
        /// AddColumn order in the model constructor.
        /// </summary>
        const int COLUMN_CONNECTIONNAME = 0;
        const int COLUMN_TRANSPORTTYPE = 1;
        const int COLUMN_CONPATH = 2;
        const int COLUMN_CONTAG = 3;

        public EthernetIpConnection ItemData { get; set; }

        public ConnectionNode(EthernetIpConnection item, EthernetIPConnectionTagModel model, Control control)
        {            
            this.ItemData = item;
            this._model = model;            
        }

        #region ITreeTableNode Members

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_CONNECTIONNAME:
                    return this.ItemData.ConnectionName;
                case COLUMN_TRANSPORTTYPE:
                    // The four known ApplicationType values map to localized labels; any other
                    // value shows an empty cell.
                    switch (this.ItemData.ApplicationType)
                    {
                        case ApplicationType.EXCLUSIVEOWNER:
                            return Strings.TransportTypeExclusiveOwner;
                        case ApplicationType.INPUTONLY:
                            return Strings.TransportTypeInputOnly;
                        case ApplicationType.LISTENONLY:
                            return Strings.TransportTypeListenOnly;
                        case ApplicationType.REDUNDANTOWNER:
                            return Strings.TransportTypeRedundantOwner;
                        default:
                            return string.Empty;
                    }
                case COLUMN_CONPATH:
                    // When a tag is set, the path cell shows ParseSymbolicEPath applied to the
                    // stored path with the tag. Without a tag, it returns the stored EPath object
                    // itself.
                    if (!string.IsNullOrEmpty(this.ItemData.ConnectionTag))
                    {
                        return this.ItemData.ConnectionPath.ParseSymbolicEPath(this.ItemData.ConnectionTag);
                    }
                    return this.ItemData.ConnectionPath;
                case COLUMN_CONTAG:
                    if (!string.IsNullOrEmpty(ItemData.ConnectionTag))
                    {
                        return this.ItemData.ConnectionTag;
                    }
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }

        }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                // set all changing values to model
                case COLUMN_CONTAG:
                    // Only the tag column is written. An empty entry restores DefaultEdsPath, and
                    // a non-empty one replaces the path only if ValidateConnectionPath succeeds.
                    // The tag text is stored either way, so entering "" gives an empty tag and the
                    // default path. The change is then raised through the model for any column.
                    if (string.IsNullOrEmpty(value.ToString()))
                    {
                        ItemData.ConnectionPath = ItemData.DefaultEdsPath;
                    }
                    else
                    {
                        EPath path;
                        if (ValidateConnectionPath(value, out path))
                        {
                            this.ItemData.ConnectionPath = path;
                        }
                    }

                    this.ItemData.ConnectionTag = value.ToString();
                    break;

            }
            // raise Model changes used for the check before connector get
            _model.RaiseChanged(this);
        }

        private bool ValidateConnectionPath(object value, out EPath path)
        {
            // set connection path
            path = new EPath(EPath.EPathType.PADDED);
            // The candidate is a new PADDED EPath given the current path through Clone, and
            // SetValue replaces ItemData.ConnectionPath only when SetEPath returns true.
            path.Clone(this.ItemData.ConnectionPath);

            if (path.SetEPath(value.ToString(), false, true))
            {
                return true;
            }
            return false;
        }        
        
        /// <summary>
        /// Rows are leaves: they have no children, GetIndex gives 0, GetChild gives null and Parent
        /// is null.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {                
                // Only the connection tag column accepts edits; every other column index is
                // reported as not editable.
                case COLUMN_CONTAG:
                    return true;
                default:
                    return false;
            }
        }
        public ITreeTableNode Parent
        {
            get { return null; }
        }
        #endregion
    }
}
