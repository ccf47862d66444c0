/*
 * Holds the providers from which APEnvironment reads its services. The constructor hands the new
 * instance and its runtime type to the component model's injector, which fills each property
 * marked InjectSingleInstance. Because the setters are private, code outside this class cannot
 * assign these properties directly. Most properties are shared providers whose Value APEnvironment
 * returns, while the ISTImplementationObject provider is not shared and is used through Create.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.NWLObject
{
    internal partial class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the properties are already set by the time
            // the Lazy in APEnvironment hands out the bag.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// IDependencyInjectable requires this callback, and no work follows injection here.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #region Dependencies

        /// <summary>
        /// Shared = true goes with the ISharedSingleInstanceProvider type, and APEnvironment reads
        /// every provider declared this way through its Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// This one has no Shared flag and is typed as a plain ISingleInstanceProvider, so
        /// APEnvironment calls Create on it rather than reading a Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider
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

         [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager16> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Optional = true makes this the only dependency marked optional, and APEnvironment
        /// exposes it as LocalizationManagerOrNull.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectLocalization.ILocalizationManager> LocalizationManagerProvider
        {
            get;
            private set;
        }

        #endregion Dependencies
        
    }
}
