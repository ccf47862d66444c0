/*
 * Walks an NWL implementation object, a single network or a box tree as a visitor, calling an
 * overridable Process hook on each node before descending into its children. The walk goes from
 * networks into either IL lines and their operands or box trees, and within trees into inputs,
 * operands, outputs and instances. One shared flag holds the verdict: Initialize sets it true, a
 * null node or a Process override clears it, and Check returns it after the walk. Once the flag is
 * false, a node reached afterwards still gets its Process call but no longer visits its own
 * children.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
	abstract class AbstractNWLChecker: INWLChecker, INWLItemVisitor2, INWLItemVisitor, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor, IBoxTreeVisitor4
	{
		/// <summary>
		/// Starts false by field default, so Initialize must run before any Check; only Initialize
		/// resets it, so a false from an earlier walk carries over otherwise.
		/// </summary>
		protected bool _bCorrect;
		protected CheckingOptions _options;
		public virtual void Initialize(CheckingOptions options)
		{
			_bCorrect = true;
			_options = options;
		}

		protected bool IsCorrect
		{
			get { return _bCorrect; }
			set { _bCorrect = value; }
		}

		protected CheckingOptions Options
		{
			get { return _options; }
			set { _options = value; }
		}

		#region #Checking

		/// <summary>
		/// Dispatches through the tree's own Visit, which calls back into the matching Visit or
		/// VisitXxx method of this class.
		/// </summary>
		public bool Check(IBoxTree ibt)
		{
			ibt.Visit(this);
			return _bCorrect;
		}

		public bool Check(INetwork inw)
		{
			(inw as INetwork4).Accept(this);
			return _bCorrect;
		}

		public bool Check(INWLImplementationObject2 implObj)
		{
			implObj.Accept(this);
			return _bCorrect;
		}
		
		#region INWLItemVisitor Members

		public void Visit(INWLImplementationObject impl)
		{
		    if (impl == null)
		    {
		        _bCorrect = false;
                return;
		    }
			Process(impl);
		    if (!_bCorrect)
		    {
		        return;
		    }
            // NetworkList only supplies the count; each network is fetched by index through
            // GetNetwork and walked through the INetwork4 view.
            for (int i = 0; i < impl.NetworkList.Length; i++)
			{
				INetwork network = impl.GetNetwork(i);
				(network as INetwork4).Accept(this);
			}
		}

		public void Visit(INetwork inw)
		{
		    if (inw == null)
		    {
		        _bCorrect = false;
                return;
		    }
			Process(inw);
            if (!_bCorrect)
            {
                return;
            }
            // A network with IL active is checked through its IL lines only; any other network has
            // its graphical trees walked instead.
            INetworkWithIL iLNetwork = inw as INetworkWithIL;
            if (iLNetwork != null && iLNetwork.ILActive)
            {
                for (int i = 0; i < iLNetwork.ILLineCount; i++)
                {
                    IILStatement iLStatement = iLNetwork.GetILLine(i);
                    this.Visit(iLStatement);
                }
            }
            else
            {
                for (int i = 0; i < inw.NetworkItemCount; i++)
                {
                    IBoxTree tree = inw.GetTree(i);
                    // A null tree slot holds a split point, which is fetched but not walked, so
                    // split points reach no Process hook.
                    if (tree != null)
                    {
                        tree.Visit(this);
                    }
                    else
                    {
                        inw.GetSplitPoint(i);
                    }
                }
            }
		}

		public void Visit(IILStatement iILStatement)
		{
		    if (iILStatement == null)
		    {
		        _bCorrect = false;
                return;
		    }
			Process(iILStatement);
            if (!_bCorrect)
            {
                return;
            }
            this.Visit(iILStatement.Operand);
		}

		public void Visit(IOperand iop)
		{
            if (iop == null)
            {
                _bCorrect = false;
                return;
            }
			Process(iop);
		}

		/// <summary>
		/// Terminators and muxes are checked by Process alone; their inputs are not walked here.
		/// </summary>
		public void Visit(IBoxTreeTerminator ibtt)
		{
		    if (ibtt == null)
		    {
		        _bCorrect = false;
                return;
		    }
			Process(ibtt);
		}

		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
		    if (ibtdm == null)
		    {
		        _bCorrect = false;
                return;
		    }
			Process(ibtdm);
            if (!_bCorrect)
            {
                return;
            }
		    // A demux without an input is still correct.
		    if (ibtdm.Input != null)
		    {
		        ibtdm.Input.Visit(this);
		    }
		}

		public void VisitMux(IBoxTreeMux ibtm)
		{
			if (ibtm == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibtm);
		}

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (ibto == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibto);
            if (!_bCorrect)
            {
                return;
            }
            Visit(ibto.Operand);
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb == null)
			{
				_bCorrect = false;
				return;
			}
			Process(ibtb);
            if (!_bCorrect)
            {
                return;
            }
            // A null input tree marks the box incorrect and ends its walk before outputs and
            // instance, whereas null output operands below are simply skipped.
            foreach (IBoxTree tree in ibtb.InputItemList)
            {
                if (tree != null)
                {
                    tree.Visit(this);
                }
                else
                {
                    _bCorrect = false;
                    return;
                }
            }
		    foreach (IOperand ioperand in ibtb.Outputs.List)
		    {
		        if (ioperand != null)
		        {
		            Visit(ioperand);
		        }
		    }
		    // The instance operand is optional.
		    if (ibtb.Instance != null)
		    {
		        Visit(ibtb.Instance);
		    }
            return;
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
		    if (ibta == null)
		    {
		        _bCorrect = false;
                return;
		    }
			Process(ibta);
            if (!_bCorrect)
            {
                return;
            }
            // An assignment must have a right-hand tree, and its outputs are visited without a
            // null filter, so a null output operand fails through Visit(IOperand).
            if (ibta.RValue != null)
            {
                ibta.RValue.Visit(this);
            }
            else
            {
                _bCorrect = false;
                return;
            }
            if (ibta.Outputs.List != null)
            {
                foreach (IOperand ioperand in ibta.Outputs.List)
                {
                    Visit(ioperand);
                }
            }
		}

		public void Visit(IBoxTreeParallel ibtp)
		{
		    if (ibtp == null)
		    {
		        _bCorrect = false;
                return;
		    }
			Process(ibtp);
            if (!_bCorrect)
            {
                return;
            }
            // The input of a parallel branch is optional, but every entry in Trees must be
            // non-null.
            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }
            foreach (IBoxTree tree in ibtp.Trees)
            {
                if (tree == null)
                {
                    _bCorrect = false;
                    return;
                }
                tree.Visit(this);
            }
            return;
		}

		#endregion

		#region #Process

		/// <summary>
		/// Empty defaults: derived checkers override the hooks they need and set IsCorrect to false
		/// to report a failure.
		/// </summary>
		protected virtual void Process(INWLImplementationObject impl)
		{
		}
		protected virtual void Process(INetwork inw)
		{
		}
		protected virtual void Process(IBoxTreeTerminator ibtt)
		{
		}
		protected virtual void Process(IBoxTreeDemux ibtdm)
		{
		}
		protected virtual void Process(IBoxTreeMux ibtm)
		{
		}
		protected virtual void Process(IBoxTreeOperand ibto)
		{
		}
		protected virtual void Process(IBoxTreeBox ibtb)
		{
		}
		protected virtual void Process(IBoxTreeAssign ibta)
		{
		}
		protected virtual void Process(IILStatement iILStatement)
		{
        }
		protected virtual void Process(IOperand iop)
		{
        }
		protected virtual void Process(IBoxTreeParallel ibtp)
		{
		}

		#endregion
		#endregion
	}
}
