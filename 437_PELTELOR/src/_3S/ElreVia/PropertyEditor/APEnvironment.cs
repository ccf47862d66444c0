/*
 * Gives the property editor static access to the object manager, option storage, engine, language
 * model and localization managers, plus factories for IEC text editors and diff viewers. Every
 * member reads through one DependencyBag that is built lazily on first use, so nothing behind
 * these members is constructed until some member is touched.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.OnlineUI;
using _3S.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Breakpoints;

namespace _3S.ElreVia.PropertyEditor
{
    internal static class APEnvironment
    {
        public static IObjectManager ObjectMgr
            { get { return s_dependencyBag.Value.ObjectMgrProvider.Value; } }

        public static IOptionStorage OptionStorage
            { get { return s_dependencyBag.Value.OptionStorageProvider.Value; } }

        /// <summary>
        /// Unlike the properties, these members call Create on their provider instead of reading
        /// its Value.
        /// </summary>
        public static IIECEmbeddedDiffViewer CreateIECEmbeddedDiffViewer()
            { return s_dependencyBag.Value.IECEmbeddedDiffViewerProvider.Create(); }

        public static IIECTextEditor CreateIECTextEditor()
            { return s_dependencyBag.Value.IECTextEditorProvider.Create(); }

        public static IEngine Engine
            { get { return s_dependencyBag.Value.EngineProvider.Value; } }

        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
            { return s_dependencyBag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }

        public static IMultiEmbeddedDiffViewerHelper MultiEmbeddedDiffViewerHelper
            { get { return s_dependencyBag.Value.MultiEmbeddedDiffViewerHelperProvider.Value; } }

        public static ILanguageModelManager LanguageModelMgr
            { get { return s_dependencyBag.Value.LanguageModelMgrProvider.Value; } }

        public static ILocalizationManager LocalizationManagerOrNull
            { get { return s_dependencyBag.Value.LocalizationManagerProvider.Value; } }

        /// <summary>
        /// Lazy&lt;T&gt; with a factory delegate and the default mode builds the bag once in a
        /// thread-safe way. If the DependencyBag constructor throws, the exception is cached and
        /// every later access to any member rethrows it.
        /// </summary>
        private static Lazy<DependencyBag> s_dependencyBag = new Lazy<DependencyBag>(delegate { return new DependencyBag(); });
    }
}
