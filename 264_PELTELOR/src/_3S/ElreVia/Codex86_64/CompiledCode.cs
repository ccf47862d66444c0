using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Codex86_64
{
	/// <summary>
	/// Implementation of the x86_64 CompiledCode class
	/// </summary>
    [TypeGuid("{D2C67B29-825F-4b1e-941B-F3D597587CA2}")]
    [StorageVersion("3.4.2.0")]
    public class CompiledCode : GenericObject2, ICompiledCode6
    {
        #region Serialization infrastructure
        /// <summary>
        /// Supports the serialization infrastructure
        /// </summary>
        [DefaultSerialization("RelocationList")]
        [StorageVersion("3.4.2.0")]
        private RelocationList m_rlRelocationList = null;

        /// <summary>
        /// Supports the serialization infrastructure
        /// </summary>
        [DefaultSerialization("flags")]
        [StorageVersion("3.4.2.0")]
        private CompiledCodeFlags m_flags;

        /// <summary>
        /// Supports the serialization infrastructure
        /// </summary>
        [DefaultSerialization("DataLocation")]
        [StorageVersion("3.4.2.0")]
        private IDataLocation m_datalocation = null;

        /// <summary>
        /// Supports the serialization infrastructure
        /// </summary>
        [DefaultSerialization("CodeBytes")]
        [StorageVersion("3.4.2.0")]
        private byte[] CodeBytes
        {
            // An absent stream serializes as an empty array, so storing before Generate or
            // PadWithNops does not fail.
            get
            {
                if (m_msCodeStream == null)
                {
                    return new Byte[0];
                }
                return m_msCodeStream.ToArray();
            }
            set
            {
                // The stream wraps the given array, so its capacity is fixed at that length.
                m_msCodeStream = new MemoryStream(value);
            }
        }
        #endregion

        /// <summary>
        /// This is the CompiledCode default constructor
        /// </summary>
        public CompiledCode()
        {
            // no default constructor might be possible since the IStorable has no cpu information
            CompilerVersionMgr = APEnvironment.CompilerVersionMgr;
        }

        /// <summary>
        /// This is the CompiledCode constructor
        /// </summary>
        public CompiledCode(ICPUx86_64 cpu, ICompilerVersionManager6 compilerVersionManager)
        {
            m_cpu = cpu;
            CompilerVersionMgr = compilerVersionManager;
        }

        #region ICompiledCode5 Members

        /// <summary>
        /// Inserts the the disassembler output String inside a StringBuilder
        /// </summary>
        /// <exclude/>
        public bool GenerateDisassembly(TextWriter tw)
        {
            uint nAddress = 0;
            bool retVal = true;
            StringBuilder sb = new StringBuilder();

            // Addresses in the listing are offsets from the start of the code, built by summing
            // each entry's size in list order; zero-size text entries leave the address unchanged.
            foreach (ICompiledCodeEntry entry in m_alCompiledEntries)
            {
                // One failed entry marks the whole listing as failed, but the remaining entries
                // are still written.
                if (!entry.Disassemble(nAddress, sb))
                {
                    retVal = false;
                }
                tw.WriteLine(sb);
                // The builder is reused, so it must be emptied after each entry or text would
                // repeat.
                sb.Length = 0;	// reset StringBuilder
                nAddress += entry.CodeSize;
            }

            return retVal;
        }

        #endregion

        #region ICompiledCode4 Members

        /// <summary>
        /// This is the CompiledCode relocation list which contains all relocations
        /// for code sections
        /// </summary>
        public IRelocationList RelocationList
        {
            get
            {
                return m_rlRelocationList;
            }
        }

        /// <summary>
        /// Copies the Code to the provided BinaryWriter
        /// </summary>
        /// <param name="binwriter">Provides access to the stream where the code should be written</param>
        /// <exclude/>
        public void GetCode(BinaryWriter binwriter)
        {
            // This throws if Generate, PadWithNops or the CodeBytes setter has not created the
            // stream yet.
            binwriter.Write(m_msCodeStream.ToArray());
        }

        #endregion

        #region ICompiledCode3 Members

        /// <summary>
        /// Gets/sets the data location
        /// </summary>
        public IDataLocation Location
        {
            get
            {
                return m_datalocation;
            }
            set
            {
                m_datalocation = value;
            }
        }

        /// <summary>
        /// Gets the Code Length
        /// </summary>
        public Int32 CodeSize
        {
            get
            {
                return (Int32)m_msCodeStream.Length;
            }
        }

        /// <summary>
        /// Gets the Code content
        /// </summary>
        public Stream GetCode()
        {
            return m_msCodeStream;
        }

        /// <summary>
        /// Clears Label and CompiledEntries list when code is no longer needed
        /// </summary>
        public void ClearListEntries()
        {
            // After this the entries and labels are null, so Generate, the Append methods, label
            // use and GenerateDisassembly throw; PadWithNops alone makes a temporary list.
            m_alCompiledEntries.Clear();
            m_alCompiledEntries = null;
            m_htLabels.Clear();
            m_htLabels = null;
        }

        /// <summary>
        /// Gets the flag indicated by the passed flag from the current internal state
        /// </summary>
        /// <param name="flag">The flag whose state should be queried</param>
        /// <returns>The queried flag</returns>
        public bool GetFlag(CompiledCodeFlags flag)
        {
            return (m_flags & flag) == flag;
        }

        /// <summary>
        /// Sets the flag indicated by the passed flag to the state soecified by the second parameter
        /// </summary>
        /// <param name="flag">The flag to set</param>
        /// <param name="bSet">The state to set</param>
        public void SetFlag(CompiledCodeFlags flag, bool bSet)
        {
            if (bSet)
            {
                m_flags |= flag;
            }
            else
            {
                m_flags &= ~(flag);
            }
        }

        #endregion

        #region ICompiledCode Members

        /// <summary>
        /// This method generates the native code
        /// </summary>
        /// <param name="cpou">The compiled POU, to generate code for</param>
        public void Generate(ICompiledPOU cpou, ICPUx86_64 cpu, ICompilerVersionManager6 compilerVersionMgr, ISignature signature)
        {
            // Labels are resolved before any bytes are written, because the final length of each
            // jump decides all offsets that follow it.
            m_msCodeStream = new MemoryStream();
            ResolveLabels(cpu, signature);

            uint nCurrentOffset = 0;

            m_rlRelocationList = new RelocationList();

            // output assembly buffer
            m_msCodeStream = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(m_msCodeStream);

            for (int index = 0; index < m_alCompiledEntries.Count; ++index)
            {
                ICompiledCodeEntry entry = m_alCompiledEntries[index];

                entry.WriteCode(bw);
                // Relocations take the offset where this entry begins, so they must be added
                // before the offset is moved past it.
                entry.AddRelocations(m_rlRelocationList, (int)nCurrentOffset);

                IBreakpoint bp = entry.Breakpoint;

                if (bp != null)
                {
                    // The breakpoint sits at the first byte of its entry.
                    bp.Offset = (int)nCurrentOffset;
                    int entryLength = (int)(entry.CodeSize);

                    // Concatenate all the following pure-String entries, necessary because of the CASE instruction
                    for (int i = index + 1; (entryLength < cpu.BPLength) || ((i < m_alCompiledEntries.Count - 1) && (m_alCompiledEntries[i] is StringConstantEntry)); i++)
                    {
                        ICompiledCodeEntry tmpEntry = m_alCompiledEntries[i];
                        entryLength += (int)tmpEntry.CodeSize;
                    }

                    // The successor offset is the end of this span, e.g. 5 bytes at offset 40
                    // followed by an 8-byte constant gives 53.
                    entry.AddBreakpointSuccessors((int)nCurrentOffset, (int)nCurrentOffset + entryLength, compilerVersionMgr);
                }

                nCurrentOffset += entry.CodeSize;

                // Error text entries are passed on to the parse tree so that the error reaches the
                // user as well as the listing.
                StringEntry stringEntry = entry as StringEntry;
                if (stringEntry != null && stringEntry.IsError())
                {
                    ((IExprement)cpou.ParseTree).AddError(stringEntry.Text);
                }
            }

            bw.Flush();
            m_msCodeStream.Flush();
        }

        #region Label Resolving
        /// <summary>
        /// This method resolves all labels and jumps
        /// </summary>
        /// <param name="cpu">Name of ccpu</param>
        /// <param name="signature">Signature of resolved label</param>
        private void ResolveLabels(ICPUx86_64 cpu, ISignature signature)
        {
            // Jumps may be shortened unless the signature carries the
            // no_jumpinstruction_optimization attribute; without a signature they always may.
            bool bDoJumpInstructionOptimizations = (signature == null || signature.HasAttribute("no_jumpinstruction_optimization") == false);

            // Shortening must finish before references are resolved, since every distance depends
            // on the final jump sizes.
            if (bDoJumpInstructionOptimizations && !OptimizeJumpInstructions())
            {
                cpu.Assert(false, "Invalid jumps");
                return;
            }

            ResolveReferences(bDoJumpInstructionOptimizations);
        }

        #endregion

        #region Non-interface Checker members

        /// <summary>
        /// Gets the Code Position available for compiled code entries
        /// </summary>
        public uint uiCurrentOffset
        {
            get
            {
                return m_uiCurrentOffset;
            }
        }

        /// <summary>
        /// Appends the specified comment to the code
        /// </summary>
        /// <param name="stComment">The comment to append</param>
        public void AppendComment(string stComment)
        {
            // The leading semicolon makes the text a comment line in the listing; the entry has no
            // size, so offsets are unchanged.
            m_alCompiledEntries.Add(new StringEntry(false/*no error*/, ";" + stComment));
        }

        /// <summary>
        /// Appends the specified syntax error description to the code
        /// </summary>
        /// <param name="stError">The error to append</param>
        public void AppendError(string stError)
        {
            m_alCompiledEntries.Add(new StringEntry(true/*error*/, ";" + stError));
        }

        /// <summary>
        /// Appends the specified code entry to the code
        /// </summary>
        /// <param name="entry">The code entry to append</param>
        public void AppendEntry(ICompiledCodeEntry entry)
        {
            // Only AppendEntry moves the current offset; comments and errors have no bytes, but
            // entries added directly bypass this count.
            m_uiCurrentOffset += entry.CodeSize;
            m_alCompiledEntries.Add(entry);
        }

        /// <summary>
        /// register label definition
        /// </summary>
        /// <param name="stLabel">The name of the label defined</param>
        /// <returns>The unique hashtable key that represents this label</returns>
        public string DefineLabel(string stLabel)
        {
            // A label belongs to the entry added last, so at least one entry must exist before a
            // label is defined.
            m_cpu.Assert(m_alCompiledEntries.Count > 0, "Resolve labels");
            Label label = FindLabel(stLabel);
            if (label == null)
            {
                // The first sighting creates the label; a later definition of a label that was
                // only used so far fills it in.
                label = new Label(stLabel, m_alCompiledEntries.Count - 1, true);
                m_htLabels.Add(stLabel, label);

                return stLabel;
            }

            label.Defined = true;
            label.InstructionIndex = m_alCompiledEntries.Count - 1;
            return stLabel;
        }

        /// <summary>
        /// register label usage
        /// </summary>
        /// <param name="stLabel">The name of the label used</param>
        /// <returns>The unique hashtable key that represents this label</returns>
        public string UseLabel(string stLabel)
        {
            // A use is recorded against the entry added last, so the jump or jump table must be
            // appended before UseLabel is called.
            m_cpu.Assert(m_alCompiledEntries.Count > 0, "Resolve labels");
            Label label = FindLabel(stLabel);
            if (label == null)
            {
                label = new Label(stLabel, -1, false);
                label.AddUsage(m_alCompiledEntries.Count - 1);
                m_htLabels.Add(stLabel, label);

                return stLabel;
            }

            label.AddUsage(m_alCompiledEntries.Count - 1);
            return stLabel;
        }

        private Label FindLabel(string stLabel)
        {
            if (m_htLabels.ContainsKey(stLabel))
            {
                return m_htLabels[stLabel];
            }
            return null;

        }

        /// <summary>
        /// This method optimizes jump instructions
        /// </summary>
        /// <returns>TRUE in success cases</returns>
        private bool OptimizeJumpInstructions()
        {
            // Jump instruction optimization
            ICollection labels = m_htLabels.Values;

            bool bOptimized = false;

            // Shortening one jump moves the code after it, which can bring other targets into
            // reach, so passes repeat until none changes.
            do
            {
                // As long as we perform optimizations, run through the list again, because the positions have changed!
                bOptimized = false;
                foreach (Label label in labels)
                {
                    // Every label must be defined here, since an undefined one has no position to
                    // measure a distance from.
                    if (!label.Defined)
                    {
                        m_cpu.Assert(false, "Label not defined");
                        return false;
                    }
                    List<int> usages = label.Usages;
                    int nDefPos = label.InstructionIndex;

                    for (int j = 0; j < usages.Count; j++)
                    {
                        int distance = GetDistance(nDefPos, usages[j]);
                        ICompiledCodeEntry entry = m_alCompiledEntries[usages[j]];
                        if (entry is JumpInstructionEntry)
                        {
                            JumpInstructionEntry jmpInstEntry = entry as JumpInstructionEntry;
                            bool bOldValue = jmpInstEntry.bShortDistance;
                            // A short jump holds a signed byte, so only distances from -128 to 127
                            // qualify.
                            bool bNewValue = Helper.FitsIn8BitsSigned((uint)distance);
                            // A jump only ever changes from long to short, so each pass can only
                            // shrink the code and the loop must end.
                            if (bOldValue && !bNewValue)
                            {
                                m_cpu.Assert(false, "");
                                return false;
                            }
                            else if (!bOldValue && bNewValue && (jmpInstEntry.Breakpoint == null))
                            {
                                jmpInstEntry.bShortDistance = true;
                                bOptimized = true;
                            }
                        }
                        else if (entry is JumpTable)
                        {
                            // Nothing to adjust here
                        }
                        else
                        {
                            m_cpu.Assert(false, "Invalid jump instruction");
                            return false;
                        }
                    }
                }
            }
            while (bOptimized == true);
            return true;
        }

        /// <summary>
        /// This method resolves label references
        /// </summary>
        /// <param name="bDoJumpInstructionOptimizations"></param>
        private void ResolveReferences(bool bDoJumpInstructionOptimizations)
        {
            // An undefined label is reported here but still resolved, using its position of -1.
            foreach (Label label in m_htLabels.Values)
            {
                if (!label.Defined)
                {
                    string msg = String.Format("Label '{0}' not defined", label.LabelString);
                    m_cpu.Assert(false, msg);
                }

                List<int> usages = label.Usages;
                int nDefPos = label.InstructionIndex;

                ResolveUsages(bDoJumpInstructionOptimizations, usages, nDefPos, label);
            }
        }

        /// <summary>
        /// This method resolves label usages
        /// </summary>
        /// <param name="bDoJumpInstructionOptimizations"></param>
        /// <param name="Usages"></param>
        /// <param name="iDefPos"></param>
        /// <param name="label"></param>
        private void ResolveUsages(bool bDoJumpInstructionOptimizations, List<int> Usages, int iDefPos, Label label)
        {
            foreach (int usage in Usages)
            {
                // The distance is measured from the end of the using entry to the end of the
                // defining entry.
                int distance = GetDistance(iDefPos, usage);

                ICompiledCodeEntry entry = m_alCompiledEntries[usage];
                bool bError = false;

                if (entry is JumpInstructionEntry)
                {
                    JumpInstructionEntry jmpInstEntry = entry as JumpInstructionEntry;
                    // Resolving fails if the built jump differs in size from the one assumed while
                    // offsets were computed, since every later offset would be wrong.
                    if (!jmpInstEntry.ResolveLabel(distance, m_cpu, bDoJumpInstructionOptimizations))
                    {
                        bError = true;
                    }
                }
                else if (entry is JumpTable)
                {
                    JumpTable jmpTable = entry as JumpTable;
                    jmpTable.ResolveLabel(distance, label.LabelString);
                }
                else
                {
                    bError = true;
                }

                if (bError)
                {
                    string msg = String.Format("Unable to resolve label '{0}'", label.LabelString);
                    m_cpu.Assert(false, msg);
                }
            }
        }

        /// <summary>
        /// This method returns the distance between this two point in the optimized code
        /// </summary>
        /// <param name="iDefinition">Label definition</param>
        /// <param name="iUsage">Label useage</param>
        /// <returns></returns>
        private int GetDistance(int iDefinition, int iUsage)
        {
            bool bInverted = false;

            int sIndex = iUsage;
            int eIndex = iDefinition;

            if (iUsage > iDefinition)
            {
                bInverted = true;
                sIndex = iDefinition;
                eIndex = iUsage;
            }

            int nResult = 0;

            // The sum runs from the entry after the lower index up to the higher one. E.g. usage 2
            // and definition 5 with sizes 3, 4 and 2 give 9; the reverse direction gives -9.
            for (int nIndex = sIndex + 1; nIndex <= eIndex; ++nIndex)
            {
                ICompiledCodeEntry entry = m_alCompiledEntries[nIndex];
                nResult += (int)entry.CodeSize;
            }

            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
            {
                int nIndex = ++eIndex;
                ICompiledCodeEntry entry = m_alCompiledEntries[nIndex];
                while (!entry.IsInstruction())
                {
                    entry = m_alCompiledEntries[++nIndex];
                }
                while (entry.IsNOP)
                {
                    nResult += (int)entry.CodeSize;
                    entry = m_alCompiledEntries[++nIndex];
                }
            }

            if (bInverted)
            {
                nResult *= -1;
            }

            return nResult;
        }

        /// <summary>
        /// This method pads the code with Nop entries
        /// </summary>
        /// <param name="nSizeBytes">Number of bytes to insert into the code</param>
        public void PadWithNops(int nSizeBytes)
        {
            // A zero count returns before anything is written or appended.
            if (nSizeBytes == 0)
                return;

            // What makes this so complicated is the fact that we are using two different mechanisms:
            // the compiled entries (so that we can adjust jumps to the new distance) and the code itself,
            // the not yet  optimized version

            BinaryWriter bw = new BinaryWriter(m_msCodeStream);
            // New bytes go after the code already written.
            bw.Seek(0, SeekOrigin.End);

            bool bNoCompiledEntries = false;

            // After ClearListEntries there is no list; a temporary one collects the new entries so
            // their bytes can be written, and is dropped afterwards.
            if (m_alCompiledEntries == null)
            {
                m_alCompiledEntries = new List<ICompiledCodeEntry>();
                bNoCompiledEntries = true;
            }

            // AppendNops adds entries to this object's list; those from this index on are new and
            // their bytes get written.
            int nOldCounter = m_alCompiledEntries.Count;

            m_cpu.AppendNops(nSizeBytes);

            // write the additional code bytes
            for (int i = nOldCounter; i < m_alCompiledEntries.Count; i++)
                ((ICompiledCodeEntry)m_alCompiledEntries[i]).WriteCode(bw);
            // clean up
            if (bNoCompiledEntries)
            {
                m_alCompiledEntries.Clear();
                m_alCompiledEntries = null;
            }

            return;
        }

        public void FinishRelocations(ICompileContext comcon)
        {
        }

        #endregion manager methods

        #region Data

        private List<ICompiledCodeEntry> m_alCompiledEntries = new List<ICompiledCodeEntry>();
        private Dictionary<String, Label> m_htLabels = new Dictionary<String, Label>();
        private MemoryStream m_msCodeStream;
        private UInt32 m_uiCurrentOffset = 0;
        private ICPUx86_64 m_cpu;
        private readonly ICompilerVersionManager6 CompilerVersionMgr;

        #endregion Data

        #endregion
    }
}
