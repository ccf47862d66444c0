/*
 * Provides a parameter set that never holds parameters: lookups return null or false, Count is 0,
 * AddParameter returns null without storing anything and RemoveParameter does nothing. The three
 * events still store and remove handlers through WeakMulticastDelegate, but nothing in this type
 * raises them.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	public class EmptyParameterSet : IParameterSet
	{
	    #region IParameterSet Members

	    private WeakMulticastDelegate _ehAdded = null;
		public event ParameterEventHandler ParameterAdded
		{
			add
			{
				_ehAdded = WeakMulticastDelegate.CombineUnique(_ehAdded, value);
			}
			remove
			{
				_ehAdded = WeakMulticastDelegate.Remove(_ehAdded, value);
			}
		}
	
		private WeakMulticastDelegate _ehRemoved = null;
		public event ParameterEventHandler ParameterRemoved
		{
			add
			{
				_ehRemoved = WeakMulticastDelegate.CombineUnique(_ehRemoved, value);
			}
			remove
			{
				_ehRemoved = WeakMulticastDelegate.Remove(_ehRemoved, value);
			}
		}
	
		private WeakMulticastDelegate _ehChanged = null;
		public event ParameterChangedEventHandler ParameterChanged
		{
			add
			{
				_ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value);
			}
			remove
			{
				_ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value);
			}
		}

		/// <summary>
		/// Both indexers return null for any index or identifier instead of throwing, so callers
		/// must check the result rather than rely on an exception.
		/// </summary>
		public IDataElement this[int nIndex]
		{
			get { return null; }
		}
		
		public IDataElement this[string stIdentifier]
		{
			get { return null; }
		}

	    public int Count
	    {
	        get { return 0; }
	    }

        public object SyncRoot
        {
            get { return this; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

	    public bool Contains(long lParameterId)
	    {
	        return false;
	    }

        public bool Contains(string stIdentifier)
        {
            return false;
        }

        public void CopyTo(Array array, int index)
        {
        }

        /// <summary>
        /// Enumerates a zero-length array, so a foreach over the set runs no iterations.
        /// </summary>
        public IEnumerator GetEnumerator()
	    {
            return new IParameterSet[0].GetEnumerator();
	    }

        /// <summary>
        /// Returns null rather than a new parameter, so callers must handle a null result, and the
        /// set stays empty.
        /// </summary>
        public IParameter AddParameter(long lId, string stName, AccessRight onlineaccess, AccessRight offlineaccess, ChannelType channeltype, string stType)
        {
            return null;
        }

        public IParameter GetParameter(long lParameterId)
        {
            return null;
        }

        public void RemoveParameter(long lId)
        {
        }

        #endregion
    }
}
