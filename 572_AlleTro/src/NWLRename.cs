/*
 * Visitor that walks a network-list implementation and replaces an old base name with a new one.
 * The replacement covers operand expressions, box types, box instances and the outputs of boxes
 * and assignments. Visit(INWLImplementationObject) is the entry point: each network is visited,
 * each network visits its box trees, and the tree methods recurse into inputs, parallel branches
 * and right-hand values. Contains is tested before AlleTroHelper.Replace is called, so only
 * expressions holding the old name are rewritten. Statements, operands, terminators and mux nodes
 * are only null-checked.
 */
namespace AlleTro
{
    using System;
    using PELTELOR.ElreVia.NWLObject;

    class NWLRename : INWLItemVisitor2, INWLItemVisitor, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor, IBoxTreeVisitor4
    {

        #region Fields

        private string _stOldBaseName;
        private string _stNewBaseName;

        #endregion


        #region Constructor

        /// <summary>
        /// Leaves both names unset; a rename needs the two-argument constructor.
        /// </summary>
        public NWLRename()
        {
        }

        /// <summary>
        /// The two names stay fixed for the whole walk, so one instance applies a single rename.
        /// </summary>
        public NWLRename(string stOldBaseName, string stNewBaseName)
        {
            _stOldBaseName = stOldBaseName;
            _stNewBaseName = stNewBaseName;
        }

        #endregion


        #region INWLItemVisitor Members

        public void Visit(INWLImplementationObject impl)
        {
            if (impl == null)
                throw new System.ArgumentNullException("impl");

            // Networks are visited in index order, from 0 up to NetworkList.Length - 1.
            for (int i = 0; i < impl.NetworkList.Length; i++)
            {
                INetwork4 n = impl.GetNetwork(i) as INetwork4;
                n.Accept((INWLItemVisitor)this);
            }
        }

        public void Visit(INetwork inw)
        {
            if (inw == null)
                throw new System.ArgumentNullException("inw");
            for (int i = 0; i < inw.NetworkItemCount; i++)
            {
                IBoxTree tree = inw.GetTree(i);

                // Null trees are skipped; every other tree dispatches back into the box-tree
                // methods of this class.
                if (tree != null)
                    tree.Visit(this);
            }
        }

        public void Visit(IILStatement iILStatement)
        {
            if (iILStatement == null)
                throw new System.ArgumentNullException("iILStatement");
        }

        public void Visit(IOperand iop)
        {
            if (iop == null)
                throw new System.ArgumentNullException("iop");
        }

        #endregion


        #region IBoxTreeVisitor Members

        public void Visit(IBoxTreeParallel ibtp)
        {
            if (ibtp == null)
                throw new System.ArgumentNullException("ibtp");

            // The shared input, when present, is visited before the parallel branches.
            if (ibtp.Input != null)
                ibtp.Input.Visit(this);
            foreach (IBoxTree ibt in ibtp.Trees)
            {
                ibt.Visit(this);
            }
        }

        public void Visit(IBoxTreeTerminator ibtt)
        {
            if (ibtt == null)
                throw new System.ArgumentNullException("ibtt");
        }

        #endregion

        #region IBoxTreeVisitor Members


        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            if (ibtdm == null)
                throw new System.ArgumentNullException("ibtdm");

            // Only the input of a demux is followed; nothing on the demux itself is renamed.
            if (ibtdm.Input != null)
                ibtdm.Input.Visit(this);

        }

        #endregion

        #region IBoxTreeVisitor Members


        public void VisitMux(IBoxTreeMux ibtm)
        {
            if (ibtm == null)
                throw new System.ArgumentNullException("ibtm");
        }

        #endregion

        #region IBoxTreeVisitor Members

        public void VisitOperand(IBoxTreeOperand ibto)
        {
            if (ibto == null)
                throw new System.ArgumentNullException("ibto");

            // Example with old name Foo and new name Bar: an operand Foo.x is passed to
            // AlleTroHelper.Replace and the result is written back, while operand text without Foo
            // is left untouched.
            if (ibto.Operand != null && ibto.Operand.OperandExpr.Contains(_stOldBaseName))
                ibto.Operand.OperandExpr = AlleTroHelper.Replace(ibto.Operand.OperandExpr, _stOldBaseName, _stNewBaseName);
        }

        #endregion

        #region IBoxTreeVisitor Members

        public void VisitBox(IBoxTreeBox ibtb)
        {
            if (ibtb == null)
                throw new System.ArgumentNullException("ibtb");

            // Box type, instance expression and each non-null output are renamed before the inputs
            // are visited recursively.
            if (ibtb.BoxType.Contains(_stOldBaseName))
                ibtb.BoxType = AlleTroHelper.Replace(ibtb.BoxType, _stOldBaseName, _stNewBaseName);

            if (ibtb.Instance.OperandExpr != null && ibtb.Instance.OperandExpr.Contains(_stOldBaseName))
                ibtb.Instance.OperandExpr = AlleTroHelper.Replace(ibtb.Instance.OperandExpr, _stOldBaseName, _stNewBaseName);

            for (int i1 = 0; i1 < ibtb.Outputs.List.Length; i1++)
            {
                if (ibtb.Outputs.List[i1] != null)
                {
                    string s = ibtb.Outputs.List[i1].OperandExpr;
                    if (s.Contains(_stOldBaseName))
                        ibtb.Outputs.List[i1].OperandExpr = AlleTroHelper.Replace(s, _stOldBaseName, _stNewBaseName);
                }
            }

            for (int i = 0; i < ibtb.InputItemList.Length; i++)
            {
                ibtb.InputItemList[i].Visit(this);
            }
        }

        #endregion

        #region IBoxTreeVisitor Members

        public void VisitAssign(IBoxTreeAssign ibta)
        {
            if (ibta == null)
                throw new System.ArgumentNullException("ibta");

            // Assignment outputs are renamed in place, and then the right-hand value is walked
            // like any other tree.
            for (int i1 = 0; i1 < ibta.Outputs.List.Length; i1++)
            {
                if (ibta.Outputs.List[i1] != null)
                {
                    string s = ibta.Outputs.List[i1].OperandExpr;
                    if (s.Contains(_stOldBaseName))
                        ibta.Outputs.List[i1].OperandExpr = AlleTroHelper.Replace(s, _stOldBaseName, _stNewBaseName);
                }
            }

            if (ibta.RValue != null)
                ibta.RValue.Visit(this);
        }

        #endregion

    }
}
