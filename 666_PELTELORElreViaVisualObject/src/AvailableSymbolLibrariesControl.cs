/*
 * Presents the visualization symbol libraries found by the library collector in a two-column tree
 * table, with an active checkbox per library, and decides whether the version selection dialog
 * needs to show it at all. Initialize collects the libraries and compares them with the symbol
 * library configuration held by VisualOptionsWatcher.Singleton. Only when that comparison calls
 * for it does it build a VisuSymbolLibraryModel and hand it to the tree view. The model's nodes
 * double as the ISymbolLibraryInfo list that storing and loading pass to
 * Common.MergeSymbolLibrarysInLibraryManager, so a model must exist before a store has anything to
 * merge. NewVersionAvailable answers a separate question from the same configuration and the
 * primary project's library manager, without touching the model.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Class that provides the <see cref="AvailableSymbolLibrariesControl"/> that is used for displaying available 
    /// symbol libraries within the version selection dialog.
    /// </summary>
    [TypeGuid("{2240B4A0-D378-48BC-925D-51ACE6112A84}")]
    public class AvailableSymbolLibrariesControl : UserControl, IAvailableSymbolLibrariesControl, 
        PELTELOR.ElreVia.VersionCompatibilityManager.IVersionSelectionControl
    {
        #region Members

        /// <summary>
        /// Model bound to the tree view; null until Initialize or LoadSymbolLibraryConfiguration
        /// builds one, and replaced by a new instance on each rebuild.
        /// </summary>
        private VisuSymbolLibraryModel _assignModel = null;
        /// <summary>
        /// Result of the last Initialize(bool) call, exposed through ShowControl; false until
        /// Initialize has run.
        /// </summary>
        private bool _bShowControl = false;

        private System.ComponentModel.IContainer components = null;
        private TreeTableView _ttvVisuSymbolLibraries;
        private Label _noteLabel;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AvailableSymbolLibrariesControl() 
        {
            InitializeComponent();
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Initialization.
        /// </summary>
        public void Initialize()
        {
            // Runs the conditional load first, then fits the control to its grandparent, or to its
            // parent when there is no grandparent, leaving 18 pixels of height free. For example,
            // a 400 by 300 grandparent gives bounds 0, 0, 400, 282. Without any parent the bounds
            // are left unchanged.
            Initialize(false);

            Control ctrl = Parent;
            if (ctrl != null && ctrl.Parent != null)
            {
                ctrl = ctrl.Parent;
            }

            if (ctrl != null)
            {
                Bounds = new Rectangle(0, 0, ctrl.Bounds.Width, ctrl.Bounds.Height - 18);
            }
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="bLoadAllways">Load the symbol libraries allways, even if they are already stored.</param>
        public void Initialize(bool bLoadAllways)
        {
            // The freshly collected libraries are the reference for every check below and for the
            // model built at the end.
            PELTELOR.ElreVia.LibManObject.IManagedLibrary[] symbolLibs = Common.LibraryCollector.CollectVisualSymbolLibraries();

            if (bLoadAllways == false)
            {
                System.Collections.Hashtable visualOptionsLibs = VisualOptionsWatcher.Singleton.GetSymbolLibraryConfiguration();
                bool bNeverSelectedLibs = String.IsNullOrEmpty(VisualOptionsWatcher.Singleton.SymbolLibraryConfiguration);

                // && binds tighter than ||, so this reads: never configured, or a stored table
                // exists and at least one library was collected and the counts differ. Example: a
                // stored table with 3 entries against 4 collected libraries gives true. A null
                // table with a non-empty configuration string gives false, and so do 4 stored
                // against 4 collected, even if the names differ.
                _bShowControl = bNeverSelectedLibs || (visualOptionsLibs != null) && (symbolLibs.Length > 0) && visualOptionsLibs.Count != symbolLibs.Length;
                if (_bShowControl == false)
                {
                    // All libraries already stored, don't show that control
                    return;
                }

                // When a model already exists and its nodes line up one to one, by position, with
                // the collected libraries' identifiers, the model is kept and the method returns
                // with _bShowControl still true. Any length mismatch or any differing identifier
                // falls through to a full rebuild.
                if ((_assignModel != null) && (_bShowControl == true))
                {
                    VisuSymbolLibraryNode[] nodes = _assignModel.GetAllNodes();
                    if (nodes.Length == symbolLibs.Length)
                    {
                        bool bAllAvailable = true;
                        for (int i = 0; i < symbolLibs.Length; i++)
                        {
                            PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLib = symbolLibs[i];

                            string symbolLibIdent = SymbolLibraryIdentifier(managedLib);

                            if (SymbolLibraryIdentifier(nodes[i].SymbolLibrary) != symbolLibIdent)
                            {
                                bAllAvailable = false;
                            }
                        }
                        if (bAllAvailable == true)                          
                        {
                            // All libraries already stored, don't show that control
                            return;
                        }
                    }
                }
            }
            else
            {
                // Forced loading skips every comparison and always rebuilds, so the control is
                // reported as shown.
                _bShowControl = true;
            }

            // A new model drops the old one, together with any checkbox states not yet stored;
            // each node's active state is re-read from the stored configuration.
            _assignModel = new VisuSymbolLibraryModel();
            _assignModel.Initialize(symbolLibs);

            // The tree view displays rows only once a model is assigned here.
            _ttvVisuSymbolLibraries.Model = _assignModel;
        }

       
        /// <summary>
        /// Gets whether this control is to be shown.
        /// </summary>
        public bool ShowControl
        {
            get
            {
                return _bShowControl;
            }
        }

        /// <summary>
        /// Gets the list of symbol libraries available in the current project.
        /// </summary>
        public IEnumerable<ISymbolLibraryInfo> VisuSymbolLibraryInfos
        {
            get
            {
                // A new list is built from the model's nodes on each read; with no model it is
                // empty, so storing before initialization merges nothing.
                List<ISymbolLibraryInfo> visuSymbolLibInfos = new List<ISymbolLibraryInfo>();
                if (_assignModel != null)
                {
                    foreach (VisuSymbolLibraryNode node in _assignModel.GetAllNodes())
                    {
                        visuSymbolLibInfos.Add(node);
                    }
                }
                return visuSymbolLibInfos;
            }
        }

        /// <summary>
        /// Store the visualization version selection.
        /// </summary>
        public void StoreSymbolLibraryConfiguration()
        {
            StoreSymbolLibraryConfiguration(false);
        }

        /// <summary>
        /// Store the visualization version selection.
        /// </summary>
        /// <param name="bStoreOnlyWhenOneSelected">Currently without effect.</param>
        public void StoreSymbolLibraryConfiguration(bool bStoreOnlyWhenOneSelected)
        {
            // Merges the node list with the flag true; LoadSymbolLibraryConfiguration makes the
            // same call with false.
            Common.MergeSymbolLibrarysInLibraryManager(VisuSymbolLibraryInfos, true);
        }

        /// <summary>
        /// Unlike Initialize, rebuilds the model unconditionally and leaves ShowControl unchanged.
        /// The merge runs with the flag false before the view gets the new model, using the active
        /// states read from the stored configuration in VisuSymbolLibraryModel.Initialize.
        /// </summary>
        public void LoadSymbolLibraryConfiguration()
        {
            PELTELOR.ElreVia.LibManObject.IManagedLibrary[] symbolLibs = Common.LibraryCollector.CollectVisualSymbolLibraries();

            _assignModel = new VisuSymbolLibraryModel();
            _assignModel.Initialize(symbolLibs);

            Common.MergeSymbolLibrarysInLibraryManager(VisuSymbolLibraryInfos, false);

            _ttvVisuSymbolLibraries.Model = _assignModel;
        }

        /// <summary>
        /// Reports whether library selection should be offered, and is false without a primary
        /// project. The flag starts true only when no configuration table exists, is forced false
        /// when no symbol library is collected, and is then adjusted per library in the loop. A
        /// final true still becomes false when the project holds no object of type VisualObject or
        /// a derived type.
        /// </summary>
        public bool NewVersionAvailable(bool bAutomaticUpdate)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return false;
            }
            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            System.Collections.Hashtable visualOptionsLibs = VisualOptionsWatcher.Singleton.GetSymbolLibraryConfiguration();
            
            bool bNewVersionAvailable = false;

            if (visualOptionsLibs == null)
            {
                bNewVersionAvailable = true;
            }

            string sIdent = String.Empty;
            PELTELOR.ElreVia.LibManObject.IManagedLibrary[] symbolLibs = Common.LibraryCollector.CollectVisualSymbolLibraries();
            if (symbolLibs.Length == 0)
            {
                // If no more yind of a symbol libraries available, don't show the Visu symbol libraries control
                bNewVersionAvailable = false;
            }

            foreach (PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLib in symbolLibs)
            {
                string symbolLibIdent = SymbolLibraryIdentifier(managedLib);

                // With no stored table, any library already present in the primary project's
                // library manager clears the flag, and nothing in this branch sets it back, so one
                // found library out of five is enough for false.
                if (visualOptionsLibs == null)
                {
                    PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem placeholder;
                    if (Common.FindLibraryInLibMan(managedLib, primaryProjectHandle, out sIdent, out placeholder))
                    {
                        bNewVersionAvailable = false;
                    }
                }
                else if (!visualOptionsLibs.ContainsKey(symbolLibIdent))
                {
                    // A library missing from the stored table sets the flag only when it is also
                    // absent from the library manager; libraries listed in the table leave the
                    // flag as it is.
                    PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem placeholder;
                    if (!Common.FindLibraryInLibMan(managedLib, primaryProjectHandle, out sIdent, out placeholder))
                    {
                        bNewVersionAvailable = true;
                    }

                }
            }

            if (bNewVersionAvailable == true)
            {
                int nProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // Scans every object of the primary project and keeps those whose type is
                // VisualObject or derived from it; only the count of kept objects is used.
                Guid[] aChildObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(nProject);

                System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> listMetaObjectStub = new System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub>();
                foreach (Guid guid in aChildObjectGuids)
                {
                    PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guid);
                    if (typeof(VisualObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    {
                        listMetaObjectStub.Add(metaObjectStub);
                    }
                }

                if (listMetaObjectStub.Count == 0)
                {
                    return false;
                }
            }

            return bNewVersionAvailable;
        }

        public void Save()
        {
            // Saving goes through the same merge path as StoreSymbolLibraryConfiguration.
            StoreSymbolLibraryConfiguration(true);
        }

        public void Cancel()
        {

        }

        public System.Collections.Generic.Dictionary<String, String> SetAllItemsToNewestVersion()
        {
            // Returns null instead of a dictionary, so callers must handle a null result.
            return null;
        }

       
        /// <summary>
        /// Key that ties a managed library to the stored configuration table and to model nodes,
        /// built from title and company: title Symbols with company Vendor gives "Symbols
        /// (Vendor)". Two libraries with the same title and company share one key.
        /// </summary>
        internal static string SymbolLibraryIdentifier(PELTELOR.ElreVia.LibManObject.IManagedLibrary symbolLibrary)
        {
           return String.Format("{0} ({1})",symbolLibrary.Title, symbolLibrary.Company);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The resource file supplies sizes, positions and texts; the tree view starts with no
        /// model and stays empty until one is assigned.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AvailableSymbolLibrariesControl));
            this._ttvVisuSymbolLibraries = new TreeTableView();
            this._noteLabel = new Label();
            this.SuspendLayout();
            // 
            // _ttvVisuSymbolLibraries
            // 
            this._ttvVisuSymbolLibraries.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvVisuSymbolLibraries, "_ttvVisuSymbolLibraries");
            this._ttvVisuSymbolLibraries.AutoRestoreSelection = false;
            this._ttvVisuSymbolLibraries.BackColor = SystemColors.Window;
            this._ttvVisuSymbolLibraries.BorderStyle = BorderStyle.Fixed3D;
            this._ttvVisuSymbolLibraries.DoNotShrinkColumnsAutomatically = true;
            this._ttvVisuSymbolLibraries.ForceFocusOnClick = true;
            this._ttvVisuSymbolLibraries.GridLines = false;
            this._ttvVisuSymbolLibraries.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvVisuSymbolLibraries.ImmediateEdit = true;
            this._ttvVisuSymbolLibraries.Indent = 20;
            this._ttvVisuSymbolLibraries.KeepColumnWidthsAdjusted = true;
            this._ttvVisuSymbolLibraries.Model = null;
            this._ttvVisuSymbolLibraries.MultiSelect = false;
            this._ttvVisuSymbolLibraries.Name = "_ttvVisuSymbolLibraries";
            this._ttvVisuSymbolLibraries.NoSearchStrings = false;
            this._ttvVisuSymbolLibraries.OnlyWhenFocused = false;
            this._ttvVisuSymbolLibraries.OpenEditOnDblClk = false;
            this._ttvVisuSymbolLibraries.ReadOnly = false;
            this._ttvVisuSymbolLibraries.Scrollable = true;
            this._ttvVisuSymbolLibraries.ShowLines = true;
            this._ttvVisuSymbolLibraries.ShowPlusMinus = true;
            this._ttvVisuSymbolLibraries.ShowRootLines = true;
            this._ttvVisuSymbolLibraries.ToggleOnDblClk = false;
            // 
            // _noteLabel
            // 
            resources.ApplyResources(this._noteLabel, "_noteLabel");
            this._noteLabel.BackColor = SystemColors.Info;
            this._noteLabel.BorderStyle = BorderStyle.FixedSingle;
            this._noteLabel.ForeColor = Color.Blue;
            this._noteLabel.Name = "_noteLabel";
            // 
            // AvailableSymbolLibrariesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._ttvVisuSymbolLibraries);
            this.Controls.Add(this._noteLabel);
            this.Name = "AvailableSymbolLibrariesControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
    /// <summary>
    /// Class that provides the model for the <see cref="AvailableSymbolLibrariesControl"/>.
    /// </summary>
    public class VisuSymbolLibraryModel : DefaultTreeTableModel
    {
        #region Members
        /// <summary>
        /// Nodes in the same order as the library array passed to Initialize; null before
        /// Initialize. The control compares them by index against freshly collected libraries.
        /// </summary>
        private VisuSymbolLibraryNode[] nodes = null;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public VisuSymbolLibraryModel() : base()
        {
            // Column 0 shows the library name as text; column 1 shows and edits the active state
            // through a checkbox renderer and editor.
            AddColumn(Strings.VisuSymbolLibraries, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(Strings.Active, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="symbolLibs">List of symbol libraries.</param>
        public void Initialize(PELTELOR.ElreVia.LibManObject.IManagedLibrary[] symbolLibs)
        {
            // The control always calls this once, on a freshly constructed model.
            this.nodes = new VisuSymbolLibraryNode[symbolLibs.Length];

            System.Collections.Hashtable symbolLibConfigVisu = VisualOptionsWatcher.Singleton.GetSymbolLibraryConfiguration();

            for (int i = 0; i < symbolLibs.Length; i++)
            {
                PELTELOR.ElreVia.LibManObject.IManagedLibrary managedLib = symbolLibs[i];

                string symbolLibIdent = AvailableSymbolLibrariesControl.SymbolLibraryIdentifier(managedLib);

                // A library starts active only if its identifier is a key of the stored
                // configuration, and every library starts inactive when no table is stored.
                // Example: with stored key "A (X)", libraries A by X and B by X give active, then
                // inactive.
                VisuSymbolLibraryNode visuSymbolLibNode = new VisuSymbolLibraryNode(managedLib, (symbolLibConfigVisu != null) && symbolLibConfigVisu.Contains(symbolLibIdent), this);
                AddRootNode(visuSymbolLibNode);
                this.nodes[i] = visuSymbolLibNode;
            }
        }
        /// <summary>
        /// Update a symbol library node.
        /// </summary>
        /// <param name="node">Node to update.</param>
        public void UpdateNode(VisuSymbolLibraryNode node)
        {
            // Signals a change for one row under the root sentinel, located by the node's index
            // among the root nodes.
            RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
        }

        /// <summary>
        /// Get all symbol library nodes.
        /// </summary>
        /// <returns>Array of all nodes.</returns>
        public VisuSymbolLibraryNode[] GetAllNodes()
        {
            // Returns the field's array itself, so callers share the model's node objects.
            return this.nodes;
        }
        
    }
   
}
