/*
 * Gives the assembly static access to a set of injected services. On first access to any member,
 * one DependencyBag is built through a Lazy, and its constructor has the component model inject
 * the providers. Each property then returns its provider's Value, while
 * CreateSTImplementationObject goes through its provider's Create. Callers need no setup or call
 * order because the bag is created on demand.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.NWLObject
{
    #region APEnvironment
    internal static partial class APEnvironment
    {
        /// <summary>
        /// Lazy in its default mode lets only one thread run the factory, so every caller shares
        /// one bag. If the DependencyBag constructor throws, Lazy caches that exception and every
        /// later access to any member here rethrows it.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IMessageServiceWithKeys MessageService
        {
            get { return APEnvironment.s_bag.Value.MessageServiceProvider.Value; }
        }
        
		public static IObjectManager6 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
        
        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager16 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        public static ICrossReferenceService2 CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        /// <summary>
        /// Its provider is the one injected with Optional = true, unlike the other providers in
        /// DependencyBag.
        /// </summary>
        public static PELTELOR.ElreVia.ProjectLocalization.ILocalizationManager LocalizationManagerOrNull
        {
            get { return s_bag.Value.LocalizationManagerProvider.Value; }
        }

        /// <summary>
        /// Unlike the properties, this calls Create on a non-shared ISingleInstanceProvider instead
        /// of reading a Value.
        /// </summary>
        public static ISTImplementationObject CreateSTImplementationObject()
        {
            return s_bag.Value.STImplementationObjectProvider.Create();
        }
     }
    #endregion
}
