/*
 * Steps through a list of instructions for one object, using a -1 start and an exclusive end
 * index. For call code, each raw step also records where the current network began and keeps a
 * stack of the CallBegin indices still open. PInstrNrNetworkBegin and PInstrNrBeginSurroundingCall
 * report these two values for diagnostics. Lookahead cursors copy this state, while fresh and
 * lookback cursors restart from the first instruction and rebuild it as they move.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELTELOR.ElreVia;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Semantic;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
	// ANALOGOUS: TableNCC_0in
	[ConditionalActivateMessages("AP.Safety")]
	internal class InstructionCursor : AbstractInstructionProvider
	{
		private bool _bIsCallcode;

		private List<Instruction> _code;

		private bool _bValid;
		private int _nEnum;
		private int _nEnd;

		// In   Iteration over (Call_is_Extent,)Network_By_Network   Out
		private Stack<int> _stackOfInstrNrOfSourroundingCalls;
		// USE AttributeProvider: pri.PInstrNrNetworkBegin -> int;
		private int _instrNrSurroundingNetwork;


		// ANALOGOUS: vp->TheInstruction
		internal InstructionCursor(AbstractObjectProvider opro, List<Instruction> code, bool bIsCallcode) : base(opro, bIsCallcode)
		{
			_bIsCallcode = bIsCallcode;

			_code = code;
			// ANALOGOUS: Ampel80 "NotInitialized0Or1"
			_bValid = _code.Count > 0;
			_nEnum = -1;
			_nEnd = _code.Count;

			_stackOfInstrNrOfSourroundingCalls = new Stack<int>();
			_instrNrSurroundingNetwork = -1;
		}

		// ANALOGOUS: vp->IncrementPeekPointer
		private InstructionCursor(InstructionCursor icur) : base(icur)
		{
			// Copies only the shared code list and mode; callers set the position and tracking
			// state afterwards.
			_bIsCallcode = icur._bIsCallcode;

			_code = icur._code;
		}


		// ANALOGOUS: vp->IncrementPeekPointer
		internal InstructionCursor GetLookahead()
		{
			InstructionCursor icur = new InstructionCursor(this);
			icur._bValid = _bValid;
			icur._nEnum = _nEnum;
			icur._nEnd = _nEnd;

			// Copy the call stack so that the lookahead does not alter this cursor
			icur._stackOfInstrNrOfSourroundingCalls = new Stack<int>(_stackOfInstrNrOfSourroundingCalls.Reverse());
			icur._instrNrSurroundingNetwork = _instrNrSurroundingNetwork;

			return icur;
		}

		internal InstructionCursor GetNewAll()
		{
			InstructionCursor icur = new InstructionCursor(this);

			icur._bValid = _code.Count > 0;
			icur._nEnum = -1;
			icur._nEnd = _code.Count;

			icur._stackOfInstrNrOfSourroundingCalls = new Stack<int>();
			icur._instrNrSurroundingNetwork = -1;

			return icur;
		}



		// ANALOGOUS: vp->Peek(CcodeProvider::Backward == bDirection)
		internal InstructionCursor GetLookback()
		{
			InstructionCursor icur = GetNewAll();

			// Starts from the first instruction, so network and call tracking are rebuilt, and
			// stops just before this cursor's instruction.
			icur._nEnd = _nEnum;

			return icur;
		}


		internal bool Valid
		{
			get => _bValid && _nEnum >= 0 && _nEnum < _nEnd;
		}

		private void MyAssertValid()
		{
			if (!Valid)
			{
				throw new InternalLogicErrorException();
			}
		}


		internal override int PInstructionNr
		{
			get => _nEnum;
		}

		// USE AttributeProvider: pri.PInstrNrNetworkBegin -> int;
		// SEE ErrorFormatting.WriteProblemSourroundingNetwork
		internal override int PInstrNrNetworkBegin
		{
			get => _instrNrSurroundingNetwork;
		}

		// SEE ErrorFormatting.WriteProblemSourroundingCall
		// SEE ErrorFormatting.WriteProblemSourroundingCallIntro
		internal override int PInstrNrBeginSurroundingCall
		{
			// Returns -1 when no call is open; otherwise returns the innermost open CallBegin.
			get => _stackOfInstrNrOfSourroundingCalls.Count == 0 ? -1 : _stackOfInstrNrOfSourroundingCalls.Peek();
		}


		internal override Instruction PInstruction
		{
			get
			{
				MyAssertValid();
				return _code[_nEnum];
			}
		}


		// ANALOGOUS: vp->operator++(0)
		private void MyRawMoveNext()
		{
			_nEnum++;

			// Tracking runs on every raw step, so entries that MoveNext later skips as
			// outcommented still pass through here.
			if (_bIsCallcode && Valid)
			{
				// ANALOGOUS: Ampel80  InstructionCore::m_IndexNetworkBegin=vp_last_NETWORK private;
				if (PInstruction.UncommentedOpcode == SafetyOpCodes.NetworkHead)
				{
					_instrNrSurroundingNetwork = _nEnum;
					// A new network discards any calls left open in the previous one.
					_stackOfInstrNrOfSourroundingCalls.Clear();
				}
				else if (PInstruction.Opcode == SafetyOpCodes.CallBegin)
				{
					_stackOfInstrNrOfSourroundingCalls.Push(_nEnum);
				}
				else if (PInstruction.Opcode == SafetyOpCodes.CallEnd)
				{
					// A CallEnd with nothing open is ignored so the stack is not popped when
					// empty.
					if (_stackOfInstrNrOfSourroundingCalls.Count > 0)
					{
						_stackOfInstrNrOfSourroundingCalls.Pop();
					}
					else
					{
						//NOTE:CDaF253 Found CallEnd before CallBegin; we may not step beyond the input.
					}
				}
			}
		}

		internal bool MoveNext(bool bAlsoOutcommented = false)
		{
			MyRawMoveNext();

			while (Valid)
			{
				if (bAlsoOutcommented || !PInstruction.OutCommented)
				{
					return true;
				}

				MyRawMoveNext();
			}

			return false;
		}
	}
}
