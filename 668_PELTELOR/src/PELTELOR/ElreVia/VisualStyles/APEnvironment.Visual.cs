/*
 * Exposes four visual services as static members of APEnvironment, each read through s_bag.Value
 * from a property of the DependencyBag part declared here. Three providers are marked Shared and
 * returned through Value. The renderer provider is reached through Create instead.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualStyles
{
    // The services of APEnvironment.cs that the visual editor (274/661), the visual element
    // repository and profiles (664/665) and the visual object (666) provide; moved here unchanged.
    partial class DependencyBag
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IStyleImagePoolUtils> StyleImagePoolUtilsProvider { get; private set; }
        /// <summary>
        /// Unlike the other three providers, this one has no Shared flag and is typed as a
        /// non-shared provider.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IVisualizationRenderer> OfflineVisualizationRendererProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualizationProfileManager4> VisualizationProfileMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }
    }

    internal static partial class APEnvironment
    {
        public static IStyleImagePoolUtils StyleImagePoolUtils
        {
            get { return s_bag.Value.StyleImagePoolUtilsProvider.Value; }
        }
        public static IVisualizationRenderer CreateOfflineVisualizationRenderer()
        {
            // Calls Create where the other members read Value, so callers use the result of each
            // call rather than a property value.
            return s_bag.Value.OfflineVisualizationRendererProvider.Create();
        }
        /// <summary>
        /// Global instance
        /// </summary>
        public static IVisualizationProfileManager4 VisualizationProfileMgr
        {
            // Goes through the same bag as the style image pool utilities, so every member here
            // depends on s_bag being set up first.
            get { return s_bag.Value.VisualizationProfileMgrProvider.Value; }
        }
        /// <summary>
        /// Global instance
        /// </summary>
        public static IVisualElementRepository VisualElementRepository
        {
            get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
        }
    }
}
