/*
 * Expression attributes for the core generator interface: an access-mode override, a label and a
 * register to switch to, each a plain get/set slot with no validation or defaults beyond the
 * type's own.
 */
using PELTELOR.ElreVia.Codex86_64.V351400;

namespace PELTELOR.ElreVia.Codex86_64.V351320
{
    class ExpressionAttribures : PELTELOR.ElreVia.Core.LanguageModel.ICodeGeneratorAttributes
    {
        PELTELOR.ElreVia.Core.LanguageModel.AccessModeFlags m_amf;
        string m_stLabel;

        public PELTELOR.ElreVia.Core.LanguageModel.AccessModeFlags OverwriteAM
        {
            get { return m_amf; }
            set { m_amf = value; }
        }
        public string Label
        {
            get { return m_stLabel; }
            set { m_stLabel = value; }
        }

        Register m_RegSwitch;
        public Register RegSwitch
        {
            get { return m_RegSwitch; }
            set { m_RegSwitch = value; }
        }
    }
}
