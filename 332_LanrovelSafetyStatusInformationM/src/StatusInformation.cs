/*
 * Prism module that, once initialized, puts the status information control into the status bar
 * region; it registers no types of its own.
 */
using Lanrovel.Safety.View;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Lanrovel.Safety.StatusInformationModule
{
    public class StatusInformation : IModule
    {
        private IRegionManager regionManager;
        public StatusInformation(IRegionManager regionmanager)
        {
            this.regionManager = regionmanager;
        }
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Registration by type lets the container build the view, which supplies its view
            // model constructor argument.
            this.regionManager.RegisterViewWithRegion(RegionNames.StatusBarRegion, typeof(Views.StatusInformationControl));
        }
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
