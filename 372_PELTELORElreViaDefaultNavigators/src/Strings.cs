/*
 * Empty type used only as the anchor for resource manager lookups of Folder_Name and
 * Folder_Description.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
	internal class Strings
	{

	}
}
