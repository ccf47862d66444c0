/*
 * Describes an array type by its dimension count, the dimensions themselves and the description of
 * its element type.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescArray : IIecVarAccessTypeDesc
	{
		int DimensionCount { get; }

		IEnumerable<int> Dimensions { get; }

		IIecVarAccessTypeDesc BaseTypeDesc { get; }
	}
}
