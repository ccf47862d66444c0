/*
 * Gives the rest of the license manager static access to host services. The first use of any
 * member builds one DependencyBag through a Lazy. That bag's constructor asks
 * ComponentModel.Singleton to fill its attributed provider properties, and the bag then stays for
 * the life of the process. Properties read the Value of shared providers or the frame form and
 * profile wrappers. The Create and TryCreate methods call the provider's Create or CreateFirst on
 * each call instead of caching a result here.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
	static class APEnvironment
	{
		/// <summary>
		/// A Lazy built with only a factory uses its default thread-safe mode, so concurrent first
		/// accesses still build only one bag, and nothing here ever replaces it.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        public static IWinFormWrapper FrameForm	{ get { return s_bag.Value.FrameFormProxy.FrameForm; } }

        public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }

		public static IManagedLibraryManager TryCreateManagedLibraryMgr()
		{
			return s_bag.Value.ManagedLibraryMgrProvider.Create();
		}

        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static ILicenseManagerImageProvider ImageProviderOrNull { get { return s_bag.Value.ImageProviderProvider.Value; } }

        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        public static IEnumerable<ILicenseProvider> CreateLicenseProviders()
        {
            return s_bag.Value.LicenseProvidersProvider.Create();
        }

        public static ISelectDeviceService2 CreateSelectDeviceService()
        {
            return s_bag.Value.SelectDeviceServiceProvider.Create();
        }

        public static ICustomSelectDeviceServiceProvider TryCreateFirstCustomSelectDeviceServiceProvider()
        {
            // Only the first of the injected custom select-device providers is used; any others
            // are not consulted here.
            return s_bag.Value.CustomSelectDeviceServiceProvidersProvider.CreateFirst();
        }

        public static IObjectManager6 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static IOnlineManager11 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

        public static ILicenseRepositoryService TryCreateLicenseRepositoryService()
        {
            return s_bag.Value.LicenseRepositoryServiceProvider.Create();
        }
    }

    /// <summary>
    /// Nothing in this class assigns these properties; their values come from the
    /// InjectDependencies call in the constructor, which is why the setters can stay private.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Providers without Shared are reached through Create and shared ones through Value,
        /// matching how APEnvironment uses each property.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<ILicenseManagerImageProvider> ImageProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ILicenseProvider> LicenseProvidersProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISelectDeviceService2> SelectDeviceServiceProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomSelectDeviceServiceProvider> CustomSelectDeviceServiceProvidersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager11> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ILicenseRepositoryService> LicenseRepositoryServiceProvider { get; private set; }

        public DependencyBag()
        {
            // Passing the runtime type lets injection see the attributed properties of this class;
            // until this call returns, every provider property is unset.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; no further work is done once injection has finished.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
