/*
 * Collects the fixed text the visualization code converter works with: the namespaces of the
 * generated interfaces, the names of error variables and of paint and error flags, attribute keys
 * read from type nodes, and the names of interfaces and methods. Every member is a compile-time
 * constant. Several entries in Constants are second names for values defined elsewhere in this
 * file or in the IEC code converter, so both names always carry one value.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.Constants
{
	/// <summary>
	/// Sealed holder of constant values; it has no other members.
	/// </summary>
	internal sealed class Constants
	{
		internal const string CONVERTEDIECCODE_INTERFACES_NAMESPACE = "PELTELOR.ElreVia.ConvertedIECCode";
        internal const string PUBLICACCESS_INTERFACES_NAMESPACE = "PELTELOR.ElreVia.VisuGenerated";
		internal const string VISUAL_ELEMENT_ERRORCODE_VARIABLE = "__dwError";
        internal const string VISUAL_ELEMENT_ERRORTEXT_VARIABLE = "__stErrorText";
		internal const string VISUINSTANCEMEMBER_WITHIN_GLOBALCONTEXT = "__theglobalvisualizationinstance__";
		/// <summary>
		/// The no-error code, the dynamic paint flag and the do-not-draw flag are kept as text, not
		/// as numbers; the do-not-draw flag is written in hexadecimal.
		/// </summary>
		internal const string ERRORCODE_NOERROR_VALUE = "0";
		internal const string PAINT_FLAG_DYNAMIC = "2";
        internal const string ERRORCODE_FLAG_DONOTDRAW = "0x80000000";

        // The names the generic access generator reads (written from its callers): the attribute keys of the type
        // nodes (those AdditionalConverterAttributes and the converter's own attributes hold are the same keys), the
        // namespace of the generated public access interfaces and the error ids it reports.
        internal const string Attribute_VisuCodeConversion_GenericSetter_StringTarget = AdditionalConverterAttributes.GENERICSETTER_STRING_TARGET;
        /// <summary>
        /// These two are aliases of AdditionalConverterAttributes keys, so changing a key there
        /// changes these names as well and both stay in step.
        /// </summary>
        internal const string Attribute_VisuCodeConversion_TypeNodeCrcId = AdditionalConverterAttributes.TYPENODE_CRC_ID;
        internal const string Attribute_VisuCodeConversion_GenericSetter_VisualElement = "visucodeconversion_genericsetter_visualelement";
        internal const string Attribute_VisuCodeConversion_GenericSetter_InitializedFlag = "visucodeconversion_genericsetter_initializedflag";
        internal const string Attribute_VisuCodeConversion_ComplexElement_InitProvider = "visucodeconversion_complexelement_initprovider";
        /// <summary>
        /// Taken from the IEC code converter's attribute set instead of being written out here, so
        /// it follows whatever array key that converter defines.
        /// </summary>
        internal const string Attribute_IECCodeConversion_Array = PELTELOR.ElreVia.IECCodeConverter.ConverterAttributes.ARRAY;
        /// <summary>
        /// Same value as PUBLICACCESS_INTERFACES_NAMESPACE under a second name.
        /// </summary>
        internal const string NS_VISU_GENERATED = PUBLICACCESS_INTERFACES_NAMESPACE;
        /// <summary>
        /// The error ids are members of the IEC code converter's ErrorId enum, exposed here under
        /// local names; ErrorIdUnset is its Undefined member.
        /// </summary>
        internal const PELTELOR.ElreVia.IECCodeConverter.ErrorId ErrorIdUnset = PELTELOR.ElreVia.IECCodeConverter.ErrorId.Undefined;
        internal const PELTELOR.ElreVia.IECCodeConverter.ErrorId ErrorMissingCrcIdAttribute = PELTELOR.ElreVia.IECCodeConverter.ErrorId.MissingCrcIdAttribute;
        internal const PELTELOR.ElreVia.IECCodeConverter.ErrorId ErrorInvalidChildElementsListAttribute = PELTELOR.ElreVia.IECCodeConverter.ErrorId.InvalidChildElementsListAttribute;
	}

	/// <summary>
	/// Attribute keys of the converter. TYPENODE_CRC_ID and GENERICSETTER_STRING_TARGET also back
	/// aliases in Constants, and the two SETVALUES keys carry no lowercase prefix, unlike the
	/// others.
	/// </summary>
	internal sealed class AdditionalConverterAttributes
    {
		internal const string GENERICSETTER_STRING_TARGET = "visucodeconversion_genericsetter_stringtarget";
		internal const string TYPENODE_CRC_ID = "visucodeconversion_typenodecrcid";
		internal const string CREATE_GENERIC_DYNAMIC_ARRAY_ELEMENT_GETTER = "visucodeconversion_creategenericdynamicarrayelementgetter";
        internal const string SETVALUES_VARIABLE_USING_CONVERSION = "VariableUsingConversion";
        internal const string SETVALUES_VARIABLE_FOR_CONVERSION = "VariableForConversion";
    }

	/// <summary>
	/// Interface names kept as plain strings.
	/// </summary>
	internal sealed class Interfaces
	{
		internal const string VISUALELEMENT = "IVisualElementIEC";
		internal const string GENERICSETTERPROVIDER = "IGenericSetterProvider";
		internal const string COMPLEXELEMENTCALL = "IComplexElementCall";
		internal const string COMPLEXINPUT = "IComplexInputGenericAccess";
        internal const string COMPLEXINPUT2 = "IComplexInputGenericAccess2";
		internal const string GENERICDYNAMICARRAYELEMENTGETTERPROVIDER = "IDynamicArrayElementGetterProvider";
	}

	/// <summary>
	/// Method names kept as strings, grouped as dynamic array access, generic set and get, instance
	/// creation, and generic execution with error reporting.
	/// </summary>
	internal sealed class Methods
	{
		internal const string DYNAMIC_ARRAY_ELEMENT_GET = "GetDynamicArrayElementGeneric";
		internal const string SET_VALUES_GENERIC = "SetValuesGeneric";
		internal const string GET_VALUE_GENERIC = "GetValueGeneric";
		
		internal const string CREATE_ANIMATION_INSTANCES = "CreateAnimationInstances";
		internal const string CREATE_MULITPLEUSAGE_INSTANCES = "CreateMultipleUsageInstances";

        internal const string EXECUTE_GENERIC = "ExecuteGeneric";
        internal const string EXECUTE_GENERIC2 = "ExecuteGeneric2";
        internal const string SET_ERROR_STATE = "SetErrorState";
        internal const string SET_ERROR_TEXT = "SetErrorText";
    }
}
