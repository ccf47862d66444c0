/*
 * Presents one mapping instance as an editable tree-table row: its local name, remote name, access
 * rights, mapping type, create type and update-by-default flag. Child rows are built lazily by the
 * nested MappingNodeLazyChildren. It resolves the node's type through a VariablesTreeBuildingInfo
 * and creates one MappingNode per visible member, with this node as parent. The update-by-default
 * checkbox state comes from walking the created subtree against the editor's UpdateByDefault
 * dictionary, and each node caches that result. Edits through SetValue change a field and then
 * notify the model, as an insert for a placeholder row or as a change otherwise. A change to the
 * update-by-default flag clears caches and notifies every ancestor.
 */
#pragma warning disable

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal class MappingNode : ITreeTableNode, IMappingInstanceNode, IMappingNode
    {
        #region private fields

        /// <summary>
        /// Null for root rows and for placeholder rows; when set, the parent's GetIndex supplies
        /// the row index passed with model notifications.
        /// </summary>
        private MappingNode _parent;
        /// <summary>
        /// Always assigned by each constructor, by DeriveChildrenInfo and by MakeEmpty, so members
        /// read it without a null check.
        /// </summary>
        private MappingNodeLazyChildren _childrenInfo;
        private MappingInstancesModel _model;
        private readonly DataSourceEditor _editor;
        private string _localName = string.Empty;
        private bool _bUpdateByDefault;
        /// <summary>
        /// Cached result of UpdateByDefaultCheckedStateChildInfo. It is valid only while
        /// _bUseCachedChildInfo is true, and ClearCachedChildInfo or RaiseChangedUpdateByDefault
        /// reset that flag.
        /// </summary>
        private CheckState _checkStateCachedChildInfo;
        private bool _bUseCachedChildInfo;
        private string _remoteName;

        private string _baseTypeName = string.Empty;
        private IMappingTypeBase _basedOnType;

        private MapCreateType _mapCreateType;

        private BrowseAccess _accessRight = BrowseAccess.ReadWrite;
        private BrowseAccess _maximalAccessRight = BrowseAccess.ReadWrite;

        /// <summary>
        /// While false and _mapType is non-empty, MappingTypeToDisplay shows "..." instead of the
        /// type name.
        /// </summary>
        private bool _bTypeSet;

        /// <summary>
        /// Stays -1 for placeholder rows, because only a mapping instance supplies an id.
        /// </summary>
        private long _mappingId = -1;
        private string _mapType = string.Empty;
        private EMappingInstanceFlags _eFlags;

        /// <summary>
        /// Marks a placeholder row. The first Modify on such a row raises an insert instead of a
        /// change, and then clears this flag.
        /// </summary>
        private bool _empty;

        #endregion private fields

        #region public methods

        public MappingNode(DataSourceEditor editor,
                           MappingNode parent,
                           MappingInstancesModel model,
                           VariablesTreeBuildingInfo buildingInfo,
                           IMappingInstanceBase mapping,
                           bool bUseUpdateByDefaultFromParent)
        {
            _editor = editor;
            _eFlags = mapping.Flags;
            _empty = false;

            _model = model;
            _parent = parent;

            _localName = mapping.LocalVariableName;
            _baseTypeName = string.Empty;
            _accessRight = mapping.AccessRight;
            _maximalAccessRight = mapping.MaximalAccessRight;

            // Path is read only after _parent and _localName are assigned, and the value is cached
            // in _stPath until ClearCachedPath runs.
            var stPath = Path;

            _mapType = mapping.MappingTypeName;
            _mappingId = mapping.Id;
            _remoteName = mapping.RemoteVariableName;

            // Only top-level instances carry a create type; nested instances get the zero value.
            if (mapping is IMappingInstanceToplevel)
            {
                _mapCreateType = ((IMappingInstanceToplevel)mapping).MapCreateType;
            }
            else
            {
                _mapCreateType = 0;
            }

            // Needs _mapType, which is set above, to resolve the child members.
            DeriveChildrenInfo(buildingInfo);

            if (parent == null)
            {
                // Root nodes build their first level of children right away, after their own
                // UpdateByDefault is set, so those children can inherit it.
                if (_editor.ObjectToRead.UpdateByDefault.ContainsKey(stPath))
                {
                    _bUpdateByDefault = true;
                }
                // Reading ChildCount makes the Children getter create the first level of child
                // nodes at this point. They are created with bUseUpdateByDefaultFromParent false,
                // after this node's flag is final.
                _ = ChildCount; //children laden
            }
            else
            {
                // A child copies the parent flag when told to inherit, or when its own path is not
                // a dictionary key. Example: parent false, bUseUpdateByDefaultFromParent false,
                // own path present as a key → true.
                if (bUseUpdateByDefaultFromParent || !_editor.ObjectToRead.UpdateByDefault.ContainsKey(stPath))
                {
                    _bUpdateByDefault = parent.UpdateByDefault;
                }
                else
                {
                    _bUpdateByDefault = true;
                }
            }

            // When not inheriting, and StartsWithUpdateByDefault reports false for this path, the
            // child-info state is pre-cached as Unchecked. UpdateByDefaultCheckedStateChildInfo
            // then returns it without walking the subtree.
            if (!bUseUpdateByDefaultFromParent && !Common.StartsWithUpdateByDefault(_editor.ObjectToRead.UpdateByDefault, stPath))
            {
                _checkStateCachedChildInfo = System.Windows.Forms.CheckState.Unchecked;
                _bUseCachedChildInfo = true;
            }
        }

        /// <summary>
        /// Builds a placeholder row with no children and no mapping id. The first real edit turns
        /// it into an inserted row through Modify.
        /// </summary>
        private MappingNode(MappingInstancesModel model)
        {
            _editor = model.Editor;
            _empty = true;

            _model = model;
            _parent = null;
            _localName = string.Empty;
            _bUpdateByDefault = false;
            _mapType = string.Empty;
            _remoteName = string.Empty;

            _childrenInfo = new MappingNodeLazyChildren();
            _mapCreateType = 0;//CreateOnlyOnDemand
        }

        public static MappingNode CreateEmpty(MappingInstancesModel model)
        {
            return new MappingNode(model);
        }

        /// <summary>
        /// Returns true only for a structured type whose non-Implicit members all, recursively,
        /// have only invisible children. Any other type, including one GetMappingIfExisting does
        /// not resolve, gives false. Example: a structure with one Implicit member and one member
        /// of a simple type → the simple member gives false → result false. A structure with only
        /// Implicit members, or none, gives true.
        /// </summary>
        internal bool HasOnlyInvisibleChildren(VariablesTreeBuildingInfo buildingInfo, IMappingInstanceBase mappingInstance)
        {
            var mt = buildingInfo.GetMappingIfExisting(mappingInstance.MappingTypeName);
            var bonlyinvisible = true;
            if (mt is IMappingTypeStructured)
            {
                var mti = mt as IMappingTypeStructured;
                foreach (var mi in mti.Mappings.Mappings)
                {
                    if ((mi.Flags & EMappingInstanceFlags.Implicit) != EMappingInstanceFlags.Implicit)
                    {
                        if (!HasOnlyInvisibleChildren(buildingInfo, mi))
                        {
                            bonlyinvisible = false;
                        }
                    }
                }
            }
            else
            {
                bonlyinvisible = false;
            }
            return bonlyinvisible;
        }

        /// <summary>
        /// An empty string marks the cache as unset, so a node whose computed path is empty
        /// recomputes it on every read.
        /// </summary>
        private string _stPath = String.Empty;
        public string Path
        {
            get
            {
                if (_stPath == String.Empty)
                {
                    _stPath = Common.GetPathOfMappingNode(this);
                }
                return _stPath;
            }
        }

        /// <summary>
        /// Resolves _mapType to a structured type and keeps only members that do not have only
        /// invisible children. A type with a base type is first expanded to include the base type's
        /// variables. A non-empty type that does not resolve to a structured one marks the type as
        /// set and gets no children. An empty type or a null buildingInfo also leaves no children,
        /// and _bTypeSet is not touched.
        /// </summary>
        private void DeriveChildrenInfo(VariablesTreeBuildingInfo buildingInfo)
        {
            IMappingInstances mappedChildren = null;

            if ((!string.IsNullOrEmpty(_mapType)) && (buildingInfo != null))
            {
                var mappingType = buildingInfo.GetMappingIfExisting(_mapType) as IMappingTypeStructured;

                if (mappingType != null)
                {
                    mappedChildren = new MappingInstancesLazy();

                    var mtbase = mappingType as IMappingTypeStructured2;
                    if (mtbase != null)
                    {
                        if (!String.IsNullOrEmpty(mtbase.BaseType))
                        {
                            mappingType = APEnvironment.CreateDataSourcesUtilities().CreateMappingTypeWithBaseVariables(mtbase, buildingInfo.AllMappings);
                        }
                    }

                    foreach (var mapping in mappingType.Mappings.Mappings)
                    {
                        if (!HasOnlyInvisibleChildren(buildingInfo, mapping))
                        {
                            mappedChildren.AddMapping(mapping);
                        }
                    }

                    // Decides whether MappingTypeToDisplay shows the name or "...".
                    _bTypeSet = mappingType.MappingTypeNameSet;
                }
                else
                {
                    //Create on demand set or something
                    System.Diagnostics.Debug.Assert(_mapType.Contains("SET") || _mapType.Contains("PRESENT"),
                                                    "Expected SET or something in type ( @ MappingNode.DeriveChildrenInfo " + _mapType);
                    _bTypeSet = true;
                }
            }

            // A structured type whose members were all filtered out still gets a lazy holder, but
            // its HasChildren is false.
            if (mappedChildren != null)
            {
                _childrenInfo = new MappingNodeLazyChildren(this, buildingInfo, mappedChildren);
            }
            else
            {
                _childrenInfo = new MappingNodeLazyChildren(); //kein Model auch nicht zu lesen
            }
        }

        public MappingInstancesModel Model
        {
            get { return _model; }
        }

        /// <summary>
        /// Re-targets this node to another instance. A null instance keeps the current fields, and
        /// a non-top-level instance keeps the previous create type. With tree info, children are
        /// derived again, which discards any created child nodes. The model then gets a
        /// structure-changed event for this node with index -1.
        /// </summary>
        public void AssignByMapping(IMappingInstanceBase mappingInstance, VariablesTreeBuildingInfo treeBuildingInfo)
        {
            if (mappingInstance != null)
            {
                _mappingId = mappingInstance.Id;
                _localName = mappingInstance.LocalVariableName;
                // The local name has just changed, so cached paths of this node and its created
                // descendants must be recomputed.
                ClearCachedPath();
                _accessRight = mappingInstance.AccessRight;
                _maximalAccessRight = mappingInstance.MaximalAccessRight;
                _mapType = mappingInstance.MappingTypeName;
                _remoteName = mappingInstance.RemoteVariableName;

                if (mappingInstance is IMappingInstanceToplevel)
                {
                    _mapCreateType = ((IMappingInstanceToplevel)mappingInstance).MapCreateType;
                }
            }

            if (treeBuildingInfo != null)
            {
                DeriveChildrenInfo(treeBuildingInfo);
                Model.RaiseStructureChanged(new TreeTableModelEventArgs(this, -1, null));
            }
        }

        public DataSourceEditor Editor
        {
            get { return _editor; }
        }

        public bool IsEmpty
        {
            get { return _empty; }
        }

        /// <summary>
        /// Turns the node into a detached placeholder row with no children. Fields not reset here,
        /// such as _mappingId and _eFlags, keep their values.
        /// </summary>
        public void MakeEmpty()
        {
            _empty = true;

            _parent = null;
            _localName = string.Empty;
            _accessRight = BrowseAccess.ReadWrite;
            _maximalAccessRight = BrowseAccess.None;
            _bUpdateByDefault = false;
            _mapType = string.Empty;
            _remoteName = string.Empty;

            _childrenInfo = new MappingNodeLazyChildren();
            _mapCreateType = 0;//CreateOnlyOnDemand
        }

        public string LocalName
        {
            get
            {
                return _localName;
            }
            internal set { _localName = value; }
        }

        public string BaseTypeName
        {
            get { return _baseTypeName; }
            internal set { _baseTypeName = value; }
        }

        public BrowseAccess AccessRight
        {
            get { return _accessRight; }
            //! Set-access is internal only, because the access rights for the root nodes are derived
            // from the access rights specified by the root structure. They are never changed by the user.
            internal set { _accessRight = value; }
        }

        public BrowseAccess MaximalAccessRight
        {
            get { return _maximalAccessRight; }
            //! Set_access is internal only, because the access rights for the root nodes are derived
            // from the access rights specified by the root structure. They are never changed by the user.
            internal set { _maximalAccessRight = value; }
        }

        /// <summary>
        /// Changes only this node. It clears no cache and raises no notification;
        /// RaiseChangedUpdateByDefault does both.
        /// </summary>
        public bool UpdateByDefault
        {
            get
            {
                return _bUpdateByDefault;
            }
            internal set
            {
                //! Only internal for similar reasons as in the case of access rights (see above).
                _bUpdateByDefault = value;
            }
        }

        /**
         * Attention! If this UpdateByDefault was set to true before (i.e. the current node is a parent
         * of other nodes with UpdateByDefault=true), the concerning state of the children CheckBoxes cannot
         * be updated! -> Solution: call Common.CalculateUpdateByDefault(parentNode.CMapping, editor.ObjectToRead.UpdateByDefault);
         * with the topmost <parent>.UpdateByDefaultCheckedState==CheckState.Indeterminate (that is: one checkbox in the
         * subtree is true, one is false).
         */

        public bool UpdateByDefaultRecursiv
        {
            // The setter pushes the value down to every already-created descendant. Descendants
            // not yet created are not built here. When created later through Children, they copy
            // this node's flag unless their own path is a dictionary key.
            get
            {
                return _bUpdateByDefault;
            }
            internal set
            {
                //! Only internal for similar reasons as in the case of access rights (see above).
                _bUpdateByDefault = value;
                var children = ChildCountNoCreate;
                if (children > 0)
                {
                    for (int k = 0; k < children; k++)
                    {
                        (GetChild(k) as MappingNode).UpdateByDefaultRecursiv = value;
                    }
                }
            }
        }

        /// <summary>
        /// Only created children hold a cache, so the recursion stops where children have not been
        /// built.
        /// </summary>
        internal void ClearCachedChildInfo()
        {
            _bUseCachedChildInfo = false;
            //!  Need to remove cached information recursively:
            //  Children are cached as long as the complete state in the dialog is unchanged!
            //  Thus the information at all levels must be recalculated as soon as the user changes an UpdateByDefault flag. But only if the node is not freezed!
            var children = ChildCountNoCreate;
            if (children > 0)
            {
                for (int k = 0; k < children; k++)
                {
                    (GetChild(k) as MappingNode).ClearCachedChildInfo();
                }
            }
        }

        /// <summary>
        /// A node with created children is Checked when every child is Checked, Indeterminate when
        /// any child is not Unchecked, and otherwise Unchecked. A node without created children
        /// uses its own flag. Example: children Checked, Unchecked, Checked → Indeterminate; all
        /// Checked → Checked; all Unchecked → Unchecked. The result is cached until cleared.
        /// </summary>
        internal CheckState UpdateByDefaultCheckedStateChildInfo
        {
            //!		@see		UpdateByDefaultCheckedState
            get
            {
                if (_editor == null)
                {
                    // Returned without caching.
                    return CheckState.Unchecked;
                }

                if (_bUseCachedChildInfo)
                {
                    return _checkStateCachedChildInfo; //This node is freezed and the information is valid
                }
                var result = CheckState.Unchecked;

                var bupbd = Common.StartsWithUpdateByDefault(_editor.ObjectToRead.UpdateByDefault, Path);
                var children = 0;
                // If a dictionary entry may concern this subtree, children are created so it is
                // evaluated fully. Otherwise only created children are visited, and uncreated ones
                // count as no children.
                if (bupbd) //bupbd == true, no lazy loading
                {
                    children = ChildCount;
                }
                else
                {
                    children = ChildCountNoCreate;
                }
                if (children > 0)
                {
                    var bAllChildrenTrue = true;
                    for (var k = 0; k < children; k++)
                    {
                        var csc = (GetChild(k) as MappingNode).UpdateByDefaultCheckedStateChildInfo;
                        //state of the child
                        if (csc != CheckState.Checked)
                        {
                            bAllChildrenTrue = false;
                        }
                        if (csc != CheckState.Unchecked)
                        {
                            result = CheckState.Indeterminate;
                        }
                    }
                    if ((result != CheckState.Unchecked) && bAllChildrenTrue)
                    {
                        //only if ALL childrens' UpdateByDefaultCheckedState == CheckState.Checked, set to CheckState.Checked
                        result = CheckState.Checked;
                    }
                }
                else
                {
                    // Second Block: this node is the terminating child
                    result = _bUpdateByDefault ? CheckState.Checked : CheckState.Unchecked;
                }
                //Remember state of node
                _bUseCachedChildInfo = true;
                _checkStateCachedChildInfo = result;
                return result;
            }
        }

        /// <summary>
        /// Returns the checkbox state of the current node.
        /// </summary>
        /// <value>Since cached child info is much faster thatn info directly from the database, this property first checks cached info,
        /// then if not cached, the info directly from the database.</value>
        public CheckState UpdateByDefaultCheckedState
        {
            get
            {
                // Only the direct parent's flag is tested here; checked ancestors higher up reach
                // this node through that parent's own flag.
                if ((_parent != null) && (_parent.UpdateByDefault))
                {
                    //Block for faster GUI initialization: nodes that have a parent with checked UpdateByDefault status
                    // have the checkstate CheckState.Checked
                    return CheckState.Checked;

                    /*
                     * Please Note:
                        1. The UpdateByDefaultCheckedStateChildInfo property traverses the entire TreeTableModel and can be very slow
                        2. That's why it bails out when the parent checkbox (or a more toplevel one) is checked.
                        3. Any previously checked node information is replaced by true when an upper node is checked
                     */
                }
                // An own flag of true short-circuits the subtree walk. Example: own false, one
                // child Checked and one Unchecked → Indeterminate.
                return _bUpdateByDefault ? CheckState.Checked : UpdateByDefaultCheckedStateChildInfo;
            }
        }

        /// <summary>
        /// The top-level call sets the flag and clears the cache of the whole created subtree.
        /// Ancestors are reached recursively with bTopLevel false, so they only drop their own
        /// cache and notify the model. Their flag stays unchanged, and only the first call may
        /// perform the undo action. Caches are cleared before each notification is raised.
        /// </summary>
        internal void RaiseChangedUpdateByDefault(bool bPerformUndoAction, bool bValue, bool bTopLevel, bool bOnlyParents)
        {
            if (bTopLevel)
            {
                _bUpdateByDefault = bValue;
                ClearCachedChildInfo();
            }
            else
            {
                _bUseCachedChildInfo = false;
            }

            // Root rows report parent null and index -1.
            _model.RaiseChangedUpdateByDefault(_parent, _parent == null ? -1 : _parent.GetIndex(this), this, bPerformUndoAction, bValue);

            if (_parent != null)
            {
                _parent.RaiseChangedUpdateByDefault(false, bValue, false, true);
            }
        }

        //new since V4.01.09
        public MapCreateType MapCreateType
        {
            get
            {
                return _mapCreateType;
            }
            internal set
            {
                _mapCreateType = value;
            }
        }

        public string MappingType
        {
            get
            {
                return _mapType;
            }
            set
            {
                _mapType = value;
            }
        }

        /// <summary>
        /// Example: _mapType "T" with _bTypeSet false → "..."; empty _mapType → empty string.
        /// </summary>
        public string MappingTypeToDisplay
        {
            get
            {
                if (!_bTypeSet && !String.IsNullOrEmpty(_mapType))
                    return "...";
                return _mapType;
            }
        }

        public string RemoteName
        {
            get { return _remoteName; }
        }

        public string OriginalRemoteName	// makes no sense; is kept only for compatibility
        {
            get { return string.Empty; }
        }

        public long MappingId
        {
            get { return _mappingId; }
        }

        /// <summary>
        /// Creates the child nodes on first read, with bUseUpdateByDefaultFromParent false.
        /// </summary>
        public int ChildCount
        {
            get { return _childrenInfo.Children.Count; }
        }

        /// <summary>
        /// On first read, creates the children so they inherit this node's flag. If the children
        /// already exist, this returns their count without rebuilding them.
        /// </summary>
        public int ChildCount2
        {
            get { return _childrenInfo.Children2.Count; }
        }

        /// <summary>
        /// Returns 0 until the children have been created, even if the type has members; use
        /// HasChildren for that.
        /// </summary>
        public int ChildCountNoCreate
        {
            get
            {
                if (!_childrenInfo.HasChildrenNoCreate)
                {
                    return 0;
                }
                return _childrenInfo.Children.Count;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // Reading ChildCount in the bounds check creates the children if needed.
            if ((_childrenInfo.Children == null) || (nIndex < 0) || (nIndex >= ChildCount))
            {
                throw new ArgumentOutOfRangeException("nIndex");
            }
            return _childrenInfo.Children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (_childrenInfo.Children == null)
            {
                throw new ArgumentException("node");
            }
            var mappingNode = node as MappingNode;
            if (mappingNode == null)
            {
                throw new ArgumentException("node");
            }
            // Returns -1 when the node is not a created child of this node.
            return _childrenInfo.Children.IndexOf(mappingNode);
        }

        public object GetValue(int nColumnIndex)
        {
            // The view column index is mapped to a column kind through the model's column list.
            switch (_model.Columns[nColumnIndex])
            {
                case MappingInstancesModel.Column.LocalName:
                    return _localName;

                case MappingInstancesModel.Column.AccessRight:
                    // The maximal access right is included only when the cell is editable.
                    return IsEditable(nColumnIndex) ? new BrowseAccessRightsData(_accessRight, _maximalAccessRight)
                                                    : new BrowseAccessRightsData(_accessRight);

                case MappingInstancesModel.Column.UpdateByDefault:
                    return _bUpdateByDefault;

                case MappingInstancesModel.Column.MapCreateType:
                    return _mapCreateType;

                case MappingInstancesModel.Column.MappingType:
                    return MappingTypeToDisplay;

                case MappingInstancesModel.Column.RemoteName:
                    return _remoteName;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return _childrenInfo.HasChildren; }
        }

        /// <summary>
        /// A read-only model allows no edits. At view column 1, a local name containing "[" is not
        /// editable. A row with a parent allows only view column 2. Every other allowed case,
        /// including every known column of a root row, is editable. Example: child row, column 2 →
        /// true; root row "a[3]" at column 1 → false.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            //New since V.4.01.09
            if (Model.ReadOnly)
            {
                return false;
            }

            if (nColumnIndex == 1) //Extended for arrays, enum numbers, ...
            {
                if (LocalName.Contains("["))
                {
                    return false; //Ignore address...
                }
            }
            if (_parent != null)
            {
                if ((nColumnIndex != 2)) //Only mapping type is editable
                {
                    return false;
                }
            }
            switch (_model.Columns[nColumnIndex])
            {
                case MappingInstancesModel.Column.LocalName:
                    return true;

                case MappingInstancesModel.Column.AccessRight:
                    return true;

                case MappingInstancesModel.Column.UpdateByDefault:
                    return true;

                case MappingInstancesModel.Column.MapCreateType:
                    return true;

                case MappingInstancesModel.Column.MappingType:
                    return true;

                case MappingInstancesModel.Column.RemoteName:
                    return true;
            }
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Edits are dropped when the editor has no object to modify.
            if (_editor.ObjectToModify == null)
            {
                return;
            }
            switch (_model.Columns[nColumnIndex])
            {
                case MappingInstancesModel.Column.LocalName:
                    // The path cache is cleared even when the new name equals the old one.
                    ClearCachedPath();
                    if (_localName != ((string)value))
                    {
                        Modify(() =>
                        {
                            _localName = (string)value;
                        });
                    }
                    break;

                case MappingInstancesModel.Column.AccessRight:
                    if (_accessRight != ((BrowseAccessRightsData)value).Access)
                    {
                        Modify(() =>
                        {
                            _accessRight = ((BrowseAccessRightsData)value).Access;
                        });
                    }
                    break;

                case MappingInstancesModel.Column.UpdateByDefault:
                    // Placeholder rows ignore this column. The flag goes through
                    // RaiseChangedUpdateByDefault instead of Modify, so it never turns a
                    // placeholder into an inserted row.
                    if (!_empty && (_bUpdateByDefault != ((bool)value)))
                    {
                        ModifyUpdateByDefault((bool)value);
                    }
                    break;

                case MappingInstancesModel.Column.MapCreateType:
                    // A null value is ignored.
                    if ((value != null) && (_mapCreateType != ((MapCreateType)value)))
                    {
                        Modify(() =>
                        {
                            _mapCreateType = ((MapCreateType)value);
                        });
                    }
                    break;

                case MappingInstancesModel.Column.MappingType:
                    if (_mapType != ((string)value))
                    {
                        Modify(() =>
                        {
                            _mapType = (string)value;
                        });
                    }
                    break;

                case MappingInstancesModel.Column.RemoteName:
                    if (_remoteName != ((string)value))
                    {
                        Modify(() =>
                        {
                            _remoteName = (string)value;
                        });
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// The field is changed before the model is notified, so handlers see the new value. During
        /// RaiseInserted, _empty is still true; it is cleared afterwards.
        /// </summary>
        private void Modify(Action act)
        {
            act();
            if (_empty)
            {
                RaiseInserted();
                _empty = false;
            }
            else
            {
                RaiseChanged();
            }
        }

        private void ModifyUpdateByDefault(bool bValue)
        {
            RaiseChangedUpdateByDefault(true, bValue, true, false);
        }

        /// <summary>
        /// Swaps entries in the created child list without notifying the model. The Children getter
        /// builds the list first if needed, and out-of-range indices throw from the list indexer.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            if (_childrenInfo.Children == null)
            {
                throw new InvalidOperationException();
            }
            var tmp = _childrenInfo.Children[nIndex1];
            _childrenInfo.Children[nIndex1] = _childrenInfo.Children[nIndex2];
            _childrenInfo.Children[nIndex2] = tmp;
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// If available, send an action to the undo manager
        /// </summary>
        private void RaiseChanged()
        {
            // Root rows report parent null and index -1.
            _model.RaiseChanged(_parent, _parent == null ? -1 : _parent.GetIndex(this), this, true);
        }

        private void RaiseInserted()
        {
            _model.RaiseInserted(_parent, _parent == null ? -1 : _parent.GetIndex(this), this);
        }

        /// <summary>
        /// Created descendants are cleared too, so none keeps a path cached from before a rename of
        /// this node.
        /// </summary>
        private void ClearCachedPath()
        {
            _stPath = string.Empty;
            var children = ChildCountNoCreate;
            for (int k = 0; k < children; k++)
            {
                (GetChild(k) as MappingNode).ClearCachedPath();
            }
        }

        #endregion private methods

        /// <summary>
        /// Holds the source instances for one node's children and builds the child MappingNode list
        /// once, on first access. Whichever accessor runs first decides the inherit mode for all
        /// children: Children and ChildrenNoCreate pass false, and Children2 passes true. Later
        /// reads return the same list.
        /// </summary>
        private class MappingNodeLazyChildren
        {
            private readonly bool _hasChildren;
            private readonly MappingNode _parent;
            private readonly VariablesTreeBuildingInfo _buildingInfo;
            private readonly IMappingInstances _mappedChildren;
            private System.Collections.Generic.List<MappingNode> _children;

            internal MappingNodeLazyChildren()
            {
                _hasChildren = false;
            }

            public MappingNodeLazyChildren(MappingNode parent, VariablesTreeBuildingInfo buildingInfo, IMappingInstances mappedChildren)
            {
                _parent = parent;
                _buildingInfo = buildingInfo;
                _mappedChildren = mappedChildren;
                // Counting enumerates the Mappings sequence. The count is fixed here, even if the
                // source changes later.
                _hasChildren = _mappedChildren.Mappings.Count() > 0;
            }

            internal bool HasChildren
            {
                get
                {
                    return _hasChildren;
                }
            }

            /// <summary>
            /// Stays false until the list has been created, whatever the source count.
            /// </summary>
            internal bool HasChildrenNoCreate
            {
                get
                {
                    if (_children == null)
                    {
                        return false;
                    }
                    return _hasChildren;
                }
            }

            internal System.Collections.Generic.List<MappingNode> Children
            {
                get
                {
                    if (_children == null)
                    {
                        DeriveChildren(false /*bUseUpdateByDefaultFromParent*/);
                    }
                    return _children;
                }
            }

            internal System.Collections.Generic.List<MappingNode> Children2
            {
                get
                {
                    if (_children == null)
                    {
                        DeriveChildren(true /*bUseUpdateByDefaultFromParent*/);
                    }
                    return _children;
                }
            }

            internal System.Collections.Generic.List<MappingNode> ChildrenNoCreate
            {
                get
                {
                    if (_children == null)
                    {
                        DeriveChildren(false /*bUseUpdateByDefaultFromParent*/);
                    }
                    return _children;
                }
            }

            /// <summary>
            /// Without children, an empty list is stored, so the accessors never return null. Each
            /// child receives the same building info so it can derive its own children.
            /// </summary>
            private void DeriveChildren(bool bUseUpdateByDefaultFromParent)
            {
                if (!_hasChildren)
                {
                    _children = new System.Collections.Generic.List<MappingNode>();
                    return;
                }
                _children = new System.Collections.Generic.List<MappingNode>(_mappedChildren.Mappings.Count());
                foreach (var mappingChild in _mappedChildren.Mappings)
                {
                    _children.Add(new MappingNode(_parent.Editor, _parent, _parent.Model, _buildingInfo, mappingChild, bUseUpdateByDefaultFromParent));
                }
            }
        }
    }
}
#pragma warning restore
