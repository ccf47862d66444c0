/*
 * Undoable edit actions for a network editor, plus an IAutoDeclare stub whose members all return
 * fixed empty values. AbstractAction records the editor, the network index and, at construction,
 * that network's IL and FBD validity flags, read from the read-only implementation object.
 * Subclasses apply their change in Redo and revert it in Undo through the write-access object.
 * ChangeTextAction swaps one text field of one item between its old and new value.
 * RemoveNetworkAction and InsertNetworkAction add or remove a whole network by index. Because all
 * of them work by index, Undo and Redo expect the network list to be in the state the opposite
 * call left behind.
 */
using System;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    #region AutodeclareMock
    /// <summary>
    /// Implements IAutoDeclare with constant results: every string property returns string.Empty,
    /// every flag returns false and InvokedBy returns null.
    /// </summary>
    internal class AutodeclareMock : IAutoDeclare
    {
        public AutodeclareMock()
        {
        }

        #region IAutoDeclare Members

        public string Address
        {
            get
            {
                string rc = string.Empty;
                return rc;
            }
        }

        public string Comment
        {
            get 
            {
                string rc = string.Empty;
                return rc;
            }
        }

        public bool Constant
        {
            get
            {
                bool rc = false;
                return rc;
            }
        }

        public string InitValue
        {
            get 
            {
                string rc = string.Empty;
                return rc;
            }
        }

        public IMetaObjectStub InvokedBy
        {
            get 
            {
                IMetaObjectStub rc = null;
                return rc;
            }
        }

        /// <summary>
        /// Name is the only member with stored state, and only code in this assembly can set it.
        /// </summary>
        public string Name { get;internal set; }

        public bool Persistent
        {
            get 
            {
                bool rc = false;
                return rc;
            }
        }

        public bool Retain
        {
            get 
            {
                bool rc = false;
                return rc;
            }
        }

        public string Type
        {
            get 
            {
                string rc = string.Empty;
                return rc;
            }
        }


        #endregion
    }
    #endregion
    /// <summary>
    /// Base for the editor's undo steps; holds the target editor, network index, adapter and the
    /// validity snapshot that subclasses may restore on Undo.
    /// </summary>
    abstract class AbstractAction : IUndoableAction
    {
        private NWLEditor _editor;
        private int _iIndexNW;
        private bool _bILValid;
        private bool _bFBDValid;
        private IAdapter _adapter;

        /// <summary>
        /// Throws ArgumentNullException for a null editor. With a negative index, no implementation
        /// object, or a network that is not an INetworkWithIL, both validity flags stay false.
        /// </summary>
        public AbstractAction(NWLEditor editor, int iIndexNW)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            _editor = editor;
            _iIndexNW = iIndexNW;

            // The adapter is taken once here, so later Undo and Redo calls use the adapter that
            // was current when the action was created.
            _adapter = editor.Adapter;

            // Read-only access (false) is enough, because the constructor only reads the current
            // IL and FBD validity.
            INWLImplementationObject implObj = editor.GetImplementationObject(false);

            if ((implObj != null) && (iIndexNW > -1))
            {
                INetworkWithIL inwil = implObj.GetNetwork(iIndexNW) as INetworkWithIL;
                if (inwil != null)
                {
                    _bILValid = inwil.ILValid;
                    _bFBDValid = inwil.FBDValid;
                }
            }
        }

        /// <summary>
        /// Requests the implementation object with write access (true); Undo and Redo must change
        /// the object through this call, not through the read-only one.
        /// </summary>
        public INWLImplementationObject GetModifiableImplObj()
        {
            INWLImplementationObject rc = _editor.GetImplementationObject (true);
            return rc;
        }

        /// <summary>
        /// Subclasses supply the description, the two directions of the change, and how a change
        /// invalidates the network's other language view.
        /// </summary>
        public abstract string Description { get; }
        public abstract object Undo();
        public abstract object Redo();
        public abstract void InvalidateLanguage(INetworkWithIL inwil);

        #region IUndoableAction Members

        /// <summary>
        /// Merge subsequent actions if they describe the same (low level) modification.
        /// </summary>
        /// <param name="action">The next action which will be performed.</param>
        /// <returns>
        /// True if the action was merged.<br/>
        /// False if the manager should add the new action now on the stack.
        /// </returns>
        public bool Merge(IUndoableAction action)
        {
            // Always false, so every action stays a separate entry on the undo stack and none is
            // merged with the next one.
            bool rc = false;
            return rc;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Protected setters let subclasses retarget or adjust the stored state; the base class
        /// itself only sets these fields in its constructor.
        /// </summary>
        protected NWLEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        protected int IndexNW
        {
            get { return _iIndexNW; }
            set { _iIndexNW = value; }
        }

        protected bool IsILValid
        {
            get { return _bILValid; }
            set { _bILValid = value; }
        }

        protected bool IsFBDValid
        {
            get { return _bFBDValid; }
            set { _bFBDValid = value; }
        }

        protected IAdapter Adapter
        {
            get { return _adapter; }
            set { _adapter = value; }
        }

        #endregion
    }
    /// <summary>
    /// Changes one text field of one item, found by network index and item id; _nwltt chooses which
    /// field, for example an operand expression, a network title or an IL prefix.
    /// </summary>
    class ChangeTextAction : AbstractAction
    {
        private long _idItem;
        private NWLTextType _nwltt;
        private string _stText;
        /// <summary>
        /// Stays null when the item cannot be found at construction; it is empty when the item's
        /// type does not match the chosen text kind.
        /// </summary>
        private string _stOldText;

        public ChangeTextAction(NWLEditor editor, int iIndexNW, long idItem, NWLTextType nwltt, string stText)
            : base(editor, iIndexNW)
        {
            _idItem = idItem;
            _nwltt = nwltt;
            _stText = stText;

            // The old text is read right away, so the action has to be built before the new text
            // is applied to the item.
            INWLImplementationObject implObj = GetImplObj(false);
            INWLItem inwlItem = GetItem(implObj);

            if (inwlItem != null)
            {
                _stOldText = GetItemText(inwlItem);
            }
        }
        
        /// <summary>
        /// Switches between write access, used by Undo and Redo, and read-only access, used for
        /// reads.
        /// </summary>
        private INWLImplementationObject GetImplObj(bool bWriteAccess)
        {
            INWLImplementationObject rc;
            if (bWriteAccess)
                rc = GetModifiableImplObj();
            else
                rc = Editor.GetImplementationObject(false);
            return rc;
        }

        /// <summary>
        /// Returns null only when there is no implementation object; otherwise it looks up the item
        /// by _idItem in the network at IndexNW.
        /// </summary>
        private INWLItem GetItem(INWLImplementationObject implObj)
        {
            INWLItem rc;

            if (implObj == null)
                rc = null;
            else
            {
                INetwork network = implObj.GetNetwork(IndexNW);
                rc = network.GetItemById(_idItem);
            }
            return rc;
        }

        /// <summary>
        /// Writes stText into the field chosen by _nwltt. If the item is not of the interface that
        /// kind needs, nothing changes; for example, the Title kind on an operand is ignored.
        /// </summary>
        private void SetItemText(INWLItem inwlitem, string stText)
        {
            switch (_nwltt)
            {
                case NWLTextType.Operand:
                    IOperand ioperand = inwlitem as IOperand;
                    if (ioperand != null)
                    {
                        ioperand.OperandExpr = stText;
                        // After an operand expression changes, its parent in the read-only network
                        // is looked up. When that parent is a box whose instance has an operand
                        // expression, the adapter is told whether the pin is now empty; clearing
                        // the text to "" passes true.
                        INWLElementExplorer ee = APEnvironment.CreateElementExplorer();
                        ee.Find(ioperand.Id, GetImplObj(false).GetNetwork(IndexNW));
                        if (ee.Parent is IBoxTreeBox)
                        {
                            IBoxTreeBox ibtb = (IBoxTreeBox)ee.Parent;
                            if (ibtb.Instance.OperandExpr != null)
                                Editor.Adapter.SetOperandEmptyPin(ioperand, String.IsNullOrEmpty(stText));
                        }              
                    }
                    break;
                case NWLTextType.OperandComment:
                    IOperand ioperandOperand = inwlitem as IOperand;
                    if (ioperandOperand != null)
                    {
                        ioperandOperand.Comment = stText;
                    }
                    break;
                case NWLTextType.Label:
                    INetwork inwNW = inwlitem as INetwork;
                    if (inwNW != null)
                    {
                        inwNW.Label = stText;
                    }
                    break;
                case NWLTextType.Title:
                    INetwork inwNWTitle = inwlitem as INetwork;
                    if (inwNWTitle != null)
                    {
                        inwNWTitle.Title = stText;
                    }
                    break;
                case NWLTextType.NetworkComment:
                    INetwork inwNWComment = inwlitem as INetwork;
                    if (inwNWComment != null)
                    {
                        inwNWComment.Comment = stText;
                    }
                    break;
                case NWLTextType.BoxType:
                    IBoxTreeBox iBoxType = inwlitem as IBoxTreeBox;
                    if (iBoxType != null)
                    {
                        iBoxType.BoxType = stText;
                    }
                    break;
                case NWLTextType.ILOperator:
                    IILStatement iILOp = inwlitem as IILStatement;
                    if (iILOp != null)
                    {
                        iILOp.Operator = stText;
                    }
                    break;
                case NWLTextType.ILPreFix:
                    IILStatement iILPreFix = inwlitem as IILStatement;
                    if (iILPreFix != null)
                    {
                        iILPreFix.PreFix = stText;
                    }
                    break;
                case NWLTextType.ILPostFix:
                    IILStatement iILPostFix = inwlitem as IILStatement;
                    if (iILPostFix != null)
                    {
                        iILPostFix.PostFix = stText;
                    }
                    break;
                default:
                    break;
            }            
        }

        /// <summary>
        /// Mirror of SetItemText: reads the field chosen by _nwltt and returns string.Empty when
        /// the item's type does not match.
        /// </summary>
        private string GetItemText(INWLItem inwlitem)
        {
            IOperand ioperand;
            string rc = string.Empty;

            switch (_nwltt)
            {
                case NWLTextType.Operand:
                    ioperand = inwlitem as IOperand;
                    if (ioperand != null)
                    {
                        rc = ioperand.OperandExpr;
                    }
                    break;
                case NWLTextType.OperandComment:
                    IOperand icommentOper = inwlitem as IOperand;
                    if (icommentOper != null)
                    {
                        rc = icommentOper.Comment;
                    }
                    break;
                case NWLTextType.Label:
                    INetwork inwlAbel = inwlitem as INetwork;
                    if (inwlAbel != null)
                    {
                        rc = inwlAbel.Label;
                    }
                    break;
                case NWLTextType.Title:
                    INetwork inwNWTitle = inwlitem as INetwork;
                    if (inwNWTitle != null)
                    {
                        rc = inwNWTitle.Title;
                    }
                    break;
                case NWLTextType.NetworkComment:
                    INetwork inw = inwlitem as INetwork;
                    if (inw != null)
                    {
                        rc = inw.Comment;
                    }
                    break;
                case NWLTextType.BoxType:
                    IBoxTreeBox iBoxBT = inwlitem as IBoxTreeBox;
                    if (iBoxBT != null)
                    {
                        rc = iBoxBT.BoxType;
                    }
                    break;
                case NWLTextType.ILOperator:
                    IILStatement inwilOpr = inwlitem as IILStatement;
                    if (inwilOpr != null)
                    {
                        rc = inwilOpr.Operator;
                    }
                    break;
                case NWLTextType.ILPreFix:
                    IILStatement inwilPreFix = inwlitem as IILStatement;
                    if (inwilPreFix != null)
                    {
                        rc = inwilPreFix.PreFix;
                    }
                    break;
                case NWLTextType.ILPostFix:
                    IILStatement inwilPostFix = inwlitem as IILStatement;
                    if (inwilPostFix != null)
                    {
                        rc = inwilPostFix.PostFix;
                    }
                    break;
                default:
                    break;
            }            
            return rc;
        }

        #region IUndoableAction Members

        public override string Description
        {
            get 
            { 
                string rc = string.Empty;
                return rc; 
            }
        }

        /// <summary>
        /// Restores the text saved at construction and then the IL and FBD validity saved by the
        /// base constructor, so both views count as valid again if they were valid before the edit.
        /// </summary>
        public override object Undo()
        {
            INWLImplementationObject implObj = GetImplObj(true);
            INWLItem inwlItem = GetItem(implObj);
            if (inwlItem != null)
            {
                // A copy of the object is handed to the adapter before it changes. If the safety
                // consistency check then fails, the method returns without changing the text.
                Adapter.SaveObjectCopy(implObj);
                Debug.Assert(implObj is ISafetyNWLImplementationObject);

                if (!((ISafetyNWLImplementationObject)implObj).ConductPresentationBaseConsistencyCheck())
                    return null;

                SetItemText(inwlItem, _stOldText);

                INWLImplementationObject nwlImplOb = Editor.GetImplementationObject(false);
                INetwork network = nwlImplOb.GetNetwork(IndexNW);
                INetworkWithIL inwil = network as INetworkWithIL;
                
                // In an active IL view, only the edited element is refreshed, unless the field is
                // a network comment, label, IL operator or title; those fields, and all non-IL
                // views, trigger an update of the whole object.
                if (inwil != null && inwil.ILActive && _nwltt != NWLTextType.NetworkComment && _nwltt != NWLTextType.Label
                    && _nwltt != NWLTextType.ILOperator && _nwltt != NWLTextType.Title)
                    Editor.UpdateElementContent(IndexNW, _idItem);
                else
                    Adapter.TriggerUpdate(implObj);

                // The flags are restored on the network of the write-access object, after the text
                // and the refresh.
                INetworkWithIL inwilImpl = implObj.GetNetwork(IndexNW) as INetworkWithIL;
                if (inwilImpl != null)
                {
                    inwilImpl.ILValid = IsILValid;
                    inwilImpl.FBDValid = IsFBDValid;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the new text, with the same copy and consistency check as Undo. Unlike Undo, it
        /// marks the other language view invalid instead of restoring the saved flags.
        /// </summary>
        public override object Redo()
        {
            INWLImplementationObject implObj = GetImplObj(true);
            INWLItem inwlItem = GetItem(implObj);
            if (inwlItem != null)
            {
                Adapter.SaveObjectCopy(implObj);
                Debug.Assert(implObj is ISafetyNWLImplementationObject);

                if (!((ISafetyNWLImplementationObject)implObj).ConductPresentationBaseConsistencyCheck())
                    return null;

                SetItemText(inwlItem, _stText);

                INWLImplementationObject nwlImplOb = Editor.GetImplementationObject(false);
                INetwork network = nwlImplOb.GetNetwork(IndexNW);
                INetworkWithIL inwil = network as INetworkWithIL;
                // Runs before the refresh, so the update already sees the view marked invalid.
                InvalidateLanguage(inwil);

                if (inwil != null && inwil.ILActive && _nwltt != NWLTextType.NetworkComment && _nwltt != NWLTextType.Label
                    && _nwltt != NWLTextType.ILOperator && _nwltt != NWLTextType.Title)
                    Editor.UpdateElementContent(IndexNW, _idItem);
                else
                    Adapter.TriggerUpdate(implObj);
            }

            return null;
        }

        /// <summary>
        /// Label, network comment and title changes do not affect code, so they leave validity
        /// alone. Any other change invalidates the view not being edited: FBD while IL is active,
        /// otherwise IL.
        /// </summary>
        public override void InvalidateLanguage(INetworkWithIL inwil)
        {
            if (inwil != null && _nwltt != NWLTextType.Label && _nwltt != NWLTextType.NetworkComment && _nwltt != NWLTextType.Title)
                if (inwil.ILActive)
                    Adapter.InvalidateFBD(inwil);
                else
                    Adapter.InvalidateIL(inwil);
        }

        #endregion
    }

    /// <summary>
    /// Removes the network at IndexNW. It keeps the removed network object so that Undo can put it
    /// back at the same position.
    /// </summary>
    class RemoveNetworkAction : AbstractAction
    {
        private INetwork _inwOld;

        public RemoveNetworkAction(NWLEditor editor, int iIndexNW)
            : base(editor, iIndexNW)
        {
            // Captures the network before Redo removes it; with no implementation object, _inwOld
            // stays null.
            INWLImplementationObject implObj = Editor.GetImplementationObject(false);
            if (implObj != null)
            {
                _inwOld = implObj.GetNetwork(iIndexNW);
            }
        }

        public override string Description
        {
            get 
            { 
                string rc = string.Empty;
                return rc; 
            }
        }

        public override object Undo()
        {
            INWLImplementationObject implObj = GetModifiableImplObj();
            if (implObj != null)
            {
                // When the index is at or past the end of the list, the network is appended. For
                // example, after removing index 2 of three networks the list length is 2, 2 <= 2,
                // so the network is appended and ends up at index 2 again.
                if (implObj.NetworkList.Length <= IndexNW)
                {
                    implObj.AppendNetwork(_inwOld);
                }
                else
                {
                    implObj.InsertNetwork(IndexNW, _inwOld);
                }               
            }
            return null;
        }

        /// <summary>
        /// Removes by index only, so it relies on the list being in the same state it was in when
        /// the action was created.
        /// </summary>
        public override object Redo()
        {
            INWLImplementationObject implObj = GetModifiableImplObj();
            if (implObj != null)
            {
                implObj.RemoveNetwork(IndexNW);
            }
            return null;
        }

        public override void InvalidateLanguage(INetworkWithIL inwil)
        {
        }
    }
    /// <summary>
    /// Inserts _inw at IndexNW; a negative index means append at the end.
    /// </summary>
    class InsertNetworkAction : AbstractAction
    {
        private INetwork _inw;

        public InsertNetworkAction(NWLEditor editor, int iIndexNW, INetwork inw)
            : base(editor, iIndexNW)
        {
            _inw = inw;
        }

        public override string Description
        {
            get 
            { 
                string rc = string.Empty;
                return rc; 
            }
        }

        public override object Undo()
        {
            INWLImplementationObject implObj = GetModifiableImplObj ();
            if (implObj != null)
            {
                // A negative index means Redo appended, so Undo removes the last network in the
                // list.
                if (IndexNW < 0)
                {
                    implObj.RemoveNetwork (implObj.NetworkList.Length - 1);
                }
                else
                {
                    implObj.RemoveNetwork (IndexNW);
                }               
            }
            return null;
        }

        public override object Redo()
        {
            INWLImplementationObject implObj = GetModifiableImplObj ();
            if (implObj != null)
            {
                // Appends when the index is negative or past the end. For example, with three
                // networks and index 3 the network is appended; with index 1 it is inserted before
                // the current second network.
                if (IndexNW < 0 || implObj.NetworkList.Length <= IndexNW)
                {
                    implObj.AppendNetwork (_inw);
                }
                else
                {
                    implObj.InsertNetwork (IndexNW, _inw);
                }               
            }
            return null;
        }

        public override void InvalidateLanguage(INetworkWithIL inwil)
        {
        }
    }
}
