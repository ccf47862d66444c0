/*
 * Stores the x86 code generator's settings for one node (condition, target register, label, jump
 * direction, access-mode override and a jump-optimization flag) as plain fields behind get/set
 * properties, with no validation or side effects.
 */
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Code386
{
	#region Condition

	/// <summary>
	/// Each property reads or writes exactly one backing field, so until set, the label is null and
	/// both bool flags are false.
	/// </summary>
	internal class AttributesX86 : ICodeGeneratorAttributes
	{
        #region Attributes
        private Condition m_Condition;                  // Flagregister
        private Register m_byRegister;                  // AL, AX, EAX, ...
        private bool m_bOptimizeJump;          // Sprungoptimierung kann beim Prefix angestossen werden
        private string m_stLabel;
        private bool m_bJumpIfFalse;
        /// <summary>
        /// Exposed as OverwriteAM; a set replaces the whole flag value rather than combining it
        /// with the earlier one.
        /// </summary>
        private AccessModeFlags m_amf;
        #endregion

        #region ICodeGeneratorAttributes
        public Condition Cond
        {
            get { return m_Condition; }
            set { m_Condition = value; }
        }
        public bool OptimizeJump
        {
            get { return m_bOptimizeJump; }
            set { m_bOptimizeJump = value; }
        }
        #endregion

        #region IHighLevelGeneratorAttributes Members

        public Register Reg
        {
            get{return m_byRegister;}
		    set{m_byRegister = value;}
        }

        public string Label
        {
            get { return m_stLabel; }
            set { m_stLabel = value; }
        }

        public bool JumpIfFalse
        {
            get { return m_bJumpIfFalse; }
            set { m_bJumpIfFalse = value; }
        }

        public AccessModeFlags OverwriteAM
        {
            get { return m_amf; }
            set { m_amf = value; }
        }

        #endregion
    }
	#endregion
}
