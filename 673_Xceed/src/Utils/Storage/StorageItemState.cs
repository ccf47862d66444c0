/*
 * Four item states numbered 0 to 3, so UpToDate is the default value.
 */
namespace Xceed.Utils.Storage
{
	enum StorageItemState
	{
		UpToDate,
		NeedUpdate,
		Discarded,
		Unassigned
	}
}
