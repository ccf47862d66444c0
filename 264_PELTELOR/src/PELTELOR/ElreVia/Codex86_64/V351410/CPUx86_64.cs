/*
 * Emits x86-64 machine code for one function at a time into a CompiledCode object. Initialize sets
 * up the generator, the adapter, a base Registermanager and the fixed registers RBX, R11, RBP, RSP
 * and RSI. After that, GeneratePOUProlog starts a function, the Code* methods emit its body,
 * GeneratePOUEpilog closes it and GenerateCode finalizes the result. Every emitter builds its
 * bytes in the one shared InstructionBuilder m_ib and passes them to AppendEntry. AppendEntry
 * first emits any deferred stack allocation, then pads with NOPs around breakpoints and binds a
 * pending breakpoint before it stores the entry. Real arithmetic uses XMM registers when SSE2 is
 * on and the x87 stack otherwise, and many encodings switch on compiler-version flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Codex86_64.V351410
{
    /// <summary>
    /// Holds all state for the function being generated: register levels, stack counters, pending
    /// breakpoint and the output code. An instance is therefore reused function after function, and
    /// every prolog resets that state.
    /// </summary>
    public class CPUx86_64 : ICPUx86_64
    {
        #region Constants

        /// <summary>
        /// REX prefix with W set, which selects a 64-bit operand size. The R, X and B constants
        /// below each set one extension bit and are ORed into it. For example, 72 | 65 = 73 (0x49)
        /// gives a 64-bit operation whose r/m register is R8–R15.
        /// </summary>
        public static readonly byte byREXW_OperandSize = 72;                //0100 1000
        /// <summary>
        /// REX.R extends the ModRM reg field, so it is set when the register in that field
        /// (destination of `op reg, r/m`) is R8–R15 or XMM8–XMM15.
        /// </summary>
        public static readonly byte byREXR_reg = 68;                        //0100 0100
        /// <summary>
        /// REX.X extends the SIB index field. It is defined alongside the other REX bits for
        /// indexed addressing.
        /// </summary>
        public static readonly byte byREXX_SIB = 66;                        //0100 0010
        /// <summary>
        /// REX.B extends the ModRM r/m field or the register encoded in the low bits of the opcode,
        /// as in push/pop (50+r, 58+r) and mov r, imm (B8+r).
        /// </summary>
        public static readonly byte byREXB_rm = 65;                         //0100 0001
        /// <summary>
        /// Operand-size override prefix 0x66. It turns the 32-bit forms of opcodes such as 89 or D3
        /// into their 16-bit forms.
        /// </summary>
        public static readonly byte byWORDPREFIX = 102;                     //0110 0110
        /// <summary>
        /// Minimum byte distance kept between a breakpoint-bound instruction and the next
        /// breakpoint or branch, and the size used to pad epilogs. BPLength exposes it.
        /// </summary>
        public readonly int _nBPLENGTH = 5;

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the version manager. No code can be emitted until Initialize has supplied
        /// the generator and adapter.
        /// </summary>
        public CPUx86_64(ICompilerVersionManager6 compilerVersionMgr)
        {
            CompilerVersionMgr = compilerVersionMgr;
        }
        /// <summary>
        /// Queried with CompilerVersionGreaterEq to choose the prolog layout, the exception-info
        /// format of external calls and when before-call breakpoints are available.
        /// </summary>
        private readonly ICompilerVersionManager6 CompilerVersionMgr;

        #endregion

        #region Properties

        //! Länge eines Haltepunkts
        public int BPLength
        {
            get { return _nBPLENGTH; }
        }

        #endregion

        #region Implementation Internal

        /// <summary>
        /// Supplies bSSE2 and the bVersionGreaterEqual* flags that select encodings. Initialize
        /// assigns it before the first CreateRegisterManager, which reads it.
        /// </summary>
        private Codex86_64_V351410 m_codeGen = null;
        /// <summary>
        /// Holds the adapter cast to ICodeAdapter5; the cast gives null for an adapter that does
        /// not implement that interface.
        /// </summary>
        private ICodeAdapter5 m_adapter = null;

        /// <summary>
        /// Stack of register levels. The last entry is the current one (RegMan). Initialize leaves
        /// exactly one, and SetupNewRegisterLevel and RestoreRegisterLevel push and pop above it.
        /// </summary>
        private List<Registermanager> m_regmanList = new List<Registermanager>();
        /// <summary>
        /// Pool of register managers handed back by RestoreRegisterLevel and reused by
        /// SetupNewRegisterLevel. It is created on first return.
        /// </summary>
        private List<Registermanager> m_regmanListUnused = null;

        /// <summary>
        /// Output of the current function. A new instance is created in every prolog, so
        /// GenerateCode must run before the next prolog replaces it.
        /// </summary>
        private CompiledCode m_code = null;
        /// <summary>
        /// One builder shared by all emitters. Each emitter calls Init, adds bytes and passes the
        /// builder to Code, so one instruction must be finished before another emitter (or
        /// MakeJump) is called.
        /// </summary>
        private InstructionBuilder m_ib = null;

        /// <summary>
        /// Assert reports failures only while this is false. The prolog resets it.
        /// </summary>
        private bool m_bError = false;

        /// <summary>
        /// Bytes reserved with CodeAllocateStack minus bytes released with CodeFreeStack, both
        /// rounded up to 16. The epilog asserts it is zero again.
        /// </summary>
        private int m_nStack = 0;
        /// <summary>
        /// Running total of bytes pushed by generated code: push, call-to-load and a call
        /// instruction add 8, while pop and leave subtract 8.
        /// </summary>
        private int m_nCodegenStack = 0;
        /// <summary>
        /// Peak of m_nCodegenStack in this function. The epilog publishes it as
        /// CodeGeneratorStackSize.
        /// </summary>
        private int m_nMaxCodegenStack = 0;
        /// <summary>
        /// Frame offset of the function-block instance pointer. GenerateTryProlog uses it to reload
        /// RSI after entering a handler frame.
        /// </summary>
        private int m_nInstancePointerOffset = 0;

        //! Stellt zusammenhängende Befehle dar: Der Prolog darf nicht "zerstückelt" werden!
        private MultipleInstructionEntry m_mieProlog = null;
        //! Beschreibt den Prolog (für __try/__catch) 
        private Stack<MultipleInstructionEntry> m_mieTryCatchStack = null;

        /// <summary>
        /// Scratch list shared by the epilog, GenerateTryEpilog, CodeCall and the push/pop-all
        /// pair. CodeCall still reads it after the call to pop its saved registers, so nothing may
        /// refill it between those steps.
        /// </summary>
        private List<Register> m_alRegsTemp = new List<Register>();
        /// <summary>
        /// Set in the prolog for function-block signatures. RSI then holds the instance pointer, so
        /// it is saved, restored around CodeMemcopy and reloaded in try handlers.
        /// </summary>
        private bool m_bInFB = false;
        /// <summary>
        /// Set by CodeMemcopy, which overwrites RSI. GetUsedRegisters then includes RSI even
        /// outside function blocks.
        /// </summary>
        private bool m_bInstancePointerUsed = false;
        /// <summary>
        /// Breakpoint waiting to be bound: AppendEntry attaches it to the next instruction entry
        /// and clears it.
        /// </summary>
        private IBreakpoint2 m_bpPendingBreakpoint = null;

        /// <summary>
        /// When set, frames of at least one page are allocated page by page in DoCodeAllocateStack
        /// instead of with a single `sub rsp`.
        /// </summary>
        private bool m_bWindowsStackAllocation = false;
        /// <summary>
        /// Chooses RDI instead of RCX as first parameter register and makes RSI and RDI
        /// caller-saved in IsCalleeSavedRegister. CreateRegisterManager reads it when a level is
        /// created, so it must be set before Initialize to affect the base level.
        /// </summary>
        private bool m_bSystemVCallingConvention = false;
        /// <summary>
        /// Bytes requested by CodeAllocateStack but not yet emitted. AppendEntry emits them in
        /// front of the next instruction entry.
        /// </summary>
        private int m_nStackToAllocate = 0;

        /// <summary>
        /// Reinterprets a double or float as a 64-bit pattern, so a real constant can be loaded
        /// with an integer immediate move.
        /// </summary>
        private Int64Union m_int64Union;

        //! Anzahl der Elemente, die auf dem FPU-Stack liegen
        private int m_nFPUEntries = 0;

        //! Register für den ersten globalen Datenbereich
        private Register R_GP_FIX = null;
        //! Register für weitere globale Datenbereiche
        public Register R_GP_FLOATING = null;
        /// <summary>
        /// RBP, set to RSP in the prolog and used for all frame-relative parameter and local
        /// accesses.
        /// </summary>
        private Register R_FP = null;
        /// <summary>
        /// RSP; shadow-area spills, pushed constants and XMM spill slots are addressed through it.
        /// </summary>
        private Register R_SP = null;
        /// <summary>
        /// RSI. The function-block path loads it from the frame slot at m_nInstancePointerOffset;
        /// CodeMemcopy also uses it as the rep movsb source.
        /// </summary>
        private Register R_IP = null;

        /// <summary>
        /// Inputs of a CPP-compatible signature keyed by their frame offset, so Values[i] is the
        /// i-th parameter in frame order. SortedList.Add throws on a duplicate offset.
        /// </summary>
        private SortedList<int, IVariable> m_alSortedVariables = null;

        #endregion

        #region Implementation ICPUx86_64

        //! Ist SSE2 vorhanden?
        private bool bSSE2
        {
            // Forwards the generator's flag, so it is only valid after Initialize has set
            // m_codeGen.
            get { return m_codeGen.bSSE2; }
        }

        //! Codegenerator
        private ICodeAdapter5 Adapter
        {
            get { return m_adapter; }
        }

        //! Registermanager
        public Registermanager RegMan
        {
            // The current level is always the last manager. Indexing throws if the list is empty,
            // which Initialize prevents by adding the base manager.
            get { return m_regmanList[m_regmanList.Count - 1]; }
        }

        //! Stackallokierung nach Windowsstandard (seitenweise)
        public bool bWindowsStackAllocation
        {
            // Write-only. Only DoCodeAllocateStack reads the stored value.
            set { m_bWindowsStackAllocation = value; }
        }

        //! Aufrufekonvention korrigieren (RDI, RSI teilweise als Callee gesichert)
        public bool bSystemVCallingConvention
        {
            get { return m_bSystemVCallingConvention; }
            // Changing this after Initialize affects IsCalleeSavedRegister immediately, but
            // R_FIRST_PARAM only in levels created later.
            set { m_bSystemVCallingConvention = value; }
        }

        //! Getter/Setter für Entries
        public int FPUEntries
        {
            // Number of values the generated code has left on the x87 stack. Increment and
            // decrement helpers keep it in step with each fld or popping instruction.
            get { return m_nFPUEntries; }
            set { m_nFPUEntries = value; }
        }

        //! Schnellzugriff auf RAX
        public Register R_RAX
        {
            // These shortcuts resolve through RegMan on each access, so after
            // SetupNewRegisterLevel they return the new level's Register objects, not the outer
            // level's.
            get { return RegMan.R_RAX; }
        }

        //! Schnellzugriff auf RDX
        public Register R_RDX
        {
            get { return RegMan.R_RDX; }
        }

        //! Schnellzugriff auf RCX
        public Register R_RCX
        {
            get { return RegMan.R_RCX; }
        }

        //! Schnellzugriff auf R_RDI
        public Register R_RDI
        {
            get { return RegMan.R_RDI; }
        }

        //! Schnellzugriff auf das erste Register der Aufrufekonvention
        public Register R_FIRST_PARAM
        {
            // RCX or RDI, fixed when the current level's manager was created.
            get { return RegMan.R_FIRST_PARAM; }
        }

        //! Schnellzugriff auf das Rückgaberegister im XMM-Register
        public Register R_XMM_RETURNVALUE
        {
            // XMM0 of the current level. It stays null when SSE2 is off, because
            // CreateRegisterManager only creates XMM registers with SSE2.
            get { return RegMan.R_XMM_RETURNVALUE; }
        }

        #endregion

        #region Implementation

        //! Globalen Datenbereich finden
        private int m_nFirstDataArea = -1;
        //! Globaler Datenbereich, der in Floatingregister geladen ist
        private int m_nCurrentFloatingDataArea = -1;
        //! Position Opcode letzter Haltepunkt
        private int m_nOffsetLastBreakpoint = -1;

        #endregion

        #region Methods ICPUx86_64

        //! Vorbereitungen für Codegenerierung
        public void Initialize(Codex86_64_V351410 codeGen, ICodeAdapter adapter, IScope scope)
        {
            // Must run before any other emitter. m_codeGen is assigned first because
            // CreateRegisterManager and bSSE2 read it.
            m_codeGen = codeGen;
            m_adapter = adapter as ICodeAdapter5;

            // Drops levels left from earlier use, so exactly one base manager exists afterwards;
            // GeneratePOUProlog asserts this count.
            m_regmanList.Clear();
            m_regmanList.Add(CreateRegisterManager());

            // The builder receives this CPU object when it is created.
            m_ib = new InstructionBuilder(this);

            //Feste Register
            R_GP_FIX = new Register(Registername.RBX, this);
            // None of these five registers is added to a Registermanager in CreateRegisterManager,
            // so AllocateRegister never hands them out. They are saved by GetUsedRegisters and
            // around calls instead.
            R_GP_FLOATING = new Register(Registername.R11, this);
            R_FP = new Register(Registername.RBP, this);
            R_SP = new Register(Registername.RSP, this);
            R_IP = new Register(Registername.RSI, this);
        }

        //! Erzeuge Registermanager
        private Registermanager CreateRegisterManager()
        {
            // Registers are added in a fixed order: RAX, RDX, RCX, RDI, R12–R15, R8–R10 and, with
            // SSE2, XMM0–XMM5 or XMM0–XMM15. Every level gets its own Register objects for the
            // same hardware registers.
            Registermanager rm = new Registermanager(this, m_codeGen.bSSE2);

            rm.R_RAX = new Register(Registername.RAX, this);
            rm.AddRegister(rm.R_RAX);
            rm.R_RDX = new Register(Registername.RDX, this);
            rm.AddRegister(rm.R_RDX);
            rm.R_RCX = new Register(Registername.RCX, this);
            rm.AddRegister(rm.R_RCX);
            rm.R_RDI = new Register(Registername.RDI, this);
            rm.AddRegister(rm.R_RDI);

            // RCX is the first integer argument register under the Windows x64 convention, RDI
            // under System V.
            rm.R_FIRST_PARAM = rm.R_RCX;
            if (m_bSystemVCallingConvention)
            {
                rm.R_FIRST_PARAM = rm.R_RDI;
            }

            rm.AddRegister(new Register(Registername.R12, this));
            rm.AddRegister(new Register(Registername.R13, this));
            rm.AddRegister(new Register(Registername.R14, this));
            rm.AddRegister(new Register(Registername.R15, this));
            rm.AddRegister(new Register(Registername.R8, this));
            rm.AddRegister(new Register(Registername.R9, this));
            rm.AddRegister(new Register(Registername.R10, this));

            // Without SSE2 no XMM registers exist, and real values live on the x87 stack instead.
            if (bSSE2)
            {
                //Reihenfolge Allokierung ist wichtig:
                rm.R_XMM_RETURNVALUE = new Register(Registername.XMM, 0, this);
                // XMM0 is added first and kept as the real return register used by the epilog for
                // CPP-compatible results.
                rm.AddRegister(rm.R_XMM_RETURNVALUE);
                rm.AddRegister(new Register(Registername.XMM, 1, this));
                rm.AddRegister(new Register(Registername.XMM, 2, this));
                rm.AddRegister(new Register(Registername.XMM, 3, this));
                rm.AddRegister(new Register(Registername.XMM, 4, this));
                rm.AddRegister(new Register(Registername.XMM, 5, this));

                // Versions before V35720 allocate only XMM0–XMM5; from V35720 XMM6–XMM15 are
                // available as well.
                if (m_codeGen.bVersionGreaterEqualV35720)
                {
                    rm.AddRegister(new Register(Registername.XMM, 6, this));
                    rm.AddRegister(new Register(Registername.XMM, 7, this));
                    rm.AddRegister(new Register(Registername.XMM, 8, this));
                    rm.AddRegister(new Register(Registername.XMM, 9, this));
                    rm.AddRegister(new Register(Registername.XMM, 10, this));
                    rm.AddRegister(new Register(Registername.XMM, 11, this));
                    rm.AddRegister(new Register(Registername.XMM, 12, this));
                    rm.AddRegister(new Register(Registername.XMM, 13, this));
                    rm.AddRegister(new Register(Registername.XMM, 14, this));
                    rm.AddRegister(new Register(Registername.XMM, 15, this));
                }
            }

            // The new manager is returned without being Reset; SetupNewRegisterLevel resets it
            // before use.
            return rm;
        }

        //! Prolog einer Funktion
        /*!
            push rbp
            mov rbp, rsp
            Parameterregister sichern (CPP-kompatible Funktionen)
            Stack allokieren (Vielfaches von 16)
            Register sichern (wird im Epilog ergänzt)
        */
        public void GeneratePOUProlog(bool bSystem, int nStackSize, ISignature signature, int nFirstDataArea)
        {
            //1. Initialisierung
            Assert(m_regmanList.Count == 1, "Registermanager not clear");
            // Start of a function: the register level and builder are reset, and all per-function
            // counters and flags below return to their initial values.
            RegMan.Reset();
            m_ib.XReset();

            m_nStack = 0;
            m_nCodegenStack = 0;
            m_nMaxCodegenStack = 0;
            m_nFirstDataArea = nFirstDataArea;
            m_nCurrentFloatingDataArea = -1;

            m_bError = false;
            m_bInFB = false;
            m_bInstancePointerUsed = false;

            // Fresh output object for this function; entries emitted before this point belong to
            // the previous function.
            m_code = new CompiledCode(this, CompilerVersionMgr);
            m_bpPendingBreakpoint = null;
            m_nOffsetLastBreakpoint = -1;
            m_nFPUEntries = 0;
            // Zero stays in place for signatures that are not function blocks or are null, so the
            // try prolog reloads nothing meaningful only when m_bInFB is false.
            m_nInstancePointerOffset = 0; //since CPP Function signature can be null

            // Offset from RSP of the first home slot. At entry [rsp] is the return address, so the
            // slot is at +8. When RBP has already been pushed it moves to +16.
            int nStackPosition = 8;

            bool isAgain = CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60)
               && !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 00)
               || CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10) ;
            // In the isAgain layout, `push rbp; mov rbp, rsp` comes before the parameter spill. In
            // the other layout it comes after.
            if (isAgain)
            {
                CodePush(R_FP);
                CodeMove(R_SP, R_FP, TypeClass.T_LWORD);
                nStackPosition = 16;
            }

            if (signature != null)
            {
                // Only CPP-compatible or CPP-external signatures spill register parameters into
                // the caller's home area.
                if (m_codeGen.CPPCompatible(signature) || m_codeGen.CPPExternal(signature))
                {
                    if (m_alSortedVariables == null)
                    {
                        m_alSortedVariables = new SortedList<int, IVariable>();
                    }
                    // The list is kept across functions, so it is cleared before the inputs of
                    // this signature are added.
                    m_alSortedVariables.Clear();

                    foreach (IVariable v in signature.AllInputs)
                    {
                        m_alSortedVariables.Add(v.DataLocation.Offset, v);
                    }

                    //Parameterregister in den Shadow-Bereich sichern
                    int iMaxI = m_alSortedVariables.Count > 4 ? 3 : m_alSortedVariables.Count - 1;
                    // iMaxI caps the spill at four registers, indexes 0..3. With 6 inputs it is 3,
                    // with 2 inputs it is 1, and with no inputs it is -1, so the loop does not
                    // run.
                    for (int iI = 0; iI <= iMaxI; iI++)
                    {
                        IVariable v = m_alSortedVariables.Values[iI];
                        // References and user-defined types arrive as addresses, so they are
                        // stored as 8-byte pointers.
                        TypeClass tc = v.CompiledType.DeRefType.Class;
                        if (v.CompiledType.Class == TypeClass.T_REFERENCE)
                        {
                            tc = TypeClass.T_POINTER;
                        }
                        else if (tc == TypeClass.T_USERDEF)
                        {
                            tc = TypeClass.T_POINTER;
                        }

                        // The parameter register depends on both position and kind: real types
                        // take the XMM register for that index, others the integer one.
                        Register regParam = RegMan.GetParameterRegister(iI, Adapter.IsReal(tc));

                        // Each home slot is 8 bytes wide, whatever the parameter type, so the
                        // offset grows by 8 per parameter.
                        CodeStore(tc, StackPointer, null, nStackPosition, regParam, -1);
                        nStackPosition += 8;
                    }
                }
            }

            if (!isAgain)
            {
                CodePush(R_FP);
                CodeMove(R_SP, R_FP, TypeClass.T_LWORD);
            }
            // Only records the size. The `sub rsp` is emitted by AppendEntry right in front of the
            // next appended instruction entry.
            CodeAllocateStack(nStackSize);

            // Placeholder entry that GeneratePOUEpilog fills with the pushes of all registers the
            // body used. Those registers are only known once the whole body has been generated.
            m_mieProlog = new MultipleInstructionEntry();
            AppendEntry(m_mieProlog);

            if (bSystem)
            {
                // Only system functions load RBX with the first global data area here. Other
                // functions rely on the RBX value they received.
                InitGlobalDataPointer(R_GP_FIX, m_nFirstDataArea);
            }

            if (signature != null && signature.POUType == Operator.FUNCTIONBLOCK)
            {
                // For function blocks, RSI is loaded from the frame slot at the adapter's
                // instance-pointer offset and kept there for the whole body.
                m_nInstancePointerOffset = (Adapter as ICodeAdapter).GetInstancePtrOffset(signature);
                CodeLoad(TypeClass.T_POINTER, R_FP, null, m_nInstancePointerOffset, R_IP, -1);
                m_bInFB = true;

                // For CPP-compatible blocks, the qword at [RSI] is read as an address, and the
                // qword 8 bytes below that address is subtracted from RSI. The adjusted pointer is
                // then written back to the frame slot, so later reloads of RSI see the adjusted
                // value.
                if (m_codeGen.CPPCompatible(signature))
                {
                    CodeLoad(TypeClass.T_POINTER, R_IP, null, 0x0, R_RAX, -1);
                    CodeLoad(TypeClass.T_POINTER, R_RAX, null, -8, R_RAX, -1);
                    CodeOperator(Operator.MINUS, TypeClass.T_LINT, R_IP, R_RAX);
                    CodeStore(TypeClass.T_POINTER, R_FP, null, m_nInstancePointerOffset, R_IP, -1);
                }
            }
        }

        //! __try
        public void GenerateTryProlog()
        {
            // push RBP(old)
            // RBP des umgebenden Frames laden
            CodePush(R_FP);
            // After saving the handler's RBP, RBP is loaded from the stack at the generator's
            // StackDisplacement. Frame-relative accesses in the handler therefore reach the
            // enclosing function's frame.
            CodeLoad(TypeClass.T_POINTER, StackPointer, null, m_codeGen.StackDisplacement, R_FP, -1);

            if (m_mieTryCatchStack == null)
            {
                // Created on first use; nested __try blocks push one placeholder each and
                // GenerateTryEpilog pops the innermost.
                m_mieTryCatchStack = new Stack<MultipleInstructionEntry>();
            }

            MultipleInstructionEntry mie = new MultipleInstructionEntry();
            m_mieTryCatchStack.Push(mie);
            // Like the function prolog placeholder, this entry later receives the pushes for
            // registers used inside the try body.
            AppendEntry(mie);

            // Nothing is known about R11 on entry to the handler, so the cached area is dropped,
            // RBX is reloaded and, inside function blocks, RSI too.
            InvalidateFloatingArea();
            InitGlobalDataPointer(R_GP_FIX, m_nFirstDataArea);
            if (m_bInFB)
            {
                CodeLoad(TypeClass.T_POINTER, R_FP, null, m_nInstancePointerOffset, R_IP, -1);
            }
        }

        //! Epilog einer Funktion
        /*!
            Siehe Prolog.

            Die gesicherten Register werden in den Prolog eingetragen und hier
            in umgekehrter Reihenfolge wiederhergestellt.
            Danach folgen leave und ret, aufgefüllt mit NOPs für Haltepunkte.
        */
        public void GeneratePOUEpilog(ISignature signature, bool bSystem, int nStackSize)
        {
            //Register zum Poppen sammeln
            m_alRegsTemp.Clear();
            // Collects every register the body ever touched, plus RSI and RBX as needed, with
            // bAligned true for the parity adjustment in GetUsedRegisters.
            GetUsedRegisters(m_alRegsTemp, bSystem, true);

            //Push-Befehle in den Prolog einfügen
            foreach (Register reg in m_alRegsTemp)
            {
                // The pushes go into the prolog placeholder in collection order; the pops below
                // use reverse order so each register gets its own value back.
                m_mieProlog.Add(MakePush(reg));
            }

            //2. Epilog
            uint uiCurrentOffset = m_code.uiCurrentOffset; //BP-Positions-Ende bestimmen
            // Counts the bytes of pops, leave and ret; versions before V35800 use it to size the
            // final NOP padding.
            int iCodeSizeOfEpilog = 0;

            // Pops run in reverse push order; their sizes are summed because a REX-prefixed pop is
            // 2 bytes and a plain one is 1.
            for (int i = m_alRegsTemp.Count - 1; i >= 0; i--)
            {
                iCodeSizeOfEpilog += (int)CodePop(m_alRegsTemp[i]).CodeSize;
            }

            //Rückgabewert einer CPP-kompatiblen Funktion in das Rückgaberegister laden
            if (signature != null && m_codeGen.CPPCompatible(signature) && signature.Outputs.Length > 0)
            {
                // Only the first output is returned in a register. It is read from its frame slot
                // at the output's DataLocation offset.
                IVariable signatureResult = signature.Outputs[0];
                TypeClass tcSignatureResult = TypeClass.T_NONE;
                // Non-scalar types that the adapter treats as scalar-like are returned as a plain
                // 8-byte value.
                if (!Adapter.IsScalar(signatureResult.CompiledType.Class) && Adapter.IsLikeScalar(signatureResult.CompiledType))
                {
                    tcSignatureResult = TypeClass.T_LWORD;
                }
                else
                {
                    tcSignatureResult = signatureResult.CompiledType.Class;
                }
                // User-defined results are returned by address, like user-defined parameters in
                // the prolog.
                if (tcSignatureResult == TypeClass.T_USERDEF)
                {
                    tcSignatureResult = TypeClass.T_POINTER;
                }

                Register reg = R_RAX;
                if (Adapter.IsReal(tcSignatureResult))
                {
                    // Reals go to XMM0 and everything else to RAX.
                    reg = R_XMM_RETURNVALUE;
                }

                CodeLoad(tcSignatureResult, FramePointer, null, signatureResult.DataLocation.Offset, reg, -1);
            }

            // CodeFreeStack also lowers m_nStack, which the assertion below expects to be zero.
            if (nStackSize > 0)
            {
                CodeFreeStack(nStackSize);
            }

            // Anzahl bisheriger Epilog-Bytes
            int iBPInst = (int)(m_code.uiCurrentOffset - uiCurrentOffset);

            //Auffüllen, damit genug Platz für einen Haltepunkt bleibt
            if (iBPInst < _nBPLENGTH && m_codeGen.bVersionGreaterEqualV35800)
            {
                // From V35800 the bytes between the start of the pops and `leave` are padded up to
                // 5. For example, pops of RBX (1 byte) and R12 (2 bytes) give 3 bytes, so 2 NOP
                // bytes follow.
                AppendNops(_nBPLENGTH - iBPInst);
            }

            // leave and ret are one byte each.
            iCodeSizeOfEpilog += (int)CodeLeave().CodeSize;
            iCodeSizeOfEpilog += (int)CodeRet().CodeSize;
            // Before V35800 the padding after ret fills up to twice the breakpoint length: pops of
            // 3 bytes plus leave and ret make 5, so 5 NOP bytes follow. From V35800 the padding is
            // a fixed 3 bytes.
            int nRemainingLength = 2 * _nBPLENGTH - iCodeSizeOfEpilog;
            if (m_codeGen.bVersionGreaterEqualV35800)
            {
                nRemainingLength = _nBPLENGTH - 2;
            }
            if (nRemainingLength > 0)
            {
                AppendNops(nRemainingLength);
            }

            // At the end of a function no register may still be held, and every stack counter must
            // be back at zero.
            CheckRegisterManager();
            Assert(m_nStack == 0, "Stack not clear!");
            Assert(m_nCodegenStack == 0, "Stack not clear!");
            Assert(m_nStackToAllocate == 0, "Stack not allocated!");

            (Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = m_nMaxCodegenStack;
        }

        //! __try end
        public void GenerateTryEpilog()
        {
            m_alRegsTemp.Clear();
            // bSystem is true here, so RBX is always part of the saved set for try bodies.
            GetUsedRegisters(m_alRegsTemp, true, true);

            // Pairs with the placeholder pushed by the matching GenerateTryProlog.
            MultipleInstructionEntry mie = m_mieTryCatchStack.Pop();
            foreach (Register reg in m_alRegsTemp)
            {
                // As in the function epilog, pushes are inserted at the start of the try body and
                // popped in reverse order below.
                mie.Add(MakePush(reg));
            }

            // pop used registers
            for (int i = m_alRegsTemp.Count - 1; i >= 0; i--)
            {
                CodePop(m_alRegsTemp[i]);
            }

            // restore current frame (OLD RBP)
            CodePop(R_FP);

            // The try body ends with its own ret, after RBP has been restored from the value
            // pushed in GenerateTryProlog.
            CodeRet();
        }

        //! Sammelt die Register, die im Prolog gesichert und im Epilog wiederhergestellt werden müssen
        public void GetUsedRegisters(List<Register> alRegsToPush, bool bSystem, bool bAligned)
        {
            // EverUsed marks any use during the function, not just registers held right now, so
            // every register the body clobbered is saved.
            foreach (Register reg in RegMan.GPRegisters)
            {
                if (reg.EverUsed)
                {
                    alRegsToPush.Add(reg);
                }
            }

            // RSI is saved whenever it holds the instance pointer or was overwritten by
            // CodeMemcopy.
            if (m_bInFB || m_bInstancePointerUsed)
            {
                alRegsToPush.Add(R_IP);
            }

            // RBX is callee-saved under both conventions, so system functions, which reload it,
            // must preserve the caller's value.
            if (bSystem && IsCalleeSavedRegister(R_GP_FIX))
            {
                alRegsToPush.Add(R_GP_FIX);
            }

            if (bSystem && IsCalleeSavedRegister(R_GP_FLOATING))
            {
                alRegsToPush.Add(R_GP_FLOATING);
            }

            //Stack muss 16-Byte aligned sein, hier sorgen:
            bool bSingle = false;
            // The parity test reads m_alRegsTemp, which is the list both callers pass in. With
            // bAligned an even count gets RAX appended (RBX and R12 become three pushes); without
            // it an odd count does.
            if ((m_alRegsTemp.Count % 2) == 0)
            {
                bSingle = true;
            }

            if (bAligned && !bSingle || !bAligned && bSingle)
            {
                alRegsToPush.Add(R_RAX);
            }
        }

        //! Registermanager muss nach einem Statement wieder leer sein!
        public void CheckRegisterManager()
        {
            // CheckState is expected to pass whenever no register is still allocated. Failure is
            // reported through Assert and does not stop generation.
            if (!RegMan.CheckState())
            {
                Assert(false, "Registermanager: Invalid state");
            }
        }

        //! Erzeuge compilierten Code
        public ICompiledCode3 GenerateCode(ICompiledPOU cpou)
        {
            // Resolves the collected entries into final code for the given POU; the same object is
            // returned as the result.
            m_code.Generate(cpou, this, CompilerVersionMgr, null);

            return m_code;
        }

        //! Setzt das niederwertige Byte eines Registers abhängig von den Prozessorflags
        public void CodeSetcc(Condition condition, Register RegDest, bool bFPU)
        {
            // After float comparisons only the flag forms used for unordered compares make sense,
            // so the unsigned-below variants are rejected.
            if (bFPU)
            {
                Assert(condition != Condition.LT_UNSIGNED && condition != Condition.LE_UNSIGNED, "Invalid condition");
            }

            // ucomis and fucomp report an unordered result (a NaN operand) with PF=1 and ZF=1.
            // Equality would therefore read ZF=1 as "equal" unless the parity case is handled
            // first.
            bool bFPUEqual = (bFPU && (condition == Condition.EQ || condition == Condition.NE));
            string stLabel = string.Empty;

            //unordered comparison: PF=1
            if (bFPUEqual)
            {
                string labelUnordered = Adapter.MakeUniqueLabel("Setcc");
                // When PF is clear the result is ordered and normal setcc follows. Otherwise EQ is
                // forced to 0 and NE to 1, and execution jumps past the setcc.
                CodeJump(Condition.NOT_PARITY, labelUnordered);
                if (condition == Condition.NE)
                {
                    CodeLoadConstant(1, RegDest, TypeClass.T_DWORD);
                }
                else
                {
                    CodeLoadConstant(0, RegDest, TypeClass.T_DWORD);
                }
                stLabel = Adapter.MakeUniqueLabel("End");
                CodeJump(stLabel);
                DefineLabel(labelUnordered);
            }

            // setcc encodes as 0F 90+cc /0 with ModRM 11 000 reg; the Condition value supplies the
            // low four opcode bits.
            m_ib.Init();
            if (RegDest.NeedsREX)
            {
                m_ib.AddByte(byREXB_rm);
            }
            else if (RegDest.NeedsREXForByteAccess)
            {
                // A bare REX (0x40) makes byte encodings 4–7 address SPL, BPL, SIL, DIL instead of
                // AH, CH, DH, BH.
                m_ib.AddByte(0x40);
            }
            m_ib.AddBytes(new byte[] { 0x0F, (byte)(0x90 | (byte)condition), (byte)(0xC0 | RegDest.Num) });
            Code(m_ib);

            //Maskiert die uebrigen Bits
            CodeOperatorConst(Operator.BITAND, TypeClass.T_DWORD, RegDest, 1);

            // The end label exists only when the unordered branch was emitted.
            if (bFPUEqual)
            {
                DefineLabel(stLabel);
            }
        }

        //! Überladung CodeSetcc
        public void CodeSetcc(Condition condition, Register RegDest)
        {
            // Integer form: the condition is used as given, with no parity handling.
            CodeSetcc(condition, RegDest, false);
        }

        //! Lade eine ganzzahlige Konstante in ein Register
        /*!
            Nullregister geht schneller mit xor r, r
        */
        public void CodeLoadConstant(ulong ul, Register RegDest, TypeClass tc)
        {
            // 64-bit target types get a 64-bit xor; for others the 32-bit form is used.
            bool bClearUpper = Adapter.IsLInteger(tc);

            // Zero is loaded with xor, which also changes the flags.
            if (ul == 0)
            {
                // A 32-bit xor also zeroes bits 32–63, so every path that clears the register
                // starts from a fully zero register.
                CodeClearRegister(RegDest, bClearUpper);
            }
            else if (ul <= byte.MaxValue)
            {
                //Register clearen, dann nur das Byte laden
                CodeClearRegister(RegDest, bClearUpper);

                //move byte constant

                //opcode
                m_ib.Init();
                // Byte path: after clearing, `mov r8, imm8` (B0+r) writes only the low byte.
                // Loading 5 into RCX gives `xor ecx, ecx; B1 05`.
                if (RegDest.NeedsREX)
                {
                    m_ib.AddByte(byREXB_rm);
                }
                else if (RegDest.NeedsREXForByteAccess)
                {
                    m_ib.AddByte(0x40);
                }
                m_ib.AddBytes(new byte[] { (byte)(0xB0 | RegDest.Num), (byte)ul });
                Code(m_ib);
            }
            else if (ul <= uint.MaxValue)
            {
                // mov r32, imm32 (B8+r) already zeroes bits 32–63 in hardware. The extra clear
                // runs only for 64-bit types.
                if (bClearUpper)
                {
                    CodeClearRegister(RegDest, true);
                }

                //move dword constant
                m_ib.Init();

                //encoding
                if (RegDest.NeedsREX)
                {
                    m_ib.AddByte(byREXB_rm);
                }
                //opcode, immediate 32 bit
                m_ib.AddByte((byte)(0xB8 | RegDest.Num));
                // The immediate is written as 4 bytes, so this form covers all values up to
                // uint.MaxValue.
                m_ib.AddUInt((uint)(ul));
                Code(m_ib);
            }
            else
            {
                // Values above 32 bits need REX.W with B8+r and an 8-byte immediate. For example,
                // 0x100000000 into RAX encodes as 48 B8 followed by the 8 value bytes.
                byte byREX = byREXW_OperandSize;
                if (RegDest.NeedsREX)
                {
                    byREX |= byREXB_rm;
                }

                //move quadword constant
                m_ib.Init();
                m_ib.AddBytes(new byte[] { byREX, (byte)(0xB8 | RegDest.Num) });
                m_ib.AddULong(ul);
                Code(m_ib);
            }
        }

        //! Lade eine reele Konstante in ein Register
        public void CodeLoadConstant(double d, Register RegDest, TypeClass tc)
        {
            // Neither SSE2 nor x87 can load a real immediate. The value's bit pattern therefore
            // goes through a scratch integer register and the stack: load, push, load [rsp] into
            // the target, pop.
            if (bSSE2) //need XMM-register
            {
                if (tc == TypeClass.T_LREAL)
                {
                    m_int64Union.m_double = d;
                }
                else
                {
                    float f = (float)d;
                    // For REAL the float is written into both 32-bit halves, so the low 4 bytes at
                    // [rsp] hold it whichever half m_float maps to.
                    m_int64Union.m_float = f;
                    m_int64Union.m_float1 = f;
                }

                // A scratch integer register from the current level; it is freed again once the
                // value is on its way.
                Register reg = AllocateRegister(false);
                CodeLoadConstant(m_int64Union.m_ulong, reg, TypeClass.T_LWORD);
                CodePush(reg);
                CodeLoad(tc, StackPointer, null, 0, RegDest, -1);
                CodePop(reg);
                FreeRegister(reg);
            }
            else //need FPU-register
            {
                // The x87 path leaves the value on the FPU stack, so no destination register is
                // allowed, and the entry count grows by one.
                Assert(RegDest == null, "Invalid register usage");
                IncrementFPUEntries();

                // fldz (D9 EE) and fld1 (D9 E8) load these constants without memory. `d == 0` is
                // also true for -0.0, which therefore loads +0.0.
                if (d == 0) //special commands for such constants
                {
                    Code(new byte[] { 0xD9, 0xEE });
                    return;
                }
                if (d == 1)
                {
                    Code(new byte[] { 0xD9, 0xE8 });
                    return;
                }

                if (tc == TypeClass.T_LREAL)
                {
                    m_int64Union.m_double = d;
                }
                else
                {
                    float f = (float)d;
                    m_int64Union.m_float = f;
                    m_int64Union.m_float1 = f;
                }

                Register reg = AllocateRegister(false);
                CodeLoadConstant(m_int64Union.m_ulong, reg, TypeClass.T_LWORD);
                CodePush(reg);
                // fld qword [rsp] (DD 04 24) for LREAL, fld dword [rsp] (D9 04 24) for REAL.
                if (tc == TypeClass.T_LREAL)
                {
                    Code(new byte[] { 0xDD, 0x04, 0x24 });
                }
                else
                {
                    Code(new byte[] { 0xD9, 0x04, 0x24 });
                }
                CodePop(reg);
                FreeRegister(reg);
            }
        }

        //! Lade ein String-Literal in ein Register
        public void CodeLoadConstant(string st, Register RegDest, TypeClass tc)
        {
            //call L
            //String
            //L: POP RegDest

            m_ib.Init();
            // call rel32 is emitted with a zero displacement because the string entry's size is
            // only known after it has been built.
            m_ib.AddByte(0xE8);
            m_ib.AddUInt(0);

            InstructionEntry ieCall = Code(m_ib) as InstructionEntry;
            // The call pushes its return address, which the pop below removes.
            RecordCodeGenStack(8);

            byte[] byString = Adapter.GetStringBytes(st, tc, false, 1);
            StringConstantEntry consEntry = new StringConstantEntry(st, byString);
            // The string bytes sit directly after the call. The return address the call pushes is
            // therefore the string's own address.
            AppendEntry(consEntry);

            //Call
            m_ib.Init();
            m_ib.AddByte(0xE8);
            // The real displacement skips the string, so execution continues at the pop that
            // follows it.
            m_ib.AddUInt(consEntry.CodeSize);
            // Patches the already appended call entry with the final bytes.
            ieCall.Instruction = m_ib.ToArray();

            // RegDest now holds the address of the inline string, and the pop also balances the
            // codegen stack count.
            CodePop(RegDest);
        }

        //! Lade die Effektive Adresse von [Basis + Skal. Index + Disp] in RegDest
        public void CodeLoadAddress(Register RegBase, Register RegIndex, int nOffset, Register RegDest, int nScale = 1)
        {
            m_ib.Init();
            // lea (8D) is passed true for the 64-bit flag, so the full 64-bit address is computed.
            // A scale of -1 appears wherever no index register is used.
            if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.Num, nScale, true, new byte[] { 0x8D }))
            {
                Assert(false, "");
            }
            Code(m_ib);
        }

        //! Lade einen Wert aus dem Speicher in ein Register
        /*
            Basis + Skalierter Index + Displacement

            -128 <= Displacement <= 127	    8Bit
            Displacement							32Bit
        */
        public void CodeLoad(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, Register RegDest, int nScale = 1)
        {
            // Real types load into XMM when SSE2 is on; without SSE2 they must go through
            // CodeLoadFPU, and this method asserts.
            bool bReal = Adapter.IsReal(tc);
            if (bReal && bSSE2)
            {
                CodeLoadXMM(tc, RegBase, RegIndex, nOffset, RegDest, nScale);
                return;
            }

            Assert(!bReal, "Invalid real type");

            bool bSigned = Adapter.IsSigned(tc);
            int iDataSize = Adapter.GetTypeSize(tc);
            bool bMove = false;
            bool bFillHigh = false;
            byte byOpCode = 0x00;

            // 1- and 2-byte types are widened with movsx/movzx (0F BE/BF or 0F B6/B7), chosen by
            // signedness. 4-byte loads use mov r32, which zeroes the upper half, and 8-byte loads
            // use mov with the 64-bit flag.
            switch (iDataSize)
            {
                case 1:
                    // bMove is passed true only for the movsx/movzx forms, which need the 0F
                    // escape byte in front of the opcode.
                    bMove = true;
                    bFillHigh = false;
                    if (bSigned)
                    {
                        byOpCode = 0xBE; //movsxb
                    }
                    else
                    {
                        byOpCode = 0xB6; //movzxb
                    }
                    break;

                case 2:
                    bMove = true;
                    bFillHigh = false;
                    if (bSigned)
                    {
                        byOpCode = 0xBF; //movsxw
                    }
                    else
                    {
                        byOpCode = 0xB7; //movzxw
                    }
                    break;

                case 4:
                    bMove = false;
                    bFillHigh = false;
                    byOpCode = 0x8B; //movx
                    break;

                case 8:
                    bMove = false;
                    bFillHigh = true;
                    byOpCode = 0x8B; //movx
                    break;

                default:
                    Assert(false, "Illegal type size");
                    break;
            }

            m_ib.Init();
            // A false return from the builder means the operands could not be encoded and is
            // reported as an internal error.
            if (!m_ib.AddModRegRm(bMove, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.Num, nScale, bFillHigh, new byte[] { byOpCode }))
            {
                Assert(false, "");
            }
            Code(m_ib);
        }

        //! Speichere ein Register in den Speicher
        /*
            Basis + Skalierter Index + Displacement

            -128 <= Displacement <= 127	    8Bit
            Displacement							32Bit
        */
        public void CodeStore(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, Register RegSrc, int nScale = 1)
        {
            // The same split as CodeLoad: SSE2 reals use movss/movsd, and x87 reals must use
            // CodeStoreFPU.
            bool bReal = Adapter.IsReal(tc);
            if (bReal && bSSE2)
            {
                CodeStoreXMM(tc, RegBase, RegIndex, nOffset, RegSrc, nScale);
                return;
            }

            Assert(!bReal, "Invalid real type");

            byte byOpCode = 0x00;
            int iDataSize = Adapter.GetTypeSize(tc);
            // Only 8-byte stores set the 64-bit flag, which becomes REX.W in the encoding.
            bool bFillHigh = iDataSize == 8;

            m_ib.Init();
            switch (iDataSize)
            {
                case 1:
                    byOpCode = 0x88;
                    // A byte store from SIL, DIL, SPL or BPL needs a bare REX, otherwise the
                    // encoding would address AH..BH.
                    if (RegSrc.NeedsREXForByteAccess)
                    {
                        m_ib.AddByte(0x40);
                    }
                    break;

                case 2:
                    // 16-bit stores are the 32-bit mov 89 with the 0x66 operand-size prefix.
                    m_ib.AddByte(byWORDPREFIX);
                    byOpCode = 0x89;
                    break;

                case 4:
                case 8:
                    byOpCode = 0x89;
                    break;

                default:
                    Assert(false, "Type size illegal at this position");
                    break;
            }

            //movb movw movx
            if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegSrc.NeedsREX, RegSrc.Num, nScale, bFillHigh, new byte[] { byOpCode }))
            {
                Assert(false, "");
            }
            Code(m_ib);
        }

        //! Lade einen Wert aus dem Speicher auf den Stack der FPU
        public void CodeLoadFPU(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, int nScale = 1)
        {
            // Pushes a value onto the x87 stack, so the entry counter rises before the fld is
            // emitted.
            Assert(Adapter.IsReal(tc), "Real type exprected");
            IncrementFPUEntries();

            // fld m32 is D9 /0 and fld m64 is DD /0; the ModRM reg field stays 0.
            byte byOpCode = 0xD9;
            if (tc == TypeClass.T_LREAL)
            {
                byOpCode = 0xDD;
            }

            m_ib.Init();
            if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, (byte)0, nScale, false, new byte[] { byOpCode }))
            {
                Assert(false, "");
            }
            Code(m_ib);
        }

        //! Speichert das oberste Register des FPU Stacks in den Speicher
        public void CodeStoreFPU(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, int nScale, bool bLast)
        {
            // Storing does not pop unless bLast is set. Callers can therefore write the same value
            // several times and pop only with the last store.
            Assert(Adapter.IsReal(tc), "Real type exprected");
            byte byOpCode = 0xD9;
            if (tc == TypeClass.T_LREAL)
            {
                byOpCode = 0xDD;
            }

            byte byReg = 2; //Immer Kopie, nicht poppen, außer letztes Mal!
            // /2 is fst, which keeps the value. /3 is fstp, which pops it, so the entry counter
            // drops only in that case.
            if (bLast) //Poppe nur beim letzten Mal
            {
                DecrementFPUEntries();
                byReg = 3; //mit Pop
            }

            m_ib.Init();
            if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, byReg, nScale, false, new byte[] { byOpCode }))
            {
                Assert(false, "");
            }
            Code(m_ib);
        }

        //! Lade einen Wert aus dem Speicher in ein XMM-Register
        private void CodeLoadXMM(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, Register RegDest, int nScale)
        {
            // SSE2 loads require an XMM destination and a real type.
            Assert(RegDest.IsXMMReg && Adapter.IsReal(tc), "XMM register expected");

            // byOpCode is one byte SSE2 prefix 
            byte byOpCode = 0xFF;
            // F3 selects movss (32-bit) and F2 selects movsd (64-bit) with opcode 0F 10. The
            // prefix must come before any REX byte, so it is added first.
            if (tc == TypeClass.T_REAL)
            {
                byOpCode = 0xF3;
            }
            else if (tc == TypeClass.T_LREAL)
            {
                byOpCode = 0xF2;
            }
            else
            {
                Assert(false, "Real type exprected");
            }

            m_ib.Init();
            // From V351430 the register's low three bits go in ModRM and its REX flag is passed,
            // so XMM8–XMM15 are encodable. Older versions pass the full number without REX.
            if (m_codeGen.bVersionGreaterEqualV351430)
            {
                m_ib.AddByte(byOpCode);
                if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegDest.NeedsREX, RegDest.NumMod8, nScale, false, new byte[] { 0x0F, 0x10 }))
                {
                    Assert(false, "");
                }
            }
            else
            {
                m_ib.AddByte(byOpCode);
                if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegDest.Num, nScale, false, new byte[] { 0x0F, 0x10 }))
                {
                    Assert(false, "");
                }
            }

            Code(m_ib);
        }

        //! Speichert ein XMM-Register in den Speicher
        private void CodeStoreXMM(TypeClass tc, Register RegBase, Register RegIndex, int nOffset, Register RegSrc, int nScale)
        {
            // Mirror of CodeLoadXMM with opcode 0F 11, which stores the register to memory.
            Assert(RegSrc.IsXMMReg && Adapter.IsReal(tc), "XMM register expected");

            // byOpCode is one byte SSE2 prefix 
            byte byOpCode = 0xFF;
            if (tc == TypeClass.T_REAL)
            {
                byOpCode = 0xF3;
            }
            else if (tc == TypeClass.T_LREAL)
            {
                byOpCode = 0xF2;
            }
            else
            {
                Assert(false, "Real type exprected");
            }

            m_ib.Init();
            if (m_codeGen.bVersionGreaterEqualV351430)
            {
                m_ib.AddByte(byOpCode);
                if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, RegSrc.NeedsREX, RegSrc.NumMod8, nScale, false, new byte[] { 0x0F, 0x11 }))
                {
                    Assert(false, "");
                }
            }
            else
            {
                m_ib.AddByte(byOpCode);
                if (!m_ib.AddModRegRm(false, RegBase, RegIndex, nOffset, false, RegSrc.Num, nScale, false, new byte[] { 0x0F, 0x11 }))
                {
                    Assert(false, "");
                }
            }

            Code(m_ib);
        }

        //! Springe zu bestimmtem Label
        public void CodeJump(string stLabel)
        {
            // The jump is stored as an entry whose distance is resolved later; UseLabel registers
            // the target name with the code object.
            AppendEntry(new JumpInstructionEntry(Condition.ALWAYS));
            m_code.UseLabel(stLabel);

            // Every jump, label and call drops the cached R11 area, so the next access to a
            // non-first data area reloads R11.
            InvalidateFloatingArea();
        }

        //! Springe zu bestimmtem Label: Bedingung
        public void CodeJump(Operator op, bool bSigned, string stLabel)
        {
            // Only the condition code is chosen here. The flags must already have been set by a
            // preceding compare.
            Condition condition = TranslateCondition(op, bSigned);

            AppendEntry(new JumpInstructionEntry(condition));
            m_code.UseLabel(stLabel);

            InvalidateFloatingArea();
        }

        //! Springe zu bestimmtem Label: Bedingung (FPU)
        public void CodeJump(Condition condition, string stLabel)
        {
            AppendEntry(new JumpInstructionEntry(condition));
            m_code.UseLabel(stLabel);

            InvalidateFloatingArea();
        }

        //! Springe zu bestimmtem Label: Registerbedingung
        public void CodeJump(Operator op, TypeClass tc, Register Reg0, Register Reg1, string stLabel)
        {
            if (Adapter.IsString(tc))
            {
                // Strings are compared by the character loop; the jump then tests the flags it
                // leaves behind.
                CodeStringCompare(Reg0, Reg1, tc);
            }
            else
            {
                // ASSIGN here means the plain integer cmp; a real compare takes the operator, which
                // picks the NaN-safe form for equality. The jump follows the condition code.
                CodeCompareRegs(Reg0.IsXMMReg ? op : Operator.ASSIGN, Reg0, Reg1, tc);
            }

            // comiss and ucomiss set CF and ZF like an unsigned integer compare, so SSE2 real
            // comparisons use the unsigned condition codes.
            bool bSigned = Adapter.IsSigned(tc);
            if (Adapter.IsReal(tc) && bSSE2)
            {
                bSigned = false;
            }
            Condition condition = TranslateCondition(op, bSigned);

            AppendEntry(new JumpInstructionEntry(condition));
            m_code.UseLabel(stLabel);

            InvalidateFloatingArea();
        }

        //! Springe zu bestimmtem Label: Immediateoperand
        public void CodeJump(Operator op, TypeClass tc, Register Reg, uint uiImmediate, string stLabel)
        {
            // The immediate is compared at the width of tc; signedness of tc decides between the
            // signed and unsigned conditions.
            CodeCompareConst(Reg, tc, uiImmediate);
            Condition condition = TranslateCondition(op, Adapter.IsSigned(tc));

            AppendEntry(new JumpInstructionEntry(condition));
            m_code.UseLabel(stLabel);

            InvalidateFloatingArea();
        }

        //! Definierung eines Labels.
        public string DefineLabel(string stLabel)
        {
            // Code at a label can be reached from jumps taken with any R11 content, so the cached
            // area is dropped.
            InvalidateFloatingArea();
            return m_code.DefineLabel(stLabel);
        }

        //! Erzeugt eine JumpTable
        /*!
            cmp  reg, ...       ;vergleiche reg mit Dimension der JT
            jg END
            call                ;Adresse der JT ermitteln
            JT
            pop adr
            mov idx, [adr + reg*4]
            add adr, idx
            jmp adr
            END:
        */
        public void CodeJumpTable(Register RegSwitch, JumpTable jt)
        {
            // Sequence: rebase the switch value, bounds check, get the table address with
            // call/pop, load a 4-byte offset, add it to the table address and jump.
            TypeClass tc = jt.TypeClass;

            string stEnd = Adapter.MakeUniqueLabel("END_JT");

            Register RegSwitchLen = RegSwitch;
            Register RegAdr = AllocateRegister(false);

            // For a non-zero start the value is rebased in a separate register, so RegSwitch keeps
            // its value for the caller.
            if (jt.Start != 0)
            {
                RegSwitchLen = AllocateRegister(false);
                CodeMove(RegSwitch, RegSwitchLen, tc);
                CodeOperatorConst(Operator.MINUS, tc, RegSwitchLen, jt.Start);
            }

            TypeClass tcComp = TypeClass.T_DWORD;
            if (Adapter.IsLInteger(tc))
            {
                tcComp = TypeClass.T_LWORD;
            }
            // tcComp is an unsigned type, so values below the start wrap to large numbers and also
            // leave through END. With start 10 and length 5, the value 8 becomes 0xFFFFFFFE, which
            // is greater than 4, so it jumps to END. The value 12 becomes 2 and selects entry 2.
            CodeJump(Operator.GT, tcComp, RegSwitchLen, jt.Length - 1, stEnd);

            //Load relative address of the JumpTable
            m_ib.Init();
            // call over the table with its size as displacement pushes the table's start address,
            // which the pop below retrieves.
            m_ib.AddByte(0xE8);
            m_ib.AddUInt(jt.CodeSize);
            Code(m_ib);
            RecordCodeGenStack(8);
            AppendEntry(jt);
            // The table's entries refer to labels, so they are registered for resolution together
            // with the code.
            jt.UseLabels(m_code);

            CodePop(RegAdr);

            Register RegAdrIndex = AllocateRegister(false);
            // Each entry is a 4-byte offset at [table + index*4], relative to the table start, so
            // it is added to RegAdr below.
            CodeLoad(TypeClass.T_DWORD, RegAdr, RegSwitchLen, 0, RegAdrIndex, 4);
            //Addiere relative Adresse
            CodeOperator(Operator.PLUS, TypeClass.T_LWORD, RegAdr, RegAdrIndex);
            FreeRegister(RegAdrIndex);

            //SpringeAdr:
            m_ib.Init();
            if (RegAdr.NeedsREX)
            {
                m_ib.AddByte(byREXB_rm);
            }
            // FF /4 with ModRM 11 100 reg is `jmp reg`; REX.B is added for R8–R15.
            m_ib.AddByte(0xFF);
            m_ib.AddByte((byte)(0xE0 | RegAdr.Num));
            Code(m_ib);

            DefineLabel(stEnd);
            FreeRegister(RegAdr);
            // Only a register allocated for the rebased value is freed; RegSwitch stays owned by
            // the caller.
            if (RegSwitchLen != RegSwitch)
            {
                FreeRegister(RegSwitchLen);
            }
        }

        //! Vergleiche ein Register mit einer Immediate
        public void CodeCompareConst(Register Reg, TypeClass tc, uint ui)
        {
            // REX.W for 64-bit types and REX.B for R8–R15; without either bit no REX byte is
            // written.
            byte byRex = 0;
            if (Adapter.IsLInteger(tc))
            {
                byRex = byREXW_OperandSize; //REX.W
            }
            if (Reg.NeedsREX)
            {
                byRex |= byREXB_rm; //64 Operanden
            }

            m_ib.Init();
            if (byRex != 0)
            {
                m_ib.AddByte(byRex);
            }

            // RAX has the short `cmp eax/rax, imm32` form 3D, used only when the value does not
            // fit the 8-bit form.
            bool bOptimized = Reg.Name == Registername.RAX;
            bool bFitsIn8BitsSigned = Helper.FitsIn8BitsSigned(ui);
            // 83 /7 ib takes a sign-extended byte and 81 /7 id a 32-bit immediate. For example,
            // 100 compared with ECX encodes as 83 F9 64. In 64-bit compares the CPU sign-extends
            // the imm32, so values of 0x80000000 and above are compared as negative 64-bit
            // numbers.
            if (bFitsIn8BitsSigned || !bOptimized)
            {
                if (bFitsIn8BitsSigned)
                {
                    m_ib.AddByte(0x83);
                }
                else
                {
                    m_ib.AddByte(0x81);
                }

                m_ib.AddByte((byte)(0xF8 | Reg.Num));

                if (bFitsIn8BitsSigned)
                {
                    m_ib.AddByte((byte)ui);
                }
                else
                {
                    m_ib.AddUInt(ui);
                }
            }
            else
            {
                m_ib.AddByte(0x3D);
                m_ib.AddUInt(ui);
            }

            Code(m_ib);
        }

        //! Vergleiche zwei Register
        /*!
            Byte0 |	Byte1					|	Byte2
                REX	|	Opcode	|	d,w			|	mod | reg | rm (Byte2)
        */
        private void CodeCompareRegs(Operator op, Register Reg1, Register Reg2, TypeClass tc)
        {
            // XMM operands produce a float compare: ucomis (0F 2E) or comis (0F 2F), with 66
            // selecting the double-precision form.
            if (Reg1.IsXMMReg)
            {
                Assert(Adapter.IsReal(tc) && Reg2.IsXMMReg, "Invalid register usage");

                //Gleichheitsvergleiche ungeordnet (ucomis) durchführen
                bool invertNaN = false;
                // From V35700 the caller must pass the real comparison operator, and equality
                // operators take the unordered form. That form sets PF for NaN, which CodeSetcc
                // handles.
                if (m_codeGen.bVersionGreaterEqualV35700)
                {
                    Assert(op != Operator.ASSIGN, "Invalid operator");
                    if (op == Operator.EQ ||
                        op == Operator.NE ||
                        op == Operator.EQUAL ||
                        op == Operator.NOT_EQUAL)
                    {
                        invertNaN = true;
                    }
                }

                if (m_codeGen.bVersionGreaterEqualV351430)
                {
                    // Newer versions let AddREXEncodedNoMem add a REX byte for XMM8–XMM15; a
                    // prefix of 0 stands for "no prefix" in the REAL case.
                    byte opcodeGEQ = invertNaN ? (byte)0x2E : (byte)0x2F;
                    byte prefix = (byte)(tc == TypeClass.T_LREAL ? 0x66 : 0x00);
                    m_ib.Init();
                    m_ib.AddREXEncodedNoMem(true, prefix, opcodeGEQ, Reg1, Reg2);
                    Code(m_ib);
                }
                else
                {
                    // Older encoding puts Reg1 in the reg field and Reg2 in the r/m field of a
                    // register-to-register ModRM.
                    byte mod = (byte)(0xC0 | (Reg1.Num << 3) | Reg2.Num);

                    if (tc == TypeClass.T_REAL) //Single precision
                    {
                        if (invertNaN)
                        {
                            Code(new byte[] { 0x0F, 0x2E, mod });
                        }
                        else
                        {
                            Code(new byte[] { 0x0F, 0x2F, mod });
                        }
                    }
                    else
                    {
                        if (invertNaN)
                        {
                            Code(new byte[] { 0x66, 0x0F, 0x2E, mod });
                        }
                        else
                        {
                            Code(new byte[] { 0x66, 0x0F, 0x2F, mod });
                        }
                    }
                }
            }
            else
            {
                // Integer compares accept only ASSIGN; the actual condition is applied by the
                // following jump or setcc.
                Assert(op == Operator.ASSIGN, "Invalid operator");

                byte byRex = 0;
                if (Adapter.IsLInteger(tc))
                {
                    byRex = byREXW_OperandSize; //REX.W
                }
                if (Reg1.NeedsREX)
                {
                    byRex |= byREXR_reg; //64bit Operand
                }
                if (Reg2.NeedsREX)
                {
                    byRex |= byREXB_rm; // 64bit
                }

                m_ib.Init();
                if (byRex != 0)
                {
                    m_ib.AddByte(byRex);
                }

                // cmp r, r/m (3B) computes Reg1 - Reg2, so a following "less than" means Reg1 <
                // Reg2. Reg1 in the reg field needs REX.R, and Reg2 in r/m needs REX.B.
                byte mod = (byte)((Reg1.Num << 3) | (Reg2.Num));
                m_ib.AddBytes(new byte[] { 0x3B, (byte)(0xC0 + mod) });

                Code(m_ib);
            }
        }

        //! Bitzugriff auf Speicher: Lesen, Schreiben, Setzen, Rücksetzen
        public void CodeBitAccess(Register RegSrc, Register RegDest, Access access, int nBitNr)
        {
            // Bit numbers 0..63 address one qword at the address in RegDest, or in RegSrc for
            // reads.
            Assert(nBitNr >= 0 && nBitNr < 64, "Invalid bit access");
            switch (access)
            {
                case Access.READ:
                    CodeReadBit(RegSrc, RegDest, (byte)nBitNr);
                    break;

                case Access.WRITE:
                case Access.SET:
                case Access.RESET:
                    string label = Adapter.MakeUniqueLabel("SR_END");
                    // For the write variants RegSrc holds the condition value: OR with itself sets
                    // ZF when it is zero, and the jump skips the write.
                    CodeOperator(Operator.BITOR, TypeClass.T_DWORD, RegSrc, RegSrc);
                    CodeJump(Operator.EQ, false, label);
                    switch (access)
                    {
                        case Access.SET:
                            // SET changes the bit only when the value is non-zero, and RESET
                            // clears it only then; a zero value leaves memory untouched.
                            CodeWriteBit(RegDest, (byte)nBitNr, true);
                            DefineLabel(label);
                            break;

                        case Access.RESET:
                            CodeWriteBit(RegDest, (byte)nBitNr, false);
                            DefineLabel(label);
                            break;

                        case Access.WRITE:
                            // WRITE copies the value into the bit: non-zero sets it and jumps over
                            // the clear, while zero falls through to the clear.
                            CodeWriteBit(RegDest, (byte)nBitNr, true);
                            string label2 = Adapter.MakeUniqueLabel("WRITE_END");
                            CodeJump(label2);
                            DefineLabel(label);
                            CodeWriteBit(RegDest, (byte)nBitNr, false);
                            DefineLabel(label2);
                            break;
                    }
                    break;

                default:
                    Assert(false, "Unknown bit access");
                    break;
            }
        }

        //! Liest ein Bit aus dem Speicher in ein Register
        private void CodeReadBit(Register RegAdr, Register RegDest, byte byBitNr)
        {
            //clc
            Code(new byte[] { 0xF8 });

            // bt [adr], bitnr
            m_ib.Init();
            // bt dword [adr], imm (0F BA /4 ib) sees 32 bits, so bits 32–63 are read from the
            // dword at offset 4. Bit 40, for example, becomes bit 8 of [adr+4].
            if (byBitNr < 32)
            {
                m_ib.AddModRegRm(true, RegAdr, null, 0, false, 4, -1, false, new byte[] { 0xBA });
                m_ib.AddByte(byBitNr);
            }
            else
            {
                m_ib.AddModRegRm(true, RegAdr, null, 4, false, 4, -1, false, new byte[] { 0xBA });
                m_ib.AddByte((byte)(byBitNr - 32));
            }
            Code(m_ib);

            //setc RegDest
            CodeSetcc(Condition.LT_UNSIGNED, RegDest);
        }

        //! Setzt oder löscht ein Bit im Speicher
        public void CodeWriteBit(Register RegAdr, byte byBitNr, bool bSet)
        {
            // lock bts (/5) or lock btr (/6) changes the bit atomically, using the same dword
            // split as CodeReadBit.
            m_ib.Init();
            m_ib.AddBytes(new byte[] { 0xF0 });
            if (byBitNr < 32)
            {
                if (bSet)
                {
                    m_ib.AddModRegRm(true, RegAdr, null, 0, false, 5, -1, false, new byte[] { 0xBA });
                }
                else
                {
                    m_ib.AddModRegRm(true, RegAdr, null, 0, false, 6, -1, false, new byte[] { 0xBA });
                }
                m_ib.AddByte(byBitNr);
            }
            else
            {
                if (bSet)
                {
                    m_ib.AddModRegRm(true, RegAdr, null, 4, false, 5, -1, false, new byte[] { 0xBA });
                }
                else
                {
                    m_ib.AddModRegRm(true, RegAdr, null, 4, false, 6, -1, false, new byte[] { 0xBA });
                }
                m_ib.AddByte((byte)(byBitNr - 32));
            }
            Code(m_ib);
        }

        //! Sichert alle relevanten Register vor dem Aufruf
        /*!
            Der Stack muss 16-Byte aligned sein, daher bei ungerader Anzahl
            von Registern ein weiteres sichern.
        */
        public List<Register> PrepareCall(bool bExternal)
        {
            // External calls save registers inside CodeCall instead, so nothing is pushed here,
            // and the null result makes FinishCall do nothing.
            if (bExternal)
            {
                return null;
            }

            List<Register> alRegsToPop = null;

            foreach (Register reg in RegMan.GPRegisters)
            {
                // Only registers currently holding a value and not preserved by the callee under
                // the active convention are pushed.
                if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
                {
                    CodePush(reg);
                    if (alRegsToPop == null)
                    {
                        alRegsToPop = new List<Register>();
                    }
                    alRegsToPop.Add(reg);
                }
            }

            // Each push is 8 bytes, so an odd count pushes the first register once more to keep
            // RSP a multiple of 16 away from where it was.
            if (alRegsToPop != null && (alRegsToPop.Count % 2) != 0)
            {
                Register reg = alRegsToPop[0]; //einfach erstes nehmen
                CodePush(reg);
            }

            return alRegsToPop;
        }

        //! Nach einem Call müssen alle gesichert Register wiederhergestellt werden
        public void FinishCall(List<Register> alRegsToPop)
        {
            // Null comes from PrepareCall for external calls or when no register needed saving.
            if (alRegsToPop == null) //externer Aufruf
            {
                return;
            }

            //Stack muss 16-Byte aligned sein, SP ändern
            if ((alRegsToPop.Count % 2) != 0)
            {
                // Removes the extra copy pushed for alignment first. With RAX, RCX, R8 the pushes
                // are RAX, RCX, R8, RAX, and the pops are RAX, R8, RCX, RAX.
                Register reg = alRegsToPop[0];
                CodePop(reg);
            }

            for (int i = alRegsToPop.Count - 1; i >= 0; i--)
            {
                CodePop(alRegsToPop[i]);
            }
        }

        /// <summary>
        /// Generate call or ext-call instructions
        /// </summary>
        /// <param name="RegCallTarget">Register containing the address of the targeted method</param>
        /// <param name="bExternal">Is the target external</param>
        /// <param name="bGenerateExceptionInfo">Save frame pointer and stack marker to stack</param>
        public void CodeCall(Register RegCallTarget, bool bExternal, bool bGenerateExceptionInfo)
        {
            // reg holds the call target when it had to be moved out of the first parameter
            // register, and is freed at the end.
            Register reg = null;
            bool bRegFirstParam = false;
            // 32 bytes of home area are reserved below everything pushed for an external call, as
            // the Windows x64 convention requires of callers.
            uint nStack = 32;
            int nPushed = 0;
            int nExceptionInfoSize = 0;
            if (bExternal)
            {
                // External callees receive the current RSP in the first parameter register, taken
                // before the saves below. If the target itself sits in that register, it is first
                // moved to a fresh register.
                if (RegCallTarget.Name == R_FIRST_PARAM.Name)
                {
                    //Verhindern, dass R_FIRST_PARAM das Sprungziel überschreibt
                    reg = AllocateRegister(false);
                    CodeMove(RegCallTarget, reg, TypeClass.T_LWORD);
                    CodeMove(StackPointer, R_FIRST_PARAM, TypeClass.T_LWORD);
                    RegCallTarget = reg;
                }
                else if (R_FIRST_PARAM.Usage > 0)
                {
                    //Parameter vor Überschreiben retten
                    Register regParam = AllocateRegister(false);
                    // A value still held in the first parameter register is copied out and pushed,
                    // so it survives being replaced by RSP. It is popped back after the call.
                    CodeMove(R_FIRST_PARAM, regParam, TypeClass.T_LWORD);
                    CodeMove(StackPointer, R_FIRST_PARAM, TypeClass.T_LWORD);
                    CodePush(regParam);
                    nPushed++;
                    FreeRegister(regParam);
                    bRegFirstParam = true;
                }
                else
                {
                    CodeMove(StackPointer, R_FIRST_PARAM, TypeClass.T_LWORD);

                    // From V35600 the register is marked EverUsed, so the epilog saves and
                    // restores it for the caller.
                    if (m_codeGen.bVersionGreaterEqualV35600)
                    {
                        R_FIRST_PARAM.EverUsed = true;
                    }
                }

                //Liste der zu sichernden Register sammeln
                m_alRegsTemp.Clear();
                // Collects the caller-saved registers in use. The first parameter register and the
                // moved target are left out, and from V35800 so is the call target register
                // itself.
                foreach (Register r in RegMan.GPRegisters)
                {
                    if (r != R_FIRST_PARAM && r != reg)
                    {
                        if (r != RegCallTarget || !m_codeGen.bVersionGreaterEqualV35800)
                        {
                            if (r.Usage > 0 && !IsCalleeSavedRegister(r))
                            {
                                m_alRegsTemp.Add(r);
                            }
                        }
                    }
                }
                // IsCalleeSavedRegister always accepts RBP and RBX, so of these three only RSI can
                // be added, and only under System V.
                if (!IsCalleeSavedRegister(R_FP))
                {
                    m_alRegsTemp.Add(R_FP);
                }
                if (!IsCalleeSavedRegister(R_GP_FIX))
                {
                    m_alRegsTemp.Add(R_GP_FIX);
                }
                if (!IsCalleeSavedRegister(R_IP))
                {
                    m_alRegsTemp.Add(R_IP);
                }
                //Sichern
                foreach (Register r in m_alRegsTemp)
                {
                    CodePush(r);
                }
                // nPushed counts 8-byte pushes, for the alignment decision below.
                nPushed += m_alRegsTemp.Count;

                if (bGenerateExceptionInfo)
                {
                    if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
                    {
                        //PUSH RBP
                        CodePush(R_FP);
                        R_FIRST_PARAM.Allocate();
                        //MOV REG, STACKMARKER64
                        Register regHelp = AllocateRegister(false);
                        CodeLoadConstant(CodegeneratorConstants.STACKMARKER64, regHelp, TypeClass.T_LWORD);
                        //PUSH REG
                        CodePush(regHelp);
                        //MOV REG, 0
                        CodeLoadConstant(0, regHelp, TypeClass.T_LWORD);
                        // The helper register is zeroed before it is freed, so the marker value is
                        // not left in a register.
                        FreeRegister(regHelp);
                        nPushed += 2;
                        // Both pushes stay on the stack during the call and are released together
                        // with the home area by the add below.
                        nExceptionInfoSize = 16;
                        R_FIRST_PARAM.Deallocate();
                    }
                    else
                    {
                        //PUSH RBP
                        CodePush(R_FP);
                        //MOV RBP, STACKMARKER64
                        CodeLoadConstant(CodegeneratorConstants.STACKMARKER64, R_FP, TypeClass.T_LWORD);
                        //PUSH RBP
                        CodePush(R_FP);
                        // Older versions use RBP itself to carry the marker. It is left 0 during
                        // the call and restored by the explicit pop after the add.
                        nPushed += 2;
                        //MOV RBP, 0
                        CodeLoadConstant(0, R_FP, TypeClass.T_LWORD);
                        // Only the marker slot is added to the size freed by the add. The first
                        // pushed RBP is removed by the pop that restores it.
                        nExceptionInfoSize = 8;
                    }
                }

                //Stack muss 16-Byte aligned sein
                if (nPushed > 0 && nPushed % 2 != 0)
                {
                    // An odd number of pushes leaves RSP 8 bytes off, so 8 bytes are added to the
                    // reservation. With three pushes, `sub rsp, 40` is emitted.
                    nStack += 8;
                }

                //Shadow-Bereich für den externen Aufruf
                CodeOperatorConst(Operator.MINUS, TypeClass.T_LWORD, StackPointer, nStack);
            }

            // Internal calls reach this point directly; their register saving is done by
            // PrepareCall and FinishCall.
            CodeCall(RegCallTarget);

            if (!bExternal || !IsCalleeSavedRegister(R_GP_FLOATING))
            {
                // R11 is not in the callee-saved set, so this condition holds for both internal
                // and external calls.
                InvalidateFloatingArea();
            }

            if (bExternal)
            {
                uint uiFreeSize = nStack;
                if (bGenerateExceptionInfo)
                {
                    uiFreeSize += (uint)nExceptionInfoSize;
                    // Each push already counted +8; this subtracts the part freed by the add
                    // instead of by pops.
                    RecordCodeGenStack(-nExceptionInfoSize);
                }
                CodeOperatorConst(Operator.PLUS, TypeClass.T_LWORD, StackPointer, uiFreeSize);
                if (bGenerateExceptionInfo && !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
                {
                    CodePop(R_FP);
                }

                // Restores in reverse order of the saves; then the first parameter value saved
                // before the switch to RSP comes back.
                for (int i = m_alRegsTemp.Count - 1; i >= 0; i--)
                {
                    CodePop(m_alRegsTemp[i]);
                }
                if (bRegFirstParam)
                {
                    //gesicherten Parameter wiederherstellen
                    CodePop(R_FIRST_PARAM);
                }
            }

            if (reg != null)
            {
                FreeRegister(reg);
            }
        }

        //! Generiert einen CALL REG
        public void CodeCall(Register RegCallTarget)
        {
            // A call may change R11, so the cached data area is dropped before the call is
            // emitted.
            InvalidateFloatingArea();

            m_ib.Init();
            // FF /2 with ModRM 11 010 reg is `call reg`; with RAX it encodes as 48 FF D0 and with
            // R10 as 49 FF D2.
            byte by = byREXW_OperandSize; //0100 1000 = 48
            if (RegCallTarget.NeedsREX)
            {
                by |= byREXB_rm;
            }
            m_ib.AddBytes(new byte[] { by, 0xFF, (byte)(0xD0 | RegCallTarget.Num) });

            Code(m_ib);
        }

        //! Merkt Stack zur Allokierung vor; er wird vor dem nächsten Befehl allokiert
        public void CodeAllocateStack(int nSize)
        {
            // Zero requests are ignored; other sizes are rounded up to 16, so a request of 20
            // reserves 32.
            if (nSize == 0)
            {
                return;
            }

            if (nSize % 16 != 0)
            {
                nSize = ((nSize + 15) / 16) * 16;
            }

            m_nStack += nSize;

            // Only remembered. AppendEntry emits the allocation before the next instruction, so
            // allocations requested back to back become one `sub rsp`.
            m_nStackToAllocate += nSize;
        }

        //! Allokiert Stack, bei großen Frames seitenweise mit Zugriff auf jede Seite
        private void DoCodeAllocateStack(int iSizeStackFrame)
        {
            // Called only from AppendEntry, with the accumulated size of deferred requests.
            if (iSizeStackFrame == 0)
            {
                return;
            }

            // Page size for probing: 8192 before V35500 and 4096 from V35500.
            uint iPageSize = 8192;
            if (m_codeGen.bVersionGreaterEqualV35500)
            {
                iPageSize = 4096;
            }

            // Large frames with Windows stack allocation are probed page by page; every other
            // frame is a single `sub rsp`.
            if (iSizeStackFrame >= (int)iPageSize && m_bWindowsStackAllocation)
            {
                int nOffset = 0;

                bool bRAX = false;
                // RAX and RCX are used as counter and pointer. They are pushed when in use, and
                // from V35700 always.
                if (R_RAX.Usage > 0 || m_codeGen.bVersionGreaterEqualV35700)
                {
                    CodePush(R_RAX); // 50
                    nOffset += 8;
                    bRAX = true;
                }

                bool bRCX = false;
                if (R_RCX.Usage > 0 || m_codeGen.bVersionGreaterEqualV35700)
                {
                    CodePush(R_RCX); // 51
                    nOffset += 8;
                    bRCX = true;
                }

                // RAX counts the remaining bytes. RCX starts at the RSP value before the two
                // pushes, because nOffset skips them.
                CodeLoadConstant((ulong)iSizeStackFrame, R_RAX, TypeClass.T_LINT);
                CodeCompareConst(R_RAX, TypeClass.T_LWORD, iPageSize);
                CodeLoadAddress(StackPointer, null, nOffset, R_RCX, -1);
                string labelStart = Adapter.MakeUniqueLabel("__stackallocStart__");
                string labelEnd = Adapter.MakeUniqueLabel("__stackallocEnd__");

                // Frames smaller than one page skip the loop. The unsigned compare is done at
                // LWORD width.
                CodeJump(Operator.LT, false, labelEnd);

                DefineLabel(labelStart);
                // Each round moves RCX down one page, reduces the count and touches the page with
                // `test [rcx], eax`. For 10000 bytes with 4096-byte pages, the loop touches
                // top-4096 and top-8192, then exits with 1808 bytes left.
                CodeOperatorConst(Operator.MINUS, TypeClass.T_LINT, R_RCX, iPageSize);
                CodeOperatorConst(Operator.MINUS, TypeClass.T_LINT, R_RAX, iPageSize);
                //test [rcx], eax
                Code(new byte[] { 0x85, 0x01 });

                CodeCompareConst(R_RAX, TypeClass.T_LINT, iPageSize);
                CodeJump(Operator.GE, false, labelStart);
                DefineLabel(labelEnd);
                // RCX moves down by the remaining bytes to the final stack top (top-10000 in the
                // example), which is also touched.
                CodeOperator(Operator.MINUS, TypeClass.T_LINT, R_RCX, R_RAX);
                // RAX keeps the RSP that points at the pushed RCX and RAX, because RSP is then
                // switched to the new top.
                CodeMove(R_SP, R_RAX, TypeClass.T_LWORD);
                Code(new byte[] { 0x85, 0x01 });
                CodeMove(R_RCX, R_SP, TypeClass.T_LWORD);

                //gesicherte Register vom alten Stack wiederherstellen
                if (bRCX)
                {
                    // The saved values are read back from the old stack through RAX. RCX comes
                    // first, since RAX is the base address.
                    CodeLoad(TypeClass.T_LWORD, R_RAX, null, 0, R_RCX, -1);
                }
                if (bRAX)
                {
                    CodeLoad(TypeClass.T_LWORD, R_RAX, null, 8, R_RAX, -1);
                }

                // The two pushes are never popped; the new RSP already accounts for them, so they
                // leave the codegen count.
                RecordCodeGenStack(-nOffset);
            }
            else
            {
                CodeOperatorConst(Operator.MINUS, TypeClass.T_LINT, StackPointer, (uint)iSizeStackFrame);
            }
        }

        //! Freigeben von Speicher, der für Lokalen Variablen benötigt wurde
        public void CodeFreeStack(int nSize)
        {
            // Rounding mirrors CodeAllocateStack, so freeing the size that was allocated releases
            // exactly what was reserved.
            if (nSize == 0)
            {
                return;
            }

            if (nSize % 16 != 0)
            {
                nSize = ((nSize + 15) / 16) * 16;
            }

            // Unlike allocation this is emitted immediately, not deferred.
            CodeOperatorConst(Operator.PLUS, TypeClass.T_LINT, StackPointer, (uint)nSize);

            m_nStack -= nSize;
        }

        //! Kopiere einen Speicherbereich
        public void CodeMemcopy(Register RegSrc, Register RegDest, uint uiSize, TypeClass tc)
        {
            // rep movsb copies RCX bytes from [RSI] to [RDI], so RSI, RDI and RCX are all taken
            // over here.
            Assert(R_IP.Name == Registername.RSI, "Invalid register usage");
            if (m_bInFB)
            {
                // Inside function blocks RSI holds the instance pointer and is pushed and popped
                // around the copy.
                CodePush(R_IP);
            }
            // RSI is changed here, so the epilog includes it even outside function blocks.
            m_bInstancePointerUsed = true;
            //von RegSrc nach RSI
            CodeMove(RegSrc, R_IP, TypeClass.T_LWORD);

            // If the destination is already in RDI its address is pushed, because rep movsb
            // advances RDI. Otherwise RDI is marked used and loaded.
            if (RegDest.Name != Registername.RDI)
            {
                R_RDI.Use();
                CodeMove(RegDest, R_RDI, TypeClass.T_LWORD);
            }
            else
            {
                CodePush(R_RDI);
            }

            //Stringkopie
            if (tc == TypeClass.T_STRING)
            {
                // For strings one terminator less is copied and a terminator is written where RDI
                // ends. A STRING of size 81 copies 80 bytes and writes 0 at byte 80; WSTRING sizes
                // lose 2 bytes.
                uiSize--;
            }
            else if (tc == TypeClass.T_WSTRING)
            {
                uiSize -= 2;
            }

            // RCX is marked used only after RSI and RDI are loaded, so a source or destination in
            // RCX is read before the count overwrites it.
            R_RCX.Use();
            CodeLoadConstant(uiSize, R_RCX, TypeClass.T_DWORD);

            //rep movsb
            Code(new byte[] { 0xF3, 0xA4 });

            if (tc == TypeClass.T_STRING)
            {
                Code(new byte[] { 0xC6, 0x07, 0x00 });		//mov byte ptr [rdi],0
            }
            else if (tc == TypeClass.T_WSTRING)
            {
                Code(new byte[] { 0x66, 0xC7, 0x07, 0x00, 0x00 });	//mov word ptr [rdi],0
            }

            R_RCX.Free();
            if (RegDest.Name != Registername.RDI)
            {
                R_RDI.Free();
            }
            else
            {
                // Restores the destination address that rep movsb advanced.
                CodePop(R_RDI);
            }
            if (m_bInFB)
            {
                CodePop(R_IP);
            }
        }

        //! Liest den Zeitstempelzähler in ein Register
        public Register CodeGetLTick()
        {
            // rdtsc writes its result to EDX:EAX, so whichever of RAX and RDX is not the allocated
            // register is marked used for the sequence.
            Register reg = AllocateRegister(false);

            //rdtsc
            //shl rdx, 32
            //or rax, rdx
            if (reg.Name == Registername.RAX)
            {
                R_RDX.Use();
            }
            else if (reg.Name == Registername.RDX)
            {
                R_RAX.Use();
            }
            else
            {
                R_RAX.Use();
                R_RDX.Use();
            }

            Code(new byte[] { 0x0F, 0x31 });
            // The upper half is shifted into bits 32–63 of RDX and ORed into RAX, giving the
            // 64-bit counter in RAX.
            CodeOperatorConst(Operator.SHIFT_LEFT, TypeClass.T_ULINT, R_RDX, 32);
            CodeOperator(Operator.BITOR, TypeClass.T_ULINT, R_RAX, R_RDX);

            if (reg.Name == Registername.RAX)
            {
                R_RDX.Free();
                // If RAX was allocated, the result is already in place. If RDX was allocated, it
                // receives a copy; otherwise the value moves to the allocated register.
                return R_RAX;
            }
            if (reg.Name == Registername.RDX)
            {
                CodeMove(R_RAX, R_RDX, TypeClass.T_ULINT);
                R_RAX.Free();
                return R_RDX;
            }

            CodeMove(R_RAX, reg, TypeClass.T_ULINT);
            R_RDX.Free();
            R_RAX.Free();
            return reg;
        }

        //! Speicherbarriere
        public Register CodeMemoryBarrier()
        {
            // The register is allocated and returned to the caller, which owns it and must free
            // it; the fence itself does not write it.
            Register reg = AllocateRegister(false);
            Code(new byte[] { 0x0F, 0xAE, 0xF0 }); //mfence

            return reg;
        }

        //! Compare and swap (lock cmpxchg)
        public void CodeCompareAndSwap(TypeClass tc, Register RegAdr, Register RegNewValue)
        {
            // lock cmpxchg [adr], new (0F B1) compares RAX with the qword at RegAdr and stores the
            // new value if they match, so the expected value must be in RAX beforehand.
            m_ib.Init();
            m_ib.AddBytes(new byte[] { 0xF0 }); //LOCK Prefix
            m_ib.AddModRegRm(false, RegAdr, null, 0, RegNewValue.NeedsREX, RegNewValue.Num, -1, true, new byte[] { 0x0F, 0xB1 });
            Code(m_ib);
            // ZF from cmpxchg becomes 1 or 0 in RAX, replacing the expected value.
            CodeSetcc(Condition.EQ, R_RAX);
        }

        //! Generiert einen OP REG(S) REG(D).
        public void CodeOperator(Operator op, TypeClass tc, Register RegDest, Register Reg1)
        {
            // bLInteger adds REX.W to 64-bit integer encodings; bSigned chooses imul, idiv, sar
            // and sign re-extension.
            bool bLInteger = Adapter.IsLInteger(tc);
            bool bSigned = Adapter.IsSigned(tc);

            switch (op)
            {
                case Operator.TESTANDSET:
                    // TESTANDSET: the register is cleared, `lock bts word [RegDest], 0` copies the
                    // old bit into CF, and `adc reg, 0` (83 /2) turns CF into 0 or 1. The result
                    // then replaces the address in RegDest.
                    Register regReturn = AllocateRegister(false);
                    CodeClearRegister(regReturn, false);

                    //lock bts [RegDest], 0
                    m_ib.Init();
                    m_ib.AddBytes(new byte[] { 0xF0, 0x66 }); //LOCK prefix, word prefix
                    m_ib.AddModRegRm(true, RegDest, null, 0, false, 5, -1, false, new byte[] { 0xBA });
                    m_ib.AddByte(0);
                    Code(m_ib);

                    //adc regReturn, 0
                    byte opcode = 0x00;
                    if (regReturn.NeedsREX)
                    {
                        opcode = byREXB_rm;
                    }

                    m_ib.Init();
                    if (opcode != 0)
                    {
                        m_ib.AddByte(opcode);
                    }
                    m_ib.AddBytes(new byte[] { 0x83, (byte)(0xD0 + regReturn.Num), 0x00 });
                    Code(m_ib);

                    CodeMove(regReturn, RegDest, TypeClass.T_DWORD);
                    FreeRegister(regReturn);
                    return;

                case Operator.XADD:
                    // lock xadd [RegDest], Reg1 (0F C1) adds Reg1 to the dword in memory and
                    // leaves the old memory value in Reg1; only 4-byte types are accepted.
                    Assert(Adapter.GetTypeSize(tc) == 4, "Invalid data type for operator __XADD");
                    m_ib.Init();
                    m_ib.AddBytes(new byte[] { 0xF0 }); //LOCK prefix
                    m_ib.AddModRegRm(false, RegDest, null, 0, Reg1.NeedsREX, Reg1.Num, -1, false, new byte[] { 0x0F, 0xC1 });
                    Code(m_ib);
                    return;

                case Operator.PLUS:
                case Operator.MINUS:
                case Operator.BITAND:
                case Operator.AND:
                case Operator.BITOR:
                case Operator.OR:
                case Operator.BITXOR:
                case Operator.XOR:
                case Operator.PLUS_PTR:
                case Operator.MINUS_PTR:
                    // Two-register ALU forms put RegDest in the reg field (REX.R) and Reg1 in r/m
                    // (REX.B). For PLUS on RCX with RDX, byOpByte is (1<<3)|2 = 0x0A, giving 03
                    // CA.
                    byte byOpByte = (byte)((RegDest.Num << 3) | (Reg1.Num));

                    byte byRex = 0;
                    if (bLInteger)
                    {
                        byRex = byREXW_OperandSize; //REX.W
                    }
                    if (RegDest.NeedsREX)
                    {
                        byRex |= byREXR_reg; //64bit Operand
                    }
                    if (Reg1.NeedsREX)
                    {
                        byRex |= byREXB_rm; // 64bit
                    }

                    m_ib.Init();
                    if (byRex != 0)
                    {
                        m_ib.AddByte(byRex);
                    }

                    switch (op)
                    {
                        case Operator.PLUS: // op + reg
                        case Operator.PLUS_PTR:
                            // 03, 2B, 23, 0B and 33 are add, sub, and, or and xor in the `r, r/m`
                            // direction, so RegDest receives the result.
                            m_ib.AddBytes(new byte[] { 0x03, (byte)(0xC0 + byOpByte) });
                            Code(m_ib);
                            break;

                        case Operator.MINUS:// op - reg
                        case Operator.MINUS_PTR:
                            m_ib.AddBytes(new byte[] { 0x2B, (byte)(0xC0 + byOpByte) });
                            Code(m_ib);
                            break;

                        case Operator.BITAND: // op & reg
                        case Operator.AND:
                            m_ib.AddBytes(new byte[] { 0x23, (byte)(0xC0 + byOpByte) });
                            Code(m_ib);
                            break;

                        case Operator.BITOR: // op | reg
                        case Operator.OR:
                            m_ib.AddBytes(new byte[] { 0x0B, (byte)(0xC0 + byOpByte) });
                            Code(m_ib);
                            break;

                        case Operator.BITXOR: // op ^ reg
                        case Operator.XOR:
                            m_ib.AddBytes(new byte[] { 0x33, (byte)(0xC0 + byOpByte) });
                            Code(m_ib);
                            break;

                        default:
                            Assert(false, "Operator not defined");
                            break;
                    }
                    return;

                case Operator.MUL:
                case Operator.MUL_PTR:
                    // One-operand mul/imul (F7 /4, /5) multiply RAX by Reg1 and write RDX:RAX, so
                    // the left operand must be in RAX and only the low half is kept.
                    Assert(RegDest.Name == Registername.RAX, "Invalid register usage");

                    //RDX wird durch die Multiplikation überschrieben
                    bool bUsedRDX = false;
                    // RDX is marked used while the multiplication writes it, unless Reg1 itself is
                    // RDX.
                    if (Reg1 != R_RDX)
                    {
                        R_RDX.Use();
                        bUsedRDX = true;
                    }

                    byte byRexMul = 0x00;
                    if (bLInteger)
                    {
                        byRexMul = byREXW_OperandSize; //REX.W
                    }
                    if (Reg1.NeedsREX)
                    {
                        byRexMul |= byREXB_rm; // 64
                    }

                    m_ib.Init();
                    if (byRexMul != 0)
                    {
                        m_ib.AddByte(byRexMul);
                    }
                    m_ib.AddByte(0xF7);
                    if (bSigned)
                    {
                        m_ib.AddByte((byte)(0xE8 | Reg1.Num)); //imul
                    }
                    else
                    {
                        m_ib.AddByte((byte)(0xE0 | Reg1.Num)); //mul
                    }
                    Code(m_ib);

                    if (bUsedRDX)
                    {
                        R_RDX.Free();
                    }
                    return;

                case Operator.DIV:
                case Operator.MOD:
                case Operator.DIV_PTR:
                    // Division needs the dividend in RAX and writes RDX, so the divisor must not
                    // be RDX.
                    Assert(RegDest.Name == Registername.RAX, "Invalid register usage");
                    Assert(Reg1.Name != Registername.RDX, "Invalid register usage");

                    string stModLabel = null;
                    string stModEnd = null;
                    // MOD by zero yields 0: the divisor is compared with 0 and, if equal, RAX is
                    // cleared and the division is skipped.
                    if (op == Operator.MOD)
                    {
                        //Modulo 0 ergibt 0
                        stModLabel = Adapter.MakeUniqueLabel("__MOD_LABEL_");
                        CodeJump(Operator.NE, tc, Reg1, 0, stModLabel);
                        CodeClearRegister(RegDest, bLInteger);
                        stModEnd = Adapter.MakeUniqueLabel("__MOD_LABEL_END");
                        CodeJump(stModEnd);
                        DefineLabel(stModLabel);
                    }

                    R_RDX.Use();

                    byte by = 0x00;
                    if (bLInteger)
                    {
                        by = byREXW_OperandSize; //REX.W
                    }
                    if (Reg1.NeedsREX)
                    {
                        by |= byREXB_rm; // 64
                    }

                    // Signed: cdq, or cqo with REX.W (99), sign-extends RAX into RDX, then idiv
                    // (F7 /7). -7 MOD 3 gives quotient -2 and remainder -1, because x86 division
                    // truncates toward zero.
                    if (bSigned)
                    {
                        //vorzeichenrichtige Erweiterung
                        m_ib.Init();
                        if (bLInteger)
                        {
                            m_ib.AddByte(byREXW_OperandSize);
                        }
                        m_ib.AddByte(0x99);
                        Code(m_ib);

                        //idiv
                        m_ib.Init();
                        if (by != 0)
                        {
                            m_ib.AddByte(by);
                        }
                        m_ib.AddBytes(new byte[] { 0xF7, (byte)(0xF8 + Reg1.Num) });
                        Code(m_ib);
                    }
                    else
                    {
                        // Unsigned: RDX is zeroed, then div (F7 /6) divides RDX:RAX.
                        CodeClearRegister(R_RDX, bLInteger);

                        //div
                        m_ib.Init();
                        if (by != 0)
                        {
                            m_ib.AddByte(by);
                        }
                        m_ib.AddBytes(new byte[] { 0xF7, (byte)(0xF0 + Reg1.Num) });
                        Code(m_ib);
                    }

                    if (op == Operator.MOD)
                    {
                        // The quotient is in RAX and the remainder in RDX; MOD copies the
                        // remainder into RegDest.
                        CodeMove(R_RDX, RegDest, tc);
                    }
                    else if (RegDest != R_RAX)
                    {
                        CodeMove(R_RAX, RegDest, tc);
                    }

                    R_RDX.Free();
                    if (op == Operator.MOD)
                    {
                        DefineLabel(stModEnd);
                    }
                    return;

                case Operator.EQ:
                case Operator.NE:
                case Operator.GE:
                case Operator.GT:
                case Operator.LE:
                case Operator.LT:
                case Operator.LESS_THAN:
                case Operator.GREATER_THAN:
                case Operator.LESS_EQUAL:
                case Operator.GREATER_EQUAL:
                case Operator.EQUAL:
                case Operator.NOT_EQUAL:
                    // Comparisons only set flags; the condition is applied by a following jump or
                    // setcc.
                    if (tc == TypeClass.T_STRING || tc == TypeClass.T_WSTRING)
                    {
                        CodeStringCompare(RegDest, Reg1, tc);
                    }
                    else
                    {
                        CodeCompareRegs(Operator.ASSIGN, RegDest, Reg1, tc);
                    }
                    return;

                case Operator.MIN:
                case Operator.MAX:
                    // The string compare loop advances both pointers, so they are pushed and
                    // popped to keep the operands intact.
                    if (tc == TypeClass.T_STRING || tc == TypeClass.T_WSTRING)
                    {
                        CodePush(RegDest);
                        CodePush(Reg1);
                        CodeStringCompare(RegDest, Reg1, tc);
                        CodePop(Reg1);
                        CodePop(RegDest);
                    }
                    else
                    {
                        CodeCompareRegs(Operator.ASSIGN, RegDest, Reg1, tc);
                    }

                    string stEnd = Adapter.MakeUniqueLabel("__MinMax");
                    // RegDest is kept when already in the right relation, otherwise Reg1 replaces
                    // it. MIN with signed 3 and 7 takes the LT jump and keeps 3.
                    if (op == Operator.MIN)
                    {
                        CodeJump(Operator.LT, bSigned, stEnd);
                    }
                    else
                    {
                        CodeJump(Operator.GE, bSigned, stEnd);
                    }
                    // The move is at pointer width, so the whole register is copied whatever the
                    // operand type.
                    CodeMove(Reg1, RegDest, TypeClass.T_POINTER);
                    DefineLabel(stEnd);
                    return;

                case Operator.BITNOT:
                    byte byRexBoolNot = 0;
                    if (bLInteger) byRexBoolNot = byREXW_OperandSize; //REX.W
                    if (RegDest.NeedsREX) byRexBoolNot |= byREXB_rm; //64

                    m_ib.Init();
                    if (byRexBoolNot != 0) m_ib.AddByte(byRexBoolNot);
                    // not r/m (F7 /2) inverts all bits at the width selected by REX.W.
                    m_ib.AddBytes(new byte[] { 0xF7, (byte)(0xD0 + RegDest.Num) });
                    Code(m_ib);
                    return;

                case Operator.ABS:
                    //Berechnet den Absolutbetrag eines Integerregisters
                    CodeCompareConst(RegDest, tc, 0);
                    string stPositive = Adapter.MakeUniqueLabel("__Abs");
                    CodeJump(Operator.GE, bSigned, stPositive);
                    CodeNegateRegister(RegDest, bLInteger);
                    DefineLabel(stPositive);
                    return;

                case Operator.SHIFT_LEFT:
                case Operator.SHIFT_RIGHT:
                    //Registerbedingung:  immer CL als zweites Register
                    Assert(Reg1.Name == Registername.RCX, "Invalid operand register");

                    byte pre9 = 0;
                    if (bLInteger)
                    {
                        pre9 = byREXW_OperandSize;
                    }
                    if (RegDest.NeedsREX)
                    {
                        pre9 |= byREXB_rm;
                    }

                    m_ib.Init();
                    if (pre9 != 0)
                    {
                        m_ib.AddByte(pre9);
                    }
                    // D3 /4 is shl, /5 shr and /7 sar.
                    m_ib.AddByte(0xD3);

                    if (op == Operator.SHIFT_RIGHT)
                    {
                        if (bSigned)
                        {
                            m_ib.AddByte((byte)(0xF8 | RegDest.Num)); //sar
                        }
                        else
                        {
                            m_ib.AddByte((byte)(0xE8 | RegDest.Num)); //shr
                        }
                        Code(m_ib);
                    }
                    else if (op == Operator.SHIFT_LEFT)
                    {
                        m_ib.AddByte((byte)(0xE0 | RegDest.Num)); //shl
                        Code(m_ib);
                        // After shifting a signed value left, it is re-sign-extended from its type
                        // width. For SINT, 0x40 << 1 gives 0x80, which becomes -128 instead of
                        // leaving 128 in the register.
                        if (bSigned)
                        {
                            CodeExtend(RegDest, tc, true);
                        }
                    }
                    else
                    {
                        Assert(false, "");
                    }
                    return;

                case Operator.ROL:
                case Operator.ROR:
                    //Registerbedingung:  immer CL als zweites Register
                    Assert(Reg1.Name == Registername.RCX, "Invalid operand register");

                    //erweiterte Register über RDI rotieren
                    bool bUsedRDI = false;
                    Register regRotate = RegDest;
                    // Registers needing REX are rotated in RDI and copied back afterwards.
                    if (RegDest.NeedsREX)
                    {
                        R_RDI.Use();
                        CodeMove(RegDest, R_RDI, tc);
                        bUsedRDI = true;
                        regRotate = R_RDI;
                    }

                    // Rotation must happen at the type's own width: BYTE 0x81 rotated left by 1 is
                    // 0x03 with the 8-bit form D2, where a 32-bit rotate would give 0x102. WORD
                    // uses 66 D3, and other types use D3.
                    int nTypeSizeRotate = Adapter.GetTypeSize(tc);
                    bool bWordPrefixRotate = false;
                    if (nTypeSizeRotate == 2)
                    {
                        bWordPrefixRotate = true;
                    }
                    byte byOpCodeRotate = 0xD3;
                    if (nTypeSizeRotate == 1)
                    {
                        byOpCodeRotate = 0xD2;
                    }

                    m_ib.Init();
                    if (bWordPrefixRotate)
                    {
                        m_ib.AddByte(byWORDPREFIX);
                    }
                    byte byRexRotate = 0;
                    if (bLInteger)
                    {
                        byRexRotate = byREXW_OperandSize;
                    }
                    if (nTypeSizeRotate == 1 && regRotate.NeedsREXForByteAccess)
                    {
                        byRexRotate |= 0x40;
                    }
                    if (RegDest.NeedsREX)
                    {
                        byRexRotate |= byREXR_reg;
                    }
                    if (byRexRotate != 0)
                    {
                        m_ib.AddByte(byRexRotate);
                    }
                    m_ib.AddByte(byOpCodeRotate);

                    // ROR is /1 (C8|reg) and ROL is /0 (C0|reg) within the D2/D3 group.
                    if (op == Operator.ROR)
                    {
                        m_ib.AddByte((byte)(0xC8 | regRotate.Num));
                    }
                    else if (op == Operator.ROL)
                    {
                        m_ib.AddByte((byte)(0xC0 | regRotate.Num));
                    }
                    else
                    {
                        Assert(false, "");
                    }
                    Code(m_ib);

                    if (bUsedRDI)
                    {
                        CodeMove(R_RDI, RegDest, tc);
                        R_RDI.Free();
                    }
                    // Signed types are re-extended from their width, because the rotate leaves the
                    // upper register bits as they were.
                    if (bSigned)
                    {
                        CodeExtend(RegDest, tc, true);
                    }
                    return;
            }

            //unknown operator
            Assert(false, "Operator not defined");
        }

        //! Generiert einen OP IMMEDIATE REG.
        public void CodeOperatorConst(Operator op, TypeClass tcOperand, Register Reg, uint ui)
        {
            // RAX has short immediate forms for add, sub, and, or and xor; other registers use the
            // 83/81 group.
            bool bOptimized = Reg.Name == Registername.RAX;
            bool bLInteger = Adapter.IsLInteger(tcOperand);

            byte byREX = 0;
            if (bLInteger)
            {
                byREX = byREXW_OperandSize; //REX.W
            }
            if (Reg.NeedsREX)
            {
                byREX |= byREXB_rm; //64 Operanden
            }

            switch (op)
            {
                case Operator.PLUS:
                case Operator.MINUS:
                case Operator.BITAND:
                case Operator.AND:
                case Operator.BITOR:
                case Operator.OR:
                case Operator.BITXOR:
                case Operator.XOR:
                case Operator.PLUS_PTR:
                case Operator.MINUS_PTR:
                    // Logical and pointer operators use the same integer instructions, so they are
                    // mapped onto their base operator first.
                    if (op == Operator.AND)
                    {
                        op = Operator.BITAND;
                    }
                    else if (op == Operator.OR)
                    {
                        op = Operator.BITOR;
                    }
                    else if (op == Operator.XOR)
                    {
                        op = Operator.BITXOR;
                    }
                    else if (op == Operator.MINUS_PTR)
                    {
                        op = Operator.MINUS;
                    }
                    else if (op == Operator.PLUS_PTR)
                    {
                        op = Operator.PLUS;
                    }

                    m_ib.Init();
                    if (byREX != 0)
                    {
                        m_ib.AddByte(byREX);
                    }

                    bool bFitsIn8BitsSigned = Helper.FitsIn8BitsSigned(ui);
                    // 83 /n ib takes a sign-extended byte and 81 /n id a 32-bit immediate, with /n
                    // being 0 for add, 1 or, 4 and, 5 sub and 6 xor. For example, `add rsp, 40` at
                    // LWORD encodes as 48 83 C4 28.
                    if (bFitsIn8BitsSigned || !bOptimized)
                    {
                        if (bFitsIn8BitsSigned)
                        {
                            m_ib.AddByte(0x83);
                        }
                        else
                        {
                            m_ib.AddByte(0x81);
                        }

                        byte byOpReg = 0x00;
                        if (op == Operator.BITAND)
                        {
                            byOpReg = (byte)(0xE0 | Reg.Num);
                        }
                        else if (op == Operator.BITOR)
                        {
                            byOpReg = (byte)(0xC8 | Reg.Num);
                        }
                        else if (op == Operator.BITXOR)
                        {
                            byOpReg = (byte)(0xF0 | Reg.Num);
                        }
                        else if (op == Operator.MINUS)
                        {
                            byOpReg = (byte)(0xE8 | Reg.Num);
                        }
                        else if (op == Operator.PLUS)
                        {
                            byOpReg = (byte)(0xC0 | Reg.Num);
                        }
                        else
                        {
                            Assert(false, "");
                        }

                        m_ib.AddByte(byOpReg);

                        if (bFitsIn8BitsSigned)
                        {
                            m_ib.AddByte((byte)ui);
                        }
                        else
                        {
                            m_ib.AddUInt(ui);
                        }
                    }
                    else
                    {
                        //Kurzform für RAX
                        byte byOpCode = 0x00;
                        // Short RAX forms: 05 add, 0D or, 25 and, 2D sub, 35 xor, each with a
                        // 32-bit immediate.
                        if (op == Operator.BITAND)
                        {
                            byOpCode = 0x25;
                        }
                        else if (op == Operator.BITOR)
                        {
                            byOpCode = 0x0D;
                        }
                        else if (op == Operator.BITXOR)
                        {
                            byOpCode = 0x35;
                        }
                        else if (op == Operator.MINUS)
                        {
                            byOpCode = 0x2D;
                        }
                        else if (op == Operator.PLUS)
                        {
                            byOpCode = 0x05;
                        }
                        else
                        {
                            Assert(false, "");
                        }

                        m_ib.AddByte(byOpCode);
                        m_ib.AddUInt(ui);
                    }

                    Code(m_ib);
                    return;

                case Operator.EQ:
                case Operator.NE:
                case Operator.GE:
                case Operator.GT:
                case Operator.LE:
                case Operator.LT:
                case Operator.LESS_THAN:
                case Operator.GREATER_THAN:
                case Operator.LESS_EQUAL:
                case Operator.GREATER_EQUAL:
                case Operator.EQUAL:
                case Operator.NOT_EQUAL:
                    // Comparisons with an immediate only set flags, via CodeCompareConst.
                    CodeCompareConst(Reg, tcOperand, ui);
                    return;

                case Operator.SHIFT_LEFT:
                    m_ib.Init();
                    if (byREX != 0)
                    {
                        m_ib.AddByte(byREX);
                    }
                    // D1 /4 shifts by one and C1 /4 ib by an immediate. ui is truncated to a byte,
                    // and the CPU masks the count to 5 or 6 bits by operand size.
                    if (ui == 1)
                    {
                        m_ib.AddBytes(new byte[] { 0xD1, (byte)(0xE0 | Reg.Num) });
                    }
                    else
                    {
                        m_ib.AddBytes(new byte[] { 0xC1, (byte)(0xE0 | Reg.Num), (byte)ui });
                    }
                    Code(m_ib);

                    // Signed left shifts are re-extended from the type width, as in the
                    // register-count variant.
                    if (Adapter.IsSigned(tcOperand))
                    {
                        CodeExtend(Reg, tcOperand, true);
                    }
                    return;

                case Operator.SHIFT_RIGHT:
                    m_ib.Init();
                    if (byREX != 0)
                    {
                        m_ib.AddByte(byREX);
                    }

                    // Signed values shift right with sar (/7) to keep the sign; unsigned values
                    // with shr (/5).
                    if (Adapter.IsSigned(tcOperand))
                    {
                        if (ui == 1) //sar 1
                        {
                            m_ib.AddBytes(new byte[] { 0xD1, (byte)(0xF8 | Reg.Num) });
                        }
                        else //sar IMM
                        {
                            m_ib.AddBytes(new byte[] { 0xC1, (byte)(0xF8 | Reg.Num), (byte)ui });
                        }
                    }
                    else
                    {
                        if (ui == 1)
                        {
                            m_ib.AddBytes(new byte[] { 0xD1, (byte)(0xE8 | Reg.Num) });
                        }
                        else
                        {
                            m_ib.AddBytes(new byte[] { 0xC1, (byte)(0xE8 | Reg.Num), (byte)ui });
                        }
                    }
                    Code(m_ib);
                    return;

                case Operator.ROL:
                    {
                        // Byte rotates use D0/C0 and word rotates add the 66 prefix; this matters
                        // because rotated-out bits re-enter at the type's own top bit.
                        int nTypeSize = Adapter.GetTypeSize(tcOperand);
                        bool bWordPrefix = false;
                        if (nTypeSize == 2)
                        {
                            bWordPrefix = true;
                        }
                        byte byOpByte = (byte)(0xC0 | Reg.Num);
                        m_ib.Init();
                        if (ui == 1) //shift amount is 1
                        {
                            //D0 /0 ROL r/m8,1
                            //D1 /0 ROL r/m16,1
                            byte byOpCode = 0xD1;
                            if (nTypeSize == 1)
                            {
                                byOpCode = 0xD0;
                            }
                            // The word prefix comes before the REX byte; a bare REX 0x40 is only
                            // added for byte access to SIL, DIL, SPL or BPL.
                            if (bWordPrefix)
                            {
                                m_ib.AddByte(byWORDPREFIX);
                            }
                            else if (Reg.NeedsREXForByteAccess)
                            {
                                byREX |= 0x40;
                            }
                            if (byREX != 0)
                            {
                                m_ib.AddByte(byREX);
                            }
                            m_ib.AddBytes(new byte[] { byOpCode, byOpByte });
                        }
                        else
                        {
                            //C0 /0 ib ROL r/m8,imm8
                            //C1 /0 ib ROL r/m16,imm8
                            byte byOpCode = 0xC1;
                            if (nTypeSize == 1)
                            {
                                byOpCode = 0xC0;
                            }
                            if (bWordPrefix)
                            {
                                m_ib.AddByte(byWORDPREFIX);
                            }
                            else if (Reg.NeedsREXForByteAccess)
                            {
                                byREX |= 0x40;
                            }
                            if (byREX != 0)
                            {
                                m_ib.AddByte(byREX);
                            }
                            m_ib.AddBytes(new byte[] { byOpCode, byOpByte, (byte)ui });
                        }
                        Code(m_ib);

                        // Signed types are re-extended from their width after the rotate.
                        if (Adapter.IsSigned(tcOperand))
                        {
                            CodeExtend(Reg, tcOperand, true);
                        }
                        return;
                    }

                case Operator.ROR:
                    {
                        int nTypeSize = Adapter.GetTypeSize(tcOperand);
                        bool bWordPrefix = false;
                        if (nTypeSize == 2)
                        {
                            bWordPrefix = true;
                        }
                        // ROR uses /1 (C8|reg) in the same D0/D1/C0/C1 group.
                        byte byOpByte = (byte)(0xC8 | Reg.Num);
                        m_ib.Init();
                        if (ui == 1) //shift amount is 1
                        {
                            //D0 /1 ROR r/m8,1
                            //D1 /1 ROR r/m16,1
                            byte byOpCode = 0xD1;
                            if (nTypeSize == 1)
                            {
                                byOpCode = 0xD0;
                            }
                            if (bWordPrefix)
                            {
                                m_ib.AddByte(byWORDPREFIX);
                            }
                            else if (Reg.NeedsREXForByteAccess)
                            {
                                byREX |= 0x40;
                            }
                            if (byREX != 0)
                            {
                                m_ib.AddByte(byREX);
                            }
                            m_ib.AddBytes(new byte[] { byOpCode, byOpByte });
                        }
                        else
                        {
                            //C0 /1 ib ROR r/m8,imm8
                            //C1 /1 ib ROR r/m16,imm8
                            byte byOpCode = 0xC1;
                            if (nTypeSize == 1)
                            {
                                byOpCode = 0xC0;
                            }
                            if (bWordPrefix)
                            {
                                m_ib.AddByte(byWORDPREFIX);
                            }
                            else if (Reg.NeedsREXForByteAccess)
                            {
                                byREX |= 0x40;
                            }
                            if (byREX != 0)
                            {
                                m_ib.AddByte(byREX);
                            }
                            m_ib.AddBytes(new byte[] { byOpCode, byOpByte, (byte)ui });
                        }
                        Code(m_ib);

                        if (Adapter.IsSigned(tcOperand))
                        {
                            CodeExtend(Reg, tcOperand, true);
                        }
                        return;
                    }
            }

            //unknown operator
            Assert(false, "Operator not allowed");
        }

        //! Operation zwischen Register (bzw. FPU) und einer Variablen im globalen Datenbereich
        public void CodeRegMemOp(Operator op, TypeClass tc, Register RegDest, ushort usArea, int nOffset, bool bReverse)
        {
            // Operates on a variable in a global data area addressed through RBX or R11, with the
            // data pointer from GetGlobalDataPointer. Only 4- and 8-byte operands are supported.
            Assert((Adapter.GetTypeSize(tc) >= 4), "Invalid operand size");
            bool bUsed = false;
            bool bLInteger = Adapter.IsLInteger(tc);           // 64 Bit Integer
            bool bReal = Adapter.IsReal(tc);
            if (bReal)
            {
                // x87 forms take one operand from ST0, so no register is allowed for reals.
                Assert(RegDest == null, "Invalid register usage");
            }

            byte regByte = 0;

            if (!bReal)
            {
                regByte = RegDest.Num;
            }

            byte bytesec = 0x00;

            switch (op)
            {
                case Operator.PLUS:
                case Operator.PLUS_PTR:
                    if (tc == TypeClass.T_REAL)
                    {
                        // x87 memory arithmetic uses D8 for 32-bit and DC for 64-bit operands,
                        // with the operation in the reg field: /0 fadd, /1 fmul, /3 fcomp, /4
                        // fsub, /5 fsubr, /6 fdiv, /7 fdivr.
                        bytesec = 0xD8;
                        regByte = (byte)(0x00);
                    }
                    else if (tc == TypeClass.T_LREAL)
                    {
                        bytesec = 0xDC;
                        regByte = (byte)(0x00);
                    }
                    else
                    {
                        // Integer forms put RegDest in the reg field: 03 add, 2B sub, 23 and, 0B
                        // or, 33 xor, 3B cmp. Multiplication and division from memory are not
                        // supported for integers.
                        bytesec = 0x03;
                    }
                    break;

                case Operator.MINUS:
                case Operator.MINUS_PTR:
                    if (tc == TypeClass.T_REAL)
                    {
                        bytesec = 0xD8;
                        // bReverse picks the reversed form: MINUS on REAL with bReverse encodes D8
                        // /5, which computes memory minus ST0.
                        regByte = bReverse ? (byte)0x05 : (byte)0x04;
                    }
                    else if (tc == TypeClass.T_LREAL)
                    {
                        bytesec = 0xDC;
                        regByte = bReverse ? (byte)0x05 : (byte)0x04;
                    }
                    else
                    {
                        bytesec = 0x2B;
                    }
                    break;

                case Operator.MUL:
                case Operator.MUL_PTR:
                    if (tc == TypeClass.T_REAL)
                    {
                        bytesec = 0xD8;
                        regByte = (byte)(0x01);
                    }
                    else if (tc == TypeClass.T_LREAL)
                    {
                        bytesec = 0xDC;
                        regByte = (byte)(0x01);
                    }
                    else
                    {
                        Assert(false, "Invalid memory operation");
                    }
                    break;

                case Operator.DIV:
                case Operator.DIV_PTR:
                    if (tc == TypeClass.T_REAL)
                    {
                        bytesec = 0xD8;
                        regByte = bReverse ? (byte)0x07 : (byte)0x06;
                    }
                    else if (tc == TypeClass.T_LREAL)
                    {
                        bytesec = 0xDC;
                        regByte = bReverse ? (byte)0x07 : (byte)0x06;
                    }
                    else
                    {
                        Assert(false, "Invalid memory operation");
                    }
                    break;

                case Operator.BITAND:
                case Operator.AND:
                    bytesec = 0x23;
                    break;

                case Operator.BITOR:
                case Operator.OR:
                    bytesec = 0x0B;
                    break;

                case Operator.BITXOR:
                case Operator.XOR:
                    bytesec = 0x33;
                    break;

                case Operator.EQ:
                case Operator.NE:
                case Operator.GE:
                case Operator.GT:
                case Operator.LE:
                case Operator.LT:
                case Operator.LESS_THAN:
                case Operator.GREATER_THAN:
                case Operator.LESS_EQUAL:
                case Operator.GREATER_EQUAL:
                case Operator.EQUAL:
                case Operator.NOT_EQUAL:
                    if (tc == TypeClass.T_REAL)
                    {
                        // From V35700 real comparisons against memory are not generated through
                        // this path.
                        Assert(!m_codeGen.bVersionGreaterEqualV35700, "Invalid operation");
                        bytesec = 0xD8;
                        regByte = (byte)(0x03); // fcomp
                        // fcomp pops ST0, so the FPU counter drops and the status word must be
                        // moved into the CPU flags afterwards.
                        DecrementFPUEntries();
                        bUsed = true;
                    }
                    else if (tc == TypeClass.T_LREAL)
                    {
                        Assert(!m_codeGen.bVersionGreaterEqualV35700, "Invalid operation");
                        bytesec = 0xDC;
                        regByte = (byte)(0x03); // fcomp
                        DecrementFPUEntries();
                        bUsed = true;
                    }
                    else
                    {
                        bytesec = 0x3B;
                    }
                    break;

                default:
                    Assert(false, "Invalid operand");
                    return;
            }

            bool bRegDestRex = false;
            if (RegDest != null)
            {
                bRegDestRex = RegDest.NeedsREX;
            }

            // May reload R11 with the requested area before the operation uses it.
            Register reg = GetGlobalDataPointer(usArea);
            m_ib.Init();
            m_ib.AddModRegRm(false, reg, null, nOffset, bRegDestRex, regByte, -1, bLInteger, new byte[] { bytesec });
            Code(m_ib);

            // fstsw ax (DF E0) copies the x87 condition bits into AH, and sahf (9E) moves them to
            // CF, PF and ZF. Unsigned conditions then apply. RAX is preserved around this when it
            // holds a value.
            if (bUsed)
            {
                //push rax
                if (R_RAX.Used)
                {
                    CodePush(R_RAX);
                }

                //fstsw ax; sahf
                Code(new byte[] { 0xDF, 0xE0 });
                Code(new byte[] { 0x9E });

                //pop rax
                if (R_RAX.Used)
                {
                    CodePop(R_RAX);
                }
            }
        }

        //! Generiert eine FPU-Operation auf ST0, ST1
        public void CodeFPUOp(Operator op, bool bReverse)
        {
            switch (op)
            {
                // fabs, fcos, fsin and fsqrt act on ST0 alone and leave the entry count unchanged.
                case Operator.ABS:
                    Code(new byte[] { 0xD9, 0xE1 });
                    return;

                case Operator.COS:
                    Code(new byte[] { 0xD9, 0xFF });
                    return;

                case Operator.SIN:
                    Code(new byte[] { 0xD9, 0xFE });
                    return;

                case Operator.SQRT:
                    Code(new byte[] { 0xD9, 0xFA });
                    return;

                case Operator.MINUS:
                case Operator.MINUS_PTR:
                    // Two-operand forms combine ST0 and ST1 and pop, leaving one entry. bReverse
                    // selects the reversed-operand variant of the subtraction and division.
                    DecrementFPUEntries();
                    if (bReverse)
                    {
                        Code(new byte[] { 0xDE, 0xE1 });
                    }
                    else
                    {
                        Code(new byte[] { 0xDE, 0xE9 });
                    }
                    return;

                case Operator.PLUS:
                case Operator.PLUS_PTR:
                    DecrementFPUEntries();
                    Code(new byte[] { 0xDE, 0xC1 });
                    return;

                case Operator.MUL:
                case Operator.MUL_PTR:
                    DecrementFPUEntries();
                    Code(new byte[] { 0xDE, 0xC9 });
                    return;

                case Operator.DIV:
                case Operator.DIV_PTR:
                    DecrementFPUEntries();
                    if (bReverse)
                    {
                        Code(new byte[] { 0xDE, 0xF1 });
                    }
                    else
                    {
                        Code(new byte[] { 0xDE, 0xF9 });
                    }
                    return;

                case Operator.MIN:
                case Operator.MAX:
                    // MIN/MAX compares ST0 with ST1, moves the flags into the CPU through
                    // fstsw/sahf and conditionally swaps. Then the top is discarded with ffree and
                    // fincstp, so only the chosen value remains.
                    DecrementFPUEntries();

                    //fcom ST(1)
                    Code(new byte[] { 0xD8, 0xD1 });

                    //push rax
                    if (R_RAX.Used)
                    {
                        CodePush(R_RAX);
                    }

                    //fstsw ax; sahf
                    Code(new byte[] { 0xDF, 0xE0 });
                    Code(new byte[] { 0x9E });

                    //pop rax
                    if (R_RAX.Used)
                    {
                        CodePop(R_RAX);
                    }

                    // From V35700, MIN jumps over the 2-byte fxch with ja. With ST0=5 and ST1=3
                    // the jump is taken, 5 is dropped and 3 stays; otherwise the swap keeps the
                    // old ST0. MAX uses jbe in the same way.
                    if (m_codeGen.bVersionGreaterEqualV35700)
                    {
                        if (op == Operator.MIN)
                        {
                            Code(new byte[] { 0x77, 0x02 }); //ja xx
                        }
                        else
                        {
                            Code(new byte[] { 0x76, 0x02 }); //jbe xx
                        }
                    }
                    else
                    {
                        // Versions before V35700 use jb for MAX and jae for MIN to skip the swap.
                        if (op == Operator.MAX)
                        {
                            Code(new byte[] { 0x72, 0x02 }); //jb xx
                        }
                        else
                        {
                            Code(new byte[] { 0x73, 0x02 }); //jae xx
                        }
                    }

                    //fxch ST(1)
                    Code(new byte[] { 0xD9, 0xC9 });
                    //ffree ST(0)
                    Code(new byte[] { 0xDD, 0xC0 });
                    //fincstp
                    Code(new byte[] { 0xD9, 0xF7 });
                    // fxch, ffree and fincstp follow here, and the remaining entry is the MIN or
                    // MAX result.
                    return;

                case Operator.EQ:
                case Operator.NE:
                case Operator.GE:
                case Operator.GT:
                case Operator.LE:
                case Operator.LT:
                case Operator.LESS_THAN:
                case Operator.GREATER_THAN:
                case Operator.LESS_EQUAL:
                case Operator.GREATER_EQUAL:
                case Operator.EQUAL:
                case Operator.NOT_EQUAL:
                    // FCOMPP and FUCOMPP pop both operands, so the counter drops twice.
                    DecrementFPUEntries();
                    DecrementFPUEntries();

                    // From V35700 equality uses FUCOMPP, which treats quiet NaN operands as
                    // unordered without raising an invalid-operation exception.
                    if ((op == Operator.EQ || op == Operator.NE ||
                        op == Operator.EQUAL || op == Operator.NOT_EQUAL) &&
                        m_codeGen.bVersionGreaterEqualV35700)
                    {
                        Code(new byte[] { 0xDA, 0xE9 }); // FUCOMPP
                    }
                    else
                    {
                        Code(new byte[] { 0xDE, 0xD9 });// FCOMPP
                    }

                    //push rax
                    if (R_RAX.Used)
                    {
                        CodePush(R_RAX);
                    }

                    //fstsw ax; sahf
                    Code(new byte[] { 0xDF, 0xE0 });
                    Code(new byte[] { 0x9E });

                    //pop rax
                    if (R_RAX.Used)
                    {
                        CodePop(R_RAX);
                    }
                    return;
            }

            //unknown operator
            Assert(false, "Unsupported real operation");
        }

        //! Select SSE2-Opcode
        private byte GetOperatorSSE2Opcode(Operator op)
        {
            // Returns the SSE2 scalar opcode that follows 0F; the F3/F2 prefix picks single or
            // double precision.
            switch (op)
            {
                case Operator.PLUS:
                case Operator.PLUS_PTR:
                    return 0x58;

                case Operator.MINUS:
                case Operator.MINUS_PTR:
                    return 0x5C;

                case Operator.MUL:
                case Operator.MUL_PTR:
                    return 0x59;

                case Operator.DIV:
                case Operator.DIV_PTR:
                    return 0x5E;

                case Operator.MAX:
                    return 0x5F;

                case Operator.MIN:
                    return 0x5D;

                case Operator.SQRT:
                    return 0x51;
            }

            // Unsupported operators are reported, and 0 is returned.
            Assert(false, "Invalid SSE2 operation");
            return 0;
        }

        //! Erzeuge arithmetischen SSE2-Befehl Reg,Reg
        public void CodeRRArithmeticSSE2(Operator op, TypeClass tc, Register RegDest, Register Reg1)
        {
            Assert(Adapter.IsReal(tc), "Invalid SSE2 operation");
            Assert(RegDest.IsXMMReg, "Invalid register usage");

            if (Reg1 != null)
            {
                Assert(Reg1.IsXMMReg, "Invalid register usage");
            }

            // F3 prefix for REAL, F2 for LREAL; the same opcode serves both precisions.
            bool bSingle = tc == TypeClass.T_REAL;
            byte byOpCode = GetOperatorSSE2Opcode(op);
            byte byPrefix = bSingle ? (byte)0xF3 : (byte)0xF2;

            //									REAL		LREAL
            // SSE2 += source			: 		F3 0F 58	F2 0F 58
            // SSE2 -= source			: 		F3 0F 5C	F2 0F 5C
            // SSE2 *= source			: 		F3 0F 59	F2 0F 59
            // SSE2 /= source			: 		F3 0F 5E	F2 0F 5E
            // SSE2 MAX source			: 		F3 0F 5F	F2 0F 5F
            // SSE2 MIN source			: 		F3 0F 5D	F2 0F 5D
            // SSE2 SQRT source			: 		F3 0F 51	F2 0F 51

            m_ib.Init();
            // From V351430 AddREXEncodedNoMem adds REX bits for XMM8–XMM15; the older form writes
            // a plain register ModRM.
            if (m_codeGen.bVersionGreaterEqualV351430)
            {
                m_ib.AddREXEncodedNoMem(true, byPrefix, byOpCode, RegDest, Reg1);
            }
            else
            {
                byte byReg = 0;
                if (Reg1 != null)
                {
                    byReg = (byte)(0xC0 | (RegDest.Num << 3) | (Reg1.Num));
                }
                m_ib.AddBytes(new byte[] { byPrefix, 0x0F, byOpCode, byReg });
            }
            Code(m_ib);
        }

        //! Erzeugt verschiedene SSE2-Befehle Reg,Reg
        public void CodeSSE2RROp(Operator op, TypeClass tc, Register RegDest, Register Reg1)
        {
            Assert(Adapter.IsReal(tc), "Invalid SSE2 operation");
            Assert(RegDest.IsXMMReg, "Invalid register usage");
            if (Reg1 != null)
            {
                Assert(Reg1.IsXMMReg, "Invalid register usage");
            }

            // Arithmetic and MIN/MAX/SQRT map directly to SSE2 instructions, and comparisons go to
            // CodeCompareRegs with the real operator.
            switch (op)
            {
                case Operator.MIN:
                case Operator.MAX:
                case Operator.SQRT:
                case Operator.PLUS:
                case Operator.MINUS:
                case Operator.MUL:
                case Operator.DIV:
                case Operator.PLUS_PTR:
                case Operator.MINUS_PTR:
                case Operator.MUL_PTR:
                case Operator.DIV_PTR:
                    CodeRRArithmeticSSE2(op, tc, RegDest, Reg1);
                    return;

                case Operator.EQ:
                case Operator.NE:
                case Operator.GE:
                case Operator.GT:
                case Operator.LE:
                case Operator.LT:
                case Operator.LESS_THAN:
                case Operator.GREATER_THAN:
                case Operator.LESS_EQUAL:
                case Operator.GREATER_EQUAL:
                case Operator.EQUAL:
                case Operator.NOT_EQUAL:
                    CodeCompareRegs(op, RegDest, Reg1, tc);
                    return;

                // haben keinen eigenen SSE2-Befehl und benötigen deshalb die FPU
                case Operator.ABS:
                // ABS, SIN and COS go through the x87 unit: the value is spilled to the stack,
                // loaded with fld, computed, stored with a pop and reloaded. The 4 or 8 bytes
                // requested for the spill are rounded up to 16 and emitted in front of the store.
                case Operator.SIN:
                case Operator.COS:
                    CodePushXMM(RegDest, tc);
                    CodeLoadFPU(tc, R_SP, null, 0, -1);
                    CodeFPUOp(op, false);
                    CodeStoreFPU(tc, R_SP, null, 0, -1, true);
                    CodePopXMM(RegDest, tc);
                    return;
            }

            //unknown operator
            Assert(false, "Invalid SSE operation");
        }

        //! Erzeugt SSE2-Befehle Reg,Mem (Variable im globalen Datenbereich)
        public void CodeSSE2RMemOp(Operator op, TypeClass tc, Register RegDest, ushort usArea, int nOffset)
        {
            // Memory-operand variant of the SSE2 operations, with the operand in a global data
            // area.
            Assert(Adapter.IsReal(tc), "Invalid SSE2 operation");
            Assert(RegDest.IsXMMReg, "Invalid register usage");

            bool bSingle = tc == TypeClass.T_REAL;
            byte byPrefix = 0;
            byte byEscape = 0;
            byte byOpCode = 0;

            switch (op)
            {
                case Operator.PLUS:
                case Operator.PLUS_PTR:
                    byOpCode = 0x58;
                    break;

                case Operator.MINUS:
                case Operator.MINUS_PTR:
                    byOpCode = 0x5C;
                    break;

                case Operator.MUL:
                case Operator.MUL_PTR:
                    byOpCode = 0x59;
                    break;

                case Operator.DIV:
                case Operator.DIV_PTR:
                    byOpCode = 0x5E;
                    break;

                case Operator.MAX:
                    byOpCode = 0x5F;
                    break;

                case Operator.MIN:
                    byOpCode = 0x5D;
                    break;

                case Operator.SQRT:
                    byOpCode = 0x51;
                    break;

                case Operator.EQ:
                case Operator.NE:
                case Operator.GE:
                case Operator.GT:
                case Operator.LE:
                case Operator.LT:
                case Operator.LESS_THAN:
                case Operator.GREATER_THAN:
                case Operator.LESS_EQUAL:
                case Operator.GREATER_EQUAL:
                case Operator.EQUAL:
                case Operator.NOT_EQUAL:
                    {
                        Register regArea = GetGlobalDataPointer(usArea);
                        m_ib.Init();

                        //Gleichheitsvergleiche ungeordnet (ucomis) durchführen
                        bool bUnordered = false;
                        // From V35700 equality compares use ucomis (0F 2E); ordered comparisons
                        // use comis (0F 2F).
                        if (m_codeGen.bVersionGreaterEqualV35700)
                        {
                            if (op == Operator.EQ ||
                                op == Operator.NE ||
                                op == Operator.EQUAL ||
                                op == Operator.NOT_EQUAL)
                            {
                                bUnordered = true;
                            }
                        }
                        byte byCompare = bUnordered ? (byte)0x2E : (byte)0x2F;

                        if (m_codeGen.bVersionGreaterEqualV351430)
                        {
                            // 66 selects the double-precision compare; newer versions pass the REX
                            // flag so XMM8–XMM15 can be encoded.
                            if (!bSingle)
                            {
                                m_ib.AddByte(0x66);
                            }
                            m_ib.AddModRegRm(false, regArea, null, nOffset, RegDest.NeedsREX, RegDest.NumMod8, -1, false, new byte[] { 0x0F, byCompare });
                        }
                        else
                        {
                            if (bSingle)
                            {
                                m_ib.AddModRegRm(false, regArea, null, nOffset, false, RegDest.Num, -1, false, new byte[] { 0x0F, byCompare });
                            }
                            else
                            {
                                m_ib.AddModRegRm(false, regArea, null, nOffset, false, RegDest.Num, -1, false, new byte[] { 0x66, 0x0F, byCompare });
                            }
                        }
                        Code(m_ib);
                        return;
                    }

                default:
                    Assert(false, "Invalid SSE operation");
                    break;
            }

            if (byOpCode != 0)
            {
                // Arithmetic needs the scalar prefix F3/F2 and the 0F escape; newer versions pass
                // the escape through the builder's leading flag instead of the opcode bytes.
                byPrefix = bSingle ? (byte)0xF3 : (byte)0xF2;
                byEscape = 0x0F;
            }

            Register reg = GetGlobalDataPointer(usArea);
            m_ib.Init();
            if (m_codeGen.bVersionGreaterEqualV351430)
            {
                m_ib.AddByte(byPrefix);
                m_ib.AddModRegRm(true, reg, null, nOffset, RegDest.NeedsREX, RegDest.NumMod8, -1, false, new byte[] { byOpCode });
            }
            else
            {
                m_ib.AddByte(byPrefix);
                m_ib.AddModRegRm(false, reg, null, nOffset, false, RegDest.Num, -1, false, new byte[] { byEscape, byOpCode });
            }
            Code(m_ib);
        }

        //! Konvertiere zwischen zwei Registertypen
        public Register CodeConvert(Register Reg, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
        {
            bool bRealFrom = Adapter.IsReal(tcFrom);
            bool bRealTo = Adapter.IsReal(tcTo);
            // With SSE2, every conversion involving a real type goes to CodeXMMConvert.
            if ((bRealFrom | bRealTo) && bSSE2)
            {
                return CodeXMMConvert(Reg, tcFrom, tcTo);
            }

            // From V35800 only identical string and real types return early. Other identical types
            // fall through: DINT to DINT without bImplicit reaches the extension code and is
            // re-sign-extended with movsxd.
            if (m_codeGen.bVersionGreaterEqualV35800)
            {
                if (tcFrom == TypeClass.T_STRING && tcTo == TypeClass.T_STRING
                 || (tcFrom == TypeClass.T_WSTRING && tcTo == TypeClass.T_WSTRING)
                 || (tcFrom == TypeClass.T_REAL && tcTo == TypeClass.T_REAL)
                 || (tcFrom == TypeClass.T_LREAL && tcTo == TypeClass.T_LREAL))
                {
                    return Reg;
                }
            }
            else if (tcFrom == tcTo)
            {
                return Reg;
            }

            // Without SSE2 both reals live on the x87 stack and need no code. Mixing real and
            // integer is not supported there.
            if (bRealFrom & bRealTo)
            {
                return Reg;
            }
            else if (bRealFrom | bRealTo)
            {
                Assert(false, "Invalid conversion");
                return Reg;
            }

            if (tcFrom == TypeClass.T_BOOL && tcTo == TypeClass.T_BIT)
            {
                return Reg;
            }
            if (tcFrom == TypeClass.T_BIT && tcTo == TypeClass.T_BOOL)
            {
                return Reg;
            }
            bool bLIntegerFrom = Adapter.IsLInteger(tcFrom);
            bool bLIntegerTo = Adapter.IsLInteger(tcTo);
            // Two 64-bit types share all register bits, so the value needs no code.
            if (bLIntegerFrom & bLIntegerTo)
            {
                return Reg;
            }

            // Implicit conversions between narrow types emit nothing. Widening to 64 bits from
            // V35600 treats the source as DINT or DWORD, so a signed value gets movsxd and an
            // unsigned one gets `mov r32, r32`.
            if (bImplicit)
            {
                if ((!bLIntegerFrom) && (!bLIntegerTo))
                {
                    return Reg;
                }
                else if ((!bLIntegerFrom) && (bLIntegerTo) && (m_codeGen.bVersionGreaterEqualV35600))
                {
                    if (Adapter.IsSigned(tcFrom))
                    {
                        return CodeConvert(Reg, TypeClass.T_DINT, tcTo, false);
                    }

                    return CodeConvert(Reg, TypeClass.T_DWORD, tcTo, false);
                }
            }

            switch (tcTo)
            {
                case TypeClass.T_BOOL:
                case TypeClass.T_BIT:
                    // test reg, reg (85) with the same register in both fields, so REX.R and REX.B
                    // are set together for R8–R15. setne then masks the result to 0 or 1.
                    byte byRex = 0;
                    if (bLIntegerFrom)
                    {
                        byRex = byREXW_OperandSize;
                    }
                    if (Reg.NeedsREX)
                    {
                        byRex |= byREXB_rm;
                        byRex |= byREXR_reg;
                    }

                    m_ib.Init();
                    if (byRex != 0)
                    {
                        m_ib.AddByte(byRex);
                    }

                    //test reg, reg
                    byte by = (byte)((Reg.Num << 3) | (Reg.Num));
                    m_ib.AddBytes(new byte[] { 0x85, (byte)(0xC0 | by) });
                    Code(m_ib);

                    CodeSetcc(Condition.NE, Reg);
                    break;

                case TypeClass.T_BYTE:
                case TypeClass.T_WORD:
                case TypeClass.T_DWORD:
                case TypeClass.T_LWORD:
                case TypeClass.T_SINT:
                case TypeClass.T_INT:
                case TypeClass.T_DINT:
                case TypeClass.T_LINT:
                case TypeClass.T_USINT:
                case TypeClass.T_UINT:
                case TypeClass.T_UDINT:
                case TypeClass.T_ULINT:
                case TypeClass.T_TIME:
                case TypeClass.T_DATE:
                case TypeClass.T_DATEANDTIME:
                case TypeClass.T_TIMEOFDAY:
                case TypeClass.T_POINTER:
                case TypeClass.T_REFERENCE:
                case TypeClass.T_ENUM:
                case TypeClass.T_LTIME:

                    //Bit und Bool auf das unterste Bit maskieren
                    if (tcFrom == TypeClass.T_BIT || tcFrom == TypeClass.T_BOOL)
                    {
                        CodeOperatorConst(Operator.BITAND, tcTo, Reg, 0x01);
                    }
                    else
                    {
                        int nSizeFrom = Adapter.GetTypeSize(tcFrom);
                        int nSizeTo = Adapter.GetTypeSize(tcTo);

                        bool bSignedFrom = Adapter.IsSigned(tcFrom);
                        bool bSignedTo = Adapter.IsSigned(tcTo);

                        // Widening extends from the source width by the source's signedness. A
                        // signed source going to an unsigned type is then zero-extended from the
                        // target width: SINT -1 to UINT becomes 0xFFFF, and to UDINT 0xFFFFFFFF.
                        if (nSizeFrom < nSizeTo)
                        {
                            if (bSignedFrom)
                            {
                                CodeExtend(Reg, tcFrom, true);
                                if (!bSignedTo)
                                {
                                    CodeExtend(Reg, tcTo, false);
                                }
                            }
                            else
                            {
                                CodeExtend(Reg, tcFrom, false);
                            }
                        }
                        else
                        {
                            // Narrowing or equal width extends from the target width by the
                            // target's signedness. DINT 300 (0x12C) to SINT keeps 0x2C, which is
                            // 44.
                            CodeExtend(Reg, tcTo, bSignedTo);
                        }
                    }
                    break;

                default:
                    Assert(false, "Unsupported conversion!");
                    break;
            }
            return Reg;
        }

        //! Konvertieren in ein XMM-Register
        public Register CodeXMMConvert(Register Reg, TypeClass tcFrom, TypeClass tcTo)
        {
            //Beide Typen sind SSE2 realisiert
            if (tcFrom == tcTo)
            {
                // Identical types need no conversion; the caller's register is returned.
                return Reg;
            }

            if (tcTo == TypeClass.T_REAL || tcTo == TypeClass.T_LREAL)
            {
                switch (tcFrom)
                {
                    case TypeClass.T_REAL:
                    case TypeClass.T_LREAL:
                        Assert(Reg.IsXMMReg, "Invalid register usage");
                        // cvtss2sd (F3 0F 5A) and cvtsd2ss (F2 0F 5A) convert in place within the
                        // same XMM register.
                        byte mod = (byte)(0xC0 | (Reg.Num << 3) | Reg.Num);
                        if (tcTo == TypeClass.T_LREAL)
                        {
                            Code(new byte[] { 0xF3, 0x0F, 0x5A, mod }); //CVTSS2SD
                        }
                        else if (tcTo == TypeClass.T_REAL)
                        {
                            Code(new byte[] { 0xF2, 0x0F, 0x5A, mod }); //CVTSD2SS
                        }
                        else
                        {
                            Assert(false, "Invalid SSE2 conversion!");
                        }
                        break;

                    case TypeClass.T_BOOL:
                    case TypeClass.T_BIT:
                    case TypeClass.T_BYTE:
                    case TypeClass.T_WORD:
                    case TypeClass.T_DWORD:
                    case TypeClass.T_SINT:
                    case TypeClass.T_INT:
                    case TypeClass.T_DINT:
                    case TypeClass.T_USINT:
                    case TypeClass.T_UINT:
                    case TypeClass.T_UDINT:
                    case TypeClass.T_TIME:
                    case TypeClass.T_DATE:
                    case TypeClass.T_DATEANDTIME:
                    case TypeClass.T_TIMEOFDAY:
                    case TypeClass.T_REFERENCE:
                    case TypeClass.T_ENUM:
                        // Only signed integer sources are accepted; cvtsi2ss/cvtsi2sd (0F 2A)
                        // interpret the register as signed.
                        Assert(Adapter.IsSigned(tcFrom), "Invalid SSE2 conversion!");

                        m_ib.Init();
                        // The result goes into a new XMM register. The integer source register is
                        // freed after the conversion, and the new register is returned.
                        Register regXMM = AllocateRegister(true);

                        if (m_codeGen.bVersionGreaterEqualV351430)
                        {
                            if (!Adapter.IsSigned(tcFrom))
                            {
                                Assert(false, "Invalid SSE2 conversion!");
                            }
                            byte prefix = 0x00;
                            if (tcTo == TypeClass.T_LREAL)
                            {
                                prefix = 0xF2;
                            }
                            else if (tcTo == TypeClass.T_REAL)
                            {
                                prefix = 0xF3;
                            }
                            else
                            {
                                Assert(false, "Invalid SSE2 conversion!");
                            }
                            if (prefix != 0x00)
                            {
                                m_ib.AddREXEncodedNoMem(true, prefix, 0x2A, regXMM, Reg);
                            }
                        }
                        else
                        {
                            byte byRex = 0x00;
                            if (Adapter.IsLInteger(tcFrom))
                            {
                                byRex = byREXW_OperandSize; //REX.W
                            }
                            if (Reg.NeedsREX)
                            {
                                byRex |= byREXB_rm; // 64bit
                            }

                            // Before V35700 any REX byte is written ahead of the F3/F2 prefix.
                            // From V35700 it is placed after the prefix, directly before 0F.
                            if (!m_codeGen.bVersionGreaterEqualV35700 && byRex != 0)
                            {
                                m_ib.AddByte(byRex);
                            }

                            byte modConvert = (byte)(0xC0 + Reg.Num | regXMM.Num << 3);
                            if (tcTo == TypeClass.T_REAL)
                            {
                                if (Adapter.IsSigned(tcFrom))
                                {
                                    if (m_codeGen.bVersionGreaterEqualV35700)
                                    {
                                        m_ib.AddByte(0xF3);
                                        if (byRex != 0)
                                        {
                                            m_ib.AddByte(byRex);
                                        }
                                        m_ib.AddBytes(new byte[] { 0x0F, 0x2A, modConvert });
                                    }
                                    else
                                    {
                                        m_ib.AddBytes(new byte[] { 0xF3, 0x0F, 0x2A, modConvert }); //CVTSI2SS
                                    }
                                }
                                else
                                {
                                    Assert(false, "Invalid SSE2 conversion!");
                                }
                            }
                            else if (tcTo == TypeClass.T_LREAL)
                            {
                                if (Adapter.IsSigned(tcFrom))
                                {
                                    if (m_codeGen.bVersionGreaterEqualV35700)
                                    {
                                        m_ib.AddByte(0xF2);
                                        if (byRex != 0)
                                        {
                                            m_ib.AddByte(byRex);
                                        }
                                        m_ib.AddBytes(new byte[] { 0x0F, 0x2A, modConvert });
                                    }
                                    else
                                    {
                                        m_ib.AddBytes(new byte[] { 0xF2, 0x0F, 0x2A, modConvert }); //CVTSI2SD
                                    }
                                }
                                else
                                {
                                    Assert(false, "Invalid SSE2 conversion!");
                                }
                            }
                            else
                            {
                                Assert(false, "Invalid SSE2 conversion!");
                            }
                        }

                        Code(m_ib);
                        FreeRegister(Reg);
                        Reg = regXMM;

                        break;

                    default:
                        Assert(false, "Invalid SSE2 conversion!");
                        break;
                }
            }
            else
            {
                Assert(false, "Invalid SSE2 conversion!");
            }
            return Reg;
        }

        //! Kopiert ein Register in ein anderes
        public void CodeMove(Register RegSrc, Register RegDest, TypeClass tc)
        {
            // No code is emitted when source and destination are the same register object.
            if (RegSrc == RegDest)
            {
                return;
            }

            // From V35100 non-scalar types are moved as 8-byte pointers.
            if (m_codeGen.bVersionGreaterEqualV35100 && !Adapter.IsScalar(tc))
            {
                tc = TypeClass.T_POINTER;
            }

            if (Adapter.IsReal(tc))
            {
                Assert(bSSE2 && RegSrc.IsXMMReg && RegDest.IsXMMReg, "Invalid register usage");

                m_ib.Init();

                // movss/movsd between XMM registers (0F 10), with the destination in the reg
                // field.
                byte prefix = (tc == TypeClass.T_REAL ? (byte)0xF3 : (byte)0xF2);
                if (m_codeGen.bVersionGreaterEqualV351430)
                {
                    m_ib.AddREXEncodedNoMem(true, prefix, 0x10, RegDest, RegSrc);
                }
                else
                {
                    byte mod = (byte)(0xC0 | (RegDest.Num << 3) | RegSrc.Num);
                    m_ib.AddBytes(new byte[] { prefix, 0x0F, 0x10, mod });
                }

                Code(m_ib);
            }
            else
            {
                // mov r, r/m (8B) puts RegDest in the reg field (REX.R) and RegSrc in r/m (REX.B).
                // For example, R9 to RAX at LWORD encodes as 49 8B C1. A 32-bit move clears bits
                // 32–63 of RegDest.
                byte byRex = 0;
                if (Adapter.IsLInteger(tc))
                {
                    byRex = byREXW_OperandSize; // 64 bit  0100 1000
                }
                if (RegDest.NeedsREX && RegSrc.NeedsREX)
                {
                    byRex = (byte)(byRex | byREXR_reg | byREXB_rm);
                }
                else if (RegDest.NeedsREX)
                {
                    byRex |= byREXR_reg;
                }
                else if (RegSrc.NeedsREX)
                {
                    byRex |= byREXB_rm;
                }

                m_ib.Init();
                if (byRex != 0)
                {
                    m_ib.AddByte(byRex);
                }

                m_ib.AddByte(0x8B);
                m_ib.AddByte((byte)(0xC0 + (byte)((RegDest.Num << 3) + RegSrc.Num)));

                Code(m_ib);
            }
        }

        //! Generiert einen PUSH REG
        public void CodePush(Register Reg)
        {
            // Goes through AppendEntry, so a deferred allocation or a pending breakpoint is
            // handled before the push; MakePush counts the 8 bytes.
            AppendEntry(MakePush(Reg));
        }

        //! Generiert einen POP REG
        public ICompiledCodeEntry CodePop(Register Reg)
        {
            // pop is 58+r, with REX.B for R8–R15.
            m_ib.Init();

            if (Reg.NeedsREX)
            {
                m_ib.AddByte(byREXB_rm);
            }

            // 0x58 0101 1000
            m_ib.AddByte((byte)(0x58 + Reg.Num));
            RecordCodeGenStack(-8);
            return Code(m_ib);
        }

        //! Sichert alle verwendeten Register (XMM auf dem Stack, GP per Push)
        public void CodePushAllUsedRegisters()
        {
            // Used XMM registers are saved as 8-byte LREAL slots at [rsp+0], [rsp+8] and so on;
            // the space is rounded up to 16 and allocated before the first store.
            int nSize = RegMan.UsedXMMRegisterCount * 8;
            if (nSize > 0)
            {
                CodeAllocateStack(nSize);
                int j = 0;
                List<Register> registers = RegMan.XMMRegisters;
                foreach (Register r in registers)
                {
                    if (r.Used)
                    {
                        CodeStore(TypeClass.T_LREAL, StackPointer, null, j, r, -1);
                        j += 8;
                    }
                }
            }

            m_alRegsTemp.Clear();
            foreach (Register r in RegMan.GPRegisters)
            {
                if (r.Usage > 0)
                {
                    m_alRegsTemp.Add(r);
                }
            }

            // Only RSI can be added here, and only under System V, because RBP and RBX are always
            // callee-saved.
            if (!IsCalleeSavedRegister(R_FP))
            {
                m_alRegsTemp.Add(R_FP);
            }
            if (!IsCalleeSavedRegister(R_GP_FIX))
            {
                m_alRegsTemp.Add(R_GP_FIX);
            }
            if (!IsCalleeSavedRegister(R_IP))
            {
                m_alRegsTemp.Add(R_IP);
            }

            if (m_alRegsTemp.Count > 0)
            {
                foreach (Register r in m_alRegsTemp)
                {
                    CodePush(r);
                }

                // An odd count pushes the last register again for alignment. With RAX, RCX and RSI
                // the pushes are RAX, RCX, RSI, RSI.
                if ((m_alRegsTemp.Count % 2) != 0)
                {
                    CodePush(m_alRegsTemp[m_alRegsTemp.Count - 1]);
                }
            }
        }

        //! Wiederherstellen der gesicherten Register
        public void CodePopAllUsedRegisters()
        {
            // Builds the exact reverse of the push order: the RSI, RBX and RBP candidates first,
            // then the GP registers from last to first. Register usage must not change between the
            // two calls, or the lists differ.
            m_alRegsTemp.Clear();

            if (!IsCalleeSavedRegister(R_IP))
            {
                m_alRegsTemp.Add(R_IP);
            }
            if (!IsCalleeSavedRegister(R_GP_FIX))
            {
                m_alRegsTemp.Add(R_GP_FIX);
            }
            if (!IsCalleeSavedRegister(R_FP))
            {
                m_alRegsTemp.Add(R_FP);
            }

            for (int i = RegMan.GPRegisters.Count - 1; i >= 0; i--)
            {
                Register r = RegMan.GPRegisters[i];
                if (r.Usage > 0)
                {
                    m_alRegsTemp.Add(r);
                }
            }

            if (m_alRegsTemp.Count > 0)
            {
                // The extra alignment copy is popped first. In the example the pops are RSI, RSI,
                // RCX, RAX.
                if ((m_alRegsTemp.Count % 2) != 0)
                {
                    CodePop(m_alRegsTemp[0]);
                }

                foreach (Register r in m_alRegsTemp)
                {
                    CodePop(r);
                }
            }
            int nSize = RegMan.UsedXMMRegisterCount * 8;
            if (nSize > 0)
            {
                List<Register> registers = RegMan.XMMRegisters;
                // The loads use the same offsets as CodePushAllUsedRegisters.
                int j = 0;
                // Reloads the XMM registers from the same slots after the GP pops, then releases
                // the area, matching the LIFO order of the save.
                foreach (Register r in registers)
                {
                    if (r.Used)
                    {
                        CodeLoad(TypeClass.T_LREAL, StackPointer, null, j, r, -1);
                        j += 8;
                    }
                }
                CodeFreeStack(nSize);
            }
        }

        //! Allokiert neuen Registermanager für neue lokale Berechnungen
        public void SetupNewRegisterLevel(Register regToUse)
        {
            // A returned manager is reused before a new one is created. From V35800 it is removed
            // from the pool when taken.
            Registermanager registermanager = null;
            if (m_regmanListUnused != null && m_regmanListUnused.Count > 0)
            {
                registermanager = m_regmanListUnused[0];
                if (m_codeGen.bVersionGreaterEqualV35800)
                {
                    m_regmanListUnused.RemoveAt(0);
                }
            }
            else
            {
                registermanager = CreateRegisterManager();
            }
            // Every new level starts empty, whatever the manager held before.
            registermanager.Reset();

            if (regToUse != null)
            {
                // The register matching regToUse by name is allocated in the new level, so
                // allocations there do not hand it out.
                foreach (Register r in registermanager.GPRegisters)
                {
                    if (r.Name == regToUse.Name)
                    {
                        r.Allocate();
                    }
                }
            }

            m_regmanList.Add(registermanager);
        }

        //! Hole alten Registerlevel wieder
        public void RestoreRegisterLevel()
        {
            // The base level must remain, so at least two levels are needed.
            Assert(m_regmanList.Count >= 2, "Registermanager corrupted");

            // The inner level's state is merged into the level below before it is removed.
            m_regmanList[m_regmanList.Count - 2].Merge(m_regmanList[m_regmanList.Count - 1]);

            Registermanager registermanager = m_regmanList[m_regmanList.Count - 1];
            m_regmanList.RemoveAt(m_regmanList.Count - 1);

            if (m_regmanListUnused == null)
            {
                m_regmanListUnused = new List<Registermanager>();
            }
            // The removed manager goes to the pool for the next SetupNewRegisterLevel.
            m_regmanListUnused.Add(registermanager);
        }

        //! Setzen des Parameterregisters
        public Register SetParameterRegister(int iIndexParameter, bool bReal)
        {
            // Only the first four parameters are passed in registers.
            Assert(iIndexParameter < 4, "Invalid parameter register");

            Register reg = RegMan.GetParameterRegister(iIndexParameter, bReal);

            Assert(reg != null, "Invalid parameter register");

            // Stored as NextRegister on the current level; ResetParameterRegister clears it again.
            RegMan.NextRegister = reg;

            return reg;
        }

        //! Lösche Parameterregisterliste
        public void ResetParameterRegister()
        {
            RegMan.NextRegister = null;
        }

        //! Sichert ein XMM-Register
        private void CodePushXMM(Register reg, TypeClass tc)
        {
            // Reserves 4 or 8 bytes, rounded up to 16, and stores the register at [rsp].
            // CodePopXMM must be called with the same type to release the same amount.
            Assert(reg.IsXMMReg, "Invalid register type");
            if (tc == TypeClass.T_REAL)
            {
                CodeAllocateStack(4);
            }
            else if (tc == TypeClass.T_LREAL)
            {
                CodeAllocateStack(8);
            }
            else
            {
                Assert(false, "Invalid SSE type");
            }

            CodeStore(tc, R_SP, null, 0, reg, -1);
        }

        //! Stellt XMM-Register wieder her
        private void CodePopXMM(Register reg, TypeClass tc)
        {
            Assert(reg.IsXMMReg, "Invalid register type");
            CodeLoad(tc, R_SP, null, 0, reg, -1);

            if (tc == TypeClass.T_REAL)
            {
                CodeFreeStack(4);
            }
            else if (tc == TypeClass.T_LREAL)
            {
                CodeFreeStack(8);
            }
            else
            {
                Assert(false, "Invalid SSE type");
            }
        }

        //! Codegenerator stack
        public void RecordCodeGenStack(int nSize)
        {
            // Callers pass +8 or -8 for each push, pop, call or leave; the peak is kept for the
            // POU's stack size.
            m_nCodegenStack += nSize;
            if (m_nCodegenStack > m_nMaxCodegenStack)
            {
                m_nMaxCodegenStack = m_nCodegenStack;
            }
        }

        //! Entfernt das oberste Element des FPU-Stacks
        public void CodePopFPUEntry()
        {
            // ffree ST0 plus fincstp discards the top entry without storing it.
            Code(new byte[] { 0xDD, 0xC0 });
            Code(new byte[] { 0xD9, 0xF7 });
            DecrementFPUEntries();
        }

        //! Erweitert ein Register bezüglich seines Datentyps
        public void CodeExtendRegister(TypeClass tc, Register Reg)
        {
            if (Adapter.IsSigned(tc))
            {
                CodeExtend(Reg, tc, true);
            }
            else
            {
                CodeExtend(Reg, tc, false);
            }
        }

        //! Erweitere den Inhalt eines Registers
        public void CodeExtend(Register Reg, TypeClass tcFrom, bool bSignExtend)
        {
            // 8-byte types already fill the register, so nothing is emitted.
            int nSizeFrom = Adapter.GetTypeSize(tcFrom);
            if (nSizeFrom >= 8)
            {
                return;
            }

            // The register is both source and destination, so the same number goes into both ModRM
            // fields.
            byte regpack1 = (byte)((Reg.Num << 3) | (Reg.Num));
            switch (nSizeFrom)
            {
                case 1:
                case 2: // MOVSX/MOVZX
                    {
                        // REX.W is always present, so the result is 64 bits wide. Any REX also
                        // makes byte encodings 4–7 mean SPL..DIL, so the low byte of RSI or RDI is
                        // read. A byte 0x80 sign-extends to 0xFFFFFFFFFFFFFF80.
                        byte byRex = byREXW_OperandSize;
                        if (Reg.NeedsREX)
                        {
                            byRex |= byREXR_reg;
                            byRex |= byREXB_rm;
                        }
                        m_ib.Init();
                        if (byRex != 0)
                        {
                            m_ib.AddByte(byRex);
                        }

                        m_ib.AddByte(0x0F);
                        if (bSignExtend)
                        {
                            if (nSizeFrom == 1)
                            {
                                m_ib.AddByte(0xBE);
                            }
                            else if (nSizeFrom == 2)
                            {
                                m_ib.AddByte(0xBF);
                            }
                            else
                            {
                                Assert(false, "");
                            }
                        }
                        else
                        {
                            if (nSizeFrom == 1)
                            {
                                m_ib.AddByte(0xB6);
                            }
                            else if (nSizeFrom == 2)
                            {
                                m_ib.AddByte(0xB7);
                            }
                            else
                            {
                                Assert(false, "");
                            }
                        }

                        m_ib.AddByte((byte)(0xC0 | regpack1));
                        Code(m_ib);
                        return;
                    }

                // movsxd (REX.W 63) sign-extends the low dword into the full register.
                case 4: // MOVSXD
                    if (bSignExtend)
                    {
                        byte byRex = byREXW_OperandSize;
                        if (Reg.NeedsREX)
                        {
                            byRex |= byREXR_reg;
                            byRex |= byREXB_rm;
                        }
                        m_ib.Init();
                        m_ib.AddBytes(new byte[] { byRex, 0x63, (byte)(0xC0 | regpack1) });
                        Code(m_ib);
                    }
                    else
                    {
                        //mov r32, r32 löscht die oberen 32 Bit
                        byte byRex = 0;
                        if (Reg.NeedsREX)
                        {
                            byRex = (byte)(byREXR_reg | byREXB_rm);
                        }
                        m_ib.Init();
                        if (byRex != 0)
                        {
                            m_ib.AddByte(byRex);
                        }
                        m_ib.AddBytes(new byte[] { 0x8B, (byte)(0xC0 | regpack1) });
                        Code(m_ib);
                    }
                    return;
            }

            // Sizes other than 1, 2, 4 or 8 or more are reported.
            Assert(false, "Invalid type size");
        }

        //! Liegt vor dem Aufruf einer Funktion
        public void DefineBeforeCallBreakpoint(ICallExpression4 call)
        {
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
            {
                m_bpPendingBreakpoint = (call.SetBeforeCallBreakpoint(0, 0) as IBreakpoint2);
            }
        }

        //! Ein Haltepunkt auf einer Expression setzen
        public void DefineBreakpoint(IExprement expr)
        {
            if (expr is ICallExpression2)
            {
                m_bpPendingBreakpoint = ((expr as ICallExpression2).SetCallBreakpoint(0, 0) as IBreakpoint2);
            }
            else
            {
                m_bpPendingBreakpoint = (Adapter as ICodeAdapter2).SetBreakpoint(expr, 0, 0) as IBreakpoint2;
            }
            // The breakpoint records which data area R11 holds at this point. GetGlobalDataPointer
            // resets this to -1 if R11 is reloaded before the breakpoint is bound.
            m_bpPendingBreakpoint.AreaGPRegister = m_nCurrentFloatingDataArea;
            m_bpPendingBreakpoint.OffsetGPRegister = 0;
        }

        //! Sperrt alle Parameterregister der CPP-Aufrufkonvention
        public void LockCPPParameterRegister()
        {
            foreach (Register r in RegMan.GPRegisters)
            {
                // Registermanager.IsCPPParameterRegister decides which registers count; Lock and
                // Unlock act on the current level only.
                if (Registermanager.IsCPPParameterRegister(r))
                {
                    r.Lock();
                }
            }
        }

        //! Entsperrt alle Parameterregister der CPP-Aufrufkonvention
        public void UnlockCPPParameterRegister()
        {
            foreach (Register r in RegMan.GPRegisters)
            {
                if (Registermanager.IsCPPParameterRegister(r))
                {
                    r.Unlock();
                }
            }
        }

        //! Register anfordern
        public Register AllocateRegister(bool bSSE2Register)
        {
            // Allocation and release always act on the current level, so a register must be freed
            // before RestoreRegisterLevel.
            return RegMan.AllocateRegister(bSSE2Register);
        }

        //! Register freigeben
        public void FreeRegister(Register Reg)
        {
            RegMan.FreeRegister(Reg);
        }

        //! IP-Register
        public Register InstancePointer
        {
            get { return R_IP; }
        }

        //! SP-Register
        public Register StackPointer
        {
            get { return R_SP; }
        }

        //! FP-Register
        public Register FramePointer
        {
            get { return R_FP; }
        }

        //! Markiert den Inhalt des Floating-Registers als ungültig
        private void InvalidateFloatingArea()
        {
            // -1 marks R11 as holding no known area.
            m_nCurrentFloatingDataArea = -1;
        }

        //! Holt einen Pointer auf den globalen Datenbereich
        /*
            1) Wird der erste Datenbereich benötigt, so wird dieser aus dem callee-saved
                Register verwendet
            2) Ist ein Datenbereich bereits im Floating-Register vorhanden, wird dieser verwendet
            3) Ansonsten wird der Datenbereich in das Floating-Register geladen
        */
        public Register GetGlobalDataPointer(int iArea)
        {
            // The first data area always uses RBX. Other areas use R11, which is loaded only when
            // its cached area differs.
            Assert(iArea >= 0, "Invalid area");

            if (iArea == m_nFirstDataArea)
            {
                return R_GP_FIX;
            }

            if (m_nCurrentFloatingDataArea != iArea)
            {
                // A pending breakpoint will bind to the R11 load below, so it is marked as having
                // no valid area in R11.
                if (m_bpPendingBreakpoint != null)
                {
                    m_bpPendingBreakpoint.AreaGPRegister = -1;
                    m_bpPendingBreakpoint.OffsetGPRegister = 0;
                }

                InitGlobalDataPointer(R_GP_FLOATING, iArea);
                // AppendEntry bound the pending breakpoint to the load instruction and cleared it,
                // so none may remain.
                Assert(m_bpPendingBreakpoint == null, "Invalid breakpoint data");

                m_nCurrentFloatingDataArea = iArea;
            }

            return R_GP_FLOATING;
        }

        //! Initialisiert einen Pointer auf den globalen Datenbereich
        private void InitGlobalDataPointer(Register reg, int nArea)
        {
            //mov reg, imm64 (Adresse wird relokiert)
            byte by = byREXW_OperandSize;
            // mov reg, imm64 (REX.W B8+r) with a zero immediate. The entry's Area marks which data
            // area's address belongs in those 8 bytes.
            if (reg.NeedsREX)
            {
                by |= byREXB_rm;
            }

            m_ib.Init();
            m_ib.AddBytes(new byte[] { by, (byte)(0xB8 | reg.Num) });
            m_ib.AddULong(0);

            InstructionEntry ie = new InstructionEntry(m_ib.ToArray());
            ie.Area = (sbyte)nArea;

            AppendEntry(ie);
        }

        //! Internen Fehler melden
        public void Assert(bool bAssert, string stError)
        {
            // Reports the message into the generated code's error list instead of throwing, so
            // generation continues after a failed check.
            if (!bAssert && !m_bError)
            {
                AppendError("Internal Error (x86-64): " + stError);
            }
        }

        //! Überprüft, ob ein Register vom Aufgerufenen gesichert wird
        private bool IsCalleeSavedRegister(Register reg)
        {
            // RBX, RBP and R12–R15 are callee-saved under both conventions. RSI and RDI are
            // callee-saved only under Windows x64. All other registers, including RAX, RCX, RDX,
            // R8–R11 and XMM, count as caller-saved.
            switch (reg.Name)
            {
                case Registername.RBX:
                case Registername.RBP:
                case Registername.R12:
                case Registername.R13:
                case Registername.R14:
                case Registername.R15:
                    return true;
                case Registername.RSI:
                case Registername.RDI:
                    if (!m_bSystemVCallingConvention)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        //! Übersetzung eines Vergleichsoperators in eine Bedingung
        public Condition TranslateCondition(Operator op, bool bSigned)
        {
            // Unknown operators yield UNDEFINED and an internal error.
            Condition condition = Condition.UNDEFINED;

            switch (op)
            {
                case Operator.EQ:
                case Operator.EQUAL:
                    condition = Condition.EQ;
                    break;

                case Operator.NE:
                case Operator.NOT_EQUAL:
                    condition = Condition.NE;
                    break;

                case Operator.LT:
                case Operator.LESS_THAN:
                    // Signed comparisons use the less/greater conditions and unsigned ones use
                    // below/above, which also serve float compares.
                    if (bSigned)
                    {
                        condition = Condition.LT_SIGNED;
                    }
                    else
                    {
                        condition = Condition.LT_UNSIGNED;
                    }
                    break;

                case Operator.LE:
                case Operator.LESS_EQUAL:
                    if (bSigned)
                    {
                        condition = Condition.LE_SIGNED;
                    }
                    else
                    {
                        condition = Condition.LE_UNSIGNED;
                    }
                    break;

                case Operator.GT:
                case Operator.GREATER_THAN:
                    if (bSigned)
                    {
                        condition = Condition.GT_SIGNED;
                    }
                    else
                    {
                        condition = Condition.GT_UNSIGNED;
                    }
                    break;

                case Operator.GE:
                case Operator.GREATER_EQUAL:
                    if (bSigned)
                    {
                        condition = Condition.GE_SIGNED;
                    }
                    else
                    {
                        condition = Condition.GE_UNSIGNED;
                    }
                    break;

                default:
                    Assert(false, "Illegal bool operator");
                    break;
            }
            return condition;
        }

        //! Erzeugt einen Sprungbefehl über nDistance
        public byte[] MakeJump(Condition condition, int nDistance, bool bUseLongJump)
        {
            bool bShortJump = false;

            // Unless a long jump is forced, a distance that fits a signed byte gets the 2-byte
            // form: EB rel8 or 70+cc rel8. Otherwise E9 rel32 or 0F 80+cc rel32 is used. The
            // method uses m_ib, so it must not run while another instruction is being built.
            if (!bUseLongJump)
            {
                bShortJump = Helper.FitsIn8BitsSigned((uint)nDistance);
            }

            m_ib.Init();
            if (condition == Condition.ALWAYS)
            {
                if (bShortJump)
                {
                    m_ib.AddByte(0xEB);
                }
                else
                {
                    m_ib.AddByte(0xE9);
                }
            }
            else
            {
                if (bShortJump)
                {
                    m_ib.AddByte((byte)(0x70 | (byte)condition));
                }
                else
                {
                    m_ib.AddBytes(new byte[] { 0x0F, (byte)(0x80 | (byte)condition) });
                }
            }
            if (bShortJump)
            {
                m_ib.AddByte((byte)(nDistance));
            }
            else
            {
                m_ib.AddUInt((uint)nDistance);
            }

            return m_ib.ToArray();
        }

        //! Erzeugt einen PUSH ENTRY
        private InstructionEntry MakePush(Register Reg)
        {
            // The 8 bytes are counted when the push is created, even when it is inserted into a
            // prolog placeholder rather than appended.
            RecordCodeGenStack(8);

            m_ib.Init();
            if (Reg.NeedsREX)
            {
                m_ib.AddByte(byREXB_rm);
            }
            m_ib.AddByte((byte)(0x50 + Reg.Num));
            // Returns the entry without appending it, so callers decide where it goes.
            return new InstructionEntry(m_ib.ToArray());
        }

        //! In den Befehlsstrom einfügen
        private ICompiledCodeEntry Code(InstructionBuilder ib)
        {
            // A snapshot of the builder's bytes is taken, so m_ib can be reused immediately.
            byte[] byInstruction = ib.ToArray();
            return Code(byInstruction);
        }

        //! Löscht den Inhalt eines Registers
        /*!
            48 31 C0 			XOR RAX, RAX
            31 C0	 				XOR EAX, EAX 
        */
        public void CodeClearRegister(Register Reg, bool b64Bit)
        {
            // xor r, r (33). Both ModRM fields hold the same register, so REX.R and REX.B are set
            // together for R8–R15. The flags are changed as well.
            byte byREX = 0;
            if (Reg.NeedsREX)
            {
                byREX = (byte)(byREXR_reg | byREXB_rm);
            }
            if (b64Bit)
            {
                byREX |= byREXW_OperandSize;
            }

            m_ib.Init();
            if (byREX != 0)
            {
                m_ib.AddByte(byREX);
            }
            m_ib.AddByte(0x33);
            m_ib.AddByte((byte)(0xC0 + (byte)((Reg.Num << 3) + (Reg.Num))));

            Code(m_ib);
        }

        //! Austausch zweier Register
        public void CodeExchange(Register Reg1, Register Reg2, bool b64Bit)
        {
            // Exchanging a register with itself emits nothing.
            if (Reg1 == Reg2)
            {
                return;
            }

            byte by = 0;
            if (b64Bit)
            {
                by = byREXW_OperandSize;
            }

            byte byOp1 = 0;
            byte byOp2 = 0;
            // With RAX as one operand the 1-byte form 90+r is used, with REX.B for R8–R15.
            // Otherwise 87 /r is used with a register ModRM, which is never zero.
            if (Reg1.Name == Registername.RAX)
            {
                if (Reg2.NeedsREX)
                {
                    by |= byREXB_rm;
                }
                //Kurzform xchg rax, reg
                byOp1 = (byte)(0x90 + Reg2.Num);
            }
            else if (Reg2.Name == Registername.RAX)
            {
                if (Reg1.NeedsREX)
                {
                    by |= byREXB_rm;
                }
                byOp1 = (byte)(0x90 + Reg1.Num);
            }
            else
            {
                if (Reg1.NeedsREX)
                {
                    by |= byREXR_reg;
                }
                if (Reg2.NeedsREX)
                {
                    by |= byREXB_rm;
                }
                byOp1 = 0x87;
                byOp2 = (byte)(0xC0 + (byte)(Reg1.Num << 3) + Reg2.Num);
            }

            m_ib.Init();
            if (by != 0)
            {
                m_ib.AddByte(by);
            }
            m_ib.AddByte(byOp1);
            if (byOp2 != 0)
            {
                m_ib.AddByte(byOp2);
            }
            Code(m_ib);
        }

        //! Vergleich von Strings
        public void CodeStringCompare(Register RegDest, Register RegSource, TypeClass tc)
        {
            // Compares character by character at [RegDest] and [RegSource] until they differ or a
            // zero character is reached. Both pointer registers are advanced, so callers that need
            // them afterwards must save them.
            TypeClass tcAdr = TypeClass.T_NONE;
            if (tc == TypeClass.T_STRING)
            {
                tcAdr = TypeClass.T_BYTE;
            }
            else if (tc == TypeClass.T_WSTRING)
            {
                tcAdr = TypeClass.T_WORD;
            }
            else
            {
                Assert(false, "Invalid string compare");
                return;
            }

            Register RegTemp = AllocateRegister(false);

            string stLoopStart = Adapter.MakeUniqueLabel("__StrCmp_Start");
            string stLoopEnd = Adapter.MakeUniqueLabel("__StrCmp_End");

            DefineLabel(stLoopStart);

            //Zeichen laden
            CodeLoad(tcAdr, RegDest, null, 0, RegTemp, -1);

            m_ib.Init();
            // cmp r8, r/m8 (3A) or, with the word prefix, cmp r16, r/m16 (3B) computes the RegDest
            // character minus the RegSource character. For "AB" against "AC" the loop leaves with
            // the flags of 'B' - 'C'.
            if (tc == TypeClass.T_STRING)
            {
                if (RegTemp.NeedsREXForByteAccess)
                {
                    m_ib.AddByte(0x40);
                }
                //cmp byte access
                m_ib.AddModRegRm(false, RegSource, null, 0, RegTemp.NeedsREX, RegTemp.Num, -1, false, new byte[] { 0x3A });
            }
            else
            {
                m_ib.AddByte(byWORDPREFIX);
                //cmp word access
                m_ib.AddModRegRm(false, RegSource, null, 0, RegTemp.NeedsREX, RegTemp.Num, -1, false, new byte[] { 0x3B });
            }
            Code(m_ib);

            //goto end
            CodeJump(Operator.NE, false, stLoopEnd);

            //Zeiger weiterschalten
            uint uiSize = 1;
            // Pointers advance by one byte for STRING and two for WSTRING.
            if (tc == TypeClass.T_WSTRING)
            {
                uiSize = 2;
            }
            CodeOperatorConst(Operator.PLUS, TypeClass.T_LWORD, RegDest, uiSize);
            CodeOperatorConst(Operator.PLUS, TypeClass.T_LWORD, RegSource, uiSize);

            //test if strings are zeroterminated
            CodeOperator(Operator.BITOR, TypeClass.T_DWORD, RegTemp, RegTemp);

            //kein Nullzeichen: weiter vergleichen
            CodeJump(Operator.NE, false, stLoopStart);

            // If the end is reached through a zero character, the flags come from OR on that zero
            // (ZF=1), so the strings compare equal.
            DefineLabel(stLoopEnd);

            FreeRegister(RegTemp);
        }

        //! Vorzeichenwechsel eines Registerinhalts
        private void CodeNegateRegister(Register Reg, bool b64Bit)
        {
            // neg (F7 /3) forms the two's complement at 32 or 64 bits.
            byte by = 0;
            if (b64Bit)
            {
                by = byREXW_OperandSize;
            }
            if (Reg.NeedsREX)
            {
                by |= byREXB_rm;
            }

            m_ib.Init();
            if (by != 0)
            {
                m_ib.AddByte(by);
            }
            m_ib.AddBytes(new byte[] { 0xF7, (byte)(0xD8 | Reg.Num) });

            Code(m_ib);
        }

        //! Leave: Zurücksetzen des Stacks auf den Stand vor dem Prolog
        private ICompiledCodeEntry CodeLeave()
        {
            // leave restores RSP from RBP and pops the RBP pushed in the prolog, hence the -8.
            RecordCodeGenStack(-8); //Statistik aktualisieren
            return Code(new byte[] { 0xC9 });
        }

        //! Generiert ein RET
        private ICompiledCodeEntry CodeRet()
        {
            // ret (C3).
            return Code(new byte[] { 0xC3 });
        }

        //! Generiert einen expliziten Befehl
        private ICompiledCodeEntry Code(params byte[] byInstruction)
        {
            // Raw bytes are wrapped and appended through AppendEntry, so deferred allocation and
            // breakpoint handling apply to them.
            InstructionEntry ie = new InstructionEntry(byInstruction);
            AppendEntry(ie);
            return ie;
        }

        //! Fügt einen Entry an die entsprechende Stelle im CompiledCode
        private void AppendEntry(ICompiledCodeEntry cceNew)
        {
            // Only instruction entries trigger the deferred allocation, padding and breakpoint
            // binding.
            bool bInstruction = cceNew.IsInstruction();

            if (bInstruction && m_nStackToAllocate > 0) // Stack allokieren - aber nur, wenn auch Befehle folgen
            {
                // The pending size is cleared before DoCodeAllocateStack runs, because that method
                // appends its own instructions through this method and would otherwise allocate
                // again.
                int nSizeToAllocate = m_nStackToAllocate;
                m_nStackToAllocate = 0;

                DoCodeAllocateStack(nSizeToAllocate);
            }

            //Abstand zum letzten Haltepunkt sicherstellen
            if (bInstruction)
            {
                // Padding applies when a breakpoint is pending and a previous one exists, or when
                // the entry is a branch. With the last breakpoint at offset 100 and the current
                // offset 103, 2 NOP bytes are added. The assertion expects 1 to 3 padding bytes.
                if ((m_bpPendingBreakpoint != null && m_nOffsetLastBreakpoint > 0) || cceNew.IsBranch())
                {
                    int nBPInst = (int)m_code.uiCurrentOffset - m_nOffsetLastBreakpoint;
                    if (nBPInst < _nBPLENGTH)
                    {
                        int size = _nBPLENGTH - nBPInst;
                        Assert(size > 0 && size < 4, "Invalid Nops");
                        AppendNops(size);
                    }
                }
            }

            //Haltepunkt an den Befehl binden
            if (m_bpPendingBreakpoint != null && bInstruction)
            {
                // The breakpoint is bound to this entry, and its start offset is kept for the
                // spacing check of the next breakpoint.
                cceNew.Breakpoint = m_bpPendingBreakpoint;
                m_bpPendingBreakpoint = null;
                m_nOffsetLastBreakpoint = (int)m_code.uiCurrentOffset;
            }

            //Instruction in den CompiledCode einfügen
            m_code.AppendEntry(cceNew);
        }

        //! Fügt nSize NOPs am Ende des CompiledCode ein
        public void AppendNops(int nSize)
        {
            // NOPs go straight into m_code, bypassing AppendEntry, so they trigger neither
            // allocation nor breakpoint logic. Two-byte NOPs are used while possible, then a
            // one-byte 90: a size of 3 gives a 2-byte and a 1-byte NOP, and 0 or less emits
            // nothing.
            while (nSize > 0)
            {
                if (nSize > 1)
                {
                    byte[] mynop = new byte[2];
                    // From V35800 the 2-byte NOP is 66 90; older versions use another 2-byte form.
                    if( m_codeGen.bVersionGreaterEqualV35800 )
                    {
                        // NOPW: 66 90
                        mynop[0] = 0x66;
                        mynop[1] = 0x90;
                    }
                    else
                    {
                        mynop[0] = 0x21;
                        mynop[1] = 0xFF;
                    }
                    InstructionEntry nopEntry = InstructionEntry.CreateNopInstruction(mynop);
                    m_code.AppendEntry(nopEntry);
                    nSize -= 2;
                }
                else if (nSize == 1)
                {
                    // 90 NOP
                    InstructionEntry nopEntry = InstructionEntry.CreateNopInstruction(new byte[] { 0x90 });
                    m_code.AppendEntry(nopEntry);
                    nSize--;
                }
            }
        }

        //! Kommentar einfügen
        public void AppendComment(string stComment)
        {
            // Comments and errors go directly to the code object.
            m_code.AppendComment(stComment);
        }

        //! Fehlermeldung einfügen
        public void AppendError(string stError)
        {
            m_code.AppendError(stError);
        }

        //! Inkrementieren des FPU Stacks
        public void IncrementFPUEntries()
        {
            // The error is reported once the count reaches 8, the number of x87 register slots.
            m_nFPUEntries++;
            if (m_nFPUEntries > 7)
            {
                AppendError("FPU stack full: Use temporary results");
            }
        }

        //! Dekrementieren des FPU Stacks
        public void DecrementFPUEntries()
        {
            // Going below zero means more pops than loads were emitted, which is reported.
            m_nFPUEntries--;
            Assert(m_nFPUEntries >= 0, "FPU Stack!");
        }

        // Testet, ob die Zahl als vorzeichenbehafteter 32-Bit-Wert darstellbar ist
        public bool FitsIn32BitsSignedUL(ulong ul)
        {
            // A value fits a sign-extended 32-bit immediate when its top 33 bits are all zero or
            // all one. 0x7FFFFFFF passes, 0x80000000 fails and 0xFFFFFFFF80000000 (-2^31) passes.
            ulong top = ul & 0xFFFFFFFF80000000;
            if (top == 0xFFFFFFFF80000000 || top == 0)
            {
                return true;
            }

            return false;
        }

        #endregion Methods
    }
}
