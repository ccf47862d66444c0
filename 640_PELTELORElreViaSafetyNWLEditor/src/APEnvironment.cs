/*
 * Gives the safety NWL editor static, lazily resolved access to host services and to factories for
 * editor and network elements. The resolving members of APEnvironment go through s_bag, a
 * Lazy<DependencyBag>, so the first such access anywhere builds the bag. DependencyBag's
 * constructor then asks ComponentModel.Singleton to fill its provider properties according to
 * their attributes. Properties backed by a Shared provider return that provider's Value. Create
 * and TryCreate methods call Create() on an id-bound provider. No call order is needed, because
 * whichever resolving member is used first triggers injection.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyChecker;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Static facade: every resolving member reads s_bag.Value, so one DependencyBag serves the
    /// whole process after the first access, and no member keeps its own copy of a service.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// The form is not stored here; each get asks FrameFormProxy again, so callers see whatever
        /// that proxy currently wraps.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get
            {
                
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        /// <summary>
        /// Shared services like this one come from ISharedSingleInstanceProvider.Value, matching
        /// the Shared = true flag on the property in DependencyBag; the getter adds no caching of
        /// its own.
        /// </summary>
        public static IEngine3 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static IObjectManager8 ObjectMgr
        {
            get
            {
                
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IOnlineManager OnlineMgr
        {
            get
            {
                
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        public static ILanguageModelManager19 LanguageModelMgr
        {
            get
            {
                
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static IMessageStorage2 MessageStorage
        {
            get
            {
                
                return s_bag.Value.MessageStorageProvider.Value;
            }
        }

        /// <summary>
        /// Unlike the shared properties, Create-style accessors call Create() on an
        /// ISingleInstanceProvider bound to a specific id in DependencyBag and return the result
        /// unchanged; whether a new object comes back each time is up to that provider.
        /// </summary>
        public static IUndoManager CreateUndoMgr()
        {
            var ret = s_bag.Value.UndoMgrProvider.Create();
            return ret;
        }

        public static IChangeForceValueService CreateChangeForceValueService()
        {
            var ret = s_bag.Value.ChangeForceValueServiceProvider.Create();
            return ret;
        }


        /// <summary>
        /// Writer and reader come from two separate providers with different ids, so obtaining one
        /// does not obtain or configure the other.
        /// </summary>
        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            var ret = s_bag.Value.BinaryArchiveWriterProvider.Create();
            return ret;
        }

        public static IArchiveReader CreateBinaryArchiveReader()
        {
            var ret = s_bag.Value.BinaryArchiveReaderProvider.Create();
            return ret;
        }

        public static ILibraryLoader10 LibraryLoader
        {
            get
            {
                return s_bag.Value.LibraryLoaderProvider.Value;
            }
        }

        public static ICheckerService SafetyCheckerService
        {
            get
            {
                return s_bag.Value.SafetyCheckerServiceProvider.Value;
            }
        }

        public static IOptionStorage OptionStorage
        {
            get
            {
                return s_bag.Value.OptionStorageProvider.Value;
            }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        /// <summary>
        /// Its provider is declared with Optional = true in DependencyBag; this method puts no
        /// check of its own around the Create() call.
        /// </summary>
        public static IAutoNameServiceProvider TryCreateAutoNameServiceProvider()
        {
            var ret = s_bag.Value.AutoNameServiceProviderProvider.Create();
            return ret;
        }

        public static IBookmarkManager BookmarkMgr
        {
            get
            {
                return s_bag.Value.BookmarkMgrProvider.Value;
            }
        }

        /// <summary>
        /// Backed by the second of the two Optional providers in DependencyBag, and handled the
        /// same way as TryCreateAutoNameServiceProvider.
        /// </summary>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            var ret = s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
            return ret;
        }

        /// <summary>
        /// The input assistant service and the category accessors after it each resolve a separate
        /// id-bound provider, so adding a category takes both a DependencyBag property and an
        /// accessor here.
        /// </summary>
        public static IInputAssistantService CreateInputAssistantService()
        {
            var ret = s_bag.Value.InputAssistantServiceProvider.Create();
            return ret;
        }

        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            var ret = s_bag.Value.POUsInputAssistantCategoryProvider.Create();
            return ret;
        }

        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            var ret = s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
            return ret;
        }

        public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
        {
            var ret = s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
            return ret;
        }

        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            var ret = s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
            return ret;
        }

        public static ILabelsInputAssistantCategory CreateLabelsInputAssistantCategory()
        {
            var ret = s_bag.Value.LabelsInputAssistantCategoryProvider.Create();
            return ret;
        }

        /// <summary>
        /// The single-line IEC editor and the IntelliSense builder follow the same pattern; the
        /// concrete type is chosen by the id on the DependencyBag property, not by this class.
        /// </summary>
        public static ISingleLineIECTextEditor2 CreateSingleLineIECTextEditor()
        {
            var ret = s_bag.Value.SingleLineIECTextEditorProvider.Create();
            return ret;
        }

        public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            var ret = s_bag.Value.IntelliSenseBuilderProvider.Create();
            return ret;
        }

        /// <summary>
        /// Factory for the safety NWL implementation object; like the other factories, it depends
        /// on injection having set SafetyNWLImplementationObjectProvider.
        /// </summary>
        public static ISafetyNWLImplementationObject CreateSafetyNWLImplementationObject()
        {
            var ret = s_bag.Value.SafetyNWLImplementationObjectProvider.Create();
            return ret;
        }

        /// <summary>
        /// The box tree factories from here on (operand, network, safety operand, assign, box,
        /// terminator, demux, parallel) each map to one id-bound provider property and share the
        /// same Create() pattern.
        /// </summary>
        public static IBoxTreeOperand CreateBoxTreeOperand()
        {
            var ret = s_bag.Value.BoxTreeOperandProvider.Create();
            return ret;
        }

        public static INetwork4 CreateNetwork()
        {
            var ret = s_bag.Value.NetworkProvider.Create();
            return ret;
        }

        public static ISafetyOperand CreateOperand()
        {
            var ret = s_bag.Value.OperandProvider.Create();
            return ret;
        }

        public static IBoxTreeAssign CreateBoxTreeAssign()
        {
            var ret = s_bag.Value.BoxTreeAssignProvider.Create();
            return ret;
        }

        public static IBoxTreeBox8 CreateBoxTreeBox()
        {
            var ret = s_bag.Value.BoxTreeBoxProvider.Create();
            return ret;
        }

        public static IBoxTreeTerminator CreateBoxTreeTerminator()
        {
            var ret = s_bag.Value.BoxTreeTerminatorProvider.Create();
            return ret;
        }

        public static IBoxTreeDemux CreateBoxTreeDemux()
        {
            var ret = s_bag.Value.BoxTreeDemuxProvider.Create();
            return ret;
        }

        public static IBoxTreeParallel CreateBoxTreeParallel()
        {
            var ret = s_bag.Value.BoxTreeParallelProvider.Create();
            return ret;
        }

        public static IILImplementationKeywordsInputAssistantCategory CreateILImplementationKeywordsInputAssistantCategory()
        {
            var ret = s_bag.Value.ILImplementationKeywordsInputAssistantCategoryProvider.Create();
            return ret;
        }

        /// <summary>
        /// The provider property is named TypeProviderProvider because every DependencyBag property
        /// is the accessor's subject plus "Provider".
        /// </summary>
        public static INWLTypeProvider CreateTypeProvider()
        {
            var ret = s_bag.Value.TypeProviderProvider.Create();
            return ret;
        }

        public static ISnippet6 CreateSnippetHelper()
        {
            var ret = s_bag.Value.SnippetHelperProvider.Create();
            return ret;
        }

        public static IILStatement CreateILStatement()
        {
            throw new NotImplementedException("IL in safety FBD");
        }

        public static ISTSnippet CreateSTSnippet()
        {
            throw new NotImplementedException("ST snippet in safety FBD");
        }

        /// <summary>
        /// The element explorer and the general NWL checker are also created per call through
        /// id-bound providers rather than read as shared values.
        /// </summary>
        public static INWLElementExplorer CreateElementExplorer()
        {
            var ret = s_bag.Value.ElementExplorerProvider.Create();
            return ret;
        }

        public static INWLChecker CreateGeneralNWLChecker()
        {
            var ret = s_bag.Value.GeneralNWLCheckerProvider.Create();
            return ret;
        }

        /// <summary>
        /// Read through a provider that is both id-bound and Shared, so the getter returns its
        /// Value on each access like the other service properties.
        /// </summary>
        public static ISafetyColorsProvider SafetyColors
        {
            get
            {
                return s_bag.Value.SafetyColorsProvider.Value;
            }
        }

        /// <summary>
        /// A Lazy&lt;T&gt; built with only a factory uses ExecutionAndPublication mode, so
        /// concurrent first accesses still construct one DependencyBag; if that constructor throws,
        /// Lazy caches the exception and rethrows it on every later access.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds one provider per service. The setters are private, so nothing outside this class
    /// assigns them directly; filling them is left to the injection call in the constructor.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so by the time s_bag.Value returns, every
        /// property has already been processed. Passing GetType() lets the injector read the
        /// attributes of the runtime type.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        { 
        }

        /// <summary>
        /// InjectSingleInstance with Shared = true gives no id, so the service is picked by
        /// interface type; it is exposed as ISharedSingleInstanceProvider and read through Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager19> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// InjectSpecificInstance names the implementation by a fixed id string; without Shared the
        /// property is an ISingleInstanceProvider, whose Create() APEnvironment calls.
        /// </summary>
        [InjectSpecificInstance("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}")]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

        [InjectSpecificInstance("{781B4FAF-2BE2-4496-806E-D41836C2828D}")]
        public ISingleInstanceProvider<IChangeForceValueService> ChangeForceValueServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader10> LibraryLoaderProvider { get; private set; }

        /// <summary>
        /// Combines a specific id with Shared = true, so this one is an
        /// ISharedSingleInstanceProvider read through Value rather than through Create().
        /// </summary>
        [InjectSpecificInstance("{360129DD-EB39-4aca-BFF4-EF13014A2909}", Shared = true)]
        public ISharedSingleInstanceProvider<ICheckerService> SafetyCheckerServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        /// <summary>
        /// Optional = true appears only here and on GenericInterfaceExtensionProviderImplProvider;
        /// the APEnvironment accessors for both carry a Try prefix.
        /// </summary>
        [InjectSpecificInstance("{7d4e44db-a645-453f-b444-6b8b29a12843}", Optional = true)]
        public ISingleInstanceProvider<IAutoNameServiceProvider> AutoNameServiceProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBookmarkManager> BookmarkMgrProvider { get; private set; }

        [InjectSpecificInstance("{bb638ad5-b61d-4e5e-af2a-c68e0100bfeb}", Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        /// <summary>
        /// Each input assistant category has its own id, so replacing one implementation means
        /// changing only its attribute here.
        /// </summary>
        [InjectSpecificInstance("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}")]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        [InjectSpecificInstance("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}")]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{B06828CD-F400-4f26-AB61-EE945B3E0264}")]
        public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}")]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{491054F1-852B-4fbe-B724-C1F05AE81B9E}")]
        public ISingleInstanceProvider<ILabelsInputAssistantCategory> LabelsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{CAA263F7-7301-49c4-8777-36D1300AFBB5}")]
        public ISingleInstanceProvider<ISingleLineIECTextEditor2> SingleLineIECTextEditorProvider { get; private set; }

        [InjectSpecificInstance("{DA319510-D724-48b0-8081-EEF7095DF53D}")]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

        [InjectSpecificInstance("{CF2CFCE8-D0F1-4ec1-8159-87ED6EC03282}")]
        public ISingleInstanceProvider<ISafetyNWLImplementationObject> SafetyNWLImplementationObjectProvider { get; private set; }

        [InjectSpecificInstance("{d21a3fc9-711a-4446-bc4f-afdb13d4d084}")]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{C40C8C53-D061-4611-B830-313A150F6368}")]
        public ISingleInstanceProvider<IBoxTreeOperand> BoxTreeOperandProvider { get; private set; }

        /// <summary>
        /// The network and operand providers, with the box tree node providers around them, back
        /// the factory methods that build NWL structures.
        /// </summary>
        [InjectSpecificInstance("{1049FE60-A863-49e9-BDB7-E395AF8B21EB}")]
        public ISingleInstanceProvider<INetwork4> NetworkProvider { get; private set; }

        [InjectSpecificInstance("{834C5BC2-815C-439b-9342-FBD54D781713}")]
        public ISingleInstanceProvider<ISafetyOperand> OperandProvider { get; private set; }

        [InjectSpecificInstance("{7EBC3E49-33CB-44ce-AC61-2A4680CEABDA}")]
        public ISingleInstanceProvider<IBoxTreeAssign> BoxTreeAssignProvider { get; private set; }

        [InjectSpecificInstance("{F0E5C6F3-BAA1-4953-9A4E-8EE17C5447F0}")]
        public ISingleInstanceProvider<IBoxTreeBox8> BoxTreeBoxProvider { get; private set; }

        [InjectSpecificInstance("{69A14E9C-15C4-46E2-A182-1B6AD82DE1C4}")]
        public ISingleInstanceProvider<IBoxTreeTerminator> BoxTreeTerminatorProvider { get; private set; }

        [InjectSpecificInstance("{BD8AF6F7-724B-40E6-8BDC-A80D572814C7}")]
        public ISingleInstanceProvider<IBoxTreeDemux> BoxTreeDemuxProvider { get; private set; }

        [InjectSpecificInstance("{16582EAE-F36F-43A1-B47D-D3277622AE65}")]
        public ISingleInstanceProvider<IBoxTreeParallel> BoxTreeParallelProvider { get; private set; }

        [InjectSpecificInstance("{471b4ecf-a3dc-4207-bdfb-164d67de8a3b}")]
        public ISingleInstanceProvider<IILImplementationKeywordsInputAssistantCategory> ILImplementationKeywordsInputAssistantCategoryProvider { get; private set; }

        [InjectSpecificInstance("{07B36CE4-E1F7-4887-BFF7-17805352BCE7}")]
        public ISingleInstanceProvider<INWLTypeProvider> TypeProviderProvider { get; private set; }

        [InjectSpecificInstance("{448C57CB-7B48-403D-B950-910D7A9740DE}")]
        public ISingleInstanceProvider<ISnippet6> SnippetHelperProvider { get; private set; }

        /// <summary>
        /// Archive writer and reader use distinct ids and plain, non-shared providers.
        /// </summary>
        [InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSpecificInstance("{21E6E786-B4B9-4959-9239-1B7FBB0297D9}")]
        public ISingleInstanceProvider<INWLElementExplorer> ElementExplorerProvider { get; private set; }

        [InjectSpecificInstance("{7B37A43D-95E4-4B29-B708-1D6F7C9FD4AB}")]
        public ISingleInstanceProvider<INWLChecker> GeneralNWLCheckerProvider { get; private set; }

        /// <summary>
        /// InjectFrameForm supplies a proxy rather than the form itself; APEnvironment.FrameForm
        /// reads through it on each access.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Like SafetyCheckerServiceProvider, this entry pairs a specific id with Shared, and it
        /// backs the SafetyColors property.
        /// </summary>
        [InjectSpecificInstance("{DE65D390-026E-4AC9-B88F-4FA3CE25114E}", Shared = true)]
        public ISharedSingleInstanceProvider<ISafetyColorsProvider> SafetyColorsProvider { get; private set; }
    }
}
