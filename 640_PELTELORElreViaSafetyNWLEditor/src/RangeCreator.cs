/*
 * Builds a pruned clone of the current network item for copy and cut, keeping the selected items
 * plus the boxes, assignments and demuxes needed to connect them. When BranchExplorer reports
 * branches, the constructor visits the initial subnetwork and then, through ProcessDestinations,
 * every branch destination that leads to a selection, appending each cloned tree to an emptied
 * copy of the network; otherwise it visits one tree. The visit methods share state: _ibtLast hands
 * a child's clone back to its parent, _bForceSelection makes children of a cloned node get cloned
 * too, and the first clone made becomes the range root. BoxTreeRangeSelection walks the same trees
 * without cloning and records the node whose input span holds the selection, together with its
 * start and end indices.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Class is used to create a new range for copy/cut operations
    /// </summary>
    public class RangeCreator : IBoxTreeVisitor4
    {
        private IBoxTree _ibtRangeParent;
        /// <summary>
        /// Root of the range. Create(IBoxTree) fills it only while it is null, so the first clone
        /// made becomes the root; ProcessDestinations resets it before each subnetwork.
        /// </summary>
        private IBoxTree _ibtRange = null;
        /// <summary>
        /// Empty clone of the current network that collects the cloned subnetwork trees; set only
        /// on the branch path and cleared again when only one item remains.
        /// </summary>
        private INetwork _inwRange = null;
        /// <summary>
        /// Carries the clone built by the last visit back to the calling visit; null means the
        /// visited subtree contributed nothing.
        /// </summary>
        private IBoxTree _ibtLast = null;

        /// <summary>
        /// True while visiting beneath a node that has been cloned, so an unselected child is still
        /// cloned. Each visit saves it, sets it for its children and restores it afterwards, so
        /// siblings are not affected.
        /// </summary>
        private bool _bForceSelection = false;
        /// <summary>
        /// Cleared by the first visit that reaches the box, operand or assignment cases;
        /// VisitAssign ignores forced selection while it is still true.
        /// </summary>
        private bool _bTopLevel = true;

        /// <summary>
        /// Branch table from BranchExplorer, indexed here by output branch number and by a demux's
        /// VarId; a non-null table selects the multi-subnetwork path.
        /// </summary>
        private LDictionary<int, BranchInformation> _branches = null;
        /// <summary>
        /// Ids of operand inputs that VisitBox keeps because their selected box is copied, although
        /// they are not in the selection; VisitOperand clones these as well.
        /// </summary>
        private LHashSet<Int64> _implicitlyAddedOperands = new LHashSet<Int64>();

        private INetwork _inw = null;
        private NWLCurrentSelection _nwlcursel;

        /// <summary>
        /// Constructor - creates a range for copy/cut operations and stores it in <see cref="TreeRange"/>
        /// </summary>
        /// <param name="nwlcursel">NWLCurrentSelection</param>
        public RangeCreator(NWLCurrentSelection nwlcursel)
        {
            _nwlcursel = nwlcursel;
            _ibtRangeParent = null;

            // Only an item inside a network is handled; for a network work object or no current
            // network nothing is built, and TreeRange and NetworkRange stay null.
            if (_nwlcursel.CurrentNetwork != null && _nwlcursel.WorkObject is INWLItem && !(_nwlcursel.WorkObject is INetwork))
            {
                _inw = _nwlcursel.CurrentNetwork;

                BranchExplorer be = new BranchExplorer(_inw);
                _branches = be.Branches;

                if (_branches != null)
                {
                    // multiple networks selected
                    _inwRange = this.Create(_inw);

                    int nInitialSubnetwork = be.InitialSubnetwork;
                    System.Diagnostics.Debug.Assert(nInitialSubnetwork > -1);

                    // Output branch of the initial subnetwork; its destinations are the starting
                    // points for ProcessDestinations.
                    int nInitialBranch = Common.GetOutputBranch(_branches, nInitialSubnetwork);
                    System.Diagnostics.Debug.Assert(nInitialBranch != -1);

                    BranchInformation brInit = _branches[nInitialBranch];
                    int nInitialSource = brInit.Source;

                    IBoxTree ibtInit = _inw.GetTree(nInitialSubnetwork);
                    // Visiting sets _ibtRange to the cloned root of the initial subnetwork, which
                    // becomes the first item of the range network.
                    ibtInit.Visit(this);
                    _inwRange.AppendTree(_ibtRange);

                    ProcessDestinations(brInit);

                    Common.NormalizeNetwork(_inwRange);

                    // A range that ends up with a single network item is handed out as a tree:
                    // NetworkRange becomes null and TreeRange holds that item.
                    if(_inwRange.NetworkItemCount == 1)
                    {
                        _ibtRange = _inwRange.GetTree(0);
                        
                        // cut off the first networkitem if it's a Demux component
                        if (_ibtRange is IBoxTreeDemux) 
                        {
                            // A leading demux is stripped, so the tree range starts at the demux's
                            // input.
                            _ibtRange = (_ibtRange as IBoxTreeDemux).Input;
                        }

                        _inwRange = null;
                    }
                }
                else
                {
                    // Without branches only the tree at the selection's IndexNetworkItem is
                    // visited; if that tree is null, TreeRange stays null.
                    IBoxTree ibtInit = _inw.GetTree(_nwlcursel.IndexNetworkItem);
                    if (ibtInit != null)
                        ibtInit.Visit(this);
                }
            }
        }

        /// <summary>
        /// Processes the subnetworks of the given branch, after the first subnetwork (source) was created.
        /// Every successor subnetwork is added to TreeRange.
        /// </summary>
        /// <param name="branchInformation">given <see cref="BranchInformation"/></param>
        private void ProcessDestinations(BranchInformation branchInformation)
        {
            System.Diagnostics.Debug.Assert(branchInformation != null);
            // Depth-first: each destination that is selected, or leads to a selection, is cloned
            // and appended, and its own output branch is processed before the next sibling
            // destination. The order of items in the range network follows this walk.
            foreach (int nDestination in branchInformation.Destinations)
            {
                if (HasSelectedSuccessorSubnetworks(nDestination))
                {
                    // Reset so that Create makes a fresh root for this subnetwork instead of
                    // keeping the previous subnetwork's root.
                    _ibtRange = null;
                    _ibtLast = null;
                    _inw.GetTree(nDestination).Visit(this);
                    _inwRange.AppendTree(_ibtRange);
                    BranchInformation brOut = Common.GetOutputBranchBySource(_branches, nDestination);
                    if (brOut != null)
                    {
                        ProcessDestinations(brOut);
                    }
                }
            }
        }

        /// <summary>
        /// Checks, if the given subnetwork or one of the subnetworks after it are selected
        /// </summary>
        /// <param name="nSubNetwork">Index of given subnetwork</param>
        /// <returns>If subnetworks are selected: true. False otherwise.</returns>
        private bool HasSelectedSuccessorSubnetworks(int nSubNetwork)
        {
            System.Diagnostics.Debug.Assert(_branches != null);

            // SelectedNetworkItems holds subnetwork indices, so a directly selected subnetwork
            // ends the search at once.
            if (_nwlcursel.SelectedNetworkItems.Contains(nSubNetwork))
                return true;

            // Recursion stops at indices outside the network and at subnetworks without an output
            // branch (GetOutputBranch returns -1), which count as unselected unless listed above.
            if (nSubNetwork < _inw.NetworkItemCount)
            {
                int nOutputBranch = Common.GetOutputBranch(_branches, nSubNetwork);
                if (nOutputBranch != -1)
                {
                    BranchInformation branchInfo = _branches[nOutputBranch];
                    foreach (int nDestination in branchInfo.Destinations)
                    {
                        if (HasSelectedSuccessorSubnetworks(nDestination))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks, if the given item is selected.
        /// </summary>
        /// <param name="item">Given <see cref="INWLItem"/></param>
        /// <returns>If item is selected: true. False otherwise</returns>
        private bool IsSelected(INWLItem item)
        {
            // Items are matched by Id, not by reference; this is a linear scan over the selection
            // on every call.
            for (int i = 0; i < _nwlcursel.SelectedItems.Length; i++)
            {
                if (item.Id == _nwlcursel.SelectedItems[i].Id)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks, if some element of the given tree (or the whole tree) is selected
        /// </summary>
        /// <param name="ibt">Tree to check</param>
        /// <returns>If their are selected items in the tree: true. False otherwise</returns>
        private bool HasSelection(IBoxTree ibt)
        {
            if (ibt == null)
                return false;

            if (IsSelected(ibt))
                return true;

            // Operands are leaves, so an unselected operand holds no selection.
            if (ibt.IsOperand())
                return false;

            if (ibt is IBoxTreeBox)
            {
                IBoxTree[] tiia = (ibt as IBoxTreeBox).InputItemList;
                for (int i = 0; i < tiia.Length; i++)
                {
                    if (HasSelection(tiia[i]))
                        return true;
                }
            }
            else if (ibt is IBoxTreeAssign)
            {
                IBoxTreeAssign iba = ibt as IBoxTreeAssign;

                if (iba != null)
                {
                    if (HasSelection(iba.RValue))
                        return true;
                    // Assignment outputs are operands, so each is checked directly and not
                    // searched recursively.
                    for (int i = 0; i < iba.Outputs.List.Length; i++)
                    {
                        if (IsSelected(iba.Outputs.List[i]))
                            return true;
                    }
                }
            }
            else if (ibt is IBoxTreeDemux)
            {
                IBoxTreeDemux dm = (ibt as IBoxTreeDemux);

                System.Diagnostics.Debug.Assert(_branches != null);
                
                // A demux with an input is judged by that input; without one, its value comes from
                // the branch keyed by VarId, so the whole tree of that branch's source subnetwork
                // is searched instead.
                if (dm.Input != null)
                    return HasSelection(dm.Input);
                else
                    return HasSelection(_inw.GetTree(_branches[dm.VarId].Source));
            }
            return false;
        }

        #region IBoxTreeVisitor3-Methods
        /// <summary>
        /// An operand is cloned only when it is selected or was marked by VisitBox; otherwise
        /// _ibtLast becomes null and the parent blanks or removes that input.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            IBoxTree ibtRange = null;
            _bTopLevel = false;

            if (IsSelected(ibto) || _implicitlyAddedOperands.Contains(ibto.Id))
            {
                ibtRange = Create(ibto);
            }

            _ibtLast = ibtRange;
        }
        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] tiaInputs = ibtb.InputItemList;

            // First pass marks which inputs to keep. Example: a selected box with inputs (selected
            // A, constant operand 0, unselected subtree B) keeps A, keeps the constant and records
            // its Id, and drops B.
            bool[] bArrayInputSuccessors = new bool[tiaInputs.Length];
            int nSuccessorCount = 0;
            IBoxTree ibtRange = null;
            for (int i = 0; i < tiaInputs.Length; i++)
            {
                IBoxTree ibt = tiaInputs[i];
                if (bArrayInputSuccessors[i] = HasSelection(tiaInputs[i]))
                {                    
                    nSuccessorCount++;
                }
                else if (ibt != null && ibt.IsOperand() && IsSelected(ibtb))
                {
                    // special case operands (e.g. constant "0") 
                    // are not contained in the selection for copy or cut 
                    // => have to be added explicitely
                    bArrayInputSuccessors[i] = true;
                    nSuccessorCount++;
                    _implicitlyAddedOperands.Add(ibt.Id);
                }
            }
            // The box is cloned when it is selected itself or when a cloned parent forces it.
            if (IsSelected(ibtb) || _bForceSelection)
                ibtRange = Create(ibtb);

            if (ibtRange == null)
            {
                // An unselected box is also cloned when two or more inputs hold selections, so it
                // can join them. With one such input the box is skipped and the first clone made
                // beneath it can become the range root.
                if (nSuccessorCount > 1)
                    ibtRange = Create(ibtb);
            }

            int nStartIndex = -1, nEndIndex = -1;

            _bTopLevel = false;

            // Walking from the last input to the first keeps the lower indices valid while
            // RemoveInputItem shifts later inputs on the clone.
            for (int i = tiaInputs.Length - 1; i >= 0; i--)
            {
                if (bArrayInputSuccessors[i])
                {
                    if (nStartIndex == -1)
                        nStartIndex = nEndIndex = i;
                    else
                        nEndIndex = i;

                    bool bForceSelectionOld = _bForceSelection;
                    // Children of a cloned box are forced into the clone, so a child that only
                    // contains a selection is copied whole along the path.
                    _bForceSelection = (ibtRange != null);
                    tiaInputs[i].Visit(this);
                    _bForceSelection = bForceSelectionOld;
                    // The child's clone, possibly null, takes the same input index in the cloned
                    // box.
                    if (ibtRange != null)
                        ibtRange.SetInputTree(i, _ibtLast);
                }
                else if(ibtRange != null)
                {
                    // Ordinary Box4 inputs keep their slot, filled with an operand whose
                    // expression is empty; other boxes lose the input, which shifts the inputs
                    // after it.
                    if (ibtb is IBoxTreeBox4 && (ibtb as IBoxTreeBox4).Ordinary)
                    {
                        IBoxTreeOperand ibto = NWLEditor.GetBoxTreeOperand();
                        ibto.Operand.OperandExpr = string.Empty;
                        ibtRange.SetInputTree(i, ibto);
                    }
                    else
                        (ibtRange as IBoxTreeBox).RemoveInputItem(i);
                }
            }

            // Null when the box was not cloned, so the calling visit receives nothing for this
            // input.
            _ibtLast = ibtRange;
        }
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            IOperand[] iopArrayOutputs = ibta.Outputs.List;
            bool[] bArrayOutputSuccessors = new bool[iopArrayOutputs.Length];
            IBoxTree ibtRange = null;

            // Forced selection does not count for an assignment reached while _bTopLevel is still
            // set.
            if (IsSelected(ibta) || (_bForceSelection && !_bTopLevel))
                ibtRange = Create(ibta);

            bool bOutputSuccessors = false;

            // An unselected assignment is still cloned when some outputs are selected; the clone
            // keeps only those outputs.
            if (ibtRange == null)
            {
                for (int i = 0; i < iopArrayOutputs.Length; i++)
                    bOutputSuccessors |= bArrayOutputSuccessors[i] = IsSelected(iopArrayOutputs[i]);

                if (bOutputSuccessors)
                {
                    ibtRange = Create(ibta);

                    // Outputs are removed from the end. Example: outputs [x, y, z] with only y
                    // selected removes index 2, then index 0, leaving [y].
                    for (int i = iopArrayOutputs.Length - 1; i >= 0; i--)
                    {
                        if (!bArrayOutputSuccessors[i])
                            (ibtRange as IBoxTreeAssign).Outputs.RemoveOutputItem(i);
                    }
                }
            }

            _bTopLevel = false;

            // The right-hand side is visited only when it holds a selection; its clone, if any,
            // becomes input 0 of the cloned assignment.
            if (HasSelection(ibta.RValue))
            {
                bool bForceSelectionOld = _bForceSelection;
                _bForceSelection = (ibtRange != null);
                ibta.RValue.Visit(this);
                if (ibtRange != null && _ibtLast != null)
                    ibtRange.SetInputTree(0, _ibtLast);
                _bForceSelection = bForceSelectionOld;
            }
            else
            {
                // A cloned assignment whose right-hand side holds no selection gets an empty
                // operand as input 0.
                if (ibtRange != null)
                {
                    IBoxTreeOperand ibto = NWLEditor.GetBoxTreeOperand();
                    ibto.Operand.OperandExpr = string.Empty;
                    ibtRange.SetInputTree(0, ibto);
                }
            }

            _ibtLast = ibtRange;
        }
        #endregion


        /// <summary>
        /// Clones through ICloneable and clears the id of the clone. Parents create their clone
        /// before visiting their children, so the root recorded in _ibtRange is the outermost
        /// cloned node.
        /// </summary>
        private IBoxTree Create(IBoxTree ibt)
        {
            IBoxTree ibtClone = (ibt as ICloneable).Clone() as IBoxTree;
            ibtClone.ClearID();
            if (_ibtRange == null)
                _ibtRange = ibtClone;
            return ibtClone;
        }
        private INetwork Create(INetwork inw)
        {
            INetwork inwClone = (inw as ICloneable).Clone() as INetwork;
            while (inwClone.NetworkItemCount > 0)
            {
                inwClone.RemoveNetworkItem(0);
            }
            inwClone.Id = -1;
            return inwClone;
        }

        /// <summary>
        /// Returns the created range parent
        /// </summary>
        public IBoxTree RangeParent
        {
            get { return _ibtRangeParent; }
        }

        /// <summary>
        /// Returns the created range as <see cref="IBoxTree"/> tree
        /// </summary>
        public IBoxTree TreeRange 
        {
            get { return _ibtRange; }
        }

        /// <summary>
        /// Returns the created range as <see cref="INetwork"/> network
        /// </summary>
        public INetwork NetworkRange
        {
            get { return _inwRange; }
        }

        #region IBoxtreeVisitor2 Members

        /// <summary>
        /// A demux with an input is cloned only when its branch's source subnetwork or a later one
        /// holds a selection, and its input is then visited with forced selection. A demux without
        /// an input is cloned as it is and handed back through _ibtLast.
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            System.Diagnostics.Debug.Assert(_branches != null);
            System.Diagnostics.Debug.Assert(_nwlcursel.SelectedNetworkItems.Count > 0);

            IBoxTree ibtRange = null;
            BranchInformation branchInformation = _branches[ibtdm.VarId];
            if (ibtdm.Input != null)
            {
                if (HasSelectedSuccessorSubnetworks(branchInformation.Source))
                    ibtRange = Create(ibtdm);

                bool bForceSelectionOld = _bForceSelection;
                _bForceSelection = (ibtRange != null);
                ibtdm.Input.Visit(this);
                _bForceSelection = bForceSelectionOld;
                if (ibtRange != null && _ibtLast != null)
                    ibtRange.SetInputTree(0, _ibtLast);
            }
            else
            {
                ibtRange = Create(ibtdm);
                _ibtLast = ibtRange;
            }

        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
            // not applicable
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
            // not applicable
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            // not applicable
        }
        #endregion
    }

    /// <summary>
    /// Gives the specified range in the tree for direct (separate) actions to single items. 
    /// </summary>
    public class BoxTreeRangeSelection : IBoxTreeVisitor4
    {
        /// <summary>
        /// Stays null when no node with a selected input span is found.
        /// </summary>
        private IBoxTree _ibtRangeParent = null;
        /// <summary>
        /// Start and end input indices of the range in RangeParent; they keep the default 0 when no
        /// parent is found.
        /// </summary>
        private int _iStart;
        private int _iEnd;
        private NWLCurrentSelection _nwlcursel;

        /// <summary>
        /// Visits the selected network item's tree once; the result can then be read through
        /// RangeParent, StartIndex and EndIndex.
        /// </summary>
        public BoxTreeRangeSelection(NWLCurrentSelection nwlcursel)
        {
            _nwlcursel = nwlcursel;
            _ibtRangeParent = null;
            if (_nwlcursel.CurrentNetwork != null && _nwlcursel.WorkObject is INWLItem && !(_nwlcursel.WorkObject is INetwork))
            {
                IBoxTree ibt = _nwlcursel.CurrentNetwork.GetTree(_nwlcursel.IndexNetworkItem);
                if (ibt != null)
                    ibt.Visit(this);
            }
        }

        /// <summary>
        /// Checks if the given <see cref="IBoxTree"/> tree is selected.
        /// </summary>
        /// <param name="ibt"></param>
        /// <returns></returns>
        private bool IsSelected(IBoxTree ibt)
        {
            for (int i = 0; i < _nwlcursel.SelectedItems.Length; i++)
            {
                if (((INWLItem)ibt).Id == _nwlcursel.SelectedItems[i].Id)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the given <see cref="IBoxTree"/> tree has a selection.
        /// (In the case of an assignment, also inside the range in left operands.)
        /// </summary>
        /// <param name="ibt"></param>
        /// <returns></returns>
        private bool HasSelection(IBoxTree ibt)
        {
            if (ibt == null)
                return false;

            if (IsSelected(ibt))
                return true;

            if (ibt.IsOperand())
                return false;

            IBoxTreeBox ibtb = ibt as IBoxTreeBox;
            if (ibtb != null)
            {
                IBoxTree[] tiia = ibtb.InputItemList;
                for (int i = 0; i < tiia.Length; i++)
                {
                    if (HasSelection(tiia[i]))
                        return true;
                }
            }
            else if (ibt is IBoxTreeParallel)
            {
                // A parallel node holds a selection if its input or any of its output trees does.
                IBoxTreeParallel ibtp = ibt as IBoxTreeParallel;
                // check the input:
                if (ibtp.Input != null)
                {
                    if (HasSelection(ibtp.Input))
                        return true;
                }
                // check the outputs:
                foreach (IBoxTree ibtTree in ibtp.Trees)
                {
                    if (HasSelection(ibtTree))
                        return true;
                }
            }
            else
            {
                // Unlike RangeCreator, only the right-hand side of an assignment is searched here;
                // its outputs are not.
                IBoxTreeAssign iba = ibt as IBoxTreeAssign;
                if (iba != null)
                {
                    return HasSelection(iba.RValue);
                }
            }
            return false;
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            // not applicable
            if (IsSelected(ibto))
            {

            }
        }
        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (IsSelected(ibtb))
            {
                // not applicable
            }
            else
            {
                IBoxTree[] tiaInputs = ibtb.InputItemList;

                int nStartIndex = -1, nEndIndex = -1;

                // Finds the first and last inputs that hold a selection; inputs in between are
                // part of the span even when they hold none.
                for (int i = 0; i < tiaInputs.Length; i++)
                {
                    if (HasSelection(tiaInputs[i]))
                    {
                        if (nStartIndex == -1)
                            nStartIndex = nEndIndex = i;
                        else
                            nEndIndex = i;
                    }
                }

                if (nStartIndex != -1)
                {
                    // The box is the range parent when the selection spans two or more inputs, or
                    // when the single input is selected itself. Example: selections in inputs 1
                    // and 3 give start 1 and end 3; a nested selection only in input 2 makes the
                    // search descend into input 2.
                    if (nStartIndex != nEndIndex || IsSelected(tiaInputs[nStartIndex]))
                    {
                        this._iStart = nStartIndex;
                        this._iEnd = nEndIndex;
                        _ibtRangeParent = ibtb;
                    }
                    else if (!IsSelected(tiaInputs[nStartIndex]))
                    {
                        tiaInputs[nStartIndex].Visit(this);
                    }
                }
            }
        }
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (IsSelected(ibta))
            {
                // not applicable
            }
            else
            {
                // A selected right-hand side makes the assignment the parent with range 0 to 0; a
                // deeper selection makes the search continue inside it.
                if (IsSelected(ibta.RValue))
                {
                    _ibtRangeParent = ibta;
                    _iStart = _iEnd = 0;
                }
                else if (HasSelection(ibta.RValue))
                {
                    ibta.RValue.Visit(this);
                }
            }

        }

        /// <summary>
        /// Returns the <see cref="IBoxTree"/> range parent
        /// </summary>
        public IBoxTree RangeParent
        {
            get { return _ibtRangeParent; }
        }

        /// <summary>
        /// Returns the range's startindex
        /// </summary>
        public int StartIndex
        {
            get { return _iStart;}
        }

        /// <summary>
        /// Returns the range's endindex
        /// </summary>
        public int EndIndex
        {
            get { return _iEnd; }
        }

        #region IBoxTreeVisitor2 Members

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            // Only a demux with an input is searched; the source of an input-less demux is not
            // followed.
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
            // not applicable
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
            // not applicable
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            // The input is searched first, and the output trees only when the input gave no range
            // parent.
            if (ibtp.Input != null)
                ibtp.Input.Visit(this);

            // visit the output network items only if no range parent was found in the input
            if (_ibtRangeParent == null)
            {
                foreach (IBoxTree ibtTree in ibtp.Trees)
                {
                    ibtTree.Visit(this);
                }
            }
        }
        #endregion
    }
}
