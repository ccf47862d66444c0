using System;
using System.Collections.Generic;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using _3S.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
	[TypeGuid("{F02ECCBB-BCEE-4fda-AFF0-139792FEB705}")]
	[SystemInterface("PELTELOR.ElreVia.DeviceScan.ICustomScanService2")]
	internal class CustomScanService : ICustomScanService2
	{
		#region fields
		/// <summary>
		/// Acts as the owner key for SharedConnect and SharedDisconnect, so the same instance has
		/// to be passed to both calls for the shared connection to be released.
		/// </summary>
		readonly object _ConnectObject = new object();

		private IOnlineDevice onlineDevice;
		private IDeviceObject rootDevice;
		/// <summary>
		/// Remembers whether the connection was opened shared, so that Disconnect releases only its
		/// own share and does not close a connection that was already open before Connect ran.
		/// </summary>
		private bool _bSharedConnect;
		private bool _bFinished;
		/// <summary>
		/// A Windows Forms timer raises Tick only while messages are being pumped, which is why
		/// ScanAsync runs Application.DoEvents in its wait loop.
		/// </summary>
		private readonly System.Windows.Forms.Timer _watchdogTimer = new System.Windows.Forms.Timer();
		private CustomScanResultCallback _callback;
		#endregion

		#region ICustomScanService members
		/// <summary>
		/// Returns true only when the gateway produced an online device. It throws when the root
		/// device has no gateway GUID, and it always drops any earlier connection first.
		/// </summary>
		public bool Connect(IDeviceObject rootDevice)
		{
			// Called first so that the shared-connect flag and the old device reference from an
			// earlier Connect are released before they are replaced.
			Disconnect();

			ScanDeviceFromTarget scanDeviceFromTarget = new ScanDeviceFromTarget();

			Guid gwGuid = scanDeviceFromTarget.GetGatewayGuid(rootDevice);
			if (gwGuid != Guid.Empty)
			{
				onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(gwGuid);
				if (onlineDevice != null)
				{
					if (!onlineDevice.IsConnected)//prüfen, ob beim Aufruf von GetGatewayGuid bzw. GetModuleInstance(...) bereits eine implizite Verbindung aufgebaut wurde
					{
						IOnlineDevice3 conn = onlineDevice as IOnlineDevice3;//nicht alle Devices (z.B. COM) implementieren IOnlineDevice3
						if (conn != null)
						{
							conn.SharedConnect(_ConnectObject);
							_bSharedConnect = true;
						}
						
						// SharedConnect may leave the device unconnected, and devices without
						// IOnlineDevice3 skip it entirely, so a plain Connect is the fallback in
						// both cases.
						if (!onlineDevice.IsConnected)
						{
							onlineDevice.Connect();
						}
					}
								
					// Stored only after a device is found. A failed lookup leaves rootDevice null,
					// because Disconnect cleared it above.
					this.rootDevice = rootDevice;
				}
			}
			else
				throw new DeviceConnectFailedException(strings.No_Gateway);

			return (onlineDevice != null);
		}
		/// <summary>
		/// Gets the online service for the target system
		/// </summary>
		/// <param name="type">Type of service</param>
		/// <returns>Service reader for the defines type</returns>		
		public IServiceReader OpenScanService(UInt16 type)
		{
			if (onlineDevice != null && onlineDevice.IsConnected) 
			{
				ScanDeviceFromTarget target = new ScanDeviceFromTarget();
				ulong inst = target.GetModuleInstance(rootDevice, type);

				// Builds service group 11, service 1, the same request shape that ScanAsync uses.
				// Here command 0 asks for a single synchronous scan.
				ITaggedServiceWriter request = onlineDevice.CreateService(11L, 1);
			
				//Für Kommunikationweg muss Content Alignement 4 gesetzt werden, ansonsten 8 Byte Alignment 
				IDataNodeWriter writer = request.AddComplexTag(129).AddDataTag(4, ContentAlignment.Align40); 
				writer.Write((UInt16)type);
				writer.Write((UInt32)inst);
				writer.Write((UInt32)0); //FDTCMD_SCAN = 0
				writer.AlignWithFillByte(0);	// alignment of service contents (service segments)

				IServiceReader reader = onlineDevice.ExecuteService(request);

				return reader;
			}
			else
				throw new OnlineManagerException(strings.ErrorNotConnected);
		}

		/// <summary>
		/// Sendet den ScanRequest und registriert eine CallbackMethode für die Auswertung
		/// Scan wird bei der Targetseite mit Autostop von 20 Sekunden gestartet.
		/// Nach Erhalt der Antwortservice wird der Scan mit der FDTCMD_CONT-Servic neu gestartet.
		/// Im CallbackFunction wird erst ein Timer gestartet, der bei Ablauf von 20 Sekunden einen 
		/// Autostop an der Targetseite auslöst. Deshalb muss der Timer vor dem Aufruf der CallbackMethode 
		/// beendet sein.
		/// </summary>
		/// <param name="type">Type of Scan request</param>
		/// <param name="callback">Methode for register result</param>
		public void ScanAsync(ushort type, CustomScanResultCallback callback)
		{
			if (onlineDevice != null && onlineDevice.IsConnected) 
			{
				_callback = callback;

				ScanDeviceFromTarget target = new ScanDeviceFromTarget();
				ulong inst = target.GetModuleInstance(rootDevice, type);

				ITaggedServiceWriter request = onlineDevice.CreateService(11L, 1);
			
				//Für Kommunikationweg muss Content Alignement 4 gesetzt werden, ansonsten 8 Byte Alignment 
				IDataNodeWriter writer = request.AddComplexTag(129).AddDataTag(4, ContentAlignment.Align40); 
				writer.Write((ushort)type);
				writer.Write((uint)inst);
				writer.Write((uint)1); //FDTCMD_AUTOSTOP_LONG = 1
				// This is the autostop value sent with command 1. The existing comment gives 20
				// seconds as the default.
				writer.Write((ushort)1); //AutoStop in Sekunden div. 20 Sekunden = default
				writer.AlignWithFillByte(0);	// alignment of service contents (service segments)
				
				// Reset before sending, because a synchronously completed send can set the flag
				// inside SendService.
				_bFinished = false;
				_watchdogTimer.Interval = 20000;
				// Subscribed again on every call and removed after the loop, so repeated scans
				// never stack handlers.
				_watchdogTimer.Tick += watchdog_Tick;
				//ersten Scan senden
				SendService(request);
							
				EventWaitHandle wait = new EventWaitHandle(false, EventResetMode.AutoReset);
				while(!_bFinished)
				{
					// Pumps messages so that the watchdog Tick can fire. The 10 ms wait keeps the
					// loop from spinning the CPU.
					Application.DoEvents();
					wait.WaitOne(10, false);			
				}

				_watchdogTimer.Stop();
				_watchdogTimer.Tick -= watchdog_Tick;
			}
			else
				throw new OnlineManagerException(strings.ErrorNotConnected);
		}

		/// <summary>
		/// Fires when no reply arrives within the interval after the last send, and ends the wait
		/// loop in ScanAsync.
		/// </summary>
		void watchdog_Tick(object sender, EventArgs e)
		{
			_bFinished = true;
		}

		/// <summary>
		/// Restarts the watchdog on every send, so the 20 s limit applies to each round and not to
		/// the scan as a whole.
		/// </summary>
		private void SendService(ITaggedServiceWriter service)
		{
			_watchdogTimer.Start();
			//Scan senden
			IAsyncResult res = onlineDevice.BeginExecuteService(service, r => { if (!r.CompletedSynchronously) ScanCallback(r); }, service);
			// When the call completes synchronously, the result is handled inline with a direct
			// call to the callback; the device's own call of the callback skips it then.
			if (res.CompletedSynchronously)
			{
				ScanCallback(res);
			}
		}

		/// <summary>
		/// Handles one scan reply. With code 0x0A it reports the partial list and sends the same
		/// request again. Any other code, or a failure, reports where it can and ends the scan.
		/// </summary>
		private void ScanCallback(IAsyncResult result)
		{
			// Since the CommSvr is the only background thread sending this,
			// we don't need to Invoke to the main thread at this point
			_watchdogTimer.Stop();

			IServiceReader reader = null;
			// The original request is carried in AsyncState so that it can be resent without
			// building it again.
			ITaggedServiceWriter writer = result.AsyncState as ITaggedServiceWriter;
			try
			{
				reader = onlineDevice.EndExecuteService(result);
			}
			catch
			{
				//keine Auswertung auf exception möglich, da jeder beliebige Fehlercode 
				//zurückgegeben werden kann, deshalb nur die Daten auswerten
			}
			if (reader != null)
			{
				try
				{
					ScanResultParser resParser = new ScanResultParser(reader);
					UInt16 errorCode = 0;
					List<IScanConnector> listConnector = resParser.ReadData(out errorCode);

					if (errorCode == 0x0A)
					{
						// Resend scan
						_callback(listConnector, errorCode);		//Übergibt die aktuelle Liste der Devices
						// Resending restarts the watchdog, so each continuation round gets a fresh
						// 20 s.
						SendService(writer);
						// Sobald keine Daten mehr von Targetseite, wird ResultTyp 0 gesendet
						// Deshalb muss ein Timer eingeführt werden der bei ablauf autostop sendet
					}
					else
					{ 
						_callback(listConnector, errorCode);		//Übergibt die aktuelle Liste der Devices
						_bFinished = true;
					}
				}
				catch
				{
					// Parser or callback exceptions are swallowed and only end the wait loop, so
					// ScanAsync returns without rethrowing.
					_bFinished = true;
				}
			}
			else
				_bFinished = true;
		}

		/// <summary>
		/// Parses a reply from OpenScanService. Code 0x17 maps to a not-logged-in error, and 0x301
		/// or 0x302 map to an unsupported command. Every other code, including nonzero ones,
		/// returns the list.
		/// </summary>
		public List<IScanConnector> ParseScanResult(IServiceReader reader)
		{
			ScanResultParser parser = new ScanResultParser(reader);
			UInt16 errorCode = 0;
			List<IScanConnector> listConnector = parser.ReadData(out errorCode);
			if (errorCode == 0x17)
				throw new ApplicationNotLoggedInException(string.Format(strings.ErrorFunctionLogin, strings.FunctionScan));
			else if (errorCode == 0x302 || errorCode == 0x301)
				throw new UnknownCommandException(string.Format(strings.ErrorCommmandNotSupported, strings.FunctionScan), false);
			else 
				return listConnector;
		}

		/// <summary>
		/// Disconnect from the online device
		/// </summary>
		public void Disconnect()
		{
			try
			{
				// A shared connection is released only through SharedDisconnect with the same
				// owner object. Otherwise the device is closed directly.
				if (onlineDevice != null && onlineDevice.IsConnected)
				{
					if (_bSharedConnect)
					{
						IOnlineDevice3 conn = onlineDevice as IOnlineDevice3;
						if (conn != null)
						{
							conn.SharedDisconnect(_ConnectObject);
						}
					}
					else
						onlineDevice.Disconnect();
				}
			}
			catch {}
			finally
			{
				// Cleared even when the disconnect throws, so the next Connect or scan starts from
				// a disconnected state.
				onlineDevice = null;
				rootDevice = null;
			}
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose( bool disposing )
		{
			Disconnect();
		}
		#endregion		
	}

	#region Scanresult Connector Class
	/// <summary>
	/// Represents one device found by the scan. NumParameters is the count announced in the header,
	/// and it is not checked against the number of parameters actually parsed.
	/// </summary>
	public class ScanConnector : IScanConnector
	{
		/// <summary>
		/// Type of device form attach system
		/// </summary>
		private Int32 deviceType;
		public LList<ScanParameter> parameters = new LList<ScanParameter>();
		/// <summary>
		/// number of parameter in connector
		/// </summary>
		private UInt16 numParameters;

		#region members

		public Int32 DeviceType
		{
			get { return deviceType; }
			internal set { deviceType = value; }
		}

		public UInt16 NumParameters
		{
			get { return numParameters; }
			internal set { numParameters = value; }
		}

		#endregion		

		#region method

		/// <summary>
		/// Returns the first parameter whose ID matches, or null when there is none.
		/// </summary>
		public IScanParameter GetParameter(int parameterID)
		{
			foreach (ScanParameter tmpParam in parameters)
			{
				if (tmpParam.ParameterID == parameterID)
					return tmpParam;
			}
			return null;
		}

		#endregion
	}
	#endregion

	#region Scanparameter Class
	public class ScanParameter : IScanParameter
	{
		/// <summary>
		/// ID of parameter
		/// </summary>
		private Int64 parameterID;
		/// <summary>
		/// length of parameterdata
		/// </summary>
		private UInt16 length;
		/// <summary>
		/// data type of parameter
		/// </summary>
		private UInt16 dataType;
		/// <summary>
		/// Data of parameter
		/// </summary>
		private ByteData data;

		#region members

		public Int64 ParameterID
		{
			get { return parameterID; }
			internal set { parameterID = value; }
		}

		public UInt16 Length
		{
			get { return length; }
			internal set { length = value; }
		}

		public UInt16 DataType
		{
			get { return dataType; }
			internal set { dataType = value; }
		}

		public IByteData Data
		{
			get { return data; }
			// A value that is not a ByteData is stored as null.
			internal set { data = value as ByteData; }
		}

		#endregion		
	}
	#endregion

	#region bytedata

	/// <summary>
	/// This is a little helper class for easy handling of byte data.
	/// </summary>
	public class ByteData : IByteData
	{
		#region fields

		private readonly Swapper _swapper;

		private uint pos = 0;

		private byte[] bytes;

		readonly PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass;

		#endregion

		#region properties

		/// <summary>
		/// Gets the whole byte array.
		/// </summary>
		public byte[] Bytes
		{
			get { return bytes; }
			internal set { bytes = value; }
		}


		#endregion

		#region construction

		/// <summary>
		/// Creates an instance of the ByteData class.
		/// </summary>
		/// <param name="bytes">The byte array containing the data.</param>
		/// <param name="typeClass">Specifies the target type of the data.</param>
		/// <param name="byteOrder">Specifies the target byte order.</param>
		public ByteData(byte[] bytes, PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass, TargetByteOrder byteOrder)
		{
			this.bytes = bytes;
			this.typeClass = typeClass;
			this._swapper = new Swapper(byteOrder == TargetByteOrder.MostSignificantByteFirst);
		}

		#endregion
		#region methods

		/// <summary>
		/// Reads a byte.
		/// </summary>
		/// <returns>The returned byte.</returns>
		public byte ReadByte()
		{
			byte ret = bytes[pos++];
			return ret;
		}

		/// <summary>
		/// Reads an unsigned 16 bit integer.
		/// </summary>
		/// <returns>The returned unsigned 16 bit integer.</returns>
		public UInt16 ReadUInt16()
		{
			// The bytes are assembled little-endian and then passed through the swapper for the
			// target byte order. For example, bytes 0x34 0x12 give 0x1234 before the swap.
			UInt16 ret = (UInt16)((bytes[pos+0]&0x00ff)
				+((UInt16)(bytes[pos+1])<<8));
			pos += 2;
			return _swapper.Swap(ret);
		}

		/// <summary>
		/// Reads a signed 16 bit integer.
		/// </summary>
		/// <returns>The returned signed 16 bit integer.</returns>
		public Int16 ReadInt16()
		{
			Int16 ret= unchecked((Int16)ReadUInt16());
			return ret;
		}

		/// <summary>
		/// Reads an unsigned 32 bit integer.
		/// </summary>
		/// <returns>The returned unsigned 32 bit integer.</returns>
		public UInt32 ReadUInt32()
		{
			UInt32 ret =
				((UInt32) bytes[pos + 0] & 0xff)
				| (((UInt32) bytes[pos + 1] & 0xff) << 8)
				| (((UInt32) bytes[pos + 2] & 0xff) << 16)
				| (((UInt32) bytes[pos + 3] & 0xff) << 24);
			pos += 4;
			return _swapper.Swap(ret);
		}

		/// <summary>
		/// Reads a signed 32 bit integer.
		/// </summary>
		/// <returns>The returned signed 32 bit integer.</returns>
		public Int32 ReadInt32()
		{
			Int32 ret = unchecked((Int32)ReadUInt32());
			return ret;
		}

		/// <summary>
		/// Reads an unsigned 64 bit integer.
		/// </summary>
		/// <returns>The returned unsigned 64 bit integer.</returns>
		public UInt64 ReadUInt64()
		{
			// Combines two 32-bit reads with the low word first. For example, low 1 and high 2
			// give 0x0000000200000001 before the 64-bit swap.
			UInt64 ret = ReadUInt32();
			ret += (UInt64)ReadUInt32()<<32;
			return _swapper.Swap(ret);
		}

		/// <summary>
		/// Reads a signed 64 bit integer.
		/// </summary>
		/// <returns>The returned signed 64 bit integer.</returns>
		public Int64 ReadInt64()
		{
			Int64 ret = unchecked((Int64)ReadUInt64());
			return ret;
		}

		/// <summary>
		/// Reads a string of the target's default encoding.
		/// </summary>
		/// <returns>The returned string.</returns>
		public string ReadString()
		{
			// Only TC_STRING and TC_WSTRING are decoded. Any other type class returns an empty
			// string and leaves the position where it was.
			switch (typeClass)
			{
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.T_STRING:
					return ReadString(System.Text.Encoding.ASCII);
				case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.T_WSTRING:
					return ReadString(System.Text.Encoding.Unicode);
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Reads a string of the specified encoding.
		/// </summary>
		/// <param name="encoding">The encoding of the string.</param>
		/// <returns>The returned string.</returns>
		public String ReadString(System.Text.Encoding encoding)
		{
			System.Text.Decoder d = encoding.GetDecoder();

			LStringBuilder sb = new LStringBuilder();
			char[] cs = new char[1];
			byte[] bs = new byte[1];
			int charLength = 0;
			int byteLength = 0;

			while (pos < bytes.Length)
			{
				bs[0] = ReadByte();
				charLength = d.GetCharCount(bs, 0, 1);
				if ( charLength > cs.Length )
					cs = new char[charLength];
				charLength = d.GetChars(bs,0,1, cs, 0, false);
				for (int i=0;i<charLength;i++)
				{
					if (cs[i] == '\0') break;
					sb.Append(cs[i]);
				}
				byteLength += bs.Length;
			}

			return sb.ToString();
		}

		#endregion
	}

	#endregion

	#region Scanresult Parser Class
	/// <summary>
	/// Walks the tagged service reply. Data tag 1 or 65407 sets the error code, and the last one
	/// read wins. Complex tag 129 holds connector headers, each followed by its parameters.
	/// </summary>
	public class ScanResultParser
	{
		private readonly IServiceReader reader;

		#region constructor
		public ScanResultParser(IServiceReader reader)
		{
			this.reader = reader;
		}
		#endregion

		#region method

		/// <summary>
		/// Parse the result of scan service to a list of IScanConnector
		/// </summary>
		public List<IScanConnector> ReadData(out UInt16 usErrorCode)
		{
			List<IScanConnector> ScanConnectorList = new List<IScanConnector>();
			usErrorCode = 0;
			foreach (IServiceTagReader tagReader in reader) 
			{
				if (tagReader.IsDataTag) 
				{
					if (tagReader.TagId == 1)		//StatusTag
					{
						usErrorCode = tagReader.ReadUShort();
					}
					else if (tagReader.TagId == 65407)	//ErrorTag
					{
						usErrorCode = tagReader.ReadUShort();
					}
				}
				else if (tagReader.TagId == 129) 
				{
					ScanConnector Connector = null;
					foreach(IServiceTagReader subTagReader in tagReader)
					{
						if (subTagReader.IsDataTag)
						{
							switch ((uint) subTagReader.TagId)
							{
								case 2: // Connector_Header
									Connector = new ScanConnector();
									Connector.DeviceType = subTagReader.ReadUShort();
									Connector.NumParameters = subTagReader.ReadUShort();
									ScanConnectorList.Add(Connector);
									break;
								case 3: // Scanresult_Parameter
									ScanParameter Parameter = new ScanParameter();
									Parameter.ParameterID = subTagReader.ReadInt();
									Parameter.Length = subTagReader.ReadUShort();
									Parameter.DataType = subTagReader.ReadUShort();
									Parameter.Data = new ByteData(subTagReader.ReadBytes(), (PELTELOR.ElreVia.Core.LanguageModel.TypeClass)Parameter.DataType, reader.ByteOrder);
									
									// A parameter tag that comes before any header tag leaves
									// Connector null, so this line throws NullReferenceException.
									Connector.parameters.Add(Parameter);
									break;
							}
						}
					}
				}
			}

			return ScanConnectorList;
		}

		#endregion
	}
	#endregion
}
