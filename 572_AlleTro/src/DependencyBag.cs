using PELTELOR.ElreVia.ScriptEngine;

namespace AlleTro
{
    /// <summary>
    /// Holder for host services; every property is filled by the component model when an instance
    /// is created, so create one only where that component model is running.
    /// </summary>
    class DependencyBag : PELTELOR.ElreVia.Core.ComponentModel.IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so all properties are set before the caller
            // gets the object; reading them in field initializers or before this call would see
            // null. Passing GetType() makes a subclass get its own attributed properties injected
            // too.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable Members

        /// <summary>
        /// Required by IDependencyInjectable; nothing has to happen after injection, so it is left
        /// empty.
        /// </summary>
        public void InjectionComplete() { }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.NWLObject.IOperand> OperandProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.NWLObject.INetwork> NetworkProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.NWLObject.IBoxTreeOperand> BoxTreeOperandProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.NWLObject.IBoxTreeBox2> BoxTreeBoxProvider { get; private set; }

        /// <summary>
        /// InjectSpecificInstance binds to the one implementation registered under this identifier
        /// rather than any implementation of the interface; the identifier must match the host's
        /// registration exactly.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{fc219efa-ad09-425e-9f61-dd7d291245d0}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLImportService> PLCopenXMLImportServiceProvider { get; private set; }

        /// <summary>
        /// Set to the host's active profile at creation; it is not refreshed afterwards.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectActiveProfile()]
        public PELTELOR.ElreVia.Core.Components.IProfileInformation ProfileInformation { get; private set; }

        /// <summary>
        /// Shared providers hand out the host's single shared instance, so state set on it is seen
        /// by every other user in the environment; the non-shared providers below create their own
        /// instances.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{2AF7707F-6167-4a76-A40E-430967BE0F18}", Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory> ExportImportMessageCategoryProvider { get; private set; }

        /// <summary>
        /// The input-output, input and output pin providers share the ICFCPin interface; only the
        /// identifier decides which pin kind is created, so swapping identifiers swaps pin kinds
        /// silently.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{1570565e-4cd5-490e-9211-f9985790d5db}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CFCObject.ICFCPin> CFCInOutPinProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{c994f6e0-311a-4a1c-bc38-75fe34892406}")] 
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CFCObject.ICFCPin> CFCInputPinProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage2> MessageStorageProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{5ae2e111-ecff-4a21-b647-2d4da63f8db7}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CFCObject.ICFCConnection> CFCConnectionProvider { get; private set; }

        /// <summary>
        /// The comment, input and box element providers all return ICFCElement; each identifier
        /// selects a different element kind.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{3487d131-7fd4-48ac-9e99-9e275c3b8ff8}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CFCObject.ICFCElement> CFCCommentElementProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{65582d84-cf18-4ca0-be59-bf5a3d00b8f8}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CFCObject.ICFCPin> CFCOutputPinProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{72f2b13f-5349-4a8a-bbe6-2bccf3f42179}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CFCObject.ICFCText> CFCTextProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{44080962-426f-4d1f-951a-fa5ada0a0550}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.ObjectCommands.INativeXmlExportService2> NativeXmlExportServiceProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{c8a8dddb-a7e9-45e9-8bbf-512970c98725}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.ObjectCommands.INativeXmlImportService2> NativeXmlImportServiceProvider { get; private set; }

        /// <summary>
        /// Wraps the host's main window, for use as the owner of dialogs shown by the plug-in.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectFrameForm()]
        public PELTELOR.ElreVia.Core.ComponentModel.IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.ScriptEngine.IScriptEngine> ScriptEngineProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{d51129f5-df27-4886-99d1-c564d2e2c1f6}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CFCObject.ICFCElement> CFCInputElementProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{f5becf35-b1f3-4274-b411-81d4b63a1516}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.CFCObject.ICFCElement> CFCBoxElementProvider { get; private set; }

        /// <summary>
        /// Any-instance injection yields every registered factory for this interface rather than
        /// one; the caller picks among them, for example by comparing with
        /// STImplementationObjectFactoryTypeInfo.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectAnyInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.IAnyInstanceProvider<PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory> AnyImplementationObjectFactoryProvider { get;  private set; }

        /// <summary>
        /// Optional, so this may stay null when no type with this identifier is registered; check
        /// it before use, unlike the required properties.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificTypeInformation("{cc393387-a21c-4f68-a3e3-84c36951965d}", Optional = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISpecificTypeInformation STImplementationObjectFactoryTypeInfo { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{ffbfa93a-b94d-45fc-a329-229860183b1d}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.GVLObject.IGVLObject> GVLObjectProvider { get; private set; }

        /// <summary>
        /// Both alarm providers expose the generic IObjectFactory; the identifier alone decides
        /// whether an alarm group or an alarm configuration factory is used.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{060f8799-f661-4043-8d59-fe05cd42ab6a}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> AlarmGroupObjectFactoryProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{9648a4d4-b4ea-4911-bf8b-cb330ffee21b}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectFactory> AlarmConfigurationObjectFactoryProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager13> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// A second archive writer bound to a different identifier than
        /// BinaryArchiveWriterProvider; the two share an interface but are distinct
        /// implementations, so they are not interchangeable.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{0ac4fa61-b0f0-45ad-ac61-149faa314427}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }

        /// <summary>
        /// Likewise a separate archive reader from BinaryArchiveReaderProvider, chosen by its own
        /// identifier.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{786c81e3-e4af-43b8-a8e3-c458229c1e85}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{6f9dac99-8de1-4efc-8465-68ac443b7d08}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.POUObject.IPOUObject> POUObjectProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IFolderObject> FolderObjectProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{3b83b776-fb25-43b8-99f2-3c507c9143fc}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.STObject.ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{a27d413d-c3a5-4a98-8cd6-cad2d059da44}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2> VisualizationAlgorithmHelperProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{4d21ce94-afa2-4089-9eeb-9ce07e70b889}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider> UnifiingHotkeysProviderProvider { get; private set; }

#if ALLETRO_VISU // IVisualElem15 (662, 164/666 being joined) is in no built project yet
        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{f86c2928-8614-4cca-824b-e819ac4d58c4}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IVisualElem15> GenericVisualElemProvider { get; private set; }
#endif

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine5> EngineProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSpecificInstance("{464ca9fa-12ab-4a3d-8a6d-e610f055506b}")]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectProperty> AutoGenPropertyProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Multiple-instances injection gathers all registered script drivers for projects, so the
        /// result may hold zero, one or several entries.
        /// </summary>
        [PELTELOR.ElreVia.Core.ComponentModel.InjectMultipleInstances(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedMultipleInstancesProvider<PELTELOR.ElreVia.ScriptEngine.IScriptDriverProjects> ScriptDriverProjectsProvider { get; private set; }

        [PELTELOR.ElreVia.Core.ComponentModel.InjectSingleInstance()]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLExportService> PLCopenXMLExportServiceProvider { get; private set; }


        #endregion
    }
}
