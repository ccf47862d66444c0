/*
 * Arranges setup screens by filling the shell's named Prism regions with views for a requested
 * ViewCompositionType. ComposeView loads a screen and appends it to a bounded history, which
 * MoveBack walks backward. Load maps each type to a Compose method; each of those clears every
 * region before RequireView adds and activates views. The launch action and suppression flags are
 * read from the controller once, in the constructor, and decide which optional views appear. The
 * history list is guarded by a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.Gui;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Regions;

namespace Lanrovel.Setup.Frame.Gui
{
    public class ViewComposition : IViewComposition
    {
        /// <summary>
        /// With a limit of 10, storing an eleventh screen drops the oldest, so MoveBack can step
        /// back at most nine times.
        /// </summary>
        private const int HistoryLength = 10;
        private readonly IResolver container;
        private readonly List<ViewCompositionType> history;
        /// <summary>
        /// Both values are captured once, so later changes on the controller do not affect
        /// composition.
        /// </summary>
        private readonly LaunchActionType launchAction;
        private readonly ViewCompositionOptions options;
        private readonly IRegionManager regionManager;

        public ViewComposition(IRegionManager regionManager, IResolver container, ISetupController controller)
        {
            history = new List<ViewCompositionType>();

            this.container = container;
            this.regionManager = regionManager;

            launchAction = controller.BootstrapperAction;
            options = controller.SuppressUiFlags;
        }

        public ViewCompositionType CurrentView
        {
            get
            {
                // An empty history returns the enum's default value.
                lock (history)
                {
                    return history.LastOrDefault();
                }
            }
        }

        /// <summary>
        /// Each property looks up its region by name on every access, so these names must match the
        /// regions registered in the region manager.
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
            // Requesting the screen already shown neither reloads it nor adds a duplicate history
            // entry.
            if (type == CurrentView)
            {
                return;
            }

            // Load runs outside the lock and before the history update. If it throws, the history
            // keeps the previous screen as current.
            Load(type);

            lock (history)
            {
                history.Add(type);

                while (history.Count > HistoryLength)
                {
                    history.RemoveAt(0);
                }
            }
        }

        public void MoveBack()
        {
            ViewCompositionType t;
            lock (history)
            {
                // At least a current and a previous entry are needed. With [Install, Advanced],
                // Advanced is dropped and Install is reloaded, leaving [Install]. The previous
                // entry is reloaded, not re-added.
                if (history.Count < 2)
                {
                    return;
                }

                history.RemoveAt(history.Count - 1);
                t = history.LastOrDefault();
            }

            // Views are built outside the lock, so composing a screen does not hold it.
            Load(t);
        }

        private void ClearAllViews()
        {
            // Every view is removed, so each later RequireView finds no existing instance and
            // resolves a fresh one from the container.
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

            RequireView<Content.AdvancedList.AdvancedListControl>(RegionCenter);
            if (!options.HasFlag(ViewCompositionOptions.SuppressRebootSelectionView))
            {
                RequireView<Content.RebootSelection.RebootSelectionControl>(RegionButton34Top);
            }

            RequireView<Content.Apply.ApplyControl>(RegionButton3);
            RequireView<Content.MoveBack.MoveBackControl>(RegionButton1);
            RequireView<Content.PrivacyLink.PrivacyLinkControl>(RegionBannerFloatBottom);
        }

        private void ComposeAlreadyRunning()
        {
            ClearAllViews();
            RequireView<Content.Banner.BannerControl>(RegionBanner);
            RequireView<Content.AlreadyRunningInfo.AlreadyRunningControl>(RegionAboveCenter);
            RequireView<Content.CancelStart.CancelStartControl>(RegionButton1);
        }

        private void ComposeDenyOldInstall()
        {
            ClearAllViews();
            RequireView<Content.Banner.BannerControl>(RegionBanner);
            RequireView<Content.DenyOldInfo.DenyOldInstallControl>(RegionAboveCenter);
            RequireView<Content.CancelStart.CancelStartControl>(RegionButton1);
        }

        private void ComposeDone()
        {
            ClearAllViews();
            RequireView<Content.Banner.BannerControl>(RegionBanner);
            RequireView<Content.Finish.FinishControl>(RegionAboveCenter);
            RequireView<Content.CloseApp.CloseApplicationControl>(RegionButton4);
        }

        private void ComposeForbiddenProcess()
        {
            ClearAllViews();
            RequireView<Content.Banner.BannerControl>(RegionBanner);
            RequireView<Content.CloseProcess.CloseProcessControl>(RegionAboveCenter);
            RequireView<Content.CancelStart.CancelStartControl>(RegionButton1);
        }

        private void ComposeInstall()
        {
            ClearAllViews();

            RequireView<Content.Banner.BannerControl>(RegionBanner);
            RequireView<Content.InstallDirectory.InstallDirectoryControl>(RegionAboveCenter);
            if (!options.HasFlag(ViewCompositionOptions.SuppressLicenseView))
            {
                // RegionBelowCenter holds several views: License, Terms and RebootSelection are
                // added in that order when not suppressed.
                RequireView<Content.License.LicenseControl>(RegionBelowCenter);
            }
            RequireView<Content.Terms.TermsControl>(RegionBelowCenter);
            RequireView<Content.CancelStart.CancelStartControl>(RegionButton1);

            if (!options.HasFlag(ViewCompositionOptions.SuppressRebootSelectionView))
            {
                RequireView<Content.RebootSelection.RebootSelectionControl>(RegionBelowCenter);
            }

            if (!options.HasFlag(ViewCompositionOptions.SuppressAdvancedViewButton))
            {
                RequireView<Content.Advanced.AdvancedControl>(RegionButton3);
            }

            RequireView<Content.Install.InstallControl>(RegionButton4);
            RequireView<Content.PrivacyLink.PrivacyLinkControl>(RegionBannerFloatBottom);
        }

        private void ComposeProgress()
        {
            ClearAllViews();

            RequireView<Content.Banner.BannerControl>(RegionBanner);
            RequireView<Content.Progress.ProgressControl>(RegionCenter);
            RequireView<Content.CancelProgress.CancelProgressControl>(RegionButton3);
            RequireView<Content.CloseApp.CloseApplicationControl>(RegionButton4);
        }

        private void ComposeRepairInstall()
        {
            ClearAllViews();
            RequireView<Content.Banner.BannerControl>(RegionBanner);
            RequireView<Content.CancelStart.CancelStartControl>(RegionButton1);
            RequireView<Content.RepairInfo.RepairInfoControl>(RegionAboveCenter);
            if (!options.HasFlag(ViewCompositionOptions.SuppressRebootSelectionView))
            {
                RequireView<Content.RebootSelection.RebootSelectionControl>(RegionBelowCenter);
            }

            // RemoveElevated shows the Advanced button even when SuppressAdvancedViewButton is
            // set.
            if (launchAction == LaunchActionType.RemoveElevated ||
                !options.HasFlag(ViewCompositionOptions.SuppressAdvancedViewButton))
            {
                RequireView<Content.Advanced.AdvancedControl>(RegionButton2);
            }

            // Launch action Remove hides Repair, and RemoveInteractive hides Remove. For example,
            // RemoveInteractive shows Repair in button 4 but no Remove in button 3.
            if (launchAction != LaunchActionType.Remove)
            {
                RequireView<Content.Repair.RepairControl>(RegionButton4);
            }

            if (launchAction != LaunchActionType.RemoveInteractive)
            {
                RequireView<Content.Remove.RemoveControl>(RegionButton3);
            }
        }

        private void ComposeUpdate()
        {
            ClearAllViews();
            RequireView<Content.Banner.BannerControl>(RegionBanner);
            RequireView<Content.UpdateInfo.UpdateInfoControl>(RegionAboveCenter);
            if (!options.HasFlag(ViewCompositionOptions.SuppressRebootSelectionView))
            {
                RequireView<Content.RebootSelection.RebootSelectionControl>(RegionBelowCenter);
            }

            if (!options.HasFlag(ViewCompositionOptions.SuppressAdvancedViewButton))
            {
                RequireView<Content.Advanced.AdvancedControl>(RegionButton3);
            }

            RequireView<Content.Install.InstallControl>(RegionButton4);
            RequireView<Content.CancelStart.CancelStartControl>(RegionButton1);
        }

        private void Load(ViewCompositionType type)
        {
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
                // Any other value, None included, throws ArgumentOutOfRangeException, which passes
                // up through ComposeView or MoveBack.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        private void RequireView<T>(IRegion region)
            where T : class
        {
            // Instances of T already in the region are activated in place. A new one is resolved,
            // added and activated only when the region holds none.
            var items = region.Views.OfType<T>().ToArray();
            foreach (var item in items)
            {
                if (!region.ActiveViews.Contains(item))
                {
                    region.Activate(item);
                }
            }

            if (items.Any())
            {
                return;
            }

            // Whether this is a new object or a shared one depends on how T is registered in the
            // container.
            var newItem = container.Resolve<T>();
            region.Add(newItem);
            region.Activate(newItem);
        }
    }
}
