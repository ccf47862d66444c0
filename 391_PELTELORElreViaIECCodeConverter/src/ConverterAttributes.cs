/*
 * Central string keys for converter attributes, nearly all beginning with "ieccodeconversion_",
 * grouped by purpose: data types, omitted or external implementation, client data, publishing,
 * interfaces and factory methods, generic and plain getters and setters, checksums, object types,
 * variable owners, arrays, required externals, defines and deep cloning.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[ReleasedClass]
	public sealed class ConverterAttributes
	{
		public const string CHAR_ARRAY = "ieccodeconversion_character_array";
		public const string REFLECTION_METHOD = "ieccodeconversion_reflection_method";
        /// <summary>
        /// The value's wording ("return_object") differs from the constant's name, so lookups must
        /// match the value text.
        /// </summary>
        public const string OBJECT_RETURNING_METHOD = "ieccodeconversion_return_object";
		public const string DATA_TYPE = "ieccodeconversion_datatype";

		public const string OMIT_CONVERSION = "ieccodeconversion_omit_conversion";
		public const string EXTERNAL_IMPLEMENTATION = "ieccodeconversion_externalimplementation";
        public const string NULL_CONSTANT = "ieccodeconversion_null_constant";

        /// <summary>
        /// These two keys start with "visucodeconversion_" instead of the common prefix, so a
        /// search by that prefix does not find them.
        /// </summary>
        public const string CLIENTSPECIFICDATA = "visucodeconversion_clientspecificdata";
        public const string CLIENTSPECIFICDATA_INDEX = "visucodeconversion_clientspecificdataindex";

        public const string PUBLISH_FUNCTION = "ieccodeconversion_publish_function";

        public const string USEEXISTING_INTERFACE = "ieccodeconversion_useexistinginterface";
        public const string IMPLEMENTEXISTING_INTERFACE = "ieccodeconversion_implementexistinginterface";
        public const string CREATE_FACTORYMETHOD = "ieccodeconversion_createfactorymethod";
        /// <summary>
        /// The value reads "ignoreinfactorymethod", not the constant's word order.
        /// </summary>
        public const string FACTORYMETHOD_IGNOREVARIABLE = "ieccodeconversion_ignoreinfactorymethod";
        public const string FACTORYMETHOD_FBINIT_PARAMETER = "ieccodeconversion_fbinitparameter";
		public const string TYPE_FOR_FACTORYMETHOD = "ieccodeconversion_usetypeforfactory";
		public const string CREATE_ARRAYFACTORYMETHOD = "ieccodeconversion_createarrayfactorymethod";

		public const string CREATE_GENERIC_SETTER = "ieccodeconversion_creategenericsetter";
		public const string CREATE_GENERIC_SETTER_EXPLICITELY = "ieccodeconversion_creategenericsetterexplicitely";

        public const string CREATE_GENERIC_GETTER = "ieccodeconversion_creategenericgetter";
        public const string CREATE_GENERIC_GETTER_EXPLICITELY = "ieccodeconversion_creategenericgetterexplicitely";

        public const string GENERIC_GETTERSETTER_USEVARIABLE = "ieccodeconversion_useforgettersetter";
        public const string GENERIC_GETTERSETTER_NORECURSION = "ieccodeconversion_gettersetter_norecursion";

        /// <summary>
        /// These three values say "generate" in their text although the constant names say CREATE.
        /// </summary>
        public const string CREATE_GETTER = "ieccodeconversion_generategetter";
        public const string CREATE_SETTER = "ieccodeconversion_generatesetter";
        public const string CREATE_GETTERSETTER = "ieccodeconversion_generategettersetter";

		public const string CREATE_CHECKSUM_METHOD = "ieccodeconversion_generate_checksum";
		public const string NO_CHECKSUM_METHOD = "ieccodeconversion_no_checksum";
		public const string USE_GENERATED_CHECKSUM_METHOD = "ieccodeconversion_generate_usegeneratedchecksum";

        public const string ADDITIONAL_OBJECT_TYPE = "ieccodeconversion_additional_objecttype";

        public const string GENERATE_VARIABLEOWNER_CALLBACK = "ieccodeconversion_generate_variableowner_callback";
        public const string VARIABLEOWNER_VARIABLE = "ieccodeconversion_variableowner_variable";

        public const string ARRAY = "ieccodeconversion_array";

        public const string REQUIRED_EXTERNAL_METHOD = "ieccodeconversion_requiredexternalmethod";

        public const string DEFINE_IDENTIFIERS = "ieccodeconversion_define_identifiers";

        /// <summary>
        /// The value is spelled "clonable" while the constant name has "CLONEABLE"; a text match
        /// has to use the value as written.
        /// </summary>
        public const string DEEPLY_CLONEABLE = "ieccodeconversion_deeply_clonable";
    }
}
