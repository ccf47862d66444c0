/*
 * Indexes gateway drivers by DriverGuid in two parallel dictionaries, one giving the driver and
 * one giving the client that supplied it. AddDriver writes to both, so they stay keyed alike. The
 * ICollection members count, copy and enumerate drivers only.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class GatewayDriverCollection : ICollection
	{
		private readonly LDictionary<Guid, IGatewayClient> _ldictDriverGuidToClient = new LDictionary<Guid, IGatewayClient>();
		private readonly LDictionary<Guid, IGatewayDriver> _ldictDriverGuidToDriver = new LDictionary<Guid, IGatewayDriver>();
		
        public void AddDriver(IGatewayDriver driver, IGatewayClient client)
        {
            _ldictDriverGuidToDriver.Add(driver.DriverGuid, driver);
            _ldictDriverGuidToClient.Add(driver.DriverGuid, client);
        }
		
		public IGatewayClient GetClient(Guid guidDriver)
		{
			IGatewayClient client;
			// For a GUID that was never added, the result is whatever TryGetValue leaves in the
			// out parameter.
			_ldictDriverGuidToClient.TryGetValue(guidDriver, out client);
			return client;
		}
		
		public IGatewayDriver GetDriver(Guid guidDriver)
		{
			IGatewayDriver driver;
			_ldictDriverGuidToDriver.TryGetValue(guidDriver, out driver);
			return driver;
		}

		#region ICollection Members

        /// <summary>
        /// Copies the driver values, not the clients, so the target array must have room for Count
        /// drivers starting at index.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            ((ICollection)_ldictDriverGuidToDriver.Values).CopyTo(array, index);
        }

        public int Count
        {
            get { return _ldictDriverGuidToDriver.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return null; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return _ldictDriverGuidToDriver.Values.GetEnumerator();
        }

        #endregion
	}
}
