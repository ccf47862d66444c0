using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;


namespace PELTELOR.ElreVia.Codex86_64.V351400
{
	public partial class Codex86_64_V351400 : IX8664Codegenerator, ICPUCodegenerator
	{
		private readonly CPUx86_64			m_cpu;			// CPU class

		private ICodeAdapter4					m_codeadapter;	// Adapter for compiled code
		private IScope							m_scope;		// Current scope
			
		private Stack						m_stackAttributes = new Stack();

		private string						m_stExitLabel;		// Current return label
		private string						m_stContinueLabel;	// Current continue label

		private int							m_nScratchOffset;	// offset of callee parameters


		// extended settings
		private bool m_bGenerateBreakpointMarkAfterExternalCall;
		private bool m_bLTick;	// use 64bit timer
		private bool m_bRuntimeFeatureSetNextStatement;	// true is SetNextStatement feature is supported by current runtime
		private bool m_bDisassemble;

		private bool m_bFPU;	// version with old coprocessor
		private bool m_bSSE2;	// Generate SSE2 vectorization instructions
		private bool m_bAVX;	// Generate AVX vectorization instructions
		private bool m_bAllowUnalignedVectors = true;

		private Version m_runtimeVersion;

		private readonly ICompilerVersionManager6 CompilerVersionMgr;
		private readonly LocalTargetSettings LocalTargetSettings;
		private readonly ILMServiceProvider LmServiceProvider;

		#region Shortcuts

		public ICodeAdapter4 Adapter { get { return m_codeadapter; } }

		private IScope Scope { get { return m_scope; } }

		public bool bFPU { get { return m_bFPU; } }

		public bool bSSE2 { get { return m_bSSE2; } }

		public bool bAVX { get { return m_bAVX; } }

		public bool bAllowUnalignedVectors { get { return m_bAllowUnalignedVectors; } }

		public RegisterType VecRegType { get { return bAVX ? RegisterType.VECTOR_YMM : RegisterType.VECTOR_XMM; } }

		#endregion

		public Codex86_64_V351400(ICompilerVersionManager6 compilerVersionMgr, ITargetSettingsProvider targetSettingsProvider, ILMServiceProvider lmServiceProvider)
		{
			CompilerVersionMgr = compilerVersionMgr;
			LocalTargetSettings = new LocalTargetSettings(targetSettingsProvider);
			LmServiceProvider = lmServiceProvider;

			m_cpu = new CPUx86_64(compilerVersionMgr);
		}

		/// <summary>
		/// Vector register size in bytes: 32 for AVX, 16 for SSE2, 0 when the coprocessor path is
		/// used. It also serves as the SIMD memory alignment.
		/// </summary>
		public int VectorRegisterSize { get { return bAVX ? 0x20 : bSSE2 ? 0x10 : 0x00; } }

		public bool TryGetIntProperty(CodegeneratorIntProperty cgpProperty, out Int32 value)
		{
			switch (cgpProperty)
			{
				case CodegeneratorIntProperty.SizeOfVectorRegister:
				{
					value = VectorRegisterSize;
					return true;
				}
				case CodegeneratorIntProperty.SIMDMemoryAlignment:
				{
					value = VectorRegisterSize;
					return true;
				}
				case CodegeneratorIntProperty.SIMDVarsizeAlignment:
				{
					value = 0x20;	// AVX: always align up to 32 byte 
					return true;
				}
			}
			value = 0;
			return false;
		}

		/// <summary>
		/// Returns the maximum vector dimension for base type classes which could be implemented by the platform
		/// </summary>
		/// <param name="tc">Base type class</param>
		/// <returns>If the requested type class is not supported or vectorization is not supported the return value is 0.</returns>
		public int MaxVectorDim(TypeClass tc)
		{
			if (bAVX)
			{
				if (tc == TypeClass.T_LREAL) return 4;
				if (tc == TypeClass.T_REAL) return 8;
			}
			else if (bSSE2)
			{
				if (tc == TypeClass.T_LREAL) return 2;
				if (tc == TypeClass.T_REAL) return 4;
			}
			return 0;
		}

		///	<summary>
		///	Checks if the given dimension in conjunction with a base type class requires a doubled register.
		///	</summary>
		///	<param name="tc">Base type class of the vector</param>
		///	<param name="dimension">Dimensionsize</param>
		///	<returns>Returns true if a doubled register is needed.</returns>
		public bool IsPartialVector(TypeClass tc, Int32 dimension)
		{
			if (bAVX)
			{
				// With AVX a register holds 32 bytes, so any vector whose byte size is not a
				// multiple of 32 leaves part of the last register unused. Example: 3 LREAL = 24
				// bytes, so the vector is partial.
				int nVectorSize = dimension * (tc == TypeClass.T_LREAL ? 8 : 4);
				if (nVectorSize % 32 != 0) return true; // "partial" register supplement needed
			}
			else if (bSSE2)
			{
				// With SSE2 a register holds 16 bytes, so any vector whose byte size is not a
				// multiple of 16 leaves part of the last register unused.
				int nVectorSize = dimension * (tc == TypeClass.T_LREAL ? 8 : 4);
				if (nVectorSize % 16 != 0) return true; // "partial" register supplement needed
			}
			return false;
		}

		private Register AllocateVectorRegister(TypeClass tc, Int32 dimension)
		{
			// Number of chained registers needed, rounded up. With AVX and REAL (8 lanes) a
			// dimension of 10 gives (10 + 7) / 8 = 2 registers; with SSE2 and LREAL (2 lanes) a
			// dimension of 3 gives 2. MaxVectorDim returns 0 when no vector unit is active, so
			// this must only be reached with SSE2 or AVX enabled.
			int nDim = (dimension + MaxVectorDim(tc)-1) / MaxVectorDim(tc);

			Register reg = m_cpu.AllocateRegister(VecRegType);
			Register regFirst = reg;

			// The first register is returned; further registers hang off PartnerReg, and
			// LoadVec/StoreVec walk that chain in the same order, one register per MaxVectorDim
			// elements.
			for (int i = 1; i < nDim; i++)
			{
				reg.PartnerReg = m_cpu.AllocateRegister(VecRegType);
				reg = reg.PartnerReg;
			}
			return regFirst;
		}

		private void PushAttributesBroadcastRealAsVector()
		{
			Attributes attr = new Attributes();
			attr.BroadcastAsVector = true;
			m_stackAttributes.Push(attr);
		}
		
		private void PushAttributes()
		{
			Attributes attr = new Attributes();
			m_stackAttributes.Push(attr);
		} // void PushAttributes()
		
		private void PopAttributes()
		{
			m_stackAttributes.Pop();
		} // void PopAttributes()
		
		private bool IsStatement()
		{
			if(m_stackAttributes.Count == 0) return false;
			Attributes attr = m_stackAttributes.Peek() as Attributes;
			return attr.IsStatement;
		} // bool IsStatement()

		private void PushAttributes(Register Reg)
		{
			Attributes attr = new Attributes();
			attr.Register = Reg;
			m_stackAttributes.Push(attr);
		}
		
		private void PushAttributes(bool bOptimizeJump, string stLabel, bool bJumpIfFalse)
		{
			var attributes = new Attributes
			{
				OptimizeJump = bOptimizeJump,
				Label = stLabel,
				JumpIfFalse = bJumpIfFalse,
			};
			m_stackAttributes.Push(attributes);
		}
		
		private void PushAttributes(Register Reg, bool bIsStatement)
		{
			Attributes attr = new Attributes();
			attr.Register = Reg;
			attr.IsStatement = bIsStatement;
			m_stackAttributes.Push(attr);
		}
		
		private void PushAttributes(bool bIsStatement)
		{
			var attr = new Attributes { IsStatement = bIsStatement };
			m_stackAttributes.Push(attr);
		}

		private Attributes TopOfStack
		{
			get
			{
				// Returns null when no frame has been pushed; callers that write to
				// TopOfStack.Register need an active frame.
				if (m_stackAttributes.Count == 0)
				{
					return null;
				}
				return m_stackAttributes.Peek() as Attributes;
			}
		}
		
		public static bool IsVectorOperator(Operator op)
		{
			switch(op)
			{
				case Operator.VEC_ADD:
				case Operator.VEC_AND:
				case Operator.VEC_DIV:
				case Operator.VEC_MOD:
				case Operator.VEC_MUL:
				case Operator.VEC_OR:
				case Operator.VEC_SUB:
				case Operator.VEC_XOR:
					return true;
				default:
					return false;
			}
		}

		#region ICodegenerator Members
		
		public void Initialize(ICodeAdapter codeadapter, IScope scope)
		{
			m_codeadapter = codeadapter as ICodeAdapter4;
			m_scope = scope;
			
			// This flag should already be checked in Index/Versioncheck, so this is just an emergency
			// fallback for unsafe backwards compatible compile.
			if (scope.IsDefined("AVXUNIT_ENABLE"))
				m_bAVX = true;

			// SSE2 could not be enabled if AVX is on
			if (m_bAVX)
				m_bSSE2 = false;

			// The FPU path is used only when neither vector unit is on; this must follow the
			// AVX/SSE2 decision above, since SSE2 has just been cleared if AVX is set.
			m_bFPU = !m_bSSE2 && !m_bAVX;
			
			m_cpu.Initialize(this, codeadapter, scope);

			if(bVersionGreaterEqualV35620 && scope.IsDefined("LTICK"))
			{
				m_bLTick = true;
			}
			
		} // void Initialize(...)

		public void Setup(ITargetSettings targetSettings)
		{
			if (targetSettings == null) return;

			m_cpu.bWindowsStackAllocation = LocalTargetSettings.WindowsStackAllocation.GetBoolValue(targetSettings);
			m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
			m_bLTick = LocalTargetSettings.LTick.GetBoolValue(targetSettings);
			m_bRuntimeFeatureSetNextStatement = LocalTargetSettings.SetNextStatementSupported.GetBoolValue(targetSettings);

			if (LocalTargetSettings.TrgOperatingSystem.GetStringValue(targetSettings).Trim() == "Linux")
			{
				m_cpu.bSystemVCallingConvention = true;
			}	

			if (bVersionGreaterEqualV35200)
			{
				m_bSSE2 = LocalTargetSettings.SSE2Unit.GetBoolValue(targetSettings);
			}

			// AVX and SSE2 are read here independently; Initialize later clears SSE2 when AVX is
			// on, so Setup must run before Initialize for the vector mode to be resolved.
			m_bAVX = LocalTargetSettings.AVXUnit.GetBoolValue(targetSettings);
			m_runtimeVersion = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings));
		}

		public bool bVersionGreaterEqualV35100 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); } }
		public bool bVersionGreaterEqualV35200 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); } }
		public bool bVersionGreaterEqualV35340 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); } }
		public bool bVersionGreaterEqualV35400 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0); } }
		public bool bVersionGreaterEqualV35500 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); } }
		public bool bVersionGreaterEqualV35600 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); } }
		public bool bVersionGreaterEqualV35620 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20); } }
		public bool bVersionGreaterEqualV35700 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); } }
		public bool bVersionGreaterEqualV35720 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 20); } }
		public bool bVersionGreaterEqualV35800 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); } }
		public bool bVersionGreaterEqualV35900 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }
		public bool bVersionGreaterEqualV351000 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0); } }
		public bool bVersionGreaterEqualV351060 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60); } }
		public bool bVersionGreaterEqualV351100 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); } }
		public bool bVersionGreaterEqualV351120 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 20); } }
		public bool bVersionGreaterEqualV351200 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); } }
		public bool bVersionGreaterEqualV351400 { get { return CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); } }

		public void StartGeneration()
		{
		} // void StartGeneration()
		
		public void EndGeneration()
		{
		} // void EndGeneration()

		public bool PritatroByteOrder
		{
			get { return false; }
		}

		public void Generate(ICompiledPOU cpou, bool bKeepCompileInformation)
		{
			Generate(cpou,
					 cpou.ParseTree as ISequenceStatement,
					 bKeepCompileInformation,
					 null);
		}

		public void Generate(
			ICompiledPOU cpou, 
			ISequenceStatement mainRoutine,
			bool bKeepCompileInformation,
			IEnumerable<ISubroutineStatement> subroutines)
		{

			// The attribute stack is reset at the start of each POU, and the assert below requires
			// it to be empty again after all code is generated, so every push during generation
			// must be matched by a pop.
			m_stackAttributes.Clear();
			ISignature sig = Adapter.FindSignature(cpou.SignatureId);

			bool bFrame = cpou.GetFlag(CompiledPOUFlags.SysFrame);
	
			m_nScratchOffset = 0;
			int nFrameOffset = 0;
			// Without a signature no frame offset or scratch offset is reserved. With a signature
			// the frame covers callee parameters plus scratch space, and scratch data starts right
			// after the callee area.
			if (sig != null)
			{
				nFrameOffset = sig.CalleeSize + cpou.ScratchSize;
				m_nScratchOffset = sig.CalleeSize;
				if (CPPCompatible (sig) || (CPPExternal(sig)))
				{
					// CPP or CPP EXTERNAL Function/FunctionBlock

					bFrame = true;
				}
			}

			m_stExitLabel = null;

			// determine data area index
			int iDataArea = -1;
			// Takes the first area flagged as default data area; if none exists the index stays -1
			// and the assert below fires.
			foreach (IArea area in Adapter.GetAreasRecursive())
			{
				if((area.Flags & AreaFlags.DEFAULTDATAAREA) != 0)
				{
					iDataArea = area.Index;
					break;
				}
			}
			Assert(iDataArea >= 0, "No data area defined");
					
			// Prepare Frame for the POU before nested statements begin execution
			// NOTE: This function does link registers nesessary for the code generation. This
			// function should be called before any other function, especially GenerateCode().
			m_cpu.GeneratePOUProlog(bFrame, nFrameOffset, sig, iDataArea);
			
			// The main routine is generated inside its own attribute frame so expression results
			// have a TopOfStack to write their register into.
			PushAttributes();
			Adapter.Generate(mainRoutine);
			PopAttributes();
	
			// Restore Frame for the POU after nested statements end execution
			// NOTE: This function does link registers nesessary for the code generation. This
			// function should be called before any other function, especially GenerateCode().
			m_cpu.GeneratePOUEpilog(sig, bFrame, nFrameOffset);

			// Subroutines are generated after the POU epilog, so their code follows the main
			// routine's return path.
			if (subroutines != null)
			{
				foreach (ISubroutineStatement subroutine in subroutines)
				{
					Adapter.Generate(subroutine);
				}
			}

			Assert(m_stackAttributes.Count == 0, "Attributstack not clear!");
	
			// Generate code for select code
			ICompiledCode3 cs = m_cpu.GenerateCode(cpou);
			cpou.CompiledCode = cs;

			// Listing entries are kept only when the caller asks for compile information.
			if(!bKeepCompileInformation)
				cs.ClearListEntries();

		} // void Generate(...)

		public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq)
		{
			// Generate compiled code for try subroutine and his child objects
			// calls Generate for all child objects
			m_cpu.DefineBreakpoint(seq);
			AppendComment("Begin of TryBlock");
			m_cpu.GenerateTryProlog();
			
			PushAttributes();
			Generate(seq);
			PopAttributes();
			
			m_cpu.GenerateTryEpilog();
			AppendComment("End of TryBlock");
		
		} // void GenerateTrySubroutine(...)

		public bool SupportsTryCatch
		{
			get { return false; }
		}

		public void GenerateFramePointer()
		{
			Register rTempReg = m_cpu.AllocateRegister();

			m_cpu.CodeMove(m_cpu.FramePointer, rTempReg, TypeClass.T_POINTER);
			TopOfStack.Register = rTempReg;
		}

		public void GenerateLiteral(ILiteralExpression literalexp)
		{
			LoadLiteral(literalexp.LiteralValue, literalexp.Type.DeRefType.Class);
		}

		public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
		{
			LoadLiteral(literal, varexp.Type.DeRefType.Class);
		}

		private void LoadLiteral(ILiteralValue literal, TypeClass tc)
		{
			// A literal must be loaded into a fresh result slot; a register already present there
			// would be lost.
			Assert(TopOfStack.Register == null, "Register already allocated");

			bool bIsScalar_Real = Adapter.IsReal(tc);
			Register rTempReg = null;
			// Integers, strings and booleans go to a general register. REAL values get an XMM
			// register only with SSE2 or AVX; in FPU mode no register is allocated and rTempReg
			// stays null.
			if (!bIsScalar_Real) rTempReg = m_cpu.AllocateRegister();
			else
			{
				if (bAVX || bSSE2) rTempReg = m_cpu.AllocateRegister(RegisterType.SCALAR_XMM);
			}

			if (rTempReg != null) TopOfStack.Register = rTempReg;

			switch (literal.KindOf)
			{
				case KindOfLiteral.BOOL:
					// A boolean is loaded as 0 or 1 in a DWORD, regardless of the declared type
					// class.
					byte nValue = 0;
					if (literal.Bool == true) nValue = 1;
					m_cpu.CodeLoadConstant(nValue, rTempReg, TypeClass.T_DWORD);
					break;

				case KindOfLiteral.INTEGER:
					// Signed values are passed as their two's complement bit pattern, e.g. -1
					// becomes 0xFFFFFFFFFFFFFFFF; the type class tc decides how many bits are
					// used.
					m_cpu.CodeLoadConstant((ulong)literal.SignedLong, rTempReg, tc);
					break;

				case KindOfLiteral.UINTEGER:
					m_cpu.CodeLoadConstant(literal.UnsignedLong, rTempReg, tc);
					break;

				case KindOfLiteral.STRING:
					m_cpu.CodeLoadConstant(literal.String, rTempReg, tc);
					break;

				case KindOfLiteral.REAL:
					m_cpu.CodeLoadConstant(literal.Float, rTempReg, tc);
					break;

				default:
					Assert(false, "Unknown literal!");
					break;
			}

		} // LoadLiteral

		private void HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am, out Register RegIndex, out int nScale, bool bExtend)
		{
			RegIndex = null;
			nScale = 0;

			IExpression exprindex = null;

			if(indexinfo != null)
			{
				exprindex = indexinfo.IndexExpression;
                nScale = indexinfo.BaseSize;
			}
			
			if (exprindex != null)
			{
				PushAttributes();
				Adapter.Generate(exprindex);

				RegIndex = TopOfStack.Register;
				PopAttributes();

                // since generate index calculation, MOV32 op will extend upper 32 bits to 0
                if (bExtend && bVersionGreaterEqualV35800 && !Adapter.IsLInteger(exprindex.Type.DeRefType.Class))
                {
                    TypeClass tcTarget = TypeClass.T_DWORD;
					if (Adapter.IsSigned(exprindex.Type.DeRefType.Class))
						tcTarget = TypeClass.T_DINT;

                    m_cpu.CodeExtendRegister(tcTarget, RegIndex);
                }
			}
		} // void HandleIndexPreLoad()

		private void HandleIndexPostLoad(IIndexInfo indexinfo, Register RegIndex)
		{
			// The index register is released only when HandleIndexPreLoad actually generated one,
			// which it does exactly when an index expression exists.
			if(indexinfo != null && indexinfo.IndexExpression != null)
			{
				Assert(RegIndex != null, "No index register!");
				m_cpu.DeallocateRegister(RegIndex);
			}
		} // void HandleIndexPostLoad()

		public void LoadVec(TypeClass basetc, Int32 dimension, Register regBase, Register regIndex, int nOffset, int nScale, out Register regDest)
		{
			regDest = AllocateVectorRegister(basetc, dimension);
			Register dest = regDest;

			// Each step moves one full register worth of elements; the memory offset advances by
			// the element size, e.g. AVX with LREAL moves 4 elements per step, so the second step
			// reads at nOffset + 4 * 8 = nOffset + 32.
			for (Int32 i = 0; i < dimension; i += MaxVectorDim(basetc))
			{
				m_cpu.CodeLoadVec(basetc, regBase, regIndex, nOffset + i * Adapter.GetTypeSize(basetc), dest, nScale, true);
				dest = dest.PartnerReg;
			}
		}

		public void StoreVec(TypeClass basetc, Int32 dimension, Register regBase, Register regIndex, int nOffset, int nScale, Register regSrc)
		{
			Register src = regSrc;

			// Must walk the PartnerReg chain exactly as LoadVec built it, otherwise the parts of
			// the vector are written to the wrong offsets.
			for (Int32 i = 0; i < dimension; i += MaxVectorDim(basetc))
			{
				m_cpu.CodeStoreVec(basetc, regBase, regIndex, nOffset + i * Adapter.GetTypeSize(basetc), src, nScale, true);
				src = src.PartnerReg;
			}
		}
		public void GenerateVarBase(bool read, ICompiledType ctype, Register baseReg, Register indexReg, int nOffset, int nScale)
		{
			bool bIsScalar_Real = Adapter.IsReal(ctype.Class);
			bool bVector = ctype.Class == TypeClass.T_VEC;

			if(read) // Generate Read
			{
				if (bVector)
				{
					TypeClass tc = (ctype as IVectorType).Base.Class;
					bool bUnknownSize;
					int nDimSize = (ctype as IVectorType).DimensionInt(Scope, out bUnknownSize);

					Register regDest;

					LoadVec(tc, nDimSize, baseReg, indexReg, nOffset, nScale, out regDest);
					TopOfStack.Register = regDest;
				}
				else if (bIsScalar_Real)
				{
					if(bFPU)
					{
						m_cpu.CodeLoadFPU(ctype.Class, baseReg, indexReg, nOffset, nScale);
					}
					else if(bAVX || bSSE2)
					{
						// A broadcast request fills a full vector register with the scalar so it
						// can take part in vector arithmetic; otherwise only a scalar XMM register
						// is used.
						if (TopOfStack.BroadcastAsVector)
						{
							TopOfStack.Register = m_cpu.AllocateRegister(VecRegType);
							m_cpu.CodeLoadVecBroadcast(ctype.Class, baseReg, indexReg, nOffset, TopOfStack.Register, nScale);
						}
						else
						{
							TopOfStack.Register = m_cpu.AllocateRegister(RegisterType.SCALAR_XMM);
							m_cpu.CodeLoad(ctype.Class, baseReg, indexReg, nOffset, TopOfStack.Register, nScale);
						}
					}
				}
				else // Non REAL, non VECTOR
				{
					TopOfStack.Register = m_cpu.AllocateRegister();
					m_cpu.CodeLoad(ctype.Class, baseReg, indexReg, nOffset, TopOfStack.Register, nScale);
				}
			}
			else // Generate Write
			{
				// In FPU mode the value to be stored sits on the coprocessor stack, not in a
				// register. IsStatement decides how the FPU store treats that value.
				if(bIsScalar_Real && bFPU)
				{
					Assert(TopOfStack.Register == null, "Invalid register usage");
					m_cpu.CodeStoreFPU(ctype.Class, baseReg, indexReg, nOffset, nScale, IsStatement());
				}
				else if (bVector)
				{
					TypeClass tc = (ctype as IVectorType).Base.Class;
					bool bUnknownSize;
					int nDimSize = (ctype as IVectorType).DimensionInt(Scope, out bUnknownSize);

					StoreVec(tc, nDimSize, baseReg, indexReg, nOffset, nScale, TopOfStack.Register);
				}
				else
				{
					m_cpu.CodeStore(ctype.Class, baseReg, indexReg, nOffset, TopOfStack.Register, nScale);
				}
			}
		} // void GenerateVarBase()
		
		public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
		} // void GenerateDirectAddress(...)
			
		public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			Register RegIndex = null;
			int nScale = 0;
			HandleIndexPreLoad(indexinfo, am, out RegIndex, out nScale, false);

			Register regGlobPointer = m_cpu.GetGlobalDataPointer(iArea);

			bool bIsScalar_Real = Adapter.IsReal(ctype.Class);
			TypeClass tcBase = ctype.Class;

			if (am.GetAccessMode(AccessModeFlags.READ))
			{
				if(am.GetAccessMode(AccessModeFlags.ADDR))
				{
					TopOfStack.Register = m_cpu.AllocateRegister();
					m_cpu.CodeLoadAddress(regGlobPointer, RegIndex, nAddress, TopOfStack.Register, nScale);
				}
				else
				{
					GenerateVarBase(true, ctype, regGlobPointer, RegIndex, nAddress, nScale);
				}		
			}				
			else if (am.GetAccessMode(AccessModeFlags.WRITE))
			{
				GenerateVarBase(false, ctype, regGlobPointer, RegIndex, nAddress, nScale);
			}
			else if (am.GetAccessMode(AccessModeFlags.TESTSET) || am.GetAccessMode(AccessModeFlags.TESTRESET))
			{
				// im Falle einer TAS- oder TAR-Operation wird das TopOfStack.Register zwar beschrieben (MOV-Operation),
				// allerdings gibt es hier nur 2 Moeglichkeiten:
				// a) Ziel ist a.test ==> das aktuelle Bit wird ermittelt und danach umgehend in die entsprechende FLAGS-Variable geschrieben
				// o.) Ziel ist a.set ==> das aktuelle Bit wird am Ende der Zuweisung in jenes Bit zurueckgeschrieben,
				//						  von wo es der Optimierer holte, in dem er eine BTx-Instruktion generiert

				// da der Wert in TopOfStack.Register keiner weiteren Verwendung unterliegt, kann das CPU-Flag umgehend geschrieben werden !!
				string LabelSetResetEnd = Adapter.MakeUniqueLabel("SETRESET_END");
				// Jumps past the store when the value in TopOfStack.Register is zero, so the
				// target bit is only touched when the tested value is set; TESTSET then writes
				// that value back and TESTRESET writes zero.
				m_cpu.CodeJump(Operator.NOT, ctype.Class, TopOfStack.Register, 0, LabelSetResetEnd);

				if(am.GetAccessMode(AccessModeFlags.TESTSET))
				{
					m_cpu.CodeStore(ctype.Class, regGlobPointer, RegIndex, nAddress, TopOfStack.Register, nScale);
				}
				else // am.GetAccessMode(AccessModeFlags.TESTRESET)
				{
					// TESTRESET stores a fresh zero instead of the tested value; the temporary
					// register is released right after the store so the allocation count stays
					// balanced.
					Register TempValue = m_cpu.AllocateRegister();
					m_cpu.CodeLoadConstant(0, TempValue, TypeClass.T_DWORD);

					m_cpu.CodeStore(ctype.Class, regGlobPointer, RegIndex, nAddress, TempValue, nScale);
					m_cpu.DeallocateRegister(TempValue);
				}
				
				m_cpu.DefineLabel(LabelSetResetEnd);
				
			}
			else
			{
				Assert(false, "AccessMode not defined!");
			}
				
			HandleIndexPostLoad(indexinfo, RegIndex);
			
		} // void GenerateVarAbsolut()

		public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			GenerateVarRelative(varexp, nOffset, indexinfo, ctype, nTypeSize, am, false);
		}

		#endregion

	}
}
