/*
 * Holds the host services the plug-in needs, each filled in by the component model's
 * attribute-driven injection. Constructing the bag is what triggers injection, so APEnvironment
 * creates it once, lazily, and then reads these properties. The private setters mean that only
 * this class or the reflective injection can assign them. Sixteen properties are shared
 * single-instance providers whose Value yields the service, two select a specific implementation
 * by GUID, one is a plain single-instance provider, and the main form comes through a proxy.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ScriptEngine;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.EtherCAT.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing GetType() lets the component model read the Inject attributes on this type's
            // properties. APEnvironment reads those properties straight after constructing the
            // bag, so it relies on this call having filled them.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; nothing further is done once injection finishes.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Selects one specific archive-writer implementation by its GUID rather than the default
        /// single instance. APEnvironment calls Create on it rather than reading Value.
        /// </summary>
        [InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
        public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{786c81e3-e4af-43b8-a8e3-c458229c1e85}")]
        public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

        /// <summary>
        /// Typed as the base IOnlineManager; APEnvironment.OnlineMgr casts the resolved value to
        /// IOnlineManager2.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Not marked Shared, unlike most of its neighbours; APEnvironment calls Create on it each
        /// time it needs an import service.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPLCopenXMLImportService> PLCopenXMLImportServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager12> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Optional, as are the next three and EngineeringSystemProvider.
        /// Common.AreAllReferencedPlugInsAvailable tests the resolved values of this one and the
        /// next three for null.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelParameter> LanrovelParameter { get; private set; }

        /// <summary>
        /// Not optional. It resolves the ILanrovelEtherCat contract that PlugInMain declares as its
        /// system interface.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanrovelEtherCat> LanrovelEtherCat { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }
    }
}
