using PELTELOR.ElreVia.Core.Online;
using System.Net;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Each resolver on the target has other parameters as gateway address and 
	/// network connection driver. This is also true for the gateway device itself.
	/// NodeResolverInfo collects all these parameters for a device. Its job is to qualify
	/// a device unambiguously.
	/// 
	/// For a gateway node, ip, port and network connection driver have to be set
	/// For connected nodes, only a NodeName must be given.
	/// </summary>
	public class NodeResolverInfo
	{
		IPAddress			_ip;
		ushort				_usPort;
		GwClient.BlockDriverType	_blkDrvType;
		/// <summary>
		/// Unless the full constructor sets other flags, addresses are resolved directly.
		/// </summary>
		BlockDriverFlags	_blkDrvFlags = BlockDriverFlags.ResolveBlkDrvAddressDirectly;
		string				_stName = string.Empty;
		string				_stAddress = string.Empty;
		IDeviceAddress		_address;
		ITargetDescription	_target;
		bool				_bIsActiveDevice;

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

		public NodeResolverInfo()
		{
			// The block driver type is 0 until a caller sets it.
			_blkDrvType = 0;
		}

		public NodeResolverInfo(IPAddress ip, ushort usPort, GwClient.BlockDriverType blkDrvType, 
								BlockDriverFlags blkDrvFlags, string stName = "", IDeviceAddress deviceAddress = null, bool bIsActiveDevice = false)
		{
			_ip = ip;
			_usPort = usPort;
			_blkDrvType = blkDrvType;
			_blkDrvFlags = blkDrvFlags;
			_stName = stName;
			_address = deviceAddress;

			// AddressString keeps its empty default when no address is given; it is set only here
			// and never follows later changes.
			if (_address != null)
			{
				_stAddress = deviceAddress.ToString();
			}

			_bIsActiveDevice = bIsActiveDevice;
		}

		/// <summary>
		/// For connected nodes; IP, port and driver type stay at their defaults.
		/// </summary>
		public NodeResolverInfo(string stName, IDeviceAddress deviceAddress, bool bIsActiveDevice)
		{
			_stName = stName;
			_address = deviceAddress;

			if (_address != null)
			{
				_stAddress = deviceAddress.ToString();
			}

			_bIsActiveDevice = bIsActiveDevice;
		}

		public GwClient.BlockDriverType BlockDriver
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

		/// <summary>
		/// The name and address can only be set through a constructor.
		/// </summary>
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
	}
}
