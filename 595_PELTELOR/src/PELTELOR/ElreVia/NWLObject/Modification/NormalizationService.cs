using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject.Modification
{
    /// <summary>
    /// Contains methods to remove implied constructs from given boxtrees.
    /// </summary>
    [TypeGuid("{41DAF0DA-81B6-43A3-A444-38759C1D06B0}")]
    public sealed class NormalizationService : INormalizationService
    {
        #region Implementation of INormalizationService

        /// <summary>
        /// Normalizes the boxtree by removing implied constructs.
        /// </summary>
        /// <param name="boxTree">BoxTree to normalize.</param>
        public IBoxTree Normalize(IBoxTree boxTree)
        {
            return NormalizeBoxTreeRec(boxTree);
        }
       
        /// <summary>
        /// Normalizes a tree recursively and may return a different node than it was given, so
        /// callers must store the result. Any node type not handled here becomes a new terminator.
        /// </summary>
        internal IBoxTree NormalizeBoxTreeRec(IBoxTree ibt)
        {
            if (ibt is IBoxTreeOperand)
                return ibt;
            if (ibt is IBoxTreeTerminator)
                return ibt;

            IBoxTreeAssign itbAssign = ibt as IBoxTreeAssign;
            if (itbAssign != null)
            {
                // Set the Rvalue.
                IBoxTree ibtInput = NormalizeBoxTreeRec(itbAssign.RValue);
                if (ibtInput != itbAssign.RValue)
                    itbAssign.RValue = ibtInput;

                return itbAssign;
            }

            IBoxTreeBox itbb = ibt as IBoxTreeBox;
            if (itbb != null)
            {
                IBoxTree[] ibtChildIn = itbb.InputItemList;

                // EN on a box counts like an ordinary box, and it blocks the collapse of nested
                // AND/OR boxes below.
                bool hasOrdinaryBox = (itbb as IBoxTreeBox4).Ordinary;
                if (Common.GetEnByPropertyOrParam(itbb))
                    hasOrdinaryBox = true;


                // Children are walked from the end, so replacing one does not shift the ones still
                // to be visited.
                int i = itbb.InputItemList.Length;   
                while (i-- > 0)
                {
                    IBoxTree ibtChild = itbb.InputItemList[i];
                    IBoxTree ibtNorm = NormalizeBoxTreeRec(ibtChild);

                    if (ibtChild != ibtNorm)
                    {
                        // The child is located again by reference, so it is not assumed to still
                        // be at index i.
                        i = Array.IndexOf(itbb.InputItemList, ibtChild); // repositioning is necessary (index decrement)!!!

                        itbb.SetInputTree(i, ibtNorm);
                        IBoxTreeBox6 ibtb6 = itbb.InputItemList[i] as IBoxTreeBox6;
                        // The parent's flags for this slot are copied onto the new child only if
                        // that child has exactly one input flag set.
                        if (ibtb6 != null && ibtb6.InputFlags.Length == 1) // InputItemList contains only those tree which have the same flags
                            Common.CopyFlags((itbb as IBoxTreeBox6).InputFlags[i], ibtb6.InputFlags[0]);
                    }
                    // keep original boxtree otherwise
                }

                string stBoxTypeUpper = itbb.BoxType.ToUpperInvariant().Trim();
                if (stBoxTypeUpper == "AND" || stBoxTypeUpper == "OR")
                {
                    // Logic boxes carry no instance expression.
                    itbb.Instance.OperandExpr = null;

                    // Remove inputless boxes.
                    for (int j = ibtChildIn.Length - 1; j >= 0; j--)
                    {
                        // An AND or OR child with no inputs is dropped. Operands are never dropped
                        // here.
                        if (!(ibtChildIn[j] is IBoxTreeOperand))
                        {
                            IBoxTreeBox ibtb = ibtChildIn[j] as IBoxTreeBox;
                            if (ibtb != null)
                            {
                                string stBoxInput = ibtb.BoxType.ToUpperInvariant().Trim();
                                if (stBoxInput == "AND" || stBoxInput == "OR")
                                {
                                    if (ibtb.InputItemList.Length == 0)
                                        itbb.RemoveInputItem(j);
                                }
                            }
                        }
                    }

                    // Collapse sub-ANDs/ORs if possible.
                    ibtChildIn = itbb.InputItemList; /* Since we have modified the
                                                        input list, get it afresh */
                    for (int j = ibtChildIn.Length - 1; j >= 0; j--)
                    {
                        IBoxTreeBox ibtb = ibtChildIn[j] as IBoxTreeBox;
                        // A child with the same operator merges into its parent only when neither
                        // box is ordinary and neither has EN. For example, AND(a, AND(b, c))
                        // becomes AND(a, b, c).
                        if (ibtb != null &&
                            (ibtb.BoxType.ToUpperInvariant().Trim() == itbb.BoxType.ToUpperInvariant().Trim()) &&
                            !hasOrdinaryBox && !Common.GetEnByPropertyOrParam(ibtb) && (ibtb as IBoxTreeBox4).Ordinary == false)
                        {
                            itbb.RemoveInputItem(j);
                            IBoxTree[] ibtTotInput = ibtb.InputItemList;
                            for (int l = 0; l < ibtTotInput.Length; l++)
                            {
                                // The grandchildren go in at the child's old slot in their
                                // original order, each with its own flags.
                                itbb.InsertInputItem(j + l, ibtTotInput[l]);
                                Common.CopyFlags((itbb as IBoxTreeBox6).InputFlags[j + l], (ibtb as IBoxTreeBox6).InputFlags[l]);
                            }
                        }
                    }
                    // Degrade to non-implicit boxtree if possible
                    if (ibtChildIn.Length == 1)
                        return ibtChildIn[0];
                    else if (ibtChildIn.Length == 0)
                    {
                        // A logic box with no inputs is left as a terminator with no input.
                        IBoxTree ibtt = new BoxTreeTerminator();
                        ibtt.SetInputTree(0, null);
                        return ibtt;
                    }
                    else if (ibtChildIn.Length == 2)
                    {
                        // The pair (terminator, operand) reduces to just the operand.
                        if (ibtChildIn[0] is IBoxTreeTerminator && ibtChildIn[1] is IBoxTreeOperand)
                            return ibtChildIn[1];
                    }
                }

                return itbb;
            }

            IBoxTreeDemux itbdm = ibt as IBoxTreeDemux;
            if (itbdm != null)
            {
                if (itbdm.Input != null)
                {
                    IBoxTree ibtInput = NormalizeBoxTreeRec(itbdm.Input);
                    itbdm.SetInputTree(0, ibtInput);
                }

                return ibt;
            }

            IBoxTreeParallel itbp = ibt as IBoxTreeParallel;
            if (itbp != null)
            {
                // Normalize each tree
                for (int i = itbp.Trees.Length - 1; i >= 0; i--)
                {
                    IBoxTree ibtTree = itbp.GetTree(i);
                    IBoxTree ibtTreeNorm = NormalizeBoxTreeRec(ibtTree);
                    // A branch that normalizes to nothing or to a terminator is removed. Walking
                    // backwards keeps the lower indices valid.
                    if (ibtTreeNorm == null || ibtTreeNorm is IBoxTreeTerminator)
                    {
                        itbp.Remove(i);
                    }
                    else
                    {
                        IBoxTreeBox ibtb = ibtTreeNorm as IBoxTreeBox;
                        if (ibtb != null && ibtb.BoxType.ToUpperInvariant().Trim() == "OR")
                        {
                            // Special case where we have trees like
                            // a
                            // or(b,
                            //    c)
                            // -> this should be flattened to / b, c and then further processed
                            ibtTreeNorm = ibtb.InputItemList[0];
                            // An OR at the head of a branch is split up: its first input stays at
                            // this branch and the rest are inserted as new sibling branches right
                            // after it.
                            for (int j = 1; j < ibtb.InputItemList.Length; j++)
                            {
                                IBoxTree ibtAdd = ibtb.InputItemList[j];
                                if (i == itbp.Trees.Length - 1)
                                    itbp.Append(ibtAdd);
                                else
                                    itbp.Insert(i + 1, ibtAdd);
                            }
                        }

                        if (ibtTreeNorm != ibtTree)
                            itbp.Set(i, ibtTreeNorm);
                    }
                }

                /* degrade all trees with empty input- or termination-lists to 
                 * the input of the parallelizer */
                IBoxTree ibtTotIn = itbp.Input;
                // A terminator or null input is stored as null. Any other input is normalized.
                IBoxTree ibtTotInNorm =
                    (ibtTotIn is IBoxTreeTerminator || ibtTotIn == null) ?
                    null : this.NormalizeBoxTreeRec(itbp.Input);
                if (ibtTotIn != ibtTotInNorm)
                    itbp.SetInputTree(0, ibtTotInNorm);

                /* If a parallel box inside a parallel box has neither an input nor a termination
                 * then just glue them together when normalizing */

                for (int i = 0; i < itbp.Trees.Length; i++)
                {
                    IBoxTree ibtChild = itbp.GetTree(i);
                    if (ibtChild is IBoxTreeParallel)
                    {
                        IBoxTreeParallel ibtpChild = ibtChild as IBoxTreeParallel;
                        // A nested parallel with no real input is spliced into the outer one. Its
                        // first tree replaces it and the others are inserted after it.
                        if (ibtpChild.Input == null || ibtpChild.Input is IBoxTreeTerminator)
                        {
                            // overwrite the parallel inside the parallel
                            itbp.Set(i, ibtpChild.Trees[0]);
                            int j = 1;
                            for (; j < ibtpChild.Trees.Length; j++)
                            {
                                IBoxTree ibtAdd = ibtpChild.Trees[j];
                                if (i + j < itbp.Trees.Length)
                                    itbp.Insert(i + j, ibtAdd);
                                else
                                    itbp.Append(ibtAdd);
                            }

                            // The loop skips past the spliced-in trees, so they are not examined
                            // again.
                            i += j - 1;
                        }
                    }
                }

                // Degrade parallel boxtree if there is only one wire
                if (itbp.Trees.Length == 1)
                    return this.DegradeSingleTreeParallel(itbp);

                return itbp;
                
            }

            // Any node type not handled above is replaced by a bare terminator.
            return new BoxTreeTerminator();
        }

        #endregion

        /// <summary>
        /// Degrades a tree of the form "a ~ b ~ c".
        /// </summary>
        /// <param name="ibtp">tree to degrade</param>
        /// <returns>a degraded tree, ready for normalization</returns>
        private IBoxTree DegradeSingleTreeParallel(IBoxTreeParallel ibtp)
        {
            // Here we have the situation x ~ ... ~ y, with only one wire.
            // Most probably this is meant to be a single wire that ~ breaks
            // into x & ... & y. So this is what we have to correct here.

            IBoxTree ibtLast = ibtp.Trees[0];
            // A missing input is replaced by a terminator with no input, so the AND built below
            // always has two operands.
            IBoxTree ibtIn = ibtp.Input;

            if (ibtIn == null)
            {
                IBoxTree ibtt = new BoxTreeTerminator();
                ibtt.SetInputTree(0, null);
                ibtIn = ibtt;
            }
            
            // Special case: We have something like [v1, v2] := x ~ ... ~ y, where
            // either x or y is actually the normal [v1, v2] case. So, we try to find
            // out where this parallel connects with the rest.
            ParallelBranchParentFinder finder = new ParallelBranchParentFinder(ibtp, 0);
            // The finder walks the first branch down through first inputs to find the node it ends
            // in and that node's nearest parent.
            IBoxTree container = finder.Parent;
            IBoxTree currentLast = finder.LastElement;

            // An operand end becomes AND(input, operand) at the parent's slot 0. A terminator end
            // takes the parallel's input directly.
            if (container is IBoxTreeBox || container is IBoxTreeAssign) // v1, v2 := x ~ ... ~ y
            {
                if (currentLast is IBoxTreeOperand)
                {
                    IBoxTreeBox ibtbAnd = new BoxTreeBox();
                    ibtbAnd.BoxType = "AND";
                    ibtbAnd.CallType = Operator.LogicAnd;
                    ibtbAnd.AppendInputItem(ibtIn);
                    ibtbAnd.AppendInputItem(currentLast);
                    container.SetInputTree(0, ibtbAnd as IBoxTree);
                }
                else if (currentLast is IBoxTreeTerminator)
                {
                    container.SetInputTree(0, ibtIn);
                }
            }
            else if (container is IBoxTreeParallel)      // [ some parallel ]      [ a parallel ]
            {
                if (currentLast is IBoxTreeOperand)
                {
                    IBoxTreeBox ibtbAnd = new BoxTreeBox();
                    ibtbAnd.BoxType = "AND";
                    ibtbAnd.CallType = Operator.LogicAnd;
                    ibtbAnd.Instance.OperandExpr = null;
                    ibtbAnd.AppendInputItem(ibtIn);
                    ibtbAnd.AppendInputItem(currentLast);
                    container.SetInputTree(0, ibtbAnd as IBoxTree);
                }
                else if (currentLast is IBoxTreeTerminator)
                {
                    container.SetInputTree(0, ibtIn);
                }
            }
            else if (container == null && currentLast is IBoxTreeOperand)
            {
                // We have the special case x ~ op, so this must be an AND

                IBoxTreeBox itbb = new BoxTreeBox();
                itbb.BoxType = "AND";
                itbb.CallType = Operator.LogicAnd;
                itbb.AppendInputItem(ibtIn);
                itbb.AppendInputItem(currentLast);
                ibtLast = itbb;
            }

            // The result goes through Normalize again, so the AND built here can merge with nested
            // ANDs.
            ibtLast = Normalize(ibtLast);
            return ibtLast;
        }
    }

    /// <summary>
    /// Records the last box, assign or parallel passed on the way down and the operand or
    /// terminator reached at the end. Demux and mux stop the walk.
    /// </summary>
    class ParallelBranchParentFinder : IBoxTreeVisitor4
    {
        private IBoxTree _ibtParent;
        private IBoxTree _ibtLastElement;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParallelBranchParentFinder"/> class.
        /// </summary>
        /// <param name="ibtp">The IBP.</param>
        public ParallelBranchParentFinder(IBoxTreeParallel ibtp, int nIndex)
        {
            if (ibtp == null)
                throw new ArgumentNullException("ibtp");
            if (nIndex >= ibtp.Trees.Length)
                throw new IndexOutOfRangeException("nIndex");

            // Throws if the index is past the end. A negative index is left to the array access.
            ibtp.Trees[nIndex].Visit(this);
        }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public IBoxTree Parent { get { return _ibtParent; } }

        /// <summary>
        /// Gets the last element.
        /// </summary>
        /// <value>The last element.</value>
        public IBoxTree LastElement { get { return _ibtLastElement; } }

        #region IBoxTreeVisitor Members

        /// <summary>
        /// Visits the specified boxtree.
        /// </summary>
        /// <param name="ibtp">The boxtree.</param>
        public void Visit(IBoxTreeParallel ibtp)
        {
            _ibtParent = ibtp;

            if (ibtp.Input != null)
                ibtp.Input.Visit(this);
        }

        /// <summary>
        /// Visits the specified boxtree.
        /// </summary>
        /// <param name="ibtt">The boxtree.</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
            _ibtLastElement = ibtt;
        }

        /// <summary>
        /// Visits the specified boxtree.
        /// </summary>
        /// <param name="ibtdm">The boxtree.</param>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
        }

        /// <summary>
        /// Visits the specified boxtree.
        /// </summary>
        /// <param name="ibtm">The boxtree.</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        /// <summary>
        /// Visits the specified boxtree.
        /// </summary>
        /// <param name="ibto">The boxtree.</param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            _ibtLastElement = ibto;
        }

        /// <summary>
        /// Visits the specified boxtree.
        /// </summary>
        /// <param name="ibtb">The boxtree.</param>
        public void VisitBox(IBoxTreeBox ibtb)
        {
            // Only the first input is followed, so the parent found is on the leftmost path.
            _ibtParent = ibtb;
            if (ibtb.InputItemList.Length > 0)
                ibtb.InputItemList[0].Visit(this);
        }
        /// <summary>
        /// Visits the specified boxtree.
        /// </summary>
        /// <param name="ibta">The boxtree.</param>
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            _ibtParent = ibta;
            ibta.RValue.Visit(this);
        }
        
        #endregion
    }
}
