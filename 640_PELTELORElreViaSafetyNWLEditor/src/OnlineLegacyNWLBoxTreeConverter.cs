/*
 * Maps the split points, or branches, of a network. LegacyBranchExplorer builds one
 * LegacyBranchInfo per network item that has a split point. It then walks every item's box tree as
 * a visitor and records, for each branch name, where it is written (item, operand and tree), which
 * boxes or assignments read it, and which operands reference it. The fields _idNetworkItem and
 * _iNetworkItem carry the item being walked into the visit methods. LegacyBranchReferenceFinder is
 * a lighter visitor that only tracks the highest split-point index referenced by the trees a
 * caller visits with it.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	public class LegacyBranchExplorer : IBoxTreeVisitor4
	{
		private INetwork _inw;
		/// <summary>
		/// One entry per split point, in item order; null when the network has none, and BranchInfo
		/// then returns null.
		/// </summary>
		private LegacyBranchInfo[] _aebi;
		private long _idNetworkItem;
		/// <summary>
		/// Serves as the loop variable of the constructor's walk, so the visit methods know which
		/// item they are inside.
		/// </summary>
		private Int32 _iNetworkItem;

		public LegacyBranchExplorer(INetwork inw)
		{
			_inw = inw;
			Int32 iItemCount = 0;

			for (Int32 i = 0; i < _inw.NetworkItemCount; i++)
			{
				if (null != _inw.GetSplitPoint(i))
				{
					iItemCount++;
				}
			}
			if (0 != iItemCount)
			{
				_aebi = new LegacyBranchInfo[iItemCount];
				iItemCount = 0;
				for (Int32 i = 0; i < _inw.NetworkItemCount; i++)
				{
					IOperand sploi = _inw.GetSplitPoint(i);
					if (null != sploi)
					{
						_aebi[iItemCount] = new LegacyBranchInfo(sploi.OperandExpr, i);
						iItemCount++;
					}
				}

				// OK, here comes the part where we check whether the expression of the network item
				// at _inw.GetSplitPoint(i).OperandExpr is used as the destination of an assignment or
				// an other network item.
				for (_iNetworkItem = 0; _iNetworkItem < _inw.NetworkItemCount; _iNetworkItem++)
				{
					IBoxTree ibt = _inw.GetTree(_iNetworkItem);
					if (null != ibt)
					{
						_idNetworkItem = ibt.Id;
						ibt.Visit(this);
						// Check for mixed assignment
						IBoxTreeAssign ibta = ibt as IBoxTreeAssign;
						// An assignment whose right side is a bare operand, with one output naming
						// a branch, makes that branch an alias: ReplaceOperandName receives the
						// right-hand operand's expression.
						if (null != ibta && null != ibta.RValue as IBoxTreeOperand)
						{
							if (1 == ibta.Outputs.List.Length && null != ibta.Outputs.List[0] && null != ibta.Outputs.List[0].OperandExpr)
							{
								LegacyBranchInfo lsrcr = GetBranchInfoByName(ibta.Outputs.List[0].OperandExpr);
								if (null != lsrcr)
								{
									lsrcr.ReplaceOperandName = ((IBoxTreeOperand)ibta.RValue).Operand.OperandExpr;
								}
							}
						}
					}
				}
			}
		}

		public void UpdateIndexes(Int32 iNetworkItemToDelete)
		{
			// Nothing to shift if the constructor found no split points, because _aebi is then null.
			if (null == _aebi)
			{
				return;
			}
			// Example: with branches at items 2 and 5, deleting item 2 gives -1 and 4, while
			// deleting item 7 leaves both. Entries already at -1 stay there.
			for (Int32 i = 0; i < _aebi.Length; i++)
			{
				LegacyBranchInfo lbi = _aebi[i];
				// Index shifting
				if (-1 != lbi.Index)
				{
					if (iNetworkItemToDelete < lbi.Index)
					{
						lbi.Index--;
					}
					else if (iNetworkItemToDelete == lbi.Index)
					{
						lbi.Index = -1;
					}
				}
			}
		}

		/// <summary>
		/// Exact, case-sensitive match, where the first entry wins on duplicate names. It is only
		/// called while _aebi is non-null.
		/// </summary>
		private LegacyBranchInfo GetBranchInfoByName(string stName)
		{
			for (Int32 i = 0; i < _aebi.Length; i++)
			{
				if (stName == _aebi[i].Name)
				{
					return _aebi[i];
				}
			}
			return null;
		}

		#region IBoxTreeVisitor Members

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			LegacyBranchInfo lbir = GetBranchInfoByName(ibto.Operand.OperandExpr);
			if (null != lbir)
			{
				lbir.OpFrom.Add(ibto.Operand);
			}
		}

		/// <summary>
		/// Outputs that name a branch make this box the branch's source, and operand inputs that
		/// name a branch add this box as a destination. Each input is then visited, so nested boxes
		/// and operands are recorded too.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (null == ibtb)
			{
				return;
			}
			IOperand[] aiob = ibtb.Outputs.List;
			for (Int32 i = 0; i < aiob.Length; i++)
			{
				IOperand iob = aiob[i];
				if (null != iob)
				{
					LegacyBranchInfo lbir = GetBranchInfoByName(iob.OperandExpr);
					if (null != lbir)
					{
						lbir.OpTo = iob;
						lbir.BoxTreeSource = ibtb;
						lbir.SourceNetworkItemId = _idNetworkItem;
						lbir.SourceSubnetworkId = _iNetworkItem;
					}
				}
			}
			IBoxTree[] toArgs = ibtb.InputItemList;
			for (Int32 i = 0; i < toArgs.Length; i++)
			{
				if (null != (toArgs[i] as IBoxTreeOperand))
				{
					IOperand iobBranch = ((IBoxTreeOperand)toArgs[i]).Operand;
					if (null != iobBranch)
					{
						LegacyBranchInfo lbir = GetBranchInfoByName(iobBranch.OperandExpr);
						if (null != lbir)
						{
							lbir.AddDestination(_iNetworkItem, ibtb);
						}
					}
				}
				toArgs[i].Visit(this);
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			IOperand[] aiob = ibta.Outputs.List;
			for (Int32 i = 0; i < aiob.Length; i++)
			{
				IOperand iob = aiob[i];
				if (null != iob)
				{
					LegacyBranchInfo lbir = GetBranchInfoByName(iob.OperandExpr);
					if (null != lbir)
					{
						lbir.OpTo = iob;
						// With several outputs the assignment itself is the source; with one
						// output, its right side is.
						if (ibta.Outputs.List.Length > 1)
						{
							lbir.BoxTreeSource = ibta;
						}
						else
						{
							lbir.BoxTreeSource = ibta.RValue;
						}
						lbir.SourceNetworkItemId = _idNetworkItem;
						lbir.SourceSubnetworkId = _iNetworkItem;
					}
				}
			}
			if (null != (ibta.RValue as IBoxTreeOperand))
			{
				IOperand iobBranch = ((IBoxTreeOperand)ibta.RValue).Operand;
				if (null != iobBranch)
				{
					LegacyBranchInfo lbir = GetBranchInfoByName(iobBranch.OperandExpr);
					if (null != lbir)
					{
						lbir.AddDestination(_iNetworkItem, ibta);
					}
				}
			}
			// Visiting the right side lets VisitOperand add its operands to OpFrom and reach
			// nested boxes.
			ibta.RValue.Visit(this);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		internal LegacyBranchInfo[] BranchInfo
		{
			get { return _aebi; }
		}

		/// <summary>
		/// Only the demux input is walked; mux, terminator and parallel nodes record nothing.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			if (null != ibtdm.Input)
			{
				ibtdm.Input.Visit(this);
			}
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
		}

		#endregion
	}

	public class LegacyBranchReferenceFinder : IBoxTreeVisitor4
	{
		private INetwork _inw;
		private Int32 _indexHighestBranchReferenced;

		public LegacyBranchReferenceFinder(INetwork inw)
		{
			_inw = inw;
			// Stays -1 until a visited operand names a split point.
			_indexHighestBranchReferenced = -1;
		}

		/// <summary>
		/// Finds the split-point index by exact name and, as a side effect, raises the highest
		/// index seen; returns -1 when no split point has that name.
		/// </summary>
		private Int32 GetBranchIndexByName(string stName)
		{
			for (Int32 i = 0; i < _inw.NetworkItemCount; i++)
			{
				IOperand iob = _inw.GetSplitPoint(i);
				if (null != iob && stName == iob.OperandExpr)
				{
					if (_indexHighestBranchReferenced <= i)
					{
						_indexHighestBranchReferenced = i;
					}
					return i;
				}
			}
			return -1;
		}

		#region IBoxTreeVisitor Members

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			GetBranchIndexByName(ibto.Operand.OperandExpr);
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (null == ibtb)
			{
				return;
			}
			// Only box inputs and assignment right sides are walked, so outputs and the contents
			// of demux and mux nodes never count as references.
			IBoxTree[] toArgs = ibtb.InputItemList;
			for (Int32 i = 0; i < toArgs.Length; i++)
			{
				toArgs[i].Visit(this);
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			ibta.RValue.Visit(this);
		}

		internal Int32 HighestBranchIndex
		{
			get { return _indexHighestBranchReferenced; }
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
		}

		#endregion
	}
}
