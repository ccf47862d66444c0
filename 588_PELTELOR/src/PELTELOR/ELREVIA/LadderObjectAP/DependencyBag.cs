/*
 * Collects the providers for every service the ladder object add-on uses in one object, and fills
 * them when it is constructed by asking the component model to inject its dependencies. Each
 * property carries an attribute that says how its value is requested. Most are shared
 * single-instance providers read through Value. Two are unshared providers whose Create is called
 * on each use, one holds the active profile, and one is an optional instance picked by identifier.
 * APEnvironment creates one bag lazily and reads every service through it.
 */
using System;

namespace PELTELOR.ELREVIA.LadderObjectAP
{
    using ElreVia.Core;
    using ElreVia.Core.ComponentModel;
    using ElreVia.Core.Components;
    using ElreVia.Core.LanguageModel;
    using ElreVia.Core.Objects;
    using ElreVia.LanguageModelUtilities;
    using ElreVia.PLCopenXML;
    using ElreVia.Refactoring;
    using ElreVia.Breakpoints;
    using PELTELOR.ELREVIA.LadderObject.Diff;
    using PELTELOR.ELREVIA.LadderObject.Analysis;
    using PELTELOR.ELREVIA.LadderObject.Modification;
    using ElreVia.Core.Online;
    using PELTELOR.ELREVIA.LadderObject;
    using PELTELOR.ELREVIA.LadderObject.Identification;
    using PELTELOR.ELREVIA.LadderObject.Serialization;
    using PELTELOR.ELREVIA.LadderObject.LanguageModel;
    using PELTELOR.ELREVIA.LadderObject.PlcOpenXml;

    using PELTELOR.ELREVIA.LadderObject.FindReplace;

    using ElreVia.Core.Messages;

    /// <summary>
    /// Built only through its constructor, and its properties have private setters, so outside this
    /// class only reflection-based injection can set them.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {

        public DependencyBag()
        {
            // Passes this instance and its runtime type to the component model singleton, which
            // fills the attributed properties below; before this call every provider property is
            // null.
            ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies((PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable)this, this.GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; this class does no further work once injection has
        /// finished.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ISerializationService> SerializationServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IIdentificationService> IdentificationServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelService> LanguageModelServiceProvider { get; private set; }

        /// <summary>
        /// Not shared, unlike most providers here: APEnvironment calls Create on this provider each
        /// time a comparer is asked for, instead of reading a Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IDataModelComparer> DataModelComparerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPLCopenXMLExportService> PlcOpenXmlExportServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPlcOpenXmlService> PlcOpenXmlServiceProvider { get; private set; }

        /// <summary>
        /// Holds the active profile information rather than a provider, and APEnvironment reads its
        /// Profile property on each access.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBPManager7> BPMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILadderObjectExternalServiceRegistry> LadderObjectExternalServiceRegistryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IFindReplaceService> FindReplaceServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDiffService> DiffServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IModificationService2> ModificationProvider { get; private set; }

        /// <summary>
        /// Also unshared, and read through CreateToolTipService, which calls Create on every call.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IToolTipService2> ToolTipServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

        /// <summary>
        /// Requested by a fixed identifier instead of by type, marked Optional and typed as Object,
        /// so code that uses it through APEnvironment gets an untyped value and has to cast it.
        /// </summary>
        [InjectSpecificInstance("{6551B71A-58E6-4E9F-8669-AB8D80CAB98A}", Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<Object> PlcOpenXmlBodyImporterLadder1Provider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<INormalizationDetectionService> NormalizationDetectionServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<INormalizationService> NormalizationServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider { get; private set; }
    }
}
