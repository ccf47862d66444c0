/*
 * Models one device in a network tree, holding its target description, an expected target identity
 * and three display flags (dummy, ping failed, active). GetNodeData uses the flags to pick the
 * font. ImageIndex uses the flags and the expected identity to pick the icon. FillPropertyTable
 * lists the description's details under localized keys. FindDevice and FindClosestAncestor search
 * the subtree by device address, skipping branches whose address is not an ancestor of the target,
 * and BeginUpdateOnlineState starts no online update for this node type.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using System.Diagnostics;
	
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core;

	using PELTELOR.ElreVia.DeviceCommunicationEditor;

	
	/// <summary>
	/// Represents a device node in the network tree.
	/// </summary>
	public class DeviceNetworkNode : NetworkNode
	{
		/// <summary>
		/// The resolver info is fixed at construction: the constructor writes through
		/// base.ResolverInfo, which bypasses this override, whose setter always throws.
		/// </summary>
		override public NodeResolverInfo ResolverInfo 
		{
			get 
			{ 
				return base.ResolverInfo;
			}
			set 
			{ 
				throw new FieldAccessException("Set accessor not allowed on a DeviceNetworkNode");
			}
		}

		private string   _stNewName = String.Empty;
		public override string NewName
		{
			get 
			{
				return _stNewName;
			}
			set 
			{
				_stNewName = value;
			}
		}
		
		private string   _stName = String.Empty;
		public override string Name
		{
			get 
			{
				return _stName;
			}
			set 
			{
				_stName = value;
			}
		}

		/// <summary>
		/// Throws if the description passed to the constructor was not an ITargetDescription2,
		/// because the cast there leaves the field null.
		/// </summary>
		public override string GetNodeAddress()
		{
			return _deviceDescription.Address.ToString();
		}

		public override string TreeString
		{
			get
			{
				// The result is Name, then the block driver address in brackets, then " (" plus
				// the localized Active text plus ")" only while the node is active; an inactive
				// node named PLC1 yields "PLC1 [" + address + "]".
				StringBuilder sb = new StringBuilder();
				
				if (_bActive)
				{
					sb.Append(" (");
					sb.Append(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Active"));
					sb.Append(")");
				}
				
				String[] args = {this.Name, " [", this.GetBlockDriverAddress(),"]", sb.ToString()};
				return String.Concat(args);
			}
		}

		/// <summary>
		/// Only device nodes may be nested under a device node, and FindDevice and
		/// FindClosestAncestor cast every child to DeviceNetworkNode on that basis.
		/// </summary>
		public override bool CanAddChildNode(NetworkNode node)
		{
			return (node is DeviceNetworkNode);
		}

		public override void FillPropertyTable(IDictionary dictionary)
		{
			// Name and address are always written; every other entry depends on the resolver's
			// driver and on which description interfaces the object implements.
			dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNodeName")]	= Name;
			dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyAddress")]		= _deviceDescription.Address.ToString();
			
			// IP and port are listed only for a TCP resolver, as IP + ":" + decimal port, so port
			// 11740 gives a ":11740" suffix.
			if (_nodeResolverInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.TCP)
			{
				dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyIPAddress")] = 
					_nodeResolverInfo.IP.ToString() + ":" + Convert.ToString(_nodeResolverInfo.Port, 10);
			}

			// Without an identity, none of the target, serial number, TLS, driver or channel
			// entries are added.
			if (_deviceDescription.Ident != null)
			{
				if (_deviceDescription.TypeName != null)
				{
					dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTargetName")]	= _deviceDescription.TypeName;
				}
				var descr = _deviceDescription as ITargetDescription2;
				if (descr != null)
				{
					dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTargetVendor")]	= descr.VendorName;
				}

				// The type is padded to four digits, so 12 becomes "0012".
				dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTargetType")]	= _deviceDescription.Ident.Type.ToString("0000");

				// The id is written as at least eight uppercase hex digits and split 4+4 when
				// exactly eight, so 0x1234ABCD gives "1234 ABCD"; a longer hex string gets no
				// space.
				string stIdent = _deviceDescription.Ident.Id.ToString("X08");
				if(stIdent.Length == 8)
				{
					stIdent = stIdent.Insert(4, " ");
				}
				dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTargetId")]	= stIdent; 			
				
				dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTargetVersion")] = GetVersion(_deviceDescription.Ident.Version);
				
				// The entries below need ITargetDescription4 and are skipped for descriptions that
				// only implement the older interfaces.
				var desc60 = _deviceDescription as ITargetDescription4;
				if (desc60 != null)
				{
					if(!string.IsNullOrEmpty(desc60.SerialNumber))
					{
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertySerialNumber")]
							= desc60.SerialNumber;
					}

					// Encryption values other than Supported and Required add no TLS entry.
					if (desc60.Encryption == RuntimeEncryptionSupport.Supported)
					{
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTls")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTlsSupported");
					}
					else if (desc60.Encryption == RuntimeEncryptionSupport.Required)
					{
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTls")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyTlsEnforced");
					}

					// Driver types not listed here, such as TCPRouted, add no network driver
					// entry; CanFd is shown with the generic CAN text.
					switch (desc60.RuntimeBlockDriver)
					{
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.CanClient:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvCanClient");
						break;
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.CanServer:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvCanServer");
						break;
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.Com:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvCom");
						break;
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.Direct:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvDirectCall");
						break;
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.SharedMemmory:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvShm");
						break;
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.TCP:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvTcp");
						break;
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.UDP:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvUdp");
						break;
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.USB:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvUsb");
						break;
					case PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.CanFd:
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNetworkDriver")]
							= APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BlkDrvCan");
						break;
					}

					// A channel count of zero or less is left out.
					if (desc60.RtsMaxChannels > 0)
					{
						dictionary[APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyNumChannels")]
							= desc60.RtsMaxChannels.ToString();
					}
				}
			}
		}
		private string GetVersion(long lVersion)
		{
			return string.Format("{0}.{1}.{2}.{3}", lVersion >> 24 & 0xff, lVersion >> 16 & 0xff, lVersion >> 8 & 0xff, lVersion & 0xff);
		}

		/// <exclude />
		public override IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
		{
			// No async result is created, so callers get null rather than a handle to wait on.
			return null;
		}

		/// <exclude />
		public override OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
		{
			// Always throws, because BeginUpdateOnlineState never hands out a result that could be
			// ended.
			throw new InvalidOperationException("EndUpdateOnlineState may be called only after a previous successful BeginUpdateOnlineState.");
		}

		public override NetworkNodeData GetNodeData()
		{
			FontStyle FontStyle;
			// Dummy or ping-failed nodes are italic even when active; bold marks only an active
			// node that is neither dummy nor ping-failed.
			if(_bIsDummy == true ||	_bPingFailed == true)
			{
				FontStyle = FontStyle.Italic;
			}
			else if (_bActive)
			{
				FontStyle = FontStyle.Bold;
			}
			else
			{
				FontStyle = FontStyle.Regular;
			}
			// The tree string is passed as both text arguments, and ImageIndex supplies the icon.
			return new NetworkNodeData(this.TreeString, this.TreeString, FontStyle, ImageIndex);
		}
		
		public IDeviceAddress DeviceAddress
		{
			get
			{
				return _deviceDescription.Address;
			}
		}
		
		public ITargetDescription2 DeviceDescription
		{
			get
			{
				return _deviceDescription;
			}
			set
			{
				// The description may be replaced only on dummy nodes; Debug.Assert enforces this
				// in debug builds only.
				Debug.Assert(IsDummy);
				_deviceDescription = value;
			}
		}

		public bool IsDummy
		{
			get
			{
				return _bIsDummy;
			}
			set
			{
				_bIsDummy = value;
			}
		}
		
		public bool PingFailed
		{
			get
			{
				return _bPingFailed;
			}
			set
			{
				_bPingFailed = value;
			}
		}
		
		public bool Active
		{
			get
			{ 
				return _bActive;
			}
			set
			{
				_bActive = value;
			}
		}

		protected internal int ImageIndex
		{
			get
			{
				try
				{
					// Stays false unless a custom identification filter exists and accepts the
					// identities.
					bool bImageFilter = false;
					// Dummy and ping-failed nodes get a filtered icon chosen by driver, except
					// when the description's TypeName is the dummy type string, which gets the
					// Dummy icon.
					if (IsDummy || PingFailed)
					{
						if (_deviceDescription.TypeName == "89A6DC71-DA43-43e6-BD3C-DAEC43D49856")
						{
							return (int)ImageListIndex.Dummy;
						}
						else if (_nodeResolverInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.TCP)
						{
							return (int)ImageListIndex.DeviceFilteredTCP;
						}
						else if (_nodeResolverInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.TCPRouted)
						{
							return (int)ImageListIndex.DeviceFilteredTCPRouted;
						}
						else
						{
							return (int)ImageListIndex.DeviceFiltered;
						}
					}
					else if (((_lTargetID == -1) && (_lTargetType == -1)) || ((_lTargetID == _deviceDescription.Ident.Id) && (_lTargetType == _deviceDescription.Ident.Type)))
					{
						// Reached when no expected target was given (both -1) or when the device's
						// type and id equal the expected ones; the icon then depends only on the
						// driver.
						if (_nodeResolverInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.TCP)
						{
							return (int)ImageListIndex.DeviceOnlineTCP;
						}
						else if (_nodeResolverInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.TCPRouted)
						{
							return (int)ImageListIndex.DeviceOnlineTCPRouted;
						}
						else
						{
							return (int)ImageListIndex.DeviceOnline;
						}
					}
					else
					{
						// On a mismatch the icon is the online one only if a custom filter accepts
						// the expected identity against the device's identity; with no filter it
						// is always the filtered one.
						if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null)
						{
							string stReason = string.Empty;
							DeviceIdentification devIdent = new DeviceIdentification(_lTargetType, _lTargetID, 0);
							DeviceIdentification devDevIdent = new DeviceIdentification(_deviceDescription.Ident.Type, _deviceDescription.Ident.Id, 0);
							bImageFilter = APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(devIdent, devDevIdent, false, out stReason);
						}

						if (_nodeResolverInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.TCP)
						{
							if (bImageFilter)
								return (int)ImageListIndex.DeviceOnlineTCP;
							return (int)ImageListIndex.DeviceFilteredTCP;
						}
						else if (_nodeResolverInfo.BlockDriver == PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType.TCPRouted)
						{
							if (bImageFilter)
								return (int)ImageListIndex.DeviceOnlineTCPRouted;
							return (int)ImageListIndex.DeviceFilteredTCPRouted;
						}
						else
						{
							if (bImageFilter)
								return (int)ImageListIndex.DeviceOnline;
							return (int)ImageListIndex.DeviceFiltered;
						}
					}					
				}
				catch{}
				// Any exception in the branches above, for example when the description is null,
				// falls back to the plain online icon.
				return (int)ImageListIndex.DeviceOnline;
			}
		}
		
		
		private ITargetDescription2 _deviceDescription;
		private bool _bActive;
		private bool _bIsDummy;
		private bool _bPingFailed;

		/// <summary>
		/// Expected target id and type. When both are -1 there is no expected target, and
		/// ImageIndex treats any device as matching.
		/// </summary>
		private readonly long _lTargetID;
		private readonly long _lTargetType;

		public DeviceNetworkNode(ITargetDescription deviceDescription, long lTargetID, long lTargetType, NodeResolverInfo nodeResolverInfo)
		{
			_lTargetID = lTargetID;
			_lTargetType = lTargetType;

			// Only descriptions implementing ITargetDescription2 are kept. For any other type the
			// field becomes null, and the TypeName check below is skipped.
			_deviceDescription = deviceDescription as ITargetDescription2;

			// Name stays the empty string when the description has no name.
			if (deviceDescription.Name != null)
				_stName = deviceDescription.Name;
		
			// Marks the node as dummy when the description's TypeName equals the fixed dummy type
			// string, which ImageIndex also checks.
			if (_deviceDescription != null && _deviceDescription.TypeName == "89A6DC71-DA43-43e6-BD3C-DAEC43D49856")
			{
				_bIsDummy = true;
			}

			// A null resolver info leaves the base value unchanged.
			if (nodeResolverInfo != null)
			{
				base.ResolverInfo = nodeResolverInfo;
			}
		}

		public DeviceNetworkNode FindDevice(IDeviceAddress address)
		{
			// Depth-first search: returns this node on an exact address match. If this node's
			// address is not an ancestor of the target, the subtree is skipped; otherwise the
			// first child subtree that finds the address wins.
			if (address.Equals(_deviceDescription.Address))
				return this;

			if (!_deviceDescription.Address.IsAncestorOf(address))
				return null;

			foreach (var item in _children)
			{
				var deviceTreeNode = ((DeviceNetworkNode)item).FindDevice(address);
				if(deviceTreeNode != null)
					return deviceTreeNode;
			}
			return null;
		}

		public DeviceNetworkNode FindClosestAncestor(IDeviceAddress addrNode)
		{ 
			// Returns null if this node's address is not an ancestor. Otherwise it returns the
			// deepest descendant for which IsAncestorOf holds, or this node when no child
			// qualifies. Children are tried in collection order and the first hit wins.
			if (!_deviceDescription.Address.IsAncestorOf(addrNode))
				return null;

			foreach (object objchildren in _children)
			{
				DeviceNetworkNode rtn = ((DeviceNetworkNode)objchildren).FindClosestAncestor(addrNode);
				if (rtn != null)
					return rtn;
			}

			return this;
		}
	}
}
