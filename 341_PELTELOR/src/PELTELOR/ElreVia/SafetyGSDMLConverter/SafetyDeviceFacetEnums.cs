using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter
{
	/// <summary>
	/// Type of an IO channel.
	/// </summary>
	[Serializable]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[XmlType(AnonymousType = true)]
	public enum channelTypeType
	{
		bits = 0,
		@int = 1,
		@uint = 2,
		@float = 3,
		@struct = 4,
		array = 5,
	}

	/// <summary>
	/// Direction of the CRC calculation.
	/// </summary>
	[Serializable]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[XmlType(AnonymousType = true)]
	public enum params_facetTypeCrc_infoDirection
	{
		forward = 0,
		backward = 1,
	}

	/// <summary>
	/// Modification of the CRC calculation.
	/// </summary>
	[Serializable]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[XmlType(AnonymousType = true)]
	public enum params_facetTypeCrc_infoModification
	{
		none = 0,
		reflect_input = 1,
		reflect_output = 2,
		reflect_both = 3,
	}

	/// <summary>
	/// Display format of a parameter.
	/// </summary>
	[Serializable]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[XmlType(AnonymousType = true)]
	public enum params_facetTypeParamDisplay_format
	{
		@default = 0,
		hex = 1,
	}

	/// <summary>
	/// Type of a parameter.
	/// </summary>
	[Serializable]
	[GeneratedCode("xsd", "4.0.30319.1")]
	[XmlType(AnonymousType = true)]
	public enum params_facetTypeParamType
	{
		int_32 = 0,
		int_64 = 1,
		@enum = 2,
		blob = 3,
		text = 4,
		float_32 = 5,
		float_64 = 6,
	}
}
