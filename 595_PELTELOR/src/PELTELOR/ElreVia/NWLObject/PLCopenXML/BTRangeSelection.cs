/*
 * Finds, in the box tree of the selected network item, the innermost node whose inputs hold the
 * selected items, plus the first and last input index covering them. The constructor starts the
 * visit only for a network item that is not the network itself. The visit methods go down while
 * one input alone holds a selection. They stop at the first node where several inputs hold one, or
 * where that single input is itself selected. RangeParent stays null when nothing qualifies, and
 * StartIndex and EndIndex count only when it is set.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	internal class BTRangeSelection : IBoxTreeVisitor4
	{
		private IBoxTree _ibtRangeParent;
		private int _iStart;
		private int _iEnd;
		private CurrentElementSelection _nwlcursel;

		public BTRangeSelection(CurrentElementSelection nwlcursel)
		{
			_nwlcursel = nwlcursel;
			_ibtRangeParent = null;
			// No range is searched when the work object is the network itself or is not a network
			// item; RangeParent then stays null.
			if(_nwlcursel.CurrentNetwork!=null 
				&& _nwlcursel.WorkObject is INWLItem
				&& !(_nwlcursel.WorkObject is INetwork))
			{
				IBoxTree ibt = _nwlcursel.CurrentNetwork.GetTree(_nwlcursel.IndexNetworkItem);
					if(ibt!=null)
						ibt.Visit(this);
			}
		}

		/// <summary>
		/// Every node passed here must implement INWLItem because of the cast; it is matched by Id
		/// against each selected item in turn.
		/// </summary>
		private bool IsSelected(IBoxTree ibt)
		{
			for(int i=0;i<_nwlcursel.SelectedItems.Length;i++)
			{
				if(((INWLItem)ibt).Id==_nwlcursel.SelectedItems[i].Id)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Recursively reports whether the node or anything below it through box inputs, parallel
		/// input and branches, or assignment right value is selected; operands and other node kinds
		/// end the search, and null input slots count as unselected.
		/// </summary>
		private bool HasSelection(IBoxTree ibt)
		{
			if(ibt==null)
				return false;
			else if (IsSelected(ibt))
				return true;
			else if(ibt.IsOperand())
				return false;
			else if(ibt is IBoxTreeBox)
			{
				IBoxTree[] arribt = ((IBoxTreeBox)ibt).InputItemList;
				for(int i=0;i<arribt.Length;i++)
				{
					if(HasSelection(arribt[i]))
						return true;
				}
			}
			else if(ibt is IBoxTreeParallel)
			{
				IBoxTreeParallel ibtpar = (IBoxTreeParallel)ibt;
				if (ibtpar.Input != null)
				{
					if (HasSelection(ibtpar.Input))
						return true;
				}
				foreach (IBoxTree treeChild in ibtpar.Trees)
				{
					if (HasSelection(treeChild))
						return true;
				}
			}
			else if(ibt is IBoxTreeAssign)
			{
				return HasSelection(((IBoxTreeAssign)ibt).RValue);
			}
			return false;
		}

		#region IBoxTreeVisitor3 Members

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			IsSelected(ibto);
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (ibtdm.Input != null)
				ibtdm.Input.Visit(this);
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			// A selected box is itself the selection, so the range is left to the level above.
			if (IsSelected(ibtb))
			{
				// Noting to change the _iStart, _iEnd
				return;
			}

			IBoxTree[] box = ibtb.InputItemList;
			int iSelFirst = -1;
			int iSelLast = -1;
			// Records the first and last inputs holding a selection; with selections under inputs
			// 1 and 3 the range becomes 1..3, so unselected input 2 is included.
			for (int i = 0; i < box.Length; i++)
			{
				if (HasSelection(box[i]))
				{
					if (iSelFirst == -1)
					{
						iSelFirst = iSelLast = i;
					}
					else
					{
						iSelLast = i;
					}
				}
			}
			if (iSelFirst != -1)
			{
				// The range is fixed here when two or more inputs hold selections or the single
				// one is selected itself; otherwise the search moves into that input for a tighter
				// range.
				if (iSelFirst != iSelLast || IsSelected(box[iSelFirst]))
				{
					_iStart = iSelFirst;
					_iEnd = iSelLast;
					_ibtRangeParent = ibtb;
				}
				else
				{
					// Only one sel. item
					// Noting to change the _iStart, _iEnd;
					if(!IsSelected(box[iSelFirst]))
						box[iSelFirst].Visit(this);
				}
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (IsSelected(ibta))
			{
				return;
			}
			// An assignment's right value is its only input, so a selected right value gives the
			// range 0..0 under the assignment.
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

		public IBoxTree RangeParent
		{
			get { return _ibtRangeParent; }
		}

		public int StartIndex
		{
			get { return _iStart; }
		}

		public int EndIndex
		{
			get { return _iEnd; }
		}


		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
		}
		#endregion

		#region IBoxTreeVisitor2 Members

		public void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp.Input != null)
				ibtp.Input.Visit(this);
			// A range found through the parallel input takes precedence and its branches are not
			// searched.
			if (_ibtRangeParent == null)
			{
				foreach (IBoxTree treeChild in ibtp.Trees)
				{
					treeChild.Visit(this);
				}
			}
		}

		#endregion
	}
}
