/*
 * Gives this editor static access to host services, all resolved through one lazily built
 * DependencyBag held in s_bag. The first access to any member builds the bag, and every later
 * access from any member reuses that same instance. Most properties hand back the matching
 * provider's Value. FrameForm goes through FrameFormProxy and ProfileName through
 * ProfileInformation. The Create, TryCreate and TryCreateFirst methods forward to the provider's
 * Create or CreateFirst on each call, so the provider decides whether a caller gets a fresh object
 * or a shared one. Nothing in this class caches a result or checks for null itself.
 */
using System;
using System.IO;

using _UM = PELTELOR.ElreVia.UserManagement;
using _OS = PELTELOR.ElreVia.Core.Options;
using _IFCOBJS = PELTELOR.ElreVia.InputAssistant;
using _TS = PELTELOR.ElreVia.Core.TargetSettings;
using _TC = PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.CommonIcons;
using System.Linq;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    static class APEnvironment
    {
        public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys2 MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IExtendedNetworkScanService ExtendedNetworkScanService
        {
            get { return s_bag.Value.ExtendedNetworkScanServiceProvider.Value; }
        }

        public static ELREVIA.Engine.ISandboxService SandboxService
        {
            get { return s_bag.Value.SandboxServiceProvider.Value; }
        }

        public static IWinFormWrapper FrameForm
        {
            // Unlike most members, this reads FrameForm from a proxy object instead of a
            // provider's Value, so the frame is looked up through FrameFormProxy each time the
            // property is read.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static string ProfileName
        {
            // The profile name is read from the bag's ProfileInformation object on every call;
            // nothing here keeps a copy of the string.
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        public static ILogging LoggingOrNull
        {
            // Despite the OrNull suffix, this getter passes the provider's Value straight through
            // without substituting or checking anything, so any null check is the caller's job.
            get { return s_bag.Value.LoggingProvider.Value; }
        }

        public static IOnlineManager3 OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        public static ISyncOnlineFileManager2 SyncOnlineFileMgr
        {
            get { return s_bag.Value.SyncOnlineFileMgrProvider.Value; }
        }

        /// <summary>
        /// Goes through Create rather than Value, so each call is a separate request to the
        /// provider; a caller that must keep using the same undo manager should hold on to the
        /// returned reference.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Objects.IUndoManager CreateUndoMgr()
        {
            return s_bag.Value.UndoMgrProvider.Create();
        }

        /// <summary>
        /// The seven TryCreate methods for CmpRouter, ComPortDrv, ShmDrv, UdpDrv, TcpDrv, UsbDrv
        /// and CanClient each forward to their own provider's Create. All seven return the same
        /// gateway configuration interface, so callers can handle every driver kind through one
        /// type.
        /// </summary>
        public static PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface TryCreateCmpRouter()
        {
            return s_bag.Value.CmpRouterProvider.Create();
        }

        public static PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface TryCreateComPortDrv()
        {
            return s_bag.Value.ComPortDrvProvider.Create();
        }

        public static PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface TryCreateShmDrv()
        {
            return s_bag.Value.ShmDrvProvider.Create();
        }

        public static PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface TryCreateUdpDrv()
        {
            return s_bag.Value.UdpDrvProvider.Create();
        }

        public static PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface TryCreateTcpDrv()
        {
            return s_bag.Value.TcpDrvProvider.Create();
        }

        public static PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface TryCreateUsbDrv()
        {
            return s_bag.Value.UsbDrvProvider.Create();
        }

        public static PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.IGatewayConfigInterface TryCreateCanClient()
        {
            return s_bag.Value.CanClientProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
        }

        public static PELTELOR.ElreVia.DeviceObject.IDeviceManager11 DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }


        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }


        public static PELTELOR.ElreVia.InputAssistant.IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService()
        {
            return s_bag.Value.InputAssistantServiceProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.Objects.IObjectManager14 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static _UM.IUserManagement UserManagement
        {
            get { return s_bag.Value.UserManagementProvider.Value; }
        }

        public static _OS.IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static PELTELOR.ElreVia.LicenseManagement.ILicenseRepository TryCreateLicenseRepository()
        {
            return s_bag.Value.LicenseRepositoryProvider.Create();
        }

        public static PELTELOR.ElreVia.LicenseManagement.ILicenseRepositoryService TryCreateLicenseRepositoryService()
        {
            return s_bag.Value.LicenseRepositoryServiceProvider.Create();
        }

        public static PELTELOR.ElreVia.Core.IEngine8 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager2 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// Asks the provider for a single item through CreateFirst; which item counts as first, and
        /// what comes back when there is none, is decided by the provider.
        /// </summary>
        public static ICustomGatewaySelector TryCreateFirstCustomGatewaySelector()
        {
            return s_bag.Value.CustomGatewaySelectorsProvider.CreateFirst();
        }

        public static ICustomImageProvider TryCreateFirstCustomImageProvider()
        {
            return s_bag.Value.CustomImageProvidersProvider.CreateFirst();
        }

        public static PELTELOR.ElreVia.CommonIcons.ICommonIconsProvider FirstCommonIconsProviderOrNull
        {
            get 
            {
                // FirstOrDefault returns null when the provider's sequence is empty, which is what
                // makes this property OrNull; with several icon providers, only the first in
                // enumeration order is used.
                return s_bag.Value.CommonIconsProvidersProvider.Value.FirstOrDefault();
            }
        }

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            // Passes the provider's sequence through as is; any filtering or ordering of adorners
            // is left to the caller.
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        public static IDpiAdapter DpiAdapter
        {
            get { return s_bag.Value.DpiAdapterProvider.Value; }
        }

        public static ISecurityManager2 SecurityMgr
        {
            get { return s_bag.Value.SecurityMgrProvider.Value; }
        }

        public static ICustomDeviceIdentificationFilter CustomDeviceIdentificationFilterOrNull
        {
            get { return s_bag.Value.CustomDeviceIdentificationFilterProvider.Value; }
        }
        public static ICustomDeviceIdentificationActivator CustomDeviceIdentificationActivatorOrNull
        {
            get { return s_bag.Value.CustomDeviceIdentificationActivatorProvider.Value; }
        }

        public static IComPageCustomizer ComPageCustomizerOrNull
        {
            get { return s_bag.Value.ComPageCustomizerProvider.Value; }
        }

        public static IX509UIService5 X509UIService5
        {
            get
            {
                return s_bag.Value.X509UIService5Provider.Value;
            }
        }

        public static IOnlineUtility2 TryCreateOnlineUtility2()
        {
            return s_bag.Value.OnlineUtility2Provider.Create();
        }

        public static PELTELOR.ElreVia.Core.OnlineHelp.IOnlineHelpServiceProvider OnlineHelpServiceProviderOrNull
        {
            get { return s_bag.Value.OnlineHelpServiceProviderProvider.Value; }
        }

        public static IEnumerable<DeviceEditor.ILoggerPageFilterFactory> LoggerPageFactories
        {
            get { return s_bag.Value.LoggerPageFactoriesProvider.Value; }
        }

        public static IEnumerable<ILoggerTextFormatProvider> LoggerTextFormatProviders
        {
            get { return s_bag.Value.LoggerTextFormatProvidersProvider.Value; }
        }

        public static PELTELOR.ElreVia.DeviceEditor.ICustomSelectDeviceServiceProvider TryCreateFirstCustomSelectDeviceServiceProvider()
        {
            return s_bag.Value.CustomSelectDeviceServiceProvidersProvider.CreateFirst();
        }

        public static PELTELOR.ElreVia.OnlineCommands.IApplicationContentDiffView CreateApplicationContentDiffView()
        {
            return s_bag.Value.ApplicationContentDiffViewProvider.Create();
        }

        public static ILicensedSoftwareMetrics2 CreateLicensedSoftwareMetrics()
        {
            return s_bag.Value.LicensedSoftwareMetricsProvider.Create();
        }

        public static IEnumerable<PELTELOR.ElreVia.DeviceEditor.IOptionalEditorPage> CreateOptionalEditorPages()
        {
            // Unlike the other Create methods, this one returns a whole sequence of pages from a
            // single Create call.
            return s_bag.Value.OptionalEditorPagesProvider.Create();
        }

        /// <summary>
        /// Shared by every member above. A Lazy&lt;T&gt; built with only a factory uses the
        /// thread-safe ExecutionAndPublication mode, so concurrent first accesses construct
        /// DependencyBag exactly once. If that constructor throws, the exception is cached and
        /// rethrown on every later access to any member of this class.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
