/*
 * Groups the ids of demux nodes in a box tree by the branch variable id they carry, adding to the
 * dictionary the caller passes in, so several trees can fill one map. The walk goes through box
 * inputs, assignment right values, demux inputs and parallel inputs. Parallel branches are not
 * entered, and operands, muxes and terminators end the walk.
 */
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	public class NWLBranchReferenceFinder : IBoxTreeVisitor4
	{
		private LDictionary<int, LList<long>> _branchRefs;

		public NWLBranchReferenceFinder(LDictionary<int, LList<long>> branchRefs)
		{
			_branchRefs = branchRefs;
		}
		#region IBoxTreeVisitor3 Members

		public void VisitOperand(IBoxTreeOperand ibto)
		{
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			foreach (IBoxTree ibt in ibtb.InputItemList)
			{
				if (ibt != null)
					ibt.Visit(this);
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			// The right value is visited without a null check, so every assignment reached must
			// have one.
			ibta.RValue.Visit(this);
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			// The list for a VarId is created when it is first seen; a demux reached twice is
			// listed twice.
			if(_branchRefs.ContainsKey(ibtdm.VarId)) 
			{
				_branchRefs[ibtdm.VarId].Add(((INWLItem)ibtdm).Id);
			}
			else
			{
				LList<long> ll = new LList<long>();
				ll.Add(((INWLItem)ibtdm).Id);
				_branchRefs.Add(ibtdm.VarId, ll);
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

		public LDictionary<int, LList<long>> BranchRefs
		{
			get { return _branchRefs; }
		}
		#endregion


		#region IBoxTreeVisitor2 Members

		public void Visit(IBoxTreeParallel ibtp)
		{
			if (ibtp.Input != null)
				ibtp.Input.Visit(this);
		}

		#endregion
	}
}
