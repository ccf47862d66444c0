/*
 * Generates x86-64 machine code for one POU at a time: each Code* method encodes an instruction or
 * a short sequence through the shared InstructionBuilder and appends it as an entry to the current
 * CompiledCode, where labels, jumps and breakpoints are also recorded. Initialize must run first
 * to bind the code generator, the adapter and the register levels. GeneratePOUProlog then resets
 * the per-POU state and creates the CompiledCode, the caller emits the body, GeneratePOUEpilog
 * inserts the register saves into a placeholder left by the prolog, and GenerateCode finalizes the
 * result. Real arithmetic goes to SSE2, AVX or the x87 stack depending on the code generator's
 * flags, and many encodings depend on compiler version checks. Stack use is tracked in counters
 * that the epilog asserts are balanced, frame allocation is deferred until the next instruction is
 * appended, and a cache of which data area R11 points at is cleared at labels, jumps and calls.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
  /// <summary>
  /// The fixed-role registers sit outside the allocatable pool: RBX holds the first data area's
  /// base, R11 the most recently loaded other area, RBP the frame, RSP the stack and RSI the
  /// instance pointer. All five are created once in Initialize in a separate register manager that
  /// is never placed on the level stack.
  /// </summary>
  public class CPUx86_64: ICPUx86_64
  {
    /// <summary>
    /// Number of bytes reserved per breakpoint site (5); AppendEntry and the epilog pad with NOPs
    /// so that a breakpoint position and the next breakpoint or branch are at least this many bytes
    /// apart.
    /// </summary>
    public int BPLength
    {
      get { return this._nBPLENGTH; }
    }

    /// <summary>
    /// These flags are read live from the code generator, so they are only meaningful after
    /// Initialize has set m_codeGen. The scalar real paths (CodeLoad, CodeStore, CodeMove,
    /// CodeConvert) test SSE2 before AVX, while the vector dispatchers test AVX first.
    /// </summary>
    private bool bSSE2 => this.m_codeGen.bSSE2;

    private bool bFPU => this.m_codeGen.bFPU;

    private bool bAVX => this.m_codeGen.bAVX;

    /// <summary>
    /// Null when the adapter passed to Initialize does not implement ICodeAdapter5, because it is
    /// obtained with an as-cast.
    /// </summary>
    private ICodeAdapter5 Adapter => this.m_adapter;

    /// <summary>
    /// The current register level is the last manager in m_regmanList; SetupNewRegisterLevel adds
    /// one and RestoreRegisterLevel merges it back, so every register query in this class follows
    /// the innermost level.
    /// </summary>
    public Registermanager RegMan => this.m_regmanList[this.m_regmanList.Count - 1];

    /// <summary>
    /// Enables the page-by-page probing in DoCodeAllocateStack for frames of at least one page;
    /// without it every frame is taken with a single SUB RSP.
    /// </summary>
    public bool bWindowsStackAllocation
    {
      set => this.m_bWindowsStackAllocation = value;
    }

    /// <summary>
    /// Read in CreateRegisterManager, so it must be set before Initialize (and before later levels
    /// are created) for R_FIRST_PARAM to become RDI rather than RCX. It also decides in
    /// IsCalleeSavedRegister whether RSI and RDI count as callee-saved.
    /// </summary>
    public bool bSystemVCallingConvention
    {
      get => this.m_bSystemVCallingConvention;
      set => this.m_bSystemVCallingConvention = value;
    }

    /// <summary>
    /// Count of values the generated code currently keeps on the x87 register stack; reset to zero
    /// by each prolog and checked by IncrementFPUEntries and DecrementFPUEntries.
    /// </summary>
    public int FPUEntries
    {
      get => this.m_nFPUEntries;
      set => this.m_nFPUEntries = value;
    }

    /// <summary>
    /// These forward to the current register level, so the returned Register object changes when a
    /// level is pushed or popped even though it names the same physical register.
    /// </summary>
    public Register R_RAX => this.RegMan.R_RAX;

    public Register R_RDX => this.RegMan.R_RDX;

    public Register R_RCX => this.RegMan.R_RCX;

    public Register R_RDI => this.RegMan.R_RDI;

    public Register R_FIRST_PARAM => this.RegMan.R_FIRST_PARAM;

    /// <summary>
    /// The scalar Register of XMM0; it stays null when neither SSE2 nor AVX is enabled, because
    /// CreateRegisterManager only sets it in those two branches.
    /// </summary>
    public Register R_XMM_RETURNVALUE => this.RegMan.R_XMM_RETURNVALUE;

    /// <summary>
    /// Only stores the version manager; the object cannot generate code until Initialize has run.
    /// </summary>
    public CPUx86_64(ICompilerVersionManager6 compilerVersionMgr)
    {
      this.CompilerVersionMgr = compilerVersionMgr;
    }

    /// <summary>
    /// Order matters: m_codeGen is stored before CreateRegisterManager runs, because the XMM setup
    /// reads bSSE2, bAVX and the V35720 flag through it. Calling Initialize again discards all
    /// register levels and starts over with a single fresh manager.
    /// </summary>
    public void Initialize(ICPUCodegenerator codeGen, ICodeAdapter adapter, IScope scope)
    {
      this.m_codeGen = codeGen;
      this.m_adapter = adapter as ICodeAdapter5;
      this.m_regmanList.Clear();
      this.m_regmanList.Add(this.CreateRegisterManager());
      // The builder is shared by every encoder, and each encoder calls Init before adding bytes,
      // so a call that itself encodes (CodeClearRegister, or InitGlobalDataPointer reached through
      // GetGlobalDataPointer) discards any bytes gathered before it and must come before Init or
      // after Code.
      this.m_ib = new InstructionBuilder(this);
      // Cached once here; when set it forces every vector load and store below to the unaligned
      // opcode, whatever the caller passes as aligned.
      this.m_bAllowUnalignedVectors = codeGen.bAllowUnalignedVectors;
      // The fixed-role registers get their own manager so that allocation on any level never hands
      // them out and level changes do not affect them.
      this.m_sharedRegman = new Registermanager(this);
      this.R_GP_FIX = this.m_sharedRegman.AddGPRegister(Registername.RBX);
      this.R_GP_FLOATING = this.m_sharedRegman.AddGPRegister(Registername.R11);
      this.R_FP = this.m_sharedRegman.AddGPRegister(Registername.RBP);
      this.R_SP = this.m_sharedRegman.AddGPRegister(Registername.RSP);
      this.R_IP = this.m_sharedRegman.AddGPRegister(Registername.RSI);
    }

    /// <summary>
    /// Builds one register level: RAX, RDX, RCX, RDI, R12–R15 and R8–R10 are allocatable general
    /// registers, and XMM registers are added only when SSE2 or AVX is on. The first-parameter
    /// register is fixed from the calling-convention flag at this moment, so a later flag change
    /// only affects levels created afterwards.
    /// </summary>
    private Registermanager CreateRegisterManager()
    {
      Registermanager registermanager = new Registermanager(this);
      registermanager.R_RAX = registermanager.AddGPRegister(Registername.RAX);
      registermanager.R_RDX = registermanager.AddGPRegister(Registername.RDX);
      registermanager.R_RCX = registermanager.AddGPRegister(Registername.RCX);
      registermanager.R_RDI = registermanager.AddGPRegister(Registername.RDI);
      // RCX is the first integer parameter register under the Windows x64 convention, RDI under
      // System V.
      Register regFirstParam = registermanager.R_RCX;
      if (this.m_bSystemVCallingConvention)
        regFirstParam = registermanager.R_RDI;
      registermanager.R_FIRST_PARAM = regFirstParam;
      registermanager.AddGPRegister(Registername.R12);
      registermanager.AddGPRegister(Registername.R13);
      registermanager.AddGPRegister(Registername.R14);
      registermanager.AddGPRegister(Registername.R15);
      registermanager.AddGPRegister(Registername.R8);
      registermanager.AddGPRegister(Registername.R9);
      registermanager.AddGPRegister(Registername.R10);
      if (this.bSSE2)
      {
        // With SSE2 only XMM0–XMM5 are offered while bVersionGreaterEqualV35720 is false and
        // XMM0–XMM15 once it is true.
        int nXMMRegisters = this.m_codeGen.bVersionGreaterEqualV35720 ? 16 : 6;
        for (int index = 0; index < nXMMRegisters; ++index)
        {
          // Each physical index gets a scalar and a vector Register object, made aliases of each
          // other because both name the same hardware register.
          Register regScalar = registermanager.AddXMMRegister((byte) index, RegisterType.SCALAR_XMM);
          Register regVector = registermanager.AddXMMRegister((byte) index, RegisterType.VECTOR_XMM);
          regScalar.SetAliases(new Register[1] { regVector });
          regVector.SetAliases(new Register[1] { regScalar });
        }
        registermanager.R_XMM_RETURNVALUE = registermanager.GetXMMRegister(0, RegisterType.SCALAR_XMM);
      }
      else if (this.bAVX)
      {
        // With AVX all 16 registers are offered and the vector view is the 256-bit YMM register.
        for (int index = 0; index < 16; ++index)
        {
          Register regScalar = registermanager.AddXMMRegister((byte) index, RegisterType.SCALAR_XMM);
          Register regVector = registermanager.AddXMMRegister((byte) index, RegisterType.VECTOR_YMM);
          regScalar.SetAliases(new Register[1] { regVector });
          regVector.SetAliases(new Register[1] { regScalar });
        }
        registermanager.R_XMM_RETURNVALUE = registermanager.GetXMMRegister(0, RegisterType.SCALAR_XMM);
      }
      return registermanager;
    }

    /// <summary>
    /// Starts code for one POU: resets all per-POU counters and creates a new CompiledCode, builds
    /// the RBP frame, spills register parameters to their home slots for C++-compatible or external
    /// signatures, reserves the frame (emitted lazily), leaves a placeholder for the register saves
    /// and loads the data-area and instance pointers.
    /// </summary>
    public void GeneratePOUProlog(
      bool bSystem,
      int nStackSize,
      ISignature signature,
      int nFirstDataArea)
    {
      // A level left on the stack by the previous POU would leak its allocations into this one, so
      // exactly one level is required here.
      this.Assert(this.m_regmanList.Count == 1, "Registermanager not clear");
      this.RegMan.Reset();
      this.m_ib.XReset();
      this.m_nStack = 0;
      this.m_nCodegenStack = 0;
      this.m_nMaxCodegenStack = 0;
      this.m_nFirstDataArea = nFirstDataArea;
      this.m_nCurrentFloatingDataArea = -1;
      this.m_bError = false;
      this.m_bInFB = false;
      this.m_bInstancePointerUsed = false;
      // m_code is what AppendEntry, labels and GenerateCode all work on until the next prolog
      // replaces it.
      this.m_code = new CompiledCode(this, this.CompilerVersionMgr);
      this.m_bpPendingBreakpoint = null;
      this.m_nOffsetLastBreakpoint = -1;
      this.m_nFPUEntries = 0;
      this.m_nInstancePointerOffset = 0;
      // Home slots start just above the return address at RSP+8; when RBP is pushed first, RSP has
      // moved down 8 more, so they start at +16.
      int nDisplacement = 8;
      bool bPushFrameFirst = this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60) && !this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0) || this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10);
      if (bPushFrameFirst)
      {
        // Push RBP and copy RSP into it; after this RBP and RSP are equal, so RSP-relative home
        // slot offsets still work.
        this.CodePush(this.R_FP);
        this.CodeMove(this.R_SP, this.R_FP, TypeClass.LWord);
        nDisplacement = 16;
      }
      if (signature != null)
      {
        if (this.m_codeGen.CPPCompatible(signature) || this.m_codeGen.CPPExternal(signature))
        {
          // The list is kept between POUs and cleared each time; inputs are keyed by frame offset
          // so the i-th parameter register pairs with the i-th lowest offset, and SortedList.Add
          // throws ArgumentException if two inputs share an offset.
          if (this.m_alSortedVariables == null)
            this.m_alSortedVariables = new SortedList<int, IVariable>();
          this.m_alSortedVariables.Clear();
          foreach (IVariable input in signature.AllInputs)
            this.m_alSortedVariables.Add(input.DataLocation.Offset, input);
          // Spills min(count, 4) parameters: with 6 inputs the bound is 3 (indices 0–3), with 2
          // inputs it is 1, and with none it is -1, so nothing is stored.
          for (int index = 0; index <= (this.m_alSortedVariables.Count > 4 ? 3 : this.m_alSortedVariables.Count - 1); ++index)
          {
            IVariable variable = this.m_alSortedVariables.Values[index];
            // References and user-defined types are stored as an 8-byte pointer; other parameters
            // use the class of their dereferenced type, and real classes select the XMM parameter
            // register.
            TypeClass type = variable.CompiledType.DeRefType.Class;
            if (variable.CompiledType.Class == TypeClass.Reference)
              type = TypeClass.Pointer;
            else if (type == TypeClass.Userdef)
              type = TypeClass.Pointer;
            bool bReal = this.Adapter.IsReal(type);
            Register parameterRegister = this.RegMan.GetParameterRegister(index, bReal);
            // Slots are 8 bytes apart; e.g. with the frame pushed first the four parameters land
            // at RSP+16, +24, +32 and +40.
            this.CodeStore(type, this.StackPointer, null, nDisplacement, parameterRegister, -1);
            nDisplacement += 8;
          }
        }
      }
      // Versions outside the push-first ranges set up the frame only after the spills.
      if (!bPushFrameFirst)
      {
        this.CodePush(this.R_FP);
        this.CodeMove(this.R_SP, this.R_FP, TypeClass.LWord);
      }
      // Only records the rounded size; the SUB (or probing loop) is emitted by AppendEntry before
      // the next real instruction.
      this.CodeAllocateStack(nStackSize);
      // The placeholder receives, in GeneratePOUEpilog, the pushes of every register the body
      // ended up using, which is only known once the body is generated.
      this.m_mieProlog = new MultipleInstructionEntry();
      this.AppendEntry(this.m_mieProlog);
      // RBX is loaded with the first data area's base only for system POUs; GetGlobalDataPointer
      // relies on it for that area.
      if (bSystem)
        this.InitGlobalDataPointer(this.R_GP_FIX, this.m_nFirstDataArea);
      // Only signatures whose POUType is Operator.POU go on to load the instance pointer and set
      // m_bInFB.
      if (signature == null || signature.POUType != Operator.POU)
        return;
      // The instance pointer stays stored at this RBP-relative slot, so GenerateTryProlog can
      // reload RSI from it.
      this.m_nInstancePointerOffset = this.Adapter.GetInstancePtrOffset(signature);
      this.CodeLoad(TypeClass.Pointer, this.R_FP, null, this.m_nInstancePointerOffset, this.R_IP, -1);
      this.m_bInFB = true;
      if (!this.m_codeGen.CPPCompatible(signature))
        return;
      // For C++-compatible POUs the instance pointer is adjusted: the 64-bit value at [[RSI] - 8]
      // is subtracted from RSI, and the result is written back to the slot so later reloads see
      // the adjusted value.
      this.CodeLoad(TypeClass.Pointer, this.R_IP, null, 0, this.R_RAX, -1);
      this.CodeLoad(TypeClass.Pointer, this.R_RAX, null, -8, this.R_RAX, -1);
      this.CodeOperator(Operator.SUB, TypeClass.LInt, this.R_IP, this.R_RAX);
      this.CodeStore(TypeClass.Pointer, this.R_FP, null, this.m_nInstancePointerOffset, this.R_IP, -1);
    }

    /// <summary>
    /// Entry code for a try/catch handler: pushes RBP and reloads it from the stack at
    /// StackDisplacement, then pushes a placeholder on m_mieTryCatchStack that GenerateTryEpilog
    /// fills with register pushes.
    /// </summary>
    public void GenerateTryProlog()
    {
      this.CodePush(this.R_FP);
      // The caller's RBP sits StackDisplacement bytes up from RSP at this point, and is read from
      // there rather than copied from RSP.
      this.CodeLoad(TypeClass.Pointer, this.StackPointer, null, this.m_codeGen.StackDisplacement, this.R_FP, -1);
      if (this.m_mieTryCatchStack == null)
        this.m_mieTryCatchStack = new Stack<MultipleInstructionEntry>();
      MultipleInstructionEntry entry = new MultipleInstructionEntry();
      this.m_mieTryCatchStack.Push(entry);
      this.AppendEntry(entry);
      // RBX, RSI and the R11 area cache are re-established here, so the handler body does not
      // depend on what those registers held on entry.
      this.InvalidateFloatingArea();
      this.InitGlobalDataPointer(this.R_GP_FIX, this.m_nFirstDataArea);
      if (!this.m_bInFB)
        return;
      this.CodeLoad(TypeClass.Pointer, this.R_FP, null, this.m_nInstancePointerOffset, this.R_IP, -1);
    }

    /// <summary>
    /// Closes a POU. The pushes go into the prolog placeholder while the pops are emitted here, so
    /// the saved set is taken from EverUsed after the whole body has been generated.
    /// </summary>
    public void GeneratePOUEpilog(ISignature signature, bool bSystem, int nStackSize)
    {
      this.m_alRegsTemp.Clear();
      // bAligned makes the saved count even, so the 8-byte pushes keep RSP at the 16-byte
      // alignment it had after the frame was set up.
      this.GetUsedRegisters(this.m_alRegsTemp, bSystem, true);
      // MakePush records each push in the codegen-stack count at creation, and the pops below
      // release them, so the count stays balanced.
      foreach (Register register in this.m_alRegsTemp)
        this.m_mieProlog.Add(this.MakePush(register));
      // Offset before the pops, used below to measure how many bytes precede LEAVE.
      uint uiCurrentOffset = this.m_code.uiCurrentOffset;
      int nPopsSize = 0;
      // Pops run in reverse push order and come before the return-value load, so a padding pop
      // into RAX cannot overwrite the result.
      for (int index = this.m_alRegsTemp.Count - 1; index >= 0; --index)
        nPopsSize += (int) this.CodePop(this.m_alRegsTemp[index]).CodeSize;
      // Only C++-compatible signatures with at least one output return a value in a register.
      if (signature != null && this.m_codeGen.CPPCompatible(signature) && signature.Outputs.Length != 0)
      {
        IVariable output = signature.Outputs[0];
        TypeClass type;
        if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0))
        {
          if (!this.Adapter.IsScalar(output.CompiledType.Class) && this.Adapter.IsLikeScalar(output.CompiledType))
            type = TypeClass.LWord;
          else
            type = output.CompiledType.Class;
        }
        else
          type = output.CompiledType.DeRefType.Class;
        // User-defined outputs are returned as a pointer.
        if (type == TypeClass.Userdef)
          type = TypeClass.Pointer;
        // Integer and pointer results go to RAX, real results to XMM0.
        Register Reg = this.R_RAX;
        if (this.Adapter.IsReal(type))
          Reg = this.R_XMM_RETURNVALUE;
        this.CodeLoad(type, this.FramePointer, null, output.DataLocation.Offset, Reg, -1);
      }
      // Releases the frame explicitly before LEAVE; CodeFreeStack also lowers m_nStack, which is
      // asserted to be zero below.
      if (nStackSize > 0)
        this.CodeFreeStack(nStackSize);
      // With bVersionGreaterEqualV35800, if pops, return load and stack release took fewer than 5
      // bytes, NOPs make up the difference; e.g. 3 bytes of code get 2 NOP bytes.
      int nBytesBeforeLeave = (int) (this.m_code.uiCurrentOffset - uiCurrentOffset);
      if (nBytesBeforeLeave < this._nBPLENGTH && this.m_codeGen.bVersionGreaterEqualV35800)
        this.AppendNops(this._nBPLENGTH - nBytesBeforeLeave);
      int nEpilogSize = nPopsSize + (int) this.CodeLeave().CodeSize + (int) this.CodeRet().CodeSize;
      // Tail padding after RET: older versions pad to 2 × 5 = 10 bytes minus pops, LEAVE and RET,
      // e.g. two 1-byte pops plus LEAVE and RET (4 bytes) leave 6 NOP bytes; with
      // bVersionGreaterEqualV35800 the padding is a fixed 3 bytes.
      int nRemainingLength = 2 * this._nBPLENGTH - nEpilogSize;
      if (this.m_codeGen.bVersionGreaterEqualV35800)
        nRemainingLength = this._nBPLENGTH - 2;
      if (nRemainingLength > 0)
        this.AppendNops(nRemainingLength);
      // A push without matching pop, a frame not freed or a deferred allocation still pending at
      // this point is reported through Assert.
      this.CheckRegisterManager();
      this.Assert(this.m_nStack == 0, "Stack not clear!");
      this.Assert(this.m_nCodegenStack == 0, "Stack not clear!");
      this.Assert(this.m_nStackToAllocate == 0, "Stack not allocated!");
      (this.Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = this.m_nMaxCodegenStack;
    }

    /// <summary>
    /// Mirror of GenerateTryProlog: the used registers (with system pointers included) are pushed
    /// into the placeholder popped from m_mieTryCatchStack and popped here in reverse, then RBP is
    /// restored and RET emitted. Prologs and epilogs must nest; without a preceding
    /// GenerateTryProlog the stack is null or empty and this throws.
    /// </summary>
    public void GenerateTryEpilog()
    {
      this.m_alRegsTemp.Clear();
      this.GetUsedRegisters(this.m_alRegsTemp, true, true);
      MultipleInstructionEntry instructionEntry = this.m_mieTryCatchStack.Pop();
      foreach (Register register in this.m_alRegsTemp)
        instructionEntry.Add(this.MakePush(register));
      for (int index = this.m_alRegsTemp.Count - 1; index >= 0; --index)
        this.CodePop(this.m_alRegsTemp[index]);
      this.CodePop(this.R_FP);
      this.CodeRet();
    }

    /// <summary>
    /// Adds every general register of the current level that was ever used, RSI when it holds the
    /// instance pointer or was borrowed by CodeMemcopy, and for system POUs RBX and R11 when
    /// IsCalleeSavedRegister says so.
    /// </summary>
    public void GetUsedRegisters(List<Register> alRegsToPush, bool bSystem, bool bAligned)
    {
      foreach (Register gpRegister in this.RegMan.GPRegisters)
      {
        if (gpRegister.EverUsed)
          alRegsToPush.Add(gpRegister);
      }
      // RSI is saved whenever it was loaded with the instance pointer or overwritten by
      // CodeMemcopy.
      if (this.m_bInFB || this.m_bInstancePointerUsed)
        alRegsToPush.Add(this.R_IP);
      if (bSystem && this.IsCalleeSavedRegister(this.R_GP_FIX))
        alRegsToPush.Add(this.R_GP_FIX);
      if (bSystem && this.IsCalleeSavedRegister(this.R_GP_FLOATING))
        alRegsToPush.Add(this.R_GP_FLOATING);
      // Parity is read from m_alRegsTemp, which is the list both callers pass in. Aligned with an
      // odd count, or unaligned with an even count, adds RAX; e.g. 3 saved registers become 4 when
      // aligned.
      bool bEvenCount = false;
      if (this.m_alRegsTemp.Count % 2 == 0)
        bEvenCount = true;
      if (bAligned && !bEvenCount || !bAligned & bEvenCount)
        alRegsToPush.Add(this.R_RAX);
    }

    /// <summary>
    /// Reports an internal error when the current level's CheckState fails; the epilog calls it to
    /// validate the level at POU end.
    /// </summary>
    public void CheckRegisterManager()
    {
      if (this.RegMan.CheckState())
        return;
      this.Assert(false, "Registermanager: Invalid state");
    }

    /// <summary>
    /// Must follow the epilog of the same POU; it finalizes the CompiledCode created by the prolog
    /// and returns that same object.
    /// </summary>
    public ICompiledCode3 GenerateCode(ICompiledPOU cpou)
    {
      this.m_code.Generate(cpou, this, this.CompilerVersionMgr, null);
      return this.m_code;
    }

    /// <summary>
    /// Turns the current flags into 0 or 1 in RegDest. For floating compares an unordered result (a
    /// NaN operand sets PF) must count as not equal, so EQ and NE first branch on PF: unordered
    /// yields 1 for NE and 0 for EQ, ordered falls through to SETcc.
    /// </summary>
    public void CodeSetcc(Condition condition, Register RegDest, bool bFPU)
    {
      if (bFPU)
        this.Assert(condition != Condition.LT_UNSIGNED && condition != Condition.LE_UNSIGNED, "Invalid condition");
      // Only floating EQ/NE need the parity branch; other conditions go straight to SETcc.
      bool bFPUEqual = bFPU && (condition == Condition.EQ || condition == Condition.NE);
      string stLabel = string.Empty;
      if (bFPUEqual)
      {
        string stLabelSetcc = this.Adapter.MakeUniqueLabel("Setcc");
        this.CodeJump(Condition.NP, stLabelSetcc);
        if (condition == Condition.NE)
          this.CodeLoadConstant(1UL, RegDest, TypeClass.DWord);
        else
          this.CodeLoadConstant(0UL, RegDest, TypeClass.DWord);
        stLabel = this.Adapter.MakeUniqueLabel("End");
        this.CodeJump(stLabel);
        this.DefineLabel(stLabelSetcc);
      }
      this.m_ib.Init();
      // SETcc writes a byte register: R8–R15 need REX.B, and registers whose low byte is only
      // reachable with a plain REX prefix get 0x40.
      if (RegDest.NeedsREX)
        this.m_ib.AddByte(CPUx86_64.byREXB_rm);
      else if (RegDest.NeedsREXForByteAccess)
        this.m_ib.AddByte(64);
      // 0F 90+cc is SETcc, so Condition values serve as the 4-bit x86 condition code; ModRM 11 000
      // rrr selects the register directly.
      this.m_ib.AddBytes(new byte[3]
      {
        15,
        (byte) (144U | (uint) condition),
        (byte) (192U | RegDest.Num)
      });
      this.Code(this.m_ib);
      // SETcc leaves bits 8–63 untouched; the 32-bit AND with 1 clears them, since a 32-bit result
      // also zeroes the upper half of the register.
      this.CodeOperatorConst(Operator.BIT_AND, TypeClass.DWord, RegDest, 1U);
      if (!bFPUEqual)
        return;
      this.DefineLabel(stLabel);
    }

    public void CodeSetcc(Condition condition, Register RegDest)
    {
      this.CodeSetcc(condition, RegDest, false);
    }

    /// <summary>
    /// Chooses the shortest move for the value: 0 becomes XOR, values up to 255 XOR plus an 8-bit
    /// MOV, values up to 0xFFFFFFFF a 32-bit MOV, and larger ones a 10-byte REX.W MOV; e.g. 200
    /// takes the byte path, 300 the 32-bit path and 0x100000000 the 64-bit one.
    /// </summary>
    public void CodeLoadConstant(ulong ul, Register RegDest, TypeClass tc)
    {
      // For 64-bit integer types the clearing XOR uses REX.W.
      bool bClearUpper = this.Adapter.IsLInteger(tc);
      if (ul == 0UL)
      {
        this.CodeClearRegister(RegDest, bClearUpper);
      }
      else
      {
        if (ul <= byte.MaxValue)
        {
          // The register is cleared first because MOV r8, imm8 (B0+r) changes only the low byte.
          this.CodeClearRegister(RegDest, bClearUpper);
          this.m_ib.Init();
          if (RegDest.NeedsREX)
            this.m_ib.AddByte(CPUx86_64.byREXB_rm);
          else if (RegDest.NeedsREXForByteAccess)
            this.m_ib.AddByte(64);
          this.m_ib.AddBytes(new byte[2]
          {
            (byte) (176U | RegDest.Num),
            (byte) ul
          });
          this.Code(this.m_ib);
        }
        else if (ul <= uint.MaxValue)
        {
          if (bClearUpper)
            this.CodeClearRegister(RegDest, true);
          this.m_ib.Init();
          if (RegDest.NeedsREX)
            this.m_ib.AddByte(CPUx86_64.byREXB_rm);
          // B8+r with a 32-bit immediate; a 32-bit destination also clears bits 32–63.
          this.m_ib.AddByte((byte) (184U | RegDest.Num));
          this.m_ib.AddUInt((uint) ul);
          this.Code(this.m_ib);
        }
        else
        {
          // REX.W turns B8+r into MOV r64, imm64; REX.B is added for R8–R15.
          byte byREX = CPUx86_64.byREXW_OperandSize;
          if (RegDest.NeedsREX)
            byREX |= CPUx86_64.byREXB_rm;
          this.m_ib.Init();
          this.m_ib.AddBytes(new byte[2]
          {
            byREX,
            (byte) (184U | RegDest.Num)
          });
          this.m_ib.AddULong(ul);
          this.Code(this.m_ib);
        }
      }
    }

    /// <summary>
    /// Loads a floating constant. With SSE2 or AVX the IEEE bit pattern is built in m_int64Union
    /// and moved through a scratch general register; without them the value goes onto the x87 stack
    /// and RegDest must be null.
    /// </summary>
    public void CodeLoadConstant(double d, Register RegDest, TypeClass tc)
    {
      if (this.bAVX | this.bSSE2)
      {
        TypeClass tcPattern;
        // LReal uses the 8-byte double pattern; Real writes the float into both 32-bit float
        // fields and loads the pattern with a Word type class.
        if (tc == TypeClass.LReal)
        {
          this.m_int64Union.m_double = d;
          tcPattern = TypeClass.LWord;
        }
        else
        {
          float fValue = (float) d;
          this.m_int64Union.m_float = fValue;
          this.m_int64Union.m_float1 = fValue;
          tcPattern = TypeClass.Word;
        }
        // AVX path: the pattern goes from a general register straight into the XMM register with
        // VMOVD/VMOVQ; for Real m_int1 is zeroed before the pattern is loaded.
        if (this.bAVX)
        {
          Register reg = this.AllocateRegister();
          if (tc == TypeClass.Real)
            this.m_int64Union.m_int1 = 0;
          this.CodeLoadConstant(this.m_int64Union.m_ulong, reg, tcPattern);
          this.CodeAVXVMovGPReg(tc, RegDest, reg);
          this.DeallocateRegister(reg);
        }
        else
        {
          // SSE2 path goes through memory: push the 64-bit pattern, load the scalar from [RSP]
          // with tc's width, then pop to rebalance the stack.
          Register reg = this.AllocateRegister();
          this.CodeLoadConstant(this.m_int64Union.m_ulong, reg, TypeClass.LWord);
          this.CodePush(reg);
          this.CodeLoad(tc, this.StackPointer, null, 0, RegDest, -1);
          this.CodePop(reg);
          this.DeallocateRegister(reg);
        }
      }
      else
      {
        // Every x87 branch loads exactly one value, so the entry count rises first; 0.0 and 1.0
        // use FLDZ and FLD1 and need no memory.
        this.Assert((object) RegDest == null, "Invalid register usage");
        this.IncrementFPUEntries();
        if (d == 0.0)
        {
          this.Code(217, 238);
        }
        else
        {
          if (d == 1.0)
          {
            this.Code(217, 232);
            return;
          }
          if (tc == TypeClass.LReal)
          {
            this.m_int64Union.m_double = d;
          }
          else
          {
            float fValue = (float) d;
            this.m_int64Union.m_float = fValue;
            this.m_int64Union.m_float1 = fValue;
          }
          // Other values are pushed as a 64-bit pattern and loaded from [RSP], then the scratch
          // register is popped again.
          Register reg = this.AllocateRegister();
          this.CodeLoadConstant(this.m_int64Union.m_ulong, reg, TypeClass.LWord);
          this.CodePush(reg);
          // FLD qword [RSP] (DD /0) for LReal or FLD dword [RSP] (D9 /0) for Real; RSP as a base
          // always needs a SIB byte, hence the two RSP constants.
          if (tc == TypeClass.LReal)
            this.Code(221, CPUx86_64.ESP_EncodingRM, CPUx86_64.ESP_SIB_no_scaled_index_and_base);
          else
            this.Code(217, CPUx86_64.ESP_EncodingRM, CPUx86_64.ESP_SIB_no_scaled_index_and_base);
          this.CodePop(reg);
          this.DeallocateRegister(reg);
        }
      }
    }

    /// <summary>
    /// Places the string bytes inline in the code and gets their address without a data section: a
    /// CALL rel32 jumps over the string and pushes the address just after the CALL, which is where
    /// the string starts, and CodePop moves it into RegDest.
    /// </summary>
    public void CodeLoadConstant(string st, Register RegDest, TypeClass tc)
    {
      this.m_ib.Init();
      // The displacement is unknown until the string entry exists, so the CALL is first emitted
      // with 0 and its bytes are replaced afterwards with entry.CodeSize; e.g. a 6-byte string
      // entry gives a displacement of 6.
      this.m_ib.AddByte(232);
      this.m_ib.AddUInt(0U);
      InstructionEntry instructionEntry = this.Code(this.m_ib) as InstructionEntry;
      // The return address pushed by the CALL counts as 8 bytes of codegen stack; the CodePop at
      // the end releases it.
      this.RecordCodeGenStack(8);
      // The adapter converts the string to its byte form for tc; those bytes become the inline
      // entry.
      byte[] data = this.Adapter.GetStringBytes(st, tc, false, 1);
      StringConstantEntry entry = new StringConstantEntry(st, data);
      this.AppendEntry(entry);
      this.m_ib.Init();
      this.m_ib.AddByte(232);
      this.m_ib.AddUInt(entry.CodeSize);
      instructionEntry.Instruction = this.m_ib.ToArray();
      this.CodePop(RegDest);
    }

    /// <summary>
    /// Stores an immediate of 1, 2 or 4 bytes with MOV r/m, imm (C6 for bytes, C7 otherwise, plus
    /// 0x66 for 2 bytes). Any other size, including 8, is reported by Assert.
    /// </summary>
    public void CodeStoreConstant(
      uint ul,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      int nScale,
      TypeClass tc)
    {
      byte byOpCode = 0;
      int typeSize = this.Adapter.GetTypeSize(tc);
      bool b64BitOperand = typeSize == 8;
      this.m_ib.Init();
      switch (typeSize)
      {
        case 1:
          byOpCode = 198;
          break;
        case 2:
          this.m_ib.AddByte(CPUx86_64.byWORDPREFIX);
          byOpCode = 199;
          break;
        case 4:
          byOpCode = 199;
          break;
        default:
          this.Assert(false, "Type size illegal at this position");
          break;
      }
      if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, 0, nScale, b64BitOperand, new byte[1]
      {
        byOpCode
      }))
        this.Assert(false, "");
      // The value is truncated to the type's width, e.g. 0x1234 stored as a byte writes 0x34.
      if (typeSize == 1)
        this.m_ib.AddByte((byte) ul);
      else if (typeSize == 2)
        this.m_ib.AddUShort((ushort) ul);
      else if (typeSize == 4)
        this.m_ib.AddUInt(ul);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// LEA with REX.W: computes RegBase + RegIndex*nScale + nOffset into RegDest without reading
    /// memory or changing flags.
    /// </summary>
    public void CodeLoadAddress(
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale = 1)
    {
      this.m_ib.Init();
      if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.Num, nScale, true, new byte[1]
      {
        141
      }))
        this.Assert(false, "");
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Loads a value of type tc from memory into RegDest, routing reals to SSE2 or AVX. Without
    /// either, a real type is reported by Assert and the integer path runs anyway.
    /// </summary>
    public void CodeLoad(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale = 1)
    {
      bool bReal = this.Adapter.IsReal(tc);
      // SSE2 is checked before AVX, so if both flags are set the SSE encoding wins.
      if (bReal && this.bSSE2)
      {
        this.CodeLoadSSE(tc, RegBase, RegIndex, nOffset, RegDest, nScale);
      }
      else
      {
        if (bReal && this.bAVX)
        {
          this.CodeAVXLoad(tc, RegBase, RegIndex, nOffset, RegDest, nScale);
          return;
        }
        this.Assert(!bReal, "Invalid real type");
        bool bSigned = this.Adapter.IsSigned(tc);
        int typeSize = this.Adapter.GetTypeSize(tc);
        bool b16BitOpCode = false;
        bool b64BitOperand = false;
        byte byOpCode = 0;
        // 1- and 2-byte types use MOVSX/MOVZX into a 32-bit register, so signed values are
        // sign-extended to 32 bits only and bits 32–63 end up zero; 4-byte loads are a 32-bit MOV
        // that also clears the upper half, and 8-byte loads use REX.W.
        switch (typeSize)
        {
          case 1:
            b16BitOpCode = true;
            b64BitOperand = false;
            // 0F BE and 0F BF sign-extend, 0F B6 and 0F B7 zero-extend.
            byOpCode = bSigned ? (byte) 190 : (byte) 182;
            break;
          case 2:
            b16BitOpCode = true;
            b64BitOperand = false;
            byOpCode = bSigned ? (byte) 191 : (byte) 183;
            break;
          case 4:
            b16BitOpCode = false;
            b64BitOperand = false;
            // 8B is MOV r, r/m, the load direction with RegDest in the ModRM reg field.
            byOpCode = 139;
            break;
          case 8:
            b16BitOpCode = false;
            b64BitOperand = true;
            byOpCode = 139;
            break;
          default:
            this.Assert(false, "Illegal type size");
            break;
        }
        this.m_ib.Init();
        if (!this.m_ib.AddModRegRm(b16BitOpCode, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.Num, nScale, b64BitOperand, new byte[1]
        {
          byOpCode
        }))
          this.Assert(false, "");
        this.Code(this.m_ib);
      }
    }

    /// <summary>
    /// Stores the low 1, 2, 4 or 8 bytes of RegSrc at the address; reals are routed like CodeLoad.
    /// 88 is the byte store, 89 the word/dword/qword store.
    /// </summary>
    public void CodeStore(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegSrc,
      int nScale = 1)
    {
      bool bReal = this.Adapter.IsReal(tc);
      if (bReal && this.bSSE2)
      {
        this.CodeStoreSSE(tc, RegBase, RegIndex, nOffset, RegSrc, nScale);
      }
      else
      {
        if (bReal && this.bAVX)
        {
          this.CodeAVXStore(tc, RegBase, RegIndex, nOffset, RegSrc, nScale);
          return;
        }
        this.Assert(!bReal, "Invalid real type");
        byte byOpCode = 0;
        int typeSize = this.Adapter.GetTypeSize(tc);
        bool b64BitOperand = typeSize == 8;
        this.m_ib.Init();
        switch (typeSize)
        {
          case 1:
            byOpCode = 136;
            // A register whose low byte is only reachable with a plain REX prefix gets 0x40.
            if (RegSrc.NeedsREXForByteAccess)
            {
              this.m_ib.AddByte(64);
              break;
            }
            break;
          case 2:
            // 0x66 switches the 89 store to 16 bits.
            this.m_ib.AddByte(CPUx86_64.byWORDPREFIX);
            byOpCode = 137;
            break;
          case 4:
          case 8:
            byOpCode = 137;
            break;
          default:
            this.Assert(false, "Type size illegal at this position");
            break;
        }
        if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegSrc.NeedsREX, RegSrc.Num, nScale, b64BitOperand, new byte[1]
        {
          byOpCode
        }))
          this.Assert(false, "");
        this.Code(this.m_ib);
      }
    }

    /// <summary>
    /// Pushes a real from memory onto the x87 stack with FLD m32 (D9 /0) or FLD m64 (DD /0); the
    /// entry count rises first so overflow is reported.
    /// </summary>
    public void CodeLoadFPU(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      int nScale = 1)
    {
      this.Assert(this.Adapter.IsReal(tc), "Real type exprected");
      this.IncrementFPUEntries();
      byte byOpCode = tc == TypeClass.LReal ? (byte) 221 : (byte) 217;
      this.m_ib.Init();
      if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, 0, nScale, false, new byte[1]
      {
        byOpCode
      }))
        this.Assert(false, "");
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Writes ST0 to memory: reg field 2 is FST, which keeps the value, while bLast selects 3
    /// (FSTP), which pops it and so lowers the entry count.
    /// </summary>
    public void CodeStoreFPU(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      int nScale,
      bool bLast)
    {
      this.Assert(this.Adapter.IsReal(tc), "Real type exprected");
      byte byOpCode = tc == TypeClass.LReal ? (byte) 221 : (byte) 217;
      byte byRegOperand = 2;
      if (bLast)
      {
        this.DecrementFPUEntries();
        byRegOperand = 3;
      }
      this.m_ib.Init();
      if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, byRegOperand, nScale, false, new byte[1]
      {
        byOpCode
      }))
        this.Assert(false, "");
      this.Code(this.m_ib);
    }

    /// <summary>
    /// MOVSS (F3 0F 10) or MOVSD (F2 0F 10) from memory into the XMM register; any other type is
    /// reported by Assert.
    /// </summary>
    private void CodeLoadSSE(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale)
    {
      this.Assert(RegDest.IsXMMReg && this.Adapter.IsReal(tc), "XMM register expected");
      byte byPrefix = byte.MaxValue;
      if (tc == TypeClass.Real)
        byPrefix = 243;
      else if (tc == TypeClass.LReal)
        byPrefix = 242;
      else
        this.Assert(false, "Real type exprected");
      this.m_ib.Init();
      // From bVersionGreaterEqualV35400 the F3/F2 prefix is emitted on its own before the
      // builder's output; before that it is passed to the builder as the first opcode byte.
      if (this.m_codeGen.bVersionGreaterEqualV35400)
      {
        this.m_ib.AddByte(byPrefix);
        if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegDest.Num, nScale, false, new byte[2]
        {
          15,
          16
        }))
          this.Assert(false, "");
      }
      else if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegDest.Num, nScale, false, new byte[3]
      {
        byPrefix,
        15,
        16
      }))
        this.Assert(false, "");
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Store counterpart of CodeLoadSSE: MOVSS/MOVSD with opcode 0F 11 and the same
    /// version-dependent prefix placement.
    /// </summary>
    private void CodeStoreSSE(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegSrc,
      int nScale)
    {
      this.Assert(RegSrc.IsXMMReg && this.Adapter.IsReal(tc), "XMM register expected");
      byte byPrefix = byte.MaxValue;
      if (tc == TypeClass.Real)
        byPrefix = 243;
      else if (tc == TypeClass.LReal)
        byPrefix = 242;
      else
        this.Assert(false, "Real type exprected");
      this.m_ib.Init();
      if (this.m_codeGen.bVersionGreaterEqualV35400)
      {
        this.m_ib.AddByte(byPrefix);
        if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegSrc.Num, nScale, false, new byte[2]
        {
          15,
          17
        }))
          this.Assert(false, "");
      }
      else if (!this.m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegSrc.Num, nScale, false, new byte[3]
      {
        byPrefix,
        15,
        17
      }))
        this.Assert(false, "");
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Copies between a general and an XMM register: 0x6E when the destination is XMM, 0x7E
    /// otherwise, as VMOVD (W=0) for Real and VMOVQ (W=1) for other types.
    /// </summary>
    public void CodeAVXVMovGPReg(TypeClass tc, Register RegDst, Register RegSrc)
    {
      this.m_ib.Init();
      byte opcodeByte = RegDst.IsXMMReg ? (byte) 110 : (byte) 126;
      if (tc == TypeClass.Real)
        this.m_ib.AddVEXEncodedNoMem(1, 0, null, 0, 1, opcodeByte, RegDst, RegSrc);
      else
        this.m_ib.AddVEXEncodedNoMem(1, 1, null, 0, 1, opcodeByte, RegDst, RegSrc);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VMOVSS (pp=2, the F3 form) for Real or VMOVSD (pp=3, the F2 form) otherwise, with opcode
    /// 0x11 storing; CodeAVXLoad below uses 0x10 for the load.
    /// </summary>
    public void CodeAVXStore(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegSrc,
      int nScale)
    {
      this.m_ib.Init();
      byte pp = (byte) (tc == TypeClass.Real ? 2 : 3);
      this.m_ib.AddVEXEncoded(1, 0, null, 0, pp, 17, RegBase, RegIndex, nOffset, RegSrc, nScale, null);
      this.Code(this.m_ib);
    }

    public void CodeAVXLoad(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale)
    {
      this.m_ib.Init();
      byte pp = (byte) (tc == TypeClass.Real ? 2 : 3);
      this.m_ib.AddVEXEncoded(1, 0, null, 0, pp, 16, RegBase, RegIndex, nOffset, RegDest, nScale, null);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Register move with VMOVSS/VMOVSD; RegSrc is also the VEX.vvvv operand that supplies the
    /// upper elements, so the low 128 bits of RegDest become a copy of RegSrc.
    /// </summary>
    public void CodeAVXMove(Register RegSrc, Register RegDest, TypeClass tc)
    {
      this.m_ib.Init();
      byte pp = (byte) (tc == TypeClass.Real ? 2 : 3);
      this.m_ib.AddVEXEncodedNoMem(1, 0, RegSrc, 0, pp, 16, RegDest, RegSrc);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VBROADCASTSS (0F38 18) for Real or VBROADCASTSD (0F38 19) with L=1: reads one element from
    /// memory and writes it to every lane of the 256-bit register.
    /// </summary>
    public void CodeAVXVecLoadBroadcast(
      TypeClass tc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale)
    {
      this.m_ib.Init();
      byte opcode = (byte) (tc == TypeClass.Real ? 24 : 25);
      this.m_ib.AddVEXEncoded(2, 0, null, 1, 1, opcode, RegBase, RegIndex, nOffset, RegDest, nScale, null);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VUNPCKLPS/PD (0x14) or VUNPCKHPS/PD (0x15): interleaves the low or high elements of each
    /// 128-bit lane of RegSrc1 and RegSrc2; pp 0 is the single form, 1 the double form.
    /// </summary>
    public void CodeAVXVecUnpack(TypeClass tc, bool low, Register RegDst, Register RegSrc1, Register RegSrc2)
    {
      this.m_ib.Init();
      byte pp = (byte) (tc == TypeClass.Real ? 0 : 1);
      byte opcodeByte = low ? (byte) 20 : (byte) 21;
      this.m_ib.AddVEXEncodedNoMem(1, 0, RegSrc1, 1, pp, opcodeByte, RegDst, RegSrc2);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VINSERTF128: RegDst gets RegSrc1 with the 128-bit half selected by part (0 low, 1 high)
    /// replaced by RegSrc2's low 128 bits.
    /// </summary>
    public void CodeAVXVecInsertF128(int part, Register RegDst, Register RegSrc1, Register RegSrc2)
    {
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(3, 0, RegSrc1, 1, 1, 24, RegDst, RegSrc2);
      this.m_ib.AddByte((byte) part);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VEXTRACTF128 copies the half selected by part into RegDest; the instruction encodes the
    /// 256-bit source in the reg field, so RegSrc is passed in that position and RegDest as r/m.
    /// </summary>
    public void CodeAVXVecExtractF128(int part, Register RegDest, Register RegSrc)
    {
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(3, 0, null, 1, 1, 25, RegSrc, RegDest);
      this.m_ib.AddByte((byte) part);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VMASKMOVPS/PD load (0F38 2C/2D): loads only lanes whose mask element has its top bit set and
    /// zeroes the others; masked-off lanes do not access memory.
    /// </summary>
    public void CodeAVXVecLoadMasked(
      TypeClass baseTc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      Register RegMask,
      int nScale)
    {
      this.m_ib.Init();
      byte opcode = (byte) (baseTc == TypeClass.Real ? 44 : 45);
      this.m_ib.AddVEXEncoded(2, 0, RegMask, 1, 1, opcode, RegBase, RegIndex, nOffset, RegDest, nScale, null);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// 256-bit VMOVAPS/PD (0x28) for aligned or VMOVUPS/PD (0x10) for unaligned loads; the aligned
    /// form faults on an address that is not 32-byte aligned.
    /// </summary>
    public void CodeAVXVecLoad(
      TypeClass baseTc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale = 1,
      bool aligned = true)
    {
      // m_bAllowUnalignedVectors overrides the caller, so every load uses the unaligned form when
      // it is set.
      if (this.m_bAllowUnalignedVectors)
        aligned = false;
      this.m_ib.Init();
      byte pp = (byte) (baseTc == TypeClass.Real ? 0 : 1);
      byte opcode = aligned ? (byte) 40 : (byte) 16;
      this.m_ib.AddVEXEncoded(1, 0, null, 1, pp, opcode, RegBase, RegIndex, nOffset, RegDest, nScale, null);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VXORPS over 256 bits; with the same register three times it zeroes it, which is how
    /// CodeVecSetZero uses it.
    /// </summary>
    public void CodeAVXVecXOR(Register RegDest, Register RegSrc1, Register RegSrc2)
    {
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(1, 0, RegSrc2, 1, 0, 87, RegDest, RegSrc1);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Store counterpart of CodeAVXVecLoad: VMOVAPS/PD (0x29) or VMOVUPS/PD (0x11), with the same
    /// unaligned override.
    /// </summary>
    public void CodeAVXVecStore(
      TypeClass baseTc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegSrc,
      int nScale = 1,
      bool aligned = true)
    {
      if (this.m_bAllowUnalignedVectors)
        aligned = false;
      this.m_ib.Init();
      byte pp = (byte) (baseTc == TypeClass.Real ? 0 : 1);
      byte opcode = aligned ? (byte) 41 : (byte) 17;
      this.m_ib.AddVEXEncoded(1, 0, null, 1, pp, opcode, RegBase, RegIndex, nOffset, RegSrc, nScale, null);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VMASKMOVPS/PD store (0F38 2E/2F): writes only the lanes selected by RegMask.
    /// </summary>
    public void CodeAVXVecStoreMasked(
      TypeClass baseTc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegSrc,
      Register RegMask,
      int nScale)
    {
      this.m_ib.Init();
      byte opcode = (byte) (baseTc == TypeClass.Real ? 46 : 47);
      this.m_ib.AddVEXEncoded(2, 0, RegMask, 1, 1, opcode, RegBase, RegIndex, nOffset, RegSrc, nScale, null);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VBLENDPS/PD with an immediate: for each bit i that is set, lane i comes from src1 (the r/m
    /// operand), otherwise from src2 (the VEX.vvvv operand).
    /// </summary>
    public void CodeAVXVecBlend(
      TypeClass basetc,
      Register dst,
      Register src1,
      Register src2,
      int flags)
    {
      this.m_ib.Init();
      byte opcode = (byte) (basetc == TypeClass.Real ? 12 : 13);
      this.m_ib.AddVEXEncodedNoMem(3, 0, src2, 1, 1, opcode, dst, src1);
      this.m_ib.AddByte((byte) flags);
      this.Code(this.m_ib);
    }

    public void CodeAVXInsertPS(
      Register dest,
      Register src1,
      Register src2,
      int srcIndex,
      int dstIndex,
      int zeroMask)
    {
      this.m_ib.Init();
      // VINSERTPS control byte: source element in bits 7–6, destination slot in bits 5–4, zero
      // mask in bits 3–0; e.g. srcIndex 2, dstIndex 1 and zeroMask 8 give 0x98.
      int nControl = srcIndex << 6 | dstIndex << 4 | zeroMask;
      this.m_ib.AddVEXEncodedNoMem(3, 0, src1, 0, 1, 33, dest, src2);
      this.m_ib.AddByte((byte) nControl);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Emits two instructions: VPERMILPS/PD with immediate 0, which copies element 0 within each
    /// 128-bit lane into RegDest, then VINSERTF128 with immediate 1, taking RegSrc as both sources.
    /// </summary>
    public void CodeAVXVecBroadcast(TypeClass basetc, Register RegDest, Register RegSrc)
    {
      this.Assert(this.bAVX, "Invalid AVX operation");
      this.Assert(this.Adapter.IsReal(basetc), "Invalid AVX operation");
      this.Assert(RegDest.IsXMMReg && RegSrc.IsXMMReg, "Invalid register usage");
      this.m_ib.Init();
      if (basetc == TypeClass.Real)
      {
        this.m_ib.AddVEXEncodedNoMem(3, 0, null, 0, 1, 4, RegDest, RegSrc);
        this.m_ib.AddByte(0);
      }
      else
      {
        this.m_ib.AddVEXEncodedNoMem(3, 0, null, 0, 1, 5, RegDest, RegSrc);
        this.m_ib.AddByte(0);
      }
      this.Code(this.m_ib);
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(3, 0, RegSrc, 1, 1, 24, RegDest, RegSrc);
      this.m_ib.AddByte(1);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Sets every lane from index dimension upward to 1.0: 1.0 is written below RSP (at RSP-32 for
    /// Real, RSP-64 for LReal), broadcast into a scratch YMM register and blended with RegSrc.
    /// </summary>
    public void CodeAVXVecFillRemaining(TypeClass basetc, int dimension, Register RegSrc)
    {
      this.Assert(this.bAVX, "Invalid AVX operation");
      this.Assert(this.Adapter.IsReal(basetc), "Invalid AVX operation");
      this.Assert(RegSrc.IsXMMReg, "Invalid register usage");
      int index;
      if (basetc == TypeClass.Real)
      {
        Int32Union int32Union = new Int32Union();
        int32Union.m_float = 1f;
        this.CodeStoreConstant(int32Union.m_uint, this.StackPointer, null, -32, -1, TypeClass.Real);
        index = -32;
      }
      else
      {
        Int64Union int64Union = new Int64Union();
        int64Union.m_double = 1.0;
        // The double is written as two 4-byte stores, because CodeStoreConstant has no 8-byte
        // form.
        this.CodeStoreConstant(int64Union.m_uint0, this.StackPointer, null, -64, -1, TypeClass.Real);
        this.CodeStoreConstant(int64Union.m_uint1, this.StackPointer, null, -60, -1, TypeClass.Real);
        index = -64;
      }
      Register register = this.RegMan.Allocate(RegisterType.VECTOR_YMM);
      this.CodeAVXVecLoadBroadcast(basetc, this.StackPointer, null, index, register, -1);
      // The mask keeps lanes 0..dimension-1 from RegSrc; e.g. Real with dimension 3 gives mask
      // 0b111, so lanes 3–7 become 1.0.
      this.CodeAVXVecBlend(basetc, RegSrc, RegSrc, register, (1 << dimension) - 1);
      register.Deallocate();
    }

    /// <summary>
    /// Three-operand AVX packed arithmetic, RegDest = RegSrc1 op RegSrc2, with opcodes 0x58 add,
    /// 0x59 mul, 0x5C sub, 0x5D min, 0x5E div and 0x5F max; pp 0 selects packed singles and 1
    /// packed doubles.
    /// </summary>
    public void CodeAVXVecRROp(Operator op, TypeClass Basetc, Register RegDest, Register RegSrc1, Register RegSrc2)
    {
      this.Assert(this.Adapter.IsReal(Basetc), "Invalid AVX operation");
      this.Assert(RegDest.IsXMMReg, "Invalid register usage");
      if (RegSrc1 != null)
        this.Assert(RegSrc1.IsXMMReg, "Invalid register usage");
      byte pp = (byte) (Basetc == TypeClass.Real ? 0 : 1);
      byte opcode = 0;
      switch (op)
      {
        case Operator.VECTOR_ADD:
          opcode = 88;
          break;
        case Operator.VECTOR_MUL:
          opcode = 89;
          break;
        case Operator.VECTOR_SUB:
          opcode = 92;
          break;
        case Operator.VECTOR_MIN:
          opcode = 93;
          break;
        case Operator.VECTOR_DIV:
          opcode = 94;
          break;
        case Operator.VECTOR_MAX:
          opcode = 95;
          break;
        default:
          this.Assert(false, "Invalid AVX operation");
          break;
      }
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(1, 0, RegSrc1, 1, pp, opcode, RegDest, RegSrc2);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Only VECTOR_SQRT (VSQRTPS/PD, 0x51) is accepted; RegSrc1 is the operand and VEX.vvvv is
    /// unused.
    /// </summary>
    public void CodeAVXVecROp(Operator op, TypeClass Basetc, Register RegDest, Register RegSrc1)
    {
      this.Assert(this.Adapter.IsReal(Basetc), "Invalid AVX operation");
      this.Assert(RegDest.IsXMMReg, "Invalid register usage");
      if (RegSrc1 != null)
        this.Assert(RegSrc1.IsXMMReg, "Invalid register usage");
      byte pp = (byte) (Basetc == TypeClass.Real ? 0 : 1);
      byte opcode = 0;
      if (op == Operator.VECTOR_SQRT)
        opcode = 81;
      else
        this.Assert(false, "Invalid AVX operation");
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(1, 0, null, 1, pp, opcode, RegDest, RegSrc1);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// VHADDPS (F2 form, pp=3) or VHADDPD (66 form, pp=1): adds adjacent element pairs, working per
    /// 128-bit lane in this 256-bit form.
    /// </summary>
    public void CodeAVXVecRRHAdd(TypeClass Basetc, Register RegDest, Register RegSrc1, Register RegSrc2)
    {
      byte pp = (byte) (Basetc == TypeClass.Real ? 3 : 1);
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(1, 0, RegSrc1, 1, pp, 124, RegDest, RegSrc2);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// The same horizontal add with L=0, working on 128-bit XMM registers only.
    /// </summary>
    public void CodeAVXVecRRHAddXMM(TypeClass Basetc, Register RegDest, Register RegSrc1, Register RegSrc2)
    {
      byte pp = (byte) (Basetc == TypeClass.Real ? 3 : 1);
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(1, 0, RegSrc1, 0, pp, 124, RegDest, RegSrc2);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Like CodeAVXVecRROp, but the second source is memory at nOffset in data area usArea,
    /// addressed through RBX or R11 as returned by GetGlobalDataPointer; MIN and MAX are not
    /// accepted here.
    /// </summary>
    public void CodeAVXVecRMOp(
      Operator op,
      TypeClass Basetc,
      Register RegDest,
      Register RegSrc1,
      ushort usArea,
      int nOffset)
    {
      this.Assert(this.bAVX, "Invalid AVX operation");
      this.Assert(this.Adapter.IsReal(Basetc), "Invalid AVX operation");
      this.Assert(RegDest.IsXMMReg, "Invalid register usage");
      byte opcode = 0;
      byte pp = (byte) (Basetc == TypeClass.Real ? 0 : 1);
      switch (op)
      {
        case Operator.VECTOR_ADD:
          opcode = 88;
          break;
        case Operator.VECTOR_SUB:
          opcode = 92;
          break;
        case Operator.VECTOR_MUL:
          opcode = 89;
          break;
        case Operator.VECTOR_DIV:
          opcode = 94;
          break;
        default:
          this.Assert(false, "Invalid AVX operation");
          break;
      }
      Register globalDataPointer = this.GetGlobalDataPointer(usArea);
      this.m_ib.Init();
      this.m_ib.AddVEXEncoded(1, 0, RegSrc1, 1, pp, opcode, globalDataPointer, null, nOffset, RegDest, -1, null);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// MOVAPS register to register (0F 28, mod 11), copying all 128 bits; REX.R extends the
    /// destination and REX.B the source, and NumMod8 supplies the low three bits for the ModRM
    /// fields.
    /// </summary>
    public void CodeSSE2VecMov(Register RegDest, Register RegSrc)
    {
      this.m_ib.Init();
      byte byREX = 0;
      if (RegDest.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      if (RegSrc.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddByte(15);
      this.m_ib.AddByte(40);
      this.m_ib.AddByte((byte) (192U | ((uint) RegDest.NumMod8 << 3 | RegSrc.NumMod8)));
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Aligned MOVAPS/MOVAPD (0F 28) or unaligned MOVUPS/MOVUPD (0F 10); the 0x66 prefix selects
    /// the double form for LReal.
    /// </summary>
    public void CodeSSE2VecLoad(
      TypeClass basetc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale = 1,
      bool aligned = true)
    {
      if (this.m_bAllowUnalignedVectors)
        aligned = false;
      this.m_ib.Init();
      if (basetc == TypeClass.LReal)
        this.m_ib.AddByte(102);
      byte byOpCode = aligned ? (byte) 40 : (byte) 16;
      if (!this.m_ib.AddModRegRm(true, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.NumMod8, nScale, false, new byte[1]
      {
        byOpCode
      }))
        this.Assert(false, "");
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Store counterpart with 0F 29 (aligned) or 0F 11 (unaligned) and the same unaligned override.
    /// </summary>
    public void CodeSSE2VecStore(
      TypeClass basetc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegSrc,
      int nScale = 1,
      bool aligned = true)
    {
      if (this.m_bAllowUnalignedVectors)
        aligned = false;
      this.m_ib.Init();
      if (basetc == TypeClass.LReal)
        this.m_ib.AddByte(102);
      byte byOpCode = aligned ? (byte) 41 : (byte) 17;
      if (!this.m_ib.AddModRegRm(true, RegBase, RegIndex, nOffset, RegSrc.NeedsREX, RegSrc.NumMod8, nScale, false, new byte[1]
      {
        byOpCode
      }))
        this.Assert(false, "");
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Two-operand SSE packed op with a memory source, RegDest = RegDest op [area + nOffset]; SSE
    /// has no separate first source, which is why CodeVecRMOp asserts RegDest == RegSrc1.
    /// </summary>
    public void CodeSSE2VecRMOp(
      Operator op,
      TypeClass basetc,
      Register RegDest,
      ushort usArea,
      int nOffset)
    {
      this.m_ib.Init();
      if (basetc == TypeClass.LReal)
        this.m_ib.AddByte(102);
      byte byOpCode = 0;
      switch (op)
      {
        case Operator.VECTOR_ADD:
          byOpCode = 88;
          break;
        case Operator.VECTOR_MUL:
          byOpCode = 89;
          break;
        case Operator.VECTOR_SUB:
          byOpCode = 92;
          break;
        case Operator.VECTOR_MIN:
          byOpCode = 93;
          break;
        case Operator.VECTOR_DIV:
          byOpCode = 94;
          break;
        case Operator.VECTOR_MAX:
          byOpCode = 95;
          break;
        default:
          this.Assert(false, "Invalid SSE2 operation");
          break;
      }
      Register globalDataPointer = this.GetGlobalDataPointer(usArea);
      this.m_ib.AddModRegRm(true, globalDataPointer, null, nOffset, RegDest.NeedsREX, RegDest.NumMod8, -1, false, new byte[1]
      {
        byOpCode
      });
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Register form of the packed op, RegDest = RegDest op RegSrc; the 0x66 prefix is added before
    /// the REX byte because REX must come directly before the 0F opcode bytes.
    /// </summary>
    public void CodeSSE2VecRROp(Operator op, TypeClass basetc, Register RegDest, Register RegSrc)
    {
      this.m_ib.Init();
      if (basetc == TypeClass.LReal)
        this.m_ib.AddByte(102);
      byte byREX = 0;
      if (RegDest.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      if (RegSrc.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      byte byOpCode = 0;
      switch (op)
      {
        case Operator.VECTOR_ADD:
          byOpCode = 88;
          break;
        case Operator.VECTOR_MUL:
          byOpCode = 89;
          break;
        case Operator.VECTOR_SUB:
          byOpCode = 92;
          break;
        case Operator.VECTOR_MIN:
          byOpCode = 93;
          break;
        case Operator.VECTOR_DIV:
          byOpCode = 94;
          break;
        case Operator.VECTOR_MAX:
          byOpCode = 95;
          break;
        default:
          this.Assert(false, "Invalid SSE2 operation");
          break;
      }
      this.m_ib.AddByte(15);
      this.m_ib.AddByte(byOpCode);
      this.m_ib.AddByte((byte) (192U | ((uint) RegDest.NumMod8 << 3 | RegSrc.NumMod8)));
      this.Code(this.m_ib);
    }

    /// <summary>
    /// SQRTPS/PD (0F 51): RegDest receives the square roots of RegSrc's elements.
    /// </summary>
    public void CodeSSE2VecROp(Operator op, TypeClass basetc, Register RegDest, Register RegSrc)
    {
      this.m_ib.Init();
      if (basetc == TypeClass.LReal)
        this.m_ib.AddByte(102);
      byte byREX = 0;
      if (RegDest.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      if (RegSrc.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      byte byOpCode = 0;
      if (op == Operator.VECTOR_SQRT)
        byOpCode = 81;
      else
        this.Assert(false, "Invalid SSE2 operation");
      this.m_ib.AddByte(15);
      this.m_ib.AddByte(byOpCode);
      this.m_ib.AddByte((byte) (192U | ((uint) RegDest.NumMod8 << 3 | RegSrc.NumMod8)));
      this.Code(this.m_ib);
    }

    /// <summary>
    /// XORPS (0F 57); with the same register twice it zeroes all 128 bits.
    /// </summary>
    public void CodeSSE2VecXOR(Register RegDest, Register RegSrc)
    {
      this.m_ib.Init();
      byte byREX = 0;
      if (RegDest.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      if (RegSrc.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddByte(15);
      this.m_ib.AddByte(87);
      this.m_ib.AddByte((byte) (192U | ((uint) RegDest.NumMod8 << 3 | RegSrc.NumMod8)));
      this.Code(this.m_ib);
    }

    /// <summary>
    /// MOVHLPS (0F 12): copies the upper 64 bits of RegSrc into the lower 64 bits of RegDest.
    /// </summary>
    public void CodeSSE2VecMOVHLPS(Register RegDest, Register RegSrc)
    {
      this.m_ib.Init();
      byte byREX = 0;
      if (RegDest.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      if (RegSrc.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddByte(15);
      this.m_ib.AddByte(18);
      this.m_ib.AddByte((byte) (192U | ((uint) RegDest.NumMod8 << 3 | RegSrc.NumMod8)));
      this.Code(this.m_ib);
    }

    /// <summary>
    /// MOVLHPS (0F 16): copies RegSrc's low 64 bits into RegDest's upper 64 bits.
    /// </summary>
    public void CodeSSE2VecMOVLHPS(Register RegDest, Register RegSrc)
    {
      this.m_ib.Init();
      byte byREX = 0;
      if (RegDest.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      if (RegSrc.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddByte(15);
      this.m_ib.AddByte(22);
      this.m_ib.AddByte((byte) (192U | ((uint) RegDest.NumMod8 << 3 | RegSrc.NumMod8)));
      this.Code(this.m_ib);
    }

    /// <summary>
    /// SHUFPS/SHUFPD (0F C6) with an immediate: for singles each 2-bit field picks an element, the
    /// low two fields from RegDest and the high two from RegSrc; with shuffleBits 0 and RegDest ==
    /// RegSrc every lane becomes element 0.
    /// </summary>
    public void CodeSSE2VecShuffle(
      TypeClass basetc,
      Register RegDest,
      Register RegSrc,
      int shuffleBits)
    {
      this.m_ib.Init();
      if (basetc == TypeClass.LReal)
        this.m_ib.AddByte(102);
      byte byREX = 0;
      if (RegDest.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      if (RegSrc.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddByte(15);
      this.m_ib.AddByte(198);
      this.m_ib.AddByte((byte) (192U | ((uint) RegDest.NumMod8 << 3 | RegSrc.NumMod8)));
      this.m_ib.AddByte((byte) shuffleBits);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// UNPCKLPS/PD (0F 14) or UNPCKHPS/PD (0F 15), interleaving the low or high elements of the two
    /// registers.
    /// </summary>
    public void CodeSSE2VecUnpack(TypeClass tc, bool low, Register RegDst, Register RegSrc)
    {
      this.m_ib.Init();
      if (tc == TypeClass.LReal)
        this.m_ib.AddByte(102);
      byte byREX = 0;
      if (RegDst.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      if (RegSrc.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddByte(15);
      this.m_ib.AddByte(low ? (byte) 20 : (byte) 21);
      this.m_ib.AddByte((byte) (192U | ((uint) RegDst.NumMod8 << 3 | RegSrc.NumMod8)));
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Vector load dispatcher: AVX first, then SSE2; with neither flag nothing is emitted.
    /// </summary>
    public void CodeLoadVec(
      TypeClass baseTc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale = 1,
      bool aligned = true)
    {
      if (this.bAVX)
      {
        this.CodeAVXVecLoad(baseTc, RegBase, RegIndex, nOffset, RegDest, nScale, aligned);
      }
      else
      {
        if (!this.bSSE2)
          return;
        this.CodeSSE2VecLoad(baseTc, RegBase, RegIndex, nOffset, RegDest, nScale, aligned);
      }
    }

    /// <summary>
    /// Vector store dispatcher with the same order; RegDest here is the register being stored.
    /// </summary>
    public void CodeStoreVec(
      TypeClass baseTc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale = 1,
      bool aligned = true)
    {
      if (this.bAVX)
      {
        this.CodeAVXVecStore(baseTc, RegBase, RegIndex, nOffset, RegDest, nScale, aligned);
      }
      else
      {
        if (!this.bSSE2)
          return;
        this.CodeSSE2VecStore(baseTc, RegBase, RegIndex, nOffset, RegDest, nScale, aligned);
      }
    }

    /// <summary>
    /// Without AVX the broadcast is emulated by a full 16-byte unaligned load followed by a shuffle
    /// with 0, so 16 bytes must be readable at the address, not just one element.
    /// </summary>
    public void CodeLoadVecBroadcast(
      TypeClass baseTc,
      Register RegBase,
      Register RegIndex,
      int nOffset,
      Register RegDest,
      int nScale)
    {
      if (this.bAVX)
      {
        this.CodeAVXVecLoadBroadcast(baseTc, RegBase, RegIndex, nOffset, RegDest, nScale);
      }
      else
      {
        this.CodeSSE2VecLoad(baseTc, RegBase, RegIndex, nOffset, RegDest, nScale, false);
        this.CodeSSE2VecShuffle(baseTc, RegDest, RegDest, 0);
      }
    }

    /// <summary>
    /// SSE2 has only two-operand forms, so the destination must already hold the first source; the
    /// assert reports callers that pass a different register. With neither flag nothing is emitted.
    /// </summary>
    public void CodeVecRMOp(
      Operator op,
      TypeClass Basetc,
      Register RegDest,
      Register RegSrc1,
      ushort usArea,
      int nOffset)
    {
      if (this.bAVX)
      {
        this.CodeAVXVecRMOp(op, Basetc, RegDest, RegSrc1, usArea, nOffset);
      }
      else
      {
        if (!this.bSSE2)
          return;
        this.Assert((object) RegDest == (object) RegSrc1, "SSE-Destination must be equal to first SSE-Source.");
        this.CodeSSE2VecRMOp(op, Basetc, RegDest, usArea, nOffset);
      }
    }

    /// <summary>
    /// Same dispatch rule as CodeVecRMOp, with a register as the second source.
    /// </summary>
    public void CodeVecRROp(
      Operator op,
      TypeClass Basetc,
      Register RegDest,
      Register RegSrc1,
      Register RegSrc2)
    {
      if (this.bAVX)
      {
        this.CodeAVXVecRROp(op, Basetc, RegDest, RegSrc1, RegSrc2);
      }
      else
      {
        if (!this.bSSE2)
          return;
        this.Assert((object) RegDest == (object) RegSrc1, "SSE-Destination must be equal to first SSE-Source.");
        this.CodeSSE2VecRROp(op, Basetc, RegDest, RegSrc2);
      }
    }

    /// <summary>
    /// Unlike the other dispatchers this one emits SSE2 code whenever AVX is off, without checking
    /// bSSE2.
    /// </summary>
    public void CodeVecROp(Operator op, TypeClass Basetc, Register RegDest, Register RegSrc)
    {
      if (this.bAVX)
        this.CodeAVXVecROp(op, Basetc, RegDest, RegSrc);
      else
        this.CodeSSE2VecROp(op, Basetc, RegDest, RegSrc);
    }

    /// <summary>
    /// Without AVX a shuffle with 0 copies element 0 of RegSrc into every lane of RegDest.
    /// </summary>
    public void CodeVecBroadcast(TypeClass basetc, Register RegDest, Register RegSrc)
    {
      if (this.bAVX)
        this.CodeAVXVecBroadcast(basetc, RegDest, RegSrc);
      else
        this.CodeSSE2VecShuffle(basetc, RegDest, RegSrc, 0);
    }

    /// <summary>
    /// The SSE2 path does not write 1.0: lanes at and above dimension receive copies of lane 0. A
    /// full vector (4 singles or 2 doubles) needs nothing.
    /// </summary>
    public void CodeVecFillRemaining(TypeClass basetc, int dimension, Register RegSrc)
    {
      if (this.bAVX)
      {
        this.CodeAVXVecFillRemaining(basetc, dimension, RegSrc);
      }
      else
      {
        if (!this.bSSE2)
          return;
        int shuffleBits;
        // Each 2-bit field i below dimension selects lane i and the rest stay 0; e.g. dimension 3
        // gives 0 | 1<<2 | 2<<4 = 0x24, so the lanes become (0,1,2,0).
        if (basetc == TypeClass.Real)
        {
          if (dimension == 4)
            return;
          shuffleBits = 0;
          for (int index = 0; index < dimension; ++index)
            shuffleBits |= index << 2 * index;
        }
        else
        {
          if (dimension == 2)
            return;
          shuffleBits = 0;
        }
        this.CodeSSE2VecShuffle(basetc, RegSrc, RegSrc, shuffleBits);
      }
    }

    /// <summary>
    /// Zeroes a vector register by XOR with itself; nothing is emitted without AVX or SSE2.
    /// </summary>
    public void CodeVecSetZero(TypeClass baseTc, Register RegDest)
    {
      if (this.bAVX)
      {
        this.CodeAVXVecXOR(RegDest, RegDest, RegDest);
      }
      else
      {
        if (!this.bSSE2)
          return;
        this.CodeSSE2VecXOR(RegDest, RegDest);
      }
    }

    /// <summary>
    /// Jumps are appended as JumpInstructionEntry with only a condition and the target is attached
    /// through UseLabel; MakeJump encodes a condition and distance into bytes. After any jump the
    /// R11 area cache is dropped.
    /// </summary>
    public void CodeJump(string stLabel)
    {
      this.AppendEntry(new JumpInstructionEntry(Condition.ALWAYS));
      this.m_code.UseLabel(stLabel);
      this.InvalidateFloatingArea();
    }

    /// <summary>
    /// The condition is derived from the operator and signedness by TranslateCondition; the flags
    /// must already be set by the caller.
    /// </summary>
    public void CodeJump(Operator op, bool bSigned, string stLabel)
    {
      Condition condition = this.TranslateCondition(op, bSigned);
      this.AppendEntry(new JumpInstructionEntry(condition));
      this.m_code.UseLabel(stLabel);
      this.InvalidateFloatingArea();
    }

    public void CodeJump(Condition condition, string stLabel)
    {
      this.AppendEntry(new JumpInstructionEntry(condition));
      this.m_code.UseLabel(stLabel);
      this.InvalidateFloatingArea();
    }

    /// <summary>
    /// Compares two registers and jumps. Strings are compared through CodeStringCompare; for XMM
    /// registers the operator is passed on so the compare can choose between ordered and unordered
    /// forms.
    /// </summary>
    public void CodeJump(Operator op, TypeClass tc, Register Reg0, Register Reg1, string stLabel)
    {
      if (this.Adapter.IsString(tc))
        this.CodeStringCompare(Reg0, Reg1, tc);
      else
        this.CodeCompareRegs(Reg0.IsXMMReg ? op : Operator.NONE, Reg0, Reg1, tc);
      bool bSigned = this.Adapter.IsSigned(tc);
      // SSE and AVX compares set ZF, PF and CF the way an unsigned compare does, so real
      // comparisons use the unsigned conditions.
      if (this.Adapter.IsReal(tc) && (this.bSSE2 || this.bAVX))
        bSigned = false;
      Condition condition = this.TranslateCondition(op, bSigned);
      this.AppendEntry(new JumpInstructionEntry(condition));
      this.m_code.UseLabel(stLabel);
      this.InvalidateFloatingArea();
    }

    /// <summary>
    /// Compare with an immediate, then jump with signedness taken from tc.
    /// </summary>
    public void CodeJump(Operator op, TypeClass tc, Register Reg, uint uiImmediate, string stLabel)
    {
      this.CodeCompareConst(Reg, tc, uiImmediate);
      Condition condition = this.TranslateCondition(op, this.Adapter.IsSigned(tc));
      this.AppendEntry(new JumpInstructionEntry(condition));
      this.m_code.UseLabel(stLabel);
      this.InvalidateFloatingArea();
    }

    /// <summary>
    /// A label may be reached from a path that left R11 pointing at another area, so the cache is
    /// cleared before the label is defined.
    /// </summary>
    public string DefineLabel(string stLabel)
    {
      this.InvalidateFloatingArea();
      return this.m_code.DefineLabel(stLabel);
    }

    /// <summary>
    /// Dispatches on RegSwitch through a table of 32-bit offsets: the value is rebased to jt.Start
    /// and bounds-checked, a CALL over the table pushes its address, the entry at [table + index*4]
    /// is added to that address, and JMP jumps there.
    /// </summary>
    public void CodeJumpTable(Register RegSwitch, JumpTable jt)
    {
      TypeClass typeClass = jt.TypeClass;
      string stLabelEnd = this.Adapter.MakeUniqueLabel("END_JT");
      Register regIndex = RegSwitch;
      Register regTable = this.AllocateRegister();
      // The value is copied before subtracting Start so the caller's register keeps its value.
      if (jt.Start != 0U)
      {
        regIndex = this.AllocateRegister();
        this.CodeMove(RegSwitch, regIndex, typeClass);
        this.CodeOperatorConst(Operator.SUB, typeClass, regIndex, jt.Start);
      }
      // The bound check uses the switch type's width: LWord for 64-bit integers, DWord otherwise.
      TypeClass Basetc = TypeClass.DWord;
      if (this.Adapter.IsLInteger(typeClass))
        Basetc = TypeClass.LWord;
      // The compare is unsigned, so values below Start wrap to large numbers and also go to
      // END_JT; e.g. Start 10 and Length 5: value 12 reads entry 2, while 9 gives 0xFFFFFFFF,
      // which exceeds 4.
      this.CodeJump(Operator.GT, Basetc, regIndex, jt.Length - 1U, stLabelEnd);
      this.m_ib.Init();
      // CALL rel32 with the table's size as displacement: control continues after the table and
      // the pushed return address is the table's start, which CodePop moves into regTable.
      this.m_ib.AddByte(232);
      this.m_ib.AddUInt(jt.CodeSize);
      this.Code(this.m_ib);
      this.RecordCodeGenStack(8);
      this.AppendEntry(jt);
      jt.UseLabels(this.m_code);
      this.CodePop(regTable);
      Register regEntry = this.AllocateRegister();
      // The entries are offsets relative to the table start, which is why the popped table address
      // is added to the loaded entry.
      this.CodeLoad(TypeClass.DWord, regTable, regIndex, 0, regEntry, 4);
      this.CodeOperator(Operator.ADD, TypeClass.LWord, regTable, regEntry);
      this.DeallocateRegister(regEntry);
      this.m_ib.Init();
      if (regTable.NeedsREX)
        this.m_ib.AddByte(CPUx86_64.byREXB_rm);
      // FF /4 with ModRM 11 100 rrr is JMP to the address in regTable.
      this.m_ib.AddByte(255);
      this.m_ib.AddByte((byte) (224U | regTable.Num));
      this.Code(this.m_ib);
      this.DefineLabel(stLabelEnd);
      this.DeallocateRegister(regTable);
      // Only a copied index register was allocated here and needs to be freed.
      if (regIndex == RegSwitch)
        return;
      this.DeallocateRegister(regIndex);
    }

    /// <summary>
    /// CMP Reg, imm: the imm8 form (83 /7) when the value fits a signed byte, else imm32 (81 /7),
    /// or the shorter 3D form for RAX. The processor sign-extends the immediate, so e.g. 0xFFFFFFFF
    /// compares as -1 and takes the 8-bit form.
    /// </summary>
    public void CodeCompareConst(Register Reg, TypeClass tc, uint ui)
    {
      byte byREX = 0;
      if (this.Adapter.IsLInteger(tc))
        byREX = CPUx86_64.byREXW_OperandSize;
      if (Reg.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      this.m_ib.Init();
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      // The accumulator form 3D is only chosen when the immediate does not fit 8 bits, because 83
      // /7 is shorter still.
      bool bRAX = Reg.Name == Registername.RAX;
      if (CPUx86_64.FitsIn8BitsSigned(ui) || !bRAX)
      {
        if (CPUx86_64.FitsIn8BitsSigned(ui))
          this.m_ib.AddByte(131);
        else
          this.m_ib.AddByte(129);
        this.m_ib.AddByte((byte) (248U | Reg.Num));
        if (CPUx86_64.FitsIn8BitsSigned(ui))
          this.m_ib.AddByte((byte) ui);
        else
          this.m_ib.AddUInt(ui);
      }
      else
      {
        this.m_ib.AddByte(61);
        this.m_ib.AddUInt(ui);
      }
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Integer register compare CMP Reg1, Reg2 (3B /r) with Reg1 in the reg field, so the flags
    /// reflect Reg1 - Reg2; reals go to the SSE or AVX variants.
    /// </summary>
    private void CodeCompareRegs(Operator op, Register Reg1, Register Reg2, TypeClass tc)
    {
      if (this.Adapter.IsReal(tc) && this.bSSE2)
      {
        this.CodeCompareRegsSSE(op, Reg1, Reg2, tc);
      }
      else
      {
        if (this.Adapter.IsReal(tc) && this.bAVX)
        {
          this.CodeCompareRegsAVX(op, Reg1, Reg2, tc);
        }
        else
        {
          this.Assert(op == Operator.NONE, "Invalid operator");
          byte byREX = 0;
          if (this.Adapter.IsLInteger(tc))
            byREX = CPUx86_64.byREXW_OperandSize;
          if (Reg1.NeedsREX)
            byREX |= CPUx86_64.byREXR_reg;
          if (Reg2.NeedsREX)
            byREX |= CPUx86_64.byREXB_rm;
          this.m_ib.Init();
          if (byREX > 0U)
            this.m_ib.AddByte(byREX);
          // REX.R extends Reg1 in the reg field and REX.B Reg2 in r/m; REX.W makes the compare
          // 64-bit for 64-bit integer types.
          byte byRegRm = (byte) ((byte) ((uint) Reg1.Num << 3) | Reg2.Num);
          this.m_ib.AddBytes(new byte[2]
          {
            59,
            (byte) (192U + byRegRm)
          });
          this.Code(this.m_ib);
        }
      }
    }

    /// <summary>
    /// From bVersionGreaterEqualV35700 equality tests use UCOMISS/UCOMISD (0F 2E), which do not
    /// signal on quiet NaNs, and other operators the ordered COMISS/COMISD (0F 2F); before that
    /// COMIS* is used for every operator. The 0x66 prefix selects the double form.
    /// </summary>
    private void CodeCompareRegsSSE(Operator op, Register Reg1, Register Reg2, TypeClass tc)
    {
      this.Assert(this.Adapter.IsReal(tc) && Reg2.IsXMMReg, "Invalid register usage");
      bool bEquality = false;
      if (this.m_codeGen.bVersionGreaterEqualV35700)
      {
        this.Assert((int) op != (int) Operator.NONE, "Invalid operator");
        switch (op)
        {
          case Operator.EQ:
          case Operator.NE:
          case Operator.EQ_ARG:
          case Operator.NE_ARG:
            bEquality = true;
            break;
        }
      }
      // ModRM 11 with Reg1 in reg and Reg2 in r/m.
      byte byModRM = (byte) (192U | (uint) Reg1.Num << 3 | Reg2.Num);
      if (tc == TypeClass.Real)
      {
        if (bEquality)
          this.Code(15, 46, byModRM);
        else
          this.Code(15, 47, byModRM);
      }
      else if (bEquality)
        this.Code(102, 15, 46, byModRM);
      else
        this.Code(102, 15, 47, byModRM);
    }

    /// <summary>
    /// AVX form of the same compare: VUCOMISS/SD (0x2E) for equality, VCOMISS/SD (0x2F) otherwise,
    /// with pp 1 (the 66 form) for doubles.
    /// </summary>
    private void CodeCompareRegsAVX(Operator op, Register Reg1, Register Reg2, TypeClass tc)
    {
      this.Assert(this.bAVX, "Can't generate AVX code without AVX");
      this.Assert((int) op != (int) Operator.NONE, "Invalid operator");
      this.Assert(this.Adapter.IsReal(tc), "AVX needs real operands");
      this.Assert(Reg1.IsXMMReg && Reg2.IsXMMReg, "Can't AVX compare non XMM registers");
      bool bEquality = false;
      switch (op)
      {
        case Operator.EQ:
        case Operator.NE:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          bEquality = true;
          break;
      }
      this.m_ib.Init();
      byte pp = (byte) (tc == TypeClass.Real ? 0 : 1);
      byte opcodeByte = bEquality ? (byte) 46 : (byte) 47;
      this.m_ib.AddVEXEncodedNoMem(1, 0, null, 0, pp, opcodeByte, Reg1, Reg2);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Reads or writes bit nBitNr of the 64-bit value in memory. For Access.NONE RegSrc is the
    /// address and RegDest receives 0 or 1. For writes RegDest is the address and RegSrc the
    /// condition: SET sets and RESET clears the bit only when RegSrc is non-zero, while SETRESET
    /// sets it for non-zero and clears it for zero.
    /// </summary>
    public void CodeBitAccess(Register RegSrc, Register RegDest, Access access, int nBitNr)
    {
      this.Assert(nBitNr >= 0 && nBitNr < 64, "Invalid bit access");
      switch (access)
      {
        case Access.NONE:
          this.CodeReadBit(RegSrc, RegDest, (byte) nBitNr);
          break;
        case Access.SETRESET:
        case Access.SET:
        case Access.RESET:
          string stLabelEnd = this.Adapter.MakeUniqueLabel("SR_END");
          // OR of the register with itself sets ZF for zero without changing the value; only the
          // low 32 bits are tested.
          this.CodeOperator(Operator.BIT_OR, TypeClass.DWord, RegSrc, RegSrc);
          this.CodeJump(Operator.EQ, false, stLabelEnd);
          switch (access)
          {
            case Access.SET:
              this.CodeWriteBit(RegDest, (byte) nBitNr, true);
              this.DefineLabel(stLabelEnd);
              break;
            case Access.RESET:
              this.CodeWriteBit(RegDest, (byte) nBitNr, false);
              this.DefineLabel(stLabelEnd);
              break;
            // Non-zero falls through to the set and then jumps past the reset; zero jumps straight
            // to the reset.
            case Access.SETRESET:
              this.CodeWriteBit(RegDest, (byte) nBitNr, true);
              string label = this.Adapter.MakeUniqueLabel("WRITE_END");
              this.CodeJump(label);
              this.DefineLabel(stLabelEnd);
              this.CodeWriteBit(RegDest, (byte) nBitNr, false);
              this.DefineLabel(label);
              break;
          }
          break;
        default:
          this.Assert(false, "Unknown bit access");
          break;
      }
    }

    /// <summary>
    /// BT on memory with an immediate bit number (0F BA /4) puts the bit into CF, and SETcc with
    /// LT_UNSIGNED (below, i.e. CF set) turns it into 0 or 1.
    /// </summary>
    private void CodeReadBit(Register RegAdr, Register RegDest, byte byBitNr)
    {
      // F8 is CLC, clearing CF before the test.
      this.Code(248);
      this.m_ib.Init();
      if (byBitNr < 32)
      {
        this.m_ib.AddModRegRm(true, RegAdr, null, 0, false, 4, -1, false, new byte[1]
        {
          186
        });
        this.m_ib.AddByte(byBitNr);
      }
      else
      {
        // Bits 32–63 are tested in the dword at +4 with bit - 32; e.g. bit 40 tests bit 8 at
        // offset 4.
        this.m_ib.AddModRegRm(true, RegAdr, null, 4, false, 4, -1, false, new byte[1]
        {
          186
        });
        this.m_ib.AddByte((byte) (byBitNr - 32U));
      }
      this.Code(this.m_ib);
      this.CodeSetcc(Condition.LT_UNSIGNED, RegDest);
    }

    /// <summary>
    /// BTS (/5) or BTR (/6) with the same dword split as CodeReadBit.
    /// </summary>
    public void CodeWriteBit(Register RegAdr, byte byBitNr, bool bSet)
    {
      this.m_ib.Init();
      // With bVersionGreaterEqualV351400 a LOCK prefix makes the read-modify-write atomic with
      // respect to other processors.
      if (this.m_codeGen.bVersionGreaterEqualV351400)
        this.m_ib.AddBytes(new byte[1]{ 240 });
      if (byBitNr < 32)
      {
        if (bSet)
          this.m_ib.AddModRegRm(true, RegAdr, null, 0, false, 5, -1, false, new byte[1]
          {
            186
          });
        else
          this.m_ib.AddModRegRm(true, RegAdr, null, 0, false, 6, -1, false, new byte[1]
          {
            186
          });
        this.m_ib.AddByte(byBitNr);
      }
      else
      {
        if (bSet)
          this.m_ib.AddModRegRm(true, RegAdr, null, 4, false, 5, -1, false, new byte[1]
          {
            186
          });
        else
          this.m_ib.AddModRegRm(true, RegAdr, null, 4, false, 6, -1, false, new byte[1]
          {
            186
          });
        this.m_ib.AddByte((byte) (byBitNr - 32U));
      }
      this.Code(this.m_ib);
    }

    /// <summary>
    /// For internal calls, pushes every in-use register of the current level that is not
    /// callee-saved and returns the list for FinishCall; external calls save registers in CodeCall
    /// and get null.
    /// </summary>
    public List<Register> PrepareCall(bool bExternal)
    {
      if (bExternal)
        return null;
      List<Register> alRegsToPop = null;
      foreach (Register gpRegister in this.RegMan.GPRegisters)
      {
        if (gpRegister.Usage > 0 && !this.IsCalleeSavedRegister(gpRegister))
        {
          this.CodePush(gpRegister);
          if (alRegsToPop == null)
            alRegsToPop = new List<Register>();
          alRegsToPop.Add(gpRegister);
        }
      }
      // An odd count gets one extra push of the first register so the pushes total a multiple of
      // 16 bytes; e.g. 3 saved registers push 4 times.
      if (alRegsToPop != null && alRegsToPop.Count % 2 != 0)
        this.CodePush(alRegsToPop[0]);
      return alRegsToPop;
    }

    /// <summary>
    /// Must receive the exact list from PrepareCall with the stack as PrepareCall left it: the
    /// extra alignment slot is popped first into element 0, then the registers are popped in
    /// reverse order.
    /// </summary>
    public void FinishCall(List<Register> alRegsToPop)
    {
      if (alRegsToPop == null)
        return;
      if (alRegsToPop.Count % 2 != 0)
        this.CodePop(alRegsToPop[0]);
      for (int index = alRegsToPop.Count - 1; index >= 0; --index)
        this.CodePop(alRegsToPop[index]);
    }

    /// <summary>
    /// For external calls the code passes RSP in the first parameter register, saves in-use
    /// caller-saved registers, optionally pushes exception information and reserves 32 bytes below
    /// the pushes, then undoes all of it in reverse after the call. Internal calls only emit the
    /// CALL.
    /// </summary>
    public void CodeCall(Register RegCallTarget, bool bExternal, bool bGenerateExceptionInfo)
    {
      Register MergeTargetRegister = null;
      bool bFirstParamPushed = false;
      // 32 bytes are reserved below the pushes; 8 more are added when the push count is odd.
      uint nAdjustStack = 32;
      int nPushes = 0;
      int nExceptionInfoSize = 0;
      if (bExternal)
      {
        // If the call target already sits in the first parameter register it is moved to a fresh
        // register, because that register is about to be overwritten with RSP.
        if (RegCallTarget.Name == this.R_FIRST_PARAM.Name)
        {
          MergeTargetRegister = this.AllocateRegister();
          this.CodeMove(RegCallTarget, MergeTargetRegister, TypeClass.LWord);
          this.CodeMove(this.R_SP, this.R_FIRST_PARAM, TypeClass.LWord);
          RegCallTarget = MergeTargetRegister;
        }
        else if (this.R_FIRST_PARAM.Usage > 0)
        {
          // A live value in the first parameter register is copied out and pushed so it can be
          // restored after the call; this push counts toward alignment.
          Register reg = this.AllocateRegister();
          this.CodeMove(this.R_FIRST_PARAM, reg, TypeClass.LWord);
          this.CodeMove(this.R_SP, this.R_FIRST_PARAM, TypeClass.LWord);
          this.CodePush(reg);
          ++nPushes;
          this.DeallocateRegister(reg);
          bFirstParamPushed = true;
        }
        else
        {
          // With the register free it simply receives RSP.
          this.CodeMove(this.R_SP, this.R_FIRST_PARAM, TypeClass.LWord);
          // From bVersionGreaterEqualV35600 the register is marked EverUsed, so the epilog saves
          // it when the convention requires.
          if (this.m_codeGen.bVersionGreaterEqualV35600)
            this.R_FIRST_PARAM.EverUsed = true;
        }
        this.m_alRegsTemp.Clear();
        foreach (Register gpRegister in this.RegMan.GPRegisters)
        {
          // Saved set: in-use, non-callee-saved registers other than the first parameter register
          // and the moved call target; from bVersionGreaterEqualV35800 the call target register
          // itself is also left out.
          if ((object) gpRegister != (object) this.R_FIRST_PARAM && (object) gpRegister != (object) MergeTargetRegister && (!((object) gpRegister == (object) RegCallTarget) || !this.m_codeGen.bVersionGreaterEqualV35800) && gpRegister.Usage > 0 && !this.IsCalleeSavedRegister(gpRegister))
            this.m_alRegsTemp.Add(gpRegister);
        }
        // IsCalleeSavedRegister always reports RBP and RBX as callee-saved, so of these three only
        // RSI can be added, and only under System V.
        if (!this.IsCalleeSavedRegister(this.R_FP))
          this.m_alRegsTemp.Add(this.R_FP);
        if (!this.IsCalleeSavedRegister(this.R_GP_FIX))
          this.m_alRegsTemp.Add(this.R_GP_FIX);
        if (!this.IsCalleeSavedRegister(this.R_IP))
          this.m_alRegsTemp.Add(this.R_IP);
        foreach (Register reg in this.m_alRegsTemp)
          this.CodePush(reg);
        nPushes += this.m_alRegsTemp.Count;
        if (bGenerateExceptionInfo)
        {
          if (this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
          {
            this.CodePush(this.R_FP);
            this.R_FIRST_PARAM.Allocate();
            Register reg = this.AllocateRegister();
            this.CodeLoadConstant(CodegeneratorConstants.STACKMARKER64, reg, TypeClass.LWord);
            this.CodePush(reg);
            this.CodeLoadConstant(0UL, reg, TypeClass.LWord);
            this.DeallocateRegister(reg);
            nPushes += 2;
            nExceptionInfoSize = 16;
            this.R_FIRST_PARAM.Deallocate();
          }
          else
          {
            // Older versions load the marker through RBP, push it and zero RBP; RBP is restored by
            // a pop after the call.
            this.CodePush(this.R_FP);
            this.CodeLoadConstant(CodegeneratorConstants.STACKMARKER64, this.R_FP, TypeClass.LWord);
            this.CodePush(this.R_FP);
            nPushes += 2;
            this.CodeLoadConstant(0UL, this.R_FP, TypeClass.LWord);
            nExceptionInfoSize = 8;
          }
        }
        // e.g. 3 pushes leave RSP 8 bytes off a 16-byte boundary, so 40 bytes are subtracted
        // instead of 32.
        if (nPushes > 0 && nPushes % 2 != 0)
          nAdjustStack += 8U;
        this.CodeOperatorConst(Operator.SUB, TypeClass.LWord, this.R_SP, nAdjustStack);
      }
      // Both external and internal calls end up here.
      this.CodeCall(RegCallTarget);
      // R11 is not in the callee-saved list, so this condition is always true and the cached area
      // is always dropped after a call.
      if (!bExternal || !this.IsCalleeSavedRegister(this.R_GP_FLOATING))
        this.InvalidateFloatingArea();
      if (bExternal)
      {
        uint uiFreeStack = nAdjustStack;
        if (bGenerateExceptionInfo)
        {
          uiFreeStack += (uint) nExceptionInfoSize;
          this.RecordCodeGenStack(-nExceptionInfoSize);
        }
        this.CodeOperatorConst(Operator.ADD, TypeClass.LWord, this.R_SP, uiFreeStack);
        // Only the older layout modified RBP and needs it popped back.
        if (bGenerateExceptionInfo && !this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
          this.CodePop(this.R_FP);
        for (int index = this.m_alRegsTemp.Count - 1; index >= 0; --index)
          this.CodePop(this.m_alRegsTemp[index]);
        if (bFirstParamPushed)
          this.CodePop(this.R_FIRST_PARAM);
      }
      if (MergeTargetRegister == null)
        return;
      this.DeallocateRegister(MergeTargetRegister);
    }

    /// <summary>
    /// Indirect CALL through a register: REX.W FF /2 with ModRM 11 010 rrr.
    /// </summary>
    public void CodeCall(Register RegCallTarget)
    {
      this.InvalidateFloatingArea();
      this.m_ib.Init();
      byte byREX = CPUx86_64.byREXW_OperandSize;
      if (RegCallTarget.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      this.m_ib.AddBytes(new byte[3]
      {
        byREX,
        byte.MaxValue,
        (byte) (208U | RegCallTarget.Num)
      });
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Only bookkeeping: rounds up to a multiple of 16 (e.g. 20 becomes 32, 48 stays 48) and adds
    /// to m_nStack and m_nStackToAllocate. AppendEntry emits the RSP adjustment before the next
    /// instruction, so several allocations in a row merge into one.
    /// </summary>
    public void CodeAllocateStack(int nSize)
    {
      if (nSize == 0)
        return;
      if (nSize % 16 != 0)
        nSize = (nSize + 15) / 16 * 16;
      this.m_nStack += nSize;
      this.m_nStackToAllocate += nSize;
    }

    /// <summary>
    /// Emits a deferred allocation. Frames of at least one page with Windows stack allocation
    /// enabled are taken page by page, touching each page in turn so the stack grows through its
    /// guard page; smaller frames are a single SUB RSP.
    /// </summary>
    private void DoCodeAllocateStack(int iSizeStackFrame)
    {
      if (iSizeStackFrame == 0)
        return;
      // The page size is 8192 while bVersionGreaterEqualV35500 is false and 4096 once it is true.
      uint uiPageSize = 8192;
      if (this.m_codeGen.bVersionGreaterEqualV35500)
        uiPageSize = 4096U;
      if ((long) iSizeStackFrame >= (long) uiPageSize && this.m_bWindowsStackAllocation)
      {
        int nDisplacement = 0;
        bool bRAXPushed = false;
        // RAX and RCX serve as loop registers; they are saved when in use, and unconditionally
        // from bVersionGreaterEqualV35700. nDisplacement counts these pushes.
        if (this.R_RAX.Usage > 0 || this.m_codeGen.bVersionGreaterEqualV35700)
        {
          this.CodePush(this.R_RAX);
          nDisplacement += 8;
          bRAXPushed = true;
        }
        bool bRCXPushed = false;
        if (this.R_RCX.Usage > 0 || this.m_codeGen.bVersionGreaterEqualV35700)
        {
          this.CodePush(this.R_RCX);
          nDisplacement += 8;
          bRCXPushed = true;
        }
        // With a 10000-byte frame and 4096-byte pages: RAX=10000 is not below 4096, so the loop
        // lowers RCX by 4096 twice, probing each page, and leaves RAX=1808; RCX then drops by the
        // remaining 1808 for a last probe, and RSP becomes RCX, 10000 bytes below the original
        // RSP.
        this.CodeLoadConstant((ulong) iSizeStackFrame, this.R_RAX, TypeClass.LInt);
        this.CodeCompareConst(this.R_RAX, TypeClass.LWord, uiPageSize);
        // RCX starts at the RSP value from before the pushes.
        this.CodeLoadAddress(this.R_SP, null, nDisplacement, this.R_RCX, -1);
        string stLabelStart = this.Adapter.MakeUniqueLabel("__stackallocStart__");
        string stLabelEnd = this.Adapter.MakeUniqueLabel("__stackallocEnd__");
        this.CodeJump(Operator.LT, false, stLabelEnd);
        this.DefineLabel(stLabelStart);
        this.CodeOperatorConst(Operator.SUB, TypeClass.LInt, this.R_RCX, uiPageSize);
        this.CodeOperatorConst(Operator.SUB, TypeClass.LInt, this.R_RAX, uiPageSize);
        // 85 01 is TEST [RCX], EAX: a read of the page that writes no memory.
        this.Code(133, 1);
        this.CodeCompareConst(this.R_RAX, TypeClass.LInt, uiPageSize);
        this.CodeJump(Operator.GE, false, stLabelStart);
        this.DefineLabel(stLabelEnd);
        // RCX is lowered by the remainder below one page.
        this.CodeOperator(Operator.SUB, TypeClass.LInt, this.R_RCX, this.R_RAX);
        // RAX keeps the old RSP, which points at the pushed RCX and RAX values; they now lie above
        // the new RSP and are read back from there.
        this.CodeMove(this.R_SP, this.R_RAX, TypeClass.LWord);
        this.Code(133, 1);
        this.CodeMove(this.R_RCX, this.R_SP, TypeClass.LWord);
        if (bRCXPushed)
          this.CodeLoad(TypeClass.LWord, this.R_RAX, null, 0, this.R_RCX, -1);
        if (bRAXPushed)
          this.CodeLoad(TypeClass.LWord, this.R_RAX, null, 8, this.R_RAX, -1);
        // The pushes are never popped; the count is released here instead.
        this.RecordCodeGenStack(-nDisplacement);
      }
      else
        this.CodeOperatorConst(Operator.SUB, TypeClass.LInt, this.R_SP, (uint) iSizeStackFrame);
    }

    /// <summary>
    /// Emits ADD RSP immediately (not deferred) with the same 16-byte rounding as
    /// CodeAllocateStack, so equal sizes passed to both cancel out.
    /// </summary>
    public void CodeFreeStack(int nSize)
    {
      if (nSize == 0)
        return;
      if (nSize % 16 != 0)
        nSize = (nSize + 15) / 16 * 16;
      this.CodeOperatorConst(Operator.ADD, TypeClass.LInt, this.R_SP, (uint) nSize);
      this.m_nStack -= nSize;
    }

    /// <summary>
    /// Copies bytes from RegSrc to RegDest with REP MOVSB, which needs RSI, RDI and RCX. RSI is
    /// also the instance pointer, so inside a function block it is pushed around the copy.
    /// </summary>
    public void CodeMemcopy(Register RegSrc, Register RegDest, uint uiSize, TypeClass tc)
    {
      this.Assert(this.R_IP.Name == Registername.RSI, "Invalid register usage");
      if (this.m_bInFB)
        this.CodePush(this.R_IP);
      // Makes GetUsedRegisters include RSI, so the epilog saves and restores it.
      this.m_bInstancePointerUsed = true;
      this.CodeMove(RegSrc, this.R_IP, TypeClass.LWord);
      // When RDI is the destination it is pushed because REP MOVSB advances it; otherwise it is
      // marked used and loaded.
      if (RegDest.Name != Registername.RDI)
      {
        this.R_RDI.Use();
        this.CodeMove(RegDest, this.R_RDI, TypeClass.LWord);
      }
      else
        this.CodePush(this.R_RDI);
      // For String and WString the last 1 or 2 bytes are not copied but written as a zero
      // terminator; e.g. a String of size 81 copies 80 bytes and writes 0 at offset 80.
      if (tc == TypeClass.String)
        --uiSize;
      if (tc == TypeClass.WString)
        uiSize -= 2U;
      this.R_RCX.Use();
      this.CodeLoadConstant(uiSize, this.R_RCX, TypeClass.DWord);
      // F3 A4 is REP MOVSB; it leaves RDI just past the copied bytes.
      this.Code(243, 164);
      // MOV byte [RDI], 0; the WString case writes a 16-bit zero with 0x66.
      if (tc == TypeClass.String)
        this.Code(198, 7, 0);
      if (tc == TypeClass.WString)
        this.Code(CPUx86_64.byWORDPREFIX, 199, 7, 0, 0);
      this.R_RCX.Free();
      if (RegDest.Name != Registername.RDI)
        this.R_RDI.Free();
      else
        this.CodePop(this.R_RDI);
      if (!this.m_bInFB)
        return;
      this.CodePop(this.R_IP);
    }

    /// <summary>
    /// RDTSC (0F 31) returns the counter in EDX:EAX; it is combined as RAX | (RDX &lt;&lt; 32) and
    /// returned in a register from the allocator, with RAX and RDX reserved meanwhile. If the
    /// allocator hands out RAX or RDX, the result stays there or is moved so the other can be
    /// freed.
    /// </summary>
    public Register CodeGetLTick()
    {
      Register register = this.AllocateRegister();
      if (register.Name == Registername.RAX)
        this.R_RDX.Use();
      else if (register.Name == Registername.RDX)
        this.R_RAX.Use();
      else
      {
        this.R_RAX.Use();
        this.R_RDX.Use();
      }
      // 0F 31 is RDTSC.
      this.Code(15, 49);
      this.CodeOperatorConst(Operator.SHL, TypeClass.ULInt, this.R_RDX, 32U);
      this.CodeOperator(Operator.BIT_OR, TypeClass.ULInt, this.R_RAX, this.R_RDX);
      if (register.Name == Registername.RAX)
      {
        this.R_RDX.Free();
        return this.R_RAX;
      }
      if (register.Name == Registername.RDX)
      {
        this.CodeMove(this.R_RAX, this.R_RDX, TypeClass.ULInt);
        this.R_RAX.Free();
        return this.R_RDX;
      }
      this.CodeMove(this.R_RAX, register, TypeClass.ULInt);
      this.R_RDX.Free();
      this.R_RAX.Free();
      return register;
    }

    /// <summary>
    /// MFENCE (0F AE F0); the allocated register is returned untouched, so the caller must
    /// deallocate it.
    /// </summary>
    public Register CodeMemoryBarrier()
    {
      Register register = this.AllocateRegister();
      this.Code(15, 174, 240);
      return register;
    }

    /// <summary>
    /// LOCK CMPXCHG on the 64-bit value at RegAdr: if it equals RAX it is replaced by RegNewValue,
    /// otherwise RAX receives the current value. tc does not affect the width.
    /// </summary>
    public void CodeCompareAndSwap(TypeClass tc, Register RegAdr, Register RegNewValue)
    {
      this.m_ib.Init();
      this.m_ib.AddBytes(new byte[1]{ 240 });
      this.m_ib.AddModRegRm(false, RegAdr, null, 0, RegNewValue.NeedsREX, RegNewValue.Num, -1, true, new byte[2]
      {
        15,
        177
      });
      this.Code(this.m_ib);
      // ZF reports whether the swap happened; SETE turns it into 1 or 0 in RAX, overwriting the
      // comparand.
      this.CodeSetcc(Condition.EQ, this.R_RAX);
    }

    /// <summary>
    /// Two-register integer operations with RegDest as left operand and result; multiply and divide
    /// are bound to RAX and RDX, shifts and rotates to CL, and the atomic cases treat RegDest as an
    /// address.
    /// </summary>
    public void CodeOperator(Operator op, TypeClass tc, Register RegDest, Register Reg1)
    {
      bool bLInteger = this.Adapter.IsLInteger(tc);
      bool bSigned = this.Adapter.IsSigned(tc);
      switch (op)
      {
        // LOCK BTS on the 16-bit value at RegDest sets bit 0 and puts its previous value into CF.
        case Operator.__TESTANDSET:
          Register regReturn = this.AllocateRegister();
          this.CodeClearRegister(regReturn, false);
          this.m_ib.Init();
          this.m_ib.AddBytes(new byte[2]
          {
            240,
            102
          });
          this.m_ib.AddModRegRm(true, RegDest, null, 0, false, 5, -1, false, new byte[1]
          {
            186
          });
          this.m_ib.AddByte(0);
          this.Code(this.m_ib);
          byte byREXReturn = 0;
          if (regReturn.NeedsREX)
            byREXReturn = CPUx86_64.byREXB_rm;
          this.m_ib.Init();
          if (byREXReturn > 0U)
            this.m_ib.AddByte(byREXReturn);
          // ADC regReturn, 0 (83 /2) on the zeroed register turns CF into 0 or 1, which then
          // replaces RegDest.
          this.m_ib.AddBytes(new byte[3]
          {
            131,
            (byte) (208U + regReturn.Num),
            0
          });
          this.Code(this.m_ib);
          this.CodeMove(regReturn, RegDest, TypeClass.DWord);
          this.DeallocateRegister(regReturn);
          break;
        // LOCK XADD (0F C1): adds Reg1 to the 32-bit value at RegDest and returns the old value in
        // Reg1.
        case Operator.__XADD:
          this.Assert(this.Adapter.GetTypeSize(tc) == 4, "Invalid data type for operator __XADD");
          this.m_ib.Init();
          this.m_ib.AddBytes(new byte[1]{ 240 });
          this.m_ib.AddModRegRm(false, RegDest, null, 0, Reg1.NeedsREX, Reg1.Num, -1, false, new byte[2]
          {
            15,
            193
          });
          this.Code(this.m_ib);
          break;
        case Operator.ADD:
        case Operator.SUB:
        case Operator.BIT_AND:
        case Operator.BIT_AND_ASSIGN:
        case Operator.BIT_OR:
        case Operator.BIT_OR_ASSIGN:
        case Operator.XOR:
        case Operator.XOR_ASSIGN:
        case Operator.ADD_ASSIGN:
        case Operator.SUB_ASSIGN:
          // RegDest sits in the reg field and these are the r, r/m forms (03 ADD, 2B SUB, 23 AND,
          // 0B OR, 33 XOR), so RegDest = RegDest op Reg1.
          byte byRegRm = (byte) ((byte) ((uint) RegDest.Num << 3) | Reg1.Num);
          byte byREX = 0;
          if (bLInteger)
            byREX = CPUx86_64.byREXW_OperandSize;
          if (RegDest.NeedsREX)
            byREX |= CPUx86_64.byREXR_reg;
          if (Reg1.NeedsREX)
            byREX |= CPUx86_64.byREXB_rm;
          this.m_ib.Init();
          if (byREX > 0U)
            this.m_ib.AddByte(byREX);
          switch (op)
          {
            case Operator.ADD:
            case Operator.ADD_ASSIGN:
              this.m_ib.AddBytes(new byte[2]
              {
                3,
                (byte) (192U + byRegRm)
              });
              this.Code(this.m_ib);
              break;
            case Operator.SUB:
            case Operator.SUB_ASSIGN:
              this.m_ib.AddBytes(new byte[2]
              {
                43,
                (byte) (192U + byRegRm)
              });
              this.Code(this.m_ib);
              break;
            case Operator.BIT_AND:
            case Operator.BIT_AND_ASSIGN:
              this.m_ib.AddBytes(new byte[2]
              {
                35,
                (byte) (192U + byRegRm)
              });
              this.Code(this.m_ib);
              break;
            case Operator.BIT_OR:
            case Operator.BIT_OR_ASSIGN:
              this.m_ib.AddBytes(new byte[2]
              {
                11,
                (byte) (192U + byRegRm)
              });
              this.Code(this.m_ib);
              break;
            case Operator.XOR:
            case Operator.XOR_ASSIGN:
              this.m_ib.AddBytes(new byte[2]
              {
                51,
                (byte) (192U + byRegRm)
              });
              this.Code(this.m_ib);
              break;
            default:
              this.Assert(false, "Operator not defined");
              break;
          }
          break;
        // One-operand MUL or IMUL (F7 /4, F7 /5) multiplies RAX by Reg1 and writes the high half
        // to RDX, so RegDest must be RAX and RDX is marked in use during the instruction.
        case Operator.MUL:
        case Operator.MUL_ASSIGN:
          this.Assert(RegDest.Name == Registername.RAX, "Invalid register usage");
          bool bUsedRDX = false;
          if (Reg1 != this.R_RDX)
          {
            this.R_RDX.Use();
            bUsedRDX = true;
          }
          byte byREXMul = 0;
          if (bLInteger)
            byREXMul = CPUx86_64.byREXW_OperandSize;
          if (Reg1.NeedsREX)
            byREXMul |= CPUx86_64.byREXB_rm;
          this.m_ib.Init();
          if (byREXMul > 0U)
            this.m_ib.AddByte(byREXMul);
          this.m_ib.AddByte(247);
          if (bSigned)
            this.m_ib.AddByte((byte) (232U | Reg1.Num));
          else
            this.m_ib.AddByte((byte) (224U | Reg1.Num));
          this.Code(this.m_ib);
          if (bUsedRDX)
            this.R_RDX.Free();
          break;
        // Dividend in RAX, extended into RDX; the quotient comes back in RAX and the remainder in
        // RDX. Reg1 cannot be RDX because RDX is overwritten before the divide.
        case Operator.DIV:
        case Operator.MOD:
        case Operator.DIV_ASSIGN:
          this.Assert(RegDest.Name == Registername.RAX, "Invalid register usage");
          this.Assert(Reg1.Name != Registername.RDX, "Invalid register usage");
          string stLabelMod = null;
          string stLabelModEnd = null;
          // Only MOD tests for a zero divisor: it jumps over the division when Reg1 is non-zero
          // and otherwise yields 0.
          if (op == Operator.MOD)
          {
            stLabelMod = this.Adapter.MakeUniqueLabel("__MOD_LABEL_");
            this.CodeJump(Operator.NE, tc, Reg1, 0U, stLabelMod);
            this.CodeClearRegister(RegDest, bLInteger);
            stLabelModEnd = this.Adapter.MakeUniqueLabel("__MOD_LABEL_END");
            this.CodeJump(stLabelModEnd);
            this.DefineLabel(stLabelMod);
          }
          this.R_RDX.Use();
          byte byREXDiv = 0;
          if (bLInteger)
            byREXDiv = CPUx86_64.byREXW_OperandSize;
          if (Reg1.NeedsREX)
            byREXDiv |= CPUx86_64.byREXB_rm;
          // Signed: CDQ, or CQO with REX.W, sign-extends RAX into RDX, then IDIV (F7 /7).
          if (bSigned)
          {
            this.m_ib.Init();
            if (bLInteger)
              this.m_ib.AddByte(CPUx86_64.byREXW_OperandSize);
            this.m_ib.AddByte(153);
            this.Code(this.m_ib);
            this.m_ib.Init();
            if (byREXDiv > 0U)
              this.m_ib.AddByte(byREXDiv);
            this.m_ib.AddBytes(new byte[2]
            {
              247,
              (byte) (248U + Reg1.Num)
            });
            this.Code(this.m_ib);
          }
          else
          {
            // Unsigned: RDX is cleared, then DIV (F7 /6).
            this.CodeClearRegister(this.R_RDX, bLInteger);
            this.m_ib.Init();
            if (byREXDiv > 0U)
              this.m_ib.AddByte(byREXDiv);
            this.m_ib.AddBytes(new byte[2]
            {
              247,
              (byte) (240U + Reg1.Num)
            });
            this.Code(this.m_ib);
          }
          // MOD takes the remainder from RDX; the other operators keep the quotient, moved only if
          // RegDest is not RAX.
          if (op == Operator.MOD)
            this.CodeMove(this.R_RDX, RegDest, tc);
          else if (RegDest != this.R_RAX)
            this.CodeMove(this.R_RAX, RegDest, tc);
          this.R_RDX.Free();
          if (op != Operator.MOD)
            break;
          this.DefineLabel(stLabelModEnd);
          break;
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LE:
        case Operator.LT:
        case Operator.LT_ARG:
        case Operator.GT_ARG:
        case Operator.LE_ARG:
        case Operator.GE_ARG:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          // Comparisons only set flags here; strings are compared character by character through
          // the two pointers.
          if (tc == TypeClass.String || tc == TypeClass.WString)
          {
            this.CodeStringCompare(RegDest, Reg1, tc);
            break;
          }
          this.CodeCompareRegs(Operator.NONE, RegDest, Reg1, tc);
          break;
        // The string compare advances both pointers, so they are pushed and restored around it.
        case Operator.MIN:
        case Operator.MAX:
          if (tc == TypeClass.String || tc == TypeClass.WString)
          {
            this.CodePush(RegDest);
            this.CodePush(Reg1);
            this.CodeStringCompare(RegDest, Reg1, tc);
            this.CodePop(Reg1);
            this.CodePop(RegDest);
          }
          else
            this.CodeCompareRegs(Operator.NONE, RegDest, Reg1, tc);
          // RegDest is kept if it already is the minimum (LT) or maximum (GE); otherwise Reg1 is
          // copied over it as a 64-bit move. e.g. MIN of 7 and 3: 7 < 3 fails, so 3 is copied.
          string stLabelMinMaxEnd = this.Adapter.MakeUniqueLabel("__MinMax");
          if (op == Operator.MIN)
            this.CodeJump(Operator.LT, bSigned, stLabelMinMaxEnd);
          else
            this.CodeJump(Operator.GE, bSigned, stLabelMinMaxEnd);
          this.CodeMove(Reg1, RegDest, TypeClass.Pointer);
          this.DefineLabel(stLabelMinMaxEnd);
          break;
        // NOT (F7 /2) flips every bit of RegDest.
        case Operator.NOT:
          byte byREXNot = 0;
          if (bLInteger)
            byREXNot = CPUx86_64.byREXW_OperandSize;
          if (RegDest.NeedsREX)
            byREXNot |= CPUx86_64.byREXB_rm;
          this.m_ib.Init();
          if (byREXNot > 0U)
            this.m_ib.AddByte(byREXNot);
          this.m_ib.AddBytes(new byte[2]
          {
            247,
            (byte) (208U + RegDest.Num)
          });
          this.Code(this.m_ib);
          break;
        // Compares with 0 and negates (F7 /3) when below; for unsigned types the GE test against 0
        // always succeeds, so nothing changes.
        case Operator.ABS:
          this.CodeCompareConst(RegDest, tc, 0U);
          string stLabelPositive = this.Adapter.MakeUniqueLabel("__Abs");
          this.CodeJump(Operator.GE, bSigned, stLabelPositive);
          this.CodeNegateRegister(RegDest, bLInteger);
          this.DefineLabel(stLabelPositive);
          break;
        // Shift by CL (D3 /4 SHL, /5 SHR, /7 SAR for signed right shifts).
        case Operator.SHL:
        case Operator.SHR:
          this.Assert(Reg1.Name == Registername.RCX, "Invalid operand register");
          byte byREXShift = 0;
          if (bLInteger)
            byREXShift = CPUx86_64.byREXW_OperandSize;
          if (RegDest.NeedsREX)
            byREXShift |= CPUx86_64.byREXB_rm;
          this.m_ib.Init();
          if (byREXShift > 0U)
            this.m_ib.AddByte(byREXShift);
          this.m_ib.AddByte(211);
          if (op == Operator.SHR)
          {
            if (this.Adapter.IsSigned(tc))
              this.m_ib.AddByte((byte) (248U | RegDest.Num));
            else
              this.m_ib.AddByte((byte) (232U | RegDest.Num));
            this.Code(this.m_ib);
            break;
          }
          // A signed left shift is re-extended from the type's width, e.g. SInt 0x40 << 1 gives
          // 0x80, which extends to -128.
          if (op == Operator.SHL)
          {
            this.m_ib.AddByte((byte) (224U | RegDest.Num));
            this.Code(this.m_ib);
            if (!this.Adapter.IsSigned(tc))
              break;
            this.CodeExtend(RegDest, tc, true);
            break;
          }
          this.Assert(false, "");
          break;
        // Rotates by CL in the type's own width (D2 for bytes, 0x66 D3 for words, D3 otherwise),
        // so bits wrap within the narrow value; e.g. Byte 0x81 ROL 1 gives 0x03.
        case Operator.ROL:
        case Operator.ROR:
          this.Assert(Reg1.Name == Registername.RCX, "Invalid operand register");
          bool bUsedRDI = false;
          Register regRotate = RegDest;
          // Registers needing REX are rotated in RDI and copied back afterwards.
          if (RegDest.NeedsREX)
          {
            this.R_RDI.Use();
            this.CodeMove(RegDest, this.R_RDI, tc);
            bUsedRDI = true;
            regRotate = this.R_RDI;
          }
          int typeSize = this.Adapter.GetTypeSize(tc);
          bool bWordPrefixRotate = false;
          if (typeSize == 2)
            bWordPrefixRotate = true;
          byte byOpCodeRotate = 211;
          if (typeSize == 1)
            byOpCodeRotate = 210;
          this.m_ib.Init();
          if (bWordPrefixRotate)
            this.m_ib.AddByte(CPUx86_64.byWORDPREFIX);
          byte byREXRotate = 0;
          if (bLInteger)
            byREXRotate = CPUx86_64.byREXW_OperandSize;
          if (typeSize == 1 && regRotate.NeedsREXForByteAccess)
            byREXRotate |= 64;
          if (RegDest.NeedsREX)
            byREXRotate |= CPUx86_64.byREXR_reg;
          if (byREXRotate > 0U)
            this.m_ib.AddByte(byREXRotate);
          this.m_ib.AddByte(byOpCodeRotate);
          if (op == Operator.ROR)
            this.m_ib.AddByte((byte) (200U | regRotate.Num));
          else if (op == Operator.ROL)
            this.m_ib.AddByte((byte) (192U | regRotate.Num));
          else
            this.Assert(false, "");
          this.Code(this.m_ib);
          if (bUsedRDI)
          {
            this.CodeMove(this.R_RDI, RegDest, tc);
            this.R_RDI.Free();
          }
          // Signed types are re-extended so the register holds the sign-extended narrow result.
          if (this.Adapter.IsSigned(tc))
            this.CodeExtend(RegDest, tc, true);
          break;
        default:
          this.Assert(false, "Operator not defined");
          break;
      }
    }

    /// <summary>
    /// Register-immediate variant: arithmetic and logic use 83 /n imm8 when the value fits a signed
    /// byte, 81 /n imm32 otherwise, and the shorter accumulator forms for RAX; comparisons go to
    /// CodeCompareConst, and shifts and rotates take the count as an 8-bit immediate.
    /// </summary>
    public void CodeOperatorConst(
      Operator op,
      TypeClass tcOperand,
      Register Reg,
      uint ui)
    {
      bool bRAX = Reg.Name == Registername.RAX;
      bool bLInteger = this.Adapter.IsLInteger(tcOperand);
      byte byREX = 0;
      if (bLInteger)
        byREX = CPUx86_64.byREXW_OperandSize;
      if (Reg.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      switch (op)
      {
        case Operator.ADD:
        case Operator.SUB:
        case Operator.BIT_AND:
        case Operator.BIT_AND_ASSIGN:
        case Operator.BIT_OR:
        case Operator.BIT_OR_ASSIGN:
        case Operator.XOR:
        case Operator.XOR_ASSIGN:
        case Operator.ADD_ASSIGN:
        case Operator.SUB_ASSIGN:
          // *_ASSIGN operators fold into their plain forms, since the register already holds the
          // left operand.
          if (op == Operator.BIT_AND_ASSIGN)
            op = Operator.BIT_AND;
          else if (op == Operator.BIT_OR_ASSIGN)
            op = Operator.BIT_OR;
          else if (op == Operator.XOR_ASSIGN)
            op = Operator.XOR;
          else if (op == Operator.SUB_ASSIGN)
            op = Operator.SUB;
          else if (op == Operator.ADD_ASSIGN)
            op = Operator.ADD;
          this.m_ib.Init();
          if (byREX > 0U)
            this.m_ib.AddByte(byREX);
          // The immediate is sign-extended to the operand width; e.g. BIT_AND on an LWord with
          // 0xFFFFFFF0 masks all 64 bits to ...FFF0.
          bool bFitsIn8Bits = CPUx86_64.FitsIn8BitsSigned(ui);
          if (bFitsIn8Bits || !bRAX)
          {
            if (bFitsIn8Bits)
              this.m_ib.AddByte(131);
            else
              this.m_ib.AddByte(129);
            // The ModRM reg field holds the operation (/0 ADD, /1 OR, /4 AND, /5 SUB, /6 XOR), and
            // mod 11 selects the register.
            byte byModRM = 0;
            if (op == Operator.BIT_AND)
              byModRM = (byte) (224U | Reg.Num);
            else if (op == Operator.BIT_OR)
              byModRM = (byte) (200U | Reg.Num);
            else if (op == Operator.XOR)
              byModRM = (byte) (240U | Reg.Num);
            else if (op == Operator.SUB)
              byModRM = (byte) (232U | Reg.Num);
            else if (op == Operator.ADD)
              byModRM = (byte) (192U | Reg.Num);
            else
              this.Assert(false, "");
            this.m_ib.AddByte(byModRM);
            if (bFitsIn8Bits)
              this.m_ib.AddByte((byte) ui);
            else
              this.m_ib.AddUInt(ui);
          }
          else
          {
            // Accumulator forms: 25 AND, 0D OR, 35 XOR, 2D SUB, 05 ADD, each followed by a 32-bit
            // immediate.
            byte byOpCode = 0;
            if (op == Operator.BIT_AND)
              byOpCode = 37;
            else if (op == Operator.BIT_OR)
              byOpCode = 13;
            else if (op == Operator.XOR)
              byOpCode = 53;
            else if (op == Operator.SUB)
              byOpCode = 45;
            else if (op == Operator.ADD)
              byOpCode = 5;
            else
              this.Assert(false, "");
            this.m_ib.AddByte(byOpCode);
            this.m_ib.AddUInt(ui);
          }
          this.Code(this.m_ib);
          break;
        // Comparisons with an immediate only set flags.
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LE:
        case Operator.LT:
        case Operator.LT_ARG:
        case Operator.GT_ARG:
        case Operator.LE_ARG:
        case Operator.GE_ARG:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          this.CodeCompareConst(Reg, tcOperand, ui);
          break;
        // A count of 1 uses the shorter D1 form, other counts C1 with an immediate; signed types
        // are re-extended afterwards.
        case Operator.SHL:
          this.m_ib.Init();
          if (byREX > 0U)
            this.m_ib.AddByte(byREX);
          if (ui == 1U)
            this.m_ib.AddBytes(new byte[2]
            {
              209,
              (byte) (224U | Reg.Num)
            });
          else
            this.m_ib.AddBytes(new byte[3]
            {
              193,
              (byte) (224U | Reg.Num),
              (byte) ui
            });
          this.Code(this.m_ib);
          if (!this.Adapter.IsSigned(tcOperand))
            break;
          this.CodeExtend(Reg, tcOperand, true);
          break;
        // SAR (/7) for signed types and SHR (/5) otherwise, with the same 1-or-immediate choice.
        case Operator.SHR:
          this.m_ib.Init();
          if (byREX > 0U)
            this.m_ib.AddByte(byREX);
          if (this.Adapter.IsSigned(tcOperand))
          {
            if (ui == 1U)
              this.m_ib.AddBytes(new byte[2]
              {
                209,
                (byte) (248U | Reg.Num)
              });
            else
              this.m_ib.AddBytes(new byte[3]
              {
                193,
                (byte) (248U | Reg.Num),
                (byte) ui
              });
          }
          else if (ui == 1U)
            this.m_ib.AddBytes(new byte[2]
            {
              209,
              (byte) (232U | Reg.Num)
            });
          else
            this.m_ib.AddBytes(new byte[3]
            {
              193,
              (byte) (232U | Reg.Num),
              (byte) ui
            });
          this.Code(this.m_ib);
          break;
        // Byte operands use D0/C0, word operands get 0x66, and a byte register that needs a plain
        // REX for its low byte gets 0x40 in the REX byte.
        case Operator.ROL:
          int typeSizeRol = this.Adapter.GetTypeSize(tcOperand);
          bool bWordPrefixRol = false;
          if (typeSizeRol == 2)
            bWordPrefixRol = true;
          byte byModRMRol = (byte) (192U | Reg.Num);
          this.m_ib.Init();
          if (ui == 1U)
          {
            byte byOpCode = 209;
            if (typeSizeRol == 1)
              byOpCode = 208;
            if (bWordPrefixRol)
              this.m_ib.AddByte(CPUx86_64.byWORDPREFIX);
            else if (Reg.NeedsREXForByteAccess)
              byREX |= 64;
            if (byREX > 0U)
              this.m_ib.AddByte(byREX);
            this.m_ib.AddBytes(new byte[2]
            {
              byOpCode,
              byModRMRol
            });
          }
          else
          {
            byte byOpCode = 193;
            if (typeSizeRol == 1)
              byOpCode = 192;
            if (bWordPrefixRol)
              this.m_ib.AddByte(CPUx86_64.byWORDPREFIX);
            else if (Reg.NeedsREXForByteAccess)
              byREX |= 64;
            if (byREX > 0U)
              this.m_ib.AddByte(byREX);
            this.m_ib.AddBytes(new byte[3]
            {
              byOpCode,
              byModRMRol,
              (byte) ui
            });
          }
          this.Code(this.m_ib);
          if (!this.Adapter.IsSigned(tcOperand))
            break;
          this.CodeExtend(Reg, tcOperand, true);
          break;
        case Operator.ROR:
          int typeSizeRor = this.Adapter.GetTypeSize(tcOperand);
          bool bWordPrefixRor = false;
          if (typeSizeRor == 2)
            bWordPrefixRor = true;
          byte byModRMRor = (byte) (200U | Reg.Num);
          this.m_ib.Init();
          if (ui == 1U)
          {
            byte byOpCode = 209;
            if (typeSizeRor == 1)
              byOpCode = 208;
            if (bWordPrefixRor)
              this.m_ib.AddByte(CPUx86_64.byWORDPREFIX);
            else if (Reg.NeedsREXForByteAccess)
              byREX |= 64;
            if (byREX > 0U)
              this.m_ib.AddByte(byREX);
            this.m_ib.AddBytes(new byte[2]
            {
              byOpCode,
              byModRMRor
            });
          }
          else
          {
            byte byOpCode = 193;
            if (typeSizeRor == 1)
              byOpCode = 192;
            if (bWordPrefixRor)
              this.m_ib.AddByte(CPUx86_64.byWORDPREFIX);
            else if (Reg.NeedsREXForByteAccess)
              byREX |= 64;
            if (byREX > 0U)
              this.m_ib.AddByte(byREX);
            this.m_ib.AddBytes(new byte[3]
            {
              byOpCode,
              byModRMRor,
              (byte) ui
            });
          }
          this.Code(this.m_ib);
          if (!this.Adapter.IsSigned(tcOperand))
            break;
          this.CodeExtend(Reg, tcOperand, true);
          break;
        default:
          this.Assert(false, "Operator not allowed");
          break;
      }
    }

    /// <summary>
    /// Operation between a register, or for reals the x87 top of stack, and memory at nOffset in
    /// data area usArea. Reals use the x87 D8 (m32) or DC (m64) forms with the operation in the reg
    /// field (/0 add, /1 mul, /3 compare-and-pop, /4 sub, /5 subr, /6 div, /7 divr); integers use
    /// the r, r/m forms. Operands must be at least 4 bytes.
    /// </summary>
    public void CodeRegMemOp(
      Operator op,
      TypeClass tc,
      Register RegDest,
      ushort usArea,
      int nOffset,
      bool bReverse = false)
    {
      this.Assert(this.Adapter.GetTypeSize(tc) >= 4, "Invalid operand size");
      bool bFPUCompare = false;
      bool bLInteger = this.Adapter.IsLInteger(tc);
      bool bReal = this.Adapter.IsReal(tc);
      // For reals the x87 stack top is the register operand, so RegDest must be null.
      if (bReal)
        this.Assert(RegDest == null, "Invalid register usage");
      byte byREX = 0;
      if (bLInteger)
        byREX = CPUx86_64.byREXW_OperandSize;
      if (!bReal && RegDest.NeedsREX)
        byREX |= CPUx86_64.byREXR_reg;
      byte byRegOperand = 0;
      if (!bReal)
        byRegOperand = RegDest.Num;
      byte byOpCode = 0;
      switch (op)
      {
        case Operator.ADD:
        case Operator.ADD_ASSIGN:
          if (tc == TypeClass.Real)
          {
            byOpCode = 216;
            byRegOperand = 0;
          }
          else if (tc == TypeClass.LReal)
          {
            byOpCode = 220;
            byRegOperand = 0;
          }
          else
            byOpCode = 3;
          break;
        case Operator.SUB:
        case Operator.SUB_ASSIGN:
          if (tc == TypeClass.Real)
          {
            byOpCode = 216;
            // bReverse selects the reversed form (memory minus ST0 instead of ST0 minus memory);
            // DIV does the same with /7.
            byRegOperand = !bReverse ? (byte) 4 : (byte) 5;
          }
          else if (tc == TypeClass.LReal)
          {
            byOpCode = 220;
            byRegOperand = !bReverse ? (byte) 4 : (byte) 5;
          }
          else
            byOpCode = 43;
          break;
        case Operator.MUL:
        case Operator.MUL_ASSIGN:
          if (tc == TypeClass.Real)
          {
            byOpCode = 216;
            byRegOperand = 1;
          }
          else if (tc == TypeClass.LReal)
          {
            byOpCode = 220;
            byRegOperand = 1;
          }
          else
            this.Assert(false, "Invalid memory operation");
          break;
        case Operator.DIV:
        case Operator.DIV_ASSIGN:
          if (tc == TypeClass.Real)
          {
            byOpCode = 216;
            byRegOperand = !bReverse ? (byte) 6 : (byte) 7;
          }
          else if (tc == TypeClass.LReal)
          {
            byOpCode = 220;
            byRegOperand = !bReverse ? (byte) 6 : (byte) 7;
          }
          else
            this.Assert(false, "Invalid memory operation");
          break;
        case Operator.BIT_AND:
        case Operator.BIT_AND_ASSIGN:
          byOpCode = 35;
          break;
        case Operator.BIT_OR:
        case Operator.BIT_OR_ASSIGN:
          byOpCode = 11;
          break;
        case Operator.XOR:
        case Operator.XOR_ASSIGN:
          byOpCode = 51;
          break;
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LE:
        case Operator.LT:
        case Operator.LT_ARG:
        case Operator.GT_ARG:
        case Operator.LE_ARG:
        case Operator.GE_ARG:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          if (tc == TypeClass.Real)
          {
            // x87 compares with memory are rejected from bVersionGreaterEqualV35700; FCOMP pops
            // the compared value, hence the decrement.
            this.Assert(!this.m_codeGen.bVersionGreaterEqualV35700, "Invalid operation");
            byOpCode = 216;
            byRegOperand = 3;
            this.DecrementFPUEntries();
            bFPUCompare = true;
          }
          else if (tc == TypeClass.LReal)
          {
            this.Assert(!this.m_codeGen.bVersionGreaterEqualV35700, "Invalid operation");
            byOpCode = 220;
            byRegOperand = 3;
            this.DecrementFPUEntries();
            bFPUCompare = true;
          }
          else
            byOpCode = 59;
          break;
        default:
          this.Assert(false, "Invalid operand");
          return;
      }
      bool bREXR = false;
      if (RegDest != null)
        bREXR = RegDest.NeedsREX;
      // GetGlobalDataPointer may append an R11 load of its own, so it runs before m_ib.Init.
      Register globalDataPointer = this.GetGlobalDataPointer(usArea);
      this.m_ib.Init();
      this.m_ib.AddModRegRm(false, globalDataPointer, null, nOffset, bREXR, byRegOperand, -1, bLInteger, new byte[1]
      {
        byOpCode
      });
      this.Code(this.m_ib);
      // FNSTSW AX (DF E0) copies the FPU status word into AX and SAHF (9E) moves C0, C2 and C3
      // into CF, PF and ZF, so ordinary conditional jumps can test the result; RAX is pushed
      // around this when in use because AX is overwritten.
      if (!bFPUCompare)
        return;
      if (this.R_RAX.Used)
        this.CodePush(this.R_RAX);
      this.Code(223, 224);
      this.Code(158);
      if (!this.R_RAX.Used)
        return;
      this.CodePop(this.R_RAX);
    }

    /// <summary>
    /// Operations on the x87 stack. The unary ones (FABS, FCOS, FSIN, FSQRT) keep the entry count;
    /// the binary ones use the popping forms that combine ST1 and ST0 and leave one value, so the
    /// count drops by one.
    /// </summary>
    public void CodeFPUOp(Operator op, bool bReverse)
    {
      switch (op)
      {
        case Operator.ABS:
          this.Code(217, 225);
          break;
        case Operator.COS:
          this.Code(217, byte.MaxValue);
          break;
        case Operator.SIN:
          this.Code(217, 254);
          break;
        case Operator.SQRT:
          this.Code(217, 250);
          break;
        // DE E9 is FSUBP and DE E1 FSUBRP, the reversed order; DIV likewise uses FDIVP (DE F9) or
        // FDIVRP (DE F1).
        case Operator.SUB:
        case Operator.SUB_ASSIGN:
          this.DecrementFPUEntries();
          if (bReverse)
          {
            this.Code(222, 225);
            break;
          }
          this.Code(222, 233);
          break;
        case Operator.ADD:
        case Operator.ADD_ASSIGN:
          this.DecrementFPUEntries();
          this.Code(222, 193);
          break;
        case Operator.MUL:
        case Operator.MUL_ASSIGN:
          this.DecrementFPUEntries();
          this.Code(222, 201);
          break;
        case Operator.DIV:
        case Operator.DIV_ASSIGN:
          this.DecrementFPUEntries();
          if (bReverse)
          {
            this.Code(222, 241);
            break;
          }
          this.Code(222, 249);
          break;
        // FCOM ST1 with FNSTSW/SAHF sets the flags, then a two-byte conditional jump skips the
        // FXCH (D9 C9) when ST0 is the value to drop, and FFREE ST0 plus FINCSTP discard the top.
        case Operator.MIN:
        case Operator.MAX:
          this.DecrementFPUEntries();
          this.Code(216, 209);
          if (this.R_RAX.Used)
            this.CodePush(this.R_RAX);
          this.Code(223, 224);
          this.Code(158);
          if (this.R_RAX.Used)
            this.CodePop(this.R_RAX);
          // e.g. MIN with ST0=3 and ST1=5 from bVersionGreaterEqualV35700: 3 is not above 5, so no
          // jump; FXCH brings 5 to the top, it is discarded and 3 remains.
          if (this.m_codeGen.bVersionGreaterEqualV35700)
          {
            if (op == Operator.MIN)
              this.Code(119, 2);
            else
              this.Code(118, 2);
          }
          else if (op == Operator.MAX)
            this.Code(114, 2);
          else
            this.Code(115, 2);
          // FXCH, then FFREE ST0 (DD C0) and FINCSTP (D9 F7) pop without storing.
          this.Code(217, 201);
          this.Code(221, 192);
          this.Code(217, 247);
          break;
        // Comparisons pop both operands, so the count drops by two.
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LE:
        case Operator.LT:
        case Operator.LT_ARG:
        case Operator.GT_ARG:
        case Operator.LE_ARG:
        case Operator.GE_ARG:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          this.DecrementFPUEntries();
          this.DecrementFPUEntries();
          // From bVersionGreaterEqualV35700 equality uses FUCOMPP (DA E9), otherwise FCOMPP (DE
          // D9).
          if ((op == Operator.EQ || op == Operator.NE || op == Operator.EQ_ARG || op == Operator.NE_ARG) && this.m_codeGen.bVersionGreaterEqualV35700)
            this.Code(218, 233);
          else
            this.Code(222, 217);
          if (this.R_RAX.Used)
            this.CodePush(this.R_RAX);
          this.Code(223, 224);
          this.Code(158);
          if (!this.R_RAX.Used)
            break;
          this.CodePop(this.R_RAX);
          break;
        default:
          this.Assert(false, "Unsupported real operation");
          break;
      }
    }

    /// <summary>
    /// Scalar SSE operation RegDest = RegDest op Reg1 using the F3 (single) or F2 (double) 0F
    /// opcodes; Reg1 may be null only where no ModRM operand is needed.
    /// </summary>
    public void CodeRROpSSE2(Operator op, TypeClass tc, Register RegDest, Register Reg1)
    {
      this.Assert(this.Adapter.IsReal(tc), "Invalid SSE2 operation");
      this.Assert(RegDest.IsXMMReg, "Invalid register usage");
      if (Reg1 != null)
        this.Assert(Reg1.IsXMMReg, "Invalid register usage");
      // ModRM is built from register numbers directly, without REX bits.
      bool bSingle = tc == TypeClass.Real;
      byte byModRM = 0;
      if (Reg1 != null)
        byModRM = (byte) (192U | (uint) RegDest.Num << 3 | Reg1.Num);
      switch (op)
      {
        case Operator.ADD:
        case Operator.ADD_ASSIGN:
          if (bSingle)
          {
            this.Code(243, 15, 88, byModRM);
            break;
          }
          this.Code(242, 15, 88, byModRM);
          break;
        case Operator.SUB:
        case Operator.SUB_ASSIGN:
          if (bSingle)
          {
            this.Code(243, 15, 92, byModRM);
            break;
          }
          this.Code(242, 15, 92, byModRM);
          break;
        case Operator.MUL:
        case Operator.MUL_ASSIGN:
          if (bSingle)
          {
            this.Code(243, 15, 89, byModRM);
            break;
          }
          this.Code(242, 15, 89, byModRM);
          break;
        case Operator.DIV:
        case Operator.DIV_ASSIGN:
          if (bSingle)
          {
            this.Code(243, 15, 94, byModRM);
            break;
          }
          this.Code(242, 15, 94, byModRM);
          break;
        case Operator.MAX:
          if (bSingle)
          {
            this.Code(243, 15, 95, byModRM);
            break;
          }
          this.Code(242, 15, 95, byModRM);
          break;
        case Operator.MIN:
          if (bSingle)
          {
            this.Code(243, 15, 93, byModRM);
            break;
          }
          this.Code(242, 15, 93, byModRM);
          break;
        case Operator.SQRT:
          if (bSingle)
          {
            this.Code(243, 15, 81, byModRM);
            break;
          }
          this.Code(242, 15, 81, byModRM);
          break;
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LE:
        case Operator.LT:
        case Operator.LT_ARG:
        case Operator.GT_ARG:
        case Operator.LE_ARG:
        case Operator.GE_ARG:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          this.CodeCompareRegs(op, RegDest, Reg1, tc);
          break;
        // ABS, SIN and COS go through the x87 unit: the value is spilled to the stack, loaded with
        // FLD, processed, stored back with FSTP and reloaded. CodePushXMM's reservation is
        // deferred and emitted just before its store.
        case Operator.ABS:
        case Operator.SIN:
        case Operator.COS:
          this.CodePushXMM(RegDest, tc);
          this.CodeLoadFPU(tc, this.R_SP, null, 0, -1);
          this.CodeFPUOp(op, false);
          this.CodeStoreFPU(tc, this.R_SP, null, 0, -1, true);
          this.CodePopXMM(RegDest, tc);
          break;
        default:
          this.Assert(false, "Invalid SSE operation");
          break;
      }
    }

    /// <summary>
    /// Scalar SSE operation with a memory operand in data area usArea; comparisons are emitted
    /// directly and return early.
    /// </summary>
    public void CodeRMemOpSSE2(Operator op, TypeClass tc, Register RegDest, ushort usArea, int nOffset)
    {
      this.Assert(this.Adapter.IsReal(tc), "Invalid SSE2 operation");
      this.Assert(RegDest.IsXMMReg, "Invalid register usage");
      bool bSingle = tc == TypeClass.Real;
      byte byPrefix = 0;
      byte byEscape = 0;
      byte byOpCode = 0;
      switch (op)
      {
        case Operator.ADD:
        case Operator.ADD_ASSIGN:
          byPrefix = !bSingle ? (byte) 242 : (byte) 243;
          byEscape = 15;
          byOpCode = 88;
          break;
        case Operator.SUB:
        case Operator.SUB_ASSIGN:
          byPrefix = !bSingle ? (byte) 242 : (byte) 243;
          byEscape = 15;
          byOpCode = 92;
          break;
        case Operator.MUL:
        case Operator.MUL_ASSIGN:
          byPrefix = !bSingle ? (byte) 242 : (byte) 243;
          byEscape = 15;
          byOpCode = 89;
          break;
        case Operator.DIV:
        case Operator.DIV_ASSIGN:
          byPrefix = !bSingle ? (byte) 242 : (byte) 243;
          byEscape = 15;
          byOpCode = 94;
          break;
        case Operator.MAX:
          byPrefix = !bSingle ? (byte) 242 : (byte) 243;
          byEscape = 15;
          byOpCode = 95;
          break;
        case Operator.MIN:
          byPrefix = !bSingle ? (byte) 242 : (byte) 243;
          byEscape = 15;
          byOpCode = 93;
          break;
        case Operator.SQRT:
          byPrefix = !bSingle ? (byte) 242 : (byte) 243;
          byEscape = 15;
          byOpCode = 81;
          break;
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LE:
        case Operator.LT:
        case Operator.LT_ARG:
        case Operator.GT_ARG:
        case Operator.LE_ARG:
        case Operator.GE_ARG:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          // The area pointer is fetched first because it may append an R11 load that would reset
          // the builder.
          Register regArea = this.GetGlobalDataPointer(usArea);
          this.m_ib.Init();
          bool bUnordered = false;
          // From bVersionGreaterEqualV35700 equality uses UCOMIS* (0F 2E) and everything else
          // COMIS* (0F 2F); before that COMIS* is used throughout.
          if (this.m_codeGen.bVersionGreaterEqualV35700)
          {
            switch (op)
            {
              case Operator.EQ:
              case Operator.NE:
              case Operator.EQ_ARG:
              case Operator.NE_ARG:
                bUnordered = true;
                break;
            }
          }
          if (bSingle)
          {
            if (bUnordered)
              this.m_ib.AddModRegRm(false, regArea, null, nOffset, false, RegDest.Num, -1, false, new byte[2]
              {
                15,
                46
              });
            else
              this.m_ib.AddModRegRm(false, regArea, null, nOffset, false, RegDest.Num, -1, false, new byte[2]
              {
                15,
                47
              });
            this.Code(this.m_ib);
            return;
          }
          if (bUnordered)
            this.m_ib.AddModRegRm(false, regArea, null, nOffset, false, RegDest.Num, -1, false, new byte[3]
            {
              102,
              15,
              46
            });
          else
            this.m_ib.AddModRegRm(false, regArea, null, nOffset, false, RegDest.Num, -1, false, new byte[3]
            {
              102,
              15,
              47
            });
          this.Code(this.m_ib);
          return;
        default:
          this.Assert(false, "Invalid SSE operation");
          break;
      }
      // Arithmetic path: prefix, 0F and opcode, with RegDest in the reg field and the data-area
      // address as r/m.
      Register globalDataPointer = this.GetGlobalDataPointer(usArea);
      this.m_ib.Init();
      // From bVersionGreaterEqualV35400 the F3/F2 prefix is emitted separately before the
      // builder's output; before that it is passed as the first opcode byte.
      if (this.m_codeGen.bVersionGreaterEqualV35400)
      {
        this.m_ib.AddByte(byPrefix);
        this.m_ib.AddModRegRm(false, globalDataPointer, null, nOffset, false, RegDest.Num, -1, false, new byte[2]
        {
          byEscape,
          byOpCode
        });
      }
      else
        this.m_ib.AddModRegRm(false, globalDataPointer, null, nOffset, false, RegDest.Num, -1, false, new byte[3]
        {
          byPrefix,
          byEscape,
          byOpCode
        });
      this.Code(this.m_ib);
    }

    /// <summary>
    /// AVX scalar forms put RegDest in VEX.vvvv as well, so its upper elements are kept and the
    /// result matches the two-operand SSE form.
    /// </summary>
    public void CodeRROpAVX(Operator op, TypeClass tc, Register RegDest, Register RegSrc)
    {
      this.Assert(this.Adapter.IsReal(tc), "Invalid AVX operation");
      this.Assert(RegDest.IsXMMReg, "Invalid register usage");
      if (RegSrc != null)
        this.Assert(RegSrc.IsXMMReg, "Invalid register usage");
      // pp 2 is the F3 (single) form and pp 3 the F2 (double) form.
      byte pp = (byte) (tc == TypeClass.Real ? 2 : 3);
      byte opcodeByte = 0;
      switch (op)
      {
        case Operator.ADD:
        case Operator.ADD_ASSIGN:
          opcodeByte = 88;
          break;
        case Operator.SUB:
        case Operator.SUB_ASSIGN:
          opcodeByte = 92;
          break;
        case Operator.MUL:
        case Operator.MUL_ASSIGN:
          opcodeByte = 89;
          break;
        case Operator.DIV:
        case Operator.DIV_ASSIGN:
          opcodeByte = 94;
          break;
        case Operator.MAX:
          opcodeByte = 95;
          break;
        case Operator.MIN:
          opcodeByte = 93;
          break;
        case Operator.SQRT:
          opcodeByte = 81;
          break;
        case Operator.EQ:
        case Operator.NE:
        case Operator.GE:
        case Operator.GT:
        case Operator.LE:
        case Operator.LT:
        case Operator.LT_ARG:
        case Operator.GT_ARG:
        case Operator.LE_ARG:
        case Operator.GE_ARG:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          this.CodeCompareRegsAVX(op, RegDest, RegSrc, tc);
          return;
        // Same x87 detour as the SSE2 version for ABS, SIN and COS.
        case Operator.ABS:
        case Operator.SIN:
        case Operator.COS:
          this.CodePushXMM(RegDest, tc);
          this.CodeLoadFPU(tc, this.R_SP, null, 0, -1);
          this.CodeFPUOp(op, false);
          this.CodeStoreFPU(tc, this.R_SP, null, 0, -1, true);
          this.CodePopXMM(RegDest, tc);
          return;
        default:
          this.Assert(false, "Invalid AVX operation");
          break;
      }
      this.m_ib.Init();
      this.m_ib.AddVEXEncodedNoMem(1, 0, RegDest, 0, pp, opcodeByte, RegDest, RegSrc);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Memory-operand AVX scalar operation on data area usArea, addressed through
    /// GetGlobalDataPointer.
    /// </summary>
    public void CodeRMemOpAVX(Operator op, TypeClass tc, Register RegDest, ushort usArea, int nOffset)
    {
      this.Assert(this.bAVX, "Invalid AVX operation");
      this.Assert(this.Adapter.IsReal(tc), "Invalid AVX operation");
      this.Assert(RegDest.IsXMMReg, "Invalid register usage");
      byte opcode = 0;
      byte pp = (byte) (tc == TypeClass.Real ? 2 : 3);
      switch (op)
      {
        case Operator.ADD:
        case Operator.ADD_ASSIGN:
          opcode = 88;
          break;
        case Operator.SUB:
        case Operator.SUB_ASSIGN:
          opcode = 92;
          break;
        case Operator.MUL:
        case Operator.MUL_ASSIGN:
          opcode = 89;
          break;
        case Operator.DIV:
        case Operator.DIV_ASSIGN:
          opcode = 94;
          break;
        case Operator.MAX:
          opcode = 95;
          break;
        case Operator.MIN:
          opcode = 93;
          break;
        case Operator.SQRT:
          opcode = 81;
          break;
        case Operator.EQ:
        case Operator.NE:
        case Operator.EQ_ARG:
        case Operator.NE_ARG:
          pp = (byte) (tc == TypeClass.Real ? 0 : 1);
          opcode = 46;
          break;
        case Operator.GE:
        case Operator.GT:
        case Operator.LE:
        case Operator.LT:
        case Operator.LT_ARG:
        case Operator.GT_ARG:
        case Operator.LE_ARG:
        case Operator.GE_ARG:
          pp = (byte) (tc == TypeClass.Real ? 0 : 1);
          opcode = 47;
          break;
        default:
          this.Assert(false, "Invalid AVX operation");
          break;
      }
      Register globalDataPointer = this.GetGlobalDataPointer(usArea);
      this.m_ib.Init();
      this.m_ib.AddVEXEncoded(1, 0, RegDest, 0, pp, opcode, globalDataPointer, null, nOffset, RegDest, -1, null);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Converts the value in Reg from tcFrom to tcTo and returns the register holding the result.
    /// For SSE2 and AVX conversions to a real this is a newly allocated XMM register and the source
    /// register is deallocated; integer conversions happen in place.
    /// </summary>
    public Register CodeConvert(Register Reg, TypeClass tcFrom, TypeClass tcTo, bool bImplicit = false)
    {
      bool bRealFrom = this.Adapter.IsReal(tcFrom);
      bool bRealTo = this.Adapter.IsReal(tcTo);
      // Any real on either side goes to the SSE2 or AVX converter when one of them is enabled.
      if ((bRealFrom | bRealTo) && this.bSSE2)
        return this.CodeConvertSSE2(Reg, tcFrom, tcTo);
      if ((bRealFrom | bRealTo) && this.bAVX)
        return this.CodeConvertAVX(Reg, tcFrom, tcTo);
      // From bVersionGreaterEqualV35800 only identical string or real types return at once;
      // identical integer types fall through and are re-extended, e.g. SInt to SInt emits a MOVSX.
      // Earlier versions return at once for any identical pair.
      if (this.m_codeGen.bVersionGreaterEqualV35800)
      {
        if (tcFrom == TypeClass.String && tcTo == TypeClass.String || tcFrom == TypeClass.WString && tcTo == TypeClass.WString || tcFrom == TypeClass.Real && tcTo == TypeClass.Real || tcFrom == TypeClass.LReal && tcTo == TypeClass.LReal)
          return Reg;
      }
      else if (tcFrom == tcTo)
        return Reg;
      // Without SSE2 or AVX, real to real needs no code because x87 values keep full precision on
      // the stack; real to integer and back is reported as unsupported.
      if (bRealFrom & bRealTo)
        return Reg;
      if (bRealFrom || bRealTo)
      {
        this.Assert(false, "Invalid conversion");
        return Reg;
      }
      // Bool and Bit are interchangeable without code; so are any two 64-bit integer types.
      if (tcFrom == TypeClass.Bool && tcTo == TypeClass.Bit || tcFrom == TypeClass.Bit && tcTo == TypeClass.Bool)
        return Reg;
      bool bLIntegerFrom = this.Adapter.IsLInteger(tcFrom);
      bool bLIntegerTo = this.Adapter.IsLInteger(tcTo);
      if (bLIntegerFrom & bLIntegerTo)
        return Reg;
      // Implicit conversions between narrow types emit nothing. From bVersionGreaterEqualV35600 a
      // narrow-to-64-bit implicit conversion is redone as an explicit one from DInt or DWord, so
      // it sign- or zero-extends from 32 bits.
      if (bImplicit)
      {
        if (!bLIntegerFrom && !bLIntegerTo)
          return Reg;
        if (!bLIntegerFrom & bLIntegerTo && this.m_codeGen.bVersionGreaterEqualV35600)
        {
          if (this.Adapter.IsSigned(tcFrom))
            return this.CodeConvert(Reg, TypeClass.DInt, tcTo, false);
          return this.CodeConvert(Reg, TypeClass.DWord, tcTo, false);
        }
      }
      // The target type picks the method: Bool and Bit test for non-zero, the integer-like classes
      // extend.
      switch (tcTo)
      {
        case TypeClass.Bool:
        case TypeClass.Bit:
          // TEST Reg, Reg (85 /r) and SETNE: any non-zero value becomes 1.
          byte byREX = 0;
          if (bLIntegerFrom)
            byREX = CPUx86_64.byREXW_OperandSize;
          if (Reg.NeedsREX)
            byREX |= (byte) (CPUx86_64.byREXB_rm | CPUx86_64.byREXR_reg);
          this.m_ib.Init();
          if (byREX > 0U)
            this.m_ib.AddByte(byREX);
          byte byRegRm = (byte) ((byte) ((uint) Reg.Num << 3) | Reg.Num);
          this.m_ib.AddBytes(new byte[2]
          {
            133,
            (byte) (192U | byRegRm)
          });
          this.Code(this.m_ib);
          this.CodeSetcc(Condition.NE, Reg);
          break;
        case TypeClass.Byte:
        case TypeClass.Word:
        case TypeClass.DWord:
        case TypeClass.LWord:
        case TypeClass.SInt:
        case TypeClass.Int:
        case TypeClass.DInt:
        case TypeClass.LInt:
        case TypeClass.USInt:
        case TypeClass.UInt:
        case TypeClass.UDInt:
        case TypeClass.ULInt:
        case TypeClass.Time:
        case TypeClass.Date:
        case TypeClass.DateAndTime:
        case TypeClass.TimeOfDay:
        case TypeClass.Pointer:
        case TypeClass.Reference:
        case TypeClass.Enum:
        case TypeClass.LTime:
          // Bits and bools are masked to their lowest bit.
          if (tcFrom == TypeClass.Bit || tcFrom == TypeClass.Bool)
          {
            this.CodeOperatorConst(Operator.BIT_AND, tcTo, Reg, 1U);
          }
          else
          {
            int typeSizeFrom = this.Adapter.GetTypeSize(tcFrom);
            int typeSizeTo = this.Adapter.GetTypeSize(tcTo);
            bool bSignedFrom = this.Adapter.IsSigned(tcFrom);
            bool bSignedTo = this.Adapter.IsSigned(tcTo);
            // Widening extends from the source width: signed sources are sign-extended and, for an
            // unsigned target, then zero-extended from the target width; e.g. SInt -1 to UDInt
            // gives 0xFFFFFFFF. Narrowing or equal widths extend from the target width with the
            // target's signedness, e.g. DInt 0x1FF to SInt gives -1.
            if (typeSizeFrom < typeSizeTo)
            {
              if (bSignedFrom)
              {
                this.CodeExtend(Reg, tcFrom, true);
                if (!bSignedTo)
                  this.CodeExtend(Reg, tcTo, false);
              }
              else
                this.CodeExtend(Reg, tcFrom, false);
            }
            else
              this.CodeExtend(Reg, tcTo, bSignedTo);
          }
          break;
        default:
          this.Assert(false, "Unsupported conversion!");
          break;
      }
      return Reg;
    }

    /// <summary>
    /// Only conversions to Real or LReal are handled; anything else is reported through Assert.
    /// </summary>
    public Register CodeConvertSSE2(Register Reg, TypeClass tcFrom, TypeClass tcTo)
    {
      if (tcFrom == tcTo)
        return Reg;
      if (tcTo == TypeClass.Real || tcTo == TypeClass.LReal)
      {
        switch (tcFrom)
        {
          case TypeClass.Real:
          case TypeClass.LReal:
            this.Assert(Reg.IsXMMReg, "Invalid register usage");
            byte byModRM = (byte) (192U | (uint) Reg.Num << 3 | Reg.Num);
            // Real to real in place: CVTSS2SD (F3 0F 5A) widens and CVTSD2SS (F2 0F 5A) narrows.
            if (tcTo == TypeClass.LReal)
              this.Code(243, 15, 90, byModRM);
            else if (tcTo == TypeClass.Real)
              this.Code(242, 15, 90, byModRM);
            else
              this.Assert(false, "Invalid SSE2 conversion!");
            return Reg;
          case TypeClass.Bool:
          case TypeClass.Bit:
          case TypeClass.Byte:
          case TypeClass.Word:
          case TypeClass.DWord:
          case TypeClass.SInt:
          case TypeClass.Int:
          case TypeClass.DInt:
          case TypeClass.USInt:
          case TypeClass.UInt:
          case TypeClass.UDInt:
          case TypeClass.Time:
          case TypeClass.Date:
          case TypeClass.DateAndTime:
          case TypeClass.TimeOfDay:
          case TypeClass.Reference:
          case TypeClass.Enum:
            // Only signed source types are accepted; CVTSI2SS/CVTSI2SD (0F 2A) treat the source as
            // signed.
            this.Assert(this.Adapter.IsSigned(tcFrom), "Invalid SSE2 conversion!");
            byte byREX = 0;
            if (this.Adapter.IsLInteger(tcFrom))
              byREX = CPUx86_64.byREXW_OperandSize;
            if (Reg.NeedsREX)
              byREX |= CPUx86_64.byREXB_rm;
            this.m_ib.Init();
            // Before bVersionGreaterEqualV35700 the REX byte is added ahead of the F3/F2 prefix;
            // from that version it follows the prefix.
            if (!this.m_codeGen.bVersionGreaterEqualV35700 && byREX > 0U)
              this.m_ib.AddByte(byREX);
            // The result goes into a new XMM register; ModRM is mod 11 with that register in reg
            // and the integer source in r/m.
            Register regXMM = this.AllocateRegister(RegisterType.SCALAR_XMM);
            byte byModRMConvert = (byte) (192 + Reg.Num | regXMM.Num << 3);
            if (tcTo == TypeClass.Real)
            {
              if (this.Adapter.IsSigned(tcFrom))
              {
                if (this.m_codeGen.bVersionGreaterEqualV35700)
                {
                  this.m_ib.AddByte(243);
                  if (byREX > 0U)
                    this.m_ib.AddByte(byREX);
                  this.m_ib.AddBytes(new byte[3]
                  {
                    15,
                    42,
                    byModRMConvert
                  });
                }
                else
                  this.m_ib.AddBytes(new byte[4]
                  {
                    243,
                    15,
                    42,
                    byModRMConvert
                  });
              }
              else
                this.Assert(false, "Invalid SSE2 conversion!");
            }
            else if (tcTo == TypeClass.LReal)
            {
              if (this.Adapter.IsSigned(tcFrom))
              {
                if (this.m_codeGen.bVersionGreaterEqualV35700)
                {
                  this.m_ib.AddByte(242);
                  if (byREX > 0U)
                    this.m_ib.AddByte(byREX);
                  this.m_ib.AddBytes(new byte[3]
                  {
                    15,
                    42,
                    byModRMConvert
                  });
                }
                else
                  this.m_ib.AddBytes(new byte[4]
                  {
                    242,
                    15,
                    42,
                    byModRMConvert
                  });
              }
              else
                this.Assert(false, "Invalid SSE2 conversion!");
            }
            else
              this.Assert(false, "Invalid SSE2 conversion!");
            this.Code(this.m_ib);
            // The integer source register is released and the XMM register returned in its place,
            // so callers must continue with the return value.
            this.DeallocateRegister(Reg);
            return regXMM;
          default:
            this.Assert(false, "Invalid SSE2 conversion!");
            return Reg;
        }
      }
      this.Assert(false, "Invalid SSE2 conversion!");
      return Reg;
    }

    /// <summary>
    /// AVX forms of the same conversions: VCVTSS2SD/VCVTSD2SS (0x5A) and VCVTSI2SS/SD (0x2A), with
    /// the destination also in VEX.vvvv so its upper elements are kept.
    /// </summary>
    public Register CodeConvertAVX(Register Reg, TypeClass tcFrom, TypeClass tcTo)
    {
      this.Assert(this.bAVX, "Invalid register usage");
      if (tcFrom == tcTo)
        return Reg;
      if (tcTo == TypeClass.Real || tcTo == TypeClass.LReal)
      {
        switch (tcFrom)
        {
          case TypeClass.Real:
          case TypeClass.LReal:
            this.m_ib.Init();
            this.Assert(Reg.IsXMMReg, "Invalid register usage");
            // pp 2 (F3) widens single to double, pp 3 (F2) narrows double to single.
            if (tcTo == TypeClass.LReal)
              this.m_ib.AddVEXEncodedNoMem(1, 0, Reg, 0, 2, 90, Reg, Reg);
            else if (tcTo == TypeClass.Real)
              this.m_ib.AddVEXEncodedNoMem(1, 0, Reg, 0, 3, 90, Reg, Reg);
            else
              this.Assert(false, "Invalid AVX conversion!");
            this.Code(this.m_ib);
            return Reg;
          case TypeClass.Bool:
          case TypeClass.Bit:
          case TypeClass.Byte:
          case TypeClass.Word:
          case TypeClass.DWord:
          case TypeClass.SInt:
          case TypeClass.Int:
          case TypeClass.DInt:
          case TypeClass.USInt:
          case TypeClass.UInt:
          case TypeClass.UDInt:
          case TypeClass.Time:
          case TypeClass.Date:
          case TypeClass.DateAndTime:
          case TypeClass.TimeOfDay:
          case TypeClass.Reference:
          case TypeClass.Enum:
            // W=1 (byREXW) selects a 64-bit integer source.
            this.Assert(this.Adapter.IsSigned(tcFrom), "Invalid AVX conversion!");
            byte byREXW = 0;
            if (this.Adapter.IsLInteger(tcFrom))
              byREXW = 1;
            this.m_ib.Init();
            Register regXMM = this.AllocateRegister(RegisterType.SCALAR_XMM);
            if (tcTo == TypeClass.Real)
            {
              if (this.Adapter.IsSigned(tcFrom))
                this.m_ib.AddVEXEncodedNoMem(1, byREXW, regXMM, 0, 2, 42, regXMM, Reg);
              else
                this.Assert(false, "Invalid AVX conversion!");
            }
            else if (tcTo == TypeClass.LReal)
            {
              if (this.Adapter.IsSigned(tcFrom))
                this.m_ib.AddVEXEncodedNoMem(1, byREXW, regXMM, 0, 3, 42, regXMM, Reg);
              else
                this.Assert(false, "Invalid AVX conversion!");
            }
            else
              this.Assert(false, "Invalid AVX conversion!");
            this.Code(this.m_ib);
            this.DeallocateRegister(Reg);
            return regXMM;
          default:
            this.Assert(false, "Invalid AVX conversion!");
            return Reg;
        }
      }
      this.Assert(false, "Invalid AVX conversion!");
      return Reg;
    }

    /// <summary>
    /// Register copy; nothing is emitted when source and destination are the same object.
    /// </summary>
    public void CodeMove(Register RegSrc, Register RegDest, TypeClass tc)
    {
      if (RegSrc == RegDest)
        return;
      // From bVersionGreaterEqualV35100 non-scalar types are moved as pointers, i.e. all 64 bits.
      if (this.m_codeGen.bVersionGreaterEqualV35100 && !this.Adapter.IsScalar(tc))
        tc = TypeClass.Pointer;
      bool bReal = this.Adapter.IsReal(tc);
      if (bReal && this.bSSE2)
      {
        this.CodeMoveSSE2(RegSrc, RegDest, tc);
      }
      else
      {
        if (bReal && this.bAVX)
        {
          this.CodeAVXMove(RegSrc, RegDest, tc);
          return;
        }
        // Integer path: MOV r, r/m (8B) with RegDest in reg; REX.W only for 64-bit types, and a
        // 32-bit move clears the destination's upper half.
        byte byREX = 0;
        if (this.Adapter.IsLInteger(tc))
          byREX = CPUx86_64.byREXW_OperandSize;
        if (RegDest.NeedsREX & RegSrc.NeedsREX)
          byREX = (byte) (byREX | CPUx86_64.byREXR_reg | CPUx86_64.byREXB_rm);
        else if (RegDest.NeedsREX)
          byREX |= CPUx86_64.byREXR_reg;
        else if (RegSrc.NeedsREX)
          byREX |= CPUx86_64.byREXB_rm;
        this.m_ib.Init();
        if (byREX > 0U)
          this.m_ib.AddByte(byREX);
        this.m_ib.AddByte(139);
        this.m_ib.AddByte((byte) (192 + (byte) ((uint) RegDest.Num << 3) + RegSrc.Num));
        this.Code(this.m_ib);
      }
    }

    /// <summary>
    /// MOVSS/MOVSD between registers, which change only the low element of RegDest; any type other
    /// than Real or LReal emits nothing.
    /// </summary>
    public void CodeMoveSSE2(Register RegSrc, Register RegDest, TypeClass tc)
    {
      this.Assert(this.bSSE2 && RegSrc.IsXMMReg && RegDest.IsXMMReg, "Invalid register usage");
      byte byModRM = (byte) (192U | (uint) RegDest.Num << 3 | RegSrc.Num);
      if (tc == TypeClass.Real)
        this.Code(243, 15, 16, byModRM);
      else if (tc == TypeClass.LReal)
        this.Code(242, 15, 16, byModRM);
    }

    /// <summary>
    /// MakePush has already counted the 8 bytes, so pushes built for the placeholder entries are
    /// counted the same way.
    /// </summary>
    public void CodePush(Register Reg)
    {
      this.AppendEntry(this.MakePush(Reg));
    }

    /// <summary>
    /// POP r (58+r); the returned entry lets callers add up the pop sizes, as the epilog does.
    /// </summary>
    public ICompiledCodeEntry CodePop(Register Reg)
    {
      this.m_ib.Init();
      if (Reg.NeedsREX)
        this.m_ib.AddByte(CPUx86_64.byREXB_rm);
      this.m_ib.AddByte((byte) (88U + Reg.Num));
      this.RecordCodeGenStack(-8);
      return this.Code(this.m_ib);
    }

    /// <summary>
    /// Saves the register state of the current level around external code: used XMM registers go to
    /// a stack block, then in-use general registers and any of RBP, RBX and RSI that are not
    /// callee-saved are pushed. CodePopAllUsedRegisters must see the same used state to undo it.
    /// </summary>
    public void CodePushAllUsedRegisters()
    {
      int nXMMStackSize = 0;
      foreach (Register xmmRegister in this.RegMan.XMMRegisters)
      {
        if (xmmRegister.Used)
        {
          if (xmmRegister.Type == RegisterType.SCALAR_XMM)
            nXMMStackSize += 8;
          else if (xmmRegister.Type == RegisterType.VECTOR_XMM)
            nXMMStackSize += 16;
          else if (xmmRegister.Type == RegisterType.VECTOR_YMM)
            nXMMStackSize += 32;
        }
      }
      // XMM block: 8 bytes per scalar, 16 per XMM vector and 32 per YMM vector, stored from offset
      // 0 upward; the reservation is emitted just before the first store.
      if (nXMMStackSize > 0)
      {
        this.CodeAllocateStack(nXMMStackSize);
        int nDisplacement = 0;
        foreach (Register xmmRegister in this.RegMan.XMMRegisters)
        {
          if (xmmRegister.Used)
          {
            if (xmmRegister.Type == RegisterType.SCALAR_XMM)
            {
              this.CodeStore(TypeClass.LReal, this.StackPointer, null, nDisplacement, xmmRegister, -1);
              nDisplacement += 8;
            }
            else if (xmmRegister.Type == RegisterType.VECTOR_XMM)
            {
              this.CodeSSE2VecStore(TypeClass.LReal, this.StackPointer, null, nDisplacement, xmmRegister, -1, false);
              nDisplacement += 16;
            }
            else if (xmmRegister.Type == RegisterType.VECTOR_YMM)
            {
              this.CodeAVXVecStore(TypeClass.LReal, this.StackPointer, null, nDisplacement, xmmRegister, -1, false);
              nDisplacement += 32;
            }
          }
        }
      }
      // In-use general registers are pushed in level order, followed by the fixed-role registers
      // that the convention does not preserve.
      this.m_alRegsTemp.Clear();
      foreach (Register gpRegister in this.RegMan.GPRegisters)
      {
        if (gpRegister.Usage > 0)
          this.m_alRegsTemp.Add(gpRegister);
      }
      if (!this.IsCalleeSavedRegister(this.R_FP))
        this.m_alRegsTemp.Add(this.R_FP);
      if (!this.IsCalleeSavedRegister(this.R_GP_FIX))
        this.m_alRegsTemp.Add(this.R_GP_FIX);
      if (!this.IsCalleeSavedRegister(this.R_IP))
        this.m_alRegsTemp.Add(this.R_IP);
      if (this.m_alRegsTemp.Count <= 0)
        return;
      foreach (Register reg in this.m_alRegsTemp)
        this.CodePush(reg);
      // An odd count pushes the last register twice to keep 16-byte alignment; e.g. 3 registers
      // give 4 pushes.
      if (this.m_alRegsTemp.Count % 2 == 0)
        return;
      this.CodePush(this.m_alRegsTemp[this.m_alRegsTemp.Count - 1]);
    }

    /// <summary>
    /// The pop list is the push list reversed, so its first entry is the register pushed twice. The
    /// XMM block is reloaded after the pops, once RSP is back at it.
    /// </summary>
    public void CodePopAllUsedRegisters()
    {
      this.m_alRegsTemp.Clear();
      if (!this.IsCalleeSavedRegister(this.R_IP))
        this.m_alRegsTemp.Add(this.R_IP);
      if (!this.IsCalleeSavedRegister(this.R_GP_FIX))
        this.m_alRegsTemp.Add(this.R_GP_FIX);
      if (!this.IsCalleeSavedRegister(this.R_FP))
        this.m_alRegsTemp.Add(this.R_FP);
      for (int index = this.RegMan.GPRegisters.Count - 1; index >= 0; --index)
      {
        Register gpRegister = this.RegMan.GPRegisters[index];
        if (gpRegister.Usage > 0)
          this.m_alRegsTemp.Add(gpRegister);
      }
      // An odd count pops the duplicated slot once more before the loop.
      if (this.m_alRegsTemp.Count > 0)
      {
        if (this.m_alRegsTemp.Count % 2 != 0)
          this.CodePop(this.m_alRegsTemp[0]);
        foreach (Register reg in this.m_alRegsTemp)
          this.CodePop(reg);
      }
      int nXMMStackSize = 0;
      foreach (Register xmmRegister in this.RegMan.XMMRegisters)
      {
        if (xmmRegister.Used)
        {
          if (xmmRegister.Type == RegisterType.SCALAR_XMM)
            nXMMStackSize += 8;
          else if (xmmRegister.Type == RegisterType.VECTOR_XMM)
            nXMMStackSize += 16;
          else if (xmmRegister.Type == RegisterType.VECTOR_YMM)
            nXMMStackSize += 32;
        }
      }
      if (nXMMStackSize <= 0)
        return;
      // Reload offsets count up from 0, matching the store offsets.
      int nDisplacement = 0;
      foreach (Register xmmRegister in this.RegMan.XMMRegisters)
      {
        if (xmmRegister.Used)
        {
          if (xmmRegister.Type == RegisterType.SCALAR_XMM)
          {
            this.CodeLoad(TypeClass.LReal, this.StackPointer, null, nDisplacement, xmmRegister, -1);
            nDisplacement += 8;
          }
          else if (xmmRegister.Type == RegisterType.VECTOR_XMM)
          {
            this.CodeSSE2VecLoad(TypeClass.LReal, this.StackPointer, null, nDisplacement, xmmRegister, -1, false);
            nDisplacement += 16;
          }
          else if (xmmRegister.Type == RegisterType.VECTOR_YMM)
          {
            this.CodeAVXVecLoad(TypeClass.LReal, this.StackPointer, null, nDisplacement, xmmRegister, -1, false);
            nDisplacement += 32;
          }
        }
      }
      this.CodeFreeStack(nXMMStackSize);
    }

    /// <summary>
    /// Pushes a fresh register level, reusing a manager from m_regmanListUnused when one exists.
    /// From bVersionGreaterEqualV35800 the reused one is removed from that list; before that the
    /// first unused manager stays listed and is handed out again on the next call.
    /// </summary>
    public void SetupNewRegisterLevel(Register regToUse)
    {
      Registermanager registermanager = null;
      if (this.m_regmanListUnused != null && this.m_regmanListUnused.Count > 0)
      {
        registermanager = this.m_regmanListUnused[0];
        if (this.m_codeGen.bVersionGreaterEqualV35800)
          this.m_regmanListUnused.RemoveAt(0);
      }
      else
        registermanager = this.CreateRegisterManager();
      registermanager.Reset();
      // regToUse is allocated in the new level up front, so allocation there does not hand it out
      // again.
      if (regToUse != null)
      {
        foreach (Register gpRegister in registermanager.GPRegisters)
        {
          if (gpRegister.Name == regToUse.Name)
            gpRegister.Allocate();
        }
      }
      this.m_regmanList.Add(registermanager);
    }

    /// <summary>
    /// Merges the innermost level into the one beneath it and moves the popped manager onto the
    /// unused list for reuse; at least two levels must exist.
    /// </summary>
    public void RestoreRegisterLevel()
    {
      this.Assert(this.m_regmanList.Count >= 2, "Registermanager corrupted");
      this.m_regmanList[this.m_regmanList.Count - 2].Merge(this.m_regmanList[this.m_regmanList.Count - 1]);
      Registermanager registermanager = this.m_regmanList[this.m_regmanList.Count - 1];
      this.m_regmanList.RemoveAt(this.m_regmanList.Count - 1);
      if (this.m_regmanListUnused == null)
        this.m_regmanListUnused = new List<Registermanager>();
      this.m_regmanListUnused.Add(registermanager);
    }

    /// <summary>
    /// Stores the register for parameter index 0–3 (real or integer) as the level's NextRegister
    /// and returns it; ResetParameterRegister clears it again.
    /// </summary>
    public Register SetParameterRegister(int iIndexParameter, bool bReal)
    {
      this.Assert(iIndexParameter < 4, "Invalid parameter register");
      Register parameterRegister = this.RegMan.GetParameterRegister(iIndexParameter, bReal);
      this.Assert(parameterRegister != null, "Invalid parameter register");
      this.RegMan.NextRegister = parameterRegister;
      return parameterRegister;
    }

    public void ResetParameterRegister()
    {
      this.RegMan.NextRegister = null;
    }

    /// <summary>
    /// Reserves 4 or 8 bytes (rounded up to 16) for a scalar, or 32 or 16 for a vector, and stores
    /// the register there; CodePopXMM must be called with the same type to reload and release the
    /// same size.
    /// </summary>
    private void CodePushXMM(Register reg, TypeClass tc)
    {
      this.Assert(reg.IsXMMReg, "Invalid register type");
      if (tc == TypeClass.Real)
      {
        this.CodeAllocateStack(4);
        this.CodeStore(tc, this.R_SP, null, 0, reg, -1);
      }
      else if (tc == TypeClass.LReal)
      {
        this.CodeAllocateStack(8);
        this.CodeStore(tc, this.R_SP, null, 0, reg, -1);
      }
      else if (tc == TypeClass.Vector)
      {
        if (this.bAVX)
        {
          this.CodeAllocateStack(32);
          this.CodeAVXVecStore(TypeClass.LReal, this.R_SP, null, 0, reg, -1, false);
        }
        else
        {
          if (!this.bSSE2)
            return;
          this.CodeAllocateStack(16);
          this.CodeSSE2VecStore(TypeClass.LReal, this.R_SP, null, 0, reg, -1, false);
        }
      }
      else
        this.Assert(false, "Invalid SSE type");
    }

    /// <summary>
    /// Reload counterpart of CodePushXMM; the sizes match, so the frees cancel the reservations.
    /// </summary>
    private void CodePopXMM(Register reg, TypeClass tc)
    {
      this.Assert(reg.IsXMMReg, "Invalid register type");
      if (tc == TypeClass.Real)
      {
        this.CodeLoad(tc, this.R_SP, null, 0, reg, -1);
        this.CodeFreeStack(4);
      }
      else if (tc == TypeClass.LReal)
      {
        this.CodeLoad(tc, this.R_SP, null, 0, reg, -1);
        this.CodeFreeStack(8);
      }
      else if (tc == TypeClass.Vector)
      {
        if (this.bAVX)
        {
          this.CodeAVXVecLoad(TypeClass.LReal, this.R_SP, null, 0, reg, -1, false);
          this.CodeFreeStack(32);
        }
        else
        {
          if (!this.bSSE2)
            return;
          this.CodeSSE2VecLoad(TypeClass.LReal, this.R_SP, null, 0, reg, -1, false);
          this.CodeFreeStack(16);
        }
      }
      else
        this.Assert(false, "Invalid SSE type");
    }

    /// <summary>
    /// Running total of bytes pushed by generated code and its peak; e.g. push, push, pop, push
    /// gives a peak of 16.
    /// </summary>
    public void RecordCodeGenStack(int nSize)
    {
      this.m_nCodegenStack += nSize;
      if (this.m_nCodegenStack <= this.m_nMaxCodegenStack)
        return;
      this.m_nMaxCodegenStack = this.m_nCodegenStack;
    }

    /// <summary>
    /// FFREE ST0 (DD C0) and FINCSTP (D9 F7) discard the top of the x87 stack without storing it.
    /// </summary>
    public void CodePopFPUEntry()
    {
      this.Code(221, 192);
      this.Code(217, 247);
      this.DecrementFPUEntries();
    }

    /// <summary>
    /// Extends by the type's own signedness.
    /// </summary>
    public void CodeExtendRegister(TypeClass tc, Register Reg)
    {
      if (this.Adapter.IsSigned(tc))
        this.CodeExtend(Reg, tc, true);
      else
        this.CodeExtend(Reg, tc, false);
    }

    /// <summary>
    /// Extends the low tcFrom-sized part of Reg to 64 bits in place; 8-byte types need nothing.
    /// Sizes 1 and 2 use REX.W MOVSX/MOVZX of the register into itself.
    /// </summary>
    public void CodeExtend(Register Reg, TypeClass tcFrom, bool bSignExtend)
    {
      int typeSize = this.Adapter.GetTypeSize(tcFrom);
      if (typeSize >= 8)
        return;
      byte byRegRm = (byte) ((byte) ((uint) Reg.Num << 3) | Reg.Num);
      switch (typeSize)
      {
        case 1:
        case 2:
          byte byREX = CPUx86_64.byREXW_OperandSize;
          if (Reg.NeedsREX)
            byREX = (byte) (byREX | CPUx86_64.byREXR_reg | CPUx86_64.byREXB_rm);
          this.m_ib.Init();
          if (byREX > 0U)
            this.m_ib.AddByte(byREX);
          this.m_ib.AddByte(15);
          if (bSignExtend)
          {
            if (typeSize == 1)
              this.m_ib.AddByte(190);
            else if (typeSize == 2)
              this.m_ib.AddByte(191);
            else
              this.Assert(false, "");
          }
          else if (typeSize == 1)
            this.m_ib.AddByte(182);
          else if (typeSize == 2)
            this.m_ib.AddByte(183);
          else
            this.Assert(false, "");
          this.m_ib.AddByte((byte) (192U | byRegRm));
          this.Code(this.m_ib);
          break;
        // 4-byte values: MOVSXD (REX.W 63) for sign extension.
        case 4:
          byte byREXSignExtend;
          if (bSignExtend)
          {
            byREXSignExtend = CPUx86_64.byREXW_OperandSize;
            if (Reg.NeedsREX)
              byREXSignExtend = (byte) (byREXSignExtend | CPUx86_64.byREXR_reg | CPUx86_64.byREXB_rm);
            this.m_ib.Init();
            this.m_ib.AddBytes(new byte[3]
            {
              byREXSignExtend,
              99,
              (byte) (192U | byRegRm)
            });
            this.Code(this.m_ib);
            break;
          }
          // Zero extension is a 32-bit MOV of the register to itself, which clears bits 32–63.
          byte byREXZeroExtend = 0;
          if (Reg.NeedsREX)
            byREXZeroExtend = (byte) (byREXZeroExtend | CPUx86_64.byREXR_reg | CPUx86_64.byREXB_rm);
          this.m_ib.Init();
          if (byREXZeroExtend > 0U)
            this.m_ib.AddByte(byREXZeroExtend);
          this.m_ib.AddBytes(new byte[2]
          {
            139,
            (byte) (192U | byRegRm)
          });
          this.Code(this.m_ib);
          break;
        default:
          this.Assert(false, "Invalid type size");
          break;
      }
    }

    public void DefineBeforeCallBreakpoint(ICallExpression4 call)
    {
      if (!this.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
        return;
      this.m_bpPendingBreakpoint = call.SetBeforeCallBreakpoint(0, 0) as IBreakpoint2;
    }

    /// <summary>
    /// Makes a breakpoint pending; AppendEntry attaches it to the next instruction. It records the
    /// area R11 currently points at (-1 when unknown), and GetGlobalDataPointer resets this to -1
    /// if R11 is reloaded before the breakpoint's instruction.
    /// </summary>
    public void DefineBreakpoint(IExprement expr)
    {
      this.m_bpPendingBreakpoint = !(expr is ICallExpression2) ? this.Adapter.SetBreakpoint(expr, 0, 0) as IBreakpoint2 : (expr as ICallExpression2).SetCallBreakpoint(0, 0) as IBreakpoint2;
      this.m_bpPendingBreakpoint.AreaGPRegister = this.m_nCurrentFloatingDataArea;
      this.m_bpPendingBreakpoint.OffsetGPRegister = 0;
    }

    /// <summary>
    /// Locks the general registers that IsCPPParameterRegister reports on the current level; pair
    /// it with UnlockCPPParameterRegister on the same level.
    /// </summary>
    public void LockCPPParameterRegister()
    {
      foreach (Register gpRegister in this.RegMan.GPRegisters)
      {
        if (Registermanager.IsCPPParameterRegister(gpRegister))
          gpRegister.Lock();
      }
    }

    public void UnlockCPPParameterRegister()
    {
      foreach (Register gpRegister in this.RegMan.GPRegisters)
      {
        if (Registermanager.IsCPPParameterRegister(gpRegister))
          gpRegister.Unlock();
      }
    }

    /// <summary>
    /// Allocation always comes from the current level.
    /// </summary>
    public Register AllocateRegister(RegisterType part)
    {
      return this.RegMan.Allocate(part);
    }

    public Register AllocateRegister()
    {
      return this.RegMan.Allocate();
    }

    /// <summary>
    /// The form of V351320, which gives a register back through the CPU: a general register is freed (popped where its
    /// use was nested), an XMM register deallocated.
    /// </summary>
    public void FreeRegister(Register Reg)
    {
      if (Reg.IsGP)
        Reg.Free();
      else
        Reg.Deallocate();
    }

    /// <summary>The form of V351320, which asks for a general register or an SSE2 register for a real.</summary>
    public Register AllocateRegister(bool bSSE2Register)
    {
      return this.AllocateRegister(bSSE2Register ? RegisterType.SCALAR_XMM : RegisterType.GP);
    }

    /// <summary>
    /// Releases the register on its own level; partners are left linked, see
    /// DeallocateRegisterAndPartners.
    /// </summary>
    public void DeallocateRegister(Register Reg)
    {
      Reg.Deallocate();
    }

    /// <summary>
    /// Walks the PartnerReg chain from Reg, clearing each link before deallocating that partner;
    /// Reg itself stays allocated with its link cleared. e.g. A→B→C deallocates B and C.
    /// </summary>
    public void DeallocatePartners(Register Reg)
    {
      Register regOwner = Reg;
      Reg = Reg.PartnerReg;
      Register regNext;
      for (; Reg != null; Reg = regNext)
      {
        regNext = Reg.PartnerReg;
        Reg.PartnerReg = null;
        this.DeallocateRegister(Reg);
      }
      regOwner.PartnerReg = null;
    }

    /// <summary>
    /// As DeallocatePartners, then Reg itself is deallocated too.
    /// </summary>
    public void DeallocateRegisterAndPartners(Register Reg)
    {
      this.DeallocatePartners(Reg);
      Reg.Deallocate();
    }

    /// <summary>
    /// The fixed-role registers from the shared manager, the same objects on every level.
    /// </summary>
    public Register InstancePointer => this.R_IP;

    public Register StackPointer => this.R_SP;

    public Register FramePointer => this.R_FP;

    /// <summary>
    /// -1 matches no area, so the next GetGlobalDataPointer for an area other than the first
    /// reloads R11.
    /// </summary>
    private void InvalidateFloatingArea()
    {
      this.m_nCurrentFloatingDataArea = -1;
    }

    /// <summary>
    /// Returns a register holding the base of data area iArea: RBX for the first area, loaded once
    /// by the prolog, and R11 for any other, reloaded only when the requested area differs from the
    /// cached one.
    /// </summary>
    public Register GetGlobalDataPointer(int iArea)
    {
      this.Assert(iArea >= 0, "Invalid area");
      // e.g. requests for areas 3, 3 and 5 emit one load for 3 and one for 5; a label between the
      // two 3s forces a second load of 3.
      if (iArea == this.m_nFirstDataArea)
        return this.R_GP_FIX;
      if (this.m_nCurrentFloatingDataArea != iArea)
      {
        // The pending breakpoint attaches to the R11 load emitted next, where R11 does not yet
        // hold the area, so its area information is cleared; the assert checks that the load
        // consumed it.
        if (this.m_bpPendingBreakpoint != null)
        {
          this.m_bpPendingBreakpoint.AreaGPRegister = -1;
          this.m_bpPendingBreakpoint.OffsetGPRegister = 0;
        }
        this.InitGlobalDataPointer(this.R_GP_FLOATING, iArea);
        this.Assert(this.m_bpPendingBreakpoint == null, "Invalid breakpoint data");
        this.m_nCurrentFloatingDataArea = iArea;
      }
      return this.R_GP_FLOATING;
    }

    /// <summary>
    /// Emits MOV reg, imm64 (REX.W B8+r) with a zero immediate and tags the entry with the area
    /// number.
    /// </summary>
    private void InitGlobalDataPointer(Register reg, int nArea)
    {
      byte byREX = CPUx86_64.byREXW_OperandSize;
      if (reg.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      this.m_ib.Init();
      this.m_ib.AddBytes(new byte[2]
      {
        byREX,
        (byte) (184U | reg.Num)
      });
      this.m_ib.AddULong(0UL);
      InstructionEntry instructionEntry = new InstructionEntry(this.m_ib.ToArray());
      // The cast to sbyte keeps only area numbers up to 127 intact.
      instructionEntry.Area = (sbyte) nArea;
      this.AppendEntry(instructionEntry);
    }

    /// <summary>
    /// Appends an internal error to the compiled code instead of throwing, so code generation goes
    /// on after a failed check; nothing is appended while m_bError is set.
    /// </summary>
    public void Assert(bool bAssert, string stError)
    {
      if (bAssert || this.m_bError)
        return;
      this.AppendError("Internal Error (x86-64): " + stError);
    }

    /// <summary>
    /// RBX, RBP and R12–R15 are callee-saved under both conventions; RSI and RDI only when the
    /// System V flag is off. Every other register, R11 included, counts as caller-saved.
    /// </summary>
    private bool IsCalleeSavedRegister(Register reg)
    {
      switch (reg.Name)
      {
        case Registername.RBX:
        case Registername.RBP:
        case Registername.R12:
        case Registername.R13:
        case Registername.R14:
        case Registername.R15:
          return true;
        // RSI and RDI fall through to false under System V.
        case Registername.RSI:
        case Registername.RDI:
          if (!this.m_bSystemVCallingConvention)
            return true;
          break;
      }
      return false;
    }

    /// <summary>
    /// Maps comparison operators to conditions, choosing the signed (less/greater) or unsigned
    /// (below/above) variant; *_ARG operators map like their plain forms, and anything else is
    /// reported and yields UNDEFINED.
    /// </summary>
    public Condition TranslateCondition(Operator op, bool bSigned)
    {
      Condition condition = Condition.UNDEFINED;
      switch (op)
      {
        case Operator.EQ:
        case Operator.EQ_ARG:
          condition = Condition.EQ;
          break;
        case Operator.NE:
        case Operator.NE_ARG:
          condition = Condition.NE;
          break;
        case Operator.GT:
        case Operator.GT_ARG:
          condition = !bSigned ? Condition.GT_UNSIGNED : Condition.GT_SIGNED;
          break;
        case Operator.GE:
        case Operator.GE_ARG:
          condition = !bSigned ? Condition.GE_UNSIGNED : Condition.GE_SIGNED;
          break;
        case Operator.LT:
        case Operator.LT_ARG:
          condition = !bSigned ? Condition.LT_UNSIGNED : Condition.LT_SIGNED;
          break;
        case Operator.LE:
        case Operator.LE_ARG:
          condition = !bSigned ? Condition.LE_UNSIGNED : Condition.LE_SIGNED;
          break;
        default:
          this.Assert(false, "Illegal bool operator");
          break;
      }
      return condition;
    }

    /// <summary>
    /// Encodes a jump for a known distance: JMP rel8 (EB) or rel32 (E9), Jcc rel8 (70+cc) or Jcc
    /// rel32 (0F 80+cc). The short form is chosen when the distance fits a signed byte and
    /// bUseLongJump is false; e.g. 100 is short, while 200 and -129 are long.
    /// </summary>
    public byte[] MakeJump(Condition condition, int nDistance, bool bUseLongJump)
    {
      bool bShortJump = false;
      if (!bUseLongJump)
        bShortJump = CPUx86_64.FitsIn8BitsSigned((uint) nDistance);
      this.m_ib.Init();
      if (condition == Condition.ALWAYS)
      {
        if (bShortJump)
          this.m_ib.AddByte(235);
        else
          this.m_ib.AddByte(233);
      }
      else if (bShortJump)
        this.m_ib.AddByte((byte) (112U | (uint) condition));
      else
        this.m_ib.AddBytes(new byte[2]
        {
          15,
          (byte) (128U | (uint) condition)
        });
      // The distance is written as given, and x86 measures it from the end of the jump
      // instruction.
      if (bShortJump)
        this.m_ib.AddByte((byte) nDistance);
      else
        this.m_ib.AddUInt((uint) nDistance);
      return this.m_ib.ToArray();
    }

    /// <summary>
    /// PUSH r (50+r) built as an entry without appending it, so callers can add it to a
    /// placeholder; the 8 bytes are counted at creation.
    /// </summary>
    private InstructionEntry MakePush(Register Reg)
    {
      this.RecordCodeGenStack(8);
      this.m_ib.Init();
      if (Reg.NeedsREX)
        this.m_ib.AddByte(CPUx86_64.byREXB_rm);
      this.m_ib.AddByte((byte) (80U + Reg.Num));
      return new InstructionEntry(this.m_ib.ToArray());
    }

    /// <summary>
    /// Copies the builder's current bytes into a new entry, so m_ib can be reused at once.
    /// </summary>
    private ICompiledCodeEntry Code(InstructionBuilder ib)
    {
      return this.Code(ib.ToArray());
    }

    /// <summary>
    /// XOR r, r (33 /r). A 32-bit XOR already clears all 64 bits, so b64Bit only changes the
    /// encoding; the flags change as well.
    /// </summary>
    public void CodeClearRegister(Register Reg, bool b64Bit)
    {
      byte byREX = 0;
      if (Reg.NeedsREX)
        byREX = (byte) (CPUx86_64.byREXR_reg | CPUx86_64.byREXB_rm);
      if (b64Bit)
        byREX |= CPUx86_64.byREXW_OperandSize;
      this.m_ib.Init();
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddByte(51);
      this.m_ib.AddByte((byte) (192 + (byte) ((byte) ((uint) Reg.Num << 3) + Reg.Num)));
      this.Code(this.m_ib);
    }

    /// <summary>
    /// XCHG; with RAX on either side the one-byte 90+r form is used, otherwise 87 /r.
    /// </summary>
    public void CodeExchange(Register Reg1, Register Reg2, bool b64Bit)
    {
      if (Reg1 == Reg2)
        return;
      byte byREX = 0;
      if (b64Bit)
        byREX = CPUx86_64.byREXW_OperandSize;
      byte byOpCode = 0;
      byte byModRM = 0;
      if (Reg1.Name == Registername.RAX)
      {
        if (Reg2.NeedsREX)
          byREX |= CPUx86_64.byREXB_rm;
        byOpCode = (byte) (144U + Reg2.Num);
      }
      else if (Reg2.Name == Registername.RAX)
      {
        if (Reg1.NeedsREX)
          byREX |= CPUx86_64.byREXB_rm;
        byOpCode = (byte) (144U + Reg1.Num);
      }
      else
      {
        if (Reg1.NeedsREX)
          byREX |= CPUx86_64.byREXR_reg;
        if (Reg2.NeedsREX)
          byREX |= CPUx86_64.byREXB_rm;
        byOpCode = 135;
        byModRM = (byte) (192 + (byte) ((uint) Reg1.Num << 3) + Reg2.Num);
      }
      this.m_ib.Init();
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddByte(byOpCode);
      if (byModRM > 0U)
        this.m_ib.AddByte(byModRM);
      this.Code(this.m_ib);
    }

    /// <summary>
    /// Compares zero-terminated strings and leaves the flags of the deciding step: a differing
    /// character exits with the flags of the CMP of RegDest's character against RegSource's, and
    /// reaching a shared terminator exits with ZF set. Both pointer registers are advanced, e.g.
    /// comparing "ab" with "ac" stops at the second character with both pointers moved by 1.
    /// </summary>
    public void CodeStringCompare(Register RegDest, Register RegSource, TypeClass tc)
    {
      TypeClass tcChar;
      if (tc == TypeClass.String)
        tcChar = TypeClass.Byte;
      else if (tc == TypeClass.WString)
        tcChar = TypeClass.Word;
      else
      {
        this.Assert(false, "Invalid string compare");
        return;
      }
      Register reg = this.AllocateRegister();
      string stLabelStart = this.Adapter.MakeUniqueLabel("__StrCmp_Start");
      string stLabel = this.Adapter.MakeUniqueLabel("__StrCmp_End");
      // The loop starts at this label, so the R11 cache is cleared at its head as well.
      this.DefineLabel(stLabelStart);
      this.CodeLoad(tcChar, RegDest, null, 0, reg, -1);
      this.m_ib.Init();
      if (tc == TypeClass.String)
      {
        if (reg.NeedsREXForByteAccess)
          this.m_ib.AddByte(64);
        this.m_ib.AddModRegRm(false, RegSource, null, 0, reg.NeedsREX, reg.Num, -1, false, new byte[1]
        {
          58
        });
      }
      else
      {
        this.m_ib.AddByte(CPUx86_64.byWORDPREFIX);
        this.m_ib.AddModRegRm(false, RegSource, null, 0, reg.NeedsREX, reg.Num, -1, false, new byte[1]
        {
          59
        });
      }
      this.Code(this.m_ib);
      // On a mismatch the jump leaves the loop with the CMP flags intact.
      this.CodeJump(Operator.NE, false, stLabel);
      uint uiCharSize = 1;
      if (tc == TypeClass.WString)
        uiCharSize = 2U;
      this.CodeOperatorConst(Operator.ADD, TypeClass.LWord, RegDest, uiCharSize);
      this.CodeOperatorConst(Operator.ADD, TypeClass.LWord, RegSource, uiCharSize);
      // OR of the equal character with itself sets ZF at the terminator, which ends the loop and
      // reports equality.
      this.CodeOperator(Operator.BIT_OR, TypeClass.DWord, reg, reg);
      this.CodeJump(Operator.NE, false, stLabelStart);
      this.DefineLabel(stLabel);
      this.DeallocateRegister(reg);
    }

    /// <summary>
    /// NEG (F7 /3), with REX.W for 64-bit operands.
    /// </summary>
    private void CodeNegateRegister(Register Reg, bool b64Bit)
    {
      byte byREX = 0;
      if (b64Bit)
        byREX = CPUx86_64.byREXW_OperandSize;
      if (Reg.NeedsREX)
        byREX |= CPUx86_64.byREXB_rm;
      this.m_ib.Init();
      if (byREX > 0U)
        this.m_ib.AddByte(byREX);
      this.m_ib.AddBytes(new byte[2]
      {
        247,
        (byte) (216U | Reg.Num)
      });
      this.Code(this.m_ib);
    }

    /// <summary>
    /// LEAVE (C9) restores RSP from RBP and pops RBP, balancing the prolog's push of RBP in the
    /// count.
    /// </summary>
    private ICompiledCodeEntry CodeLeave()
    {
      this.RecordCodeGenStack(-8);
      return this.Code(201);
    }

    /// <summary>
    /// RET (C3).
    /// </summary>
    private ICompiledCodeEntry CodeRet()
    {
      return this.Code(195);
    }

    /// <summary>
    /// Wraps raw bytes in an entry and appends it through AppendEntry, so deferred stack and
    /// pending breakpoints are handled.
    /// </summary>
    private ICompiledCodeEntry Code(params byte[] byInstruction)
    {
      InstructionEntry cceNew = new InstructionEntry(byInstruction);
      this.AppendEntry(cceNew);
      return cceNew;
    }

    /// <summary>
    /// Every instruction except NOPs reaches m_code through here. Before a real instruction it
    /// emits any deferred stack allocation, pads with NOPs when the last breakpoint site is fewer
    /// than _nBPLENGTH bytes back and either a breakpoint is pending or the entry is a branch, and
    /// finally attaches a pending breakpoint to the entry.
    /// </summary>
    private void AppendEntry(ICompiledCodeEntry cceNew)
    {
      bool bInstruction = cceNew.IsInstruction();
      if (bInstruction && this.m_nStackToAllocate > 0)
      {
        int iSizeStackFrame = this.m_nStackToAllocate;
        // Cleared before emitting, because DoCodeAllocateStack appends its instructions through
        // this same method.
        this.m_nStackToAllocate = 0;
        this.DoCodeAllocateStack(iSizeStackFrame);
      }
      // e.g. last breakpoint at offset 100 and current offset 103 give nSize 3 and 2 NOP bytes, so
      // the next entry starts at 105.
      if (bInstruction && (this.m_bpPendingBreakpoint != null && this.m_nOffsetLastBreakpoint > 0 || cceNew.IsBranch()))
      {
        int nSize = (int) this.m_code.uiCurrentOffset - this.m_nOffsetLastBreakpoint;
        if (nSize < this._nBPLENGTH)
        {
          int nNops = this._nBPLENGTH - nSize;
          this.Assert(nNops > 0 && nNops < 4, "Invalid Nops");
          this.AppendNops(nNops);
        }
      }
      // The breakpoint goes on the first real instruction appended after it was defined, and its
      // offset becomes the new reference for padding.
      if (this.m_bpPendingBreakpoint != null & bInstruction)
      {
        cceNew.Breakpoint = this.m_bpPendingBreakpoint;
        this.m_bpPendingBreakpoint = null;
        this.m_nOffsetLastBreakpoint = (int) this.m_code.uiCurrentOffset;
      }
      this.m_code.AppendEntry(cceNew);
    }

    /// <summary>
    /// Fills nSize bytes with two-byte NOPs and a final one-byte 0x90 for an odd remainder, e.g. 5
    /// bytes become 2+2+1; from bVersionGreaterEqualV35800 the two-byte NOP is 66 90. They go
    /// straight to m_code, bypassing AppendEntry, so they trigger neither breakpoints nor stack
    /// allocation.
    /// </summary>
    public void AppendNops(int nSize)
    {
      while (nSize > 0)
      {
        if (nSize > 1)
        {
          byte[] instruction = new byte[2];
          if (this.m_codeGen.bVersionGreaterEqualV35800)
          {
            instruction[0] = 102;
            instruction[1] = 144;
          }
          else
          {
            instruction[0] = 33;
            instruction[1] = byte.MaxValue;
          }
          InstructionEntry instructionEntry = InstructionEntry.CreateNopInstruction(instruction);
          this.m_code.AppendEntry(instructionEntry);
          nSize -= 2;
        }
        else if (nSize == 1)
        {
          InstructionEntry instructionEntry = InstructionEntry.CreateNopInstruction(new byte[1]
          {
            144
          });
          this.m_code.AppendEntry(instructionEntry);
          --nSize;
        }
      }
    }

    /// <summary>
    /// Comments and errors go into the same CompiledCode as the instructions.
    /// </summary>
    public void AppendComment(string stComment)
    {
      this.m_code.AppendComment(stComment);
    }

    public void AppendError(string stError)
    {
      this.m_code.AppendError(stError);
    }

    /// <summary>
    /// The x87 register stack has eight slots; the error is raised when the count reaches 8, so at
    /// most seven values are expected at once.
    /// </summary>
    public void IncrementFPUEntries()
    {
      ++this.m_nFPUEntries;
      if (this.m_nFPUEntries <= 7)
        return;
      this.AppendError("FPU stack full: Use temporary results");
    }

    /// <summary>
    /// Going below zero is reported through Assert.
    /// </summary>
    public void DecrementFPUEntries()
    {
      --this.m_nFPUEntries;
      this.Assert(this.m_nFPUEntries >= 0, "FPU Stack!");
    }

    /// <summary>
    /// True when bits 31–63 are all equal, i.e. the value survives sign extension from 32 bits:
    /// 0x7FFFFFFF and 0xFFFFFFFF80000000 pass, 0x80000000 fails.
    /// </summary>
    public bool FitsIn32BitsSignedUL(ulong ul)
    {
      ulong ulHighBits = ul & 18446744071562067968UL;
      if (ulHighBits == 18446744071562067968UL || (long) ulHighBits == 0L)
        return true;
      return false;
    }

    /// <summary>
    /// Same test for a byte: bits 7–31 must be all 0 or all 1, so 127 and 0xFFFFFF80 (-128) fit and
    /// 128 does not.
    /// </summary>
    public static bool FitsIn8BitsSigned(uint ui)
    {
      uint uiHighBits = ui & 4294967168U;
      if ((int) uiHighBits == -128 || uiHighBits == 0U)
        return true;
      return false;
    }

    /// <summary>
    /// REX prefixes have the form 0100WRXB: W selects 64-bit operands, R extends the ModRM reg
    /// field, X the SIB index and B the r/m or opcode register; 0x66 is the operand-size prefix
    /// selecting 16 bits, or the double forms for SSE.
    /// </summary>
    public static readonly byte byREXW_OperandSize = 72;
    public static readonly byte byREXR_reg = 68;
    public static readonly byte byREXX_SIB = 66;
    public static readonly byte byREXB_rm = 65;
    public static readonly byte byWORDPREFIX = 102;
    /// <summary>
    /// The ModRM fields the instruction builder encodes memory operands with: the mod of no, an 8-bit and a 32-bit
    /// displacement; the r/m value of RSP's encoding, which says that a SIB byte follows; the SIB byte of a plain RSP
    /// base without index; and the base encoding (RBP's) that mod 00 reads as RIP-relative.
    /// </summary>
    public enum MOD : byte
    {
      MOD_Offset0Bit = 0,
      MOD_Offset8Bit = 1,
      MOD_Offset32Bit = 2
    }
    public const byte ESP_EncodingRM = 4;
    public const byte ESP_SIB_no_scaled_index_and_base = 0x24;
    public const byte RIP_DisplacementMode = 5;
    /// <summary>
    /// Breakpoint site length in bytes, used for NOP padding in AppendEntry and the epilog.
    /// </summary>
    public readonly int _nBPLENGTH = 5;
    /// <summary>
    /// Stack of register levels; index 0 is the POU's base level and the last entry is RegMan.
    /// </summary>
    private List<Registermanager> m_regmanList = new List<Registermanager>();
    /// <summary>
    /// Scratch list shared by the epilogs, CodeCall and the push/pop helpers; CodeCall keeps its
    /// contents from its pushes until the matching pops, so no other user may run in between.
    /// </summary>
    private List<Register> m_alRegsTemp = new List<Register>();
    /// <summary>
    /// -1 means none: no first data area, no cached R11 area, no breakpoint emitted yet.
    /// </summary>
    private int m_nFirstDataArea = -1;
    private int m_nCurrentFloatingDataArea = -1;
    private int m_nOffsetLastBreakpoint = -1;
    private ICPUCodegenerator m_codeGen;
    private ICodeAdapter5 m_adapter;
    /// <summary>
    /// Managers released by RestoreRegisterLevel, kept for SetupNewRegisterLevel to reuse.
    /// </summary>
    private List<Registermanager> m_regmanListUnused;
    private Registermanager m_sharedRegman;
    /// <summary>
    /// Output of the current POU, replaced by each prolog.
    /// </summary>
    private CompiledCode m_code;
    private InstructionBuilder m_ib;
    private bool m_bAllowUnalignedVectors;
    private bool m_bError;
    /// <summary>
    /// Frame bytes reserved through CodeAllocateStack and not yet freed; asserted to be zero at the
    /// epilog.
    /// </summary>
    private int m_nStack;
    /// <summary>
    /// Net bytes pushed by generated code and the peak, stored on the POU by the epilog.
    /// </summary>
    private int m_nCodegenStack;
    private int m_nMaxCodegenStack;
    /// <summary>
    /// RBP-relative offset of the stored instance pointer.
    /// </summary>
    private int m_nInstancePointerOffset;
    /// <summary>
    /// Placeholder filled by the epilog with the register pushes.
    /// </summary>
    private MultipleInstructionEntry m_mieProlog;
    private Stack<MultipleInstructionEntry> m_mieTryCatchStack;
    /// <summary>
    /// Set when the prolog loaded RSI with the instance pointer.
    /// </summary>
    private bool m_bInFB;
    /// <summary>
    /// Set by CodeMemcopy when it overwrites RSI.
    /// </summary>
    private bool m_bInstancePointerUsed;
    /// <summary>
    /// Breakpoint waiting to be attached to the next appended instruction.
    /// </summary>
    private IBreakpoint2 m_bpPendingBreakpoint;
    private bool m_bWindowsStackAllocation;
    private bool m_bSystemVCallingConvention;
    private int m_nStackToAllocate;
    private Int64Union m_int64Union;
    private int m_nFPUEntries;
    private Register R_GP_FIX;
    public Register R_GP_FLOATING;
    private Register R_FP;
    private Register R_SP;
    private Register R_IP;
    private readonly ICompilerVersionManager6 CompilerVersionMgr;
    private SortedList<int, IVariable> m_alSortedVariables;
  }
}
