using System.Text;

using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;
using Rules = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Rules;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions
{
	/// <summary>
	/// Base for instruction checkers that adds conversion, multiplexer and jump-label checks on top
	/// of the complexity and usage checks inherited from the base classes.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractOpsLabelsCheckerAndOpstackVarFbcallComplexity : AbstractComplexityCheckerAndOpstackVarFbcall
	{
		#region constructor

		protected AbstractOpsLabelsCheckerAndOpstackVarFbcallComplexity(CheckerParams conf)
			: base(conf)
		{
		}

		#endregion

		protected void CheckNotBasicAndTypesOfConversionOp(SafetyObjectType otype, SafetyCodeLevel level, Instruction instr)
		{
			string errkey;
			// The rule decides the error key, so this method only forwards it together with the
			// conversion name.
			if (!Rules.PlcopenAllowsConversion(otype, level, instr.ConversionInType, instr.ConversionOutType, out errkey)) {
				InstructionError(errkey, instr.ConversionName);
			}
			// OK;
		}	

		protected void CheckNotInBasic(SafetyCodeLevel level, string/*_sc_not_err_arg*/ stWhat, string errkeyXNotAllowed)
		{
			if (level == SafetyCodeLevel.Basic) {
				InstructionError(errkeyXNotAllowed, stWhat);
			}
			// OK;
		}

		/// <summary>
		/// An extension on an operator that cannot be extended is treated as malformed encoding and
		/// throws, instead of being reported as a user error.
		/// </summary>
		protected void CheckNotOpExtension(bool bIsExtended, string/*_sc_not_err_arg*/ stWhat)
		{
			if (bIsExtended) {
				throw new ObjectEncodingException(Encode.AutoCorrectExtendNonExtendableOpI42, stWhat);
			}
			// OK;
		}

		/// <summary>
		/// On a type mismatch the error is reported but the out value from GetCommonInputType is
		/// still returned, so callers keep checking with whatever type class it produced.
		/// </summary>
		protected TypeClass CheckCommonInputTypes(IOperand opSrc1, IOperand opSrc2, string errkeyMixingXY, string stWhat)
		{
			TypeClass typeclassSrc1Src2;
			if (!FlowRules.GetCommonInputType(opSrc1, opSrc2, out typeclassSrc1Src2)) {
				InstructionError(errkeyMixingXY, opSrc1.PTypename, opSrc2.PTypename, stWhat);
			}
			return typeclassSrc1Src2;
		}

		/// <summary>
		/// For multiply and divide, a time value may only be the left operand. A time right operand
		/// is always a user error, a time left operand takes the mixed generic type, and any other
		/// mismatch is an internal error because earlier checks should have rejected it.
		/// </summary>
		protected TypeClass CheckCommonTypesOrTimeLHS(IOperand opMagnitude1, IOperand opMagnitude2, string/*_sc_not_err_arg*/ stWhat)
		{
			TypeClass typeclassDivident;
			bool bCommon = FlowRules.GetCommonInputType(opMagnitude1, opMagnitude2, out typeclassDivident);
			if (Typeclasses.IsAnyTime(opMagnitude2.PTypeclass)) { // illegal divisor or factor (even if dividend is unknown ie anytype
				InstructionError("I43e_CannotMulDivByTimeX", opMagnitude2.PTypename);
			} else if (!bCommon && Typeclasses.IsAnyTime(opMagnitude1.PTypeclass)) {// divident is timemagnitude, even if divisor is int, real or anytype
				typeclassDivident = Typeclasses.SafetyGeneric(opMagnitude2.PTypeclass, opMagnitude1.PTypeclass); // might well assume now already checked in order to produce this error
			} else if (!bCommon) { // divident related operand may be number anytype, structured, dateetc
				throw new InternalLogicErrorException();
			}// else: common input type found;
			return typeclassDivident;
		}

		/// <summary>
		/// Multiplexer cases must arrive as a chain. The first case starts from the constant zero
		/// value, and each later case must be numbered exactly one above the previous PartialMux.
		/// The returned type class is folded into the next step.
		/// </summary>
		protected TypeClass CheckMuxSequence(IOperand opMuxOutput, int nCaseNr, IOperand opCaseValue)
		{
			// Any operand that is not a PartialMux means no case has been recorded yet, so this
			// must be case zero.
			bool bIsFirstCase = !(opMuxOutput is PartialMux);
			if (bIsFirstCase) {
				if (!(opMuxOutput is ValOperand)) { // not 0 or an all-zero constant (dereferenced in ins310)
					throw new ObjectEncodingException(opMuxOutput, Encode.MuxInitval, opMuxOutput.Display);
				}
				if (((ValOperand)opMuxOutput).BinaryValue != 0) { // cannot happen: illegal constants are rejected by lexer and parser
					throw new ObjectEncodingException(opMuxOutput, Encode.MuxInitval, ((ValOperand)opMuxOutput).BinaryValue);
				}
				if (nCaseNr != 0) { // cannot happen: mux replacement inserts correct caseN into synthesised parameters
					throw new ObjectEncodingException(opMuxOutput, Encode.MuxStartCase, nCaseNr); // protected by FlowEmitter
				} // init 0
				return opCaseValue.PTypeclass; // start a sequential type check of formal number parameters
			} else {
				// Example: if the previous PartialMux holds CaseNr 2, only case 3 is accepted
				// here. Gaps and repeats are treated as encoding errors.
				if (nCaseNr != ((PartialMux)opMuxOutput).CaseNr + 1) {
					throw new ObjectEncodingException(opMuxOutput, Encode.MuxCaseOrder, nCaseNr);
				}
				return CheckCommonInputTypes(opMuxOutput, opCaseValue, /*X*/"I43c_MixingInputTypesXAndYInOperatorZ", /*Z*/"MUX");
			}
		}

		/// <summary>
		/// Closes a multiplexer sequence. At least one case must have been chained, and the
		/// declared maximum must equal the number of the last recorded case.
		/// </summary>
		protected TypeClass CheckMuxEnd(IOperand opMuxOutput, int nCaseMax)
		{
			if (!(opMuxOutput is PartialMux)) {
				throw new ObjectEncodingException(opMuxOutput, Encode.MuxTooFewCasesI42, "0");
			}
			if (nCaseMax <= 0) {
				throw new ObjectEncodingException(opMuxOutput, Encode.MuxTooFewCasesI42, nCaseMax);
			}
			if (nCaseMax != ((PartialMux)opMuxOutput).CaseNr) {
				throw new ObjectEncodingException(opMuxOutput, Encode.MuxSizeMismatchLastCase, ((PartialMux)opMuxOutput).CaseNr);
			}
			return opMuxOutput.PTypeclass;
		}

		#region implement splitter ev

		/// <summary>
		/// Runs at each label. It looks backwards for duplicate or significantly-equal labels and
		/// for backward jumps, then checks the declarations for a clash, and finally looks ahead
		/// for a forward jump so it can warn about an unused label.
		/// </summary>
		protected override void OnLabeling(int nLabelID, IStringTable strtab, Reporter rep, DeclarationCursor dcur, InstructionCursor icurBack)
		{
			base.OnLabeling(nLabelID, strtab, rep, dcur, icurBack);
			string stLabelName = strtab.GetString(nLabelID);
			if (!Checker.CheckVarOrLabelIdentifier(stLabelName, rep, InstructionPosition, /*L*/"L01aef_I35_I41_LMMIdentifierExpectedX")) {
				return;
			}
			XIdentifier idLabel = new XIdentifier(stLabelName, dcur.ContextObjectMetaInfo.ObjectName,  dcur.SignificantCharacters);
			int nLabelCount = 0;
			bool bSeenBackjump = false;

			// The cursor starts on the current label, so it is advanced once first to avoid
			// matching the label against itself.
			icurBack.MoveNext(false);
			// even with 65535: backwards if(!=65535)!==label bracket is like visit entire pou
			while (icurBack.Valid) {
				Instruction instr = icurBack.PInstruction;
				// Labels with argument 65535 have no name and are skipped.
				if (instr.Opcode == SafetyOpCodes.Label && instr.OpArg != 65535) {
					string stOthName = strtab.GetString(instr.OpArg);
					// Names are compared only up to the significant-character count. Two labels
					// can therefore clash even when their string IDs differ.
					if (idLabel.IsMatchingSignificant(stOthName, dcur.SignificantCharacters)) {
						++nLabelCount;
						if (nLabelID == instr.OpArg) { // definite same label
							// Only the first match raises the error or warning. Later matches only
							// add related positions to that same message.
							if (nLabelCount == 1) {
								InstructionError(/*A*/"A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", stLabelName);
								ReportRelatedPos(icurBack, /*S*/"_seeLabelExactlySameName");
							} else {
								ReportRelatedPos(icurBack, /*S*/"_seeLabelExactlySameName");
							}
						} else { // other label only significantly same
							if (nLabelCount == 1) {
								InstructionWarning(Warn.UserLimit, /*A*/"A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", stLabelName);
								ReportRelatedPos(icurBack, /*S*/"_seeLabelXSameWithinY", stOthName, dcur.SignificantCharacters);
							} else {
								ReportRelatedPos(icurBack, /*S*/"_seeLabelXSameWithinY", stOthName, dcur.SignificantCharacters);
							}
						}
					} else {
						// no match, non-significant or not significant
					}
				} else if (instr.Opcode == SafetyOpCodes.CondJump && instr.OpArg == nLabelID) {
					// definite backwards jump is not reason enough to reject declaration
					bSeenBackjump = true;
				} else {
					// something different, go on
				}
				icurBack.MoveNext(false);
			}

			// at this point nLabelCount counts similar labels
			if (nLabelCount > 0) {
				// a similar label has already been seen at a previous declaration, no more check needed in signature or other instructions
				return;
			}
			//behind here seen for first time in this pou
			if (dcur.MoveToNextSignificant(idLabel)) { // RELIED UPON LNT ET AL
				if (dcur.PIdentifier.IsMatchingIec(Same.Potentially, idLabel)) {
					InstructionError(/*A*/"A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", stLabelName);
					ReportRelatedPos(dcur, /*S*/"_seeVariableExactlySameName");
				} else {
					InstructionWarning(Warn.UserLimit, /*A*/"A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", stLabelName);
					ReportRelatedPos(dcur, /*S*/"_seeLabelXSameWithinY", dcur.PVarname, dcur.SignificantCharacters);
				}
			} else {
				// b4 and beh both unambiguous
			}
			// A backward jump already counts as a use, so the forward scan for references runs
			// only when none was seen.
			if (!bSeenBackjump) {
				// does not matter if label is known b4 or beh, e.g. loop end
				InstructionCursor icurAhead = icurBack.GetNewAll();
				bool bSeenForwardJump = false;
				icurAhead.MoveNext(false);
				while (icurAhead.Valid) {
					Instruction instr = icurAhead.PInstruction;
					bSeenForwardJump = bSeenForwardJump || instr.Opcode == SafetyOpCodes.CondJump && instr.OpArg == nLabelID;
					icurAhead.MoveNext(false);
				}
				if (!bSeenForwardJump) {
					InstructionWarning(Warn.UnusedLabel, /*I*/"I3wU_LMMLabelXNoReference", stLabelName);
				}
			}
		}

		/// <summary>
		/// Runs at each jump and reports an error when no label with the same ID follows it. A
		/// target that appears only before the jump does not count here.
		/// </summary>
		protected override void OnJumping(int nLabelID, IStringTable strtab, Reporter rep, InstructionCursor icurAhead)
		{
			base.OnJumping(nLabelID, strtab, rep, icurAhead);
			if (strtab == null) {
				return;
			}
			// 65535 is the marker for an unnamed label, which OnLabeling also skips.
			if (nLabelID == 65535) {
				string stLabelName = ""; // cannot happen: see OnLabeling
				InstructionError(/*L*/"L01aef_I35_I41_LMMIdentifierExpectedX", stLabelName);
				return;
			}
			bool bSeenForwardLabel = false;
			// no break
			icurAhead.MoveNext(false); // available test done b4 this is called
			while (icurAhead.Valid) {
				Instruction instr = icurAhead.PInstruction;
				if (instr.Opcode == SafetyOpCodes.Label && instr.OpArg == nLabelID) {
					bSeenForwardLabel = true;
				} else {
					// something different, go on
				}
				icurAhead.MoveNext(false);
			}
			if (!bSeenForwardLabel) {
				string stLabelName = strtab.GetString(nLabelID);
				_3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis.Helper.ErrorMissingForwardLabel(nLabelID, stLabelName, icurAhead.GetNewAll(), rep, InstructionPosition);
			} else {
				// OK;
			}
		}
		#endregion
	}
}
