/*
 * Two mutable property bags carry settings for code generation. ExpressionAttribures implements
 * ICodeGeneratorAttributes and holds access-mode flags, a label and a register. Attributes holds a
 * register, a label, jump flags and flags about how a value is used. Neither class computes or
 * validates anything: each property reads and writes one private field directly.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64.V351500
{
    internal class ExpressionAttribures : ICodeGeneratorAttributes
    {
        private AccessModeFlags m_amf;

        public AccessModeFlags OverwriteAM
        {
            get { return m_amf; }
            set { m_amf = value; }
        }

        private string m_stLabel;
        private Register m_RegSwitch;

        public string Label
        {
            get { return m_stLabel; }
            set { m_stLabel = value; }
        }

        public Register RegSwitch
        {
            get { return m_RegSwitch; }
            set { m_RegSwitch = value; }
        }

        /// <summary>
        /// The constructor leaves every field at its default value.
        /// </summary>
        public ExpressionAttribures()
        {
        }
    }

    public class Attributes
    {
        private Register m_Register;
        private bool m_bOptimizeJump;
        private bool m_bJumpIfFlase;
        private string m_stLabel;
        private bool m_bIsStatement;
        private bool m_bRValueOnly;

        /// <summary>
        /// Empty builds a fresh instance on every read, so a caller can change the result without
        /// affecting other callers. Every flag of that instance starts false.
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

        /// <summary>
        /// JumpIfFalse reads and writes the field m_bJumpIfFlase.
        /// </summary>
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

        public Attributes()
        {
        }
    }
}
