/*
 * Finds which libraries are referenced, and from where, across a library manager tree, and shows
 * the result in a modal tree-table dialog. The dialog creates LibraryFinderController with itself
 * as listener. The controller walks all nodes, groups them by library display name into
 * LibraryReferences, and pushes back a model with one top-level row per library, sorted by name.
 * Expanding a row lazily lists the libraries whose nodes reference it, stopping where a library
 * repeats on the path. Selecting one row enables the find button, and using it closes the dialog
 * and hands that row's referencing nodes to the consumer on the primary thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManEditor.LibraryRepository;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.LibraryFinder
{
    /// <summary>
    /// Groups every tree node that refers to one library; name and icon come from the first library
    /// seen under that display name.
    /// </summary>
    [DebuggerDisplay("({DisplayName}: {_lstReferencers.Count} references")]
    internal class LibraryReferences
    {
        private readonly List<ILibManNode> _lstReferencers;

        internal LibraryReferences(IManagedLibrary managedLibrary)
        {
            _lstReferencers = new List<ILibManNode>();
            DisplayName = managedLibrary.DisplayName;
            Icon = LibraryIconProvider.DetermineLibraryIcon(managedLibrary);
        }

        internal string DisplayName { get; }

        internal Icon Icon { get; }

        internal IEnumerable<ILibManNode> Referencers
        {
            get
            {
                return _lstReferencers;
            }
        }

        internal void Add(ILibManNode item)
        {
            _lstReferencers.Add(item);
        }
    }

    internal sealed class LibraryFinderController : ILibraryFinderViewListener
    {
        #region + Fields +

        private readonly ILibraryFinderModelListener _libraryFinderModelListener;
        private ILibraryFinderConsumer _consumer;
        private LibraryFinderTreeTableNode _selNode;

        #endregion

        #region + Constructor +

        internal LibraryFinderController(ILibraryFinderModelListener libraryFinderModelListener)
        {
            _libraryFinderModelListener = libraryFinderModelListener;
        }

        #endregion

        #region + Methods +

        /// <summary>
        /// Walks the subtree depth first and appends each node that has a managed library to the
        /// entry for that library's display name, creating the entry on first sight. Nodes without
        /// a library are skipped, but their children are still visited. Since the key is the
        /// display name, two libraries sharing a name end up in one entry. Example: root X (library
        /// A) with children Y (library B) and Z (library A) gives A: [X, Z] and B: [Y].
        /// </summary>
        private void CollectLibraryReferencers(Dictionary<string, LibraryReferences> htLibraryReferencers,
            ILibManNode node)
        {
            LibraryReferences libraryReferences = null;

            var managedLibrary = node.ManagedLibrary;
            if (managedLibrary != null)
            {
                var displayName = managedLibrary.DisplayName;
                
                if (!htLibraryReferencers.TryGetValue(displayName, out libraryReferences))
                {
                    libraryReferences = new LibraryReferences(managedLibrary);
                    htLibraryReferencers[displayName] = libraryReferences;
                }
            }

            libraryReferences?.Add(node);

            // Check children
            foreach (var subNode in node.ChildNodes)
            {
                CollectLibraryReferencers(htLibraryReferencers, subNode);
            }
        }

        #endregion

        #region + ILibraryFinderController Members +

        /// <summary>
        /// The consumer is stored here for the later ShowOccurrences call. Every row gets the same
        /// dictionary so it can later look up the libraries of parent nodes when building its
        /// children. The find button starts disabled because nothing is selected yet.
        /// </summary>
        public void Initialize(IEnumerable<ILibManNode> rootNodes, ILibraryFinderConsumer consumer)
        {
            _consumer = consumer;

            var htLibraryReferencers = new Dictionary<string, LibraryReferences>();
            foreach (var node in rootNodes)
                CollectLibraryReferencers(htLibraryReferencers, node);

            var model = new LibraryFinderTreeTableModel();
            foreach (var libraryReferences in htLibraryReferencers.Values.OrderBy(libref => libref.DisplayName))
            {
                LibraryFinderTreeTableNode libraryFinderTreeTableNode =
                    new LibraryFinderTreeTableNode(libraryReferences, htLibraryReferencers);
                model.AddNode(libraryFinderTreeTableNode);
            }

            _libraryFinderModelListener.SetTableModel(model);
            _libraryFinderModelListener.SetEnabled(EEditorPosition.ShowOccurrences, false);
        }

        /// <summary>
        /// A null node, which the dialog sends for no selection or more than one, disables the find
        /// button.
        /// </summary>
        public void NodeSelected(LibraryFinderTreeTableNode node)
        {
            _selNode = node;
            _libraryFinderModelListener.SetEnabled(EEditorPosition.ShowOccurrences, node != null);
        }

        /// <summary>
        /// With no selection the consumer is still called and receives null; without a consumer
        /// nothing happens.
        /// </summary>
        public void ShowOccurrences()
        {
            _consumer?.ShowOccurrences(_selNode?.LibraryReferences?.Referencers);
        }

        #endregion
    }

    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_library_manager.htm")]
    public class LibraryFinderDialog : Form, ILibraryFinderModelListener
    {
        #region + Fields +

        private TreeTableView _ttvLibraries;
        private Button _closeButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private ColumnWidthAdjuster _columnWidthAdjuster;
        private ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton _btnFind;
        private ILibraryFinderViewListener _libraryFinderViewListener;

        #endregion

        #region + Constructor +

        public LibraryFinderDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the column adjuster must exist before Initialize runs, because Initialize
        /// calls SetTableModel, which resizes the columns through it.
        /// </summary>
        internal LibraryFinderDialog(IEnumerable<ILibManNode> rootNodes, ILibraryFinderConsumer consumer) : this()
        {
            _ttvLibraries.SelectionChanged += _ttvLibraries_SelectionChanged;
            _ttvLibraries.DoubleClick += _ttvLibraries_DoubleClick;
            _btnFind.Click += _btnFind_Click;

            _columnWidthAdjuster = new ColumnWidthAdjuster(_ttvLibraries, new[] { 70, 25 });

            _libraryFinderViewListener = new LibraryFinderController(this);
            _libraryFinderViewListener.Initialize(rootNodes, consumer);
        }

        #endregion

        #region + Private Methods +

        private void _btnFind_Click(object sender, EventArgs e)
        {
            CloseDialogAndShowOccurrences();
        }

        /// <summary>
        /// Only a single selected row is reported; anything else is reported as null.
        /// </summary>
        private void _ttvLibraries_SelectionChanged(object sender, EventArgs e)
        {
            LibraryFinderTreeTableNode node = null;
            var selectedNodes = _ttvLibraries.SelectedNodes;

            if (selectedNodes != null && 1 == selectedNodes.Count)
            {
                node = _ttvLibraries.GetModelNode(selectedNodes[0]) as LibraryFinderTreeTableNode;
            }

            _libraryFinderViewListener.NodeSelected(node);
        }

        private void _ttvLibraries_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking acts like the find button, also when no row is selected.
            CloseDialogAndShowOccurrences();
        }

        #endregion

        #region -Clean Up-

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        #region +Initialization +

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryFinderDialog));
            this._closeButton = new System.Windows.Forms.Button();
            this._ttvLibraries = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this._btnFind = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // _closeButton
            //
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeButton.Name = "_closeButton";
            //
            // _ttvLibraries
            //
            this._ttvLibraries.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvLibraries, "_ttvLibraries");
            this._ttvLibraries.AutoRestoreSelection = false;
            this._ttvLibraries.BackColor = System.Drawing.SystemColors.Window;
            this._ttvLibraries.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvLibraries.DoNotShrinkColumnsAutomatically = false;
            this._ttvLibraries.ForceFocusOnClick = false;
            this._ttvLibraries.GridLines = false;
            this._ttvLibraries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvLibraries.HideSelection = false;
            this._ttvLibraries.ImmediateEdit = false;
            this._ttvLibraries.Indent = 20;
            this._ttvLibraries.KeepColumnWidthsAdjusted = false;
            this._ttvLibraries.Model = null;
            this._ttvLibraries.MultiSelect = false;
            this._ttvLibraries.Name = "_ttvLibraries";
            this._ttvLibraries.NoSearchStrings = false;
            this._ttvLibraries.OnlyWhenFocused = false;
            this._ttvLibraries.OpenEditOnDblClk = false;
            this._ttvLibraries.ReadOnly = false;
            this._ttvLibraries.Scrollable = true;
            this._ttvLibraries.ShowLines = true;
            this._ttvLibraries.ShowPlusMinus = true;
            this._ttvLibraries.ShowRootLines = true;
            this._ttvLibraries.ToggleOnDblClk = false;
            //
            // toolStrip1
            //
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnFind});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            //
            // _btnFind
            //
            resources.ApplyResources(this._btnFind, "_btnFind");
            this._btnFind.Name = "_btnFind";
            //
            // LibraryFinderDialog
            //
            this.AcceptButton = this._closeButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this._ttvLibraries);
            this.Controls.Add(this._closeButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibraryFinderDialog";
            this.ShowInTaskbar = false;
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #endregion

        #region + Interface ILibraryFinderModelListener +

        public void SetTableModel(LibraryFinderTreeTableModel tableModel)
        {
            _ttvLibraries.Model = tableModel;
            _columnWidthAdjuster.SetColumnsWidths();
        }

        /// <summary>
        /// Only the ShowOccurrences position maps to a control; any other position is ignored.
        /// </summary>
        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            if (eEditorPosition == EEditorPosition.ShowOccurrences)
                _btnFind.Enabled = bEnable;
        }

        #endregion

        #region - Private Methods -

        private delegate void ShowOccurrencesDelegate();

        /// <summary>
        /// The dialog is closed first and the occurrences are shown afterwards through the engine's
        /// primary-thread invocation. The controller still holds the selected row, so the call
        /// works after Close.
        /// </summary>
        private void CloseDialogAndShowOccurrences()
        {
            Close();

            APEnvironment.Engine.InvokeInPrimaryThread(new ShowOccurrencesDelegate(ShowOccurrences), new object[0], true);
        }

        private void ShowOccurrences()
        {
            _libraryFinderViewListener.ShowOccurrences();
        }

        #endregion
    }

    public sealed class LibraryFinderTreeTableModel : AbstractTreeTableModel
    {
        #region - Constructor -

        /// <summary>
        /// Columns are added in the order indexed by COLIDX_LIBRARY and COLIDX_COUNT_REFERENCES, so
        /// they must stay in step with those constants. The editors are never used, because every
        /// node reports itself as not editable.
        /// </summary>
        internal LibraryFinderTreeTableModel()
        {
            UnderlyingModel.AddColumn(Strings.LibraryFinderManagedLibraryCol, HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LibraryFinderCountReferencesCol, HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion

        #region - Interface -

        internal void AddNode(LibraryFinderTreeTableNode node)
        {
            UnderlyingModel.AddRootNode(node);
        }

        #endregion
    }

    /// <summary>
    /// A row for one library. Its children are the libraries that own the parent nodes of its
    /// referencers, that is, the libraries referencing this one.
    /// </summary>
    internal sealed class LibraryFinderTreeTableNode : ITreeTableNode
    {
        internal const int COLIDX_LIBRARY = 0;
        internal const int COLIDX_COUNT_REFERENCES = 1;

        private List<LibraryFinderTreeTableNode> _children;

        private readonly Dictionary<string, LibraryReferences> _htLibraryReferencers;

        /// <summary>
        /// HasChildren is a cheap estimate made without building children. More than one referencer
        /// counts as expandable, a single referencer only if it has a parent node, and none means
        /// no children. The list built later can still be empty, for example when the parents have
        /// no managed library.
        /// </summary>
        internal LibraryFinderTreeTableNode(LibraryReferences libraryReferences,
            Dictionary<string, LibraryReferences> htLibraryReferencers)
        {
            _htLibraryReferencers = htLibraryReferencers;

            LibraryReferences = libraryReferences;

            ILibManNode[] libManNodes = LibraryReferences.Referencers.ToArray();

            if (1 < libManNodes.Length)
            {
                HasChildren = true;
            }
            else if (1 == libManNodes.Length)
            {
                HasChildren = libManNodes[0].ParentNode != null;
            }
        }

        /// <summary>
        /// Set when this row's library already appears on the path above it; such a row gets an
        /// empty child list, which stops endless expansion on cyclic references.
        /// </summary>
        internal bool Recursion { get; set; }

        internal LibraryReferences LibraryReferences { get; }

        public bool HasChildren { get; private set; }

        public int ChildCount
        {
            get
            {
                FillChildren();

                return _children.Count;
            }
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_LIBRARY:
                    return new IconLabelTreeTableViewCellData(
                        Bitmap.FromHicon(LibraryReferences.Icon.Handle),
                        LibraryReferences.DisplayName);

                case COLIDX_COUNT_REFERENCES:
                    // The count is the number of nodes grouped under the library, so a library
                    // used in three places shows 3.
                    return LibraryReferences.Referencers.Count();

                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("The specified cell is not modifiable.");
        }

        /// <summary>
        /// The argument must be a LibraryFinderTreeTableNode or the cast throws; a node that is not
        /// among the children gives -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            FillChildren();
            return _children.IndexOf((LibraryFinderTreeTableNode)node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // No Sorting
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            FillChildren();
            return _children[nIndex];
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Set only on rows created as children; top-level rows keep null, which ends the upward
        /// search in ExistsInPath.
        /// </summary>
        public ITreeTableNode Parent { get; private set; }

        /// <summary>
        /// Climbs from nodeToCheckAgainst through Parent links, comparing display names. Example: A
        /// is referenced from B and B from A. Expanding A gives child B, whose check on path A
        /// finds no match. Expanding that B gives child A, and the search from B reaches A and
        /// matches, so that A is marked Recursion.
        /// </summary>
        private bool ExistsInPath(LibraryFinderTreeTableNode node, LibraryFinderTreeTableNode nodeToCheckAgainst)
        {
            if (nodeToCheckAgainst == null)
            {
                return false;
            }
            if (nodeToCheckAgainst.LibraryReferences.DisplayName == node.LibraryReferences.DisplayName)
            {
                return true;
            }
            return ExistsInPath(node, nodeToCheckAgainst.Parent as LibraryFinderTreeTableNode);
        }

        /// <summary>
        /// Builds the children once, on first use by ChildCount, GetIndex or GetChild, and caches
        /// them. Each referencer whose parent node has a library with a known entry adds one child,
        /// so two referencers under the same parent library give two child rows. The path check
        /// starts at this row itself, so a node sitting under another node of the same library is
        /// marked Recursion at once.
        /// </summary>
        private void FillChildren()
        {
            if (_children == null)
            {
                _children = new List<LibraryFinderTreeTableNode>();

                if (!Recursion)
                {
                    foreach (var node in LibraryReferences.Referencers)
                    {
                        var key = node.ParentNode?.ManagedLibrary?.DisplayName;
                        
                        if (!string.IsNullOrEmpty(key) && _htLibraryReferencers.TryGetValue(key, out var libRef))
                        {
                            var child = new LibraryFinderTreeTableNode(libRef, _htLibraryReferencers);
                            child.Recursion = ExistsInPath(child, this);
                            child.Parent = this;
                            
                            _children.Add(child);
                        }
                    }
                }
            }
        }
    }
}
