/*
 * Input assistant for an IL operand cell. It offers variables, POUs and instance calls, each
 * created by the environment with its default settings and no filter callbacks.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class ILOperandTextCellContext : AbstractTextCellContext
    {
        public ILOperandTextCellContext()
            : base()
        {
        }

        #region AbstractTextCellContext Overrides

        public override IInputAssistantCategory[] CollectInputAssistantCategories()
        {
            // The array has a fixed length of three, and every slot is filled below, so no entry
            // is null.
            IInputAssistantCategory[] categories = new IInputAssistantCategory[3];
            categories[0] = APEnvironment.CreateVariablesInputAssistantCategory();
            categories[1] = APEnvironment.CreatePOUsInputAssistantCategory();
            categories[2] = APEnvironment.CreateInstanceCallsInputAssistantCategory();
            return categories;
        }

        public override bool HasInputAssistant
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
