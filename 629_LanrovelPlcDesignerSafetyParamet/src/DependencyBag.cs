namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.ComponentModel;
    using PELTELOR.ElreVia.Core.Objects;
    using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
    using Lanrovel.PlcDesigner.LESAdapter.Contracts;
    using Lanrovel.PlcDesigner.Parameter.Contracts;
    using Lanrovel.PlcDesigner.Utilities.Contracts;

    /// <summary>
    /// Container that stores dependencies to system instances.
    /// <para>
    /// Warning: Dependency injection is only possible after construction is complete.
    /// </para>
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyBag" /> class.
        /// </summary>
        public DependencyBag()
        {
            // The injector fills the provider properties through their private setters during this
            // call. They stay null until the constructor returns, which is why nothing else may
            // run before it.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// This method is called after dependecy injection is complete
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Gets the <see cref="IEngine5"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider
        {
            // Required: resolution of this bag depends on an engine instance being registered.
            // Shared providers hand out the same instance to every consumer that asks for it.
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="IObjectManager13"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ILanrovelUtilities"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities
        {
            // Optional, so the plug-in still loads without it. Init checks this value, together
            // with the LES adapter and parameter services, before registering any handler.
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ILanrovelLesAdapter"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="ILanrovelParameter"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelParameter> LanrovelParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="IOnlineManager"/>.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider
        {
            // Required. Init casts the returned instance to IOnlineManager9 to reach
            // AfterOfflineBootApplication.
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="IEngineeringSystemProvider" />.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider
        {
            get;
            private set;
        }
    }
}
