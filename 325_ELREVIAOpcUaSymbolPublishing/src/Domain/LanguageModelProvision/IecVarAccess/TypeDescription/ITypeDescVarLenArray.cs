/*
 * Describes a variable-length array by its element type, dimension count, and the type and stack
 * offset of the variable holding its dimension info.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescVarLenArray : IIecVarAccessTypeDesc
	{
		IIecVarAccessTypeDesc BaseTypeDesc { get; }
		IIecVarAccessTypeDesc DimensionInfoTypeDesc { get; }

		int DimensionCount { get; }
		int DimensionInfoVarStackOffset { get; }
	}
}
