/*
 * Extends node metadata with a node's OPC UA details: formatted display and browse names, node
 * class, type definition and parent reference ids.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
	[ReleasedInterface]
	public interface INodeOpcUaMetadata : INodeMetadata
	{
		string DisplayNameFormatted { get; }

		string BrowseNameFormatted { get; }

		int NodeClassGeneric { get; }

		string TypeDefinitionId { get; }

		string ReferenceIdToParent { get; }
	}
}
