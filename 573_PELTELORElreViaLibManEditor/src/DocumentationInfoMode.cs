/*
 * Documentation states: normal, creating, recreating, none, update impossible, creation error and
 * on demand.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
	public enum DocumentationInfoMode
	{
		Normal,
		Creating,
		Recreating,
		NoDocumentation,
		UpdateImpossibleNewerLibrary,
		CreationError,
		OnDemand
	}
}
