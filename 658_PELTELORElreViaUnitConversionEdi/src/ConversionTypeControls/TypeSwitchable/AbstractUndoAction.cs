/*
 * Undo and redo actions for adding, editing and removing entries of a switchable conversion. Each
 * Undo or Redo looks up the live conversion by the parent node's conversion name through the
 * control's editor and casts its type to TypeSwitchableObject. It then changes the entry list,
 * mirrors the change in the control's table, and recomputes the conversion setting before pushing
 * it to the parent node. Entries are matched by EntryId, and Undo relies on ids or copies captured
 * by the preceding Redo, so a Redo must run before any Undo. The add and edit actions skip view
 * updates on their first Redo, because the control has already changed the table when the action
 * is recorded.
 */
using System.Collections.Generic;

using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls.TypeSwitchable
{
    public abstract class AbstractUndoAction : IUndoableAction
    {
        private TypeSwitchableControl _control;
        #region abstarct functions
        /// <summary>
        /// The values returned here pass unchanged out of Undo and Redo; every implementation in
        /// these classes returns null.
        /// </summary>
        protected abstract object DoUndo();
        protected abstract object DoRedo();
        #endregion
        #region constructor
        protected AbstractUndoAction(TypeSwitchableControl control)
        {
            if (control == null)
                throw new ArgumentNullException("editor");

            _control = control;
        }
        #endregion

        #region members
        public virtual String Description
        {
            get
            { return "NoDescription";}
        }
        #endregion
    
        #region IUndoableAction Members
    
        public virtual object Undo()
        {         
            return DoUndo();
        }
    
        public virtual object Redo()
        {            
           return DoRedo();
        }
    
        /// <summary>
        /// Returning false means an action never absorbs a following action, so each add, edit or
        /// remove is undone on its own.
        /// </summary>
        public virtual bool Merge(IUndoableAction action)
        {
            return false;
        }
    
        #endregion

        protected TypeSwitchableControl Control { get { return this._control; } }
    }

    /// <summary>
    /// Base for actions that concern one entry. It keeps a snapshot of that entry's name, condition
    /// and, optionally, its id in RefConversion, together with the parent table node whose setting
    /// must be refreshed after each change.
    /// </summary>
    public abstract class SingleSwitchEntryUndoAction : AbstractUndoAction
    {

        #region constructor
        protected SingleSwitchEntryUndoAction(TypeSwitchableControl control, SwitchableConversionNode node, ConversionTableNode parentNode)
            : base(control)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            this._ParentNode = parentNode;

            // _RefConversion already holds a fresh object from its field initializer at this
            // point, because field initializers run before any constructor body.
            _RefConversion.RefConversionName = node.GetCurrentName;
            _RefConversion.SwitchConditionValue = node.GetCurrentCondSetting;
        }

        protected SingleSwitchEntryUndoAction(TypeSwitchableControl control, SwitchableConversionNode node, ConversionTableNode parentNode, bool bSetID)
            : base(control)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            this._ParentNode = parentNode;

            _RefConversion.RefConversionName = node.GetCurrentName;
            _RefConversion.SwitchConditionValue = node.GetCurrentCondSetting;

            // Only with bSetID is the node's id remembered, both in ID and in the snapshot.
            // Otherwise the snapshot keeps the EntryId the new object was created with.
            if (bSetID)
            {
                this._bSetID = bSetID;
                this._Id = node.GetCurrentIndex;
                _RefConversion.EntryId = node.GetCurrentIndex;
            }
        }

        protected SingleSwitchEntryUndoAction(TypeSwitchableControl control, ISwitchableTypeEntry switchEntry, ConversionTableNode parentNode)
            : base(control)
        {
            if (switchEntry == null)
                throw new ArgumentNullException("switchEntry");

            if (parentNode == null)
                throw new ArgumentNullException("parentNode");

            this._ParentNode = parentNode;

            // Stores the caller's entry object itself rather than a copy, so EntryId writes made
            // later in AddRefConversionUndoAction.DoRedo reach that same object.
            this._RefConversion = switchEntry;
        }

        #endregion

        #region members
        private ISwitchableTypeEntry _RefConversion = APEnvironment.CreateSwitchableTypeBaseObject();
        private ConversionTableNode _ParentNode;
        private bool _bSetID = false;
        private int _Id;

        protected ISwitchableTypeEntry RefConversion { get { return this._RefConversion; } }
        protected ConversionTableNode ParentNode { get { return this._ParentNode; } }
        protected bool SetId { get { return this._bSetID; } }
        protected int ID { get { return this._Id; } }
        #endregion
    }

    public class AddRefConversionUndoAction : SingleSwitchEntryUndoAction
    {
        private bool _bFirstRedoDone;
        private SwitchableConversionNode _node;

        private bool _bInsertToView;
        /// <summary>
        /// A value of -1 appends the entry in DoRedo; any value of zero or more inserts it at that
        /// position, both in the object and in the table.
        /// </summary>
        private int _iInsertIndex = -1;

        public AddRefConversionUndoAction(TypeSwitchableControl control, SwitchableConversionNode node, ConversionTableNode ParentNode)
            : base(control, node, ParentNode)
        {
            this._node = node;
        }

        public AddRefConversionUndoAction(TypeSwitchableControl control, ISwitchableTypeEntry entry, ConversionTableNode ParentNode, bool bInsertToView, int InsertIndex)
          : base(control, entry, ParentNode)
        {
            this._bInsertToView = bInsertToView;
            this._iInsertIndex = InsertIndex;
        }

        #region members
        public override string Description
        {
            get
            {
                return "AddRefConversion";
            }
        }
        #endregion
        #region overriden methodes

        protected override object DoUndo()
        {
            // The entry is removed by the EntryId that the last DoRedo wrote into RefConversion,
            // so the id assigned by the object is the one used here.
            IUnitConversionBase iBase = Control.Editor.GetConversionObject(true).GetConversion(ParentNode.Conversion.ConversionName);
            TypeSwitchableObject p = iBase.ConversionType as TypeSwitchableObject;
            p.RemoveRefConversion(RefConversion.EntryId);
            Control.RemoveRefConversionNodeFromView(RefConversion.EntryId);

            // The setting is rebuilt from the parent node's conversion type after the list
            // changed, then copied into the node so that the table shows the new state.
            iBase.ConversionSetting = ParentNode.Conversion.ConversionType.TypeSettingsInfo();
            this.ParentNode.UpdateConversionSetting(iBase.ConversionSetting);
    
            Control.UpdateConditionValueControl();
            return null;
        }

        protected override object DoRedo()
        {
            IUnitConversionBase currentConv = Control.Editor.GetConversionObject(true).GetConversion(ParentNode.Conversion.ConversionName);
            TypeSwitchableObject owner = currentConv.ConversionType as TypeSwitchableObject;

            ISwitchableTypeEntry newConverion;

            // The entry is rebuilt from the snapshot each time, so an undone and redone add
            // creates a new object from the same name, condition and id.
            if (_iInsertIndex < 0)
                newConverion = owner.AddRefConversion((owner.CreateRefConversion(RefConversion.RefConversionName, RefConversion.SwitchConditionValue, RefConversion.EntryId)));
            else
                newConverion = owner.InsertRefConversionAt(_iInsertIndex, (owner.CreateRefConversion(RefConversion.RefConversionName, RefConversion.SwitchConditionValue, RefConversion.EntryId)));

            // A table row is created on every Redo after the first, and also on the first Redo
            // when the action was built to insert into the view itself.
            if (_bFirstRedoDone || _bInsertToView)//first redo is done from control
            {
                SwitchableConversionNode newNode = Control.AddRefConversionNodeToView(newConverion, _iInsertIndex);

                // When the action was built from an existing node, the new id is written into that
                // node. Otherwise it goes into the new row, and the snapshot's id is updated so
                // that a later Undo removes the right entry.
                if (_node != null)
                    Control.SetIndexInNode(newConverion, _node);
                else
                {
                    Control.SetIndexInNode(newConverion, newNode);
                    RefConversion.EntryId = newConverion.EntryId;
                }
            }
            else
            {
                // On the first Redo the user's row already exists, so only its id and the
                // snapshot's id are set to the one the object assigned.
                Control.SetIndexInNode(newConverion, _node);
                RefConversion.EntryId = newConverion.EntryId;               
            }
                currentConv.ConversionSetting = ParentNode.Conversion.ConversionType.TypeSettingsInfo();
                this.ParentNode.UpdateConversionSetting(currentConv.ConversionSetting);

            Control.UpdateConditionValueControl();
            // From here on, every Redo comes from the undo stack and must add its own table row.
            _bFirstRedoDone = true;
            
            return null;
        }

        #endregion
    }

    public class EditRefConversionUndoAction : SingleSwitchEntryUndoAction
    {
        /// <summary>
        /// Copy of the entry taken before DoRedo overwrote it. DoUndo restores from it, so DoUndo
        /// needs a prior DoRedo.
        /// </summary>
        private ISwitchableTypeEntry _storedOldInput;
        private string stNewName;
        /// <summary>
        /// A value of -1 means no old index was given, and the entry is found by the snapshot's
        /// EntryId instead.
        /// </summary>
        private int _iOldEntryIndex = -1;
        private int _iNewEntryIndex;
        private bool _bFirstRedoDone;

        public EditRefConversionUndoAction(TypeSwitchableControl control, SwitchableConversionNode node, ConversionTableNode ParentNode, int iOldEntryIndex)
            : base(control, node, ParentNode)
        {
            this._iOldEntryIndex = iOldEntryIndex;
            // The name and id are read from the node at construction time, that is, after the
            // user's change is already in the node.
            stNewName = node.GetCurrentName;
            _iNewEntryIndex = node.GetCurrentIndex;
        }

        public EditRefConversionUndoAction(TypeSwitchableControl control, SwitchableConversionNode node, ConversionTableNode ParentNode, int iOldEntryIndex, bool bSetId)
            : base(control, node, ParentNode, bSetId)
        {
            this._iOldEntryIndex = iOldEntryIndex;
            stNewName = node.GetCurrentName;
            _iNewEntryIndex = node.GetCurrentIndex;
        }

        #region overriden methodes


        public override string Description
        {
            get
            {
                return "EditRefConversion";
            }
        }

        protected override object DoUndo()
        {
            IUnitConversionBase currentConv = Control.Editor.GetConversionObject(true).GetConversion(ParentNode.Conversion.ConversionName);
            TypeSwitchableObject owner = currentConv.ConversionType as TypeSwitchableObject;

            //Get convevrsion
            ISwitchableTypeEntry editconversion;
            // Takes the same entry that redo edited: the saved node id when bSetId was used,
            // otherwise the old entry index or the id of the entry copy.
            if (SetId)
                editconversion = owner.GetRefConversion(ID);
            else if (_iOldEntryIndex != -1)
                editconversion = owner.GetRefConversion(_iOldEntryIndex);
            else
                editconversion = owner.GetRefConversion(RefConversion.EntryId);
            // Only the name and condition are restored; the entry's id stays as it is.
            editconversion.RefConversionName = _storedOldInput.RefConversionName;
            editconversion.SwitchConditionValue = _storedOldInput.SwitchConditionValue;

            // With a new name and an old index, the row is refreshed by the id read at
            // construction. Otherwise the row is found through the entry's own EntryId.
            if (!string.IsNullOrEmpty(stNewName) && _iOldEntryIndex != -1)
                Control.RefreshNode(_iNewEntryIndex, editconversion.RefConversionName);
            else
                Control.RefreshNode(editconversion);

            currentConv.ConversionSetting = ParentNode.Conversion.ConversionType.TypeSettingsInfo();
            this.ParentNode.UpdateConversionSetting(currentConv.ConversionSetting);

            return null;
        }

        protected override object DoRedo()
        {

            IUnitConversionBase currentConv = Control.Editor.GetConversionObject(true).GetConversion(ParentNode.Conversion.ConversionName);
            TypeSwitchableObject owner = currentConv.ConversionType as TypeSwitchableObject;

            // add input from list
            ISwitchableTypeEntry currentSwtichableTypSetting;
            // The entry is looked up by the old index if one was given, and by the snapshot id
            // otherwise. With SetId the saved ID overrides both; for example, with SetId, ID 4 and
            // old index 2, entry 4 is edited.
            if (_iOldEntryIndex != -1)
                currentSwtichableTypSetting = owner.GetRefConversion(_iOldEntryIndex);
            else
                currentSwtichableTypSetting = owner.GetRefConversion(RefConversion.EntryId);

            if (SetId)
                currentSwtichableTypSetting = owner.GetRefConversion(ID);

            // The copy must be taken before the two assignments below, or Undo would restore the
            // new values.
            _storedOldInput = (ISwitchableTypeEntry)currentSwtichableTypSetting.Clone();
            currentSwtichableTypSetting.RefConversionName = RefConversion.RefConversionName;
            currentSwtichableTypSetting.SwitchConditionValue = RefConversion.SwitchConditionValue;


            // The view is refreshed only on later Redos, since on the first one the row already
            // shows the user's edit.
            if (_bFirstRedoDone)
            {//first redo is done from control
                if (_iOldEntryIndex != -1)
                    Control.RefreshNode(_iOldEntryIndex, currentSwtichableTypSetting.RefConversionName);
                else
                    Control.RefreshNode(currentSwtichableTypSetting);
            }

            currentConv.ConversionSetting = ParentNode.Conversion.ConversionType.TypeSettingsInfo();
            this.ParentNode.UpdateConversionSetting(currentConv.ConversionSetting);

            _bFirstRedoDone = true;
            return null;
        }     

        #endregion    
    }

    public class RemoveRefConversionUndoAction : AbstractUndoAction
    {
        /// <summary>
        /// Records of the rows to delete, holding EntryId and position. DoRedo rewrites this array,
        /// and DoUndo reads it pairwise with _restoredRefConversions.
        /// </summary>
        RefConversionNodeNameAndIndex[] _RefconversionsToDelete;
        /// <summary>
        /// The entry objects found and removed by the last DoRedo, in the same order as the
        /// records. DoUndo reinserts exactly these objects.
        /// </summary>
        ISwitchableTypeEntry[] _restoredRefConversions;
        ConversionTableNode _ParentNode;

        public RemoveRefConversionUndoAction(TypeSwitchableControl control, RefConversionNodeNameAndIndex[] RefConversions, ConversionTableNode ParentNode)
            : base(control)
        {
            if (RefConversions == null)
                throw new ArgumentNullException("RefConversions");

            if (ParentNode == null)
                throw new ArgumentNullException("ParentNode");

            _ParentNode = ParentNode;
            _RefconversionsToDelete = RefConversions;
        }

        #region overriden methodes


        public override string Description
        {
            get
            {
                return "RemoveRefConversion";
            }
        }

        protected override object DoUndo()
        {
            //Get convevrsion
            IUnitConversionBase currentConv = Control.Editor.GetConversionObject(true).GetConversion(_ParentNode.Conversion.ConversionName);
            TypeSwitchableObject owner = currentConv.ConversionType as TypeSwitchableObject;

            // Item i of the restored entries is paired with record i, and each entry is put back
            // at the position that record holds, both in the object and in the table.
            for (int iLoop = 0; iLoop < this._restoredRefConversions.Length; iLoop++)
            {
                RefConversionNodeNameAndIndex index = _RefconversionsToDelete[iLoop];
                ISwitchableTypeEntry entry = _restoredRefConversions[iLoop];

                owner.InsertRefConversionAt(index.Index, entry); //reinsert deleted entries on the original index

                Control.AddRefConversionNodeToView(entry, index.Index);//reinsert node in view on the original index
            }

            currentConv.ConversionSetting = _ParentNode.Conversion.ConversionType.TypeSettingsInfo();
            this._ParentNode.UpdateConversionSetting(currentConv.ConversionSetting);

            return null;
        }

        protected override object DoRedo()
        {
            IUnitConversionBase currentConv = Control.Editor.GetConversionObject(true).GetConversion(_ParentNode.Conversion.ConversionName);
            TypeSwitchableObject owner = currentConv.ConversionType as TypeSwitchableObject;

            List<ISwitchableTypeEntry> eSave = new List<ISwitchableTypeEntry>();
            List<RefConversionNodeNameAndIndex> resave = new List<RefConversionNodeNameAndIndex>();
            // For each record, the entry is fetched before removal so it can be restored later. A
            // record whose id is no longer found is still removed from the object and the view,
            // but no entry is saved for it.
            foreach (RefConversionNodeNameAndIndex c in _RefconversionsToDelete)
            {
                ISwitchableTypeEntry entry = owner.GetRefConversion(c.EntryId);
                if (entry != null)
                    eSave.Add(entry);

                owner.RemoveRefConversion(c.EntryId);
                Control.RemoveRefConversionNodeFromView(c.EntryId);
                resave.Add(c);
            }

            _restoredRefConversions = eSave.ToArray();
            _RefconversionsToDelete = resave.ToArray();

            currentConv.ConversionSetting = this._ParentNode.Conversion.ConversionType.TypeSettingsInfo();
            this._ParentNode.UpdateConversionSetting(currentConv.ConversionSetting);

            return null;
        }  
        #endregion

    }

}
