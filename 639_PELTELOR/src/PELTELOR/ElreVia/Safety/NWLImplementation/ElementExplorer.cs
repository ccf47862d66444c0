using System.Collections.Generic;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.NWLImplementation.SafetyNwlView;
using PELTELOR.ElreVia.Search;
using PELTELOR.ElreVia.SearchEngine;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    /// <summary>
    /// Visitor that finds a single box tree element in a given network.
    /// </summary>
    [TypeGuid("{21E6E786-B4B9-4959-9239-1B7FBB0297D9}")]
    public class ElementExplorer : INWLItemVisitor2, IBoxTreeVisitor4, INWLElementExplorer
	{
        /// <summary>
        /// Holds the id searched for; -1 means no id search, and the box tree walk only runs when
        /// it is not -1 or a reference search is active.
        /// </summary>
        private long _idElementToFind;

		/// <summary>
		/// Compared by reference, not by id, when _bFindByReference is set, so two items sharing an
		/// id are told apart.
		/// </summary>
		private INWLItem _itemToFind;

		// reference item(with id _idElementToFind) can have index INVALID_INDEX and _itemParent could already be on _itemParentParent
		// so we also save the reference element to get the correct parent to the found reference item
		private INWLItem _itemParent;
		private INWLItem _itemParentParent;  

		// valid indices begin at 0
		private int _iIndexInParent;
		/// <summary>
		/// Set to 0xFFFF on a box instance hit, so the grandparent index is kept here before the
		/// parent index is overwritten.
		/// </summary>
		private int _iIndexInParentParent;
		private INWLItem _itemFocused;
		private INetwork _inw;

		/// <summary>
		/// Index of the network tree holding the hit; it stops advancing once _itemFocused is set,
		/// so it keeps the tree where the hit was made.
		/// </summary>
		private int _iIndexNetworkItem;
		
		/// <summary>
		/// Never reset by Initialize; the reference overloads clear it again once their search
		/// has finished.
		/// </summary>
		private bool _bFindByReference;
        /// <summary>
        /// default c'tor
        /// </summary>
        public ElementExplorer()
		{
		}	

		/// <summary>
		/// Initializes explorer
		/// </summary>
		private void Initialize()
		{
			// Every Find overload starts here so a result from an earlier search cannot leak into
			// the next one; -1 marks an index as not set.
			_itemParent = null;
			_iIndexInParent = -1;
			_itemParentParent = null;
			_iIndexInParentParent = -1;
			_iIndexNetworkItem = -1;
			_itemFocused = null;
		}
		/// <summary>
		/// Finds an item with id
		/// </summary>
		/// <param name="idToFind">Id to find in the network</param>
		/// <param name="inw">Network in which the element should be found</param>
		/// <returns>True if item id found, otherwise false</returns>
        public bool Find(long idToFind, INetwork inw)
		{
			Initialize();
			_idElementToFind = idToFind;
			_inw = inw;

			if (_inw != null)
			{
				// if IL is shown, the IL-Lines are searched for the focused element
				// otherwise, the graphic elements are checked
				if (_inw is INetworkWithIL nwil && nwil.ILActive)
				{
					// if il is shown, we have to look if the id is represented by a il line or an operand in an il line
					for (int i = 0; i < nwil.ILLineCount; i++)
					{
						IILStatement itemIL = nwil.GetILLine(i);
						// check if the il line equals the searched element
						if (Check(itemIL))
						{
							// For an IL hit the parent stays null and the index is the IL line
							// number, not a tree index.
							_iIndexInParent = i;
							_itemFocused = itemIL;
							break; // ok we are finished!
						}
						// check if the operand of il line equals the searched element
						else if (Check(itemIL.Operand))
						{
							_iIndexInParent = i;
							_itemFocused = itemIL.Operand;
							break; // ok we are finished!
						}
					}
				}
				else
				{
					// if we have an search element id, iterate over all box tree items
					// to get the index of the element with id and its parent
					_iIndexNetworkItem = -1;
					for (int i = 0; i < _inw.NetworkItemCount; i++)
					{
						IBoxTree boxTree = _inw.GetTree(i);
						// Advances only until a hit, so after the loop it names the tree that held
						// the hit, or the last tree if nothing was found.
						if (_itemFocused == null)
							_iIndexNetworkItem = i;
						if (boxTree != null)
						{	
							bool bFocusedBefore = _itemFocused != null;
							// With no id (-1) and no reference search, the trees are never visited
							// and Find returns false.
							if (_idElementToFind != -1L || _bFindByReference)
								boxTree.Visit(this);
							// if _itemFocused was seleceted before IBoxTreeTerminator was visited and _itemParent == null
							// then _itemParent was set to parentparent element that is on index i in _inw so reset
							// items parent index to i
							if (!bFocusedBefore && _itemFocused != null && _itemParent == null)
								_iIndexInParent = _iIndexNetworkItem;
						}
					}
				}
			}		
		    return (_itemFocused != null);
        }

        /// <summary>
        /// Finds an Ibject id within a graphical network
        /// </summary>
        /// <param name="idToFind">Id of the element to find</param>
        /// <param name="implObj">Graphical object within which the element shoul be found</param>
        /// <returns>True if an element is found, else false</returns>
        public bool Find(long idToFind, INWLImplementationObject2 implObj)
        {            
            Initialize();
            // This overload only reports a hit when the found item is a network; any other found
            // item leaves _itemFocused null and returns false.
            NWLItemFinder itemFinder = new NWLItemFinder(idToFind);
            implObj.Accept(new NWLItemVisitor(itemFinder));
            if (itemFinder.Item is INetwork)
            {
                _inw = itemFinder.Item as INetwork;
                _itemFocused = _inw; // _inw is not really the element. it's just to indicate that we found something
            }
            else
            {
                // the item to find could be a none graphical item, eg. an IL Line
            }
            return (_itemFocused != null);
        }

        /// <summary>
        /// Finds a specific NWL item based on reference comparison rather than ID comparison.
        /// </summary>
        /// <param name="itemToFind">The specific NWL item to find by reference</param>
        /// <param name="inw">Network in which the element should be found</param>
        /// <returns>True if the specific item instance is found, otherwise false</returns>
        public bool Find(INWLItem itemToFind, INetwork inw)
        {
            Initialize();
            _bFindByReference = true;
            _itemToFind = itemToFind;
            // Delegates to the id overload; Check then compares by reference because
            // _bFindByReference is already set. itemToFind must not be null.
            try
            {
                return Find(_itemToFind.Id, inw);
            }
            finally
            {
                _bFindByReference = false;
            }
        }

        /// <summary>
        /// Finds a specific NWL item within a graphical object.
        /// </summary>
        /// <param name="itemToFind">The specific NWL item to find</param>
        /// <param name="implObj">Graphical object within which the element should be found</param>
        /// <returns>True if the item is found, otherwise false</returns>
        public bool Find(INWLItem itemToFind, INWLImplementationObject2 implObj)
        {
            Initialize();
            _bFindByReference = true;
            _itemToFind = itemToFind;
            try
            {
                return Find(_itemToFind.Id, implObj);
            }
            finally
            {
                _bFindByReference = false;
            }
        }

		/// <summary>
		/// Checks if an element id was specified to find and this id corresponds to the currently visited item. If found the variables
		/// that are used to compose the creation info are filled.
		/// </summary>
		/// <param name="item">
		/// NWL item to check (Box, Assign or Operand).
		/// </param>
		/// <returns>
		/// <c>true</c> When the item id is the one to find otherwise <c>false</c>.
		/// </returns>
		private bool Check(INWLItem item)
		{
			// Once an item is focused every later Check fails, so the first hit in visiting order
			// wins and later duplicates are ignored.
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

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitOperand"/>
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (Check(ibto))
			{
				_itemFocused = ibto;
			}
			else if (ibto != null && Check(ibto.Operand))
			{
				// A hit on the wrapped operand focuses the operand but keeps the current parent
				// and index of the tree operand.
				_itemFocused = ibto.Operand;
			}
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitBox"/>
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb == null)
				return;

			if (Check(ibtb))
			{
				_itemFocused = ibtb;
			}
			if (Check(ibtb.Instance))
			{
				_itemFocused = ibtb.Instance;
				_iIndexInParentParent = _iIndexInParent;
				// 0xFFFF marks the instance as a child that sits outside the normal input/output
				// indices, and the old parent moves one level up.
				_iIndexInParent = 0xFFFF;
				_itemParentParent = _itemParent;
				_itemParent = ibtb;
			}

			IOperand[] outputs = ibtb.Outputs.List;
			for (int i = 0; i < outputs.Length; ++i)
			{
				IOperand op = outputs[i];
				if (Check(op))
				{
					_itemFocused = op;
					_iIndexInParentParent = _iIndexInParent;
					// Output hits use the output position, e.g. the third output gives index 2,
					// with the box as the parent.
					_iIndexInParent = i;
					_itemParentParent = _itemParent;
					_itemParent = ibtb;
				}
			}

			IBoxTree[] inputTrees = ibtb.InputItemList;
			// we need to save the parent items and indices to restore after execution of child inputtrees.(If child inputTree has no children the _item`s must be restored, 
			//  if not not restored the correct parents of the previous input tree will not be found
			// or no item found at all)
			INWLItem itemParentPrev = _itemParentParent;
			int indexParentPrev = _iIndexInParentParent;
			// The parent chain is only shifted down while nothing is found, so a hit is never
			// overwritten on the way back.
			if (_itemFocused == null)
			{
				_itemParentParent = _itemParent;
				_iIndexInParentParent = _iIndexInParent;
				_itemParent = ibtb;
			}

			for (int i = 0; i < inputTrees.Length; i++)
			{
				if (_itemFocused == null)
					_iIndexInParent = i;
				inputTrees[i].Visit(this);				
			}
			if (_itemFocused == null)
			{
				// restore the states as we were before execution of child input trees if element is not focused
				_itemParent = _itemParentParent;
				_itemParentParent = itemParentPrev;
				_iIndexInParent = _iIndexInParentParent;
				_iIndexInParentParent = indexParentPrev;
			}
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitAssign"/>
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
		{
            if (Check(ibta))
            {
                _itemFocused = ibta;
            }
			// we need to save this elements parent for EMDX code generation
			INWLItem itemParentPrev = _itemParentParent;
			int indexParentPrev = _iIndexInParentParent;
			if(_itemFocused == null)
			{
				_itemParentParent = _itemParent;
				_iIndexInParentParent = _iIndexInParent;
			}

			IOperand[] outputs = ibta.Outputs.List;		
			for (int i = 0; i < outputs.Length; ++i)
			{
				IOperand op = outputs[i];
				if (Check(op))
				{
					_itemFocused = op;
					_iIndexInParent = i;
					_itemParent = ibta;
				}
			}
			if (_itemFocused == null)
			{	
				// we need to clear the parent process item if no child was found
				_itemParent = ibta;
				// The assign becomes the parent of its right-hand tree with index 0, since it has
				// only that one input.
				_iIndexInParent = 0;		
			}

			// Visited even after an output hit; Check then fails for everything, so the found
			// state is not changed.
			ibta.RValue.Visit(this);

			// restore the states as we were before execution of child input trees if element is not focused
			if (_itemFocused == null)
			{
				_itemParent = _itemParentParent;
				_itemParentParent = itemParentPrev;
				_iIndexInParent = _iIndexInParentParent;
				_iIndexInParentParent = indexParentPrev;
			}
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitDemux"/>
        /// </summary>
        public void VisitDemux(IBoxTreeDemux ibtdm)
		{
            if (Check(ibtdm))
            {
                _itemFocused = ibtdm;
            }
			// we need to save this elements parent for EMDX code generation
			INWLItem itemParentPrev = _itemParentParent;
			int indexParentPrev = _iIndexInParentParent;
			if(_itemFocused == null)
			{
				_itemParentParent = _itemParent;
				_iIndexInParentParent = _iIndexInParent;

				_itemParent = ibtdm;
				// A demux has a single input, so its child always has index 0.
				_iIndexInParent = 0;
			}

			if (ibtdm.Input != null)
				ibtdm.Input.Visit(this);
	
            // restore the states as we were before execution of child input trees if element is not focused
			if(_itemFocused == null)
			{
				_itemParent = _itemParentParent;
				_itemParentParent = itemParentPrev;
				_iIndexInParent = _iIndexInParentParent;
				_iIndexInParentParent = indexParentPrev;
			}
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitMux"/>
        /// </summary>
        public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.Visit"/>
		/// </summary>
		public void Visit(IBoxTreeTerminator ibtt)
		{
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.Visit"/>
		/// </summary>
		public void Visit(IBoxTreeParallel ibtp)
		{
			// All four values are saved up front because each branch overwrites the parent and
			// index, and they must be put back if nothing is found.
			INWLItem itemParentPrev = _itemParent;
			INWLItem itemParentParentPrev = _itemParentParent;
			int indexParentPrev = _iIndexInParent;
			int indexParentParentPrev = _iIndexInParentParent;
			if (Check(ibtp))
			{
				_itemFocused = ibtp;
			}

		    for (int i = 0; i < ibtp.Trees.Length; i++)
			{
				IBoxTree tree = ibtp.GetTree(i);
                if (_itemFocused == null)
                {
                    _itemParent = ibtp;
                    // Each branch is visited as a child of the parallel with the branch number as
                    // index; the grandparent is the parent from before this node.
                    _itemParentParent = itemParentPrev;
                    _iIndexInParent = i;
                }
				tree.Visit(this);
				
			}
			if (_itemFocused == null)
			{
				// BoxTreeParallel is not counted, so set _iIndexInParent to -1
				_iIndexInParent = -1;
			}
            if(ibtp.Input != null)
                ibtp.Input.Visit(this);
			if (_itemFocused == null)
			{
				// Restores the parent from before the parallel, not from before the input visit.
				_itemParent = _itemParentParent;
				_itemParentParent = itemParentParentPrev;
				_iIndexInParent = indexParentPrev;
				_iIndexInParentParent = indexParentParentPrev;
			}
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.Visit"/>
		/// </summary>
		public void Visit(INWLImplementationObject impl)
		{
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.Visit"/>
		/// </summary>
		public void Visit(INetwork inw)
		{
            //nothing to do here
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.Visit"/>
		/// </summary>
		public void Visit(IILStatement iILStatement)
		{
			//nothing to do here
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.Visit"/>
		/// </summary>
		public void Visit(IOperand iop)
		{
            //nothing to do here
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLElementExplorer.Parent"/>
        /// </summary>
        public INWLItem Parent
		{
			get { return _itemParent; }
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLElementExplorer.ParentParent"/>
        /// </summary>
        public INWLItem ParentParent
		{
			get { return _itemParentParent; }
		}

		/// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLElementExplorer.IndexInParent"/>
		/// </summary>
		public int IndexInParent
		{
			get { return _iIndexInParent; }
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLElementExplorer.IndexInParentParent"/>
        /// </summary>
        public int IndexInParentParent
		{
			get { return _iIndexInParentParent; }
		}
        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLElementExplorer.Network"/>
        /// </summary>
        public INetwork Network
		{
			get { return _inw; }
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLElementExplorer.NetworkItemIndex"/>
        /// </summary>
        public int NetworkItemIndex
		{
			get { return _iIndexNetworkItem; }
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.INWLElementExplorer.Element"/>
        /// </summary>
        public INWLItem Element
		{
			get { return _itemFocused; }
		}
	}
}
