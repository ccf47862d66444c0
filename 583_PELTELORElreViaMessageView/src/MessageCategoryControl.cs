/*
 * Shows the messages of one category in a tree-table bound to its own MessageListModel, and lets
 * the user step through them and jump to their source positions. The constructor first builds the
 * view and then wires the model's added and lengthy-operation events to it. Column layout flows
 * both ways. Saved options seed the widths and order, and each resize writes them back and raises
 * ColumnWidthChanged with every width and the view order, so other controls can copy them. Next
 * and previous browsing walks the nodes from the focused one, wrapping at the ends and skipping
 * items that cannot go to a source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.MessageView
{
    public class MessageCategoryControl : UserControl
    {
        #region members...
        /// <summary>
        /// Created in InitializeComponent, so it is null until the constructor has called that.
        /// </summary>
        TreeTableView _treeTableView;
        /// <summary>
        /// Owned by this control and bound to the view; the category collection reloads and feeds
        /// it through Model.
        /// </summary>
        readonly MessageListModel _model = new MessageListModel();
        #endregion

        #region -=  C-Tors  =-
        /// <summary>
        /// Gives a control whose Category is null; the collection skips such a control when it
        /// processes message queues.
        /// </summary>
        public MessageCategoryControl()
            : this(null)
        {
        }

        public MessageCategoryControl(IMessageCategory category)
        {
            // Category has no setter, so this is the only place it is assigned.
            Category = category;

            InitializeComponent();
            // Must follow InitializeComponent, which creates the view and sets its Model to null.
            _treeTableView.Model = _model;
            _model.MessagesAdded += OnMessageAdded;
            _model.BeginLengthyOperation += OnBeginLengthyOperation;
            _model.EndLengthyOperation += OnEndLengthyOperation;

            _treeTableView.ColumnWidthChanged += OnColumnWidthChanged;

            // Saved widths are applied only once column indices have been saved. Columns 1 to 4
            // take the stored widths before the order is restored, and column 0 is left for
            // UpdateColumns to size.
            if (!DesignMode && OptionsHelper.ViewColumnIndices != null)
            {
                _treeTableView.Columns2[1].Width = OptionsHelper.ActionColumnWidth;
                _treeTableView.Columns2[2].Width = OptionsHelper.ProjectColumnWidth;
                _treeTableView.Columns2[3].Width = OptionsHelper.ObjectColumnWidth;
                _treeTableView.Columns2[4].Width = OptionsHelper.PositionColumnWidth;
                _treeTableView.SetViewColumnIndices(OptionsHelper.ViewColumnIndices);
            }
        }
        #endregion

        #region -=  Public/Internal  =-
        public IMessageCategory Category { get; }

        /// <summary>
        /// Returns -1 when nothing is focused, which RestoreSelection treats as out of range.
        /// </summary>
        public int GetCurrentFocusedRow()
        {
            TreeTableViewNode focusedNode = _treeTableView.FocusedNode;
            if (focusedNode == null) return -1;
            return _treeTableView.GetRowOfNode(focusedNode);
        }

        /// <summary>
        /// A row of -1 or one past the current visible rows does nothing, so a row saved before the
        /// list changed can be passed back without a check.
        /// </summary>
        public void RestoreSelection(int row)
        {
            if (row >= 0 && row < _treeTableView.VisibleRowCount)
            {
                TreeTableViewNode node = _treeTableView.GetNodeAtRow(row);
                node.Selected = true;
                node.Focus(0);
            }
        }

        /// <summary>
        /// Does nothing until the window handle exists. When bInitial is set, it reapplies the
        /// saved order and the widths of columns 1 to 4, with minimums of 65 and 120. Every call
        /// then gives column 0 the remaining width.
        /// </summary>
        public void UpdateColumns(bool bInitial)
        {
            if (IsHandleCreated)
            {
                if (bInitial)
                {
                    // A failure while restoring the saved order is swallowed, so the widths below
                    // are still applied.
                    try
                    {
                        int[] indices = OptionsHelper.ViewColumnIndices;
                        if (indices != null)
                        {
                            _treeTableView.SetViewColumnIndices(indices);
                        }
                    }
                    catch
                    {}

                    _treeTableView.Columns2[1].Width = Math.Max(65, OptionsHelper.ActionColumnWidth);
                    _treeTableView.Columns2[2].Width = Math.Max(120, OptionsHelper.ProjectColumnWidth);
                    _treeTableView.Columns2[3].Width = Math.Max(120, OptionsHelper.ObjectColumnWidth);
                    _treeTableView.Columns2[4].Width = Math.Max(120, OptionsHelper.PositionColumnWidth);
                }

                // Example: a 1000 wide view, a 17 wide scroll bar and 3D borders of 2 leave
                // 1000-17-4-65-120-120-120 = 554 for column 0. A 600 wide view leaves 154, which
                // the floor raises to 240.
                int treeWidth = _treeTableView.Width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.Border3DSize.Width
                    - _treeTableView.Columns2[1].Width - _treeTableView.Columns2[2].Width
                    - _treeTableView.Columns2[3].Width - _treeTableView.Columns2[4].Width;
                _treeTableView.Columns2[0].Width = Math.Max(240, treeWidth);
            }
        }

        /// <summary>
        /// Yields false when the focused node's model node is not a MessageItem, so commands stay
        /// disabled on non-message rows.
        /// </summary>
        public bool CanGotoSourcePosition()
        {
            TreeTableViewNode focusedNode = _treeTableView.FocusedNode;
            MessageItem item = _treeTableView.GetModelNode(focusedNode) as MessageItem;
            if (item == null) return false;

            return item.CanGotoSourcePosition();
        }

        public void GotoSourcePosition()
        {
            TreeTableViewNode focusedNode = _treeTableView.FocusedNode;
            MessageItem item = _treeTableView.GetModelNode(focusedNode) as MessageItem;
            if (item != null) item.GotoSourcePosition();
        }

        /// <summary>
        /// Clears any other selection, selects and focuses the found node, and scrolls to it. Focus
        /// must come before GotoSourcePosition, which acts on the focused node.
        /// </summary>
        public void NextMessage()
        {
            TreeTableViewNode node = NextBrowsableNode;
            if (node != null)
            {
                DeselectAll();
                node.Selected = true;
                node.Focus(0);
                node.EnsureVisible(0);
                GotoSourcePosition();
            }
        }

        /// <summary>
        /// Runs the same search as NextMessage, so true means NextMessage will move.
        /// </summary>
        public bool CanNextMessage()
        {
            TreeTableViewNode node = NextBrowsableNode;
            return node != null;
        }

        public void PrevMessage()
        {
            TreeTableViewNode node = PrevBrowsableNode;
            if (node != null)
            {
                DeselectAll();
                node.Selected = true;
                node.Focus(0);
                node.EnsureVisible(0);
                GotoSourcePosition();
            }
        }

        public bool CanPrevMessage()
        {
            TreeTableViewNode node = PrevBrowsableNode;
            return node != null;
        }
        #endregion

        #region -=  Private  =-
        /// <summary>
        /// Copies the selection first, because clearing Selected may change SelectedNodes while it
        /// is being walked.
        /// </summary>
        private void DeselectAll()
        {
            TreeTableViewNode[] nodes = new TreeTableViewNode[_treeTableView.SelectedNodes.Count];
            _treeTableView.SelectedNodes.CopyTo(nodes, 0);
            foreach (TreeTableViewNode node in nodes) node.Selected = false;
        }

        /// <summary>
        /// Starts after the focused node and wraps to Nodes[0] when NextNode is null. It returns
        /// null on coming back to the focused node, which is therefore never returned. Example:
        /// with nodes A, B, C, B focused and only A browsable, C is skipped, the walk wraps, and A
        /// is returned. With none browsable, it reaches B and returns null.
        /// </summary>
        private TreeTableViewNode NextBrowsableNode
        {
            get
            {
                TreeTableViewNode focusedNode = _treeTableView.FocusedNode;
                TreeTableViewNode node = focusedNode?.NextNode;
                if (_treeTableView.Nodes.Count > 0 && focusedNode != null)
                {
                    for (; ; )
                    {
                        if (node == null) node = _treeTableView.Nodes[0];
                        if (node == focusedNode) return null;

                        MessageItem item = _treeTableView.GetModelNode(node) as MessageItem;
                        Debug.Assert(item != null);
                        if (item.CanGotoSourcePosition()) return node;

                        node = node.NextNode;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The mirror of NextBrowsableNode: it goes backwards and wraps to the last node when
        /// PrevNode is null.
        /// </summary>
        private TreeTableViewNode PrevBrowsableNode
        {
            get
            {
                TreeTableViewNode focusedNode = _treeTableView.FocusedNode;
                TreeTableViewNode node = focusedNode?.PrevNode;
                if (_treeTableView.Nodes.Count > 0 && focusedNode != null)
                {
                    for (; ; )
                    {
                        if (node == null) node = _treeTableView.Nodes[_treeTableView.Nodes.Count - 1];
                        if (node == focusedNode) return null;

                        MessageItem item = _treeTableView.GetModelNode(node) as MessageItem;
                        Debug.Assert(item != null);
                        if (item.CanGotoSourcePosition()) return node;

                        node = node.PrevNode;
                    }
                }
                return null;
            }
        }
        #endregion

        #region -=  Online help  =-
        /// <summary>
        /// The most specific link comes first: a page for the error when the message has a prefix,
        /// then the general pages. Example: prefix "C" and number 42 give
        /// "elrevia.chm::/_fenvavel_error_c0042.htm". D4 pads to four digits but does not cut longer
        /// numbers. Being an iterator, this reads the focused node when enumeration starts, not
        /// when the method is called.
        /// </summary>
        public IEnumerable<string> GetOnlineHelpUrls()
        {
            TreeTableViewNode focusedNode = _treeTableView.FocusedNode;
            MessageItem item = _treeTableView.GetModelNode(focusedNode) as MessageItem;
            IMessage4 message = item?.Message as IMessage4;
            // Without a prefix, only the two general pages are yielded.
            if (message?.Prefix != null)
            {
                yield return
                    string.Format("elrevia.chm::/_fenvavel_error_{0}{1:D4}.htm",
                        message.Prefix.ToLowerInvariant(), message.Number);
            }

            yield return "elrevia.chm::/_fenvavel_cmd_messages.htm";
            yield return "core.MessageView.View.chm::/Messages.htm";
        }
        #endregion

        #region -=  TreeView eventhandling  =-
        private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
        {
            // Resizing the view reflows only column 0; the other columns keep their widths.
            UpdateColumns(false);
        }
        private void OnTreeTableViewDoubleClick(object sender, EventArgs e)
        {
            GotoSourcePosition();
        }
        private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Shows the frame's context menu at the click point, in the view's coordinates.
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _treeTableView, new Point(e.X, e.Y));
            }
        }
        /// <summary>
        /// A left click on column 1 runs the message's own details handler. This happens only when
        /// the message is an IMessage3 with a handler set, and any exception the handler throws is
        /// swallowed.
        /// </summary>
        private void OnTreeTableViewMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

            int subItem;
            TreeTableViewNode node = _treeTableView.GetNodeAt(e.X, e.Y, out subItem);
            if (node == null || subItem != 1) return;

            MessageItem item = _treeTableView.GetModelNode(node) as MessageItem;
            if (item == null) return;

            IMessage3 message = item.Message as IMessage3;
            if (message == null || message.DetailsHandler == null) return;

            try { message.DetailsHandler(message, message.DetailsHandlerData); }
            catch { }
        }
        #endregion

        #region -=  IMessageStorage event handling  =-
        /// <summary>
        /// If the customization turns view opening off, this returns before anything else, so the
        /// newest row is not selected either. Non-precompile messages open the message view.
        /// Precompile-only messages just look up the views that are already open.
        /// </summary>
        private void OnMessageAdded(object sender, MessagesAddedEventArgs e)
        {
            IView messageView = null;
            IView[] otherMessageViews = null;

            // Suppression needs the value to exist and be true.
            if (APEnvironment.Engine.OEMCustomization.HasValue("MessageView", "SuppressViewOpening") &&
                APEnvironment.Engine.OEMCustomization.GetBoolValue("MessageView", "SuppressViewOpening"))
            {
                return;
            }
            if (!e.OnlyPrecompileMessagesHasBeenAdded)
            {
                messageView = APEnvironment.Engine.Frame.OpenView(MessageViewFactory.TypeGuid, null);
            }
            else
            {
                otherMessageViews = APEnvironment.Engine.Frame.GetViews(MessageViewFactory.TypeGuid);
            }
            // Flashes the newly opened view for a countable message. For precompile-only messages,
            // it flashes only when exactly one message view already exists. Either case needs an
            // IFrame9 frame.
            if (e.CountableMessageHasBeenAdded && messageView != null && APEnvironment.Engine.Frame is IFrame9)
                ((IFrame9) APEnvironment.Engine.Frame).FlashView(messageView);
            else if (e.OnlyPrecompileMessagesHasBeenAdded && otherMessageViews != null &&
                     otherMessageViews.Length == 1 && APEnvironment.Engine.Frame is IFrame9)
                ((IFrame9) APEnvironment.Engine.Frame).FlashView(otherMessageViews[0]);
            // Selects, focuses and scrolls to the last visible row; an empty list leaves the
            // selection untouched.
            int lastRow = _treeTableView.VisibleRowCount - 1;
            TreeTableViewNode node = (lastRow >= 0) ? _treeTableView.GetNodeAtRow(lastRow) : null;
            if (node != null)
            {
                node.Selected = true;
                node.Focus(0);
                node.EnsureVisible(0);
            }
        }

        /// <summary>
        /// Paired with OnEndLengthyOperation, so the view skips redraws while the model changes
        /// many rows.
        /// </summary>
        private void OnBeginLengthyOperation(object sender, EventArgs e)
        {
            _treeTableView.BeginUpdate();
        }

        private void OnEndLengthyOperation(object sender, EventArgs e)
        {
            _treeTableView.EndUpdate();
        }

        /// <summary>
        /// Outside design mode, stores the widths of columns 1 to 4 and the view order as the new
        /// defaults. It then raises ColumnWidthChanged with the widths of all columns, column 0
        /// included.
        /// </summary>
        private void OnColumnWidthChanged(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                OptionsHelper.ActionColumnWidth = _treeTableView.Columns2[1].Width;
                OptionsHelper.ProjectColumnWidth = _treeTableView.Columns2[2].Width;
                OptionsHelper.ObjectColumnWidth = _treeTableView.Columns2[3].Width;
                OptionsHelper.PositionColumnWidth = _treeTableView.Columns2[4].Width;
                OptionsHelper.ViewColumnIndices = _treeTableView.GetViewColumnIndices();
            }

            TTVColumnWidthChangedEventArgs args = new TTVColumnWidthChangedEventArgs(_treeTableView.Columns2.OfType<ColumnHeader>().Select(ch => ch.Width).ToArray(), _treeTableView.GetViewColumnIndices());
            ColumnWidthChanged?.Invoke(this, args);
        }
        #endregion

        #region -=  other events...  =-
        public event EventHandler<TTVColumnWidthChangedEventArgs> ColumnWidthChanged;
        #endregion

        /// <summary>
        /// Restores the order before the widths. widths[i] is applied to column i, not to view
        /// position i.
        /// </summary>
        internal void UpdateColumnWidthsAndIndices(int[] widths, int[] indices)
        {
            _treeTableView.SetViewColumnIndices(indices);

            for (int i = 0; i < _treeTableView.Columns2.Count; i++)
            {
                _treeTableView.Columns2[i].Width = widths[i];
            }
        }

        /// <summary>
        /// Lets the collection reload and feed this control's model.
        /// </summary>
        internal MessageListModel Model => _model;
        internal TreeTableView View => _treeTableView;

        #region -=  Component Designer...  =-
        IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageCategoryControl));
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = true;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = true;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SizeChanged += OnTreeTableViewSizeChanged;
            this._treeTableView.DoubleClick += OnTreeTableViewDoubleClick;
            this._treeTableView.MouseDown += OnTreeTableViewMouseDown;
            this._treeTableView.MouseUp += OnTreeTableViewMouseUp;
            // 
            // MessageCategoryControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._treeTableView);
            resources.ApplyResources(this, "$this");
            this.Name = "MessageCategoryControl";
            this.ResumeLayout(false);
        }
        #endregion

    }

    /// <summary>
    /// Widths is indexed by column, and Indices holds the view order from GetViewColumnIndices.
    /// </summary>
    public class TTVColumnWidthChangedEventArgs : EventArgs
    {
        public TTVColumnWidthChangedEventArgs(int[] widths, int[] indices)
        {
            Widths = widths;
            Indices = indices;
        }

        public int[] Widths { get; }

        public int[] Indices { get; }
    }
}
