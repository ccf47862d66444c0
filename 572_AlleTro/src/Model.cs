/*
 * Builds two read-only tree-table models for a tree view. TaskPRGModel has one root per task
 * object, with one leaf per function block. POUModel has one root per MM object, one child per
 * instance of that object, and one leaf per function block of that instance. Task nodes and
 * instance nodes subscribe to the add and remove function-block events of the object they wrap,
 * change their child list at the event's index, and notify the model through
 * RaiseStructureChanged, RaiseInserted or RaiseRemoved so the view can refresh. Every node refuses
 * editing and child swapping, and only the name column produces cell data.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlleTro.Properties;

namespace AlleTro
{
    /// <summary>
    /// Model whose roots are TaskPRGTreeNode objects; each root lists the function blocks of one
    /// task object and keeps that list in step through the task object's events.
    /// </summary>
    class TaskPRGModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Column index that GetValue implementations compare against to decide whether to return
        /// the name cell; as a static int it starts at 0.
        /// </summary>
        public static int NAME_COLUMN_IDX;
        private List<TaskObjectWrapper> _mmList = new List<TaskObjectWrapper>();

        internal TaskPRGModel()
        {
            // Registers the single left-aligned name column, drawn as icon plus label and edited
            // with a text box; the index it receives is the one GetValue implementations match on.
            UnderlyingModel.AddColumn(Resources.ColumnName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
        }

        /// <summary>
        /// Stores the wrapper and adds it as a new root; null is rejected before either list
        /// changes, so the two stay in step.
        /// </summary>
        internal void AddNode(TaskObjectWrapper node)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node == null");
            }

            _mmList.Add(node);
            // The TaskPRGTreeNode constructor already fills its children and raises model
            // notifications for them, so those fire before AddRootNode puts the node into the
            // model.
            UnderlyingModel.AddRootNode(new TaskPRGTreeNode(node, this));
        }
    }

    /// <summary>
    /// Model for the three-level tree of MM objects, their instances and the function blocks of
    /// each instance.
    /// </summary>
    class POUModel : AbstractTreeTableModel
    {
        public static int NAME_COLUMN_IDX;
        /// <summary>
        /// Holds the added wrappers in the same order as their root nodes are added.
        /// </summary>
        private List<MMObjectWrapper> _mmObjectList = new List<MMObjectWrapper>();

        internal POUModel()
        {
            UnderlyingModel.AddColumn(Resources.ColumnName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
        }

        /// <summary>
        /// Same contract as TaskPRGModel.AddNode, but the root is an MMTreeNode, which builds its
        /// instance children at once.
        /// </summary>
        internal void AddNode(MMObjectWrapper node)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node == null");
            }

            _mmObjectList.Add(node);
            UnderlyingModel.AddRootNode(new MMTreeNode(node, this));
        }

        /// <summary>
        /// Removes a leaf by asking the owning instance to drop its function block rather than
        /// editing the tree directly. The tree only changes if the instance then raises
        /// RemoveFunctionBlockEvent, which MM_InstanceTreeNode handles by removing the child at the
        /// event's index.
        /// </summary>
        internal void RemoveNode(POUTreeNode pouTreeNode)
        {
            if(pouTreeNode == null)
            {
                throw new ArgumentNullException("pouTreeNode == null");
            }

            // A POUTreeNode's parent is always an MM_InstanceTreeNode, so this cast only fails
            // when the parent is null. A leaf built with the name-only constructor has a null
            // PouObjectWrapper, and that null is passed on here.
            MM_InstanceTreeNode mm = (MM_InstanceTreeNode)pouTreeNode.Parent;
            mm.Instance.RemoveFunctionBlock(pouTreeNode.PouObjectWrapper);
        }

        /// <summary>
        /// Finds the first instance node, across all MM roots in order, whose instance name matches
        /// stInstanceName ignoring case. Both arguments must be non-empty, otherwise an
        /// ArgumentException is thrown. Returns null when nothing matches.
        /// </summary>
        internal MM_InstanceTreeNode GetInstanceName(string stMM, string stInstanceName)
        {
            if(string.IsNullOrEmpty(stMM))
            {
                throw new ArgumentException("stMM");
            }

            if(string.IsNullOrEmpty(stInstanceName))
            {
                throw new ArgumentException("stInstanceName");
            }

            // The child count is read once into i before the loop, so the loop runs over the root
            // count as it stood on entry.
            for(int i = Sentinel.ChildCount, j = 0; j < i; j++)
            {
                MMTreeNode mmNode = Sentinel.GetChild(j) as MMTreeNode;
                if(mmNode != null)
                {
                    // Uppercasing here matters because MMTreeNode.GetInstanceTreeNode uppercases
                    // only the stored name. For example, "motor1" becomes "MOTOR1" and matches an
                    // instance named "Motor1".
                    MM_InstanceTreeNode instanceTreeNode = mmNode.GetInstanceTreeNode(stInstanceName.ToUpper());
                    if(instanceTreeNode != null)
                    {
                        return instanceTreeNode;
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Root node for one MM object; its children are one MM_InstanceTreeNode per instance that
    /// exists when the node is created.
    /// </summary>
    class MMTreeNode : ITreeTableNode
    {
        MMObjectWrapper _mmObject;
        POUModel _model;

        ArrayList _children = new ArrayList();

        /// <summary>
        /// Takes a snapshot of the instances: this node subscribes to no events, so instances added
        /// to the MM object later do not appear under it.
        /// </summary>
        internal MMTreeNode(MMObjectWrapper mmObject, POUModel model)
        {
            _mmObject = mmObject;
            _model = model;

            for (int i = 0; i < _mmObject.InstanceCount; i++)
            {
                MM_InstanceTreeNode instance = new MM_InstanceTreeNode(mmObject.GetChild(i), this, _model);
                _children.Add(instance);
            }
        }

        /// <summary>
        /// Compares the uppercased stored name with the argument unchanged, so the caller must pass
        /// it already uppercased (as POUModel.GetInstanceName does) for a case-insensitive match.
        /// Returns the first match, or null if there is none.
        /// </summary>
        public MM_InstanceTreeNode GetInstanceTreeNode(string stMMInstanceName)
        {
            if(string.IsNullOrEmpty(stMMInstanceName))
            {
                throw new ArgumentException(stMMInstanceName);
            }

            foreach(MM_InstanceTreeNode modl in _children)
            {
                if(modl.Instance.InstanceName.ToUpper() == stMMInstanceName)
                {
                    return modl;
                }
            }

            return null;
        }

        public MMObjectWrapper MachineModuleObjectWrapper
        {
            get
            {
                return _mmObject;
            }
        }

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get
            {
                return _children.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Null marks this node as a root of the model.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("This node is not editable.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.InvalidOperationException("The children of this node are not swapable.");
        }

        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex] as ITreeTableNode;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// Only the name column yields data, a folder icon with the MM object's name; the index is
        /// compared with TaskPRGModel.NAME_COLUMN_IDX, not POUModel's. Other columns give null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == TaskPRGModel.NAME_COLUMN_IDX)
            {
                return new IconLabelTreeTableViewCellData(Bitmap.FromHicon(Resources.FolderSmall.Handle), _mmObject.Name);
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Tries each instance in turn and stops at the first that held the leaf, so at most one
        /// removal and one RaiseRemoved happen. Returns false if no instance owned it.
        /// </summary>
        internal bool RemoveChild(POUTreeNode pouTreeNode)
        {
            foreach(MM_InstanceTreeNode instance in _children)
            {
                if(instance.Remove(pouTreeNode))
                {
                    return true;
                }
            }

            return false;
        }
    }

    
    /// <summary>
    /// Middle-level node for one MM instance; it mirrors the instance's function blocks as
    /// POUTreeNode children and follows its add and remove events.
    /// </summary>
    class MM_InstanceTreeNode : ITreeTableNode
    {        
        private MM_Instance _mmInstance;
        private MMTreeNode _parent;
        private POUModel _model;

        private ArrayList _children = new ArrayList();

         /// <summary>
         /// Fills the children from the instance's current function blocks first and subscribes
         /// afterwards, so event indexes refer to a list that already matches the instance.
         /// </summary>
         public MM_InstanceTreeNode(MM_Instance mmInstance, MMTreeNode parent, POUModel model)
        {
             if (mmInstance == null)
             {
                 throw new ArgumentNullException("mmInstance == null");
             }

             _mmInstance = mmInstance;                          
            _parent = parent;
            _model = model;

            for (int i = 0; i < _mmInstance.ChildCount; i++)
            {
                _children.Add(new POUTreeNode(_mmInstance.Child(i), this));
            }

            _mmInstance.AddFunctionBlockEvent += new AddFunctionBlockEventHandler(_mmObject_AddFunctionBlockEvent);
            _mmInstance.RemoveFunctionBlockEvent += new RemoveFunctionBlockEventHandler(_mmInstance_RemoveFunctionBlockEvent);
        }

         /// <summary>
         /// Reads the node before removing it so the notification can carry it. e.Idx must lie
         /// within 0 to ChildCount minus 1, otherwise the ArrayList indexer throws. Unlike Remove,
         /// this path raises a structure change rather than a removal.
         /// </summary>
         private void _mmInstance_RemoveFunctionBlockEvent(object sender, RemoveFunctionBlockEventArgs e)
         {
             ITreeTableNode node = _children[e.Idx] as ITreeTableNode;
             _children.RemoveAt(e.Idx);
             _model.RaiseStructureChanged(new TreeTableModelEventArgs(this, e.Idx, node));
         }

         public MM_Instance Instance
         {
             get
             {
                 return _mmInstance;
             }
         }

         /// <summary>
         /// Inserts a leaf at e.Idx; an index above ChildCount makes ArrayList.Insert throw. When
         /// the list has just gone from zero to one child, the node has stopped being a leaf, so a
         /// structure change is raised; otherwise a plain insertion at that index is enough.
         /// </summary>
         private void _mmObject_AddFunctionBlockEvent(object sender, AddFunctionBlockEventArgs e)
         {
             POUTreeNode node = new POUTreeNode(e.FunctionBlock, this);
                         
            _children.Insert(e.Idx, node);   
            
           TreeTableModelEventArgs args = new TreeTableModelEventArgs(this, e.Idx, node);
            if (_children.Count == 1)
            {
                _model.RaiseStructureChanged(args);
            }
            else
            {
                _model.RaiseInserted(args);
            }
        }

        #region ITreeTableNode Members

        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex] as ITreeTableNode;
        }

        /// <summary>
        /// Unlike the other nodes, this one rejects a null node instead of returning -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node == null");
            }

            return _children.IndexOf(node);
        }

        /// <summary>
        /// Name column only: POU icon with the instance name. Other columns give null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == POUModel.NAME_COLUMN_IDX)
            {
                return new IconLabelTreeTableViewCellData(Bitmap.FromHicon(Resources.POUSmall.Handle), _mmInstance.InstanceName);
            }
            
            return null;
        }

        public bool HasChildren
        {
            get
            {
                return _children.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }               

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("This node is not editable.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.InvalidOperationException("The children of this node are not swapable.");
        }

        /// <summary>
        /// Removes the leaf directly from this list, without going through the instance. The index
        /// is taken before removal so the RaiseRemoved notification reports where the leaf was.
        /// Returns false and raises nothing when the leaf is not a child here.
        /// </summary>
        internal bool Remove(POUTreeNode pouTreeNode)
        {
            if(_children.Contains(pouTreeNode))
            {
                int index = _children.IndexOf(pouTreeNode);
                _children.Remove(pouTreeNode);
                _model.RaiseRemoved(new TreeTableModelEventArgs(this, index, pouTreeNode));
                return true;
            }

            return false;
        }
        #endregion
    }

    /// <summary>
    /// Leaf showing one function block of an MM instance under its type name.
    /// </summary>
    class POUTreeNode : ITreeTableNode
    {
        private FunctionBlockWrapper _pouObject;
        private MM_InstanceTreeNode _parent;
        private string _stPOUName;

        /// <summary>
        /// The displayed name is taken once from InstanceType at construction, so later changes to
        /// the wrapper do not show.
        /// </summary>
        internal POUTreeNode(FunctionBlockWrapper pouObject, MM_InstanceTreeNode parent)
        {            
            _pouObject = pouObject;           
            _parent = parent;
            _stPOUName = pouObject.InstanceType;
        }

        /// <summary>
        /// Builds a name-only leaf whose PouObjectWrapper stays null.
        /// </summary>
        internal POUTreeNode(string stPOUName, MM_InstanceTreeNode parent)
        {
            _stPOUName = stPOUName;
            _parent = parent;
        }

        internal FunctionBlockWrapper PouObjectWrapper
        {
            get
            {
                return _pouObject;
            }
        }

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("This node is not editable.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.InvalidOperationException("This nodes are not swapable.");
        }

        public int ChildCount
        {
            get                 
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {            
            return -1;
        }

        /// <summary>
        /// Name column only: POU icon with the stored name. Other columns give null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == POUModel.NAME_COLUMN_IDX)
            {
                return new IconLabelTreeTableViewCellData(Bitmap.FromHicon(Resources.POUSmall.Handle), _stPOUName);
            }
            
            return null;
        }

        #endregion        
    }
    
    /// <summary>
    /// Root node for one task object. Its FunctionBlockTreeNode children follow the task object
    /// through its add and remove events, and each change is reported to the TaskPRGModel.
    /// </summary>
    class TaskPRGTreeNode : ITreeTableNode
    {
        private TaskObjectWrapper _prgObject;
        private TaskPRGModel _model;
        private ArrayList _children = new ArrayList();
        
        internal TaskPRGTreeNode(TaskObjectWrapper prgObject, TaskPRGModel model)
        {
            _model = model;
            _prgObject = prgObject;
            // Subscribing before UpdateChildren means events raised while the existing children
            // are being loaded are handled too.
            _prgObject.AddFunctionBlockEvent += new AddFunctionBlockEventHandler(_prgObject_AddFunctionBlockEvent);
            _prgObject.RemoveFunctionBlockEvent += new RemoveFunctionBlockEventHandler(_prgObject_RemoveFunctionBlockEvent);
            UpdateChildren();            
        }

        private void _prgObject_RemoveFunctionBlockEvent(object sender, RemoveFunctionBlockEventArgs e)
        {
            RemoveChild(e.FunctionBlock, e.Idx);
        }

        private void _prgObject_AddFunctionBlockEvent(object sender, AddFunctionBlockEventArgs e)
        {
            AddChild(e.FunctionBlock, e.Idx);
        }

        /// <summary>
        /// Loads the existing function blocks at their own positions. Each AddChild raises a
        /// notification, so the first one is a structure change and the rest are insertions.
        /// </summary>
        private void UpdateChildren()
        {
            for (int i = 0; i < _prgObject.ChildCount; i++)
            {
                FunctionBlockWrapper fbWrapper = _prgObject.Child(i);
                AddChild(fbWrapper, i);
            }
        }

        /// <summary>
        /// Adds a leaf at nIdx, or appends when nIdx is -1. For example, with three children, -1
        /// appends and reports index 3. Any other index goes to ArrayList.Insert and must lie
        /// within 0 to ChildCount. A first child triggers a structure change; later ones trigger
        /// insertions.
        /// </summary>
        internal void AddChild(FunctionBlockWrapper fbWrapper, int nIdx)
        {
            FunctionBlockTreeNode treeNode = new FunctionBlockTreeNode(fbWrapper, this);
            if (nIdx == -1)
            {
                _children.Add(treeNode);
                nIdx = _children.Count - 1;
            }
            else
            {
                _children.Insert(nIdx, treeNode);
            }           
            TreeTableModelEventArgs args = new TreeTableModelEventArgs(this, nIdx, treeNode);
            if (_children.Count == 1)
            {
                _model.RaiseStructureChanged(args);
            }
            else
            {
                _model.RaiseInserted(args);
            }
        }

        #region ITreeTableNode Members


        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex] as ITreeTableNode;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        /// <summary>
        /// Name column only, matched against POUModel.NAME_COLUMN_IDX: task icon with the task
        /// object's name. Other columns give null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == POUModel.NAME_COLUMN_IDX)
            {
                return new IconLabelTreeTableViewCellData(Bitmap.FromHicon(Resources.NWLSmall.Handle), _prgObject.Name);
            }

            return null;

        }

        public bool HasChildren
        {
            get
            {
                return _children.Count > 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Null marks this node as a root of the model.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("This node is not editable.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.InvalidOperationException("The children of this node are not swapable.");
        }
        #endregion

        public TaskObjectWrapper PRGWrapper
        {
            get
            {
                return _prgObject;
            }
        }

        /// <summary>
        /// Removes the child at nIdx only if it wraps the same function block, compared with ==. If
        /// the index is past the end or the block differs, nothing changes and false is returned. A
        /// negative nIdx passes the count check and the indexer throws.
        /// </summary>
        internal bool RemoveChild(FunctionBlockWrapper fb, int nIdx)
        {
            if (_children.Count > nIdx)
            {
                FunctionBlockTreeNode fbtn = _children[nIdx] as FunctionBlockTreeNode;
                if (fb == fbtn.FunctionBlockWrapper)
                {                   
                    _children.RemoveAt(nIdx);
                    // RaiseRemoved is raised even when the last child goes, unlike the structure
                    // change raised when the first child arrives.
                    _model.RaiseRemoved(new TreeTableModelEventArgs(this, nIdx, fbtn));
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Leaf showing one function block of a task object; it has no children of its own.
    /// </summary>
    class FunctionBlockTreeNode : ITreeTableNode
    {
        FunctionBlockWrapper _fbWrapper;
        TaskPRGTreeNode _parent;
        ArrayList _children = new ArrayList();

        internal FunctionBlockTreeNode(FunctionBlockWrapper fbWrapper, TaskPRGTreeNode parent)
        {
            _fbWrapper = fbWrapper;
            _parent = parent;
        }

        public FunctionBlockWrapper FunctionBlockWrapper
        {
            get
            {
                return _fbWrapper;
            }
        }

        /// <summary>
        /// Returns the block's InstanceType, the same text shown in the name column.
        /// </summary>
        public string InstanceName
        {
            get
            {
                return _fbWrapper.InstanceType;
            }
        }

        #region ITreeTableNode Members


        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Name column only, matched against POUModel.NAME_COLUMN_IDX: POU icon with the block's
        /// InstanceType. Other columns give null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == POUModel.NAME_COLUMN_IDX)
            {
                return new IconLabelTreeTableViewCellData(Bitmap.FromHicon(Resources.POUSmall.Handle), _fbWrapper.InstanceType);
            }

            return null;
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new System.InvalidOperationException("This node is not editable.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.InvalidOperationException("The children of this node are not swapable.");
        }
        #endregion
    }
}
