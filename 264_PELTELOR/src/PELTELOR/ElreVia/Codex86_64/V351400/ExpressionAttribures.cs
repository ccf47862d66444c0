/*
 * Implements ICodeGeneratorAttributes as a plain holder for an access-mode override, a label and a
 * register, each read and written directly with no checks.
 */
namespace PELTELOR.ElreVia.Codex86_64.V351400
{
    internal class ExpressionAttribures : PELTELOR.ElreVia.Core.LanguageModel.ICodeGeneratorAttributes
    {
        private PELTELOR.ElreVia.Core.LanguageModel.AccessModeFlags m_amf;
        private string m_stLabel;
        /// <summary>
        /// Left unset, this is null, the label is null and m_amf holds the enum's zero value.
        /// </summary>
        private Register m_RegSwitch;

        #region PROPERTIES
        public PELTELOR.ElreVia.Core.LanguageModel.AccessModeFlags OverwriteAM
        {
            get { return this.m_amf; }
            set { this.m_amf = value; }
        }

        public string Label
        {
            get { return this.m_stLabel; }
            set { this.m_stLabel = value; }
        }

        public Register RegSwitch
        {
            get { return this.m_RegSwitch; }
            set { this.m_RegSwitch = value; }
        }
        #endregion
    }
}
