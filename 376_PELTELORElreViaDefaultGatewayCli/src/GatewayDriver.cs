namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	using System;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Online;

	/// <summary>
	/// Describes one gateway driver as reported by the native side: its guid, handle, display name,
	/// ping interval, connect timeout and parameter descriptions.
	/// </summary>
	public class GatewayDriver : IGatewayDriver2
	{
		private IGatewayParamDescription2[] _paramsDescription = null;
		private Guid _guidDriver;
		private String _stName = null;
		private ulong _uiDriverId = 0;
		private Int32 _nMinPingInterval;
		private Int32 _nTimeout;

		public IGatewayParamDescription[] GetParameterDescriptions()
		{
			IGatewayParamDescription2[] paramDesc = _paramsDescription;
			return paramDesc;
		}

		/// <summary>
		/// Accessor for the guid of the driver
		/// </summary>
		public Guid DriverGuid
		{
			get { return _guidDriver;}
		}

		/// <summary>
		/// Creates an empty address object suitable for this driver
		/// </summary>
		/// <returns>Device address object suitable for the driver</returns>
		public IDeviceAddress CreateDeviceAddress()
		{
			return new DeviceAddress();
		}

		/// <summary>
		/// Creates an address object suitable for this driver, initialized with the given initial value
		/// </summary>
		/// <param name="stAddress">Initial value for the device address</param>
		/// <returns>Device address object suitable for the driver</returns>
		/// <exception cref="InvalidDeviceAddress">If the initial address could not be parsed by this driver</exception>
		public IDeviceAddress CreateDeviceAddress(String stAddress)
		{
			return new DeviceAddress(stAddress);
		}

		/// <summary>
		/// Creates an object that holds all parameters of a connection to a target via this driver preset with all default parameter values.
		/// This method should be used when a new gateway parameter object is created to get an instance on which to set user values and then pass it
		/// to the connection objects of the driver.
		/// </summary>
		/// <returns>The new parameter object</returns>
		public IGatewayParams CreateParams()
		{
			IGatewayParams newParams = APEnvironment.GatewayService.CreateGatewayParams();
			foreach (IGatewayParamDescription description in _paramsDescription)
			{
				// no need to check explicitly for correct type of presets here - parameter lists returned 
				// from the driver are checked to be consistent with the parameter descriptions,
				// and parameter descriptions are guaranteed to hold presets of their correct type.
				newParams[description.Id] = description.Default;
			}
			return newParams;
		}

		/// <summary>
		/// Accessor for the display name of this driver
		/// </summary>
		public String Name
		{
			get { return _stName; }
		}

		public int MinPingInterval
		{
			get { return _nMinPingInterval; }
		}

		public int ConnectionTimeoutSeconds
		{
		  get{ return _nTimeout; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="hDriver">Upc handle of the driver.</param>
		/// <param name="guid">Guid of the driver.</param>
		/// <param name="stName">User readable name of the driver.</param>
		/// <param name="paramDefs">Parameter descriptions of the driver.</param>
		internal GatewayDriver(UInt64 hDriver, GUID guid, String stName, PARAMDEFLIST paramDefs, int nMinPingInterval)
		{
			_guidDriver = GUIDConverter.ToGuid(guid);
			_uiDriverId = hDriver;
			_stName = stName;
			_nMinPingInterval = nMinPingInterval;
			// -1 is kept when no ConnectTimeSeconds definition exists.
			_nTimeout = -1;
			// One description per native definition, in the native order; BuildParamsList later
			// walks this same array.
			_paramsDescription = new IGatewayParamDescription2 [paramDefs.nNumParams];
			for(int i=0; i<paramDefs.nNumParams; ++i)
			{
				// The native definitions form a contiguous array, so entry i sits at the base
				// pointer plus i times the marshalled struct size.
				IntPtr pdef = new IntPtr(paramDefs.pParams.ToInt64() + System.Runtime.InteropServices.Marshal.SizeOf(typeof(PELTELOR.ElreVia.DefaultGatewayClient.PARAMETERDEFINITION))*i);
				PARAMETERDEFINITION pdefinition = new PELTELOR.ElreVia.DefaultGatewayClient.PARAMETERDEFINITION();
				pdefinition = (PELTELOR.ElreVia.DefaultGatewayClient.PARAMETERDEFINITION)System.Runtime.InteropServices.Marshal.PtrToStructure(pdef, typeof(PELTELOR.ElreVia.DefaultGatewayClient.PARAMETERDEFINITION));
				_paramsDescription[i] = new GatewayParamDescription(ref pdefinition);
				_paramsDescription[i].ReadOnly = false;
				// A parameter with this name also sets the driver's connect timeout and is locked
				// against user edits; without it the timeout stays -1.
				if (pdefinition.name == "ConnectTimeSeconds")
				{
				  // Reads the default as a 4-byte integer, so a non-null default pointer is
				  // assumed for this parameter.
				  _nTimeout = System.Runtime.InteropServices.Marshal.ReadInt32(pdefinition.pDefaultValue);
				  _paramsDescription[i].ReadOnly = true;  
				}
			}
		}

		/// <summary>
		/// Fills paramList with natively allocated copies of the user values, in description order;
		/// each pValue is an HGlobal block the caller has to free.
		/// </summary>
		internal void BuildParamsList(IGatewayParams parameters, ref PARAMLIST paramList)
		{
			paramList.nNumParams = 0;
			// Sized for every description, so when null values are skipped the trailing slots stay
			// unset and only the first nNumParams entries are filled.
			paramList.paramsList = new PARAMETER[_paramsDescription.Length];
			int i=0;
			foreach(IGatewayParamDescription2 description in _paramsDescription)
			{
				// no need to check explicitly for correct type of presets here - parameter lists for gateway driver connections are 
				// created using the CreateParams() method which prepopulates that list with defaults of the correct type
				if (parameters[description.Id] == null)
				{
					// A missing value is tolerated only for a parameter named "Timeout"; it is
					// then left out of the list and i does not advance.
					if(description.Name!="Timeout")
					{
					  throw new GWConnectParamsException(string.Format(Strings.ErrParameterValueMissing, description.Name, description.Id), GWConnectParamsException.Type.InvalidType);
					}
				}
				else
				{
					paramList.paramsList[i] = new PARAMETER();
					paramList.paramsList[i].dwParamId = (UInt32)description.Id;
					paramList.paramsList[i].dwType = (UInt32)description.ParamType;
					switch (description.ParamType)
					{
						case ParamType.UInt32:
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(UInt32)));
							// Unsigned values are reinterpreted bit for bit, so 0xFFFFFFFF is
							// written as -1.
							System.Runtime.InteropServices.Marshal.WriteInt32(paramList.paramsList[i].pValue , (Int32)(System.UInt32) parameters[description.Id]);
							break;
						case ParamType.Int32:
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(Int32)));
							System.Runtime.InteropServices.Marshal.WriteInt32(paramList.paramsList[i].pValue , (Int32) parameters[description.Id]);
							break;
						case ParamType.Int16:
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(Int16)));
							System.Runtime.InteropServices.Marshal.WriteInt16(paramList.paramsList[i].pValue , (Int16) parameters[description.Id]);
							break;
						case ParamType.UInt16:
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(UInt16)));
							System.Runtime.InteropServices.Marshal.WriteInt16(paramList.paramsList[i].pValue , (Int16) (UInt16) parameters[description.Id]);
							break;
						case ParamType.UInt8:
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(Byte)));
							System.Runtime.InteropServices.Marshal.WriteByte(paramList.paramsList[i].pValue , (Byte) parameters[description.Id]);
							break;
						case ParamType.Int8:
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(Byte)));
							System.Runtime.InteropServices.Marshal.WriteByte(paramList.paramsList[i].pValue , (Byte) (SByte) parameters[description.Id]);
							break;
						case ParamType.Bool:
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(Int32)));
							// Booleans travel as a 4-byte integer, 1 or 0, matching how
							// GatewayParamDescription reads Bool defaults.
							Int32 nVal = (Boolean)parameters[description.Id] ? 1 : 0;
							System.Runtime.InteropServices.Marshal.WriteInt32(paramList.paramsList[i].pValue , nVal);
							break;
						case ParamType.StringAnsi:
							// The casts unbox exactly, so a value of any other boxed type throws
							// InvalidCastException.
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi((String) parameters[description.Id]);
							break;
						case ParamType.StringUnicode:
							paramList.paramsList[i].pValue = System.Runtime.InteropServices.Marshal.StringToHGlobalUni((String) parameters[description.Id]);
							break;
						default:
							// Types without a case here, such as Int64 and UInt64, are rejected
							// even though defaults for them can be read.
							throw new GWConnectParamsException(string.Format(Strings.ErrParameterTypeUnknown, description.Id, (int)description.ParamType), GWConnectParamsException.Type.UnknownParameter);
					}
					// Counted only after the allocation succeeded, so nNumParams tells how many
					// entries hold memory.
					++paramList.nNumParams;
					++i;
				}
			}
		}

		internal UInt64 Id
		{
			get { return _uiDriverId; }
		}
	}

	[TypeGuid("{84841b51-ac83-4269-b219-0c147abec8b6}")]
	internal class OnlineMessageCategory : IMessageCategory
	{
		private static OnlineMessageCategory _instance = null;
		/// <summary>
		/// Lazily created on first access without locking.
		/// </summary>
		internal static OnlineMessageCategory Singleton
		{
			get
			{
				if(_instance == null)
				{
					_instance = new OnlineMessageCategory();
				}
				return _instance;
			}
		}

		#region IMessageCategory Members

		public string Text
		{
			get { return "Online"; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		#endregion
	}
}
