/*
 * Decides whether a statement tree touches a partition's memory at most once on any execution
 * path. Matches are tracked on a stack of counters. IsMutuallyExclusive pushes a root counter, and
 * each IF or CASE branch gets its own. A direct-address variable or address expression that
 * matches a partition entry increments the top counter. A branch with more than one match aborts
 * the walk with an error, and branches that match at all add just one to the enclosing counter.
 * The tree passes when the root ends with at most one match.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	internal class MutuallyExclusiveTester : StdVisitor
	{
		private MemoryPartition _partition;
		private IScope _scope;
		private bool _bError;
        private StdTraverser _stdTraverser = new StdTraverser();
        /// <summary>
        /// The top entry counts matching accesses in the innermost open branch; each Push(0) is
        /// paired with a Pop before the handler returns.
        /// </summary>
        private Stack<int> _writeCountStack = new Stack<int>();

		private void Push(int nWriteCount)
		{
			_writeCountStack.Push(nWriteCount);
		}

		public int Pop()
		{
			return (_writeCountStack.Pop());
		}

		private int WriteCount
		{
			get
			{
				return (_writeCountStack.Peek());
			}
		}

		private void AddWriteAccess()
		{
			int nWriteCount = Pop();
			++nWriteCount;
			Push(nWriteCount);
		}

		public bool IsMutuallyExclusive(IScope scope, ICompiledPOU cpou, IStatement parseTree, MemoryPartition partition)
		{
			_scope = scope;                
			_writeCountStack.Clear();
			_stdTraverser.Reset(this);
            _partition = partition;
			_bError = false;
			_stdTraverser.Push(SAFlag.Read);
			Push(0);
			parseTree.AcceptVisitor(_stdTraverser);
			// Example: two sequential matching accesses give a root count of 2 and fail, while one
			// in THEN and one in ELSE give 1 and pass.
			if (Pop() > 1 || _bError)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Overridden to true, unlike the StdVisitor default, alongside visit(IIfStatement) below,
		/// which walks the condition and branches itself.
		/// </summary>
		public override bool DoIfStatement
		{
			get { return true; }
		}

		public override bool DoCaseStatement
		{
			get { return true; }
		}

        private void Error()
        {
            // Abort stops the traverser, and the flag carries the failure back to
            // IsMutuallyExclusive.
            _bError = true;
            _stdTraverser.Abort = true;
        }

		public override void visit(IIfStatement ifst)
		{
			// Conditions are walked under the Read flag but still against the enclosing counter,
			// so a match in a condition counts for the enclosing path.
			_stdTraverser.Push(SAFlag.Read);
			ifst.Condition.AcceptVisitor(_stdTraverser);
			_stdTraverser.Pop();
            int nWriteCounter = 0;
			Push(0);
			ifst.IfThen.AcceptVisitor(_stdTraverser);
            int nCountIf = Pop();
            if (nCountIf > 1)
            {
                Error();
                return;
            }
            nWriteCounter += nCountIf;
			if (ifst.ElseIf != null)
			{
				foreach (IElseIf item in ifst.ElseIf)
				{
					_stdTraverser.Push(SAFlag.Read);
					item.Condition.AcceptVisitor(_stdTraverser);
					_stdTraverser.Pop();
					Push(0);
					item.Controlled.AcceptVisitor(_stdTraverser);

					int count = Pop();
					if (count > 1)
					{
                        Error();
						return;
					}
					nWriteCounter += count;
				}
			}
			if (ifst.IfElse != null)
			{
				Push(0);
				ifst.IfElse.AcceptVisitor(_stdTraverser);
                int second = Pop();
				if (second > 1)
				{
                    Error();
					return;
				}
                nWriteCounter += second;
			}
			// Adds at most one no matter how many branches matched, because only one of the
			// branches can run.
			if (nWriteCounter > 0)
			{
				AddWriteAccess();
			}
		}

		public override void visit(ICaseStatement casest)
		{
			_stdTraverser.Push(SAFlag.Read);
			casest.Switch.AcceptVisitor(_stdTraverser);
			_stdTraverser.Pop();
            int nWriteCounter = 0;
			foreach (ICase caseStatement in casest.Cases)
			{
				_stdTraverser.Push(SAFlag.Read);
                caseStatement.Label.AcceptVisitor(_stdTraverser);
				_stdTraverser.Pop();
				Push(0);
                caseStatement.Controlled.AcceptVisitor(_stdTraverser);

				int count = Pop();
				if (count > 1)
				{
                    Error();
					return;
				}
				nWriteCounter += count;
			}
			if (casest.Else != null)
			{
				Push(0);
				casest.Else.AcceptVisitor(_stdTraverser);
				int count = Pop();
				if (count > 1)
				{
                    Error();
					return;
				}
				nWriteCounter += count;
			}
			if (nWriteCounter > 0)
			{
				AddWriteAccess();
			}
		}

		public override void visit(IVariableExpression variable)
		{

			PELTELOR.ElreVia.Core.LanguageModel.IVariable vv = (variable as IExpression4).GetVariable(_scope);
            if (vv == null || vv.Address == null) return;
            IDirectVariable vvDirVar = vv.Address;
            foreach (CrossRefMemoryPartitionEntry entry in _partition.Entries)
			{
                // Matches the direct variable by reference or IsEqual, so any occurrence of the
                // address counts, whatever flags the traverser holds.
                if (entry.DirectVariable == vvDirVar || entry.DirectVariable.IsEqual(vvDirVar))
				{
					AddWriteAccess();
					return;
				}
			}
		}

        public override void visit(IAddressExpression address)
		{
			IDirectVariable vvDirVar = address.DirectAddress;
			if(vvDirVar == null)
				return;

			foreach (CrossRefMemoryPartitionEntry entry in _partition.Entries)
			{
				// Unlike variables, address expressions must match the entry's text form and also
				// its exact editor position and position offset.
				if (entry.DirectVariable.ToString() == vvDirVar.ToString() && 
				   (address as IExprement).Position.Position == entry.EditorPosition  && 
				   (address as IExprement).Position.PositionOffset == entry.PositionOffset)
				{

					AddWriteAccess();
					return;
				}
			}
		}
	}
}
