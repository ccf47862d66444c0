/*
 * Builds a catalogue of the gateway drivers offered by the clients the environment creates, and
 * looks up drivers, and the client that owns each driver, by GUID. Each lookup runs Initialize
 * while _bInitialized is still false, and after that the collections are reused.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class GatewayClientManager
	{
	    private GatewayDriverCollection _drivers;
	    /// <summary>
	    /// Holds the same drivers as _drivers, except the one whose GUID marks the internals
	    /// driver.
	    /// </summary>
	    private GatewayDriverCollection _driversWithoutInternals;
		private GatewayClientCollection _clients;
		bool _bInitialized = false;
		
		public IGatewayDriver[] GetGatewayDrivers(bool bWithHidden)
		{
			IGatewayDriver[] drivers;
        	if (!_bInitialized)
		        Initialize();

			// Copies into a fresh array, so callers cannot change the stored collections.
			if (bWithHidden)
        	{
        		drivers = new IGatewayDriver[_drivers.Count];
        		_drivers.CopyTo(drivers, 0);
        	}
        	else
        	{
        		drivers = new IGatewayDriver[_driversWithoutInternals.Count];
        		_driversWithoutInternals.CopyTo(drivers, 0);
        	}
        	
            return drivers;
		}

		public IGatewayDriver[] GetGatewayDrivers()
		{
			return GetGatewayDrivers(false);
		}
				
        public IGatewayDriver GetDriver(Guid guidDriver)
        {
        	if (!_bInitialized)
		        Initialize();
		        
       		return _drivers.GetDriver(guidDriver);
        }
		
		public IGatewayClient GetClientForDriver(IGatewayDriver driver)
		{
        	if (!_bInitialized)
		        Initialize();
		        
       		return _drivers.GetClient(driver.DriverGuid);
		}
		
		/// <summary>
		/// Returns null when no driver has this GUID, rather than passing a null driver on.
		/// </summary>
		public IGatewayClient GetClientForDriver(Guid guidDriver)
		{
            IGatewayDriver driver = GetDriver(guidDriver);
            if (driver != null)
                return GetClientForDriver(driver);
            else
                return null;
		}

		void Initialize()
		{
			_clients = new GatewayClientCollection();
			_drivers = new GatewayDriverCollection();
			_driversWithoutInternals = new GatewayDriverCollection();
			
            foreach (IGatewayClient client in APEnvironment.CreateGatewayClients())
            {
                _clients.Add(client);
            }

            // Each driver is stored with the client that reported it, so that GetClient can later
            // map a driver GUID back to its client.
            foreach (IGatewayClient client in _clients)
			{
                foreach (IGatewayDriver driver in client.GetGatewayDrivers())
				{
					_drivers.AddDriver(driver, client);
					if (driver.DriverGuid != new Guid("{758F1D36-D7EE-4450-BBC3-3E1EA3B868E1}")) //Internals driver
					{
						//Add entry to driversHideInternals list
						_driversWithoutInternals.AddDriver(driver, client);
					}
				}
			}
			
			_bInitialized = true;
		}
	}
}
