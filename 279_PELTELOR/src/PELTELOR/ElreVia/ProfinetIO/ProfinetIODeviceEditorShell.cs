/*
 * Gives the ProfinetIO code static access to platform services through APEnvironment, which
 * forwards every member to one lazily created DependencyBag. The bag's constructor asks the
 * component model to fill its attributed provider properties, so injection happens on first use of
 * any APEnvironment member. Properties read Value from shared single-instance providers, while the
 * Create and TryCreate methods call Create() on non-shared, optional or multi-instance providers.
 * Each access goes back through the provider, so APEnvironment keeps no service references of its
 * own.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.TCI;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO
{
	/// <summary>
	/// Every member goes through s_bag.Value, so whichever member is used first triggers
	/// construction and injection of the bag.
	/// </summary>
	static class APEnvironment
	{
        /// <summary>
        /// Lazy&lt;T&gt; with a factory and the default thread-safety mode runs the DependencyBag
        /// constructor once, even with concurrent first calls; an exception thrown there is cached
        /// and rethrown on later accesses.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>( () => new DependencyBag());

        /// <summary>
        /// Read from the profile object injected through InjectActiveProfileAttribute, not from a
        /// provider.
        /// </summary>
        public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        /// <summary>
        /// Uses the provider bound to a specific instance GUID and marked Optional, calling its
        /// Create() on every use.
        /// </summary>
        internal static FdtCommunicationManager.IFdtAsyncService TryCreateFdtCommunication()
        {
            return s_bag.Value.FdtCommunicationProvider.Create();
        }
        /// <summary>
        /// Main window wrapper taken from the injected frame form proxy.
        /// </summary>
        public static Core.Views.IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
		public static Core.Online.IOnlineUtility OnlineUtilitySystemInstance { get { return s_bag.Value.OnlineUtilitySystemInstanceProvider.Value; } }
		public static Core.Online.IOnlineManager5 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
        public static DeviceObject.IDeviceManager5 DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
        /// <summary>
        /// Optional, non-shared provider; Create() runs on each call and no command is cached.
        /// </summary>
        public static Core.Commands.IStandardCommand TryCreateReplaceDeviceCmd() { return s_bag.Value.ReplaceDeviceCmdProvider.Create(); }
        public static DeviceObject.IDeviceController DeviceController { get { return s_bag.Value.DeviceControllerProvider.Value; } }
        public static Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

        public static Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
        public static Core.Objects.IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static DeviceObject.IDeviceDescriptionConverterFactory CreateGsdmlDeviceDescriptionConverterFactory() { return s_bag.Value.GsdmlDeviceDescriptionConverterFactoryProvider.Create(); }
        public static ProfinetIO.Config.ConfigController ConfigController { get { return s_bag.Value.ConfigControllerProvider.Value; } }
        public static LibManObject.ILibraryPlaceholderResolution CreatePlaceholderResolution () { return s_bag.Value.PlaceholderResolutionProvider.Create(); }
        public static LibManObject.IManagedLibraryManager ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
        public static Core.Messages.IMessageStorage2 MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
        /// <summary>
        /// Non-shared provider typed as IHasDynamicIcons; each call asks Create() for an object.
        /// </summary>
        public static Core.Views.IHasDynamicIcons CreateDeviceEditorFactoryAsIHasDynamicIcons() { return s_bag.Value.DeviceEditorFactoryAsIHasDynamicIconsProvider.Create(); }
        public static _3S.ElreVia.DeviceScan.ICustomScanService2 CustomScanService { get { return s_bag.Value.CustomScanServiceProvider.Value; } }

        public static Core.IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static Core.LanguageModel.ILanguageModelManager17 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        public static Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
        public static DeviceObject.DeviceDescriptionBuilder.IBuilder4 CreateDeviceDescriptionBuilder() { return s_bag.Value.DeviceDescriptionBuilderProvider.Create(); }
        public static DeviceObject.IDeviceRepository3 DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }
        /// <summary>
        /// Typed as object, so callers must cast the converter they get; its provider is Optional.
        /// </summary>
        public static object TryCreateGsdml2SddConverter() { return s_bag.Value.Gsdml2SddConverterProvider.Create(); }
        /// <summary>
        /// Returns the factories from a multiple-instances provider rather than a single instance.
        /// </summary>
        public static IEnumerable<ExternalConverter.IConverterFactory> CreateConverterFactories() { return s_bag.Value.ConverterFactoriesProvider.Create(); }

        public static Core.Options.IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        public static TCI.IInterProcessCommunicationManagerStarter InterProcessCommunicationManager { get { return s_bag.Value.InterProcessCommunicationManagerProvider.Value; } }
        /// <summary>
        /// Text list objects and rows come from non-shared providers; the object factory below is
        /// bound to a specific instance GUID and Optional.
        /// </summary>
        public static TextList.ITextListObject CreateTextListObject() { return s_bag.Value.TextListObjectProvider.Create(); }
        public static TextList.ITextListRow CreateTextListRow() { return s_bag.Value.TextListRowProvider.Create(); }
        public static Core.Objects.IObjectFactory TryCreateTextListObjectFactory() { return s_bag.Value.TryTextListObjectFactoryProvider.Create(); }
    }

    /// <summary>
    /// Holds the injected providers that APEnvironment reads; it does no work beyond being filled
    /// in by the component model.
    /// </summary>
    internal class DependencyBag : Core.ComponentModel.IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes this instance and its runtime type to the component model, which fills the
            // attributed properties despite their private setters.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Left empty; the bag needs no further step once its properties are set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #pragma warning disable 649

        /// <summary>
        /// Shared = true pairs with ISharedSingleInstanceProvider, whose Value the APEnvironment
        /// properties read; the same pairing repeats for every Shared entry below.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Online.IOnlineUtility> OnlineUtilitySystemInstanceProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Online.IOnlineManager5> OnlineMgrProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<DeviceObject.IDeviceManager5> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// Optional, so this provider may be left unset when no implementation is registered;
        /// TryCreateReplaceDeviceCmd reads it.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstanceAttribute(Optional = true)]
        public Core.ComponentModel.ISingleInstanceProvider<Core.Commands.IStandardCommand> ReplaceDeviceCmdProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<DeviceObject.IDeviceController> DeviceControllerProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Objects.IObjectManager8> ObjectMgrProvider { get; private set; }

        // Non-shared to provide an independent device description converter factory.
        [Core.ComponentModel.InjectSingleInstanceAttribute]
        public Core.ComponentModel.ISingleInstanceProvider<DeviceObject.IDeviceDescriptionConverterFactory> GsdmlDeviceDescriptionConverterFactoryProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<ProfinetIO.Config.ConfigController> ConfigControllerProvider { get; private set; }

        // Non-shared to get a new instance for each request.
        [Core.ComponentModel.InjectSingleInstanceAttribute]
        public Core.ComponentModel.ISingleInstanceProvider<LibManObject.ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<LibManObject.IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Messages.IMessageStorage2> MessageStorageProvider { get; private set; }

        /// <summary>
        /// No Shared flag, so this is an ISingleInstanceProvider, and APEnvironment exposes it
        /// through a Create method instead of a property.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstanceAttribute]
        public Core.ComponentModel.ISingleInstanceProvider<Core.Views.IHasDynamicIcons> DeviceEditorFactoryAsIHasDynamicIconsProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<_3S.ElreVia.DeviceScan.ICustomScanService2> CustomScanServiceProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.IEngine3> EngineProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.LanguageModel.ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Non-shared like the other Create-backed providers; each CreateDeviceDescriptionBuilder
        /// call takes a builder from Create().
        /// </summary>
        [Core.ComponentModel.InjectSingleInstanceAttribute]
        public Core.ComponentModel.ISingleInstanceProvider<DeviceObject.DeviceDescriptionBuilder.IBuilder4> DeviceDescriptionBuilderProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<DeviceObject.IDeviceRepository3> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// Backs APEnvironment.MessageService, through which PLCNextModuleEditor reports exceptions
        /// from Reload and Save.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        ///  Gets the frame form proxy.
        /// </summary>
        /// <remarks><para> Gets the main window form.</para></remarks>
        [Core.ComponentModel.InjectFrameFormAttribute]
        public Core.ComponentModel.IWinFormWrapperProxy FrameFormProxy { get; private set; }
		
        /// <summary>
        /// Element type is object, matching the return type of TryCreateGsdml2SddConverter;
        /// Optional like the replace command provider.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstanceAttribute(Optional = true)]
        public Core.ComponentModel.ISingleInstanceProvider<object> Gsdml2SddConverterProvider { get; private set; }

        /// <summary>
        /// Not a provider: the active profile object itself, read directly by ProfileName.
        /// </summary>
        [Core.ComponentModel.InjectActiveProfileAttribute]
        public Core.Components.IProfileInformation ProfileInformation { get; private set; }

        // Optional allows it not to be registered
        [Core.ComponentModel.InjectMultipleInstancesAttribute(Optional = true)]
        public Core.ComponentModel.IMultipleInstancesProvider<ExternalConverter.IConverterFactory> ConverterFactoriesProvider { get; private set; }	

        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Provider for injection process communication managing object
        /// </summary>
        [Core.ComponentModel.InjectSingleInstanceAttribute(Shared = true)]
        public Core.ComponentModel.ISharedSingleInstanceProvider<TCI.IInterProcessCommunicationManagerStarter> InterProcessCommunicationManagerProvider { get; private set; }

        /// <summary>
        /// Bound by GUID to one specific implementation instead of any registered one, and
        /// Optional; TryCreateFdtCommunication calls it.
        /// </summary>
        [Core.ComponentModel.InjectSpecificInstanceAttribute("{F54FF14A-5CCB-4F00-9281-A0A6155EEEB7}", Optional = true)]
        public Core.ComponentModel.ISingleInstanceProvider<FdtCommunicationManager.IFdtAsyncService> FdtCommunicationProvider { get; private set; }

        /// <summary>
        /// Non-shared; CreateTextListObject and CreateTextListRow each call Create() on their
        /// provider every time they run.
        /// </summary>
        [Core.ComponentModel.InjectSingleInstanceAttribute]
        public Core.ComponentModel.ISingleInstanceProvider<TextList.ITextListObject> TextListObjectProvider { get; private set; }

        [Core.ComponentModel.InjectSingleInstanceAttribute]
        public Core.ComponentModel.ISingleInstanceProvider<TextList.ITextListRow> TextListRowProvider { get; private set; }

        /// <summary>
        /// Also bound by GUID and Optional; read by TryCreateTextListObjectFactory.
        /// </summary>
        [Core.ComponentModel.InjectSpecificInstanceAttribute("{7A60005B-E690-45b3-8ACA-CD15950A3E73}", Optional = true)]
        public Core.ComponentModel.ISingleInstanceProvider<Core.Objects.IObjectFactory> TryTextListObjectFactoryProvider { get; private set; }

        #pragma warning restore 649
    }
}
