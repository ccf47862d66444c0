// Written from the callers in 487 (declared by no part): the kinds of type descriptions that the
// visitors of the variable access tree tell apart.
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescStruct : ITypeDescUserDef
	{
	}

	[ReleasedInterface]
	public interface ITypeDescPou : ITypeDescUserDef
	{
	}

	[ReleasedInterface]
	public interface ITypeDescEnum : ITypeDescUserDef
	{
	}

	[ReleasedInterface]
	public interface ITypeDescString : ITypeDescSimple
	{
	}
}
