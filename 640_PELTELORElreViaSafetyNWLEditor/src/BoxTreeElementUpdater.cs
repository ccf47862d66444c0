/*
 * Walks a box tree as a visitor and copies the current texts of the tree's items into the text
 * cells displayed for them. Each cell is found in a dictionary under NWLElementPosition.Combine of
 * an item id and an element-kind constant; a key that is absent simply leaves nothing to update.
 * An id of -1 refreshes every item met, and any other id refreshes only the item with that id.
 * Boxes and assigns are descended into through their inputs and right-hand values, and demuxes
 * through their input, while muxes and terminators are passed over.
 */
using System.Diagnostics.CodeAnalysis;


using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal class BoxTreeElementUpdater : IBoxTreeVisitor2, IBoxTreeVisitor
    {
        /// <summary>
        /// Element-kind values combined with an item id to form the dictionary key of one displayed
        /// cell. A box's type text uses the same kind as an operand expression, but under the box's
        /// own id.
        /// </summary>
        private const long OperandExpression = 0L;
        private const long Comment = 123145302310912L;
        private const long Address = 158329674399744L;
        private const long SymbolComment = 140737488355328L;

        /// <summary>
        /// id names the single item to refresh, or -1 for all items; elements maps combined keys to
        /// the cells that are written into.
        /// </summary>
        public BoxTreeElementUpdater(long id, LDictionary<long, NWLTextCell> elements)
        {
            _id = id;
            _elements = elements;
        }

        /// <summary>
        /// Writes an operand's texts into whichever of its four cells exist. A null operand, such
        /// as a missing box instance, is skipped.
        /// </summary>
        void UpdateOperandElements(IOperand iop)
        {
            if (iop == null) return;
            IOperand5 iop5 = iop as IOperand5; // IOperand5.TheAdress, TheSymbolComment

            if ((_id == -1) || (_id == iop.Id))
            {
                NWLTextCell cell;
                // Every cell shown for the operand is updated: expression, comment, address and
                // symbol comment.
                if (_elements.TryGetValue(NWLElementPosition.Combine(iop.Id, OperandExpression), out cell))
                {
                    cell.Text = iop.OperandExpr;
                }
                if (_elements.TryGetValue(NWLElementPosition.Combine(iop.Id, Comment), out cell))
                {
                    cell.Text = iop.Comment;
                }
                if (_elements.TryGetValue(NWLElementPosition.Combine(iop.Id, Address), out cell))
                {
                    // Operands that also implement IOperand5 supply the address and the symbol
                    // comment through its members; all others use the IOperand ones.
                    cell.Text = iop5 != null ? iop5.TheAddress : iop.Address;
                }
                if (_elements.TryGetValue(NWLElementPosition.Combine(iop.Id, SymbolComment), out cell))
                {
                    cell.Text = iop5 != null ? iop5.TheSymbolComment : iop.SymbolComment;
                }
            }
        }
        #region IBoxTreeVisitor2 Members

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            UpdateOperandElements(ibto.Operand);
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            IBoxTree[] ibts = ibtb.InputItemList;
            // A box's outputs and instance are refreshed first, then its own type cell, and only
            // then are its inputs visited recursively with this same updater.
            IOperand[] squat = ibtb.Outputs.List;
            for (int j = 0; j < squat.Length; j++)
            {
                UpdateOperandElements(squat[j]);
            }
            UpdateOperandElements(ibtb.Instance);
            if ((_id == -1) || (_id == ibtb.Id))
            {
                NWLTextCell cell;
                if (_elements.TryGetValue(NWLElementPosition.Combine(ibtb.Id, OperandExpression), out cell))
                {
                    cell.Text = ibtb.BoxType;
                }
            }
            for (int j = 0; j < ibts.Length; ++j)
            {
                ibts[j].Visit(this);
            }
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            IOperand[] squat = ibta.Outputs.List;
            for (int j = 0; j < squat.Length; j++)
            {
                UpdateOperandElements(squat[j]);
            }
            // Only the outputs and the right-hand value of an assign are refreshed; the assign
            // node itself has no cell written here.
            ibta.RValue.Visit(this);
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm.Input != null) ibtdm.Input.Visit(this);
        }

        /// <summary>
        /// Muxes and terminators are left unchanged and are not descended into.
        /// </summary>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
        }

        #endregion
        #region Fields
        private long _id;
        LDictionary<long, NWLTextCell> _elements;
        #endregion
    }
}
