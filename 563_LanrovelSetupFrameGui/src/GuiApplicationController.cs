/*
 * Bridges the setup controller to the GUI. The constructor forwards each controller event into a
 * matching Prism event and also listens to two of those Prism events itself. StartSetup calls
 * Initialize on the controller, whose Initialized event publishes the start-view request; that
 * request comes back to OnGuiShowStartPage, which chooses and composes the first screen. Progress
 * events are republished and switch the screen to Done once AllDone is set. A lazily created named
 * mutex marks a running instance and is released when the controller signals application end.
 */
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Contracts.EventArguments;
using Lanrovel.Setup.Frame.Gui.Common.Events;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Events;
using Timer = System.Timers.Timer;

namespace Lanrovel.Setup.Frame.Gui
{
    internal class GuiApplicationController
    {
        private readonly IViewComposition composition;
        private readonly ISetupController controller;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// The mutex is created on the first read of Value, which happens when the start page is
        /// chosen. A null Value means the mutex could not be taken.
        /// </summary>
        private readonly Lazy<Mutex> mutex;

        public GuiApplicationController(
            IEventAggregator eventAggregator,
            ISetupController controller,
            IViewComposition composition
        )
        {
            this.eventAggregator = eventAggregator;
            this.controller = controller;
            this.composition = composition;

            mutex = new Lazy<Mutex>(CreateMutexOnDemand);

            // Can be null in designer mode

            if (this.controller == null)
            {
                return;
            }

            this.controller.Initialized += OnControllerInitialized;
            this.controller.LogReceived += OnControllerLogReceived;
            this.controller.LicenseChanged += OnControllerLicenseChanged;
            this.controller.Progress += OnControllerProgress;
            this.controller.StateChanged += OnControllerStateChanged;
            this.controller.Error += OnControllerError;
            this.controller.ApplicationEnd += OnControllerApplicationEnd;

            // The option is computed once, on the constructing thread. If that thread is the WPF
            // UI thread, the two subscriptions below run on the UI thread even when the controller
            // raises its events elsewhere.
            var threadOption = eventAggregator.GetValidThreadOption();


            eventAggregator.GetEvent<GuiStartViewRequestEvent>()
                .Subscribe(OnGuiShowStartPage, threadOption);

            eventAggregator.GetEvent<SetupControllerProgressEvent>()
                .Subscribe(OnProgress, threadOption);
        }

        public void StartSetup()
        {
            controller.Initialize();
        }

        private Mutex CreateMutexOnDemand()
        {
            // The mutex is requested as initially owned. When createdNew is false, another holder
            // already has the name, so null is returned and this instance later shows
            // AlreadyRunning.
            var m = new Mutex(true, "Global\\Lanrovel.Setup.Frame.Gui", out var createdNew);
            if (!createdNew)
            {
                return null;
            }

            // A wait that does not succeed within 100 ms also yields null.
            return !m.WaitOne(TimeSpan.FromMilliseconds(100)) ? null : m; // Don't block
        }


        private void OnControllerApplicationEnd(object sender, EventArgs e)
        {
            ReleaseMutex();
        }

        private void OnControllerError(
            object sender,
            ControllerErrorEventArgs e
        )
        {
            eventAggregator.GetEvent<SetupControllerErrorEvent>().Publish(e);
        }

        private void OnControllerInitialized(
            object sender,
            InitializedEventArgs e
        )
        {
            // This class subscribes to the start-view request itself, so publishing it leads to
            // OnGuiShowStartPage.
            eventAggregator.GetEvent<GuiStartViewRequestEvent>()?.Publish();
            eventAggregator.GetEvent<GuiLoadCompleteEvent>()?.Publish();
        }

        private void OnControllerLicenseChanged(
            object sender,
            LicenceChangedEventArgs e
        )
        {
            eventAggregator.GetEvent<SetupControllerLicenseEvent>().Publish(e.License);
        }

        private void OnControllerLogReceived(
            object sender,
            LogEventArgs e
        )
        {
            eventAggregator.GetEvent<SetupControllerLogEvent>().Publish(e);
        }

        private void OnControllerProgress(
            object sender,
            ProgressEventArgs e
        )
        {
            eventAggregator.GetEvent<SetupControllerProgressEvent>().Publish(e);
        }

        private void OnControllerStateChanged(
            object sender,
            StateChangedEventArgs e
        )
        {
            eventAggregator.GetEvent<SetupControllerStateEvent>().Publish(e);
        }

        private void OnGuiShowStartPage()
        {
            // Later checks override earlier ones. From lowest to highest priority: install state,
            // remove launch actions, forbidden processes, then an already running instance.
            // Example: state Initial with launch action Remove and a held mutex yields
            // RemoveRepair. An install state not listed below leaves None.
            var composeType = ViewCompositionType.None;

            switch (controller.DetectedInstallationState)
            {
                case InstallState.Initial:
                    composeType = ViewCompositionType.Install;
                    break;
                case InstallState.Installed:
                    composeType = ViewCompositionType.Update;
                    break;
                case InstallState.Present:
                    composeType = ViewCompositionType.RemoveRepair;
                    break;
                case InstallState.NewerVersionExists:
                    composeType = ViewCompositionType.DenyOlderVersion;
                    break;
            }

            if (controller.BootstrapperAction == LaunchActionType.Remove ||
                controller.BootstrapperAction == LaunchActionType.RemoveElevated ||
                controller.BootstrapperAction == LaunchActionType.RemoveInteractive)
            {
                composeType = ViewCompositionType.RemoveRepair;
            }

            // An exception from GetForbiddenProcessNames is treated the same as finding forbidden
            // processes.
            try
            {
                // Some interfaces might not support this call.
                if (controller.GetForbiddenProcessNames().Any())
                {
                    composeType = ViewCompositionType.ForbiddenProcess;
                }
            }
            catch
            {
                composeType = ViewCompositionType.ForbiddenProcess;
            }

            // The first read of mutex.Value, here, creates the mutex and tries to take it.
            if (mutex.Value == null)
            {
                composeType = ViewCompositionType.AlreadyRunning;
            }

            composition.ComposeView(composeType);
        }

        private void OnProgress(
            ProgressEventArgs e
        )
        {
            // Progress events without AllDone leave the current screen unchanged.
            if (e.AllDone)
            {
                composition.ComposeView(ViewCompositionType.Done);
            }
        }

        private void ReleaseMutex()
        {
            try
            {
                // IsValueCreated is checked first so that release never creates the mutex just to
                // release it.
                if (!mutex.IsValueCreated || mutex.Value == null)
                {
                    return;
                }

                mutex.Value.ReleaseMutex();
            }
            catch (Exception e)
            {
                // Any failure while releasing is logged as an error and is not rethrown.
                controller.Log(e.ToString(), LogLevelType.Error, false);
            }
        }
    }
}
