/*
 * Walks a whole box tree and strips the parameter names from function-call boxes, so their inputs
 * and outputs are matched by position. Each visit recurses into the node's inputs, parallel
 * branches, RValue or terminator input, while muxes and operands end the walk. An EN input or ENO
 * output, when present, keeps its first slot.
 */
using System;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    using _3S.ElreVia.NWLObject.PLCopenXML;
    class NWLUnnecessaryParameterNamesRemover : IBoxTreeVisitor4
    {
        #region Implementation of IBoxTreeVisitor3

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

        public void VisitOperand(IBoxTreeOperand ibto)
        {
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            // firstInput and firstOutput mark whether slot 0 holds EN or ENO and so must survive
            // the removal.
            bool firstInput = FBD.GetEnByPropertyOrParam(ibtb);
            bool firstOutput = FBD.GetEnoByPropertyOrParam(ibtb);

            // A box counts as a function call when it has a type, is not an assignment, and its
            // type scans as an identifier.
            IToken funcTok;
            // function call
            if (ibtb.BoxType != null && ibtb.CallType != Operator.Assignment &&
                ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(ibtb.BoxType, false, false, false, false).Match(TokenType.Identifier, false, out funcTok) > 0)
            {
                if (ibtb.InputParams != null)
                {
                    // Removing at the kept index repeatedly empties everything after it. For
                    // example, names EN, IN1, IN2 shrink to EN, and without EN the list empties.
                    while (ibtb.InputParams.Names.Length > (firstInput ? 1 : 0))
                    {
                        ibtb.InputParams.RemoveParam(firstInput ? 1 : 0);
                    }
                }

                if (ibtb.OutputParams != null)
                {
                    while (ibtb.OutputParams.Names.Length > (firstOutput ? 1 : 0))
                    {
                        ibtb.OutputParams.RemoveParam(firstOutput ? 1 : 0);
                    }
                    // After clearing, one unnamed output entry is added back.
                    ibtb.OutputParams.AppendParam(string.Empty, string.Empty);
                }
            }

            if (ibtb.InputItemList != null)
            {
                foreach (IBoxTree itbtb in ibtb.InputItemList)
                {
                    if (itbtb != null)
                        itbtb.Visit(this);
                }
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta.RValue != null)
            {
                ibta.RValue.Visit(this);
            }
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp == null)
                throw new ArgumentNullException("ibtp");

            if (ibtp.Input != null)
                ibtp.Input.Visit(this);

            foreach (var itb in ibtp.Trees)
                itb.Visit(this);
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (ibtt.Input != null)
                ibtt.Input.Visit(this);
        }

        #endregion
    }
}
