#region Using Directives
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;
#endregion
 
namespace PELTELOR.ElreVia.TraceObject
{
	#region TraceSettings

	/// <summary>
	/// ITraceSettings2 erweitert ITraceSettings
	/// Einstellungen und Sonderwerte speziell vom Trace
	/// </summary>
	[TypeGuid("{8AAAEE37-D2E1-4e99-B58F-ACD4F8BF698F}")]
	[StorageVersionAttribute("3.3.0.0")]
	public class TraceSettings : GenericObject2, ITraceSettings2
	{
		#region Construction

		private const string OEM_CUSTOMIZATION_SECTION = "TraceObject";
		private const string OEM_CUSTOMIZATION_KEY = "BufferPerVariableDefault";

		/// <summary>
		/// Konstruktor
		/// </summary>
		public TraceSettings()
		{
            // Fallback used when the OEM customization holds no value for this key.
            _uiBufferPerVariable = 10001;

			IOEMCustomization oemcustomizations = APEnvironment.Engine.OEMCustomization;

			// An OEM value overrides the fallback. The int is cast to uint unchecked, so a
			// negative configured value becomes a very large buffer size.
			if (oemcustomizations != null && oemcustomizations.HasValue(OEM_CUSTOMIZATION_SECTION, OEM_CUSTOMIZATION_KEY))
				_uiBufferPerVariable = (uint)oemcustomizations.GetIntValue(OEM_CUSTOMIZATION_SECTION, OEM_CUSTOMIZATION_KEY);
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public TraceSettings(bool bOverrideRTSBufferSize) 
			: this()
		{
			// Runs after the parameterless constructor, so the buffer default from OEM
			// customization is already applied.
			_bOverrideRTSBufferSize = bOverrideRTSBufferSize;
		}

        #endregion

        #region ITraceSettings Members

        
		/// <summary>
		/// Gets or sets a value indicating whether [AutoSave].
		/// </summary>
		/// <value><c>true</c> if [AutoSave]; otherwise, <c>false</c>.</value>
		[StorageVersion("3.3.0.0")]
        [DefaultSerialization("AutoSave")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public bool bAutoSave
        {
            get
            {
                return _bAutoSave;
            }
            set
            {
                _bAutoSave = value;
            }
        }
        private bool _bAutoSave;


		/// <summary>
		/// Gets or sets the st auto save file name.
		/// </summary>
		/// <value>The st auto save file name.</value>
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("AutoSaveFileName")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public string stAutoSaveFileName
		{
			get
			{
				return _stAutoSaveFileName;
			}
			set
			{
				_stAutoSaveFileName = value;
			}
		}
		private string _stAutoSaveFileName;

		/// <summary>
		/// Gets or sets the duration after which the display is refreshed (ms)
		/// </summary>
		/// <value>The refresh duration in ms.</value>
		[StorageVersion("3.3.0.0")]
        [DefaultSerialization("RefreshDuration")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public int nRefreshDuration
        {
			get
			{
				return _nRefreshDuration;
			}
			set
			{
				_nRefreshDuration = value;
			}
		}
		/// <summary>
		/// Default refresh interval in ms for new instances.
		/// </summary>
		private int _nRefreshDuration = 500;

		/// <summary>
		/// Gets or sets the Buffer per Variable
		/// </summary>
		/// <value>The Buffer per Variable.</value>
		[StorageVersion("3.3.0.0")]
		[DefaultSerialization("BufferPerVariable")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public uint uiBufferPerVariable
		{
			get
			{
                return _uiBufferPerVariable;
			}
			set
			{
				_uiBufferPerVariable = value;
			}
		}
		private uint _uiBufferPerVariable;


		/// <summary>
		/// Gets or sets a value indicating whether [horizontal order].
		/// </summary>
		/// <value><c>true</c> if [horizontal order]; otherwise, <c>false</c>.</value>
		[StorageVersion("3.3.0.0")]
        [DefaultSerialization("HorizontalOrder")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public bool bHorizontalOrder
        {
			get
			{
				return _bHorizontalOrder;
			}
			set
			{
				_bHorizontalOrder = value;
			}
		}
		/// <summary>
		/// New instances default to horizontal layout.
		/// </summary>
		private bool _bHorizontalOrder = true;

        /// <summary>
        /// DCR: 44227
        /// </summary>
		[StorageVersion("3.4.2.0")]
        [DefaultSerialization("OverrideRTSBufferSize")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(true)]
        public bool bOverrideRTSBufferSize
        {
            get
            {
                return _bOverrideRTSBufferSize;
            }
            set
            {
                _bOverrideRTSBufferSize = value;
            }
        }
        /// <summary>
        /// Defaults to true for both new instances and stored data lacking this entry, as
        /// StorageDefaultValue states; the parameterless constructor keeps true.
        /// </summary>
        private bool _bOverrideRTSBufferSize = true;

        #endregion

    }

	#endregion

	#region TraceRecordList

	/// <summary>
	/// spezielle ArrayListe nur für ITraceRecords
	/// </summary>
	[TypeGuid("{5B848509-0DBB-47d5-B4FF-074DDED58755}")]
	[StorageVersionAttribute("3.3.0.0")]
	public class TraceRecordList : GenericObject2, ITraceRecordList
	{
		#region Construction

		/// <summary>
		/// Konstruktor
		/// </summary>
		public TraceRecordList()
		{
		}

		#endregion

		#region ITraceRecordList Members

		/// <summary>
		/// Index this instance.
		/// </summary>
		/// <param name="nIndex">Index of the n.</param>
		/// <returns></returns>
		public ITraceRecord this[int nIndex]
		{
			get
			{
				// The cast throws if a non-ITraceRecord was placed in the list, e.g. through
				// deserialized data.
				return (ITraceRecord)_innerList[nIndex];
			}
			set
			{
				_innerList[nIndex] = value;
			}
		}

		/// <summary>
		/// Removes at.
		/// </summary>
		/// <param name="nIndex">Index of the n.</param>
		public void RemoveAt(int nIndex)
		{
			_innerList.RemoveAt(nIndex);
		}

		/// <summary>
		/// Inserts the specified n index.
		/// </summary>
		/// <param name="nIndex">Index of the n.</param>
		/// <param name="tr">The tr.</param>
		public void Insert(int nIndex, ITraceRecord tr)
		{
			_innerList.Insert(nIndex,tr);
		}

		/// <summary>
		/// Count
		/// </summary>
		/// <value></value>
		public int Count
		{
			get { return _innerList.Count; }
		}

		/// <summary>
		/// Kopiere den Inhalt in das ArrayList      
		/// </summary>
		/// <param name="array">Array</param>
		/// <param name="nIndex">Index of the container.</param>
		public void CopyTo(Array array, int nIndex)
		{
			_innerList.CopyTo(array,nIndex);
		}

		/// <summary>
		/// Lösche den Eintrag in der ArrayList      
		/// </summary>
		/// <param name="tr">Zu löschender Eintrag</param>
		public void Remove(ITraceRecord tr)
		{
			_innerList.Remove(tr);
		}

		/// <summary>
		/// Determines whether the list contains the specified record.
		/// </summary>
		/// <param name="tr">The tr.</param>
		/// <returns><c>true</c> if contains the specified tr; otherwise, <c>false</c>.</returns>
		public bool Contains(ITraceRecord tr)
		{
			// Uses ArrayList.IndexOf, so matching follows the records' Equals, not IsEqualTo.
			return IndexOf(tr)>=0;
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			_innerList.Clear();
		}

		/// <summary>
		/// Indexes of.
		/// </summary>
		/// <param name="tr">The tr.</param>
		/// <returns></returns>
		public int IndexOf(ITraceRecord tr)
		{
			return _innerList.IndexOf(tr);
		}

		/// <summary>
		/// Hängt am Ende der ArrayList ein Objekt vom Typ RecordInfo an     
		/// </summary>
		/// <param name="tr">Einzufügendes Objekt</param>
		/// <returns>Position im ArrayList</returns>
		public int Add(ITraceRecord tr)
		{
			// Returns the index of the appended record; duplicates and null are accepted.
			return _innerList.Add(tr);
		}

		/// <summary>
		/// Enumerator für die Liste
		/// </summary>
		/// <returns>Enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return _innerList.GetEnumerator();
		}

        #endregion

        #region Speicherbedarf
        [DefaultSerialization("InnerList")]
		[StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        protected ArrayList _innerList = new ArrayList();
		#endregion
	}

	#endregion

	#region TraceMgrInfo

	/// <summary>
	/// Zusatzinformationen einer Trace-Variable
	/// </summary>
	[TypeGuid("{D76BB3DD-C9FD-4ad7-9F75-9D9AC6387A89}")]
	[StorageVersionAttribute("3.3.0.0")]
	public class TraceMgrInfo : GenericObject2, ITraceMgrInfo5
	{
		#region Construction

		/// <summary>
		/// Konstruktor
		/// </summary>
		public TraceMgrInfo()
		{
		}
		#endregion

		#region ITraceMgrInfo Members

		/// <summary>
		/// Adresskennzeichen der Trace-Variable
		/// </summary>
		private AddressFlags _afAddressFlags = AddressFlags.Area;
		/// <summary>
		/// Adresskennzeichen der Trace-Variable
		/// </summary>
		/// <value></value>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public AddressFlags afAddressFlags
		{
			get
			{
				return _afAddressFlags;
			}
			set
			{
				_afAddressFlags = value;
			}
		}

		/// <summary>
		/// offset in area, if Adressed Symbolic or Area by variableindex
		/// </summary>
		private uint _uiOffset;
		/// <summary>
		/// offset in area, if Adressed Symbolic or Area by variableindex
		/// </summary>
		/// <value></value>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public uint uiOffset
		{
			get
			{
				return _uiOffset;
			}
			set
			{
				_uiOffset = value;
			}
		}

		/// <summary>
		/// Id der Fläche auf die Zugegriffen wird ( 0xFFFF indicates nothing)
		/// </summary>
		private ushort _usArea = 0xFFFF;
		/// <summary>
		/// Id der Fläche auf die Zugegriffen wird ( 0xFFFF indicates nothing)
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public ushort usArea
		{
			get
			{
				return _usArea;
			}
			set
			{
				_usArea = value;
			}
		}

		/// <summary>
		/// adresse in area, if adressed variableindex
		/// </summary>
		private uint _uiAddress;
		/// <summary>
		/// adresse in area, if adressed variableindex
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public uint uiAddress
		{
			get
			{
				return _uiAddress;
			}
			set
			{
				_uiAddress = value;
			}
		}

		/// <summary>
		/// Datentyp der Trace_variable             
		/// </summary>
		private TypeClass _tcTypeClass = TypeClass.Invalid;
		/// <summary>
		/// Datentyp der Trace_variable             
		/// </summary>
		/// <value></value>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public TypeClass tcTypeClass
		{
			get
			{
				return _tcTypeClass;
			}
			set
			{
				_tcTypeClass = value;
			}
		}

		/// <summary>
		/// Größe der Trace-Variable in Bytes
		/// </summary>
		private uint _uiSize = 0x0FFFFFFF;
		/// <summary>
		/// Größe der Trace-Variable in Bytes
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public uint uiSize
		{
			get
			{
				return _uiSize;
			}
			set
			{
				_uiSize = value;
			}
		}

		/// <summary>
		/// DCR #49207
		/// Bitoffset der Trace-Variable, i.e. the address of the first bit in the variable
		/// bit width is given by uiSizePacket
		/// </summary>
		private int _nBitOffset = -1;
		/// <summary>
		/// DCR #49207
		/// Bitoffset der Trace-Variable, i.e. the address of the first bit in the variable
		/// bit width is given by uiSizePacket
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public int nBitOffset
		{
			get
			{
				return _nBitOffset;
			}
			set
			{
				_nBitOffset = value;
			}
		}
		/// <summary>
		/// Parameter ID (AddressFlags.I2CParameterId)
		/// </summary>
		private uint _uiParameterId = 0xFFFFFFFF;
		/// <summary>
		/// Parameter ID (AddressFlags.I2CParameterId)
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public uint uiParameterId
		{
			get
			{
				return _uiParameterId;
			}
			set
			{
				_uiParameterId = value;
			}
		}
		/// <summary>
		/// Modul-Typ (AddressFlags.I2CParameterId)
		/// </summary>
		private uint _uiModuleType = 0xFFFFFFFF;
		/// <summary>
		/// Modul-Typ (AddressFlags.I2CParameterId)
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public uint uiModuleType
		{
			get
			{
				return _uiModuleType;
			}
			set
			{
				_uiModuleType = value;
			}
		}

		/// <summary>
		/// Modul-Instanz (AddressFlags.I2CParameterId)
		/// </summary>
		private uint _uiInstance = 0xFFFFFFFF;
		/// <summary>
		/// Modul-Instanz (AddressFlags.I2CParameterId)
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public uint uiInstance
		{
			get
			{
				return _uiInstance;
			}
			set
			{
				_uiInstance = value;
			}
		}

		private byte[] _monitoringService;
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public byte[] MonitoringService
		{
			get
			{
				return _monitoringService;
			}
			set
			{
				_monitoringService = value;
			}
		}

        private IList<byte> _monitoring2ByteCode;
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public IList<byte> Monitoring2ByteCode
        {
            get
            {
                return _monitoring2ByteCode;
            }
            set
            {
                _monitoring2ByteCode = value;
            }
        }
		/// <summary>
		/// Vergleiche dieses Trace-Info-Objekt mit einem anderem TraceMgrInfo
		/// </summary>
		/// <param name="other">Zu vergleichendes Objekt</param>
		/// <returns>true/false</returns>
		public bool IsEqualTo(ITraceMgrInfo other)
		{
			bool bRet = true;

			// Each step runs only while all earlier checks matched, so the first mismatch decides
			// the result.
			if (bRet) 
			{
				bRet = tcTypeClass == other.tcTypeClass;
			}
			// Only read after the flag comparison succeeded, so the initial value never decides a
			// branch.
			AddressFlags afAddress = AddressFlags.AddressInArea;

			if (bRet) 
			{
				afAddress = afAddressFlags;

				bRet = afAddress == other.afAddressFlags;
			}

			if (bRet) 
			{
				// The Area|AddressInArea test matches when both bits are set, so flags carrying
				// extra bits still compare only area and offset here. Order matters: a value
				// holding Area, AddressInArea and VariableCode never reaches the byte-code
				// branches below.
				if ((AddressFlags.Area | AddressFlags.AddressInArea) == ((AddressFlags.Area | AddressFlags.AddressInArea) & afAddress)) 
				{
					bRet = usArea == other.usArea && uiOffset == other.uiOffset;
				} 
				else if (AddressFlags.I2CParameterId == afAddress || AddressFlags.Instance == afAddress) 
				{
					bRet = uiParameterId == other.uiParameterId && uiModuleType == other.uiModuleType && uiInstance == other.uiInstance && uiOffset == other.uiOffset;
				}
				else if (AddressFlags.Bridge == afAddress) 
				{
					bRet = usArea == other.usArea && uiInstance == other.uiInstance && uiAddress == other.uiAddress && uiOffset == other.uiOffset;
				}
				else if ( (AddressFlags.Area | AddressFlags.VariableCode) == ((AddressFlags.Area | AddressFlags.VariableCode) & afAddress) ) 
				{
					ITraceMgrInfo2 other2;
					other2 = other as ITraceMgrInfo2;
					if( MonitoringService != null && null != other2 && null != other2.MonitoringService )
					{
						bRet = AreEqual( MonitoringService, other2.MonitoringService );
					}
				}
				else if ((AddressFlags.Area | AddressFlags.VariableCode2) == ((AddressFlags.Area | AddressFlags.VariableCode2) & afAddress))
				{
					ITraceMgrInfo3 other3;
					other3 = other as ITraceMgrInfo3;
					if (Monitoring2ByteCode != null && other3 != null && other3.Monitoring2ByteCode != null)
					{
						byte[] bc1 = Fun.ToArr(Monitoring2ByteCode);
						byte[] bc2 = Fun.ToArr(other3.Monitoring2ByteCode);
						bRet = AreEqual(bc1, bc2);
					}
				}
			}

			return bRet;
		}

		[DefaultDuplication(DuplicationMethod.Shallow)]
		public TypeClass TypeClassOrg
		{
			get
			{
				return _tcTypeClassOrg;
			}

			set
			{
				_tcTypeClassOrg = value;
			}
		}
		private TypeClass _tcTypeClassOrg =TypeClass.Invalid;

		#endregion

		/// <summary>
		/// Compares length first, then bytes in order, stopping at the first difference. Two empty
		/// arrays are equal; null arrays are not accepted.
		/// </summary>
		bool AreEqual(byte[] byteArray1, byte[] byteArray2)
		{
			int l1 = byteArray1.Length;
			bool bRet = l1 == byteArray2.Length;
			int i = 0;
			while (bRet && i < l1)
			{
				bRet = byteArray1[i] == byteArray2[i];
				if (bRet)
				{
					++i;
				}
			}
			return bRet;
		}
	}

	#endregion

	#region TraceRecordStatus

	/// <summary>
	/// TraceRecordStatus
	/// </summary>
	[TypeGuid("{A9F0FED2-7BEA-468b-A163-C84948F9D008}")]
	[StorageVersionAttribute("3.3.0.0")]
	public class TraceRecordStatus : GenericObject2, ITraceMgrStatus
	{
		#region Condruction

		/// <summary>
		/// Konstruktor
		/// </summary>
		public TraceRecordStatus()
		{
		}

		#endregion

		#region ITraceRecordStatus Members

		/// <summary>
		/// Speichert den Paketstatus
		/// </summary>
		private PacketState _psPacketStatus;
		/// <summary>
		/// Paket Status
		/// </summary>
		/// <value></value>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public PacketState psPacketState
		{
			get
			{
				return _psPacketStatus;
			}
			set
			{
				_psPacketStatus = value;
			}
		}

		/// <summary>
		/// Diese Variable speichert den Zeitstempel in Millisekunden zu welchem die Aufzeichnung gestartet wurde.
		/// </summary>
		private ulong _ulTraceStartTimeStamp;

		/// <summary>
		/// Diese Variable speichert den Zeitstempel in Millisekunden zu welchem die Aufzeichnung gestartet wurde.
		/// </summary>
		/// <remarks>
		/// The unit is milliseconds
		/// </remarks>
		/// <value>gt. 0</value>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public ulong ulTraceStartTimeStamp
		{
			get
			{
				return _ulTraceStartTimeStamp;
			}
			set
			{
				_ulTraceStartTimeStamp = value;
			}
		}

		private TriggerState _tsTriggerState;
		/// <summary>
		/// Returns a value that represents the simple state of a trigger
		///	<c>
		///		TriggerState.Pending	(any of the simple trigger is requested) 
		///		TriggerState.None		(the trigger isn't requested) 
		///		TriggerState.Triggered	(the trigger has been set)
		///	</c>
		/// </summary>
		/// <value>The state of the ts trigger.</value>
		[DefaultDuplication(DuplicationMethod.Shallow)] 
		public TriggerState tsTriggerState
		{
			get
			{
				return _tsTriggerState;
			}
			set
			{
				_tsTriggerState = value;
			}
		}

		/// <summary>
		/// Diese Variable speichert den Zeitstempel in Millisekunden zu welcher der Trigger gesetzt wurde.
		/// </summary>
		/// <remarks>
		/// The corresponding DateTime is stored in dtTriggerStartDate.
		/// </remarks>
		/// <value>gt. 0</value>
		private ulong _ulTriggerTimeStamp;
		/// <summary>
		/// MinValue means no trigger date has been assigned.
		/// </summary>
		private DateTime _dtTriggerStartDate = DateTime.MinValue;
		private List<ulong> _alTriggerTimeStampHistory;

		// PTS105886
		[DefaultDuplication(DuplicationMethod.Shallow)] 
		public DateTime dtTriggerStartDate
		{
			get
			{
				return _dtTriggerStartDate;
			}
			set
			{
				_dtTriggerStartDate = value;
			}
		}

		/// <summary>
		/// Diese Variable speichert den Zeitstempel in Millisekunden zu welcher der Trigger gesetzt wurde.
		/// </summary>
		/// <value>gt. 0 if trigger is set, otherwise 0 . Relative to start time</value>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public ulong ulTriggerTimeStamp
		{
			get
			{
				return _ulTriggerTimeStamp;
			}
			set
			{
				_ulTriggerTimeStamp = value;
				// The history is created on first set, so it stays null until the trigger stamp
				// has been assigned once, unless set directly.
				if (_alTriggerTimeStampHistory == null)
				{
					_alTriggerTimeStampHistory = new List<ulong>();
				}
				// PTS 94139: store all the trigger time stamps relative to the start of the trace
				if (_ulTriggerTimeStamp != 0 && _ulTriggerTimeStamp > _ulTraceStartTimeStamp)
				{
					// Uses the start stamp current at the time of the set; changing
					// ulTraceStartTimeStamp afterwards does not shift entries already stored.
					UInt64 ulTrigger = _ulTriggerTimeStamp - _ulTraceStartTimeStamp;

					// Setting the same stamp again, or a different absolute stamp giving the same
					// offset, does not add a duplicate entry.
					if (!_alTriggerTimeStampHistory.Contains(ulTrigger))
					{
						_alTriggerTimeStampHistory.Add(ulTrigger);
					}
				}	
			}
		}

		/// <summary>
		/// Holds all the timestamps which have been set on request (Event Trigger, Wait expressions) since the start of the recording
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Shallow)]
		public List<ulong> alTriggerTimeStampHistory
		{
			get
			{
				return _alTriggerTimeStampHistory;
			}
			set
			{
				// Replacing the list discards earlier entries; later trigger stamps are appended
				// to the new list, and a null value is replaced by an empty list on the next
				// trigger set.
				_alTriggerTimeStampHistory = value;
			}
		}
		#endregion
	}

	#endregion
}
