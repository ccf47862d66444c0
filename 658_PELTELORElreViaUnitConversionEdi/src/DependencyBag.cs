/*
 * Holds the dependency providers that the editor asks for. Each one is an auto-property with a
 * private setter, filled by the component model's injection, which this class's constructor runs.
 * APEnvironment wraps the bag and exposes the providers as static members. Providers marked Shared
 * are ISharedSingleInstanceProvider and are read through Value. Plain InjectSingleInstance
 * providers are read through Create. The conversion type factories come from an optional
 * multiple-instances provider. The attributes on these properties control what gets injected, so
 * adding a dependency means adding a property here and a matching member in APEnvironment.
 */
using System.Diagnostics.CodeAnalysis;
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

namespace PELTELOR.ElreVia.UnitConversionEditor
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the providers are filled as soon as new
            // DependencyBag() returns. The bag's own runtime type is passed in so its attributed
            // properties are the injection targets.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Left empty because the bag holds nothing but the injected providers, so there is nothing
        /// to prepare afterwards.
        /// </summary>
        public void InjectionComplete() {}

        #region injected services

        /// <summary>
        /// Shared = true comes with the ISharedSingleInstanceProvider type. APEnvironment reads
        /// these through Value instead of calling Create.
        /// </summary>
        [InjectSingleInstance(
            Shared = true)]
        public ISharedSingleInstanceProvider<global::PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider
        {
            get;
            // The private setter keeps these properties writable only from within this class,
            // through the injection that the constructor starts. APEnvironment only reads them.
            private set;
        }

        [InjectSingleInstance(
            Shared = true)]
        public ISharedSingleInstanceProvider<global::PELTELOR.ElreVia.Core.IEngine> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(
            Shared = true)]
        public ISharedSingleInstanceProvider<global::PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22> LanguageModelMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(
            Shared = true)]
        public ISharedSingleInstanceProvider<global::PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(
            Shared = true)]
        public ISharedSingleInstanceProvider<global::PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider
        {
            get;
            private set;
        }

        #endregion injected services


        #region dependency targets

        #region provided by single instance serivces in InputAssistantController

        // creates a new instance of the Variables input assistant category
        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider {
            // Plain InjectSingleInstance providers like this one are reached through
            // APEnvironment's Create-style methods, which call Create on every use.
            get;
            private set;
        }

        // creates a new instance of the 'Available languages in project' input assistant category
        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableLanguagesInProjectInputAssistantCategoryProvider {
            get;
            private set;
        }

        // creates a new instance of the 'Available languages in libraries' input assistant category
        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IInputAssistantCategory> AvailableLanguagesInLibrariesInputAssistantCategoryProvider {
            get;
            private set;
        }

        #endregion provided by single instance serivces in InputAssistantController


        #region provided by single instance serivces SingleLineIECTextEditor

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<ISingleLineIECTextEditor> SingleLineIECTextEditorProvider {
            get;
            private set;
        }

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider {
            get;
            private set;
        }

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider {
            get;
            private set;
        }

        #endregion provided by single instance services SingleLineIECTextEditor



        #region provided by single instance services UnitConversionObject

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IUnitConversionBase> UnitConversionBaseObjectsProvider {
            // The type of the property decides what gets injected. Renaming the property needs a
            // matching change to the s_bag.Value member that APEnvironment reads.
            get;
            private set;
        }

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IUnitConversionSourcePosition2> UnitConversionPositionProvider {
            get;
            private set;
        }

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<ISwitchableTypeEntry> SwitchableTypeBaseObjectProvider {
            get;
            private set;
        }
        #endregion provided by single instance services UnitConversionObject

        #region provided by single instance services Core.Objects

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance
        ]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider
        {
            // APEnvironment.CreateUndoMgr reads this provider. The undo actions in this editor
            // implement IUndoableAction, the type of action this manager takes.
            get;
            private set;
        }
        
        #endregion provided by single instance services Core.Objects

        /// <summary>
        /// A DependencyProvider which allows external extensions of the
        /// unit conversion editor to provide conversion type factories.
        /// </summary>
        [InjectMultipleInstances(
            Optional = true)]
        public IMultipleInstancesProvider<IConversionTypeFactory> ConversionTypeFactoriesProvider
        {
            // Optional = true lets the bag build even when no extension supplies a factory.
            get;
            private set;
        }

        [InjectSingleInstance(
            Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider
        {
            // Marked shared like the services at the top, but declared among the dependency
            // targets. APEnvironment exposes it as the RefactoringService property.
            get;
            private set;
        }


        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider
        {
            // These three diff providers use the short attribute form with no options. Like the
            // other non-shared ones, they are read through Create.
            get; private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider
        {
            get; private set;
        }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffGenericComparisonService> DiffGenericServiceProvider
        {
            get; private set;
        }
        #endregion dependency targets
    }
}
