/*
 * Collects the host services the plug-in needs as provider properties that the component model
 * fills when the bag is constructed. APEnvironment builds one instance lazily and reads all of its
 * services through it. Each property has a private setter, so after construction only injection
 * sets it. The attributes state, for each property, whether the provider is shared, whether it is
 * optional, or whether it is the frame form proxy.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.EthercatModularDevice;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Application;

namespace IxteVo
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
 		    // Injection runs inside the constructor, so it happens once, before APEnvironment's
 		    // Lazy hands the instance to any caller.
 		    ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable Members

        /// <summary>
        /// Left empty: the bag only stores the providers and needs no follow-up work after
        /// injection.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider{ get; private set; }

        /// <summary>
        /// Optional and not shared, unlike most services here. APEnvironment calls Create on it
        /// rather than reading a Value.
        /// </summary>
        [InjectSingleInstance(Optional=true)]
        public ISingleInstanceProvider<IStandardCommand> ReplaceDeviceCmdProvider { get; private set; }
        
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager6> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        // ************ New in V3
        [InjectMultipleInstances(Shared=true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Injected without Shared. APEnvironment reads its TypeGuid and calls Create on it.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IDeviceDescriptionConverterFactory> EdsDeviceDescriptionConverterFactoryProvider { get; private set; }

        // ************ New in V3 End
        
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository7> DeviceRepositoryProvider { get; private set; }
    }
}
