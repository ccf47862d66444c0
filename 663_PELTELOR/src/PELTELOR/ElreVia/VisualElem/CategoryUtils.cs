/*
 * Supplies the category names for hotkeys and configured input actions. They come from the
 * predefined categories of the current visual element repository when it implements
 * IVisualElementRepository5, and from fixed literal strings otherwise.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
    static class CategoryUtils
    {
        internal static string HotkeysRootCategory
        {
            get
            {
                IVisualElementRepository5 repAs5 = Repository;
                return repAs5 != null
                    ? repAs5.PredefinedCategories.HotkeyRootCategory
                    : "Input";
            }
        }

        internal static string ConfiguredInputActionsCategory
        {
            get
            {
                IVisualElementRepository5 repAs5 = Repository;
                return repAs5 != null
                    ? repAs5.PredefinedCategories.ConfiguredInputActionsCategory
                    : "Input|Simple|Standard";
            }
        }

        /// <summary>
        /// The as-cast yields null both when the environment has no repository and when the
        /// repository lacks this interface; in either case both getters return their literal
        /// defaults.
        /// </summary>
        static IVisualElementRepository5 Repository
        {
            get { return APEnvironment.VisualElementRepository as IVisualElementRepository5; }
        }
    }
}
