/*
 * Locates one focused element and a set of selected elements inside a network view, using an array
 * of numeric string arguments. The constructor reads the focused network id, the focused element
 * id and the selected ids, and finds the network by id. It then either scans the network's IL
 * lines or walks each of its box trees, passing itself as the visitor. While walking, the visit
 * methods share the fields that hold the current parent, the grandparent and their indices: they
 * save them before descending and restore them on the way out, until the first match sets the
 * focus. After that the location stays fixed, but traversal goes on so that every selected item
 * can still be recorded.
 */
using System;
using System.Collections.Generic;

using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	internal class CurrentElementSelection: IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
	{
		//location of focused element
		int _iIndexCurrentNetwork = -1;
		INetwork _inw;
		IBoxTree _ibtParent = null;
		/// <summary>
		/// -1 until a location is set. It becomes 0xffff when a box instance is the focus, and the
		/// tree index when a tree root with no parent is the focus.
		/// </summary>
		int _iIndexInParent = -1;
		IBoxTree _ibtParentParent = null;
		int _iIndexInParentParent = -1;
		int _iIndexNetworkItem;
		object _objFocused = null;
		long _idFocused;
		long _lTypeFocused = -1;
		/// <summary>
		/// Parallel to the id and type arrays: slot i holds the visited item whose id equals
		/// _selectedItemsIds[i], or stays null if none matched.
		/// </summary>
		INWLItem[] _selectedItems;
		long[] _selectedItemsIds;
		long[] _selectedItemsType;
		OperandPosition _position = OperandPosition.None;
		/// <summary>
		/// True only while the branches of a parallel node are being visited.
		/// </summary>
		bool _bInParallelBranchInternal;

		internal CurrentElementSelection(string[] stSelectedElementsArgs, int iStartArgs, INWLImplementationObject implObjDisplay, bool bCloneNetwork, List<GraphicalObjectBase> gobList, bool currentSubTreeIsParallel)
		{
			// Argument layout from iStartArgs: focused network id, then focused element id, then
			// any number of selected element ids.
			System.Diagnostics.Debug.Assert(stSelectedElementsArgs.Length >= iStartArgs + 2);
			// Number of trailing selected ids. For example, six arguments with iStartArgs 1 give c
			// = 3, read from indices 3, 4 and 5.
			int c = stSelectedElementsArgs.Length - iStartArgs - 2;
			_selectedItems = new INWLItem[c];
			_selectedItemsIds = new long[c];
			_selectedItemsType = new long[c];
			for (int i = 0; i < c; i++)
			{
				// Each selected id is split into a plain id and a position type chosen via
				// gobList. Convert.ToInt64 throws on text that is not a number.
				ElementPosition.SplitId(Convert.ToInt64(stSelectedElementsArgs[i+iStartArgs+2]), out _selectedItemsIds[i], out _selectedItemsType[i], gobList, currentSubTreeIsParallel);
			}
			
			//search current element
			_inw = null;
			long idFocusedNetworkTmp = Convert.ToInt64(stSelectedElementsArgs[iStartArgs]);
			long nIdRealFocusedNetwork = -1;
			// -1 means no focused network; nothing is searched and every result keeps its default.
			if (idFocusedNetworkTmp != -1)
				nIdRealFocusedNetwork = ElementPosition.GetId(idFocusedNetworkTmp);
			if (implObjDisplay != null && nIdRealFocusedNetwork != -1)
			{
				INetwork[] al = implObjDisplay.NetworkList;
				for (int i = 0; i < al.Length; ++i)	//loop of networks
				{
					INetwork inw = al[i];
					// Networks can themselves be selected items, so every network is checked, not
					// only the focused one.
					RecordSelectedItem(inw);
					// The loop does not stop at a match, so if network ids repeat, the last
					// matching network becomes current.
					if (inw.Id == nIdRealFocusedNetwork)	// selected network found
					{
						_inw = inw;
						_iIndexCurrentNetwork = i;
					}
				}
				if (_inw != null)
				{
					// Cloning happens before the element search, so WorkObject and the parents
					// then refer to the clone's objects, while selected networks were recorded
					// from the original list.
					if (bCloneNetwork)
					{
						//work with a clone of selected network
						ICloneable cloneable = _inw as ICloneable;
						if (cloneable != null)
							_inw = cloneable.Clone() as INetwork;
						
						INetworkWithIL inwil = _inw as INetworkWithIL;
						// Marks the active language of the clone as valid: IL when IL is active,
						// FBD otherwise.
						if (inwil.ILActive)
							inwil.ILValid = true;
						else
							inwil.FBDValid = true;
					}
				}
			
				long idTemp = Convert.ToInt64(stSelectedElementsArgs[iStartArgs+1]);
				if (idTemp != -1)
				{
					// The focused id is split the same way as the selected ids. Its type drives
					// the main-connector case in VisitAssign.
					ElementPosition.SplitId(idTemp, out _idFocused, out _lTypeFocused, gobList, currentSubTreeIsParallel);
				}

				if (_iIndexCurrentNetwork != -1 && _inw != null)	//focused network found
				{
					INetworkWithIL inwil = _inw as INetworkWithIL;
					if (inwil != null && inwil.ILActive)	//in network is an active IL
					{
						// IL lines have no tree parents; only _iIndexInParent is set, to the line
						// of the focused statement or of the statement whose operand is focused.
						for (int iLine = 0; iLine < inwil.ILLineCount; ++iLine)
						{
							IILStatement ils = inwil.GetILLine(iLine);
							RecordSelectedItem(ils);
				            RecordSelectedItem(ils.Operand);
							if (_objFocused == null && ils.Id == _idFocused)
							{
								_iIndexInParent = iLine;
								_objFocused = ils;
								// Only the first match is the focus; later IL lines are still
								// walked to record selected items.
							}
                            if (_objFocused == null && ils.Operand != null && ils.Operand.Id == _idFocused)
							{
								_iIndexInParent = iLine;
								_objFocused = ils.Operand;
							}
						}
					} 
					else
					{
						//focused network the network with focused graphical language
						//search in every IBoxTree of this network
						_iIndexNetworkItem = -1;
						// _iIndexNetworkItem follows the loop until the focus is found. It ends as
						// the index of the tree holding the focus, as the last index if nothing
						// matched, or as -1 if there are no items.
						for (int iNetworkItem = 0; iNetworkItem < _inw.NetworkItemCount; ++iNetworkItem)
						{
							IBoxTree ibt = _inw.GetTree(iNetworkItem);
							if (_objFocused == null)	//element haven't be found 
							{
								_iIndexNetworkItem = iNetworkItem;
							}
							if (ibt != null)	//tree found
							{
								//Bei Offline-Kommandos, ist das Insert-Argument nicht gesetzt, es soll aber in diesem Baum gesucht werden
								bool bBehindFound = (_objFocused != null);

								// bBehindFound keeps a focus found in an earlier tree from being
								// handled as found in this one.
								if (_idFocused != -1)
									ibt.Visit(this);

								if (!bBehindFound && _objFocused != null && _ibtParent == null)
								{
									//keinen parent gefunden, index kommt von außen
									_iIndexInParent = _iIndexNetworkItem;
								}
							}
						}
					}
				}
			}  
		}
        /// <summary>
        /// Stores item in every slot whose selected id equals its id. A later item with the same id
        /// replaces an earlier one, and null items are ignored.
        /// </summary>
        private void RecordSelectedItem(INWLItem item)
        {
            if (item == null)
                return;

            for (int i = 0; i < _selectedItemsIds.Length; ++i)
            {
                if (item.Id == _selectedItemsIds[i])
                    _selectedItems[i] = item;
            }
        }
		#region implementation of IBoxTreeVisitor
		/// <summary>
		/// Checks the operand node, then its inner operand. The position becomes BoxInput only when
		/// the current parent is a box; otherwise it keeps its previous value.
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
            RecordSelectedItem(ibto);
            RecordSelectedItem(ibto.Operand);

            if (_objFocused == null && ibto != null && ibto.Id == _idFocused)	//element found and not current parent
			{
				_objFocused = ibto;
				if (_ibtParent is IBoxTreeBox)
					_position = OperandPosition.BoxInput;
                return;
			}

            if (_objFocused == null && ibto != null && ibto.Operand != null && ibto.Operand.Id == _idFocused)	//element found and not current parent
			{
				_objFocused = ibto.Operand;
				if (_ibtParent is IBoxTreeBox)
					_position = OperandPosition.BoxInput;
                return;
			}

            
           //nothing found
        }

		/// <summary>
		/// Checks the box, its instance and its outputs, then visits each input tree with this box
		/// as parent. A focus on the instance or on an output pushes the old parent one level up to
		/// the grandparent.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
		    if (ibtb == null)
		        return;

            RecordSelectedItem(ibtb);
            RecordSelectedItem(ibtb.Instance);

            if (_objFocused == null && ibtb.Id == _idFocused)	//element found and not current parent
		    {
		        _objFocused = ibtb;
		    }
            
            if (_objFocused == null && ibtb.Instance != null && ibtb.Instance.Id == _idFocused)	//element found and not current parent
		    {
		        _objFocused = ibtb.Instance;
		        // An instance has no slot index, so the old parent and index move to the
		        // grandparent fields and the index is marked with 0xffff.
		        _iIndexInParentParent = _iIndexInParent;
		        _iIndexInParent = 0xffff;//Invalid
		        _position = OperandPosition.BoxInstance;
		        
		        _ibtParentParent = _ibtParent;
		        _ibtParent = ibtb;
		    }
		    
		   
            
            //search in outputs
            IOperand[] al = ibtb.Outputs.List;
            for (int i = 0; i < al.Length; i++)
            {
                IOperand op = al[i];
                RecordSelectedItem(op);
                if (_objFocused == null && op != null && op.Id == _idFocused)	//element found and not current parent
                {
                    _objFocused = op;
                    _iIndexInParentParent = _iIndexInParent;
                    // For an output focus the index is the output's position; for example, the
                    // second output gives 1.
                    _iIndexInParent = i;
                    _ibtParentParent = _ibtParent;
                    _ibtParent = ibtb;
                    _position = OperandPosition.BoxOutput;
                }
            }

            IBoxTree[] alIBoxTree = ibtb.InputItemList;
            // The grandparent values are saved so they can be put back after the inputs if the
            // focus is not inside this box.
            IBoxTree ibtbParentParentTemp = _ibtParentParent;
            int iInParentParentTemp = _iIndexInParentParent;
            if (_objFocused == null)	//parent item found
            {
                _ibtParentParent = _ibtParent;
                _iIndexInParentParent = _iIndexInParent;
                _ibtParent = ibtb;
            }
            // For input i the parent is this box and the index is i. Once the focus is found
            // inside input i, these values stay as they are.
            for (int i = 0; i < alIBoxTree.Length; ++i)
            {
                if (_objFocused == null)	//parent item found
                {
                    _iIndexInParent = i;
                }
                alIBoxTree[i].Visit(this);
            }
            // Restores the caller's location: the parent comes back from the grandparent fields,
            // which held the caller's parent, and the grandparent comes back from the saved
            // copies.
            if (_objFocused == null)
            {
                _ibtParent = _ibtParentParent;
                _ibtParentParent = ibtbParentParentTemp;
                _iIndexInParent = _iIndexInParentParent;
                _iIndexInParentParent = iInParentParentTemp;
            }
        }

		/// <summary>
		/// When the assign's own id matches and the focused type is MainConnector, the focus is
		/// taken only after RValue has been visited. It is then RValue itself, overriding any focus
		/// found inside it, with this assign as parent, the earlier parent as grandparent and both
		/// indices 0.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
            RecordSelectedItem(ibta);
            bool bMainConnectorFound = false;
			if (_objFocused == null && ibta.Id == _idFocused)	//element found and not current parent
			{
                if (_lTypeFocused == ElementPosition.MainConnector)
                    bMainConnectorFound = true; 
                else
                    _objFocused = ibta;
			}
			
			IBoxTree ibtParentTemp = _ibtParent;
			IBoxTree ibtbParentParentTemp = _ibtParentParent;
			int iInParentParentTemp = _iIndexInParentParent;
			if (_objFocused == null)	//parent item found
			{
				_ibtParentParent = _ibtParent;
				_iIndexInParentParent = _iIndexInParent;
			}
			
			// Outputs are matched with the assign as parent and the output position as index. If
			// none matches, RValue is visited with index 0.
			IOperand[] al = ibta.Outputs.List;
            for (int i = 0; i < al.Length; ++i)
            {
                IOperand ol = al[i];
                RecordSelectedItem(ol);
                if (_objFocused == null && ol != null && ol.Id == _idFocused)	//element found and not current parent
                {
                    _objFocused = ol;
                    _iIndexInParent = i;
                    _ibtParent = ibta;
                }
            }
			if (_objFocused == null)	//parent item found
			{
			    _ibtParent = ibta;
				_iIndexInParent = 0;
			}
			
			ibta.RValue.Visit(this);
			
			if (_objFocused == null)
			{
				_ibtParent = _ibtParentParent;
				_ibtParentParent = ibtbParentParentTemp;
				_iIndexInParent = _iIndexInParentParent;
				_iIndexInParentParent = iInParentParentTemp;
			}
            
            
            if (bMainConnectorFound)
			{
                _objFocused = ibta.RValue;
                _ibtParent = ibta;
                _ibtParentParent = ibtParentTemp;
                _iIndexInParent = 0;
                _iIndexInParentParent = 0;
			}
		}
        /// <summary>
        /// The index of found network
        /// </summary>
        public int IndexCurrentNetwork
        {
            get { return _iIndexCurrentNetwork; }
        }
        /// <summary>
        /// The IBoxTree of the found network where the element was found
        /// </summary>
        public int IndexNetworkItem
        {
            get { return _iIndexNetworkItem; }
        }

        public INetwork CurrentNetwork
        {
            get { return _inw; }
		}

		public IBoxTree Parent
		{
			get { return _ibtParent; }
		}

		public IBoxTree ParentParent
		{
			get { return _ibtParentParent; }
		}

		public int IndexInParent
		{
			get { return _iIndexInParent; }
		}

		public int IndexInParentParent
		{
			get { return _iIndexInParentParent; }
		}

		public object WorkObject
		{
			get { return _objFocused; }
		}

		public long TypeOfFocusedElement
		{
			get { return _lTypeFocused; }
		}
		
        public INWLItem[] SelectedItems
        {
            get { return _selectedItems; }
        }

        public long[] TypeOfSelectedItems
        {
            get { return _selectedItemsType; }
        }

		public OperandPosition OperandPosition
		{
			get { return _position; }
		}

		/// <summary>
		/// A demux has one input tree, visited with the demux as parent and index 0. The location
		/// is restored afterwards if no focus was found.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
            RecordSelectedItem(ibtdm);
            if (_objFocused == null && ibtdm.Id == _idFocused)	//element found and not current parent
			{
				_objFocused = ibtdm;
			}

			IBoxTree ibtbParentParentTemp = _ibtParentParent;
			int iInParentParentTemp = _iIndexInParentParent;
			if (_objFocused == null)	//parent item found
			{
				_ibtParentParent = _ibtParent;
				_iIndexInParentParent = _iIndexInParent;
			}
			if (_objFocused == null)	//parent item found
			{
				_ibtParent = ibtdm;
				_iIndexInParent = 0;
			}
			if (ibtdm.Input != null)
				ibtdm.Input.Visit(this);
			if (_objFocused == null)
			{
				_ibtParent = _ibtParentParent;
				_ibtParentParent = ibtbParentParentTemp;
				_iIndexInParent = _iIndexInParentParent;
				_iIndexInParentParent = iInParentParentTemp;
			}
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
			
		}

		/// <summary>
		/// Each branch tree is visited with the parallel node as parent, the branch number as index
		/// and the caller's parent as grandparent. The Input tree is then visited with index -1,
		/// and the caller's location is restored if nothing was found.
		/// </summary>
		public void Visit(IBoxTreeParallel ibtp)
		{
			RecordSelectedItem(ibtp);
			IBoxTree ibtbParentTemp = _ibtParent;
			IBoxTree ibtbParentParentTemp = _ibtParentParent;
			int iInParentTemp = _iIndexInParent;
			int iInParentParentTemp = _iIndexInParentParent;
			_bInParallelBranchInternal = true;
			if (_objFocused == null && ibtp != null && ibtp.Id == _idFocused)	//element found and not current parent
			{
				SetFocusedObject(ibtp);
			}
			
			for (int i = 0; i < ibtp.Trees.Length; ++i)
			{
				IBoxTree ibt = ibtp.GetTree(i);
				if (_objFocused == null)	//parent item found
				{
					_ibtParent = ibtp;
					_ibtParentParent = ibtbParentTemp;
					_iIndexInParentParent = iInParentTemp;
					_iIndexInParent = i; // Within parallel branch we always need the index of the current tree, other details are not available (Flatten fun is not called for trees
					                     // within a parallel branch)
				}
				ibt.Visit(this);
			}
			
			_bInParallelBranchInternal = false;
			if (_objFocused == null)
			{
				_iIndexInParent = -1; // Reset the index as we left the parallel branch
			}
			
			if (ibtp.Input != null)
				ibtp.Input.Visit(this);
			
			if (_objFocused == null)
			{
				_ibtParent = _ibtParentParent;
				_ibtParentParent = ibtbParentParentTemp;
				_iIndexInParent = iInParentTemp;
				_iIndexInParentParent = iInParentParentTemp;
			}
		}

		/// <summary>
		/// A terminator can be the focus only when it has no input.
		/// </summary>
		public void Visit(IBoxTreeTerminator ibtt)
		{
			RecordSelectedItem(ibtt);
			if (_objFocused == null && ibtt != null && ibtt.Input == null && ibtt.Id == _idFocused)	//element found and not current parent
			{
				_objFocused = ibtt;
			}
		}
		#endregion
		
		/// <summary>
		/// Set only by SetFocusedObject, which is called only when a parallel node is the focus,
		/// right after the branch flag was set. So it is true exactly when the focus is a parallel
		/// node.
		/// </summary>
		public bool InParallelBranch { get; private set; }
		
		private void SetFocusedObject(object objectToFocus)
		{
			_objFocused = objectToFocus;
			InParallelBranch = _bInParallelBranchInternal;
		}
	}
}
