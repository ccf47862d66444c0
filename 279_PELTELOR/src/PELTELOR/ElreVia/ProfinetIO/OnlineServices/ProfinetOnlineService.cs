using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
	/// <summary>
	/// Invoked with the service object the request belongs to.
	/// </summary>
	public delegate void PNIORequestCallback(ProfinetOnlineService et);
	[CLSCompliant(false)]
	public delegate void PNIOWriterCallback(ServiceCommands cmdType, IDataNodeWriter writer, ProfinetOnlineService etService);
	[CLSCompliant(false)]
	public delegate void PNIOReaderCallback(ServiceCommands cmdType, IServiceTagReader reader, ProfinetOnlineService etService);

	/// <summary>
	/// Carries one online request: the kind of service, its payload object, addressing, the
	/// resulting error state, byte order and the callbacks that can replace the standard write and
	/// read steps or signal completion.
	/// </summary>
	public class ProfinetOnlineService
	{
		public ProfinetOnlineService()
		{
			// Each instance gets its own reference number, so responses can be matched to requests
			// unless a caller overwrites it.
			this._guidReferenceNumber = Guid.NewGuid();
		}

		/// <summary>
		/// CommandGroups transmitted with Protocol ISLPI2
		/// </summary>
		internal enum CommandGroup : UInt16
		{
			ETC_SG = 25 // Command group used for ETC services
		}

		/// <summary>
		/// ETC commands
		/// </summary>
		internal enum EtcCommands : UInt16
		{
			ETCCommand = 1,
			ETCCommandDevice = 2
		}

		/// <summary>
		/// Kind of service to be performed.
		/// </summary>
		public enum ServicType : byte
		{
			SET_ALIASADDRESS = 1,
			GET_DIAG = 2,
			ACK_DIAG = 3,
			RECORD_DATA_READ = 4,
			RECORD_DATA_WRITE = 5,
			RESET_FACTORY_SETTINGS = 6,
			Device_Nominate = 7,
			Device_Identify = 8,
            /// <summary>
            /// Value 9 is not defined; casting 9 to this enum still compiles but matches no named
            /// member.
            /// </summary>
            RECORD_DATA_COMMAND = 10,
            DIAG_DATA = 11,
            IO_Link = 12,
            DCP=13,																					
		}

		/// <summary>
		/// Number of instance to be accessed.
		/// </summary>
		private uint _uiModuleInstance;

		/// <summary>
		/// Number of instance to be accessed.
		/// </summary>
		public uint ModuleInstance
		{
			get { return this._uiModuleInstance; }
			set { this._uiModuleInstance = value; }
		}

		/// <summary>
		/// Address of the slave to be accessed.
		/// </summary>
		private uint _uiSlaveAddress;
		/// <summary>
		/// Address of the slave to be accessed.
		/// </summary>
		public uint SlaveAddress
		{
			get { return this._uiSlaveAddress; }
			set { this._uiSlaveAddress = value; }
		}

		private ServicType _serviceType;
		/// <summary>
		/// Kind of the service, described by this instance.
		/// </summary>
		public ProfinetOnlineService.ServicType serviceType
		{
			get { return this._serviceType; }
			set { this._serviceType = value; }
		}

		/// <summary>The servicetyp that is to be transferred</summary>
		private object _service;

		/// <summary>The servicetyp that is to be transferred</summary>
		public object service
		{
			// Holds the command object for the selected serviceType, for example a GetDiagCommand
			// for GET_DIAG. Its type is not checked here.
			get { return this._service; }
			set { this._service = value; }
		}

		/// <summary>Set if an error was detected while processing the service</summary>
		private UInt16 _usError;
		/// <summary>Set if an error was detected while processing the service</summary>
		public UInt16 Error
		{
			// Zero stands for no error as far as this class is concerned. Nothing here sets it, so
			// whoever runs the service must fill it in.
			get { return this._usError; }
			set { this._usError = value; }
		}

		/// <summary>Exception that caused the service to fail</summary>
		private System.Exception _ServiceException;

		/// <summary>Exception that caused the service to fail</summary>
		public System.Exception ServiceException
		{
			get { return this._ServiceException; }
			set { this._ServiceException = value; }
		}

		/// <summary>
		/// Target byte order numbered for identifying an endianness conversion to be performed if needed.
		/// </summary>
		internal TargetByteOrder ResponseByteOrder { get; set; }



		/// <summary>Guid to reference communication partner.</summary>
		private Guid _guidReferenceNumber;

		/// <summary>Guid to reference communication partner.</summary>
		public Guid ReferenceNumber
		{
			get { return this._guidReferenceNumber; }
			set { this._guidReferenceNumber = value; }
		}

		/// <summary>Writer callback to substitute standard writer.</summary>
		private PNIOWriterCallback _WriterCallback = null;

		/// <summary>Writer callback to substitute standard writer.</summary>
		public PNIOWriterCallback WriterCallback
		{
			// When set, this replaces the standard writing of the request body.
			get { return this._WriterCallback; }
			set { this._WriterCallback = value; }
		}

		/// <summary>Reader callback to substitute standard reader.</summary>
		private PNIOReaderCallback _ReaderCallback= null;

		/// <summary>Reader callback to substitute standard reader.</summary>
		public PNIOReaderCallback ReaderCallback
		{
			// When set, this replaces the standard parsing of the response body.
			get { return this._ReaderCallback; }
			set { this._ReaderCallback = value; }
		}

		/// <summary>Callback used by OnlineService to notify that service is complete.</summary>
		private AsyncCallback _ServiceEndCallback = null;

		/// <summary>Callback used by OnlineService to notify that service is complete.</summary>
		public AsyncCallback ServiceEndCallback
		{
			// Raised when the service has finished, whether it succeeded or failed. Check Error
			// and ServiceException inside the callback.
			get { return this._ServiceEndCallback; }
			set { this._ServiceEndCallback = value; }
		}

		/// <summary>Service tag for ETC service.</summary>
		public const uint TAG_ETC_SERVICE = 129;

		/// <summary>Service tag for ETC for header of write.</summary>
		public const uint TAG_ETC_SENDHEADER = 1;
		/// <summary>Service tag for ETC for header of read.</summary>
		public const uint TAG_ETC_RECEIVEHEADER = 2;
		/// <summary>Service tag for ETC for body of write.</summary>
		public const uint TAG_ETC_SENDDATA = 3;
		/// <summary>Service tag for ETC for body of read.</summary>
		public const uint TAG_ETC_RECEIVEDATA = 4;

	}
}
