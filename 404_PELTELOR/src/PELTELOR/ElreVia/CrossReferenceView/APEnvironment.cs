/*
 * Gives the cross reference view static access to its services through one lazily built
 * DependencyBag. Each property reads s_bag.Value and then the matching provider's Value. Each
 * Create method instead calls the matching provider's Create on every call rather than reading a
 * held Value. No member does work of its own, so call order does not matter, and the first access
 * of any member builds the bag.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    /// <summary>
    /// Provides access to a subset of various services and other objects.
    /// </summary>
    internal static class APEnvironment
    {
        // Do not construct anything in the static constructor.

        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOnlineUIServices OnlineUIMgr => s_bag.Value.OnlineUIMgrProvider.Value;

        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static ICrossReferenceService3 CrossReferenceService => s_bag.Value.CrossReferenceServiceProvider.Value;

        /// <summary>
        /// This goes through the provider's Create on every call and does not read a shared Value,
        /// as does every other Create method in this class.
        /// </summary>
        public static IPrintEngine CreatePrintEngine() => s_bag.Value.PrintEngineProvider.Create();

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        /// <summary>
        /// The up-to-date tests and IntellisenseHelper query this manager for precompile state,
        /// application GUIDs and precompile contexts.
        /// </summary>
        public static ILanguageModelManager24 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

        public static ILanguageModelUtilities LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        public static IInputAssistantService2 CreateInputAssistantService() => s_bag.Value.InputAssistantServiceProvider.Create();

        public static IInputAssistantCategory CreateWatchVariablesInputAssistantCategory() => s_bag.Value.WatchVariablesInputAssistantCategoryProvider.Create();

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners => s_bag.Value.HiddenObjectAdornersProvider.Value;

        public static IVariablesInputAssistantCategory2 CreateVariablesInputAssistantCategory() => s_bag.Value.VariablesInputAssistantCategoryProvider.Create();

        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory() => s_bag.Value.POUsInputAssistantCategoryProvider.Create();

        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory() => s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();

        public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory() => s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();

        public static IArchiveReader CreateBinaryArchiveReader() => s_bag.Value.BinaryArchiveReaderProvider.Create();

        public static IBrowserCommandHelper3 BrowserCommandHelper => s_bag.Value.BrowserCommandHelperProvider.Value;

        public static IPrecompileCrossReferenceService2 PrecompileCrossReferenceService => s_bag.Value.PrecompileCrossReferenceServiceProvider.Value;

        /// <summary>
        /// This can be null. The wrapper and up-to-date test classes in this namespace check it and
        /// fall back to PrecompileCrossReferenceService or to the default test when it is.
        /// </summary>
        public static IEarlyPreCompileCrossReferenceService EarlyPrecompileCrossReferenceServiceOrNull => s_bag.Value.EarlyPrecompileCrossReferenceServiceProvider.Value;

        public static IEnumerable<ICrossReferenceViewFilterProvider> Filter => s_bag.Value.FilterProvider.Value;

        public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor() => s_bag.Value.SingleLineIECTextEditorProvider.Create();

        public static IObjectManagerUtilities3 ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;

        public static IIntellisenseIconProvidingService CreateIntellisenseIconProvidingService() => s_bag.Value.IntellisenseIconProvidingServiceProvider.Create();

        /// <summary>
        /// Lazy with only a factory uses thread-safe execution-and-publication mode. The
        /// DependencyBag is therefore built exactly once, on the first read of any member, even
        /// when several threads reach it at the same time.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
