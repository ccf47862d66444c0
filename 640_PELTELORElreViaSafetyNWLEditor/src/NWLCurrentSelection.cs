/*
 * Works out, from command-line arguments or from a control's focused cell, which network is
 * current, which object inside it has the focus and where that object sits in the network's trees.
 * The argument constructor finds the current network by id and may clone it. It then either scans
 * the network's IL lines or walks each box tree with this object as the visitor. During the walk,
 * Parent, ParentParent and their two indices follow the path down the tree and are restored on the
 * way back up, but only while nothing is focused; once SetFocusedObject runs, they stay frozen at
 * the focused object's place. RecordSelectedItem runs for the items met and fills the selection
 * slots whose ids match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class NWLCurrentSelection : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
    {
        private const long SelectNotInSelection = 87960930222080L;

        #region constructor
        /// <summary>The selection as the control shows it: the network of its focused cell.</summary>
        public NWLCurrentSelection(PELTELOR.ElreVia.Controls.Controls.GfxEdControl control)
        {
            // Climbs from the focused cell through its parents to the nearest NWLNetworkCell,
            // keeping -1 when there is no focused cell or no such ancestor. No other state is set,
            // so the selection arrays, WorkObject and CurrentNetwork stay null.
            PELTELOR.ElreVia.Controls.Controls.GfxCell cell = control.FocusedCell;
            while (cell != null && !(cell is NWLNetworkCell))
                cell = cell.Parent;
            _lIdNetworkOfControl = cell != null ? ((NWLNetworkCell)cell).ItemId : -1;
        }

        private long _lIdNetworkOfControl = -1;

        /// <summary>The item id of the current network; -1 where there is none.</summary>
        public long ItemIdCurrentNetwork
        {
            // A network found by the argument constructor takes precedence; otherwise the id taken
            // from the control is used.
            get { return _inw != null ? ((INWLItem)_inw).Id : _lIdNetworkOfControl; }
        }

        /// <summary>The network the selection was worked on, also one not yet saved.</summary>
        public object LastWorkNetworkObject
        {
            get { return _inw; }
        }

        /// <summary>
        /// The four arguments that ArgumentsInfo reads start at iStartArgs. implObjDisplay supplies
        /// the networks to search, and bCloneNetwork swaps the found network for its Clone() result
        /// when it implements ICloneable.
        /// </summary>
        public NWLCurrentSelection(string[] stSelectedElementsArgs, int iStartArgs, INWLImplementationObject implObjDisplay, bool bCloneNetwork)
        {
            _iIndexCurrentNetwork = -1;
            _ibtParent = null;
            _iIndexInParent = -1;
            _ibtParentParent = null;
            _iIndexInParentParent = -1;
            _objFocused = null;
            _lTypeFocused = -1;
            _position = PositionInBox.None;
            _selectedNetworkItems = new LList<int>();

            Debug.Assert(stSelectedElementsArgs.Length >= iStartArgs + 2);

            ArgumentsInfo argsInfo = new ArgumentsInfo(iStartArgs, stSelectedElementsArgs);

            // Selected networks come first and selected elements after them, so slot k of the
            // three arrays below belongs to the k-th id in that order. For example, two networks
            // and one element give slots 0 and 1 to the networks and slot 2 to the element.
            LList<long> lstSelectedItems = new LList<long>();
            lstSelectedItems.AddRange(argsInfo.SelectedNetworks);
            for (int i = 0; i < argsInfo.IdPositionsSelectedElements.Length; ++i)
            {
                lstSelectedItems.Add(argsInfo.IdPositionsSelectedElements[i].Id);
            }
            int nLen = lstSelectedItems.Count;
            _selectedItems = new INWLItem[nLen];
            _selectedItemsIds = new long[nLen];
            _selectedItemsType = new long[nLen];
            for (int j = 0; j < nLen; ++j)
            {
                // Each stored id is split into an item id and a type. _selectedItems stays null at
                // a slot until RecordSelectedItem meets an item with that item id.
                NWLElementPosition.Split(lstSelectedItems[j], out _selectedItemsIds[j], out _selectedItemsType[j]);
            }


            _inw = null;
            long lStoreIdCurrentNetwork = argsInfo.FocusedNetwork;
            long lIdCurrentNetwork = -1;
            // With no focused network (-1) or no implementation object, no network is searched and
            // no focused object is looked up.
            if (lStoreIdCurrentNetwork != -1)
            {
                lIdCurrentNetwork = NWLElementPosition.GetItemId(lStoreIdCurrentNetwork);
            }
            if (implObjDisplay != null && lIdCurrentNetwork != -1)
            {
                INetwork[] nwlist = implObjDisplay.NetworkList;
                for (int ni = 0; ni < nwlist.Length; ni++)
                {
                    INetwork nw = nwlist[ni];

                    // Every network in the list is offered to RecordSelectedItem, not only the
                    // current one. _nCurrentSubnetwork is still 0 here, so each such match adds 0
                    // to SelectedNetworkItems. If ids are duplicated, the last matching network
                    // becomes the current one.
                    RecordSelectedItem(nw);
                    if (nw.Id == lIdCurrentNetwork)
                    {
                        _inw = nw;
                        _iIndexCurrentNetwork = ni;
                    }
                }
                if (_inw != null && bCloneNetwork)
                {
                    // When cloning, a network with IL support gets the valid flag of its active
                    // view set: ILValid when IL is active, otherwise FBDValid.
                    ICloneable c = _inw as ICloneable;
                    if (c != null) _inw = c.Clone() as INetwork;
                    INetworkWithIL inil = _inw as INetworkWithIL;
                    if (inil != null)
                    {
                        if (inil.ILActive) inil.ILValid = true;
                        else inil.FBDValid = true;
                    }
                }

                // The focused element id is split the same way as the selected ids, while its
                // position is kept exactly as parsed.
                long lIdFocusedElement = argsInfo.IdPositionFocusedElement.Id;

                _posFocused = argsInfo.IdPositionFocusedElement.Pos;

                if (lIdFocusedElement != -1)
                {
                    NWLElementPosition.Split(lIdFocusedElement, out _idFocused, out _lTypeFocused);
                }

                if (_iIndexCurrentNetwork != -1 && _inw != null)
                {
                    // In IL view the lines are scanned in order. The first line whose own id or
                    // operand id matches becomes the focus, with its line number as IndexInParent,
                    // and the scan stops there, so selected items in later lines are not recorded.
                    INetworkWithIL inil = _inw as INetworkWithIL;
                    if (inil != null && inil.ILActive)
                    {
                        for (int i = 0; i < inil.ILLineCount; ++i)
                        {
                            IILStatement istat = inil.GetILLine(i);
                            RecordSelectedItem(istat);
                            RecordSelectedItem(istat.Operand);

                            if (istat.Id == _idFocused)
                            {
                                _iIndexInParent = i; _objFocused = istat; break;
                            }
                            if (istat.Operand.Id == _idFocused)
                            {
                                _iIndexInParent = i; _objFocused = istat.Operand; break;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise every box tree is walked in turn. _iIndexNetworkItem follows
                        // the tree index only while nothing is focused, so it ends on the tree
                        // holding the focus, or on the last tree when nothing matched.
                        _iIndexNetworkItem = -1;
                        for (int i = 0; i < _inw.NetworkItemCount; ++i)
                        {
                            // The tree index that RecordSelectedItem stores for selections found
                            // during this tree's walk.
                            _nCurrentSubnetwork = i;
                            IBoxTree ibt = _inw.GetTree(i);
                            if (_objFocused == null) { _iIndexNetworkItem = i; }
                            if (ibt != null)
                            {
                                bool bFocused = _objFocused != null;
                                // Trees are walked only when a focused id is set, so without one
                                // the items inside them are not recorded as selected either.
                                if (_idFocused != -1)
                                {
                                    ibt.Visit(this);
                                }
                                // When the focus was found in this tree without any tree node
                                // becoming its Parent, IndexInParent is the tree's index in the
                                // network. For example, a focused root box in tree 2 gives Parent
                                // null and IndexInParent 2.
                                if (!bFocused && (_objFocused != null) && (_ibtParent == null))
                                {
                                    _iIndexInParent = _iIndexNetworkItem;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills every selection slot whose item id equals item.Id, and adds the current tree index
        /// to SelectedNetworkItems once per match. That list therefore holds duplicates when an
        /// item matches several slots or is met twice.
        /// </summary>
        private void RecordSelectedItem(INWLItem item)
        {
            if (item == null)
                return;

            for (int i = 0; i < _selectedItemsIds.Length; ++i)
            {
                if (item.Id == _selectedItemsIds[i])
                {
                    _selectedItems[i] = item;
                    _selectedNetworkItems.Add(_nCurrentSubnetwork);
                }
            }
        }
        #endregion constructor

        #region implementation of IBoxTreeVisitor
        /// <summary>
        /// A tree operand matches the focus by its own id first and by its operand's id second; a
        /// null operand is still passed to RecordSelectedItem, which ignores it.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            RecordSelectedItem(ibto);
            RecordSelectedItem(ibto.Operand);
            if (_objFocused == null && ibto != null && ibto.Id == _idFocused)
            {
                SetFocusedObject(ibto);
                // to set position in box to input
                if (_ibtParent is IBoxTreeBox) _position = PositionInBox.Input;
            }
            else if (_objFocused == null && ibto != null && ibto.Operand != null && ibto.Operand.Id == _idFocused)
            {
                SetFocusedObject(ibto.Operand);
                // to set position in box to input
                if (_ibtParent is IBoxTreeBox) _position = PositionInBox.Input;
            }
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
                return;
            // The box is checked in this order: its own id, its instance, its ST snippet, then
            // each output. After a match, later checks are skipped because _objFocused is set.
            RecordSelectedItem(ibtb);
            RecordSelectedItem(ibtb.Instance);
            if (ibtb is IBoxTreeBox8)
            {
                RecordSelectedItem(((IBoxTreeBox8)ibtb).STSnippet);
            }
            if (_objFocused == null && ibtb.Id == _idFocused)
            {
                SetFocusedObject(ibtb);
            }
            if (_objFocused == null && ibtb.Instance != null && ibtb.Instance.Id == _idFocused)
            {
                // For an instance or output match, the box becomes Parent and the previous Parent
                // moves to ParentParent, with the indices shifted the same way.
                SetFocusedObject(ibtb.Instance);
                _iIndexInParentParent = _iIndexInParent; _iIndexInParent = 0xFFFF;
                _position = PositionInBox.Instance;
                _ibtParentParent = _ibtParent; _ibtParent = ibtb;
            }
            else if (_objFocused == null && ibtb is IBoxTreeBox8 && ((IBoxTreeBox8)ibtb).STSnippet != null && ((IBoxTreeBox8)ibtb).STSnippet.Id == _idFocused)
            {
                // An ST snippet match focuses the box itself with position None, keeps the current
                // Parent and clears ParentParent.
                SetFocusedObject(ibtb);
                _iIndexInParentParent = _iIndexInParent;
                _position = PositionInBox.None;
                _ibtParentParent = null;
            }
            IOperand[] squat = ibtb.Outputs.List;
            for (int j = 0; j < squat.Length; j++)
            {
                IOperand op = squat[j];

                RecordSelectedItem(op);
                if (_objFocused == null && (op != null) && (op.Id == _idFocused))
                {
                    SetFocusedObject(op);
                    // For an output match, IndexInParent is the output's index j within
                    // Outputs.List.
                    _iIndexInParentParent = _iIndexInParent; _iIndexInParent = j;
                    _ibtParentParent = _ibtParent; _ibtParent = ibtb;
                    _position = PositionInBox.Output;
                }
            }
            // In parallele branches during the VisitBox call of its in- or output some
            // reassignments of _ibtParent, _ibtParentParent, _iIndexInParent, _iIndexInParentParent
            // are done. Restore it now:
            IBoxTree[] ibts = ibtb.InputItemList;
            // ParentParent is saved because that slot holds this box's own Parent while its inputs
            // are walked. Entering with Parent P and ParentParent Q, the inputs see Parent = this
            // box and ParentParent = P, and afterwards P and Q come back.
            IBoxTree ibtParentCopy = _ibtParentParent;
            int iIndexInParentParentCopy = _iIndexInParentParent;
            if (_objFocused == null)
            {
                _ibtParentParent = _ibtParent; _iIndexInParentParent = _iIndexInParent;
                _ibtParent = ibtb;
            }
            for (int j = 0; j < ibts.Length; ++j)
            {
                if (_objFocused == null)
                {
                    // Each input's index becomes IndexInParent, so a focus found in input j
                    // reports j, and the restore below is skipped.
                    _iIndexInParent = j;
                }
                ibts[j].Visit(this);

            }
            if (_objFocused == null)
            {
                _ibtParent = _ibtParentParent; _ibtParentParent = ibtParentCopy;
                _iIndexInParent = _iIndexInParentParent; _iIndexInParentParent = iIndexInParentParentCopy;
            }

        }
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            RecordSelectedItem(ibta);
            bool bIdToSelection = false;
            // An assign whose id matches but whose focused type is SelectNotInSelection is not
            // focused itself; its right-hand value is focused after the walk instead.
            if (_objFocused == null && ibta.Id == _idFocused)
            {
                if (_lTypeFocused == SelectNotInSelection)
                {
                    bIdToSelection = true;
                }
                else
                {
                    SetFocusedObject(ibta);
                }
            }
            // All four path values are saved on entry because both the normal restore and the
            // SelectNotInSelection case need the entry state.
            IBoxTree ibtParentCopy = _ibtParent;
            int iIndexInParentCopy = _iIndexInParent;
            IBoxTree ibtParentParentCopy = _ibtParentParent;
            int iIndexInParentParentCopy = _iIndexInParentParent;
            if (_objFocused == null)
            {
                _ibtParentParent = _ibtParent; _iIndexInParentParent = _iIndexInParent;
            }

            IOperand[] squat = ibta.Outputs.List;
            for (int j = 0; j < squat.Length; j++)
            {
                IOperand op = squat[j];

                RecordSelectedItem(op);
                if (_objFocused == null && (op != null) && (op.Id == _idFocused))
                {
                    SetFocusedObject(op);
                    _iIndexInParent = j;
                    _ibtParent = ibta;
                }
            }

            if (_objFocused == null)
            {
                // While the right-hand value is walked, the assign is Parent at index 0; a matched
                // output instead keeps its own output index.
                _ibtParent = ibta;
                _iIndexInParent = 0;
            }
            ibta.RValue.Visit(this);

            if (_objFocused == null)
            {
                _ibtParent = _ibtParentParent; _ibtParentParent = ibtParentParentCopy;
                _iIndexInParent = _iIndexInParentParent; _iIndexInParentParent = iIndexInParentParentCopy;
            }

            if (bIdToSelection)
            {
                // The right-hand value gets the assign as Parent at index 0, and the assign's
                // entry Parent and index as ParentParent and IndexInParentParent.
                SetFocusedObject(ibta.RValue);
                _ibtParent = ibta; _ibtParentParent = ibtParentCopy;
                _iIndexInParent = 0; _iIndexInParentParent = iIndexInParentCopy;
            }
        }

        public int IndexCurrentNetwork
        {
            get
            {
                return _iIndexCurrentNetwork;
            }
        }

        public int IndexNetworkItem
        {
            get
            {
                return _iIndexNetworkItem;
            }
        }

        public INetwork CurrentNetwork
        {
            get
            {
                return _inw;
            }
        }

        public IBoxTree Parent
        {
            get
            {
                return _ibtParent;
            }
        }

        public IBoxTree ParentParent
        {
            get
            {
                return _ibtParentParent;
            }
        }

        public int IndexInParent
        {
            get
            {
                return _iIndexInParent;
            }
        }

        public int IndexInParentParent
        {
            get
            {
                return _iIndexInParentParent;
            }
        }

        /// <summary>
        /// The focused object, which may be an IL statement, an operand, a tree node, a box
        /// instance or an assign's right-hand value; null when nothing matched.
        /// </summary>
        public object WorkObject
        {
            get
            {
                return _objFocused;
            }
        }

        /// <summary>
        /// Stays -1 unless a current network was found and a focused element id other than -1 was
        /// given.
        /// </summary>
        public long TypeOfFocusedElement
        {
            get
            {
                return _lTypeFocused;
            }
        }
        public Pos PositionOfFocusedElement
        {
            get
            {
                return _posFocused;
            }

        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public INWLItem[] SelectedItems
        {
            get
            {
                return _selectedItems;
            }
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public long[] TypeOfSelectedItems
        {
            get
            {
                return _selectedItemsType;
            }
        }
        public LList<int> SelectedNetworkItems
        {
            get
            {
                return _selectedNetworkItems;
            }

        }

        public PositionInBox PositionInBox
        {
            get
            {
                return _position;
            }
        }

        /// <summary>
        /// True when the focus was set while a parallel node or its child trees were being visited.
        /// It keeps the value of _bInParallelBranchInternal at the moment SetFocusedObject ran.
        /// </summary>
        public bool InParallelBranch { get; private set; }

        private bool _bInParallelBranchInternal = false;
        #endregion
        #region implementation of IBoxTreeVisitor3
        /// <summary>
        /// A demux is Parent at index 0 for its single input, with the previous Parent moved to
        /// ParentParent and everything restored afterwards when nothing was focused.
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            RecordSelectedItem(ibtdm);
            if (_objFocused == null && ibtdm.Id == _idFocused)
            {
                SetFocusedObject(ibtdm);
            }
            IBoxTree ibtParentParent = _ibtParentParent;
            int iIndexInParentParent = _iIndexInParentParent;
            if (_objFocused == null)
            {
                _ibtParentParent = _ibtParent; _iIndexInParentParent = _iIndexInParent;
            }
            if (_objFocused == null)
            {
                _ibtParent = ibtdm; _iIndexInParent = 0;
            }
            if (ibtdm.Input != null) ibtdm.Input.Visit(this);
            if (_objFocused == null)
            {
                _ibtParent = _ibtParentParent; _ibtParentParent = ibtParentParent;
                _iIndexInParent = _iIndexInParentParent; _iIndexInParentParent = iIndexInParentParent;
            }
        }

        #endregion

        #region interface IBoxTreeVisitor2
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }
        #endregion
        #region implementation of IBoxTreeVisitor

        private void SetFocusedObject(object objectToFocus)
        {
            _objFocused = objectToFocus;
            InParallelBranch = _bInParallelBranchInternal;
        }
        #endregion

        #region IBoxTreeVisitor4 Members

        /// <summary>
        /// Only a terminator without an input can take the focus.
        /// </summary>
        public void Visit(IBoxTreeTerminator ibtt)
        {
            RecordSelectedItem(ibtt);
            if (_objFocused == null && (ibtt != null) && (ibtt.Input == null) && (ibtt.Id == _idFocused))
            {
                SetFocusedObject(ibtt);
            }
        }

        /// <summary>
        /// Each child tree i is walked with this node as Parent at index i and the entry Parent as
        /// ParentParent. The parallel node's input is then walked with this node still as Parent
        /// and IndexInParent -1, outside the parallel flag.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            RecordSelectedItem(ibtp);
            IBoxTree ibtParent = _ibtParent;
            IBoxTree ibtParentParent = _ibtParentParent;
            int iIndexInParent = _iIndexInParent;
            int iIndexInParentParent = _iIndexInParentParent;

            _bInParallelBranchInternal = true;
            if (_objFocused == null && (ibtp != null) && ibtp.Id == _idFocused)
            {
                SetFocusedObject(ibtp);
            }
            for (int i = 0; i < ibtp.Trees.Length; ++i)
            {
                IBoxTree ibt = ibtp.GetTree(i);
                if (_objFocused == null)
                {
                    _ibtParent = ibtp;
                    _ibtParentParent = ibtParent;
                    _iIndexInParentParent = iIndexInParent;
                    _iIndexInParent = i;
                }
                ibt.Visit(this);
            }
            _bInParallelBranchInternal = false;
            if (_objFocused == null)
            {
                _iIndexInParent = -1;
            }
            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }
            // When nothing was focused, the entry Parent comes back from ParentParent and the
            // other three values come from the copies taken on entry.
            if(_objFocused == null)
            {
                _ibtParent = _ibtParentParent;
                _ibtParentParent = ibtParentParent;
                _iIndexInParent = iIndexInParent;
                _iIndexInParentParent = iIndexInParentParent;
            }
        }
        #endregion
        #region Fields
        private int _iIndexCurrentNetwork;
        private INetwork _inw;
        private IBoxTree _ibtParent;
        private IBoxTree _ibtParentParent;
        private int _iIndexInParent;     // Parent is IBoxTreeParallel: set to child tree number
        private int _iIndexInParentParent; // Parent is IBoxTreeParallel: set to child tree number of parent
        private int _iIndexNetworkItem;
        /// <summary>
        /// Null until a match. Most path updates run only while it is null, which freezes Parent
        /// and the indices at the match.
        /// </summary>
        private object _objFocused;
        private long _idFocused;
        private long _lTypeFocused;
        private Pos _posFocused;
        private INWLItem[] _selectedItems;
        private long[] _selectedItemsIds;
        private long[] _selectedItemsType;
        private LList<int> _selectedNetworkItems;
        private PositionInBox _position;
        private int _nCurrentSubnetwork;
        #endregion
    }
}
