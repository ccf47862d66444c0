using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Storgage class for device owner weak references
	/// </summary>
	public class DeviceOwnerList
	{
		/// <summary>
		/// Adds a owner to the device list
		/// </summary>
		/// <param name="owner">the owner reference</param>
		public void Add(object owner)
		{
			// Walks backwards so RemoveAt does not shift entries not yet visited; dead references
			// are pruned on the way.
			for(int i = _alOwners.Count - 1; i >= 0; i--)
			{
				object obj = _alOwners[i].Target;
				if(obj == null)
					_alOwners.RemoveAt(i);
				else
				{
					// Reference equality: an owner already held is not added twice.
					if(obj == owner)
						return;
				}
			}
			// A weak reference does not keep the owner alive, so a discarded owner drops out on
			// the next Add or Remove.
			_alOwners.Add(new WeakReference(owner));
		}

		/// <summary>
		/// Removes an owner to the device list 
		/// </summary>
		/// <param name="owner">the owner reference</param>
		public void Remove(object owner)
		{
			for(int i = _alOwners.Count - 1; i >= 0; i--)
			{
				object obj = _alOwners[i].Target;
				if(obj == null)
					_alOwners.RemoveAt(i);
				else
				{
					if(obj == owner)
						_alOwners.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Return the number of owners
		/// </summary>
		public int Count
		{
			// May still include owners already collected, since pruning happens only in Add and
			// Remove.
			get { return _alOwners.Count; }
		}

		/// <summary>
		/// Clears the ownerlist
		/// </summary>
		public void Clear()
		{
			_alOwners.Clear();
		}

		/// <summary>
		/// List of owner weak references
		/// </summary>
		private readonly LList<WeakReference> _alOwners = new LList<WeakReference>();
	}
}
