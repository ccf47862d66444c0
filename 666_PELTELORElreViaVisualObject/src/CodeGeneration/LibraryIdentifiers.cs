/*
 * Read-only string properties through which generation code obtains library identifiers instead of
 * writing literal text; each implementer supplies the strings. ILibraryIdentifiers is the root.
 * Besides its own names, it returns grouped sets for alarm tables, tables, element info,
 * animation, interface ids and interfaces, plus further sets with types declared elsewhere.
 * Nothing here fixes the values, so two implementations may return different text for the same
 * property.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  /// <summary>
  /// Reached through ILibraryIdentifiers.AlarmTableIdentifiers.
  /// </summary>
  public interface ILibraryAlarmTableIdentifiers
  {
    string VisuFbElemAlarmTabularElement { get; }
    string VisuStructAlarmTableElementCallParam3 { get; }
    string Alarm { get; }
    string IGeneratedCodeCallback { get; }
    /// <summary>
    /// The two stub names with numeric suffixes are separate properties, so each may map to its own
    /// text.
    /// </summary>
    string IAlarmMetaObjectStub3 { get; }
    string IAlarmMetaObjectStub5 { get; }
    string VisuFbAlarmMetaObjectStub { get; }
    string VisuFctSetFontInformation { get; }
    string VisuFctGetStringApproxMeasurer { get; }
    string VisuFctGetAlarmStorageErrorCode { get; }
    string IAlarmClass { get; }
    string _ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_ { get; }
    string ValueTypeBundle { get; }
    string VisuFbServiceAlarmMetaObjectStub { get; }
    string VisuFbAlarmTableGeneratedCodeCallbackServiceBased { get; }
    string VisuFbAlarmBannerGeneratedCodeCallbackServiceBased { get; }
    string VisuStructAlarmClassDescription { get; }
    string VisuStructAlarmGroupDescription { get; }
    string VisuStructAlarmDescription { get; }
  }

  /// <summary>
  /// Reached through ILibraryIdentifiers.AnimationIdentifiers.
  /// </summary>
  public interface ILibraryAnimationFbIdentifiers
  {
    string VisuFbAnalyzeColorVars { get; }
    string VisuFbAnalyzeTextPropertyVars { get; }
    string VisuFbAnalyzeLookVars { get; }
    string VisuFbAnalyzeStateVars { get; }
    string VisuFbAnalyzeTextVars { get; }
  }

  /// <summary>
  /// Reached through ILibraryIdentifiers.ElementInfoIdentifiers.
  /// </summary>
  public interface ILibraryElementInfoIdentifiers
  {
    string MaxSubElemCount { get; }
    string SetFramePath { get; }
    string DataServerConfiguration { get; }
    string DataSourcesConfiguration { get; }
    string VisuVisibility { get; }
    string AssignInitValues { get; }
    string MouseDownHandlingInfo { get; }
    string GetDialogMemorySize { get; }
    string IsDialogOpaque { get; }
    string DialogStructDefaultInit { get; }
    string ResultServiceUnknown { get; }
    string ResultServiceParam { get; }
    string ResultOk { get; }
    string NestedEditElement { get; }
    string SetDialogFlags { get; }
    string SetDialogInterfaceValues { get; }
    string GetVisuSizeAlgorithmVersion { get; }
    string GetClientObjectInfo { get; }
    string SetClientObjectClientSpecificData { get; }
    string FrameForwardInputsToReference { get; }
  }

  /// <summary>
  /// The root set. The eleven properties at its end return further identifier interfaces rather
  /// than strings, so a caller goes through one of them to reach grouped names.
  /// </summary>
  public interface ILibraryIdentifiers
  {
    string LinearMemManInitForOnlineChange { get; }
    string VisuStructClientData { get; }
    /// <summary>
    /// Shares its name with ILibraryAnimationFbIdentifiers.VisuFbAnalyzeTextVars. The two are
    /// independent properties, and nothing here makes them return the same text.
    /// </summary>
    string VisuFbAnalyzeTextVars { get; }
    string VisuStructPoint { get; }
    string VisuStructBackgroundAndStaticElementDrawing { get; }
    string Visu_FctCallFrameSetPathElementInfo { get; }
    string Visu_FctGetVisuType { get; }
    string Visu_FbComplexElementCallBase { get; }
    string VisuStructFont { get; }
    string VisuManagerInst { get; }
    string VisuEnumCursor { get; }
    string Visu_StructElementInfo { get; }
    string VisuStructSimpleRectangle { get; }
    string VisuFbCommandBuffer { get; }
    string VisuGlobalDynamicTextTranslator { get; }
    string LinearMemoryManager { get; }
    string Visu_FbSettingsMgr_Base { get; }
    string VisuStructEvent { get; }
    string VisuStructColors { get; }
    string VisuStructElementLook { get; }
    string VisuEnumHorizontalAlignment { get; }
    string VisuEnumVerticalAlignment { get; }
    string AddtionalClientDataManagerInst { get; }
    string MemoryManagerItf { get; }
    string MemoryManagerInst { get; }
    string Visu_FctGetMaximalElementsInList { get; }
    string Visu_FctGetMaximalElements { get; }
    string Visu_FctInvalidateAll { get; }
    string Visu_HandleOnlineChangeForClients { get; }
    string Visu_FctAssignElemNumbers { get; }
    string Visu_FctDeriveMaximalElementCountInAllVisus { get; }
    string Visu_Dbf_Fixed { get; }
    string Visu_Dbf_NoBgColor { get; }
    string Visu_FctHandleVisuBackground { get; }
    string Visu_FctDrawBackgroundAndStaticElements { get; }
    string Visu_FctDrawBackgroundAndStaticElements2 { get; }
    string Visu_Vf_SetFullRepaint { get; }
    /// <summary>
    /// Null is a string property like the rest, not a null reference; callers get whatever text the
    /// implementation returns.
    /// </summary>
    string Null { get; }
    string VisuSettingsItf { get; }
    string Visu_Complex_Init { get; }
    string Visu_Complex_Update { get; }
    string Visu_Resources { get; }
    string Visu_OtherComponents { get; }
    string Visu_FctResourcesExitHelp { get; }
    string VisuStructDynamicTexts { get; }
    string Visu_FctForwardElementInfoCall { get; }
    string Visu_Prg { get; }
    string Visu_FctActivateDataServerVar { get; }
    string Visu_FctActivateDataSourcesVar { get; }
    string Visu_DialogResult { get; }
    string DynamicTextTranslatorInstDecl { get; }
    string DynamicTextTranslatorInstRef { get; }
    string Visu_TypeString { get; }
    string Visu_EnumPaintFlags { get; }
    string DefaultKeyhandlerItf { get; }
    string InitOnStartupInstance { get; }
    string ICallOnInitialize { get; }
    string Visu_FctBuildMouseEventOnElem { get; }
    string StandardConcat { get; }
    string StandardLen { get; }
    string VisuFctGetTypeSize { get; }
    string VisuEnum_StyleEntryType { get; }
    string VisuStruct_StyleEntry { get; }
    string VisualizationStyle { get; }
    string VisuFctCalculateSurroundingSimpleRectOfElemArray { get; }
    string VisuStructArrayAddresses { get; }
    string VisuStructTwoDimensionalArrayElementCallParam { get; }
    string VisuFbAnalyzeTwoDimensionalArray { get; }
    string VisuEnumArrayType { get; }
    string TouchHandlingFlag { get; }
    string Visu_OnlinechangeNotify { get; }
    string Visu_SetCodegenFeatureSupport { get; }
    string Visu_PRG_bFirstCall { get; }
    string VisuFbNamespaceTable { get; }
    string VisuStructNamespace { get; }
    string VisuStructNamespaceProjectIdent { get; }
    string VisuStructLibInfo { get; }
    string VisuStructLibHierarchy { get; }
    string VisuStructLibReference { get; }
    string VisuFbLibHierarchy { get; }
    string StuConcat { get; }
    IVisuClientObjectManagerIdentifiers VisuClientObjectManagerIdentifiers { get; }
    IVisuClientObjectIdentifiers VisuClientObjectIdentifiers { get; }
    IVisuClientAnimationIdentifiers VisuClientAnimationIdentifiers { get; }
    ILibraryTraceIdentifiers TraceIdentifiers { get; }
    ILibraryTableIdentifiers TableIdentifiers { get; }
    ILibraryAlarmTableIdentifiers AlarmTableIdentifiers { get; }
    ILibraryElementInfoIdentifiers ElementInfoIdentifiers { get; }
    ILibraryVersionVariables VersionIdentifiers { get; }
    ILibraryAnimationFbIdentifiers AnimationIdentifiers { get; }
    ILibraryInterfaceIds InterfaceIds { get; }
    ILibraryInterfaces Interfaces { get; }
  }

  public interface ILibraryInterfaceIds
  {
    string Visualization { get; }
    string VisualElement { get; }
    string VisualizationDialog { get; }
  }

  public interface ILibraryInterfaces
  {
    string IVisualization { get; }
    string IVisualElement { get; }
    string IVisualizationDialog { get; }
    string IDialogManager { get; }
    string IVisuTextTranslator { get; }
    string IComplexElementCall { get; }
    string IProvidesTabOrder { get; }
    string IProvidesContainerSize { get; }
    string IProvidesElementName { get; }
    string IVisibilityInfo { get; }
    string IVisualisationCallerInfo { get; }
  }

  /// <summary>
  /// Only two names, reached through ILibraryIdentifiers.TableIdentifiers.
  /// </summary>
  public interface ILibraryTableIdentifiers
  {
    string VisuFbElemTable { get; }
    string VisuStructElementCallParam { get; }
  }
}
