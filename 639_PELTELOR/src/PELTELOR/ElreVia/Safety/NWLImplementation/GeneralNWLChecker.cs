/*
 * Checks that NWL items carry unique ids. Initialize creates an empty list of seen ids. Each
 * Process overload for networks, box-tree nodes, IL statements and operands passes its item to
 * CheckId, which records new ids and clears IsCorrect on a repeat. The implementation object
 * itself is not checked. Initialize must run before any Process call, because the list is only
 * created there.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    [TypeGuid("{7B37A43D-95E4-4B29-B708-1D6F7C9FD4AB}")]
    class GeneralNWLChecker : AbstractNWLChecker
    {
        private LList<long> _ids;

        public GeneralNWLChecker()
        {
        }
        public override void Initialize(CheckingOptions options)
        {
            base.Initialize(options);
            // A fresh list on each Initialize keeps ids from an earlier run from counting as
            // duplicates.
            this._ids = new LList<long>();
        }

        private void CheckId(INWLItem item)
        {
            var bCheckDummyIds = ((Options & CheckingOptions.CheckDummyIds) > 0);

            // With CheckDummyIds set, id -1 is skipped, so any number of -1 items pass. Without
            // it, a second -1 clears IsCorrect.
            if (item.Id == -1 && bCheckDummyIds)
                return;

            if (this._ids.Contains(item.Id))
            {
                // A duplicate only clears IsCorrect. Checking goes on, and the id stays in the
                // list once.
                IsCorrect = false;
            }
            else
            {
                this._ids.Add(item.Id);
            }
        }
        protected override void Process(INWLImplementationObject impl)
        {
            //NOP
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
    }
}
