namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	using System;
	using System.Runtime.InteropServices;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.Core.Online;
	using System.Diagnostics.CodeAnalysis;

	[TypeGuid("{06BEE84E-FB7B-460d-BDBC-36D334CB5380}")]
	[StorageVersion("3.3.0.0")]
	[SuppressMessage("Major Code Smell", "S4035:Classes implementing \"IEquatable<T>\" should be sealed", Justification = "Issue FENVAVEL-83458 is going to be patched - therefore changes must stay as simple as possible. Hence this will be fixed another day.")]
	public class DeviceAddress : GenericObject2, IDeviceAddress3
	{
    [DefaultSerialization("Addr")]
    [StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.TypeGuidClone)]
		private AddressComponent[] _address;
		/// <summary>
		/// Used when deciding whether a connection can be reused, which only works while target
		/// names persist.
		/// </summary>
		private string _stNodeName = ""; // Name of the Device (re-using the connection is possible only, if names of targets persist)

		#region Constructors

		/// <summary>
		/// Default constructor. Initialized a null address (configuration gateway)
		/// </summary>
		public DeviceAddress()
		{
			_address = new AddressComponent[0];
			VolatileInfos = new DeviceAddressVolatileInformation();
		}

		/// <summary>
		/// Reads usLength components of two bytes each, high byte first, from the native buffer.
		/// </summary>
		internal DeviceAddress(NODEADDR addr)
		{
			_address = new AddressComponent[addr.usLength];
			for (int i = 0; i < addr.usLength; i++ )
			{
				_address[i] = new AddressComponent();
				_address[i][0] = Marshal.ReadByte(addr.address, 2*i);
				_address[i][1] = Marshal.ReadByte(addr.address, 2*i+1);
			}
			VolatileInfos = new DeviceAddressVolatileInformation();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="stAddress">Device address represented as String.</param>
		public DeviceAddress(String stAddress):this()
		{
			SetAddress(stAddress);
		}

		/// <summary>
		/// Parse the string representation of an address into its components
		/// </summary>
		/// <returns>The address components, or null if the string is invalid and no exception is requested</returns>
		protected AddressComponent[] Parse(String stAddress, bool bExceptionOnError)
		{
			string[] stComponents;
			if ((stAddress == null) || (stAddress.Trim().Length == 0))
				stComponents = new string[0];
			else
				stComponents = stAddress.Split(new char[] {'.'});

			AddressComponent[] result = new AddressComponent[stComponents.Length];
			for (int i=0; i<stComponents.Length; i++)
			{
				ushort s16;
				if (stComponents[i].Trim().Length == 0)
					s16 = 0;
				else
				{
					try
					{
						// Values above FFFF overflow and are treated like any other parse error.
						s16 = UInt16.Parse(stComponents[i], System.Globalization.NumberStyles.HexNumber);
					}
					catch(Exception)
					{
						if (bExceptionOnError)
						{
							throw new InvalidDeviceAddress("Invalid address format");
						}
						return null;
					}
				}
					result[i] = new AddressComponent();	
				// Stored big-endian: the high byte goes in slot 0.
				result[i][0] = (byte) ((s16 >> 8) & 0xff);
					result[i][1] = (byte) ((s16) & 0xff);
			}
			return result;
		}

		#endregion


		#region Interface IDeviceAddress implementation

		/// <summary>
		/// Set the content of the address from a string.
		/// The returned string might be different, because the driver must ensure a valid address in all cases.
		/// </summary>
		/// <param name="stAddress">Target address.</param>
		public void SetAddress(String stAddress)
		{
			_address = Parse(stAddress, true);
		}

		/// <summary>
		/// Check, if a given string is a valid address string:
		/// </summary>
		/// <param name="stAddress"></param>
		/// <returns></returns>
		public bool IsValidAddress(String stAddress)
		{
			try
			{
				// Parse with no exception requested returns null for bad input; the catch covers
				// anything else it throws.
				return (Parse(stAddress, false) != null);
			}
			catch
			{
				return false;
			}
		}

	  /// <summary>
		/// Accessor for the length (number of components of the address
		/// <remarks>If the address is null, Length is 0</remarks>
	  /// </summary>
		public int Length { get { return _address.GetLength(0); } }

	  /// <summary>
	  /// Check the equality of this address with a given one.
	  /// An address is considered equal if and only if the exact sequence of address components are equal.
	  /// </summary>
	  /// <param name="value">Address to check the equality with.</param>
	  /// <returns><B>true</B>, if this address is equal to the given one.</returns>
		/// <exception cref="InvalidDeviceAddress">If the dress paramer is not compatible to this address</exception>
		public bool Equals(IDeviceAddress value)
    {
      // null values cannot be checked
      if(value == null) return false;

      // A foreign implementation is converted through its string form, which may throw
      // InvalidDeviceAddress.
      DeviceAddress address = value as DeviceAddress;
      if (address == null)
        address = new DeviceAddress(value.ToString());

      // same length required 
      if(this.Length != address.Length) return false;
      // and all pairs have to be equal
      for(int i=0; i<Length; i++)
      {
        if(this._address[i][0] != address._address[i][0]) return false;
        if(this._address[i][1] != address._address[i][1]) return false;
      }
      return true;
    }

		/// <summary>
		/// Checks, if this address is the ancestor of another one. This address must have at least
		/// one code less than the arguments one. Then it is checked, if this addres patially matches the argumnen
		/// one in the sense, that the codes of this address are the codes from the beginnig of the argument address.
		/// So devices with addresses 0001, 0002 and 0003 are direct childs of the null address. Device with address
		/// 00010003 is a target at the way from null address to 00030 address.
		/// </summary>
		/// <param name="value">Address to check the ancestor patient with.</param>
		/// <exception cref="ArgumentException">If value is null</exception>
		/// <returns>true if this address is a true ancestor of the argument address</returns>
    public bool IsAncestorOf(IDeviceAddress value)
    {
			if (value == null)
				throw new ArgumentException();

      DeviceAddress address = value as DeviceAddress;
      if (address == null)
        address = new DeviceAddress(value.ToString());

      // the length of the device addresses have to be lesser than the length of the peer adress
      if (Length >= value.Length) return false;
      // partial check of the peer values
      for(int i=0; i<Length; i++)
      {
        if (this._address[i][0] != address._address[i][0]) return false;
        if (this._address[i][1] != address._address[i][1]) return false;
      }
      return true;
    }

		/// <summary>
		/// Create the string representation of this address object
		/// </summary>
		/// <returns>A string representing this address object</returns>
		public override string ToString()
		{
			// Each component prints as four hex digits, so the bytes 00 01 and 00 A2 give
			// "0001.00A2".
			System.Text.StringBuilder result = new System.Text.StringBuilder(20);
			for (int i=0; i<Length; i++)
			{
				if (result.Length > 0) result.Append('.');
				result.Append(_address[i][0].ToString("X2"));
				result.Append(_address[i][1].ToString("X2"));
			}
			return result.ToString();
		}


		#endregion

    #region Native Marshalling

		/// <summary>
		/// Convert an address object for passing it to the stub via the interface
		/// </summary>
		/// <param name="address"></param>
		/// <param name="paddrPeer"></param>
		internal static void ToPEERADDR(IDeviceAddress address, ref PEERADDR paddrPeer)
		{
			DeviceAddress deviceAddress = address as DeviceAddress;
			if (deviceAddress == null)
				deviceAddress = new DeviceAddress(address.ToString());

			paddrPeer.nAddressType = AddressType.Absolute;
			paddrPeer.nAddressOffset = 0;
			paddrPeer.nLength = deviceAddress.Length;
			paddrPeer.pAddress = Marshal.AllocHGlobal(2 * deviceAddress.Length);
			for (int i=0; i<deviceAddress.Length; i++)
			{
				Marshal.WriteByte(paddrPeer.pAddress, 2*i, deviceAddress._address[i][0]);
				Marshal.WriteByte(paddrPeer.pAddress, 2*i+1, deviceAddress._address[i][1]);
			}
		}

		/// <summary>
		/// Convert an address object for passing it to the stub via the interface
		/// </summary>
		/// <param name="address"></param>
		/// <param name="pna"></param>
		internal static void ToNODEADDR(IDeviceAddress address, ref NODEADDR pna )
		{
			DeviceAddress deviceAddress = address as DeviceAddress;
			if (deviceAddress == null)
				deviceAddress = new DeviceAddress(address.ToString());

			pna.usLength = (ushort) deviceAddress.Length;
			pna.address = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(System.UInt16)) * deviceAddress.Length);
			for (int i=0; i<deviceAddress.Length; i++)
			{
				Marshal.WriteByte(pna.address, 2*i, deviceAddress._address[i][0]);
				Marshal.WriteByte(pna.address, 2*i+1, deviceAddress._address[i][1]);
			}
		}

		#endregion

		#region ISerializable implementation

		/// <summary>
		/// Setter for serialized (memberwise archived) property values
		/// </summary>
		/// <param name="stValueName">Name of the serialized property</param>
		/// <param name="value">Value of the serialized property</param>
		public override void SetSerializableValue(string stValueName, object value)
		{
			SetSerializableValue(stValueName, value, null);
		}

		/// <summary>
		/// Setter for serialized (memberwise archived) property values
		/// </summary>
		/// <param name="stValueName">Name of the serialized property</param>
		/// <param name="value">Value of the serialized property</param>
		/// <param name="reporter">Reporter for datamigration issues</param>
		public override void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter)
		{
			// Legacy archives hold the address as ushort values, split here into high and low
			// bytes.
			if (stValueName.Equals("Address") && _address != null)
			{
				ushort[] aiAddr = (ushort[])value;
				_address = new AddressComponent[aiAddr.Length];
				for (int i = 0; i < aiAddr.Length; i++)
				{
					_address[i] = new AddressComponent();
					_address[i][0] = (byte) ((aiAddr[i] >> 8) & 0xff) ;
					_address[i][1] = (byte) ((aiAddr[i]) & 0xff) ;
				}
			}
			else
				base.SetSerializableValue(stValueName, value, reporter);
		}

		#endregion

    #region IDeviceAddress2

		/// <summary>
		/// Node name of the device, volatile property!
		/// </summary>
		public string VolatileNodeName
		{
			get { return _stNodeName; }
			set { _stNodeName = value; }
		}

	  public DeviceAddressVolatileInformation VolatileInfos { get; set; }

    #endregion
	}

	/// <summary>
	/// A component of the device address
	/// </summary>
	[TypeGuid("{9ba826d6-fdbc-4f85-99e6-e813fdd446c4}")]
	[StorageVersion("3.3.0.0")]
  public class AddressComponent : GenericObject2
  {
    [	DefaultSerialization("components")][StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.TypeGuidClone)]
    protected byte [] _components = new byte[2];
    public byte this[int nIndex]
    {
      get { return _components[nIndex]; }
      set { _components[nIndex] = value; }
    }
  }
}
