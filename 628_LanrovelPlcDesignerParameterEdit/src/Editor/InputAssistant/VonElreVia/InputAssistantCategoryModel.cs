/*
 * Builds the single-column tree-table model that lists the input assistant categories as flat root
 * rows. The constructor asks the target for its categories. It gives each built-in category the
 * shared scope and skips categories that report no entries for that scope. For each category it
 * keeps, it adds a node and appends the category to a list, so row order and list order match.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using System.Windows.Forms;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Standardausprägung für alle Kategorien
    /// </summary>
    internal class InputAssistantCategoryModel : DefaultTreeTableModel
    {
        #region private Members

        /// <summary>Kategorien.</summary>
        List<IInputAssistantCategory> _alCategories = new List<IInputAssistantCategory>();

        #endregion


        #region constructors & destructors

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="target">Inputassistenten-Target.</param>
        public InputAssistantCategoryModel(IInputAssistantTarget target, InputAssistantScope assistantScope)
        {
            if (target == null)
                throw new System.ArgumentNullException("target");

            // The single column, with an empty header, is read through
            // InputAssistantCategoryNode.GetValue(0).
            AddColumn(
                string.Empty,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            IInputAssistantCategory[] categories = target.GetInputAssistantCategories();
            // A null array from the target leaves the model with the column but no rows.
            if (categories != null)
            {
                foreach (IInputAssistantCategory category in categories)
                {
                    if (category is IInputAssistantCategory2)
                    {
                        // The scope is assigned before IsEmpty, so a built-in category tests
                        // emptiness against this scope rather than one built from the arguments.
                        if (category is IBuidInInputAssistantCategory)
                        {
                            ((IBuidInInputAssistantCategory)category).AssistantScope = assistantScope;
                        }

                        // assistantScope is dereferenced here, so a null scope throws as soon as a
                        // category implements IInputAssistantCategory2. Categories without that
                        // interface are always listed, because no emptiness test applies to them.
                        if (((IInputAssistantCategory2)category).IsEmpty(assistantScope.ProjectHandle, assistantScope.ObjectGuid))
                            continue;
                    }
                    var node = new InputAssistantCategoryNode(category);
                    AddRootNode(node);
                    _alCategories.Add(category);
                }
            }
        }

        #endregion

        #region public Methods

        public List<IInputAssistantCategory> Categories
        { get { return _alCategories; } }

        #endregion
    }
}
