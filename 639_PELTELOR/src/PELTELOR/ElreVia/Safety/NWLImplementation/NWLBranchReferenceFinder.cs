using System;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety.NWLImplementation.SafetyNwlView;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	/// <summary>
	/// Visitor that collects the ids of demux box trees per branch variable.
	/// </summary>
	public class NWLBranchReferenceFinder : IBoxTreeVisitor4
	{
		/// <summary>
		/// Member store the found BranchRefs in the specific Network
		/// </summary>
        private LDictionary<int, LList<long>> _branchRefs;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="branchRefs">Save start position of demux boxtrees found with var Index</param>
		public NWLBranchReferenceFinder( LDictionary<int, LList<long>> branchRefs )
		{
            // The dictionary is kept, not copied, so the caller's dictionary is filled in place
            // and can collect over several networks.
            _branchRefs = branchRefs;
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitOperand"/>
		/// </summary>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitBox"/>
        /// </summary>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            // Only inputs are walked; operands, muxes and terminators end the walk, so demuxes
            // below them are not collected.
            foreach (IBoxTree ibt in ibtb.InputItemList)
            {
                if (ibt != null)
                    ibt.Visit(this);
            }
        
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitAssign"/>
        /// </summary>
        public void VisitAssign(IBoxTreeAssign ibta)
		{
		    ibta.RValue.Visit(this);			
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor.VisitDemux"/>
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			// Several demux trees can share one branch variable; their ids are appended per VarId
			// in visiting order.
			if (_branchRefs.ContainsKey(ibtdm.VarId))
			{
				_branchRefs[ibtdm.VarId].Add(ibtdm.Id);
			}
			else
			{
				LList<long> boxtreeIds = new LList<long>();
				boxtreeIds.Add(ibtdm.Id);
				_branchRefs.Add(ibtdm.VarId, boxtreeIds);
			}
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);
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
		/// The found demux box tree ids per branch variable.
		/// </summary>
		public LDictionary<int, LList<long>> BranchRefs
		{
			get
			{
				return _branchRefs;
			}
		}

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.Safety.NWLObject.IBoxTreeVisitor3.Visit"/>
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp.Input != null)
                ibtp.Input.Visit(this);
        }
    }
}
