using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
	/// <summary>
	/// Changes the type of a box according to its BoxType
	/// </summary>
	internal class NWLItemBoxRepair : AbstractItemProcessor
	{
		public NWLItemBoxRepair()
		{
		}

		public override void Process(INWLItem inwlItem)
		{
			// Only boxes are touched. Every other item passes through unchanged.
			if( inwlItem is IBoxTreeBox )
			{
				IBoxTreeBox box = inwlItem as IBoxTreeBox;
				// Operator.None means the box type still names a callable block, so the box is
				// left as it is.
				Core.LanguageModel.Operator op = Common.GetOperator( box.BoxType );

				if( op != Core.LanguageModel.Operator.None )
				{
					// repair source code because a lib update has changed a function block to a function
					box.CallType = op;
					box.Instance.OperandExpr = null;
				}
			}
		}
	}

	/// <summary>
	/// Tells whether a given network contains a callable box or not
	/// </summary>
	internal class NWLItemBoxedAnalyzer : AbstractItemProcessor
	{
		/// <summary>
		/// The flag is only ever set to true and never reset, so one analyzer collects the result
		/// over every item it is given.
		/// </summary>
		private bool _bHasCallableBox = false;

		public NWLItemBoxedAnalyzer()
		{
		}

		public override void Process(INWLItem inwlItem)
		{
			if( inwlItem is IBoxTreeBox )
			{
				IBoxTreeBox boxItem = inwlItem as IBoxTreeBox;

				if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
				{
					var boxInstance5 = boxItem as IBoxTreeBox5;
					// A box whose En and Eno are both present and both true counts as callable,
					// even if it is operator-like.
					if( boxInstance5 != null
						&& boxInstance5.En.HasValue
						&& boxInstance5.En.Value
						&& boxInstance5.Eno.HasValue
						&& boxInstance5.Eno.Value
					)
					{
						_bHasCallableBox = true;
					}

					// Either condition is enough on its own to set the flag. They are not
					// combined.
					if(!Common.OperatorLikeCall2(boxItem))
					{
						_bHasCallableBox = true;
					}
				}
				else
				{
					if(!Common.OperatorLikeCall(boxItem))
					{
						_bHasCallableBox = true;
					}
				}
			}
		}

		public bool HasCallableBox
		{
			get
			{
				return _bHasCallableBox;
			}
		}
	}

	/// <summary>
	/// returns the next free clip id
	/// </summary>
	internal class NWLItemNextBranchFinder : AbstractItemProcessor
	{
		/// <summary>
		/// Starts at 0, so a network without branch operands or demux items yields 0 as the next
		/// free number.
		/// </summary>
		private int _nNextBranch = 0;

		public NWLItemNextBranchFinder()
		{
		}

		public override void Process(INWLItem inwlItem)
		{
			IOperand operand = inwlItem as IOperand;
			IBoxTreeDemux demux = inwlItem as IBoxTreeDemux;

			if( operand != null && operand.OperandExpr != null)
			{
				// Only operands shaped like "_B" followed by at least one character count, for
				// example "_B012" or "_B12". The text after "_B" must parse as an int.
				if(operand.OperandExpr.Length > 2 && operand.OperandExpr.Substring(0,2) == "_B")
				{
					int num5;
					try
					{
						// A suffix that is not a number, or does not fit an int, makes Convert
						// throw. The operand is then ignored and the counter keeps its value.
						num5 = Convert.ToInt32(operand.OperandExpr.Substring(2));
					}
					catch
					{
						return;
					}
					// always the highest value
					if (num5 >= _nNextBranch)
					{
						_nNextBranch = num5 + 1;
					}
				}
			}
			else 
			{
				// Demux items contribute their VarId under the same rule, so ids 4 and 9 give 10.
				if(demux != null)
				{
					// the highest branch id in the chain
					int id = demux.VarId;
					if( id >= _nNextBranch)
					{
						_nNextBranch = id + 1;
					}
				}
			}
		}

		public int NextBranchCounter
		{
			get
			{
				return _nNextBranch;
			}
		}
	}

	/// <summary>
	/// Abstract helper class implementing the INWLItemVisitor interface. Realize the 
	/// behaviour of the traversal of the NWL tree.
	/// It is not concern with the behaviour of concrete items.
	/// 
	/// Most methods contain an ArgumentNullExceptionCheck to ensure that the item is
	/// realy instantiated.
	/// 
	/// The DoAction methods only forward the DoAction method calls.
	/// 
	/// </summary>
	internal abstract class AbstractNWLItemVisitor: INWLItemVisitor2
	{
		#region INWLItemVisitor-Memberfunctions

		/// <summary>
		/// Tells the abstract factory object to process an implementation
		/// object and the networks it contains.
		/// </summary>
		/// <param name="impl">Implementation object to process.</param>
		/// <seealso cref="INWLImplementationObject"/>
		/// <seealso cref="INetwork"/>
		/// <seealso cref="INWLItemVisitor"/>
		public virtual void Visit(INWLImplementationObject impl)
		{
			if(null == impl)
			{
				throw new ArgumentNullException("impl");
			}
			DoAction(impl);

			// Done is checked only after a whole network has been visited. Finishing cannot stop a
			// network halfway.
			for (int i=0; i<impl.NetworkList.Length; i++)
			{
				// CurrentNetwork holds the index of the network being visited while its items are
				// processed.
				CurrentNetwork = i;
				INetwork network = impl.GetNetwork(i);
				((INetwork4)network).Accept(this);
				if(this.Done)
				{
					break;
				}
			}
		}    


		/// <summary>
		/// Tells the abstract factory object to process a network and
		/// all elements it contains.
		/// </summary>
		/// <param name="inw">Network to process.</param>
		/// <seealso cref="INetwork"/>
		/// <seealso cref="INWLItemVisitor"/>
		public virtual void Visit(INetwork inw)
		{
			if(null == inw)
			{
				throw new ArgumentNullException("inw");
			}
			DoAction(inw);

			// we must handle three different cases:
			//	> Network contains an IL statement in a IENetwork
			//	> Netwerk contains a tree in a Network
			//	> Netwerk contains a split point in a Network
			INetworkWithIL IENetwork = inw as INetworkWithIL;
			// With IL active, only the IL lines are visited and any box trees in the network are
			// skipped.
			if (null != IENetwork && IENetwork.ILActive)
			{
				for (int i=0; i<IENetwork.ILLineCount; i++)
				{
					IILStatement ILLine = IENetwork.GetILLine (i);
					
					Visit (ILLine);
				}
			}
			else
			{
				for (int i=0; i<inw.NetworkItemCount; i++)
				{
					IBoxTree tree = inw.GetTree(i);
					// A slot without a tree is treated as a split point, and the operand at that
					// index is visited instead.
					if (null != tree)
					{
						tree.Visit(this);
						continue;
					}
			
					IOperand op = inw.GetSplitPoint(i);
					this.Visit(op);
				}
			}
		}
		#endregion

		#region INWLItemVisitor.Memberfunctions

		/// <summary>
		/// Tells the abstract factory object to process a IBoxTreeTerminator
		/// item.
		/// </summary>
		/// <param name="ibtt">IBoxTreeTerminator to process.</param>
		/// <seealso cref="IBoxTreeTerminator"/>
		/// <seealso cref="INWLItemVisitor"/>
		public virtual void Visit(IBoxTreeTerminator ibtt)
		{
			if(null == ibtt)
			{
				throw new ArgumentNullException("ibtt");
			}
			DoAction(ibtt);
		}


		/// <summary>
		/// Tells the factory object to process a IBoxTreeDemux
		/// item.
		/// </summary>
		/// <param name="ibtdm">IBoxTreeDemux</param>
		/// <seealso cref="IBoxTreeDemux"/>
		/// <seealso cref="INWLItemVisitor"/>
		public virtual void VisitDemux(IBoxTreeDemux ibtdm) 
		{
			if(null == ibtdm)
			{
				throw new ArgumentNullException("ibtdm");
			}
			DoAction(ibtdm);

			// For a demux, the item itself is handled before its input, so it is handled before
			// what feeds it.
			if(ibtdm.Input != null)
				ibtdm.Input.Visit(this);
		}

		/// <summary>
		/// Tells the factory object to process a IBoxTreeMux
		/// item.
		/// </summary>
		/// <param name="ibtm">IBoxTreeMux</param>
		/// <seealso cref="IBoxTreeMux"/>
		/// <seealso cref="INWLItemVisitor"/>
		public virtual void VisitMux(IBoxTreeMux ibtm)
		{
			if(null == ibtm)
			{
				throw new ArgumentNullException("ibtdm");
			}
			DoAction(ibtm);
		}

		/// <summary>
		/// Tells the factory object to process a IBoxTreeOperand
		/// item.
		/// </summary>
		/// <param name="ibto">IBoxTreeOperand to process.</param>
		/// <seealso cref="IBoxTreeOperand"/>
		/// <seealso cref="INWLItemVisitor"/>
		public virtual void VisitOperand(IBoxTreeOperand ibto)
		{
			// A null operand is skipped silently here, whereas most other Visit methods throw.
			if(null == ibto)
			{
				return;
			}
			DoAction(ibto);
			INWLItemVisitor v = this;
			// The cast requires every operand of a box tree operand to implement IOperand3.
			IOperand3 i = (IOperand3) ibto.Operand;
			i.Accept(v);
		}

		/// <summary>
		/// Tells the factory object to process a IBoxTreeBox
		/// item.
		/// </summary>
		/// <param name="ibtb">IBoxTreeBox to process.</param>
		/// <seealso cref="IBoxTreeBox"/>
		/// <seealso cref="INWLItemVisitor"/>
		public virtual void VisitBox(IBoxTreeBox ibtb)
		{
			if(null == ibtb)
			{
				return;
			}
			// A box is handled before its inputs. Its outputs are passed to DoAction directly and
			// not traversed further.
			DoAction(ibtb);

			foreach(IOperand op in ibtb.Outputs.List)
			{
				DoAction(op);
			}

			foreach(IBoxTree ibt in ibtb.InputItemList)
			{
				// Null entries in the input list are allowed and skipped.
				if(ibt != null)
					ibt.Visit(this);
			}
		}

		/// <summary>
		/// Tells the factory object to process a IBoxTreeParallel item.
		/// </summary>
		/// <param name="ibtp">IBoxTreeParallel to process.</param>
		/// <seealso cref="IBoxTreeParallel"/>
		public virtual void Visit(IBoxTreeParallel ibtp)
		{
			if(null == ibtp)
			{
				throw new ArgumentNullException("ibtp");
			}

			// Parallel branches and assignments are handled after their inputs and sub-trees. This
			// is the reverse of boxes.
			if(ibtp.Input != null)
				ibtp.Input.Visit(this);

			foreach(IBoxTree ibt in ibtp.Trees)
			{
				// Trees are not checked for null here, unlike box inputs.
				ibt.Visit(this);
			}

			DoAction(ibtp);
		}

		/// <summary>
		/// Tells the factory object to process a IBoxTreeAssign item.
		/// </summary>
		/// <param name="ibta">IBoxTreeAssign to process.</param>
		/// <seealso cref="IBoxTreeAssign"/>
		public virtual void VisitAssign(IBoxTreeAssign ibta)
		{
			if(null == ibta)
			{
				throw new ArgumentNullException("ibta");
			}
			// RValue is visited without a null check, so an assignment must always have one.
			ibta.RValue.Visit(this);

			foreach(IOperand op in ibta.Outputs.List)
			{
				DoAction(op);
			}

			DoAction(ibta);
		}

		/// <summary>
		/// Tells the factory to process an IL statement in a network.
		/// </summary>
		/// <param name="iILStatement">IL statement to process.</param>
		/// <seealso cref="IILStatement"/>
		public virtual void Visit(IILStatement iILStatement)
		{
			if(null == iILStatement)
			{
				throw new ArgumentNullException("iILStatement");
			}
			DoAction(iILStatement);
		}

        /// <summary>
        /// Tells the factory to process an operand in a network.
        /// </summary>
        /// <param name="iop">operand to process.</param>
        /// <seealso cref="IOperand"/>
        public void Visit(IOperand iop)
        {
            if (null == iop)
            {
                throw new ArgumentNullException("iILStatement");
            }
            DoAction(iop);
        }

		#endregion

		#region DoAction methods

		/// <summary>
		/// Do something after an INWLImplementationObject was visited
		/// </summary>
		/// <param name="impl">INWLImplementationObject which was visited</param>
		/// <seealso cref="INWLImplementationObject"/>
		protected virtual void DoAction(INWLImplementationObject impl)
		{
		}

		/// <summary>
		/// Do something after an INetwork item was visited
		/// </summary>
		/// <param name="inw">INetwork which was visited</param>
		/// <seealso cref="INetwork"/>
		protected virtual void DoAction(INetwork inw)
		{
		}

		/// <summary>
		/// Do something after an IBoxTreeTerminator item was visited
		/// </summary>
		/// <param name="ibtt">IBoxTreeTerminator which was visited</param>
		/// <seealso cref="IBoxTreeTerminator"/>
		protected virtual void DoAction(IBoxTreeTerminator ibtt)
		{
		}

		/// <summary>
		/// Do something after an IBoxTreeDemux item was visited
		/// </summary>
		/// <param name="ibtdm">IBoxTreeDemux which was visited</param>
		/// <seealso cref="IBoxTreeDemux"/>
		protected virtual void DoAction(IBoxTreeDemux ibtdm)
		{
		}

		/// <summary>
		/// Do something after an IBoxTreeMux item was visited
		/// </summary>
		/// <param name="ibtm">IBoxTreeMux which was visited</param>
		/// <seealso cref="IBoxTreeMux"/>
		protected virtual void DoAction(IBoxTreeMux ibtm)
		{
		}

		/// <summary>
		/// Do something after an IBoxTreeOperand item was visited
		/// </summary>
		/// <param name="ibto">IBoxTreeOperand which was visited</param>
		/// <seealso cref="IBoxTreeOperand"/>
		protected virtual void DoAction(IBoxTreeOperand ibto)
		{
		}

		/// <summary>
		/// Do something after an IBoxTreeBox item was visited
		/// </summary>
		/// <param name="ibtb">IBoxTreeBox which was visited</param>
		/// <seealso cref="IBoxTreeBox"/>
		protected virtual void DoAction(IBoxTreeBox ibtb)
		{
		}

		/// <summary>
		/// Do something after an IBoxTreeAssign item was visited
		/// </summary>
		/// <param name="ibta">IBoxTreeAssign which was visited</param>
		/// <seealso cref="IBoxTreeAssign"/>
		protected virtual void DoAction(IBoxTreeAssign ibta)
		{
		}

		/// <summary>
		/// Do something after an IILStatement item was visited
		/// </summary>
		/// <param name="iILStatement">IILStatement which was visited</param>
		/// <seealso cref="IILStatement"/>
		protected virtual void DoAction(IILStatement iILStatement)
		{
		}

        /// <summary>
        /// Do something after an IIOperand item was visited
        /// </summary>
        /// <param name="iop">IIOperand which was visited</param>
        /// <seealso cref="IOperand"/>
        protected virtual void DoAction(IOperand iop)
        {
        }

        /// <summary>
        /// Do something after an IBoxTreeParallel item was visited
        /// </summary>
        /// <param name="ibtp">IBoxTreeParallel which was visited</param>
        /// <seealso cref="IBoxTreeParallel"/>
        protected virtual void DoAction(IBoxTreeParallel ibtp)
		{
		}
		#endregion
		
		/// <summary>
		/// Tells if the traversal should be stopped
		/// </summary>
		protected virtual bool Done
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Set only by Visit(INWLImplementationObject). It stays 0 when a network is visited
		/// directly.
		/// </summary>
		public int CurrentNetwork { get; private set; }
    }

	/// <summary>
	/// Forwards the visited items to an item processor
	/// </summary>
	internal class NWLItemVisitor: AbstractNWLItemVisitor
	{
		private IItemProcessor _itemProcessor;
		
		/// <summary>
		/// Construktor
		/// </summary>
		/// <param name="itemProcessor">A visitor for this</param>
		public NWLItemVisitor(IItemProcessor itemProcessor)
		{
			_itemProcessor = itemProcessor;
		}

		protected override bool Done
		{
			get
			{
				// Traversal stops between networks once the processor reports that it is finished.
				return _itemProcessor.Finished;
			}
		}
		protected override void DoAction(INetwork inw)
		{
			_itemProcessor.Process(inw);
		}

		protected override void DoAction(IBoxTreeDemux ibtdm)
		{
			_itemProcessor.Process(ibtdm);
		}

		protected override void DoAction(IBoxTreeAssign ibta)
		{
			_itemProcessor.Process(ibta);
		}

		/// <summary>
		/// For each box the processor receives the instance first, then the ST snippet, then the
		/// box itself.
		/// </summary>
		protected override void DoAction(IBoxTreeBox ibtb)
		{
			//instance
			if( ibtb.Instance != null )
			{
				_itemProcessor.Process(ibtb.Instance);
			}

			//code snippet
			if(	ibtb is IBoxTreeBox8 && ((IBoxTreeBox8)ibtb).ProvidesSTSnippet && _itemProcessor is IItemProcessor2 )
			{
				((IItemProcessor2)_itemProcessor).ProcessSnippet( ((IBoxTreeBox8)ibtb).STSnippet );
			}
			
			_itemProcessor.Process(ibtb);
		}

		protected override void DoAction(IBoxTreeOperand ibto)
		{
			_itemProcessor.Process(ibto);
		}

		/// <summary>
		/// Each IL line reaches the processor twice, once as the statement and once as its operand.
		/// </summary>
		protected override void DoAction(IILStatement ilStatement)
		{
			_itemProcessor.Process(ilStatement);
			_itemProcessor.Process(ilStatement.Operand);
		}

		protected override void DoAction(IOperand iop)
		{
			_itemProcessor.Process(iop);
		}

		protected override void DoAction(IBoxTreeTerminator ibtt)
		{
			_itemProcessor.Process(ibtt);
		}
		protected override void DoAction(IBoxTreeParallel ibtp)
		{
			_itemProcessor.Process(ibtp);
		}
	}

	/// <summary>
	/// Marks the instance operand of every visited box as an instance. Instances that do not
	/// implement IOperand4 are left unchanged.
	/// </summary>
	internal class NWLInstanceOperandVisitor : AbstractNWLItemVisitor
	{
		public NWLInstanceOperandVisitor()
		{
		}

		protected override void DoAction(IBoxTreeBox ibtb)
		{
			base.DoAction(ibtb);
			// The flag is only ever set to true by this visitor, never cleared.
			if (ibtb.Instance != null && 
				ibtb.Instance is IOperand4 &&
				!((IOperand4)ibtb.Instance).IsInstance)
			{
				((IOperand4)ibtb.Instance).IsInstance = true;
			}
		}
	}

	/// <summary>
	/// Traversal of all NWL items.
	/// </summary>
	/// <remarks>
	/// Collects every item that fullfills the predicate.
	/// Caution: No order is guaranteed!
	/// </remarks>
	internal class CollectItemsVisitor : AbstractNWLItemVisitor
	{
		internal CollectItemsVisitor(Predicate<INWLItem> predicate)
		{
			if (predicate == null)
			{
				throw new ArgumentNullException("predicate");
			}
			_predicate = predicate;
		}

		/// <summary>
		/// Returns the live list, so it keeps growing if the visitor is used for a further
		/// traversal.
		/// </summary>
		internal IEnumerable<INWLItem> Result
		{
			get
			{ 
				return _result;
			}
		}

		/// <summary>
		/// Networks, implementation objects and plain operands have no override here, so they are
		/// never tested or collected.
		/// </summary>
		protected override void DoAction(IBoxTreeAssign ibta)
		{
			CheckPredicate(ibta);
		}

		protected override void DoAction(IBoxTreeBox ibtb)
		{
			CheckPredicate(ibtb);
		}

		protected override void DoAction(IBoxTreeDemux ibtdm)
		{
			CheckPredicate(ibtdm);
		}

		protected override void DoAction(IBoxTreeMux ibtm)
		{
			CheckPredicate(ibtm);
		}

		protected override void DoAction(IBoxTreeOperand ibto)
		{
			CheckPredicate(ibto);
		}

		protected override void DoAction(IBoxTreeParallel ibtp)
		{
			CheckPredicate(ibtp);
		}

		protected override void DoAction(IBoxTreeTerminator ibtt)
		{
			CheckPredicate(ibtt);
		}

		protected override void DoAction(IILStatement iILStatement)
		{
			CheckPredicate(iILStatement);
		}

		private void CheckPredicate(INWLItem item)
		{
			// The same item is added again each time it is reached.
			if (_predicate(item))
			{
				_result.Add(item);
			}
		}

		private LList<INWLItem> _result = new LList<INWLItem>();
		Predicate<INWLItem> _predicate;
	}
}
