/*
 * Checks that every NWL item reached by the walk carries a unique Id: each Process hook except the
 * one for the implementation object records the Id, and a repeat marks the result incorrect. Id -1
 * can be exempted through CheckingOptions.IgnoreNegativeOnesIds.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{EEF6A9E6-AC19-4CD9-A857-3AA854BBA421}")]
	class GeneralNWLChecker: AbstractNWLChecker
	{
		LList<long> _ids;

		public GeneralNWLChecker() : base() { }

		public override void Initialize(CheckingOptions options)
		{
			base.Initialize(options);
			// A fresh list per Initialize, so Ids seen in an earlier walk do not count as
			// duplicates.
			_ids = new LList<long>();
		}

		/// <summary>
		/// check the id of an INWLItem
		/// ID -1 is ignored if option 'CheckingOptions.IgnoreNegativeOnesIds' is set
		/// </summary>
		/// <param name="item">INWLItem</param>	
		void CheckId(INWLItem item)
		{
			// Example: Ids 4, 9, 4 in walk order flag the second 4; with the option set, any
			// number of items with Id -1 pass, and -1 is never recorded.
			if (item.Id == -1 && (Options & CheckingOptions.IgnoreNegativeOnesIds) > 0)
			{
				return;
			}
			else if (_ids.Contains(item.Id))
			{
				IsCorrect = false;
				return;
			}
			else
			{
				_ids.Add(item.Id);
			}
		}
		
		#region #Process
		/// <summary>
		/// The implementation object itself has no Id check.
		/// </summary>
		protected override void Process(INWLImplementationObject impl)
		{

		}
		protected override void Process(INetwork inw)
		{
			CheckId(inw);
		}
		protected override void Process(IBoxTreeTerminator ibtt)
		{
			CheckId(ibtt);
		}
		protected override void Process(IBoxTreeDemux ibtdm)
		{
			CheckId(ibtdm);
		}
		protected override void Process(IBoxTreeMux ibtm)
		{
			CheckId(ibtm);
		}
		protected override void Process(IBoxTreeOperand ibto)
		{
			CheckId(ibto);
		}
		protected override void Process(IBoxTreeBox ibtb)
		{
			CheckId(ibtb);
		}
		protected override void Process(IBoxTreeAssign ibta)
		{
			CheckId(ibta);
		}
        protected override void Process(IILStatement iILStatement)
        {
            CheckId(iILStatement);
        }
        protected override void Process(IOperand iop)
        {
            CheckId(iop);
        }
        protected override void Process(IBoxTreeParallel ibtp)
        {
            CheckId(ibtp);
        }

        #endregion
    }
}
