
/*
 * Supplies fixed identifier text through the ILibraryIdentifiers interface, with every getter
 * returning a string literal and related names grouped into private nested classes that each
 * implement a narrower identifier interface. One instance of each nested class is built by the
 * field initializers when the outer object is created. The matching property hands that same
 * object back on every read. Most strings never vary; only four alarm-table getters pick their
 * text from CompilerVersions flags, and they do so on every read. Equality is by type alone, so
 * all instances compare equal and share one hash code.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Has no constructor and no state beyond the group fields further down. The class is internal
	/// but not sealed, so an instance of a derived type would also pass the type test in Equals.
	/// </summary>
	internal class PublishSymbolsLibraryIdentifiers : ILibraryIdentifiers
	{
		#region IVisuClientObjectManagerIdentifiers implementation

		private class VisuClientObjectManagerIdentifiersImpl : IVisuClientObjectManagerIdentifiers
		{
			public string VisuClientObjectMgr
			{
				get { return "VisuClientObjectMgr"; }
			}
			public string pIElemArray
			{
				get { return "pIElemArray"; }
			}
			public string nClientObjects
			{
				get { return "nClientObjects"; }
			}
			public string pClientObjectArray
			{
				get { return "pClientObjectArray"; }
			}
			public string pElementIndexOffsetArray
			{
				// The returned text is not the property name: asking for pElementIndexOffsetArray
				// yields padiElementIndexOffset. Renaming the property leaves the returned text
				// unchanged, and editing the literal leaves the property name unchanged.
				get { return "padiElementIndexOffset"; }
			}
		}

		#endregion IVisuClientObjectManagerIdentifiers implementation

		#region IVisuClientObjectIdentifiers implementation

		private class VisuClientObjectIdentifiersImpl : IVisuClientObjectIdentifiers
		{
			public string VisuClientObject
			{
				get { return "VisuClientObject"; }
			}
			public string pAnimation
			{
				// The text starts with an underscore that the property name lacks, so any
				// comparison against the result must include that underscore.
				get { return "_pAnimation"; }
			}
		}

		#endregion IVisuClientObjectIdentifiers implementation

		#region IVisuClientAnimationIdentifiers implementation

		private class VisuClientAnimationIdentifiersImpl : IVisuClientAnimationIdentifiers
		{
			public string VisuClientAnimationData
			{
				get { return "VisuClientAnimationData"; }
			}
			public string Duration
			{
				get { return "Duration"; }
			}
			public string BringToForeground
			{
				get { return "BringToForeground"; }
			}
		}

		#endregion IVisuClientAnimationIdentifiers implementation

		#region ILibraryTraceIdentifiers implementation

		/// <summary>
		/// Trace names come in two forms, bare names and names carrying a dotted VisuElemTrace
		/// qualifier, and the qualifier is written into each literal separately. Adding or removing
		/// it in one getter changes what every caller of that member receives, without touching its
		/// neighbours.
		/// </summary>
		private class TraceIdentifiersImpl : ILibraryTraceIdentifiers
		{
			/// <summary>
			/// The first five names, through VisuStructElementCallParamTrace2, are returned bare,
			/// without any qualifier.
			/// </summary>
			public string VisuFbElemTrace
			{
				get { return "VisuFbElemTrace"; }
			}
			public string VisuFbElemRuntimeTrace
			{
				get { return "VisuFbElemRuntimeTrace"; }
			}
			public string VisuStructTraceVarInfo
			{
				get { return "VisuStructTraceVarInfo"; }
			}
			public string VisuStructElementCallParamTrace
			{
				get { return "VisuStructElementCallParamTrace"; }
			}
			public string VisuStructElementCallParamTrace2
			{
				get { return "VisuStructElementCallParamTrace2"; }
			}
			public string ITraceMgrVariable
			{
				// From ITraceMgrVariable through VisuFbPlot each literal is qualified with
				// VisuElemTrace.
				get { return "VisuElemTrace.ITraceMgrVariable"; }
			}
			public string VisuFbTraceMgrVariable
			{
				get { return "VisuElemTrace.VisuFbTraceMgrVariable"; }
			}
			public string IGeneratedCodeCallback
			{
				// Same member name as AlarmTableIdentifiersImpl.IGeneratedCodeCallback, but here
				// the text is always VisuElemTrace.IGeneratedCodeCallback, with no version check.
				get { return "VisuElemTrace.IGeneratedCodeCallback"; }
			}
			public string IGeneratedCodeCallback3
			{
				get { return "VisuElemTrace.IGeneratedCodeCallback3"; }
			}
			public string IGeneratedCodeCallback6
			{
				get { return "VisuElemTrace.IGeneratedCodeCallback6"; }
			}
			public string VisuFbTraceMgrPacket
			{
				get { return "VisuElemTrace.VisuFbTraceMgrPacket"; }
			}
			public string VisuStructElementCallError
			{
				get { return "VisuElemTrace.VisuStructElementCallError"; }
			}
			public string ETriggerFlags
			{
				get { return "VisuElemTrace.ETriggerFlags"; }
			}
			public string EAddressFlags
			{
				get { return "VisuElemTrace.EAddressFlags"; }
			}
			public string VisuFbPlotAxis
			{
				get { return "VisuElemTrace.VisuFbPlotAxis"; }
			}
			public string VisuFbPlotDiagram
			{
				get { return "VisuElemTrace.VisuFbPlotDiagram"; }
			}
			public string VisuFbPlot
			{
				get { return "VisuElemTrace.VisuFbPlot"; }
			}
			public string VisuFbTraceGeneratedCodeCallbackLocal
			{
				// The four generated-code callback names, local and remote for both Visu and
				// Trend, are bare, unlike the IGeneratedCodeCallback interface names above, which
				// carry the qualifier.
				get { return "VisuFbTraceGeneratedCodeCallbackLocal"; }
			}
			public string VisuFbTraceGeneratedCodeCallbackRemote
			{
				get { return "VisuFbTraceGeneratedCodeCallbackRemote"; }
			}
			public string TrendFbTraceGeneratedCodeCallbackLocal
			{
				get { return "TrendFbTraceGeneratedCodeCallbackLocal"; }
			}
			public string TrendFbTraceGeneratedCodeCallbackRemote
			{
				get { return "TrendFbTraceGeneratedCodeCallbackRemote"; }
			}
			public string VisuFctGetStringApproxMeasurer
			{
				// Same member name as AlarmTableIdentifiersImpl.VisuFctGetStringApproxMeasurer,
				// but here the qualifier is always VisuElemTrace and no CompilerVersions flag is
				// consulted; the same holds for VisuFctSetFontInformation just below.
				get { return "VisuElemTrace.VisuFctGetStringApproxMeasurer"; }
			}
			public string VisuFctSetFontInformation
			{
				get { return "VisuElemTrace.VisuFctSetFontInformation"; }
			}
			/// <summary>
			/// From VisuFbElemTrend through VisuFctGetVariableValue2 the names are bare again. The
			/// qualifier is not applied to whole blocks, so each getter must be checked on its own.
			/// </summary>
			public string VisuFbElemTrend
			{
				get { return "VisuFbElemTrend"; }
			}
			public string TrendStructElementCallParam
			{
				get { return "TrendStructElementCallParam"; }
			}
			public string ITrendStorageWriter
			{
				get { return "ITrendStorageWriter"; }
			}
			public string VisuFctGetMinMaxTimestamps
			{
				get { return "VisuFctGetMinMaxTimestamps"; }
			}
			public string VisuFctGetTooltipVariable
			{
				get { return "VisuFctGetTooltipVariable"; }
			}
			public string VisuFctGetVariableValue
			{
				get { return "VisuFctGetVariableValue"; }
			}
			public string VisuFctGetVariableValue2
			{
				get { return "VisuFctGetVariableValue2"; }
			}
			/// <summary>
			/// From IBoolVarAnalyzer to the end of this class every literal begins with
			/// VisuElemTrace, including the version flag names.
			/// </summary>
			public string IBoolVarAnalyzer
			{
				get { return "VisuElemTrace.IBoolVarAnalyzer"; }
			}
			public string TraceFbBoolVarAnalyzer
			{
				get { return "VisuElemTrace.TraceFbBoolVarAnalyzer"; }
			}
			public string TraceFctSetBoolVarAnalyzer
			{
				get { return "VisuElemTrace.TraceFctSetBoolVarAnalyzer"; }
			}
			public string TraceFctIsVariableVisible
			{
				get { return "VisuElemTrace.TraceFctIsVariableVisible"; }
			}
			public string EAxisScaleMode
			{
				get { return "VisuElemTrace.EAxisScaleMode"; }
			}
			public string VisuFbAxisSettings
			{
				get { return "VisuElemTrace.VisuFbAxisSettings"; }
			}
			public string IAxisSettings
			{
				get { return "VisuElemTrace.IAxisSettings"; }
			}
			public string _VISUFPLOT_VERSION_LARGEROREQUAL_3_5_7_0_
			{
				// Version flag names keep their exact underscores. This one and
				// _TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_ end with an underscore and sit
				// directly under VisuElemTrace. The two _VISUELEMTRACE_ members have no trailing
				// underscore and add a Visu_ElemTrace_Versions level in between.
				get { return "VisuElemTrace._VISUFPLOT_VERSION_LARGEROREQUAL_3_5_7_0_"; }
			}
			public string _VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_7_0
			{
				// Three-part path: the qualifier, then Visu_ElemTrace_Versions, then the flag
				// name. The property name holds only the last part.
				get { return "VisuElemTrace.Visu_ElemTrace_Versions._VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_7_0"; }
			}
			public string _VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_11_0
			{
				get { return "VisuElemTrace.Visu_ElemTrace_Versions._VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_11_0"; }
			}
			public string _TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_
			{
				get { return "VisuElemTrace._TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_"; }
			}
			public string TraceFctSetAxisSettings
			{
				get { return "VisuElemTrace.TraceFctSetAxisSettings"; }
			}
			public string EPlotAxisType
			{
				get { return "VisuElemTrace.EPlotAxisType"; }
			}
			public string IPlotAxis
			{
				get { return "VisuElemTrace.IPlotAxis"; }
			}
			public string IPlot
			{
				get { return "VisuElemTrace.IPlot"; }
			}
			public string TraceFctSetPlots
			{
				get { return "VisuElemTrace.TraceFctSetPlots"; }
			}
			public string TraceFctSetAdditionalYAxes
			{
				get { return "VisuElemTrace.TraceFctSetAdditionalYAxes"; }
			}
			public string TraceFctSetActiveYAxis
			{
				get { return "VisuElemTrace.TraceFctSetActiveYAxis"; }
			}
			public string TraceFctSetStyleColors
			{
				get { return "VisuElemTrace.TraceFctSetStyleColors"; }
			}
			public string EDiagramBackground
			{
				get { return "VisuElemTrace.EDiagramBackground"; }
			}
			public string TraceFctSuppressWhiteBackground
			{
				get { return "VisuElemTrace.TraceFctSuppressWhiteBackground"; }
			}
			public string TraceFctRegisterVariable
			{
				get { return "VisuElemTrace.TraceFctRegisterVariable"; }
			}
		}

		#endregion ILibraryTraceIdentifiers implementation

		#region ILibraryTableIdentifiers implementation

		/// <summary>
		/// Both table names are bare. The VisuStructElementCallParam text here equals the outer
		/// property of the same name, but each is its own literal, so editing one leaves the other
		/// unchanged.
		/// </summary>
		private class TableIdentifiersImpl : ILibraryTableIdentifiers
		{
			public string VisuFbElemTable
			{
				get { return "VisuFbElemTable"; }
			}
			public string VisuStructElementCallParam
			{
				get { return "VisuStructElementCallParam"; }
			}
		}

		#endregion ILibraryTableIdentifiers implementation

		#region ILibraryAlarmTableIdentifiers implementation

		/// <summary>
		/// Alarm names mix three forms: fixed bare names, fixed names qualified with
		/// VisuElemsAlarm, and four getters whose qualifier depends on a CompilerVersions flag.
		/// </summary>
		private class AlarmTableIdentifiersImpl : ILibraryAlarmTableIdentifiers
		{
			public string VisuFbElemAlarmTabularElement
			{
				get { return "VisuFbElemAlarmTabularElement"; }
			}
			public string VisuStructAlarmTableElementCallParam3
			{
				get { return "VisuStructAlarmTableElementCallParam3"; }
			}
			public string Alarm
			{
				get { return "Alarm"; }
			}
			public string IGeneratedCodeCallback
			{
				// Evaluated on each read, not when the object is built. When
				// CompilerVersions.GE_V35_1 is true the result is
				// VisuElemsAlarm.IGeneratedCodeCallback; otherwise it is the bare
				// IGeneratedCodeCallback.
				get { return CompilerVersions.GE_V35_1 ?
					"VisuElemsAlarm.IGeneratedCodeCallback" : "IGeneratedCodeCallback"; }
			}
			public string IAlarmMetaObjectStub3
			{
				// Tests a different flag, GE_V35_10, than the callback above. When that flag is
				// false the bare IAlarmMetaObjectStub3 is returned, while IAlarmMetaObjectStub5
				// below has no check and is always qualified.
				get { return CompilerVersions.GE_V35_10 ? 
					"VisuElemsAlarm.IAlarmMetaObjectStub3" : "IAlarmMetaObjectStub3"; }
			}
			public string IAlarmMetaObjectStub5
			{
				get { return "VisuElemsAlarm.IAlarmMetaObjectStub5"; }
			}
			public string VisuFbAlarmMetaObjectStub
			{
				get { return "VisuFbAlarmMetaObjectStub"; }
			}
			public string VisuFctSetFontInformation
			{
				// The font information getter and the string measurer below both test GE_V35_3, so
				// the two names switch between qualified and bare together.
				get { return CompilerVersions.GE_V35_3 ? 
					"VisuElemsAlarm.VisuFctSetFontInformation" : "VisuFctSetFontInformation"; }
			}
			public string VisuFctGetStringApproxMeasurer
			{
				get { return CompilerVersions.GE_V35_3 ? 
					"VisuElemsAlarm.VisuFctGetStringApproxMeasurer" : "VisuFctGetStringApproxMeasurer"; }
			}
			public string VisuFctGetAlarmStorageErrorCode
			{
				// Always bare and without a version check, in contrast to the two flag-dependent
				// getters just above it.
				get { return "VisuFctGetAlarmStorageErrorCode"; }
			}
			public string IAlarmClass
			{
				// From IAlarmClass to the end of this class every literal is qualified with
				// VisuElemsAlarm and does not depend on any flag.
				get { return "VisuElemsAlarm.IAlarmClass"; }
			}
			public string _ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_
			{
				get { return "VisuElemsAlarm._ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_"; }
			}
			public string ValueTypeBundle
			{
				get { return "VisuElemsAlarm.ValueTypeBundle"; }
			}
			public string VisuFbServiceAlarmMetaObjectStub
			{
				get { return "VisuElemsAlarm.VisuFbServiceAlarmMetaObjectStub"; }
			}
			public string VisuFbAlarmTableGeneratedCodeCallbackServiceBased
			{
				get { return "VisuElemsAlarm.VisuFbAlarmTableGeneratedCodeCallbackServiceBased"; }
			}
			public string VisuFbAlarmBannerGeneratedCodeCallbackServiceBased
			{
				get { return "VisuElemsAlarm.VisuFbAlarmBannerGeneratedCodeCallbackServiceBased"; }
			}
			public string VisuStructAlarmClassDescription
			{
				get { return "VisuElemsAlarm.VisuStructAlarmClassDescription"; }
			}
			public string VisuStructAlarmGroupDescription
			{
				get { return "VisuElemsAlarm.VisuStructAlarmGroupDescription"; }
			}
			public string VisuStructAlarmDescription
			{
				get { return "VisuElemsAlarm.VisuStructAlarmDescription"; }
			}
		}

		#endregion ILibraryAlarmTableIdentifiers implementation

		#region ILibraryElementInfoIdentifiers implementation

		/// <summary>
		/// Element info names are upper-case constants with a VISU_ELEMINFO_ prefix, returned
		/// without a qualifier. The three Result getters return the names ending in
		/// SERVICE_HANDLED_OK, SERVICE_UNKNOWN and SERVICE_HANDLED_ERROR_PARAMETER.
		/// </summary>
		private class ElemInfoIdentifiersImpl : ILibraryElementInfoIdentifiers
		{
			public string MaxSubElemCount
			{
				// Property names and text differ in form: for example, MaxSubElemCount yields
				// VISU_ELEMINFO_MAXSUBELEMENTCOUNT. A search for one spelling will not find the
				// other.
				get { return "VISU_ELEMINFO_MAXSUBELEMENTCOUNT"; }
			}
			public string SetFramePath
			{
				get { return "VISU_ELEMINFO_SETFRAMEPATH"; }
			}
			public string MouseDownHandlingInfo
			{
				get { return "VISU_ELEMINFO_GET_MOUSEDOWN_HANDLING_INFO"; }
			}
			public string GetDialogMemorySize
			{
				get { return "VISU_ELEMINFO_GET_DIALOG_MEMORY_SIZE"; }
			}
			public string IsDialogOpaque
			{
				get { return "VISU_ELEMINFO_IS_DIALOG_OPAQUE"; }
			}
			public string ResultOk
			{
				get
				{
					return "VISU_ELEMINFO_SERVICE_HANDLED_OK";
				}
			}
			public string ResultServiceUnknown
			{
				get
				{
					return "VISU_ELEMINFO_SERVICE_UNKNOWN";
				}
			}
			public string ResultServiceParam
			{
				get
				{
					return "VISU_ELEMINFO_SERVICE_HANDLED_ERROR_PARAMETER";
				}
			}
			public string DataServerConfiguration
			{
				get { return "VISU_ELEMINFO_DATASERVERDATACONFIGURATION"; }
			}
			public string DataSourcesConfiguration
			{
				get { return "VISU_ELEMINFO_DATASOURCESDATACONFIGURATION"; }
			}

			public string VisuVisibility
			{
				get { return "VISU_ELEMINFO_VISUVISIBILITY"; }
			}

			public string AssignInitValues
			{
				get { return "VISU_ELEMINFO_ASSIGNINITVALUES"; }
			}

			public string NestedEditElement
			{
				get { return "VISU_ELEMINFO_GET_NESTED_EDITELEMENT"; }
			}

			public string SetDialogFlags
			{
				get { return "VISU_ELEMINFO_SETDIALOGFLAGS"; }
			}

			public string SetDialogInterfaceValues
			{
				get { return "VISU_ELEMINFO_SETDIALOGINTERFACEVALUES"; }
			}

			public string DialogStructDefaultInit
			{
				get { return "VISU_ELEMINFO_DEFAULTINIT_DIALOGSTRUCT"; }
			}

			public string GetVisuSizeAlgorithmVersion
			{
				get { return "VISU_ELEMINFO_GET_VISU_SIZE_ALGORITHM_VERSION"; }
			}

			public string GetClientObjectInfo
			{
				get { return "VISU_ELEMINFO_GET_CLIENT_OBJECT_INFO"; }
			}

			public string SetClientObjectClientSpecificData
			{
				get { return "VISU_ELEMINFO_SET_CLIENT_OBJECT_CLIENT_SPECIFIC_DATA"; }
			}

			public string FrameForwardInputsToReference
			{
				get { return "VISU_ELEMINFO_FRAME_FORWARD_INPUTS_TO_REFERENCE"; }
			}
		}

		#endregion ILibraryElementInfo implementation

		#region ILibraryVersionVariables implementation

		/// <summary>
		/// The VisuElemBase flags are bare names with leading and trailing underscores whose
		/// numbers match the property name. For example, VisuElemBase_3_5_16_0 gives
		/// _VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_16_0_. The two VisuInputs flags instead sit
		/// under Visu_Inputs_Versions and have no trailing underscore.
		/// </summary>
		private class VersionIdentifiersImpl : ILibraryVersionVariables
		{
			public string VisuElemBase_3_1_2_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_1_2_0_"; }
			}

			public string VisuElemBase_3_1_3_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_1_3_0_"; }
			}

			public string VisuElemBase_3_2_0_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_2_0_0_"; }
			}

			public string VisuElemBase_3_3_2_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_3_2_0_"; }
			}

			public string VisuElemBase_3_4_2_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_4_2_0_"; }
			}

			public string VisuElemBase_3_4_4_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_4_4_0_"; }
			}

			public string VisuElemBase_3_5_4_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_4_0_"; }
			}

			public string VisuElemBase_3_5_5_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_5_0_"; }
			}

			public string VisuElemBase_3_5_6_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_6_0_"; }
			}

			public string VisuElemBase_3_5_8_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_8_0_"; }
			}

			public string VisuElemBase_3_5_13_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_13_0_"; }
			}

			public string VisuElemBase_3_5_14_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_14_0_"; }
			}

			public string VisuElemBase_3_5_15_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_15_0_"; }
			}

			public string VisuElemBase_3_5_16_0
			{
				get { return "_VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_16_0_"; }
			}

			public string VisuInputs_3_3_1_0
			{
				get { return "Visu_Inputs_Versions._VISUINPUTS_VERSION_LARGEROREQUAL_3_3_1_0"; }
			}

			public string VisuInputs_3_3_2_0
			{
				get { return "Visu_Inputs_Versions._VISUINPUTS_VERSION_LARGEROREQUAL_3_3_2_0"; }
			}

		}

		#endregion ILibraryVersionVariables implementation

		#region ILibraryAnimationFbIdentifiers implementation

		/// <summary>
		/// Animation names are bare. The VisuFbAnalyzeTextVars text here repeats the outer property
		/// of the same name as a separate literal, so the two can drift apart if only one is
		/// edited.
		/// </summary>
		private class AnimationFbIdentifiers : ILibraryAnimationFbIdentifiers
		{
			public string VisuFbAnalyzeColorVars
			{
				get { return "VisuFbAnalyzeColorVars"; }
			}

			public string VisuFbAnalyzeTextPropertyVars
			{
				get { return "VisuFbAnalyzeTextPropertyVars"; }
			}

			public string VisuFbAnalyzeLookVars
			{
				get { return "VisuFbAnalyzeLookVars"; }
			}

			public string VisuFbAnalyzeStateVars
			{
				get { return "VisuFbAnalyzeStateVars"; }
			}

			public string VisuFbAnalyzeTextVars
			{
				get { return "VisuFbAnalyzeTextVars"; }
			}
		}
		#endregion AnimationFbIdentifiers implementation

		#region ILibraryInterfaceIds implementation

		/// <summary>
		/// The returned text uses the spelling Visualisation while the property names use
		/// Visualization, and each result is prefixed with InterfaceIds.
		/// </summary>
		private class InterfaceIdsIdentifiersImpl : ILibraryInterfaceIds
		{
			public string Visualization
			{
				get { return "InterfaceIds.Visualisation"; }
			}

			public string VisualElement
			{
				get { return "InterfaceIds.VisualElement"; }
			}

			public string VisualizationDialog
			{
				get { return "InterfaceIds.VisualisationDialog"; }
			}

		}
		#endregion ILibraryInterfaceIds implementation

		#region ILibraryInterfaces implementation

		/// <summary>
		/// As with the interface ids, IVisualization and IVisualizationDialog return the
		/// Visualisation spelling, and none of the interface names carries a qualifier.
		/// </summary>
		private class InterfacesIdentifiersImpl : ILibraryInterfaces
		{
			public string IVisualization
			{
				get { return "IVisualisation"; }
			}

			public string IVisualElement
			{
				get { return "IVisualElement"; }
			}

			public string IVisualizationDialog
			{
				get { return "IVisualisationDialog"; }
			}

			public string IDialogManager
			{
				get { return "IDialogManager"; }
			}

			public string IVisuTextTranslator
			{
				get { return "IVisuTextTranslator"; }
			}

			public string IComplexElementCall
			{
				get { return "IComplexElementCall"; }
			}

			public string IProvidesTabOrder
			{
				get { return "IProvidesTabOrder"; }
			}

			public string IProvidesContainerSize
			{
				get { return "IProvidesContainerSize"; }
			}

			public string IProvidesElementName
			{
				get { return "IProvidesElementName"; }
			}

			public string IVisibilityInfo
			{
				get { return "IVisibilityInfo"; }
			}

			public string IVisualisationCallerInfo
			{
				get { return "IVisualisationCallerInfo"; }
			}
		}
		#endregion ILibraryInterfaces implementation

		/// <summary>
		/// Each group object is created once per outer instance by these initializers and never
		/// reassigned in this class, so the properties below return the same reference on every
		/// read. The fields are typed as the interfaces, which keeps the private classes out of
		/// callers' view.
		/// </summary>
		private IVisuClientObjectManagerIdentifiers _visuClientObjectMgrIdents = 
			new VisuClientObjectManagerIdentifiersImpl();
		private IVisuClientObjectIdentifiers _visuClientObjectIdents =
			new VisuClientObjectIdentifiersImpl();
		private IVisuClientAnimationIdentifiers _visuClientAnimationIdents =
			new VisuClientAnimationIdentifiersImpl();
		private ILibraryTraceIdentifiers _traceIdents =
			new TraceIdentifiersImpl();
		private ILibraryTableIdentifiers _tableIdents =
			new TableIdentifiersImpl();
		private ILibraryAlarmTableIdentifiers _alarmtableIdents =
			new AlarmTableIdentifiersImpl();
		private ILibraryElementInfoIdentifiers _elemInfoIdents =
			new ElemInfoIdentifiersImpl();
		private ILibraryVersionVariables _versionIdents =
			new VersionIdentifiersImpl();
		private ILibraryAnimationFbIdentifiers _animationIdents =
			new AnimationFbIdentifiers();
		private ILibraryInterfaceIds _interfaceIds =
			new InterfaceIdsIdentifiersImpl();
		private ILibraryInterfaces _interfaces =
			new InterfacesIdentifiersImpl();


		/// <summary>
		/// Access the provider for identifiers regarding client objects.
		/// </summary>
		public IVisuClientObjectManagerIdentifiers VisuClientObjectManagerIdentifiers
		{
			// Returns the stored object rather than building a new one, so two reads on the same
			// instance give the identical reference.
			get { return _visuClientObjectMgrIdents; }
		}

		/// <summary>
		/// Access the provider for identifiers regarding client objects.
		/// </summary>
		public IVisuClientObjectIdentifiers VisuClientObjectIdentifiers
		{
			get { return _visuClientObjectIdents; }
		}

		/// <summary>
		/// Access the provider for identifiers regarding client animations.
		/// </summary>
		public IVisuClientAnimationIdentifiers VisuClientAnimationIdentifiers
		{
			get { return _visuClientAnimationIdents; }
		}

		/// <summary>
		/// Access traceing identifiers from the library.
		/// </summary>
		public ILibraryTraceIdentifiers TraceIdentifiers
		{
			get { return _traceIdents; }
		}

		/// <summary>
		/// Access table identifiers from the library.
		/// </summary>
		public ILibraryTableIdentifiers TableIdentifiers
		{
			get { return _tableIdents; }
		}

		/// <summary>
		/// Access alarmtable identifiers from the library.
		/// </summary>
		public ILibraryAlarmTableIdentifiers AlarmTableIdentifiers
		{
			get { return _alarmtableIdents; }
		}

		/// <summary>
		/// Access identifierss for element information from the library.
		/// </summary>
		public ILibraryElementInfoIdentifiers ElementInfoIdentifiers
		{
			get { return _elemInfoIdents; }
		}

		/// <summary>
		/// Access identifierss for version identification from the library.
		/// </summary>
		public ILibraryVersionVariables VersionIdentifiers
		{
			get { return _versionIdents; }
		}

		/// <summary>
		/// Access identifiers of animation function blocks.
		/// </summary>
		public ILibraryAnimationFbIdentifiers AnimationIdentifiers
		{
			get { return _animationIdents; }
		}

		/// <summary>
		/// Access identifiers of visu relevant interfaces.
		/// </summary>
		public ILibraryInterfaceIds InterfaceIds
		{
			get { return _interfaceIds; }
		}

		/// <summary>
		/// Access identifiers of visu relevant interfaces.
		/// </summary>
		public ILibraryInterfaces Interfaces
		{
			get { return _interfaces; }
		}

		/// <summary>
		/// Gets an expression for linear memory initialization from the runtime system.
		/// </summary>
		public string LinearMemManInitForOnlineChange
		{
			// The text carries a _Base suffix that the property name does not show.
			get { return "LinearMemManInitForOnlineChange_Base"; }
		}

		public string VisuStructClientData
		{
			get { return "VisuStructClientData"; }
		}

		public string VisuStructElementCallParam
		{
			get { return "VisuStructElementCallParam"; }
		}

		public string VisuStructPoint
		{
			get { return "VisuStructPoint"; }
		}

		public string VisuStructBackgroundAndStaticElementDrawing
		{
			get { return "VisuStructBackgroundAndStaticElementDrawing"; }
		}

		public string Visu_FctCallFrameSetPathElementInfo
		{
			get { return "Visu_FctCallFrameSetPathElementInfo"; }
		}

		public string Visu_FctGetVisuType
		{
			get { return "Visu_FctGetVisuType"; }
		}

		public string VisuStructFont
		{
			get { return "VisuStructFont"; }
		}


		/// <summary>
		/// Gets an expression for the VisuManager instance variable.
		/// </summary>
		public string VisuManagerInst
		{
			// The instance suffix here is _Inst with a capital I, while MemoryManagerInst further
			// down uses a lower-case _inst.
			get { return "g_VisuManager_Inst"; }
		}

		public string VisuEnumCursor
		{
			get { return "VisuEnumCursor"; }
		}

		public string Visu_FbComplexElementCallBase
		{
			get { return "Visu_FbComplexElementCallBase"; }
		}

		public string Visu_StructElementInfo
		{
			get { return "Visu_StructElementInfo"; }
		}

		public string VisuStructSimpleRectangle
		{
			get { return "VisuStructSimpleRectangle"; }
		}

		public string VisuFbCommandBuffer
		{
			get { return "VisuFbCommandBuffer"; }
		}

		public string VisuGlobalDynamicTextTranslator
		{
			get { return "VisuGlobalDynamicTextTranslator"; }
		}

		public string LinearMemoryManager
		{
			get { return "LinearMemoryManager"; }
		}

		public string Visu_FbSettingsMgr_Base
		{
			get { return "Visu_FbSettingsMgr_Base"; }
		}

		public string VisuStructEvent
		{
			get { return "VisuStructEvent"; }
		}

		public string VisuFbAnalyzeTextVars
		{
			get { return "VisuFbAnalyzeTextVars"; }
		}

		public string VisuStructColors
		{
			get { return "VisuStructColors"; }
		}

		public string VisuStructElementLook
		{
			get { return "VisuStructElementLook"; }
		}

		public string VisuEnumHorizontalAlignment
		{
			get { return "VisuEnumHorizontalAlignment"; }
		}

		public string VisuEnumVerticalAlignment
		{
			get { return "VisuEnumVerticalAlignment"; }
		}

		/// <summary>
		/// Gets an expression for the AddtionalClientDataManager instance variable.
		/// </summary>
		public string AddtionalClientDataManagerInst
		{
			// The property name is spelled Addtional, but the text is
			// g_AdditionalClientDataManager. Callers bind to the property name, so the two
			// spellings are independent.
			get { return "g_AdditionalClientDataManager"; }
		}

		public string MemoryManagerItf
		{
			// MemoryManagerItf gives g_MemoryManager, and MemoryManagerInst below gives the same
			// stem with an _inst suffix; the two properties differ only by that suffix.
			get { return "g_MemoryManager"; }
		}

		public string MemoryManagerInst
		{
			get { return "g_MemoryManager_inst"; }
		}

		public string Visu_FctGetMaximalElementsInList
		{
			get { return "Visu_FctGetMaximalElementsInList"; }
		}

		public string Visu_FctGetMaximalElements
		{
			get { return "Visu_FctGetMaximalElements"; }
		}

		public string Visu_FctInvalidateAll
		{
			get { return "Visu_FctInvalidateAll"; }
		}

		public string Visu_HandleOnlineChangeForClients
		{
			get { return "Visu_HandleOnlineChangeForClients"; }
		}

		public string Visu_FctAssignElemNumbers
		{
			get { return "Visu_FctAssignElemNumbers"; }
		}

		public string Visu_FctDeriveMaximalElementCountInAllVisus
		{
			get { return "Visu_FctDeriveMaximalElementCountInAllVisus"; }
		}

		public string Visu_Dbf_Fixed
		{
			// VISU_DBF_FIXED and VISU_DBF_NOBGCOLOR below are upper-case constant names whose text
			// differs in case from the property names.
			get { return "VISU_DBF_FIXED"; }
		}

		public string Visu_Dbf_NoBgColor
		{
			get { return "VISU_DBF_NOBGCOLOR"; }
		}

		public string Visu_FctHandleVisuBackground
		{
			get { return "Visu_FctHandleVisuBackground"; }
		}

		public string Visu_FctDrawBackgroundAndStaticElements
		{
			get { return "Visu_FctDrawBackgroundAndStaticElements"; }
		}

		public string Visu_FctDrawBackgroundAndStaticElements2
		{
			get { return "Visu_FctDrawBackgroundAndStaticElements2"; }
		}

		public string Visu_Vf_SetFullRepaint
		{
			get { return "VISU_VF_SETFULLREPAINT"; }
		}

		public string Null
		{
			// Returns the four-letter text NULL, not a C# null reference, so callers always
			// receive a non-null string.
			get { return "NULL"; }
		}

		public string VisuSettingsItf
		{
			// Names ending in Itf, such as this one, return a g_-prefixed name without that
			// suffix, here g_VisuSettings.
			get { return "g_VisuSettings"; }
		}

		public string Visu_Complex_Init
		{
			get { return "VISU_COMPLEX_INIT"; }
		}

		public string Visu_Complex_Update
		{
			get { return "VISU_COMPLEX_UPDATE"; }
		}

		public string Visu_Resources
		{
			get { return "Visu_Resources"; }
		}

		public string Visu_OtherComponents
		{
			get { return "Visu_OtherComponents"; }
		}

		public string Visu_FctResourcesExitHelp
		{
			get { return "Visu_FctResourcesExitHelp"; }
		}

		public string VisuStructDynamicTexts
		{
			get { return "VisuStructDynamicTexts"; }
		}

		public string Visu_FctForwardElementInfoCall
		{
			get { return "Visu_FctForwardElementInfoCall"; }
		}

		/// <summary>
		/// Returns the Visu_Prg program of the library.
		/// </summary>
		public string Visu_Prg
		{
			// Returns Visu_Prg with this casing. Visu_PRG_bFirstCall further down uses Visu_PRG in
			// upper case inside a qualified path.
			get { return "Visu_Prg"; }
		}

		public string Visu_TypeString
		{
			get { return "Visu_TypeString"; }
		}

		public string Visu_EnumPaintFlags
		{
			// The text has no underscore after Visu, unlike the property name.
			get { return "VisuEnumPaintFlags"; }
		}

		public string DefaultKeyhandlerItf
		{
			// The property spells Keyhandler with a lower-case h, while the returned text
			// g_DefaultKeyHandler uses an upper-case H.
			get { return "g_DefaultKeyHandler"; }
		}

		public string InitOnStartupInstance
		{
			get { return "g_InitOnStartup"; }
		}

		public string ICallOnInitialize
		{
			get { return "ICallOnInitialize"; }
		}

		public string Visu_FctBuildMouseEventOnElem
		{
			get { return "Visu_FctBuildMouseEventOnElem"; }
		}

		public string VisuEnum_StyleEntryType
		{
			get { return "VisuEnum_StyleEntryType"; }
		}

		public string VisuStruct_StyleEntry
		{
			get { return "VisuStruct_StyleEntry"; }
		}

		public string VisualizationStyle
		{
			get { return "VisualizationStyle"; }
		}

		public string StandardConcat
		{
			// Returns the upper-case names CONCAT and LEN as plain text; no qualifier is added.
			get {return "CONCAT";}
		}
		public string StandardLen
		{
			get {return "LEN";}
		}
		public string VisuFctGetTypeSize
		{
			get {return "VisuFctGetTypeSize";}
		}
		public string Visu_FctActivateDataServerVar
		{
			get {return "Visu_FctActivateDataServerVar";}
		}
		public string Visu_FctActivateDataSourcesVar
		{
			// Case differs from the property name: the text is Visu_FctActivateDatasourcesVar with
			// a lower-case s in sources, and that exact text is what callers get.
			get {return "Visu_FctActivateDatasourcesVar";}
		}

		public string Visu_DialogResult
		{
			get {return "Visu_DialogResult";}
		}

		public string DynamicTextTranslatorInstDecl
		{
			get { return "g_DynamicTextTranslator"; }
		}
		public string DynamicTextTranslatorInstRef
		{
			// Reads DynamicTextTranslatorInstDecl instead of repeating the literal, so both
			// properties return g_DynamicTextTranslator. A change to the declaration name carries
			// over to the reference automatically.
			get { return this.DynamicTextTranslatorInstDecl; }
		}
		public string VisuFctCalculateSurroundingSimpleRectOfElemArray
		{
			get { return "VisuFctCalculateSurroundingSimpleRectOfElemArray"; }
		}

		public string VisuStructArrayAddresses
		{
			get { return "VisuStructArrayAddresses"; }
		}

		public string VisuStructTwoDimensionalArrayElementCallParam
		{
			get
			{
				return "VisuStructTwoDimensionalArrayElementCallParam";
			}
		}

		public string VisuFbAnalyzeTwoDimensionalArray
		{
			get
			{
				return "VisuFbAnalyzeTwoDimensionalArray";
			}
		}

		public string VisuEnumArrayType
		{
			get { return "VisuEnumArrayType"; }
		}

		public string TouchHandlingFlag
		{
			// The flag text shares no words with the property name, so uses of it are found by
			// searching for the property and not for the string.
			get { return "VISU_STARTTARGETVISU_FLAGS_ACTIVATE_TOUCHHANDLING"; }
		}

		public string Visu_OnlinechangeNotify
		{
			get { return "Visu_OnlinechangeNotify"; }
		}

		public string Visu_SetCodegenFeatureSupport
		{
			get { return "Visu_SetCodegenFeatureSupport"; }
		}

		public string Visu_PRG_bFirstCall
		{
			// Returns a three-part dotted path to a member, whereas most other top-level names in
			// this class are bare.
			get { return "VisuElemBase.Visu_PRG.bFirstCall"; }
		}

		public string VisuFbNamespaceTable
		{
			get { return "VisuFbNamespaceTable"; }
		}

		public string VisuStructNamespace
		{
			get { return "VisuStructNamespace"; }
		}

		public string VisuStructNamespaceProjectIdent
		{
			get { return "VisuStructNamespaceProjectIdent"; }
		}

		public string VisuStructLibInfo
		{
			get { return "VisuStructLibInfo"; }
		}

		public string VisuStructLibHierarchy
		{
			get { return "VisuStructLibHierarchy"; }
		}

		public string VisuStructLibReference
		{
			get { return "VisuStructLibReference"; }
		}

		public string VisuFbLibHierarchy
		{
			get { return "VisuFbLibHierarchy"; }
		}

		public string StuConcat
		{
			// The property StuConcat returns StrConcatA. Because the names differ, callers are
			// matched on the property and the output is matched on the text.
			get { return "StrConcatA"; }
		}

		/// <summary>
		/// Equality is by type only: any object that passes the is test equals this one, whatever
		/// else it holds. Null and objects of unrelated types fail that test and give false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is PublishSymbolsLibraryIdentifiers))
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			// Hashes the fixed type object, so every instance yields the same code. This keeps the
			// hash consistent with Equals, which returns true for all instances.
			return typeof(PublishSymbolsLibraryIdentifiers).GetHashCode();
		}

	}
}
