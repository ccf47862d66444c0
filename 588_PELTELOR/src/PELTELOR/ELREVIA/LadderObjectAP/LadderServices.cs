/*
 * Gives the rest of the add-on static access to its services. LadderServicesAP holds a replaceable
 * symbol information service. APEnvironment wraps one lazily built DependencyBag and exposes each
 * injected provider as a property or factory method, so no caller has to deal with injection.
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

    public static class LadderServicesAP
    {
        /// <summary>
        /// Starts with the language model SymbolInformationService and can be assigned another
        /// implementation. LadderObjectSystemInterface registers whatever value this holds when it
        /// runs, so the registry keeps that reference and later assignments do not reach it.
        /// </summary>
        public static ISymbolInformationService SymbolInformation { get; set; } = new PELTELOR.ELREVIA.LadderObjectAP.LanguageModel.SymbolInformationService();
    }





    internal static class APEnvironment
    {
        /// <summary>
        /// A Lazy built with a factory is thread-safe in execution-and-publication mode by default,
        /// so the bag and its injection run once, on the first property access from any thread; if
        /// the constructor throws, that exception is cached and rethrown on every later access.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Each accessor reads the provider's Value again on every call rather than storing it in a
        /// field here.
        /// </summary>
        public static ISerializationService SerializationService => s_bag.Value.SerializationServiceProvider.Value;

        public static IIdentificationService IdentificationService => s_bag.Value.IdentificationServiceProvider.Value;

        public static ILanguageModelService LanguageModelService => s_bag.Value.LanguageModelServiceProvider.Value;

        /// <summary>
        /// Calls Create on the unshared provider on every call, unlike the Value-based properties.
        /// </summary>
        public static IDataModelComparer CreateDataModelComparer() => s_bag.Value.DataModelComparerProvider.Create();

        public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static ILanguageModelManager21 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IPLCopenXMLExportService PlcOpenXmlExportService => s_bag.Value.PlcOpenXmlExportServiceProvider.Value;
        public static IPlcOpenXmlService PlcOpenXmlService => s_bag.Value.PlcOpenXmlServiceProvider.Value;

        /// <summary>
        /// Reads the injected profile information, not a provider.
        /// </summary>
        public static Profile Profile => s_bag.Value.ProfileInformation.Profile;

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        public static IBPManager7 BPMgr => s_bag.Value.BPMgrProvider.Value;

        public static ILadderObjectExternalServiceRegistry LadderObjectExternalServiceRegistry => s_bag.Value.LadderObjectExternalServiceRegistryProvider.Value;

        public static IFindReplaceService FindReplaceService { get => s_bag.Value.FindReplaceServiceProvider.Value; }

        public static IDiffService DiffService { get => s_bag.Value.DiffServiceProvider.Value; }

        public static IRefactoringService RefactoringService { get => s_bag.Value.RefactoringServiceProvider.Value; }

        public static IModificationService2 Modification => s_bag.Value.ModificationProvider.Value;

        public static IToolTipService2 CreateToolTipService() => s_bag.Value.ToolTipServiceProvider.Create();

        public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

        /// <summary>
        /// Passes the untyped Value through unchanged, and the caller is responsible for casting
        /// it.
        /// </summary>
        public static Object PlcOpenXmlBodyImporterLadder1OrNull => s_bag.Value.PlcOpenXmlBodyImporterLadder1Provider.Value;

        public static INormalizationDetectionService NormalizationDetectionService => s_bag.Value.NormalizationDetectionServiceProvider.Value;

        public static INormalizationService NormalizationService => s_bag.Value.NormalizationServiceProvider.Value;

        public static ElreVia.Core.Messages.IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static IOnlineManager3 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

    }
}
