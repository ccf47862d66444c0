using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription
{
	/// <summary>
	/// Metadata that a type description carries into the published address space.
	/// </summary>
	[ReleasedInterface]
	public interface ITypeDescMetadata
	{
	}
}
