/*
 * Holds the code-generation settings for one expression: the target register, a label with its
 * jump options, and the statement, rvalue-only and vector-broadcast flags. Each property reads or
 * writes its field directly, with no checks.
 */
namespace PELTELOR.ElreVia.Codex86_64.V351400
{
    public class Attributes
    {
        private Register m_Register = null;
        private bool m_bOptimizeJump = false;
        private bool m_bJumpIfFlase = false;
        private string m_stLabel = null;
        private bool m_bIsStatement = false;
        private bool m_bRValueOnly = false;
        private bool m_bBroadcastAsVector = false;

        /// <summary>
        /// Each read builds a new instance, so changes made through one result never reach another.
        /// All its fields start as null or false.
        /// </summary>
        public static Attributes Empty { get { return new Attributes(); } }

        #region PROPERTIES

        public Register Register
        {
            get { return m_Register; }
            set { this.m_Register = value; }
        }

        public bool OptimizeJump
        {
            get { return this.m_bOptimizeJump; }
            set { this.m_bOptimizeJump = value; }
        }

        //if this attribute is not null jump to the relating label
        //if the expression is flase
        public string Label
        {
            get { return this.m_stLabel; }
            set { this.m_stLabel = value; }
        }

        public bool JumpIfFalse
        {
            get { return this.m_bJumpIfFlase; }
            set { this.m_bJumpIfFlase = value; }
        }

        public bool IsStatement
        {
            get { return this.m_bIsStatement; }
            set { this.m_bIsStatement = value; }
        }

        public bool BroadcastAsVector
        {
            get { return this.m_bBroadcastAsVector; }
            set { this.m_bBroadcastAsVector = value; }
        }

        public bool RValueOnly
        {
            get { return this.m_bRValueOnly; }
            set { this.m_bRValueOnly = value; }
        }
        #endregion

        public Attributes()
        {
        }
    }
}
