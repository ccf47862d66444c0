/*
 * Prism module that registers the setup GUI's views and view composition in the container, then
 * places the fixed header and banner views into their regions. Prism calls RegisterTypes before
 * OnInitialized, so the singletons registered there are what the region manager resolves when it
 * creates the region views.
 */
using Lanrovel.Setup.Frame.Gui.Content.Advanced;
using Lanrovel.Setup.Frame.Gui.Content.AdvancedList;
using Lanrovel.Setup.Frame.Gui.Content.AlreadyRunningInfo;
using Lanrovel.Setup.Frame.Gui.Content.Apply;
using Lanrovel.Setup.Frame.Gui.Content.Banner;
using Lanrovel.Setup.Frame.Gui.Content.CancelProgress;
using Lanrovel.Setup.Frame.Gui.Content.CancelStart;
using Lanrovel.Setup.Frame.Gui.Content.CloseApp;
using Lanrovel.Setup.Frame.Gui.Content.CloseProcess;
using Lanrovel.Setup.Frame.Gui.Content.Dialogs.ConfirmationDialog;
using Lanrovel.Setup.Frame.Gui.Content.Dialogs.ErrorDialog;
using Lanrovel.Setup.Frame.Gui.Content.DenyOldInfo;
using Lanrovel.Setup.Frame.Gui.Content.Finish;
using Lanrovel.Setup.Frame.Gui.Content.Header;
using Lanrovel.Setup.Frame.Gui.Content.Install;
using Lanrovel.Setup.Frame.Gui.Content.InstallDirectory;
using Lanrovel.Setup.Frame.Gui.Content.License;
using Lanrovel.Setup.Frame.Gui.Content.LicenseDialog;
using Lanrovel.Setup.Frame.Gui.Content.MoveBack;
using Lanrovel.Setup.Frame.Gui.Content.PrivacyLink;
using Lanrovel.Setup.Frame.Gui.Content.ProductTitle;
using Lanrovel.Setup.Frame.Gui.Content.Progress;
using Lanrovel.Setup.Frame.Gui.Content.RebootSelection;
using Lanrovel.Setup.Frame.Gui.Content.Remove;
using Lanrovel.Setup.Frame.Gui.Content.Repair;
using Lanrovel.Setup.Frame.Gui.Content.RepairInfo;
using Lanrovel.Setup.Frame.Gui.Content.Terms;
using Lanrovel.Setup.Frame.Gui.Content.UpdateInfo;
using Lanrovel.Setup.Frame.Gui.Contracts;

using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Lanrovel.Setup.Frame.Gui
{
    /// <summary>
    ///      Module for gui part of setup frame
    /// </summary>
    /// <seealso cref="Prism.Modularity.IModule" />
    public class ViewsModule : IModule
    {
        /// <summary>
        /// Notifies the module that it has be initialized.
        /// </summary>
        /// <param name="containerProvider">Reference to ContainerProvider</param>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();

            // The views are registered for view discovery, so the container creates them for the
            // named region when that region is filled. regionHeaderFixed receives the header
            // before the product title, in this order. The returned region manager is discarded.
            _ = regionManager.RegisterViewWithRegion("regionHeaderFixed", typeof(HeaderControl));
            _ = regionManager.RegisterViewWithRegion("regionHeaderFixed", typeof(ProductTitleControl));
            // Because the banner and header controls are registered as singletons, each region
            // shows the same instance that the container hands to any other resolver.
            _ = regionManager.RegisterViewWithRegion("regionBanner", typeof(BannerControl));
        }

        /// <summary>
        /// Registers the types available in the ContainerRegistry.
        /// </summary>
        /// <param name="containerRegistry">Reference to ContainerRegistry</param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // One ViewComposition instance serves every IViewComposition request for the lifetime
            // of the container.
            _ = containerRegistry.RegisterSingleton(typeof(IViewComposition), typeof(ViewComposition));

            // Every content control is a singleton, so returning to a page shows the same instance
            // with its state kept rather than a fresh view.
            _ = containerRegistry.RegisterSingleton<RemoveControl>();
            _ = containerRegistry.RegisterSingleton<RepairControl>();
            _ = containerRegistry.RegisterSingleton<AdvancedControl>();
            _ = containerRegistry.RegisterSingleton<MoveBackControl>();
            _ = containerRegistry.RegisterSingleton<ApplyControl>();
            _ = containerRegistry.RegisterSingleton<CloseProcessControl>();
            _ = containerRegistry.RegisterSingleton<CloseApplicationControl>();
            _ = containerRegistry.RegisterSingleton<CancelStartControl>();

            _ = containerRegistry.RegisterSingleton<HeaderControl>();
            _ = containerRegistry.RegisterSingleton<BannerControl>();
            _ = containerRegistry.RegisterSingleton<ProductTitleControl>();

            _ = containerRegistry.RegisterSingleton<InstallDirectoryControl>();
            _ = containerRegistry.RegisterSingleton<InstallControl>();
            _ = containerRegistry.RegisterSingleton<LicenseControl>();
            _ = containerRegistry.RegisterSingleton<LicenseDialogControl>();
            _ = containerRegistry.RegisterSingleton<RepairInfoControl>();
            _ = containerRegistry.RegisterSingleton<UpdateInfoControl>();
            _ = containerRegistry.RegisterSingleton<DenyOldInstallControl>();
            _ = containerRegistry.RegisterSingleton<ProgressControl>();
            _ = containerRegistry.RegisterSingleton<FinishControl>();

            // The order of these registrations does not matter, since each one only records how a
            // type is resolved later.
            _ = containerRegistry.RegisterSingleton<AlreadyRunningControl>();
            _ = containerRegistry.RegisterSingleton<TermsControl>();
            _ = containerRegistry.RegisterSingleton<CancelProgressControl>();
            _ = containerRegistry.RegisterSingleton<AdvancedListControl>();
            _ = containerRegistry.RegisterSingleton<RebootSelectionControl>();
            _ = containerRegistry.RegisterSingleton<PrivacyLinkControl>();

            // The confirmation and error dialog controls are singletons as well, so repeated
            // dialogs reuse one control each.
            _ = containerRegistry.RegisterSingleton<ConfirmationDialogControl>();
            _ = containerRegistry.RegisterSingleton<ErrorDialogControl>();
        }
    }
}
