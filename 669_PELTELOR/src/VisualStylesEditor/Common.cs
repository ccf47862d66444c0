/*
 * Looks up the styles repository and the visualization profile manager in the component manager's
 * system instances each time one of the properties is read; nothing is cached. When the repository
 * also implements the extended interface, style lookup and listing use its unchecked members;
 * otherwise they fall back to the base FindStyle and GetAllStyles.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.VisualStylesEditor
{
    static class Common
    {
        internal static IVisualizationStyle FindStyleUnchecked(string path, out IRepositorySource src)
        {
            if (StylesRepository2 != null)
            {
                return StylesRepository2.FindStyleUnchecked(path, out src);
            }
            else
            {
                return StylesRepository.FindStyle(path, out src);
            }
        }

        internal static IEnumerable<IVisualizationStyleIdentification> GetAllStylesUnchecked()
        {
            if (StylesRepository2 != null)
            {
                // The extended repository yields meta-info entries, so each one is mapped to its
                // Identification to give the same element type as the base branch.
                return
                    Fun.Map(
                        metaInfo => metaInfo.Identification,
                        StylesRepository2.GetAllStylesUnchecked()
                    );
            }
            else
            {
                return StylesRepository.GetAllStyles();
            }
        }

        private static IVisualizationStylesRepository2 StylesRepository2
        {
            // Null when no repository is registered or it implements only the base interface; both
            // lookups above test this before choosing a branch.
            get { return StylesRepository as IVisualizationStylesRepository2; }
        }

        internal static IVisualizationStylesRepository StylesRepository
        {
            get
            {
                return ComponentManager.Singleton.GetSystemInstance<IVisualizationStylesRepository>();
            }
        }

        public static IVisualizationProfileManager VisualProfileManager
        {
            get
            {
                return ComponentManager.Singleton.GetSystemInstance<IVisualizationProfileManager>();
            }
        }
    }
}
