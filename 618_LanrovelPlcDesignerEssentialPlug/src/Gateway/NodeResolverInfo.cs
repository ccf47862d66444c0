/*
 * Holds what is known about one resolved gateway node: its IP endpoint, its block-driver type and
 * flags, its display name, its device address with a string form of it, and whether it is the
 * active device. The name, the address and the address string can be set only through the
 * constructors, so the string is always taken from the address it was built with.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using System.Net;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Gateway
{
	class NodeResolverInfo
	{
		private IPAddress _ip;

		private ushort _usPort;

		private BlockDriverType _blkDrvType;

		private IDeviceAddress _address;

		private ITargetDescription _target;

		private bool _bIsActiveDevice;

		public ITargetDescription TargetDescription
		{
			get
			{
				return _target;
			}

			set
			{
				_target = value;
			}
		}

		public BlockDriverType BlockDriver
		{
			get
			{
				return _blkDrvType;
			}

			set
			{
				_blkDrvType = value;
			}
		}

		public BlockDriverFlags BlockDriverFlags
		{
			get
			{
				return _blkDrvFlags;
			}
			set
			{
				_blkDrvFlags = value;
			}
		}

		public bool IsActiveDevice
		{
			get
			{
				return _bIsActiveDevice;
			}
			set
			{
				_bIsActiveDevice = value;
			}
		}

		public IPAddress IP
		{
			get
			{
				return _ip;
			}
			set
			{
				_ip = value;
			}
		}

		public ushort Port
		{
			get
			{
				return _usPort;
			}
			set
			{
				_usPort = value;
			}
		}

		public string NodeName
		{
			get
			{
				return _stName;
			}
		}

		public string AddressString
		{
			get
			{
				return _stAddress;
			}
		}

		public IDeviceAddress Address
		{
			get
			{
				return _address;
			}

		}

		/// <summary>
		/// Field initializers give every constructor these defaults: direct block-driver address
		/// resolution and empty name and address strings.
		/// </summary>
		private BlockDriverFlags _blkDrvFlags = BlockDriverFlags.ResolveBlkDrvAddressDirectly;

		private string _stName = String.Empty;
		
		private string _stAddress = String.Empty;
		
		/// <summary>
		/// Sets only the driver type. The IP stays null, the port stays 0 and the address stays
		/// null.
		/// </summary>
		public NodeResolverInfo()
		{
			_blkDrvType = BlockDriverType.Normal;
		}

		public NodeResolverInfo(IPAddress ip, ushort usPort, BlockDriverType blkDrvType, BlockDriverFlags blkDrvFlags, string stName, IDeviceAddress deviceAddress, bool bIsActiveDevice )
		{
			_ip = ip;
			_usPort = usPort;
			_blkDrvType = blkDrvType;
			_blkDrvFlags = blkDrvFlags;
			_stName = stName;
			_address = deviceAddress;
			// A null device address leaves AddressString as the empty string instead of null.
			if ( _address != null )
				_stAddress = deviceAddress.ToString();
			_bIsActiveDevice = bIsActiveDevice;
		}

		/// <summary>
		/// Leaves the IP null and the port 0. The block-driver type is not set here, so it keeps
		/// the enum's default value rather than Normal.
		/// </summary>
		public NodeResolverInfo(string stName, IDeviceAddress deviceAddress, bool bIsActiveDevice)
        {
			_stName = stName;
			_address = deviceAddress;
			if( _address != null )
				_stAddress = deviceAddress.ToString();
			_bIsActiveDevice = bIsActiveDevice;
        }
	}
}
