/*
 * Walks a box tree as a visitor and records whether any operand expression has the shape of an
 * intermediate-result name: an underscore, then an ASCII letter, then a digit. Boxes, assignments
 * and demuxes pass the walk on to their inputs or right-hand side, while muxes, terminators and
 * parallels are not descended into. The flag is only ever set to true, so one instance collects
 * results across every tree it visits, and UseIntermediateResults should be read after the visits.
 */
using System;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    using PELTELOR.ElreVia.Safety.NWLObject;

    public class BoxTreeDependencyChecker : IBoxTreeVisitor4
    {
        /// <summary>
        /// Stays true once any matching operand has been seen; nothing in this class resets it.
        /// </summary>
        bool _bUseIntermediateResults;

        public BoxTreeDependencyChecker()
        {
           _bUseIntermediateResults = false;
        }
        #region IBoxTreeVisitor Members

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (ibto.Operand.OperandExpr != null)
            {
                String sWork = (String)ibto.Operand.OperandExpr;

                //
                // The expression starts with an underscore, a letter and a digit, e.g. _rA00 or _I0
                if (sWork != null                           &&
                    sWork.Length >= 3                       &&
                    sWork[0] == '_'                         && // an underscore
                    (( sWork[1] >= 'A' && sWork[1] <= 'Z' ) || // an upper case letter
                     ( sWork[1] >= 'a' && sWork[1] <= 'z' ))&& // or a lower case letter
                    sWork[2] >= '0'                         &&
                    sWork[2] <= '9' )
			    {
                    // "_I0" matches; "_ab" fails at the digit check and "_1" is too short, so
                    // neither sets the flag.
                    _bUseIntermediateResults = true;
                }

               
            }
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] ai = ibtb.InputItemList;

            foreach (IBoxTree pbt in ai)
            {
                // Null inputs are skipped, so a box with empty slots is still walked safely.
                if (pbt != null)
                    pbt.Visit(this);
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta.RValue != null)
                ibta.RValue.Visit(this);
        }

        public bool UseIntermediateResults
        {
            get
            {
                return _bUseIntermediateResults;
            }
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);
            }
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {

        }

        #endregion

        #region IBoxTreeVisitor2 Members

        public void Visit(IBoxTreeTerminator ibtt)
        {

        }

        public void Visit(IBoxTreeParallel ibtp)
        {

        }

        #endregion

    }
}
