/*
 * Gives the device repository static access to the platform services it depends on: object
 * manager, engine, option storage, target settings, message service, security, library loading and
 * the converter and catalogue plug-ins. Every member reads through one DependencyBag held in a
 * Lazy, so the bag is built on the first access to any member and then reused. Building the bag
 * runs the component model's injection over its attributed properties. Properties read a
 * provider's Value, while the Create and TryCreate methods call the provider's factory method on
 * each call and pass a type GUID where one is needed.
 */
using System;
using System.Collections.Generic;
using ELREVIA.Security.SecurityManager;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.LibManObject;
using System.Linq;


namespace PELTELOR.ElreVia.DeviceRepository
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy built with only a factory uses the thread-safe ExecutionAndPublication mode, so
        /// concurrent first accesses still build one DependencyBag and run injection once.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Each access goes through the provider's Value instead of caching the result in a field
        /// here, so any caching is left to the provider.
        /// </summary>
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        /// <summary>
        /// The frame form comes through an injected proxy rather than a provider, and is read from
        /// it on every access.
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        /// <summary>
        /// Reads the name from the profile object injected through InjectActiveProfile.
        /// </summary>
        public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

        /// <summary>
        /// The backing property is injected with Optional = true, unlike the target settings,
        /// object manager and engine providers.
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull => s_bag.Value.FeatureSettingsMgrProvider.Value;

        /// <summary>
        /// Calls Create on the non-shared device object factory provider each time, instead of
        /// reading a shared Value.
        /// </summary>
        public static IObjectFactory CreateDeviceObjectFactory() => s_bag.Value.DeviceObjectFactoryProvider.Create();

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;

        /// <summary>
        /// The provider behind this is optional and non-shared, and its Create runs on every call.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() => s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();

        /// <summary>
        /// Injected as optional and shared, like the feature settings manager.
        /// </summary>
        public static IFdtIntegration FdtIntegrationOrNull => s_bag.Value.FdtIntegrationProvider.Value;

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static DeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

        public static IEnumerable<IXmlDescriptionConverter> CreateXmlDescriptionConverters() => s_bag.Value.XmlDescriptionConvertersProvider.Create();

        public static IEnumerable<IFileDescriptionConverter> CreateFileDescriptionConverters() => s_bag.Value.FileDescriptionConvertersProvider.Create();

        /// <summary>
        /// Picks one converter implementation by its TypeGuid through an any-instance provider.
        /// AllDeviceDescriptionConverter calls this with the GUID found in its extension or XML
        /// tables and catches the TypeNotFoundException this call can raise.
        /// </summary>
        public static IDeviceDescriptionConverter CreateDeviceDescriptionConverter(Guid typeGuid) => s_bag.Value.AnyDeviceDescriptionConverterProvider.Create(typeGuid);

        public static IEnumerable<IDeviceDescriptionConverterFactory> CreateDeviceDescriptionConverterFactories() => s_bag.Value.DeviceDescriptionConverterFactoriesProvider.Create();

        /// <summary>
        /// Backed by a shared multiple-instances provider, so the whole sequence is read through
        /// Value rather than created per call.
        /// </summary>
        public static IEnumerable<IDeviceDownloadUrlProvider> DeviceDownloadUrlProviders => s_bag.Value.DeviceDownloadUrlProvidersProvider.Value;

        public static IEnumerable<IDevdescBuilderCustomizationFactory> CreateDevdescBuilderCustomizationFactories() => s_bag.Value.DevdescBuilderCustomizationFactoriesProvider.Create();

        public static IEnumerable<IDeviceCategory> CreateDeviceCategories() => s_bag.Value.DeviceCategoriesProvider.Create();

        /// <summary>
        /// Unlike CreateDeviceDescriptionConverter, this method and TryCreateObjectFactory go
        /// through TryCreate on the any-instance provider.
        /// </summary>
        public static IDeviceCatalogueFilter TryCreateDeviceCatalogueFilter(Guid typeGuid) => s_bag.Value.AnyDeviceCatalogueFilterProvider.TryCreate(typeGuid);

        public static IObjectFactory TryCreateObjectFactory(Guid typeGuid) => s_bag.Value.AnyObjectFactoryProvider.TryCreate(typeGuid);

        public static IEnumerable<IDeviceCatalogueFactory> CreateDeviceCatalogueFactories() => s_bag.Value.DeviceCatalogueFactoriesProvider.Create();

        public static IEnumerable<IDeviceCategoryFilterFactory> CreateDeviceCategoryFactories() => s_bag.Value.DeviceCategoryFactoriesProvider.Create();

        /// <summary>
        /// FirstOrDefault gives null when the sequence is empty. Otherwise it returns the first
        /// provider in the order the sequence yields them.
        /// </summary>
        public static ICommonIconsProvider FirstCommonIconsProviderOrNull => s_bag.Value.CommonIconsProvidersProvider.Value.FirstOrDefault();

        public static ILibraryLoader13 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        public static ISecurityManager3 SecurityMgr => s_bag.Value.SecurityMgrProvider.Value;

        public static IEnumerable<ISecureServerProvider> SecureServerProviders => s_bag.Value.SecureServerProvidersProvider.Value;
    }

    /// <summary>
    /// Holds every dependency the static accessors use. The component model sets each property
    /// through its injection attribute, and the private setters keep other code from replacing them
    /// afterwards.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        #region wanted dependencies

        /// <summary>
        /// Shared = true goes with the ISharedSingleInstanceProvider type read through Value.
        /// Non-shared injections like the next one use ISingleInstanceProvider, read through
        /// Create.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFdtIntegration> FdtIntegrationProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<DeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IXmlDescriptionConverter> XmlDescriptionConvertersProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IFileDescriptionConverter> FileDescriptionConvertersProvider { get; private set; }

        /// <summary>
        /// Any-instance providers take a type GUID at call time, so one property can reach
        /// whichever implementation carries that GUID.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IDeviceDescriptionConverter> AnyDeviceDescriptionConverterProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceDescriptionConverterFactory> DeviceDescriptionConverterFactoriesProvider { get; private set; }

        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IDeviceDownloadUrlProvider> DeviceDownloadUrlProvidersProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDevdescBuilderCustomizationFactory> DevdescBuilderCustomizationFactoriesProvider { get; private set; }

        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceCategory> DeviceCategoriesProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IDeviceCatalogueFilter> AnyDeviceCatalogueFilterProvider { get; private set; }

        [InjectAnyInstance]
        public IAnyInstanceProvider<IObjectFactory> AnyObjectFactoryProvider { get; private set; }


        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceCatalogueFactory> DeviceCatalogueFactoriesProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceCategoryFilterFactory> DeviceCategoryFactoriesProvider { get; private set; }


        #endregion

        /// <summary>
        /// These properties sit outside the region but are injected the same way as those inside
        /// it.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ICommonIconsProvider> CommonIconsProvidersProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader13> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager3> SecurityMgrProvider { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ISecureServerProvider> SecureServerProvidersProvider { get; private set; }


        /// <summary>
        /// Injection runs inside the constructor, so a bag is filled as soon as it exists. The Lazy
        /// in APEnvironment therefore decides when injection happens.
        /// </summary>
        public DependencyBag() => Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        /// <summary>
        /// Required by IDependencyInjectable; nothing has to run after injection here.
        /// </summary>
        public void InjectionComplete() { }
    }
}
