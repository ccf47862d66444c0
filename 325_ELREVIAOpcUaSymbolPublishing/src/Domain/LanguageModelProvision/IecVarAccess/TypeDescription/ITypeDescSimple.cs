using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	/// <summary>
	/// A simple type desc: integer, float, char...
	/// </summary>
	[ReleasedInterface]
	public interface ITypeDescSimple : IIecVarAccessTypeDesc
	{
	}
}
