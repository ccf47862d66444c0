using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Numeric values follow declaration order: None 0, All 1, SimpleIdentifiers 2, Prefix 3 and
    /// Regex 4. Only None is explicit, so inserting or reordering members shifts every later value
    /// for any code that holds these as numbers. Each mode past All keeps All's exclusion of "it",
    /// "ot" and "qp" and adds its own rule. The meaning of SymbolAttributeFilterData depends on the
    /// mode: a comma separated prefix list for Prefix, a regular expression for Regex.
    /// GetMatcherForFilterType takes the mode and that string together, so changing one without the
    /// other gives a matcher built from mismatched input. The UInt32 base keeps values unsigned and
    /// matches the other symbol config enums in this file.
    /// </summary>
    [TypeGuid("920738CA-88E7-4433-88F7-4A50C373436A")]
    public enum SymbolAttributeFilterTypes : UInt32
    {
        /// <summary>
        /// the default value means no filtering at all
        /// </summary>
        [ReleasedEnumMember]
        None = 0,
        /// <summary>
        /// Excludes attributes for the HMI views ("it", "ot", "qp")
        /// </summary>
        [ReleasedEnumMember]
        All,
        /// <summary>
        /// Cuts "it", "ot", "qp" like "All" and additionally any attribue which is not a simple identifier
        /// </summary>
        [ReleasedEnumMember]
        SimpleIdentifiers,
        /// <summary>
        /// Additionally the attributes may be excluded using a prefix list
        /// </summary>
        [ReleasedEnumMember]
        Prefix,
        /// <summary>
        /// Additionally the attributes may be excluded using a regular expression
        /// </summary>
        [ReleasedEnumMember]
        Regex,

        // The names the symbol configuration object (114) and its editor use: Off filters
        // nothing, Exclusive drops the HMI view attributes, Inclusive keeps only simple
        // identifiers; the rest name the filters the editor offers.
        Off = None,
        Exclusive = All,
        Inclusive = SimpleIdentifiers,
        AllOpcUaAttributes = 0x100,
        NoOpcUaAttributes,
        CommaSeperatedPrefixList,
        OnlySimpleIdentifiers,
        RegularExpression,
    }

    /// <summary>
    /// The mode, whether attributes are stored in the xml (and whether therefore opc ua comment
    /// nodes will contain them).
    /// </summary>
    [TypeGuid("B2765D18-2203-42FD-A97C-FD0297101580")]
    public enum SymbolCommentFilterType : UInt32
    {
        /// <summary>
        /// No information attached to the variable name of the code
        /// </summary>
        [ReleasedEnumMember]
        None = 0,
        /// <summary>
        /// All ordinary comments (i.e. without // comments, which are used for docu information)
        /// are attached to the variable information in the symbol config
        /// </summary>
        [ReleasedEnumMember]
        NormalComments,
        /// <summary>
        /// All comments with "//" are attached to the variable information in the symbol config.
        /// </summary>
        [ReleasedEnumMember]
        DocuComments,
        /// <summary>
        /// Both type of comments are atached to the variable information in the symbol config.
        /// Normal comments will come first.
        /// </summary>
        [ReleasedEnumMember]
        Both,
        /// <summary>
        /// Same as <c ref="NormalComments"/>. If no normal comments are given but digu comments, the
        /// docu comments are attached.
        /// </summary>
        [ReleasedEnumMember]
        PreferNormalComments,
        /// <summary>
        /// Same as <c ref="DocuComments"/>. If no docu comments are given but normal comments, the
        /// normal comments are attached.
        /// </summary>
        [ReleasedEnumMember]
        PreferDocuComments,

        // The names the symbol configuration object (114) and its editor use: All is both kinds
        // of comment; the rest name the choices the editor offers.
        All = Both,
        InlineCommentsOnly = 0x100,
        DocumentationOnly,
        InlineAndDocumentation,
        InlineCommentsOrDocumentation,
        DocumentationOrInlineComments
    }

    /// <summary>
    /// Bit flags split into two 16-bit halves. Bits 0 to 15 hold runtime content features and bits
    /// 16 to 31 hold XML features. The UInt32 base is required because MaskXml, 0xffff0000, lies
    /// above the range of int. Four XML flags sit exactly 16 bits above a runtime flag.
    /// IncludeComments 0x2 pairs with XmlIncludeComments 0x20000, IncludeAttributes 0x4 with
    /// 0x40000, IncludeTypeNodeAttributes 0x8 with 0x80000, and IncludeExecutables 0x10 with
    /// 0x100000. Bit 16 is XmlIncludeNodeFlags and not a mirror of SupportOPCUA.
    /// UseEmptyNamespaceByDefault, 0x20, has no XML counterpart. A new flag has to fall inside the
    /// mask for its half, or the mask no longer separates it.
    /// </summary>
    [TypeGuid("E4A5EF04-A758-4433-87ED-33F95F57640A")]
    [Flags]
    public enum SymbolConfigContentFeatureFlags : UInt32
    {
        /// <summary>
        /// No content features
        /// </summary>
        [ReleasedEnumMember]
        None = 0x0,

        /// <summary>
        /// Selects the runtime half, bits 0 to 15. This is a mask, not a feature. For example,
        /// (IncludeComments | XmlIncludeComments) &amp; MaskRuntime = 0x00020002 &amp; 0xffff =
        /// 0x2. Setting it as a configured value would switch on every runtime bit at once.
        /// </summary>
        [ReleasedEnumMember]
        MaskRuntime = 0xffff,

        /// <summary>
        /// Selects the XML half, bits 16 to 31. For example, 0x00020002 &amp; MaskXml = 0x00020000,
        /// which is XmlIncludeComments alone. Like MaskRuntime, it is a selector and not a feature
        /// to configure.
        /// </summary>
        [ReleasedEnumMember]
        MaskXml = 0xffff0000,

        /// <summary>
        /// Add specific OPC UA annotations to generated XML file.
        /// </summary>
        [ReleasedEnumMember]
        SupportOPCUA = 1,

        /// <summary>
        /// Include comments
        /// </summary>
        [ReleasedEnumMember]
        IncludeComments = 2,

        /// <summary>
        /// Include attributes
        /// </summary>
        [ReleasedEnumMember]
        IncludeAttributes = 4,

        /// <summary>
        /// Include all attributes of owning type nodes (e.g. those of owning FB OUTPUT elements).
        /// </summary>
        [ReleasedEnumMember]
        IncludeTypeNodeAttributes = 8,

        /// <summary>
        /// Include executables
        /// </summary>
        [ReleasedEnumMember]
        IncludeExecutables = 16,

        /// <summary>
        /// If set, root symbols are created in the global/unnamed namespace by default instead of the project's program (and library) namespaces.
        /// </summary>
        [ReleasedEnumMember]
        UseEmptyNamespaceByDefault = 32,


        /// <summary>
        /// Enable the inclusion of node flags in the XML, i.e. the node "mustworkni" which determines
        /// whether a client must support the node "NI" or not.
        /// </summary>
        [ReleasedEnumMember]
        XmlIncludeNodeFlags = 0x00010000,

        /// <summary>
        /// Include comments in xml
        /// </summary>
        [ReleasedEnumMember]
        XmlIncludeComments = 0x00020000,

        /// <summary>
        /// Include attributes in xml
        /// </summary>
        [ReleasedEnumMember]
        XmlIncludeAttributes = 0x00040000,

        /// <summary>
        /// Include all attributes of type nodes (i.e. OUTPUT elements) in xml
        /// </summary>
        [ReleasedEnumMember]
        XmlIncludeTypeNodeAttributes = 0x00080000,

        /// <summary>
        /// Include executables
        /// </summary>
        [ReleasedEnumMember]
        XmlIncludeExecutables = 0x00100000,

        // The names the symbol configuration object (114) uses: the runtime features under their
        // other names, and the features that have no flag above.
        OPCUA = SupportOPCUA,
        SymbolComments = IncludeComments,
        OPCUAAttributeFlag = IncludeAttributes,
        VariableAttributes = IncludeAttributes,
        TypeNodeCommentsAndAttributes = IncludeTypeNodeAttributes,
        OpcuaMethods = IncludeExecutables,
        OPCUACallExecGlobalVariables = IncludeExecutables,
        TargetDecidesOpcUaCallExec = IncludeExecutables,
        NamespaceDefaultEmpty = UseEmptyNamespaceByDefault,
        OPCUAAttributeComments = 0x40,
        VariableComments = OPCUAAttributeComments,
        OPCUAIncreasedSize = 0x80,
        EnableDirectIO = 0x100,
        OPCUAAttributeFilter = 0x200,
        VariableAttributesFiltered = OPCUAAttributeFilter,
        SymbolCommentFilter = 0x400,
        VariableCommentsFiltered = SymbolCommentFilter,
        TypeNodeCommentsAndAttributesFiltered = 0x800,
        SimulationModeWritesOutputs = 0x1000,
        ExportCallables = XmlIncludeExecutables,
        IncludeSymbolCount = 0x00200000,

        // The names the symbol configuration editor (234) uses: the runtime and XML features
        // under their other names, and the valid text details, which have no flag above.
        RuntimeEnableOpcUa = SupportOPCUA,
        RuntimeEnableOpcUaComments = IncludeComments,
        RuntimeEnableOpcUaAttributes = IncludeAttributes,
        RuntimeInterfaceForTypesEnableExtentionFields = IncludeTypeNodeAttributes,
        IncludeCallablesWithCompilerVersion35110 = IncludeExecutables,
        DumpExecutable = IncludeExecutables,
        EmptyNamespaceIsDefault = UseEmptyNamespaceByDefault,
        EmptyNamesSpacedAsDefaultWithCompilerVersion3512 = UseEmptyNamespaceByDefault,
        EnableValidTextDetails = 0x2000,
        DumpNodeFlags = XmlIncludeNodeFlags,
        WriteCompilerInfoNodeFlagsOnlyWithInterfaceVersion3583 = XmlIncludeNodeFlags,
        XmlIncludeOpcUaComments = XmlIncludeComments,
        XmlIncludeOpcUaAttributes = XmlIncludeAttributes,
        XmlInterfaceForTypesEnableExtentionFields = XmlIncludeTypeNodeAttributes,
        DumpExecutableParams = XmlIncludeExecutables,
        WriteCompilerInfoChecksumIncludeCallablesWithCompilerVersion35110 = XmlIncludeExecutables,
    }

    /// <summary>
    /// The implementation of symbol-relevant calculations from LanguageModel.dll
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject11 : ISymbolConfigObject10
    {
        /// <summary>
        /// Get the symbol configuration XSD, including all include directives, which are specified
        /// in the XSD. Since this XSD-File changes with every content feature setting, this function
        /// returns the final XSD, depending on all content features.
        /// </summary>
        byte[] GetSymbolconfigurationXsd();

        /// <summary>
        /// The mode, how the filter excludes attributes for HMI views. This mode might trim symbol
        /// names (i.e. cut an extension).
        /// </summary>
        SymbolAttributeFilterTypes SymbolAttributeFilterType { get; set; }

		/// <summary>
		/// Computes the filter mode, which is really used. It might be non-trivial.
		/// </summary>
        SymbolAttributeFilterTypes EffectiveSymbolAttributeFilterType { get; }

        /// <summary>
        /// Depending on the SymbolAttributeFilterTypes this is a simple string,
        /// a comma separated list of prefixes resp. an actual regular expression.
        /// </summary>
        string SymbolAttributeFilterData { get; set; }

        /// <summary>
        /// The mode, whether attributes are stored in the xml (and whether therefore opc ua comment
        /// nodes will contain them).
        /// </summary>
        SymbolCommentFilterType SymbolCommentFilterType { get; set; }

		/// <summary>
		/// Computes the filter mode, which is really used.
		/// </summary>
        SymbolCommentFilterType EffectiveSymbolCommentFilterType { get; }

        /// <summary>
        /// Create a filter predicate (filter function) to test symbol names against.
        /// </summary>
        /// <param name="type">the type of the filter</param>
        /// <param name="filterData">the filter data depending on the filter type</param>
        Predicate<string> GetMatcherForFilterType(SymbolAttributeFilterTypes type, string filterData);

        /// <summary>
        /// Compute effective content features from configured content features and target flags
        /// </summary>
        /// <param name="configuredFlags">the configured flags</param>
        /// <returns>calculated content feature flags</returns>
        SymbolConfigContentFeatureFlags CalculateEffectiveContentFeatureFlags(SymbolConfigContentFeatureFlags configuredFlags);
    }
}
