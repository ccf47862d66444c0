/*
 * Orders object GUIDs by the sibling Index that the object manager stores for each object, reading
 * both from one project. Objects under different parents compare as equal, and the constructor
 * flag flips the sign of every result.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <exclude/>
	internal class IndexComparerForObjectGuids : System.Collections.Generic.IComparer<System.Guid>
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly bool _bReverseOrder;

		internal IndexComparerForObjectGuids (ObjectManager objectMgr, int nProjectHandle, bool bReverseOrder)
		{
			_objectMgr = objectMgr;
			_nProjectHandle = nProjectHandle;
			_bReverseOrder = bReverseOrder;
		}

		#region IComparer Members

		public int Compare (Guid x, Guid y)
		{
			Core.Objects.IMetaObject metaObj1 = _objectMgr.GetObjectToRead (_nProjectHandle, x);
			Core.Objects.IMetaObject metaObj2 = _objectMgr.GetObjectToRead (_nProjectHandle, y);

			int nComp;
			// different parent, do not compare
			if (metaObj1.ParentObjectGuid == metaObj2.ParentObjectGuid)
			{
				// Example: indexes 5 and 2 give 3, so x sorts after y; with reverse order set the
				// result becomes -3.
				nComp = metaObj1.Index - metaObj2.Index;
			}
			else
			{
				nComp = 0;
			}
			// reverse order beeing set?
			if (_bReverseOrder)
			{
				nComp = -nComp;
			}
			return nComp;
		}

		#endregion
	}
}
