/*
 * Holds the gateway clients in insertion order and exposes them as a non-generic ICollection.
 * Copying and enumeration pass straight through to the internal list.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class GatewayClientCollection : ICollection
	{
		readonly LList<IGatewayClient> _alElements = new LList<IGatewayClient>(2);
		
		public void Add(IGatewayClient client)
		{
			_alElements.Add(client);
		}

		#region ICollection Members
		public void CopyTo(Array array, int index)
		{
            _alElements.ToArray().CopyTo(array, index);
		}

        public int Count
        {
            get { return _alElements.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Returns null, so callers get no object to lock on, and the collection also reports
        /// itself as not synchronized.
        /// </summary>
        public object SyncRoot
        {
            get { return null; }
        }

		#endregion

		#region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _alElements.GetEnumerator();
        }

		#endregion
	}
}
