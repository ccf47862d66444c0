/*
 * Builds each installer screen by filling named Prism regions with controls, and keeps a short
 * history of screens so the user can step back. ComposeView and MoveBack choose the screen and
 * update the history under a lock. Load moves the work to the UI thread and dispatches to a
 * Compose method, which first empties all ten regions and then places the screen's controls with
 * RequireView. RequireView reuses a control already in a region or resolves one from the
 * container, then activates it. Which optional controls appear depends on the launch action and
 * suppress flags, read from the setup controller once in the constructor.
 */
namespace Lanrovel.Setup.Frame.Gui
{
    using Contracts;
    using Lanrovel.Setup.Frame.Contracts;
    using Lanrovel.Setup.Frame.Contracts.Gui;
    using Content.Advanced;
    using Content.AdvancedList;
    using Content.AlreadyRunningInfo;
    using Content.Apply;
    using Content.Banner;
    using Content.CancelProgress;
    using Content.CancelStart;
    using Content.CloseProcess;
    using Content.CloseApp;
    using Content.DenyOldInfo;
    using Content.Header;
    using Content.InstallDirectory;
    using Content.Install;
    using Content.License;
    using Content.MoveBack;
    using Content.ProductTitle;
    using Content.Progress;
    using Content.RepairInfo;
    using Content.Finish;
    using Content.UpdateInfo;
    using Prism.Regions;
    using Resources;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class ViewComposition : IViewComposition
    {
        /// <summary>
        /// Maximum number of screens kept. Older entries are dropped from the front, so MoveBack
        /// can go back at most nine steps.
        /// </summary>
        private const int HistoryLength = 10;
        private readonly IResolver container;
        /// <summary>
        /// Ordered oldest to newest; the last entry is the screen on display. It is guarded by
        /// lock(history) because ComposeView and MoveBack may run on any thread.
        /// </summary>
        private readonly List<ViewCompositionType> history;
        private readonly LaunchActionType launchAction;
        private readonly ViewCompositionOptions options;
        private readonly IRegionManager regionManager;
        private readonly ISetupController controller;

        public ViewComposition(IRegionManager regionManager, IResolver container, ISetupController controller)
        {
            history = new();
            this.container = container;
            this.controller = controller;
            this.regionManager = regionManager;

            // Both values are read once, so later changes on the controller do not change which
            // controls a screen includes.
            launchAction = controller.BootstrapperAction;
            options = controller.SuppressUiFlags;
            controller.Log(string.Format(TextData.ViewCompositionCreated, launchAction, options), LogLevelType.DebugDeep);
        }

        public ViewCompositionType CurrentView
        {
            get
            {
                lock (history)
                {
                    // On an empty history this yields the enum's default value. A ComposeView call
                    // for that value before any screen is shown therefore returns without loading
                    // anything.
                    return history.LastOrDefault();
                }
            }
        }
        /// <summary>
        /// Each region is looked up by name on every access, among the regions the region manager
        /// holds at that moment.
        /// </summary>
        private IRegion RegionAboveCenter => regionManager.Regions["regionAboveCenter"];

        private IRegion RegionBanner => regionManager.Regions["regionBanner"];

        private IRegion RegionBannerFloatBottom => regionManager.Regions["regionBannerFloatBottom"];

        private IRegion RegionBelowCenter => regionManager.Regions["regionBelowCenter"];

        private IRegion RegionButton1 => regionManager.Regions["regionButton1"];

        private IRegion RegionButton2 => regionManager.Regions["regionButton2"];

        private IRegion RegionButton3 => regionManager.Regions["regionButton3"];

        private IRegion RegionButton34Top => regionManager.Regions["regionButton34Top"];

        private IRegion RegionButton4 => regionManager.Regions["regionButton4"];

        private IRegion RegionCenter => regionManager.Regions["regionCenter"];

        public void ComposeView(ViewCompositionType type)
        {
            // Asking for the screen already shown does nothing, so repeated calls neither rebuild
            // views nor add duplicate history entries.
            if (type == CurrentView)
            {
                return;
            }

            // Load runs before the history update and outside the lock. If it throws for an
            // unknown type, the history is left unchanged.
            Load(type);
            lock (history)
            {
                history.Add(type);
                // Example: adding an 11th screen brings the count to 11, so the oldest entry is
                // removed to bring it back to 10.
                while (history.Count > HistoryLength)
                {
                    history.RemoveAt(0);
                }
            }
        }

        public void MoveBack()
        {
            ViewCompositionType destination;
            lock (history)
            {
                // With fewer than two entries there is no previous screen, so nothing happens.
                if (history.Count < 2)
                {
                    return;
                }
                // The current screen is dropped but the destination is not added again. It is
                // already the last entry and becomes current once Load has run.
                history.RemoveAt(history.Count - 1);
                destination = history.LastOrDefault();
            }

            Load(destination);
        }

        private void ClearAllViews()
        {
            // Every Compose method starts here, so no control from the previous screen remains in
            // any region.
            controller.Log(TextData.ViewCompositionClearViews, LogLevelType.Debug);

            RegionBanner.RemoveAll();
            RegionBannerFloatBottom.RemoveAll();
            RegionAboveCenter.RemoveAll();
            RegionBelowCenter.RemoveAll();
            RegionButton1.RemoveAll();
            RegionButton2.RemoveAll();
            RegionButton3.RemoveAll();
            RegionButton4.RemoveAll();
            RegionButton34Top.RemoveAll();
            RegionCenter.RemoveAll();
        }

        private void ComposeAdvanced()
        {
            ClearAllViews();

            RequireView<AdvancedListControl>(RegionCenter);

            // When Nr34OnCenter is set, the reboot selection is not placed above buttons 3 and 4.
            if (!options.HasFlag(ViewCompositionOptions.Nr34OnCenter))
            {
                RequireView<Content.RebootSelection.RebootSelectionControl>(RegionButton34Top);
            }
            RequireView<ApplyControl>(RegionButton3);
            RequireView<MoveBackControl>(RegionButton1);

            RequireView<Content.PrivacyLink.PrivacyLinkControl>(RegionBannerFloatBottom);
        }

        private void ComposeAlreadyRunning()
        {
            ClearAllViews();

            RequireView<BannerControl>(RegionBanner);
            RequireView<AlreadyRunningControl>(RegionAboveCenter);
            RequireView<CancelStartControl>(RegionButton1);
        }

        private void ComposeDenyOldInstall()
        {
            ClearAllViews();

            RequireView<BannerControl>(RegionBanner);
            RequireView<DenyOldInstallControl>(RegionAboveCenter);
            RequireView<CancelStartControl>(RegionButton1);
        }

        private void ComposeDone()
        {
            ClearAllViews();

            RequireView<BannerControl>(RegionBanner);
            RequireView<FinishControl>(RegionAboveCenter);
            RequireView<CloseApplicationControl>(RegionButton4);
        }

        private void ComposeForbiddenProcess()
        {
            ClearAllViews();

            RequireView<BannerControl>(RegionBanner);
            RequireView<CloseProcessControl>(RegionAboveCenter);
            RequireView<CancelStartControl>(RegionButton1);
        }

        private void ComposeInstall()
        {
            ClearAllViews();

            RequireView<BannerControl>(RegionBanner);
            if (!options.HasFlag(ViewCompositionOptions.SuppressInstallDirectory))
            {
                RequireView<InstallDirectoryControl>(RegionAboveCenter);
            }
            if (!options.HasFlag(ViewCompositionOptions.SuppressLicense))
            {
                RequireView<LicenseControl>(RegionBelowCenter);
            }
            // License, terms and reboot selection share RegionBelowCenter and are added in this
            // order. Terms are shown even when the license is suppressed.
            RequireView<Content.Terms.TermsControl>(RegionBelowCenter);
            RequireView<CancelStartControl>(RegionButton1);
            if (!options.HasFlag(ViewCompositionOptions.Nr34OnCenter))
            {
                RequireView<Content.RebootSelection.RebootSelectionControl>(RegionBelowCenter);
            }
            if (!options.HasFlag(ViewCompositionOptions.SuppressAdvanced))
            {
                RequireView<AdvancedControl>(RegionButton3);
            }
            RequireView<InstallControl>(RegionButton4);

            RequireView<Content.PrivacyLink.PrivacyLinkControl>(RegionBannerFloatBottom);
        }

        private void ComposeProgress()
        {
            ClearAllViews();

            RequireView<BannerControl>(RegionBanner);
            RequireView<ProgressControl>(RegionCenter);
            RequireView<CancelProgressControl>(RegionButton3);
            RequireView<CloseApplicationControl>(RegionButton4);
        }

        private void ComposeRepairInstall()
        {
            ClearAllViews();

            RequireView<BannerControl>(RegionBanner);
            RequireView<CancelStartControl>(RegionButton1);
            RequireView<RepairInfoControl>(RegionAboveCenter);
            if (!options.HasFlag(ViewCompositionOptions.Nr34OnCenter))
            {
                RequireView<Content.RebootSelection.RebootSelectionControl>(RegionBelowCenter);
            }
            // Example: for Maintenance the Advanced button is placed even when SuppressAdvanced is
            // set. For any other action, the flag decides.
            if (launchAction == LaunchActionType.Maintenance
                || !options.HasFlag(ViewCompositionOptions.SuppressAdvanced))
            {
                                RequireView<AdvancedControl>(RegionButton2);
            }
            // The launch action decides between the Repair and Remove buttons: Remove shows only
            // Remove, Repair shows only Repair, and any other action shows both.
            if (launchAction != LaunchActionType.Remove)
            {
                RequireView<Content.Repair.RepairControl>(RegionButton4);
            }
            if (launchAction != LaunchActionType.Repair)
            {
                RequireView<Content.Remove.RemoveControl>(RegionButton3);
            }
        }

        private void ComposeUpdate()
        {
            ClearAllViews();

            RequireView<BannerControl>(RegionBanner);
            RequireView<UpdateInfoControl>(RegionAboveCenter);
            if (!options.HasFlag(ViewCompositionOptions.Nr34OnCenter))
            {
                RequireView<Content.RebootSelection.RebootSelectionControl>(RegionBelowCenter);
            }
            if (!options.HasFlag(ViewCompositionOptions.SuppressAdvanced))
            {
                RequireView<AdvancedControl>(RegionButton3);
            }
            RequireView<InstallControl>(RegionButton4);
            RequireView<CancelStartControl>(RegionButton1);
        }

        private void Load(ViewCompositionType type)
        {
            // Region changes must happen on the UI thread. From another thread, the call is
            // repeated through Dispatcher.Invoke, which blocks the caller until the screen is
            // built.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() => Load(type));
                return;
            }

            switch (type)
            {
                case ViewCompositionType.ForbiddenProcess:
                    ComposeForbiddenProcess();
                    break;

                case ViewCompositionType.Install:
                    ComposeInstall();
                    break;

                case ViewCompositionType.Update:
                    ComposeUpdate();
                    break;

                case ViewCompositionType.DenyOlderVersion:
                    ComposeDenyOldInstall();
                    break;

                case ViewCompositionType.AlreadyRunning:
                    ComposeAlreadyRunning();
                    break;

                case ViewCompositionType.RemoveRepair:
                    ComposeRepairInstall();
                    break;

                case ViewCompositionType.Advanced:
                    ComposeAdvanced();
                    break;

                case ViewCompositionType.Progress:
                    ComposeProgress();
                    break;

                case ViewCompositionType.Done:
                    ComposeDone();
                    break;

                default:
                    // Unlisted enum values throw before anything is cleared, so the previous
                    // screen stays in place.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        private void RequireView<T>(IRegion region)
            where T : class
        {
            // Collects the views of type T already in the region. Right after ClearAllViews this
            // array is normally empty.
            var view = region.Views.OfType<T>().ToArray();
            controller.Log(string.Format(TextData.ViewCompositionLoadingView, typeof(T), view.Length), LogLevelType.Debug);
            try
            {
                foreach (T instance in view)
                {
                    // Existing views are activated rather than added a second time.
                    if (!region.ActiveViews.Contains(instance))
                    {
                        region.Activate(instance);
                    }
                }

                if (view.Any())
                {
                    return;
                }

                // ViewsModule registers these controls as singletons, so this returns the same
                // instance on every screen that needs it, and the instance keeps its state between
                // screens.
                var missing = container.Resolve<T>();
                region.Add(missing);
                region.Activate(missing);
            }
            finally
            {
                // Logged in finally so the end marker is written even if resolving or adding the
                // view throws.
                controller.Log(TextData.ViewCompositionLoadingViewDone, LogLevelType.Debug);
            }
        }
    }
}
