using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{

	/// <summary>
	/// Visitor that marks operands, boxes and assignments as safe or not. The _bSafeFeedback field
	/// carries a restriction from the enclosing box down into each subtree.
	/// </summary>
	public class BoxTreeSafetySetter : IBoxTreeVisitor
	{
		private ISignature _isign;
		private IPreCompileContext _precom;
		private bool _bTopLevel;
		private bool _bSafeFeedback = true;

		public BoxTreeSafetySetter(ISignature isign, IPreCompileContext precom)
		{
			_isign = isign;
			_precom = precom;
			_bTopLevel = true;
		}

		public void SetOperandSafeInfo(PELTELOR.ElreVia.Safety.NWLObject.IOperand iop)
		{
			// Feedback is reset because an operand only gets its parent box's restriction after it
			// has been visited.
			_bSafeFeedback = true; // operand can't have safe feedback yet (operands only get the feedback of their parent *box* via the Box's constructor (which is called after the Operand is visited...)
			if (iop == null)
			{
				return;
			}
			bool bSafe = false;
			// constants are standard! To determine, if IOperandEx is a constant use the ImplementationObject
			if (_precom != null && _isign != null && iop.OperandExpr != null)
			{
				// Determine constant at first: return values might be of type PLCOPEN_OK which isn't a safe type
				int nValue;
				string stSpec;
				int nSize, nDeclarationSize;
				//Definition to determine 'safety' is: 'safety' is a boolean bit (whether it is part of an array or atomic).
				ISafetyNWLImplementationObject iso = APEnvironment.CreateSafetyNWLImplementationObject();
				// The constant check runs first because a return value type can be unsafe even
				// when the operand is a constant.
				iso.DetermineConstant(iop.OperandExpr, out nValue, out stSpec, out nSize, out nDeclarationSize);
				bSafe = Common.IsSafeType(stSpec);
				if(!bSafe) { 
					// If the operand is not a safe constant, its type is taken from the precompile
					// info: the variable's type when there is a variable, otherwise the
					// identifier's type.
					IIdentifierInfo[] infos = _precom.GetIdentifierInfo(_isign.ObjectGuid, iop.OperandExpr);
					if (infos != null && infos.Length >= 1 && infos[0] != null && infos[0].Type != null)
					{
						// Update type for our own purpose...
						if (infos[0].Variable != null)
						{
							iop.Type = infos[0].Variable.Type.ToString();
						}
						else
						{
							iop.Type = infos[0].Type.ToString();
						}
						// Only TRUE/FALSE constants and variables of a safety type are recognized as safe.
						bSafe = (iop.OperandExpr == "TRUE" || iop.OperandExpr == "FALSE" || (infos[0].Type as ISafetyType) != null);
					}
				}
			}
			// This cast assumes every operand passed in also implements ISafetyNWLItem.
			ISafetyNWLItem safetyItem = iop as ISafetyNWLItem;
			safetyItem.Safe = bSafe;
		}

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			_bSafeFeedback = true; // operands are basically safe (restricted by their children <-> the feedback of the parent *box*)
			SetOperandSafeInfo(ibto.Operand);
			ISafetyNWLItem safetyItem = ibto as ISafetyNWLItem;
			// The tree node gets the same safety as its operand.
			safetyItem.Safe = (ibto.Operand as ISafetyNWLItem).Safe;
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			_bSafeFeedback = true; // boxes are basically safe (restricted by their children) once entering the subtree <-> the feedback of the parent *box* is defaulted
			string[] stInputTypes = ibtb.InputParams.Types;
			string[] stOutputTypes = ibtb.OutputParams.Types;
			bool bParamsSafe = ibtb.Instance != null && ibtb.Instance.OperandExpr != null;
			// Operators pass the enclosing feedback down to their inputs; other boxes restrict
			// every input whose type is not safe.
			bool bIsOperator = Common.GetOperator(ibtb.BoxType) != PELTELOR.ElreVia.Core.LanguageModel.Operator.None;
			bool bParamsOrSafe = true;
			bool bParamAndSafe = false;
			// The incoming feedback is saved here so it can be restored on exit, which keeps
			// sibling subtrees independent.
			bool bSafeFeedback = _bSafeFeedback;
			IBoxTree[] inputItems = ibtb.InputItemList;
			IOperand[] outputs = ibtb.Outputs.List;
			
			int nSafeOutput = -1;
			_bTopLevel = false;
			for (int i = 0; i < outputs.Length; ++i)
			{
				// In AMMstore outputs aren't defined, so these might be null.. but only for AMMstore... use these indices for the return index..
				if (outputs[i] == null)
					nSafeOutput = i;
				SetOperandSafeInfo(outputs[i]);
			}

			for (int i = 0; i < inputItems.Length; ++i)
			{
				//  parameters are either safe constants, implicit (arithmetic) results of boxes above or safe variables (e.g. implicit AMM results)
				_bSafeFeedback = (stInputTypes != null && stInputTypes.Length > i && Common.IsSafeType(stInputTypes[i]))  // we don't need to restrict feedback if this type is safe per se
										|| (bIsOperator && bSafeFeedback);
				bool bSafeFeedbackInput = _bSafeFeedback;
				inputItems[i].Visit(this);
				// The input's feedback is restored after the child visit, because the visit
				// overwrites the field.
				_bSafeFeedback = bSafeFeedbackInput;
				
				bool bSafe = (inputItems[i] as ISafetyNWLItem).Safe && _bSafeFeedback;

				// bParamsOrSafe ends up true only when all inputs are safe, and bParamAndSafe when
				// at least one is. With no inputs they are true and false.
				bParamsOrSafe &= bSafe;
				bParamAndSafe |= bSafe;
			}

			// A non-operator box with a null output takes its safety only from that output's
			// declared type and ignores the inputs.
			if (nSafeOutput > -1 && !bIsOperator)
			{
				// assign to local (safe) var -> result is safe if assigned variable is safe without care about sources
				if (ibtb.OutputParams.Types.Length > nSafeOutput)
				{
					(ibtb as ISafetyNWLItem).Safe = Common.IsSafeType(ibtb.OutputParams.Types[nSafeOutput]);
				}
			}
			else
			{
				bool bResult;
				switch (ibtb.BoxType)
				{
					// AND is safe if any single input is safe; every other box needs all of its
					// inputs to be safe.
					case "AND":
						bResult = bParamAndSafe;
						break;
					default:
						bResult = bParamsOrSafe;
						break;
				}
				(ibtb as ISafetyNWLItem).Safe = bResult;
			}
			_bSafeFeedback = bSafeFeedback; // reset safe feedback to default
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			_bSafeFeedback = true; // assigns are append-only -> unrestricted safety
			bool bSafe = false;
			IOperand[] outputs = ibta.Outputs.List;
			for (int i = 0; i < outputs.Length; ++i)
			{
				ISafetyOperand iSafeOp = outputs[i] as ISafetyOperand;
				// A return or jump target is marked true here, since it inherits the safety of
				// its source.
				if(iSafeOp.Flags.Return || iSafeOp.Flags.Jump)
				{
					bSafe = true;
				}
				SetOperandSafeInfo(iSafeOp);
				bSafe = bSafe || (iSafeOp as ISafetyNWLItem).Safe;
			}
			// Below the top level, the enclosing feedback can also make the assignment safe.
			if (!_bTopLevel) // if is required on lhs -> carry-through by continuing of &&
			{
				bSafe = bSafe || _bSafeFeedback;
			}
			_bSafeFeedback = bSafe;
			_bTopLevel = false;

			// The right side is visited with the feedback computed here; the assignment is safe
			// only if both the right side and bSafe are safe.
			ibta.RValue.Visit(this);
			// if :IBoxTreeAssing is on top level or in a cascaded assign it itselfs is safe if ALL operands are safe
			(ibta as ISafetyNWLItem).Safe = (ibta.RValue as ISafetyNWLItem).Safe & bSafe;
			for (int i = 0; i < outputs.Length; ++i)
			{
				IOperand ioCurrent = outputs[i];
				// Return and jump outputs are overwritten with the assignment's safety, replacing
				// the value set above.
				if (ioCurrent.Flags.Return || ioCurrent.Flags.Jump)
				{
					// return values and jumps inherit the safety of their source (e.g. r := b := SafetyTrue -> b SafetyTrue and r safetytrue)
					(ioCurrent as ISafetyNWLItem).Safe = (ibta as ISafetyNWLItem).Safe;
				}
			}
		}
	}

	/// <summary>
	/// Searches a tree for a node with the same Id and the same node kind as the target. The search
	/// stops at the first match, and Found stays null if there is none.
	/// </summary>
	public class BoxTreeContains : IBoxTreeVisitor
	{
		private IBoxTree _ibtFound;
		private IBoxTree _ibtSearch;
		public BoxTreeContains(IBoxTree ibt)
		{
			_ibtSearch = ibt;
		}

		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (_ibtSearch.Id == ibto.Id && _ibtSearch is IBoxTreeOperand)
				_ibtFound = ibto;
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (_ibtSearch.Id == ibtb.Id && _ibtSearch is IBoxTreeBox)
				_ibtFound = ibtb;
			else
			{
				// Null inputs are skipped, and the loop breaks as soon as a match is found so that
				// the first hit is kept.
				foreach (IBoxTree ibt in ibtb.InputItemList)
				{
					if (ibt != null)
					{
						ibt.Visit(this);
						if (_ibtFound != null)
							break;
					}
				}
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (_ibtSearch.Id == ibta.Id && _ibtSearch is IBoxTreeAssign)
				_ibtFound = ibta;
			else
			{
				ibta.RValue.Visit(this); // assigns and instancebox togehter (via assign) with the result of a box/operand are contained
			}
		}

		public PELTELOR.ElreVia.Safety.NWLObject.IBoxTree Found
		{
			get { return _ibtFound; }
		}
	}


	/// <summary>
	/// Resets every change flag on all nodes and operands of a tree, including the box instance and
	/// outputs.
	/// </summary>
	public class BoxTreeChangeFlagEraser : IBoxTreeVisitor
	{
		public BoxTreeChangeFlagEraser()
		{
		}
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			if (ibto != null)
			{
				this.Process(ibto);
				this.Process(ibto.Operand);
			}
		}

		public void VisitBox(IBoxTreeBox ibtb)
		{
			if (ibtb != null)
			{
				this.Process(ibtb);
				if (ibtb.Instance != null)
					this.Process(ibtb.Instance);
				foreach (IOperand iop in ibtb.Outputs.List)
				{
					// Box outputs can be null, so null entries are skipped.
					if (iop != null)
						this.Process(iop);
				}

				foreach (IBoxTree ibt in ibtb.InputItemList)
				{
					if (ibt != null)
						ibt.Visit(this);
				}
			}
		}

		public void VisitAssign(IBoxTreeAssign ibta)
		{
			if (ibta != null)
			{
				this.Process(ibta);
				// Assign outputs are not null-checked, so a null entry would fail in Process.
				foreach (IOperand ioOut in ibta.Outputs.List)
					this.Process(ioOut);

				if (ibta.RValue != null)
					ibta.RValue.Visit(this);
			}

		}

		private void Process(PELTELOR.ElreVia.Safety.NWLObject.INWLItem item)
		{
			IModification2 imodCurrent = item as IModification2;
			// Every processed item must implement IModification2; in release builds a
			// non-conforming item throws on the next line.
			Debug.Assert(imodCurrent != null);
			imodCurrent.Changed = false;
			imodCurrent.Inserted = false;
			imodCurrent.Deleted = false;
			imodCurrent.DeletedAfter = false;
			imodCurrent.DeletedBefore = false;
			imodCurrent.Accepted = false;
			imodCurrent.Added = false;
			imodCurrent.ChangedContents = false;
		}
	}

}
