/*
 * Gives nodes a lower-case name so they can be sorted alphabetically.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes
{
	[ReleasedInterface]
	public interface IAlphabeticallySortableNode
	{
		string LowerCaseName { get; }
	}
}
