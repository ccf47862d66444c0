/*
 * Gives the rest of the assembly static access to shared services through one DependencyBag, which
 * is created on first use. The bag's constructor passes itself to the component model singleton.
 * The singleton fills the bag's provider properties according to the injection attributes on each
 * one. APEnvironment does not cache anything itself: every property reads the provider's Value
 * again, and every TryCreate method calls Create again. Because the bag sits in a Lazy, no
 * injection happens until some member of APEnvironment is first touched, and all later accesses
 * reuse that same bag.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyOnline
{
    
    static class APEnvironment
    {
        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;
        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static ITargetSettingsManager3 TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;
        /// <summary>
        /// This accessor and OnlineUIServicesOrNull read providers whose injection is marked
        /// Optional, unlike the other properties here, so callers should be ready for the service
        /// to be absent.
        /// </summary>
        public static UserManagement.IUserManagement UserManagementOrNull => s_bag.Value.UserManagementProvider.Value;
        public static OnlineUI.IOnlineUIServices3 OnlineUIServicesOrNull => s_bag.Value.OnlineUIServicesProvider.Value;
        public static IDeviceManager6 DeviceManager => s_bag.Value.DeviceManagerProvider.Value;
        public static ILanguageModelManager25 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;
        /// <summary>
        /// The frame form does not come from a provider; it is read through the FrameForm property
        /// of a proxy that was injected with InjectFrameForm.
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
        public static ISafetyColorsProvider SafetyColors => s_bag.Value.SafetyColorsProvider.Value;
        /// <summary>
        /// The three TryCreate methods call Create on non-shared providers that are selected by a
        /// specific id and marked Optional, so callers should handle the case where no
        /// implementation is available.
        /// </summary>
        public static ISafetyPinUtil TryCreateSafetyPinUtil() => s_bag.Value.SafetyPinUtilProvider.Create();
        public static ISafetyCrcCalculator TryCreateSafetyCrcCalculator() => s_bag.Value.SafetyCrcCalculatorProvider.Create();

        public static IMessageCategory TryCreateCompilerMessageCategory() =>
            s_bag.Value.CompilerMessageCategoryProvider.Create();
        
        /// <summary>
        /// A Lazy built from only a factory initializes in a thread-safe way, so concurrent first
        /// accesses still construct and inject exactly one DependencyBag.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(()=>new DependencyBag());
    }


    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the properties are already populated by
            // the time the Lazy hands the bag out. Passing GetType() lets the component model read
            // the attributes declared on this class.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this,GetType());
        }

        public void InjectionComplete()
        {
            //Nothing to do
        }

        [InjectSingleInstance(Shared = true)] 
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)] 
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)] 
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)] 
        public ISharedSingleInstanceProvider<ITargetSettingsManager3> TargetSettingsMgrProvider { get; private set; }

        /// <summary>
        /// Optional allows injection to leave this dependency unavailable, which matches the OrNull
        /// name of its APEnvironment accessor.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)] 
        public ISharedSingleInstanceProvider<UserManagement.IUserManagement> UserManagementProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)] 
        public ISharedSingleInstanceProvider<OnlineUI.IOnlineUIServices3> OnlineUIServicesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)] 
        public ISharedSingleInstanceProvider<IDeviceManager6> DeviceManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager25> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)] 
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)] 
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// InjectSpecificInstance selects one implementation by the given type id, rather than
        /// taking any registered implementation of the interface.
        /// </summary>
        [InjectSpecificInstance("{DE65D390-026E-4AC9-B88F-4FA3CE25114E}", Shared = true)]
        public ISharedSingleInstanceProvider<ISafetyColorsProvider> SafetyColorsProvider { get; private set; }

        /// <summary>
        /// This provider and the next two are ISingleInstanceProvider without Shared, and their
        /// Create is what the TryCreate methods of APEnvironment call.
        /// </summary>
        [InjectSpecificInstance("{4C18A431-4B02-4E4A-8CCA-6BF8861FAB5F}", Optional = true)]
        public ISingleInstanceProvider<ISafetyPinUtil> SafetyPinUtilProvider { get; private set; }

        [InjectSpecificInstance("{20A6DD3D-FC94-471f-829D-DC1210906ACB}", Optional = true)]
        public ISingleInstanceProvider<ISafetyCrcCalculator> SafetyCrcCalculatorProvider { get; private set; }

        [InjectSpecificInstance("{97F48D64-A2A3-4856-B640-75C046E37EA9}", Optional = true)]
        public ISingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }
    }
}
