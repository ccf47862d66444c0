/*
 * Declares an internal class, with no members, in the workspace editor namespace.
 */
namespace PELTELOR.ElreVia.WorkspaceEditor
{
	internal class Strings
	{
	}
}
