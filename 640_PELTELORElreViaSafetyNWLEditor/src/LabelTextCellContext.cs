using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Textbox context for labels
    /// </summary>
    public class LabelTextCellContext : AbstractTextCellContext
    {
        /// <summary>
        /// Construct a label text cell context.
        /// </summary>
        public LabelTextCellContext()
        {
        }

        #region AbstractTextCellContext Overrides

        /// <summary>
        /// Collect the input assistant categories for the attribute.
        /// </summary>
        /// <returns></returns>
        public override IInputAssistantCategory[] CollectInputAssistantCategories()
        {
            // Labels are the only fitting input for a label cell, so one category is enough.
            IInputAssistantCategory[] categories = new IInputAssistantCategory[1];
            categories[0] = APEnvironment.CreateLabelsInputAssistantCategory();
            return categories;
        }

        /// <summary>
        /// Always true, so the label cell always offers input help.
        /// </summary>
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
