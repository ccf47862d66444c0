/*
 * Provides a custom-item list that is always empty and read-only: Count is 0, Contains returns
 * false and IndexOf returns -1, every mutating call throws InvalidOperationException, and
 * enumeration yields nothing.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	public class EmptyCustomItemsList : ICustomItemList
	{
        #region IList Members

	    public ICustomItem this[int nIndex]
	    {
	        // Every index, including 0, throws, since the list holds no items.
	        get { throw new IndexOutOfRangeException(); }
	    }

	    public bool IsReadOnly
	    {
	        get { return true; }
	    }

	    object IList.this[int nIndex]
	    {
	        get { return this[nIndex]; }
	        // Writing through the non-generic IList indexer is rejected like the other mutations.
	        set { throw new InvalidOperationException(); }
	    }

	    public void RemoveAt(int index)
	    {
	        throw new InvalidOperationException("Collection is readonly");
	    }

	    public void Insert(int index, object value)
	    {
	        throw new InvalidOperationException("Collection is readonly");
	    }

	    public void Remove(object value)
	    {
	        throw new InvalidOperationException("Collection is readonly");
	    }

	    public bool Contains(object value)
	    {
	        return false;
	    }

	    public void Clear()
	    {
	        throw new InvalidOperationException("Collection is readonly");
	    }

	    public int IndexOf(object value)
	    {
	        return -1;
	    }

	    public int Add(object value)
	    {
	        throw new InvalidOperationException("Collection is readonly");
	    }

	    public bool IsFixedSize
	    {
	        get { return false; }
	    }

	    #endregion

	    #region ICollection Members

	    public bool IsSynchronized
	    {
	        get { return false; }
	    }

	    public int Count
	    {
	        get { return 0; }
	    }

	    /// <summary>
	    /// There is nothing to copy, so the array and index are not checked.
	    /// </summary>
	    public void CopyTo(Array array, int index)
	    {
	    }

	    public object SyncRoot
	    {
	        get { return this; }
	    }

	    #endregion

	    #region IEnumerable Members

	    public IEnumerator GetEnumerator()
	    {
            // A new zero-length array supplies an enumerator whose first MoveNext returns false.
            return new ICustomItem[0].GetEnumerator();
        }

	    #endregion
	}
}
