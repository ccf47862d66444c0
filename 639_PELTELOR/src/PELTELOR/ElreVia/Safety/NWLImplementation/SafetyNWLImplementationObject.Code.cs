// The network code of a safety POU, declared by no part: written from its callers (AbstractSafetyPOUObject's
// GenerateCodeImpl, ClearObject and BuildObjectFromCode) against this version's op codes, as the code reader and the
// safety checker (637's instruction checker) read them. Each network starts with a NetworkHead (its title, comment
// and label after it); an operand is PushVar (variable) or PushVal (constant); an operator box pushes its inputs and
// chains its operator (the third and later input with the extension flag); SEL, MUX (PushVal 0, selector, one MuxIf
// per input, MuxEnd with the last case), EQ..GE and the conversions (ToBool/NormVal/ChkVal, input type in bits 8-15, result type in the low
// byte) likewise; a function block call is CallBegin, its inputs (value, PopVar instance.input, or EmptyPin), PushAdr
// instance, CallPou type, its outputs (PushVar instance.output, PopVar target, or EmptyPin), CallEnd; an assignment is
// CopyVar per output (CondJump/CondReturn for jumps and returns); a negated pin is NOT with the extension flag; a box
// the safety instruction set does not know is ErrOp with its input count. The lines of an outcommented network carry
// the Commented bit. The element id table maps each instruction's offset to its item (offset + 1 to the operand
// within a tree, the instance of a call, the output of an assignment), as the box tree dumper of the older
// instruction set did.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    public partial class SafetyNWLImplementationObject
    {
        /// <summary>
        /// Bit 16 of a line's argument, inside the flag byte (bits 16 to 23) that the reader masks
        /// out. On a NOT it means "negate the tree below". On a chained operator it means "add one
        /// more input to the box below".
        /// </summary>
        private const int EXTENDED_FLAG = 0x00010000;
        /// <summary>
        /// ErrOp keeps its input count in the flag byte and the box type's string ref in the low 16
        /// bits. With three inputs and string ref 5 the argument is (3 &lt;&lt; 16) | 5 = 0x30005,
        /// which the reader splits back into 3 and 5.
        /// </summary>
        private const int ERROP_ARITY_SHIFT = 16;
        /// <summary>
        /// The reader starts after a head of CODE_SECTION_HEAD_SIZE and steps by this size. A
        /// section length of 20 gives lines at offsets 8, 12 and 16.
        /// </summary>
        private const int CODE_LINE_SIZE = 4;
        private const int CODE_SECTION_HEAD_SIZE = 8;
        /// <summary>
        /// An operand that equals this once trimmed counts as unset, like null or empty. It gets no
        /// table entry and no code line.
        /// </summary>
        private const string UNSET_OPERAND = "???";

        /// <summary>
        /// Maps op codes back to box type names for the reader's generic operator case. An op code
        /// that reaches that case without an entry here makes the read throw.
        /// </summary>
        private static readonly Dictionary<SafetyOpCodes, string> _operatorNames = new Dictionary<SafetyOpCodes, string>
        {
            { SafetyOpCodes.NotOpCode, "NOT" }, { SafetyOpCodes.AndOpCode, "AND" }, { SafetyOpCodes.OrOpCode, "OR" },
            { SafetyOpCodes.XorOpCode, "XOR" }, { SafetyOpCodes.Add, "ADD" }, { SafetyOpCodes.SubOpCode, "SUB" },
            { SafetyOpCodes.Mul, "MUL" }, { SafetyOpCodes.Div, "DIV" }, { SafetyOpCodes.Eq, "EQ" }, { SafetyOpCodes.Ne, "NE" },
            { SafetyOpCodes.Lt, "LT" }, { SafetyOpCodes.Le, "LE" }, { SafetyOpCodes.Gt, "GT" }, { SafetyOpCodes.Ge, "GE" },
        };

        /// <summary>Removes all networks (the POU is rebuilt from its code).</summary>
        public void ClearNetworks()
        {
            // Removing from the end keeps the index of every remaining network valid. The single
            // update afterwards replaces one update per removal.
            while (_networkList.Count > 0)
                RemoveNetworkWithoutUpdate(_networkList.Count - 1);
            TriggerUpdate();
        }

        #region code generation

        /// <summary>The names, labels, texts, box types and instance parameters the instructions refer to.</summary>
        internal void CodeAddStringsToTable(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyVarDeclObject snivd,
            List<ISafetyDeclarationTableEntry> allEntries)
        {
            // The empty string is entered before any network's strings, so it has an entry
            // whatever the networks hold.
            sstw.AddString(string.Empty);
            foreach (INetwork network in _networkList)
            {
                // All three are entered even when empty. CodeAddInstructions looks up only the
                // ones that are not empty.
                sstw.AddString(network.Title);
                sstw.AddString(network.Comment);
                sstw.AddString(network.Label);
                // The collector is handed each operand, box type and call member. Of these it
                // enters everything except constants, which CodeAddConstantsToTable enters.
                foreach (IBoxTree tree in Trees(network))
                    WalkTree(tree, new StringCollector(sstw));
            }
        }

        /// <summary>The constants of the networks' operands, and the DINT zero a MUX starts from.</summary>
        internal void CodeAddConstantsToTable(SafetyCodeWriter scw, SafetyValueTableWriter svtw, SafetyVarDeclObject snivd)
        {
            // Constant operands go into the value table here, together with one DINT zero per MUX
            // box.
            foreach (INetwork network in _networkList)
                foreach (IBoxTree tree in Trees(network))
                    WalkTree(tree, new ConstantCollector(svtw));
        }

        /// <summary>The inputs and outputs of the called instances ("instance.parameter"), as component declarations.</summary>
        internal void CodeAddCompoDeclarations(SafetyCodeWriter scw, SafetyVarDeclObject snivd, List<ISafetyDeclarationTableEntry> compoEntries)
        {
            // One collector serves every network, so a member already entered for an earlier call
            // of the same instance is not entered again.
            CompoCollector collector = new CompoCollector(compoEntries);
            foreach (INetwork network in _networkList)
                foreach (IBoxTree tree in Trees(network))
                    WalkTree(tree, collector);
        }

        /// <summary>The instructions of all networks and the closing EndOfCode, with the items' element ids.</summary>
        internal void CodeAddInstructions(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyValueTableWriter svtw,
            SafetyVarDeclObject snivd, SafetyElementIdTableWriter seiw, bool bFunctionBlock)
        {
            InstructionWriter writer = new InstructionWriter(scw, sstw, svtw, seiw);
            foreach (INetwork network in _networkList)
            {
                // Set before the NetworkHead, so every line of the network, the head included,
                // carries the bit. The reader takes the network's OutCommented from the head's bit
                // only.
                writer.Commented = network.OutCommented;
                // The head carries the network's element id at its own offset, which the reader
                // gives to the new Network.
                writer.Write(SafetyOpCodes.NetworkHead, 0, network);
                // Title and comment go through WriteViewOnly, so they carry neither the network's
                // Commented bit nor an element id. The reader recognises them by their raw codes
                // 0x41 and 0x42.
                if (!string.IsNullOrEmpty(network.Title))
                    writer.WriteViewOnly(SafetyOpCodes.Title, sstw.GetStringRef(network.Title));
                if (!string.IsNullOrEmpty(network.Comment))
                    writer.WriteViewOnly(SafetyOpCodes.Comment, sstw.GetStringRef(network.Comment));
                // The label is an ordinary line: it gets the Commented bit but no element id.
                if (!string.IsNullOrEmpty(network.Label))
                    writer.Write(SafetyOpCodes.Label, sstw.GetStringRef(network.Label), null);
                foreach (IBoxTree tree in Trees(network))
                    writer.WriteTree(tree);
            }
            // Reset so that EndOfCode never carries the Commented bit, even when the last network
            // is outcommented.
            writer.Commented = false;
            writer.Write(SafetyOpCodes.EndOfCode, 0, null);
        }

        /// <summary>
        /// The collectors and the writer both use this enumeration, so tables are filled for
        /// exactly the trees whose code is written. Null slots are skipped.
        /// </summary>
        private static IEnumerable<IBoxTree> Trees(INetwork network)
        {
            for (int i = 0; i < network.NetworkItemCount; i++)
            {
                IBoxTree tree = network.GetTree(i);
                if (tree != null)
                    yield return tree;
            }
        }

        /// <summary>
        /// For example, " ??? " trims to "???" and is unset, while "x" is set.
        /// </summary>
        private static bool IsSet(string stOperand)
        {
            return !string.IsNullOrEmpty(stOperand) && stOperand.Trim() != UNSET_OPERAND;
        }

        /// <summary>
        /// True only for an operand tree whose operand is an ISafetyOperand with EmptyPin set.
        /// Boxes and every other tree give false.
        /// </summary>
        private static bool IsEmptyPin(IBoxTree tree)
        {
            IBoxTreeOperand operandTree = tree as IBoxTreeOperand;
            return operandTree != null && operandTree.Operand is ISafetyOperand && ((ISafetyOperand)operandTree.Operand).EmptyPin;
        }

        /// <summary>
        /// Anything SafetyValueChecker types as legal counts as a constant. This one test decides
        /// PushVal versus PushVar, and the value table versus the string table, so the collectors
        /// and the writer agree.
        /// </summary>
        private static bool IsConstant(string stOperand)
        {
            return new SafetyValueChecker(stOperand.Trim()).Type != SafetyTypes.stILLEGAL;
        }

        /// <summary>
        /// Only Negation2 of an IFlags2 counts. Flags of other kinds never negate.
        /// </summary>
        private static bool IsNegated(IFlags flags)
        {
            return flags is IFlags2 && ((IFlags2)flags).Negation2;
        }

        /// <summary>
        /// The split is at the first "_TO_", so "INT_TO_DINT" gives "INT" and "DINT". It is true
        /// only when neither part maps to UNKNOWN. A type without "_TO_" returns false with both
        /// left UNKNOWN.
        /// </summary>
        private static bool IsConversion(string stBoxType, out CodeFormatBaseType inType, out CodeFormatBaseType outType)
        {
            inType = outType = CodeFormatBaseType.UNKNOWN;
            int nIndex = stBoxType.IndexOf("_TO_", StringComparison.Ordinal);
            if (nIndex < 0)
                return false;
            inType = SafetyTypes.ToBaseType(stBoxType.Substring(0, nIndex));
            outType = SafetyTypes.ToBaseType(stBoxType.Substring(nIndex + 4));
            return inType != CodeFormatBaseType.UNKNOWN && outType != CodeFormatBaseType.UNKNOWN;
        }

        /// <summary>A function block call: a box with an instance that is no operator, conversion, SEL or MUX.</summary>
        private static bool IsCall(IBoxTreeBox box)
        {
            CodeFormatBaseType inType, outType;
            // A box whose instance is empty or "???" is not a call. It falls through to the
            // operator, conversion, SEL, MUX or ErrOp branches.
            return box.Instance != null && IsSet(box.Instance.OperandExpr) && box.BoxType != "SEL" && box.BoxType != "MUX"
                && !SafetyCodeWriterHelper.IsOtherOperatorCode(box.BoxType) && !IsConversion(box.BoxType, out inType, out outType);
        }

        /// <summary>
        /// An instance "fb1 " with parameter "IN" gives "fb1.IN". The reader's Parameter strips
        /// everything up to the first dot to get "IN" back.
        /// </summary>
        private static string MemberName(IBoxTreeBox box, string stParam)
        {
            return box.Instance.OperandExpr.Trim() + "." + stParam;
        }

        /// <summary>
        /// A missing types array, an array shorter than i, or an empty entry all give SAFEBOOL.
        /// </summary>
        private static string ParamType(IParamList paramList, int i)
        {
            string[] types = paramList.Types;
            return types != null && i < types.Length && !string.IsNullOrEmpty(types[i]) ? types[i] : SafetyTypes.stSAFEBOOL;
        }

        /// <summary>Walks a tree in the order its code is written, handing each part to the collector.</summary>
        private static void WalkTree(IBoxTree tree, ITreeCollector collector)
        {
            if (tree is IBoxTreeOperand)
            {
                IOperand operand = ((IBoxTreeOperand)tree).Operand;
                // Empty pins and unset operands are handed nothing, just as WriteOperand writes no
                // line for them.
                if (!IsEmptyPin(tree) && IsSet(operand.OperandExpr))
                    collector.Operand(operand.OperandExpr.Trim());
            }
            else if (tree is IBoxTreeAssign)
            {
                IBoxTreeAssign assign = (IBoxTreeAssign)tree;
                if (assign.RValue != null)
                    WalkTree(assign.RValue, collector);
                // Jump labels are handed like assignment targets, because CondJump looks them up
                // with StringRef just as CopyVar does.
                foreach (IOperand output in assign.Outputs.List)
                    if (output != null && IsSet(output.OperandExpr))
                        collector.Operand(output.OperandExpr.Trim());
            }
            else if (tree is IBoxTreeBox)
            {
                IBoxTreeBox box = (IBoxTreeBox)tree;
                foreach (IBoxTree input in box.InputItemList)
                    WalkTree(input, collector);
                // The box is handed after its inputs. StringCollector enters its type, which ErrOp
                // and CallPou refer to.
                collector.Box(box);
                if (box.BoxType == "MUX")
                    collector.MuxStart();
                if (IsCall(box))
                {
                    // The instance, every input and output member with its type, and each set
                    // output target are handed. WriteCall refers to each of these by string ref,
                    // including members whose pin is empty.
                    collector.Operand(box.Instance.OperandExpr.Trim());
                    string[] inputNames = box.InputParams.Names;
                    for (int i = 0; i < inputNames.Length; i++)
                        collector.Member(box, inputNames[i], ParamType(box.InputParams, i), true);
                    string[] outputNames = box.OutputParams.Names;
                    IOperand[] outputs = box.Outputs.List;
                    for (int i = 0; i < outputNames.Length; i++)
                    {
                        collector.Member(box, outputNames[i], ParamType(box.OutputParams, i), false);
                        if (i < outputs.Length && outputs[i] != null && IsSet(outputs[i].OperandExpr))
                            collector.Operand(outputs[i].OperandExpr.Trim());
                    }
                }
            }
            else if (tree is IBoxTreeTerminator && ((IBoxTreeTerminator)tree).Input != null)
            {
                WalkTree(((IBoxTreeTerminator)tree).Input, collector);
            }
            else if (tree is IBoxTreeParallel)
            {
                foreach (IBoxTree branch in ((IBoxTreeParallel)tree).Trees)
                    WalkTree(branch, collector);
            }
            else if (tree is IBoxTreeDemux && ((IBoxTreeDemux)tree).Input != null)
            {
                WalkTree(((IBoxTreeDemux)tree).Input, collector);
            }
        }

        /// <summary>
        /// Each pass over the trees fills one table, so every collector ignores the parts its table
        /// does not hold.
        /// </summary>
        private interface ITreeCollector
        {
            void Operand(string stOperand);
            void Box(IBoxTreeBox box);
            void MuxStart();
            void Member(IBoxTreeBox box, string stParam, string stType, bool bInput);
        }

        private class StringCollector : ITreeCollector
        {
            private readonly SafetyStringTableWriter _sstw;

            internal StringCollector(SafetyStringTableWriter sstw)
            {
                _sstw = sstw;
            }

            public void Operand(string stOperand)
            {
                // Entered with the same true flag that StringRef passes when WriteOperand and the
                // other writers look the names up.
                if (!IsConstant(stOperand))
                    _sstw.AddString(stOperand, true);
            }

            public void Box(IBoxTreeBox box)
            {
                _sstw.AddString(box.BoxType);
            }

            public void MuxStart()
            {
            }

            public void Member(IBoxTreeBox box, string stParam, string stType, bool bInput)
            {
                // Both the "instance.parameter" name and its type are entered, since the type is
                // named by the component declaration.
                _sstw.AddString(MemberName(box, stParam), true);
                _sstw.AddString(stType);
            }
        }

        private class ConstantCollector : ITreeCollector
        {
            private readonly SafetyValueTableWriter _svtw;

            internal ConstantCollector(SafetyValueTableWriter svtw)
            {
                _svtw = svtw;
            }

            public void Operand(string stOperand)
            {
                if (IsConstant(stOperand))
                    _svtw.AddValue(stOperand);
            }

            public void Box(IBoxTreeBox box)
            {
            }

            public void MuxStart()
            {
                // This is the value WriteBox looks up with the same three arguments for the
                // PushVal that opens a MUX, one entry per MUX.
                _svtw.AddValue(0, CodeFormatBaseType.DINT, ConstantUsage.Normal);
            }

            public void Member(IBoxTreeBox box, string stParam, string stType, bool bInput)
            {
            }
        }

        private class CompoCollector : ITreeCollector
        {
            private readonly List<ISafetyDeclarationTableEntry> _compoEntries;

            internal CompoCollector(List<ISafetyDeclarationTableEntry> compoEntries)
            {
                _compoEntries = compoEntries;
            }

            public void Operand(string stOperand)
            {
            }

            public void Box(IBoxTreeBox box)
            {
            }

            public void MuxStart()
            {
            }

            public void Member(IBoxTreeBox box, string stParam, string stType, bool bInput)
            {
                string stName = MemberName(box, stParam);
                // Compared by name, so an instance called from two boxes or two networks declares
                // each member once, with the type of its first occurrence.
                if (_compoEntries.Exists(e => e.Name == stName))
                    return;
                // Inputs become SUB_INPUT and outputs SUB_OUTPUT, and the type comes from
                // ParamType.
                _compoEntries.Add(new SafetyDeclarationTableEntry(bInput ? "SUB_INPUT" : "SUB_OUTPUT", stName, stType, string.Empty, string.Empty, false));
            }
        }

        /// <summary>Writes the code lines of the networks' trees.</summary>
        private class InstructionWriter
        {
            private readonly SafetyCodeWriter _scw;
            private readonly SafetyStringTableWriter _sstw;
            private readonly SafetyValueTableWriter _svtw;
            /// <summary>
            /// May be null. No element ids are then recorded, and SetId on the reader's side leaves
            /// items with the ids they were created with.
            /// </summary>
            private readonly SafetyElementIdTableWriter _seiw;

            internal InstructionWriter(SafetyCodeWriter scw, SafetyStringTableWriter sstw, SafetyValueTableWriter svtw, SafetyElementIdTableWriter seiw)
            {
                _scw = scw;
                _sstw = sstw;
                _svtw = svtw;
                _seiw = seiw;
            }

            /// <summary>The lines of an outcommented network carry the Commented bit.</summary>
            internal bool Commented { get; set; }

            internal void Write(SafetyOpCodes opCode, int nArg, INWLItem item)
            {
                // The id is keyed by the offset of the line about to be written, which is the
                // _nOffset the reader holds when it reads that line.
                if (item != null && _seiw != null)
                    _seiw.AddElementId(_scw.Position, (int)item.Id);
                // The Commented op code bit is added on top of the op code itself, so the line is
                // still recognised by its op code when read back.
                uint uOpCode = (uint)opCode | (Commented ? (uint)SafetyOpCodes.Commented : 0u);
                _scw.WriteCodeLine(unchecked((int)uOpCode), nArg);
            }

            /// <summary>A line the checker only shows (title, comment): its op code holds the Commented bits already.</summary>
            internal void WriteViewOnly(SafetyOpCodes opCode, int nArg)
            {
                _scw.WriteCodeLine(unchecked((int)(uint)opCode), nArg);
            }

            /// <summary>An item within the line written next (the operand of a tree, a call's instance, an output).</summary>
            private void MarkInner(INWLItem item)
            {
                // Must be called before the Write of that line, while Position still points at it.
                // The reader's lines are CODE_LINE_SIZE apart, so offset + 1 never coincides with
                // another line's own key.
                if (item != null && _seiw != null)
                    _seiw.AddElementId(_scw.Position + 1, (int)item.Id);
            }

            private int StringRef(string stName)
            {
                // Trimmed and looked up with the flag the names were entered with.
                return _sstw.GetStringRef(stName.Trim(), true);
            }

            internal void WriteTree(IBoxTree tree)
            {
                // Terminators and demuxes contribute only the code of their input. One without an
                // input writes nothing.
                if (tree is IBoxTreeOperand)
                    WriteOperand((IBoxTreeOperand)tree);
                else if (tree is IBoxTreeAssign)
                    WriteAssign((IBoxTreeAssign)tree);
                else if (tree is IBoxTreeBox)
                    WriteBox((IBoxTreeBox)tree);
                else if (tree is IBoxTreeTerminator && ((IBoxTreeTerminator)tree).Input != null)
                    WriteTree(((IBoxTreeTerminator)tree).Input);
                else if (tree is IBoxTreeDemux && ((IBoxTreeDemux)tree).Input != null)
                    WriteTree(((IBoxTreeDemux)tree).Input);
                else if (tree is IBoxTreeParallel)
                    WriteParallel((IBoxTreeParallel)tree);
            }

            private void WriteOperand(IBoxTreeOperand tree)
            {
                string stOperand = tree.Operand.OperandExpr;
                // An unset operand leaves no line and no element id.
                if (!IsSet(stOperand))
                    return;
                // The operand gets its id at offset + 1 and the tree at the line's own offset,
                // matching OperandTree's SetId(tree, 0) and SetId(tree.Operand, 1).
                MarkInner(tree.Operand);
                if (IsConstant(stOperand))
                    Write(SafetyOpCodes.PushVal, _svtw.GetValueId(stOperand.Trim()), tree);
                else
                    Write(SafetyOpCodes.PushVar, StringRef(stOperand), tree);
                // The reader pops the tree just built and sets its Negation2 instead of building a
                // NOT box.
                if (IsNegated(tree.Flags))
                    Write(SafetyOpCodes.NotOpCode, EXTENDED_FLAG, null);
            }

            /// <summary>Parallel branches: each branch's code in turn.</summary>
            private void WriteParallel(IBoxTreeParallel parallel)
            {
                foreach (IBoxTree branch in parallel.Trees)
                    WriteTree(branch);
            }

            private void WriteAssign(IBoxTreeAssign assign)
            {
                // The right-hand value is written once, before all outputs. The reader wraps it in
                // an assignment at the first output line, and each later output line finds that
                // assignment on top and adds to it.
                if (assign.RValue != null)
                    WriteTree(assign.RValue);
                foreach (IOperand output in assign.Outputs.List)
                {
                    if (output == null)
                        continue;
                    MarkInner(output);
                    // Jump is tested before Return and both before IsSet. A return output writes
                    // CondReturn 0 whatever its text, and the reader names it "RETURN".
                    if (output.Flags.Jump)
                        Write(SafetyOpCodes.CondJump, StringRef(output.OperandExpr), assign);
                    else if (output.Flags.Return)
                        Write(SafetyOpCodes.CondReturn, 0, assign);
                    else if (IsSet(output.OperandExpr))
                        Write(SafetyOpCodes.CopyVar, StringRef(output.OperandExpr), assign);
                }
            }

            private void WriteInputs(IBoxTreeBox box)
            {
                foreach (IBoxTree input in box.InputItemList)
                    WriteTree(input);
            }

            private void WriteBox(IBoxTreeBox box)
            {
                IBoxTree[] inputs = box.InputItemList;
                CodeFormatBaseType inType, outType;
                if (IsCall(box))
                {
                    WriteCall(box);
                }
                else if (IsConversion(box.BoxType, out inType, out outType))
                {
                    WriteInputs(box);
                    Write(ConversionOpCode(inType, outType), ((int)inType << 8) | (int)outType, box);
                }
                else if (box.BoxType == "MUX" && inputs.Length > 0)
                {
                    // Example MUX(K, a, b, c): PushVal 0, K, a, MuxIf 0, b, MuxIf 1, c, MuxIf 2,
                    // MuxEnd 2. The reader drops the zero at MuxIf 0 and builds the box input by
                    // input.
                    Write(SafetyOpCodes.PushVal, _svtw.GetValueId(0, CodeFormatBaseType.DINT, ConstantUsage.Normal), null);
                    WriteTree(inputs[0]);
                    for (int i = 1; i < inputs.Length; i++)
                    {
                        WriteTree(inputs[i]);
                        Write(SafetyOpCodes.MuxIf, i - 1, null);
                    }
                    // The argument is the index of the last MuxIf, and the line carries the box's
                    // element id.
                    Write(SafetyOpCodes.MuxEnd, inputs.Length - 2, box);
                }
                else if (box.BoxType == "SEL")
                {
                    WriteInputs(box);
                    // The reader pops exactly three trees for SEL, the last written being the
                    // second input.
                    Write(SafetyOpCodes.Sel, 0, box);
                }
                else if (box.BoxType == "NOT" || (SafetyCodeWriterHelper.IsOtherOperatorCode(box.BoxType) && inputs.Length == 1))
                {
                    WriteInputs(box);
                    SafetyOpCodes opCode, opCodeExt;
                    SafetyCodeWriterHelper.GetOpCode(box.BoxType, out opCode, out opCodeExt);
                    Write(opCode, 0, box);
                }
                else if (SafetyCodeWriterHelper.IsOtherOperatorCode(box.BoxType))
                {
                    SafetyOpCodes opCode, opCodeExt;
                    SafetyCodeWriterHelper.GetOpCode(box.BoxType, out opCode, out opCodeExt);
                    // Example AND(a, b, c): a, b, AND with argument 0, c, then the extension op
                    // code with EXTENDED_FLAG. The reader joins these back into one three-input
                    // box.
                    for (int i = 0; i < inputs.Length; i++)
                    {
                        WriteTree(inputs[i]);
                        if (i > 0)
                            Write(i == 1 ? opCode : opCodeExt, i == 1 ? 0 : EXTENDED_FLAG, i == inputs.Length - 1 ? box : null);
                    }
                }
                else
                {
                    // Not in the safety instruction set: the checker reports it and takes its inputs off the stack.
                    WriteInputs(box);
                    // The count is capped at 255 to fit the flag byte. The reader pops that many
                    // trees and restores their order.
                    Write(SafetyOpCodes.ErrOp, (Math.Min(inputs.Length, 0xFF) << ERROP_ARITY_SHIFT) | StringRef(box.BoxType), box);
                }
                // The negation follows the box's last line, which for a call is the value PushVar
                // after CallEnd.
                if (IsNegated(box.Flags))
                    Write(SafetyOpCodes.NotOpCode, EXTENDED_FLAG, null);
            }

            private static SafetyOpCodes ConversionOpCode(CodeFormatBaseType inType, CodeFormatBaseType outType)
            {
                // A BOOL or SAFEBOOL result is always ToBool, whatever the input. Otherwise equal
                // or wider result classes give NormVal, and narrower ones give ChkVal.
                if (outType == CodeFormatBaseType.BOOL || outType == CodeFormatBaseType.SAFEBOOL)
                    return SafetyOpCodes.ToBool;
                // The type codes grow with the width (BYTE 0x6x .. DINT 0xBx): widening keeps the value, narrowing checks it.
                return ((int)outType & 0xF0) >= ((int)inType & 0xF0) ? SafetyOpCodes.NormVal : SafetyOpCodes.ChkVal;
            }

            private void WriteCall(IBoxTreeBox box)
            {
                IBoxTree[] inputs = box.InputItemList;
                string[] inputNames = box.InputParams.Names;
                // CallBegin carries the box's id, which the reader's Box(string.Empty) takes at
                // that offset.
                Write(SafetyOpCodes.CallBegin, 0, box);
                // Inputs and names are paired only up to the shorter of the two lists.
                for (int i = 0; i < inputs.Length && i < inputNames.Length; i++)
                {
                    if (IsEmptyPin(inputs[i]))
                    {
                        // The empty pin's line carries the input tree's id, which the reader gives
                        // to the empty operand tree it builds.
                        Write(SafetyOpCodes.EmptyPin, StringRef(MemberName(box, inputNames[i])), inputs[i]);
                        continue;
                    }
                    WriteTree(inputs[i]);
                    // PopVar follows the input's code. The reader pops that tree and appends it
                    // with the parameter name taken after the dot.
                    Write(SafetyOpCodes.PopVar, StringRef(MemberName(box, inputNames[i])), null);
                }
                // The instance's id goes to offset + 1 of the PushAdr line, where the reader's
                // SetId(_call.Instance, 1) finds it.
                MarkInner(box.Instance);
                Write(SafetyOpCodes.PushAdr, StringRef(box.Instance.OperandExpr), null);
                // After CallPou the reader treats PushVar, PopVar and EmptyPin as the call's
                // outputs.
                Write(SafetyOpCodes.CallPou, StringRef(box.BoxType), null);
                string[] outputNames = box.OutputParams.Names;
                IOperand[] outputs = box.Outputs.List;
                string stValueOutput = null;
                for (int i = 0; i < outputNames.Length; i++)
                {
                    // A name beyond the end of the output list counts as a null output.
                    IOperand output = i < outputs.Length ? outputs[i] : null;
                    if (output == null)
                    {
                        // The output that feeds the tree the box stands in: read after the call.
                        if (stValueOutput == null)
                            stValueOutput = outputNames[i];
                        continue;
                    }
                    // An empty-pin or unset output writes EmptyPin with the output's own id at
                    // that line.
                    if (output is ISafetyOperand && ((ISafetyOperand)output).EmptyPin || !IsSet(output.OperandExpr))
                    {
                        Write(SafetyOpCodes.EmptyPin, StringRef(MemberName(box, outputNames[i])), output);
                        continue;
                    }
                    // The reader keeps this member's parameter name pending until the PopVar that
                    // follows names the target.
                    Write(SafetyOpCodes.PushVar, StringRef(MemberName(box, outputNames[i])), null);
                    MarkInner(output);
                    Write(SafetyOpCodes.PopVar, StringRef(output.OperandExpr), output);
                }
                Write(SafetyOpCodes.CallEnd, 0, null);
                // The reader recognises this PushVar because the call is on top of its stack and
                // the name starts with the instance and a dot. It adds an output with a null
                // operand instead of pushing an operand tree.
                if (stValueOutput != null && box.Outputs.List.Length > 0)
                    Write(SafetyOpCodes.PushVar, StringRef(MemberName(box, stValueOutput)), null);
            }
        }

        #endregion

        #region networks from code

        /// <summary>
        /// Reads the code section written by CodeAddInstructions back into networks (appended to this list); the element
        /// id table, where there is one, gives the items their ids again.
        /// </summary>
        internal void CodeCreateFUPFromCode(SafetyCodeReaderHelper scrh, SafetyCodeReader scr, SafetyStringTableReader sstr,
            SafetyValueTableReader svtr, SafetyDeclarationTableReader sdtr, SafetyElementIdTableReader seir)
        {
            int nTag = scr.ReadSectionTag();
            // Anything but the instance code section is rejected before any line is read.
            scrh.CheckSectionTag(nTag, CodeFormatSectionTags.InstCallCode);
            int nSectionLength = scr.ReadInt32();
            NetworkBuilder builder = new NetworkBuilder(this, sstr, svtr, seir);
            for (int nOffset = CODE_SECTION_HEAD_SIZE; nOffset < nSectionLength; nOffset += CODE_LINE_SIZE)
            {
                int nCode, nArg;
                scr.ReadCodeLine(out nCode, out nArg);
                // nOffset is the line's offset within the section, the key the element id table
                // uses.
                builder.Read(nOffset, nCode, nArg);
            }
            // Closes the last network, since EndOfCode itself ends nothing.
            builder.EndNetwork();
        }

        /// <summary>Rebuilds the trees of the networks from their code lines, on a stack as the checker reads them.</summary>
        private class NetworkBuilder
        {
            private readonly SafetyNWLImplementationObject _owner;
            private readonly SafetyStringTableReader _sstr;
            private readonly SafetyValueTableReader _svtr;
            private readonly SafetyElementIdTableReader _seir;
            /// <summary>
            /// A list rather than a Stack, so EndNetwork can append what remains from the bottom
            /// up, in the order the trees were written.
            /// </summary>
            private readonly List<IBoxTree> _stack = new List<IBoxTree>();
            private Network _network;
            /// <summary>
            /// The offset of the line being read, the base of every SetId.
            /// </summary>
            private int _nOffset;

            // the call being read
            private BoxTreeBox _call;
            /// <summary>
            /// False from CallBegin until CallPou. PopVar and EmptyPin before CallPou are inputs;
            /// after it they are outputs.
            /// </summary>
            private bool _bCallOutputs;
            private string _stPendingOutput;
            /// <summary>
            /// The box pushed by the last CallEnd. It is kept until its value output is read or the
            /// next call ends.
            /// </summary>
            private BoxTreeBox _lastCall;

            internal NetworkBuilder(SafetyNWLImplementationObject owner, SafetyStringTableReader sstr, SafetyValueTableReader svtr,
                SafetyElementIdTableReader seir)
            {
                _owner = owner;
                _sstr = sstr;
                _svtr = svtr;
                _seir = seir;
            }

            /// <summary>
            /// An offset without an entry, or no table at all, leaves the item's id unchanged.
            /// </summary>
            private void SetId(INWLItem item, int nDelta)
            {
                int nId;
                if (item != null && _seir != null && _seir.TryGetElementId(_nOffset + nDelta, out nId))
                    item.Id = nId;
            }

            private IBoxTree Pop()
            {
                // Malformed code that pops more than was pushed fails with a SafetyException
                // rather than an index error.
                if (_stack.Count == 0)
                    throw new SafetyException(StringsSafety.InternalErrorOccured);
                IBoxTree top = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
                return top;
            }

            private void Push(IBoxTree tree)
            {
                _stack.Add(tree);
            }

            /// <summary>
            /// "fb1.IN" gives "IN", and "a.b.c" gives "b.c". A name without a dot is returned
            /// whole, since IndexOf gives -1.
            /// </summary>
            private static string Parameter(string stMember)
            {
                return stMember.Substring(stMember.IndexOf('.') + 1);
            }

            private BoxTreeOperand OperandTree(string stOperand)
            {
                BoxTreeOperand tree = new BoxTreeOperand();
                tree.Operand.OperandExpr = stOperand;
                SetId(tree, 0);
                SetId(tree.Operand, 1);
                return tree;
            }

            private Operand Output(string stOperand)
            {
                Operand output = new Operand();
                output.OperandExpr = stOperand;
                SetId(output, 1);
                return output;
            }

            /// <summary>
            /// The box takes the id at the current offset. A first chained operator line has none,
            /// so its id comes with the chain's last line.
            /// </summary>
            private BoxTreeBox Box(string stType, params IBoxTree[] inputs)
            {
                BoxTreeBox box = new BoxTreeBox();
                box.BoxType = stType;
                foreach (IBoxTree input in inputs)
                    box.AppendInputItem(input);
                SetId(box, 0);
                return box;
            }

            internal void EndNetwork()
            {
                // Without an open network, as before the first head, nothing is appended.
                if (_network == null)
                    return;
                // Every tree still on the stack becomes one tree of the network, bottom first.
                foreach (IBoxTree tree in _stack)
                    _network.AppendTree(tree);
                _stack.Clear();
                _owner.AppendNetworkWithoutUpdate(_network);
                _network = null;
            }

            internal void Read(int nOffset, int nCode, int nArg)
            {
                _nOffset = nOffset;
                // Bit 0x80 of the read code is the outcommented mark, used only at a NetworkHead.
                bool bCommented = (nCode & 0x80) != 0;
                // The low seven bits are moved into the top byte to compare with the SafetyOpCodes
                // values.
                SafetyOpCodes opCode = (SafetyOpCodes)((uint)(nCode & 0x7F) << 24);
                // The flag byte holds EXTENDED_FLAG or the ErrOp count, and the low 16 bits hold
                // the string or value ref.
                int nFlags = nArg & 0x00FF0000;
                int nRef = nArg & 0xFFFF;

                if (opCode == SafetyOpCodes.NetworkHead)
                {
                    // A new head closes the network before it, so trees never cross networks.
                    EndNetwork();
                    _network = new Network();
                    _network.OutCommented = bCommented;
                    SetId(_network, 0);
                    return;
                }
                if (opCode == SafetyOpCodes.EndOfCode)
                    return;
                // Any line other than a head or EndOfCode before the first head is an error.
                if (_network == null)
                    throw new SafetyException(StringsSafety.InternalErrorOccured);

                // View-only lines are matched on the raw code before the op code switch.
                switch (nCode & 0x7F)
                {
                    case 0x41: // Title (view only)
                        _network.Title = _sstr.GetString(nRef);
                        return;
                    case 0x42: // Comment (view only)
                        _network.Comment = _sstr.GetString(nRef);
                        return;
                    case 0x40: // CRC (view only)
                        return;
                }

                string stOperator;
                switch (opCode)
                {
                    case SafetyOpCodes.Label:
                        _network.Label = _sstr.GetString(nRef);
                        break;
                    case SafetyOpCodes.PushVal:
                        // A constant comes back as the value table's text form, which becomes the
                        // operand text.
                        Push(OperandTree(_svtr.GetValueStringRepresentation(nRef)));
                        break;
                    case SafetyOpCodes.PushVar:
                        ReadPushVar(_sstr.GetString(nRef));
                        break;
                    case SafetyOpCodes.CopyVar:
                    case SafetyOpCodes.CondJump:
                    case SafetyOpCodes.CondReturn:
                        ReadAssignment(opCode, nRef);
                        break;
                    case SafetyOpCodes.CallBegin:
                        // The box starts with an empty type; CallPou names it later.
                        _call = Box(string.Empty);
                        _bCallOutputs = false;
                        break;
                    case SafetyOpCodes.PopVar:
                        ReadPopVar(_sstr.GetString(nRef));
                        break;
                    case SafetyOpCodes.EmptyPin:
                        ReadEmptyPin(_sstr.GetString(nRef));
                        break;
                    case SafetyOpCodes.PushAdr:
                        if (_call == null)
                            throw new SafetyException(StringsSafety.InternalErrorOccured);
                        _call.Instance.OperandExpr = _sstr.GetString(nRef);
                        SetId(_call.Instance, 1);
                        break;
                    case SafetyOpCodes.CallPou:
                        if (_call == null)
                            throw new SafetyException(StringsSafety.InternalErrorOccured);
                        _call.BoxType = _sstr.GetString(nRef);
                        _bCallOutputs = true;
                        break;
                    case SafetyOpCodes.CallEnd:
                        if (_call == null)
                            throw new SafetyException(StringsSafety.InternalErrorOccured);
                        // The call is pushed only at CallEnd, so its inputs, popped meanwhile, sit
                        // below nothing it owns.
                        Push(_call);
                        _lastCall = _call;
                        _call = null;
                        break;
                    case SafetyOpCodes.NotOpCode:
                        if ((nFlags & EXTENDED_FLAG) != 0)
                        {
                            // With the flag, the tree below is negated in place. Without it, a NOT
                            // box is built around it.
                            IBoxTree negated = Pop();
                            if (negated.Flags is IFlags2)
                                ((IFlags2)negated.Flags).Negation2 = true;
                            Push(negated);
                        }
                        else
                            Push(Box("NOT", Pop()));
                        break;
                    case SafetyOpCodes.Sel:
                    {
                        // Popped in reverse of writing order and rebuilt as SEL(g, in0, in1).
                        IBoxTree in1 = Pop(), in0 = Pop(), g = Pop();
                        Push(Box("SEL", g, in0, in1));
                        break;
                    }
                    case SafetyOpCodes.MuxIf:
                    {
                        // At MuxIf 0 the partial slot holds the zero constant, which is dropped
                        // and replaced by a new MUX box with the selector. Later MuxIfs add to
                        // that box, and the selector is pushed back each time for the next case.
                        IBoxTree value = Pop(), selector = Pop(), partial = Pop();
                        BoxTreeBox mux = nRef == 0 ? Box("MUX", selector) : (BoxTreeBox)partial;
                        mux.AppendInputItem(value);
                        Push(mux);
                        Push(selector);
                        break;
                    }
                    case SafetyOpCodes.MuxEnd:
                    {
                        // Drops the selector left on top and gives the MUX the id carried by the
                        // MuxEnd line.
                        Pop();
                        IBoxTree mux = Pop();
                        SetId(mux, 0);
                        Push(mux);
                        break;
                    }
                    case SafetyOpCodes.ToBool:
                    case SafetyOpCodes.NormVal:
                    case SafetyOpCodes.ChkVal:
                        // Rebuilds the type name from the enum names of the two type bytes joined
                        // by "_TO_".
                        Push(Box(((CodeFormatBaseType)((nArg >> 8) & 0xFF)) + "_TO_" + ((CodeFormatBaseType)(nArg & 0xFF)), Pop()));
                        break;
                    case SafetyOpCodes.ErrOp:
                    {
                        // The inputs are popped last-first into their original positions.
                        int nArity = nFlags >> ERROP_ARITY_SHIFT;
                        IBoxTree[] inputs = new IBoxTree[nArity];
                        for (int i = nArity - 1; i >= 0; i--)
                            inputs[i] = Pop();
                        Push(Box(_sstr.GetString(nRef), inputs));
                        break;
                    }
                    default:
                        if (!_operatorNames.TryGetValue(opCode, out stOperator))
                            throw new SafetyException(StringsSafety.InternalErrorOccured);
                        IBoxTree right = Pop(), left = Pop();
                        BoxTreeBox chained = left as BoxTreeBox;
                        // The extension flag on a same-named box below adds one more input.
                        // Otherwise a new two-input box is built.
                        if ((nFlags & EXTENDED_FLAG) != 0 && chained != null && chained.BoxType == stOperator)
                        {
                            chained.AppendInputItem(right);
                            SetId(chained, 0);
                            Push(chained);
                        }
                        else
                            Push(Box(stOperator, left, right));
                        break;
                }
            }

            private void ReadPushVar(string stName)
            {
                // During the outputs of a call, PushVar names the member whose target the next
                // PopVar gives.
                if (_call != null && _bCallOutputs)
                {
                    // an output of the call, assigned by the PopVar that follows
                    _stPendingOutput = Parameter(stName);
                    return;
                }
                // The output a call's box hands to the tree it stands in.
                if (_lastCall != null && _stack.Count > 0 && _stack[_stack.Count - 1] == _lastCall
                    && stName.StartsWith(_lastCall.Instance.OperandExpr + ".", StringComparison.Ordinal))
                {
                    AddCallOutput(_lastCall, Parameter(stName), null);
                    _lastCall = null;
                    return;
                }
                // Any other variable is an ordinary operand tree.
                Push(OperandTree(stName));
            }

            private void ReadPopVar(string stName)
            {
                if (_call == null)
                    throw new SafetyException(StringsSafety.InternalErrorOccured);
                if (_bCallOutputs)
                {
                    AddCallOutput(_call, _stPendingOutput, Output(stName));
                    _stPendingOutput = null;
                }
                else
                {
                    ((ParamList)_call.InputParams).AppendParam(Parameter(stName), string.Empty);
                    // Input trees are appended in writing order, one per PopVar.
                    _call.AppendInputItem(Pop());
                }
            }

            private void ReadEmptyPin(string stName)
            {
                if (_call == null)
                    throw new SafetyException(StringsSafety.InternalErrorOccured);
                if (_bCallOutputs)
                {
                    // The empty output gets its id at the line's own offset, where WriteCall put
                    // it.
                    Operand output = Output(string.Empty);
                    output.EmptyPin = true;
                    SetId(output, 0);
                    AddCallOutput(_call, Parameter(stName), output);
                }
                else
                {
                    // The empty operand tree takes the id the EmptyPin line carries.
                    BoxTreeOperand input = OperandTree(string.Empty);
                    ((Operand)input.Operand).EmptyPin = true;
                    ((ParamList)_call.InputParams).AppendParam(Parameter(stName), string.Empty);
                    _call.AppendInputItem(input);
                }
            }

            private static void AddCallOutput(BoxTreeBox call, string stParam, IOperand output)
            {
                ((ParamList)call.OutputParams).AppendParam(stParam, string.Empty);
                call.Outputs.AppendOutputItem(output);
            }

            private void ReadAssignment(SafetyOpCodes opCode, int nRef)
            {
                // A top that is already an assignment is an earlier output of the same assignment,
                // so the output is added to it.
                IBoxTree top = Pop();
                BoxTreeAssign assign = top as BoxTreeAssign;
                if (assign == null)
                {
                    assign = new BoxTreeAssign();
                    assign.RValue = top;
                    SetId(assign, 0);
                }
                // CondReturn has no string ref, so its output is named "RETURN". The flags let
                // WriteAssign write the same op code back.
                Operand output = Output(opCode == SafetyOpCodes.CondReturn ? "RETURN" : _sstr.GetString(nRef));
                output.Flags.Jump = opCode == SafetyOpCodes.CondJump;
                output.Flags.Return = opCode == SafetyOpCodes.CondReturn;
                assign.Outputs.AppendOutputItem(output);
                Push(assign);
            }
        }

        #endregion
    }
}
