/*
 * Displays imported log entries in a resizable tool window as a tree with four columns: severity
 * icon, timestamp, description and component. ModelImportedLoggerEntries turns each entry into a
 * root row built from the first line of its Info text, plus one child row for each further
 * non-empty line. TreeNodeImportedLoggerNodes supplies the cell values for each row. The dialog
 * sizes the columns in proportion to the view's width and cycles the sort order when a column
 * header is clicked. Mouse-up and double-click on the tree are handed to a shared exception
 * log-entry handler that carries the PLC guid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// A dialog that shows imported logger entries.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_log.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Log_device.htm")]
    public class ImportedLoggerEntriesDialog : Form
    {
        private IImportedLoggerEntries[] _entries;
        /// <summary>
        /// Receives the tree view's MouseUp and DoubleClick events. Its PLCGuid is set before those
        /// events are wired in the constructor.
        /// </summary>
        private ExceptionLogEntryCommonEventHandlers _exceptionLogentryEventHandler;
        /// <summary>
        /// Kept so the column-click handler can read and change the current sort column and order.
        /// </summary>
        private ModelImportedLoggerEntries _model;
        private System.ComponentModel.IContainer components;
        private Button _buttonClose;
        private TreeTableView _treeViewImportedLoggerEntries;
        private Label label1;
        private Label _tbLoggerName;
        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="entries">Exported logger entries</param>
        /// <param name="plcGuid">If the LogEntries were collected from a PLC this is the GUID of this PLC. 
        ///        If they were collected from a logger device the GUID has to be set to empty.</param>
        public ImportedLoggerEntriesDialog(string loggerName, IImportedLoggerEntries[] entries, Guid plcGuid)
        {
            // This must run first because the model's constructor writes ShowLines and
            // ShowPlusMinus on the tree view, which only exists after InitializeComponent.
            InitializeComponent();
            this._entries = entries;
            // The model gets the view so it can switch to expand buttons when any entry has extra
            // lines.
            this._model = new ModelImportedLoggerEntries(entries, this._treeViewImportedLoggerEntries);
            this._treeViewImportedLoggerEntries.Model = this._model;
            this._tbLoggerName.Text = loggerName;
            this._exceptionLogentryEventHandler = new ExceptionLogEntryCommonEventHandlers();
            this._exceptionLogentryEventHandler.PLCGuid = plcGuid;
            this._treeViewImportedLoggerEntries.MouseUp += this._exceptionLogentryEventHandler.OnTreeTableViewMouseUp;
            this._treeViewImportedLoggerEntries.DoubleClick += this._exceptionLogentryEventHandler.OnOpenSourcePositionForException;
        }

        /// <summary>
        /// Called when the HandleOwner is created. Set the column width for each column.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The four widths are 1/10, 1/5, 1/2 and 1/5 of the view's width. For example, a width
            // of 600 px gives 60, 120, 300 and 120. Integer division can leave the total a few
            // pixels short. The four columns exist here because the constructor has already set
            // the model.
            this._treeViewImportedLoggerEntries.Columns[0].Width = this._treeViewImportedLoggerEntries.Width / 10;
            this._treeViewImportedLoggerEntries.Columns[1].Width = this._treeViewImportedLoggerEntries.Width / 5;
            this._treeViewImportedLoggerEntries.Columns[2].Width = this._treeViewImportedLoggerEntries.Width / 2;
            this._treeViewImportedLoggerEntries.Columns[3].Width = this._treeViewImportedLoggerEntries.Width / 5;
        }

        /// <summary>
        /// Called when the size of window changes. Adapt the size of columns.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // This guard skips resizing while the view has no columns, for example when the size
            // changes before the constructor assigns the model.
            if (this._treeViewImportedLoggerEntries.Columns.Count > 0)
            {
                this._treeViewImportedLoggerEntries.Columns[0].Width = this._treeViewImportedLoggerEntries.Width / 10;
                this._treeViewImportedLoggerEntries.Columns[1].Width = this._treeViewImportedLoggerEntries.Width / 5;
                this._treeViewImportedLoggerEntries.Columns[2].Width = this._treeViewImportedLoggerEntries.Width / 2;
                this._treeViewImportedLoggerEntries.Columns[3].Width = this._treeViewImportedLoggerEntries.Width / 5;
            }
        }

        /// <summary>
        /// Sort items when clicking header columns
        /// </summary>
        private void _treeViewImportedLoggerEntries_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (_model == null) return;
            try
            {
                this._treeViewImportedLoggerEntries.BeginUpdate();
                // Clicking the current sort column cycles the order Ascending → Descending → None
                // → Ascending. The model starts at column 0 with SortOrder.None, so the first
                // click on column 0 sorts ascending.
                if (e.Column == _model.SortColumn)
                {
                    if (_model.SortOrder == SortOrder.Ascending)
                    {
                        _model.Sort(e.Column, SortOrder.Descending);
                    }
                    else if (_model.SortOrder == SortOrder.Descending)
                    {
                        _model.Sort(e.Column, SortOrder.None);
                    }
                    else
                    {
                        _model.Sort(e.Column, SortOrder.Ascending);
                    }
                    this._treeViewImportedLoggerEntries.SetColumnHeaderSortOrderIcon(e.Column, _model.SortOrder);
                }
                else
                {
                    // Clicking a different column clears the old column's sort icon and starts
                    // that column in ascending order.
                    this._treeViewImportedLoggerEntries.SetColumnHeaderSortOrderIcon(this._model.SortColumn, SortOrder.None);
                    _model.Sort(e.Column, SortOrder.Ascending);
                    this._treeViewImportedLoggerEntries.SetColumnHeaderSortOrderIcon(e.Column, _model.SortOrder);
                }
            }
            catch
            {
            }
            finally
            {
                // EndUpdate runs in finally so the view resumes drawing even if sorting throws.
                this._treeViewImportedLoggerEntries.EndUpdate();
            }

        }

        /// <summary>
        /// Called when the close button is pressed. Close dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _buttonClose_Click(object sender, EventArgs e)
        {
            // The button is also the form's CancelButton with DialogResult.Cancel, so pressing Esc
            // closes the dialog as well.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Clickable header is what raises ColumnClick for sorting. ShowLines starts true and
        /// ShowPlusMinus false, and the model may swap them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportedLoggerEntriesDialog));
            this._buttonClose = new Button();
            this._treeViewImportedLoggerEntries = new TreeTableView();
            this.label1 = new Label();
            this._tbLoggerName = new Label();
            this.SuspendLayout();
            // 
            // _buttonClose
            // 
            resources.ApplyResources(this._buttonClose, "_buttonClose");
            this._buttonClose.DialogResult = DialogResult.Cancel;
            this._buttonClose.Name = "_buttonClose";
            this._buttonClose.UseVisualStyleBackColor = true;
            this._buttonClose.Click += new EventHandler(this._buttonClose_Click);
            // 
            // _treeViewImportedLoggerEntries
            // 
            this._treeViewImportedLoggerEntries.AllowColumnReorder = false;
            resources.ApplyResources(this._treeViewImportedLoggerEntries, "_treeViewImportedLoggerEntries");
            this._treeViewImportedLoggerEntries.AutoRestoreSelection = true;
            this._treeViewImportedLoggerEntries.BackColor = SystemColors.Window;
            this._treeViewImportedLoggerEntries.BorderStyle = BorderStyle.Fixed3D;
            this._treeViewImportedLoggerEntries.DoNotShrinkColumnsAutomatically = false;
            this._treeViewImportedLoggerEntries.ForceFocusOnClick = false;
            this._treeViewImportedLoggerEntries.GridLines = true;
            this._treeViewImportedLoggerEntries.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._treeViewImportedLoggerEntries.HideSelection = false;
            this._treeViewImportedLoggerEntries.ImmediateEdit = false;
            this._treeViewImportedLoggerEntries.Indent = 20;
            this._treeViewImportedLoggerEntries.KeepColumnWidthsAdjusted = false;
            this._treeViewImportedLoggerEntries.Model = null;
            this._treeViewImportedLoggerEntries.MultiSelect = true;
            this._treeViewImportedLoggerEntries.Name = "_treeViewImportedLoggerEntries";
            this._treeViewImportedLoggerEntries.NoSearchStrings = false;
            this._treeViewImportedLoggerEntries.OnlyWhenFocused = false;
            this._treeViewImportedLoggerEntries.OpenEditOnDblClk = false;
            this._treeViewImportedLoggerEntries.ReadOnly = false;
            this._treeViewImportedLoggerEntries.Scrollable = true;
            this._treeViewImportedLoggerEntries.ShowLines = true;
            this._treeViewImportedLoggerEntries.ShowPlusMinus = false;
            this._treeViewImportedLoggerEntries.ShowRootLines = true;
            this._treeViewImportedLoggerEntries.ToggleOnDblClk = false;
            this._treeViewImportedLoggerEntries.ColumnClick += new ColumnClickEventHandler(this._treeViewImportedLoggerEntries_ColumnClick);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbLoggerName
            // 
            resources.ApplyResources(this._tbLoggerName, "_tbLoggerName");
            this._tbLoggerName.Name = "_tbLoggerName";
            // 
            // ImportedLoggerEntriesDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._buttonClose;
            this.Controls.Add(this._tbLoggerName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._treeViewImportedLoggerEntries);
            this.Controls.Add(this._buttonClose);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "ImportedLoggerEntriesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// ModelImportedLoggerEntries used as TreeModel for the TreeTableView representing 
    /// the imported log entries
    /// </summary>
    public class ModelImportedLoggerEntries : AbstractTreeTableModel
    {
        /// <summary>
        /// The entries and view are only used inside the constructor. _sortOrder and _sortColumn
        /// start at their defaults, SortOrder.None and 0.
        /// </summary>
        IImportedLoggerEntries[] _entries;
        TreeTableView _view;
        SortOrder _sortOrder;
        int _sortColumn;

        public ModelImportedLoggerEntries(IImportedLoggerEntries[] entries, TreeTableView view)
        {
            this._entries = entries;
            this._view = view;

            UnderlyingModel.AddColumn(Strings.LoggerColumn_Severity, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Timestamp, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Description, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Component, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            foreach (IImportedLoggerEntries le in _entries)
            {
                // Info is split on '\n' only. For example, "Exception X\n at Foo\n\n at Bar" gives
                // a root row "Exception X" and child rows " at Foo" and " at Bar", because the
                // empty line is skipped. A trailing '\n' adds only an empty piece, which is
                // skipped.
                string[] allInfoLines = le.Info.Split('\n');

                // First row summarizes the entry
                TreeNodeImportedLoggerNodes parentNode = new TreeNodeImportedLoggerNodes(le, null, allInfoLines[0]);
                // Only summary rows are added as roots. Each child attaches itself to its parent
                // in its own constructor, and RaiseInserted then tells the view about it.
                UnderlyingModel.AddRootNode(parentNode);
                
                //All other rows are collapsed
                if (allInfoLines.Length > 1)
                {
                    // Despite its name, bEmptyLine becomes true once at least one non-empty extra
                    // line has produced a child row.
                    bool bEmptyLine = false;
                    for (int i = 1; i < allInfoLines.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(allInfoLines[i]))
                        {
                            bEmptyLine = true;
                            TreeNodeImportedLoggerNodes childNode = new TreeNodeImportedLoggerNodes(le, parentNode, allInfoLines[i]);
                            // The child has just been appended in its constructor, so GetIndex
                            // returns its position as the last child.
                            RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(childNode), childNode));
                        }
                    }
                    if (bEmptyLine)
                    {
                        // Once any entry has child rows, the view switches to plus/minus buttons
                        // without lines. This setting then applies to the whole tree.
                        _view.ShowLines = false;
                        _view.ShowPlusMinus = true;
                    }
                }
            }
        }
        internal SortOrder SortOrder { get { return _sortOrder; } }
        internal int SortColumn { get { return _sortColumn; } }
        /// <summary>
        /// Records the requested column and order. For SortOrder.None it re-sorts with column 1
        /// (the timestamp) and Descending, which serves as the default order.
        /// </summary>
        internal void Sort(int column, SortOrder order)
        {
            _sortColumn = column;
            _sortOrder = order;
            if (_sortOrder != SortOrder.None)
                this.UnderlyingModel.Sort(null, false,
                    new LoggerComparer(this.SortColumn, this.SortOrder));
            else
                this.UnderlyingModel.Sort(null, false,
                    new LoggerComparer(1, SortOrder.Descending));
        }
    }

    /// <summary>
    /// TreeNodeImportedLoggerNodes
    /// </summary>
    class TreeNodeImportedLoggerNodes : AbstractLoggerNode, ITreeTableNode, ILoggerPageDataNode
    {
        /// <summary>
        /// These column indices match the order in which ModelImportedLoggerEntries adds its
        /// columns.
        /// </summary>
        private const int SEVERITY = 0,
                          TIMESTAMP = 1,
                          DESCRIPTION = 2,
                          COMPONENT = 3;

        /// <summary>
        /// Each node holds its own references to the six severity images, which InitImages sets
        /// when the node is constructed.
        /// </summary>
        private Image IMAGE_ERROR;
        private Image IMAGE_WARNING;
        private Image IMAGE_INFO;
        private Image IMAGE_EXCEPTION;
        private Image IMAGE_EMPTY;
        private Image IMAGE_DEBUG;

        /// <summary>
        /// Filled by the constructors of child nodes, which add themselves to their parent's list.
        /// </summary>
        private LList<TreeNodeImportedLoggerNodes> _childNodes = new LList<TreeNodeImportedLoggerNodes>();
        private IImportedLoggerEntries _entry;
        private string _stDescription = string.Empty;
        private TreeNodeImportedLoggerNodes _parent = null;

        /// <summary>
        /// A null parentNode makes this a root summary row. Otherwise the node appends itself to
        /// the parent's children.
        /// </summary>
        public TreeNodeImportedLoggerNodes(IImportedLoggerEntries entry, TreeNodeImportedLoggerNodes parentNode, string stDescription)
        {
            this._entry = entry;
            this._stDescription = stDescription;
            _parent = parentNode;
            if (parentNode != null)
            {
                parentNode._childNodes.Add(this);
            }
            InitImages();
        }

        /// <summary>
        /// Loads the six bitmaps and makes the colour of each one's top-left pixel transparent, so
        /// that pixel's colour acts as the background key.
        /// </summary>
        private void InitImages()
        {
            IMAGE_ERROR = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Error.bmp");
            IMAGE_WARNING = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Warning.bmp");
            IMAGE_INFO = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Info.bmp");
            IMAGE_EXCEPTION = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Exception.bmp");
            IMAGE_EMPTY = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Empty.bmp");
            IMAGE_DEBUG = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Debug.bmp");

            ((Bitmap)IMAGE_ERROR).MakeTransparent(((Bitmap)IMAGE_ERROR).GetPixel(0, 0));
            ((Bitmap)IMAGE_WARNING).MakeTransparent(((Bitmap)IMAGE_WARNING).GetPixel(0, 0));
            ((Bitmap)IMAGE_INFO).MakeTransparent(((Bitmap)IMAGE_INFO).GetPixel(0, 0));
            ((Bitmap)IMAGE_EXCEPTION).MakeTransparent(((Bitmap)IMAGE_EXCEPTION).GetPixel(0, 0));
            ((Bitmap)IMAGE_EMPTY).MakeTransparent(((Bitmap)IMAGE_EMPTY).GetPixel(0, 0));
            ((Bitmap)IMAGE_DEBUG).MakeTransparent(((Bitmap)IMAGE_DEBUG).GetPixel(0, 0));
        }

        public override string Description
        {
            get
            {
                return _stDescription;
            }
        }

        public override string ComponentName
        {
            get 
            {
                return this._entry.Component;
            }
        }

        /// <summary>
        /// The timestamp text is parsed with DateTime.TryParse and the current culture; text that
        /// cannot be parsed yields DateTime.MinValue. The cell itself shows the raw text.
        /// </summary>
        public override DateTime TimeStamp
        {
            get 
            {
                DateTime dtTimeStamp;
                if (DateTime.TryParse(this._entry.TimeStamp, out dtTimeStamp))
                {
                    return dtTimeStamp;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Every imported node reports handle 0.
        /// </summary>
        public override uint EntryHandle
        {
            get { return 0; }
        }

        public override string Severity
        {
            get 
            {
                // Returns the enum member's name, not the image shown in the severity column.
                return _entry.Severity.ToString();
            }
        }

        public int ChildCount
        {
            get
            {
                return _childNodes.Count;
            }
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        /// <summary>
        /// Returns -1 for a node of another type or one that is not in this node's children.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return node is TreeNodeImportedLoggerNodes ? _childNodes.IndexOf(node as TreeNodeImportedLoggerNodes) : -1;
        }

        /// <summary>
        /// Root rows show the severity icon, timestamp, description and component. Child rows show
        /// only their description line, with an empty icon and empty timestamp and component cells.
        /// Unknown column indices yield an empty string.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case SEVERITY:
                    Image img = null;
                    if (_parent == null)
                    {
                        switch (_entry.Severity)
                        {
                            case LogSeverity.Informations:
                                img = IMAGE_INFO;
                                break;
                            case LogSeverity.Warnings:
                                img = IMAGE_WARNING;
                                break;
                            case LogSeverity.Errors:
                                img = IMAGE_ERROR;
                                break;
                            case LogSeverity.Exceptions:
                                img = IMAGE_EXCEPTION;
                                break;
                            case LogSeverity.DebugMessages:
                                img = IMAGE_DEBUG;
                                break;
                            default:
                                img = IMAGE_EMPTY;
                                break;
                        }
                    }
                    else
                    {
                        // The severity icon marks only the summary row; child rows get the empty
                        // image.
                        img = IMAGE_EMPTY;
                    }                   
                    // The severity cell carries an icon only, with an empty label.
                    return new IconLabelTreeTableViewCellData(img, string.Empty);
                case TIMESTAMP:
                    return _parent == null ? _entry.TimeStamp : string.Empty;
                case DESCRIPTION:
                    return _stDescription;
                case COMPONENT:                    
                    return _parent == null ? _entry.Component : string.Empty;
                default:
                    return string.Empty;
            }
        }

        public bool HasChildren
        {
            get
            {
                return _childNodes.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Editing is rejected: IsEditable returns false for every column and SetValue throws.
            throw new InvalidOperationException("Not editable!");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Swaps two children in place; both indices must be valid positions in _childNodes.
            TreeNodeImportedLoggerNodes oldNode = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = oldNode;
        }        
    }
}
