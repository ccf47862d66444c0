/*
 * Exposes the host framework's services and object creators to the wizard through one static
 * class, without passing dependencies around. The first access to any member builds a single
 * DependencyBag through a Lazy, and its constructor asks the component model to fill every
 * attributed provider property. After that, properties return the Value of shared providers,
 * Create methods ask a single-instance provider for an object on each call, and TryCreateFirst
 * methods ask a multiple-instances provider for its first entry. The bag is built once and then
 * shared by all later calls.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.RecipeManObject;
using System;
using System.Diagnostics.CodeAnalysis;
using ELREVIA.DefaultNavigators;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
    /// <summary>
    /// The suppression allows non-private members. Every public member here reads from the same
    /// lazily built bag, so none of them can be used before the component model is able to inject
    /// it.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    static class APEnvironment
    {
        #region Properties and methods / functions

        /// <summary>
        /// Zugriff auf den MDI-Hauptframe (implementiert von IWinFormWrapper).
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            // The frame form is reached through an injected proxy rather than injected directly,
            // so each read goes through the proxy at the time of the call.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            // Message service and engine come from providers marked Shared, so callers read the
            // provider's Value instead of creating their own object.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IEngine3 Engine
        {
            // The first member read of any kind, this one included, triggers creation of the bag
            // and the full injection pass.
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IDeviceCatalogue TryCreateFirstDeviceCatalogue()
        {
            // The catalogue provider is injected as a multiple-instances provider marked Optional.
            // This method takes the first one, so with several catalogues registered the choice
            // depends on the provider's order.
            return s_bag.Value.DeviceCataloguesProvider.CreateFirst();
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static ICustomSelectDeviceServiceProvider TryCreateFirstCustomSelectDeviceServiceProvider()
        {
            // Same pattern as the catalogue method: an optional multiple-instances provider,
            // reduced to its first entry.
            return s_bag.Value.CustomSelectDeviceServiceProvidersProvider.CreateFirst();
        }

        public static ISelectDeviceService3 TryCreateSelectDeviceService()
        {
            // This provider is a plain single-instance provider marked Optional. It is not shared,
            // so Create is called on each request.
            return s_bag.Value.SelectDeviceServiceProvider.Create();
        }

        public static IOnlineManager OnlineMgr
        {
            // Online manager and object manager are shared providers, so repeated reads ask the
            // same provider for its Value.
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IObjectFactory CreateDeviceObjectFactory()
        {
            // The bag holds four IObjectFactory providers for devices and the three visualization
            // kinds, all with identical attributes. Each of these methods reads only its own
            // property, so swapping a property name here calls a different factory.
            return s_bag.Value.DeviceObjectFactoryProvider.Create();
        }

        public static IObjectFactory CreateVisualManagerObjectFactory()
        {
            return s_bag.Value.VisualManagerObjectFactoryProvider.Create();
        }

        public static IObjectFactory CreateTargetVisualizationObjectFactory()
        {
            return s_bag.Value.TargetVisualizationObjectFactoryProvider.Create();
        }

        public static IObjectFactory CreateWebVisualizationObjectFactory()
        {
            return s_bag.Value.WebVisualizationObjectFactoryProvider.Create();
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            // Both target settings members come from shared providers. The second one's provider
            // property doubles the word Provider because the injected service type is itself a
            // provider.
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IApplicationObject CreateApplicationObject()
        {
            // The application, POU, task configuration, task and ST implementation creators all
            // use non-shared single-instance providers and call Create on each request.
            return s_bag.Value.ApplicationObjectProvider.Create();
        }

        public static IPOUObject CreatePOUObject()
        {
            return s_bag.Value.POUObjectProvider.Create();
        }

        public static ITaskConfigObject CreateTaskConfigObject()
        {
            return s_bag.Value.TaskConfigObjectProvider.Create();
        }

        public static ITaskObject CreateTaskObject()
        {
            return s_bag.Value.TaskObjectProvider.Create();
        }

        public static ISTImplementationObject CreateSTImplementationObject()
        {
            return s_bag.Value.STImplementationObjectProvider.Create();
        }

        public static ILibraryLoader6 LibraryLoader
        {
            // The library loader is a shared provider, unlike the object creators around it.
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IVisualObject CreateVisualObject()
        {
            // Visual objects are requested through Create, while the profile manager below is read
            // from a shared provider's Value.
            return s_bag.Value.VisualObjectProvider.Create();
        }

        public static IVisualizationProfileManager5 VisualizationProfileMgr
        {
            get { return s_bag.Value.VisualizationProfileMgrProvider.Value; }
        }

        public static IAlarmConfigurationObject CreateAlarmConfigurationObject()
        {
            // The three alarm creators use separate non-shared providers, so an alarm
            // configuration, alarm class and alarm storage object are each requested
            // independently.
            return s_bag.Value.AlarmConfigurationObjectProvider.Create();
        }

        public static IAlarmClassObject CreateAlarmClassObject()
        {
            return s_bag.Value.AlarmClassObjectProvider.Create();
        }

        public static IDatabaseFileAlarmStorageObject CreateDatabaseFileAlarmStorageObject()
        {
            return s_bag.Value.DatabaseFileAlarmStorageObjectProvider.Create();
        }

        public static IImagePoolObject3 CreateImagePoolObject()
        {
            // The image pool and text list creators follow the same Create-per-call pattern as the
            // other object creators.
            return s_bag.Value.ImagePoolObjectProvider.Create();
        }

        public static ITextListObject2 CreateTextListObject()
        {
            return s_bag.Value.TextListObjectProvider.Create();
        }

        public static IObjectFactory CreateRecipeManObjectFactory()
        {
            // The recipe manager factory has the IObjectFactory type and is read from its own
            // property in the bag.
            return s_bag.Value.RecipeManObjectFactoryProvider.Create();
        }

        public static IRecipeDefinitionObject2 CreateRecipeDefinitionObject()
        {
            return s_bag.Value.RecipeDefinitionObjectProvider.Create();
        }

        public static IObjectFactory CreateUnitConversionObjectFactory()
        {
            // The unit conversion factory is another IObjectFactory provider, kept apart from the
            // others only by its property.
            return s_bag.Value.UnitConversionObjectFactoryProvider.Create();
        }

        public static IDataSourcesObject CreateDataSourcesObject()
        {
            return s_bag.Value.DataSourcesObjectProvider.Create();
        }

        public static IDeviceAddressHandler2 CreateDeviceAddressHandler()
        {
            // The device address handler is requested with Create on each call, like the project
            // objects.
            return s_bag.Value.DeviceAddressHandlerProvider.Create();
        }

        /// <summary>
        /// Tries to create the trend recording manager object.
        /// </summary>
        /// <returns>The trend recording manager object.</returns>
        public static ITrendRecordingManagerObject CreateTrendRecordingMgrObject()
        {
            // The provider carries no Optional flag on its injection attribute, unlike the device
            // controller and refactoring providers.
            return s_bag.Value.TrendRecordingMgrObjectProvider.Create();
        }

        public static IDeviceController DeviceControllerOrNull
        {
            // The provider is injected as Shared and Optional. That matches the OrNull suffix that
            // callers see.
            get { return s_bag.Value.DeviceControllerProvider.Value; }
        }

        public static INavigatorControl7 CreateNavigatorControl()
        {
            // A navigator control is requested with Create, while the default navigator behavior
            // below is a shared Value.
            return s_bag.Value.NavigatorControlProvider.Create();
        }

        public static ICommonDefaultNavigatorBehavior CommonDefaultNavigatorBehavior
        {
            get { return s_bag.Value.CommonDefaultNavigatorBehaviorProvider.Value; }
        }

        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1625:ElementDocumentationMustNotBeCopiedAndPasted", Justification="Reviewed.")]
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1028:CodeMustNotContainTrailingWhitespace", Justification="Some documentation lines are empty and I don't want to rewrite them.")]
        /// <summary>
        /// Gets the refactoring service if available, otherwise returns null.
        /// </summary>
        /// <remarks>
        /// <para>You need the refactoring service e.g. to perform a <see cref="IRefactoringService.RenameObject"/>.</para>
        /// </remarks>
        public static IRefactoringService RefactoringServiceOrNull
        {
            // The provider is injected as Shared and Optional, like the device controller.
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static IOptionStorage2 OptionStorage
        {
            // Option storage and the library management service provider are the last two shared
            // services. Both are read through Value like the other shared members.
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }

        #endregion

        #region members

        /// <summary>
        /// Lazy with only a factory uses its default thread-safety mode, so concurrent first reads
        /// build one bag. If injection throws, that mode caches the exception and rethrows it on
        /// later reads.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion
    }

    /// <summary>
    /// Holds one injected provider per service. Its public properties have private setters, so only
    /// the component model's injection can fill them.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // GetType passes the runtime type, so the injection sees the attributed properties
            // declared below.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable Members

        /// <summary>
        /// Nothing is done after injection. Every service is fetched later through its provider
        /// when a static member of the facade is read.
        /// </summary>
        public void InjectionComplete() { }

        #endregion

        /// <summary>
        /// The frame form arrives through its own attribute and a proxy type, not the
        /// single-instance attributes used elsewhere.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Shared = true pairs with the ISharedSingleInstanceProvider type that the facade reads
        /// through Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        /// <summary>
        /// Optional multiple-instances injection. The facade uses only the first instance from it.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IDeviceCatalogue> DeviceCataloguesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomSelectDeviceServiceProvider> CustomSelectDeviceServiceProvidersProvider { get; private set; }

        /// <summary>
        /// This is the only non-shared single-instance provider marked Optional.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ISelectDeviceService3> SelectDeviceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// These four IObjectFactory properties have the same type and attribute. The facade tells
        /// them apart only by property name.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> VisualManagerObjectFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> TargetVisualizationObjectFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> WebVisualizationObjectFactoryProvider { get; private set; }

        /// <summary>
        /// Shared target settings manager and target settings provider, read through Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <summary>
        /// The non-shared single-instance providers from here through the navigator control back
        /// the facade's Create methods.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskObject> TaskObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        /// <summary>
        /// The library loader is injected as Shared, between the object creators.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVisualObject> VisualObjectProvider { get; private set; }

        /// <summary>
        /// The visualization profile manager is injected as Shared, unlike the visual object
        /// provider above it.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualizationProfileManager5> VisualizationProfileMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarmConfigurationObject> AlarmConfigurationObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarmClassObject> AlarmClassObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDatabaseFileAlarmStorageObject> DatabaseFileAlarmStorageObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IImagePoolObject3> ImagePoolObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextListObject2> TextListObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> RecipeManObjectFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IRecipeDefinitionObject2> RecipeDefinitionObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectFactory> UnitConversionObjectFactoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDataSourcesObject> DataSourcesObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDeviceAddressHandler2> DeviceAddressHandlerProvider { get; private set; }

        /// <summary>
        /// Tries to create the trend recording manager object.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITrendRecordingManagerObject> TrendRecordingMgrObjectProvider { get; private set; }

        /// <summary>
        /// Shared and Optional together. The facade exposes this provider's Value as
        /// DeviceControllerOrNull.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional=true)]
        public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<INavigatorControl7> NavigatorControlProvider { get; private set; }

        /// <summary>
        /// The default navigator behavior is shared, while the navigator control above is created
        /// per request.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICommonDefaultNavigatorBehavior> CommonDefaultNavigatorBehaviorProvider { get; private set; }

        /// <summary>
        /// Shared and Optional together. The facade exposes this provider's Value as
        /// RefactoringServiceOrNull.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        /// <summary>
        /// The option storage provider is shared and not optional.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage2> OptionStorageProvider { get; private set; }

        /// <summary>
        /// The library management service provider is also shared and not optional.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
    }
}
