/*
 * Input assistant for an IL operator cell. It offers IL implementation keywords plus a POU
 * category whose write-access flag is cleared.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class ILOperatorTextCellContext : AbstractTextCellContext
    {
        public ILOperatorTextCellContext()
            : base()
        {
        }

        #region AbstractTextCellContext Overrides

        public override IInputAssistantCategory[] CollectInputAssistantCategories()
        {
            // Two slots, keywords first and POUs second. Both are filled, so the array holds no
            // null entries.
            IInputAssistantCategory[] categories = new IInputAssistantCategory[2];
            categories[0] = APEnvironment.CreateILImplementationKeywordsInputAssistantCategory();
            IPOUsInputAssistantCategory catPous = APEnvironment.CreatePOUsInputAssistantCategory();
            catPous.SetFlag(CategoryFlags.WriteAccess, false);    // allow only for functions (which are ready only!)
            categories[1] = catPous;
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
