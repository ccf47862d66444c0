// DependencyBag members moved here unchanged from DependencyBag.cs, with the using lines they need: they name the
// visual editor (274/661), the visual element class and type node tree generator (663), the visual styles utilities
// (668), the visual object's style image pool and information service (164/666), the offline renderer and painter
// and the localized properties helper (most of the classes that serve them are not in the build yet).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisuElementToolkit;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal partial class DependencyBag
    {
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStyleImagePoolUtils> StylesImagePoolUtilsProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVisualizationRenderer> OfflineRendererProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<INamedStyleColor2> NamedStyleColorProvider { get; private set; }

        /// <summary>
        /// Optional; the visualization information service may be absent in some hosts.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IVisualInformationService> VisualizationInformationServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVisualElem> GenericVisualElemProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITypeNodeTreeGenerator3> TypeNodeTreeGeneratorProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IStyleUtilities3> StyleUtilitiesProvider { get; private set; }

        // access of individual ImagePool
        [InjectSingleInstance]
        public ISingleInstanceProvider<IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVisualElementPainter3> GeneratedAssemblyBasedOfflinePainterProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ILocalizedPropertiesHelper> LocalizedPropertiesHelperProvider { get; private set; }
    }
}
