/*
 * Reads and writes the gateway's COM-port and router settings through a ConfigHandler built from
 * the online device, using the "CmpBlkDrvCom" and "CmpRouter" configuration components. The load
 * methods probe instance numbers from 0 upward and stop at the first instance missing its key
 * value, building each entry through the matching private loader. The insert and delete methods
 * address one instance number and write or remove its individual keys. Loading routers also counts
 * the shared-memory subnets found.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using Lanrovel.PlcDesigner.Essential.Contracts.Gateway;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Gateway
{
	class GatewayData
	{
		private IOnlineDevice5 _onlineDevice;
		private ConfigHandler _configHandler;
		/// <summary>
		/// Running count of router subnets whose interface is "BlkDrvShm". Each LoadRouterInstance
		/// call on this object adds to it.
		/// </summary>
		private int _nNumShmSubnets;


		internal int NumShmSubnets
		{
			get 
			{ 
				return _nNumShmSubnets;
			}
		}

		public GatewayData( IOnlineDevice5 onlineDevice )
		{
			_onlineDevice = onlineDevice;
			_configHandler = new ConfigHandler( onlineDevice );
		}

		/// <summary>
		/// Returns the COM ports with consecutive instance numbers starting at 0, or an empty list
		/// if instance 0 has no Port value.
		/// </summary>
		internal List<ComPort> LoadComPorts()
		{
			List<ComPort> comPorts = new List<ComPort>();
			ConfigItem configAccess = new ConfigComponent( _configHandler, "CmpBlkDrvCom" );
			ConfigItem configItem = configAccess["Com"];
			int i = 0;
			// A gap ends the scan: if ports exist at 0, 1 and 3, only 0 and 1 are returned.
			while( configItem[i]["Port"].Load() != null )
			{
				ComPort loadedComPort = LoadComPort( i );
				comPorts.Add( loadedComPort );
				++i;
			}
			return comPorts;
		}

		private ComPort LoadComPort( int instanceNr )
		{
			ConfigItem configAccess = new ConfigComponent( _configHandler, "CmpBlkDrvCom" );
			ConfigItem configItem = configAccess["Com"];
			ComPort comPort = new ComPort();
			comPort.Name = configItem[instanceNr]["Name"].Load();
			comPort.InstanceNr = instanceNr;
			int nValue = configItem[instanceNr]["Baudrate"].LoadInt();
			// A value of -1 or below is not copied, so the ComPort property keeps its initial
			// value.
			if( nValue > -1 )
				comPort.Baudrate = nValue;
			nValue = configItem[instanceNr]["Port"].LoadInt();
			if( nValue > -1 )
				comPort.Port = nValue;
			comPort.LocalAddress = configItem[instanceNr]["LocalAddress"].Load();
			return comPort;
		}

		/// <summary>
		/// Collects routers from instance 0 upward until LoadRouterInstance returns null for the
		/// first instance without a MainNet.
		/// </summary>
		internal List<CmpRouterInstance> LoadRouters()
		{
			List<CmpRouterInstance> routers = new List<CmpRouterInstance>();
			ConfigItem configAccess = new ConfigComponent( _configHandler, "CmpRouter" );

			int instanceNr = 0;
			while( true )
			{
				ConfigItem router = configAccess[instanceNr];
				Object name = router.Load();

				CmpRouterInstance loadedRouter = LoadRouterInstance( instanceNr );
				if( loadedRouter == null )
					break;
				routers.Add( loadedRouter );

				++instanceNr;
			}
			return routers;
		}

		/// <summary>
		/// Builds one router from its keys, or returns null when MainNet is missing, which is what
		/// ends the LoadRouters loop.
		/// </summary>
		private CmpRouterInstance LoadRouterInstance( int instanceNr )
		{
			ConfigComponent configCmp = new ConfigComponent( _configHandler, "CmpRouter" );
			CmpRouterInstance CmpRouterInst = new CmpRouterInstance();
			ConfigItem router = configCmp[instanceNr];
			
			CmpRouterInst.InstanceNr = instanceNr;
			
			CmpRouterInst.Name = router["Name"].Load();
			CmpRouterInst.MainNet = router["MainNet"].Load();
			if( CmpRouterInst.MainNet == null )
				return null;
			int nValue = router["NumSubnets"].LoadInt();
			if( nValue > -1 )
				CmpRouterInst.NumSubnets = nValue;
			CmpRouterInst.InactivityTimeout = router["InactivityTimeout"].Load();
			CmpRouterInst.AddressUpdateInterval = router["AddressUpdateInterval"].Load();

			// Reads one interface per subnet index below NumSubnets. For example, NumSubnets 2
			// reads SubNet[0] and SubNet[1].
			for( int subnet = 0; subnet < CmpRouterInst.NumSubnets; ++subnet )
			{
				BlockDriverReference subnetInterface = new BlockDriverReference( router["SubNet"][subnet]["Interface"].Load() );
				if( subnetInterface.Name == "BlkDrvShm" )
					_nNumShmSubnets++;
				CmpRouterInst.SubnetInterfaces.Add( subnetInterface );
			}

			return CmpRouterInst;
		}

		/// <summary>
		/// Writes only the fields that are set: non-null strings and a NumSubnets of 0 or more.
		/// Subnet interfaces are not written here.
		/// </summary>
		internal void InsertRouterInstance( int  instanceNr, CmpRouterInstance router)
		{
			ConfigComponent configCmp = new ConfigComponent( _configHandler, "CmpRouter" );
			ConfigItem configRouter = configCmp[instanceNr];
			if( router.Name != null )
				configRouter["Name"].Save( router.Name );
			if( router.MainNet != null )
				configRouter["MainNet"].Save( router.MainNet );
			if( router.NumSubnets > -1 )
				configRouter["NumSubnets"].Save( router.NumSubnets );
			if( router.InactivityTimeout != null )
				configRouter["InactivityTimeout"].Save( router.InactivityTimeout );
			if( router.AddressUpdateInterval != null )
				configRouter["AddressUpdateInterval"].Save( router.AddressUpdateInterval );
		}

		internal void DeleteRouterInstance( int instanceNr )
		{
			ConfigComponent configCmp = new ConfigComponent( _configHandler, "CmpRouter" );
			ConfigItem configRouter = configCmp[instanceNr];
			configRouter["Name"].Delete();
			configRouter["MainNet"].Delete();
			configRouter["NumSubnets"].Delete();
			configRouter["InactivityTimeout"].Delete();
			configRouter["AddressUpdateInterval"].Delete();
		}

		/// <summary>
		/// Writes the four keys of one COM-port instance under "Com".
		/// </summary>
		internal void InsertComPortInstance( int instanceNr, string name, int comPort, int baudrate )
		{
			ConfigComponent configCmp = new ConfigComponent( _configHandler, "CmpBlkDrvCom" );
			ConfigItem configComPort = configCmp[ "Com" ][ instanceNr ];
			configComPort[ "Baudrate" ].Save( baudrate );
			configComPort[ "Port" ].Save( comPort );
			configComPort[ "Name" ].Save( name );
			configComPort[ "LocalAddress" ].Save( comPort );
		}

		/// <summary>
		/// Removes each of the listed keys of the COM-port instance, including keys that the insert
		/// method never writes.
		/// </summary>
		internal void DeleteComPortInstance( int comPortInstNr )
		{
			ConfigComponent configCmp = new ConfigComponent( _configHandler, "CmpBlkDrvCom" );
			ConfigItem configComPort = configCmp[ "Com" ][ comPortInstNr ];
			configComPort[ "Baudrate" ].Delete();
			configComPort[ "Port" ].Delete();
			configComPort[ "EnableAutoAddressing" ].Delete();
			configComPort[ "LocalAddress" ].Delete();
			configComPort[ "Name" ].Delete();
			configComPort[ "Parity" ].Delete();
			configComPort[ "Stopbit" ].Delete();
			configComPort[ "HalfDuplexAutoNegotiate" ].Delete();
			configComPort[ "EnableRtsToggleHandshake" ].Delete();
			configComPort[ "PortTimeout" ].Delete();
			configComPort[ "PhysicalMode" ].Delete();
		}
	}
}
