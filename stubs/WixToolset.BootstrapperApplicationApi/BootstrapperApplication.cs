// Stand-in for the WiX v5 BootstrapperApplication base class: the events the bundle engine raises while it
// detects, plans and applies, and the Create / Run / Destroy life cycle that the host drives.
using System;

namespace WixToolset.BootstrapperApplicationApi
{
    public abstract class BootstrapperApplication
    {
        public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        public event EventHandler<DetectRelatedMsiPackageEventArgs> DetectRelatedMsiPackage;
        public event EventHandler<DetectMsiFeatureEventArgs> DetectMsiFeature;
        public event EventHandler<DetectCompleteEventArgs> DetectComplete;
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        public event EventHandler<PlanCompleteEventArgs> PlanComplete;
        public event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
        public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<ShutdownEventArgs> Shutdown;

        protected virtual void OnCreate(CreateEventArgs args)
        {
        }

        protected virtual void OnDestroy(DestroyEventArgs args)
        {
        }

        protected abstract void Run();

        internal void Create(CreateEventArgs args) => this.OnCreate(args);

        internal void Destroy(DestroyEventArgs args) => this.OnDestroy(args);

        internal void RunApplication() => this.Run();

        /// <summary>
        /// Events are raised only through this helper and the accessors below, which just hand back
        /// the handler, and nothing happens when none is attached; in WiX each event has its own
        /// protected virtual On method that raises it and that a subclass can override.
        /// </summary>
        internal void Raise<T>(Func<BootstrapperApplication, EventHandler<T>> handler, T args) where T : EventArgs => handler(this)?.Invoke(this, args);

        internal static EventHandler<DetectRelatedBundleEventArgs> OnDetectRelatedBundle(BootstrapperApplication ba) => ba.DetectRelatedBundle;
        internal static EventHandler<DetectPackageCompleteEventArgs> OnDetectPackageComplete(BootstrapperApplication ba) => ba.DetectPackageComplete;
        internal static EventHandler<DetectCompleteEventArgs> OnDetectComplete(BootstrapperApplication ba) => ba.DetectComplete;
        internal static EventHandler<PlanPackageBeginEventArgs> OnPlanPackageBegin(BootstrapperApplication ba) => ba.PlanPackageBegin;
        internal static EventHandler<PlanCompleteEventArgs> OnPlanComplete(BootstrapperApplication ba) => ba.PlanComplete;
        internal static EventHandler<ApplyBeginEventArgs> OnApplyBegin(BootstrapperApplication ba) => ba.ApplyBegin;
        internal static EventHandler<ApplyCompleteEventArgs> OnApplyComplete(BootstrapperApplication ba) => ba.ApplyComplete;
        internal static EventHandler<ExecutePackageBeginEventArgs> OnExecutePackageBegin(BootstrapperApplication ba) => ba.ExecutePackageBegin;
        internal static EventHandler<ExecutePackageCompleteEventArgs> OnExecutePackageComplete(BootstrapperApplication ba) => ba.ExecutePackageComplete;
        internal static EventHandler<ProgressEventArgs> OnProgress(BootstrapperApplication ba) => ba.Progress;
        internal static EventHandler<ShutdownEventArgs> OnShutdown(BootstrapperApplication ba) => ba.Shutdown;
    }
}
