using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
    /// <summary>
    /// Contains names for all the pre-defined VariableIdentifiers
    /// </summary>
    [ReleasedClass()]
    public abstract class IdentifierConstants
    {
        /// <summary>
        /// The VarName of the VariableWithMetadata struct field "value", that contains the value to be declared.
        /// </summary>
        public const string VAR_WITH_METADATA_STRUCT_VALUE_VAR_NAME = "value";
        /// <summary>
        /// The VarName of the VariableWithMetadata struct field "properties", that contains the metadata to be used for declaration.
        /// </summary>
        public const string VAR_WITH_METADATA_STRUCT_PROPERTIES_VAR_NAME = "properties";
    }
}
