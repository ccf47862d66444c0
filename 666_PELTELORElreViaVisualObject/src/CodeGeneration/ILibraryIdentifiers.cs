/*
 * Two contracts that supply, as read-only strings, the names that generated code uses for library
 * types, functions, variables and version checks. ILibraryTraceIdentifiers covers trace, plot,
 * trend, axis, analyzer and callback names. ILibraryVersionVariables exposes one string per
 * library version. Implementers decide every returned text; the interfaces fix only which names
 * must exist.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// name identifiers for api library enclose all used names here
    /// </summary>
    public interface ILibraryTraceIdentifiers
    {
        /// <summary>
        /// Every member is a getter with no setter, so through this interface a consumer can only
        /// read the names an implementation supplies.
        /// </summary>
        string VisuFbElemTrace {get;}
        string VisuFbElemRuntimeTrace {get;} 
        string VisuStructTraceVarInfo {get;}
        string VisuStructElementCallParamTrace { get; } 
        /// <summary>
        /// The numbered members are separate names beside their unnumbered counterparts, and each
        /// must be supplied on its own.
        /// </summary>
        string VisuStructElementCallParamTrace2 { get; } 
        string ITraceMgrVariable {get;} 
        string VisuFbTraceMgrVariable {get;}
        string IGeneratedCodeCallback {get;} 
        string IGeneratedCodeCallback3 {get;} 
        string IGeneratedCodeCallback6 { get; }
        string VisuFbTraceMgrPacket { get; }
        string VisuStructElementCallError { get; } 
        string ETriggerFlags { get; }
        string EAddressFlags { get; } 
        string VisuFbPlotAxis { get; } 
        string VisuFbPlotDiagram { get; } 
        string VisuFbPlot { get; } 
        string VisuFbTraceGeneratedCodeCallbackLocal { get; } 
        string VisuFbTraceGeneratedCodeCallbackRemote { get; } 
        string VisuFctGetStringApproxMeasurer { get; }
        string VisuFctSetFontInformation { get; }
        string VisuFbElemTrend { get; }
        string TrendFbTraceGeneratedCodeCallbackLocal { get; }
        string TrendFbTraceGeneratedCodeCallbackRemote { get; }
        string TrendStructElementCallParam { get; }
        string ITrendStorageWriter { get; }
        string VisuFctGetMinMaxTimestamps { get; }
        string VisuFctGetTooltipVariable { get; }
        string VisuFctGetVariableValue { get; }
        string VisuFctGetVariableValue2 { get; }
        string IBoolVarAnalyzer { get; }
        string TraceFbBoolVarAnalyzer { get; }
        string TraceFctSetBoolVarAnalyzer { get; }
        string TraceFctIsVariableVisible { get; }
        string EAxisScaleMode { get; }
        string VisuFbAxisSettings { get; }
        string IAxisSettings { get; }
        /// <summary>
        /// Members that carry version numbers are ordinary string getters. Nothing here compares
        /// versions, so any version test happens wherever the returned text is used.
        /// </summary>
        string _VISUFPLOT_VERSION_LARGEROREQUAL_3_5_7_0_ { get; }
        string _VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_7_0 { get; }
        string _VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_11_0 { get; }
        string _TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_ { get; }
        string TraceFctSetAxisSettings { get; }
        string EPlotAxisType { get; }
        string IPlotAxis { get; }
        string IPlot { get; }
        string TraceFctSetPlots { get; }
        string TraceFctSetAdditionalYAxes { get; }
        string TraceFctSetActiveYAxis { get; }
        string TraceFctSetStyleColors { get; }
        string EDiagramBackground { get; }
        string TraceFctSuppressWhiteBackground { get; }
        string TraceFctRegisterVariable { get; }
    }
    /// <summary>
    /// name identifiers for api library enclose all used names here
    /// </summary>
    public interface ILibraryVersionVariables
    {
        /// <summary>
        /// One getter per library version, ordered by ascending version within each prefix. A new
        /// version needs a new member here and in every implementer.
        /// </summary>
        string VisuElemBase_3_1_2_0 { get; }
        string VisuElemBase_3_1_3_0 { get; }
        string VisuElemBase_3_2_0_0 {get;}
        string VisuElemBase_3_3_2_0 {get;}
        string VisuElemBase_3_4_2_0 {get;}
        string VisuElemBase_3_4_4_0 {get;}
        string VisuElemBase_3_5_4_0 {get;}
        string VisuElemBase_3_5_5_0 {get;}
        string VisuElemBase_3_5_6_0 {get;}
        string VisuElemBase_3_5_8_0 {get;}
        string VisuElemBase_3_5_13_0 { get; }
        string VisuElemBase_3_5_14_0 { get; }
        string VisuElemBase_3_5_15_0 { get; }
        string VisuElemBase_3_5_16_0 { get; }
        /// <summary>
        /// A second prefix group, also in ascending version order.
        /// </summary>
        string VisuInputs_3_3_1_0 {get;}
        string VisuInputs_3_3_2_0 {get;}
    }

}
