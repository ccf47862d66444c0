/*
 * Describes one member of a user-defined type: its offsets in IEC memory and on the client,
 * access, initial value, type description and declaration position, plus the settable name of the
 * parent's implicit variable.
 */
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	[ReleasedInterface]
	public interface ITypeDescMember : IAlphabeticallySortableNode
	{
		string Name { get; }

		int IecMemoryOffset { get; }

		int ClientOffset { get; }

		string NodeFlag { get; }

		SymbolAccess EffectiveAccess { get; }

		string Initial { get; }

		INodeMetadata Metadata { get; set; }

		IIecVarAccessTypeDesc TypeDesc { get; }

		int DeclarationIndex { get; }

		string ParentImplicitVarName { get; set; }
	}
}
