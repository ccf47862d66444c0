/*
 * Generates x86-64 code, through AVX or SSE2, for element-wise vector arithmetic and comparison,
 * vector negation, dot products (ARRCOMPR), and vector loads and stores; it also generates
 * conversions, "this" expressions and CASE statements. Each generator evaluates operand
 * subexpressions with Adapter.Generate between PushAttributes and PopAttributes, reads the
 * operand's register from TopOfStack.Register, emits instructions through m_cpu, and leaves its
 * own result in TopOfStack.Register for the caller. A vector wider than one hardware register is
 * held as a chain of registers linked by PartnerReg, and the loops walk these chains side by side.
 * CASE generation runs in fixed phases: it evaluates the switch value, builds the jump table,
 * emits the label comparisons, then the else part, then the bodies with their labels.
 * GetRegSwitch/SetRegSwitch and GetLabel/SetLabel carry state between these phases.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Plugins;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
	public partial class Codex86_64_V351400 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IDisassembler2, IDisassembler, ISubroutineCodegenerator
	{
		#region IAttributeAccess members

		/// <summary>
		/// Handles negation, dot product and element-wise add, sub, mul, div, equal and not-equal
		/// on vectors, where one binary operand may be a scalar. iIterCount is the number of
		/// chained registers needed. For example, dimension 7 with MaxVectorDim 4 gives (7+4-1)/4 =
		/// 2. Returns false only for an unsupported operator.
		/// </summary>
		bool GenerateOpVecAVX_SSE2(IOperatorExpression op, int[] anNestingDepths, TypeClass tcOperator)
		{
			Assert(bAVX || bSSE2, "Unsupported vector operation");

			int iOperands = op.Operands.Length;

			// An expression of type REFERENCE_TO vector<...> is counted as REFERENCE_TO, therefore DeRefType
			IType t1 = op.Operands[0].Type.DeRefType;
			TypeClass tc1 = t1.Class;
			IType t2 = null;
			TypeClass tc2 = TypeClass.Any;

			IVectorType tVector;
			if (iOperands == 1)
			{
				tVector = (IVectorType)t1;
			}
			else
			{
				t2 = op.Operands[1].Type.DeRefType;
				tc2 = t2.Class;

				// For a binary operation, either operand may be the vector. The other may be a
				// scalar, and the vector type is taken from whichever operand has it.
				tVector = t1 as IVectorType ?? t2 as IVectorType;
			}
			TypeClass baseClass = tVector.Base.Class;
			var dimension = tVector.DimensionInt(Scope, out var isConst);
			int iIterCount = (dimension + MaxVectorDim(baseClass) - 1) / MaxVectorDim(baseClass);

			// When both operands are vectors, the register-memory form is tried first. If it
			// declines by returning false, the register code below is used instead.
			if (tc1 == TypeClass.CLASS && tc2 == TypeClass.CLASS && GenerateRegMemOpVecAVX_SSE2(op, tcOperator))
			{
				return true;
			}

			Operator operatorCode = op.Code;
			switch (operatorCode)
			{
				case Operator.ARITACCNEG:
					Assert(iOperands == 1, "1 operand expected");

					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					Register r0 = TopOfStack.Register;
					PopAttributes();

					// Negates every register of the operand's chain in place, so the chain head r0
					// remains the result.
					for (Register regIter = r0; regIter != null; regIter = regIter.PartnerReg)
						m_cpu.CodeVecROp(op.Code, baseClass, regIter, regIter);

					TopOfStack.Register = r0;
					break;

				case Operator.ARRCOMPR:
				{
					Assert(iOperands == 2, "2 operands expected");

					Register r;
					Register rVal;
					// The operand with the greater nesting depth is generated first. The registers
					// are still assigned to r and rVal by operand position, whatever the order.
					if (anNestingDepths[0] > anNestingDepths[1])
					{
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						r = TopOfStack.Register;
						PopAttributes();

						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						rVal = TopOfStack.Register;
						PopAttributes();
					}
					else
					{
						PushAttributes();
						Adapter.Generate(op.Operands[1]);
						rVal = TopOfStack.Register;
						PopAttributes();

						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						r = TopOfStack.Register;
						PopAttributes();
					}

					Register regIter = r;
					Register partnerIter = rVal;
					// Multiplies lane by lane, walking both chains together. This relies on both
					// operands having chains of the same length.
					while (regIter != null)
					{
						m_cpu.CodeVecRROp(Operator.ARITACCMUL, baseClass, regIter, regIter, partnerIter);
						regIter = regIter.PartnerReg;
						partnerIter = partnerIter.PartnerReg;
					}

					// Collapses the product chain into the single register r. The horizontal adds
					// below then sum that register's lanes.
					r = SumReduceVecRegisters_AVX_SSE2(baseClass, r);

					// AVX: the upper 128 bits are extracted into rVal and added horizontally with
					// the lower half. A second hadd leaves the total for two LREAL lanes. REAL
					// packs four lanes per xmm, so it needs a third hadd: a,b,c,d becomes a+b,c+d
					// and then a+b+c+d.
					if (bAVX)
					{
						// Use and extract/or to sum intra-xmm part of ymm
						m_cpu.CodeAVXVecExtractF128(1, rVal, r);
						m_cpu.CodeAVXVecRRHAddXMM(baseClass, r, r, rVal);

						// Use hadd
						m_cpu.CodeAVXVecRRHAddXMM(baseClass, r, r, r);
						if (baseClass == TypeClass.REAL)
							m_cpu.CodeAVXVecRRHAddXMM(baseClass, r, r, r);

						// rVal served only as scratch after the multiply, so it is freed together
						// with any partners it still has.
						m_cpu.DeallocateRegisterAndPartners(rVal);

						// The sum stays typed as a vector only when the consumer asked for a
						// broadcast vector. Otherwise it becomes a scalar xmm register.
						if (!TopOfStack.BroadcastAsVector)
							r = m_cpu.RegMan.ChangeType(r, RegisterType.SCALAR_XMM);
					}
					else
					{
						// Use shuffle
						if (baseClass == TypeClass.REAL)
						{
							// SSE2 REAL: shuffle 0xB1 swaps neighbouring lanes (order 1,0,3,2), so
							// the add yields pair sums. MOVHLPS then brings the upper pair sum
							// down, and the scalar add leaves the total in lane 0.
							m_cpu.CodeSSE2VecMov(rVal, r);
							m_cpu.CodeSSE2VecShuffle(TypeClass.REAL, rVal, r, 0xB1);
							m_cpu.CodeSSE2VecRROp(Operator.ARITACCADD, TypeClass.REAL, r, rVal);
							m_cpu.CodeSSE2VecMOVHLPS(rVal, r);
							m_cpu.CodeRROpSSE2(Operator.ADD, TypeClass.REAL, r, rVal);
						}
						else
						{
							// SSE2 LREAL has only two lanes, so moving the high one down and doing
							// one scalar add gives the sum.
							m_cpu.CodeSSE2VecMOVHLPS(rVal, r);
							m_cpu.CodeRROpSSE2(Operator.ADD, TypeClass.LREAL, r, rVal);
						}

						m_cpu.DeallocateRegisterAndPartners(rVal);

						r = m_cpu.RegMan.ChangeType(r, RegisterType.SCALAR_XMM);
					}

					TopOfStack.Register = r;
					break;
				}

				case Operator.ARITACCADD:
				case Operator.ARITACCSUB:
				case Operator.ARITACCMUL:
				case Operator.ARITACCDIV:
				case Operator.ARITEQUAL:
				case Operator.ARITNOTEQ:
					{
						Assert(iOperands == 2, "2 operands expected");

						Register r1;
						Register r2;
						// Same depth-first ordering as for ARRCOMPR. A non-vector operand is
						// pushed with the broadcast attribute, so its generator may already
						// deliver it as a vector.
						if (anNestingDepths[0] > anNestingDepths[1])
						{
							if (tc1 == TypeClass.CLASS)
							{
								PushAttributes();
							}
							else
							{
								PushAttributesBroadcastRealAsVector();
							}
							Adapter.Generate(op.Operands[0]);
							r1 = TopOfStack.Register;
							PopAttributes();

							if (tc2 == TypeClass.CLASS)
							{
								PushAttributes();
							}
							else
							{
								PushAttributesBroadcastRealAsVector();
							}
							Adapter.Generate(op.Operands[1]);
							r2 = TopOfStack.Register;
							PopAttributes();
						}
						else
						{
							if (tc2 == TypeClass.CLASS)
							{
								PushAttributes();
							}
							else
							{
								PushAttributesBroadcastRealAsVector();
							}
							Adapter.Generate(op.Operands[1]);
							r2 = TopOfStack.Register;
							PopAttributes();

							if (tc1 == TypeClass.CLASS)
							{
								PushAttributes();
							}
							else
							{
								PushAttributesBroadcastRealAsVector();
							}
							Adapter.Generate(op.Operands[0]);
							r1 = TopOfStack.Register;
							PopAttributes();
						}

						Register rRet;
						// If the scalar operand still arrived as a scalar xmm, it is broadcast to
						// all lanes here. The result is then written into the vector operand's
						// chain, because the scalar has only one register.
						if (tc1 != TypeClass.CLASS)
						{
							if (r1.Type == RegisterType.SCALAR_XMM)   // Was scalar before. Could be optimized by pushing vector.
								m_cpu.CodeVecBroadcast(baseClass, r1, r1);
							rRet = r2;
						}
						else if (tc2 != TypeClass.CLASS)
						{
							if (r2.Type == RegisterType.SCALAR_XMM)   // Was scalar before. Could be optimized by pushing vector.
								m_cpu.CodeVecBroadcast(baseClass, r2, r2);
							rRet = r1;
						}
						else
							rRet = r1;

						// rest counts the elements not yet processed. It is used to detect a
						// partially filled last register.
						int rest = dimension;

						Register regIter = r1;
						Register partnerIter = r2; // partnerIter might be a broadcast scalar that must not be incremented.

						Register retIter = rRet;
						for (int iCount = 0; iCount < iIterCount; iCount++)
						{
							int partLen = Math.Min(MaxVectorDim(baseClass), rest);

							// Only for division, and only on the last register when it is partial,
							// are the unused lanes of the right operand filled. For example,
							// dimension 7 with MaxVectorDim 4 gives partLen 4 and then 3, so only
							// the second pass fills.
							if (partLen != MaxVectorDim(baseClass) && op.Code == Operator.ARITACCDIV)
							{// Fill partial vector with same value
								m_cpu.CodeVecFillRemaining(baseClass, partLen, partnerIter);
							}

							if (bSSE2)
							{
								// The SSE2 two-operand form overwrites its first operand. When the
								// result chain is the right operand, a non-commutative sub or div
								// is done on a copy of the left operand and then moved back, which
								// keeps the left-op-right order.
								if (retIter != regIter && (op.Code == Operator.ARITACCSUB || op.Code == Operator.ARITACCDIV))
								{
									// Result lies in the right operand; compute left op right in a copy.
									Register rCopy = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
									m_cpu.CodeSSE2VecMov(rCopy, regIter);
									m_cpu.CodeSSE2VecRROp(op.Code, baseClass, rCopy, retIter);
									m_cpu.CodeSSE2VecMov(retIter, rCopy);
									m_cpu.DeallocateRegister(rCopy);
								}
								else
								{
									// For commutative operators, or when the result is the left
									// chain, combining the result register with the other operand
									// gives the right value directly.
									Register rTmp = (retIter == regIter) ? partnerIter : regIter; // Make sure rDst is different that rSrc
																								  // to avoid needless copying
									m_cpu.CodeSSE2VecRROp(op.Code, baseClass, retIter, rTmp);
								}
							}
							else
							{
								// The AVX three-operand form writes retIter from both sources, so
								// no copy is needed whichever chain holds the result.
								m_cpu.CodeAVXVecRROp(op.Code, baseClass, retIter, regIter, partnerIter);
							}

							rest -= partLen;

							retIter = retIter.PartnerReg;

							// An operand iterator only advances while its chain continues. A
							// broadcast scalar, held in one register, is therefore reused on every
							// pass while the vector side moves on.
							if (regIter.PartnerReg != null)
								regIter = regIter.PartnerReg;
							if (partnerIter.PartnerReg != null)
								partnerIter = partnerIter.PartnerReg;
						}

						// Deallocate unused operand
						Register partner = (rRet == r1) ? r2 : r1;
						// Frees every register of the operand that is not returned. Each link is
						// cleared before deallocation, so registers are released one at a time.
						while (partner != null)
						{
							Register next = partner.PartnerReg;
							partner.PartnerReg = null;
							m_cpu.DeallocateRegister(partner);
							partner = next;
						}
						TopOfStack.Register = rRet;
						break;
					}

				default:
					Assert(false, "Unsupported vector operation");
					return false;
			}
			return true;
		}


		/// <summary>
		/// Generates optimized code for ARRCOMPR, ARITACCADD, ARITACCSUB, ARITACCMUL 
		/// and ARITACCDIV operators that operate on vectors, taking the right operand from memory.
		/// </summary>

		bool GenerateRegMemOpVecAVX_SSE2(IOperatorExpression op, TypeClass tcOperator)
		{
			// Returns true only when it has fully generated the operation. Otherwise the caller's
			// register path must be used.
			Assert(bAVX || bSSE2, "Unsupported vector operation");

			// When unaligned vectors are allowed, this form is never used.
			if (bAllowUnalignedVectors)
				return false;

			if (op.Operands.Length != 2) 
				return false;

			// One operand has to be memory such that operation can be done in place. Save the register version.
			IExpression op2 = null;
			// The right operand must have a non-relative data location. Its memory is used
			// directly, and only the left operand (held in op2) is generated into registers.
			if (op.Operands[1].DataLocation(Scope) is IDataLocation dpRight && !dpRight.IsRelativ)
				op2 = op.Operands[0];
			else
				return false;

			var vectorType = op.Operands[0].Type.DeRefType as IVectorType;
			TypeClass baseClass = vectorType.Base.Class;
			var widthD = vectorType.DimensionInt(Scope, out var isConst);
			// Division on a partially filled vector declines, as the existing note explains.
			if (op.Code == Operator.ARITACCDIV && IsPartialVector(baseClass, widthD))
			{// Has to be assigned by register because vector elements not accessible from memory
				return false;
			}

			switch (op.Code)
			{
				case Operator.ARITACCADD:
				case Operator.ARITACCSUB:
				case Operator.ARITACCMUL:
				case Operator.ARITACCDIV:
				{
					Assert(op.Operands.Length == 2, "2 operands expected");

					PushAttributes();
					Adapter.Generate(op2);
					Register rightReg = TopOfStack.Register;
					PopAttributes();

					Register regIter = rightReg;
					int offsetLeft = 0;
					// Combines each register of the left chain with memory at an offset that grows
					// by one register width: 16 bytes for SSE2, 32 for AVX. Under AVX, three
					// registers read offsets +0, +32 and +64 from dpRight.Offset.
					while (regIter != null)
					{
						m_cpu.CodeVecRMOp(op.Code, baseClass, regIter, regIter, dpRight.Area, dpRight.Offset + offsetLeft);

						if (bSSE2)
							offsetLeft += 16;
						else if (bAVX)
							offsetLeft += 32;

						regIter = regIter.PartnerReg;
					}
					TopOfStack.Register = rightReg;
					return true;
				}

				case Operator.ARRCOMPR:
				{
					Assert(op.Operands.Length == 2, "2 operands expected");

					PushAttributes();
					Adapter.Generate(op2);
					Register rightReg = TopOfStack.Register;
					PopAttributes();

					Register regIter = rightReg;
					int offsetLeft = 0;
					while (regIter != null)
					{
						// Multiplies lane by lane with the memory operand, then reduces the result
						// exactly as the register-only ARRCOMPR path does.
						m_cpu.CodeVecRMOp(Operator.ARITACCMUL, baseClass, regIter, regIter, dpRight.Area, dpRight.Offset + offsetLeft);

						if (bSSE2)
							offsetLeft += 16;
						else if (bAVX)
							offsetLeft += 32;

						regIter = regIter.PartnerReg;
					}

					rightReg = SumReduceVecRegisters_AVX_SSE2(baseClass, rightReg);

					if (bAVX)
					{
						// Extract high vector
						Register registerY = m_cpu.AllocateRegister(RegisterType.VECTOR_YMM);
						m_cpu.CodeAVXVecExtractF128(1, registerY, rightReg);
						m_cpu.CodeAVXVecRRHAddXMM(baseClass, rightReg, rightReg, registerY);

						// Use hadd
						m_cpu.CodeAVXVecRRHAddXMM(baseClass, rightReg, rightReg, rightReg);
						if (baseClass == TypeClass.REAL)
							m_cpu.CodeAVXVecRRHAddXMM(baseClass, rightReg, rightReg, rightReg);

						m_cpu.DeallocateRegister(registerY);

						if (!TopOfStack.BroadcastAsVector)
							rightReg = m_cpu.RegMan.ChangeType(rightReg, RegisterType.SCALAR_XMM);
					}
					else
					{
						// Use shuffle
						Register register = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
						if (baseClass == TypeClass.REAL)
						{
							m_cpu.CodeSSE2VecMov(register, rightReg);
							m_cpu.CodeSSE2VecShuffle(TypeClass.REAL, register, rightReg, 0xB1);
							m_cpu.CodeSSE2VecRROp(Operator.ARITACCADD, TypeClass.REAL, rightReg, register);
							m_cpu.CodeSSE2VecMOVHLPS(register, rightReg);
							m_cpu.CodeRROpSSE2(Operator.ADD, TypeClass.REAL, rightReg, register);
						}
						else
						{
							m_cpu.CodeSSE2VecMOVHLPS(register, rightReg);
							m_cpu.CodeRROpSSE2(Operator.ADD, TypeClass.LREAL, rightReg, register);
						}

						m_cpu.DeallocateRegister(register);
						rightReg = m_cpu.RegMan.ChangeType(rightReg, RegisterType.SCALAR_XMM);
					}

					TopOfStack.Register = rightReg;
					return true;
				}
			}

			// Negation, equality and other operators are not handled in this form.
			return false;
		}


		/// <summary>
		/// Loads a vector from the address that operand 1 evaluates to, into a newly allocated
		/// register chain. Full registers are loaded first, then any tail shorter than one
		/// register. For example, width 7 with vecLen 4 under SSE2 gives one full load at offset 0
		/// and a 3-element tail at offset 16.
		/// </summary>
		bool GenerateLoadVecAVX_SSE2(IOperatorExpression op)
		{
			Assert(bAVX || bSSE2, "Unsupported vector operation");

			var vectorType = (IVectorType)op.Type;
			int width = vectorType.DimensionInt(Scope, out var isConst);
			TypeClass baseClass = vectorType.Base.Class;

			PushAttributes();
			Adapter.Generate(op.Operands[1]);
			Register r0v = TopOfStack.Register;
			PopAttributes();

			int vecLen = MaxVectorDim(baseClass);
			int offset = 0;

			Register r = AllocateVectorRegister(baseClass, width);
			Register currReg = r;

			while (width >= vecLen)
			{
				m_cpu.CodeLoadVec(baseClass, r0v, null, offset, currReg);

				currReg = currReg.PartnerReg;
				width -= vecLen;
				offset += (bAVX ? 32 : 16);
			}

			if (width > 0)
			{
				// A single remaining element is loaded with a scalar load.
				if (width == 1)
					m_cpu.CodeLoad(baseClass, r0v, null, offset, currReg);
				else if (bSSE2)
				{
					if (width == 2)
					{
						// Two-element SSE2 tail: the elements at offset and offset+4 are loaded
						// separately and interleaved into the low lanes. The REAL type and 4-byte
						// steps assume four-lane single-element registers.
						m_cpu.CodeLoad(TypeClass.REAL, r0v, null, offset, currReg);

						// Set high real
						Register r1 = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
						m_cpu.CodeLoad(TypeClass.REAL, r0v, null, offset + 4, r1);
						m_cpu.CodeSSE2VecUnpack(TypeClass.REAL, true, currReg, r1);
						m_cpu.DeallocateRegister(r1);
					}
					else if (width == 3)
					{
						// Three-element SSE2 tail: the first part comes from CodeSSE2VecLoad. The
						// element at offset+8 is loaded into r1, and MOVLHPS moves it into the
						// upper half of currReg.
						m_cpu.CodeSSE2VecLoad(TypeClass.REAL, r0v, null, offset, currReg, -1, true);

						// Set high real
						Register r1 = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
						m_cpu.CodeLoad(TypeClass.REAL, r0v, null, offset + 8, r1);
						m_cpu.CodeSSE2VecMOVLHPS(currReg, r1);

						m_cpu.DeallocateRegister(r1);
					}
				}
				else if (bAVX)
				{
					// Load partial via regXMM
					m_cpu.CodeAVXVecLoad(baseClass, r0v, null, offset, currReg);

					// Blend dummy zero into used part of YMM-register currReg.
					Register r1 = m_cpu.AllocateRegister(RegisterType.VECTOR_YMM);
					// AVX tail: the partial load is blended with a zero register using a mask with
					// one bit per used lane. For example, width 3 gives (1<<3)-1 = 7.
					m_cpu.CodeVecSetZero(baseClass, r1);
					int mask = ((1 << width) - 1);
					m_cpu.CodeAVXVecBlend(baseClass, currReg, currReg, r1, mask);

					m_cpu.DeallocateRegister(r1);
				}
			}

			// The address register is freed once every load that uses it has been emitted. The
			// caller receives the head of the loaded chain.
			TopOfStack.Register = r;
			m_cpu.DeallocateRegister(r0v);
			return true;
		}


		/// <summary>
		/// Stores the register chain from operand 1 to the address from operand 0. Full registers
		/// are stored first. A shorter tail is written so that no element after the vector's end is
		/// changed. The value chain is returned as the result.
		/// </summary>
		bool GenerateStoreVecAVX_SSE2(IOperatorExpression op)
		{
			Assert(bAVX || bSSE2, "Unsupported vector operation");

			var vectorType = (IVectorType)op.Type;
			int width = vectorType.DimensionInt(Scope, out var isConst);
			TypeClass baseClass = vectorType.Base.Class;

			PushAttributes();
			Adapter.Generate(op.Operands[0]);
			Register r0v = TopOfStack.Register;
			PopAttributes();

			PushAttributes();
			Adapter.Generate(op.Operands[1]);
			Register r1v = TopOfStack.Register;
			PopAttributes();

			Register currReg = r1v;
			int offset = 0;
			int vecCount = 0;

			int vecLen = MaxVectorDim(baseClass);

			while (width >= vecLen)
			{
				m_cpu.CodeStoreVec(baseClass, r0v, null, offset, currReg);

				width -= vecLen;
				offset += (bAVX ? 32 : 16);

				currReg = currReg.PartnerReg;
				vecCount++;
			}

			if (width > 0)
			{
				// A single remaining element is written with a scalar store.
				if (width == 1)
					m_cpu.CodeStore(baseClass, r0v, null, offset, currReg);
				else if (bSSE2)
				{
					if (width == 2)
					{// root XMM high lreal
						// Two-element SSE2 tail: the current 16 bytes are read from memory.
						// Shuffle 0xe4 keeps lanes 0 and 1 of currReg and takes lanes 2 and 3 from
						// memory, so storing the whole register leaves the bytes after the vector
						// unchanged.
						Register r = m_cpu.AllocateRegister(RegisterType.VECTOR_XMM);
						m_cpu.CodeSSE2VecLoad(baseClass, r0v, null, offset, r);
						m_cpu.CodeSSE2VecShuffle(baseClass, currReg, r, 0xe4);
						m_cpu.CodeSSE2VecStore(baseClass, r0v, null, offset, currReg);
						m_cpu.DeallocateRegister(r);
					}
					else if (width == 3)
					{// root XMM high real
						// Three-element SSE2 tail: each lane is stored as a scalar. Shuffle 0xe1
						// swaps lanes 0 and 1 for the +4 store, and MOVHLPS moves lane 2 down for
						// the +8 store. currReg is modified in place by these steps.
						m_cpu.CodeStore(TypeClass.REAL, r0v, null, offset, currReg);
						m_cpu.CodeSSE2VecShuffle(baseClass, currReg, currReg, 0xe1);	// Shuffle upper qwords AA BA BB,
						m_cpu.CodeStore(TypeClass.REAL, r0v, null, offset + 4, currReg);
						m_cpu.CodeSSE2VecMOVHLPS(currReg, currReg);
						m_cpu.CodeStore(TypeClass.REAL, r0v, null, offset + 8, currReg);
					}
				}
				else if (bAVX)
				{
					// AVX tail: 32 bytes are read from the destination and blended with the value,
					// using one mask bit per element (width 5 gives 31), then written back whole.
					Register r = m_cpu.AllocateRegister(RegisterType.VECTOR_YMM);
					// Load YMM, blend with rest to be written
					m_cpu.CodeAVXVecLoad(baseClass, r0v, null, offset, r);
					// Blend srcVec into destVec.
					int blendMask = ((1 << width) - 1);
					m_cpu.CodeAVXVecBlend(baseClass, r, currReg, r, blendMask);
					m_cpu.CodeAVXVecStore(baseClass, r0v, null, offset, r);	// Store using same base, no index register required	
					m_cpu.DeallocateRegister(r);
				}
			}

			TopOfStack.Register = r1v;
			m_cpu.DeallocateRegister(r0v);
			return true;
		}
		#endregion
		#region ICodegenerator6 methods
		/// <summary>
		/// Generate code that can be used for implicit and explicit casting.
		/// </summary>
		public bool Generate(IConversionExpression conv)
		{
			// These locals only receive the outputs of the assertion check and are not used
			// afterwards.
			string strFunction = "";
			TypeClass tcExternal = TypeClass.Bitvalue;
			Assert(!NeedsExternalFunctionCall(conv, ref strFunction, ref tcExternal), "Conversion needs external function call");

			// The conversion's attributes are given to its operand before generation. After
			// CodeConvert, the operand's possibly updated attributes are copied back onto the
			// conversion.
			SetCGAttributes(conv.Exp, GetCGAttributes(conv));
			PushAttributes();
			Adapter.Generate(conv.Exp);						// Generate operand

			Register r0 = TopOfStack.Register; 	// Get 1st result of operand
			PopAttributes();
			TypeClass srcType = conv.From;
			TypeClass dstType = conv.To;

			// CodeConvert may return a different register than r0, so only its return value is
			// published as the result.
			Register rRes = m_cpu.CodeConvert(r0, srcType, dstType, conv.Implicit);

			TopOfStack.Register = rRes;
			// Propagate attributes towards expression evaluation order. Doesn't necessarily correspond with source<->destination order
			// This can't be done any sooner because vec params are needed during code creation
			SetCGAttributes(conv, GetCGAttributes(conv.Exp));
			return true;
		}
		#endregion

		#region ICodegenerator7 methods
		/// <summary>
		/// "This" expression.
		/// </summary>
		/// <param name="thisexp">the expression to generate code for</param>
		/// <param name="expInstead">replace it with this expression instead</param>
		/// <returns>true on success</returns>
		public bool Generate(IThisExpression thisexp, IExpression expInstead)
		{
			// The "this" expression itself emits nothing. The substitute expression is generated,
			// and its register is passed on as the result.
			PushAttributes();
			Adapter.Generate(expInstead);
			Register rThis = TopOfStack.Register;
			PopAttributes();
			TopOfStack.Register = rThis;
			return true;
		}
		#endregion
		#region ICodegenerator8 methods
		/// <summary>
		/// Generate code for a CaseRange.
		/// </summary>
		/// <param name="caserange">CaseRange to generate</param>
		/// <returns>true on success</returns>
		public bool Generate(ICaseRangeExpression caserange)
		{
			// Jumps to skiplbl when the switch value is below Low or above High, and otherwise to
			// the case label. For example, with range 3..7 and switch 5, neither jump is taken and
			// control reaches lbl. GetRegSwitch and GetLabel read values that the CASE label
			// generator stored before generating this range.
			string skiplbl = Adapter.MakeUniqueLabel("__CaseRangeEnd__");
			TypeClass type = caserange.Low.Type.Class;
			Register rSwitch = GetRegSwitch(caserange);
			string lbl = GetLabel(caserange);
			Assert(rSwitch != null, "Case range switch register == null");
			Assert(lbl != null, "Case range switch label == null");

			// generate case-range-begin
			uint val = 0;
			// A literal bound that GetLiteral can read is compared as an immediate. Any other
			// bound is generated into a register that is freed right after the jump.
			if (caserange.Low.IsLiteral
				&& GetLiteral(caserange.Low.Literal(m_scope), type, out val))
				m_cpu.CodeJump(Operator.LT, type, rSwitch, val, skiplbl);
			else
			{
				PushAttributes();
				Adapter.Generate(caserange.Low);
				Register r1 = TopOfStack.Register;
				PopAttributes();
				m_cpu.CodeJump(Operator.LT, type, rSwitch, r1, skiplbl);
				m_cpu.DeallocateRegister(r1);
			}

			// generate case-range-end
			type = caserange.High.Type.Class;
			if (caserange.High.IsLiteral
				&& GetLiteral(caserange.High.Literal(m_scope), type, out val))
				m_cpu.CodeJump(Operator.GT, type, rSwitch, val, skiplbl);
			else
			{
				PushAttributes();
				Adapter.Generate(caserange.High);
				Register r1 = TopOfStack.Register;
				PopAttributes();
				m_cpu.CodeJump(Operator.GT, type, rSwitch, r1, skiplbl);
				m_cpu.DeallocateRegister(r1);
			}

			m_cpu.CodeJump(lbl);
			m_cpu.DefineLabel(skiplbl);
			return true;
		}
		#endregion
		#region ICodegenerator9 methods
		/// <summary>
		/// Generate code for a CaseLabel.
		/// </summary>
		/// <param name="caselabel">CaseLabel to generate</param>
		/// <returns>true on success</returns>
		public bool Generate(ICaseLabelStatement caselabel)
		{
			// Every entry of this label that has no label of its own jumps to one shared fresh
			// CASE label on a match.
			Register rSwitch = GetRegSwitch(caselabel);
			Assert(rSwitch != null, "Case label switch register == null");

			bool bFound = false;
			string lbl = Adapter.MakeUniqueLabel("CASE");
			for (int j = 0; j < caselabel.cases.Length; j++)
			{
				var type = caselabel.cases[j].Type.Class;
				// Entries that already carry a label are skipped. No comparison is emitted for
				// them here.
				if (GetLabel(caselabel.cases[j]) == null)
				{
					if (m_bDisassemble)
					{
						//Disassemble the literal / case label value as comment
						string strLiteral = caselabel.cases[j].ToString();
						AppendComment(strLiteral);
					}
					//	Generieren des Literals:

					uint val = 0;
					// A literal entry becomes an equality jump against an immediate. Any other
					// entry (for example a range) gets the switch register and target label first,
					// so its own generator can emit the tests. Its register is compared for
					// equality only if it returns one.
					if (caselabel.cases[j].IsLiteral && GetLiteral(caselabel.cases[j].Literal(m_scope), type, out val))
						m_cpu.CodeJump(Operator.EQUAL, type, rSwitch, val, lbl);
					else
					{
						SetRegSwitch(caselabel.cases[j], rSwitch);
						SetLabel(caselabel.cases[j], lbl);
						PushAttributes();
						Adapter.Generate(caselabel.cases[j]);
						Register r1 = TopOfStack.Register;
						PopAttributes();

						if (r1 != null)
						{
							//	Generieren der Abfrage:

							m_cpu.CodeJump(Operator.EQUAL, type, r1, rSwitch, lbl);
							m_cpu.DeallocateRegister(r1);
						}
					}

					bFound = true;
				}
			}

			// The shared label is recorded only if some entry jumps to it.
			// Generate(ICaseStatement) defines it in front of the case body.
			if (bFound)
				SetLabel(caselabel, lbl);

			return true;
		}
		#endregion

		#region ICodegenerator10 methods
		/// <summary>
		/// Generate code for a CaseStatement.
		/// </summary>
		/// <param name="casest">CaseStatement to generate</param>
		/// <returns>true on success</returns>
		public bool Generate(ICaseStatement casest)
		{
			//	Now we are generating the code.

			string strOpCode = Adapter.GetOperatorText(Operator.CASE);
			string strOpEnd = Adapter.GetOperatorText(Operator.ENDCASE);
			string strOpCaseNo;
			string skip;
			if (m_bDisassemble)
			{
				//Disassemble the "CASE ... OF" as comment
				string strCase = $"{strOpCode} ({casest.Switch.ToString()}) {strOpEnd}";
				AppendComment(strCase);
			}
			// The CASENO operator text serves as the seed for the unique label that marks the end
			// of the whole CASE.
			strOpCaseNo = Adapter.GetOperatorText(Operator.CASENO);

			// Make unique label for end
			skip = Adapter.MakeUniqueLabel(strOpCaseNo);

			//	Generieren des Falls:

			PushAttributes();
			// The switch value is evaluated once into rSwitch. Every comparison generated below
			// reads this same register.
			Adapter.Generate(casest.Switch);
			Register rSwitch = TopOfStack.Register;
			PopAttributes();

			// The jump table is generated before the label comparisons. Entries that carry a label
			// by then are skipped by the label generator.
			GenerateJumpTable(casest, rSwitch);

			ICase[] cases = casest.Cases;
			foreach (ICase @case in cases)
			{
				// Comparisons are emitted in case order, so the first matching label takes
				// control.
				SetRegSwitch(@case.Label, rSwitch);

				PushAttributes();
				Adapter.Generate(@case.Label);
				PopAttributes();
			}

			// The switch register is freed after the last comparison. The else part and bodies do
			// not read it.
			m_cpu.DeallocateRegister(rSwitch);

			// Generate the else-part (if any)

			if (casest.Else != null)
			{
				// Control reaches this point only when no comparison jumped. It runs the else
				// part, if any, then jumps to the end label.
				if (m_bDisassemble)
				{
					AppendComment(Adapter.GetOperatorText(Operator.ELSE));
				}
				m_cpu.DefineBreakpoint(casest.Else);
				PushAttributes();
				Adapter.Generate(casest.Else);

				PopAttributes();
				m_cpu.CodeJump(skip);
			}
			else
			{
				m_cpu.CodeJump(skip);
			}

			// Generate the sub-statements

			for (int i = 0; i < cases.Length; i++)
			{
				// The case's shared label and every per-entry label are defined right before its
				// body, so every jump emitted above lands on it.
				ICase @case = cases[i];

				string lbl = GetLabel(@case.Label);
				if (lbl != null)
					m_cpu.DefineLabel(lbl);

				for (int j = 0; j < @case.Label.cases.Length; j++)
				{
					lbl = GetLabel(@case.Label.cases[j]);
					if (lbl != null)
						m_cpu.DefineLabel(lbl);
				}

				// Each body except the last jumps to the end label. The last one falls through to
				// the end label, which is defined right after it.
				m_cpu.DefineBreakpoint(@case.Controlled);
				PushAttributes();
				Adapter.Generate(@case.Controlled);
				PopAttributes();

				// generate endcase

				if (i != cases.Length - 1)
					m_cpu.CodeJump(skip);
			}

			if (m_bDisassemble)
			{
				AppendComment(strOpCaseNo);
			}
			// The end label follows the last body and is the target of the else part's jump and of
			// every other body's jump.
			m_cpu.DefineLabel(skip);
			return true;
		}
		#endregion
	}
}
