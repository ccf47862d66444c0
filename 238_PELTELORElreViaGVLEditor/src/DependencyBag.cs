/*
 * Holds the service providers the GVL editor needs, filled by the component model through
 * attribute-based injection when the bag is constructed. Properties marked Shared get shared
 * providers that are read through Value. Those without Shared get providers that are used through
 * Create, and four properties are marked Optional. APEnvironment creates one bag lazily and reads
 * every service through it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.GVLEditor
{
    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection happens inside the constructor, passing the runtime type so that the
        /// attributed properties below are found and set.
        /// </summary>
        public DependencyBag() { Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType()); }

        // do not remove! - internal use
        public void InjectionComplete() { }

        /// <summary>
        /// Not Shared, so APEnvironment calls Create on it rather than reading a Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISwitchableDeclarationEditor> SwitchableDeclarationEditorProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMethodImplementationService> MethodImplementationServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IIECEmbeddedDiffViewer> IECEmbeddedDiffViewerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        /// <summary>
        /// Optional, and APEnvironment exposes it through
        /// TryCreateGenericInterfaceExtensionProviderImpl.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager25> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// The only multiple-instance injection: it yields the registered IGeneratedObjectProtector
        /// implementations as an enumerable. Because it is Optional, callers should not assume any
        /// exist.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Optional, and reached through APEnvironment.VarPersistentValueStorageOrNull.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IVarPersistentValueStorage5> VarPersistentValueStorageProvider { get; private set; }

        [InjectSingleInstance(Shared =true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectManagerUtiltitiesProvider { get; private set; }
    }
}
