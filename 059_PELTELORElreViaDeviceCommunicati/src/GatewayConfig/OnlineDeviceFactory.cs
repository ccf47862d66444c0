/*
 * Creates an online device for a gateway node by finding a network path to it. The first driver
 * parameter, unless it is "localhost", is parsed as the target address. The up network interfaces
 * are then scanned: a loopback interface with a loopback target gives a device right away, and
 * otherwise the first unicast address that matches the target, or any address when there is none,
 * triggers a synchronous gateway scan. Every other outcome, including any exception, returns null.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	class OnlineDeviceFactory
	{
		
		[Obsolete("Use GatewayController.GetOnlineGateway() instead!")]
		static public IOnlineDevice5 GetGatewayOnlineDevice(GatewayNetworkNode gwNode)
		{
			try
			{	
				UInt16 nGatewayPort = 11743;
				IDeviceAddress ipAddress = gwNode.Gateway.Driver.CreateDeviceAddress();
				
				System.Net.IPAddress newIpAddress = null;

				try
				{
					// if no "localhost", try to read ip from driver
					string stINIWish = gwNode.Gateway.DriverParameters[0] as string;

					// "localhost", like an unparsable parameter, leaves newIpAddress null, so the
					// loopback branch is skipped and any unicast address below is accepted.
					if (stINIWish != "localhost")
					{
						newIpAddress = IPAddress.Parse(stINIWish);
					}
				}
				catch
				{
				}

				// IPv4 Subnet Mask
				byte[] IPv4Mask = new byte[4];
				string stBlkDrvPort = "0001";

				foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (netInterface.OperationalStatus == OperationalStatus.Up)
					{
						if (netInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback &&
							object.Equals(newIpAddress, System.Net.IPAddress.Loopback))
						{
							// connection with a main gateway on the same pc
							ipAddress.SetAddress(stBlkDrvPort.ToUpperInvariant());
							return (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Gateway.Name, ipAddress);
						}
						else
						{
							UnicastIPAddressInformationCollection addresses = netInterface.GetIPProperties().UnicastAddresses;

							// UnicastAddresses: Gets the collection of unicast addresses that are (already) assigned to the cluster. 
							// IP Unicast (+Multicast) - connection with a main gateway on an other pc

							if (addresses.Count > 0)
							{
								foreach (UnicastIPAddressInformation uniAd in addresses)
								{
									if (newIpAddress == null || (newIpAddress != null && object.Equals(newIpAddress, uniAd.Address)))
									{
                                        IPv4Mask = uniAd.IPv4Mask.GetAddressBytes();
										// Addresses with an all-zero IPv4 mask are skipped.
										if (IPv4Mask[0] != 0 || IPv4Mask[1] != 0 || IPv4Mask[2] != 0 || IPv4Mask[3] != 0)
										{
											CommunicationPage comPage = CommPageHelper.GetComPage();
											// A scan already in progress means no device is
											// created from this address, and the loop goes on.
											if (comPage != null && gwNode != null && !comPage.IsScanInProgress(null))
											{
												gwNode.ResolverInfo = new NodeResolverInfo(uniAd.Address, nGatewayPort, PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.Com, BlockDriverFlags.ResolveBlkDrvAddressForPlc, "", null, false);
												ipAddress = comPage.ScanForGatewayByIpAddressSyncronously(null);
												return (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Gateway.Name, ipAddress);
											}
										}
									}
								}
							}
						}
					}

				}
			}
			catch
			{
			}
				
		
			return null;
		}

		/// <summary>
		/// Packs four bytes with the first as the most significant; for example, {192, 168, 0, 1}
		/// gives 0xC0A80001, which is 3232235521. The array needs at least four entries.
		/// </summary>
		static uint ConvertIPtoUINT(byte[] byIP)
		{
			uint uiIP = 0;
			for (int i = 0; i < 4; i++)
			{
				uiIP += ((uint)byIP[3 - i]) << (i * 8);
			}

			return uiIP;
		}
	}
}
