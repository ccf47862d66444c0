/*
 * A jump to a label whose length must be known before its bytes exist. Until ResolveLabel runs,
 * CodeSize is an estimate: 2 bytes when short, 5 for a near unconditional jump, 6 for a near
 * conditional one. CompiledCode.OptimizeJumpInstructions may switch entries to short and repeats
 * until nothing changes. ResolveReferences then passes the final byte distance, and cpu.MakeJump
 * produces the real bytes. These must match the estimate, because every distance was computed from
 * it.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    class JumpInstructionEntry : InstructionEntry
    {
        private bool m_bShortDistance;
        private int m_nDistance;
        /// <summary>
        /// UNCONDITIONALLY selects the 5-byte near size and drops the fall-through breakpoint
        /// successor.
        /// </summary>
        private Condition m_condition = Condition.UNDEFINED;
        
        public JumpInstructionEntry(Condition condition)
            : base(null)
        {
            // The base receives null bytes, so CodeSize uses the estimate until ResolveLabel
            // stores real bytes.
            m_condition = condition;
        }

        // JumpInstruction Members

        public override UInt32 CodeSize
        {
            get
            {
                if (m_byInstruction == null)
                {
                    if (!m_bShortDistance)
                    {
                        if (m_condition == Condition.UNCONDITIONALLY)
                        {
                            return 5;
                        }
                        else
                        {
                            return 6;
                        }
                    }
                    else// m_bShortDistance
                    {
                        return 2;
                    }
                }
                else
                {
                    return base.CodeSize;
                }
            }
        }

        public override void AddBreakpointSuccessors(Int32 nCurrentOffset, Int32 nSuccessorOffset, ICompilerVersionManager6 compilerVersionMgr)
        {
            // A conditional jump can fall through, so the end of the breakpoint's range is also a
            // successor.
            if (m_condition != Condition.UNCONDITIONALLY)
            {
                // Add if condition not met (next internal breakpoint) i.e. jump not executed
                Breakpoint.AddAssemblySuccessor(nSuccessorOffset);
            }

            // Add successor for either condition met (jump executed) or unconditionally
            int nJumpDestinationOffset = m_nDistance;
            // From this compiler version the distance is measured from the end of the jump. Adding
            // the jump's own length makes it relative to its start: a 2-byte jump at offset 100
            // with distance 10 gives a successor at 112.
            if (compilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
            {
                nJumpDestinationOffset += m_byInstruction.Length;
            }
            // Special handling for older compiler versions: NopLabelAdjustment is still active!
            else if (nJumpDestinationOffset == 0 && compilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
            {
                nJumpDestinationOffset = m_byInstruction.Length;
            }
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + nJumpDestinationOffset);
        }

        public bool ResolveLabel(Int32 nDistance, ICPUx86_64 cpu, bool bDoJumpInstructionOptimizations)
        {
            m_nDistance = nDistance;

            // If we have a breakpoint here, we can not apply jump optimizations
            bool bForce32 = bDoJumpInstructionOptimizations == false || Breakpoint != null;

            // With bForce32 set, MakeJump is asked for the near form even when the distance would
            // fit in a byte.
            byte[] arbyResolvedJump = cpu.MakeJump(m_condition, nDistance, bForce32);

            bool bSuccess = true;

            // The real length must equal the estimated CodeSize, or every offset computed after
            // this jump would be wrong.
            if (arbyResolvedJump.Length != this.CodeSize)
            {
                bSuccess = false;
            }

            // A near-sized entry must not come back shorter than 5 bytes, and a short one must not
            // exceed 2. The bytes are stored even on failure, and the caller asserts.
            if ((arbyResolvedJump.Length < 5) && (m_bShortDistance == false))
            {
                bSuccess = false;
            }

            if ((arbyResolvedJump.Length > 2) && m_bShortDistance)
            {
                bSuccess = false;
            }

            m_byInstruction = arbyResolvedJump;
            return bSuccess;
        }

        /// <summary>
        /// OptimizeJumpInstructions sets this only when the distance fits in a signed byte and the
        /// jump has no breakpoint.
        /// </summary>
        public bool bShortDistance
        {
            get
            {
                return m_bShortDistance;
            }
            set
            {
                m_bShortDistance = value;
            }
        }

        #region ICompiledCodeEntry Members


        public override bool IsBranch()
        {
            return true;
        }

        #endregion
    }
}
