using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Code386
{
	/// <summary>
	/// SSE2 unit of 386 code generator
	/// </summary>
	internal class SSE2Unit
	{
		private SSE2Registermanager					_regMan;		// Allocator for SSE2 registers
		private Code386								_codegen;		// Code386 code generator module
		private MemoryStream						_ms;			// Stream for code composition
		private BinaryWriter						_bw;			// Writer for composition of code
		
		/// <summary>
		/// Adapter to code generator
		/// </summary>
		private ICodeAdapter Adapter					{ get { return this._codegen.Adapter; } }
		/// <summary>
		/// CPU of code generator
		/// </summary>
		private CPU386 CPU							{ get { return this._codegen.CPU; } }

		/// <summary>
		/// Creation of SSE2 unit
		/// </summary>
		/// <param name="codegen">Is dependent on reference to code generator module</param>
		public SSE2Unit(Code386 codegen)
		{
			this._ms		= new MemoryStream();
			this._bw		= new BinaryWriter(this._ms);
			this._codegen	= codegen;
			this._regMan	= new SSE2Registermanager(codegen);
		}

		/// <summary>
		/// Number of SSE2 registers, which have been occupied
		/// </summary>
		public int UsedRegisterCount				{ get { return this._regMan.UsedRegisterCount; } }

		/// <summary>
		/// Get list of SSE2 registers
		/// </summary>
		/// <returns>List of SSE2 registers</returns>
		public List<XMMRegister> GetRegisterList() {
			return this._regMan.Registers;
		}
		
		/// <summary>
		/// Create instruction to copy one SSE2 register to another one
		/// </summary>
		/// <param name="RegSource">Source register</param>
		/// <param name="RegDest">Destination register</param>
		/// <param name="tc">Copy operation has been performed in this type</param>
		public void CodeMove(XMMRegister RegSource, XMMRegister RegDest, TypeClass tc)
		{
			// Calculate ModRM byte for register to register move:
			// mod = 11 (register direct), reg = destination register, rm = source register
			byte by = (byte) (0xc0 | ((RegDest.Num << 3) | RegSource.Num));
			// Generate the internal register move code, which is backed by SSE2 instructions
			if ( tc == TypeClass.REAL )
				this.Code( 0xf3, 0x0f, 0x10, by );
			else if ( tc == TypeClass.LREAL )
				this.Code( 0xf2, 0x0f, 0x10, by );
		}
		/// <summary>
		/// Create instructions to load a floating point literal to a given register
		/// </summary>
		/// <param name="RegDest">Destination SSE2 register to load literal to</param>
		/// <param name="literal">Literal to load to usable floating point number</param>
		/// <param name="tc">Load as that type</param>
		public void LoadLiteral(XMMRegister RegDest, ILiteralValue literal, TypeClass tc)
		{
			this._codegen.DebugAssert(this.Adapter.IsReal(tc), "Invalid SSE type");
			if (tc == TypeClass.LREAL) {
				var u64 = new Int64Union();
				u64.m_double = literal.Float;
				// The high dword is pushed first so the low dword ends at the lower address,
				// giving the little-endian double at [ESP].
				this.CPU.CodePush(u64.m_uint1);			// HighDWord
				this.CPU.CodePush(u64.m_uint0);			// LowDWord
				this.CodeLoadRelative(RegDest, Register.ESP, TypeClass.LREAL, 0, Register.NONE, -1);
				// The stack is cleared only after the load, since the literal lives in these
				// pushed bytes until then.
				this.CPU.CodeClearStack(8, true);
			} else {
				var u32 = new Int32Union();
				u32.m_float = (float)literal.Float;
 				this.CPU.CodePush(u32.m_uint);
				this.CodeLoadRelative(RegDest, Register.ESP, TypeClass.REAL, 0, Register.NONE, -1);
				this.CPU.CodeClearStack(4, true);
			}
		}

		/// <summary>
		/// Apply a binary operation to two given SSE2 registers and store result
		/// in given destination register
		/// </summary>
		/// <param name="op">Operator to be applied</param>
		/// <param name="tc">Perform operation in that type</param>
		/// <param name="RegDest">Destination register to store result</param>
		/// <param name="Reg1">Register with left operand</param>
		public void CodeRROp(Operator op, TypeClass tc, XMMRegister RegDest, XMMRegister Reg1)
		{
			this._codegen.DebugAssert(this.Adapter.IsReal(tc), "Invalid SSE type");
			bool	bReal = (tc == TypeClass.REAL);
			byte	bySSEReg = 0x00;

			// Convert register information to byte
			if ( Reg1 != null )
				bySSEReg = (byte) (0xc0 | ( (RegDest.Num << 3) | Reg1.Num ));

			// Dependent on operation codes are different
			switch ( op )
			{
				// Addition
				case Operator.ADD:
				case Operator.ASSIGNADD:
					if ( bReal )
						this.Code( 0xf3, 0x0f, 0x58, bySSEReg );
					else
						this.Code( 0xf2, 0x0f, 0x58, bySSEReg );
					break;
				// Subtraction
				case Operator.SUB:
				case Operator.ASSIGNSUB:
					if ( bReal )
						this.Code( 0xf3, 0x0f, 0x5C, bySSEReg );
					else
						this.Code( 0xf2, 0x0f, 0x5C, bySSEReg );
					break;
				// Multiplication
				case Operator.MUL:
				case Operator.ASSIGNMUL:
					if ( bReal )
						this.Code( 0xf3, 0x0f, 0x59, bySSEReg );
					else
						this.Code( 0xf2, 0x0f, 0x59, bySSEReg );
					break;
				// Division
				case Operator.DIV:
				case Operator.ASSIGNDIV:
					if ( bReal )
						this.Code( 0xf3, 0x0f, 0x5E, bySSEReg );
					else
						this.Code( 0xf2, 0x0f, 0x5E, bySSEReg );
					break;
				// Maximum
                case Operator.MAX:
                    if (bReal) 
                        this.Code(0xf3, 0x0f, 0x5F, bySSEReg);
                    else 
                        this.Code( 0xf2, 0x0f, 0x5F, bySSEReg);
                    break;
				// Minimum
				case Operator.MIN:
					if ( bReal )
						this.Code( 0xf3, 0x0f, 0x5D, bySSEReg );
					else
						this.Code( 0xf2, 0x0f, 0x5D, bySSEReg );
					break;
				// Square root
				case Operator.SQRT:
					if ( bReal )
						this.Code( 0xf3, 0x0f, 0x51, bySSEReg );
					else
						this.Code( 0xf2, 0x0f, 0x51, bySSEReg );
					break;
				// Comparison for equal
				case Operator.EQUAL:
				// Comparison for not equal
				case Operator.NOTEQUAL:
				// Comparison for less than
				case Operator.LESS:
				// Comparison for less than or equal
				case Operator.LESSEQUAL:
				// Comparison for greater than
				case Operator.GREATER:
				// Comparison for greater than or equal 
				case Operator.GREATEREQUAL:
				// Comparisons in function notation
				case Operator.EQ:
				case Operator.NE:
				case Operator.LT:
				case Operator.LE:
				case Operator.GT:
				case Operator.GE:
					// AMD processors are broken on several 386 compares (JLE, JGE).; OptCode 0F 45 < 0F 47 uncritical
					bool useEF34	= false;
					if( this._codegen.bVersionGreaterEqualV35700 ) {
						if (op == Operator.LESSEQUAL || op == Operator.GREATEREQUAL || op == Operator.LE || op == Operator.GE)
							useEF34	= true;
					}
					// Comparisons carry no F3/F2 prefix; double precision uses 66 instead, which
					// shifts the ModRM position by one byte.
					if ( bReal) {
						if (useEF34)
							this.Code( 0x0f, 0x2e, bySSEReg ); 
						else
							this.Code( 0x0f, 0x2f, bySSEReg ); 
					}
					else {
						if (useEF34)
							this.Code( 0x66, 0x0f, 0x2e, bySSEReg ); 
						else
							this.Code( 0x66, 0x0f, 0x2f, bySSEReg ); 
					}
					break;
				// Move SSE2 register to FPU stack to perform operations with it
				case Operator.SIN:
				case Operator.COS:
				case Operator.TAN:
					// Perform a push of current SSE2 register on stack
					this.CodePushXMM(RegDest, tc);
					// Automatically codes a conversion from memory to FPU register
					this.CPU.CodeLoadFPU(Register.ESP, tc, 0, Register.NONE, -1);
					// Execute FPU operator
					this.CPU.CodeFPUOp(op, false);
					// Convert back FPU to SSE2 register
					this.CPU.CodeStoreFPU(Register.ESP, tc, 0, Register.NONE, -1, true);
					// Pop from cpu stack
					this.CodePopXMM(RegDest, tc);
					break;
				default:
					this._codegen.DebugAssert(false, "Invalid SSE operation");
					break;
			}
		}

		/// <summary>
		/// Apply a binary operation to a SSE2 register and an operand in memory
		/// and store result in given destination register
		/// </summary>
		/// <param name="op">Operator to be applied</param>
		/// <param name="tc">Perform operation in that type</param>
		/// <param name="RegDest">Destination register to store result</param>
		/// <param name="usArea">Operand from memory area</param>
		/// <param name="nOffset">Operand from memory offset</param>
		public void CodeRMemOp(Operator op, TypeClass tc, XMMRegister RegDest, ushort usArea, int nOffset)
		{
			this._codegen.DebugAssert(this.Adapter.IsReal(tc), "Invalid SSE type");
			bool	bReal = (tc == TypeClass.REAL);
			int		iRelocOffset = -1;

			// Reset memory for code construction
			this._ms.SetLength(0);

			// Dependent on operation different code is to be generated
			switch ( op )
			{
				// Addition 
				case Operator.ADD:
				case Operator.ASSIGNADD:
					if ( bReal )
						this._bw.Write( (byte)0xf3 );
					else
						this._bw.Write( (byte)0xf2 );
					this._bw.Write( (byte)0x0f );
					this._bw.Write( (byte)0x58 );
					// Save offset of memory operand for relocation in ModRM Code
					iRelocOffset = 3;
					break;
				// Subtraction 
				case Operator.SUB:
				case Operator.ASSIGNSUB:
					if ( bReal )
						this._bw.Write( (byte)0xf3 );
					else
						this._bw.Write( (byte)0xf2 );
					this._bw.Write( (byte)0x0f );
					this._bw.Write( (byte)0x5c );
					// Save offset of memory operand for relocation in ModRM Code
					iRelocOffset = 3;
					break;
				// Multiplication
				case Operator.MUL:
				case Operator.ASSIGNMUL:
					if ( bReal )
						this._bw.Write( (byte)0xf3 );
					else
						this._bw.Write( (byte)0xf2 );
					this._bw.Write( (byte)0x0f );
					this._bw.Write( (byte)0x59 );
					// Save offset of memory operand for relocation in ModRM Code
					iRelocOffset = 3;
					break;	
				// Division
				case Operator.DIV:
				case Operator.ASSIGNDIV:
					if ( bReal )
						this._bw.Write( (byte)0xf3 );
					else
						this._bw.Write( (byte)0xf2 );
					this._bw.Write( (byte)0x0f );
					this._bw.Write( (byte)0x5e );
					// Save offset of memory operand for relocation in ModRM Code
					iRelocOffset = 3;
					break;
				// Maximum
				case Operator.MAX:
                    if (bReal) 
                        this._bw.Write((byte)0xf3); 
                    else 
                        this._bw.Write( (byte)0xf2);
                    
					this._bw.Write( (byte)0x0f );
                    this._bw.Write((byte)0x5f);
					// Save offset of memory operand for relocation in ModRM Code
					iRelocOffset = 3;
					break;
				// Minimum
				case Operator.MIN:
					if ( bReal )
						this._bw.Write( (byte)0xf3 );
					else
						this._bw.Write( (byte)0xf2 );
					this._bw.Write( (byte)0x0f );
					this._bw.Write( (byte)0x5d );
					// Save offset of memory operand for relocation in ModRM Code
					iRelocOffset = 3;
					break;
				// Square root
				case Operator.SQRT:
					if ( bReal )
						this._bw.Write( (byte)0xf3 );
					else
						this._bw.Write( (byte)0xf2 );
					this._bw.Write( (byte)0x0f );
					this._bw.Write( (byte)0x51 );
					// Save offset of memory operand for relocation in ModRM Code
					iRelocOffset = 3;
					break;
				// Comparisons
				case Operator.EQUAL:
				case Operator.NOTEQUAL:
				case Operator.LESS:
				case Operator.LESSEQUAL:
				case Operator.GREATER:
				case Operator.GREATEREQUAL:
				case Operator.EQ:
				case Operator.NE:
				case Operator.LT:
				case Operator.LE:
				case Operator.GT:
				case Operator.GE:
					// AMD processors are broken on several 386 compares (JLE, JGE). OptCode 0F 45 < 0F 47 uncritical
					bool useEF34	= false;
					if( this._codegen.bVersionGreaterEqualV35700 ) {
						if (op == Operator.LESSEQUAL || op == Operator.GREATEREQUAL || op == Operator.LE || op == Operator.GE)
							useEF34	= true;
					}
					if ( bReal ) {
						if (useEF34) {
							this._bw.Write( (byte)0x0f );
							this._bw.Write( (byte)0x2e ); 
							iRelocOffset = 2;
						} else {
							this._bw.Write( (byte)0x0f );
							this._bw.Write( (byte)0x2f ); 
							iRelocOffset = 2;
						}
					}
					else{
						if (useEF34) {
							this._bw.Write( (byte)0x66 );
							this._bw.Write( (byte)0x0f );
							this._bw.Write( (byte)0x2e );
							iRelocOffset = 3;
						} else {
							this._bw.Write( (byte)0x66 );
							this._bw.Write( (byte)0x0f );
							this._bw.Write( (byte)0x2f );
							iRelocOffset = 3;
						}
					}
					break;
				default:
					this._codegen.DebugAssert(false, "Invalid SSE operation");
					break;
			}

			// Make ModRM code for memory offset
			iRelocOffset += this.CPU.CodeModRegRm((byte) RegDest.Num, Register.NONE, Register.NONE, -1, nOffset, true, this._bw);

			this._bw.Flush();
			this._ms.Flush();

			// Emit SSE2 instructions
			int iStart = this.Code(this._ms.ToArray());

			// Reloacte memory operand
			this.CPU.AddRelocation(iStart, usArea, iRelocOffset);
		}
		
		/// <summary>
		/// Load SSE2 register from absolute address
		/// </summary>
		/// <param name="nAddress">Absolute offset in memory</param>
		/// <param name="iArea">Memory area memory offset is to be relocated in</param>
		/// <param name="tc">Convert memory into that type</param>
		/// <param name="RegDest">Load memory into that register</param>
		/// <param name="byRegIndex">Calculate indexed address by adding another register</param>
		/// <param name="nScale">Shift index register</param>
		public void CodeLoadAbsolute(int nAddress, int iArea, TypeClass tc, XMMRegister RegDest, Register byRegIndex, int nScale)
		{
			this._codegen.DebugAssert(this.Adapter.IsReal(tc), "Invalid SSE type");
			bool	bReal = (tc == TypeClass.REAL);
			int		iRelocOffset = 3;

			this._ms.SetLength(0);

			// Generate OpCode for instruction and remember address in instruction for future relocation
			if ( bReal )
				this._bw.Write( (byte)0xf3 );
			else
				this._bw.Write( (byte)0xf2 );
			this._bw.Write( (byte)0x0f );
			this._bw.Write( (byte)0x10 );

			// Add ModRM code for address section in instruction
			iRelocOffset += this.CPU.CodeModRegRm((byte) RegDest.Num, Register.NONE, byRegIndex, nScale, nAddress, true, this._bw);

			// Assemble bytes into instructions
			this._bw.Flush();
			this._ms.Flush();

			// Store instructions
			int iStart = this.Code(this._ms.ToArray());

			// Add address relocation for address offset in instruction
			this.CPU.AddRelocation(iStart, iArea, iRelocOffset);				
		}
		
		/// <summary>
		/// Store SSE2 register to absolute address
		/// </summary>
		/// <param name="nAddress">Absolute offset in memory</param>
		/// <param name="iArea">Memory area memory offset is to be relocated in</param>
		/// <param name="tc">Convert register with that type</param>
		/// <param name="RegSource">Store that register</param>
		/// <param name="byRegIndex">Calculate indexed address by adding another register</param>
		/// <param name="nScale">Shift index register</param>
		public void CodeStoreAbsolute(int nAddress, int iArea, TypeClass tc, XMMRegister RegSource, Register byRegIndex, int nScale)
		{
			this._codegen.DebugAssert(this.Adapter.IsReal(tc), "Invalid SSE type");
			bool	bReal = (tc == TypeClass.REAL);
			int		iRelocOffset = 3;

			this._ms.SetLength(0);

			// Generate OpCode for instruction and remember address in instruction for future relocation
			if ( bReal )
				this._bw.Write( (byte)0xf3 );
			else
				this._bw.Write( (byte)0xf2 );
			this._bw.Write( (byte)0x0f );
			this._bw.Write( (byte)0x11 );

			// Add ModRM code for address section in instruction
			iRelocOffset += this.CPU.CodeModRegRm((byte) RegSource.Num, Register.NONE, byRegIndex, nScale, nAddress, true, this._bw);

			// Assemble bytes into instructions
			this._bw.Flush();
			this._ms.Flush();

			// Store instructions
			int iStart = this.Code(this._ms.ToArray());

			// Add address relocation for address offset in instruction
			this.CPU.AddRelocation(iStart, iArea, iRelocOffset);
		}

		/// <summary>
		/// Load SSE2 register from address relative to a base register
		/// </summary>
		/// <param name="RegDest">Destination SSE2 register</param>
		/// <param name="byRegBase">Register, which holds base address</param>
		/// <param name="tc">Convert memory into that type</param>
		/// <param name="nOffset">Offset to add to base address</param>
		/// <param name="byRegIndex">Calculate indexed address by adding another register</param>
		/// <param name="nScale">Shift index register</param>
		public void CodeLoadRelative(XMMRegister RegDest, Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale)
		{
			this._codegen.DebugAssert(this.Adapter.IsReal(tc), "Invalid SSE type");
			bool	bReal = (tc == TypeClass.REAL);

			this._ms.SetLength(0);

			// Generate OpCode for instruction
			if ( bReal )
				this._bw.Write( (byte)0xf3 );
			else
				this._bw.Write( (byte)0xf2 );
			this._bw.Write( (byte)0x0f );
			this._bw.Write( (byte)0x10 );

			// Add ModRM code for address section in instruction
			this.CPU.CodeModRegRm((byte) RegDest.Num, byRegBase, byRegIndex, nScale, nOffset, false, this._bw);

			// Assemble bytes into instructions
			this._bw.Flush();
			this._ms.Flush();

			// Store instructions
			this.Code(this._ms.ToArray());
		}
		
		/// <summary>
		/// Store SSE2 register to memory
		/// </summary>
		/// <param name="RegSrc">SSE2 register to store</param>
		/// <param name="byRegBase">Register, which holds base address</param>
		/// <param name="tc">Convert memory into that type</param>
		/// <param name="nOffset">Offset to add to base address</param>
		/// <param name="byRegIndex">Calculate indexed address by adding another register</param>
		/// <param name="nScale">Shift index register</param>
		public void CodeStoreRelative(XMMRegister RegSrc, Register byRegBase, TypeClass tc, int nOffset, Register byRegIndex, int nScale)
		{
			this._codegen.DebugAssert(this.Adapter.IsReal(tc), "Invalid SSE type");
			bool	bReal = (tc == TypeClass.REAL);

			this._ms.SetLength(0);

			// Generate OpCode for instruction
			if ( bReal )
				this._bw.Write( (byte)0xf3 );
			else
				this._bw.Write( (byte)0xf2 );
			this._bw.Write( (byte)0x0f );
			this._bw.Write( (byte)0x11 );

			// Add ModRM code for address section in instruction
			this.CPU.CodeModRegRm((byte) RegSrc.Num, byRegBase, byRegIndex, nScale, nOffset, false, this._bw);

			// Assemble bytes into instructions
			this._bw.Flush();
			this._ms.Flush();

			// Store instructions
			this.Code(this._ms.ToArray());
		}

		/// <summary>
		/// Perform a push of a SSE2 register on CPU stack
		/// </summary>
		/// <param name="reg">SSE2 register to push</param>
		/// <param name="tc">Push in that type</param>
		private void CodePushXMM(XMMRegister reg, TypeClass tc)
		{
			// Create a stack frame with the size of SSE2 type to store register operand
			if (tc == TypeClass.REAL )
				this.CPU.CodeAllocateStack(4, true);
			else if (tc == TypeClass.LREAL)
				this.CPU.CodeAllocateStack(8, true);
			else
				this._codegen.DebugAssert(false, "Invalid SSE type");

			// Store SSE2 register into stack frame using current stack pointer as base register
			this.CodeStoreRelative(reg, Register.ESP, tc, 0, Register.NONE, -1);
		}

		/// <summary>
		/// Perform a pop from CPU stack to SSE2 register
		/// </summary>
		/// <param name="reg">SSE2 Register to be loaded</param>
		/// <param name="tc">Pop from CPU stack in that type</param>
		private void CodePopXMM(XMMRegister reg, TypeClass tc)
		{
			// Load SSE2 register from CPU stack base on current stack pointer
			this.CodeLoadRelative(reg, Register.ESP, tc, 0, Register.NONE, -1);

			// Dependent on type correct CPU stack
			if ( tc == TypeClass.REAL )
				this.CPU.CodeClearStack(4, true);
			else if ( tc == TypeClass.LREAL )
				this.CPU.CodeClearStack(8, true);
			else
				this._codegen.DebugAssert(false, "Invalid SSE type");
		}

		/// <summary>
		/// Calculate conversion performed by SSE2 instructions
		/// </summary>
		/// <param name="RegSrc">SSE2 Register, which has to be converted</param>
		/// <param name="tcFrom">Type, conversion is done from</param>
		/// <param name="tcTo">Type, conversion is to be performed to</param>
		/// <returns>Register, which holds reuslt of conversion</returns>
		public XMMRegister CodeConvert(XMMRegister RegSrc, TypeClass tcFrom, TypeClass tcTo)
		{
			// Identical types, no conversion required 
			if ( tcFrom == tcTo ) {
				return RegSrc;
			}

			// TypeCast to floating point necessary
			if (tcTo == TypeClass.REAL || tcTo == TypeClass.LREAL) {

				switch ( tcFrom ) 
				{
						// Conversion from SSE2 register to SSE2 register
					case TypeClass.REAL:
					case TypeClass.LREAL:
						// Generate instructions to convert single precision to double precision and vice versa
						{
							// The same register is source and destination, so the conversion
							// overwrites RegSrc and returns it.
							byte by = (byte) (0xc0 | (RegSrc.Num << 3) | RegSrc.Num);
							if ( tcTo == TypeClass.LREAL )
								this.Code( 0xf3, 0x0f, 0x5a, by );	// cvtss2sd
							else if ( tcTo == TypeClass.REAL )
								this.Code( 0xf2, 0x0f, 0x5a, by );	// cvtsd2ss
							else
								this._codegen.DebugAssert(false, "Invalid SSE2 conversion!");
						}
						return RegSrc;

						// Conversion from CPU register to SSE2 register
					case TypeClass.BOOL:
					case TypeClass.BIT:
					case TypeClass.BYTE:
					case TypeClass.WORD:
					case TypeClass.DWORD:
					case TypeClass.SINT:
					case TypeClass.INT:
					case TypeClass.DINT:
					case TypeClass.USINT:
					case TypeClass.UINT:
					case TypeClass.UDINT:
					case TypeClass.TIME:
					case TypeClass.DATE:
					case TypeClass.DATEANDTIME:
					case TypeClass.TIMEOFDAY:
					case TypeClass.REFERENCE:
					case TypeClass.ENUM:
						{
							// Integer sources must be signed and already in a CPU register; the
							// ModRM rm field is 0, so the value is taken from EAX.
							this._codegen.DebugAssert( RegSrc == null && this.Adapter.IsSigned(tcFrom), "Invalid SSE2 conversion!");
							XMMRegister reg = this.AllocateRegister();
							// A fresh register is allocated here, and the caller owns it and must
							// free it.
							byte by = (byte) (0xc0 | (reg.Num << 3));
							if ( tcTo == TypeClass.REAL ) {
								if ( this.Adapter.IsSigned(tcFrom) )
									this.Code( 0xf3, 0x0f, 0x2a, by );	// cvtsi2ss
								else
									this._codegen.DebugAssert(false, "Invalid SSE2 conversion!");
							} else if ( tcTo == TypeClass.LREAL ) {
								if ( this.Adapter.IsSigned(tcFrom) )
									this.Code( 0xf2, 0x0f, 0x2a, by );	// cvtsi2sd
								else
									this._codegen.DebugAssert(false, "Invalid SSE2 conversion!");
							} else
								this._codegen.DebugAssert(false, "Invalid SSE2 conversion!");
							return reg;
						}

					default:
						this._codegen.DebugAssert(false, "Invalid SSE2 conversion!");
						break;
				}
			} else
				this._codegen.DebugAssert(false, "Invalid SSE2 conversion!");

			// Not implemented or impossible
			return null;
		}
		
		/// <summary>
		/// Allocate an SSE2 register ( by calling register manager ) for internal use
		/// </summary>
		public XMMRegister AllocateRegister()
		{
			return this._regMan.AllocateRegister();
		}

		/// <summary>
		/// Free an SSE2 register back to allocator
		/// </summary>
		/// <param name="reg">Facility to free</param>
		public void FreeRegister(XMMRegister reg)
		{
			this._regMan.FreeRegister(reg);
		}

		/// <summary>
		/// Debugging support: Probe state of SSE2 register manager
		/// </summary>
		public void CheckRegisterManager()
		{
			if ( this._regMan.CheckState() == false )
				this._codegen.DebugAssert(false, "SSE2 registermanager: Invalid state");
		}

		/// <summary>
		/// Generate binary code instructions for SSE2 instructions in CPU
		/// </summary>
		/// <param name="by">SSE2 instructions</param>
		/// <returns>Address of instructions in CPU</returns>
		private int Code(params byte[] by)
		{
			int iAdr = this.CPU.Code(by);
			(this.CPU.CompiledCode[iAdr] as CompiledCode.Instruction).IsSSEInstruction = true;
			return iAdr;
		}	
	}

	/// <summary>
	/// SSE2 floating point unit register handling class
	/// </summary>
	public class XMMRegister
	{
		// Usage count
		private int					m_nUsage;
		// Register ever used
		private bool				m_bEverUsed;
		// Register number
		private byte				m_byRegisterNumber = 0xff;
		
		/// <summary>
		/// Create an SSE2 register
		/// </summary>
		/// <param name="byRegisterNumber">Binary number representing SSE2 register</param>
		public XMMRegister(byte byRegisterNumber)
		{
			// Actually set up an initial state
			this.m_byRegisterNumber = byRegisterNumber;
			this.m_nUsage = 0;
			this.m_bEverUsed = false;
		}

		/// <summary>
		/// Map internal state of SSE2 register to initial zero state
		/// </summary>
		public void Reset()
		{
			this.m_nUsage = 0;
			this.m_bEverUsed = false;
		}

		/// <summary>
		/// Access internal register number
		/// </summary>
		public byte Num				{ get { return this.m_byRegisterNumber; } }

		/// <summary>
		/// Perform allocation of this register
		/// </summary>
		public void Allocate()
		{
			this.m_nUsage++;
			this.m_bEverUsed = true;
		}

		/// <summary>
		/// Perform free of this register
		/// </summary>
		public void Free()
		{
			// Free only decrements; the manager checks afterwards that the count reached zero.
			this.m_nUsage--;
			this.m_bEverUsed = true;
		}
		/// <summary>
		/// Register is in usage
		/// </summary>
		public bool Used			{ get { return this.m_nUsage > 0; } }
		/// <summary>
		/// Register is in usage how many times?
		/// </summary>
		public int Usage			{ get { return this.m_nUsage; } }
		/// <summary>
		/// Register has been used at any time
		/// </summary>
		public bool EverUsed		{ get { return this.m_bEverUsed; } }
	}

	/// <summary>
	/// SSE2 floating point unit register manager class
	/// </summary>
	class SSE2Registermanager
	{
		// Code generator will use internal services here
		private Code386					m_codegenerator;
		// Container for SSE2 registers
		private List<XMMRegister>		m_alRegisters = new List<XMMRegister>();

		/// <summary>
		/// Creation of SSE2 register manager
		/// </summary>
		/// <param name="codegenerator">Register manager is aware of code generator</param>
		public SSE2Registermanager(Code386 codegenerator)
		{
			this.m_codegenerator = codegenerator;
			// Create register objects here
			var registerCount	= 8;	// Imagine, you've got a real 386-Processor ...
			for ( int i = 0; i < registerCount; ++i ) {
				this.m_alRegisters.Add(new XMMRegister((byte)i));
			}
		}
		/// <summary>
		/// Map register manager into initial state
		/// </summary>
		public void Reset()
		{
			foreach ( XMMRegister reg in this.m_alRegisters )
				reg.Reset();
		}

		/// <summary>
		/// Probe internal register state
		/// </summary>
		/// <returns>TRUE = No register in use any more</returns>
		public bool CheckState()
		{
			foreach ( XMMRegister reg in this.m_alRegisters ) {
				// Any non-zero count, whether positive or negative, means allocations and frees
				// did not balance.
				if ( reg.Usage != 0 ) {
					// This means that not all allocated registers are freed
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Allocate an SSE register
		/// </summary>
		public XMMRegister AllocateRegister()
		{
			// Find an unused register from set and assign this register to caller
			foreach ( XMMRegister reg in this.m_alRegisters ) {
				if ( reg.Used == false ) {
					reg.Allocate();
					return reg;
				}
			}

			// No SSE2 register available !
			this.m_codegenerator.DebugAssert(false, "Expression too complex: Use temporary results!");
			// When all registers are busy, XMM0 is handed out after the assertion even though it
			// is in use, so its value can be overwritten.
			return this.m_alRegisters[0];
		}

		/// <summary>
		/// Free an SSE2 register
		/// </summary>
		/// <param name="Reg">Facility to free</param>
		public void FreeRegister(XMMRegister Reg)
		{
			// Simply free and probe for failure
			Reg.Free();
			// A register allocated twice stays in use after a single free, and this assertion
			// reports it.
			this.m_codegenerator.DebugAssert( Reg.Used == false, "Internal error: Register not freed");
		}

		/// <summary>
		/// Give access to SSE2 registers - the whole list
		/// </summary>
		public List<XMMRegister> Registers	{ get { return this.m_alRegisters; } }

		/// <summary>
		/// Get count of used SSE2 registers
		/// </summary>
		public int UsedRegisterCount
		{
			get
			{
				int nResult = 0;
				foreach ( XMMRegister reg in this.m_alRegisters ) {
					if ( reg.Used == true )
						nResult++;
				}
				return nResult;
			}
		}
	}
}
