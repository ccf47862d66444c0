/*
 * Describes a user-defined type such as a struct or union by its name, POU type class, members,
 * compiled signature id and exported type id.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescUserDef : IIecVarAccessTypeDesc
	{
		string Name { get; }

		string POUTypeClass { get; }

		bool IsUnion { get; }

		IEnumerable<ITypeDescMember> Members { get; }

		int CompiledSignatureId { get; }

		string ExportedTypeId { get; }
	}
}
