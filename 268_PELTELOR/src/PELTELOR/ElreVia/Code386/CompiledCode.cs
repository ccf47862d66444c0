using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Text;
using Debug = System.Diagnostics.Debug;

namespace PELTELOR.ElreVia.Code386
{
    /// <summary>
    /// Represents compiled Code
    /// </summary>
    [TypeGuid("{496fd31c-744f-4072-91b7-707a70f72391}")]
    [StorageVersion("3.3.0.0")]
    public class CompiledCode : GenericObject2, ICompiledCode6, ICompiledCode5, ICompiledCode4, ICompiledCode3, ICompiledCode2, ICompiledCode, ICloneable 
    {
        /// <summary>
        /// This class represents a Label inside the Code Buffer
        /// Labels are always **per** Instruction. So there is no need to specify the offset
        /// because every label points to a specific instruction.
        /// </summary>
        public class Label
        {
            /// <summary>
            /// Constructs a new instance of the Label class
            /// </summary>
            /// <param name="iInstructionIndex">Index of the CodeEntry to which the label points</param>
            /// <param name="bDefined">Is true ifthe label has been defined</param>
            /// <param name="stLabel">Text of the Label (e.g.: "A$unary_neg$3") </param>
            public Label(int iInstructionIndex, bool bDefined, string stLabel)
            {
                InstructionIndex = iInstructionIndex;
                Defined = bDefined;
                LabelText = stLabel;
            }

            /// <summary>
            /// Index of the CompiledCodeEntry the label points to. (This will be defined as the success instruction)
            /// </summary>
            public int InstructionIndex { get; set; }

            /// <summary>
            /// If true the label has been defined
            /// </summary>
            public bool Defined { get; set; }

            /// <summary>
            /// Add a usage for the label.
            /// </summary>
            /// <param name="iInstructionIndex">Index of the compiled Code Entry that uses the label. This will be the source of any jump instruction that points to this label</param>
            public void AddUsage(int iInstructionIndex)
            {
                // Usages are entry indices and may repeat. Each repeat is resolved again.
                m_alUsages.Add(iInstructionIndex);
            }

            /// <summary>
            /// Indexes of all instructions that use the label
            /// </summary>
            private readonly LList<int> m_alUsages = new LList<int>();
            /// <summary>
            /// Returns an IEnumerable of Integers that contains all Instruction The labels refer to as Usages
            /// </summary>
            public IEnumerable<int> Usages
            {
                get
                {
                    return m_alUsages;
                }
            }

            /// <summary>
            /// Label of the Instruction (A#21 etc)
            /// </summary>
            public string LabelText { get; set; }
        }

        /// <summary>
        /// All types of CompiledCodeEntries
        /// </summary>
        public enum CodeEntryType : byte
        {
            /// <summary>
            /// Unknown CodeEntryType is an invalid Type. This indicates an initial / error state
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// Instruction is a codeentry which contains a single CPU-Instruction
            /// </summary>
            Instruction = 1,
            /// <summary>
            /// A CodeEntry that contains a JumpTable for Case statements
            /// </summary>
            JumpTable = 2,
            /// <summary>
            /// A CodeEntry the contains an arbitrary constant (present in code section) that can be referenced symbolically
            /// </summary>
            Constant = 3,
            /// <summary>
            /// A CodeEntry that represents a comment (does not exist for code generation)
            /// </summary>
            Comment = 4,
            /// <summary>
            /// A CodeEntry that represents an error (error message printed in code generator log)
            /// </summary>
            Error = 5
        }


        /// <summary>
        /// A class for all different types of CompiledCode entries. All entries represent a distinct area inside the code buffer
        /// It is possible to have code compiled without the use of CompiledCodeEntries because all offsets / positions etc. are fixed
        /// in tot, so there is no need to add symbolic addressing.
        /// </summary>
        public abstract class CompiledCodeEntry
        {
            /// <summary>
            /// Returns the Type of the CompiledCodeEntry. Some accessors are not valid for all types!
            /// </summary>
            public abstract CodeEntryType Type { get; }
            /// <summary>
            /// Getter and Setter to access the raw binary code of the CompiledCodeEntry
            /// </summary>
            public abstract byte[] Code { get; set; }
            /// <summary>
            /// Return the length of the valid object (for an instruction -> Length of instruction)
            /// </summary>
            public abstract int  Length { get; }

            /// <summary>
            /// Writes the Code of the Object to the Binary Writer
            /// </summary>
            /// <param name="bw"></param>
            public abstract void WriteCode(BinaryWriter bw);

            /// <summary>
            /// Only valid for Comment and Error Types (represent text messages)
            /// </summary>
            public abstract string Message { get; }
            /// <summary>
            /// Returns a string containing all bytes in a hex presentation
            /// </summary>
            public abstract string HexString { get; }
            /// <summary>
            /// Add a relocation for a specific call (The call take place @ "Area")
            /// </summary>
            /// <param name="iArea">The area that contains the reference to the method/signature</param>
            /// <param name="nOffset">Offset of the specific call</param>
            /// <param name="nSignatureId">Signature ID of the call. (This depends from COMBase)</param>
            public abstract void AddCallRelocation(int iArea, int nOffset, int nSignatureId);
            /// <summary>
            /// Add a relocation for a specific instruction
            /// </summary>
            /// <param name="iArea">the area the reference will be in</param>
            /// <param name="nOffset">nOffset=Offset in Package:Offset-Representation</param>
            public abstract void AddRelocation(int iArea, int nOffset);
            /// <summary>
            /// Returns a RelocList which is used to serialize the compiler expressions. I.e. if we have a call we also have a signature
            /// and such we create a RelocList
            /// </summary>
            public abstract RelocationList RelocList { get; }
            /// <summary>
            /// Returns the Breakpoint that is valid for the Instruction
            /// </summary>
            public abstract IBreakpoint BP { get; set; }        
        }

        /// <summary>
        /// A class that contains a single instruction for the CPU
        /// </summary>
        public class Instruction : CompiledCodeEntry
        {
            /// <summary>
            /// a buffer that contains the actual instruction to be executed by the CPU
            /// </summary>
            private byte[] m_byInstruction;
            /// <summary>
            /// Contains the Relocation-List for this instruction
            /// </summary>
            private RelocationList m_RelocationList;
            /// <summary>
            /// Contains the Breakpoint for this instruction
            /// </summary>
            private IBreakpoint m_Breakpoint;
            /// <summary>
            /// Nops to add before the last instruction for BP replacement
            /// </summary>
            private sbyte m_byBPNops = -1;
            /// <summary>
            /// Flag, if instruction is an SSE instruction
            /// </summary>
            private bool m_bIsSSEInstruction;
            /// <summary>
            /// To control adding of breakpoint instruction global stream property must be known 
            /// </summary>
            public static int sm_nBPLength;


            /// <summary>
            /// Constructs a new instance of the Instruction class
            /// </summary>
            /// <param name="byInstruction">The code that should be executed by the cpu</param>
            public Instruction(params byte[] byInstruction)
            {
                m_byInstruction = byInstruction;
            }
            /// <summary>
            /// Returns the Type of the Object (should always be CodeEntryType.Instruction
            /// </summary>
            public override CodeEntryType Type
            {
                get { return CodeEntryType.Instruction; }
            }
            /// <summary>
            /// Get/Set The instruction that will be executed by the CPU
            /// </summary>
            public override byte [] Code
            {
                get
                {
                    return m_byInstruction;
                }
                set
                {
                    m_byInstruction = value;
                }
            }
            /// <summary>
            /// Returns the length of the instruction in bytes [Normally between 1 (NOP) and 15 (JE with 4 Byte offset)]
            /// </summary>
            public override int Length
            {
                get
                {
                    if (m_Breakpoint != null)
                    {
                        // -1 means placement has not run yet. The length is then estimated as at
                        // least the breakpoint size, so that jump shortening stays conservative.
                        if (m_byBPNops == -1)
                            return Math.Max(m_byInstruction.Length, sm_nBPLength);
                        
                        //With Nops we get the right distance to the original distance
                        return m_byInstruction.Length+m_byBPNops;
                    }
                    return m_byInstruction.Length;
                }
            }
            /// <summary>
            /// Write the Code to the binary writer.
            /// </summary>
            /// <param name="bw">Output stream</param>
            public override void WriteCode ( BinaryWriter bw )
            {
                bw.Write(m_byInstruction);
                //Write Nops
                WriteNops( bw );
            }
            /// <summary>
            /// Only valid for Comment and Error - Returns null for this type of CompiledCodeEntry
            /// </summary>
            public override string Message
            {
                get
                {
                    return null;
                }
            }
            /// <summary>
            /// Returns a hexstring that contains the bytes of the instruction
            /// </summary>
            public override string HexString
            {

                get
                {
                    string st = string.Empty;
                    for (int i = 0;i<m_byInstruction.Length;i++)
                        st += string.Format("{0:X2}", m_byInstruction[i]);
                    return st;
                }
            }
            /// <summary>
            /// Add a Relocation for a CALL on a specific address.
            /// </summary>
            /// <param name="iArea">Where the relocation should be added</param>
            /// <param name="nOffset">offset in the BIG package offset representation</param>
            /// <param name="nSignatureId">Id of the associated signature</param>
            public override void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
            {
                if (m_RelocationList == null)
                    m_RelocationList = new RelocationList();
                m_RelocationList.AddCallRelocation ( iArea, nOffset, nSignatureId );
            }
            /// <summary>
            /// Add a Relocation for a specific address.
            /// </summary>
            /// <param name="iArea">Where the relocation should be added</param>
            /// <param name="nOffset">offset in the BIG package offset representation</param>
            public override void AddRelocation(int iArea, int nOffset)
            {
                if (m_RelocationList == null)
                    m_RelocationList = new RelocationList();
                m_RelocationList.AddRelocation(iArea, nOffset);
            }
            /// <summary>
            /// Returns a RelocationList which contains all Relocations associated with this instruction
            /// </summary>
            public override RelocationList RelocList
            {
                get
                {
                    return m_RelocationList;
                }
            }
            /// <summary>
            /// Get/set the Breakpoint that is realated to this instruction
            /// </summary>
            public override IBreakpoint BP
            {
                get
                {
                    return m_Breakpoint;
                }
                set
                {
                    m_Breakpoint = value;
                }
            }

            /// <summary>
            /// Nop-counter if there are any nops to be written
            /// </summary>
            public sbyte BreakpointNOPs
            {
                get
                {
                    return m_byBPNops;
                }
                set
                {
                    m_byBPNops = value;
                }
            }
            private void WriteNops(BinaryWriter bw)
            {
                if (m_byBPNops > 0)
                {
                    byte nops = (byte) m_byBPNops;
                    while (nops > 0)
                    {
                        // Padding uses 2-byte pairs first, then one 0x90 for an odd remainder.
                        // Example: 5 pads give two pairs and one single byte. GetNOPs must produce
                        // the same sequence so the listing matches the written stream.
                        if (nops > 1)
                        {
                            bw.Write((byte) 0x21);
                            bw.Write((byte) 0xFF);
                            nops -= 2;
                        }
                        else
                            if (nops == 1)
                            {
                                bw.Write((byte) 0x90);
                                nops--;
                            }
                    }
                }
            }

            /// <summary>
            /// Returns the nops (if needed) as codeentries
            /// </summary>
            /// <returns></returns>
            public IList<Instruction> GetNOPs()
            {
                if (m_byBPNops <= 0)
                    return null;
                
                LList<Instruction> aInst = new LList<Instruction>();

                int nops = m_byBPNops;
                while (nops > 0)
                {
                    if (nops > 1)
                    {
                        Instruction inst = new Instruction(new byte[] { 0x21, 0xFF });
                        aInst.Add(inst);
                        nops -= 2;
                    }
                    else if (nops == 1)
                    {
                        Instruction inst = new Instruction(new byte[] { 0x90 });
                        aInst.Add(inst);
                        nops--;
                    }
                }
                return aInst;
            }

            /// <summary>
            /// Get/set whether the instruction is an SSE instruction
            /// </summary>
            public bool IsSSEInstruction
            {
                get
                {
                    return m_bIsSSEInstruction;
                }
                set
                {
                    m_bIsSSEInstruction = value;
                }
            }
        }
        /// <summary>
        /// A JumpTable contains different jump directions based on a case statement. The
        /// Table controles wheter a given jump is valid (within the range start/end) and
        /// otherwise uses the default area of the case statement. For Optimization there are no default jumps, if the
        /// default area is the next instruction after the jump table.
        /// </summary>
        public class JumpTable : CompiledCodeEntry
        {
            /// <summary>
            /// Constructs a new instance of the JumpTable class
            /// </summary>
            /// <param name="tc">Type class of the case value</param>
            /// <param name="lStart">Lowest valid value from the Case Statement</param>
            /// <param name="lEnd">Highest valid value from the Case Statement</param>
            public JumpTable(TypeClass tc, long lStart, long lEnd)
            {
                m_tc = tc;
                m_lStart = lStart;
                m_lEnd = lEnd;
                // The case range is End - Start + 1 slots, one 4-byte offset each. A range that
                // does not fit into int overflows this cast.
                m_arLabels = new string[(int)(m_lEnd - m_lStart + 1)];
                m_arOffsets = new int[(int) (m_lEnd-m_lStart+1)];
            }
            /// <summary>
            /// Return the type of the JumpTable (should always be JumpTable)
            /// </summary>
            public override CodeEntryType Type
            {
                get { return CodeEntryType.JumpTable; }
            }
            /// <summary>
            /// Get/Set the content of the Jump table. (Using the Set Accessor does not make any sense here since the jump table is generated).
            /// </summary>
            public override byte[] Code
            {
                get
                {
                    // The offsets are serialized little-endian as Int32 by BinaryWriter. The array
                    // is rebuilt on every access.
                    byte[] bo = new byte [m_arOffsets.Length*4];
                    MemoryStream ms = new MemoryStream(bo,true);
                    BinaryWriter bw = new BinaryWriter(ms);
                    
                    for (int i=0;i<m_arOffsets.Length;i++)
                        bw.Write(m_arOffsets[i]);
                    bw.Flush();
                    ms.Flush();
                    return bo;
                }
                set
                {
                    throw new NotImplementedException();
                }
            }
            /// <summary>
            /// Returns the total length of the jumptable in bytes
            /// </summary>
            public override int Length
            {
                get
                {
                    return (int) ((m_lEnd - m_lStart + 1)*4);
                }
            }
            /// <summary>
            /// Write the code (bytes) of the object to the binarywriter
            /// </summary>
            /// <param name="bw">Output stream</param>
            public override void WriteCode(BinaryWriter bw)
            {
				bw.Write(Code);
            }
            /// <summary>
            /// Message for this type is null
            /// </summary>
            public override string Message
            {
                get
                {
                    return null;
                }
            }
            /// <summary>
            /// Hexstring for this type is empty
            /// </summary>
            public override string HexString
            {
                get { return string.Empty; }
            }
            /// <summary>
            /// Add a call relocation requires the compiled code to be brought to it's final offset/area and as such there
            /// is not point of adding a call relocation here
            /// </summary>
            /// <param name="iArea">Will not be used</param>
            /// <param name="nOffset">Will not be used</param>
            /// <param name="nSignatureId">Will not be used</param>
            public override void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
            {
            }
            /// <summary>
            /// Add a relocation requires the compiled code to be brought to it's final offset/area and as such there
            /// is not point of adding a call relocation here
            /// </summary>
            /// <param name="iArea">Will not be used</param>
            /// <param name="nOffset">Will not be used</param>
            public override void AddRelocation(int iArea, int nOffset)
            {
            }
            /// <summary>
            /// Relocation list is null since it's not needed here
            /// </summary>
            public override RelocationList RelocList
            {
                get { return null; }
            }
            /// <summary>
            /// A breakpoint makes no sense in here, since the content of the jumptable is generated and the content is only valid for the Codeentry
            /// immediatly before table creation.
            /// </summary>
            public override IBreakpoint BP
            {
                get
                {
                    return null;
                }
                set
                {
                    throw new NotImplementedException();
                }
            }
            private long m_lStart;
            /// <summary>
            /// Get the first valid case
            /// </summary>
            public long Start { get { return m_lStart; } }
            private long m_lEnd;
            private string[] m_arLabels;
            private int[] m_arOffsets;
            private TypeClass m_tc = TypeClass.TYPE_NONE;

            /// <summary>
            /// Returns the end (highest valid case)
            /// </summary>
            public long End { get { return m_lEnd; } }
            /// <summary>
            /// Returns the type class (I1,S1,UI1,I2,S2,UI2,I4,S4,UI4)
            /// </summary>
            public TypeClass Typeclass { get { return m_tc; }}
            /// <summary>
            /// Add a label for a specific case (nop are not considered as cases and as such a label to a nop is not valid)
            /// </summary>
            /// <param name="stLabel">Label of the instruction (if requested)</param>
            /// <param name="lValue">case value be considered</param>
            public void AddLabel(string stLabel, long lValue)
            {
                // Values outside Start..End only fail in a debug build; in release the array index
                // throws instead.
                Debug.Assert(lValue >= m_lStart && lValue <= m_lEnd);
                int iOffset = (int) (lValue - m_lStart);
                m_arLabels[iOffset] = stLabel;
            }

            /// <summary>
            /// Mark the labels as used
            /// </summary>
            /// <param name="cc">CompiledCode-Instance which is used as a label holder</param>
            public void UseLabels(CompiledCode cc)
            {
                // Every slot counts as a usage, including empty slots whose label is null.
                for (int i = 0; i < m_arLabels.Length; i++)
                    cc.UseLabel(m_arLabels[i]);
            }

            /// <summary>
            /// Write the content of the jumptable to an arbitrary textwriter (for disassembly)
            /// </summary>
            /// <param name="nOffset">Current offset</param>
            /// <param name="nLine">Current Instruction-number</param>
            /// <param name="tw">TextWriter to be used for output</param>
            /// <returns>number of lines written</returns>
            public int Disassemble(int nOffset, int nLine, TextWriter tw)
            {
                int nCurrentOffset = nOffset;
                for (int i = 0; i < Length / 4; i++)
                {
                    tw.WriteLine("{0:D6}      {1:X8}\t{2:X8}\t(@{3:X8})", nLine, nCurrentOffset, m_arOffsets[i], nOffset + m_arOffsets[i]);
                    nCurrentOffset += 4;
                    nLine++;
                }
                return ((Length / 4));
            }

            /// <summary>
            /// Resolves a label issued by a seperate instruction
            /// </summary>
            /// <param name="nDistance">Distance from the instruction start to the jumptable start</param>
            /// <param name="stLabel">Label that should be resolved</param>
            public void ResolveLabel(int nDistance, string stLabel)
            {
                // The stored value is the table length plus the distance from the table end to the
                // label. That makes it relative to the table start, which matches Disassemble
                // printing nOffset plus slot. Every slot with this label is filled, so a label
                // shared by several case values sets all of those slots.
                int nPos = Length;
                bool bFound = false;
                for (int i = 0; i < m_arLabels.Length; i++)
                    if (m_arLabels[i] == stLabel)
                    {
                        m_arOffsets[i] = nPos + nDistance;
                        bFound = true;
                    }
                Debug.Assert(bFound, "Label in jumptable not found");
            }
        }

        /// <summary>
        /// A constant is a constant value inside of the code buffer. Constants in the code buffers must be adressed by special
        /// indexes references (in fact constant indexes (not area indexes)) because the code will be relocated. As such constants cannot
        /// use direct pointer addressing (that does not require relocation as it's static) because of this a lot of workarounds are
        /// needed to support this.
        /// </summary>
        public class Constant : CompiledCodeEntry
        {
            /// <summary>
            /// Contains the actual Constant
            /// </summary>
            private byte[] m_byConstant;
            /// <summary>
            /// Relocationlist contains a list of instructions that use this constant.
            /// </summary>
            private RelocationList m_RelocationList;
            /// <summary>
            /// Constructs a new Constant object
            /// </summary>
            /// <param name="byConstant">actual content of the constant</param>
            public Constant(byte [] byConstant)
            {
                m_byConstant = byConstant;
            }

            /// <summary>
            /// Constructor for Strings
            /// </summary>
            /// <param name="st"></param>
            /// <param name="encoding"></param>
            public Constant(string st, Encoding encoding)
            {
                byte[] by = encoding.GetBytes(st);
                int len = by.Length;
                // The default encoding gets one terminating zero byte and every other encoding
                // gets two. The extra bytes stay zero because the array is only partly filled by
                // the copy.
                if (encoding == Encoding.Default)
                    len++;//1 byte zero terminated
                else
                    len += 2;//2 byte zero terminated
                m_byConstant = new byte[len];
                by.CopyTo(m_byConstant, 0);
            }
            /// <summary>
            /// Constant type (CodeEntryType.Constant for this object)
            /// </summary>
            public override CodeEntryType Type
            {
                get { return CodeEntryType.Constant; }
            }
            /// <summary>
            /// Get/Set the value of the Constant
            /// </summary>
            public override byte[] Code
            {
                get
                {
                    return m_byConstant;
                }
                set
                {
                    m_byConstant = value;
                }
            }
            /// <summary>
            /// Returns the length of the Constant in Bytes
            /// </summary>
            public override int  Length
            {
                get
                {
                    return m_byConstant.Length;
                }
            }
            /// <summary>
            /// Write the bytes to the output stream
            /// </summary>
            /// <param name="bw">output stream</param>
            public override void WriteCode(BinaryWriter bw)
            {
                bw.Write(m_byConstant);
            }
            /// <summary>
            /// comment/error message is null
            /// </summary>
            public override string Message
            {
                get
                {
                    return null;
                }
            }
            /// <summary>
            /// Hexstring for this type is empty
            /// </summary>
            public override string HexString
            {
                get { return string.Empty; }
            }
            /// <summary>
            /// Adds a call relocation for the constant
            /// </summary>
            /// <param name="iArea"></param>
            /// <param name="nOffset"></param>
            /// <param name="nSignatureId"></param>
            public override void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
            {
                if (m_RelocationList == null)
                    m_RelocationList = new RelocationList();
                m_RelocationList.AddCallRelocation ( iArea, nOffset, nSignatureId );
            }

            /// <summary>
            /// If the constant is a pointer to the code buffer then it needs to be relocated on save/load
            /// As such it can get added to the compiled code using the AddRelocation
            /// </summary>
            /// <param name="iArea">area/index in the code buffer that contains the pointer address</param>
            /// <param name="nOffset">offseet in BIG representation to the actual offset</param>
            public override void AddRelocation(int iArea, int nOffset)
            {
                if (m_RelocationList == null)
                    m_RelocationList = new RelocationList();
                m_RelocationList.AddRelocation(iArea, nOffset);
            }
            /// <summary>
            /// Relocation List - null if there are no relcoations
            /// </summary>
            public override RelocationList RelocList
            {
                get { return m_RelocationList; }
            }
            /// <summary>
            /// No BP is not valid for a constant - Setter will throw a exception NotImplementedException
            /// </summary>
            public override IBreakpoint BP
            {
                get
                {
                    return null;
                }
                set
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// A class that helps transfer string messages to the compiled code for further processing/writing to streams
        /// </summary>
        public class StringEntry : CompiledCodeEntry
        {
            /// <summary>
            /// Contains the actual string
            /// </summary>
            string m_stMessage;
            /// <summary>
            /// Type of the entry (valid to create
            /// </summary>
            CodeEntryType m_type;
            /// <summary>
            /// Creates a new instance of the string entry class
            /// </summary>
            /// <param name="stMessage">String representation, such as a comment or an error</param>
            /// <param name="type">Type of the object (invalid to create objects)</param>
            public StringEntry(string stMessage, CodeEntryType type)
            {
                m_stMessage = stMessage;
                m_type = type;
            }

            /// <summary>
            /// Returns the type of this object
            /// </summary>
            public override CodeEntryType Type
            {
                get { return m_type; }
            }
            /// <summary>
            /// Is null for these objects
            /// </summary>
            public override byte[] Code
            {
                get
                {
                    return null;
                }
                set
                {
                    throw new NotImplementedException();
                }
            }
            /// <summary>
            /// Returns zero because of compiled code
            /// </summary>
            public override int Length
            {
                get
                {
                    return 0;
                }
            }
            /// <summary>
            /// No writeable code for these objects
            /// </summary>
            /// <param name="bw">not used</param>
            public override void WriteCode(BinaryWriter bw)
            {
                return;
            }
            /// <summary>
            /// Returns the message for this object either a comment or an error message
            /// </summary>
            public override string Message
            {
                get { return m_stMessage;}
            }
            /// <summary>
            /// Returns an empty string
            /// </summary>
            public override string HexString
            {
                get { return string.Empty; }
            }
            /// <summary>
            /// Relocations are not valid for these objects
            /// </summary>
            /// <param name="iArea"></param>
            /// <param name="nOffset"></param>
            /// <param name="nSignatureId"></param>
            public override void AddCallRelocation(int iArea, int nOffset, int nSignatureId)
            {
            }
            /// <summary>
            /// Relocations are not valid for these objects
            /// </summary>
            /// <param name="iArea"></param>
            /// <param name="nOffset"></param>
            public override void AddRelocation(int iArea, int nOffset)
            {
            }
            /// <summary>
            /// Relocation list is null
            /// </summary>
            public override RelocationList RelocList
            {
                get { return null; }
            }
            /// <summary>
            /// No BP is valid for these objects
            /// </summary>
            public override IBreakpoint BP
            {
                get
                {
                    return null;
                }
                set
                {
                    throw new NotImplementedException();
                }
            }
        }


        #region member
        
        /// <summary>
        /// Contains all label to compiled code mappings
        /// </summary>
        private LDictionary<string, Label> m_htLabels = new LDictionary<string, Label>();
        /// <summary>
        /// contains all Compile Information
        /// </summary>
        private LList<CompiledCodeEntry> m_alCompiledEntries = new LList<CompiledCodeEntry>(100);

        /// <summary>
        /// Container containing all relocations
        /// </summary>
        [DefaultSerialization("RelocationList")]
        [StorageVersion("3.3.0.0")]
        private RelocationList  m_rlRelocationList;

        /// <summary>
        /// content returned by access to BP in Instruction (info by codegenerator about next breakpoint positions)
        /// </summary>
        private IBreakpoint m_BPToAdd;

        [DefaultSerialization("DataLocation")]
        [StorageVersion("3.3.0.0")]
        private IDataLocation m_dataloc;

        /// <summary>
        /// Accessor to get and set the data locatiuon
        /// </summary>
        public IDataLocation Location
        {
            get { return m_dataloc; }
            set { m_dataloc = value; }
        }

        /// <summary>
        /// The Stream containing the compiled code 
        /// </summary>
        private ChunkedMemoryStream m_msCodeStream;        

        /// <summary>
        /// Is saved as legacy-accessor for getting/setting (view "CodeBytes")
        /// </summary>
        [DefaultSerialization("CodeBytesX")]
        [StorageVersion("3.5.1.0")]
        [StorageIgnorable]
        private LList<byte[]> CodeBytesX
        {
            get
            {
                if (m_msCodeStream == null)
                    return null;
                LList<byte[]> ar = new LList<byte[]>();

                const int CHUNKSIZE = 1024*64;
                // The stream is cut into 64 KiB chunks plus one shorter remainder chunk. Example:
                // 150000 bytes give two full chunks and a 18928-byte remainder. The stream
                // position is left at the end.
                int nChunks = (int) m_msCodeStream.Length/CHUNKSIZE;
                m_msCodeStream.Position = 0;
                for (int i = 0; i < nChunks; i++)
                {
                    byte[] b = new byte[CHUNKSIZE];
                    m_msCodeStream.Read(b, 0, CHUNKSIZE);
                    ar.Add(b);
                }
                int nLeftOver = (int) (m_msCodeStream.Length - m_msCodeStream.Position);
                if (nLeftOver > 0)
                {
                    byte[] b = new byte[nLeftOver];
                    m_msCodeStream.Read(b, 0, nLeftOver);
                    ar.Add(b);
                }
                return ar;
            }
            set
            {
                if (value == null)
                    m_msCodeStream = null;
                else
                {
                    m_msCodeStream = new ChunkedMemoryStream();
                    foreach (byte[] b in value)
                        m_msCodeStream.Write(b, 0, b.Length);
                }
            }
        }

        /// <summary>
        /// Legacy setter/getter for serializing with appearant byte[] array
        /// </summary>
        /// <remarks>
        /// Red Herring - should not be used since it will cause GC's and memory allocation rounds that will slow down
        /// serialization performance.
        /// </remarks>
        [DefaultSerialization("CodeBytes")]
        [StorageVersion("3.3.0.0-3.5.0.99")]
        [StorageIgnorable]
        private byte[] CodeBytes
        {
            get
            {
                if (m_msCodeStream == null)
                    return new byte[0];
                return m_msCodeStream.ToArray();
            }
            set
            {
                if (value!=null)
                    m_msCodeStream = new ChunkedMemoryStream(value);
            }
        }

        /// <summary>
        /// Returns the size of the Code in the Stream
        /// </summary>
        public int CodeSize
        {
            get
            {
                if (m_msCodeStream == null)
                    return 0;
                return (int) m_msCodeStream.Length;
            }
        }

        /// <summary>
        /// Writes the code to the supplied BinaryWriter.
        /// </summary>
        public void GetCode(BinaryWriter binwriter)
        {
            // This throws when Generate has not run, since the stream is null until then.
            binwriter.Write(m_msCodeStream.ToArray());
        }

        private readonly Code386 m_codegen;
        


        /// <summary>
        /// An object with flags that affect the compilation
        /// </summary>
        [DefaultSerialization("flags")]
        [StorageVersion("3.4.1.0")]
        [StorageIgnorable]
        private CompiledCodeFlags m_flags;

        private readonly int m_nBPLength;

        #endregion

        #region IRelocatable Members

        /// <summary>
        /// Returns a IRelocationList which defines at which positions relocation should take place
        /// </summary>
        /// <remarks>
        /// Relocation is necessary because of the Memory-Management of COMBase, which moves stuff around. As such
        /// all api-calls as well as all data references within the code need to be relocated to the code generated
        /// 
        /// Every package holds a list with relocations. After the code image is stored the compiled code will get
        /// relocated.
        /// </remarks>
        public IRelocationList  RelocationList
        {
            get
            {
                return m_rlRelocationList;
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Create a new instance of the <c>CompiledCode</c> class.
        /// </summary>
        public CompiledCode()
        {
        }
        /// <summary>
        /// Create a new instance of the <c>CompiledCode</c> class
        /// </summary>
        public CompiledCode(Code386 codegen, int nBPLength)
        {
            m_nBPLength = nBPLength;
            // This is a static field, so creating another CompiledCode with a different breakpoint
            // length changes the value that Length uses for every Instruction.
            Instruction.sm_nBPLength = nBPLength;
            m_codegen = codegen;

        }

        #endregion

        #region Label-Services

        /// <summary>
        /// Finds the Label with the specified name
        /// </summary>
        /// <param name="stLabel"></param>
        /// <returns></returns>
        private Label FindLabel(string stLabel)
        {
            Label label = null;
            m_htLabels.TryGetValue(stLabel, out label);

            return label;
        }

        /// <summary>
        /// Defines a new Label. Once the Label has been defined it is not possible to change it's position
        /// </summary>
        /// <param name="stLabel">Name of the label to be defined. It can be defined once!</param>
        /// <returns>label</returns>
        public string DefineLabel(string stLabel)
        {
            // DebugAssert appends an Error entry. It does not throw, so the message appears later
            // in the listing and in the parse tree errors.
            DebugAssert(m_alCompiledEntries.Count > 0, "Resolve labels");
            Label label = FindLabel(stLabel);
            if (label == null)
            {
                //Label has not been defined
                label = new Label(m_alCompiledEntries.Count-1, true, stLabel);
                m_htLabels.Add ( label.LabelText, label );
                return stLabel;
            }
                
            //Label has been used but not defined
            //Append the label to the current instruction position (-1)
            // because the label will mark the end of an instruction!!!!
            label.Defined = true;
            label.InstructionIndex = m_alCompiledEntries.Count-1;
            return stLabel;
        }

        /// <summary>
        /// Used a label inside the code
        /// </summary>
        /// <param name="stLabel">Label to be used</param>
        /// <returns>label</returns>
        public string UseLabel(string stLabel)
        {
            DebugAssert(m_alCompiledEntries.Count > 0, "Resolve labels");
            Label label = FindLabel(stLabel);
            if (label == null)
            {
                //Label has not been defined
                label = new Label(-1, false, stLabel);
                // Usage is the entry appended last, so UseLabel must be called right after
                // appending the jump, call or jump table that refers to the label.
                label.AddUsage(m_alCompiledEntries.Count-1);
                m_htLabels.Add(label.LabelText, label);
                return stLabel;//No need to request a code label -> only jump instructions can use this!
            }
            else
            {
                //Label has been defined -> as such the label text is valid
                label.AddUsage(m_alCompiledEntries.Count-1);
                return stLabel;
            }
        }
        #endregion

        #region OutputServices

        /// <summary>
        /// Optimize the Code-Output using Jumps that are as small as possible
        /// </summary>
        /// <param name="codegen">Codegenerator that is used to optimize labels</param>
        private void OptimizeJumpInstructions ( Code386 codegen )
        {
            foreach (Label label in m_htLabels.Values)
            {
                IEnumerable<int> iEnu =  label.Usages;
                int iDefinition = label.InstructionIndex;
                foreach (int iUsage in iEnu)
                {  
                    CompiledCodeEntry cce = this[iUsage];
                    if (cce.Type == CodeEntryType.JumpTable)
                        continue; //Jump table does not know about jumps not until it's a pure offset-table
                    
                    // A breakpointed instruction may be padded to m_nBPLength later. A short jump
                    // computed now could then be wrong, so it keeps its original size.
                    if (cce.BP != null && m_nBPLength>2)
                        continue;//Breakpoint may interfere and cannot be solved this efficiently

                    int nDistance = GetDistance ( iDefinition, iUsage );
                    codegen.OptimizeJumpInstruction(iUsage, nDistance);
                }
            }
        }

        /// <summary>
        /// Resolve labels for all instructions
        /// </summary>
        /// <param name="codegen">Codegenerator used to resolve instructions</param>
        private void ResolveReferences(Code386 codegen)
        {
            foreach (Label label in m_htLabels.Values)
            {
                // An undefined label still gets resolved with index -1. The failure is only
                // reported as an error entry added during Generate, which that same Generate call
                // never writes out.
                DebugAssert(label.Defined, "Label not defined");

                IEnumerable<int> iEnu =  label.Usages;
                int iDefinition = label.InstructionIndex;
                foreach (int iUsage in iEnu)
                {
                    int nSigned = GetDistance(iDefinition, iUsage);
                    CompiledCodeEntry cce = this[iUsage];
                    if (cce.Type == CodeEntryType.JumpTable)
                    {
						(cce as JumpTable).ResolveLabel( nSigned, label.LabelText );
                        continue;
                    }
                    codegen.ResolveLabel(iUsage, nSigned);
                }
            }
        }
            


        /// <summary>
        /// With breakpoints it is no longer safe to assume, that the binary representation
        /// has the size specified in Code386. Because of this all binary representations with
        /// potential breakpoints must be managed cautiosly.
        /// The process phase so consists of 2 steps:
        /// 1. Compile for regular positions (normal offsets near jumps etc.) this does still contain "optimistic" jumps
        /// 2. Optimize for breakpoint (only forward instructions are of any interest)
        /// by moving positions around. (insert nops if needed to praise "long jumps" (RETs for example)
        /// </summary>
        /// <param name="codegen">Codegenerator used to identify jumps</param>
        public void OptimizeBreakPointPositions(Code386 codegen)
        {
            int offset = 0;
            for (int i = 0;i<m_alCompiledEntries.Count;i++)
            {
                CompiledCodeEntry cce = m_alCompiledEntries[i];
                if (cce.Type != CodeEntryType.Instruction)
                {
                    offset += cce.Length;
                    continue;
                }
                    
                //Breakpoint exist -> see if we can optimize this
                IBreakpoint bp = cce.BP;
                if (bp != null)
                {
                    bp.Offset = offset;
                    
                    Instruction inst = cce as Instruction;
                    
                    // Reset to 0 (not -1) so Length becomes the raw length plus padding instead of
                    // being rounded up to m_nBPLength. Each later pass over the list must see the
                    // final length.
                    inst.BreakpointNOPs = 0;
                    // An unconditional jump never falls through, so no following bytes need to be
                    // covered. The successor comes from the jump target in Generate instead.
                    if (codegen.IsUnconditionalJump(cce.Code))
                    {
                        //There won't be no changes concerning the successive instruction
                        offset += cce.Length;
                        continue;
                    }
                    
                    int nLength = cce.Length;
                    int iCount = i + 1;
                    // Extend the breakpoint area over the following entries until it spans
                    // m_nBPLength bytes. The scan stops early at the next breakpoint, jump or
                    // call, because breakpoint bytes must not overlap an instruction that is
                    // itself a breakpoint or a branch source or target.
                    while (nLength < m_nBPLength)
                    {
                        //we need to find the next valid instruction (can be a jump, label call something like this)
                        //Or we simply copy everything until the breakpoint lenght is enough
                        CompiledCodeEntry cceT = m_alCompiledEntries[iCount];

                        // Entries without code (comments, errors) have a null Code and length 0,
                        // so they are skipped over without ending the area. If no such stop is
                        // found, the scan runs until the summed lengths reach m_nBPLength.
                        if (cceT.BP != null || 
                            (cceT.Code != null && (codegen.IsJumpInstruction(cceT.Code) || codegen.IsCallInstruction(cceT.Code))))
                        {
                            //End of BP Area copy nops to output stream
                            inst.BreakpointNOPs = (sbyte)(m_nBPLength - nLength);
                            nLength += inst.BreakpointNOPs; //Is the total distance
                            break;
                        }
                        nLength += cceT.Length;
                        iCount++;
                    }
                    // The successor is the first offset after the breakpoint area, so execution
                    // resumes behind the patched bytes.
                    bp.AddAssemblySuccessor(offset + nLength);
                    System.Diagnostics.Debug.Assert(bp.AssemblySuccessors.Length != 0 && !(bp.Offset + m_nBPLength > bp.AssemblySuccessors[0]));
                }

                offset += cce.Length;
            }
        }

        /// <summary>
        /// Generates the output stream (MemoryStream)
        /// </summary>
        public void Generate(ICompiledPOU cpou, bool bKeepCompileCode)
        {
           
            //Resolve Jump Instructions and Optimize Output
            OptimizeJumpInstructions (m_codegen);

            //Find offsets of breakpoints
            OptimizeBreakPointPositions(m_codegen);

            // Distances are computed here only after all lengths are final, meaning after
            // shortening and after NOP padding.
            ResolveReferences(m_codegen);
            

            //After we resolved all instructions we can write the whole stuff to the memory stream
            
            int nOffset = 0;
            m_rlRelocationList = new RelocationList(m_alCompiledEntries.Count);

            m_msCodeStream = new ChunkedMemoryStream();
            BinaryWriter binwriter = new BinaryWriter(m_msCodeStream);
            foreach (CompiledCodeEntry cce in m_alCompiledEntries)
            {
                switch (cce.Type)
                {
                    case CodeEntryType.Instruction:
                    case CodeEntryType.Constant:
                        cce.WriteCode(binwriter);
                        RelocationList rl = cce.RelocList;
                        if (rl != null)
                        {
                            // The relocation offsets are relative to the entry, so they are
                            // shifted by the entry's position in the stream before merging.
                            rl.AddOffset(nOffset);
                            m_rlRelocationList.Merge(rl);
                        }
                        IBreakpoint bp = cce.BP;
                        if (bp != null)
                        {
                            // The offset from placement must match the actual write position. A
                            // mismatch means some length changed between the two passes.
                            Debug.Assert ( bp.Offset == nOffset );
                            bp.Offset = nOffset;
                            int nOffsetToBP = 0;
                            bool bDirectJump = true;

                            // For a jump with a breakpoint, the target is also a successor. The
                            // jump displacement is relative to the end of the instruction, so it
                            // is added to Length.
                            if (m_codegen.AnalyzeJumpInstruction(cce.Code, out nOffsetToBP,out bDirectJump))
                            {
                                // Offset should be optimized for breakpoints
                                int nSigned = cce.Length + nOffsetToBP;
                                // A jump closer than the breakpoint size would land inside the
                                // patched bytes.
                                Debug.Assert((Math.Abs(nSigned) >= m_nBPLength), "Breakpoint distance too small");
                                bp.AddAssemblySuccessor(nOffset+nSigned);
                            }
                        }
                        nOffset += cce.Length;
                        break;
                    case CodeEntryType.JumpTable:
                        //Does not consider jumps
                        cce.WriteCode(binwriter);
                        nOffset+=cce.Length;
                        break;
                    case CodeEntryType.Error:
                        //Add error message to the language model object
                        cpou.ParseTree.AddError(cce.Message);
                        break;
                }
            }

            binwriter.Flush();
            m_msCodeStream.Flush();

            // After clearing, GenerateDisassembly returns false and label and append calls throw,
            // so the entries must be kept if a listing is wanted.
            if (!bKeepCompileCode)
            {
                m_alCompiledEntries.Clear();
                m_alCompiledEntries = null;
                m_htLabels.Clear();
                m_htLabels = null;
            }
        }


        /// <summary>
        /// Static disassembler instance
        /// </summary>
        static Code386Disassembler ms_DisAssembler = new Code386Disassembler();

        #endregion

        #region GeneratedListInfo

        /// <summary>
        /// Generates a DisassemblyList from the actual information contained in the code386 generator
        /// </summary>
        /// <param name="tw"></param>
        public bool GenerateDisassembly(TextWriter tw)
        {

            if (m_alCompiledEntries == null || m_alCompiledEntries.Count == 0)
                return false;

            int nOffset = 0;
            bool bRet=true;
            int nLine = 1;
            StringBuilder sb = new StringBuilder(100);
            int nFieldWidth = -16;
            string st = "{0:D6}  {1}  {2:X8}\t{3," + nFieldWidth + "} :   {4}";
            for (int i = 0; i < m_alCompiledEntries.Count; i++)
            {
                CompiledCodeEntry co = m_alCompiledEntries[i];
                switch (co.Type)
                {
                    case CodeEntryType.Instruction:
                    {
                        Instruction inst = co as Instruction;

                        // Reuse the builder by clearing it for each instruction.
                        sb.Length = 0;
                        string stBP = "  ";

                        if (co.BP != null)
                            stBP = "BP";

                        if (ms_DisAssembler.DisassembleInstruction(co.Code,nOffset,sb, inst.IsSSEInstruction) > 0)
                        {
                            tw.WriteLine(st, nLine, stBP, nOffset, co.HexString, sb.ToString());
                        }
                        else
                        {
                            tw.WriteLine(st, nLine, stBP, nOffset, co.HexString, "INVALID INSTRUCTION!");
                            bRet = false;
                        }
                        stBP = "  ";
                        nLine++;
                        // The offset advances by the raw code length only. The padding NOPs are
                        // listed and counted separately below, so the total matches the stream.
                        nOffset += co.Code.Length;

                        //Write NOPS if they do exist
                        IList<Instruction> aNOPs = inst.GetNOPs();
                        if (aNOPs == null)
                            break;
                        sb.Length = 0;
                        foreach (Instruction codeEntry in aNOPs)
                        {
                            if (ms_DisAssembler.DisassembleInstruction(codeEntry.Code,nOffset,sb,false ) > 0)
                            {                              
                                tw.WriteLine(st, nLine, stBP, nOffset, codeEntry.HexString, sb.ToString());
                            }
                            else
                            {
                                tw.WriteLine(st, nLine, stBP, nOffset, codeEntry.HexString, "INVALID INSTRUCTION!");
                                bRet = false;
                            }
                            nLine++;
                            nOffset += codeEntry.Code.Length;
                        }
                        
                        break;
                    }
                    case CodeEntryType.Constant:
                    {
                        tw.WriteLine(";Begin constant");
                        //little endian DWORD offsets supported
                        int nCOffset = nOffset;
                        string sbt = string.Empty;
                        byte[] abyConstant = co.Code;
                        for (int iByte = 0; iByte < abyConstant.Length; iByte++)
                        {
                            sbt+=string.Format("{0:X2}", abyConstant[iByte]);
                            // The constant is printed as four bytes per line, in memory order. A
                            // shorter last group is flushed after the loop.
                            if ((iByte + 1) % 4 == 0)
                            {
                                tw.WriteLine("{0:D6}      {1:X8}\t{2}", nLine, nCOffset, sbt);
                                sbt = string.Empty;
                                nCOffset += 4; //assume int32's here
                                nLine++;
                            }
                        }
                        if (sbt.Length > 0)
                        {
                            tw.WriteLine("{0:D6}      {1:X8}\t{2}", nLine, nCOffset, sbt);
                            nLine ++;
                        }

                        tw.WriteLine(";End constant");
                        nOffset += co.Length;
                        break;
                    }
                    case CodeEntryType.JumpTable:
                    {
                        JumpTable jump = co as JumpTable;
                        string re = string.Format(";Begin jumptable: {0} - {1}", jump.Start, jump.End);
                        tw.WriteLine(re);
                        nLine += jump.Disassemble(nOffset, nLine, tw);
                        tw.WriteLine(";End jumptable");
                        nOffset += co.Length;
                        break;
                    }
                    case CodeEntryType.Comment:
                    {
                        // This avoids a double line break for messages that already end with one.
                        if (co.Message.EndsWith("\r\n"))
                            tw.Write(co.Message);
                        else
                            tw.WriteLine(co.Message);
                        break;
                    }
                    case CodeEntryType.Error:
                    {
                        if (co.Message.EndsWith("\r\n"))
                            tw.Write(co.Message);
                        else
                            tw.WriteLine(co.Message);
                        break;
                    }
                    default:
                        break;
                }
            }

            return bRet;
        }

		/// <summary>
		/// Appends an instruction and attaches a pending breakpoint to it
		/// </summary>
        public int AppendInstruction(params byte[] byInstruction)
        {
            Instruction inst = new Instruction(byInstruction);
            // The returned index is the handle later used for labels, relocations and Replace.
            m_alCompiledEntries.Add(inst);
            int nret = m_alCompiledEntries.Count-1;
            if (m_BPToAdd != null)
            {
                // A pending breakpoint from DefineBreakpoint attaches to the first instruction
                // appended after it. Constants and jump tables never take it.
                inst.BP = m_BPToAdd;
                m_BPToAdd = null;
            }
            return nret;
        }

		/// <summary>
		/// Defines a breakpoint before a call, attached to the next appended instruction
		/// </summary>
        public void DefineBeforeCallBreakpoint(ICallExpression4 call)
        {
            // The breakpoint is only stored here and is taken over by the next AppendInstruction.
            m_BPToAdd = call.SetBeforeCallBreakpoint(0, DIFlags.NEXT);
        }

        /// <summary>
        /// Defines a breakpoint for the expression, attached to the next appended instruction
        /// </summary>
        public void DefineBreakpoint(IExprement expr, ICodeAdapter codeadapter)
        {
            if (expr is ICallExpression2)
            {
                ICallExpression2 call = (ICallExpression2) expr;
                m_BPToAdd = call.SetCallBreakpoint(0, DIFlags.NEXT);
            }
            else
                if (codeadapter is ICodeAdapter2)
                {
                    ICodeAdapter2 ca2 = (ICodeAdapter2)codeadapter;
                    this.m_BPToAdd = ca2.SetBreakpoint(expr, 0, DIFlags.NEXT);
                }
                else
                    m_BPToAdd = expr.SetBreakpoint(0, DIFlags.NEXT);
        }

        /// <summary>
        /// Appends a constant
        /// </summary>
        public int AppendConstant(byte[] byConstant)
        {
            m_alCompiledEntries.Add(new Constant(byConstant));
            return (m_alCompiledEntries.Count-1);
        }       
        
        /// <summary>
        /// Appends a zero terminated string constant
        /// </summary>
        public int AppendConstant(string st, Encoding encoding)
        {
            m_alCompiledEntries.Add(new Constant(st, encoding));
            return m_alCompiledEntries.Count - 1;
        }

        /// <summary>
        /// Appends a constant
        /// </summary>
        public int Appendconstant(byte [] by)
        {
            // This duplicates AppendConstant(byte[]).
            m_alCompiledEntries.Add(new Constant(by));
            return m_alCompiledEntries.Count-1;
        }
        /// <summary>
        /// Get CompiledCodeEntry Byte Code
        /// </summary>
        /// <param name="iIndex">Index of the CodeEntry</param>
        /// <returns>Byte-Array - Only valid for "Instruction" and "Constant" - Invalid entries return with null</returns>
        public byte [] GetCode(int iIndex)
        {
            return m_alCompiledEntries[iIndex].Code;
        }

        /// <summary>
        /// Indexer-accessor to access code entries from COMBase
        /// </summary>
        public CompiledCodeEntry this[int i]
        {
            get
            {
                return m_alCompiledEntries[i];
            }
        }
        /// <summary>
        /// Replace CompiledCodeEntry Byte Code
        /// </summary>
        /// <param name="iIndex">Index of the CodeEntry</param>
        /// <param name="byCode">new bytecode</param>
        public void Replace(int iIndex, byte [] byCode)
        {
            CompiledCodeEntry com = m_alCompiledEntries[iIndex];
            // Only instructions and constants hold replaceable bytes. For other entry types the
            // call does nothing.
            if (com.Type != CodeEntryType.Instruction && com.Type != CodeEntryType.Constant)
                return;//Invalid type to set
            com.Code = byCode;
        }
        /// <summary>
        /// Define a code-controlled assertion which is used to validate internal errors
        /// </summary>
        /// <param name="bAssert">if assertion should be true</param>
        /// <param name="stMessage">if assertion fails to be true an error message will be created as well</param>
        public void DebugAssert(bool bAssert, string stMessage)
        {
            if (bAssert == false)
                AppendError("Internal Error (Code386): " + stMessage);
        }
        /// <summary>
        /// Creates a new jumptable of the codegenerator needs one
        /// </summary>
        /// <param name="jt">Jumptable to be added to the actual codegenerator-list</param>
        /// <returns>Index of the Jumptable</returns>
        public int AppendJumpTable(JumpTable jt)
        {
            m_alCompiledEntries.Add(jt);
            return m_alCompiledEntries.Count-1;
        }
        /// <summary>
        /// Appends a Comment to the Compiled Code for further output-generation
        /// </summary>
        /// <param name="stComment">Comment to be added</param>
        /// <returns>Offset of Comment</returns>
        public int AppendComment(string stComment)
        {
            m_alCompiledEntries.Add(new StringEntry(stComment, CodeEntryType.Comment));
            return m_alCompiledEntries.Count-1;
        }
        /// <summary>
        /// Appends a Error Message to the Compiled Code for further output-generation
        /// </summary>
        /// <param name="stError">Error Message</param>
        /// <returns>Offset of Error Message in internal Buffer</returns>
        public int AppendError(string stError)
        {
            m_alCompiledEntries.Add(new StringEntry(stError, CodeEntryType.Error));
            return m_alCompiledEntries.Count-1;
        }

        
        /// <summary>
        /// Calculate Distance between Label Definition and Label Usage
        /// </summary>
        /// <param name="iDefinition">Index of Compiled code entry for Label Definition</param>
        /// <param name="iUsage">Instruction that uses the label as part of jump or call instructions</param>
        /// <returns>signed value containing distance between CodeEntryIndex <c>iDefinition</c> and <c>iUsage</c></returns>
        private int GetDistance(int iDefinition, int iUsage)
        {
            // The distance is the sum of the lengths of entries after the start index up to and
            // including the end index. A label points at the last instruction before its target,
            // so this equals target minus end of the using instruction. Example: usage at 2,
            // definition at 5, entry lengths 3, 4, 2 give +9; swapping the indices gives -9.
            bool bNegative = false;
            int iStart = iUsage;
            int iEnd = iDefinition;
            if (iUsage > iDefinition)
            {
                bNegative = true;
                iStart = iDefinition; iEnd = iUsage;
            }

            int nDistance = 0;
            //iStart/iUsage see 3 lines up if we need to change this
            for (int i = iStart + 1; i <= iEnd; i++)
            {
                CompiledCodeEntry cce = m_alCompiledEntries [i];
                nDistance += (cce.Length);
            }
            if (bNegative)
                nDistance *= -1;
            return nDistance;
        }

        /// <summary>
        /// Adds a call relocation to the entry with the given index
        /// </summary>
        public void AddCallRelocation(int iInstructionIndex, int iArea, int nOffsetInInstruction, int nSignatureId)
        {
            m_alCompiledEntries[iInstructionIndex].AddCallRelocation(iArea, nOffsetInInstruction, nSignatureId);
        }

        /// <summary>
        /// Adds a relocation to the entry with the given index
        /// </summary>
        public void AddRelocation(int iInstructionIndex, int iArea, int nOffsetInInstruction)
        {
            m_alCompiledEntries[iInstructionIndex].AddRelocation(iArea, nOffsetInInstruction);
        }

        /// <summary>
        /// Implementation for interface ICompiledCode3. Returns the code memory stream.
        /// </summary>
        /// <returns></returns>
        public Stream GetCode()
        {
            return m_msCodeStream;
        }

        /// <summary>
        /// Gets the CompiledCodeFlags state
        /// </summary>
        /// <param name="flag">flag</param>
        /// <returns></returns>
        public bool GetFlag ( CompiledCodeFlags flag )
        {
            // All bits of the given flag must be set, so a combined flag is true only when every
            // part is set.
            return ((this.m_flags & flag) == flag);
        }

        /// <summary>
        /// Set the CompiledCodeFlags state
        /// </summary>
        /// <param name="flag">the flag</param>
        /// <param name="bSet">new state...</param>
        public void SetFlag(CompiledCodeFlags flag, bool bSet)
        {
            if (bSet)
                m_flags |= flag;
            else
                m_flags &= ~flag;
        }

        /// <summary>
        /// Clears the list entries
        /// </summary>
        public void ClearListEntries()
        {
            // NOTHING DONE HERE!
        }

        /// <summary>
        /// Finishes the relocations
        /// </summary>
        public void FinishRelocations(ICompileContext comcon)
        {
            // nothing done here
        }

        /// <summary>
        /// Implementation for interface ICompiledCode4. Adds <c>nSizeBytes</c> NOPs
        /// </summary>
        /// <param name="nSizeBytes"></param>
        public void PadWithNops(int nSizeBytes)
        {
            if (nSizeBytes==0)
                return;

            BinaryWriter binwriter = new BinaryWriter(m_msCodeStream);
            // The NOPs are appended after the existing code, whatever the stream position was
            // before.
            binwriter.Seek(0, SeekOrigin.End);

            bool bDispose = false;
            // After Generate has discarded the entries, a temporary list catches the NOPs the CPU
            // emits, and it is dropped again afterwards. CodeNops is expected to append to this
            // list through the owning generator.
            if (m_alCompiledEntries == null)
            {
                m_alCompiledEntries = new LList<CompiledCodeEntry>();
                bDispose = true;
            }

            int nStart = m_alCompiledEntries.Count;

            m_codegen.CPU.CodeNops(nSizeBytes);
            for (int i = nStart; i < m_alCompiledEntries.Count; i++)
            {
                CompiledCodeEntry co = m_alCompiledEntries[i];

                Debug.Assert(co.Type == CodeEntryType.Instruction);

                // The NOPs go straight into the stream. They are not placed, relocated or
                // label-resolved.
                co.WriteCode(binwriter);
            }

            if (bDispose)
            {
                m_alCompiledEntries.Clear();
                m_alCompiledEntries = null;
            }
        }
        #endregion
    }
}
