using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesEditor
{

    #region ModifyUpdateByDefaultUndoAction

    /// <summary>
    /// The undo/redo action for UpdateByDefault flag changing
    /// </summary>
    internal class ModifyUpdateByDefaultUndoAction
        : MappingInstanceUndoAction
    {

        #region Fields
     
        /// <summary>
        /// The affected node
        /// </summary>
        private MappingNode _node;

        /// <summary>
        /// The UpdateByDefault entry path
        /// </summary>
        private string _stUpdateByDefaultPath;

        /// <summary>
        /// The value
        /// </summary>
        private bool _bValue;

        /// <summary>
        /// List of removed childs in Updatebydefault list
        /// </summary>
        private LList<string> _removedUpdateByDefaultChilds;

        /// <summary>
        /// List of removed parents in Updatebydefault list
        /// </summary>
        private LList<string> _removedUpdateByDefaultParents;

        /// <summary>
        /// Undi/Redo FirstTimeCalled
        /// </summary>
        private bool _bFirstTimeCalled;

        #endregion



        #region Internals

        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="provider">The mapping instances provider.</param>
        /// <param name="node">The node to update.</param>
        /// <param name="bValue">The value.</param>
        internal ModifyUpdateByDefaultUndoAction(
            DataSourceEditor editor,
            IMappingInstancesProvider provider,
            MappingNode node,
            bool bValue)
            : base(editor, provider)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            _node = node;
            _bValue = bValue;
        }

        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="provider">The mapping instances provider.</param>
        /// <param name="stUpdateByDefaultPath">Add or remove path in the UpdateByDefault list directly.</param>
        /// <param name="bValue">The value.</param>
        internal ModifyUpdateByDefaultUndoAction(
            DataSourceEditor editor,
            IMappingInstancesProvider provider,
            string stUpdateByDefaultPath,
            bool bValue)
            : base(editor, provider)
        {
            if (stUpdateByDefaultPath == null)
            {
                throw new System.ArgumentNullException("stUpdateByDefaultPath");
            }
                        
            _stUpdateByDefaultPath = stUpdateByDefaultPath;
            _bValue = bValue;
        }
        
        private void UpdateChildsHelp(MappingInstancesModel model, IDataSourceObject dataSourceObject, bool bValue, Hashtable htPrevList)
        {
            try
            {
                model.TreeTableView.BeginUpdate();
                UpdateChilds(model, dataSourceObject, _node, bValue, htPrevList);
            }
            finally
            {
                model.TreeTableView.EndUpdate();
            }
        }
                
        #endregion



        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// Only the undo of the terminal nodes is implemented, all master node updates will be
        /// called on the model event handling of the update node methode in the view.
        /// A first test showed that the changes in the code will not be called on the master node
        /// updates. Possible cause: the internal handling of the udo with beginupdate and endupdate.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            // Node mode: the node's own entry is toggled, then its subtree is updated, then the
            // flags in the tree are rebuilt. Path mode only toggles the stored entry and returns
            // null. Undo inverts _bValue: a true action removes the entry, a false one adds it
            // back.
            MappingInstancesModel model = Editor.TreeTableModel(DataSourceEditorPageType.MappingTypeMembers) as MappingInstancesModel;
            string path = string.Empty;
            if (_node != null)
            {
                path = _node.Path;
            }
            else if (_stUpdateByDefaultPath != null)
            {
                path = _stUpdateByDefaultPath;

                if (_bValue)
                {
                    dataSourceObject.RemoveUpdateByDefault(path);
                }
                else
                {
                    dataSourceObject.AddUpdateByDefault(path);
                }

                // child handling was already done in the undo method itself
                return null;
            }

            // Snapshot of the entries present before this step. UpdateChilds uses it to tell which
            // child paths were already stored before the toggle and which it adds itself.
            Hashtable htPrevList = new Hashtable();
            foreach (string key in dataSourceObject.UpdateByDefault.Keys)
            {
                htPrevList.Add(key, null);
            }

            // This branch reads _removedUpdateByDefaultChilds and _node.ChildCount, so a DoRedo
            // must have run first in node mode. DoRedo creates the list.
            if (_bValue)
            {
                // undo of an added entry so remove it

                // remove first undo value
                dataSourceObject.RemoveUpdateByDefault(path);

                // remove childs
                if (_node.ChildCount > 0)
                {
                    // Clears the subtree and its flags first. The entries that were already stored
                    // before the original step are then put back from
                    // _removedUpdateByDefaultChilds, so they survive the undo.
                    UpdateChildsHelp(model, dataSourceObject, !_bValue, htPrevList);
                }

                // undo child removal one level down
                foreach (string childPath in _removedUpdateByDefaultChilds)
                {
                    dataSourceObject.AddUpdateByDefault(childPath);
                }                
            }
            else
            {
                // undo of removed entry so add it again

                // add first undo value
                dataSourceObject.AddUpdateByDefault(path);

                // undo parent removal up to the root
                foreach (string parentPath in _removedUpdateByDefaultParents)
                {
                    dataSourceObject.AddUpdateByDefault(parentPath);
                }

                // undo child removal one level down
                foreach (string childPath in _removedUpdateByDefaultChilds)
                {
                    // The saved child entries are restored before UpdateChildsHelp runs. Because
                    // bValue is true here, UpdateChilds then finds them in htPrevList's snapshot
                    // and does not add them a second time.
                    dataSourceObject.AddUpdateByDefault(childPath);
                }                

                // add 1 level down
                if (_node.ChildCount > 0)
                {
                    UpdateChildsHelp(model, dataSourceObject, !_bValue, htPrevList);
                }
            }

            // bUndo = true makes UpdateDataModel apply !_bValue to _node, which is the state
            // before the action.
            UpdateDataModel(model, dataSourceObject, true);

            return path;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// Only the undo of the terminal nodes is implemented, all master node updates will be
        /// called on the model event handling of the update node methode in the view.
        /// A first test showed that the changes in the code will not be called on the master node
        /// updates. Possible cause: the internal handling of the udo with beginupdate and endupdate.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in "ReportAction" method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            // In node mode, redo sets the node's entry, then its subtree, then (for false only)
            // clears the ancestors, and finally rebuilds the tree flags. _bFirstTimeCalled is set
            // only at the very end, so every list below is recorded during the first DoRedo only.
            MappingInstancesModel model = Editor.TreeTableModel(DataSourceEditorPageType.MappingTypeMembers) as MappingInstancesModel;
            string path = string.Empty;
            if (_node != null)
            {
                path = _node.Path;
            }
            else if (_stUpdateByDefaultPath != null)
            {
                path = _stUpdateByDefaultPath;

                if (_bValue)
                {
                    dataSourceObject.AddUpdateByDefault(path);
                }
                else
                {
                    dataSourceObject.RemoveUpdateByDefault(path);
                }

                // child handling was already done in the undo method itself
                return null;
            }

            Hashtable htPrevList = new Hashtable();
            foreach (string key in dataSourceObject.UpdateByDefault.Keys)
            {
                htPrevList.Add(key, null);
            }

            if (_bValue)
            {   // don't care about underlying nodes 
                // add first undo value
                dataSourceObject.AddUpdateByDefault(path);

                // UpdateChilds adds to this list while bValue is true, so it must exist before
                // UpdateChildsHelp runs.
                if(_removedUpdateByDefaultChilds == null)
                {
                    _removedUpdateByDefaultChilds = new LList<string>();
                }

                if (_node.ChildCount > 0)
                {
                    UpdateChildsHelp(model, dataSourceObject, _bValue, htPrevList);
                }
            }
            else                                                                    // false
            {   // don't care about underlying nodes 
                // add first undo value
                dataSourceObject.RemoveUpdateByDefault(path);

                // check if needed because of redo asap 
                if (_removedUpdateByDefaultChilds == null)
                {
                    _removedUpdateByDefaultChilds = new LList<string>();

                    // Collects the node's own path and every stored path below it. With path
                    // "A.B", the keys "A.B" and "A.B.C" match, but "A.BC" does not, because of the
                    // "." separator. This runs only while the list is still null, so later redos
                    // reuse the paths gathered the first time.
                    foreach (string key in dataSourceObject.UpdateByDefault.Keys)
                    {
                        if (key.Equals(path) || key.StartsWith(path + "."))
                        {
                            if(!_bFirstTimeCalled)
                            {
                                _removedUpdateByDefaultChilds.Add(key);
                            }
                        }
                    }
                }

                // Removal happens in a separate loop, after the scan over UpdateByDefault.Keys has
                // finished.
                foreach (string childPath in _removedUpdateByDefaultChilds)
                {
                    dataSourceObject.RemoveUpdateByDefault(childPath);
                }

                // UpdateParents adds to this list, so it must exist before that call.
                if (_removedUpdateByDefaultParents == null)
                {
                    _removedUpdateByDefaultParents = new LList<string>();
                }

                if (_node.ChildCount > 0)
                {
                    UpdateChildsHelp(model, dataSourceObject, _bValue, htPrevList);
                }

                // Clearing a node also clears the update-by-default state of every ancestor, up to
                // the root. Parent entries that were stored are removed from the data source.
                UpdateParents(dataSourceObject, _node, _bValue);            
            }

            UpdateDataModel(model, dataSourceObject, false);
            // From now on, the recording branches in UpdateChilds, UpdateParents and the key scan
            // above are skipped. Repeated redo/undo cycles therefore replay the first recording
            // instead of appending duplicates.
            _bFirstTimeCalled = true;

            return path;
        }

        /// <summary>
        /// Walks the whole subtree depth first and sets each child's recursive flag and stored
        /// entry to bValue. When bValue is true, a child that was already stored before the step
        /// (it is in htPrevList) is not added again. It is recorded instead, on the first run only,
        /// so that undo can keep it. When bValue is false, every child entry is removed. Every
        /// child raises a change event on its parent.
        /// </summary>
        internal void UpdateChilds(
            MappingInstancesModel model,
            IDataSourceObject dataSourceObject,
            MappingNode parentNode,
            bool bValue,
            Hashtable htPrevList)
        {
            if (!parentNode.HasChildren)
            {
                return;
            }
            int iChildCount = parentNode.ChildCount2;
            for (int i = 0; i < iChildCount; i++)
            {
                // The cast result is used without a null check, so every child of a MappingNode is
                // expected to be a MappingNode too.
                MappingNode child = parentNode.GetChild(i) as MappingNode;  // influencing write changes, specialHandling
                child.UpdateByDefaultRecursiv = bValue;                     // influencing write changes, specialHandling
                // The cached child info is cleared right after the flag changes, so the next read
                // reflects the new value.
                child.ClearCachedChildInfo();                               // influencing write changes, specialHandling

                string path = child.Path;

                if (bValue)
                {
                    if(htPrevList.ContainsKey(path))
                    {
                        if(!_bFirstTimeCalled)
                        {
                            _removedUpdateByDefaultChilds.Add(path);
                        }
                    }
                    else
                    {
                        dataSourceObject.AddUpdateByDefault(path);
                    }
                }
                else
                {
                    dataSourceObject.RemoveUpdateByDefault(path);
                }

                // The event is raised before descending into the child. Rows therefore refresh in
                // parent-before-child order.
                model.RaiseChangedUpdateByDefault(parentNode, i, child, false, bValue);

                UpdateChilds(model, dataSourceObject, child, bValue, htPrevList);
            }
        }

        /// <summary>
        /// Looks for the node whose Path equals stClientPath and sets its UpdateByDefault flag. It
        /// descends only into children whose path is a prefix of the target, and stops at the first
        /// exact match. Returns false when no node matches, including when the parent has no
        /// children. The exact match is ordinal and case sensitive. The prefix test uses the
        /// default StartsWith, which is culture-sensitive.
        /// </summary>
        private bool SetUpdateByDefaultInNode(MappingNode parent, string stClientPath)        // specialHandling
        {
            int iChildCount = parent.ChildCountNoCreate;                                        // influencing write changes, specialHandling
            bool bFound = false;
            if (iChildCount > 0)
            {
                for (int i = 0; i < iChildCount; i++)
                {
                    MappingNode node = parent.GetChild(i) as MappingNode;               // influencing write changes, specialHandling

                    string stPath = node.Path;

                    if (stClientPath.StartsWith(stPath))
                    {
                        if (string.Equals(stPath, stClientPath, StringComparison.Ordinal))      // case sensitiv
                        {
                            node.UpdateByDefault = true;                                        // influencing write changes, specialHandling
                            return true;
                        }
                        else
                        {
                            // Returns as soon as a deeper level has found the target, so the
                            // remaining siblings are not visited.
                            bFound = bFound || SetUpdateByDefaultInNode(node, stClientPath);    // influencing write changes, specialHandling
                            if (bFound)
                            {
                                return bFound;
                            }
                        }
                    }
                }
            }

            return bFound;
        }

        /// <summary>
        /// Rebuilds the update-by-default flags of the tree containing _node after a change to the
        /// stored list, then refreshes the view rows of _node and of its root. bUndo selects which
        /// state is applied to _node: !_bValue for undo, _bValue for redo.
        /// </summary>
        private void UpdateDataModel(MappingInstancesModel model, IDataSourceObject dataSourceObject, bool bUndo)       // specialHandling
        {
            // Climbs to the topmost MappingNode. If _node has no parent, _node itself is the root.
            MappingNode rootNode = _node.Parent as MappingNode;
            while (rootNode != null && rootNode.Parent != null)
            {
                rootNode = rootNode.Parent as MappingNode;
            }
            if (rootNode == null)
            {
                rootNode = _node;
            }

            // necessary to check for all master nodes
            rootNode.ClearCachedChildInfo();

            string rootPath = rootNode.LocalName;
            // On the first run, setting the recursive flag on _node is enough. On later runs the
            // whole tree is reset and rebuilt from the stored entries, so the flags match the list
            // after a replayed step.
            if (_bFirstTimeCalled)
            {
                // disable first at the master nodes
                rootNode.UpdateByDefaultRecursiv = false;

                // Each stored key that lies in the root's subtree re-enables the nodes on its way
                // down. This uses the same "." prefix rule as the key scan in DoRedo.
                foreach (string key in dataSourceObject.UpdateByDefault.Keys)
                {
                    if (key.Equals(rootPath) || key.StartsWith(rootPath + "."))
                    {
                        // set update by default true for all nodes till client node
                        SetUpdateByDefaultInNode(rootNode, key);
                    }
                }

                // now enable the master node read int
                _node.UpdateByDefault = bUndo ? !_bValue : _bValue;
            }
            else
            {
                _node.UpdateByDefaultRecursiv = bUndo ? !_bValue : _bValue;
            }

            // A root node has no parent index, so it is reported with index -1 and no child.
            if (_node.Parent == null)
            {
                model.RaiseChangedUpdateByDefault(_node, -1, null, false, false);
            }
            else
            {
                model.RaiseChangedUpdateByDefault(_node.Parent, _node.Parent.GetIndex(_node), _node, false, false);
            }

            // The root is refreshed last, so its summary state is shown after its children have
            // changed.
            model.RaiseChangedUpdateByDefault(rootNode, -1, null, false, false);
        }

        /// <summary>
        /// Walks from node's parent up to the root, clearing each ancestor's flag and removing its
        /// stored entry. It only acts when bValue is false. Removed parent paths are recorded on
        /// the first run only.
        /// </summary>
        private void UpdateParents(IDataSourceObject dataSourceObject, MappingNode node, bool bValue)          // specialHandling
        {
            MappingNode parent = node.Parent as MappingNode;
            if (parent != null && !bValue)
            {
                string path = parent.Path;

                if(!bValue)
                {
                    parent.UpdateByDefault = false;                                                              // influencing write changes, specialHandling
                }

                if (dataSourceObject.UpdateByDefault.ContainsKey(path))
                {
                    // remove first undo value
                    dataSourceObject.RemoveUpdateByDefault(path);

                    if(!_bFirstTimeCalled)
                    {
                        _removedUpdateByDefaultParents.Add(path);
                    }
                }

                UpdateParents(dataSourceObject, parent, bValue);
            }
        }    
                
        #endregion
    }

    #endregion

    #region ReloadTopLevelInstancesUndoAction

    /// <summary>
    /// The undo/redo action for reloading the top level mapping instances
    /// </summary>
    internal class ReloadTopLevelInstancesUndoAction
        : MappingInstanceUndoAction
    {
        #region Internals

        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="provider">The mapping instances provider.</param>
        internal ReloadTopLevelInstancesUndoAction(DataSourceEditor editor, IMappingInstancesProvider provider)
            : base(editor, provider)
        {
        }
                        
        #endregion



        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            // Undo and redo both rebuild the top-level instances from the current document. The
            // action itself keeps no state.
            Editor.ReloadToplevelMappingInstances();
            return null;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in "ReportAction" method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            Editor.ReloadToplevelMappingInstances();
            return null;
        }        

        #endregion
    }

    #endregion

    #region ModifyMappingTypeUndoAction

    /// <summary>
    /// The undo/redo action for the changing a mapping type object
    /// </summary>
    internal class ModifyMappingTypeUndoAction
        : MappingTypeUndoAction
    {

        #region Fields
     
        /// <summary>
        /// The affected node
        /// </summary>
        private IMappingTypeNode _node;

        /// <summary>
        /// The flag indicates, that the mapping type editor is to update in any case.
        /// </summary>
        private bool _bUpdateEditor;

        /// <summary>
        /// The replaced node.
        /// </summary>
        /// <remarks>Index = -1 if not set.</remarks>
        private int _iIndex = -1;

        /// <summary>
        /// The old node.
        /// </summary>
        private IMappingTypeNode _oldNode;

        /// <summary>
        /// The new node.
        /// </summary>
        private IMappingTypeNode _newNode;

        /// <summary>
        /// True, if the type has been changed
        /// </summary>
        private bool _bIsTypeChanged;

        /// <summary>
        /// The old mapping type object.
        /// </summary>
        private IMappingTypeBase _oldMappingType;

        /// <summary>
        /// The new mapping type object.
        /// </summary>
        private IMappingTypeBase _newMappingType;

        #endregion



        #region Internals

        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="node">The affected node.</param>
        /// <param name="bUpdateEditor">Flag indicates, that the mapping type editor must be updated in any case.</param>
        internal ModifyMappingTypeUndoAction(DataSourceEditor editor, IMappingTypeNode node, bool bUpdateEditor)
            : base(editor)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            _node = node;
            _bUpdateEditor = bUpdateEditor;
        }

        #endregion
        


        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            IMappingTypeBase mappingType = null;
            bool bMappingNameChanged = false;
            // Without a type change, the node is refilled from the old snapshot and then written
            // back into the stored mapping type. With a type change, the stored type and the view
            // node at _iIndex are swapped back to the old ones.
            if (!_bIsTypeChanged)
            {
                mappingType = dataSourceObject.Mapping.GetMappingTypeById(_node.MappingId);

                _node.AssignByMapping(_oldMappingType);
                // FillMappingByNode reports whether the name changed. Undo only propagates the
                // name when this call reports it.
                bMappingNameChanged = UndoHelper.FillMappingByNode(_node, mappingType);

                Editor.TreeTableView(this.AffectedPage).Model.RaiseChanged(
                    new TreeTableModelEventArgs(null, -1, _node));
            }
            else
            {
                // Reads _newNode, which DoRedo sets through CreateNodes when the type changes, so
                // a DoRedo must have run first.
                mappingType = dataSourceObject.Mapping.GetMappingTypeById(_newNode.MappingId);
                MappingTypesModel model = Editor.TreeTableView(this.AffectedPage).Model as MappingTypesModel;
                ChangeMappingTypes(dataSourceObject, _newMappingType, _oldMappingType);
                ChangeNodes(model, _iIndex, _newNode, _oldNode);
            }

            if (_bUpdateEditor)
            {
                Editor.UpdateMappingTypesEditor();
            }

            if (bMappingNameChanged)
            {
                // Update the name in the mapping instances editor (if open)
                Editor.ChangeMappingTypeName(_newMappingType.Id, _newMappingType.Name, _oldMappingType.Name, true, true, false);
            }

            return mappingType;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in ReportAction method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            // On the first call, DoRedo records both an old and a new snapshot of the mapping
            // type. Later calls only reapply them.
            bool bMappingNameChanged = false;
            MappingTypesModel model = Editor.TreeTableView(this.AffectedPage).Model as MappingTypesModel;
            Editor.TreeTableView(this.AffectedPage).SetEditPositionOffset(null, 0, 0L, true);
            IMappingTypeBase mappingType = dataSourceObject.Mapping.GetMappingTypeById(_node.MappingId);

            // _oldMappingType is null only before the first redo, so this block runs once.
            // bMappingNameChanged is also set below when the node is written back (no type change),
            // so the name is then propagated to the instances editor on every redo.
            if (_oldMappingType == null)
            {
                // Initialisation on first call
                _oldMappingType = mappingType.Clone() as IMappingTypeBase;
                // Two separate clones are made. The old one stays as it was before the edit, and
                // the new one receives the node's edited values.
                _newMappingType = mappingType.Clone() as IMappingTypeBase;
                bMappingNameChanged = UndoHelper.FillMappingByNode(_node, _newMappingType);
                // Both snapshots are passed by ref, so IsTypeChanged may replace them.
                _bIsTypeChanged = IsTypeChanged(ref _oldMappingType, ref _newMappingType);
                if (_bIsTypeChanged)
                {
                    // The node's position under the sentinel is kept, so that both undo and redo
                    // can swap the replacement node in at the same place.
                    _iIndex = model.Sentinel.GetIndex(_node);
                    CreateNodes(model, _oldMappingType, _node, ref _newMappingType, ref _oldNode, ref _newNode);
                }

                if (_newMappingType is IMappingTypeScalar)
                {
                    // A scalar mapping type is always renamed from its ends. For example,
                    // LocalType "INT" and RemoteType "DINT" give "INT_TO_DINT".
                    _newMappingType.Name = string.Format("{0}_TO_{1}", _newMappingType.LocalType, _newMappingType.RemoteType);
                    if (_newNode != null)
                    {
                        _newNode.AssignByMapping(_newMappingType);
                    }
                }

                if (_bIsTypeChanged && _newMappingType is IMappingTypeStructured)
                {
                    // A structured type is renamed only when the type itself changed. For example,
                    // LocalType "Motor" gives "MotorMapping".
                    _newMappingType.Name = string.Format("{0}Mapping", _newMappingType.LocalType);
                    if (_newNode != null)
                    {
                        _newNode.AssignByMapping(_newMappingType);
                    }
                }
            }

            if (!_bIsTypeChanged)
            {
                // The node gets the new snapshot, and the stored mapping type is then filled from
                // the node, so both end up with the edited values.
                _node.AssignByMapping(_newMappingType);
                bMappingNameChanged = UndoHelper.FillMappingByNode(_node, mappingType) || bMappingNameChanged;

                Editor.TreeTableView(this.AffectedPage).Model.RaiseChanged(
                    new TreeTableModelEventArgs(null, -1, _node));
            }
            else
            {                
                ChangeMappingTypes(dataSourceObject, _oldMappingType, _newMappingType);
                ChangeNodes(model, _iIndex, _oldNode, _newNode);
            }

            if (_bUpdateEditor)
            {
                Editor.UpdateMappingTypesEditor();
            }

            if (bMappingNameChanged)
            {
                // Update the name in the mapping instances editor (if open)
                Editor.ChangeMappingTypeName(_oldMappingType.Id, _oldMappingType.Name, _newMappingType.Name, true, true, false);
            }

            return mappingType;
        }
                        
        #endregion
    }

    #endregion

    #region ModifyMappingTypeNameInAllInstancesUndoAction

    /// <summary>
    /// The undo/redo action for the changing a mapping type object name
    /// </summary>
    internal class ModifyMappingTypeNameInAllInstancesUndoAction
        : MappingTypeUndoAction
    {

        #region Fields

        /// <summary>
        /// The old mapping name.
        /// </summary>
        private string _stOldTypeName;

        /// <summary>
        /// The new mapping name.
        /// </summary>
        private string _stNewTypeName;

        /// <summary>
        /// True, if the local name has been changed
        /// </summary>
        private bool _bLocalNameChanged;

        /// <summary>
        /// True, if the name has been changed
        /// </summary>
        private bool _bNameChanged;

        /// <summary>
        /// True, if the remote name has been changed
        /// </summary>
        private bool _bRemoteNameChanged;

        /// <summary>
        /// The mapping id.
        /// </summary>
        private long _id;
                
        #endregion



        #region Internals

        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="node">The affected node.</param>
        /// <param name="stOldTypeName">The old type name</param>
        internal ModifyMappingTypeNameInAllInstancesUndoAction(
            DataSourceEditor editor,
            IMappingTypeNode node,
            string stOldTypeName,
            bool bLocalNameChanged,
            bool bNameChanged,
            bool bRemoteNameChanged)
            : base(editor)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // The id is kept rather than the node, so the rename is applied by id on every undo
            // and redo.
            _id = node.MappingId;
            _stOldTypeName = stOldTypeName;
            _stNewTypeName = node.MappingType;
            _bLocalNameChanged = bLocalNameChanged;
            _bNameChanged = bNameChanged;
            _bRemoteNameChanged = bRemoteNameChanged;

            // The new name is taken from the part that changed. The local name has priority, then
            // the remote name. Otherwise the node's MappingType is used.
            if (_bLocalNameChanged)
            {
                _stNewTypeName = node.LocalName;
            }
            else if (_bRemoteNameChanged)
            {
                _stNewTypeName = node.RemoteName;
            }
        }

        #endregion
        


        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            // Undo and redo call the same rename with the old and new names swapped. The three
            // flags select which name parts are affected.
            Editor.ChangeMappingTypeName(_id, _stNewTypeName, _stOldTypeName, _bLocalNameChanged, _bNameChanged, _bRemoteNameChanged);
            return null;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in ReportAction method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            Editor.ChangeMappingTypeName(_id, _stOldTypeName, _stNewTypeName, _bLocalNameChanged, _bNameChanged, _bRemoteNameChanged);
            return null;
        }

        #endregion
    }

    #endregion

    #region RemoveMappingInstancesUndoAction

    /// <summary>
    /// The undo/redo action for deleting the selected mapping instances
    /// </summary>
    internal class RemoveMappingInstancesUndoAction
        : MappingInstanceUndoAction
    {

        #region Fields

        /// <summary>
        /// The array contains the nodes to delete.
        /// </summary>
        private MappingIdentificationAndLocation[] _mappingsToDelete;

        /// <summary>
        /// The array contains the deleted mappings.
        /// </summary>
        private IMappingInstanceBase[] _deletedMappings;

        #endregion



        #region Internals

        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="provider">The mapping instances provider.</param>
        /// <param name="mappingsToDelete">Contains the nodes to delete.</param>
        internal RemoveMappingInstancesUndoAction(
            DataSourceEditor editor,
            IMappingInstancesProvider provider,
            MappingIdentificationAndLocation[] mappingsToDelete)
            : base(editor, provider)
        {
            if (mappingsToDelete == null)
            {
                throw new System.ArgumentNullException("mappingsToDelete");
            }

            _mappingsToDelete = mappingsToDelete;
        }
                
        #endregion



        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            // Uses _deletedMappings, which DoRedo fills, so a redo must have run first. Entries
            // are paired with _mappingsToDelete by position.
            for (int i = 0; i < _deletedMappings.Length; i ++)
            {
                MappingIdentificationAndLocation mapping = _mappingsToDelete[i];

                IMappingInstanceBase mappingClone = _deletedMappings[i];
                // A clone is inserted, so the stored snapshot stays unchanged for the next
                // redo/undo cycle.
                IMappingInstanceBase mappingOld = (IMappingInstanceBase)mappingClone.Clone();
                Provider.Mapping.InsertMapping(mappingOld, mapping.MappingIndex);
                ((Editor.TreeTableView(this.AffectedPage).Model as MappingInstancesModel)).InsertRootNode(
                    _mappingsToDelete[i].MappingIndex, _mappingsToDelete[i].MappingNode);

                IMappingTypeStructured structuredType = Provider.StructuredMapping;
                if (mappingClone is IMappingInstanceMember)
                {
                    // A member instance also updates the top-level nodes. On undo the current
                    // structured type's name is passed, or an empty string when there is none.
                    Editor.UpdateTopLevelNodes(mappingClone as IMappingInstanceMember, false, true, structuredType != null ? structuredType.Name : string.Empty);
                }
            }

            return null;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in "ReportAction" method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            // The snapshots are rebuilt on every redo from the current data. Ids that are no
            // longer found are skipped, and in that case their view node is still removed.
            List<IMappingInstanceBase> deletedList = new List<IMappingInstanceBase>();

            foreach (MappingIdentificationAndLocation mapping in _mappingsToDelete)
            {
                (Editor.TreeTableView(this.AffectedPage).Model as MappingInstancesModel).RemoveRootNode(mapping.MappingNode);

                // The view row is removed before the data is looked up, so the row goes even when
                // the mapping no longer exists.
                IMappingInstanceBase mappingLocal = Provider.Mapping.GetMappingById(mapping.MappingId);
                if (mappingLocal != null)
                {
                    IMappingInstanceBase mappingClone = (IMappingInstanceBase)mappingLocal.Clone();
                    deletedList.Add(mappingClone);
                    Provider.Mapping.RemoveMappingById(mappingLocal.Id);

                    if (mappingLocal is IMappingInstanceMember)
                    {
                        Editor.UpdateTopLevelNodes(mappingLocal as IMappingInstanceMember, false, true, string.Empty);
                    }                    
                }
            }

            _deletedMappings = deletedList.ToArray();

            return null;
        }
                
        #endregion
    }

    #endregion

    #region RemoveMappingTypesUndoAction

    /// <summary>
    /// The undo/redo action for deleting the selected mapping types
    /// </summary>
    internal class RemoveMappingTypesUndoAction
        : MappingTypeUndoAction
    {

        #region Fields

        /// <summary>
        /// The array contains the nodes to delete.
        /// </summary>
        private MappingIdentificationAndLocation[] _mappingsToDelete;

        /// <summary>
        /// The array contains the deleted mappings.
        /// </summary>
        private IMappingTypeBase[] _deletedMappings;

        #endregion



        #region Internals

        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="mappingsToDelete">Contains the nodes to delete.</param>
        internal RemoveMappingTypesUndoAction(
            DataSourceEditor editor,
            MappingIdentificationAndLocation[] mappingsToDelete)
            : base(editor)
        {
            if (mappingsToDelete == null)
            {
                throw new System.ArgumentNullException("mappingsToDelete");
            }

            _mappingsToDelete = mappingsToDelete;
        }

        #endregion
        


        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            // Relies on _deletedMappings from a previous DoRedo. Each type is reinserted at its
            // recorded index, as a clone of the snapshot.
            for (int i = 0; i < _deletedMappings.Length; i ++)
            {
                MappingIdentificationAndLocation mapping = _mappingsToDelete[i];

                IMappingTypeBase mappingTypeModified = (IMappingTypeBase)_deletedMappings[i].Clone();
                dataSourceObject.Mapping.InsertMappingType(mapping.MappingIndex, mappingTypeModified);

                (Editor.TreeTableView(this.AffectedPage).Model as MappingTypesModel).InsertRootNode(
                    _mappingsToDelete[i].MappingIndex, _mappingsToDelete[i].MappingNode);
            }

            // The editor is refreshed once, after all types and rows are back.
            Editor.UpdateMappingTypesEditor();
            return null;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in "ReportAction" method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            // The data is removed and cloned per entry. Missing type ids are skipped, so the
            // snapshot array can be shorter than _mappingsToDelete.
            List<IMappingTypeBase> deletedList = new List<IMappingTypeBase>();

            foreach (MappingIdentificationAndLocation mapping in _mappingsToDelete)
            {
                (Editor.TreeTableView(this.AffectedPage).Model as MappingTypesModel).RemoveRootNode(mapping.MappingNode);

                IMappingTypeBase mappingLocal = dataSourceObject.Mapping.GetMappingTypeById(mapping.MappingId);
                if (mappingLocal != null)
                {
                    IMappingTypeBase mappingClone = (IMappingTypeBase)mappingLocal.Clone();
                    deletedList.Add(mappingClone);
                    dataSourceObject.Mapping.RemoveMappingTypeById(mappingLocal.Id);
                }
            }

            _deletedMappings = deletedList.ToArray();

            Editor.UpdateMappingTypesEditor();
            return null;
        }
                
        #endregion
    }

    #endregion

    #region InsertMappingInstanceUndoAction

    /// <summary>
    /// The undo/redo action for the changing a mapping instance object
    /// </summary>
    internal class InsertMappingInstanceUndoAction
        : MappingInstanceUndoAction
    {

        #region Fields

        /// <summary>
        /// The mapping instance object to insert.
        /// </summary>
        private IMappingInstanceBase _mappingToInsert;

        /// <summary>
        /// The new mapping instance node object.
        /// </summary>
        private IMappingInstanceNode _newNode;

        /// <summary>
        /// The index.
        /// </summary>
        /// <remarks>Index = -1 if not set.</remarks>
        private int _iIndex = -1;

        #endregion



        #region Internals
                
        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="provider">The mapping instances provider.</param>
        /// <param name="mappingToInsert">The mapping instance object to insert.</param>
        internal InsertMappingInstanceUndoAction(
            DataSourceEditor editor,
            IMappingInstancesProvider provider,
            IMappingInstanceBase mappingToInsert,
            int iIndex)
            : base(editor, provider)
        {
            if (mappingToInsert == null)
            {
                throw new System.ArgumentNullException("mappingToInsert");
            }

            _mappingToInsert = mappingToInsert;
            _iIndex = iIndex;
        }

        #endregion
        


        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            // Removes by the template's Id. DoRedo inserts a clone, so this relies on the clone
            // carrying the same Id.
            Provider.Mapping.RemoveMappingById(_mappingToInsert.Id);
            (Editor.TreeTableView(this.AffectedPage).Model as MappingInstancesModel).RemoveRootNode(_newNode);

            return null;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in ReportAction method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            // A clone is inserted, so _mappingToInsert stays an unchanged template for every redo.
            IMappingInstanceBase mappingModified = (IMappingInstanceBase)_mappingToInsert.Clone();
            Provider.Mapping.InsertMapping(mappingModified, _iIndex);

            MappingInstancesModel model = Editor.TreeTableView(this.AffectedPage).Model as MappingInstancesModel;
            // The node is built only on the first redo and reused afterwards, so undo always
            // removes the same node that redo inserted.
            if (_newNode == null)
            {
                VariablesTreeBuildingInfo buildingInfo = new VariablesTreeBuildingInfo(Provider.Mapping, Provider.AllMappingTypes);
                _newNode = new MappingNode(Editor, null, model, buildingInfo, mappingModified, false);
                _newNode.AssignByMapping(mappingModified, buildingInfo);
            }
            model.InsertRootNode(_iIndex, _newNode);

            return mappingModified;
        }
                
        #endregion
    }

    #endregion

    #region InsertMappingTypeUndoAction

    /// <summary>
    /// The undo/redo action for the changing a mapping type object
    /// </summary>
    internal class InsertMappingTypeUndoAction
        : MappingTypeUndoAction
    {

        #region Fields

        /// <summary>
        /// The mapping type object to insert.
        /// </summary>
        private IMappingTypeBase _mappingToInsert;

        /// <summary>
        /// The new mapping type node object.
        /// </summary>
        private IMappingTypeNode _newNode;

        /// <summary>
        /// The index.
        /// </summary>
        /// <remarks>Index = -1 if not set.</remarks>
        private int _iIndex = -1;

        #endregion



        #region Internals
                
        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="mappingToInsert">The mapping type object to insert.</param>
        internal InsertMappingTypeUndoAction(
            DataSourceEditor editor,
            IMappingTypeBase mappingToInsert,
            int iIndex)
            : base(editor)
        {
            if (mappingToInsert == null)
            {
                throw new System.ArgumentNullException("mappingToInsert");
            }

            _mappingToInsert = mappingToInsert;
            _iIndex = iIndex;
        }

        #endregion
        


        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            // Like the instance version, this relies on the inserted clone keeping
            // _mappingToInsert's Id.
            Editor.GetImplementationObject(true).Mapping.RemoveMappingTypeById(_mappingToInsert.Id);
            (Editor.TreeTableModel(this.AffectedPage) as MappingTypesModel).RemoveRootNode(_newNode);

            Editor.UpdateMappingTypesEditor();
            return null;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in ReportAction method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            IMappingTypeBase mappingModified = (IMappingTypeBase)_mappingToInsert.Clone();

            Editor.GetImplementationObject(true).Mapping.InsertMappingType(_iIndex, mappingModified);

            MappingTypesModel model = Editor.TreeTableView(this.AffectedPage).Model as MappingTypesModel;
            if (_newNode == null)
            {
                // The node is created once and reused, so that undo can remove exactly this
                // instance from the model.
                _newNode = CreateNodeByMappingType(model, mappingModified);
                _newNode.AssignByMapping(mappingModified);
            }
            model.InsertRootNode(_iIndex, _newNode);

            Editor.UpdateMappingTypesEditor();
            return mappingModified;
        }
                
        #endregion
    }

    #endregion

    #region AddMappingInstanceUndoAction

    /// <summary>
    /// The undo/redo action for editing of variables in DataSources
    /// </summary>
    internal class AddMappingInstanceUndoAction
        : MappingInstanceUndoAction
    {
        #region Fields
                
        /// <summary>
        /// Edited node.
        /// </summary>
        private IMappingNode _node;

        /// <summary>
        /// Mpaping instance node for added mapiing instance.
        /// </summary>
        private IMappingNode _emptyNode;

        /// <summary>
        /// The local name.
        /// </summary>
        private string _stLocalName;

        /// <summary>
        /// The mapping type name.
        /// </summary>
        private string _stMappingTypeName;

        /// <summary>
        /// The remote name.
        /// </summary>
        private string _stRemoteName;

        /// <summary>
        /// The id.
        /// </summary>
        private long _lId;

        /// <summary>
        /// The access right.
        /// </summary>
        private BrowseAccess _accessRight;

        /// <summary>
        /// The maximal access right.
        /// </summary>
        private BrowseAccess _maximalAccessRight;
                                
        #endregion



        #region Internals
                
        /// <summary>
        /// Constructs a instance of this class
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="provider">The mapping instances provider.</param>
        /// <param name="node">The modified node of the edit action.</param>
        /// <param name="emptyNode">The empty node to add the editor after undo.</param>
        internal AddMappingInstanceUndoAction(
            DataSourceEditor editor,
            IMappingInstancesProvider provider,
            IMappingInstanceNode node,
            IMappingInstanceNode emptyNode)
            : base(editor, provider)
        {
            _node = node;
            _emptyNode = emptyNode;

            // The edited values are copied when the action is created. Every redo creates its
            // mapping from these values, not from the node.
            _stLocalName = node.LocalName;
            _stMappingTypeName = node.MappingType;
            _stRemoteName = node.RemoteName;
            _accessRight = node.AccessRight;
            _maximalAccessRight = node.MaximalAccessRight;
        }

        #endregion
        


        #region Internal

        /// <summary>
        /// Called on Undo action execution. Must be overwritten by sub classes to undo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the old undo info in ReportAction method.</returns>
        protected override object DoUndo(IDataSourceObject dataSourceObject)
        {
            // _lId is set by DoRedo, so a redo must have run first. The mapping is fetched before
            // removal so that the top-level nodes can still be updated for a member instance.
            IMappingInstanceBase mapping = Provider.Mapping.GetMappingById(_lId);
            Provider.Mapping.RemoveMappingById(_lId);

            if (mapping is IMappingInstanceMember)
            {
                Editor.UpdateTopLevelNodes(mapping as IMappingInstanceMember, false, true, string.Empty);
            }

            // The edited row goes back to empty, and the extra empty row that redo added is
            // removed. The editor is then left with a single empty row for input.
            _node.MakeEmpty();
            Editor.TreeTableView(this.AffectedPage).Model.RaiseChanged(
                new TreeTableModelEventArgs(null, -1, _node));

            (Editor.TreeTableView(this.AffectedPage).Model as MappingInstancesModel).RemoveRootNode(_emptyNode);

            return null;
        }

        /// <summary>
        /// Called on Redo action execution. Must be overwritten by sub classes to redo action.
        /// </summary>
        /// <param name="dataSourceObject">The implementation object containing the document to modify.</param>
        /// <returns>will be passed to the volatile history manager as
        /// the new undo info in ReportAction method.</returns>
        protected override object DoRedo(IDataSourceObject dataSourceObject)
        {
            IMappingInstanceBase mapping = null;

            // A top-level provider needs a top-level instance created by type name. Any other
            // provider gets a member instance.
            if (Provider is MappingInstancesProviderToplevel)
            {
                mapping = dataSourceObject.Factory.CreateMappingInstanceToplevel(
                    _stMappingTypeName,
                    _stLocalName,
                    _stRemoteName,
                    MapCreateType.CreateNew,
                    _accessRight,
                    _maximalAccessRight);
            }
            else
            {
                mapping = dataSourceObject.Factory.CreateMappingInstanceMember(
                    _stMappingTypeName,
                    _stLocalName,
                    _stRemoteName,
                    _accessRight,
                    _maximalAccessRight);
            }
            // The factory creates a new mapping on each redo, and the id is stored each time so
            // that undo removes the current one.
            _lId = mapping.Id;
            ((IMappingInstanceNode)_node).AssignByMapping(mapping, null);

            // The node is assigned once before the mapping is added, with no building info. It is
            // assigned again below, after the mapping is in the collection, when the building info
            // can be made from it.
            Provider.Mapping.AddMapping(mapping);

            IMappingTypeStructured structuredType = Provider.StructuredMapping;
            if (mapping is IMappingInstanceMember)
            {
                // For a member instance, the top-level nodes are updated with the structured
                // type's name, or an empty string when there is none.
                Editor.UpdateTopLevelNodes(mapping as IMappingInstanceMember, false, true, structuredType != null ? structuredType.Name : string.Empty);
            }

            VariablesTreeBuildingInfo buildingInfo = new VariablesTreeBuildingInfo(Provider.Mapping, Provider.AllMappingTypes);
            ((IMappingInstanceNode)_node).AssignByMapping(mapping, buildingInfo);
            Editor.TreeTableView(this.AffectedPage).Model.RaiseChanged(
                new TreeTableModelEventArgs(null, -1, _node));

            (Editor.TreeTableView(this.AffectedPage).Model as MappingInstancesModel).AddEmptyNode(_emptyNode);

            return mapping;
        }
                
        #endregion
    }
    #endregion
}
