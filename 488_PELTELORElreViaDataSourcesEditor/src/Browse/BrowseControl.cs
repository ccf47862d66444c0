/*
 * Hosts a tree-table where browse results are shown and ticked, and models each browsed variable
 * for it. BrowseControl needs Initialize (and optionally Initialize2) before it loads. On load,
 * the BrowseControlModel fills the tree, and a link appears if a top-level node is red. Checkbox
 * clicks, path lists from UpdateVariables and the link all end in SetCheckStateAction on that
 * model. FillObject then writes the selection and the stored browse results back to a data source
 * object. BrowseSignature wraps either a provider variable or a mapping instance, builds its child
 * signatures lazily and caches them, and GlobalBrowseSignature gives it a fixed name and type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    [TypeGuid("{47A3318E-AA60-41F2-A4B4-F85EACB51C22}")]
    public class BrowseControl : UserControl, IBrowseControl2
    {
        #region Members
        private IUndoManager _undoMgr;
        /// <summary>
        /// Created by Initialize and assigned to the view; it stays null until then, so OnLoad,
        /// FillObject and UpdateVariables all depend on Initialize having run.
        /// </summary>
        private BrowseControlModel _model;
        private IDataSourceObject _dso;
        private IDataModelInformation _dataModelInfo;
        private IEnumerable<IAdditionalBrowseInfo> _additionalBrowseInfo;
        /// <summary>
        /// Set only by Initialize2; if that is never called, FillObject hands null on to an
        /// IDataSourceObject2.
        /// </summary>
        private IEnumerable<ITaskDescription> _tasks;
        /// <summary>
        /// Only the six-argument Initialize sets this; with the five-argument overload the
        /// DataSourceEditor property returns null.
        /// </summary>
        private DataSourceEditor _dse;
        private IContainer components;
        private TreeTableView _ttvBrowse;
        private CheckBox _cbInsertStructured;
        private LinkLabel _llDeselectNotAvailableVariables;
        #endregion

        #region Constructor(s)
        public BrowseControl()
        {
            InitializeComponent();
        }
        #endregion 

        #region Methods
        /// <summary>
        /// Each call builds a fresh model from the arguments and replaces the one the view shows,
        /// so calling it again discards earlier check states held by the model.
        /// </summary>
        public void Initialize(IDataSourceObject dso, IDataModelInformation dataModelInfo, IEnumerable<IAdditionalBrowseInfo> additionalBrowseInfo, IUndoManager undoMgr, bool bInsertStructured)
        {
            _cbInsertStructured.Checked = bInsertStructured;

            _dso = dso;
            _dataModelInfo = dataModelInfo;
            _additionalBrowseInfo = additionalBrowseInfo;
            _undoMgr = undoMgr;
            _model = new BrowseControlModel(this, _ttvBrowse, _undoMgr);
            _ttvBrowse.Model = _model;

        }
        public void Initialize(DataSourceEditor dse, IDataSourceObject dso, IDataModelInformation dataModelInfo, IEnumerable<IAdditionalBrowseInfo> additionalBrowseInfo, IUndoManager undoMgr, bool bInsertStructured)
        {
            _cbInsertStructured.Checked = bInsertStructured;

            _dse = dse;
            _dso = dso;
            _dataModelInfo = dataModelInfo;
            _additionalBrowseInfo = additionalBrowseInfo;
            _undoMgr = undoMgr;
            _model = new BrowseControlModel(this, _ttvBrowse, _undoMgr);
            _ttvBrowse.Model = _model;
        }

        /// <summary>
        /// Independent of Initialize and may be called in either order, as long as it runs before
        /// FillObject.
        /// </summary>
        public void Initialize2(IEnumerable<ITaskDescription> tasks)
        {
            _tasks = tasks;
        }

        internal DataSourceEditor DataSourceEditor
        {
            get { return _dse; }
        }

        /// <summary>
        /// The checkbox is read at call time, so toggling it after browsing decides whether the
        /// model fills the object structured or flat. The browse results stored by Initialize are
        /// then copied onto the object.
        /// </summary>
        public void FillObject(IDataSourceObject dso)
        {
            dso.InsertBrowseResultStructured = this.InsertStructured;

            if (this.InsertStructured)
            {
                _model.FillObjectStructured(dso);
            }
            else
            {
                _model.FillObjectFlat(dso);
            }

            dso.LastBrowseResult = _dataModelInfo;
            dso.LastAdditionalBrowseInfoResult = _additionalBrowseInfo;
            IDataSourceObject2 dsoTyped = dso as IDataSourceObject2;
            // Tasks are only passed on when the object also implements IDataSourceObject2; other
            // objects silently skip them.
            if (null != dsoTyped)
                dsoTyped.Tasks = _tasks;
            // Runs last, after the model has filled the object, and throws if Initialize was given
            // a null data model information.
            _dataModelInfo.FillObject(dso);
        }

        internal void LoadInternal()
        {
            _ttvBrowse.BeginUpdate();
            _model.Load();
            _ttvBrowse.EndUpdate();

            // The link is hidden first, so a reload with no red top-level node leaves it hidden.
            // Only direct children of the sentinel are inspected here, not nested variables.
            _llDeselectNotAvailableVariables.Visible = false;
            if (_model.Sentinel.ChildCount > 0)
            {
                for (int i = 0; i < _model.Sentinel.ChildCount; i++)
                {
                    // A child that is not an AbstractBrowseTreeTableNode becomes null here and the
                    // Color access would throw.
                    AbstractBrowseTreeTableNode browseRecord = _model.Sentinel.GetChild(i) as AbstractBrowseTreeTableNode;
                    if (browseRecord.Color == Color.Red)
                    {
                        _llDeselectNotAvailableVariables.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Skipped in the designer, where no model exists; the finally block restores the default
        /// cursor even when loading throws.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.DesignMode)
            {
                return;
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;

                this.LoadInternal();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        #endregion

        #region Properties

        internal bool InsertStructured
        {
            get { return _cbInsertStructured.Checked; }
        }

        internal IDataSourceObject DataSourceObject
        {
            get { return _dso; }
        }

        internal IDataModelInformation DataModelInformation
        {
            get { return _dataModelInfo; }
        }

        internal BrowseControlModel Model 
        {
            get { return _model; }
        }
        #endregion

        /// <summary>
        /// Only a left click inside the checkbox strip of a browse node changes check states; other
        /// clicks fall through to the view's normal handling.
        /// </summary>
        private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            TreeTableViewNode node = _ttvBrowse.GetNodeAt(e.X, e.Y);
            AbstractBrowseTreeTableNode abstrNode = _ttvBrowse.GetModelNode(node) as AbstractBrowseTreeTableNode;
            // Clicks that do not resolve to a browse node, for example on a node of another type,
            // are ignored.
            if (abstrNode == null)
            {
                return;
            }
            if (abstrNode.CheckBoxEnabled)
            {
                Rectangle rect = node.GetBounds(0, CellBoundsPortion.Edit);
                // The checkbox is taken as the first 20 pixels of column 0's edit area: with an
                // edit rectangle at X=40, Y=100, Height=18, a click at (45,105) hits it, while one
                // at (65,105) does not.
                Rectangle checkBoxRect = new Rectangle(rect.X, rect.Y, 20, rect.Height);
                if (checkBoxRect.Contains(e.X, e.Y))
                {
                    try
                    {
                        _ttvBrowse.BeginUpdate();
                        this.Cursor = Cursors.WaitCursor;

                        // The clicked node decides the new state, and that single state is then
                        // applied to every target, so mixed selections end up all checked or all
                        // unchecked.
                        CheckState newState = abstrNode.HandleCheckBoxClick();

                        LList<AbstractBrowseTreeTableNode> nodesToChecks = new LList<AbstractBrowseTreeTableNode>();
                        // When the clicked node is part of the selection, the whole
                        // multi-selection is changed; otherwise only the clicked node is, even if
                        // other nodes are selected.
                        if (node.Selected)
                        {
                            foreach (TreeTableViewNode nodeSelected in _ttvBrowse.SelectedNodes)
                            {
                                AbstractBrowseTreeTableNode abstrNodeSelected = _ttvBrowse.GetModelNode(nodeSelected) as AbstractBrowseTreeTableNode;
                                if (abstrNodeSelected != null)
                                {
                                    nodesToChecks.Add(abstrNodeSelected);
                                }
                            }
                        }
                        else
                        {
                            nodesToChecks.Add(abstrNode);
                        }

                        _model.SetCheckStateAction(nodesToChecks, newState);                        
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are reported through the message service instead of escaping
                        // the mouse handler; the cursor and the view's update state are still
                        // restored in finally.
                        APEnvironment.MessageService.Error(ex.Message, "SymbolConfigEditorExceptionDuringTTVMouseDown", ex);
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                        _ttvBrowse.EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Descends only through POU nodes and collects red variable nodes; a red POU node itself
        /// is never added, and nodes of other types are ignored.
        /// </summary>
        private void FindNotAvailableNodes(AbstractBrowseTreeTableNode browseNode, ref LList<AbstractBrowseTreeTableNode> nodesToChange)
        {
            if (browseNode is BrowsePouTreeTableNode)
            {
                foreach (AbstractBrowseTreeTableNode childNode in (browseNode as BrowsePouTreeTableNode).AllChildren)
                {
                    this.FindNotAvailableNodes(childNode, ref nodesToChange);
                }
            }
            else if ((browseNode is BrowseVariableTreeTableNode) &&
                ((browseNode as BrowseVariableTreeTableNode).Color == Color.Red))
            {
                nodesToChange.Add(browseNode);
            }
        }

        /// <summary>
        /// Visits POU children before the node itself, so descendants are added ahead of their
        /// parent. Every visited node, POU or variable, is matched against the paths, but children
        /// of variable nodes are never visited.
        /// </summary>
        private void FindNodesByPath(AbstractBrowseTreeTableNode browseNode, IEnumerable<string> pathList, ref LList<AbstractBrowseTreeTableNode> nodesToChange)
        {
            // search childrens
            if (browseNode is BrowsePouTreeTableNode)
            {
                foreach (AbstractBrowseTreeTableNode childNode in (browseNode as BrowsePouTreeTableNode).AllChildren)
                {
                    this.FindNodesByPath(childNode, pathList, ref nodesToChange);
                }
            }

            // build certain node path
            AbstractBrowseTreeTableNode node = browseNode;
            string fullPath = node.Name;
            // Walks up to the top, prefixing each ancestor's name except the root node's, so paths
            // start at the first level below the root.
            while(node.Parent != null)
            {
                AbstractBrowseTreeTableNode parent = node.Parent as AbstractBrowseTreeTableNode;
                if (!(parent is BrowseRootTreeTableNode))
                {
                    fullPath = parent.Name + "." + fullPath;
                }
                
                node = parent;
            }
            // Array elements get joined with a dot like any member; this removes that dot, e.g.
            // "PLC_PRG.arr.[2]" becomes "PLC_PRG.arr[2]".
            fullPath = fullPath.Replace(".[", "[");

            // search certain node path in possible pathes
            foreach (string path in pathList)
            {
                // "__ALL__" matches every visited node. A node is added once per matching entry,
                // so duplicate paths, or a path together with "__ALL__", add it more than once.
                if (path.Equals(fullPath) || path.Equals("__ALL__"))
                {
                    nodesToChange.Add(browseNode);
                }
            }

        }

        /// <summary>
        /// Runs the check pass before the uncheck pass, so a node named in both lists ends up
        /// unchecked; nothing happens when the sentinel has no children.
        /// </summary>
        public void UpdateVariables(IEnumerable<string> pathListToCheck, IEnumerable<string> pathListToUncheck)
        {
            LList<AbstractBrowseTreeTableNode> nodesToChange = new LList<AbstractBrowseTreeTableNode>();

            if (_model.Sentinel.ChildCount > 0)
            {
                for (int i = 0; i < _model.Sentinel.ChildCount; i++)
                {
                    AbstractBrowseTreeTableNode browseNode = _model.Sentinel.GetChild(i) as AbstractBrowseTreeTableNode;
                    this.FindNodesByPath(browseNode, pathListToCheck, ref nodesToChange);
                }
                // SetCheckStateAction is only called when at least one path matched, so lists with
                // no matches leave the model untouched.
                if (nodesToChange.Count > 0)
                {
                    _model.SetCheckStateAction(nodesToChange, CheckState.Checked);
                }

                // Cleared so that nodes checked in the first pass are not unchecked again in the
                // second.
                nodesToChange.Clear();
                for (int i = 0; i < _model.Sentinel.ChildCount; i++)
                {
                    AbstractBrowseTreeTableNode browseNode = _model.Sentinel.GetChild(i) as AbstractBrowseTreeTableNode;
                    this.FindNodesByPath(browseNode, pathListToUncheck, ref nodesToChange);
                }
                if (nodesToChange.Count > 0)
                {
                    _model.SetCheckStateAction(nodesToChange, CheckState.Unchecked);
                }
            }
        }

        /// <summary>
        /// Hides the link at once and unchecks red variable nodes, searching only under top-level
        /// nodes that are red themselves.
        /// </summary>
        private void _llDeselectNotAvailableVariables_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _llDeselectNotAvailableVariables.Visible = false;
            LList<AbstractBrowseTreeTableNode> nodesToChange = new LList<AbstractBrowseTreeTableNode>();

            if (_model.Sentinel.ChildCount > 0)
            {
                for (int i = 0; i < _model.Sentinel.ChildCount; i++)
                {
                    AbstractBrowseTreeTableNode browseNode = _model.Sentinel.GetChild(i) as AbstractBrowseTreeTableNode;
                    if (browseNode.Color == Color.Red)
                    { 
                        this.FindNotAvailableNodes(browseNode, ref nodesToChange);
                    }
                }
                try
                {
                    // The view is taken from the model here, and the finally block calls EndUpdate
                    // even if SetCheckStateAction throws.
                    _model.TTV.BeginUpdate();
                    if (nodesToChange.Count > 0)
                    {
                        _model.SetCheckStateAction(nodesToChange, CheckState.Unchecked);
                    }
                }
                finally
                {
                    _model.TTV.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Disposes the designer container's components before the base class releases the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the view, the checkbox and the link, applies their layout and text from the
        /// control's resources, and wires the MouseDown and LinkClicked handlers. The view's Model
        /// stays null until Initialize assigns one.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BrowseControl));
            this._ttvBrowse = new TreeTableView();
            this._cbInsertStructured = new CheckBox();
            this._llDeselectNotAvailableVariables = new LinkLabel();
            this.SuspendLayout();
            // 
            // _ttvBrowse
            // 
            this._ttvBrowse.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvBrowse, "_ttvBrowse");
            this._ttvBrowse.AutoRestoreSelection = true;
            this._ttvBrowse.BackColor = SystemColors.Window;
            this._ttvBrowse.BorderStyle = BorderStyle.Fixed3D;
            this._ttvBrowse.DoNotShrinkColumnsAutomatically = false;
            this._ttvBrowse.ForceFocusOnClick = true;
            this._ttvBrowse.GridLines = false;
            this._ttvBrowse.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvBrowse.HideSelection = false;
            this._ttvBrowse.ImmediateEdit = true;
            this._ttvBrowse.Indent = 20;
            this._ttvBrowse.KeepColumnWidthsAdjusted = true;
            this._ttvBrowse.Model = null;
            this._ttvBrowse.MultiSelect = true;
            this._ttvBrowse.Name = "_ttvBrowse";
            this._ttvBrowse.NoSearchStrings = false;
            this._ttvBrowse.OnlyWhenFocused = false;
            this._ttvBrowse.OpenEditOnDblClk = true;
            this._ttvBrowse.ReadOnly = false;
            this._ttvBrowse.Scrollable = true;
            this._ttvBrowse.ShowLines = true;
            this._ttvBrowse.ShowPlusMinus = true;
            this._ttvBrowse.ShowRootLines = true;
            this._ttvBrowse.ToggleOnDblClk = false;
            this._ttvBrowse.MouseDown += new MouseEventHandler(this.OnTreeTableViewMouseDown);
            // 
            // _cbInsertStructured
            // 
            resources.ApplyResources(this._cbInsertStructured, "_cbInsertStructured");
            this._cbInsertStructured.Name = "_cbInsertStructured";
            this._cbInsertStructured.UseVisualStyleBackColor = true;
            // 
            // _llDeselectNotAvailableVariables
            // 
            resources.ApplyResources(this._llDeselectNotAvailableVariables, "_llDeselectNotAvailableVariables");
            this._llDeselectNotAvailableVariables.Name = "_llDeselectNotAvailableVariables";
            this._llDeselectNotAvailableVariables.TabStop = true;
            this._llDeselectNotAvailableVariables.LinkClicked += new LinkLabelLinkClickedEventHandler(this._llDeselectNotAvailableVariables_LinkClicked);
            // 
            // BrowseControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this._llDeselectNotAvailableVariables);
            this.Controls.Add(this._cbInsertStructured);
            this.Controls.Add(this._ttvBrowse);
            this.Name = "BrowseControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
    }


    /// <summary>
    /// Has neither a provider variable nor a mapping instance, so Variables returns null,
    /// VariableCount is 0 and AccessRight is None unless it is set explicitly; Name and Type are
    /// fixed overrides.
    /// </summary>
    public class GlobalBrowseSignature : BrowseSignature
    {
        public GlobalBrowseSignature()
            : base()
        {
            
        }

        public override string Name
        {
            get { return Strings.GlobalVariables_NodeName; }
        }

        public override string Type
        {
            get { return "VAR_GLOBAL"; }
        }
    }

    /// <summary>
    /// Either a provider variable or a mapping instance backs each instance. Getters that check
    /// both prefer the provider variable, and explicitly set Name, Type or AccessRight values take
    /// precedence over either source.
    /// </summary>
    public class BrowseSignature : IBrowseSignature, IBrowseVariable
    {
        #region Members

        private string _stTypeToGenerate = string.Empty;
        private string _stTypeCode = string.Empty;

        private IVariable _providerVariable;
        private IEnumerable<IDataType> _providerDataTypes;
        private IMappingInstanceBase _mappingInstance;
        private IDataSourceObject _dso;
        private List<IBrowseVariable> _variables;
        private bool _bTypeSet;
        /// <summary>
        /// Captured once in the provider-variable constructor; it stays empty for the other two
        /// constructors and is not changed by the Type setter.
        /// </summary>
        private string _stOriginalType = string.Empty;
        private string _stType = string.Empty;
        private string _stDerivedType = string.Empty;
        private string _stName = string.Empty;
        /// <summary>
        /// Void marks "no override", letting AccessRight fall back to its source; setting Void
        /// clears an override.
        /// </summary>
        private BrowseAccess _changedAccess = BrowseAccess.Void;
        #endregion
        #region Construction

        public BrowseSignature()
        {
        }

        /// <summary>
        /// The typename flag is inherited by every child signature built later. OriginalType is
        /// read through the virtual Type getter here, so it holds the normalized provider type
        /// name, and a null variable makes it throw.
        /// </summary>
        public BrowseSignature(IVariable variable, DataModelInformationFlags flags, IEnumerable<IDataType> dataTypes)
        {
            _providerVariable = variable;
            _bTypeSet = ((flags & DataModelInformationFlags.ContainsTypenames) == DataModelInformationFlags.ContainsTypenames);
            _providerDataTypes = dataTypes;
            _stOriginalType = this.Type;
        }

        /// <summary>
        /// Leaves the typename flag false and OriginalType empty; children are built later from the
        /// data source object's mapping.
        /// </summary>
        public BrowseSignature(IMappingInstanceBase mappingInstance, IDataSourceObject dso)
        {
            _mappingInstance = mappingInstance;
            _dso = dso;
        }

        #endregion

        #region Properties

        bool _bBrowseResultWasStructured = true;
        public bool BrowseResultWasStructured
        {
            get { return _bBrowseResultWasStructured; }
            set { _bBrowseResultWasStructured = value; }
        }

        /// <summary>
        /// Null or empty restores the fallback to the provider variable name, then the mapping's
        /// remote variable name. With neither source present the getter throws, which is why the
        /// default-constructed subclass overrides it.
        /// </summary>
        public virtual string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_stName))
                {
                    if (null != _providerVariable)
                        return _providerVariable.Name;


                    if (null != _mappingInstance)
                        return _mappingInstance.RemoteVariableName;


                    throw new InvalidOperationException();
                }
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }

        /// <summary>
        /// Any name containing a bracket counts, e.g. "arr[3]".
        /// </summary>
        public bool IsArrayMember
        {
            get { return this.Name.Contains("["); }
        }

        public IStructuredType StructuredType
        {
            get
            {
                if ((null != _providerVariable) && (_providerVariable.Type is IStructuredType))
                    return _providerVariable.Type as IStructuredType;
                return null;
            }
        }

        public IEnumerable<IDataType> DataTypes
        {
            get { return _providerDataTypes; }
        }

        /// <summary>
        /// For an array type that also implements IStructuredType and has a base type, the member
        /// count is returned without building children. Otherwise the full child list is built
        /// through Variables.
        /// </summary>
        public int VariableCount
        {
            get
            {
                if (null != _providerVariable)
                {
                    if (_providerVariable.Type is IArrayType)
                    {
                        IArrayType arrayType = _providerVariable.Type as IArrayType;
                        IStructuredType structType = _providerVariable.Type as IStructuredType;
                        if ((null != arrayType.Base) && (null != structType))
                        {
                            return structType.MemberCount;
                        }
                    }
                }
                if (null == this.Variables)
                    return 0;
                return Variables.Count;
            }
        }


        /// <summary>
        /// Builds the child list lazily and caches it. iSubrange of zero or less means no limit;
        /// otherwise building stops once the list exceeds it, so iSubrange=2 yields three elements.
        /// Structured and mapping children are built once and ignore the limit.
        /// </summary>
        public IList<IBrowseVariable> VariablesWithMaximum(int iSubrange)
        {
            if (null != _providerVariable)
            {
                if (_providerVariable.Type is IArrayType)
                {
                    IArrayType arrayType = _providerVariable.Type as IArrayType;
                    // A cache shorter than the array's member count, for example from an earlier
                    // limited call, is rebuilt, so a later unlimited request gets the full list.
                    if ((null != arrayType.Base) && ((null == _variables) || (_variables.Count < arrayType.MemberCount)))
                    {
                        ArrayType newArrayType = new ArrayType(this._providerVariable.Name, -1, arrayType.Base, arrayType.Dimensions);
                        _variables = new List<IBrowseVariable>();
                        foreach (IVariable var in newArrayType.Members)
                        {
                            if ((iSubrange > 0) && (_variables.Count > iSubrange))
                            {
                                break;
                            }
                            // Children get the same typename flag and data type list as this
                            // signature.
                            _variables.Add(new BrowseSignature(var, _bTypeSet ? DataModelInformationFlags.ContainsTypenames : DataModelInformationFlags.None, _providerDataTypes));
                        }
                    }
                }
                else if ((null == _variables) && (_providerVariable.Type is IStructuredType))
                {
                    IStructuredType structType = _providerVariable.Type as IStructuredType;
                    _variables = new List<IBrowseVariable>();
                    foreach (IVariable var in structType.Members)
                    {
                        _variables.Add(new BrowseSignature(var, _bTypeSet ? DataModelInformationFlags.ContainsTypenames : DataModelInformationFlags.None, _providerDataTypes));
                    }
                }
                return _variables;
            }
            else if ((null != _mappingInstance) && (null != _dso))
            {
                if (null == _variables)
                {
                    // If the mapping type is not found or not structured, the cache stays null and
                    // null is returned, so the lookup is retried on the next call.
                    IMappingTypeBase type = _dso.Mapping.GetMappingTypeByName(_mappingInstance.MappingTypeName);
                    if ((null != type) && (type is IMappingTypeStructured))
                    {
                        IMappingTypeStructured structuredType = type as IMappingTypeStructured;
                        if (structuredType is IMappingTypeStructured2)
                        {
                            IMappingTypeStructured2 mappingTypeStructured2 = structuredType as IMappingTypeStructured2;
                            if (!string.IsNullOrEmpty(mappingTypeStructured2.BaseType))
                            {
                                // A structured mapping type with a base type is replaced by one
                                // that also carries the base type's variables before children are
                                // built.
                                structuredType = APEnvironment.CreateDataSourcesUtilities().CreateMappingTypeWithBaseVariables(mappingTypeStructured2, _dso.Mapping.MappingTypes);
                            }
                        }

                        _variables = new List<IBrowseVariable>();
                        foreach (IMappingInstanceBase mappingInstance in structuredType.Mappings.Mappings)
                        {
                            _variables.Add(new BrowseSignature(mappingInstance, _dso));
                        }


                    }
                }

                return _variables;
            }
            // Returned when neither a provider variable nor a mapping instance is present.
            return null;
        }

        public IList<IBrowseVariable> Variables
        {
            get { return VariablesWithMaximum(-1); }
        }

        public bool IsArrayType
        {
            get
            {
                if ((null != _providerVariable) && (_providerVariable.Type is IArrayType))
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsEnumType
        {
            get
            {
                if ((null != _providerVariable) && (_providerVariable.Type is IEnumerationType))
                {
                    return true;
                }

                return false;
            }
        }

        public IVariable ProviderVariable
        {
            get
            {
                return _providerVariable;
            }
        }

        /// <summary>
        /// Rewrites provider spellings of type names, e.g. "ARRAY [0..3] OF TIMEOFDAY" becomes
        /// "ARRAY[0..3] OF TIME_OF_DAY". DATEANDTIME is only replaced when TIMEOFDAY does not
        /// occur.
        /// </summary>
        private string NormalizeType(string stType)
        {
            string stNewType = stType;
            if (stNewType.Contains("ARRAY ["))
            {
                stNewType = stNewType.Replace("ARRAY [", "ARRAY[");
            }
            if (stNewType.Contains("TIMEOFDAY"))
            {
                stNewType = stNewType.Replace("TIMEOFDAY", "TIME_OF_DAY");
            }
            else if (stNewType.Contains("DATEANDTIME"))
            {
                stNewType = stNewType.Replace("DATEANDTIME", "DATE_AND_TIME");
            }
            return stNewType;
        }

        public string OriginalType
        {
            get
            {
                return _stOriginalType;
            }
        }

        /// <summary>
        /// A set value wins unless it is the empty string, which restores the fallback; a null
        /// value is returned as null. The fallback is the normalized provider type name, then the
        /// mapping type name, and the getter throws when neither is present.
        /// </summary>
        public virtual string Type
        {
            get
            {
                if (_stType != string.Empty)
                {
                    return _stType;
                }

                if (null != _providerVariable)
                {
                    
                    string stType = _providerVariable.Type.Name;
                    return NormalizeType(stType);
                }

                if (null != _mappingInstance)
                {
                    return _mappingInstance.MappingTypeName;
                }

                throw new InvalidOperationException();
            }
            set
            {
                _stType = value;
            }
        }


        public string DerivedType
        {
            get
            {
                return _stDerivedType;
            }
            set
            {
                _stDerivedType = value;
            }
        }

        /// <summary>
        /// Falls back to the provider variable's maximal access or the mapping instance's access
        /// right, and to None without a source.
        /// </summary>
        public BrowseAccess AccessRight
        {
            get
            {
                if (_changedAccess != BrowseAccess.Void)
                {
                    return _changedAccess;
                }

                if (null != _providerVariable)
                {
                    return _providerVariable.MaximalAccess;
                }

                if (null != _mappingInstance)
                {
                    return _mappingInstance.AccessRight;
                }

                return BrowseAccess.None;
            }
            set
            {
                _changedAccess = value;
            }
        }

        /// <summary>
        /// Ignores any value set through AccessRight and reports only the source's maximum.
        /// </summary>
        public BrowseAccess MaximalAccessRight
        {
            get
            {

                if (null != _providerVariable)
                {
                    return _providerVariable.MaximalAccess;
                }

                if (null != _mappingInstance)
                {
                    return _mappingInstance.MaximalAccessRight;
                }

                return BrowseAccess.None;
            }
        }

        /// <summary>
        /// Always false for mapping-based and default-constructed signatures.
        /// </summary>
        public bool ImplicitlyAdded
        {
            get
            {
                return ((null != _providerVariable) && (_providerVariable.ImplicitlyAdded));
            }
        }

        public string TypeToGenerate
        {
            get 
            { 
                return _stTypeToGenerate; 
            }
            set 
            { 
                _stTypeToGenerate = value; 
            }
        }

        public string TypeCode
        {
            get
            {
                return _stTypeCode;
            }
            set
            {
                _stTypeCode = value;
            }
        }

        /// <summary>
        /// Checks the type name through ScalarClass and also counts enumeration types; it throws
        /// whenever Type does.
        /// </summary>
        public bool IsScalar
        {
            get { return ScalarClass.IsScalarType(Type) || IsEnumType; }
        }


        public bool IsTypeSet
        {
            get { return _bTypeSet; }
        }
        #endregion



    }
}
