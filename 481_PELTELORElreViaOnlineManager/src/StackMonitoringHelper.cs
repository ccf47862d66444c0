/*
 * Finds the call stack frame of an online application to which a stack variable reference belongs,
 * and can stamp a frame pointer into a variable's address description. FindStackFrameForVarRef
 * first takes the frame the breakpoint manager reports as currently selected, accepting it only if
 * both the signature and the instance path fit. Otherwise it scans the call stack and returns the
 * first frame whose signature equals the variable's test signature. Frames of programs, functions
 * and methods of functions or interfaces are accepted at once, while other methods go through a
 * chain of address comparisons. SetFramePointerInAllAddressInfos works on its own, walking an
 * address tree recursively.
 */
using PELTELOR.ElreVia.Core.Breakpoints;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.OnlineManager
{
	static internal class StackMonitoringHelper
	{
		/// <summary>
		/// Returns null when no reference compile context exists for the variable's application or
		/// the compile utilities do not implement ICompileUtilities3. The user-selected frame is
		/// tried before guessing, so it wins even when an earlier stack frame would also match.
		/// </summary>
		static internal ICallStackEntry2 FindStackFrameForVarRef(IOnlineApplication onlApp, IVarRef3 varRef)
		{
			ICompileContext comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(varRef.ApplicationGuid);
			ICompileUtilities3 compileUtils = APEnvironment.LanguageModelUtilities.CompileUtils as ICompileUtilities3;
			if (comcon == null || compileUtils == null)
				return null;

			IExpression callingExpression;
			// callingExpression is used later only as the fallback instance path when the variable
			// reference carries none.
			ISignature declaringSignOfVar = compileUtils.GetCalledSignatureForStackVariable(varRef, out callingExpression);

			ICallStackEntry2 activeCallStackEntry = TryGetActiveCallStackEntry(onlApp, comcon, varRef, declaringSignOfVar);
			if (activeCallStackEntry != null)
				return activeCallStackEntry;

			return TryGuessingActiveCallStackEntry(onlApp, comcon, varRef, declaringSignOfVar, callingExpression);
		}

		/// <summary>
		/// True means one frame per signature suffices, so the first frame with a matching
		/// signature is taken without instance checks. A method counts as static only if its parent
		/// signature is found and is a function or an interface.
		/// </summary>
		static private bool IsStaticSignature(ICompileContext comcon, ISignature sign)
		{
			switch (sign.POUType)
			{
				case Operator.Program:
					return true;

				case Operator.Method:
					ISignature parent = comcon.GetSignatureById(sign.ParentSignatureId);
					return parent != null && (parent.POUType == Operator.Function || parent.POUType == Operator.Interface);

				case Operator.Function:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Walks onlApp.CallStack in its stored order and returns the first accepted frame. Entries
		/// that are not ICallStackEntry2 or that lack LocationInformation are skipped, and null
		/// means no frame matched.
		/// </summary>
		static private ICallStackEntry2 TryGuessingActiveCallStackEntry(IOnlineApplication onlApp, ICompileContext comcon, IVarRef3 varRef, ISignature declaringSignOfVar, IExpression callingExpression)
		{
			// this is only a guessing algorithm
			foreach (ICallStackEntry entry in onlApp.CallStack)
			{
				ICallStackEntry2 entry2 = entry as ICallStackEntry2;
				if (entry2 != null && entry2.LocationInformation != null)
				{
					ISignature signOfFrame = comcon.GetSignatureById(entry2.LocationInformation.CompiledPOU.SignatureId);
					// For a function block variable the comparison uses its "__Main"
					// sub-signature, so only frames compiled from that body can match.
					ISignature signOfVariable = GetVariableTestSignature(declaringSignOfVar);
					// A frame whose signature id is unknown to the compile context is skipped.
					if (signOfVariable != null && signOfFrame != null && signOfVariable.Id == signOfFrame.Id)
					{
						if (IsStaticSignature(comcon, signOfVariable))
						{
							return entry2;
						}
						else // method
						{
							// A false result does not end the search; the loop moves on to later
							// frames with the same signature.
							if (TryGuessingMethodCallStackEntry(comcon, varRef, callingExpression, signOfVariable, entry2, out ICallStackEntry2 callStackEntry2))
								return callStackEntry2;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Only method signatures are examined; anything else returns false. The four tests run in
		/// a fixed order and the first success decides, with the stack test last because it accepts
		/// almost any frame.
		/// </summary>
		private static bool TryGuessingMethodCallStackEntry(ICompileContext comcon, IVarRef3 varRef, IExpression callingExpression, ISignature signOfVar, ICallStackEntry2 frame, out ICallStackEntry2 callStackEntry2)
		{
			callStackEntry2 = null;
			if (signOfVar.POUType == Operator.Method)
			{
				// The instance path is resolved back into a variable reference in the same
				// application, giving the address of the object the method runs on.
				IExpression expr = varRef.InstancePathExpression ?? callingExpression;
				IVarRef varRef2 = APEnvironment.LanguageModelMgr.GetVarReference(comcon.ApplicationGuid, expr.ToString(), true);

				if (TryGuessingForVarRefAddressInfo(varRef, frame, ref callStackEntry2, varRef2))
					return true;

				if (TryGuessingForFrameLocationInstance(frame, ref callStackEntry2, varRef2))
					return true;

				if (TryGuessingInstanceOnHeap(frame, ref callStackEntry2, varRef2))
					return true;

				// Last resort: the frame is accepted when it has no location instance or only the
				// invalid marker location.
				if (TryGuessingInstanceOnStack(frame, ref callStackEntry2))
					return true;
			}
			return false;
		}

		private static bool TryGuessingInstanceOnStack(ICallStackEntry2 frame, ref ICallStackEntry2 callStackEntry2)
		{
			if (frame.LocationInstance == null || IsInvalidLocation(frame.LocationInstance))
			{
				callStackEntry2 = frame;
				return true;
			}
			return false;
		}

		private static bool TryGuessingInstanceOnHeap(ICallStackEntry2 frame, ref ICallStackEntry2 callStackEntry2, IVarRef signVarRef)
		{
			// Accepted when the resolved instance is missing or flagged StackAdrInfoUsed, and the
			// frame itself records no variable reference.
			if ((signVarRef == null || signVarRef.GetFlag(VarRefFlag.StackAdrInfoUsed)) && frame.LocationInformation.VarRef == null)
			{
				callStackEntry2 = frame;
				return true;
			}
			return false;
		}

		private static bool TryGuessingForFrameLocationInstance(ICallStackEntry2 frame, ref ICallStackEntry2 callStackEntry2, IVarRef signVarRef)
		{
			if (signVarRef != null && frame.LocationInstance != null)
			{
				// Matches when the instance's absolute address equals the frame's location
				// instance in both offset and area.
				IAbsoluteAddressInfo absoluteAddressInfo = signVarRef.AddressInfo as IAbsoluteAddressInfo;
				if (absoluteAddressInfo != null && absoluteAddressInfo.Offset == frame.LocationInstance.Offset && absoluteAddressInfo.Area == frame.LocationInstance.Area)
				{
					callStackEntry2 = frame;
					return true;
				}
			}
			return false;
		}

		private static bool TryGuessingForVarRefAddressInfo(IVarRef3 varRef, ICallStackEntry2 frame, ref ICallStackEntry2 callStackEntry2, IVarRef signVarRef)
		{
			// Requires both references; the absolute comparison runs before the stack-relative
			// one.
			if (signVarRef != null && frame.LocationInformation.VarRef != null)
			{
				if (TryGuessingForAbsoluteFrameAdress(frame, ref callStackEntry2, signVarRef))
					return true;

				if (TryGuessingForStackRelativeAddressInfo(varRef, frame, ref callStackEntry2))
					return true;
			}
			return false;
		}

		private static bool TryGuessingForStackRelativeAddressInfo(IVarRef3 varRef, ICallStackEntry2 frame, ref ICallStackEntry2 callStackEntry2)
		{
			// Compares the frame's stack-relative address with the variable's own address info,
			// not with the resolved instance, using OffsetCode and AreaCode.
			IStackRelativeAddressInfo stackRelativeAddressInfo = frame.LocationInformation.VarRef.AddressInfo as IStackRelativeAddressInfo;
			if (stackRelativeAddressInfo != null)
			{
				IStackRelativeAddressInfo stackRelativeAddressInfo2 = varRef.AddressInfo as IStackRelativeAddressInfo;
				if (stackRelativeAddressInfo2 != null && stackRelativeAddressInfo2.OffsetCode == stackRelativeAddressInfo.OffsetCode && stackRelativeAddressInfo2.AreaCode == stackRelativeAddressInfo.AreaCode)
				{
					callStackEntry2 = frame;
					return true;
				}
			}
			return false;
		}

		private static bool TryGuessingForAbsoluteFrameAdress(ICallStackEntry2 frame, ref ICallStackEntry2 callStackEntry2, IVarRef signVarRef)
		{
			IAbsoluteAddressInfo absoluteAddressInfo = frame.LocationInformation.VarRef.AddressInfo as IAbsoluteAddressInfo;
			if (absoluteAddressInfo != null)
			{
				IAbsoluteAddressInfo absoluteAddressInfo2 = signVarRef.AddressInfo as IAbsoluteAddressInfo;
				// A frame with an absolute address is accepted without comparison when the
				// resolved instance has no absolute address.
				if (absoluteAddressInfo2 == null)
				{
					callStackEntry2 = frame;
					return true;
				}
				if (absoluteAddressInfo2.Offset == absoluteAddressInfo.Offset && absoluteAddressInfo2.Area == absoluteAddressInfo.Area)
				{
					callStackEntry2 = frame;
					return true;
				}
			}
			return false;
		}

		private static bool IsInvalidLocation(IDataLocation frameLocationInstance)
		{
			// All three conditions must hold, with area 0xFFFF, a non-relative location and offset
			// -1; any other combination counts as valid.
			return frameLocationInstance.Area == 0xFFFF
				&& !frameLocationInstance.IsRelativ
				&& frameLocationInstance.Offset == -1;
		}

		static private ISignature GetVariableTestSignature(ISignature declaringSignOfVar)
		{
			// Null passes through, and then the guessing loop can never match.
			if (declaringSignOfVar == null)
				return null;

			if (declaringSignOfVar.POUType == Operator.FunctionBlock)
				return declaringSignOfVar.GetSubSignature("__Main");
			return declaringSignOfVar;
		}
		static private ICallStackEntry2 TryGetActiveCallStackEntry(IOnlineApplication onlApp, ICompileContext comcon, IVarRef3 varref, ISignature declaringSignOfVar)
		{
			ICallStackEntry[] callStack = onlApp.CallStack;
			IBPManager8 bpManager8 = APEnvironment.BPMgr as IBPManager8;
			ICallStackEntryInformation csei = bpManager8?.GetCurrentCallstackEntry(onlApp.ApplicationGuid) as ICallStackEntryInformation;
			int? index = csei?.CallStackEntryIndex;
			// The index is null when the breakpoint manager is not IBPManager8 or reports no entry
			// information. An index at or past the stack length, or an entry that is not
			// ICallStackEntry2, also yields null.
			if (index != null && index < callStack.Length && callStack[(int)index] is ICallStackEntry2 entry2)
			{
				ISignature signOfUserSelectedFrame = comcon.GetSignatureById(entry2.LocationInformation.CompiledPOU.SignatureId);
				bool instancePathsFit = CheckInstancePathOfVarRef(varref, entry2.LocationInformation);
				if (CheckSignature(declaringSignOfVar, signOfUserSelectedFrame) && instancePathsFit)
				{
					return entry2;
				}
			}
			return null;
		}

		static private bool CheckSignature(ISignature declaringSignOfVar, ISignature signOfUserSelectedFrame)
		{
			if (declaringSignOfVar == null || signOfUserSelectedFrame == null)
				return false;

			if (declaringSignOfVar.Id == signOfUserSelectedFrame.Id)
				return true;

			// A "__MAIN" frame whose parent is the variable's declaring signature also fits, for
			// example the body frame of the function block that declares the variable.
			if (signOfUserSelectedFrame.Name == "__MAIN" 
				&& signOfUserSelectedFrame.ParentSignatureId == declaringSignOfVar.Id)
				return true;

			return false;
		}

		static private bool CheckInstancePathOfVarRef(IVarRef3 varref, IDataLocationInformation locinfo)
		{
			// A missing instance path on either side counts as fitting, so only the signature
			// check decides.
			if (varref.InstancePathExpression == null)
				return true;

			if (string.IsNullOrEmpty(locinfo.InstancePath))
				return true;

			string comparableInstancePath = varref.InstancePathExpression.ToString();
			// For example, "Prog.fb1.__INSTANCEPOINTER^" becomes "Prog.fb1". That then fits a
			// frame path of "Prog.fb1" or "Prog.fb1.inner", and the appended dot keeps "Prog.fb10"
			// from matching.
			if (comparableInstancePath.EndsWith(".__INSTANCEPOINTER^"))
				comparableInstancePath = comparableInstancePath.Substring(0, comparableInstancePath.Length - ".__INSTANCEPOINTER^".Length);

			return locinfo.InstancePath == comparableInstancePath
				|| locinfo.InstancePath.StartsWith(comparableInstancePath + ".");
		}


		/// <summary>
		/// Traverse given address info an set the frame pointer to the given value, if argument <paramref name="adrInfo"/> implements IStackRelativeAddressInfo
		/// </summary>
		/// <param name="adrInfo">top level adress info</param>
		/// <param name="stackPointer">frame pointer</param>
		static internal void SetFramePointerInAllAddressInfos(IAddressInfo adrInfo, ulong stackPointer)
		{
			// Deref, component, bit and array nodes are only recursed into, array indexes
			// included, and only IStackRelativeAddressInfo3 nodes get BasePointer set. The first
			// matching case wins, so a node that is also stack-relative but matches an earlier
			// case is not stamped. A null or unknown node matches no case and is left alone.
			switch (adrInfo)
			{
				case IDeRefAccessInfo derefInfo:
					SetFramePointerInAllAddressInfos(derefInfo.Base, stackPointer);
					break;
				case ICompoAddressInfo compoInfo:
					SetFramePointerInAllAddressInfos(compoInfo.Base, stackPointer);
					break;
				case IBitAddressInfo bitInfo:
					SetFramePointerInAllAddressInfos(bitInfo.Base, stackPointer);
					break;
				case IArrayAccessAddressInfo arrayInfo:
					SetFramePointerInAllAddressInfos(arrayInfo.Base, stackPointer);
					foreach (IAddressInfo item in arrayInfo.Indexes)
					{
						SetFramePointerInAllAddressInfos(item, stackPointer);
					}
					break;
				case IStackRelativeAddressInfo3 info3:
					info3.BasePointer = stackPointer;
					break;
			}
		}
	}
}
