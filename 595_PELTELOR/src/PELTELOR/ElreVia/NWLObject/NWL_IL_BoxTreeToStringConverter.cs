/*
 * Provides visitors over network-language box trees. BoxTreeDependencyChecker reports whether any
 * reachable operand names an intermediate result. BoxTreeOptimizer folds trees, identified by
 * output name, into the places that read those outputs. ElementExplorer locates an element by id
 * or by reference and records its parent, grandparent and their indices. NWLBranchReferenceFinder
 * collects demux ids per variable. Each visitor descends through box inputs, assignment right
 * values and demux inputs, while mux and terminator nodes end the walk. ElementExplorer keeps its
 * results in fields that every Find resets, so they reflect only the last call.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    #region BoxTree Helper-Klassen

    #region BoxTreeDependencyChecker

    /// <summary>
    /// Walks a tree and raises a flag when an operand names an intermediate result. The flag is
    /// never reset, so reusing one instance across several trees reports whether any of them used
    /// one.
    /// </summary>
    public class BoxTreeDependencyChecker : IBoxTreeVisitor4
    {
        private bool _bUseIntermediateResults;

        public BoxTreeDependencyChecker()
        {
            _bUseIntermediateResults = false;

        }
        #region IBoxTreeVisitor4 Members

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (ibto.Operand.OperandExpr != null)
            {
                string operandStr = ibto.Operand.OperandExpr;

                if (operandStr != null)
                {
                    // The pattern is an underscore, a letter and a digit, as Network.SetStatement
                    // names an intermediate result. For example, "_a1" and "_a1x" match, "_ab1"
                    // does not.
                    if (operandStr.Length >= 3 && operandStr[0] == '_')
                    {
                        // Only ASCII letters pass; a letter outside A-Z and a-z in the second
                        // position leaves the flag unchanged.
                        if (((operandStr[1] >= 'A' && operandStr[1] <= 'Z') || (operandStr[1] >= 'a' && operandStr[1] <= 'z')))
                        {
                            if (operandStr[2] >= '0' && operandStr[2] <= '9') // IR von FBD-Graph
                            {
                                _bUseIntermediateResults = true; // nur wenn man diese kennt, kann man danach suchen
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the box's inputs are searched; its outputs and instance are not examined, and null
        /// inputs are skipped.
        /// </summary>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] items = ibtb.InputItemList;
            for (int i = 0; i < items.Length; i++)
                if (items[i] != null)
                    items[i].Visit(this);
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta.RValue != null)
                ibta.RValue.Visit(this);
        }

        /// <summary>
        /// True once any visited operand matched the pattern; read it after visiting.
        /// </summary>
        public bool UseIntermediateResults
        {
            get { return _bUseIntermediateResults; }
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
        }

        /// <summary>
        /// Mux, terminator and parallel nodes are not descended, so operands below them never set
        /// the flag.
        /// </summary>
        public void VisitMux(IBoxTreeMux ibtm)
        { }

        public void Visit(IBoxTreeTerminator ibtt)
        { }

        public void Visit(IBoxTreeParallel ibtp)
        { }

        #endregion

    }

    #endregion

    #region BoxTreeOptimizer

    /// <summary>
    /// Folds trees into their readers. Entry j of the output-name list must correspond to tree j of
    /// the network, because a match at index j fetches GetTree(j) and then removes both network
    /// item j and list entry j. Removing both at the same index keeps the two sequences aligned for
    /// later matches.
    /// </summary>
    public class BoxTreeOptimizer : IBoxTreeVisitor4
    {
        private LList<string> _outputsFB;
        private INetwork _inw;

        public BoxTreeOptimizer(LList<string> outputsFB, INetwork inw)
        {
            // The list is the caller's instance and is shortened in place as matches are consumed.
            _outputsFB = outputsFB;
            _inw = inw;
        }

        #region IBoxTreeVisitor4 Members
        public void VisitOperand(IBoxTreeOperand ibto)
        {
        }

        /// <summary>
        /// The first loop replaces each operand input whose upper-cased expression equals a listed
        /// name, and only the first equal entry is used. Example: input operand "fb1.q" becomes
        /// "FB1.Q", which equals entry 2; the input becomes GetTree(2), then network item 2 and
        /// entry 2 are removed.
        /// </summary>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            // replace input: FB with FB
            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                IBoxTreeOperand ibto = ibtb.InputItemList[i] as IBoxTreeOperand;
                if (ibto != null)
                {
                    for (int j = 0; j < _outputsFB.Count; j++)
                    {
                        // The operand is upper-cased before comparing, so the entries in
                        // _outputsFB must already be upper case to match.
                        if (_outputsFB[j] != null && ibto.Operand.OperandExpr != null && _outputsFB[j] == ibto.Operand.OperandExpr.ToUpperInvariant())
                        {
                            (ibtb as IBoxTreeBox6).ReplaceInput(i, _inw.GetTree(j));
                            // The tree must be fetched before its network item is removed. The
                            // list entry is then removed at the same index so that later indices
                            // still line up.
                            _inw.RemoveNetworkItem(j); // callList == 0, Auto-Löschung erfolgt
                            _outputsFB.RemoveAt(j);
                            break;
                        }
                    }
                }
            }

            // The second loop descends into every non-operand input, including trees just
            // substituted, so their own operand inputs can be folded in turn.
            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                if (!(ibtb.InputItemList[i] is IBoxTreeOperand) && ibtb.InputItemList[i] != null) // wenn operand, dann nix mehr tun
                    ibtb.InputItemList[i].Visit(this);
            }
        }

        /// <summary>
        /// An operand right value is replaced by the matching tree and the method returns without
        /// visiting that new tree. Any other right value is descended.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            IBoxTreeOperand ibto = ibta.RValue as IBoxTreeOperand;
            if (ibto != null)
            {
                // replace input: operand with FB
                for (int i = 0; i < _outputsFB.Count; i++)
                {
                    // Same upper-case comparison as in VisitBox; entries must already be upper
                    // case to match.
                    if (_outputsFB[i] != null && ibto.Operand.OperandExpr != null && _outputsFB[i] == ibto.Operand.OperandExpr.ToUpperInvariant())
                    {
                        ibta.RValue = _inw.GetTree(i);
                        _inw.RemoveNetworkItem(i); // callList == 0, Auto-Löschung erfolgt
                        _outputsFB.RemoveAt(i);
                        break;
                    }
                }

                return;
            }

            if (ibta.RValue != null)
                ibta.RValue.Visit(this);
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
        }

        public void VisitMux(IBoxTreeMux ibtm)
        { }

        public void Visit(IBoxTreeTerminator ibtt)
        { }

        public void Visit(IBoxTreeParallel ibtp)
        { }
        #endregion
    }

    #endregion

    #region Tree Explorer

    /// <summary>
    /// Used to find elements in a netork
    /// </summary>
    [TypeGuid("{16114A4A-45CC-4888-A6E3-858C45812C30}")]
    public class ElementExplorer : INWLElementExplorer
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public ElementExplorer()
        {
        }

        #region Public Members
        /// <summary>
        /// Resets everything a previous Find left behind except _bFindByReference and _itemToFind;
        /// the reference searches clear _bFindByReference again once they are done.
        /// </summary>
        private void Initialize()
        {
            _itemParent = null;
            _iIndexInParent = -1;
            _itemParentParent = null;
            _iIndexInParentParent = -1;
            _iIndexNetworkItem = -1;
            _itemFocused = null;
        }

        /// <summary>
        /// Findet das Element mit der ID 'lId' im NWL-Netowork 'inw'
        /// </summary>
        /// <param name="idToFind">Element ID to find</param>
        /// <param name="inw">Network to search in</param>
        /// <returns>True if the element was found</returns>
        public bool Find(long idToFind, INetwork inw)
        {
            Initialize();

            // The id is stored even for reference searches, where Check ignores it.
            _idElementToFind = idToFind;
            _inw = inw;

            if (_inw != null)
            {
                // IL-Code
                INetworkWithIL inwil = _inw as INetworkWithIL;
                // In IL mode each line is checked before its operand, and the line index becomes
                // IndexInParent. No parent item is set, and NetworkItemIndex stays -1.
                if (inwil != null && inwil.ILActive)
                {
                    for (int i = 0; i < inwil.ILLineCount; i++)
                    {
                        IILStatement line = inwil.GetILLine(i);
                        if (Check(line))
                        {
                            _iIndexInParent = i;
                            _itemFocused = line;
                            break;
                        }
                        else if (Check(line.Operand))
                        {
                            _iIndexInParent = i;
                            _itemFocused = line.Operand;
                            break;
                        }
                    }
                }
                else
                {
                    // In graphic mode the index follows the loop until the element is found and
                    // then freezes at the network item that holds it. Example: with four items and
                    // the element in item 2, NetworkItemIndex stays 2 although items 3 and 4 are
                    // still visited.
                    _iIndexNetworkItem = -1;
                    for (int i = 0; i < _inw.NetworkItemCount; i++)
                    {
                        IBoxTree ibt = _inw.GetTree(i);
                        if (_itemFocused == null)
                        {
                            _iIndexNetworkItem = i;
                        }

                        if (ibt != null)
                        {
                            // if we found the searched item (_itemFocused = found item) the items before are siblings
                            bool itemFoundBeson = (_itemFocused != null);

                            // An id of -1 skips all trees unless a reference search is active, so
                            // Find(-1, network) on a graphic network returns false.
                            if (_idElementToFind != -1 || _bFindByReference)
                                ibt.Visit(this);

                            // When the element is the root of a network item, no parent was
                            // recorded, so IndexInParent takes the network item index.
                            if (!itemFoundBeson && _itemFocused != null && _itemParent == null)
                                _iIndexInParent = _iIndexNetworkItem;
                        }
                    }
                }
            }
            return _itemFocused != null;
        }

        /// <summary>
        /// Findet das Element mit der ID 'lId' in der NWL-Implementierung 'INWLImplementationObject'
        /// </summary>
        /// <param name="idToFind">Element ID to find</param>
        /// <param name="implObj">ImplementationObject to search in</param>
        /// <returns>True if the element was found</returns>
        public bool Find(long idToFind, INWLImplementationObject2 implObj)
        {
            // The search runs through NWLItemFinder over the whole implementation, and only a
            // network counts as a hit. Any other found item returns false, and all parent and
            // index fields keep their reset values.
            Initialize();

            NWLItemFinder finder = new NWLItemFinder(idToFind);
            implObj.Accept(new NWLItemVisitor(finder));
            if (finder.Item is INetwork)
            {
                _inw = finder.Item as INetwork;
                _itemFocused = _inw;
            }
            return _itemFocused != null;
        }

        /// <summary>
        /// Findet das Element über die Referenz 'itemToFind' im <param name="inw">NWL-Network</param>
        /// </summary>
        /// <param name="itemToFind">Element to find</param>
        /// <param name="inw">Network to search in</param>
        /// <returns></returns>
        public bool Find(INWLItem itemToFind, INetwork inw)
        {
            Initialize();
            // Switches Check to reference comparison for the duration of the inner Find; finally
            // clears the switch even if the search throws.
            _bFindByReference = true;
            _itemToFind = itemToFind;

            try
            {
                // The item's id is forwarded. In graphic mode the reference flag also lets trees
                // be visited when that id is -1.
                return Find(_itemToFind.Id, inw);
            }
            finally
            {
                _bFindByReference = false;
            }
        }

        /// <summary>
        /// Findet das Element über die Referenz 'itemToFind' im <param name="implObj">NWL-Implementierung</param>
        /// </summary>
        /// <param name="itemToFind">Element to find</param>
        /// <param name="implObj">ImplementationObject to search in</param>
        /// <returns></returns>
        public bool Find(INWLItem itemToFind, INWLImplementationObject2 implObj)
        {
            Initialize();
            _bFindByReference = true;
            _itemToFind = itemToFind;

            try
            {
                // The implementation overload searches by the item's id through NWLItemFinder; the
                // reference flag is set only around the call.
                return Find(_itemToFind.Id, implObj);
            }
            finally
            {
                _bFindByReference = false;
            }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Element id to match when no reference search is active.
        /// </summary>
        private long _idElementToFind;
        private INWLItem _itemToFind;
        private INWLItem _itemParent;
        private INWLItem _itemParentParent;
        /// <summary>
        /// Index of the element in its parent: an input or output position, 0xFFFF when the element
        /// is a box instance, -1 when unknown.
        /// </summary>
        private int _iIndexInParent;
        private int _iIndexInParentParent;
        /// <summary>
        /// Null until a match; once set, Check refuses everything else, so the first match in
        /// visiting order wins.
        /// </summary>
        private INWLItem _itemFocused;
        private INetwork _inw;
        private int _iIndexNetworkItem;
        private bool _bFindByReference;

        /// <summary>
        /// Matches by reference or by id depending on the search mode. Nothing matches once an
        /// element has been found, and a null item never matches.
        /// </summary>
        private bool Check(INWLItem item)
        {
            if (_itemFocused == null)
            {
                if (_bFindByReference)
                {
                    if (item != null && item == _itemToFind)
                        return true;
                }
                else
                {
                    if (item != null && item.Id == _idElementToFind)
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region INWLElementExplorer Members
        #region IBoxTreeVisitor2 Members

        /// <summary>
        /// The tree node is checked before the operand it wraps, so a node whose own id matches
        /// takes precedence.
        /// </summary>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (Check(ibto))
            {
                _itemFocused = ibto;
            }
            else if (ibto != null)
            {
                if (Check(ibto.Operand))
                {
                    _itemFocused = ibto.Operand;
                }
            }
        }

        /// <summary>
        /// Checks the box itself, then its instance, then its outputs, and then descends into its
        /// inputs. An instance hit records index 0xFFFF, and an output hit records the output's
        /// position; both make the box the parent and shift the previous parent to grandparent.
        /// </summary>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
            {
                return;
            }
            if (Check(ibtb))
            {
                _itemFocused = ibtb;
            }
            if (Check(ibtb.Instance))
            {
                _itemFocused = ibtb.Instance;
                _iIndexInParentParent = _iIndexInParent;
                _iIndexInParent = 0xFFFF;
                _itemParentParent = _itemParent;
                _itemParent = ibtb;
            }
            IOperand[] inpsOut = ibtb.Outputs.List;
            for (int i = 0; i < inpsOut.Length; i++)
            {
                IOperand iop = inpsOut[i];
                if (Check(iop))
                {
                    _itemFocused = iop;
                    _iIndexInParentParent = _iIndexInParent;
                    _iIndexInParent = i;
                    _itemParentParent = _itemParent;
                    _itemParent = ibtb;
                }
            }

            IBoxTree[] inpsIn = ibtb.InputItemList;
            // The current grandparent is saved so it can be restored after the inputs if nothing
            // is found below this box.
            INWLItem itemParPar = _itemParentParent;
            int iIndexParPar = _iIndexInParentParent;
            // The box becomes the parent of its inputs for the search below; this push is skipped
            // when the box itself or one of its parts already matched.
            if (_itemFocused == null)
            {
                _itemParentParent = _itemParent;
                _iIndexInParentParent = _iIndexInParent;
                _itemParent = ibtb;
            }

            // IndexInParent tracks the input position only while unfound. Example: a box B whose
            // input 1 holds the match ends with Parent B, IndexInParent 1, and ParentParent set to
            // B's own parent.
            for (int i = 0; i < inpsIn.Length; i++)
            {
                if (_itemFocused == null)
                {
                    _iIndexInParent = i;
                }
                inpsIn[i].Visit(this);
            }

            // Nothing found below: the saved parent and grandparent are restored so siblings see
            // the caller's context.
            if (_itemFocused == null)
            {
                _itemParent = _itemParentParent;
                _itemParentParent = itemParPar;
                _iIndexInParent = _iIndexInParentParent;
                _iIndexInParentParent = iIndexParPar;
            }

        }

        /// <summary>
        /// An output hit makes the assignment the parent at that output's index. Otherwise the
        /// assignment becomes the parent of its right value at index 0, and the previous state is
        /// restored if the right value holds no match.
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (Check(ibta))
            {
                _itemFocused = ibta;
            }

            INWLItem nwlParPar = _itemParentParent;
            int iIndexParPar = _iIndexInParentParent;

            if (_itemFocused == null)
            {
                _itemParentParent = _itemParent;
                _iIndexInParentParent = _iIndexInParent;
            }

            IOperand[] inpsOut = ibta.Outputs.List;

            for (int i = 0; i < inpsOut.Length; i++)
            {
                IOperand iop = inpsOut[i];
                if (Check(iop))
                {
                    _itemFocused = iop;
                    _iIndexInParent = i;
                    _itemParent = ibta;
                }
            }

            if (_itemFocused == null)
            {
                _itemParent = ibta;
                _iIndexInParent = 0;
            }

            ibta.RValue.Visit(this);

            if (_itemFocused == null)
            {
                _itemParent = _itemParentParent;
                _itemParentParent = nwlParPar;
                _iIndexInParent = _iIndexInParentParent;
                _iIndexInParentParent = iIndexParPar;
            }
        }

        /// <summary>
        /// The demux becomes the parent of its input at index 0. Parent state is restored
        /// afterwards if the input holds no match.
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (Check(ibtdm))
            {
                _itemFocused = ibtdm;
            }

            INWLItem nwlparPar = _itemParentParent;
            int iIndexParPar = _iIndexInParentParent;

            if (_itemFocused == null)
            {
                _itemParentParent = _itemParent;
                _iIndexInParentParent = _iIndexInParent;
                _itemParent = ibtdm;
                _iIndexInParent = 0;
            }

            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);

            if (_itemFocused == null)
            {
                _itemParent = _itemParentParent;
                _itemParentParent = nwlparPar;
                _iIndexInParent = _iIndexInParentParent;
                _iIndexInParentParent = iIndexParPar;
            }
        }

        public void VisitMux(IBoxTreeMux ibtm)
        { }

        public void Visit(IBoxTreeTerminator ibtt)
        { }

        /// <summary>
        /// Each branch is searched with the parallel node as parent and the branch index as
        /// IndexInParent. The common input is then searched with index -1, and the saved state is
        /// restored when nothing is found.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            INWLItem itemParOld = _itemParent;
            INWLItem itemParParOld = _itemParentParent;
            int iInPar = _iIndexInParent;
            int iInParPar = _iIndexInParentParent;

            if (Check(ibtp))
            {
                _itemFocused = ibtp;
            }

            for (int i = 0; i < ibtp.Trees.Length; i++)
            {
                IBoxTree bt = ibtp.GetTree(i);

                if (_itemFocused == null)
                {
                    _itemParent = ibtp;
                    _itemParentParent = itemParOld;
                    _iIndexInParent = i;
                }

                bt.Visit(this);
            }

            if (_itemFocused == null)
            {
                _iIndexInParent = -1;
            }

            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }

            if (_itemFocused == null)
            {
                _itemParent = _itemParentParent;
                _itemParentParent = itemParParOld;
                _iIndexInParent = iInPar;
                _iIndexInParentParent = iInParPar;
            }
        }


        #region INWLElementExplorer Members

        /// <summary>
        /// Gets the parent of the last find operation
        /// </summary>
        public INWLItem Parent
        {
            // Meaningful only after a Find that returned true; otherwise it holds the reset value
            // or whatever the walk left behind.
            get { return _itemParent; }
        }

        /// <summary>
        /// Gets the parent's parent of the last find operation
        /// </summary>
        public INWLItem ParentParent
        {
            get { return _itemParentParent; }
        }

        /// <summary>
        /// Gets the index of the element in its parent of the last find operation
        /// </summary>
        public int IndexInParent
        {
            get { return _iIndexInParent; }
        }

        /// <summary>
        /// Gets the index of the parent in its parent of the last find operation
        /// </summary>
        public int IndexInParentParent
        {
            get { return _iIndexInParentParent; }
        }

        /// <summary>
        /// Gets the netowrk that was found by the last find operation
        /// </summary>
        public INetwork Network
        {
            // Set by both Find overloads; in the implementation overload it is the found network
            // itself.
            get { return _inw; }
        }

        /// <summary>
        /// Gets the index of the item in the network in which the element was found by the last find operation
        /// </summary>
        public int NetworkItemIndex
        {
            // Stays -1 for IL networks and for searches through an implementation object.
            get { return _iIndexNetworkItem; }
        }

        /// <summary>
        /// Gets the element found by the last find operation
        /// </summary>
        public INWLItem Element
        {
            // Null when the last Find failed.
            get { return _itemFocused; }
        }
        #endregion




        #endregion

        #region INWLItemVisitor2 Members

        /// <summary>
        /// These visits are no-ops; the explorer searches only box trees and IL lines.
        /// </summary>
        public void Visit(INWLImplementationObject impl)
        { }

        public void Visit(INetwork inw)
        { }

        public void Visit(IILStatement iILStatement)
        { }

        public void Visit(IOperand iop)
        { }
        #endregion

        #endregion

    }

    #endregion

    #region IReferenceFinder

    /// <summary>
    /// Used to find branch references in a network
    /// </summary>
    public class NWLBranchReferenceFinder : IBoxTreeVisitor4
    {
        /// <summary>
        /// Maps a demux variable id to the ids of the demux nodes that use it. The dictionary is
        /// supplied by the caller, filled in place and returned unchanged by BranchRefs.
        /// </summary>
        private LDictionary<int, LList<long>> _branchRefs;
        /// <summary>
        /// Constructor
        /// </summary>
        public NWLBranchReferenceFinder(PELTELOR.ElreVia.Utilities.LDictionary<int, PELTELOR.ElreVia.Utilities.LList<long>> branchRefs)
        {
            _branchRefs = branchRefs;
        }



        #region IBoxTreeVisitor2 Members

        public void VisitOperand(IBoxTreeOperand ibto)
        {
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            foreach (IBoxTree box in ibtb.InputItemList)
            {
                if (box != null)
                {
                    box.Visit(this);
                }
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            ibta.RValue.Visit(this);
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            // Appends to an existing list, so visiting the same tree twice records its ids twice.
            // Example: demuxes 10 and 12 on variable 5 give {5: [10, 12]}.
            if (_branchRefs.ContainsKey(ibtdm.VarId))
                _branchRefs[ibtdm.VarId].Add(ibtdm.Id);
            else
            {
                LList<long> taRefs = new LList<long>();
                taRefs.Add(ibtdm.Id);
                _branchRefs.Add(ibtdm.VarId, taRefs);
            }

            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
        }

        public PELTELOR.ElreVia.Utilities.LDictionary<int, PELTELOR.ElreVia.Utilities.LList<long>> BranchRefs
        {
            get
            {
                return _branchRefs;
            }
        }
        #endregion



        /// <summary>
        /// Only the parallel node's common input is descended; its branch trees are not visited.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp.Input != null)
                ibtp.Input.Visit(this);
        }

    }

    #endregion

    #endregion

}
