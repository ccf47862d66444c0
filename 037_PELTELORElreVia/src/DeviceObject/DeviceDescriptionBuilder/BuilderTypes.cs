using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Sorted list in the style of the L collections.
	/// </summary>
	internal class LSortedList<TKey, TValue> : SortedList<TKey, TValue>
	{
	}

	/// <summary>
	/// A builder whose content can be locked against further changes.
	/// </summary>
	internal interface ILockAble
	{
		void SetLock();
	}
}
