/*
 * Turns wired OR boxes back into explicit parallel branches by rewriting a box tree in place.
 * ParallelizationService keeps a TypeProvider and display mode set by Initialize, and for each
 * call it hands them to a fresh Parallelizer, which the root tree then visits. The visitor walks
 * depth first. Each visit leaves its possibly replaced node in _last so the caller can store it
 * back into the parent slot. _tree keeps the first node reached, or its replacement, as the
 * result. Initialize must run before Parallelize for the wired test to consult the TypeProvider.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject.Modification
{
    /// <summary>
    /// Contains methods to retrieve the explicit form of parallelization.
    /// "Parallelization" refers to wires that are not generated explicitly but split at
    /// diverging branches. This service "flattens" the tree so that said missing branches
    /// are explicitly added again.
    /// </summary>
    [TypeGuid("{9CD4BAED-B22A-4E11-95C7-993148CDFBDD}")]
    public sealed class ParallelizationService : IParallelizationService
    {
        /// <summary>
        /// Created in Initialize and null until then. While it is null, Parallelizer.IsWired falls
        /// back to its Ordinary and EN checks.
        /// </summary>
        private TypeProvider _typeProvider;
        private NWLDisplayMode _dm;

        #region Implementation of IParallelizationService

        public void Initialize(int projectHandle, Guid objectGuid, NWLDisplayMode displayMode)
        {
            _typeProvider = new TypeProvider();
            _typeProvider.Initialize(projectHandle, objectGuid);
            _dm = displayMode;
        }

        /// <summary>
        /// Parallelizes the specified tree.
        /// </summary>
        /// <param name="boxTree">Tree to parallelize.</param>
        /// <returns></returns>
        public IBoxTree Parallelize(IBoxTree boxTree)
        {
            // A new visitor is used per call because _tree and _last carry state through one walk.
            Parallelizer p = new Parallelizer(boxTree, _typeProvider, _dm);
            boxTree.Visit(p);
            return p.Result;
        }

        #endregion
    }

    /// <summary>
    /// Rebuilds wired ORs as explicit parallel branches.
    /// </summary>
    public class Parallelizer : IBoxTreeVisitor4
    {
        /// <summary>
        /// _tree is set by whichever visit runs first, so it ends up as the root of the rewritten
        /// tree. _last holds the result of the most recently finished visit for the parent to store
        /// back.
        /// </summary>
        private IBoxTree _tree;
        private IBoxTree _last;
        private readonly TypeProvider _typeProvider;
        private readonly NWLDisplayMode _dm;

        public Parallelizer(IBoxTree boxTree, TypeProvider typeProvider, NWLDisplayMode dm)
        {
            _typeProvider = typeProvider;
            _dm = dm;
        }

        /// <summary>
        /// Gets the resulting tree.
        /// </summary>
        public IBoxTree Result { get { return _tree; } }

        /// <summary>
        /// The OR box itself is dropped: its inputs become the branches in order, and input, which
        /// may be null, becomes the shared input through slot -1. For example, OR(c, d) with input
        /// a gives a parallel with input a and branches c and d.
        /// </summary>
        private IBoxTreeParallel CreateParallel(IBoxTreeBox ibtbOr, IBoxTree input)
        {
            IBoxTreeParallel ibtp = new BoxTreeParallel();
            ibtp.Mode = OperationMode.Parallel;
            ibtp.SetInputTree(-1, input);
            foreach (IBoxTree ibt in ibtbOr.InputItemList)
                ibtp.Append(ibt);
            return ibtp;
        }

        #region IBoxTreeVisitor Members

        /// <summary>
        /// Each branch is visited first and then the shared input, and each rewritten child is
        /// written back into the slot it came from. Only then does the parallel itself become
        /// _last.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            if (_tree == null)
                _tree = ibtp;

            int nIndex = 0;
            foreach (IBoxTree ibt in ibtp.Trees)
            {
                ibt.Visit(this);
                ibtp.Set(nIndex++, _last);
            }

            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
                ibtp.SetInputTree(-1, _last);
            }

            _last = ibtp;
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (_tree == null)
                _tree = ibtt;

            _last = ibtt;
        }

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (_tree == null)
                _tree = ibta;

            ibta.RValue.Visit(this);
            ibta.SetInputTree(0, _last);
            _last = ibta;
        }

        public void VisitBox(IBoxTreeBox ibtb)
        {
            // A wired OR is replaced outright by a new input-less parallel. That parallel is then
            // visited so its branches are rewritten too.
            if (IsWiredOr(ibtb))
            {
                IBoxTreeParallel ibtp = CreateParallel(ibtb, null);
                if (_tree == null)
                    _tree = ibtp;
                _last = ibtp;
                ibtp.Visit(this);
                return;
            }

            // For a wired AND, each wired OR input becomes a parallel whose input is everything to
            // its left.
            if (IsWiredAnd(ibtb))
            {
                // The second test on i ends the loop once moving the left inputs away has
                // shortened the list below i.
                for (int i = ibtb.InputItemList.Length - 1; i >= 0 && i < ibtb.InputItemList.Length; i--)
                {
                    IBoxTreeBox ibtbOr = ibtb.InputItemList[i] as IBoxTreeBox;
                    if (ibtbOr != null && IsWiredOr(ibtbOr))
                    {
                        IBoxTree ibtInput;
                        // The OR is the first input, so the parallel gets no input.
                        if (i == 0)
                        {
                            ibtInput = null;
                        }
                        else if (i == 1)
                        {
                            // A single left input becomes the parallel input directly and is taken
                            // out of the AND.
                            ibtInput = ibtb.InputItemList[0];
                            ibtb.RemoveInputItem(0);
                        }
                        else
                        {
                            // combine all preceding inputs into one AND
                            IBoxTreeBox ibtbAnd = new BoxTreeBox();
                            // Two or more left inputs move in order into a new non-ordinary AND,
                            // which becomes the parallel input. Removing index 0 each time takes
                            // them left to right.
                            ibtbAnd.BoxType = "AND";
                            ibtbAnd.CallType = Operator.LogicAnd;
                            ibtbAnd.Instance.OperandExpr = null;
                            (ibtbAnd as IBoxTreeBox4).Ordinary = false;
                            for (int j = 0; j < i; j++)
                            {
                                ibtbAnd.AppendInputItem(ibtb.InputItemList[0]);
                                ibtb.RemoveInputItem(0);
                            }
                            ibtInput = ibtbAnd;
                        }

                        IBoxTreeParallel ibtp = CreateParallel(ibtbOr, ibtInput);
                        // If the OR was the AND's only remaining input, the AND box is dropped and
                        // the parallel takes its place. For example, AND(a, b, OR(c, d)) becomes a
                        // parallel with input AND(a, b) and branches c and d.
                        if (ibtb.InputItemList.Length == 1)
                        {
                            if (_tree == null)
                                _tree = ibtp;
                            ibtp.Visit(this);
                            _last = ibtp;
                            return;
                        }

                        // Otherwise the OR, now at index 0, is swapped for the parallel. For
                        // example, AND(a, OR(c, d), e) becomes AND(P, e), where P has input a and
                        // branches c and d.
                        ibtb.RemoveInputItem(0);
                        ibtb.InsertInputItem(0, ibtp);
                    }
                }

                if (_tree == null)
                    _tree = ibtb;
            }
            else if (_tree == null)
            {
                _tree = ibtb;
            }

            // Every input is recursed into, and each rewritten child is stored back at its index.
            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                ibtb.InputItemList[i].Visit(this);
                ibtb.SetInputTree(i, _last);
            }

            _last = ibtb;
        }

        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (_tree == null)
                _tree = ibtdm;

            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);
                ibtdm.SetInputTree(0, _last);
            }

            _last = ibtdm;
        }

        public void VisitMux(IBoxTreeMux ibtm)
        {
            if (_tree == null)
                _tree = ibtm;

            _last = ibtm;
        }

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (_tree == null)
                _tree = ibto;

            _last = ibto;
        }

        #endregion

        private bool IsWiredOr(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
                return false;
            // Box types are compared case-insensitively after trimming, so " or " counts as OR.
            if (ibtb.BoxType.ToUpperInvariant().Trim() != "OR")
                return false;
            return IsWired(ibtb);
        }

        private bool IsWiredAnd(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
                return false;
            if (ibtb.BoxType.ToUpperInvariant().Trim() != "AND")
                return false;
            return IsWired(ibtb);
        }

        /// <summary>
        /// With a TypeProvider, the decision goes to its Wired check. Otherwise a box using EN is
        /// never wired, and any other box is wired exactly when it is not Ordinary.
        /// </summary>
        private bool IsWired(IBoxTreeBox ibtb)
        {
            if (_typeProvider != null)
                return _typeProvider.Wired(ibtb, _dm, TypeHandlingMode.PreferDeclaration, true, null);

            bool bOrdinary = (ibtb as IBoxTreeBox4).Ordinary;
            if (Common.GetEnByPropertyOrParam(ibtb))
                return false;
            return !bOrdinary;
        }
    }
}
