/*
 * Gathers the services this plugin relies on as properties that the component model fills in
 * through attributes. Constructing the bag starts injection at once and hands over this object and
 * its runtime type, so the attribute on each property decides what lands there. Most properties
 * hold a provider rather than the service itself, and callers go through that provider to reach
 * the service. Shared attributes pair with the ISharedSingleInstanceProvider and
 * ISharedMultipleInstancesProvider types and the others with the non-shared ones, so an attribute
 * and its property type have to be changed together.
 */
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Views;
using ELREVIA.Engine;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Dependency bag of this plugin.
    /// This individual class contains all dependencies of this plugin, which are injected by the component model.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so there is no separate step between creating the
        /// bag and reading its properties.
        /// </summary>
        public DependencyBag()
        {
            // GetType() hands over the runtime type, which differs from DependencyBag only when a
            // subclass is being constructed; passing this as well gives the component model the
            // instance whose properties it assigns.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Left empty, so nothing here waits for the end of injection; any setup that needs the
        /// providers has to read them itself.
        /// </summary>
        public void InjectionComplete()
        {
        }


        /// <summary>
        /// Optional, so the bag can be created without a logging service, and code reading this
        /// provider has to allow for that.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILogging> LoggingProvider
        {
            get;
            // Private setters leave the injection started by the constructor as the only writer;
            // other code can read a provider but not replace it.
            private set;
        }

        /// <summary>
        /// Required and shared: the network scan, sandbox, online manager and online file manager
        /// providers all take this form.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IExtendedNetworkScanService> ExtendedNetworkScanServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Optional = false is written out only here; the other attributes that omit Optional leave
        /// it at the attribute's default.
        /// </summary>
        [InjectSingleInstance(Optional = false, Shared = true)]
        public ISharedSingleInstanceProvider<ISandboxService> SandboxServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISyncOnlineFileManager2> SyncOnlineFileMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// No Shared flag, so the property type is the non-shared ISingleInstanceProvider; the same
        /// pairing holds for the gateway, input assistant, license, online utility, diff view and
        /// metrics providers below.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// First of seven optional properties, running through CanClientProvider, that share one
        /// type, GatewayConfig.IGatewayConfigInterface; their declarations differ only in the
        /// property name.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<GatewayConfig.IGatewayConfigInterface> CmpRouterProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<GatewayConfig.IGatewayConfigInterface> ComPortDrvProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<GatewayConfig.IGatewayConfigInterface> ShmDrvProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<GatewayConfig.IGatewayConfigInterface> UdpDrvProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<GatewayConfig.IGatewayConfigInterface> TcpDrvProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<GatewayConfig.IGatewayConfigInterface> UsbDrvProvider
        {
            get;
            private set;
        }
        
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<GatewayConfig.IGatewayConfigInterface> CanClientProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<Core.Options.IFeatureSettingsManager> FeatureSettingsMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Shared and required, the form used from here through the message service, except for the
        /// input assistant and license providers.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IUserManagement> UserManagementProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Both license providers are optional and non-shared; code using license data has to cope
        /// with either one being missing.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ILicenseRepository> LicenseRepositoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ILicenseRepositoryService> LicenseRepositoryServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager2> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys2> MessageServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Injected frame form proxy.
        /// </summary>
        [InjectFrameForm()]
        public IWinFormWrapperProxy FrameFormProxy
        {
            // Unlike most properties, this holds the frame form proxy itself, set through its own
            // attribute, rather than a provider for it.
            get;
            private set;
        }

        /// <summary>
        /// Injected optionally, because custom gateway selectors need not be present.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomGatewaySelector> CustomGatewaySelectorsProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Represents the current profile information object.
        /// </summary>
        [InjectActiveProfile()]
        public IProfileInformation ProfileInformation
        {
            // Like FrameFormProxy, this is the object itself rather than a provider, set through
            // InjectActiveProfile.
            get;
            private set;
        }

        /// <summary>
        /// Non-shared multiple-instance attributes pair with IMultipleInstancesProvider, as the
        /// gateway selector, select-device and optional editor page providers also do.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomImageProvider> CustomImageProvidersProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Shared multiple-instance attributes pair with ISharedMultipleInstancesProvider, as the
        /// hidden object adorners and both logger provider lists also show.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ICommonIconsProvider> CommonIconsProvidersProvider
        {
            get;
            private set;
        }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISecurityManager2> SecurityMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The provider for the optional custom device identification filter singleton.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ICustomDeviceIdentificationFilter> CustomDeviceIdentificationFilterProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The provider for the optional custom device identification activator.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ICustomDeviceIdentificationActivator> CustomDeviceIdentificationActivatorProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The provider for the optioanl communication parameter page customizer singleton.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IComPageCustomizer> ComPageCustomizerProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Required and shared, unlike the optional customizers just above it.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IX509UIService5> X509UIService5Provider
        {
            get;
            private set;
        }

        /// <summary>
        /// Optional and non-shared, whereas the online help provider right after it is optional but
        /// shared.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IOnlineUtility2> OnlineUtility2Provider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOnlineHelpServiceProvider> OnlineHelpServiceProviderProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The two logger provider lists are optional and shared, so either may hold no factories
        /// or formatters.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ILoggerPageFilterFactory> LoggerPageFactoriesProvider
        {
            get;
            private set;
        }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<ILoggerTextFormatProvider> LoggerTextFormatProvidersProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The provider to inject all implementations of the custom select device service provider.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ICustomSelectDeviceServiceProvider> CustomSelectDeviceServiceProvidersProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Provider for the application content diff view singleton.
        /// </summary>
        [InjectSingleInstance()]
        public ISingleInstanceProvider<IApplicationContentDiffView> ApplicationContentDiffViewProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Like ApplicationContentDiffView above, this provider is required and non-shared, and it
        /// is declared with an empty attribute argument list.
        /// </summary>
        [InjectSingleInstance()]
        public ISingleInstanceProvider<ILicensedSoftwareMetrics2> LicensedSoftwareMetricsProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// The provider for the optional editor pages.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IOptionalEditorPage> OptionalEditorPagesProvider
        {
            get;
            private set;
        }
    }
}
