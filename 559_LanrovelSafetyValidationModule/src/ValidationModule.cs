using System.Diagnostics.CodeAnalysis;
using Lanrovel.Safety.View;
using Lanrovel.Safety.ValidationModule.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Lanrovel.Safety.ValidationModule
{
    /// <summary>
    /// A Module for the user validation.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ValidationModule : IModule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="regionmanager">A <see cref="IRegionManager"/> as parameter for Dependency Injection.</param>
        public ValidationModule(IRegionManager regionmanager)
        {
            // Stored for OnInitialized, which Prism calls after construction; the region manager
            // is not used anywhere else.
            RegionManager = regionmanager;
        }

        /// <summary>
        /// Gets the region manager which is responsable for the regions.
        /// </summary>
        private IRegionManager RegionManager
        {
            get;
            set;
        }

        /// <summary>
        /// Method is called after the ctor and is used to initialize the module.
        /// </summary>
        /// <param name="containerProvider">The dependecy injection registry</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The control is created by the container when the region first shows, so its view
            // model and checks run only then. RegisterTypes stays empty because both types are
            // resolved as concrete classes.
            RegionManager.RegisterViewWithRegion(RegionNames.ValidationRegion, typeof(ValidationControl));
        }

        /// <summary>
        /// Empty method defined by <see cref="Prism.Modularity.IModule"/>
        /// </summary>
        /// <param name="containerRegistry">The dependecy injection registry</param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
