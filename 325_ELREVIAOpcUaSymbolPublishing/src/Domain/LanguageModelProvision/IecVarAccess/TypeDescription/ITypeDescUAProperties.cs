/*
 * Describes a user-defined type that wraps a value with properties, giving the value's type and
 * its memory offset within the DUT.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescUAProperties : ITypeDescUserDef, IIecVarAccessTypeDesc
	{
		IIecVarAccessTypeDesc BaseTypeDesc { get; }
		int ValueMemoryOffsetInDUT { get; }
    }
}
