namespace PELTELOR.ElreVia.Codex86_64.V351410
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Utilities;

	/**
	* \ingroup CodeGeneratorX86_64
	* \class ExpressionAttribures
	*
	* The expression attributes class holds all information, expressions interchange, during a generator walk.
	*/
	internal class ExpressionAttribures : ICodeGeneratorAttributes
	{
		private AccessModeFlags m_amf;

		private string m_stLabel;

        private Register m_RegSwitch;

        /// <summary>
        /// Gets or sets the access mode flags, affected by the access modes request.
        /// </summary>
		public AccessModeFlags OverwriteAM
		{
			// Holds the flags that override the requested access mode while this expression's code
			// is generated.
			get { return this.m_amf; }
			set { this.m_amf = value; }
		}

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
		public string Label
		{
			get { return this.m_stLabel; }
			set { this.m_stLabel = value; }
		}

        /// <summary>
        /// Gets or sets the switch register.
        /// </summary>
        public Register RegSwitch
        {
            // Null until set, so readers must allow for no switch register.
            get { return this.m_RegSwitch; }
            set { this.m_RegSwitch = value; }
        }
	}

    /**
     * \ingroup CodeGeneratorX86_64
     * \class Attributes
     *
     * The attributes class holds all information, the generator walk interchange.
     */
    public class Attributes
    {
        private Register m_Register;
        private bool m_bOptimizeJump;

        /// <summary>
        /// The field name is misspelt, but JumpIfFalse is the public name.
        /// </summary>
        private bool m_bJumpIfFlase;
        private string m_stLabel;
        private bool m_bIsStatement;
        private bool m_bRValueOnly;
        
        /// <summary>
        /// Gets the empty attributes as a default value.
        /// </summary>
        public static Attributes Empty
        {
            // A new instance is returned on every read, so changing it never affects other
            // callers.
            get { return new Attributes(); }
        }

        /// <summary>
        /// Gets or sets the register, used to intrechange the generator messages.
        /// </summary>
        public Register Register
        {
            // Null on a fresh instance, so readers must allow for no register having been assigned
            // yet.
            get { return this.m_Register; }
            set { this.m_Register = value; }
        }

        /// <summary>
        /// Get or sets, if there is a request to optimize across statements.
        /// </summary>
        public bool OptimizeJump
        {
            get { return this.m_bOptimizeJump; }
            set { this.m_bOptimizeJump = value; }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label
        {
            get { return this.m_stLabel; }
            set { this.m_stLabel = value; }
        }
        
        /// <summary>
        /// Gets or sets if the label is used for the false or true case.
        /// </summary>
        public bool JumpIfFalse
        {
            // Together with Label this chooses whether the jump is taken when the condition is
            // false (true) or true (false).
            get { return this.m_bJumpIfFlase; }
            set { this.m_bJumpIfFlase = value; }
        }

        /// <summary>
        /// Gets or sets if the expression is used in a statement or expression (needed for conditional expressions).
        /// </summary>
        public bool IsStatement
        {
            // Conditional expressions are generated differently as a statement than as part of an
            // expression, so the flag must be set before they are generated.
            get { return this.m_bIsStatement; }
            set { this.m_bIsStatement = value; }
        }

        /// <summary>
        /// Gets or sets, if only the rvalue is needed.
        /// </summary>
        public bool RValueOnly
        {
            get { return m_bRValueOnly; }
            set { m_bRValueOnly = value; }
        }
    }
}
