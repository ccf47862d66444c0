using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// A script object representation of a symbol config object, which gives access to its
    /// settings and to its signatures and datatypes.
    /// </summary>
    [Extends("All symbol config objects", "3.5.10.0", typeof(IScriptObject))]
    [SuppressMessage("Microsoft.Interoperability", "CA1408:DoNotUseAutoDualClassInterfaceType", Justification = "All members of interface are Get-Properties")]
    [ReleasedInterface]
    public interface IScriptSymbolConfigObject : IScriptSymbolConfigObjectMarker
    {
        /// <summary>
        /// The GUID of the client-side layout calculator user has configured.
        /// </summary>
        Guid client_side_layout_calculator_guid { get; set; }

        /// <summary>
        /// The availability of the configured client-side layout calculator. This may return
        /// null if the configured component is not available.
        /// </summary>
        IScriptClientSideLayoutCalculatorDescription client_side_layout_calculator { get; set; }

        /// <summary>
        /// All client-side layout calculator currently available.
        /// </summary>
        IScriptClientSideLayoutCalculatorDescriptionCollection available_client_side_layout_calculators { get; }


        /// <summary>
        /// Setting for the global direct IO access enablement
        /// </summary>
        bool enable_direct_io_access { get; set; }

        /// <summary>
        /// Checks whether direct IO access will really work in effect due to general obstacles
        /// </summary>
        DirectIoAccessObstacles check_effective_direct_io_access();

        /// <summary>
        /// Returns localized explanations for the given general obstacles.
        /// </summary>
        /// <param name="obstacles">The obstacles</param>
        /// <returns>localized explanations for the obstacles</returns>
        IList<string> get_direct_io_obstacle_explanations(DirectIoAccessObstacles obstacles);

        /// <summary>
        /// The configured setting for the content features flags
        /// </summary>
        SymbolConfigContentFeatureFlags content_feature_flags { get; set; }

        /// <summary>
        /// The content features flags which are really used
        /// </summary>
        SymbolConfigContentFeatureFlags effective_content_feature_flags { get; }

        /// <summary>
        /// Get the symbol configuration XSD, including all include directives, which are specified
        /// in the XSD. Since this XSD-File changes with every content feature setting, this function
        /// returns the final XSD, depending on all content features.
        /// </summary>
        /// <returns>a XSD</returns>
        byte[] get_symbol_configuration_xsd();

        /// <summary>
        /// The mode, how the filter excludes attributes for HMI views. This mode might trim symbol
        /// names (i.e. cut an extension).
        /// </summary>
        SymbolAttributeFilterTypes symbol_attribute_filter_type { get; set; }

        /// <summary>
        /// Computes the filter mode, which is really used. It might be non-trivial.
        /// </summary>
        SymbolAttributeFilterTypes effective_symbol_attribute_filter_type { get; }

        /// <summary>
        /// Depending on the SymbolAttributeFilterTypes this is a simple string,
        /// a comma separated list of prefixes resp. an actual regular expression.
        /// </summary>
        string symbol_attribute_filter_data { get; set; }

        /// <summary>
        /// The mode, whether attributes are stored in the xml (and whether therefore opc ua comment
        /// nodes will contain them).
        /// </summary>
        SymbolCommentFilterType symbol_comment_filter_type { get; set; }

        /// <summary>
        /// Computes the filter mode, which is really used.
        /// </summary>
        SymbolCommentFilterType effective_symbol_comment_filter_type { get; }

        /// <summary>
        /// Get all signatures
        /// </summary>
        /// <param name="compile">The compile state of the project</param>
        /// <returns>All signature that are available in the project</returns>
        IScriptSymbolConfigSignatureCollection get_all_signatures(bool compile = true);

        /// <summary>
        /// Get all datatypes
        /// </summary>
        /// <param name="compile">The compile state of the project</param>
        /// <returns>All datatypes that are available in the project</returns>
        IScriptSymbolConfigSignatureCollection get_all_datatypes(bool compile = true);

        /// <summary>
        /// Get all selected signatures
        /// </summary>
        /// <returns>All selected signatures</returns>
        IScriptSymbolConfigSignatureCollection get_only_configured_signatures();

        /// <summary>
        /// Get all selected datatypes
        /// </summary>
        /// <returns>All selected datatypes</returns>
        IScriptSymbolConfigSignatureCollection get_only_configured_datatypes();
    }
}
