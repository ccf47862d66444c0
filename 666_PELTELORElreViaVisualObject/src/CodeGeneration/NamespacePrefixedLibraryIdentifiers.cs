/*
 * Produces the names that generated visualization code uses to refer to library symbols, qualified
 * with a configurable namespace prefix. A default PublishSymbolsLibraryIdentifiers instance
 * supplies the unqualified names. Each string property either puts the normalized prefix in front
 * of the default name or returns the default unchanged. Grouped identifiers are exposed through
 * private nested facade classes that the constructor builds once, each holding a prefix and the
 * matching group from the default instance. Some groups pass their names through unqualified,
 * while interface ids and StuConcat get an extra VisuElemBase namespace segment. Two instances are
 * equal when their normalized prefixes match, ignoring case.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Implementation of visualization identifiers which mainly return the passed defaults.
    /// </summary>
    internal class NamespacePrefixedLibraryIdentifiers : ILibraryIdentifiers
    {
        #region Fields
        /// <summary>
        /// GetNamespaceAndPrefix appends this separator, so the prefix can be placed directly in
        /// front of a default name: "MyLib." plus the name.
        /// </summary>
        private const string c_stNameSpaceSeparator = ".";
        /// <summary>
        /// Namespace segment placed after the prefix for StuConcat and for the interface ids
        /// facade, giving for example "MyLib.VisuElemBase.".
        /// </summary>
        private const string c_stDefaultNamespaceVisuElemBase = "VisuElemBase";

        /// <summary>
        /// The constructor assigns each facade field once, and the grouping properties return them
        /// as they are. Every caller of the same instance therefore shares the same facade objects.
        /// </summary>
        private IVisuClientObjectManagerIdentifiers _visuClientObjectMgrIdents;
        private IVisuClientObjectIdentifiers _visuClientObjectIdents;
        private IVisuClientAnimationIdentifiers _visuClientAnimationIdents;
        private ILibraryTraceIdentifiers _traceIdents;
        private ILibraryTableIdentifiers _tableIdents;
        private ILibraryAlarmTableIdentifiers _alarmTableIdents;
        private ILibraryElementInfoIdentifiers _elemInfoIdents;
        private ILibraryVersionVariables _versionIdents;
        private ILibraryAnimationFbIdentifiers _animationIdents;
        private ILibraryInterfaceIds _interfaceIds;
        private ILibraryInterfaces _interfaces;
        /// <summary>
        /// Normalized prefix, which is either empty or ends in the separator. It is the only input
        /// that Equals and GetHashCode read.
        /// </summary>
        private readonly string _stPrefix;
        /// <summary>
        /// The prefix plus the VisuElemBase segment. StuConcat is the only member that reads it.
        /// </summary>
        private readonly string _stPrefixVisuElemBase;
        /// <summary>
        /// Source of the default, unqualified names. Field initializers run before the constructor
        /// body, so this field is already set when the constructor reads its groups to build the
        /// facades.
        /// </summary>
        private ILibraryIdentifiers _base = new PublishSymbolsLibraryIdentifiers();
        #endregion

        #region Ctor and Factory
        /// <summary>
        /// Create an instance.
        /// </summary>
        /// <param name="stDefaultPrefix">The (namespaced) prefix which is used for all variables.</param>
        public NamespacePrefixedLibraryIdentifiers(string stDefaultPrefix)
        {
            // A null prefix is rejected here. An empty or whitespace-only prefix is accepted and
            // yields names identical to the defaults, except StuConcat and the interface ids,
            // which still carry the VisuElemBase segment.
            if (stDefaultPrefix == null)
                throw new ArgumentNullException("stDefaultPrefix");

            string stNamespace;
            // The out value is the prefix without its trailing dot, for example "MyLib" for a
            // stored prefix of "MyLib.".
            _stPrefix = GetNamespaceAndPrefix(stDefaultPrefix, out stNamespace);
            // With _stPrefix "MyLib." this becomes "MyLib.VisuElemBase.". With an empty prefix it
            // becomes "VisuElemBase.", so StuConcat is qualified by that segment even when no
            // prefix was given.
            _stPrefixVisuElemBase = _stPrefix + c_stDefaultNamespaceVisuElemBase + c_stNameSpaceSeparator;
            
            // Create the facade implementations
            _visuClientObjectMgrIdents = new VisuClientObjectManagerIdentifiersImpl(_stPrefix, _base.VisuClientObjectManagerIdentifiers);
            // Each facade wraps the matching group from _base. Which of a facade's members receive
            // the prefix is decided inside that facade class, not here.
            _visuClientObjectIdents = new VisuClientObjectIdentifiersImpl(_stPrefix, _base.VisuClientObjectIdentifiers);
            _visuClientAnimationIdents = new VisuClientAnimationIdentifiersImpl(_stPrefix, _base.VisuClientAnimationIdentifiers);
            // The trace, table and alarm table facades get an empty prefix. Their members return
            // the default names unqualified in any case.
            _traceIdents = new TraceIdentifiersImpl(string.Empty, _base.TraceIdentifiers);
            _tableIdents = new TableIdentifiersImpl(string.Empty, _base.TableIdentifiers);
            _alarmTableIdents = new AlarmTableIdentifiersImpl(string.Empty, _base.AlarmTableIdentifiers);
            _elemInfoIdents = new ElemInfoIdentifiersImpl(_stPrefix, _base.ElementInfoIdentifiers);
            _versionIdents = new VersionIdentifiersImpl(_stPrefix, _base.VersionIdentifiers);
            _animationIdents = new AnimationFbIdentifiersImpl(_stPrefix, _base.AnimationIdentifiers);
            // InterfaceIdsIdentifiersImpl adds the VisuElemBase segment to this prefix in its own
            // constructor. InterfacesIdentifiersImpl on the next line uses the same prefix as
            // given.
            _interfaceIds = new InterfaceIdsIdentifiersImpl(_stPrefix, _base.InterfaceIds);
            _interfaces = new InterfacesIdentifiersImpl(_stPrefix, _base.Interfaces);
        }

        /// <summary>
        /// Normalizes a raw prefix by trimming whitespace and appending the separator when the
        /// trimmed text is non-empty and does not already end in one. For example, "  MyLib " gives
        /// "MyLib." with namespace "MyLib", "A.B." stays "A.B." with namespace "A.B", and "" or "
        /// " gives "" for both.
        /// </summary>
        private static string GetNamespaceAndPrefix(string stOrg, out string stNamespace)
        {
            // The caller must pass a non-null string. The constructor checks this before calling,
            // while Debug.Assert is compiled only into debug builds.
            Debug.Assert(stOrg != null);
            
            string stOrgTrimmed = stOrg.Trim();
            // An empty string gets no dot, so an empty prefix stays empty and prefixed names equal
            // the defaults instead of starting with ".".
            if (stOrgTrimmed.Length != 0 && !stOrgTrimmed.EndsWith(c_stNameSpaceSeparator))
            {
                stOrgTrimmed += c_stNameSpaceSeparator;
            }
            // At this point a non-empty result always ends with the separator, so dropping its
            // last character removes exactly that dot. An empty result maps to an empty namespace,
            // which avoids Substring with a negative length.
            stNamespace = stOrgTrimmed.Length != 0 ? stOrgTrimmed.Substring(0, stOrgTrimmed.Length - 1) : string.Empty; // return the namespace not including the dot
            return stOrgTrimmed;
        }

        #endregion
        #region ILibraryIdentifiers Members

        /// <summary>
        /// Each string property recomputes the concatenation on every access. With prefix "MyLib."
        /// and a default name X the result is "MyLib.X", and with an empty prefix it is X itself.
        /// </summary>
        public string LinearMemManInitForOnlineChange => _stPrefix + _base.LinearMemManInitForOnlineChange;

        /// <summary>
        /// The prefix is joined as plain text, with no separator added between the prefix and the
        /// default name. The trailing dot from GetNamespaceAndPrefix is what separates the two.
        /// </summary>
        public string VisuStructClientData => _stPrefix + _base.VisuStructClientData;

        /// <summary>
        /// The grouping properties return the facades built in the constructor rather than the
        /// default groups, so each member read through them is qualified as its facade decides.
        /// </summary>
        public IVisuClientObjectManagerIdentifiers VisuClientObjectManagerIdentifiers => _visuClientObjectMgrIdents;

        public IVisuClientObjectIdentifiers VisuClientObjectIdentifiers => _visuClientObjectIdents;

        public IVisuClientAnimationIdentifiers VisuClientAnimationIdentifiers => _visuClientAnimationIdents;

        /// <summary>
        /// Trace identifiers come back without any qualification, because TraceIdentifiersImpl
        /// forwards every member from the default group.
        /// </summary>
        public ILibraryTraceIdentifiers TraceIdentifiers => _traceIdents;

        /// <summary>
        /// Table and alarm table identifiers are likewise forwarded without the prefix by their
        /// facades.
        /// </summary>
        public ILibraryTableIdentifiers TableIdentifiers => _tableIdents;

        public ILibraryAlarmTableIdentifiers AlarmTableIdentifiers => _alarmTableIdents;

        /// <summary>
        /// Every element info member read through this facade is prefixed.
        /// </summary>
        public ILibraryElementInfoIdentifiers ElementInfoIdentifiers => _elemInfoIdents;

        public ILibraryAnimationFbIdentifiers AnimationIdentifiers => _animationIdents;

        public ILibraryVersionVariables VersionIdentifiers => _versionIdents;

        /// <summary>
        /// For Interface accessing in Visualization lib.
        /// </summary>
        public ILibraryInterfaceIds InterfaceIds => _interfaceIds;

        /// <summary>
        /// The Interfaces facade prefixes the interface names with the plain prefix, without the
        /// VisuElemBase segment that InterfaceIds adds.
        /// </summary>
        public ILibraryInterfaces Interfaces => _interfaces;

        public string VisuStructPoint => _stPrefix + _base.VisuStructPoint;

        public string VisuStructBackgroundAndStaticElementDrawing => _stPrefix + _base.VisuStructBackgroundAndStaticElementDrawing;

        public string Visu_FctCallFrameSetPathElementInfo => _stPrefix + _base.Visu_FctCallFrameSetPathElementInfo;
         
        public string Visu_FctGetVisuType => _stPrefix + _base.Visu_FctGetVisuType;

        public string VisuStructFont => _stPrefix + _base.VisuStructFont;

        public string VisuManagerInst => _stPrefix + _base.VisuManagerInst;

        public string VisuEnumCursor => _stPrefix + _base.VisuEnumCursor;

        public string Visu_FbComplexElementCallBase => _stPrefix + _base.Visu_FbComplexElementCallBase;

        public string Visu_StructElementInfo => _stPrefix + _base.Visu_StructElementInfo;

        public string VisuStructSimpleRectangle => _stPrefix + _base.VisuStructSimpleRectangle;

        public string VisuFbCommandBuffer => _stPrefix + _base.VisuFbCommandBuffer;

        public string VisuGlobalDynamicTextTranslator => _stPrefix + _base.VisuGlobalDynamicTextTranslator;

        public string LinearMemoryManager => _stPrefix + _base.LinearMemoryManager;

        public string Visu_FbSettingsMgr_Base => _stPrefix + _base.Visu_FbSettingsMgr_Base;

        public string VisuStructEvent => _stPrefix + _base.VisuStructEvent;

        public string VisuFbAnalyzeTextVars => _stPrefix + _base.VisuFbAnalyzeTextVars;

        public string VisuStructColors => _stPrefix + _base.VisuStructColors;

        public string VisuStructElementLook => _stPrefix + _base.VisuStructElementLook;

        public string VisuEnumHorizontalAlignment => _stPrefix + _base.VisuEnumHorizontalAlignment;

        public string VisuEnumVerticalAlignment => _stPrefix + _base.VisuEnumVerticalAlignment;

        public string AddtionalClientDataManagerInst => _stPrefix + _base.AddtionalClientDataManagerInst;

        public string MemoryManagerItf => _stPrefix + _base.MemoryManagerItf;

        public string MemoryManagerInst => _stPrefix + _base.MemoryManagerInst;

        public string Visu_FctGetMaximalElementsInList => _stPrefix + _base.Visu_FctGetMaximalElementsInList;

        public string Visu_FctGetMaximalElements => _stPrefix + _base.Visu_FctGetMaximalElements;

        public string Visu_FctInvalidateAll => _stPrefix + _base.Visu_FctInvalidateAll;

        public string Visu_HandleOnlineChangeForClients => _stPrefix + _base.Visu_HandleOnlineChangeForClients;

        public string Visu_FctAssignElemNumbers => _stPrefix + _base.Visu_FctAssignElemNumbers;

        public string Visu_FctDeriveMaximalElementCountInAllVisus => _stPrefix + _base.Visu_FctDeriveMaximalElementCountInAllVisus;

        public string Visu_Dbf_Fixed => _stPrefix + _base.Visu_Dbf_Fixed;

        public string Visu_Dbf_NoBgColor => _stPrefix + _base.Visu_Dbf_NoBgColor;

        public string Visu_FctHandleVisuBackground => _stPrefix + _base.Visu_FctHandleVisuBackground;

        public string Visu_FctDrawBackgroundAndStaticElements => _stPrefix + _base.Visu_FctDrawBackgroundAndStaticElements;

        public string Visu_FctDrawBackgroundAndStaticElements2 => _stPrefix + _base.Visu_FctDrawBackgroundAndStaticElements2;
         
        public string Visu_Vf_SetFullRepaint => _stPrefix + _base.Visu_Vf_SetFullRepaint;

        /// <summary>
        /// Even the Null identifier is qualified like any other entry, so with a non-empty prefix
        /// it no longer equals the default Null name.
        /// </summary>
        public string Null => _stPrefix + _base.Null;

        public string VisuSettingsItf => _stPrefix + _base.VisuSettingsItf;

        public string Visu_Complex_Init => _stPrefix + _base.Visu_Complex_Init;
         
        public string Visu_Complex_Update => _stPrefix + _base.Visu_Complex_Update;

        public string Visu_Resources => _stPrefix + _base.Visu_Resources;

        public string Visu_OtherComponents => _stPrefix + _base.Visu_OtherComponents;

        public string Visu_FctResourcesExitHelp => _stPrefix + _base.Visu_FctResourcesExitHelp;

        public string VisuStructDynamicTexts => _stPrefix + _base.VisuStructDynamicTexts;

        public string Visu_FctForwardElementInfoCall => _stPrefix + _base.Visu_FctForwardElementInfoCall;

        public string Visu_Prg => _stPrefix + _base.Visu_Prg;

        public string Visu_TypeString => _stPrefix + _base.Visu_TypeString;

        public string Visu_EnumPaintFlags => _stPrefix + _base.Visu_EnumPaintFlags;
         
        public string DefaultKeyhandlerItf => _stPrefix + _base.DefaultKeyhandlerItf;

        public string InitOnStartupInstance => _stPrefix + _base.InitOnStartupInstance;

        public string ICallOnInitialize => _stPrefix + _base.ICallOnInitialize;

        public string Visu_FctBuildMouseEventOnElem => _stPrefix + _base.Visu_FctBuildMouseEventOnElem;

        public string VisuStruct_StyleEntry => _stPrefix + _base.VisuStruct_StyleEntry;

        public string VisuEnum_StyleEntryType => _stPrefix + _base.VisuEnum_StyleEntryType;

        public string VisualizationStyle => _stPrefix + _base.VisualizationStyle;

        /// <summary>
        /// StandardConcat and StandardLen receive the same plain prefix as the visualization names.
        /// This differs from StuConcat at the end of the list, which also gets the VisuElemBase
        /// segment.
        /// </summary>
        public string StandardConcat => _stPrefix + _base.StandardConcat;

        public string StandardLen => _stPrefix + _base.StandardLen;

        public string VisuFctGetTypeSize => _stPrefix + _base.VisuFctGetTypeSize;

        public string Visu_FctActivateDataServerVar => _stPrefix + _base.Visu_FctActivateDataServerVar;

        public string Visu_FctActivateDataSourcesVar => _stPrefix + _base.Visu_FctActivateDataSourcesVar;

        public string Visu_DialogResult => _stPrefix + _base.Visu_DialogResult;

        /// <summary>
        /// The reference receives the prefix, while the declaration on the next line keeps the
        /// default name. The two strings therefore differ whenever the prefix is non-empty.
        /// </summary>
        public string DynamicTextTranslatorInstRef => _stPrefix + _base.DynamicTextTranslatorInstRef;

        /// <summary>
        /// Returned unqualified, unlike the other string members of this class apart from the
        /// pass-through groups.
        /// </summary>
        public string DynamicTextTranslatorInstDecl => _base.DynamicTextTranslatorInstDecl;

        public string VisuFctCalculateSurroundingSimpleRectOfElemArray => _stPrefix + _base.VisuFctCalculateSurroundingSimpleRectOfElemArray;

        public string VisuStructArrayAddresses => _stPrefix + _base.VisuStructArrayAddresses;

        public string VisuStructTwoDimensionalArrayElementCallParam => _stPrefix + _base.VisuStructTwoDimensionalArrayElementCallParam;

        public string VisuFbAnalyzeTwoDimensionalArray => _stPrefix + _base.VisuFbAnalyzeTwoDimensionalArray;

        public string VisuEnumArrayType => _stPrefix + _base.VisuEnumArrayType;

        public string TouchHandlingFlag => _stPrefix + _base.TouchHandlingFlag;

        public string Visu_OnlinechangeNotify => _stPrefix + _base.Visu_OnlinechangeNotify;

        public string Visu_SetCodegenFeatureSupport => _stPrefix + _base.Visu_SetCodegenFeatureSupport;

        public string Visu_PRG_bFirstCall => _stPrefix + _base.Visu_PRG_bFirstCall;

        public string VisuFbNamespaceTable => _stPrefix + _base.VisuFbNamespaceTable;

        public string VisuStructNamespace => _stPrefix + _base.VisuStructNamespace;

        public string VisuStructNamespaceProjectIdent => _stPrefix + _base.VisuStructNamespaceProjectIdent;

        public string VisuStructLibInfo => _stPrefix + _base.VisuStructLibInfo;

        public string VisuStructLibHierarchy => _stPrefix + _base.VisuStructLibHierarchy;

        public string VisuStructLibReference => _stPrefix + _base.VisuStructLibReference;

        public string VisuFbLibHierarchy => _stPrefix + _base.VisuFbLibHierarchy;

        /// <summary>
        /// The only direct member of this class that is qualified by the VisuElemBase segment. With
        /// "MyLib." it yields "MyLib.VisuElemBase." followed by the default name.
        /// </summary>
        public string StuConcat => _stPrefixVisuElemBase + _base.StuConcat;

        #endregion

        #region Equals & GetHashCode
        /// <summary>
        /// Equality depends only on the normalized prefix, compared ordinally while ignoring case.
        /// The rest of the state is derived from the prefix and a fresh default instance. For
        /// example, "mylib." and "MyLib." are equal, and so are raw inputs " MyLib" and "MyLib."
        /// once normalized.
        /// </summary>
        public override bool Equals(object obj)
        {
            NamespacePrefixedLibraryIdentifiers oOther = obj as NamespacePrefixedLibraryIdentifiers;
            // Null, and any object that is not this exact class or a subclass of it, compares
            // unequal, including other ILibraryIdentifiers implementations.
            if (oOther == null)
                return false;
            return string.Compare(_stPrefix, oOther._stPrefix, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Hashes the upper-cased prefix so that prefixes differing only in letter case produce the
        /// same hash, matching the case-insensitive comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _stPrefix.ToUpperInvariant().GetHashCode();
        }
        #endregion

        #region Facade implementations
        /// <summary>
        /// Qualifies only the type name VisuClientObjectMgr. The other members are names used
        /// within that type and are forwarded unprefixed.
        /// </summary>
        private class VisuClientObjectManagerIdentifiersImpl : IVisuClientObjectManagerIdentifiers
        {
            /// <summary>
            /// Prefix received from the outer constructor. Only VisuClientObjectMgr reads it.
            /// </summary>
            private string _stPrefix;
            private IVisuClientObjectManagerIdentifiers _base;

            public VisuClientObjectManagerIdentifiersImpl(string stPrefix, IVisuClientObjectManagerIdentifiers baseImpl)
            {
                // Preconditions that are checked only in debug builds. A release build stores
                // whatever it receives.
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }


            #region IVisuClientObjectManagerIdentifiers Members

            public string VisuClientObjectMgr => _stPrefix + _base.VisuClientObjectMgr;

            public string pIElemArray => _base.pIElemArray;

            public string nClientObjects => _base.nClientObjects;

            public string pClientObjectArray => _base.pClientObjectArray;

            public string pElementIndexOffsetArray => _base.pElementIndexOffsetArray;

            #endregion
        }

        /// <summary>
        /// Follows the same pattern: VisuClientObject is prefixed, and pAnimation is forwarded
        /// unchanged.
        /// </summary>
        private class VisuClientObjectIdentifiersImpl : IVisuClientObjectIdentifiers
        {
            private string _stPrefix;
            private IVisuClientObjectIdentifiers _base;

            public VisuClientObjectIdentifiersImpl(string stPrefix, IVisuClientObjectIdentifiers baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region IVisuClientObjectIdentifiers Members

            public string VisuClientObject => _stPrefix + _base.VisuClientObject;

            public string pAnimation => _base.pAnimation;

            #endregion
        }

        /// <summary>
        /// Prefixes only the data type name VisuClientAnimationData. Duration and BringToForeground
        /// come back as the default names.
        /// </summary>
        private class VisuClientAnimationIdentifiersImpl : IVisuClientAnimationIdentifiers
        {
            private string _stPrefix;
            private IVisuClientAnimationIdentifiers _base;

            public VisuClientAnimationIdentifiersImpl(string stPrefix, IVisuClientAnimationIdentifiers baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region IVisuClientAnimationIdentifiers Members

            public string VisuClientAnimationData => _stPrefix + _base.VisuClientAnimationData;

            public string Duration => _base.Duration;

            public string BringToForeground => _base.BringToForeground;

            #endregion
        }

        /// <summary>
        /// Stores a prefix but returns every trace, trend and plot identifier straight from the
        /// default group. The prefix value passed in therefore has no effect on any result.
        /// </summary>
        private class TraceIdentifiersImpl : ILibraryTraceIdentifiers
        {
            private string _stPrefix;
            private ILibraryTraceIdentifiers _base;

            public TraceIdentifiersImpl(string stPrefix, ILibraryTraceIdentifiers baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region ILibraryTraceIdentifiers Members

            public string VisuFbElemTrace => _base.VisuFbElemTrace;

            public string VisuFbElemRuntimeTrace => _base.VisuFbElemRuntimeTrace;

            public string VisuStructTraceVarInfo => _base.VisuStructTraceVarInfo;

            public string VisuStructElementCallParamTrace => _base.VisuStructElementCallParamTrace;

            public string VisuStructElementCallParamTrace2 => _base.VisuStructElementCallParamTrace2;

            public string ITraceMgrVariable => _base.ITraceMgrVariable;

            public string VisuFbTraceMgrVariable => _base.VisuFbTraceMgrVariable;

            public string IGeneratedCodeCallback => _base.IGeneratedCodeCallback;

            public string IGeneratedCodeCallback3 => _base.IGeneratedCodeCallback3;

            public string IGeneratedCodeCallback6 => _base.IGeneratedCodeCallback6;

            public string VisuFbTraceMgrPacket => _base.VisuFbTraceMgrPacket;

            public string VisuStructElementCallError => _base.VisuStructElementCallError;

            public string ETriggerFlags => _base.ETriggerFlags;

            public string EAddressFlags => _base.EAddressFlags;

            public string VisuFbPlotAxis => _base.VisuFbPlotAxis;

            public string VisuFbPlotDiagram => _base.VisuFbPlotDiagram;

            public string VisuFbPlot => _base.VisuFbPlot;

            public string VisuFbTraceGeneratedCodeCallbackLocal => _base.VisuFbTraceGeneratedCodeCallbackLocal;

            public string VisuFbTraceGeneratedCodeCallbackRemote => _base.VisuFbTraceGeneratedCodeCallbackRemote;

            public string TrendStructElementCallParam => _base.TrendStructElementCallParam;

            public string TrendFbTraceGeneratedCodeCallbackLocal => _base.TrendFbTraceGeneratedCodeCallbackLocal;

            public string TrendFbTraceGeneratedCodeCallbackRemote => _base.TrendFbTraceGeneratedCodeCallbackRemote;

            public string VisuFbElemTrend => _base.VisuFbElemTrend;

            public string VisuFctGetStringApproxMeasurer => _base.VisuFctGetStringApproxMeasurer;

            public string VisuFctSetFontInformation => _base.VisuFctSetFontInformation;

            public string ITrendStorageWriter => _base.ITrendStorageWriter;

            public string VisuFctGetMinMaxTimestamps => _base.VisuFctGetMinMaxTimestamps;

            public string VisuFctGetTooltipVariable => _base.VisuFctGetTooltipVariable;

            public string VisuFctGetVariableValue => _base.VisuFctGetVariableValue;

            public string VisuFctGetVariableValue2 => _base.VisuFctGetVariableValue2;

            public string IBoolVarAnalyzer => _base.IBoolVarAnalyzer;

            public string TraceFbBoolVarAnalyzer => _base.TraceFbBoolVarAnalyzer;

            public string TraceFctSetBoolVarAnalyzer => _base.TraceFctSetBoolVarAnalyzer;

            public string TraceFctIsVariableVisible => _base.TraceFctIsVariableVisible;

            public string EAxisScaleMode => _base.EAxisScaleMode;

            public string VisuFbAxisSettings => _base.VisuFbAxisSettings;

            public string IAxisSettings => _base.IAxisSettings;

            /// <summary>
            /// Version condition names are forwarded like every other member of this class, with no
            /// qualification.
            /// </summary>
            public string _VISUFPLOT_VERSION_LARGEROREQUAL_3_5_7_0_ => _base._VISUFPLOT_VERSION_LARGEROREQUAL_3_5_7_0_;

            public string _VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_7_0 => _base._VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_7_0;

            public string _VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_11_0 => _base._VISUELEMTRACE_VERSION_LARGEROREQUAL_3_5_11_0;

            public string _TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_ => _base._TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_;

            public string TraceFctSetAxisSettings => _base.TraceFctSetAxisSettings;

            public string EPlotAxisType => _base.EPlotAxisType;

            public string IPlotAxis => _base.IPlotAxis;

            public string IPlot => _base.IPlot;

            public string TraceFctSetPlots => _base.TraceFctSetPlots;

            public string TraceFctSetAdditionalYAxes => _base.TraceFctSetAdditionalYAxes;

            public string TraceFctSetActiveYAxis => _base.TraceFctSetActiveYAxis;

            public string TraceFctSetStyleColors => _base.TraceFctSetStyleColors;

            public string EDiagramBackground => _base.EDiagramBackground;

            public string TraceFctSuppressWhiteBackground => _base.TraceFctSuppressWhiteBackground;

            public string TraceFctRegisterVariable => _base.TraceFctRegisterVariable;

            #endregion
        }

        /// <summary>
        /// Forwards both table identifiers unchanged, and the stored prefix is not applied to
        /// either.
        /// </summary>
        private class TableIdentifiersImpl : ILibraryTableIdentifiers
        {
            private string _stPrefix;
            private ILibraryTableIdentifiers _base;

            public TableIdentifiersImpl(string stPrefix, ILibraryTableIdentifiers baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region ILibraryTableIdentifiers Members

            public string VisuFbElemTable => _base.VisuFbElemTable;

            public string VisuStructElementCallParam => _base.VisuStructElementCallParam;

            #endregion
        }

        /// <summary>
        /// Forwards every alarm table identifier unchanged, and the stored prefix is not applied to
        /// any of them.
        /// </summary>
        private class AlarmTableIdentifiersImpl : ILibraryAlarmTableIdentifiers
        {
            private string _stPrefix;
            private ILibraryAlarmTableIdentifiers _base;

            public AlarmTableIdentifiersImpl(string stPrefix, ILibraryAlarmTableIdentifiers baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region ILibraryAlarmTableIdentifiers Members

            public string VisuFbElemAlarmTabularElement => _base.VisuFbElemAlarmTabularElement;

            public string VisuStructAlarmTableElementCallParam3 => _base.VisuStructAlarmTableElementCallParam3;

            public string Alarm => _base.Alarm;

            /// <summary>
            /// This has the same name as the trace facade's IGeneratedCodeCallback, but each is
            /// read from its own default group.
            /// </summary>
            public string IGeneratedCodeCallback => _base.IGeneratedCodeCallback;

            public string IAlarmMetaObjectStub3 => _base.IAlarmMetaObjectStub3;

            public string IAlarmMetaObjectStub5 => _base.IAlarmMetaObjectStub5;

            public string VisuFbAlarmMetaObjectStub => _base.VisuFbAlarmMetaObjectStub;

            public string VisuFctSetFontInformation => _base.VisuFctSetFontInformation;

            public string VisuFctGetStringApproxMeasurer => _base.VisuFctGetStringApproxMeasurer;

            public string VisuFctGetAlarmStorageErrorCode => _base.VisuFctGetAlarmStorageErrorCode;

            public string IAlarmClass => _base.IAlarmClass;

            public string _ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_ => _base._ALARMMANAGER_VERSION_LARGEROREQUAL_3_5_7_0_;

            public string ValueTypeBundle => _base.ValueTypeBundle;

            public string VisuFbServiceAlarmMetaObjectStub => _base.VisuFbServiceAlarmMetaObjectStub;

            public string VisuFbAlarmTableGeneratedCodeCallbackServiceBased => _base.VisuFbAlarmTableGeneratedCodeCallbackServiceBased;

            public string VisuFbAlarmBannerGeneratedCodeCallbackServiceBased => _base.VisuFbAlarmBannerGeneratedCodeCallbackServiceBased;

            public string VisuStructAlarmClassDescription => _base.VisuStructAlarmClassDescription;

            public string VisuStructAlarmGroupDescription => _base.VisuStructAlarmGroupDescription;

            public string VisuStructAlarmDescription => _base.VisuStructAlarmDescription;

            #endregion
        }

        /// <summary>
        /// Unlike the pass-through groups, this facade prefixes every member. For example, "MyLib."
        /// is followed by the default MaxSubElemCount name.
        /// </summary>
        private class ElemInfoIdentifiersImpl : ILibraryElementInfoIdentifiers
        {
            private string _stPrefix;
            private ILibraryElementInfoIdentifiers _base;

            public ElemInfoIdentifiersImpl(string stPrefix, ILibraryElementInfoIdentifiers baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region ILibraryElementInfoIdentifiers Members

            /// <summary>
            /// The prefix is plain text joined in front of the name, so an empty prefix returns the
            /// default name unchanged.
            /// </summary>
            public string MaxSubElemCount => _stPrefix + _base.MaxSubElemCount;

            public string SetFramePath => _stPrefix + _base.SetFramePath;

            public string MouseDownHandlingInfo => _stPrefix + _base.MouseDownHandlingInfo;

            public string GetDialogMemorySize => _stPrefix + _base.GetDialogMemorySize;

            public string IsDialogOpaque => _stPrefix + _base.IsDialogOpaque;

            public string ResultOk => _stPrefix + _base.ResultOk;

            public string ResultServiceUnknown => _stPrefix + _base.ResultServiceUnknown;

            public string ResultServiceParam => _stPrefix + _base.ResultServiceParam;

            public string DataServerConfiguration => _stPrefix + _base.DataServerConfiguration;

            public string DataSourcesConfiguration => _stPrefix + _base.DataSourcesConfiguration;

            public string VisuVisibility => _stPrefix + _base.VisuVisibility;

            public string AssignInitValues => _stPrefix + _base.AssignInitValues;

            public string NestedEditElement => _stPrefix + _base.NestedEditElement;

            public string SetDialogFlags => _stPrefix + _base.SetDialogFlags;

            public string SetDialogInterfaceValues => _stPrefix + _base.SetDialogInterfaceValues;

            public string DialogStructDefaultInit => _stPrefix + _base.DialogStructDefaultInit;

            public string GetVisuSizeAlgorithmVersion => _stPrefix + _base.GetVisuSizeAlgorithmVersion;

            public string GetClientObjectInfo => _stPrefix + _base.GetClientObjectInfo;

            public string SetClientObjectClientSpecificData => _stPrefix + _base.SetClientObjectClientSpecificData;

            public string FrameForwardInputsToReference => _stPrefix + _base.FrameForwardInputsToReference;

            #endregion
        }

        /// <summary>
        /// Every version variable name is qualified by the namespace prefix.
        /// </summary>
        private class VersionIdentifiersImpl : ILibraryVersionVariables
        {
            private string _stPrefix;
            private ILibraryVersionVariables _base;

            public VersionIdentifiersImpl(string stPrefix, ILibraryVersionVariables baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region ILibraryVersionVariables Members

            /// <summary>
            /// With prefix "MyLib." this yields "MyLib." followed by the default name for this
            /// version entry. Each of the following entries is built the same way.
            /// </summary>
            public string VisuElemBase_3_1_2_0 => _stPrefix + _base.VisuElemBase_3_1_2_0;

            public string VisuElemBase_3_1_3_0 => _stPrefix + _base.VisuElemBase_3_1_3_0;

            public string VisuElemBase_3_2_0_0 => _stPrefix + _base.VisuElemBase_3_2_0_0;
            public string VisuElemBase_3_3_2_0 => _stPrefix + _base.VisuElemBase_3_3_2_0;

            public string VisuElemBase_3_4_2_0 => _stPrefix + _base.VisuElemBase_3_4_2_0;

            public string VisuElemBase_3_4_4_0 => _stPrefix + _base.VisuElemBase_3_4_4_0;

            public string VisuElemBase_3_5_4_0 => _stPrefix + _base.VisuElemBase_3_5_4_0;

            public string VisuElemBase_3_5_5_0 => _stPrefix + _base.VisuElemBase_3_5_5_0;

            public string VisuElemBase_3_5_6_0 => _stPrefix + _base.VisuElemBase_3_5_6_0;

            public string VisuElemBase_3_5_8_0 => _stPrefix + _base.VisuElemBase_3_5_8_0;

            public string VisuElemBase_3_5_13_0 => _stPrefix + _base.VisuElemBase_3_5_13_0;

            public string VisuElemBase_3_5_14_0 => _stPrefix + _base.VisuElemBase_3_5_14_0;

            public string VisuElemBase_3_5_15_0 => _stPrefix + _base.VisuElemBase_3_5_15_0;

            public string VisuElemBase_3_5_16_0 => _stPrefix + _base.VisuElemBase_3_5_16_0;

            public string VisuInputs_3_3_1_0 => _stPrefix + _base.VisuInputs_3_3_1_0;

            public string VisuInputs_3_3_2_0 => _stPrefix + _base.VisuInputs_3_3_2_0;

            #endregion
        }

        /// <summary>
        /// All five analyze function block names are prefixed. VisuFbAnalyzeTextVars here and the
        /// outer property of the same name use the same prefix, but each reads its default from its
        /// own source.
        /// </summary>
        private class AnimationFbIdentifiersImpl : ILibraryAnimationFbIdentifiers
        {
            private string _stPrefix;
            private ILibraryAnimationFbIdentifiers _base;

            public AnimationFbIdentifiersImpl(string stPrefix, ILibraryAnimationFbIdentifiers baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region ILibraryAnimationFbIdentifiers Members
            public string VisuFbAnalyzeColorVars => _stPrefix + _base.VisuFbAnalyzeColorVars;

            public string VisuFbAnalyzeTextPropertyVars => _stPrefix + _base.VisuFbAnalyzeTextPropertyVars;

            public string VisuFbAnalyzeLookVars => _stPrefix + _base.VisuFbAnalyzeLookVars;

            public string VisuFbAnalyzeStateVars => _stPrefix + _base.VisuFbAnalyzeStateVars;

            public string VisuFbAnalyzeTextVars => _stPrefix + _base.VisuFbAnalyzeTextVars;

            #endregion
        }

        /// <summary>
        /// Builds its own longer prefix. Given "MyLib." it stores "MyLib.VisuElemBase.", so
        /// Visualization becomes "MyLib.VisuElemBase." plus the default name. Given "" it stores
        /// "VisuElemBase.".
        /// </summary>
        private class InterfaceIdsIdentifiersImpl : ILibraryInterfaceIds
        {
            private string _stPrefix;
            private ILibraryInterfaceIds _base;

            public InterfaceIdsIdentifiersImpl(string stPrefix, ILibraryInterfaceIds baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                // Extending the prefix inside this class leaves the outer _stPrefix unchanged for
                // the Interfaces facade, which receives the same argument.
                _stPrefix = stPrefix + c_stDefaultNamespaceVisuElemBase + c_stNameSpaceSeparator;
                _base = baseImpl;
            }

            #region ILibraryInterfaceIds Members
            /// <summary>
            /// Each of the three interface ids uses the extended prefix stored by the constructor.
            /// </summary>
            public string Visualization => _stPrefix + _base.Visualization;

            public string VisualElement => _stPrefix + _base.VisualElement;

            public string VisualizationDialog => _stPrefix + _base.VisualizationDialog;

            #endregion
        }

        /// <summary>
        /// Prefixes every interface name with the plain outer prefix. IVisualization and the other
        /// interfaces are therefore qualified without the VisuElemBase segment that InterfaceIds
        /// uses.
        /// </summary>
        private class InterfacesIdentifiersImpl : ILibraryInterfaces
        {
            private string _stPrefix;
            private ILibraryInterfaces _base;

            public InterfacesIdentifiersImpl(string stPrefix, ILibraryInterfaces baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }

            #region ILibraryInterfaces Members
            /// <summary>
            /// With prefix "MyLib." this yields "MyLib." plus the default name, and an empty prefix
            /// returns the default unchanged. The same holds for every member below.
            /// </summary>
            public string IVisualization => _stPrefix + _base.IVisualization;

            public string IVisualElement => _stPrefix + _base.IVisualElement;

            public string IVisualizationDialog => _stPrefix + _base.IVisualizationDialog;

            public string IDialogManager => _stPrefix + _base.IDialogManager;

            public string IVisuTextTranslator => _stPrefix + _base.IVisuTextTranslator;

            public string IComplexElementCall => _stPrefix + _base.IComplexElementCall;

            public string IProvidesTabOrder => _stPrefix + _base.IProvidesTabOrder;

            public string IProvidesContainerSize => _stPrefix + _base.IProvidesContainerSize;

            public string IProvidesElementName => _stPrefix + _base.IProvidesElementName;

            public string IVisibilityInfo => _stPrefix + _base.IVisibilityInfo;

            public string IVisualisationCallerInfo => _stPrefix + _base.IVisualisationCallerInfo;

            #endregion
        }
        #endregion
    }
}
