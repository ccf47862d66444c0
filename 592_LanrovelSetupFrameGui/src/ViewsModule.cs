/*
 * Prism module that registers the view composition service and all screen controls in the
 * container, and attaches the fixed header and banner controls to their regions. Prism calls
 * RegisterTypes before OnInitialized, so the registrations exist by the time regions are
 * populated. Every control is a singleton, so ViewComposition.RequireView gets the same instance
 * each time a screen needs it. The single ViewComposition instance keeps one navigation history
 * for the whole application.
 */
namespace Lanrovel.Setup.Frame.Gui
{
    using Content.Advanced;
    using Content.AdvancedList;
    using Content.AlreadyRunningInfo;
    using Content.Apply;
    using Content.Banner;
    using Content.CancelStart;
    using Content.CloseProcess;
    using Content.CloseApp;
    using Content.DenyOldInfo;
    using Content.Header;
    using Content.Install;
    using Content.InstallDirectory;
    using Content.License;
    using Content.LicenseDialog;
    using Content.MoveBack;
    using Content.ProductTitle;
    using Content.Progress;
    using Content.Remove;
    using Content.Repair;
    using Content.RepairInfo;
    using Content.Finish;
    using Content.Terms;
    using Contracts;
    using Content.UpdateInfo;
    using Content.Dialogs.ConfirmationDialog;
    using Content.Dialogs.ErrorDialog;
    using Prism.Ioc;
    using Prism.Modularity;
    using Prism.Regions;

    public class ViewsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();
            // View discovery: these controls are added automatically when a region with this name
            // is created. The header region gets both the header and the product title.
            regionManager.RegisterViewWithRegion("regionHeaderFixed", typeof(HeaderControl));
            regionManager.RegisterViewWithRegion("regionHeaderFixed", typeof(ProductTitleControl));
            // ViewComposition also places the banner, and its ClearAllViews empties regionBanner
            // before each screen is built.
            regionManager.RegisterViewWithRegion("regionBanner", typeof(BannerControl));
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // One shared instance, so every caller sees the same current screen and history.
            containerRegistry.RegisterSingleton(typeof(IViewComposition), typeof(ViewComposition));

            // A singleton control keeps its instance, and whatever it holds, when it is removed
            // from one screen and shown again on a later one.
            containerRegistry.RegisterSingleton<MoveBackControl>();
            containerRegistry.RegisterSingleton<RemoveControl>();
            containerRegistry.RegisterSingleton<RepairControl>();
            containerRegistry.RegisterSingleton<AdvancedControl>();
            containerRegistry.RegisterSingleton<ApplyControl>();
            containerRegistry.RegisterSingleton<CloseProcessControl>();
            containerRegistry.RegisterSingleton<CloseApplicationControl>();
            containerRegistry.RegisterSingleton<CancelStartControl>();
            containerRegistry.RegisterSingleton<HeaderControl>();
            containerRegistry.RegisterSingleton<BannerControl>();
            containerRegistry.RegisterSingleton<ProductTitleControl>();
            containerRegistry.RegisterSingleton<InstallDirectoryControl>();
            containerRegistry.RegisterSingleton<InstallControl>();
            containerRegistry.RegisterSingleton<LicenseControl>();
            containerRegistry.RegisterSingleton<LicenseDialogControl>();
            containerRegistry.RegisterSingleton<RepairInfoControl>();
            containerRegistry.RegisterSingleton<UpdateInfoControl>();
            containerRegistry.RegisterSingleton<DenyOldInstallControl>();
            containerRegistry.RegisterSingleton<ProgressControl>();
            containerRegistry.RegisterSingleton<FinishControl>();
            containerRegistry.RegisterSingleton<AlreadyRunningControl>();
            containerRegistry.RegisterSingleton<TermsControl>();
            containerRegistry.RegisterSingleton<Content.CancelProgress.CancelProgressControl>();
            containerRegistry.RegisterSingleton<AdvancedListControl>();
            containerRegistry.RegisterSingleton<Content.RebootSelection.RebootSelectionControl>();

            containerRegistry.RegisterSingleton<Content.PrivacyLink.PrivacyLinkControl>();

            containerRegistry.RegisterSingleton<ConfirmationDialogControl>();
            containerRegistry.RegisterSingleton<ErrorDialogControl>();
        }
    }
}
