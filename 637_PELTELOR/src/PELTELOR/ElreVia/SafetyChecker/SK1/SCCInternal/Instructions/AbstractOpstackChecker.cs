/*
 * Base for instruction checkers that model an operand stack. Subclasses supply the stack, pushes
 * pass through OnPush, and the Pop helpers take one operand off, validate it and report against
 * it. Each operand's Usage decides whether it may be consumed, must be consumed, or marks a
 * jump/return or an output-less call that nothing may follow. At every network boundary, leftover
 * operands are inspected and the stack is emptied, so no operand carries into the next network.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions;

[ConditionalActivateMessages("AP.Safety")]
internal abstract class AbstractOpstackChecker : HierarchicalCheckerBase
{
	protected abstract Stack<IOperand> Opstack { get; }

	/// <summary>
	/// Counts must-use operands over the whole stack. Exactly one, as with a stack of [MustUse,
	/// OptUse], gives one no-effect warning; two or more throw at the first one found. Optional
	/// leftovers are dropped silently by Clear.
	/// </summary>
	protected override void OnNetworkBoundary(AbstractInstructionProvider iproMayBeOutcommented)
	{
		base.OnNetworkBoundary(iproMayBeOutcommented);
		foreach (IOperand item in Opstack)
		{
			if (item.Usage == OpUse.UseableMustUse)
			{
				if (Opstack.Count(op => op.Usage == OpUse.UseableMustUse) == 1)
				{
					OperandWarning(Warn.NoEffect, item, "I3wE_UnusedOperandX", item.Display);
					continue;
				}
				throw new ObjectEncodingException(item, Encode.AutoCorrectExtendNonExtendableOpI42, Opstack.Count);
			}
		}
		Opstack.Clear();
	}

	/// <summary>
	/// Sets the usage and pushes directly, bypassing OnPush's checks on the current top.
	/// </summary>
	protected void RePush(OpUse used, IOperand op)
	{
		op.Usage = used;
		Opstack.Push(op);
	}

	/// <summary>
	/// Inspects the current top before pushing. A jump/return on top is reported but the push still
	/// happens, while an output-less call on top throws.
	/// </summary>
	protected override void OnPush(IOperand opNew)
	{
		base.OnPush(opNew);
		if (Opstack.Count > 0)
		{
			switch (Opstack.Peek().Usage)
			{
			case OpUse.UnuseableUsedJumpRet:
				OperandError(opNew, "I36_s3_JumpretNotLast");
				break;
			case OpUse.UnuseableCallNoOutput:
				throw new ObjectEncodingException(opNew, Encode.FbcallUnconnectedI34b, Opstack.Peek().Display);
			}
		}
		Opstack.Push(opNew);
	}

	/// <summary>
	/// An empty stack throws at the instruction's position, since there is no operand to report
	/// against. A PartialMux may only be taken by PopMuxOutput.
	/// </summary>
	private IOperand MyCheckPop(bool bAllowPartialMux, string stWhat)
	{
		IOperand operand;
		if (Opstack.Count == 0)
		{
			throw new ObjectEncodingException(new PositionProvider(InstructionPosition), Encode.PopWithoutPushI35xI41, "0");
		}
		operand = Opstack.Pop();
		if (!bAllowPartialMux && operand is PartialMux)
		{
			throw new ObjectEncodingException(operand, Encode.MuxUnterminated, stWhat ?? operand.Display);
		}
		switch (operand.Usage)
		{
		default:
			throw new InternalLogicErrorException();
		case OpUse.UseableMustUse:
		case OpUse.UseableOptUse:
		case OpUse.UseableOptFbOutput:
			break;
		case OpUse.UnuseableCallNoOutput:
			throw new ObjectEncodingException(Encode.FbcallNoOutValI68a, operand.Display);
		// A blank operand is reported but still returned, so the caller keeps working with it.
		case OpUse.UnuseableBlank:
			OperandError(operand, "I30syn_I35a_OperandExpected");
			break;
		case OpUse.UnuseableUsedJumpRet:
			InstructionError("I36_s3_JumpretNotLast");
			// Downgraded so the same jump/return is not reported again if it is pushed back.
			operand.Usage = OpUse.UseableOptUse;
			break;
		}
		return operand;
	}

	protected IOperand PopAnyBoolean(string stWhat, string errkeyWhatXNotOnTypeY)
	{
		IOperand operand = MyCheckPop(bAllowPartialMux: false, stWhat);
		// Already-reported operands, such as variables without a declaration, skip the type check
		// to avoid follow-up errors.
		if (!operand.OpReported && !Typeclasses.IsAnyBoolean(operand.PTypeclass))
		{
			OperandError(operand, errkeyWhatXNotOnTypeY, stWhat, operand.PTypename);
		}
		return operand;
	}

	protected IOperand PopAnyMagnitude(string stOpname)
	{
		IOperand operand = MyCheckPop(bAllowPartialMux: false, stOpname);
		if (!operand.OpReported && !Typeclasses.IsAnyMagnitude(operand.PTypeclass))
		{
			OperandError(operand, "I43a_LMMOperationXNotPossibleOnTypeY", stOpname, operand.PTypename);
		}
		return operand;
	}

	protected IOperand PopAnyValue(string stWhat)
	{
		IOperand operand = MyCheckPop(bAllowPartialMux: false, stWhat);
		// A UserdefType value is acceptable only as an operator result. A variable of that type
		// must be a reference, and using that reference as a value throws.
		if (!operand.OpReported && operand.PTypeclass == TypeClass.UserdefType)
		{
			if (!(operand is OperatorOperand))
			{
				if (!operand.IsReferenceToVar)
				{
					throw new InternalLogicErrorException();
				}
				throw new ObjectEncodingException(operand, Encode.ImplicitAdrUsedAsValue, stWhat);
			}
		}
		return operand;
	}

	protected IOperand PopTypeX(TypeClass tcIn, string stOpname)
	{
		IOperand operand = MyCheckPop(bAllowPartialMux: false, stOpname);
		if (!operand.OpReported && !FlowRules.IsValueAssignableTo(operand.PTypeclass, tcIn))
		{
			OperandError(operand, "I43a_LMMOperationXNotPossibleOnTypeY", stOpname, operand.PTypename);
		}
		return operand;
	}

	protected IOperand PopMuxOutput(string stWhat)
	{
		return MyCheckPop(bAllowPartialMux: true, stWhat);
	}

	protected VarOperand PopFbinstRef(Encode encNotVar, string errkeyXIsElementary, string errkeyXIsAggElem)
	{
		// Anything but a VarOperand throws with the caller's code. Elementary or component-access
		// declarations are reported, but the operand is still returned.
		IOperand operand = MyCheckPop(bAllowPartialMux: false, stWhat: null);
		if (!(operand is VarOperand result))
		{
			throw new ObjectEncodingException(operand, encNotVar, operand.Display);
		}
		if (result.DeclarationIfFound != null)
		{
			AbstractDeclarationProvider declarationIfFound = result.DeclarationIfFound;
			if (declarationIfFound.PIsElementary)
			{
				OperandError(operand, errkeyXIsElementary, declarationIfFound.PVarname);
			}
			else if (declarationIfFound.PIsCompoAccess)
			{
				OperandError(operand, errkeyXIsAggElem, declarationIfFound.PVarname);
			}
		}
		return result;
	}
}
