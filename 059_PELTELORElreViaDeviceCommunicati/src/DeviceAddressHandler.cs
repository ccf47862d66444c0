/*
 * Resolves device addresses through a gateway by starting an asynchronous gateway operation and
 * then pumping the Windows Forms message loop until a completion callback clears the scan flag, a
 * match turns up, or a timeout passes. Three lookups are offered: by IP address and port, by
 * device name, and by pinging a known address for its target description. All three share instance
 * fields for the gateway, the pending async result, the search criteria and the found address, so
 * one instance runs one lookup at a time. Device callbacks ignore results whose async state is not
 * the current gateway, and completion callbacks end the operation, disconnect and clear the scan
 * flag.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[TypeGuid("{E4609750-8D7E-4eff-A0C5-98572176C1AF}")]
	public class DeviceAddressHandler : IDeviceAddressHandler2
	{
		#region IDeviceAddressHandler Member

		/// <summary>
		/// Set true before each lookup starts and polled by the wait loops; completion callbacks,
		/// catch blocks and the IP lookup's finally block clear it.
		/// </summary>
		bool _bScanInProgress;
		/// <summary>
		/// Pending operation of the current lookup; DeviceCallback rejects callbacks for any other
		/// result, and ResolveBlkDrvAddrComplete ends this one.
		/// </summary>
		IAsyncResult _asyncResForEnumDevices;
		/// <summary>
		/// Gateway of the current lookup; callbacks compare their AsyncState against it to drop
		/// results from other gateways.
		/// </summary>
		IGateway _gw;

		public IDeviceAddress GetDeviceAddressForIPAddress(System.Net.IPAddress ip, ushort usPort, IGateway gateway)
		{
			// Defaults to the UDP block driver with no flags.
			return GetDeviceAddressForIPAddress(ip, usPort, gateway, BlockDriverType.UDP, default(BlockDriverFlags));
		}

			
		/// <summary>
		/// Address set by a device callback; reset to null at the start of each lookup and returned
		/// at its end.
		/// </summary>
		IDeviceAddress _address;
		/// <summary>
		/// Search criteria of the current lookup; the callbacks match against it, and completion
		/// callbacks or a name match may set it to null.
		/// </summary>
		NodeResolverInfo _nodeInfo = null;
		internal IDeviceAddress GetDeviceAddressForIPAddress(System.Net.IPAddress ip, ushort usPort, IGateway gateway, BlockDriverType type, BlockDriverFlags flags)
		{
			// A gateway without IGateway2 yields no address.
			_address = null;
			if (!(gateway is IGateway2))
			{
				return _address;
			}

			IGateway2 gateway2 = (IGateway2)gateway;

			try
			{
				if (!gateway.IsConnected)
				{
					gateway.Connect();
				}
				if (gateway.IsConnected)
				{
					// Records IP, port, driver type and flags so DeviceCallback can decide by
					// BlockDriver whether to take the reported address.
					_nodeInfo = new NodeResolverInfo(ip, usPort, type, flags, string.Empty, null, false);
					_gw = gateway;
					_bScanInProgress = true;

					DateTime dt = DateTime.Now;
					TimeSpan ts = new TimeSpan(0, 0, 0, 15);

					_asyncResForEnumDevices = gateway2.BeginResolveBlockDriverAddress(type, (byte)flags, 48, CommunicationPage.GetIPAddressAndPortBytes(ip, usPort)
																	, new EnumDevicesCallback(DeviceCallback)
																	, new AsyncCallback(ResolveBlkDrvAddrComplete)
																	, gateway);
					// A synchronous completion needs no wait; otherwise DoEvents keeps the UI
					// responsive while polling, and after 15 seconds the loop gives up and the
					// method returns whatever _address holds.
					if (_asyncResForEnumDevices.CompletedSynchronously == false)
					{
						while (_bScanInProgress)
						{
							Application.DoEvents();
							if ((DateTime.Now - dt) > ts)
							{
								break;
							}
						}
					}
				}
				else
				{
					throw new GWNotConnectedException(Strings.ErrorGwNotExisting);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
				throw;
			}
			finally
			{
				// Clears the flag and disconnects on every path, including a timeout while the
				// gateway operation may still be running.
				_bScanInProgress = false;
				if (gateway != null && gateway.IsConnected)
				{
					gateway.Disconnect();
				}			
			}
			return _address;
		}

		public IDeviceAddress GetDeviceAddressForName(string stDeviceName, IGateway gateway)
		{
			_address = null;
			if (!(gateway is IGateway2))
			{
				return _address;
			}

			IGateway2 gateway2 = (IGateway2)gateway;
			try
			{
				if (!gateway.IsConnected)
				{
					gateway.Connect();
				}
				if (gateway.IsConnected)
				{
					// Name-only criteria; DeviceCallbackResolveName compares names
					// case-insensitively.
					_nodeInfo = new NodeResolverInfo(stDeviceName, null, false);
					_gw = gateway;
					_bScanInProgress = true;

					DateTime dt = DateTime.Now;
					TimeSpan ts = new TimeSpan(0, 0, 0, 11);

					// IGateway4 resolves the name directly; other gateways enumerate all devices
					// and the callback filters them by name.
					if (gateway is IGateway4)
					{
						_asyncResForEnumDevices = ((IGateway4)gateway).BeginResolveName(stDeviceName, 0, true, new EnumDevicesCallback(DeviceCallbackResolveName), new AsyncCallback(ScanNameComplete), gateway);
					}
					else
					{
						_asyncResForEnumDevices = gateway2.BeginEnumDevices(new EnumDevicesCallback(DeviceCallbackResolveName), new AsyncCallback(ScanComplete), gateway);
					}

					if (_asyncResForEnumDevices.CompletedSynchronously == false)
					{
						while (_bScanInProgress)
						{
							Application.DoEvents();
							if ((DateTime.Now - dt) > ts)
							{
								break;
							}

							// Once a callback has set _address, an IGateway4 or IGateway3 gateway
							// is asked to finish the resolve operation before the loop exits, each
							// with its own use case.
							if (_address != null)
							{
								if (_gw is IGateway4)
								{
									((IGateway4)_gw).FinishResolveOperation(200, AdjustTimeoutUseCase.Manual);
									break;
								}
								else if (_gw is IGateway3) 
								{
									((IGateway3)_gw).FinishResolveOperation(200, AdjustTimeoutUseCase.Internal);
									break;
								}
								break;
							}
						}
					}
				}
				else
				{
					throw new GWNotConnectedException(Strings.ErrorGwNotExisting);					
				}
			}
			catch (Exception ex)
			{
                _bScanInProgress = false;
                System.Diagnostics.Debug.WriteLine(ex.Message);
				throw;
			}
			finally
			{
				// Disconnects here only when the scan already ended; after a timeout or an early
				// match with the scan still running, the completion callback disconnects instead.
				if (_bScanInProgress == false)
				{
					if (gateway != null && gateway.IsConnected)
					{
						gateway.Disconnect();
					}
				}
			}
			return _address;
		}

		public ITargetDescription PingDeviceAddress(IDeviceAddress address, IGateway2 gateway, int nTimeoutSeconds)
		{
			ITargetDescription	result= null;
			if (nTimeoutSeconds < 1 && nTimeoutSeconds > 10)
			{
				throw new ArgumentOutOfRangeException("nTimeoutSeconds");
			}

			if (address == null || gateway == null || !(gateway is IGateway2))
			{
				return result;
			}

			IGateway2 gateway2 = gateway;
			try
			{
				byte[] bAddressBytes = new byte[32];

				// use translation from IDeviceAddress.ToString() to IP address bytes
				string stAddress = address.ToString();
				int nIndexOfPoint = -1;
				int nValue = -1;
				byte bIndex = 0;

				// Each dot-separated hexadecimal group of the address text becomes two big-endian
				// bytes, up to 15 groups. Example: "0A.1F" gives bytes 00 0A 00 1F and leaves
				// bIndex at 1 when the loop breaks.
				for (; bIndex < 15; ++bIndex)
				{
					if (stAddress.Contains("."))
					{
						nIndexOfPoint = stAddress.IndexOf(".");
					}
					else
					{
						nIndexOfPoint = stAddress.Length;
					}

					// A group that is not hexadecimal or exceeds FFFF throws before any connect;
					// the catch logs and rethrows.
					nValue = Convert.ToUInt16(stAddress.Substring(0, nIndexOfPoint), 16);
					bAddressBytes[2 * bIndex] = (byte)(nValue >> 0x08);
					bAddressBytes[2 * bIndex + 1] = (byte)nValue;

					if (nIndexOfPoint >= stAddress.Length)
					{
						break;
					}
					else
					{
						stAddress = stAddress.Substring(nIndexOfPoint + 1);
					}
				}
				// After a break this turns the last group index into the group count, so "0A.1F"
				// sends 2.
				++bIndex;

				if (!gateway.IsConnected)
				{
					gateway.Connect();
				}
				if (gateway.IsConnected)
				{
					_gw = gateway;
					// Address-only criteria; DeviceCallbackResolveAddress stores the matching
					// target description in it, which the wait loops poll.
					_nodeInfo = new NodeResolverInfo(string.Empty, address, false);
					_bScanInProgress = true;

					DateTime dt = DateTime.Now;
					TimeSpan ts = new TimeSpan(0, 0, 0, nTimeoutSeconds);

					// An IGateway4 gets the timeout itself in milliseconds, so 5 seconds becomes
					// 5000, and its loop waits only for a result or the scan flag; other gateways
					// are timed by the local loop.
					if ((gateway is IGateway4) && (nTimeoutSeconds > 0))
					{
						uint nTimeout = (uint)(nTimeoutSeconds * 1000);
						// The completion callback leaves _nodeInfo in place, unlike ScanComplete.
						_asyncResForEnumDevices = ((IGateway4)gateway).BeginResolveAddress(bIndex, bAddressBytes, nTimeout, new EnumDevicesCallback(DeviceCallbackResolveAddress), new AsyncCallback(ScanCompleteWithoutResetNodeInfo), gateway);

						if (_asyncResForEnumDevices.CompletedSynchronously == false)
						{
							while (_bScanInProgress)
							{
								Application.DoEvents();

								if (_nodeInfo != null && _nodeInfo.TargetDescription != null)
								{
									result = _nodeInfo.TargetDescription;
									break;
								}
							}
						}
					}
					else
					{
						_asyncResForEnumDevices = gateway2.BeginResolveAddress(bIndex, bAddressBytes, new EnumDevicesCallback(DeviceCallbackResolveAddress), new AsyncCallback(ScanCompleteWithoutResetNodeInfo), gateway);

						if (_asyncResForEnumDevices.CompletedSynchronously == false)
						{
							while (_bScanInProgress)
							{
								Application.DoEvents();

								if ((DateTime.Now - dt) > ts)
								{
									break;
								}

								if (_nodeInfo != null && _nodeInfo.TargetDescription != null)
								{
									result = _nodeInfo.TargetDescription;
									break;
								}
							}
						}
					}
				}
				else
				{
					throw new GWNotConnectedException(Strings.ErrorGwNotExisting);
				}
			}
			catch (Exception ex)
			{
				_bScanInProgress = false;
				System.Diagnostics.Debug.WriteLine(ex.Message);
				throw;
			}
			finally
			{
				if (_bScanInProgress == false)
				{
					if (gateway != null && gateway.IsConnected)
					{
						gateway.Disconnect();
					}
				}
			}

			return result;
		}

		void DeviceCallbackResolveAddress(ITargetDescription devDesc, IAsyncResult asyncRes)
		{
			// Drops callbacks that do not belong to the current gateway.
			if (asyncRes.AsyncState != _gw)
				return;

			if (_nodeInfo == null || devDesc == null)
			{
				return;
			}

			// Addresses are compared by their text, ignoring letter case.
			if (_nodeInfo.Address != null && devDesc.Address != null && 
				_nodeInfo.Address.ToString().ToUpperInvariant() == devDesc.Address.ToString().ToUpperInvariant())
			{ 
				_nodeInfo.TargetDescription = devDesc;
			}
		}

		void DeviceCallbackResolveName(ITargetDescription devDesc, IAsyncResult asyncRes)
		{
			if (asyncRes.AsyncState != _gw)
				return;

			if (_nodeInfo == null || devDesc == null)
			{
				return;
			}

			// A case-insensitive name match stores the address and sets _nodeInfo to null, so
			// later callbacks from the same operation return early and the first match stays.
			if (devDesc != null && devDesc.Name != null && 
				devDesc.Name.ToLowerInvariant().Equals(_nodeInfo.NodeName.ToLowerInvariant()))
			{ 
				_address = devDesc.Address;
				_nodeInfo = null;
			}
		}

		void ScanComplete(IAsyncResult asyncRes)
		{
			ScanComplete(asyncRes, true);
		}

		/// <summary>
		/// Ends the operation, disconnects and clears the scan flag; errors from ending or
		/// disconnecting are only logged.
		/// </summary>
		void ScanComplete(IAsyncResult asyncRes, bool resetNodeInfo)
		{
			if (resetNodeInfo)
			{
				_nodeInfo = null;
			}

			try
			{
				IGateway gw = asyncRes.AsyncState as IGateway;
				if (gw == null)
				{
					return;
				}
				gw.EndEnumDevices(asyncRes);

				if (gw.IsConnected)
				{
					gw.Disconnect();
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
			_bScanInProgress = false;
		}

		void ScanCompleteWithoutResetNodeInfo(IAsyncResult asyncRes)
		{
			ScanComplete(asyncRes, false);
		}

		void ScanNameComplete(IAsyncResult asyncRes)
		{
			// Same steps as ScanComplete for the IGateway4 name resolve, always dropping the
			// criteria first.
			_nodeInfo = null;
			try
			{
				IGateway4 gw = asyncRes.AsyncState as IGateway4;
				if (gw == null)
				{
					return;
				}
				gw.EndResolveName(asyncRes);

				if (gw.IsConnected)
				{
					gw.Disconnect();
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}
			_bScanInProgress = false;
		}

		void DeviceCallback(ITargetDescription devDesc, IAsyncResult asyncRes)
		{
			if (asyncRes.AsyncState != _gw)
				return;

			if (asyncRes != _asyncResForEnumDevices)
			{
				System.Diagnostics.Debug.Fail("Unexpected callback");
				return;
			}
			// Only ITargetDescription3 results count; for UDP and TCP drivers the reported address
			// is taken as is, each later callback overwriting the earlier one.
			ITargetDescription3 desc = devDesc as ITargetDescription3;
			if (desc != null)
			{
				if (_nodeInfo.BlockDriver == BlockDriverType.UDP)
				{
					_address = desc.Address;
				}
                if (_nodeInfo.BlockDriver == BlockDriverType.TCP)
                {
                    _address = desc.Address;
                    return;
                }
                if (_nodeInfo.BlockDriver == BlockDriverType.TCP && _nodeInfo.BlockDriverFlags == BlockDriverFlags.ResolveBlkDrvAddressDirectly)
                {
                    _address = desc.Address;
                }
            }
		}

		void ResolveBlkDrvAddrComplete(IAsyncResult asyncRes)
		{
			IGateway2 gw = null; 
			_nodeInfo = null;

			try
			{
				gw = asyncRes.AsyncState as IGateway2;
				if (gw == null)
				{
					System.Diagnostics.Debug.Fail("Unexpected call");
					return;
				}

				// Ends the stored operation rather than asyncRes, then disconnects once nothing is
				// pending.
				if (_asyncResForEnumDevices != null)
				{
					gw.EndResolveBlockDriverAddress(_asyncResForEnumDevices); // usually cancelled
				}

				if (gw.IsConnected)
				{
					gw.Disconnect(); // only after all pending operations completed
				}
				return;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex);
				if (gw.IsConnected)
				{
					gw.Disconnect(); // only after all pending operations completed
				}
				throw;
			}
			finally
			{
				// Clears the flag on every path, including the rethrow, so the IP-address wait
				// loop can end.
				_bScanInProgress = false;
			}
		}

        /// <summary>
        /// Rejects null, the unresolved marker and any address whose groups are all FFFF: with
        /// Length 2, "FFFF.FFFF" gives false and "0001.FFFF" gives true. Text with fewer groups
        /// than Length throws inside the try, which also ends in false.
        /// </summary>
        internal static bool CheckIfValidAddressForConnection(IDeviceAddress address)
        {
			if (address == null)
				return false;

            if (address.ToString() == AddressMode.UNRESOLVED_ADDRESS)
                return false;

			try
			{
				string[] abyteAddress = address.ToString().Split('.');
				int nFFFFCounter = 0;
				for (int i = 0; i < address.Length; i++)
				{
					if (abyteAddress[i].ToUpperInvariant() == "FFFF")
						nFFFFCounter++;
				}

				if (nFFFFCounter == address.Length)
					return false;

				return true;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
			}

            return false;
        }
        #endregion
    }
}
