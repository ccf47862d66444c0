/*
 * Describes a subrange of a simple type, bounded by lower and upper borders held as long values.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescSubrange : ITypeDescSimple, IIecVarAccessTypeDesc
	{
		ITypeDescSimple BaseTypeDesc { get; }

		long LowerBorder { get; }

		long UpperBorder { get; }
	}
}
