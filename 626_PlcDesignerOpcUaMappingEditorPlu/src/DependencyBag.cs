/*
 * Collects handles to host services for the plug-in. Each marked property holds a provider rather
 * than the service itself. The constructor asks the component model to fill the properties of the
 * runtime type, and InjectionComplete does no further work. Shared providers and plain
 * single-instance providers are kept apart by the attribute's Shared flag. Two providers are
 * flagged optional in their attributes.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn
{
    /// <summary>
    /// The host services that APEnvironment hands out, injected when APEnvironment first builds the bag.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// The private setters are the targets the injection writes to. They are not set anywhere
        /// else.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        /// <summary>
        /// These two providers are not flagged shared, unlike the others.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManagerCompileEvents> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }

        /// <summary>
        /// These two are marked optional in the attribute, unlike the rest.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        public DependencyBag()
        {
            // GetType() passes the runtime type, so the marked properties of this bag are the ones
            // filled.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing needs to happen once all properties are set.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
