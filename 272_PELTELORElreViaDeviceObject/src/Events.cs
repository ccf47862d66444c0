using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// Parent class for all event argument classes to transport a converter message
	/// </summary>
	[ReleasedClass]
	public class ConverterMessage
	{
		/// <summary>
		/// All three fields are set only in the constructor and have no setters, so a message stays
		/// fixed once it is built.
		/// </summary>
		private DeviceDescriptionMessageSeverity m_severity;
		/// <summary>
		/// Severity of the message
		/// </summary>
		public DeviceDescriptionMessageSeverity Severity
		{
			get
			{
				return m_severity;
			}
		}

		private string m_stMessage;
		/// <summary>
		/// Short Message
		/// </summary>
		public string Message
		{
			get
			{
				return m_stMessage;
			}
		}

		private string m_stTooltip;
		/// <summary>
		/// Tooltip for the Message
		/// </summary>
		public string Tooltip
		{
			get
			{
				return m_stTooltip;
			}
		}

		/// <summary>
		/// Default constructor for ConverterMessage
		/// </summary>
		public ConverterMessage(DeviceDescriptionMessageSeverity severity, string stMessage, string stTooltip)
		{
			// No argument is checked, so Message and Tooltip can be null if the caller passes
			// null.
			m_severity = severity;
			m_stMessage = stMessage;
			m_stTooltip = stTooltip;
		}
	}

	/// <summary>
	/// Constants for used task types (TaskType) within a DeviceObject driver
	/// </summary>
	[ReleasedClass]
	public class TaskType
	{
		/// <summary>
		/// PLC_PRG shall be executed every task one time.
		/// </summary>
		public const string EACHTASK = "#eachtask";

		/// <summary>
		/// PLC_PRG shall be executed in buscylcetask only.
		/// </summary>
		public const string BUSCYLCETASK = "#buscycletask";

		/// <summary>
		/// PLC_PRG shall be executed in a user defined task only.
		/// </summary>
		public const string USERDEFTASK = "#userdeftask";
	}

	/// <summary>
	/// Holds informations of device description elements using IGenericProfileContext.GetDriverInfo(int nIndex)
	/// </summary>
	[ReleasedClass]
	public sealed class DriverInfoFields
	{
		/// <summary>
		/// Returns 1, if the device needs a bus cycle task (only used for i/o plugins). If it is 0 or not implemented then the io device does not need a bus cycle task.
		/// </summary>
		public const int NeedsBusCycle = 0;

		/// <summary>
		/// Returns the name of the task, that must be used as a bus cycle task for this io device.
		/// </summary>
		public const int BusCycleTask = 1;

		/// <summary>
		/// Returns an unique name of the application, that this io device belongs to.
		/// </summary>
		public const int IoApplication = 2;

		/// <summary>
		/// The private constructor stops instances; the class only carries index constants for
		/// IGenericProfileContext.GetDriverInfo.
		/// </summary>
		private DriverInfoFields() { }
	}

	/// <summary>
	/// Event arguments for device repository events
	/// </summary>
	[ReleasedClass]
	public class DeviceRepositoryEventArgs : EventArgs
	{
		private readonly IRepositorySource _src;
		private readonly IDeviceIdentification _devdesc;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceRepositoryEventArgs"/> class.
		/// </summary>
		/// <param name="src">The repository source.</param>
		/// <param name="devdesc">The device identification.</param>
		public DeviceRepositoryEventArgs(IRepositorySource src, IDeviceIdentification devdesc)
		{
			// Both values are stored as given and are readonly, so a handler cannot swap the
			// source or the device for later handlers.
			_src = src;
			_devdesc = devdesc;
		}

		/// <summary>
		/// Gets the repository source.
		/// </summary>
		public IRepositorySource RepositorySource
		{
			get
			{
				return _src;
			}
		}

		/// <summary>
		/// Gets the device identification.
		/// </summary>
		public IDeviceIdentification DeviceIdentification
		{
			get
			{
				return _devdesc;
			}
		}
	}

	/// <summary>
	/// Event arguments for cancelable device repository events
	/// </summary>
	[ReleasedClass]
	public class DeviceRepositoryCancelEventArgs : EventArgs
	{
		private readonly IRepositorySource _src;
		private readonly IDeviceIdentification _devdesc;
		/// <summary>
		/// Stays null until Cancel is called; a null Exception means no handler cancelled the
		/// operation.
		/// </summary>
		private Exception _ex;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceRepositoryCancelEventArgs"/> class.
		/// </summary>
		/// <param name="src">The repository source.</param>
		/// <param name="devdesc">The device identification.</param>
		public DeviceRepositoryCancelEventArgs(IRepositorySource src, IDeviceIdentification devdesc)
		{
			_src = src;
			_devdesc = devdesc;
		}

		/// <summary>
		/// Gets the repository source.
		/// </summary>
		public IRepositorySource RepositorySource
		{
			get
			{
				return _src;
			}
		}

		/// <summary>
		/// Gets the device identification.
		/// </summary>
		public IDeviceIdentification DeviceIdentification
		{
			get
			{
				return _devdesc;
			}
		}

		/// <summary>
		/// Gets the exception.
		/// </summary>
		public Exception Exception
		{
			get
			{
				return _ex;
			}
		}

		/// <summary>
		/// Cancels the execution of the event with the specified exception.
		/// </summary>
		/// <param name="ex">The ex.</param>
		public void Cancel(Exception ex)
		{
			// A null argument is rejected because a null _ex is what marks the event as not
			// cancelled, so Cancel(null) could never register.
			if (ex == null) {
				throw new ArgumentNullException("ex");
			}
			// The first cancellation wins: later calls with another exception are ignored, so the
			// earliest handler's reason is the one reported.
			if (_ex == null) {
				_ex = ex;
			}
		}
	}

	/// <summary>
	/// Predefined DeviceCategoryIds.
	/// </summary>
	[ReleasedClass]
	public abstract class DeviceCategoryIds
	{
		/// <summary>
		/// The CanOpen CanBus
		/// </summary>
		public const int CANOPEN_CANBUS = 15;
		/// <summary>
		/// The CanOpen Manager class
		/// </summary>
		public const int CANOPEN_CANMANAGER = 16;
		/// <summary>
		/// The Local Device
		/// </summary>
		public const int CANOPEN_CANLOCALDEVICE = 17;
		/// <summary>
		/// A Remote Device
		/// </summary>
		public const int CANOPEN_CANREMOTEDEVICE = 18;
		/// <summary>
		/// A CanOpenModule
		/// </summary>
		public const int CANOPEN_CANMODULE = 19;

		/// <summary>
		/// A CanOpenSaftey RemoteDevice
		/// </summary>
		public const int CANOPENSAFETY_REMOTEDEVICE = 21;


		/// <summary>
		/// A Profibus DP Master
		/// </summary>
		public const int PROFIBUS_DP_MASTER = 32;
		/// <summary>
		/// A Profibus DP Slave
		/// </summary>
		public const int PROFIBUS_DP_SLAVE = 33;
		/// <summary>
		/// A Profibus DP Device
		/// </summary>
		public const int PROFIBUS_DP_DEVICE = 34;
		/// <summary>
		/// A Profibus DP Module
		/// </summary>
		public const int PROFIBUS_DP_MODULE = 36;

		/// <summary>
		/// A EtherCAT Master
		/// </summary>
		public const int ETHERCAT_MASTER = 64;
		/// <summary>
		/// A EtherCAT Device
		/// </summary>
		public const int ETHERCAT_SLAVE = 65;
		/// <summary>
		/// A EtherCAT Module
		/// </summary>
		public const int ETHERCAT_DEVICE = 66;

		/// <summary>
		/// A Sercos III Master
		/// </summary>
		public const int SERCOSIII_MASTER = 70;
		/// <summary>
		/// A Sercos III Slave
		/// </summary>
		public const int SERCOSIII_SLAVE = 71;
		/// <summary>
		/// A Sercos III Module (or 'child module')
		/// </summary>
		public const int SERCOSIII_MODUL = 72;

		/// <summary>
		/// A Profinet IO Master
		/// </summary>
		public const int PROFINETIO_MASTER = 80;
		/// <summary>
		/// A Profinet IO Slave
		/// </summary>
		public const int PROFINETIO_SLAVE = 81;
		/// <summary>
		/// A Profinet IO Module
		/// </summary>
		public const int PROFINETIO_MODUL = 82;
		/// <summary>
		/// A Profinet IO Device
		/// </summary>
		public const int PROFINETIO_DEVICE = 83;
		/// <summary>
		/// A Profinet IO Subodule
		/// </summary>
		public const int PROFINETIO_SUBMODULE = 84;
		/// <summary>
		/// A Profinet IO Ethernet Connector
		/// </summary>
		public const int PROFINETIO_ETHERNET = 85;
		/// <summary>
		/// A Profinet IO Module in Submodule
		/// </summary>
		public const int PROFINETIO_DEVICE_MODULE = 87;

		/// <summary>
		/// A Modbus Serial Master Port
		/// </summary>
		public const int MODBUS_SERIAL_MASTER = 90;
		/// <summary>
		/// A Modbus Serial Slave
		/// </summary>
		public const int MODBUS_SERIAL_SLAVE = 91;
		/// <summary>
		/// A Modbus Serial Port
		/// </summary>
		public const int MODBUS_SERIAL_PORT = 92;
		/// <summary>
		/// A Modbus Serial Module
		/// </summary>
		public const int MODBUS_SERIAL_DEVICE = 94;

		/// <summary>
		/// The Scanner DeviceObject
		/// </summary>
		public const int ETHERNETIP_SCANNER = 100;
		/// <summary>
		/// The Slave Device
		/// </summary>
		public const int ETHERNETIP_TARGET = 101;
		/// <summary>
		/// A EthernetIP Module
		/// </summary>
		public const int ETHERNETIP_MODULE = 102;
		/// <summary>
		/// An Ethernet Connector (e.g. to connect an EthernetIP Scanner or EthernetIP Slaves). 
		/// </summary>
		public const int ETHERNETIP_ETHERNET = 109;

		/// <summary>
		/// A Oblerio SBUS Manager
		/// </summary>
		public const int OBLERIO_SBUS = 140;

		/// <summary>
		/// SoftMotion: VirtualDrive
		/// </summary>
		public const int SOFTMOTION_VIRTUAL_DRIVE = 1024;
		/// <summary>
		/// SoftMotion: PosControlDrive
		/// </summary>
		public const int SOFTMOTION_POSCONTROL_DRIVE = SOFTMOTION_VIRTUAL_DRIVE + 1;
		/// <summary>
		/// SoftMotion: CANDrive
		/// </summary>
		public const int SOFTMOTION_CAN_DRIVE = SOFTMOTION_POSCONTROL_DRIVE + 1;
		/// <summary>
		/// SoftMotion: EtherCATDrive
		/// </summary>
		public const int SOFTMOTION_ETHERCAT_DRIVE = SOFTMOTION_CAN_DRIVE + 1;
		/// <summary>
		/// SoftMotion: SercosIIIDrive
		/// </summary>
		public const int SOFTMOTION_SERCOSIII_DRIVE = SOFTMOTION_ETHERCAT_DRIVE + 1;
		/// <summary>
		/// SoftMotion: SpecificDrive
		/// </summary>
		public const int SOFTMOTION_SPECIFIC_DRIVE = SOFTMOTION_SERCOSIII_DRIVE + 1;
		/// <summary>
		/// SoftMotion: SercosDrive
		/// </summary>
		public const int SOFTMOTION_SERCOS_DRIVE = SOFTMOTION_SPECIFIC_DRIVE + 1;

		/// <summary>
		/// SoftMotion: VirtualDrive Encoder
		/// </summary>
		public const int SOFTMOTION_ENCODER = 1152;
		/// <summary>
		/// SoftMotion: Fix Encoder
		/// </summary>
		public const int SOFTMOTION_FIXENCODER = SOFTMOTION_ENCODER + 1;
		/// <summary>
		/// SoftMotion: CANEncoder
		/// </summary>
		public const int SOFTMOTION_CANENCODER = SOFTMOTION_FIXENCODER + 1;
		/// <summary>
		/// SoftMotion: EtherCATEncoder
		/// </summary>
		public const int SOFTMOTION_ETCENCODER = SOFTMOTION_CANENCODER + 1;

		/// <summary>
		/// SoftMotionLight: CANDrive
		/// </summary>
		public const int SOFTMOTIONLIGHT_CAN_DRIVE = 1184;
		/// <summary>
		/// SoftMotionLight: EtherCatDrive
		/// </summary>
		public const int SOFTMOTIONLIGHT_ETHERCAT_DRIVE = SOFTMOTIONLIGHT_CAN_DRIVE + 1;

		/// <summary>
		/// PLC
		/// </summary>
		public const int PLC = 4096;
		/// <summary>
		/// Safety PLC
		/// </summary>
		public const int SAFETY_PLC = 4098;
		/// <summary>
		/// HMI PLC
		/// </summary>
		public const int HMI_PLC = 4101;
		/// <summary>
		/// SoftMotion PLC ObjectType
		/// </summary>
		public const int SOFTMOTION_PLC = 4102;

		/// <summary>
		/// A Profibus DP Slave
		/// </summary>
		public const int PROFIBUS_DP_F_SLAVE = PROFIBUS_DP_SLAVE + 101000;
		/// <summary>
		/// A Profibus DP Module
		/// </summary>
		public const int PROFIBUS_DP_F_MODULE = PROFIBUS_DP_MODULE + 101000;
		/// <summary>
		/// A Profinet IO Subodule
		/// </summary>
		public const int PROFINETIO_F_SUBMODULE = PROFINETIO_SUBMODULE + 101000;
		/// <summary>
		/// A PROFIsafe module under a sercos slave
		/// </summary>
		public const int SERCOSIII_SAFETYMODULE = 101072;
		/// <summary>
		/// A fdt-DTM: Communication DTM
		/// </summary>
		public const int FDT_COMM_DTM = 4055;
		/// <summary>
		/// A fdt-DTM: Gateway DTM
		/// </summary>
		public const int FDT_GATEWAY_DTM = 4056;
		/// <summary>
		/// A fdt-DTM: Slave DTM
		/// </summary>
		public const int FDT_SLAVE_DTM = 4057;
	}

	/// <summary>
	/// Base event data for a parameter change on one connector; the properties are virtual so
	/// derived arguments can supply other values.
	/// </summary>
	[ReleasedClass]
	public class ParameterEventArgs : EventArgs
	{
		private IParameter _parameter;
		private int _idConnector;

		public ParameterEventArgs(int idConnector, IParameter parameter)
		{
			// Stored as given with no null check; consumers must allow for a null parameter.
			_parameter = parameter;
			_idConnector = idConnector;
		}

		public virtual IParameter Parameter
		{
			get
			{
				return _parameter;
			}
		}

		public virtual int ConnectorId
		{
			get
			{
				return _idConnector;
			}
		}
	}

	[ReleasedClass]
	public class ParameterMovedEventArgs : ParameterEventArgs
	{
		/// <summary>
		/// The section the parameter belonged to before the move; the new section is not stored
		/// here.
		/// </summary>
		IParameterSection3 _oldSection;

		public ParameterMovedEventArgs(int idConnector, IParameter parameter, IParameterSection3 oldSection)
			: base(idConnector, parameter)
		{
			_oldSection = oldSection;
		}

		public IParameterSection3 OldSection
		{
			get
			{
				return _oldSection;
			}
		}
	}

	[ReleasedClass]
	public class ParameterChangedEventArgs : ParameterEventArgs
	{
		IDataElement _dataelement;
		/// <summary>
		/// Path is the same array the caller passed, and the getter hands it back directly, so
		/// changes to it by either side are visible to the other.
		/// </summary>
		string[] _path;

		public ParameterChangedEventArgs(int idConnector, IParameter parameter, IDataElement dataelement, string[] path)
			: base(idConnector, parameter)
		{
			_dataelement = dataelement;
			_path = path;
		}

		public IDataElement DataElement
		{
			get
			{
				return _dataelement;
			}
		}

		public string[] Path
		{
			get
			{
				return _path;
			}
		}
	}

	[ReleasedClass]
	public class ParameterSectionChangedEventArgs : EventArgs
	{
		private IParameterSection3 _section;

		public ParameterSectionChangedEventArgs(IParameterSection3 section)
		{
			_section = section;
		}

		public IParameterSection3 Section
		{
			get
			{
				return _section;
			}
		}
	}

	/// <summary>
	/// Event Handler for event while loading a new device description
	/// </summary>
	[ReleasedClass]
	public class DeviceConverterNotificationEventArgs : EventArgs
	{
		string _stMessage;
		string _stFileName;

		/// <summary>
		/// Constructor of event class
		/// </summary>
		/// <param name="stFileName">filename of the converted device description</param>
		/// <param name="stMessage">message text of the converter</param>
		public DeviceConverterNotificationEventArgs(string stFileName, string stMessage)
		{
			_stFileName = stFileName;
			_stMessage = stMessage;
		}

		/// <summary>
		/// Filename of the converted device description
		/// </summary>
		public string FileName
		{
			get
			{
				return _stFileName;
			}
		}

		/// <summary>
		/// Message text of the converter
		/// </summary>
		public string Message
		{
			get
			{
				return _stMessage;
			}
		}
	}

	/// <summary>
	/// Event Handler for cancelable Device events while creating a new device object
	/// </summary>
	[ReleasedClass]
	public class DeviceCancelEventArgs : EventArgs
	{
		int _nProjectHandle;
		Guid _objectGuid;
		/// <summary>
		/// Null until Cancel is called, so a non-null Exception after the event has been raised
		/// means creation was cancelled.
		/// </summary>
		Exception _ex;
		IDeviceIdentification _devId;


		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceCancelEventArgs"/> class.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		/// <param name="devId">The device identification.</param>
		public DeviceCancelEventArgs(int nProjectHandle, Guid objectGuid, IDeviceIdentification devId)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_devId = devId;
		}

		/// <summary>
		/// Gets the project handle.
		/// </summary>
		/// <value>The project handle.</value>
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// Gets the object GUID.
		/// </summary>
		/// <value>The object GUID.</value>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Gets the device identification.
		/// </summary>
		/// <value>The device identification.</value>
		public IDeviceIdentification DeviceIdentification
		{
			get
			{
				return _devId;
			}
		}

		/// <summary>
		/// Gets the exception.
		/// </summary>
		/// <value>The exception.</value>
		public Exception Exception
		{
			get
			{
				return _ex;
			}
		}

		/// <summary>
		/// Cancels the execution of the event with the specified exception.
		/// </summary>
		/// <param name="ex">The ex.</param>
		public void Cancel(Exception ex)
		{
			// A null argument is rejected because a null _ex is what marks the event as not
			// cancelled.
			if (ex == null) {
				throw new ArgumentNullException("ex");
			}
			// Only the first exception is kept; later Cancel calls leave it unchanged.
			if (_ex == null) {
				_ex = ex;
			}
		}
	}

	/// <summary>
	/// Unlike the other cancelable arguments, cancellation here is a plain bool that any handler
	/// can set or clear, so the last handler to write it decides.
	/// </summary>
	[ReleasedClass]
	public class DeviceShowExeptionArgs : EventArgs
	{
		int _nProjectHandle;
		/// <summary>
		/// An untyped ArrayList holding the objects linked to the exception; readers must cast each
		/// element.
		/// </summary>
		ArrayList _objects;
		bool _bCancel;
		string _stExceptionMessage;

		public DeviceShowExeptionArgs(int nProjectHandle, ArrayList objects, string stExceptionMessage)
		{
			_nProjectHandle = nProjectHandle;
			_objects = objects;
			_stExceptionMessage = stExceptionMessage;
		}

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		public ArrayList Objects
		{
			get
			{
				return _objects;
			}
		}

		public string ExceptionMessage
		{
			get
			{
				return _stExceptionMessage;
			}
		}

		public bool Cancel
		{
			get
			{
				return _bCancel;
			}
			set
			{
				_bCancel = value;
			}
		}
	}

	/// <summary>
	/// Event Handler for non-cancelable Device events
	/// </summary>
	[ReleasedClass]
	public class DeviceEventArgs : EventArgs
	{
		int _nProjectHandle;
		Guid _objectGuid;
		IDeviceIdentification _devId;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceEventArgs"/> class.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		/// <param name="devId">The device identification.</param>
		public DeviceEventArgs(int nProjectHandle, Guid objectGuid, IDeviceIdentification devId)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_devId = devId;
		}


		/// <summary>
		/// Gets the project handle.
		/// </summary>
		/// <value>The project handle.</value>
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// Gets the object GUID.
		/// </summary>
		/// <value>The object GUID.</value>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Gets the device identification.
		/// </summary>
		/// <value>The device identification.</value>
		public IDeviceIdentification DeviceIdentification
		{
			get
			{
				return _devId;
			}
		}
	}

	[ReleasedClass]
	public class DeviceEventArgs2 : DeviceEventArgs
	{
		/// <summary>
		/// The identification the device had before the change, next to the current one in the base
		/// class.
		/// </summary>
		IDeviceIdentification _devIdOld;

		public DeviceEventArgs2(int nProjectHandle, Guid objectGuid, IDeviceIdentification devId, IDeviceIdentification devIdOld)
			: base(nProjectHandle, objectGuid, devId)
		{
			_devIdOld = devIdOld;
		}

		public IDeviceIdentification DeviceIdentificationOld
		{
			get
			{
				return _devIdOld;
			}
		}
	}

	/// <summary>
	/// Event Handler for cancelable LogicalDevice events while creating a new device object
	/// </summary>
	[ReleasedClass]
	public class LogicalDeviceCancelEventArgs : EventArgs
	{
		int _nProjectHandle;
		Guid _objectGuid;
		/// <summary>
		/// Null until Cancel is called; a non-null value means creation of the logical device was
		/// cancelled.
		/// </summary>
		Exception _ex;


		/// <summary>
		/// Initializes a new instance of the <see cref="LogicalDeviceCancelEventArgs"/> class.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		public LogicalDeviceCancelEventArgs(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
		}

		/// <summary>
		/// Gets the project handle.
		/// </summary>
		/// <value>The project handle.</value>
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// Gets the object GUID.
		/// </summary>
		/// <value>The object GUID.</value>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Gets the exception.
		/// </summary>
		/// <value>The exception.</value>
		public Exception Exception
		{
			get
			{
				return _ex;
			}
		}

		/// <summary>
		/// Cancels the execution of the event with the specified exception.
		/// </summary>
		/// <param name="ex">The ex.</param>
		public void Cancel(Exception ex)
		{
			// A null argument is rejected because a null _ex is what marks the event as not
			// cancelled.
			if (ex == null) {
				throw new ArgumentNullException("ex");
			}
			// Only the first exception is kept; later Cancel calls leave it unchanged.
			if (_ex == null) {
				_ex = ex;
			}
		}
	}

	/// <summary>
	/// Event argument for the IDeviceManager.DeviceAddressChanging event
	/// </summary>
	[ReleasedClass]
	public class DeviceAddressChangingEventArgs : EventArgs
	{
		private IDeviceAddress _address;
		/// <summary>
		/// The field initializer is overwritten by the constructor every time, so Guid.Empty only
		/// appears if the caller passes it.
		/// </summary>
		private Guid _objectGuid = Guid.Empty;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="objectGuid"></param>
		/// <param name="address"></param>
		public DeviceAddressChangingEventArgs(Guid objectGuid, IDeviceAddress address)
		{
			_objectGuid = objectGuid;
			_address = address;
		}

		/// <summary>
		/// Reads or writes the object guid.
		/// </summary>
		/// <value>The object guid.</value>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
			// Both properties are writable, so a handler of the changing event can replace the
			// target object or the address before the change goes ahead.
			set
			{
				_objectGuid = value;
			}
		}

		/// <summary>
		/// Reads or writes the device address.
		/// </summary>
		/// <value>The address.</value>
		public IDeviceAddress DeviceAddress
		{
			get
			{
				return _address;
			}
			set
			{
				_address = value;
			}
		}
	}

	/// <summary>
	/// Access rights
	/// </summary>
	[TypeGuid("{f7a1fdea-1444-4931-82ab-fdb68bf81bcf}")]
	[Flags]
	public enum AccessRight
	{
		[ReleasedEnumMember]
		None			= 0,
		[ReleasedEnumMember]
		Read			= 1,
		[ReleasedEnumMember]
		Write			= 2,
		/// <summary>
		/// ReadWrite is the bitwise OR of the flags, 1 | 2 = 3, so tests like (right &amp; Read) !=
		/// 0 are also true for ReadWrite.
		/// </summary>
		[ReleasedEnumMember]
		ReadWrite		= Read | Write,
		/// <summary>The EtherCAT editor's (035) names of other versions.</summary>
		AR_READ = Read,
		AR_WRITE = Write,
		AR_READ_WRITE = ReadWrite,
		ReadOnly = Read,
		none = None,
		NoAccess = None,
		readonlyaccess = Read,
		Show = Read,
		Write_Parameter = Write,
		readWrite = ReadWrite,
		ReadWriteAccess = ReadWrite,
		// The motion-and-logic plug-in's (624) names.
		AC_ALL = ReadWrite,
		AC_BROWSE = Read,
		// The PROFINET IO configuration's (279) names: IO is its planned IRT data, which the program reads and writes.
		READ = Read, HIDDEN = None, IO = ReadWrite, ReadWriteForced = ReadWrite,
	}

	/// <summary>
	/// No explicit values are given, so the members are numbered from 0 in order; reordering or
	/// inserting members changes the stored numbers.
	/// </summary>
	public enum AddDeviceContext
	{
		[ReleasedEnumMember]
		None,
		[ReleasedEnumMember]
		Append,
		[ReleasedEnumMember]
		Update,
		[ReleasedEnumMember]
		Insert,
		[ReleasedEnumMember]
		Plug,
		// The PROFINET IO configuration's (279) names.
		ADC_SUBMODULE_ADD = Append, ADC_SUBMODULE_REPLACE = Update, ADC_CONNECTOR_ADD = Plug, ADC_MODULE_REPLACE = 11050,
	}

	public enum AdditionalParameterEnum
	{
		[ReleasedEnumMember]
		Hidden = 0,	// value must be 0
		
		[ReleasedEnumMember]
		Disabled,

		[ReleasedEnumMember]
		Enabled,

		[ReleasedEnumMember]
		EnabledFixed,
	}

	/// <summary>
	/// AlwaysMappingMode
	/// </summary>
	[TypeGuid("{9D1B24FB-5845-4978-8458-564CA7830FEC}")]
	[Flags]
	public enum AlwaysMappingMode
	{
		/// <summary>
		/// This is a Flags enum, and OnlyIfUnused is the zero value: it means no flag is set, and
		/// testing it with HasFlag is always true.
		/// </summary>
		[ReleasedEnumMember]
		OnlyIfUnused = 0,
		[ReleasedEnumMember]
		AlwaysInBusCycle = 1
	}

	/// <summary>
	/// ChannelType
	/// </summary>
	[TypeGuid("{abf9b454-3972-4b82-88a2-feef15a02f10}")]
	public enum ChannelType
	{
		[ReleasedEnumMember]
		None			= 0,
		[ReleasedEnumMember]
		Input			= 1,
		[ReleasedEnumMember]
		Output			= 2,
		/// <summary>
		/// Evaluates to 3, the value right after Output.
		/// </summary>
		[ReleasedEnumMember]
		OutputReadOnly	= Output + 1,
		/// <summary>The EtherCAT editor's (035) names of other versions: Undefined for None; Receive and FromEndDevice
		/// (data the master receives from the device) for Input; Transmit and ToEndDevice for Output.</summary>
		Undefined = None,
		Receive = Input,
		FromEndDevice = Input,
		Transmit = Output,
		ToEndDevice = Output,
		/// <summary>The EtherCAT editor's (035) name for a parameter that is no I/O channel.</summary>
		ANY = None,
		/// <summary>The EtherCAT editor's (035) names of other versions.</summary>
		notset = None,
		Standard = None,
		LocalData = None,
		input = Input,
		INPUT = Input,
		output = Output,
		OUTPUT = Output,
		// The motion-and-logic plug-in's (624) names: a plain parameter, and the input and output channels.
		CT_ADRESS = None,
		CT_PROCESS_IMAGE = Input,
		CT_CYCLICREADWRITE = Output,
		// The PROFINET IO configuration's (279) names: application inputs and outputs, and the other (non-IO) channels.
		ApplInputs = Input, ApplOutputs = Output, OtherChannels = None, Parameter = None, Byte = None,
		// The channels of the safety network variables' additional module parameters (639): the sender's and
		// receiver's frames, their common and module-specific settings, and the module's update frames.
		/// <summary>The CIP notifications' (034) name for a parameter that only configures the device (no I/O channel).</summary>
		Configuration = None,
		NetVarSender = 9800, NetVarReceiver = 9801, NetVarCommon = 9802, ModuleSpecific = 9803, ModuleUpdateTop = 9804,
		ModuleUpdateBottom = 9805
	}

	/// <summary>
	/// Severity of a compiler message
	/// </summary>
	public enum CompilerMessage
	{
		/// <summary>
		/// Error
		/// </summary>
		[ReleasedEnumMember]
		Error,

		/// <summary>
		/// Warning
		/// </summary>
		[ReleasedEnumMember]
		Warning,
	}

	/// <summary>
	/// When shall you receive the message
	/// </summary>
	public enum CompilerMessageWhen
	{
		/// <summary>
		/// Any time
		/// </summary>
		[ReleasedEnumMember]
		Any,

		/// <summary>
		/// Before compilation (and check of languagemodel)
		/// </summary>
		[ReleasedEnumMember]
		Precompile,

		/// <summary>
		/// During compilation
		/// </summary>
		[ReleasedEnumMember]
		Compile,
	}

	/// <summary>
	/// Describes the connector to the host
	/// </summary>
	[TypeGuid("{6827a808-5967-49c4-a827-10f6c446e075}")]
	public enum ConnectorRole
	{
		[ReleasedEnumMember]
		Parent = 0,
		[ReleasedEnumMember]
		Child = 1,
		/// <summary>The object commands' (229) name for Parent: the connector a device's children plug into.</summary>
		Master = Parent,
		/// <summary>The EtherCAT editor's (035) name for Child: the connector on the side towards the PC (its modules
		/// hang on the other connectors).</summary>
		PC_SIDE = Child,
		/// <summary>The EtherCAT editor's (035) names of other versions: the connector children plug into, and the one towards the parent.</summary>
		Host = Parent,
		ForChilds = Parent,
		mastership = Parent,
		parent = Parent,
		Slave = Child,
		eChild = Child,
		// The motion-and-logic plug-in's (624) names.
		CR_HOST = Parent,
		CR_MODULE = Child,
		// The CIP notifications' (034) names: the connector a scanner provides to its children, and a child's.
		provider = Parent,
		client = Child,
		// The PROFINET IO configuration's (279) names.
		ParentConnector = Parent, ChildConnector = Child, Server = Parent, HOST_TRANSPORT = Parent, Plug = Child
	}

	/// <summary>
	/// Delegates for DeviceRepositoryEvents
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The <see cref="DeviceRepositoryEventArgs"/> instance containing the event data.</param>
	[ReleasedDelegate]
	public delegate void DescriptionEventHandler(object sender, DeviceRepositoryEventArgs e);

	/// <summary>
	/// Delegates for IDeviceManager.DeviceAddressChanging event.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The <see cref="DeviceAddressChangingEventArgs"/> instance containing the event data.</param>
	[ReleasedDelegate]
	public delegate void DeviceAddressChangingEventHandler(object sender, DeviceAddressChangingEventArgs e);

	/// <summary>
	/// Delegates for cancelable device events
	/// </summary>
	[ReleasedDelegate]
	public delegate void DeviceCancelEventHandler(object sender, DeviceCancelEventArgs e);

	[ReleasedDelegate]
	public delegate void DeviceConverterNotificationHandler(object sender, DeviceConverterNotificationEventArgs e);

	/// <summary>
	/// The underlying type is uint, so casts from int must not be negative.
	/// </summary>
	public enum DeviceDescriptionMessageSeverity : uint
	{
		[ReleasedEnumMember]
		Information = 0,
		[ReleasedEnumMember]
		Warning = 1,
		[ReleasedEnumMember]
		Error = 2
	}

	[ReleasedDelegate]
	public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);

	/// <summary>
	/// This feature model applies to all devices
	/// </summary>
	public enum DeviceFeatureEnum
	{
		/// <summary>
		/// Describes ability of drivers to change transfer-parameter while running
		/// </summary>
		[ReleasedEnumMember]
		OnlineChange,

		/// <summary>
		/// Describes the possibility to download the sourcecode to the controller while bootprojects are supported
		/// </summary>
		[ReleasedEnumMember]
		SourceDownload,
	}

	/// <summary>
	/// Delegate for IDeviceManager Messaging
	/// </summary>
	[ReleasedDelegate]
	public delegate void DeviceManagerMessageClearEventHandler(System.Guid applicationGuid, System.Guid objectGuid);
	/// <summary>
	/// Delegate for IDeviceManager Messaging
	/// </summary>
	[ReleasedDelegate]
	public delegate void DeviceManagerMessageEventHandler(System.Guid applicationGuid, System.Guid objectGuid, PELTELOR.ElreVia.Core.Messages.IMessage message);

	/// <summary>
	/// DeviceObjectExeptionReason
	/// </summary>
	public enum DeviceObjectExeptionReason
	{
		/// <summary>
		/// The explicit numbers fix each reason's value; new reasons must take new numbers, not
		/// reuse old ones.
		/// </summary>
		[ReleasedEnumMember]
		NotParentConnector			= 0,
		[ReleasedEnumMember]
		NotChildConnector			= 1,
		[ReleasedEnumMember]
		InconsistentPastePosition	= 2,
		[ReleasedEnumMember]
		InvalidPastePosition		= 3,
		[ReleasedEnumMember]
		ConstraintReached			= 4,
		[ReleasedEnumMember]
		DeviceNotFound				= 5,
		[ReleasedEnumMember]
		DeviceInsertImpossible		= 6,
		[ReleasedEnumMember]
		WrongHostpath				= 7,
		[ReleasedEnumMember]
		NotSlotDevice				= 8,
		[ReleasedEnumMember]
		WrongCreateDeviceFlags		= 9,
		[ReleasedEnumMember]
		UnknownHost					= 10,
		[ReleasedEnumMember]
		IoProviderNotFound			= 11,
		[ReleasedEnumMember]
		IncompatibleNumOfApps	    = 12,
		[ReleasedEnumMember]
		IncompatibleAppName			= 13,
		[ReleasedEnumMember]
		FileNotFound				= 14,
		[ReleasedEnumMember]
		NoParameterTypeFound		= 15,
		[ReleasedEnumMember]
		ChildNotFound				= 16,
		[ReleasedEnumMember]
		LogicalDeviceCouldNotBeMapped = 17,
		/// <summary>
		/// Explicit value 18; it must not be renumbered along with the names around it.
		/// </summary>
		[ReleasedEnumMember]
		CreateWatchOffsetToLarge			= 18,
		[ReleasedEnumMember]
		InvalidDevice			= 19,
		[ReleasedEnumMember]
		InvalidConnectorId		= 20,
		[ReleasedEnumMember]
		InvalidObjectType			= 21,
		[ReleasedEnumMember]
		LoginConfigModeError		= 22,
	}

	/// <summary>
	/// Callback definitions for IGenericFeaturesContext SetOnProvideLanguageModel
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The <see cref="IDeviceLanguageModelEventArgs"/> instance containing the event data.</param>
	[ReleasedDelegate]
	public delegate void DeviceProvidingLanguageModelHandler(object sender, IDeviceLanguageModelEventArgs e);

	[ReleasedDelegate]
	public delegate void DeviceShowExeptionHandler(object sender, DeviceShowExeptionArgs e);

	/// <summary>
	/// No explicit values are given, so the members are numbered from 0 in order; adding a member
	/// anywhere but the end changes the numbers of those after it.
	/// </summary>
	public enum DeviceTrackingMode
	{
		[ReleasedEnumMember]
		Name,
		[ReleasedEnumMember]
		SystemAddress,
		[ReleasedEnumMember]
		IPAddressUdp,
		[ReleasedEnumMember]
		IPAddressTcp,
		[ReleasedEnumMember]
		Gateway,
		[ReleasedEnumMember]
		Dummy,
		[ReleasedEnumMember]
		DNS,
		// The names the online manager (481) reads.
		ByName = Name,
		ByIPAddress = IPAddressUdp,
		ByDns = DNS,
		// The HMI project wizard's device connect page (504): text typed in that is no address nor name.
		Undefined = 11650
	}

	[TypeGuid("{55948f0f-941b-4544-a1c2-3169f7256355}")]
	public enum DiagType
	{
		[ReleasedEnumMember]
		None	= 0,
		[ReleasedEnumMember]
		Diagnosis	= 1,
		[ReleasedEnumMember]
		Acknowledge	= 2,
		/// <summary>The EtherCAT editor's (035) names: the open diagnosis text and its acknowledge flag.</summary>
		DiagOpen = Diagnosis,
		DiagAcknowledge = Acknowledge,
		// The PROFINET IO configuration's (279) names: the slave's general status diagnosis and its reset, and a component's diagnosis.
		GeneralStatusDiagnosticParameter = Diagnosis, ResetGeneralStatusDiagnosticParameter = Acknowledge, Component = 11050
	}

	[TypeGuid("{96A7290C-B036-44E1-A965-C279CDDF134B}")]
	public enum DiagnosisCheckboxEnum
	{
		/// <summary>
		/// Enabled is the zero value, so an unset field of this type means Enabled.
		/// </summary>
		[ReleasedEnumMember]
		Enabled		= 0,
		[ReleasedEnumMember]
		Readonly	= 1,
		[ReleasedEnumMember]
		Hidden = 2
	}

	/// <summary>
	/// ParameterState
	/// </summary>
	public enum EParamState
	{
		/// <summary>
		/// Ok is 0 and every failure state is nonzero, so zero alone means success.
		/// </summary>
		[ReleasedEnumMember]
		Ok				= 0,
		[ReleasedEnumMember]
		NotAParameter	= 1,
		[ReleasedEnumMember]
		ParameterNotFound = 2,
		[ReleasedEnumMember]
		InvalidParameter = 3,
		[ReleasedEnumMember]
		InvalidParameterType = 4,
		// The names the trend recording object (657) reads; an indirect parameter address is a state of its own.
		ok = Ok,
		notFound = ParameterNotFound,
		isInvalidParam = InvalidParameter,
		isWrongParamType = InvalidParameterType,
		indirect = 10700,
		// The names the visual object's trace code generation (666) reads: a parameter location that is no parameter, one not found, an invalid one, one of a wrong type.
		OK = Ok, DMId = NotAParameter, NoId = ParameterNotFound, DMIType = InvalidParameter, DMType = InvalidParameterType,
		// The trace call's (670) names: a device parameter not found, an indirect (address info) location, an invalid
		// parameter id, a parameter of a type class that cannot be traced.
		eOK = Ok,
		eDeviceNotFound = ParameterNotFound,
		eAddressInfoError = indirect,
		eInvalidParameterId = InvalidParameter,
		eInvalidClass = InvalidParameterType,
	}

	/// <summary>
	/// Hide Handler for description factory
	/// </summary>
	/// <param name="factory"></param>
	/// <returns></returns>
	[ReleasedDelegate]
	public delegate bool HideConverterFactoryHandler(IDeviceDescriptionConverterFactory factory);

	/// <summary>
	/// Defines the i/o information for common device modules
	/// </summary>
	[ReleasedInterface]
	public interface IAdapter
	{
		/// <summary>
		/// Returns the number of modules
		/// </summary>
		int ModulesCount
		{
			// Callers are expected to keep this equal to the length of Modules.
			get;
		}

		/// <summary>
		/// List of module guids
		/// </summary>
		Guid[] Modules
		{
			get;
		}

		/// <summary>
		/// Returns the device identification guid of the module
		/// </summary>
		/// <param name="nIndex">Index of the module</param>
		/// <returns>Device identification guid</returns>
		Guid GetDeviceGuid(int nIndex);
	}

	/// <summary>
	/// IAdapterList
	/// </summary>
	[ReleasedInterface]
	public interface IAdapterList : ICollection
	{
		/// <summary>
		/// Indexer for IAdapter
		/// </summary>
		IAdapter this[int nIndex]
		{
			get;
		}
	}

	/// <summary>
	/// Provide an access to additional modules via IDeviceObject.
	/// </summary>
	[ReleasedInterface]
	public interface IAdditionalModuleData
	{
		/// <summary>
		/// Returns ID of the additional module.
		/// </summary>
		int ModuleType
		{
			get;
		}

		/// <summary>
		/// Returns variable instance name of the additional module.
		/// </summary>
		string GVLInstance
		{
			get;
		}

		/// <summary>
		/// Returns variable instance name of the additional module parameters.
		/// </summary>
		string GVLParameterInstance
		{
			get;
		}

		/// <summary>
		/// Returns list of parameters of the additional module.
		/// </summary>
		ICollection<IAdditionalModuleParameter> ParameterList
		{
			get;
		}

		/// <summary>
		/// Returns guid.
		/// </summary>
		Guid GuidGVL
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IAdditionalModuleParameter
	{
		/// <summary>
		/// Returns channel type of additional parameter.
		/// </summary>
		ChannelType ChannelType
		{
			get;
		}

		/// <summary>
		/// Returns ID of parameter.
		/// </summary>
		long ParameterId
		{
			get;
		}

		/// <summary>
		/// Returns size of additional parameter.
		/// </summary>
		long BitSize
		{
			get;
		}

		/// <summary>
		/// Returns type of additional parameter.
		/// </summary>
		string DataType
		{
			get;
		}

		/// <summary>
		/// Returns variable of additional parameter.
		/// </summary>
		string Variable
		{
			get;
		}

		/// <summary>
		/// Returns initial value of additional parameter.
		/// </summary>
		string Value
		{
			get;
		}
	}

	[ReleasedInterface]
	public interface IAdditionalModules
	{
		ICollection<IAdditionalModuleData> AdditionalModules
		{
			get;
		}
	}

	/// <summary>
	/// Addressing interface of an application
	/// </summary>
	[ReleasedInterface]
	public interface IAddressAssignmentStrategy
	{
		/// <summary>
		/// Works out the start address of the given location area for the given I/O provider.
		/// </summary>
		IDirectVariable ResolveBaseAddress(DirectVariableLocation location, IIoProvider ioProvider);

		/// <summary>
		/// Turns an address relative to the provider into an absolute address.
		/// </summary>
		IDirectVariable ResolveAddress(IDirectVariable relAddr, IIoProvider ioProvider);

		void UpdateAddresses(IIoProvider ioProvider);
	}

	[ReleasedInterface]
	public interface IAddressAssignmentStrategy2 : IAddressAssignmentStrategy
	{
		/// <summary>
		/// Returns the address shifted by the given number of bits.
		/// </summary>
		IDirectVariable CalcBitAddress(IDirectVariable Addr, int iBitOffset);
	}

	[ReleasedInterface]
	public interface IAddressAssignmentStrategy3 : IAddressAssignmentStrategy2
	{
		/// <summary>
		/// This overload updates a whole list of providers in one call and returns a bool, unlike
		/// the void single-provider overload it extends.
		/// </summary>
		bool UpdateAddresses(IList<IIoProvider> liIoProviders, bool bHasManualAddress, bool bLastHasConflict);
	}

	/// <summary>
	/// GenericProfile can be extended directly to allows actions to the specific address settings by the communication devices which was set by CommunicationSettings dialog
	/// </summary>
	[ReleasedInterface]
	public interface ICommunicationSettingExtension
	{
		/// <summary>
		/// This method is called after calling ICommunicationSettings2.OK(),If you implement the method, you can modify address settings of the devices and its children.
		/// </summary>
		/// <param name="objectGuid">ObjectGuid of the device</param>
		/// <param name="gatewayGuid">ObjectGuid of the gateway</param>
		/// <param name="address">DeviceAddress</param>
		/// <param name="bSetAddressToChildToo">True if setting Address to children is checked, false otherwise</param>
		/// <returns>True if setting address is success, false otherwise.</returns>
		bool SetDeviceAddressAndChildAddress(Guid objectGuid, Guid gatewayGuid, IDeviceAddress address ,bool bSetAddressToChildToo);
	}

	[ReleasedInterface]
	public interface ICommunicationSettings
	{
		Guid Gateway { get; set; }
		IDeviceAddress Address { get; set; }
		bool PromptAtLogin { get; set; }
	}

	/// <summary>
	/// Each numbered interface derives from the one before it, so an implementation of a higher
	/// version must also provide every lower version's members.
	/// </summary>
	[ReleasedInterface]
	public interface ICommunicationSettings2 : ICommunicationSettings
	{
		bool SecureOnlineMode { get; set; }

		// version 2 interface additionaly provides application name
		string Name { get; set; }
	}


	[ReleasedInterface]
	public interface ICommunicationSettings3 : ICommunicationSettings2
	{
		PELTELOR.ElreVia.DeviceCommunicationEditor.CommSettingFilterEnum CommunicationSettingFilter { get; set;	}
		PELTELOR.ElreVia.DeviceCommunicationEditor.CommSettingSortingEnum CommunicationSettingSorting { get; set;	}
	}

	[ReleasedInterface]
	public interface ICommunicationSettings4 : ICommunicationSettings3
	{
		/// <summary>
		/// A time interval given in milliseconds.
		/// </summary>
		int MonitoringIntervalMsec

		{
			get;
			set;
		}
	}

	[ReleasedInterface]
	public interface ICommunicationSettings5 : ICommunicationSettings4
	{
		IScanInformation ScanInformation { get; }
		DeviceTrackingMode TrackingMode { get; set;	}
	}

	[ReleasedInterface]
	public interface ICommunicationSettings6 : ICommunicationSettings5
	{
		/// <summary>
		/// Added in version 6; callers holding only an older interface cannot see this setting.
		/// </summary>
		bool IsCommunicationEncrypted	{ get; set;	}
	}

	[ReleasedInterface]
	public interface ICommunicationSettings7 : ICommunicationSettings6
	{
		bool IsNameTrackingFromScanActive	{ get; set;	}
	}
}
