using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64.V351400
{
    /// <summary>
    /// x86/x64 code generator class
    /// </summary>
    public partial class Codex86_64_V351400 : IX8664Codegenerator, ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8,
        ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator,
        IDisassembler2, IDisassembler, ISubroutineCodegenerator
    {
        /// <summary>
        /// Code generation for call expressions with return value as struct
        /// </summary>
        /// <param name="call">call expression</param>
        /// <param name="signToCall">signature of the called function, method or FB</param>
        /// <param name="calltype">call type (function, method or FB)</param>
        /// <param name="expCallTarget">expression of call target</param>
        /// <param name="expInstanceAssignment">assignment expression for instance FB/class</param>
        public void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, IAssignmentExpression expInstanceAssignment)
        {
            // An FB or class instance that needs no separate instance assignment, or a call with
            // no kind, goes the ordinary path.
            if (expInstanceAssignment == null || calltype == KindOfCall.NoCallKind)
                GenerateCall(call, signToCall, calltype, expCallTarget);
            else
            {
                if (m_bDisassemble)
                {
                    string sComment = (call as IExprement).ToString();
                    AppendComment(sComment);
                }

                string label = null;
                if (call.Condition != null)
                {
                    label = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Condition));
                    GenerateConditionalJump(call.Condition, label, true);
                }

                bool bAddTimeStat = signToCall.GetFlag(SignatureFlag.TimeStatistics);
                bool bDoExceptionHandling = GenerateExceptionInfo(signToCall);

                //lock parameter registers for external calls
                bool cppExternal = CPPCompatible(signToCall) || CPPExternal(signToCall) || CCallingConvention(signToCall);
                // The parameter registers stay locked while the instance expression is evaluated,
                // so the instance pointer does not end up in a register that is needed for the
                // arguments. The same version condition must be used when unlocking.
                if (cppExternal && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
                    m_cpu.LockCPPParameterRegister();

                PushAttributes();
                Adapter.Generate(expInstanceAssignment);
                // Retrieve fp of function block instance
                Register fpFBInstance = (Register)((expInstanceAssignment.LValue as ICallInstanceExpression)
                    .IntermediateValueLocation.ValueLocation);
                PopAttributes();

                //unlock parameter registers
                if (cppExternal && bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
                    m_cpu.UnlockCPPParameterRegister();

                // Generate call instruction
                switch (calltype)
                {
                    case KindOfCall.FuncKind:
                    case KindOfCall.MethodKind:
                    case KindOfCall.FBKind:
                        if (cppExternal)
                        {
                            // only allocate parameterregister for target when using multiple instances check
                            Register regForVFTablePointer = null;
                            // Only for these versions is the instance register handed over, so
                            // that the external call keeps it reserved while the new register
                            // level is set up.
                            if (bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
                                regForVFTablePointer = fpFBInstance;

                            // only c++ external pou's are handled here
                            GenerateExternalFunctionCall(call, signToCall, calltype, expCallTarget, regForVFTablePointer);
                            break;
                        }

                        // Prepare call
                        List<Register> free = null;
                        // The result of PrepareCall has to be passed back to FinishCall later.
                        if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)7, (ushort)30))
                            free = m_cpu.PrepareCall(bAddTimeStat);

                        // add space on stack for floating point registers
                        int nFloatingPointRegisterSize = PushFloatingPointRegisters(signToCall.Size);

                        // Generate parameter assignments
                        foreach (IAssignmentExpression inputAssign in call.InputAssigns)
                        {
                            PushAttributes(true);
                            Adapter.Generate(inputAssign);
                            FreeLeftOverRegister();
                            PopAttributes();
                        }

                        // Generate code for call target
                        PushAttributes();
                        Adapter.Generate(expCallTarget);
                        Register callTarget = TopOfStack.Register;
                        PopAttributes();

                        // Generate breakpoint before call instruction
                        if (call is ICallExpression4)
                            m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

                        // Generate call instruction
                        m_cpu.CodeCall(callTarget, bAddTimeStat, bDoExceptionHandling);
                        // Generate breakpoint after call instruction
                        m_cpu.DefineBreakpoint(call);
                        m_cpu.DeallocateRegister(callTarget);

                        PopFloatingPointRegister(signToCall.Size);

                        // Generate adjustment of stack pointer instruction after call
                        if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)10, (ushort)0) && signToCall.Outputs.Length == 0)
                        {
                            m_cpu.CodeFreeStack(nFloatingPointRegisterSize);
                            m_cpu.FinishCall(free);
                        }

                        // Generate output assignments
                        foreach (IAssignmentExpression outputAssign in call.OutputAssigns)
                        {
                            PushAttributes(true);
                            Adapter.Generate(outputAssign);
                            FreeLeftOverRegister();
                            PopAttributes();
                        }

                        if (signToCall.Outputs.Length >= 1)
                        {
                            IVariable output = signToCall.Outputs[0];
                            TypeClass tclass = output.CompiledType.DeRefType.Class;
                            if (!Adapter.IsScalar(output.CompiledType.Class) && Adapter.IsLikeScalar(output.CompiledType))
                            {
                                if (bVersionGreaterEqualV35340)
                                    tclass = TypeClass.T_LWORD;
                                else
                                    tclass = TypeClass.T_DWORD;
                            }

                            if (bVersionGreaterEqualV35340 && output.CompiledType.Class == TypeClass.T_REFERENCE)
                            {
                                tclass = TypeClass.T_REFERENCE;
                            }

                            Register registerOutput = null;
                            // A structured result is copied into this call's scratch area below
                            // the frame pointer, and that area's address becomes the result value.
                            if (!Adapter.IsScalar(tclass))
                            {
                                registerOutput = m_cpu.AllocateRegister();
                                Register tempRegister = m_cpu.AllocateRegister();
                                m_cpu.CodeLoadAddress(m_cpu.StackPointer, null, output.DataLocation.Offset, tempRegister);
                                m_cpu.CodeLoadAddress(m_cpu.FramePointer, null, -(m_nScratchOffset + call.ScratchOffset), registerOutput);
                                uint nTypeSize = (uint)output.CompiledType.DeRefType.DeRefType.Size(Scope);
                                m_cpu.CodeMemcopy(tempRegister, registerOutput, nTypeSize, tclass);
                                m_cpu.DeallocateRegister(tempRegister);
                            }
                            else
                            {
                                int offset = output.DataLocation.Offset;
                                // With SSE2 or AVX a real result goes to an XMM register. Without
                                // them it goes onto the FPU stack and registerOutput stays null.
                                if (Adapter.IsReal(tclass) && (bAVX || bSSE2))
                                {
                                    registerOutput = m_cpu.AllocateRegister(RegisterType.SCALAR_XMM);
                                    m_cpu.CodeLoad(tclass, m_cpu.StackPointer, null, offset, registerOutput);
                                }
                                else if (Adapter.IsReal(output.CompiledType.Class))
                                    m_cpu.CodeLoadFPU(tclass, m_cpu.StackPointer, null, offset);
                                else
                                {
                                    registerOutput = m_cpu.AllocateRegister();
                                    if (output.CompiledType.Class == TypeClass.T_REFERENCE)
                                        m_cpu.CodeLoad(TypeClass.T_LWORD, m_cpu.StackPointer, null, offset, registerOutput);
                                    else
                                        m_cpu.CodeLoad(tclass, m_cpu.StackPointer, null, offset, registerOutput);
                                }
                            }
                            TopOfStack.Register = registerOutput;
                        }

                        // Generate adjustment of stack pointer instruction after call
                        if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)10, (ushort)0))
                        {
                            if (signToCall.Outputs.Length >= 1)
                            {
                                m_cpu.CodeFreeStack(nFloatingPointRegisterSize);
                                m_cpu.FinishCall(free);
                            }
                        }
                        else
                        {
                            m_cpu.CodeFreeStack(nFloatingPointRegisterSize);
                            if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)7, (ushort)30) && free != null)
                                m_cpu.FinishCall(free);
                        }
                        break;

                    default:
                        //Do nothing
                        break;
                }
                m_cpu.DeallocateRegister(fpFBInstance);

                if (bAddTimeStat && m_bGenerateBreakpointMarkAfterExternalCall)
                    m_cpu.AppendNops(1);

                if (label != null)
                    m_cpu.DefineLabel(label);
            }
        }

        /// <summary>
        /// Code generation for call expressions
        /// </summary>
        /// <param name="call">call expression</param>
        /// <param name="signToCall">signature of the called function, method or FB</param>
        /// <param name="calltype">call type (function, method or FB)</param>
        /// <param name="expCallTarget">expression of call target</param>
        public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
        {
            if (m_bDisassemble)
            {
                string sComment = (call as IExprement).ToString();
                AppendComment(sComment);
            }

            string label = null;
            if (call.Condition != null)
            {
                label = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.Condition));
                GenerateConditionalJump(call.Condition, label, true);
            }

            bool bAddTimeStat = signToCall.GetFlag(SignatureFlag.TimeStatistics);
            bool bDoExceptionHandling = GenerateExceptionInfo(signToCall);

            // Generate call instruction
            switch (calltype)
            {
                case KindOfCall.NoCallKind:
                    // Prepare call
                    List<Register> free = null;
                    if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)7, (ushort)30))
                        free = m_cpu.PrepareCall(bAddTimeStat);

                    // A native call must start with an empty FPU stack.
                    Assert(m_cpu.FPUEntries == 0, "FPU stack not empty");

                    // Generate parameter assignments
                    foreach (IAssignmentExpression inputAssign in call.InputAssigns)
                    {
                        PushAttributes(true);
                        Adapter.Generate(inputAssign);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }

                    // Generate code for call target
                    PushAttributes();
                    Adapter.Generate(expCallTarget);
                    Register callTarget = TopOfStack.Register;
                    PopAttributes();

                    // Generate breakpoint before call instruction
                    if (call is ICallExpression4)
                        m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

                    // Generate call instruction
                    m_cpu.CodeCall(callTarget, bAddTimeStat, bDoExceptionHandling);
                    // Generate breakpoint after call instruction
                    m_cpu.DefineBreakpoint(call);
                    m_cpu.DeallocateRegister(callTarget);

                    // Generate output assignments
                    foreach (IAssignmentExpression outputAssign in call.OutputAssigns)
                    {
                        PushAttributes(true);
                        Adapter.Generate(outputAssign);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }

                    // Generate adjustment of stack pointer instruction after call
                    if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)7, (ushort)30) && free != null)
                        m_cpu.FinishCall(free);
                    break;

                case KindOfCall.FuncKind:
                case KindOfCall.MethodKind:
                case KindOfCall.FBKind:
                    if (CPPCompatible(signToCall) || CPPExternal(signToCall) || CCallingConvention(signToCall))
                    {
                        GenerateExternalFunctionCall(call, signToCall, calltype, expCallTarget, null);
                        break;
                    }

                    // Prepare call
                    List<Register> free2 = null;
                    if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)7, (ushort)30))
                        free2 = m_cpu.PrepareCall(bAddTimeStat);

                    // add space on stack for floating point registers
                    int nFloatingPointRegisterSize = PushFloatingPointRegisters(signToCall.Size);

                    // Generate parameter assignments
                    foreach (IAssignmentExpression inputAssign in call.InputAssigns)
                    {
                        PushAttributes(true);
                        Adapter.Generate(inputAssign);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }

                    // Generate code for call target
                    PushAttributes();
                    Adapter.Generate(expCallTarget);
                    Register callTarget2 = TopOfStack.Register;
                    PopAttributes();

                    // Generate breakpoint before call instruction
                    if (call is ICallExpression4)
                        m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

                    // Generate call instruction
                    m_cpu.CodeCall(callTarget2, bAddTimeStat, bDoExceptionHandling);
                    // Generate breakpoint after call instruction
                    m_cpu.DefineBreakpoint(call);
                    m_cpu.DeallocateRegister(callTarget2);

                    PopFloatingPointRegister(signToCall.Size);

                    // Generate output assignments
                    foreach (IAssignmentExpression outputAssign in call.OutputAssigns)
                    {
                        PushAttributes(true);
                        Adapter.Generate(outputAssign);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }

                    if (signToCall.Outputs.Length >= 1)
                    {
                        IVariable output = signToCall.Outputs[0];
                        ICompiledType outputderef = output.CompiledType.DeRefType;
                        TypeClass tclass = output.CompiledType.DeRefType.Class;
                        if (!Adapter.IsScalar(output.CompiledType.Class) && Adapter.IsLikeScalar(output.CompiledType))
                        {
                            if (bVersionGreaterEqualV35340)
                                tclass = TypeClass.T_LWORD;
                            else
                                tclass = TypeClass.T_DWORD;
                        }

                        if (bVersionGreaterEqualV35340 && output.CompiledType.Class == TypeClass.T_REFERENCE)
                        {
                            tclass = TypeClass.T_REFERENCE;
                        }

                        Register registerOutput = null;
                        if (!Adapter.IsScalar(tclass))
                        {
                            registerOutput = m_cpu.AllocateRegister();
                            Register tempRegister = m_cpu.AllocateRegister();
                            m_cpu.CodeLoadAddress(m_cpu.StackPointer, null, output.DataLocation.Offset, tempRegister);
                            m_cpu.CodeLoadAddress(m_cpu.FramePointer, null, -(m_nScratchOffset + call.ScratchOffset), registerOutput);
                            uint nTypeSize = (uint)output.CompiledType.DeRefType.DeRefType.Size(Scope);
                            m_cpu.CodeMemcopy(tempRegister, registerOutput, nTypeSize, tclass);
                            m_cpu.DeallocateRegister(tempRegister);
                        }
                        else
                        {
                            int offset = output.DataLocation.Offset;
                            if (Adapter.IsReal(tclass) && (bAVX || bSSE2))
                            {
                                registerOutput = m_cpu.AllocateRegister(RegisterType.SCALAR_XMM);
                                m_cpu.CodeLoad(tclass, m_cpu.StackPointer, null, offset, registerOutput);
                            }
                            else if (Adapter.IsReal(output.CompiledType.Class))
                            {
                                m_cpu.CodeLoadFPU(tclass, m_cpu.StackPointer, null, offset);
                            }
                            else
                            {
                                // A vector result is loaded into vector registers element by
                                // element, using the base type and the dimension.
                                if (tclass == TypeClass.T_VECTOR && (bAVX || bSSE2))
                                {
                                    TypeClass basetype = (outputderef as IVectorType).Base.Class;
                                    LoadVec(basetype, (outputderef as IVectorType).DimensionInt(Scope, out bool b_), m_cpu.StackPointer, null,
                                        offset, 1, out registerOutput);
                                }
                                else
                                {
                                    registerOutput = m_cpu.AllocateRegister();
                                    if (output.CompiledType.Class == TypeClass.T_REFERENCE)
                                        m_cpu.CodeLoad(TypeClass.T_LWORD, m_cpu.StackPointer, null, offset, registerOutput);
                                    else
                                        m_cpu.CodeLoad(tclass, m_cpu.StackPointer, null, offset, registerOutput);
                                }
                            }
                        }
                        TopOfStack.Register = registerOutput;
                    }

                    // Cleanup comes after the result has been read from [rsp+offset]. Freeing the
                    // stack earlier would move the stack pointer that the load depends on.
                    m_cpu.CodeFreeStack(nFloatingPointRegisterSize);
                    if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)7, (ushort)30) && free2 != null)
                        m_cpu.FinishCall(free2);
                    break;
            }

            if (bAddTimeStat && m_bGenerateBreakpointMarkAfterExternalCall)
                m_cpu.AppendNops(1);

            if (label != null)
                m_cpu.DefineLabel(label);
        }

        /// <summary>
        /// Prepares parameter assignment informations for external function calls
        /// </summary>
        /// <param name="signToCall"></param>
        /// <param name="inputAssigns"></param>
        /// <param name="bCPPCompatible">call is cpp compatible</param>
        /// <param name="nParameterSize"></param>
        private SortedList<int, IAssignmentExpression> SortInputAssigns(ISignature signToCall, IAssignmentExpression[] inputAssigns, bool bCPPCompatible,
            out int nParameterSize)
        {
            nParameterSize = 0;
            SortedList<int, IAssignmentExpression> sortedInputAssigns = new SortedList<int, IAssignmentExpression>();
            // Special treatment for cpp_compatible attribute and methods
            if (bCPPCompatible)
            {
                for (int i = 0; i < inputAssigns.Length; i++)
                {
                    IAssignmentExpression assignment = inputAssigns[i];
                    // Parameter for call, needs to be aligned regarding its double word alignment
                    IVariable paramVariable = null;
                    IVariableExpression2 paramExpression2 = null;

                    if (assignment.LValue is IVariableExpression2)
                    {
                        paramExpression2 = assignment.LValue as IVariableExpression2;
                    }
                    else if (assignment.LValue is ICompoAccessExpression)
                    {
                        paramExpression2 = (assignment.LValue as ICompoAccessExpression).Left as IVariableExpression2;
                    }
                    m_cpu.Assert(paramExpression2 != null, "Internal error");
                    paramVariable = paramExpression2.GetVariable(m_scope);

                    // Parameters are keyed by their offset in the signature, so the list comes
                    // back in memory-layout order, not in the order the assignments were written.
                    // Two inputs at the same offset make SortedList.Add throw.
                    sortedInputAssigns.Add(paramVariable.DataLocation.Offset, assignment);

                    // The first four parameters (indices 0 to 3) travel in registers. Each one
                    // after that takes 8 bytes of stack, so six inputs give nParameterSize = 16.
                    if (i > 3)
                    {
                        nParameterSize = nParameterSize + 8;
                    }
                }

                if (!bVersionGreaterEqualV35600)
                    nParameterSize = signToCall.Size;
            }
            else
            {
                // Special treatment of first parameter for native calls as it gets passed as implicit parameter
                bool bIsNative = signToCall.POUType == Operator.Native && signToCall.Name == "__MAIN";
                int i = 0;
                for (int j = 0; j < inputAssigns.Length; j++)
                {
                    IAssignmentExpression assignment = inputAssigns[j];
                    if (!bIsNative ||
                        (bIsNative && j == (inputAssigns.Length - 1)))
                    {
                        IVariableExpression2 variablexp = assignment.LValue as IVariableExpression2;
                        Assert(variablexp != null, "Invalid native call");
                        // Called only for its side effect. The returned variable is not used.
                        variablexp.GetVariable(m_scope);

                        // Non-cpp parameters are keyed by a running index, so they keep their
                        // written order. For "__MAIN" the single argument gets index 0.
                        sortedInputAssigns.Add(i, assignment);

                        // Arguments passed as pointers and since we start counting from 1 for the '__MAIN' index 
                        // fetching the 5th argument and up(1-based index, 4 is 0-based) requires an offset
                        if (i > 3)
                        {
                            nParameterSize = nParameterSize + 8;
                        }
                        i++;
                    }
                    else
                    {
                        // Generate local variables assignments of native functions
                        PushAttributes(true);
                        Adapter.Generate(inputAssigns[j]);
                        FreeLeftOverRegister();
                        PopAttributes();
                    }
                }
            }

            return sortedInputAssigns;
        }

        /// <summary>
        /// Generate call for external declared function
        /// </summary>
        /// <param name="call">call expression</param>
        /// <param name="signToCall">signature of the called function, method or FB</param>
        /// <param name="calltype">call type (function, method or FB)</param>
        /// <param name="expCallTarget">expression of call target</param>
        private void GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, KindOfCall calltype,
            IExpression expCallTarget,
            Register regVFTablePtr)
        {
            // External calls support only the Windows x64 convention and need SSE2 or AVX for
            // real-valued parameters.
            m_cpu.Assert(!m_cpu.bSystemVCallingConvention, "Invalid system call");
            if (!bAVX && !bSSE2)
            {
                Assert(false, "c++_compatible attribute needs SSE2/AVX unit enabled. Check targetsettings.");
                return;
            }

            //push already used registers
            m_cpu.CodePushAllUsedRegisters();

            //register level, where all the calculations for the parameters should start
            m_cpu.SetupNewRegisterLevel(regVFTablePtr);

            // Sort parameters according to their offsets
            bool bCPPCompatible = CPPCompatible(signToCall) || CPPExternal(signToCall);
            int nParameterSize = 0;
            SortedList<int, IAssignmentExpression> sortedInputAssigns =
                SortInputAssigns(signToCall, call.InputAssigns, bCPPCompatible, out nParameterSize);

            // Generate allocation of local variables
            m_cpu.CodeAllocateStack(nParameterSize + 32);

            int nRecordParameterSize = 0;
            if (bVersionGreaterEqualV35600)
            {
                // Only consider extra space for parameters on stack that is more than implicitly reserved by signature
                // Also account for parameters in registers that don't actually require stack space
                if (nParameterSize > signToCall.Size)
                {
                    nRecordParameterSize = nParameterSize - signToCall.Size;
                    m_cpu.RecordCodeGenStack(nRecordParameterSize);
                }
            }
            else
            {
                // Leave in for old false assumption. Never subtract
                // parameter registers from pushed parameter memory size
                // x64 calling convention reserves 32byte parameter space
                m_cpu.RecordCodeGenStack(32);
                nRecordParameterSize = 32;
            }

            //calculate stack position: always needs +32byte offset for x64 parameters
            //(and not extra offset for variables, since thats already given by signature)
            int nParamOffset = 32;

            //push all assignment parameters on stack/in-register depending on their index
            for (int i = 0; i < sortedInputAssigns.Count; i++)
            {
                IAssignmentExpression assignment = sortedInputAssigns.Values[i];
                TypeClass tclass = assignment.Type.Class; // in-register

                //check for 'using' struct value parameter: c++ compatible calling convention for return values of that format
                bool bFBValueMethodStructParam = false;
                // A user-defined value that has the CreateValueReturn flag is passed as a 64-bit
                // pointer in a register. Any other structured value is rejected as an error.
                if (assignment.Type.Class == TypeClass.T_USERDEF)
                {
                    IUserdefType uType = assignment.Type as IUserdefType;
                    ISignature valTypeSig = m_scope[uType.SignatureId];
                    bFBValueMethodStructParam = valTypeSig != null && valTypeSig.GetFlag(SignatureFlag.CreateValueReturn);
                    if (bFBValueMethodStructParam)
                    {
                        //set param-type to 64 bit pointer sized value, in-register
                        tclass = TypeClass.T_ULINT;
                    }
                }

                if (!Adapter.IsScalar(tclass) && !bFBValueMethodStructParam)
                {
                    m_cpu.AppendError("Structured value types not allowed in external function calls");
                }
                else
                {
                    bool isReal = Adapter.IsReal(tclass);

                    // Retrieve register used for parameters
                    Register parameterRegister = null;
                    // Only indices 0 to 3 get a parameter register. isReal picks an XMM register
                    // rather than an integer one for that slot.
                    if (i < 4)
                    {
                        parameterRegister = m_cpu.SetParameterRegister(i, isReal);
                    }

                    Register assignmentRegister = null;
                    // This version check must match the one in GenerateCall2 that decides whether
                    // the parameter registers are locked. It also decides whether the whole
                    // assignment or only its RValue is generated.
                    if (bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100 || bVersionGreaterEqualV351120)
                    {
                        //generate assignment target expression on accu: 
                        //(lvalue expression should be handled different from regular r'+l'value
                        //expression to pass the parameter to the C-codex86 correctly)
                        PushAttributes();
                        TopOfStack.RValueOnly = true;     // necessary for 'LRep' for enum assignments
                        Adapter.Generate(assignment);     // assignment.RValue caused wrong offsets for enum/alias assignments
                        assignmentRegister = TopOfStack.Register;
                        PopAttributes();
                    }
                    else
                    {
                        //generate rvalue expression on accu
                        PushAttributes();
                        Adapter.Generate(assignment.RValue);
                        assignmentRegister = TopOfStack.Register;
                        PopAttributes();

                        if (bFBValueMethodStructParam)
                        {
                            //create value on param register, instead of load valuereg
                            //load pointer-'pointer'-register to parameter register -> e.g. mov rcx,rdx (symmetrical call semantics)
                            m_cpu.CodeLoad(TypeClass.T_ULINT, assignmentRegister, null, 0, assignmentRegister);
                        }
                    }

                    if (parameterRegister != null)
                    {
                        // Move values from register into register for parameters
                        if (assignmentRegister != parameterRegister)
                        {
                            Assert(!parameterRegister.Used, "Register already used");
                            parameterRegister.Use();
                            m_cpu.CodeMove(assignmentRegister, parameterRegister, tclass);
                            m_cpu.DeallocateRegister(assignmentRegister);
                        }
                    }
                    else
                    {
                        // For other parameter save on stack
                        // need to add signature+32 - stack offset: push all parameters in standard-sequence
                        m_cpu.CodeStore(tclass, m_cpu.StackPointer, null, nParamOffset, assignmentRegister);
                        nParamOffset += 8;
                        m_cpu.DeallocateRegister(assignmentRegister);
                    } //else
                    // The parameter-register selection is reset after each argument, so the next
                    // index picks its own register.
                    m_cpu.ResetParameterRegister();
                } //else
            } //for push params

            //check stack pos boundaries
            Assert(nParamOffset <= nParameterSize + 32, "Invalid stack usage");

            // Generate code for call target
            PushAttributes();
            Adapter.Generate(expCallTarget);
            Register callTarget = TopOfStack.Register;
            PopAttributes();

            // Generate breakpoint before call instruction
            if (call is ICallExpression4)
                m_cpu.DefineBeforeCallBreakpoint(call as ICallExpression4);

            // Generate call instruction
            m_cpu.CodeCall(callTarget);
            // Generate breakpoint after call instruction
            m_cpu.DefineBreakpoint(call);
            m_cpu.DeallocateRegister(callTarget);

            // Generate adjustment of stack pointer instruction after call
            // free always (CE-21138)
            m_cpu.CodeFreeStack(nParameterSize + 32);
            // Undoes the earlier RecordCodeGenStack so the recorded stack depth stays balanced.
            m_cpu.RecordCodeGenStack(-nRecordParameterSize);

            // Retrieve return value
            TypeClass outputTypeClass = TypeClass.T_LWORD;
            Assert(signToCall.Outputs.Length <= 1, "Invalid signature for external call");
            if (signToCall.Outputs.Length >= 1)
            {
                IVariable returnOutput = signToCall.Outputs[0];
                if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)14, (ushort)0))
                {
                    if (!Adapter.IsScalar(returnOutput.CompiledType.Class) && Adapter.IsLikeScalar(returnOutput.CompiledType))
                        outputTypeClass = TypeClass.T_LWORD;
                    else
                        outputTypeClass = returnOutput.CompiledType.Class;
                }
                else
                {
                    outputTypeClass = returnOutput.CompiledType.DeRefType.Class;  // enum could be ICompiledType - where GetReal() is defined
                }

                // A structured result is reported as an error, then treated as LWORD so that code
                // generation can continue.
                if (!Adapter.IsScalar(outputTypeClass))
                {
                    m_cpu.AppendError("Structured return value not allowed in external function calls");
                    outputTypeClass = TypeClass.T_LWORD;
                }
            }
            // This has to happen before the return register is inspected, so that the registers in
            // use before the call count again as used.
            m_cpu.RestoreRegisterLevel();      // back to previous registerlevel to retrieve the registers used before

            // adjust return register
            Register registerOutput = m_cpu.R_RAX;
            if (Adapter.IsReal(outputTypeClass))
                registerOutput = m_cpu.R_XMM_RETURNVALUE;
            else if (bVersionGreaterEqualV35800 && Adapter.GetTypeSize(outputTypeClass) < 8)
            {
                // Assume x64 calling convention: sign extend if necessary
                TypeClass sign = TypeClass.T_LWORD;
                if (Adapter.IsSigned(outputTypeClass))
                    sign = TypeClass.T_LINT;

                m_cpu.CodeConvert(registerOutput, outputTypeClass, sign);
            }

            // make working copy
            if (registerOutput.Used)
            {
                Register outReg;
                // Move reg from accu to stack or to other reg after c++call is executed otherwise registers may get overwritten
                if (Adapter.IsReal(outputTypeClass))
                    outReg = m_cpu.AllocateRegister(RegisterType.SCALAR_XMM);
                else
                    outReg = m_cpu.AllocateRegister();

                if (bVersionGreaterEqualV35500)
                {
                    outReg.Free();
                    Assert(outReg.Usage == (int)RegisterType.None, "Invalid register usage");
                }

                m_cpu.CodeMove(registerOutput, outReg, outputTypeClass);
                registerOutput = outReg;
            }

            // pop all used registers
            m_cpu.CodePopAllUsedRegisters();

            registerOutput.Use();
            TopOfStack.Register = registerOutput;

            // Generate breakpoint after call instruction
            if (m_bGenerateBreakpointMarkAfterExternalCall)
                m_cpu.AppendNops(1);
        }

        /// <summary>
        /// Code generation for empty statements
        /// </summary>
        /// <param name="empty">empty statement</param>
        /// <returns></returns>
        public bool Generate(IEmptyStatement empty)
        {
            return false;
        }
    }
}
