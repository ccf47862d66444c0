using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    #region abstract classes
    /// <summary>
    /// Base class for undoable entry modifications.
    /// Implements <see cref="IUndoableAction"/>; merging of actions is not supported.
    /// Every inheritor is responsible to update the control!
    /// </summary>
    internal abstract class AbstractUndoAction : IUndoableAction
    {
        /// <summary>
        /// Set once in the constructor and never null. Its ParentControl serves both for the data
        /// model and for page selection.
        /// </summary>
        private IStyleModelDisplayControl _control;
        /// <summary>
        /// Page selected on the parent control after each undo and redo.
        /// </summary>
        protected abstract PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage { get; }
        #region construction

        /// <summary>
        /// Creates new action.
        /// </summary>
        /// <param name="control"></param>
        internal AbstractUndoAction(IStyleModelDisplayControl control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            _control = control;
        }
        #endregion

        #region implement interface

        /// <summary>
        /// Short description of undoable action, but state is not supported yet.
        /// </summary>
        public virtual string Description
        {
            // Every action reports this same text unless a subclass overrides it.
            get { return "NoDescription"; }
        }
       
        #endregion        

        #region helper methods

        /// <summary>
        /// Provides convenient access to the style model.
        /// </summary>
        protected StyleDataModel DataModel
        {
            get 
            {
                // The parent control must be a StyleControl. For any other parent the as-cast
                // yields null and this getter throws a NullReferenceException.
                return (_control.ParentControl as StyleControl).DataModel; 
            }
        }

        /// <summary>
        /// Provides typed access to the control (general control, styles control, ...)
        /// </summary>
        protected IStyleModelDisplayControl DisplayControl
        {
            get { return _control; }
        }

        /// <summary>
        /// Provides typed access to the control (general control, styles control, ...)
        /// </summary>
        protected StyleControlStyles StylesControl
        {
            // Throws InvalidOperationException unless the action was created with a
            // StyleControlStyles.
            get { return GetControl<StyleControlStyles>(); }
        }

        /// <summary>
        /// Provides typed access to the control (general control, styles control, ...)
        /// </summary>
        protected VisualToolsUtilities.Localization.LocalizationControl LocalizationControl
        {
            get { return GetControl<VisualToolsUtilities.Localization.LocalizationControl>(); }
        }

        private T GetControl<T>() where T : class
        {
            // The display control is cast, not converted, so the caller must request the type the
            // action was built with.
            T control = DisplayControl as T;
            if (control == null)
            {
                throw new System.InvalidOperationException("GetControl<T> must only be called with a correct control"); 
            }

            return control;
	    }
        #endregion

        #region IUndoAction interface
        /// <summary>
        /// Undoes the action and selects the affected page.
        /// </summary>
        /// <returns></returns>
        public virtual object Undo()
        {
            // The model is changed first and the page switched afterwards, so the page that
            // becomes visible already shows the restored state.
            DoUndo();
            _control.ParentControl.SelectedPageType = AffectedPage;
            // Returns null; InsertStyleEntryActionBase overrides Redo to return the created node
            // id.
            return null;
        }

        /// <summary>
        /// Redoes the action and selects the affected page.
        /// </summary>
        /// <returns></returns>
        public virtual object Redo()
        {
            DoRedo();
            _control.ParentControl.SelectedPageType = AffectedPage;
            return null;
        }
        #endregion

        /// <summary>
        /// No merging supported.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public virtual bool Merge(IUndoableAction action)
        {
            // Merging is refused, so every edit is its own undo step.
            return false;
        }
        #region abstract execution
        protected abstract void DoUndo();
        protected abstract void DoRedo();
        #endregion
    }

    /// <summary>
    /// Informs its display control about changes made by this action. The action is performed on a value
    /// which is suppported by <see cref="DisplayControl"/>s.
    /// </summary>
    /// <typeparam name="T">supported type</typeparam>
    internal abstract class AssignSimpleValueAction<T> : AbstractUndoAction
    {
        internal AssignSimpleValueAction(IStyleModelDisplayControl control, T newValue, T oldValue)
            : base(control)
        {
            // Both values are captured once. Undo and redo only switch between them and never read
            // the model's current value.
            _newValue = newValue;
            _oldValue = oldValue;
        }

        private T _newValue;
        private T _oldValue;

        #region abstract methods to implement
        protected abstract void Assign(StyleDataModel model, T value);
        protected abstract void RefreshControl();
        #endregion

        /// <summary>
        /// The model is assigned before the control is refreshed, so the refresh reads the new
        /// value.
        /// </summary>
        private void DoAssign(T value)
        {
            //set value
            Assign(this.DataModel, value);

            //refresh control representing the value
            RefreshControl();
        }

        protected override void DoUndo()
        {
            DoAssign(_oldValue);
        }

        protected override void DoRedo()
        {
            DoAssign(_newValue);
        }
    }
    #endregion

    #region control related actions

    #region general control actions

    /// <summary>
    /// Performs its action on the <see cref="StyleControlGeneral"/> control.
    /// </summary>
    /// <typeparam name="T">model style values</typeparam>
    internal abstract class AssignGeneralControlAction<T> : AssignSimpleValueAction<T>
    {
        internal AssignGeneralControlAction(StyleControlGeneral control, T newValue, T oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            // General settings actions always bring the General page to front.
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.General; }
        }

        protected StyleControlGeneral GeneralControl
        {
            // The constructor only accepts a StyleControlGeneral, so this cast does not yield
            // null.
            get { return this.DisplayControl as StyleControlGeneral; }
        }
    }

    internal class AssignCompanyAction : AssignGeneralControlAction<string>
    {
        internal AssignCompanyAction(StyleControlGeneral control, string newValue, string oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override void Assign(StyleDataModel model, string value)
        {
            model.Company = value;
        }

        protected override void RefreshControl()
        {
            GeneralControl.RefreshCompany();
        }
    }

    internal class AssignNameAction : AssignGeneralControlAction<string>
    {
        internal AssignNameAction(StyleControlGeneral control, string newValue, string oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override void Assign(StyleDataModel model, string value)
        {
            model.Name = value;
        }

        protected override void RefreshControl()
        {
            GeneralControl.RefreshName();
        }
    }

    internal class AssignVersionAction : AssignGeneralControlAction<string>
    {
        internal AssignVersionAction(StyleControlGeneral control, string newValue, string oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override void Assign(StyleDataModel model, string value)
        {
            model.VersionString = value;
        }

        protected override void RefreshControl()
        {
            GeneralControl.RefreshVersion();
        }
    }

    internal class AssignBaseStyleAction : AssignGeneralControlAction<string>
    {
        internal AssignBaseStyleAction(StyleControlGeneral control, string newValue, string oldValue)
            : base(control, newValue, oldValue)
        {
        }

        /// <summary>
        /// Order matters: the model gets the new base name first, then the parent control is
        /// triggered, and DoAssign refreshes the General page afterwards.
        /// </summary>
        protected override void Assign(StyleDataModel model, string value)
        {
            //the base style has changed and we need to recalculate all inheritance relations
            model.BaseDisplayName = value;
            //the base style has changed, call control
            (this.DisplayControl.ParentControl as StyleControl).TriggerBaseStyleChanged();
        }

        protected override void RefreshControl()
        {
            GeneralControl.RefreshBaseStyle();
        }
    }

    internal class AssignPartialStyleAction : AssignGeneralControlAction<bool>
    {
        internal AssignPartialStyleAction(StyleControlGeneral control, bool newValue, bool oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override void Assign(StyleDataModel model, bool value)
        {
            model.Partial = value;
        }

        protected override void RefreshControl()
        {
            GeneralControl.RefreshPartialState();
        }
    }
    #endregion

    #region style control actions
    /// <summary>
    /// base class for styles control action
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class AssignStyleEntriesControlAction<T> : AssignSimpleValueAction<T>
    {
        internal AssignStyleEntriesControlAction(StyleControlStyles control, T newValue, T oldValue)
            : base(control, newValue, oldValue)
        {
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            // Every entry action brings the Entries page to front.
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.Entries; }
        }

    }
    /// <summary>
    /// Changes a simple value of entry
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class ModifyStyleEntryValueAction<T> : AssignStyleEntriesControlAction<T>
    {
        internal ModifyStyleEntryValueAction(StyleControlStyles control, long lEntryId, T newValue, T oldValue)
            : base(control, newValue, oldValue)
        {
            // The entry id stays fixed for the action's lifetime, and the entry must still exist
            // under that id when undo or redo runs.
            _lId = lEntryId;
        }

        private long _lId;

        #region abstract methods
        protected abstract void Assign(StyleDataEntry entry, T value);
        protected abstract int ColumnIndex { get; }
        #endregion

        #region execution implementation

        protected override void Assign(StyleDataModel model, T value)
        {           
            //use id as key not index because of possible undo/redo insert actions.
            Assign(model.GetEntryById(_lId), value);
        }

        protected override void RefreshControl()
        {
            // Only the cell of this action's column is refreshed; DoFocus decides whether the node
            // is focused as well.
            this.StylesControl.RefreshNodeByEntryId(_lId, this.ColumnIndex, DoFocus);
        }

        /// <summary>
        /// Focus moves to the changed node unless a subclass turns it off.
        /// </summary>
        protected virtual bool DoFocus { get { return true; } }

        #endregion
    }


    /// <summary>
    /// Change comment only (ignored for hierarchical model)
    /// </summary>
    internal class AssignStyleEntryCommentAction : ModifyStyleEntryValueAction<string>
    {
        internal AssignStyleEntryCommentAction(StyleControlStyles control, long lEntryId, string newValue, string oldValue)
            : base(control, lEntryId, newValue, oldValue)
        {
        }

        protected override void Assign(StyleDataEntry entry, string value)
        {
            // A null comment is stored as an empty string, so undoing back to null leaves an empty
            // comment.
            entry.Comment = value;
        }

        protected override int ColumnIndex
        {
            get { return (int)StyleControlStylesModel.ModelColumns.Comment; }
        }
    }

    /// <summary>
    /// Change type only (can only change from simple type to other simple type, relation to display control possible)
    /// </summary>
    internal class AssignStyleEntryTypeAction : ModifyStyleEntryValueAction<VisualizationStyleEntryType>
    {
        internal AssignStyleEntryTypeAction(StyleControlStyles control, long lEntryId, VisualizationStyleEntryType newValue, VisualizationStyleEntryType oldValue)
            : base(control, lEntryId, newValue, oldValue)
        {
        }

        protected override void Assign(StyleDataEntry entry, VisualizationStyleEntryType value)
        {
            // The Type setter throws VisualStylesModificationException when leaving Color, Font or
            // Image, so this action only works between the other types. The value is not
            // converted.
            entry.Type = value;
        }

        protected override int ColumnIndex
        {
            get { return (int)StyleControlStylesModel.ModelColumns.Type; }
        }
    }

    /// <summary>
    /// Change value only (exception for types which are ignored for editing type = UNDEFINED, IMAGE, FONT)
    /// </summary>
    internal class AssignStyleEntryValueAction : ModifyStyleEntryValueAction<object>
    {
        internal AssignStyleEntryValueAction(StyleControlStyles control, long lEntryId, object newValue, object oldValue)
            : base(control, lEntryId, newValue, oldValue)
        {
        }

        protected override void Assign(StyleDataEntry entry, object value)
        {
            // The Value setter checks the value against the entry's type at the moment of undo or
            // redo, and throws on null or on a mismatch.
            entry.Value = value;
        }

        protected override int ColumnIndex
        {
            get { return (int)StyleControlStylesModel.ModelColumns.Value; }
        }
    }    

    /// <summary>
    /// Change attributes only (ignored for hierarchical model)
    /// </summary>
    internal class AssignStyleEntryAttributesAction : ModifyStyleEntryValueAction<string>
    {
        internal AssignStyleEntryAttributesAction(StyleControlStyles control, long lEntryId, string newValue, string oldValue)
            : base(control, lEntryId, newValue, oldValue)
        {
        }

        protected override void Assign(StyleDataEntry entry, string value)
        {
            entry.Attributes = value;
        }

        protected override int ColumnIndex
        {
            get { return (int)StyleControlStylesModel.ModelColumns.Optional; }
        }
    }

    /// <summary>
    /// Assigns a new (string) value for entry's name.
    /// </summary>
    internal class AssignStyleEntryNameAction : ModifyStyleEntryValueAction<string>
    {
        internal AssignStyleEntryNameAction(StyleControlStyles control, long lEntryId, string newValue, string oldValue,
            bool forceRebuildModelInHierarchicalMode, bool bDoFocus)
            : base(control, lEntryId, newValue, oldValue)
        {
            // This is decided once for both directions. In the hierarchical view the tree is
            // rebuilt when a rebuild is forced or the number of name levels changes. A name with
            // two tokens renamed to one with three needs a rebuild, while renaming with the same
            // token count only resorts.
            _bRebuildModel = StylesControl.StylesModel.ModelType == StyleControlStylesModelType.Hierarchical
                && (forceRebuildModelInHierarchicalMode || 
                    newValue.Split(StyleControlStylesModel.TOKEN_SEPARATOR).Length !=
                    oldValue.Split(StyleControlStylesModel.TOKEN_SEPARATOR).Length);
            _bDoFocus = bDoFocus;
        }
        
        protected override void Assign(StyleDataEntry entry, string value)
        {
            entry.Name = value;
            // Resorting happens on every rename; the rebuild only when the level structure
            // changed.
            StylesControl.TriggerResortModel();
            if (_bRebuildModel)
            {
                StylesControl.TriggerRebuildModel();
            }
        }

        protected override int ColumnIndex
        {
            get { return (int)StyleControlStylesModel.ModelColumns.Name; }
        }

        protected override bool DoFocus
        {
            get
            {
                return _bDoFocus;
            }
        }

        private bool _bRebuildModel;
        private bool _bDoFocus;
    }

    /// <summary>
    /// Assigns a new value to a single part of the nodes hierarchy.
    /// </summary>
    internal class AssignNodeNameAction : AssignStyleEntriesControlAction<string>
    {
        /// <summary>
        /// Creates the Action.
        /// </summary>
        /// <param name="control">The control to work on</param>
        /// <param name="nodeId">Style entry's Id</param>
        /// <param name="iTokenIndex">The token index to modify</param>
        /// <param name="newValue">New value for node</param>
        /// <param name="oldValue">The old value to remove when calling undo</param>
        /// <param name="bDoFocus"> perform focus operation</param>
        internal AssignNodeNameAction(StyleControlStyles control, long nodeId, int iTokenIndex, string newValue, string oldValue, bool bDoFocus)
            : base(control, newValue, oldValue)
        {
            _iIndex = iTokenIndex;
            _nodeId = nodeId;
            // A rebuild is needed only when the new token contains the separator and so adds
            // levels. The same flag is used for undo, which then rebuilds as well.
            _bRebuildModel = StylesControl.StylesModel.ModelType == StyleControlStylesModelType.Hierarchical
                && newValue.Contains(StyleControlStylesModel.TOKEN_SEPARATOR.ToString());
            _bDoFocus = bDoFocus;
        }

        protected override void Assign(StyleDataModel model, string value)
        {
            (StylesControl.StylesModel.FindNodeByNodeId(_nodeId) as StyleControlStylesNode).SetNameToken(value, _iIndex);
            StylesControl.TriggerResortModel();
            if (_bRebuildModel)
            {
                StylesControl.TriggerRebuildModel();
            }
        }

        protected override void RefreshControl()
        {
            StylesControl.RefreshNodeByNodeId(_nodeId, (int)StyleControlStylesModel.ModelColumns.Name, _bDoFocus);
        }

        /// <summary>
        /// Id for entry which have been changed
        /// </summary>
        private long _nodeId;
        private int _iIndex;
        private bool _bRebuildModel;
        private bool _bDoFocus;
    }

    /// <summary>
    /// Removes a single entry by Id
    /// </summary>
    internal class RemoveStyleEntryAction : AbstractUndoAction
    {
        internal RemoveStyleEntryAction(StyleControlStyles control, long entryIdToRemove)
            : base(control)
        {
            _entryIdToRemove = entryIdToRemove;
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.Entries; }
        }

        #region execution implementation
        protected override void DoUndo()
        {
            // The same entry object goes back to its old index with its old id, so later actions
            // that refer to that id find it again.
            this.DataModel.InsertEntry(_entryIndexRemoved, _entryRemoved);
        }

        protected override void DoRedo()
        {
            //store the old data for undo
            _entryIndexRemoved = this.DataModel.GetEntryIndexById(_entryIdToRemove);
            _entryRemoved = this.DataModel.GetEntryById(_entryIdToRemove);

            this.DataModel.RemoveEntryById(_entryIdToRemove);
        }

        private StyleDataEntry _entryRemoved;
        private int _entryIndexRemoved;
        private long _entryIdToRemove;
        #endregion
    }

    /// <summary>
    /// Removes a single entry by Id from display control
    /// </summary>
    internal class RemoveStyleNodeAction : AbstractUndoAction
    {
        internal RemoveStyleNodeAction(StyleControlStyles control, long nodeIdToRemove)
            : base(control)
        {
            _nodeIdToRemove = nodeIdToRemove;
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.Entries; }
        }

        #region execution implementation
        protected override void DoUndo()
        {
            this.StylesControl.StylesModel.InsertNode(_parentNodeId, _nodeIndexRemoved, _nodeRemoved);
        }

        protected override void DoRedo()
        {
            //store the old data for undo
            _nodeRemoved = this.StylesControl.StylesModel.FindNodeByNodeId(_nodeIdToRemove) as StyleControlStylesNode;
            // Parent id and child index must be read before the node is removed. Undo puts the
            // same node object back at that position.
            _parentNodeId = _nodeRemoved._Parent.NodeId;
            _nodeIndexRemoved = _nodeRemoved.Parent.GetIndex(_nodeRemoved);
            this.StylesControl.StylesModel.RemoveNodeByNodeId(_nodeIdToRemove);
        }

        private StyleControlStylesNode _nodeRemoved;
        private int _nodeIndexRemoved;
        private long _parentNodeId;
        private long _nodeIdToRemove;
        #endregion
    }

    /// <summary>
    /// Inserts a single entry relative to another in the styles control.
    /// </summary>
    internal abstract class InsertStyleEntryActionBase : AbstractUndoAction
    {
        #region implementation
        internal InsertStyleEntryActionBase(StyleControlStyles control, long predecessorEntryId, 
            string newName, VisualizationStyleEntryType type, object optValue, string comment, string attributes)
            : base(control)
        {
            _predecessorEntryId = predecessorEntryId;
            _newName = newName;
            _type = type;
            // A missing value is replaced by the type's default once, here, so every redo inserts
            // the same value.
            if (optValue != null)
            {
                _value = optValue;
            }
            else
            {
                _value = StyleDataModel.GetDefaultValue(_type);
            }
            _comment = comment;
            _attributes = attributes;
        }

        protected override PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType AffectedPage
        {
            get { return PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ControlPageType.Entries; }
        }

        private long _predecessorEntryId;
        private string _newName;
        private VisualizationStyleEntryType _type;
        private string _comment;
        private string _attributes;
        private object _value;
        /// <summary>
        /// -1 marks that no entry or node has been created yet. After the first redo the ids are
        /// kept for all later redos.
        /// </summary>
        private long _createdEntryId = -1;
        private long _createdNodeId = -1;
        #endregion

        protected override void DoUndo()
        {            
            // Undo removes both the node and the entry created by the last redo.
            StylesModel.RemoveNodeByNodeId(_createdNodeId);
            DataModel.RemoveEntryById(_createdEntryId);
            StylesControl.TriggerResortModel();
        }

        protected override void DoRedo()
        {   
            //insert at specific position (first redo)
            long addedId = DataModel.AddEntryAfter(_newName, _type, _value,
                _comment, _attributes, _predecessorEntryId);

            //reset for re insert
            if (_createdEntryId == -1)
            {
                // The first redo keeps the id the model assigned.
                _createdEntryId = addedId;
            }
            else
            {
                // A repeated redo gets a fresh id from AddEntryAfter and is given the first id
                // back. Actions recorded later against that id, such as value edits or a removal,
                // still find the entry.
                DataModel.SetEntryId(DataModel.GetEntryById(addedId), _createdEntryId);
            }

            //insert into control
            StyleControlStylesNode nodeToAdd = new StyleControlStylesNode(StylesModel, DataModel.GetEntryById(_createdEntryId));
            // The node id is handled like the entry id: kept from the first redo and restored on
            // every later one, so focusing and node-id actions keep working.
            if (_createdNodeId == -1)
            {
                _createdNodeId = nodeToAdd.NodeId;
            }
            else
            {
                //restore same node id as before (focus)...
                nodeToAdd.NodeId = _createdNodeId;
            }
            // Parent and index are resolved from node ids at this moment, so they follow changes
            // made to the tree since the action was recorded.
            ParentNodeForInsertion.InsertChild(NodeInsertionIndex, nodeToAdd);
            StylesControl.TriggerResortModel();
            // Focus by node id comes after the resort, so the selection lands on the node in its
            // sorted place.
            StylesControl.FocusAndSelectNodeByNodeId(_createdNodeId, 0);            
        }

        /// <summary>
        /// On redo the id of the created node is returned. This can be used for focusing the new element.
        /// </summary>
        /// <returns></returns>
        public override object Redo()
        {
            // base.Redo runs DoRedo and selects the Entries page; its null result is replaced by
            // the node id.
            base.Redo();
            return _createdNodeId;
        }

        protected StyleControlStylesModel StylesModel
        {
            get { return this.StylesControl.StylesModel; }
        }

        /// <summary>
        /// Provides node to do the insertion
        /// </summary>
        protected abstract StyleControlNodeBase ParentNodeForInsertion { get; }
        /// <summary>
        /// Provides index where to insert the node (into the parent give by <see cref="ParentNodeForInsertion"/>
        /// </summary>
        protected abstract int NodeInsertionIndex { get; }
    }

    /// <summary>
    /// Inserts a style entry as brother
    /// </summary>
    internal class InsertSiblingStyleEntryAction : InsertStyleEntryActionBase
    {
        private long _predecessorNodeId;

        internal InsertSiblingStyleEntryAction(StyleControlStyles control, long predecessorEntryId, long predecessorNodeId,
            string newName, VisualizationStyleEntryType type, object optValue, string comment, string attributes)
            : base(control, predecessorEntryId, newName, type, optValue, comment, attributes)
        {
            _predecessorNodeId = predecessorNodeId;
        }

        protected override StyleControlNodeBase ParentNodeForInsertion
        {
            get 
            {
                //predecessor is allowed to be a category for the foloowing situation: a category is empty and collapsed,
                //so there is no node to do the insert but we want to insert something into the category - as sibling...
                //=> return category as the parent node
                StyleControlNodeBase predecessorNode = (this.StylesModel.FindNodeByNodeId(_predecessorNodeId) as StyleControlNodeBase);
                return predecessorNode is StyleControlStylesCategoryNode ? predecessorNode : predecessorNode._Parent; 
            }
        }

        protected override int NodeInsertionIndex
        {
            get
            {
                //insert node after predecessor node 
                StyleControlNodeBase predecessorNode = (this.StylesModel.FindNodeByNodeId(_predecessorNodeId) as StyleControlNodeBase);
                // Adding 1 places the new node directly after its predecessor.
                return this.ParentNodeForInsertion.GetIndex(predecessorNode) + 1;
            }
        }
    }

    /// <summary>
    /// Inserts a style entry as child
    /// </summary>
    internal class InsertChildStyleEntryAction : InsertStyleEntryActionBase
    {
        internal InsertChildStyleEntryAction(StyleControlStyles control, long predecessorEntryId, long parentNodeId,
            string newName, VisualizationStyleEntryType type, object optValue, string comment, string attributes)
            : base(control, predecessorEntryId, newName, type, optValue, comment, attributes)
        {
            _parentNodeId = parentNodeId;
        }

        protected override StyleControlNodeBase ParentNodeForInsertion
        {
            get { return this.StylesModel.FindNodeByNodeId(_parentNodeId) as StyleControlNodeBase; }
        }

        protected override int NodeInsertionIndex
        {
            // Using ChildCount as the index appends after the last child, and an empty parent gets
            // index 0.
            get 
            {
                //insert as child at last position
                return this.ParentNodeForInsertion.ChildCount;
            }
        }

        private long _parentNodeId;

    }
    #endregion

    #endregion
}
