/*
 * Describes a method as a user-defined type, adding its qualified name and the description of its
 * defining signature.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescMethod : ITypeDescUserDef, IIecVarAccessTypeDesc
	{
		string QualifiedMethodName { get; }

		ITypeDescUserDef DefiningSignature { get; }
	}
}
