using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
  /// <summary>
  /// Content of the visualization tree.
  /// </summary>
  [TypeGuid("{5E1693DA-81D9-4633-A0F4-0561923CD6C5}")]
  public class VisuNavigatorControl : System.Windows.Forms.UserControl, IVisuNavigator
  { 
    #region Creation + Destruction
    /// <summary>
    /// The model is not assigned here. That happens on Load, in AssignModel.
    /// </summary>
    public VisuNavigatorControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    } // Default constructor
    #endregion


    #region Event Handling
    private void _ttv_SelectionChanged(object sender, System.EventArgs e)
    {
      OnSelectionChanged(e);
    } // _ttv_SelectionChanged
    

    private void _ttv_DoubleClick(object sender, System.EventArgs e)
    {
      OnDoubleClick(e);
    } // _ttv_DoubleClick
    

    private void _ttv_AfterExpand(object sender, PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventArgs e)
    {
      // Every expand or collapse rewrites the whole stored list, not just the changed entry.
      StoreCollapsedNodes();
    } // _ttv_AfterExpand


    private void _ttv_AfterCollapse(object sender, PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventArgs e)
    {
      StoreCollapsedNodes();
    } // _ttv_AfterCollapse


    private void VisuNavigatorControl_Load(object sender, System.EventArgs e)
    {
      AssignModel();
    } // VisuNavigatorControl_Load
    #endregion


    /// <summary>
    /// Used to initialize the model of the ttv control. This is done lazily after loading to ensure that the control has been added to a parent 
    /// control.
    /// </summary>
    private void AssignModel()
    {
      // Note: This cannot be done in the constructor (because the node type is not known there). 
      // Note: The update encloses both call to Model property as well as RestoreCollapsedNodes, so the operation is not applied until both are 
      // finished
      try
      {
        // One update bracket encloses both the model assignment and the restore, so the tree is
        // not redrawn fully expanded in between.
        _ttv.BeginUpdate();
        _ttv.Model = _model;
        RestoreCollapsedNodes();
      } // try
      finally
      {
        _ttv.EndUpdate();
      } // finally
    } // AssignModel


    /// <summary>
    /// Restores those nodes in the Ttv control which are visible depending on the value stored in the options.
    /// </summary>
    private void RestoreCollapsedNodes()
    {
      try
      {
        // Set before ExpandAll so that the expand and collapse events raised during the restore do
        // not overwrite the stored list with an intermediate state.
        _inRestoreCollapsedNodes = true;
        _ttv.BeginUpdate();

        // First expand all nodes, then collapse the nodes from the last session once each
        _ttv.ExpandAll();
        // Paths that no longer resolve are skipped. They also disappear at the next store, which
        // saves only nodes that currently exist and are collapsed.
        foreach ( string strPath in OptionHelper.GetVisuNavigatorCollapsedEntries(_persistenceGuid) )
        {
          TreeTableViewNode viewNode = FindNodeByPath(strPath);
          if ( viewNode != null )
          {
            viewNode.Collapse();
          } // if
        } // foreach
      } // try
      finally
      {
        _ttv.EndUpdate();
        // Cleared in finally so that a failed restore cannot leave storing disabled for good.
        _inRestoreCollapsedNodes = false;
      } // finally
    } // RestoreCollapsedNodes


    /// <summary>
    /// Stores the current collapse/expand state of the nodes. They will be restored the next time the content of a navigator 
    /// with the same persistence guid is assigned.
    /// <seealso cref="VisuNavigatorControl.PersistenceGuid"/>
    /// </summary>
    private void StoreCollapsedNodes()
    {
      if ( _inRestoreCollapsedNodes )
        return;

      List<string> result = new List<string>();
      CollectCollapsedNodes(_ttv.Nodes, result);

      OptionHelper.SetVisuNavigatorCollapsedEntries(_persistenceGuid, result.ToArray());
    } // StoreCollapsedNodes


    /// <summary>
    /// Only the topmost collapsed node of each branch is recorded, because children of a collapsed
    /// node are not visited. Since the restore expands everything first, collapsed nodes below a
    /// collapsed parent come back expanded.
    /// </summary>
    private void CollectCollapsedNodes(TreeTableViewNodeCollection nodes, List<string> result)
    {
      Debug.Assert(nodes != null, "nodes != null");
      foreach ( TreeTableViewNode node in nodes )
      {
        if ( node.Expanded == false )
        {
          VisuNodeBase visuNode = (VisuNodeBase)_ttv.GetModelNode(node);
          Debug.Assert(visuNode != null, "visuNode != null");
          // FindNodeByPath reads this path as node texts from the top level down, separated by
          // '.'.
          result.Add(visuNode.Path);
        } // if
        else
          CollectCollapsedNodes(node.Nodes, result);
      } // foreach
    } // CollectCollapsedNodes


    private TreeTableViewNode FindNodeByPath(string path)
    {
      Debug.Assert(path != null, "path != null");
      // Each segment must equal one level's Text exactly. For example, "A.B.C" finds A at the top
      // level, then B under A, then C under B.
      string[] astrSplittedPath = path.Split('.');
      // The search starts at the invisible sentinel, so the first segment names a top-level node.
      ITreeTableNode searchRootNode = _model.Sentinel;
      foreach ( string strName in astrSplittedPath )
      {
        searchRootNode = FindNodeByName(strName, searchRootNode);
        if ( searchRootNode == null )
          break;
      } // foreach

      if ( searchRootNode == null )
        return null;

      return _ttv.GetViewNode(searchRootNode);
    } // FindNode


    /// <summary>
    /// Returns the first child whose text matches, case-sensitively. A later child with the same
    /// text is never found, and children that are not VisuNodeBase are ignored.
    /// </summary>
    private ITreeTableNode FindNodeByName(string name, ITreeTableNode parent)
    {
      Debug.Assert(name != null, "name != null");
      Debug.Assert(parent != null, "parent != null");
      for ( int i = 0; i < parent.ChildCount; i++ )
      {
        VisuNodeBase result = parent.GetChild(i) as VisuNodeBase;
        if ( result != null && result.Text == name )
          return result;
      } // for i
      return null;
    } // FindNodeByName


    /// <summary>
    /// This raises only the event declared with `new` below and does not call the base method.
    /// Handlers attached through Control.DoubleClick are therefore not invoked from here.
    /// </summary>
    protected override void OnDoubleClick(EventArgs e)
    {
      if ( DoubleClick != null )
        DoubleClick(this, e);
    } // OnDoubleClick
    

    #region IVisuNavigator Members

    protected virtual void OnSelectionChanged(System.EventArgs e)
    {
      // Note: Needs to be here to be able to call the base method. This is in fact emitted by _ttv!
      if ( SelectionChanged != null )
        SelectionChanged(this, e);
    } // OnSelectionChanged


    /// <summary>
    /// Loads the content of the navigator with the visualizations and folders located within the passed node (and all of its sub nodes). Additionally 
    /// a callback can be set to filter nodes which are not to be displayed.
    /// </summary>
    /// <param name="projectHandleCtx">Handle of the project containing the visualization.</param>
    /// <param name="objectGuidCtx">Guid of the object the visualizations are located in. The user has to make sure the passed guid is valid.</param>
    /// <param name="optFilterCallback">Optional filter callback.</param>
    /// <param name="bInitModel">If true the underlying model will be initialized.</param>
    public void SetContent(int projectHandleCtx, Guid objectGuidCtx, 
      VisuNavigatorFilterCallback optFilterCallback, bool bInitModel)
    {
      // Both checks throw before any field is written, so a rejected call leaves the previous
      // content in place.
      if ( APEnvironment.ObjectMgr.ExistsObject(projectHandleCtx, objectGuidCtx) == false )
        throw new InvalidOperationException("VisuNavigatorControl.SetContent called on invalid object");

      IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandleCtx, objectGuidCtx);
      // For a visualization or visual manager, the application is its parent object. For an
      // application object, it is the object itself.
      if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType) || typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
        _appContextGuid = mos.ParentObjectGuid;
      else if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mos.ObjectType))
        _appContextGuid = mos.ObjectGuid;
      else
        throw new InvalidOperationException("VisuNavigatorControl.SetContent called on an unexpected object type: " + mos.ObjectType.Name);
      _projectHandle = projectHandleCtx;
      _objectGuid = objectGuidCtx;
      _optFilterCallback = optFilterCallback;
      if (bInitModel)
      {
        _model = new VisuModel(this);
        // The new model goes into the view only if one was already assigned on Load. Otherwise
        // AssignModel picks it up later. Collapsed states are not restored on this path.
        if (_ttv.Model != null)
          _ttv.Model = _model;
      }
    } // SetContent
    #endregion

    #region IVisuNavigator Members
    /// <summary>
    /// Loads the content of the navigator with the visualizations and folders located within the passed node (and all of its sub nodes). Additionally 
    /// a callback can be set to filter nodes which are not to be displayed.
    /// </summary>
    /// <param name="projectHandleCtx">Handle of the project containing the visualization.</param>
    /// <param name="objectGuidCtx">Guid of the object the visualizations are located in. The user has to make sure the passed guid is valid.</param>
    /// <param name="optFilterCallback">Optional filter callback.</param>
    public void SetContent(int projectHandleCtx, Guid objectGuidCtx, VisuNavigatorFilterCallback optFilterCallback)
    {
      // This overload always builds a new model.
      SetContent(projectHandleCtx, objectGuidCtx, optFilterCallback, true);
    } // SetContent


    public VisuNavigatorFilterCallback FilterCallback
    {
      get { return _optFilterCallback; }
    } // FilterCallback


    public int ProjectHandle
    {
      get { return _projectHandle; }
    } // ProjectHandle


    public Guid ObjectGuid
    {
      get { return _objectGuid; }
    } // ObjectGuid


    public Guid ApplicationGuid
    {
      get { return _appContextGuid; }
    }


    public System.Windows.Forms.Control Control
    {
      get { return this; }
    } // Control


    public bool MultiSelect
    {
      get { return _ttv.MultiSelect; }
      set { _ttv.MultiSelect = value; }
    } // MultiSelect
    #endregion


    #region IVisuNavigator Members

    public void ExpandAll()
    {
      _ttv.ExpandAll();
    } // ExpandAll


    public void CollapseAll()
    {
      _ttv.CollapseAll();
    } // CollapseAll

    #endregion


    #region IVisuNavigator Members

    /// <summary>
    /// The stored collapsed entries are read for this guid when the model is assigned on Load and
    /// written again on every expand or collapse.
    /// </summary>
    public Guid PersistenceGuid
    {
      get { return _persistenceGuid; }
      set { _persistenceGuid = value; }
    } // PersistenceGuid

    #endregion



    #region IVisuNavigator Members
    public event EventHandler SelectionChanged;
    public new event EventHandler DoubleClick;

    /// <summary>
    /// Allows enumerating all currently selected visualizations.
    /// </summary>
    public IEnumerable<IVisuNavigatorNode> SelectedNodes
    {
      // This is a lazy iterator: the selection is read while enumerating, not when the property is
      // read.
      get
      {
        foreach ( TreeTableViewNode node in _ttv.SelectedNodes )
        {
          VisuNodeBase modelNode = (VisuNodeBase)_ttv.GetModelNode(node);
          Debug.Assert(modelNode != null, "modelNode != null");
          yield return modelNode;
        } // foreach
      } // get
    } // SelectedNodes


    /// <summary>
    /// Gets the underlying VisuNode that has focus.
    /// </summary>
    public IVisuNavigatorNode FocusedNode
    {
      get
      {
        // Returns null when no node has focus.
        if (_ttv.FocusedNode == null)
          return null;
        return (IVisuNavigatorNode)_ttv.GetModelNode(_ttv.FocusedNode);
      } // get
    } // FocusedModelNode


    /// <summary>
    /// Allows enumerating all visualizations which might have been loaded - including those which are hidden because of the filter.
    /// </summary>
    public IEnumerable<IVisuNavigatorNode> AllNodes
    {
      get
      {
        // _model exists only after SetContent has built it, so this throws before that.
        if ( _model == null )
          throw new InvalidOperationException("VisuNavigator not yet initialized");
        return _model.AllNavigatorNodes;
      } // get
    } // AllModelNodes
    #endregion


    #region IVisuNavigator Members

    bool IVisuNavigator.Focus()
    {
      return Focus();
    } // Focus

    #endregion


    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && (components != null) )
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    } // Dispose

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisuNavigatorControl));
      this._ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
      this.SuspendLayout();
      // 
      // _ttv
      // 
      this._ttv.AllowColumnReorder = false;
      this._ttv.AutoRestoreSelection = false;
      this._ttv.BackColor = System.Drawing.SystemColors.Window;
      this._ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      resources.ApplyResources(this._ttv, "_ttv");
      this._ttv.DoNotShrinkColumnsAutomatically = false;
      this._ttv.ForceFocusOnClick = false;
      this._ttv.GridLines = false;
      this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this._ttv.ImmediateEdit = false;
      this._ttv.Indent = 20;
      this._ttv.KeepColumnWidthsAdjusted = true;
      this._ttv.Model = null;
      this._ttv.MultiSelect = true;
      this._ttv.Name = "_ttv";
      this._ttv.NoSearchStrings = false;
      this._ttv.OnlyWhenFocused = false;
      this._ttv.OpenEditOnDblClk = false;
      this._ttv.ReadOnly = false;
      this._ttv.Scrollable = true;
      this._ttv.ShowLines = true;
      this._ttv.ShowPlusMinus = true;
      this._ttv.ShowRootLines = true;
      this._ttv.ToggleOnDblClk = false;
      this._ttv.SelectionChanged += new System.EventHandler(this._ttv_SelectionChanged);
      this._ttv.AfterCollapse += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._ttv_AfterCollapse);
      this._ttv.AfterExpand += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._ttv_AfterExpand);
      ((System.Windows.Forms.Control)this._ttv).DoubleClick += new System.EventHandler(this._ttv_DoubleClick);
      // 
      // VisuNavigatorControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._ttv);
      this.Name = "VisuNavigatorControl";
      this.Load += new System.EventHandler(this.VisuNavigatorControl_Load);
      this.ResumeLayout(false);

    } // InitializeComponent


    #endregion Component Designer generated code



    #region Fields
    // Filter callback function.
    private VisuNavigatorFilterCallback _optFilterCallback;
    // Project handle and object guid that have been passed to the SetContent function.
    private int _projectHandle;
    private Guid _objectGuid;
    // To determine filter conditions we need the app context guid that must be the containing app of _objectGuid
    private Guid _appContextGuid;

    // Guid used for restoring the tree node states.
    private Guid _persistenceGuid;

    // Flag used to suppress update of expand/collapse state while restore operation is running.
    private bool _inRestoreCollapsedNodes;

    // Model containing the content displayed in the control
    VisuModel _model;

    #region Controls
    private System.ComponentModel.IContainer components;
    private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttv;
    #endregion
    #endregion
  } // Class VisuNavigatorControl
} // PELTELOR.ElreVia.VisualEditor.VisuNavigator
