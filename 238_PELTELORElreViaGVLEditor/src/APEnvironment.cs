/*
 * Gives the GVL editor code static access to platform services. Every member reads a provider from
 * one lazily built DependencyBag, which the component model fills by injection. Properties return
 * the provider's Value, while the Create and TryCreate methods call the provider's Create on each
 * call.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.IECTextEditor;
using System.Collections.Generic;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.GVLEditor
{
    static class APEnvironment
    {
        /// <summary>
        /// Resolved through the bag on every access rather than cached here, so the provider
        /// decides which instance comes back.
        /// </summary>
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        /// <summary>
        /// Uses the provider's Create on each call instead of a shared Value, because this editor
        /// provider is not marked Shared in DependencyBag.
        /// </summary>
        public static ISwitchableDeclarationEditor CreateSwitchableDeclarationEditor() { return s_bag.Value.SwitchableDeclarationEditorProvider.Create(); }

        public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

        public static ILanguageModelUtilities2 LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }

        public static IMethodImplementationService MethodImplementationService { get { return s_bag.Value.MethodImplementationServiceProvider.Value; } }

        public static IIECEmbeddedDiffViewer CreateIECEmbeddedDiffViewer() { return s_bag.Value.IECEmbeddedDiffViewerProvider.Create(); }

        public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }

        /// <summary>
        /// Its provider is injected as Optional, so callers should not count on an implementation
        /// being present.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }

        public static IDiffGenericViewer CreateGenericDiffView() { return s_bag.Value.GenericDiffViewProvider.Create(); }

        public static ILanguageModelManager25 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        public static ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }

        public static IEnumerable<IGeneratedObjectProtector> GeneratedObjectProtectors { get { return s_bag.Value.GeneratedObjectProtectorsProvider.Value; } }

        /// <summary>
        /// The localization manager provider is Optional as well, so callers should handle the case
        /// where none is available.
        /// </summary>
        public static ILocalizationManager LocalizationManagerOrNull { get { return s_bag.Value.LocalizationManagerProvider.Value; } }

        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
        public static IVarPersistentValueStorage5 VarPersistentValueStorageOrNull { get { return s_bag.Value.VarPersistentValueStorageProvider.Value; } }
        public static IObjectManagerUtilities3 ObjectManagerUtiltities { get { return s_bag.Value.ObjectManagerUtiltitiesProvider.Value; } }
        
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the bag once, on first use of any member, even
        /// when several threads race. Injection therefore runs no earlier than that first access.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
