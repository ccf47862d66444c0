/*
 * Holds the providers through which APEnvironment reaches host services. The constructor hands the
 * new instance and its runtime type to the component model's singleton, which fills the attributed
 * properties through their private setters. Shared single-instance attributes request one shared
 * provider per service, and the frame-form attribute supplies a proxy instead of a provider. The
 * two FDT entries are marked Optional.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace TCISupport
{
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so it has already happened by the time
        /// APEnvironment's Lazy publishes the bag. Passing GetType() lets injection see the
        /// attributes declared on this concrete type.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        #region IDependencyInjectable implementation

        /// <summary>
        /// Called after all [Inject] properties are injected
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion

        #region dependencies
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            private set;
        }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository4> DeviceRepositoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineManagerProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// APEnvironment turns this provider into a sequence of service factories by calling
        /// Create.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IFdtServiceFactory> FdtServiceFactoriesProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Requests the one implementation selected by the type id in the attribute, rather than
        /// any instance of the interface.
        /// </summary>
        [InjectSpecificInstance("{F54FF14A-5CCB-4F00-9281-A0A6155EEEB7}", Optional = true)]
        public ISingleInstanceProvider<IFdtAsyncService> FdtCommunicationProvider
        {
            get;
            private set;
        }
        #endregion // dependencies
    }
}
