using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
	/// <summary>
	/// Metadata that a node carries into the published address space.
	/// </summary>
	[ReleasedInterface]
	public interface INodeMetadata
	{
	}
}
