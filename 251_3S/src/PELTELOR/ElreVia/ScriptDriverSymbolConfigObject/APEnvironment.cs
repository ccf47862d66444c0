/*
 * Exposes shared platform services to the symbol configuration script code through a lazily built
 * bag, and uses them to add a new symbol configuration object under an application script object.
 * The bag's provider properties are filled by the component model's dependency injection the first
 * time any APEnvironment property is read. create_symbol_config takes the first registered factory
 * for ISymbolConfigObject and checks that the application accepts it as a child. It then asks for
 * a unique name, creates the object and sets three settings on it before adding it, and returns
 * the added object wrapped as a script object.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject {
    internal static class APEnvironment {
        /// <summary>
        /// The bag, and so the injection, is built only on the first access to any property below,
        /// and only once.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Each property reads the shared provider's Value on every call rather than keeping its
        /// own reference.
        /// </summary>
        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ILanguageModelUtilities LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        public static IScriptDriverProjects ScriptDriverProjects => s_bag.Value.ScriptDriverProjectsProvider.Value;
    }

    internal class DependencyBag : IDependencyInjectable {
        public DependencyBag() {
            // Fills every property marked InjectSingleInstance on this instance, so the providers
            // are set once the constructor returns; InjectionComplete has no further work to do.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete() {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IScriptDriverProjects> ScriptDriverProjectsProvider { get; private set; }
    }

    internal class ScriptApplicationSymbolConfigExtension : IScriptApplicationSymbolConfigExtension {
        private readonly IScriptObject _baseObject;

        public ScriptApplicationSymbolConfigExtension(IScriptObject baseObject) {
            _baseObject = baseObject;
        }

        /// <summary>
        /// The three arguments are written onto the new object before it is added, so it enters the
        /// project already configured.
        /// </summary>
        public IExtendedObject<IScriptObject> create_symbol_config(bool export_comments_to_xml, bool support_opc_ua, Guid client_side_layout_calculator) {
            IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(typeof(ISymbolConfigObject));
            // A null or empty factory array means no symbol configuration type is registered, so
            // nothing can be created.
            if (factories == null || factories.Length == 0) {
                throw new InvalidOperationException(Strings.NoSymbolConfigObjectFactoryFoundInTheCurrentInstallation);
            }

            // When several factories are registered, only the first one is used.
            IObjectFactory factory = factories[0];
            IMetaObject metaApp = APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, _baseObject.guid);
            // The application is read fresh from the object manager so the acceptance check uses
            // its current stored object.
            if (!factory.AcceptsParentObject(metaApp.Object)) {
                throw new InvalidOperationException(Strings.ParentObjectDoesNotAcceptSymbolConfigObject);
            }

            // Name fallback order: the factory's base name, then its display name, then the
            // literal "Symbols".
            string objectName = factory.ObjectBaseName ?? factory.Name ?? "Symbols";
            Guid objectGuid = Guid.Empty;
            // The object manager derives the name from objectName, scoped by the factory
            // namespace, under the application's object.
            string uniqueName = APEnvironment.ObjectMgr.GetUniqueName(
                _baseObject.handle, metaApp.ObjectGuid, factory.Namespace, objectName, out objectGuid
            );

            IObject newSymbolConfig = factory.Create(null);
            (newSymbolConfig as ISymbolConfigObject11).ExportCommentsInXML = export_comments_to_xml;
            (newSymbolConfig as ISymbolConfigObject11).SupportOPCUA = support_opc_ua;
            (newSymbolConfig as ISymbolConfigObject11).ClientSideLayoutCalculator = client_side_layout_calculator;

            // The object is added under the application with a fresh GUID, and the GUID the add
            // returns is what gets wrapped for the script.
            Guid resultGuid = APEnvironment.ObjectMgr.AddObject(_baseObject.handle, _baseObject.guid, Guid.NewGuid(), newSymbolConfig, uniqueName, -1);
            return APEnvironment.ScriptDriverProjects.CreateScriptObject(_baseObject.project, resultGuid);
        }
    }
}
