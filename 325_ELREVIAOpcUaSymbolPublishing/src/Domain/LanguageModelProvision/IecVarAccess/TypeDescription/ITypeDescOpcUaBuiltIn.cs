/*
 * Describes an OPC UA built-in type, which adds only a name to the base data.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescOpcUaBuiltIn : IIecVarAccessTypeDesc
	{
		string Name { get; }
	}
}
