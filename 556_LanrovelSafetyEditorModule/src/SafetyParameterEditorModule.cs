using Lanrovel.Safety.EditorModule.Views;
using Lanrovel.Safety.EditorModule.ViewModels;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Safety.EditorModule
{
    /// <summary>
    /// The module responsible for builduing up the editor module
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SafetyParameterEditorModule : IModule
    {
        public SafetyParameterEditorModule(IRegionManager regionmanager)
        {
            RegionManager = regionmanager;
        }

        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Notifies the module that it has be initialized.
        /// </summary>
        /// <param name="containerProvider">The container that holds this module.</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Initialize the regions to bind the views
            RegionManager.RegisterViewWithRegion(View.RegionNames.ParameterGroupsRegion, typeof(ParameterGroupsControl));
            // Views are resolved from the container when their region is created, so their
            // constructor arguments must be resolvable there; nothing is registered in
            // RegisterTypes.
            RegionManager.RegisterViewWithRegion(View.RegionNames.ParameterListRegion, typeof(ParameterListControl));
            RegionManager.RegisterViewWithRegion(View.RegionNames.EditorRegion, typeof(EditorControl));
            RegionManager.RegisterViewWithRegion(View.RegionNames.PlausibilityCheckRegion, typeof(PlausibilityCheckControl));
            RegionManager.RegisterViewWithRegion(View.RegionNames.DescriptionBox, typeof(DescriptionBoxControl));
        }

        /// <summary>
        /// Left empty because the views and view models are concrete classes the container can
        /// build without registration.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
