// APEnvironment members moved here unchanged from APEnvironment.cs: they name the visual editor (274/661), the visual
// element class and type node tree generator (663), the visual styles utilities (668), the visual object's style image
// pool and information service (164/666), the offline renderer and painter and the localized properties helper.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImagePool;
using System;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    static partial class APEnvironment
    {
        /// <summary>
        /// Each call asks the dependency bag's injected provider to Create the style image pool
        /// utilities and returns the result as is. Nothing in this class keeps a reference to it.
        /// </summary>
        public static PELTELOR.ElreVia.VisualStyles.IStyleImagePoolUtils CreateStylesImagePoolUtils()
        {
            return s_bag.Value.StylesImagePoolUtilsProvider.Create();
        }

        /// <summary>
        /// Only the visual editor's renderer contract is named here, so this repository code
        /// depends on that interface and not on the class behind it.
        /// </summary>
        public static PELTELOR.ElreVia.VisualEditor.IVisualizationRenderer CreateOfflineRenderer()
        {
            return s_bag.Value.OfflineRendererProvider.Create();
        }

        public static PELTELOR.ElreVia.VisualElem.INamedStyleColor2 CreateNamedStyleColor()
        {
            return s_bag.Value.NamedStyleColorProvider.Create();
        }

        /// <summary>
        /// This provider is injected with Optional set, since the host may lack the visualization
        /// information service. The provider's result is passed on unchanged.
        /// </summary>
        public static PELTELOR.ElreVia.VisualElem.IVisualInformationService TryCreateVisualizationInformationService()
        {
            return s_bag.Value.VisualizationInformationServiceProvider.Create();
        }

        public static PELTELOR.ElreVia.VisualElem.IVisualElem CreateGenericVisualElem()
        {
            return s_bag.Value.GenericVisualElemProvider.Create();
        }

        /// <summary>
        /// This property reads the Value of a provider injected with Shared set, not the Create
        /// call the methods here use. StyleUtilities below works the same way.
        /// </summary>
        public static PELTELOR.ElreVia.VisualElem.ITypeNodeTreeGenerator3 TypeNodeTreeGenerator
        {
            get
            {
                return s_bag.Value.TypeNodeTreeGeneratorProvider.Value;
            }
        }

        public static PELTELOR.ElreVia.VisualStyles.IStyleUtilities3 StyleUtilities
        {
            get
            {
                return s_bag.Value.StyleUtilitiesProvider.Value;
            }
        }


        public static PELTELOR.ElreVia.VisualElem.IImagePoolSearcher2 CreateImagePoolSearcher()
        {
            return s_bag.Value.ImagePoolSearcherProvider.Create();
        }

        /// <summary>
        /// The painter is typed by the IVisualElementPainter3 contract. The bag's provider for it
        /// is the one named for painting from a generated assembly.
        /// </summary>
        public static IVisualElementPainter3 CreateGeneratedAssemblyBasedOfflinePainter()
        {
            return s_bag.Value.GeneratedAssemblyBasedOfflinePainterProvider.Create();
        }

        public static PELTELOR.ElreVia.VisualElem.ILocalizedPropertiesHelper CreateLocalizedPropertiesHelper()
        {
            return s_bag.Value.LocalizedPropertiesHelperProvider.Create();
        }
    }
}
