/*
 * Gives the unit conversion editor one static place to reach the host's services and object
 * factories. Every member reads through the same lazily built DependencyBag, so the first call to
 * any of them builds the bag and triggers its injection. Members shaped as properties return the
 * Value of a shared provider. Members named Create call the provider's Create method again on
 * every call, so callers that need to reuse an object must keep the returned reference themselves.
 * No call order is required: any member may be the first one used.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.UnitConversionObject;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UnitConversionEditor{
    // UnitConversionEditor specific wrapper class for provider/dependency injection resolution.
    internal static class APEnvironment    {
        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory uses the thread-safe ExecutionAndPublication
        /// mode, so if two threads make the first call at the same time only one DependencyBag is
        /// built and both get that same bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag> ( () => new DependencyBag () );

        #region injected services

        public static IMessageServiceWithKeys MessageService {
            get {
                // Reads the Value of a provider marked Shared in the bag, unlike the Create-style
                // members further down, which ask their provider each time they are called.
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        public static IEngine Engine {
            get {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static ILanguageModelManager22 LanguageModelMgr {
            get {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        public static IObjectManager ObjectMgr {
            get {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        #endregion injected services


        #region resolved dependencies

        #region provided by single instance serivces in InputAssistantController

        // creates a new instance of the Variables input assistant category
        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory () {
            // Like every Create-style member, this goes through the provider's Create and keeps
            // nothing in this class, so two calls are not assumed to give back the same object.
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create ();
        }

        // creates a new instance of the 'Available languages in project' input assistant category
        public static IInputAssistantCategory CreateAvailableLanguagesInProjectInputAssistantCategory () {
            return s_bag.Value.AvailableLanguagesInProjectInputAssistantCategoryProvider.Create ();
        }

        // creates a new instance of the 'Available languages in libraries' input assistant category
        public static IInputAssistantCategory CreateAvailableLanguagesInLibrariesInputAssistantCategory () {
            return s_bag.Value.AvailableLanguagesInLibrariesInputAssistantCategoryProvider.Create ();
        }

        #endregion provided by single instance serivces in InputAssistantController


        #region provided by single instance services SingleLineIECTextEditor

        public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor () {
            return s_bag.Value.SingleLineIECTextEditorProvider.Create ();
        }

        public static IInputAssistantService CreateInputAssistantService () {
            return s_bag.Value.InputAssistantServiceProvider.Create ();
        }

        public static IIntelliSenseBuilder CreateIntelliSenseBuilder () {
            return s_bag.Value.IntelliSenseBuilderProvider.Create ();
        }
        #endregion provided by single instance services SingleLineIECTextEditor

        #region provided by single instance services UnitConversionObject

        public static IUnitConversionBase CreateUnitConversionBaseObjects() {
            // Comes from the non-shared UnitConversionBaseObjectsProvider. Which concrete
            // conversion type is built depends on whatever implementation the component model
            // injected.
            return s_bag.Value.UnitConversionBaseObjectsProvider.Create();
        }
        

        public static IUnitConversionSourcePosition2 CreateUnitConversionPosition()
        {
            return s_bag.Value.UnitConversionPositionProvider.Create();
        }

        public static ISwitchableTypeEntry CreateSwitchableTypeBaseObject()
        {
            return s_bag.Value.SwitchableTypeBaseObjectProvider.Create();
        }

        #endregion provided by single instance services UnitConversionObject


        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }
        
        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }

        /// <summary>
        /// Whatever the provider's Create returns is handed straight back. This class does not
        /// cache it, so code that must record into one undo history has to hold on to the result.
        /// </summary>
        public static IUndoManager CreateUndoMgr()
        {
            return s_bag.Value.UndoMgrProvider.Create();
        }

        /// <summary>
        /// Creates the conversion type factories.
        /// </summary>
        public static IEnumerable<IConversionTypeFactory> CreateConversionTypeFactories()
        {
            // Backed by a multiple-instances provider that is marked Optional in the bag.
            // Extensions may supply several factories or none, and callers iterate whatever
            // sequence Create yields.
            return s_bag.Value.ConversionTypeFactoriesProvider.Create();
        }

        public static IRefactoringService RefactoringService
        {
            get
            {
                // This is the one shared service placed outside the "injected services" region.
                // Like the services in that region, it is read through Value rather than Create.
                return s_bag.Value.RefactoringServiceProvider.Value;
            }
        }

        public static IDiffGenericViewer CreateGenericDiffView()
        {
            // This member and the two after it give out the generic diff viewer, the modifications
            // table and the comparison service. Each comes from its own non-shared provider.
            return s_bag.Value.GenericDiffViewProvider.Create();
        }

        public static IDiffGenericModificationsTable CreateDiffModificationsTable()
        {
            return s_bag.Value.DiffModificationsTableProvider.Create();
        }

        public static IDiffGenericComparisonService CreateDiffGenericService()
        {
            return s_bag.Value.DiffGenericServiceProvider.Create();
        }

        #endregion resolved dependencies
    }

} // namespace PELTELOR.ElreVia.UnitConversionEditor
