/*
 * Base of all type descriptions, reporting the IEC type class, which kind of description it is,
 * and its sizes on the client and native sides.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface IIecVarAccessTypeDesc
	{
		string ImplicitVariableName { get; set; }

		TypeClass TypeClass { get; }

		TypeDescClass TypeDescClass { get; }

		int ClientTypeSize { get; }

		int NativeTypeSize { get; }

		ITypeDescMetadata Metadata { get; set; }
	}
}
