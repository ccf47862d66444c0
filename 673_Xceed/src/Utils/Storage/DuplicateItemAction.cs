/*
 * Internal enum of three actions, Replace, Rename and Skip, valued 0 to 2.
 */
namespace Xceed.Utils.Storage
{
	enum DuplicateItemAction
	{
		Replace,
		Rename,
		Skip
	}
}
