/*
 * Collects the host services the plug-in needs; the component model's dependency injection fills
 * them in as soon as an instance is constructed. Most properties hold a provider rather than the
 * service itself, so callers reach each service through its provider. The entries are shared
 * single-instance providers, one specific command provider chosen by guid, and the active profile
 * information.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin
{
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Construction and injection happen together: once the constructor returns, every injected
        /// property has been processed, so a new bag can be used straight away without a separate
        /// setup call.
        /// </summary>
        public DependencyBag()
        {
            // GetType() passes the runtime type, so the component model inspects the attributes
            // declared on this class when deciding what to inject.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Completion callback of IDependencyInjectable; it is empty here, so nothing is checked or
        /// derived after the properties are set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Each property has a private setter, so apart from the injection done in the constructor
        /// its value does not change from outside the class.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Unlike the shared providers, this one is bound to one specific command implementation,
        /// identified by the guid in the attribute, not to whichever instance the component model
        /// would pick for the interface.
        /// </summary>
        [InjectSpecificInstance("{024a0dc9-987d-42be-add4-5775c60d128a}")]
        public ISingleInstanceProvider<IStandardCommand> CleanAllCommandProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader12> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// Receives the profile that is active when the bag is constructed, not a provider, so it
        /// reflects the profile at that moment.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibManObject11> LibManObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IManagedLibraryManager16> ManagedLibraryManager { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryProfileManager3> LibraryProfileManager { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilitiesPovider { get; private set; }

        /// <summary>
        /// This and the next two providers are marked Optional, so their services are not required
        /// to be available for injection to proceed.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelMotionAndLogic> LanrovelMotionAndLogic { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository9> DeviceRepositoryMgr { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager30> LanguageModelMgr { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager22> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Requests the same service type as ObjectManagerUtilitiesPovider above; both are shared
        /// single-instance providers.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }
    }
}
