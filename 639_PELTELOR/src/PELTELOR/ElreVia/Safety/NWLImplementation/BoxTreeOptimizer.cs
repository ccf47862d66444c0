/*
 * Inlines network items into a box tree: an operand whose upper-cased expression equals an entry
 * of the output name list is replaced by the network tree at the same index, and that network item
 * and list entry are then removed. The list and the network are shared and mutated, so list index
 * j must keep naming network item j, and removing both together keeps them aligned. Each name can
 * be consumed only once. Boxes first replace their direct operand inputs and then walk their other
 * inputs, assignments do the same for their right-hand side, and demuxes walk their input.
 */
using System;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    using PELTELOR.ElreVia.Safety.NWLObject;
    using PELTELOR.ElreVia.Utilities;

    public class BoxTreeOptimizer : IBoxTreeVisitor4
    {
        private LList<string> _outputsFB;
        private INetwork _inw;

        public BoxTreeOptimizer(LList<string> outputsFB, INetwork inw)
        {
            _outputsFB = outputsFB;
            _inw = inw;           
        }
        #region IBoxTreeVisitor Members

        public void VisitOperand(IBoxTreeOperand ibto)
        {
           
        }


        public void VisitBox(IBoxTreeBox ibtb)
        {
            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                IBoxTreeOperand rValue = ibtb.InputItemList[i] as IBoxTreeOperand;
                if (rValue != null)
                {
                    for (int j = 0; j < _outputsFB.Count; j++)
                    {
                        // Only the operand side is upper-cased, so list entries must already be
                        // upper case; operand "out1" matches entry "OUT1", but never an entry
                        // "out1".
                        if (_outputsFB[j] != null && rValue.Operand.OperandExpr != null && _outputsFB[j] == rValue.Operand.OperandExpr.ToUpperInvariant())
                        {
                            (ibtb as IBoxTreeBox6).ReplaceInput(i, _inw.GetTree(j));
                            // The tree is fetched before its item is removed, and list and network
                            // lose the same index, which keeps the later indices matched.
                            _inw.RemoveNetworkItem(j);
                            _outputsFB.RemoveAt(j);
                            // After RemoveAt the indices have shifted, so the scan for this input
                            // stops here.
                            break;
                        }
                    }
                }
            }


            // An input replaced in the first loop is read again here, so if the inlined tree is
            // not an operand it is walked too and its own operands can be inlined.
            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                IBoxTreeOperand rValue = ibtb.InputItemList[i] as IBoxTreeOperand;
                if(rValue == null && ibtb.InputItemList[i] != null)
                    ibtb.InputItemList[i].Visit(this); 
            }
                                                         
        }

        
        public void VisitAssign(IBoxTreeAssign ibta)
        {                
            IBoxTreeOperand rValue = ibta.RValue as IBoxTreeOperand;
            if (rValue != null)
            {
                for (int i = 0; i < _outputsFB.Count; i++)
                {
                    if ( _outputsFB[i] != null && rValue.Operand.OperandExpr != null && _outputsFB[i] == rValue.Operand.OperandExpr.ToUpperInvariant())
                    {
                        // The inlined tree is not walked further here, unlike trees reached
                        // through a box.
                        ibta.RValue = _inw.GetTree(i);
                        _inw.RemoveNetworkItem(i);
                        _outputsFB.RemoveAt(i);
                        break;
                    }
                }
            }
            else if (ibta.RValue != null)
            {
                ibta.RValue.Visit(this);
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
