using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using ComponentResources = System.ComponentModel.ComponentResourceManager;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// User control for displaying the list of visual elements in a <see cref="VisualEditor"/>.
	/// </summary>
	[TypeGuid("{7119385E-61FE-4456-873B-8746B55A0048}")]
	public class VisualElemListEditor : UserControl, IVisualElemListEditor2
	{

		private VisualElemListModel _model;

		private IVisualElemListProvider _visualElemListProvider;

		private IVisualEditor _editor;

		/// <summary>
		/// <c>true</c> if the model is updated at the moment.
		/// </summary>
		private bool _bInUpdateModel;

        /// <summary>
        /// <c>true</c> if the nodes are restored at the moment.
        /// </summary>
        bool _bInRestoreExpandedNodes;

        /// <summary>
        /// Temporary item to save the expanded node during model changes.
        /// </summary>
        int[] _tempExpandedNodes;

		/// <summary>
		/// <c>True</c> if the list should reload when the control is shown, otherwise <c>false</c>.
		/// </summary>
		private bool _bReloadOnShown;

		/// <summary>
		/// Last selection passed to the provider. It is compared element by element so that an
		/// unchanged selection is not sent again, and it is reset to null while the model reloads.
		/// </summary>
		private IVisualElemListNode[] selNodesPrev;
		/// <summary>
		/// Column of the focused cell, recorded by GetSelectedNodes and reused after a reload to
		/// focus the same column again.
		/// </summary>
		private int selColumnPrev;
        /// <summary>
        /// Column widths as last read from or written to the user options, one entry per column
        /// index.
        /// </summary>
        private int[] _nColumnWidths;

		#region Controls

        private System.ComponentModel.IContainer components;
        private TreeTableView _treeTableView;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualElemListEditor"/> class.
		/// </summary>
		public VisualElemListEditor()
		{
			// The view must exist before the model is attached and its events are hooked.
			InitializeComponent();
			_model = new VisualElemListModel();
			_treeTableView.Model = _model;
            _treeTableView.ColumnWidthChanged += OnColumnWidthsChanged;
            _model.ElementValueChanged +=new EventHandler(OnElementValueChanged);
		}

		/// <summary>
		/// Initializes the control.
		/// </summary>
		/// <param name="editor">The visual editor.</param>
		/// <param name="provider">The visual element list provider.</param>
		public void Initialize(IVisualEditor editor, IVisualElemListProvider provider)
		{
			if (editor == null)
			{
				throw new ArgumentNullException("editor");
			}
			if (provider == null)
			{
				throw new ArgumentNullException("provider");
			}

			// Mouse and provider handlers are attached here, not in the constructor, so nothing
			// reacts before an editor and a provider are set. Each further call to Initialize
			// attaches them again.
			this._treeTableView.MouseUp += this.OnMouseUp;
            this._editor = editor;

            this._visualElemListProvider = provider;
            provider.VisualElemListUpdate += this.provider_VisualElemListUpdate;

            // Builds the list now if the control is visible, otherwise on the next show.
            this.Reload();
		}

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            int nIndex = 0;
            TreeTableViewNode node;
            // Only a right click while the focused cell is in the tab order column opens a menu.
            // GetFocusedNode returns null when no cell has focus.
            if (e.Button == MouseButtons.Right && (node = this._treeTableView.GetFocusedNode(out nIndex)) != null && nIndex == (int)VisualElemListNode.COLUMN_TABORDER)
            {
                // The filter limits the context menu to the two tab order commands.
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, delegate(Guid commandGuid)
                {
                    return commandGuid == TabOrderMoveToTabOrder.TypeGuid || commandGuid == TabOrderResetToDefault.TypeGuid;
                }, _treeTableView, e.Location);
            }
        }

		/// <summary>
		/// Handles the VisualElemListUpdate event of the provider object.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void provider_VisualElemListUpdate(object sender, EventArgs e)
		{
			Reload();
		}

        /// <summary>
        /// Called on element value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnElementValueChanged(object sender, EventArgs e)
        {
            // Only value changes from this control's own model are handled.
            if (sender.Equals(_model))
            {
                if (_editor == null) return;
                VisualEditor visualEditor = _editor as VisualEditor;
                if (visualEditor != null)
                {
                    // While the editor has an object to modify, the change is forwarded to it;
                    // otherwise the list is rebuilt from the provider. An editor that is not a
                    // VisualEditor ignores the change.
                    if (visualEditor.GetObjectToModify() != null)
                    {
                        visualEditor.OnElementListValueChanged(e);
                        return;
                    }
                    else
                    {
                        TriggerReload();
                    }
                }
            }
        }

        /// <summary>
        /// Triggers a Reload on the editor view.
        /// </summary>
        private void TriggerReload()
        {
            // UpdateModel touches the tree view, so it is marshalled to the primary thread.
            APEnvironment.Engine.InvokeInPrimaryThread((Action)(() =>
                {
                    UpdateModel();
                }), null, true);
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload()
        {
            // A hidden control is not rebuilt. The flag lets OnVisibleChanged do the pending
            // rebuild once the control is shown.
            if (this.Visible)
            {
                this.UpdateModel();
            }
            else
            {
                _bReloadOnShown = true;
            }
        }

        #region IVisualElemListEditor Members

        /// <summary>
        /// The control or its parent control.
        /// </summary>
        /// <value>This always returns this instance.</value>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Checks whether the given standard command can be executed.
        /// </summary>
        /// <param name="gdCommand">The unique identification of the command to check.</param>
        /// <returns><c>True</c> if the command is supported and can be executed, otherwise <c>false</c>.</returns>
        public bool CanExecuteStandardCommand(Guid gdCommand)
        {
            if (_editor == null)
            {
                return false;
            }
            return _editor.CanExecuteStandardCommand(gdCommand);
        }

        /// <summary>
        /// Executes the given standard command.
        /// </summary>
        /// <param name="gdCommand">The unique identification of the command to execute.</param>
        public void ExecuteStandardCommand(Guid gdCommand)
        {
            if (_editor != null)
            {
                _editor.ExecuteStandardCommand(gdCommand);
            }
        }

		#endregion


		/// <summary>
		/// Raises the <see cref="UserControl.VisibleChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (_bReloadOnShown && this.Visible)
			{
				// The flag is cleared only after a rebuild that did not throw, so after an
				// exception the next show tries again.
				UpdateModel();
				_bReloadOnShown = false;
			}
		}

        /// <summary>
        /// Updates the column widths.
        /// </summary>
        private void UpdateColumnWidths()
        {
            if (VisualElemListOptionsHelper.ColumnWidths != null)
            {
                _nColumnWidths = VisualElemListOptionsHelper.ColumnWidths;
                try
                {
                    _treeTableView.BeginUpdate();
                    System.Collections.Generic.IList<ColumnHeader> columns = _treeTableView.Columns;
                    // The stored array may be longer or shorter than the column count. Only the
                    // common prefix is applied, and any extra columns keep their width.
                    for (int i = 0; i < Math.Min(columns.Count, _nColumnWidths.Length); i++)
                    {
                        columns[i].Width = _nColumnWidths[i];
                    }
                }
                finally
                {
                    _treeTableView.EndUpdate();
                }
            }
            else
            {
                // With no stored widths, the first and last columns get 200 and the rest 50. For
                // example, nine columns give 200, then seven times 50, then 200. These defaults
                // are saved, so the next call takes the stored path.
                System.Collections.Generic.IList<ColumnHeader> columns = _treeTableView.Columns;
                for (int i = 0; i < columns.Count; i++)
                {
                    if (i == 0 ||
                        i == columns.Count - 1)
                    {
                        columns[i].Width = 200;
                    }
                    else
                    {
                        columns[i].Width = 50;
                    }
                }
                this.SetColumnWidths();
            }
        }

        /// <summary>
        /// Sets the column widths.
        /// </summary>
        private void SetColumnWidths()
        {
            System.Collections.Generic.IList<ColumnHeader> columns = _treeTableView.Columns;
            // The array is reallocated to the current column count, so the saved array matches the
            // columns at the time of saving.
            _nColumnWidths = new int[columns.Count];
            for (int i = 0; i < _nColumnWidths.Length; i++)
            {
                _nColumnWidths[i] = columns[i].Width;
            }
            // Every width change is written straight to the user options.
            VisualElemListOptionsHelper.ColumnWidths = _nColumnWidths;
        }

		/// <summary>
		/// Called on column widths changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnColumnWidthsChanged(object sender, EventArgs e)
        {
            this.SetColumnWidths();
        }

		/// <summary>
		/// Handles the SelectionChanged event of the _treeTableView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			IVisualElemListNode[] selNodes = this.GetSelectedNodes();

			bool isSelectionEqual = true;
			// A different length, or no previous selection, always counts as a change.
			if (selNodesPrev == null || selNodesPrev.Length != selNodes.Length)
			{
				isSelectionEqual = false;
			}
			if (isSelectionEqual)
			{
				for (int i = 0; i < selNodes.Length; i++)
				{
					if (!selNodes[i].Equals(selNodesPrev[i]))
					{
						isSelectionEqual = false;
					}
				}
			}
			if(selNodes != null && !isSelectionEqual)
			{
				// Selection changes caused by a reload are not passed to the provider. Clearing
				// selNodesPrev lets the next user selection through, even if it matches the old
				// one.
				if (_bInUpdateModel)
				{
					selNodesPrev = null;
					return;
				}
                _visualElemListProvider.ChangeSelection(selNodes);
				selNodesPrev = selNodes;
			}
		}

		/// <summary>
		/// Gets the selected nodes.
		/// </summary>
		public IVisualElemListNode[] GetSelectedNodes()
		{
			// Order follows the view's SelectedNodes. As a side effect, the focused column is
			// recorded in selColumnPrev.
			IVisualElemListNode[] nodes = new IVisualElemListNode[_treeTableView.SelectedNodes.Count];
			for (int i = 0; i < _treeTableView.SelectedNodes.Count; i++)
			{
				TreeTableViewNode node = _treeTableView.SelectedNodes[i];
				int nColumnIndex = 0;
				if (node.IsFocused(out nColumnIndex))
				{
					selColumnPrev = nColumnIndex;
				}

				IVisualElemListNode n = _treeTableView.GetModelNode(node) as IVisualElemListNode;
				nodes[i] = n;
			}

			return nodes;
		}

        /// <summary>
        /// Stores the expanded nodes in temp.
        /// </summary>
        private void StoreExpandedNodes()
        {
            // Skipped while nodes are being restored and for an empty tree; in both cases the
            // previous snapshot stays.
            if (_bInRestoreExpandedNodes || _treeTableView.Nodes.Count == 0)
            {
                return;
            }
            // Element Ids are stored rather than view rows, so the expanded state follows each
            // element after the tree is rebuilt.
            ArrayList temp = new ArrayList();
            CollectExpandedNodes(_treeTableView.Nodes, temp);
            int[] intArray = new int[temp.Count];
            temp.CopyTo(intArray);
            _tempExpandedNodes = intArray;
        }

        /// <summary>
        /// Restores the expanded nodes.
        /// </summary>
        private void RestoreExpandedNodes()
        {
            try
            {
                // While this flag is set, StoreExpandedNodes does nothing during the expansions
                // below.
                _bInRestoreExpandedNodes = true;
                int[] expandedNodes = _tempExpandedNodes;
                if (expandedNodes != null)
                {
                    foreach (int id in expandedNodes)
                    {
                        // Ids no longer present in the model give null and are skipped.
                        ITreeTableNode node = (VisualElemListNode)_model.GetNodeFromId(id);
                        if (node != null)
                        {
                            TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
                            if (viewNode != null)
                            {
                                viewNode.Expand();
                            }
                        }
                    }
                }
            }
            finally
            {
                _bInRestoreExpandedNodes = false;
            }
        }

        /// <summary>
        /// Collects the expanded nodes and stores them in the list.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="listToFill">The list to fill in row indices of expanded nodes.</param>
        private void CollectExpandedNodes(TreeTableViewNodeCollection nodes, ArrayList listToFill)
        {
            Debug.Assert(nodes != null);
            Debug.Assert(listToFill != null);
            foreach (TreeTableViewNode aViewNode in nodes)
            {
                if (aViewNode.Expanded)
                {
                    VisualElemListNode model = _treeTableView.GetModelNode(aViewNode) as VisualElemListNode;
                    if (model != null)
                    {
                        listToFill.Add(model.Item.Id);
                    }
                }
                // Also recurses into collapsed nodes, so an expanded child under a collapsed
                // parent is remembered.
                CollectExpandedNodes(aViewNode.Nodes, listToFill);
            }
        }

        /// <summary>
        /// Updates the tree table view with the nodes from the provider.
        /// </summary>
        public void UpdateModel()
        {
            if (_bInUpdateModel)
            {
                // this method can be called reentrant and we want to avoid this
                return;
            }

            _bInUpdateModel = true;
            IVisualElemListNode[] nodes = null;
            try
            {
                _treeTableView.BeginUpdate();

                nodes = _visualElemListProvider.VisualElemListNodes;
                // The expanded state must be captured before Load replaces the view nodes.
                StoreExpandedNodes();

                // unselect subitem, otherwise it will jump back to selected position
                _model.UpdateSelection(_treeTableView, false, this.selColumnPrev);

                _model.Load(nodes, _treeTableView);
                UpdateColumnWidths();
                // Everything is collapsed first, so that only the stored nodes end up expanded by
                // RestoreExpandedNodes.
                _treeTableView.CollapseAll();
            }
            finally
            {
                // Restore, reselection and EndUpdate run even if loading throws, keeping
                // BeginUpdate and EndUpdate paired.
                RestoreExpandedNodes();
                _model.UpdateSelection(_treeTableView, true, selColumnPrev);
                _treeTableView.EndUpdate();
                // Cleared last, so selection events raised while restoring and reselecting are not
                // forwarded to the provider.
                _bInUpdateModel = false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the elements can be change.
        /// </summary>
        /// <value><c>true</c> if the element cannot be change, otherwise <c>false</c>.</value>
        public bool ReadOnly
        {
            get
            {
                // Without a model, the list reports read-only and writes are ignored.
                if (_model == null)
                {
                    return true;
                }
                return _model.ReadOnly;
            }
            set
            {
                if (_model != null)
                {
                    _model.ReadOnly = value;
                }
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            ComponentResources resources = new ComponentResources(typeof(VisualElemListEditor));
            this._treeTableView = new TreeTableView();
            this.SuspendLayout();
            // 
            // treeTableView
            // 
            this._treeTableView.BackColor = SystemColors.Window;
            this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.GridLines = true;
            this._treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.SelectionChanged += new EventHandler(this.OnTreeTableViewSelectionChanged);
            this._treeTableView.ImmediateEdit = true;
            this.Controls.Add(this._treeTableView);
            this.Name = "VisualElemListEditor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
		#endregion

    }
}
