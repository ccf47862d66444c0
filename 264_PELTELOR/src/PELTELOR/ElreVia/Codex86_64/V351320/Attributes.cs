/*
 * Mutable set of code-generation settings passed between generator calls: a target register, a
 * label, whether a jump is taken on false or optimized, and whether the construct is a statement
 * or a value usable only as an rvalue.
 */
using PELTELOR.ElreVia.Codex86_64.V351400;

namespace PELTELOR.ElreVia.Codex86_64.V351320
{
    public class Attributes
    {
        Register m_Register;
        bool m_bOptimizeJump;
        bool m_bJumpIfFlase;
        string m_stLabel;
        bool m_bIsStatement;
        bool m_bRValueOnly;

        /// <summary>
        /// Each read builds a new instance, so callers can change it without affecting anyone else;
        /// every flag starts false and the register and label start null.
        /// </summary>
        public static Attributes Empty
        {
            get { return new Attributes(); }
        }

        public Register Register
        {
            get { return m_Register; }
            set { m_Register = value; }
        }

        public bool OptimizeJump
        {
            get { return m_bOptimizeJump; }
            set { m_bOptimizeJump = value; }
        }

        public string Label
        {
            get { return m_stLabel; }
            set { m_stLabel = value; }
        }

        public bool JumpIfFalse
        {
            get { return m_bJumpIfFlase; }
            set { m_bJumpIfFlase = value; }
        }

        public bool IsStatement
        {
            get { return m_bIsStatement; }
            set { m_bIsStatement = value; }
        }

        public bool RValueOnly
        {
            get { return m_bRValueOnly; }
            set { m_bRValueOnly = value; }
        }
    }
}
